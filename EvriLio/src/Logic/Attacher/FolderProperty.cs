/*
 * Holds one folder's attachment and password-mail settings and converts them to and from the
 * comma-separated text stored in the XML Value element. New instances start from the BizLogic
 * global and local settings. FromString then overlays whatever fields the stored text contains,
 * and migrate fills the fields that each older IncVersion lacked. ToString and FromString share a
 * fixed field order with IncVersion in third place, so a new field has to be appended at the end
 * of both, with a migrate step and a FOLDER_PROP_VERSION increase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace EvriLio.Logic.Attacher
{
    public class FolderProperty
    {
        public string PreviousFolder { get; set; }
        public string MakingTemplate { get; set; }
        public bool KeepFolder { get; set; }
        public EArchiveType ArchiveType { get; set; }
        public bool NotifyFullPassword { get; set; }

        public bool ConfirmEverytime { get; set; }
        public bool NextMail { get; set; }
        public bool AutoSend { get; set; }
        public int DelayPasswordMailPerMB { get; set; }
        public bool AutoExtract { get; set; }
        public bool ConfirmPassword { get; set; }
        public bool ChangeFileExtension { get; set; }

        /// <summary>
        /// Compares every setting field by field, including IncVersion. A null right throws inside
        /// the try and yields false, so null never counts as the same.
        /// </summary>
        public bool IsSame(FolderProperty right)
        {
            try
            {
                if (IncVersion != right.IncVersion) return false;
                if (KeepFolder != right.KeepFolder) return false;
                if (ArchiveType != right.ArchiveType) return false;
                if (NotifyFullPassword != right.NotifyFullPassword) return false;
                if (ConfirmEverytime != right.ConfirmEverytime) return false;
                if (NextMail != right.NextMail) return false;
                if (AutoSend != right.AutoSend) return false;
                if (DelayPasswordMailPerMB != right.DelayPasswordMailPerMB) return false;
                if (AutoExtract != right.AutoExtract) return false;
                if (AutoGenerate != right.AutoGenerate) return false;
                if (ConfirmPassword != right.ConfirmPassword) return false;
                if (InsertPasswordType != right.InsertPasswordType) return false;
                if (PreviousFolder != right.PreviousFolder) return false;
                if (MakingTemplate != right.MakingTemplate) return false;
                if (ChangeFileExtension != right.ChangeFileExtension) return false;
                if (FileExtension != right.FileExtension) return false;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a property for the current version from settings. PreviousFolder comes from
        /// getDefaultPreviousFolder, AutoSend and DelayPasswordMailPerMB from localSettings, and
        /// the rest from globalSettings. KeepFolder always starts false.
        /// </summary>
        public FolderProperty(BizLogic logic)
        {
            IncVersion = FOLDER_PROP_VERSION;
            PreviousFolder = logic.getDefaultPreviousFolder();
            MakingTemplate = logic.globalSettings.Data.MakingPassword.Template.Value;

            {
                KeepFolder = false;
                ArchiveType = logic.globalSettings.Data.Attachment.ArchiveType.Value;
                NotifyFullPassword = logic.globalSettings.Data.ToSendPassword.NotifyFullPassword.Value;
            }
            {
                ConfirmEverytime = logic.globalSettings.Data.Attachment.ConfirmEverytime.Value;
                NextMail = logic.globalSettings.Data.ToSendPassword.NextMail.Value;
                AutoSend = logic.localSettings.Data.ToSendPassword.AutoSend;
                DelayPasswordMailPerMB = logic.localSettings.Data.ToSendPassword.DelayPasswordMailPerMB;
                AutoExtract = logic.globalSettings.Data.ToSendPassword.AutoExtract.Value;
                AutoGenerate = logic.globalSettings.Data.MakingPassword.AutoGenerate.Value;
                ConfirmPassword = logic.globalSettings.Data.MakingPassword.ConfirmPassword.Value;
                InsertPasswordType = logic.globalSettings.Data.ToSendPassword.InsertPasswordType.Value;
                ChangeFileExtension = logic.globalSettings.Data.Attachment.ChangeFileExtension.Value;
                FileExtension = logic.globalSettings.Data.Attachment.FileExtension.Value;
            }
        }

        /// <summary>
        /// Field-by-field copy. Every member is a string, value type or enum, so the copy shares
        /// nothing mutable with src.
        /// </summary>
        public FolderProperty(FolderProperty src)
        {
            PreviousFolder = src.PreviousFolder;
            MakingTemplate = src.MakingTemplate;
            IncVersion = src.IncVersion;
            KeepFolder = src.KeepFolder;
            ArchiveType = src.ArchiveType;
            NotifyFullPassword = src.NotifyFullPassword;
            {
                ConfirmEverytime = src.ConfirmEverytime;
                NextMail = src.NextMail;
                AutoSend = src.AutoSend;
                DelayPasswordMailPerMB = src.DelayPasswordMailPerMB;
                AutoExtract = src.AutoExtract;
                AutoGenerate = src.AutoGenerate;
                ConfirmPassword = src.ConfirmPassword;
                InsertPasswordType = src.InsertPasswordType;
                ChangeFileExtension = src.ChangeFileExtension;
                FileExtension = src.FileExtension;
            }
        }

        /// <summary>
        /// Shared by ToString and FromString, and by FolderProperties, which also turns account
        /// addresses into file names with it.
        /// </summary>
        public static Seal.General.Encoder Encoder = new Seal.General.Base64UrlEncoder();

        /// <summary>
        /// Writes 16 comma-separated fields in fixed positions. Position 0 is PreviousFolder and 1
        /// is MakingTemplate, both through Encoder; 2 is IncVersion, 3 KeepFolder, 4 ArchiveType as
        /// an int and 5 NotifyFullPassword. Positions 6 to 13 hold the remaining flags, with
        /// InsertPasswordType as an int at 12; 14 is FileExtension unencoded and 15
        /// DelayPasswordMailPerMB. Booleans come out as True or False, which bool.Parse reads back.
        /// FileExtension is not encoded, so a comma in it would shift every field after it.
        /// </summary>
        public override string ToString()
        {
            List<string> list = new List<string>();

            list.Add(Encoder.Encode(PreviousFolder));
            list.Add(Encoder.Encode(MakingTemplate));
            list.Add(IncVersion.ToString());
            list.Add(KeepFolder.ToString());
            list.Add(((int)ArchiveType).ToString());
            list.Add(NotifyFullPassword.ToString());
            {
                list.Add(ConfirmEverytime.ToString());
                list.Add(NextMail.ToString());
                list.Add(AutoSend.ToString());
                list.Add(AutoExtract.ToString());
                list.Add(AutoGenerate.ToString());
                list.Add(ConfirmPassword.ToString());
                list.Add(((int)InsertPasswordType).ToString());
                list.Add(ChangeFileExtension.ToString());
                list.Add(FileExtension.ToString());
                list.Add(DelayPasswordMailPerMB.ToString());
            }
            return string.Join(",", list);
        }

        /// <summary>
        /// Overlays fields from text made by ToString, and needs at least two fields. IncVersion is
        /// set to 0 first and replaced only if a third field exists, so text holding just the two
        /// encoded strings counts as version 0 and is fully migrated. Each later field is read only
        /// if present, so shorter text leaves the remaining fields at their current values.
        /// Example: six fields with IncVersion 2 set positions 0 to 5 and leave ConfirmEverytime
        /// onward untouched. A parse failure returns false but keeps the fields already assigned.
        /// </summary>
        public bool FromString(string from)
        {
            bool isSet = false;

            try
            {
                if (!string.IsNullOrEmpty(from))
                {
                    string[] splt = from.Split(',');
                    if (2 <= splt.Length)
                    {
                        PreviousFolder = Encoder.Decode(splt[0]);
                        MakingTemplate = Encoder.Decode(splt[1]);
                        IncVersion = 0; isSet = true;

                        if (2 < splt.Length)
                        {
                            IncVersion = int.Parse(splt[2]);
                        }

                        if (3 < splt.Length)
                        {
                            KeepFolder = bool.Parse(splt[3]);
                        }
                        if (4 < splt.Length)
                        {
                            ArchiveType = (EArchiveType)int.Parse(splt[4]);
                        }
                        if (5 < splt.Length)
                        {
                            NotifyFullPassword = bool.Parse(splt[5]);
                        }

                        if (6 < splt.Length)
                        {
                            ConfirmEverytime = bool.Parse(splt[6]);
                        }
                        if (7 < splt.Length)
                        {
                            NextMail = bool.Parse(splt[7]);
                        }
                        if (8 < splt.Length)
                        {
                            AutoSend = bool.Parse(splt[8]);
                        }
                        if (9 < splt.Length)
                        {
                            AutoExtract = bool.Parse(splt[9]);
                        }
                        if (10 < splt.Length)
                        {
                            AutoGenerate = bool.Parse(splt[10]);
                        }
                        if (11 < splt.Length)
                        {
                            ConfirmPassword = bool.Parse(splt[11]);
                        }
                        if (12 < splt.Length)
                        {
                            InsertPasswordType = (Settings.Attacher.Global.SecToSendPassword.EInsertPasswordType)int.Parse(splt[12]);
                        }
                        if (13 < splt.Length)
                        {
                            ChangeFileExtension = bool.Parse(splt[13]);
                        }
                        if (14 < splt.Length)
                        {
                            FileExtension = splt[14];
                        }
                        if (15 < splt.Length)
                        {
                            DelayPasswordMailPerMB = int.Parse(splt[15]);
                        }
                    }
                }
            }
            catch
            {
                isSet = false;
            }

            return isSet;
        }

        /// <summary>
        /// Current format version. Entries with a lower IncVersion are brought up to it by migrate
        /// when read through FolderProperties.
        /// </summary>
        public static int FOLDER_PROP_VERSION = 3;
        /// <summary>
        /// These initializers run before either constructor body, which then overwrites them.
        /// </summary>
        public int IncVersion { get; set; } = FOLDER_PROP_VERSION;
        public bool AutoGenerate { get; set; } = true;
        public Settings.Attacher.Global.SecToSendPassword.EInsertPasswordType InsertPasswordType { get; set; } = Settings.Attacher.Global.SecToSendPassword.EInsertPasswordType.INSERT_BODY;

        public string FileExtension { get; set; } = "_zip";

        /// <summary>
        /// Upgrades step by step from IncVersion to version, filling from current settings only the
        /// fields each step added. The steps are cumulative, so IncVersion 1 migrated to 3 runs the
        /// second and third blocks. The first block runs only when IncVersion is exactly 0, and it
        /// keeps a non-empty MakingTemplate. IncVersion always ends at version; a version at or
        /// below the current IncVersion changes nothing else.
        /// </summary>
        internal void migrate(BizLogic logic, int version)
        {
            if (IncVersion == 0 && 1 <= version)
            {
                if (String.IsNullOrEmpty(MakingTemplate))
                {
                    MakingTemplate = logic.globalSettings.Data.MakingPassword.Template.Value;
                }
                KeepFolder = false;
                ArchiveType = logic.globalSettings.Data.Attachment.ArchiveType.Value;
                NotifyFullPassword = logic.globalSettings.Data.ToSendPassword.NotifyFullPassword.Value;
            }
            if (IncVersion < 2 && 2 <= version)
            {
                ConfirmEverytime = logic.globalSettings.Data.Attachment.ConfirmEverytime.Value;
                NextMail = logic.globalSettings.Data.ToSendPassword.NextMail.Value;
                AutoSend = logic.localSettings.Data.ToSendPassword.AutoSend;
                AutoExtract = logic.globalSettings.Data.ToSendPassword.AutoExtract.Value;
                AutoGenerate = logic.globalSettings.Data.MakingPassword.AutoGenerate.Value;
                ConfirmPassword = logic.globalSettings.Data.MakingPassword.ConfirmPassword.Value;
                InsertPasswordType = logic.globalSettings.Data.ToSendPassword.InsertPasswordType.Value;
                ChangeFileExtension = logic.globalSettings.Data.Attachment.ChangeFileExtension.Value;
                FileExtension = logic.globalSettings.Data.Attachment.FileExtension.Value;
            }
            if (IncVersion < 3 && 3 <= version)
            {
                DelayPasswordMailPerMB = logic.localSettings.Data.ToSendPassword.DelayPasswordMailPerMB;
            }
            IncVersion = version;
        }
    }
}
