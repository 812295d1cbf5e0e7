/*
 * Shows a dialog listing the settings of a GlobalSetting across six tabbed list views, one row per
 * setting, where each row's check box shows and edits that setting's Fixed flag. The constructor
 * builds Settings from the passed object, sets the tab order and gathers the list views. Load adds
 * two columns to each list, fills the rows and syncs the "set all" box. Each row's Tag holds its
 * setting object, so btnOk_Click can write the check states back into Settings after a Yes answer.
 * lvItemChecked and cbSetAll_CheckedChanged keep the master box and the rows in step, and each
 * detaches the other's handler while it changes state so neither triggers the other.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Sealed;
using SsOutlook;
using EvriLio.Settings;

namespace EvriLio.Forms.Common
{
    public partial class FormSettingLock : Form
    {
        /// <summary>
        /// Supplies text translation through tr, the form load and close hooks, the message box
        /// title and the translator groups used while filling the lists.
        /// </summary>
        internal BizLogic Logic;
        public FormSettingLock(BizLogic logic, ELicenseType run_type, bool global_locked, GlobalSetting global_setting)
        {
            Logic = logic;
            RunType = run_type;
            GlobalLocked = global_locked;

            // Edits made on Save go into this new object rather than into the global_setting
            // argument, and the caller reads them back through the Settings property.
            Settings = new GlobalSetting(global_setting);

            InitializeComponent();

            // Clearing and re-adding the six pages fixes their shown order here, whatever order
            // the designer added them in.
            tabSettingLock.TabPages.Clear();
            tabSettingLock.TabPages.Add(tabAttachmentSetting);
            tabSettingLock.TabPages.Add(tabMakingPassword);
            tabSettingLock.TabPages.Add(tabToSendPassword);

            tabSettingLock.TabPages.Add(tabInspectionSettings);
            tabSettingLock.TabPages.Add(tabConfirmSettings);

            tabSettingLock.TabPages.Add(tabOption);

            // Every bulk step (the check-state scan, set all, begin/end update and saving) walks
            // this list, so a list view missing from it would be ignored by all of them; the order
            // matches the tabs.
            ListViews = new List<ListView>();
            ListViews.Add(lvAttachmentSettings);
            ListViews.Add(lvMakingPassword);
            ListViews.Add(lvToSendPassword);
            ListViews.Add(lvInspectionSettings);
            ListViews.Add(lvConfirmSettings);
            ListViews.Add(lvOtherSettings);
        }

        // プロパティ
        public GlobalSetting Settings
        {
            get;
            set;
        }

        private ELicenseType RunType;
        private bool GlobalLocked;
        private List<ListView> ListViews;

        /// <summary>
        /// Runs the load hook, then fills every list with its ItemChecked handler detached, then
        /// sets the lock box and finally syncs the "set all" box once from the loaded rows.
        /// </summary>
        private void FormSettingLock_Load(object sender, EventArgs e)
        {
            Logic.OnFormLoad(this, false);

            // Rows are added already checked or unchecked, so the handler is detached to stop
            // lvItemChecked from firing once for each added row.
            lvBeginUpdate();

            foreach (var lv in ListViews)
            {
                lv.Columns.Add(Logic.tr("Setting item"));
                lv.Columns.Add(Logic.tr("Current value"));

                // Both columns get half of the form width minus 8, using integer division; for
                // example a Width of 762 gives 754, so each column is 377 pixels wide.
                var width = Width - 8;
                for (int i = 0; i < 2; ++i)
                {
                    lv.Columns[i].Width = width / 2;
                }
            }

            getAttachmentSettings(lvAttachmentSettings);
            getMakingPassword(lvMakingPassword);
            getToSendPassword(lvToSendPassword);

            getInspectionSettings(lvInspectionSettings);
            getConfirmSending(lvConfirmSettings);

            getOtherSettings(lvOtherSettings);

            lvEndUpdate();

            cbUseSettingLock.Checked = Settings.SettingLock.Locked;

            // Because the handlers were detached while filling, this direct call is what first
            // sets the "set all" box to match the loaded rows; neither argument is used.
            lvItemChecked(null, null);
        }

        private void FormSettingLock_FormClosed(object sender, FormClosedEventArgs e)
        {
            Logic.OnFormClosed(this, false);
        }

        /// <summary>
        /// Summary of the check states of all rows; UNKNOWN remains only when no list has any row.
        /// </summary>
        private enum ECheckDetail
        {
            UNKNOWN,
            ALL_OFF,
            COMPLEX,
            ALL_ON,
        }

        /// <summary>
        /// Scans the rows of every list in ListViews order. The first row sets the result to ALL_ON
        /// or ALL_OFF, and the first later row that differs returns COMPLEX at once; for example
        /// checked, checked, unchecked gives ALL_ON, ALL_ON, then COMPLEX.
        /// </summary>
        private ECheckDetail checkChekced()
        {
            var result = ECheckDetail.UNKNOWN;

            foreach (var listView in ListViews)
            {
                foreach (ListViewItem item in listView.Items)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    if (result == ECheckDetail.UNKNOWN)
                    {
                        result = item.Checked ? ECheckDetail.ALL_ON : ECheckDetail.ALL_OFF;
                    }
                    else
                    {
                        var current = item.Checked ? ECheckDetail.ALL_ON : ECheckDetail.ALL_OFF;

                        if (result != current)
                        {
                            return ECheckDetail.COMPLEX;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Handles ItemChecked for all six lists. The master box's handler is detached first
        /// because assigning CheckState here would otherwise run cbSetAll_CheckedChanged and
        /// overwrite every row with one value.
        /// </summary>
        private void lvItemChecked(object sender, ItemCheckedEventArgs e)
        {
            cbSetAll.CheckedChanged -= cbSetAll_CheckedChanged;

            switch (checkChekced())
            {
                case ECheckDetail.ALL_OFF:
                    cbSetAll.CheckState = CheckState.Unchecked;
                    break;

                case ECheckDetail.ALL_ON:
                    cbSetAll.CheckState = CheckState.Checked;
                    break;

                case ECheckDetail.COMPLEX:
                // UNKNOWN (no rows at all) also falls through to Indeterminate.
                default:
                    cbSetAll.CheckState = CheckState.Indeterminate;
                    break;
            }

            cbSetAll.CheckedChanged += cbSetAll_CheckedChanged;
        }

        /// <summary>
        /// Applies the master box to every row in every list. CheckBox.Checked reads true in both
        /// the Checked and Indeterminate states.
        /// </summary>
        private void cbSetAll_CheckedChanged(object sender, EventArgs e)
        {
            // Row handlers are detached so that changing each row does not run lvItemChecked,
            // which would reset the master box while it is being applied.
            lvBeginUpdate();

            bool set = cbSetAll.Checked;

            foreach (var listView in ListViews)
            {
                foreach (ListViewItem item in listView.Items)
                {
                    item.Checked = set;
                }
            }

            lvEndUpdate();
        }

        /// <summary>
        /// Must be paired with lvEndUpdate, since each call pair removes and re-adds lvItemChecked
        /// once; an unmatched lvEndUpdate would attach it a second time and make it run twice per
        /// change.
        /// </summary>
        private void lvBeginUpdate()
        {
            foreach (var listView in ListViews)
            {
                listView.BeginUpdate();
                listView.ItemChecked -= lvItemChecked;
            }
        }

        private void lvEndUpdate()
        {
            foreach (var listView in ListViews)
            {
                listView.ItemChecked += lvItemChecked;
                listView.EndUpdate();
            }
        }

        /// <summary>
        /// Builds a two-column row: the translated label and the value's ToString text, also passed
        /// through tr, or an empty string when value is null. The row's check box starts from
        /// _fixed, and Tag keeps the setting object; btnOk_Click only writes back rows whose Tag is
        /// an SsSettings.SsTypeBase.
        /// </summary>
        private void addLine(ListView lv, bool _fixed, string item, object value, object field)
        {
            var subitems = new List<string>();

            subitems.Add(Logic.tr(item));

            if (value == null)
            {
                subitems.Add("");
            }
            else
            {
                subitems.Add(Logic.tr(value.ToString()));
            }

            var lvi = new ListViewItem(subitems.ToArray());
            lvi.Checked = _fixed;
            lvi.Tag = field;

            lvi = lv.Items.Add(lvi);
        }

        /// <summary>
        /// Each row passes a setting's Fixed flag, its Value for display and the setting object
        /// itself to addLine, between beginGroup and endGroup calls on the translator.
        /// </summary>
        private void getAttachmentSettings(ListView lv)
        {
            Logic?.LanguageTranslator?.beginGroup("FormAttachmentSettings");

            addLine(lv, Settings.Attachment.CtrlBehavior.Fixed, "ZIP on CTRL key", Settings.Attachment.CtrlBehavior.Value, Settings.Attachment.CtrlBehavior);
            addLine(lv, Settings.Attachment.ConfirmEverytime.Fixed, "Confirm everytime", Settings.Attachment.ConfirmEverytime.Value, Settings.Attachment.ConfirmEverytime);
            addLine(lv, Settings.Attachment.ArchiveType.Fixed, "Default attachment type", Settings.Attachment.ArchiveType.Value, Settings.Attachment.ArchiveType);

            addLine(lv, Settings.Attachment.ChangeFileExtension.Fixed, "Change file extension", Settings.Attachment.ChangeFileExtension.Value, Settings.Attachment.ChangeFileExtension);
            addLine(lv, Settings.Attachment.FileExtension.Fixed, "Extension", Settings.Attachment.FileExtension.Value, Settings.Attachment.FileExtension);

            Logic?.LanguageTranslator?.endGroup();
        }

        private void getMakingPassword(ListView lv)
        {
            Logic?.LanguageTranslator?.beginGroup("FormMakingPassword");

            addLine(lv, Settings.MakingPassword.AutoGenerate.Fixed, "Auto generate", Settings.MakingPassword.AutoGenerate.Value, Settings.MakingPassword.AutoGenerate);
            addLine(lv, Settings.MakingPassword.ConfirmPassword.Fixed, "Confirm input password", Settings.MakingPassword.ConfirmPassword.Value, Settings.MakingPassword.ConfirmPassword);

            addLine(lv, Settings.MakingPassword.MinCharacters.Fixed, "Minimum number of characters", Settings.MakingPassword.MinCharacters.Value, Settings.MakingPassword.MinCharacters);
            addLine(lv, Settings.MakingPassword.MaxCharacters.Fixed, "Maximum number of characters", Settings.MakingPassword.MaxCharacters.Value, Settings.MakingPassword.MaxCharacters);

            addLine(lv, Settings.MakingPassword.UseAlphabets.Fixed, "Alphabets", Settings.MakingPassword.UseAlphabets.Value, Settings.MakingPassword.UseAlphabets);
            addLine(lv, Settings.MakingPassword.UseDigits.Fixed, "Digits", Settings.MakingPassword.UseDigits.Value, Settings.MakingPassword.UseDigits);
            addLine(lv, Settings.MakingPassword.UseSymbols.Fixed, "Symbols", Settings.MakingPassword.UseSymbols.Value, Settings.MakingPassword.UseSymbols);

            addLine(lv, Settings.MakingPassword.NeedMixed.Fixed, "Needs mixed", Settings.MakingPassword.NeedMixed.Value, Settings.MakingPassword.NeedMixed);

            addLine(lv, Settings.MakingPassword.Template.Fixed, "Template", Settings.MakingPassword.Template.Value, Settings.MakingPassword.Template);

            Logic?.LanguageTranslator?.endGroup();
        }

        private void getToSendPassword(ListView lv)
        {
            Logic?.LanguageTranslator?.beginGroup("FormToSendPassword");

            addLine(lv, Settings.ToSendPassword.NextMail.Fixed, "Send an another mail", Settings.ToSendPassword.NextMail.Value, Settings.ToSendPassword.NextMail);
            addLine(lv, Settings.ToSendPassword.NotifyFullPassword.Fixed, "Notify full password", Settings.ToSendPassword.NotifyFullPassword.Value, Settings.ToSendPassword.NotifyFullPassword);
            addLine(lv, Settings.ToSendPassword.AutoExtract.Fixed, "Auto extract", Settings.ToSendPassword.AutoExtract.Value, Settings.ToSendPassword.AutoExtract);

            Logic?.LanguageTranslator?.endGroup();
        }

        /// <summary>
        /// Groups and ProhibitiveWords hold sequences of byte arrays; each entry is decoded as
        /// UTF-8 and the entries are joined with commas, so two entries decoding to "a" and "b"
        /// show as "a,b". A null value shows as an empty string.
        /// </summary>
        private void getInspectionSettings(ListView lv)
        {
            Logic?.LanguageTranslator?.beginGroup("FormInspectionSettings");

            string value = "";

            if (Settings.Inspection.Groups.Value != null)
            {
                List<string> groups = new List<string>();

                foreach (byte[] v in Settings.Inspection.Groups.Value)
                {
                    groups.Add(System.Text.Encoding.UTF8.GetString(v));
                }

                value = String.Join(",", groups);
            }

            addLine(lv, Settings.Inspection.Groups.Fixed, "Group domains", value, Settings.Inspection.Groups);
            addLine(lv, Settings.Inspection.TotalAddresses.Fixed, "Total addresses", Settings.Inspection.TotalAddresses.Value, Settings.Inspection.TotalAddresses);
            addLine(lv, Settings.Inspection.OuterAddresses.Fixed, "Addresses outside of group", Settings.Inspection.OuterAddresses.Value, Settings.Inspection.OuterAddresses);
            addLine(lv, Settings.Inspection.OuterDomains.Fixed, "Domains outside of group", Settings.Inspection.OuterDomains.Value, Settings.Inspection.OuterDomains);
            addLine(lv, Settings.Inspection.AttachmentFiles.Fixed, "Attachment files", Settings.Inspection.AttachmentFiles.Value, Settings.Inspection.AttachmentFiles);
            addLine(lv, Settings.Inspection.MailSize.Fixed, "Maximum mail size (KB)", Settings.Inspection.MailSize.Value, Settings.Inspection.MailSize);
            addLine(lv, Settings.Inspection.Prohibitive.Fixed, "Prohibitive", Settings.Inspection.Prohibitive.Value, Settings.Inspection.Prohibitive);

            // Reset so that a null ProhibitiveWords value shows empty instead of repeating the
            // group domain text.
            value = "";

            if (Settings.Inspection.ProhibitiveWords.Value != null)
            {
                List<string> words = new List<string>();

                foreach (byte[] v in Settings.Inspection.ProhibitiveWords.Value)
                {
                    words.Add(System.Text.Encoding.UTF8.GetString(v));
                }

                value = String.Join(",", words);
            }

            addLine(lv, Settings.Inspection.ProhibitiveWords.Fixed, "Prohibitive word", value, Settings.Inspection.ProhibitiveWords);

            Logic?.LanguageTranslator?.endGroup();
        }

        private void getConfirmSending(ListView lv)
        {
            Logic?.LanguageTranslator?.beginGroup("FormConfirmationSettings");

            addLine(lv, Settings.ConfirmSending.ConfirmCheck.Fixed, "Confirmation check", Settings.ConfirmSending.ConfirmCheck.Value, Settings.ConfirmSending.ConfirmCheck);
            addLine(lv, Settings.ConfirmSending.ConfirmAddresses.Fixed, "Addresses", Settings.ConfirmSending.ConfirmAddresses.Value, Settings.ConfirmSending.ConfirmAddresses);
            addLine(lv, Settings.ConfirmSending.ConfirmSubject.Fixed, "Subject", Settings.ConfirmSending.ConfirmSubject.Value, Settings.ConfirmSending.ConfirmSubject);
            addLine(lv, Settings.ConfirmSending.ConfirmBody.Fixed, "Body", Settings.ConfirmSending.ConfirmBody.Value, Settings.ConfirmSending.ConfirmBody);
            addLine(lv, Settings.ConfirmSending.ConfirmAttachments.Fixed, "Attachments", Settings.ConfirmSending.ConfirmAttachments.Value, Settings.ConfirmSending.ConfirmAttachments);
            addLine(lv, Settings.ConfirmSending.InnerDelay.Fixed, "Inner group", Settings.ConfirmSending.InnerDelay.Value, Settings.ConfirmSending.InnerDelay);
            addLine(lv, Settings.ConfirmSending.OuterDelay.Fixed, "Out of group", Settings.ConfirmSending.OuterDelay.Value, Settings.ConfirmSending.OuterDelay);

            addLine(lv, Settings.ConfirmSending.AddBcc.Fixed, "Add bcc header", Settings.ConfirmSending.AddBcc.Value, Settings.ConfirmSending.AddBcc);

            string value = "";

            // BccAddresses already holds strings, so they are joined with commas without decoding,
            // and a null value shows as empty.
            if (Settings.ConfirmSending.BccAddresses.Value != null)
            {
                List<string> addresses = new List<string>();

                foreach (string v in Settings.ConfirmSending.BccAddresses.Value)
                {
                    addresses.Add(v);
                }

                value = String.Join(",", addresses);
            }

            addLine(lv, Settings.ConfirmSending.BccAddresses.Fixed, "Mail address", value, Settings.ConfirmSending.BccAddresses);

            Logic?.LanguageTranslator?.endGroup();
        }

        /// <summary>
        /// The options tab takes rows from two setting groups, each added inside its own translator
        /// group.
        /// </summary>
        private void getOtherSettings(ListView lv)
        {
            Logic?.LanguageTranslator?.beginGroup("FormAttacherOptions");

            addLine(lv, Settings.AttacherOption.SingleReplyCheck.Fixed, "Check warning to single reply from multiple addresses mail", Settings.AttacherOption.SingleReplyCheck.Value, Settings.AttacherOption.SingleReplyCheck);

            Logic?.LanguageTranslator?.endGroup();

            Logic?.LanguageTranslator?.beginGroup("FormCheckerOptions");

            addLine(lv, Settings.CheckerOption.UseWarningWindow.Fixed, "Display warning form", Settings.CheckerOption.UseWarningWindow.Value, Settings.CheckerOption.UseWarningWindow);
            addLine(lv, Settings.CheckerOption.UseConfirmWindow.Fixed, "Display confirm form", Settings.CheckerOption.UseConfirmWindow.Value, Settings.CheckerOption.UseConfirmWindow);

            Logic?.LanguageTranslator?.endGroup();
        }

        /// <summary>
        /// Asks for confirmation first; any answer other than Yes returns with the dialog still
        /// open and Settings unchanged. Otherwise it copies each row's check state into its
        /// setting's Fixed flag and the lock box into SettingLock.Locked.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(
                Logic.tr(@"Are you sure to save and regist settings to the server ?"),
                Logic.Title,
                MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }

            // チェックボックスのオン・オフの状態を Settings に反映する
            foreach (var listView in ListViews)
            {
                foreach (ListViewItem item in listView.Items)
                {
                    // Rows whose Tag is not an SsSettings.SsTypeBase are skipped and leave no
                    // change in Settings.
                    var field = item.Tag as SsSettings.SsTypeBase;

                    if (field != null)
                    {
                        field.Fixed = item.Checked;
                    }
                }
            }

            Settings.SettingLock.Locked = cbUseSettingLock.Checked;

            // btnOk has no DialogResult of its own, so setting it here is what closes a modal
            // dialog with OK, and only after the Yes answer and the write-back.
            DialogResult = DialogResult.OK;
        }
    }
}
