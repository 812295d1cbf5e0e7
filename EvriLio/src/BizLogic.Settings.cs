/*
 * Builds the dialogs behind the ribbon's settings buttons. new_settings_form opens a ribbon update
 * and creates a FormSettings that is locked when the global settings are. show_settings_form shows
 * it; on OK it writes the global and local settings files and notifies the ribbon. It always
 * disposes the form and closes the update, so every form from new_settings_form must reach
 * show_settings_form. Global entries are passed as the setting objects themselves, local entries
 * as a current value with a setter. Folder properties are edited the same way but stored per
 * folder through FolderProperties.
 */
using System.Windows.Forms;
using Microsoft.Office.Core;
using SsSettings;
using EvriLio.Forms.Attacher;
using EvriLio.Forms.Common;

namespace EvriLio
{
    /// <summary>
    /// The ribbon's settings actions: each opens its settings in a dialog and saves them on OK.
    /// </summary>
    public partial class BizLogic
    {
        /// <summary>
        /// Must be paired with show_settings_form, whose finally ends the ribbon update begun here.
        /// The title is translated with the translator in force at this moment.
        /// </summary>
        private FormSettings new_settings_form(string title)
        {
            Ribbon?.BeginUpdate();
            return new FormSettings(this, tr(title), globalSettings.Locked);
        }

        /// <summary>
        /// Shows the dialog; on OK writes both settings files and tells the ribbon.
        /// </summary>
        private bool show_settings_form(Form form)
        {
            try
            {
                // Any result but OK, such as Cancel or closing the window, writes nothing and
                // returns false.
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                // Both files are written whichever section the dialog edited.
                globalSettings.Write();
                localSettings.Write();
                Ribbon?.OnSettingChanged();
                return true;
            }
            finally
            {
                // Runs on every path, including exceptions from ShowDialog or a write, so the form
                // is always disposed and the ribbon update closed.
                form.Dispose();
                Ribbon?.EndUpdate();
            }
        }

        public void actionAttachmentSettings(IRibbonControl control)
        {
            var global = globalSettings.Data.Attachment;
            var local = localSettings.Data.Attachment;
            var form = new_settings_form("Attachment settings");
            const string group = "FormAttachmentSettings";
            // AddGlobal receives the setting object itself, while AddLocal below receives the
            // current value and a setter that writes back into the local section.
            form.AddGlobal(group, "ZIP on CTRL key", global.CtrlBehavior);
            form.AddGlobal(group, "Confirm everytime", global.ConfirmEverytime);
            form.AddGlobal(group, "Default attachment type", global.ArchiveType);
            form.AddGlobal(group, "Change file extension", global.ChangeFileExtension);
            form.AddGlobal(group, "Extension", global.FileExtension);
            form.AddLocal(group, "Check no attachment", local.CheckNoAttachment, v => local.CheckNoAttachment = v);
            form.AddLocal(group, "Check words", local.CheckAttachmentsWords, v => local.CheckAttachmentsWords = v);
            show_settings_form(form);
        }

        public void actionMakingPassword(IRibbonControl control)
        {
            var global = globalSettings.Data.MakingPassword;
            var local = localSettings.Data.MakingPassword;
            var form = new_settings_form("Making password");
            const string group = "FormMakingPassword";
            form.AddGlobal(group, "Auto generate", global.AutoGenerate);
            form.AddGlobal(group, "Confirm input password", global.ConfirmPassword);
            form.AddGlobal(group, "Minimum number of characters", global.MinCharacters);
            form.AddGlobal(group, "Maximum number of characters", global.MaxCharacters);
            form.AddGlobal(group, "Alphabets", global.UseAlphabets);
            form.AddGlobal(group, "Digits", global.UseDigits);
            form.AddGlobal(group, "Symbols", global.UseSymbols);
            form.AddGlobal(group, "Needs mixed", global.NeedMixed);
            form.AddGlobal(group, "Template", global.Template);
            form.AddLocal(group, "Copy to clipboard", local.CopyToClipboard, v => local.CopyToClipboard = v);
            form.AddLocal(group, "Mask password", local.MaskPassword, v => local.MaskPassword = v);
            show_settings_form(form);
        }

        public void actionToSendPassword(IRibbonControl control)
        {
            // Opened by hand because this form is not made by new_settings_form;
            // show_settings_form below still closes it.
            Ribbon?.BeginUpdate();
            // The form's copy shares the SsType wrappers with its source and its OK writes them even
            // when validation then refuses; it gets wrappers of its own so a Cancel changes nothing.
            var global = globalSettings.Data.ToSendPassword;
            // Only the global section is copied; the local section is passed as it is.
            var form = new FormToSendPassword(this, CheckLicense().RunType, globalSettings.Locked,
                new Settings.Attacher.Global.SecToSendPassword() {
                    NextMail = new SsType<bool>(global.NextMail),
                    InsertPasswordType = new SsType<Settings.Attacher.Global.SecToSendPassword.EInsertPasswordType>(global.InsertPasswordType),
                    NotifyFullPassword = new SsType<bool>(global.NotifyFullPassword),
                    AutoExtract = new SsType<bool>(global.AutoExtract),
                }, localSettings.Data.ToSendPassword);
            // FormClosed is raised inside ShowDialog, before show_settings_form writes. On OK, the
            // form's sections therefore replace the stored ones and are the ones written; on any
            // other result the stored sections stay as they were.
            form.FormClosed += (s, e) => {
                if (form.DialogResult == DialogResult.OK)
                {
                    globalSettings.Data.ToSendPassword = form.GToSendPassword;
                    localSettings.Data.ToSendPassword = form.LToSendPassword;
                }
            };
            show_settings_form(form);
        }

        public void actionAttachmentOpenSetting(IRibbonControl control)
        {
            var local = localSettings.Data.AttacherOption;
            var form = new_settings_form("Attachment open settings");
            const string group = "FormAttachmentOpenSettings";
            form.AddLocal(group, "Quick open", local.QuickOpen, v => local.QuickOpen = v);
            // actionSaveOpen reads ExtractArchiveOnSave and QuickOpen for each attachment it
            // saves.
            form.AddLocal(group, "Extract archive on save", local.ExtractArchiveOnSave, v => local.ExtractArchiveOnSave = v);
            // AttachSaveFolder is the fallback getDefaultPreviousFolder uses when no folder was
            // chosen before.
            form.AddLocal(group, "Save folder", local.AttachSaveFolder, v => local.AttachSaveFolder = v);
            form.AddLocal(group, "Folder association", local.FolderAssociation, v => local.FolderAssociation = v);
            show_settings_form(form);
        }

        public void actionOptionAttacher(IRibbonControl control)
        {
            // The global and local AttacherOption are separate sections; the local one also holds
            // the open settings edited in actionAttachmentOpenSetting.
            var global = globalSettings.Data.AttacherOption;
            var local = localSettings.Data.AttacherOption;
            var form = new_settings_form("Attacher options");
            const string group = "FormAttacherOptions";
            form.AddGlobal(group, "Check warning to single reply from multiple addresses mail", global.SingleReplyCheck);
            form.AddGlobal(group, "Mark of the web", global.MarkOfTheWeb);
            form.AddLocal(group, "Use drop target window", local.UseDropTargetWindow, v => local.UseDropTargetWindow = v);
            form.AddLocal(group, "Allow auto send next mail", local.AllowAutoSendNextMailInAnyCase, v => local.AllowAutoSendNextMailInAnyCase = v);
            show_settings_form(form);
        }

        public void actionSendingSettings(IRibbonControl control)
        {
            // Every inspection value is global, so no entry here needs a setter.
            var global = globalSettings.Data.Inspection;
            var form = new_settings_form("Inspection settings");
            const string group = "FormInspectionSettings";
            form.AddGlobal(group, "Group domains", global.Groups);
            form.AddGlobal(group, "Total addresses", global.TotalAddresses);
            form.AddGlobal(group, "Addresses outside of group", global.OuterAddresses);
            form.AddGlobal(group, "Domains outside of group", global.OuterDomains);
            form.AddGlobal(group, "Attachment files", global.AttachmentFiles);
            form.AddGlobal(group, "Maximum mail size (KB)", global.MailSize);
            form.AddGlobal(group, "Prohibitive", global.Prohibitive);
            form.AddGlobal(group, "Prohibitive word", global.ProhibitiveWords);
            show_settings_form(form);
        }

        public void actionConfirmationSettings(IRibbonControl control)
        {
            var global = globalSettings.Data.ConfirmSending;
            var form = new_settings_form("Confirmation settings");
            const string group = "FormConfirmationSettings";
            form.AddGlobal(group, "Confirmation check", global.ConfirmCheck);
            form.AddGlobal(group, "Addresses", global.ConfirmAddresses);
            form.AddGlobal(group, "Subject", global.ConfirmSubject);
            form.AddGlobal(group, "Body", global.ConfirmBody);
            form.AddGlobal(group, "Attachments", global.ConfirmAttachments);
            form.AddGlobal(group, "Inner group", global.InnerDelay);
            form.AddGlobal(group, "Out of group", global.OuterDelay);
            form.AddGlobal(group, "Auto Bcc", global.AutoBcc);
            form.AddGlobal(group, "Add bcc header", global.AddBcc);
            form.AddGlobal(group, "Mail address", global.BccAddresses);
            show_settings_form(form);
        }

        public void actionOptionChecker(IRibbonControl control)
        {
            // The display switches are global; the confirm window's details and colours are local
            // settings.
            var global = globalSettings.Data.CheckerOption;
            var local = localSettings.Data.CheckerOption;
            var form = new_settings_form("Checker options");
            const string group = "FormCheckerOptions";
            form.AddGlobal(group, "Display warning form", global.UseWarningWindow);
            form.AddGlobal(group, "Display confirm form", global.UseConfirmWindow);
            form.AddLocal(group, "Accepted check box", local.ConfirmWindowAcceptCheckBox, v => local.ConfirmWindowAcceptCheckBox = v);
            form.AddLocal(group, "Accepted body", local.ConfirmWindowAcceptBody, v => local.ConfirmWindowAcceptBody = v);
            form.AddLocal(group, "Warning number", local.ConfirmWindowWarningNumber, v => local.ConfirmWindowWarningNumber = v);
            form.AddLocal(group, "Outside back color", local.OuterBackColor, v => local.OuterBackColor = v);
            form.AddLocal(group, "Outside text color", local.OuterTextColor, v => local.OuterTextColor = v);
            form.AddLocal(group, "Error back color", local.ErrorBackColor, v => local.ErrorBackColor = v);
            form.AddLocal(group, "Error text color", local.ErrorTextColor, v => local.ErrorTextColor = v);
            // The checker keeps its own AttachSaveFolder, separate from the one in the local
            // AttacherOption.
            form.AddLocal(group, "Attachment save folder", local.AttachSaveFolder, v => local.AttachSaveFolder = v);
            show_settings_form(form);
        }
    
        public void actionAssocFolderProperty(IRibbonControl control)
        {
            // Both folder buttons open the same fields; only the dialog title differs.
            edit_folder_property("Folder association");
        }

        public void actionAttachFolderProperty(IRibbonControl control)
        {
            edit_folder_property("Folder attachment setting");
        }

        /// <summary>
        /// The current folder's property, edited in one dialog and saved for the folder, or removed.
        /// </summary>
        private void edit_folder_property(string title)
        {
            // With no explorer, no current folder, or no account for the folder's store, the
            // action ends without a message.
            var folder = CurrentExplorer?.CurrentFolder;
            var account = folder == null ? null : AccountList.GetAccountForStore(folder.StoreID);
            if (account == null)
            {
                return;
            }
            var properties = new Logic.Attacher.FolderProperties(this, account);
            bool registered = false;
            // registered reports whether the folder already has its own setting. The returned
            // property is changed in place by the setters below.
            var fp = properties.getFolderProperty(folder, ref registered, true);
            bool remove = false;
            var form = new_settings_form(title);
            const string group = "FormFolderProperty";
            form.AddLocal(group, "Folder", fp.PreviousFolder ?? "", v => fp.PreviousFolder = v);
            form.AddLocal(group, "Keep folder", fp.KeepFolder, v => fp.KeepFolder = v);
            form.AddLocal(group, "Default attachment type", fp.ArchiveType, v => fp.ArchiveType = v);
            form.AddLocal(group, "Confirm everytime", fp.ConfirmEverytime, v => fp.ConfirmEverytime = v);
            form.AddLocal(group, "Change file extension", fp.ChangeFileExtension, v => fp.ChangeFileExtension = v);
            form.AddLocal(group, "Extension", fp.FileExtension ?? "", v => fp.FileExtension = v);
            form.AddLocal(group, "Auto generate", fp.AutoGenerate, v => fp.AutoGenerate = v);
            form.AddLocal(group, "Confirm input password", fp.ConfirmPassword, v => fp.ConfirmPassword = v);
            form.AddLocal(group, "Template", fp.MakingTemplate ?? "", v => fp.MakingTemplate = v);
            form.AddLocal(group, "Insert password", fp.InsertPasswordType, v => fp.InsertPasswordType = v);
            form.AddLocal(group, "Send an another mail", fp.NextMail, v => fp.NextMail = v);
            form.AddLocal(group, "Auto send", fp.AutoSend, v => fp.AutoSend = v);
            form.AddLocal(group, "Delay per MB", fp.DelayPasswordMailPerMB, v => fp.DelayPasswordMailPerMB = v);
            form.AddLocal(group, "Notify full password", fp.NotifyFullPassword, v => fp.NotifyFullPassword = v);
            form.AddLocal(group, "Auto extract", fp.AutoExtract, v => fp.AutoExtract = v);
            // Removal is offered only for a folder that already has a setting.
            if (registered)
            {
                form.AddLocal(group, "Remove the folder setting", false, v => remove = v);
            }
            if (show_settings_form(form))
            {
                // Removing wins over any edits made in the same dialog; Cancel leaves the folder
                // untouched either way.
                if (remove)
                {
                    properties.removeFolderProperty(folder);
                }
                else
                {
                    // The edited property is stored for this folder. show_settings_form has
                    // already written the global and local files as well.
                    properties.setFolderProperty(folder, fp);
                }
            }
        }
    }
}
