/*
 * Gathers, in one read-only object, the settings that govern how one attachment is handled,
 * drawing on three sources. Archive, sending and template values come from a FolderProperty.
 * Password-generation rules and control behavior always come from the global settings, and
 * clipboard, masking and password-mail formatting always come from the local settings. Every
 * property is assigned once in the constructor, so code that needs current values must build a new
 * instance.
 */
using EvriLio.Logic.Attacher;
using EvriLio.Settings.Attacher.Global;
using EvriLio.Settings.Attacher.Local;

namespace EvriLio
{
    /// <summary>
    /// The attachment and password settings in force for one item: each value comes from the item's
    /// folder property where one exists, else from the global and local settings.
    /// </summary>
    public class CryptAttachProperty
    {
        public EArchiveType ArchiveType { get; }
        public bool AutoGenerate { get; }
        public bool AutoSend { get; }
        public bool ChangeFileExtension { get; }
        public bool ConfirmEverytime { get; }
        public bool ConfirmPassword { get; }
        public int DelayPasswordMailPerMB { get; }
        public string FileExtension { get; }
        /// <summary>
        /// Both the Global and Local settings namespaces are imported and each declares a
        /// SecToSendPassword type, so the enum types here are written out in full to avoid an
        /// ambiguous name.
        /// </summary>
        public Settings.Attacher.Global.SecToSendPassword.EInsertPasswordType InsertPasswordType { get; }
        public bool NextMail { get; }
        public bool NotifyFullPassword { get; }
        public string Template { get; }

        public ECtrlBehavior CtrlBehavior { get; }
        public int MinCharacters { get; }
        public int MaxCharacters { get; }
        public bool UseAlphabets { get; }
        public bool UseDigits { get; }
        public bool UseSymbols { get; }
        public bool NeedMixed { get; }

        public bool CopyToClipboard { get; }
        public bool MaskPassword { get; }
        /// <summary>
        /// Subject, Signature and InsertFormat are kept as the byte arrays the local settings hold;
        /// nothing in this class converts them to text.
        /// </summary>
        public byte[] Subject { get; }
        public byte[] Signature { get; }
        public byte[] InsertFormat { get; }
        public Settings.Attacher.Local.SecToSendPassword.EInsertPasswordPosition InsertPasswordPosition { get; }
        public Settings.Attacher.Local.SecToSendPassword.EInsertPasswordPosition InsertPasswordNoSigunature { get; }
        public string PictureFileName { get; }
        public string Font { get; }
        public double Point { get; }
        public bool Italic { get; }
        public bool Bold { get; }

        /// <summary>
        /// logic must not be null, because both settings objects and the fallback FolderProperty
        /// are read from it straight away; folder_property may be null.
        /// </summary>
        public CryptAttachProperty(BizLogic logic, FolderProperty folder_property)
        {
            var global = logic.globalSettings.Data;
            var local = logic.localSettings.Data;
            // A null folder property is replaced by a new FolderProperty built from logic. The
            // first group of values therefore always comes from some FolderProperty, never
            // directly from the settings.
            FolderProperty fp = folder_property ?? new FolderProperty(logic);
            ArchiveType = fp.ArchiveType;
            AutoGenerate = fp.AutoGenerate;
            AutoSend = fp.AutoSend;
            ChangeFileExtension = fp.ChangeFileExtension;
            ConfirmEverytime = fp.ConfirmEverytime;
            ConfirmPassword = fp.ConfirmPassword;
            DelayPasswordMailPerMB = fp.DelayPasswordMailPerMB;
            FileExtension = fp.FileExtension;
            InsertPasswordType = fp.InsertPasswordType;
            NextMail = fp.NextMail;
            NotifyFullPassword = fp.NotifyFullPassword;
            // The folder property's MakingTemplate is what this class exposes as Template.
            Template = fp.MakingTemplate;

            // The global values are read through .Value and do not depend on which folder property
            // was passed in.
            CtrlBehavior = global.Attachment.CtrlBehavior.Value;
            MinCharacters = global.MakingPassword.MinCharacters.Value;
            MaxCharacters = global.MakingPassword.MaxCharacters.Value;
            UseAlphabets = global.MakingPassword.UseAlphabets.Value;
            UseDigits = global.MakingPassword.UseDigits.Value;
            UseSymbols = global.MakingPassword.UseSymbols.Value;
            NeedMixed = global.MakingPassword.NeedMixed.Value;

            // The local values are read as plain members, without the .Value wrapper that the
            // global settings use.
            CopyToClipboard = local.MakingPassword.CopyToClipboard;
            MaskPassword = local.MakingPassword.MaskPassword;
            Subject = local.ToSendPassword.Subject;
            Signature = local.ToSendPassword.Signature;
            InsertFormat = local.ToSendPassword.InsertFormat;
            InsertPasswordPosition = local.ToSendPassword.InsertPasswordPosition;
            InsertPasswordNoSigunature = local.ToSendPassword.InsertPasswordNoSigunature;
            PictureFileName = local.ToSendPassword.PictureFileName;
            Font = local.ToSendPassword.Font;
            Point = local.ToSendPassword.Point;
            Italic = local.ToSendPassword.Italic;
            Bold = local.ToSendPassword.Bold;
        }
    }
}
