/*
 * Drives the add-in's explorer ribbon against a received mail that carries an encrypted zip, then
 * checks the dialog texts and the files written to disk. receive_zip builds the mail, stores its
 * password header and selects it, so it must run before any click. click builds a fresh ribbon
 * bound to the active explorer, closes every dialog with OK and returns their texts. save_open
 * first points the folder dialog at a new directory, so saved files land where the test looks.
 * Each test owns its AddinHost and disposes it when it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvriLio.Logic;
using Microsoft.Office.Core;
using Sealed;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace EvriLio.Tests
{
    /// <summary>
    /// The ribbon's mail actions on a received mail whose zip was made with a known password.
    /// </summary>
    public class MailActionTests
    {
        /// <summary>
        /// The zip is encrypted with this value and the header saves the same value, so
        /// ShowPassword can only find it in a dialog if both agree.
        /// </summary>
        const string Password = "Pa55-word";

        /// <summary>
        /// Receives a mail with report.zip (report.txt inside, encrypted with Password), has the
        /// add-in save its password header (written only under a licence) and selects it.
        /// </summary>
        static void receive_zip(AddinHost host, bool licensed = true)
        {
            // Unlicensed callers skip this, so the header is never written, the password stays
            // unknown and save and open keeps the zip as it is.
            if (licensed)
            {
                host.GrantLicence(ELicenseType.BUSINESS_PACK);
            }
            string text = host.TempFile("report.txt", "the report");
            // The zip is placed beside the text file, and report.txt is its only entry.
            string zip = Path.Combine(Path.GetDirectoryName(text), "report.zip");
            host.Logic.Archiver.CompressFilesEncrypted(zip, Password, text);
            var mail = Outlook.OutlookStandIn.Receive("sender@example.org", "Report", "See the zip.", zip);
            // Only the last of the five flags is set; the header below is saved through this
            // accessor rather than on the mail itself.
            var accessor = host.Logic.CreateManagingAccessor(mail, false, false, false, false, true);
            new PasswordInfoHeader(host.Logic) { FullPassword = Password }.Save(accessor);
            // Selecting last makes this mail the explorer's current selection, which the explorer
            // buttons act on.
            Outlook.OutlookStandIn.Select(host.App.ActiveExplorer(), mail);
        }

        /// <summary>Clicks the explorer's ribbon button (its Context the explorer, as Outlook gives it) and closes each dialog with OK; their texts.</summary>
        static List<string> click(AddinHost host, string id)
        {
            // A new ribbon for each click; Context is set so that callbacks reading the window
            // find the explorer.
            var ribbon = new RibbonHost(host.AddIn.CreateRibbonExtensibilityObject()) { Context = host.App.ActiveExplorer() };
            // Dialogs shown during the click are closed with OK and their texts collected in
            // order, so callers can take [0] as the first dialog; the click itself must report
            // success.
            return Dialogs.Answer(f => DialogResult.OK, () => Assert.True(ribbon.Click(id, "Microsoft.Outlook.Explorer")));
        }

        [Fact]
        public void ShowPassword_GivesTheArchivePassword()
        {
            using (var host = new AddinHost())
            {
                receive_zip(host);
                // The licensed receive_zip saved the header, so one of the dialogs must show the
                // password.
                Assert.Contains(click(host, "btnShowPassword"), t => t.Contains(Password));
            }
        }

        /// <summary>Save and open into a new folder the folder dialog starts at; the dialogs' texts.</summary>
        static List<string> save_open(AddinHost host, string folder, string id = "btnSaveOpen")
        {
            Directory.CreateDirectory(folder);
            host.Logic.localSettings.Data.AttacherOption.PreviousSelectFolder = folder;
            return click(host, id);
        }

        [Fact]
        public void SaveOpen_ExtractsTheArchiveAndRecordsIt_ShowSavedInfoListsIt()
        {
            using (var host = new AddinHost())
            {
                receive_zip(host);
                string folder = Path.Combine(host.ConfigHome, "saved");
                // The first dialog is the folder picker, confirmed on the folder that save_open
                // set.
                Assert.Equal("Browse For Folder", save_open(host, folder)[0]);
                string report = Path.Combine(folder, "report.txt");
                // The plain text on disk shows the saved password was used to extract the zip, not
                // just to copy it.
                Assert.Equal("the report", File.ReadAllText(report));

                // While the file exists it is listed as on disk; after deletion the same entry
                // reads changed or removed, so the record outlives the file.
                var listed = click(host, "ctxBtnShowSavedInfo");
                Assert.Contains(listed, t => t.Contains(report) && t.Contains("on disk"));
                File.Delete(report);
                Assert.Contains(click(host, "ctxBtnShowSavedInfo"), t => t.Contains(report) && t.Contains("changed or removed"));
            }
        }

        [Fact]
        public void SaveOpen_FromTheExplorer_SavesTheSelectedMail_WhileAComposeMailIsOpen()
        {
            using (var host = new AddinHost())
            {
                // If the open compose mail were the one acted on, draft.txt would appear in the
                // folder; the asserts below check that only the selected mail's zip does.
                host.Logic.globalSettings.Data.Attachment.ArchiveType.Value = EArchiveType.NORMAL;
                var compose = host.NewMail();
                compose.Attachments.Add(host.TempFile("draft.txt", "the draft"), Outlook.OlAttachmentType.olByValue, Type.Missing, Type.Missing);
                // Confirms the draft really carries an attachment, so its absence from the folder
                // later means something.
                Assert.Equal(1, compose.Attachments.Count);
                // Unlicensed, so no password is known and report.zip itself is what marks the
                // selected mail as saved.
                receive_zip(host, licensed: false);

                string folder = Path.Combine(host.ConfigHome, "saved");
                save_open(host, folder);
                Assert.True(File.Exists(Path.Combine(folder, "report.zip")));
                Assert.False(File.Exists(Path.Combine(folder, "draft.txt")));
            }
        }

        [Fact]
        public void SaveOpen_TheComposeToolsButtonActsOnTheReplyWrittenInsideTheExplorer()
        {
            using (var host = new AddinHost())
            {
                receive_zip(host, licensed: false);
                // Selection is 1-based, as in the Outlook object model; the reply is made from the
                // selected received mail.
                var reply = ((Outlook.MailItem)host.App.ActiveExplorer().Selection[1]).Reply();
                reply.Attachments.Add(host.TempFile("draft.txt", "the draft"), Outlook.OlAttachmentType.olByValue, Type.Missing, Type.Missing);
                // Shows the reply inline in the explorer instead of in its own inspector window.
                Outlook.OutlookStandIn.RespondInline(host.App.ActiveExplorer(), reply);

                string folder = Path.Combine(host.ConfigHome, "saved");
                // btnSaveOpen2 acts on the inline reply, so only draft.txt is saved; the plain
                // btnSaveOpen after it still acts on the selected received mail and adds
                // report.zip.
                save_open(host, folder, "btnSaveOpen2");
                Assert.Equal(new[] { "draft.txt" }, Directory.GetFiles(folder).Select(Path.GetFileName));
                save_open(host, folder);
                // Sorted by name because Directory.GetFiles gives no fixed order.
                Assert.Equal(new[] { "draft.txt", "report.zip" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));

                // Once the inline reply is discarded, the compose button has no mail to act on and
                // says so instead of falling back to the selection.
                reply.Close(Outlook.OlInspectorClose.olDiscard);
                Assert.Contains("Select a mail first.", click(host, "btnSaveOpen2"));
            }
        }

        [Fact]
        public void Unlicensed_PasswordIsUnknown_AndTheArchiveIsSavedAsItIs()
        {
            using (var host = new AddinHost())
            {
                receive_zip(host, licensed: false);
                // The header was never written, so the mail reads as having no password.
                Assert.Contains("This mail has no password.", click(host, "btnShowPassword"));

                string folder = Path.Combine(host.ConfigHome, "saved");
                save_open(host, folder);
                // Without a password nothing is extracted, yet the zip itself is saved and
                // recorded in the saved-info list.
                Assert.False(File.Exists(Path.Combine(folder, "report.txt")));
                Assert.Contains(click(host, "ctxBtnShowSavedInfo"), t => t.Contains(Path.Combine(folder, "report.zip")));
            }
        }
    }
}
