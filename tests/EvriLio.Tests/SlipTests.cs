/*
 * Drives the add-in through AddinHost. Each test builds a host, usually licensed through
 * licensed(), creates mails and sends them with send(). It then checks headers, password handling,
 * folder-property migration, group-domain matching and updater timing through the code that uses
 * them. Each host is disposed at the end of its using block. The updater test reaches private
 * members by reflection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using EvriLio.Logic;
using EvriLio.Logic.Attacher;
using EvriLio.Settings;
using Sealed;
using Seal.DesignPattern;
using Seal.General;
using SsOutlook;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace EvriLio.Tests
{
    /// <summary>Small faults once found in the code, each tested through the code that uses it.</summary>
    public class SlipTests
    {
        /// <summary>
        /// Instance plus NonPublic, for the private field and method used in the updater test.
        /// </summary>
        const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>Licensed, its group example.com, without the confirmation window.</summary>
        static AddinHost licensed()
        {
            var host = new AddinHost();
            host.GrantLicence(ELicenseType.BUSINESS_PACK);
            host.Logic.globalSettings.Data.Inspection.Groups.Value = new List<byte[]> { Encoding.UTF8.GetBytes("example.com") };
            host.Logic.globalSettings.Data.CheckerOption.UseConfirmWindow.Value = false;
            return host;
        }

        static void send(Outlook.MailItem mail)
        {
            // Dialogs.Answer answers any form shown during Send with OK, so a dialog raised while
            // sending cannot block the test.
            Dialogs.Answer(f => DialogResult.OK, () => mail.Send());
        }

        [Fact]
        public void MailerAddinHeader_OnSend_ReplacesThisAddinsEntry()
        {
            using (var host = licensed())
            {
                var mail = host.NewMail("Hi", "Hello", "a@example.com");
                // Stores an older entry for this add-in next to another add-in's entry. After
                // sending, only the first is rewritten with the current AddinVersion, and "Other
                // 2.0" stays in its place.
                host.AccessorOf(mail).SaveExtraHeader(MailerAddinHeader.Header, "EvriLio 0.9,Other 2.0");
                send(mail);

                string value = new ItemInterface(host.Logic, mail).LoadExtraHeader(MailerAddinHeader.Header);
                Assert.Equal("EvriLio " + host.Logic.AddinVersion + ",Other 2.0", value);
            }
        }

        [Fact]
        public void PasswordHeader_OfSixTokens_IsRefusedWhole()
        {
            using (var host = licensed())
            {
                var mail = host.NewMail();
                var accessor = host.AccessorOf(mail);
                // Each of the six tokens is Base64-encoded and the results are joined with commas.
                // For example, "Pw" becomes "UHc=", and the empty tokens stay empty.
                string six = string.Join(",", new[] { "Old.dll", "2.0", "Pw", "", "", "" }.Select(t => Convert.ToBase64String(Encoding.UTF8.GetBytes(t))));
                // The encryption key is "TEST-ACTIVATION " followed by the add-in's company.
                accessor.SaveExtraHeader(PasswordInfoHeader.Header, Common.EncryptString(six, "TEST-ACTIVATION " + host.Logic.AddinCompany));

                // A six-token value is refused as a whole: password, add-in name and version all
                // read empty, and none of them is taken from the leading tokens.
                Assert.Equal("", accessor.PasswordInfo.FullPassword);
                Assert.Equal("", accessor.CryptHeader.AddinName);
                Assert.Equal("", accessor.CryptHeader.Version);
            }
        }

        [Fact]
        public void RandomPart_ReachesMaxCharacters()
        {
            using (var host = new AddinHost())
            {
                var making = host.Logic.globalSettings.Data.MakingPassword;
                making.MinCharacters.Value = 8;
                making.MaxCharacters.Value = 9;
                var builder = new TemplatePasswordBuilder(new CryptAttachProperty(host.Logic, null));

                // 64 passwords from the template "$RV" with MinCharacters 8 and MaxCharacters 9.
                // The sorted distinct lengths must be exactly 8 and 9, so both ends of the range
                // are reached. If each length had even odds, missing one of them in 64 draws would
                // have odds of 2 in 2^64.
                var lengths = Enumerable.Range(0, 64).Select(i => builder.Create("$RV").FullPassword.Length).Distinct().OrderBy(l => l);
                Assert.Equal(new[] { 8, 9 }, lengths);
            }
        }

        [Fact]
        public void FolderProperty_OfVersion2_GetsDelayPasswordMailPerMB_WhenMigrated()
        {
            using (var host = new AddinHost())
            {
                var folder = host.Folder(Outlook.OlDefaultFolders.olFolderInbox);
                var properties = new FolderProperties(host.Logic, host.Logic.AccountList[0]);
                // Stores a property as version 2 with a delay of 0. The local setting of 7 is set
                // afterwards, and only that setting can supply the migrated value.
                properties.setFolderProperty(folder, new FolderProperty(host.Logic) { IncVersion = 2, DelayPasswordMailPerMB = 0 });
                host.Logic.localSettings.Data.ToSendPassword.DelayPasswordMailPerMB = 7;

                bool registered = false;
                // Reading migrates the property: IncVersion becomes FOLDER_PROP_VERSION, and
                // DelayPasswordMailPerMB is taken from the local settings, giving 7.
                var migrated = properties.getFolderProperty(folder, ref registered, false);
                Assert.Equal(FolderProperty.FOLDER_PROP_VERSION, migrated.IncVersion);
                Assert.Equal(7, migrated.DelayPasswordMailPerMB);
            }
        }

        [Fact]
        public void ArchiveWithTheChangedExtension_GetsItsPasswordInsertedOnSend()
        {
            using (var host = licensed())
            {
                // With ChangeFileExtension on, the archive is attached as report._zip. The
                // password saved in the header before attaching must still reach the body on send.
                host.Logic.globalSettings.Data.Attachment.ChangeFileExtension.Value = true;
                var mail = host.NewMail("Report", "Hello", "a@example.com");
                new PasswordInfoHeader(host.Logic) { FullPassword = "Pw-123", NotifyPassword = "Pw-123" }.Save(host.AccessorOf(mail));
                mail.Attachments.Add(host.TempFile("report._zip", "zip"), Outlook.OlAttachmentType.olByValue, Type.Missing, Type.Missing);
                send(mail);

                Assert.True(mail.Sent);
                Assert.Contains("Pw-123", mail.Body);
            }
        }

        [Fact]
        public void GroupDomain_TakesSubdomains_ButNotOtherDomainsEndingInIt()
        {
            using (var host = licensed())
            {
                // "notexample.com" ends with the group's text but is not a subdomain,
                // "sub.example.com" is one, and "EXAMPLE.com" matches despite its case. So only
                // notexample.com is outside, and there is one outsider.
                var mail = host.NewMail("Hi", "Hello", "a@notexample.com", "b@sub.example.com", "c@EXAMPLE.com");
                var accessor = host.AccessorOf(mail);

                Assert.Equal(new[] { "notexample.com" }, accessor.OutsideDomains);
                Assert.Equal(1, accessor.Outsiders);
            }
        }

        [Fact]
        public void SettingsUpdater_Wait_TimesOutPastAWholeMinute()
        {
            using (var host = new AddinHost())
            {
                var updater = new SettingsUpdater(host.Logic, host.Logic.globalSettings);
                var watch = new Stopwatch();
                // Sets the Stopwatch's private elapsed field to 61 seconds' worth of ticks
                // (Frequency ticks per second) without waiting. The next assert proves the value
                // took.
                typeof(Stopwatch).GetField("elapsed", Private).SetValue(watch, 61 * Stopwatch.Frequency);
                Assert.Equal(61, (int)watch.Elapsed.TotalSeconds);
                // Replaces the updater's private Timer, so doWait sees 61 seconds elapsed.
                typeof(SettingsUpdater).GetField("Timer", Private).SetValue(updater, watch);

                // A single doWait call past a whole minute aborts the updater and sets the timeout
                // message.
                typeof(SettingsUpdater).GetMethod("doWait", Private).Invoke(updater, null);
                Assert.Equal(MessageWorker.EWorkerResult.ABORTED, updater.WorkerResult);
                Assert.Equal("Update license timeouted.", updater.ErrorMessage);
            }
        }
    }
}
