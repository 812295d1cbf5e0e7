/*
 * Checks the ribbon's settings dialogs from the user's side. click() builds the ribbon from the
 * add-in, clicks a button the way the explorer does, and hands each form that opens to an answer
 * callback. change_every_row alters every control in a fixed way, and after OK the tests read the
 * settings files through fresh GlobalSettings and LocalSettings objects to see what was stored.
 * press clicks buttons from the form's own message loop, so the nested dialogs they open reach the
 * same callback. Further tests cover Cancel, fixed items under a lock, folder properties, and a
 * saved forbidden word being used by the send check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EvriLio.Forms.Attacher;
using EvriLio.Settings;
using EvriLio.Settings.Checker.Global;
using Microsoft.Office.Core;
using Sealed;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace EvriLio.Tests
{
    /// <summary>The settings dialogs of the explorer ribbon (attacher and checker settings).</summary>
    public class SettingsDialogTests
    {
        /// <summary>
        /// Each of these buttons opens a single form that closes on OK or Cancel; the first test
        /// asserts exactly one dialog per button.
        /// </summary>
        static readonly string[] SettingsButtons = { "btnAttachmentSettings", "btnMakingPassword", "btnAttachmentOpenSetting",
            "btnOptionAttacher", "btnSendingSettings", "btnConfirmationSettings", "btnOptionChecker" };

        /// <summary>Clicks the explorer ribbon's button as Outlook does; answer closes the dialogs it opens.</summary>
        static List<string> click(AddinHost host, string id, Func<Form, DialogResult?> answer)
        {
            var ribbon = new RibbonHost(host.AddIn.CreateRibbonExtensibilityObject());
            // Assert.True fails the test when the ribbon cannot find or run the button.
            return Dialogs.Answer(answer, () => Assert.True(ribbon.Click(id, "Microsoft.Outlook.Explorer")));
        }

        /// <summary>The user changes every row of the dialog: a tick toggled, a number +1 typed, the next choice, a line added.</summary>
        static void change_every_row(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                // A tick is toggled; a number is typed as text one above its value, so it goes
                // through the control's own parsing; a combo moves to the next item and wraps to
                // the first after the last.
                if (c is CheckBox check) check.Checked = !check.Checked;
                else if (c is NumericUpDown number) number.Text = (number.Value + 1).ToString();
                else if (c is ComboBox combo) combo.SelectedIndex = (combo.SelectedIndex + 1) % combo.Items.Count;
                else if (c is TextBox box) box.Text += box.Multiline ? Environment.NewLine + "wörd" + Environment.NewLine : "x";
                else if (c is Button button && button.Text == "") button.BackColor = Color.Navy;
                else change_every_row(c);
            }
        }

        /// <summary>Clicks the form's buttons in turn, from the message loop (a dialog they open is answered by the timer).</summary>
        static void press(Form form, params string[] buttons)
        {
            // BeginInvoke delays the clicks until after the answer callback has returned, and runs
            // them from the form's message loop, so any dialog they open is also passed to the
            // callback.
            form.BeginInvoke((Action)(() => {
                foreach (var name in buttons)
                {
                    ((Button)Dialogs.Find(form, name)).PerformClick();
                }
            }));
        }

        static byte[][] utf8(params string[] words)
        {
            // Word lists are stored as UTF-8 byte arrays, and this builds the expected value in
            // that form.
            return words.Select(w => Encoding.UTF8.GetBytes(w)).ToArray();
        }

        [Fact]
        public void EachDialog_Ok_WritesItsRowsToTheSettingsFiles()
        {
            using (var host = new AddinHost())
            {
                foreach (var id in SettingsButtons)
                {
                    Assert.Single(click(host, id, f => { change_every_row(f); return DialogResult.OK; }));
                }

                // Fresh settings objects read the files from disk, showing that OK wrote the
                // changes there and did not only keep them in memory.
                var global = new GlobalSettings(host.Logic.globalSettings.FileName).Data;
                var local = new LocalSettings(host.Logic.localSettings.FileName).Data;
                Assert.True(global.Attachment.ConfirmEverytime.Value);
                Assert.Equal(EArchiveType.ZIP, global.Attachment.ArchiveType.Value);
                Assert.Equal("_zipx", global.Attachment.FileExtension.Value);
                // The blank lines around the added word are not kept, leaving the single word.
                Assert.Equal(utf8("wörd"), local.Attachment.CheckAttachmentsWords);
                Assert.Equal(7, global.MakingPassword.MinCharacters.Value);
                Assert.False(local.AttacherOption.QuickOpen);
                Assert.False(global.AttacherOption.MarkOfTheWeb.Value);
                var total = global.Inspection.TotalAddresses.Value;
                // One pass of changes leaves the total-address warning enabled, with limit 1 and
                // INHIBIT behaviour.
                Assert.Equal((true, 1, SecInspection.EWarningBehavior.INHIBIT), (total.Enabled, total.Limit, total.WarningBehavior));
                Assert.Equal(utf8("wörd"), global.Inspection.ProhibitiveWords.Value);
                Assert.Equal(new[] { "wörd" }, global.ConfirmSending.BccAddresses.Value);
                Assert.Equal(1, global.ConfirmSending.InnerDelay.Value);
                Assert.False(global.CheckerOption.UseConfirmWindow.Value);
                Assert.Equal(Color.Navy.ToArgb(), local.CheckerOption.OuterBackColor.Value.ToArgb());
            }
        }

        [Fact]
        public void ToSendPassword_AdvancedAndSubject_AreWrittenOnOk()
        {
            using (var host = new AddinHost())
            {
                bool opened = false;
                click(host, "btnToSendPassword", f => {
                    // Only the first FormToSendPassword is handled here: it ticks the
                    // full-password notice and queues Advanced body, Subject and OK; the forms
                    // those buttons open get their text and are closed with OK.
                    if (f is FormToSendPassword && !opened)
                    {
                        opened = true;
                        ((CheckBox)Dialogs.Find(f, "cbNotifyFullPassword")).Checked = true;
                        press(f, "btnAdvancedBody", "btnSubject", "btnOk");
                        return null;
                    }
                    if (f is FormInsertPassword) Dialogs.Find(f, "editInsertFormat").Text = "Pässword: $p";
                    if (f is Forms.Common.FormSingleEdit) Dialogs.Find(f, "editWord").Text = "Pässword of %s";
                    return f is FormToSendPassword ? (DialogResult?)null : DialogResult.OK;
                });

                var local = new LocalSettings(host.Logic.localSettings.FileName).Data.ToSendPassword;
                // The insert format and the subject are saved as UTF-8 bytes in the local file,
                // and the full-password flag in the global file.
                Assert.Equal("Pässword: $p", Encoding.UTF8.GetString(local.InsertFormat));
                Assert.Equal("Pässword of %s", Encoding.UTF8.GetString(local.Subject));
                Assert.True(new GlobalSettings(host.Logic.globalSettings.FileName).Data.ToSendPassword.NotifyFullPassword.Value);
            }
        }

        [Fact]
        public void Cancel_WritesNothing_EvenAfterARefusedOk()
        {
            using (var host = new AddinHost())
            {
                var files = new[] { host.Logic.globalSettings.FileName, host.Logic.localSettings.FileName };
                // A byte snapshot of both settings files, compared at the end to show that nothing
                // was written.
                var before = files.Select(File.ReadAllBytes).ToList();
                foreach (var id in SettingsButtons)
                {
                    click(host, id, f => { change_every_row(f); return DialogResult.Cancel; });
                }
                // Auto send without another mail is refused on OK; the user reads why, then cancels.
                int step = 0;
                // Step 0 ticks auto send and clicks OK; the message box that refuses it sets step
                // 2 and is closed; the form then gets Cancel.
                var seen = click(host, "btnToSendPassword", f => {
                    if (!(f is FormToSendPassword))
                    {
                        step = 2;
                        return DialogResult.OK;
                    }
                    if (step == 0)
                    {
                        step = 1;
                        ((CheckBox)Dialogs.Find(f, "cbNotifyFullPassword")).Checked = true;
                        ((CheckBox)Dialogs.Find(f, "cbAutoSend")).Checked = true;
                        press(f, "btnOk");
                    }
                    return step == 2 ? DialogResult.Cancel : (DialogResult?)null;
                });

                // The refusal is the first dialog text seen.
                Assert.Equal("Auto send is no effect in the another mail is non checked", seen[0]);
                Assert.Equal(before, files.Select(File.ReadAllBytes).ToList());
                // The values in memory are unchanged as well, so Cancel discards the dialog's
                // edits.
                Assert.False(host.Logic.globalSettings.Data.ToSendPassword.NotifyFullPassword.Value);
                Assert.Null(host.Logic.globalSettings.Data.Inspection.ProhibitiveWords.Value);
            }
        }

        [Fact]
        public void FixedItem_IsReadOnly_WhileTheGlobalSettingsAreLocked()
        {
            using (var host = new AddinHost())
            {
                var data = host.Logic.globalSettings.Data;
                // Lockable together with Locked locks the global settings, and a Fixed item's
                // control is then disabled.
                data.SettingLock.Lockable = data.SettingLock.Locked = true;
                data.Attachment.FileExtension.Fixed = true;
                click(host, "btnAttachmentSettings", f => {
                    Assert.False(Dialogs.Find(f, "Extension").Enabled);
                    Assert.True(Dialogs.Find(f, "Confirm everytime").Enabled);
                    change_every_row(f);
                    return DialogResult.OK;
                });

                var global = new GlobalSettings(host.Logic.globalSettings.FileName).Data;
                // The disabled extension keeps _zip although change_every_row ran over it, while
                // the unfixed ConfirmEverytime was toggled and saved.
                Assert.Equal("_zip", global.Attachment.FileExtension.Value);
                Assert.True(global.Attachment.ConfirmEverytime.Value);
            }
        }

        [Fact]
        public void FolderProperty_Saved_IsWhatAMailOfThatFolderUses_UntilRemoved()
        {
            using (var host = new AddinHost())
            {
                // The folder property is set on the explorer's current folder, so the inbox is
                // selected first.
                host.App.ActiveExplorer().CurrentFolder = host.Folder(Outlook.OlDefaultFolders.olFolderInbox);
                click(host, "ctxBtnAssocFolderProperty", f => {
                    ((ComboBox)Dialogs.Find(f, "Default attachment type")).SelectedItem = "CRYPT_ZIP";
                    Dialogs.Find(f, "Template").Text = "$RV$RV";
                    return DialogResult.OK;
                });
                var property = host.AccessorOf(host.NewMail()).AttachmentProperty;
                // A new mail's AttachmentProperty reports the saved archive type and template.
                Assert.Equal((EArchiveType.CRYPT_ZIP, "$RV$RV"), (property.ArchiveType, property.Template));

                click(host, "ctxBtnAssocFolderProperty", f => {
                    ((CheckBox)Dialogs.Find(f, "Remove the folder setting")).Checked = true;
                    return DialogResult.OK;
                });
                property = host.AccessorOf(host.NewMail()).AttachmentProperty;
                // Once the folder setting is removed, the new mail falls back to NORMAL and $RV.
                Assert.Equal((EArchiveType.NORMAL, "$RV"), (property.ArchiveType, property.Template));
            }
        }

        [Fact]
        public void SendingSettings_ForbiddenWordSaved_IsTheOneTheSendCheckUses()
        {
            using (var host = new AddinHost())
            {
                click(host, "btnSendingSettings", f => {
                    ((ComboBox)Dialogs.Find(f, "Prohibitive")).SelectedItem = "ALL_MAIL";
                    // Surrounding spaces and blank lines are dropped on save, leaving the single
                    // word secret.
                    Dialogs.Find(f, "Prohibitive word").Text = "  secret \r\n\r\n";
                    return DialogResult.OK;
                });
                Assert.Equal(utf8("secret"), new GlobalSettings(host.Logic.globalSettings.FileName).Data.Inspection.ProhibitiveWords.Value);

                // The licence is granted only after saving, which shows the send check reads the
                // word that the dialog saved.
                host.GrantLicence(ELicenseType.BUSINESS_PACK);
                var mail = host.NewMail("Plan", "the secret plan", "a@alpha.com");
                var seen = Dialogs.Answer(f => DialogResult.OK, () => mail.Send());
                Assert.Contains("The mail has some prohivitive words", seen);
                Assert.False(mail.Sent);
            }
        }
    }
}
