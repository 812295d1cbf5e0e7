/*
 * Moves settings out of older XML files into the current global and local settings objects when
 * the stored settings version is lower than the product's. CheckMigrate compares the two versions,
 * runs Migrate, and records the product version only if migration succeeded. Migrate runs an
 * attacher pass and then a checker pass. Each pass reads the old global file through the
 * encrypted-settings reader and the old local file through the plain XML reader, walks named child
 * sections, and copies only the values that parse. It then writes the shared settings object.
 * Exceptions are caught inside the class rather than thrown to callers; the outer levels log their
 * messages to AddinLogic.LocalLog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using SsOutlook;
using SsSettings;
using EvriLio.Settings;
using EvriLio.Settings.Checker.Global;
using EvriLio.Settings.Attacher.Local;
using System.Windows.Forms;

namespace EvriLio.Logic
{
    public partial class SettingsMigrator
    {
        /// <summary>
        /// Shared business object. Every pass reads and writes its globalSettings, localSettings
        /// and addinLocalSettings, so changes made by the attacher pass are still in memory when
        /// the checker pass writes the same objects. Set once in the constructor.
        /// </summary>
        internal BizLogic Logic;
        /// <summary>
        /// Built in the constructor from the same logic object. It supplies the paths of the old
        /// global and local settings files that Migrate passes to both passes.
        /// </summary>
        internal SettingsVersionChecker VersionChecker;
        /// <summary>
        /// Each old file is migrated only if it exists on disk. When neither file exists, nothing
        /// is read or written and the method returns true.
        /// </summary>
        internal bool AttacherMigrator(string old_global_file, string old_local_file)
        {
            bool ret = true;
            if (File.Exists(VersionChecker.OldGlobalSettingsFile))
            {
                ret = migrateAttacherGlobal(old_global_file);
            }
            if (File.Exists(VersionChecker.OldLocalSettingsFile))
            {
                ret = migrateAttacherLocal(old_local_file);
            }

            return ret;
        }

        /// <summary>
        /// Runs the attacher mapping on the old global file and persists the result. It returns
        /// false when the text is null or empty, when the XML cannot be loaded, when the mapping
        /// reports failure, or when Write fails. Write runs only after the mapping succeeds, so a
        /// failed mapping leaves the saved file untouched. Values already copied into the in-memory
        /// settings object before the failure stay there.
        /// </summary>
        private bool migrateAttacherGlobal(string old_global_file)
        {
            bool ret = false;
            try
            {
                // DummyPlaceHolder is only a type argument here, needed to reach the static
                // ReadAllText of the generic encrypted-settings class.
                string text = SsEncryptSettings<DummyPlaceHolder>.ReadAllText(old_global_file);
                if (!string.IsNullOrEmpty(text))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    // Malformed text makes LoadXml throw. The catch below logs the message and ret
                    // stays false, so nothing is written.
                    xmlDocument.LoadXml(text);
                    XmlNode documentElement = xmlDocument.DocumentElement;
                    ret = migrate_attacher_global(Logic.globalSettings, documentElement);
                    if (ret)
                    {
                        ret = Logic.globalSettings.Write();
                    }
                }
            }
            catch (Exception ex)
            {
                AddinLogic.LocalLog?.WriteLine(ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Maps four child sections by element name. Using &amp;= instead of &amp;&amp; means every
        /// section method runs even after an earlier one returns false. A missing section element
        /// makes SelectSingleNode return null, and that null is passed on unchanged. Each section
        /// method's own empty catch keeps a parse error inside that section, and those methods
        /// return true either way.
        /// </summary>
        private bool migrate_attacher_global(GlobalSettings global_settings, XmlNode root)
        {
            bool result = true;
            try
            {
                result &= migrate_attacher_global_attachment(global_settings, root.SelectSingleNode("Attachment"));
                result &= migrate_attacher_global_making_password(global_settings, root.SelectSingleNode("MakingPassword"));
                result &= migrate_attacher_global_tosend_password(global_settings, root.SelectSingleNode("ToSendPassword"));
                result &= migrate_attacher_global_option(global_settings, root.SelectSingleNode("Option"));
            }
            catch (Exception ex)
            {
                AddinLogic.LocalLog?.WriteLine(ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Every field follows the same rule: a null parse result leaves the current setting as it
        /// is, and a non-null SsType replaces it whole, Fixed flag included. An exception stops the
        /// remaining fields of this section only. Fields assigned before it stay assigned, and the
        /// method still returns true.
        /// </summary>
        private bool migrate_attacher_global_attachment(GlobalSettings global_settings, XmlNode xmlNode)
        {
            bool result = true;
            try
            {
                // SsType pairs a value with a Fixed flag, as shown where the checker pass reads
                // .Fixed and builds new SsType(is_fixed, value). Assigning the parsed object
                // therefore carries the old file's Fixed state across.
                SsType<ECtrlBehavior> ctrl_behavior = XmlSettings.ParseSsType<ECtrlBehavior>(xmlNode, "CtrlBehavior");
                if (ctrl_behavior != null)
                {
                    global_settings.Data.Attachment.CtrlBehavior = ctrl_behavior;
                }
                SsType<bool> bool_value = XmlSettings.ParseSsType<bool>(xmlNode, "ConfirmEverytime");
                if (bool_value != null)
                {
                    global_settings.Data.Attachment.ConfirmEverytime = bool_value;
                }
                SsType<EArchiveType> archive_type = XmlSettings.ParseSsType<EArchiveType>(xmlNode, "ArchiveType");
                if (archive_type != null)
                {
                    global_settings.Data.Attachment.ArchiveType = archive_type;
                }
                // The same local is reused for every bool field. Each assignment happens before
                // the next parse overwrites the local, so no field picks up another's value.
                bool_value = XmlSettings.ParseSsType<bool>(xmlNode, "ChangeFileExtension");
                if (bool_value != null)
                {
                    global_settings.Data.Attachment.ChangeFileExtension = bool_value;
                }
                SsType<string> file_extension = XmlSettings.ParseSsType<string>(xmlNode, "FileExtension");
                if (file_extension != null)
                {
                    global_settings.Data.Attachment.FileExtension = file_extension;
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Copies the password generation rules field by field. Each non-null parse result replaces
        /// the stored value, and any other field keeps its current value.
        /// </summary>
        private bool migrate_attacher_global_making_password(GlobalSettings global_settings, XmlNode xmlNode)
        {
            bool result = true;
            try
            {
                SsType<bool> bool_value = XmlSettings.ParseSsType<bool>(xmlNode, "AutoGenerate");
                if (bool_value != null)
                {
                    global_settings.Data.MakingPassword.AutoGenerate = bool_value;
                }
                bool_value = XmlSettings.ParseSsType<bool>(xmlNode, "ConfirmPassword");
                if (bool_value != null)
                {
                    global_settings.Data.MakingPassword.ConfirmPassword = bool_value;
                }
                // MinCharacters and MaxCharacters are copied independently. No check here compares
                // one with the other.
                SsType<int> int_value = XmlSettings.ParseSsType<int>(xmlNode, "MinCharacters");
                if (int_value != null)
                {
                    global_settings.Data.MakingPassword.MinCharacters = int_value;
                }
                int_value = XmlSettings.ParseSsType<int>(xmlNode, "MaxCharacters");
                if (int_value != null)
                {
                    global_settings.Data.MakingPassword.MaxCharacters = int_value;
                }
                bool_value = XmlSettings.ParseSsType<bool>(xmlNode, "UseAlphabets");
                if (bool_value != null)
                {
                    global_settings.Data.MakingPassword.UseAlphabets = bool_value;
                }
                bool_value = XmlSettings.ParseSsType<bool>(xmlNode, "UseDigits");
                if (bool_value != null)
                {
                    global_settings.Data.MakingPassword.UseDigits = bool_value;
                }
                bool_value = XmlSettings.ParseSsType<bool>(xmlNode, "UseSymbols");
                if (bool_value != null)
                {
                    global_settings.Data.MakingPassword.UseSymbols = bool_value;
                }
                bool_value = XmlSettings.ParseSsType<bool>(xmlNode, "NeedMixed");
                if (bool_value != null)
                {
                    global_settings.Data.MakingPassword.NeedMixed = bool_value;
                }
                // A missing Template element leaves the current template alone. A present but
                // empty one is kept, with its Fixed flag, but its value is set to the literal
                // "$RV" before assignment.
                SsType<string> template = XmlSettings.ParseSsType<string>(xmlNode, "Template");
                if (template != null)
                {
                    if (string.IsNullOrEmpty(template.Value))
                    {
                        template.Value = "$RV";
                    }
                    global_settings.Data.MakingPassword.Template = template;
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Copies how and when the password is sent. It uses the same null-means-keep rule as the
        /// other section methods.
        /// </summary>
        private bool migrate_attacher_global_tosend_password(GlobalSettings global_settings, XmlNode xmlNode)
        {
            bool result = true;
            try
            {
                SsType<bool> bool_value = XmlSettings.ParseSsType<bool>(xmlNode, "NextMail");
                if (bool_value != null)
                {
                    global_settings.Data.ToSendPassword.NextMail = bool_value;
                }
                // The enum is spelled out with its full Attacher.Global path, so it is taken from
                // that namespace and not through the imported Attacher.Local one.
                SsType<EvriLio.Settings.Attacher.Global.SecToSendPassword.EInsertPasswordType> insert_password_type = XmlSettings.ParseSsType<EvriLio.Settings.Attacher.Global.SecToSendPassword.EInsertPasswordType>(xmlNode, "InsertPasswordType");
                if (insert_password_type != null)
                {
                    global_settings.Data.ToSendPassword.InsertPasswordType = insert_password_type;
                }
                bool_value = XmlSettings.ParseSsType<bool>(xmlNode, "NotifyFullPassword");
                if (bool_value != null)
                {
                    global_settings.Data.ToSendPassword.NotifyFullPassword = bool_value;
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Reads the attacher options section. Each value is copied only when its parse result is
        /// non-null.
        /// </summary>
        private bool migrate_attacher_global_option(GlobalSettings global_settings, XmlNode xmlNode)
        {
            bool result = true;
            try
            {
                SsType<bool> bool_value = XmlSettings.ParseSsType<bool>(xmlNode, "SingleReplyCheck");
                if (bool_value != null)
                {
                    global_settings.Data.AttacherOption.SingleReplyCheck = bool_value;
                }
                bool_value = XmlSettings.ParseSsType<bool>(xmlNode, "AutoExtract");
                if (bool_value != null)
                {
                    global_settings.Data.ToSendPassword.AutoExtract = bool_value;
                }
            }
            catch
            {
            }

            return result;
        }
        /// <summary>
        /// Same flow as the global attacher migration, except that the local file is read with the
        /// plain XML reader and the result goes to Logic.localSettings. Write is attempted only
        /// when the mapping returns true.
        /// </summary>
        private bool migrateAttacherLocal(string old_local_file)
        {
            bool ret = false;
            try
            {
                string text = XmlSettings.ReadAllText(old_local_file);
                if (!string.IsNullOrEmpty(text))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(text);
                    XmlNode documentElement = xmlDocument.DocumentElement;
                    ret = migrate_attacher_local(Logic.localSettings, documentElement);
                    if (ret)
                    {
                        ret = Logic.localSettings.Write();
                    }
                }
            }
            catch (Exception ex)
            {
                AddinLogic.LocalLog?.WriteLine(ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Maps the four local sections with non-short-circuit &amp;=. Unlike the global section
        /// methods, migrate_attacher_local_option has no try block. An exception there lands in
        /// this catch, which logs it and returns false, and that stops the caller from writing the
        /// local settings.
        /// </summary>
        private bool migrate_attacher_local(LocalSettings local_settings, XmlNode root)
        {
            bool result = true;
            try
            {
                result &= migrate_attacher_local_attachment(local_settings, root.SelectSingleNode("Attachment"));
                result &= migrate_attacher_local_making_password(local_settings, root.SelectSingleNode("MakingPassword"));
                result &= migrate_attacher_local_tosend_password(local_settings, root.SelectSingleNode("ToSendPassword"));
                result &= migrate_attacher_local_option(local_settings, root.SelectSingleNode("Option"));
            }
            catch (Exception ex)
            {
                AddinLogic.LocalLog?.WriteLine(ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Local values carry no Fixed flag. ParseType returns a nullable, and HasValue decides
        /// whether to overwrite.
        /// </summary>
        private bool migrate_attacher_local_attachment(LocalSettings local_settings, XmlNode xmlNode)
        {
            bool result = true;
            try
            {
                bool? check_no_attachment = XmlSettings.ParseType<bool>(xmlNode, "CheckNoAttachment");
                if (check_no_attachment.HasValue)
                {
                    local_settings.Data.Attachment.CheckNoAttachment = check_no_attachment.Value;
                }
                // The words are stored as UTF-8 byte arrays; for example "attach" becomes a 6-byte
                // array. A present but empty list replaces the stored list with an empty one. A
                // null result keeps the existing list.
                List<string> words = XmlSettings.ParseType<List<string>>(xmlNode, "CheckAttachmentsWords", "string");
                if (words != null)
                {
                    List<byte[]> word_bytes = new List<byte[]>();
                    foreach (string word in words)
                    {
                        word_bytes.Add(Encoding.UTF8.GetBytes(word));
                    }
                    local_settings.Data.Attachment.CheckAttachmentsWords = word_bytes;
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Copies the two local password display flags. Each one is overwritten only when its
        /// nullable parse result has a value.
        /// </summary>
        private bool migrate_attacher_local_making_password(LocalSettings local_settings, XmlNode xmlNode)
        {
            bool result = true;
            try
            {
                bool? bool_value = XmlSettings.ParseType<bool>(xmlNode, "CopyToClipboard");
                if (bool_value.HasValue)
                {
                    local_settings.Data.MakingPassword.CopyToClipboard = bool_value.Value;
                }
                bool_value = XmlSettings.ParseType<bool>(xmlNode, "MaskPassword");
                if (bool_value.HasValue)
                {
                    local_settings.Data.MakingPassword.MaskPassword = bool_value.Value;
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// The string fields use IsNullOrEmpty rather than a null check, so an empty element in the
        /// old file cannot clear an existing subject, signature or format. Non-empty text is stored
        /// as UTF-8 bytes, for example "Pass" as 4 bytes, except PictureFileName, which stays a
        /// string.
        /// </summary>
        private bool migrate_attacher_local_tosend_password(LocalSettings local_settings, XmlNode xmlNode)
        {
            bool result = true;
            try
            {
                string text = XmlSettings.ParseType<string>(xmlNode, "Subject");
                if (!string.IsNullOrEmpty(text))
                {
                    local_settings.Data.ToSendPassword.Subject = Encoding.UTF8.GetBytes(text);
                }
                text = XmlSettings.ParseType<string>(xmlNode, "Signature");
                if (!string.IsNullOrEmpty(text))
                {
                    local_settings.Data.ToSendPassword.Signature = Encoding.UTF8.GetBytes(text);
                }
                text = XmlSettings.ParseType<string>(xmlNode, "InsertFormat");
                if (!string.IsNullOrEmpty(text))
                {
                    local_settings.Data.ToSendPassword.InsertFormat = Encoding.UTF8.GetBytes(text);
                }
                // This unqualified SecToSendPassword comes through the imported Attacher.Local
                // namespace, in contrast to the fully qualified Global type used in the global
                // migration.
                SecToSendPassword.EInsertPasswordPosition? eInsertPasswordPosition = XmlSettings.ParseType<SecToSendPassword.EInsertPasswordPosition>(xmlNode, "InsertPasswordPosition");
                if (eInsertPasswordPosition.HasValue)
                {
                    local_settings.Data.ToSendPassword.InsertPasswordPosition = eInsertPasswordPosition.Value;
                }
                eInsertPasswordPosition = XmlSettings.ParseType<SecToSendPassword.EInsertPasswordPosition>(xmlNode, "InsertPasswordPosition");
                if (eInsertPasswordPosition.HasValue)
                {
                    local_settings.Data.ToSendPassword.InsertPasswordNoSigunature = eInsertPasswordPosition.Value;
                }
                text = XmlSettings.ParseType<string>(xmlNode, "PictureFileName");
                if (!string.IsNullOrEmpty(text))
                {
                    local_settings.Data.ToSendPassword.PictureFileName = text;
                }
                // Italic and Bold are nullable booleans. Each is applied only when the parse gave
                // a value.
                bool? bool_value = XmlSettings.ParseType<bool>(xmlNode, "Italic");
                if (bool_value.HasValue)
                {
                    local_settings.Data.ToSendPassword.Italic = bool_value.Value;
                }
                bool_value = XmlSettings.ParseType<bool>(xmlNode, "Bold");
                if (bool_value.HasValue)
                {
                    local_settings.Data.ToSendPassword.Bold = bool_value.Value;
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// There is no try block here: a ParseType exception goes to migrate_attacher_local, which
        /// logs it and returns false, so the local file is not written. Empty or missing folder and
        /// file strings keep the current values.
        /// </summary>
        private bool migrate_attacher_local_option(LocalSettings local_settings, XmlNode xmlNode)
        {
            string text = XmlSettings.ParseType<string>(xmlNode, "AttachSaveFolder");
            if (!string.IsNullOrEmpty(text))
            {
                local_settings.Data.AttacherOption.AttachSaveFolder = text;
            }
            text = XmlSettings.ParseType<string>(xmlNode, "PreviousSelectFile");
            if (!string.IsNullOrEmpty(text))
            {
                local_settings.Data.AttacherOption.PreviousSelectFile = text;
            }
            text = XmlSettings.ParseType<string>(xmlNode, "PreviousSelectFolder");
            if (!string.IsNullOrEmpty(text))
            {
                local_settings.Data.AttacherOption.PreviousSelectFolder = text;
            }

            return true;
        }
        /// <summary>
        /// Same shape as AttacherMigrator. Migrate calls it second with the same two paths, so it
        /// reads the same old files again but maps different elements.
        /// </summary>
        internal bool CheckerMigrator(string old_global_file, string old_local_file)
        {
            bool ret = true;
            if (File.Exists(VersionChecker.OldGlobalSettingsFile))
            {
                ret = migrateCheckerGlobal(old_global_file);
            }
            if (File.Exists(VersionChecker.OldLocalSettingsFile))
            {
                ret = migrateCheckerLocal(old_local_file);
            }

            return ret;
        }

        /// <summary>
        /// Checker counterpart of the global attacher migration. It reads through the
        /// encrypted-settings reader and writes Logic.globalSettings only when the mapping returns
        /// true. Because that object already holds the attacher pass's in-memory changes, this
        /// Write saves them too.
        /// </summary>
        private bool migrateCheckerGlobal(string old_global_file)
        {
            bool ret = false;
            try
            {
                string text = SsEncryptSettings<DummyPlaceHolder>.ReadAllText(old_global_file);
                if (!string.IsNullOrEmpty(text))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(text);
                    XmlNode documentElement = xmlDocument.DocumentElement;
                    ret = migrate_checker_global(Logic.globalSettings, documentElement);
                    if (ret)
                    {
                        ret = Logic.globalSettings.Write();
                    }
                }
            }
            catch (Exception ex)
            {
                AddinLogic.LocalLog?.WriteLine(ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// The old file's Sending element feeds the Inspection section, and its SendingInspection
        /// element feeds ConfirmSending. migrate_checker_global_confirm has no try block. If it
        /// throws, control jumps to this catch, so the Option section is skipped, result becomes
        /// false and nothing is written.
        /// </summary>
        private bool migrate_checker_global(GlobalSettings global_settings, XmlNode root)
        {
            bool result = true;
            try
            {
                result &= migrate_checker_global_inspection(global_settings, root.SelectSingleNode("Sending"));
                result &= migrate_checker_global_confirm(global_settings, root.SelectSingleNode("SendingInspection"));
                result &= migrate_checker_global_option(global_settings, root.SelectSingleNode("Option"));
            }
            catch (Exception ex)
            {
                AddinLogic.LocalLog?.WriteLine(ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Parses by hand an element shaped as tag &gt; Fixed plus Value &gt; Enabled, Limit,
        /// WarningBehavior. It returns null when the Value element is missing, or when an exception
        /// occurs. Exceptions arise when the tag, Fixed, Enabled, Limit or WarningBehavior element
        /// is absent (null dereference), or when WarningBehavior is not a name or number of the
        /// enum. Callers treat null as keep the current setting.
        /// </summary>
        private SsType<SecInspection.SWarningSet> parseSWarningSet(XmlNode xmlNode, string tag)
        {
            SsType<SecInspection.SWarningSet> sWarningSet = null;
            try
            {
                XmlNode tag_node = xmlNode.SelectSingleNode(tag);
                bool is_fixed = false;
                // TryParse sets the output to false when the text is not a boolean. A Fixed value
                // of "yes" therefore gives is_fixed false rather than an error.
                bool.TryParse(tag_node.SelectSingleNode("Fixed").InnerText, out is_fixed);
                XmlNode value_node = tag_node.SelectSingleNode("Value");
                bool enabled = false;
                int limit = 0;
                SecInspection.EWarningBehavior warningBehavior = SecInspection.EWarningBehavior.WARNING;
                if (value_node != null)
                {
                    bool.TryParse(value_node.SelectSingleNode("Enabled").InnerText, out enabled);
                    // A non-numeric Limit such as "abc" leaves limit at 0 and does not throw, so
                    // the set is still built with a zero limit.
                    int.TryParse(value_node.SelectSingleNode("Limit").InnerText, out limit);
                    // Enum.Parse here is case-sensitive and throws on an unknown name. That throw
                    // is swallowed and the whole warning set comes back null.
                    warningBehavior = (SecInspection.EWarningBehavior)Enum.Parse(typeof(SecInspection.EWarningBehavior), value_node.SelectSingleNode("WarningBehavior").InnerText);
                    SecInspection.SWarningSet value = new SecInspection.SWarningSet(enabled, limit, warningBehavior);
                    sWarningSet = new SsType<SecInspection.SWarningSet>(is_fixed, value);
                }
            }
            catch
            {
            }
            return sWarningSet;
        }

        /// <summary>
        /// Groups and ProhibitiveWords are converted from strings to UTF-8 byte arrays, and the old
        /// Fixed flag is kept. For example, Fixed=true with ["sales","hr"] becomes SsType(true, [5
        /// bytes, 2 bytes]). Each of the five warning sets replaces the stored one only when
        /// parseSWarningSet returns non-null.
        /// </summary>
        private bool migrate_checker_global_inspection(GlobalSettings global_settings, XmlNode xmlNode)
        {
            bool result = true;
            try
            {
                SsType<List<string>> string_list = XmlSettings.ParseSsType<List<string>>(xmlNode, "Groups", "string");
                if (string_list != null)
                {
                    bool is_fixed = string_list.Fixed;
                    List<byte[]> list = new List<byte[]>();
                    foreach (string item in string_list.Value)
                    {
                        list.Add(Encoding.UTF8.GetBytes(item));
                    }
                    global_settings.Data.Inspection.Groups = new SsType<List<byte[]>>(is_fixed, list);
                }
                SsType<SecInspection.SWarningSet> warning_set = parseSWarningSet(xmlNode, "TotalAddresses");
                if (warning_set != null)
                {
                    global_settings.Data.Inspection.TotalAddresses = warning_set;
                }
                warning_set = parseSWarningSet(xmlNode, "OuterAddresses");
                if (warning_set != null)
                {
                    global_settings.Data.Inspection.OuterAddresses = warning_set;
                }
                warning_set = parseSWarningSet(xmlNode, "OuterDomains");
                if (warning_set != null)
                {
                    global_settings.Data.Inspection.OuterDomains = warning_set;
                }
                warning_set = parseSWarningSet(xmlNode, "AttachmentFiles");
                if (warning_set != null)
                {
                    global_settings.Data.Inspection.AttachmentFiles = warning_set;
                }
                warning_set = parseSWarningSet(xmlNode, "MailSize");
                if (warning_set != null)
                {
                    global_settings.Data.Inspection.MailSize = warning_set;
                }
                // Prohibitive is a plain SsType enum, so it uses the shared parser and not the
                // hand-written warning-set parser.
                SsType<SecInspection.EProhibitiveCheck> prohibitive = XmlSettings.ParseSsType<SecInspection.EProhibitiveCheck>(xmlNode, "Prohibitive");
                if (prohibitive != null)
                {
                    global_settings.Data.Inspection.Prohibitive = prohibitive;
                }
                string_list = XmlSettings.ParseSsType<List<string>>(xmlNode, "ProhibitiveWords", "string");
                if (string_list != null)
                {
                    bool is_fixed = string_list.Fixed;
                    List<byte[]> list = new List<byte[]>();
                    foreach (string item in string_list.Value)
                    {
                        list.Add(Encoding.UTF8.GetBytes(item));
                    }
                    global_settings.Data.Inspection.ProhibitiveWords = new SsType<List<byte[]>>(is_fixed, list);
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// The old InspectionCheck element maps to ConfirmCheck. With no try block, any parse
        /// exception propagates to migrate_checker_global. Fields already assigned before the
        /// exception remain in memory, but the file is not written.
        /// </summary>
        private bool migrate_checker_global_confirm(GlobalSettings global_settings, XmlNode xmlNode)
        {
            SsType<SecConfirmSending.EConfirmCheck> confirm_check = XmlSettings.ParseSsType<SecConfirmSending.EConfirmCheck>(xmlNode, "InspectionCheck");
            if (confirm_check != null)
            {
                global_settings.Data.ConfirmSending.ConfirmCheck = confirm_check;
            }
            SsType<bool> bool_value = XmlSettings.ParseSsType<bool>(xmlNode, "ConfirmAddresses");
            if (bool_value != null)
            {
                global_settings.Data.ConfirmSending.ConfirmAddresses = bool_value;
            }
            bool_value = XmlSettings.ParseSsType<bool>(xmlNode, "ConfirmSubject");
            if (bool_value != null)
            {
                global_settings.Data.ConfirmSending.ConfirmSubject = bool_value;
            }
            bool_value = XmlSettings.ParseSsType<bool>(xmlNode, "ConfirmBody");
            if (bool_value != null)
            {
                global_settings.Data.ConfirmSending.ConfirmBody = bool_value;
            }
            bool_value = XmlSettings.ParseSsType<bool>(xmlNode, "ConfirmAttachments");
            if (bool_value != null)
            {
                global_settings.Data.ConfirmSending.ConfirmAttachments = bool_value;
            }
            // InnerDelay and OuterDelay are copied as parsed integers, with their Fixed flags. No
            // range is applied here.
            SsType<int> delay = XmlSettings.ParseSsType<int>(xmlNode, "InnerDelay");
            if (delay != null)
            {
                global_settings.Data.ConfirmSending.InnerDelay = delay;
            }
            delay = XmlSettings.ParseSsType<int>(xmlNode, "OuterDelay");
            if (delay != null)
            {
                global_settings.Data.ConfirmSending.OuterDelay = delay;
            }
            SsType<SecConfirmSending.EAddBcc> add_bcc = XmlSettings.ParseSsType<SecConfirmSending.EAddBcc>(xmlNode, "AddBcc");
            if (add_bcc != null)
            {
                global_settings.Data.ConfirmSending.AddBcc = add_bcc;
            }
            SsType<List<string>> bcc_addresses = XmlSettings.ParseSsType<List<string>>(xmlNode, "BccAddresses", "string");
            if (bcc_addresses != null)
            {
                // The list becomes a new array through ToArray. The old Fixed flag is carried into
                // the new SsType<string[]>.
                global_settings.Data.ConfirmSending.BccAddresses = new SsType<string[]>(bcc_addresses.Fixed, bcc_addresses.Value.ToArray());
            }
            return true;
        }

        /// <summary>
        /// Copies the two window switches under the null-means-keep rule. Exceptions are handled by
        /// the caller's catch.
        /// </summary>
        private bool migrate_checker_global_option(GlobalSettings global_settings, XmlNode xmlNode)
        {
            SsType<bool> bool_value = XmlSettings.ParseSsType<bool>(xmlNode, "UseWarningWindow");
            if (bool_value != null)
            {
                global_settings.Data.CheckerOption.UseWarningWindow = bool_value;
            }
            bool_value = XmlSettings.ParseSsType<bool>(xmlNode, "UseConfirmWindow");
            if (bool_value != null)
            {
                global_settings.Data.CheckerOption.UseConfirmWindow = bool_value;
            }

            return true;
        }

        /// <summary>
        /// Local checker flow. It reads with the plain XML reader, maps, and writes
        /// Logic.localSettings only when the mapping returns true.
        /// </summary>
        private bool migrateCheckerLocal(string old_local_file)
        {
            bool ret = false;
            try
            {
                string text = XmlSettings.ReadAllText(old_local_file);
                if (!string.IsNullOrEmpty(text))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(text);
                    XmlNode documentElement = xmlDocument.DocumentElement;
                    ret = migrate_checker_local(Logic.localSettings, documentElement);
                    if (ret)
                    {
                        ret = Logic.localSettings.Write();
                    }
                }
            }
            catch (Exception ex)
            {
                AddinLogic.LocalLog?.WriteLine(ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Runs both local checker sections with &amp;=. An exception from the option section is
        /// logged here and turns the result false, which prevents the Write.
        /// </summary>
        private bool migrate_checker_local(LocalSettings local_settings, XmlNode root)
        {
            bool result = true;
            try
            {
                result &= migrate_checker_local_confirm_window(local_settings, root.SelectSingleNode("ConfirmWindow"));
                result &= migrate_checker_local_option(local_settings, root.SelectSingleNode("Option"));
            }
            catch (Exception ex)
            {
                AddinLogic.LocalLog?.WriteLine(ex.Message);
                result = false;
            }

            return result;
        }

        private bool migrate_checker_local_confirm_window(LocalSettings local_settings, XmlNode xmlNode)
        {
            return true;
        }

        /// <summary>
        /// Only AttachSaveFolder is taken, and it goes into CheckerOption. An empty or missing
        /// value keeps the current folder.
        /// </summary>
        private bool migrate_checker_local_option(LocalSettings local_settings, XmlNode xmlNode)
        {
            string text = XmlSettings.ParseType<string>(xmlNode, "AttachSaveFolder");
            if (!string.IsNullOrEmpty(text))
            {
                local_settings.Data.CheckerOption.AttachSaveFolder = text;
            }

            return true;
        }
        /// <summary>
        /// Private, so instances are created only from inside the class, as CheckMigrate does. The
        /// version checker is built from the same logic object the migrator writes to.
        /// </summary>
        private SettingsMigrator(BizLogic logic)
        {
            Logic = logic;
            VersionChecker = new SettingsVersionChecker(logic);
        }

        /// <summary>
        /// Steps run in order: check the versions, migrate, then record the new version. The
        /// version is stored only when a migration was needed and Migrate returned true. If Migrate
        /// fails, the stored version stays lower, and the next call finds that migration is still
        /// needed.
        /// </summary>
        public static bool CheckMigrate(BizLogic logic)
        {
            bool ret = false;
            var migrator = new SettingsMigrator(logic);

            bool chk = migrator.checkNeedMigration();
            if (chk)
            {
                ret = migrator.Migrate();
            }

            if (chk && ret)
            {
                ret = migrator.setCurrentVersion();
            }

            return true;
        }

        /// <summary>
        /// Needs migration only when the stored version is strictly lower. For example, stored 3
        /// with product 4 gives true, while 4 with 4 or 5 with 4 gives false. An exception, such as
        /// a null settings chain, is logged and gives false, so no migration runs.
        /// </summary>
        private bool checkNeedMigration()
        {
            bool ret = false;
            try
            {
                int settingVersion = Logic.addinLocalSettings.Data.Option.SettingsVersion;
                int aplSettingVersion = AddinLogic.ProductInformation.SettingsVersion;

                if (settingVersion < aplSettingVersion)
                {
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                AddinLogic.LocalLog?.WriteLine(ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Copies the product's settings version into the add-in local settings and returns the
        /// result of WriteNoInvoke. Any exception is logged and gives false.
        /// </summary>
        private bool setCurrentVersion()
        {
            bool ret = false;
            try
            {
                Logic.addinLocalSettings.Data.Option.SettingsVersion = AddinLogic.ProductInformation.SettingsVersion;
                ret = Logic.addinLocalSettings.WriteNoInvoke();
            }
            catch (Exception ex)
            {
                AddinLogic.LocalLog?.WriteLine(ex.Message);
            }

            return ret;
        }
        /// <summary>
        /// The attacher pass runs before the checker pass, and both use the same two old file
        /// paths. The checker pass writes the same shared settings objects again, so its writes
        /// also persist whatever the attacher pass left in memory.
        /// </summary>
        private bool Migrate()
        {
            AttacherMigrator(VersionChecker.OldGlobalSettingsFile, VersionChecker.OldLocalSettingsFile);
            return CheckerMigrator(VersionChecker.OldGlobalSettingsFile, VersionChecker.OldLocalSettingsFile);
        }
    }

    /// <summary>
    /// An empty class, used in this code only as the type argument that lets the static ReadAllText
    /// of the generic encrypted-settings reader be called.
    /// </summary>
    class DummyPlaceHolder
    {

    }
}
