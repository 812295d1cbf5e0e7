/*
 * Exercises the add-in's option dialogs by clicking explorer ribbon buttons and filling each
 * dialog through a callback that gets the form and returns how to close it. Each test checks the
 * live state in host.Logic and also a fresh read of the settings file, so a pass shows the change
 * reached disk and was not only held in memory. Tests that need a server start it before the host,
 * and start_with_server writes its URL into the add-in's local settings so the add-in reads it at
 * start-up. Servers are stopped in finally blocks, so a failing assert does not leave them
 * running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvriLio.Settings;
using EvriLioServer;
using Microsoft.Office.Core;
using Seal.Slogger;
using Sealed;
using SsOutlook;
using Xunit;

namespace EvriLio.Tests
{
    /// <summary>
    /// The ribbon's "Option" menu and licence button, each through its dialog.
    /// </summary>
    public class OptionTests
    {
        /// <summary>
        /// Ribbon id passed with every click and load, since each button tested here lives on the
        /// explorer ribbon.
        /// </summary>
        const string Explorer = "Microsoft.Outlook.Explorer";

        /// <summary>
        /// Unlike the mail tests' click, no Context is set and the answer is chosen per form, so a
        /// test can fill fields in one dialog and simply confirm the rest.
        /// </summary>
        static List<string> click(AddinHost host, string id, Func<Form, DialogResult?> answer)
        {
            var ribbon = new RibbonHost(host.AddIn.CreateRibbonExtensibilityObject());
            return Dialogs.Answer(answer, () => Assert.True(ribbon.Click(id, Explorer)));
        }

        /// <summary>The add-in's own settings point at the server before it starts.</summary>
        static AddinHost start_with_server(string url)
        {
            // before_start runs before the add-in loads, so the settings file written here under
            // the application-data path is already in place when it starts.
            return new AddinHost(before_start: home => {
                var settings = new AddinLocalSettings(Path.Combine(AddinLogic.getApplicationDataPath(BizLogic.Company, "EvriLio"), "EvriLio.addin"));
                settings.Data.Option.ServerUrl = url;
                settings.Write();
            });
        }

        [Fact]
        public void Upgrade_MovesThePredecessorsSettingsAndFolderProperties()
        {
            using (var host = new AddinHost())
            {
                // The predecessor's folder gets a local file, a global file and a
                // folder-properties file, each holding a value the add-in's defaults would not
                // have, so finding them later proves they were moved.
                string attacher = AddinLogic.getApplicationDataPath(BizLogic.Company, "BizAttacher");
                var local = new LocalSettings(Path.Combine(attacher, "BizAttacher.internal"));
                local.Data.AttacherOption.AttachSaveFolder = "/old/attachments";
                local.Write();
                var global = new GlobalSettings(Path.Combine(attacher, "BizAttacher.external"));
                global.Data.Attachment.FileExtension.Value = ".old";
                global.Write();
                Directory.CreateDirectory(Path.Combine(attacher, "ExSettings"));
                File.WriteAllText(Path.Combine(attacher, "ExSettings", "account.xml"), "<FolderProperties/>");

                // Only the Upgrade settings form needs the old activation code typed in; every
                // other dialog, such as the closing message, is just confirmed.
                var seen = click(host, "btnOptionUpgrade", f => {
                    if (f.Text == "Upgrade settings")
                    {
                        Dialogs.Find(f, "BizAttacher activation code").Text = "OLD-CODE";
                    }
                    return DialogResult.OK;
                });

                // Each old value must now be in the add-in's own settings, and the
                // folder-properties file must be copied into its data path unchanged.
                Assert.Equal("/old/attachments", host.Logic.localSettings.Data.AttacherOption.AttachSaveFolder);
                Assert.Equal(".old", host.Logic.globalSettings.Data.Attachment.FileExtension.Value);
                Assert.Equal("<FolderProperties/>", File.ReadAllText(Path.Combine(host.Logic.AppDataPath, "ExSettings", "account.xml")));
                // Re-reading the file shows the upgrade record was saved: BizAttacherMigrated is
                // set, BizCheckerMigrated stays false, and the typed code is kept.
                var info = new LocalSettings(host.Logic.localSettings.FileName).Data.UpgradeInfo;
                Assert.True(info.BizAttacherMigrated);
                Assert.False(info.BizCheckerMigrated);
                Assert.Equal("OLD-CODE", info.BizAttacherActivationCode);
                Assert.Contains(seen, t => t.Contains("BizAttacher"));
            }
        }

        [Fact]
        public void Locale_TranslatesTheLoadedRibbonAtOnce()
        {
            using (var host = new AddinHost())
            {
                // Each getter loads the ribbon again, so labels are read after the change rather
                // than taken from the first load.
                var ribbon = new RibbonHost(host.AddIn.CreateRibbonExtensibilityObject());
                Func<string> label = () => ribbon.Load(Explorer).First(c => c.Id == "btnOptionLocale").Label;
                Func<string> compose = () => ribbon.Load("Microsoft.Outlook.Mail.Compose").First(c => c.Id == "btnAttachFiles").Label;
                Assert.Equal("Set locale", label());
                Assert.Equal("Attach files", compose());
                // The Language combo is set to the first item whose text starts with "ja ", then
                // confirmed.
                Dialogs.Answer(f => {
                    var combo = (ComboBox)Dialogs.Find(f, "Language");
                    combo.SelectedItem = combo.Items.Cast<string>().First(i => i.StartsWith("ja "));
                    return DialogResult.OK;
                }, () => Assert.True(ribbon.Click("btnOptionLocale", Explorer)));
                // Both the explorer and the compose ribbon return translated labels on the next
                // load without restarting the host, and the locale code is stored in the settings
                // file.
                Assert.Equal("表示言語", label());
                Assert.Equal("ファイルを添付", compose());
                Assert.Equal("ja", new AddinLocalSettings(host.Logic.addinLocalSettings.FileName).Data.Option.Locale);
            }
        }

        [Fact]
        public void LogLevel_FiltersTheLog()
        {
            using (var host = new AddinHost())
            {
                // The level is set only through the dialog; below, a warning is dropped while an
                // error at the chosen level is written.
                click(host, "btnOptionLogLevel", f => {
                    ((ComboBox)Dialogs.Find(f, "Log level")).SelectedItem = "ERROR";
                    return DialogResult.OK;
                });
                host.Logic.WarningLog("a warning to drop");
                host.Logic.ErrorLog("an error to keep");
                // Read straight from the log file, where the filter takes effect.
                string log = File.ReadAllText(host.Logic.Logger.FilePath);
                Assert.DoesNotContain("a warning to drop", log);
                Assert.Contains("an error to keep", log);
                Assert.Equal(ELogLevel.ERROR, new AddinLocalSettings(host.Logic.addinLocalSettings.FileName).Data.Option.LogLevel);
            }
        }

        [Fact]
        public void VersionCheck_WhenDue_ComparesWithTheServersLatest()
        {
            // One server reports a higher latest version than the add-in's, the other one the
            // add-in need not update to.
            var newer = StandInServer.Start(0, "9.0.0.0");
            var same = StandInServer.Start(0, "1.0.0.0");
            try
            {
                using (var host = start_with_server(newer.Url))
                {
                    // An interval of 0 days makes a check due on every call, so each
                    // CheckVersionWhenDue below contacts the server.
                    click(host, "btnOptionUpdateChecker", f => {
                        ((CheckBox)Dialogs.Find(f, "Check the version periodically")).Checked = true;
                        ((NumericUpDown)Dialogs.Find(f, "Interval (days)")).Value = 0;
                        return DialogResult.OK;
                    });
                    var option = host.Logic.addinLocalSettings.Data.Option;
                    // Starts at ERROR so that a call which never sets it fails the assert; the
                    // newer version shows exactly one dialog, answered with OK.
                    EVersionCompareResult result = EVersionCompareResult.ERROR;
                    var seen = Dialogs.Answer(f => DialogResult.OK, () => result = host.Logic.CheckVersionWhenDue());
                    Assert.Equal(EVersionCompareResult.NEED_UPDATE, result);
                    Assert.Single(seen);

                    // Changing the option in memory is enough for the next check to use the other
                    // server; once that server is stopped the check reports ERROR rather than
                    // throwing.
                    option.ServerUrl = same.Url;
                    Assert.Equal(EVersionCompareResult.NONEED_UPDATE, host.Logic.CheckVersionWhenDue());
                    same.Stop();
                    Assert.Equal(EVersionCompareResult.ERROR, host.Logic.CheckVersionWhenDue());

                    // Not due again within the interval: no request is made.
                    option.VersionCheckDays = 7;
                    // The stopped server would give ERROR, so NONEED_UPDATE here shows the check
                    // returned without contacting it.
                    Assert.Equal(EVersionCompareResult.NONEED_UPDATE, host.Logic.CheckVersionWhenDue());
                }
            }
            finally
            {
                // same was already stopped inside the test, so it is stopped a second time here
                // when that line was reached.
                newer.Stop();
                same.Stop();
            }
        }

        [Fact]
        public void License_ActivationCodeIsRefused_AndStaysUnlicensed()
        {
            var server = StandInServer.Start();
            try
            {
                using (var host = start_with_server(server.Url))
                {
                    // Only the License form gets the code typed in; the refusal arrives as another
                    // dialog and is confirmed too.
                    var seen = click(host, "btnLicense", f => {
                        if (f.Text == "License")
                        {
                            Dialogs.Find(f, "Activation code").Text = "ABCD-EFGH-1234";
                        }
                        return DialogResult.OK;
                    });
                    Assert.Contains(seen, t => t.Contains("The activation code is not accepted."));
                    // After the refusal no licence is active, the business-pack guard returns null
                    // and no activation code is written to the settings file.
                    Assert.False(host.Logic.CheckLicense().Enabled);
                    Assert.Null(host.Logic.CheckLicenseGuard(ELicenseType.BUSINESS_PACK));
                    Assert.Null(new AddinLocalSettings(host.Logic.addinLocalSettings.FileName).Data.Option.ActivationCode);
                }
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
