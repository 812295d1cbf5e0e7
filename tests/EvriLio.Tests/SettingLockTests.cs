/*
 * Tests the setting lock round trip through the server. start() points a new AddinHost at the
 * server URL, checks that the unlicensed add-in hides the save and load buttons, then grants a
 * licence with or without master rights and feeds it to the global settings and the ribbon. A
 * master instance saves its settings through FormSettingLock, choosing the fixed items and the
 * lock, and a second instance loads them and comes out locked. Other tests call
 * LoadSettingsFromServer directly to check when a server copy replaces local settings and how the
 * updater ends when the server is down or silent.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using EvriLio.Forms.Common;
using EvriLioServer;
using Microsoft.Office.Core;
using Seal.DesignPattern;
using Seal.Helpers;
using Sealed;
using Xunit;

namespace EvriLio.Tests
{
    /// <summary>
    /// The setting lock against the server's stand-in. Each test begins behind the licence: the
    /// test grants the add-in a licence with the setting lock (master or not).
    /// </summary>
    public class SettingLockTests
    {
        static AddinHost start(string url, bool master)
        {
            var host = new AddinHost();
            host.Logic.addinLocalSettings.Data.Option.ServerUrl = url;
            // Unlicensed, the setting lock is off and its buttons are hidden.
            Assert.False(host.Logic.globalSettings.Data.SettingLock.Lockable);
            Assert.False(click(host, "btnSaveSettings") || click(host, "btnLoadSettings"));
            // The order matters: the licence is granted first, and only then do
            // UpdateLicenseSettings and OnLicenseChanged read it, which makes the lock available
            // and brings the ribbon buttons in.
            host.GrantLicence(ELicenseType.BUSINESS_PACK, master, true);
            host.Logic.globalSettings.UpdateLicenseSettings(host.Logic.CheckLicense());
            host.Logic.Ribbon.OnLicenseChanged(host.Logic.CheckLicense());
            return host;
        }

        static bool click(AddinHost host, string id)
        {
            // Returns false when the button cannot be clicked, as for the hidden buttons before
            // licensing and for save on a non-master instance.
            return new RibbonHost(host.AddIn.CreateRibbonExtensibilityObject()).Click(id, "Microsoft.Outlook.Explorer");
        }

        [Fact]
        public void Save_UploadsTheFixedFlagsAndTheLock_ThatASecondInstanceLoads()
        {
            var server = StandInServer.Start();
            try
            {
                using (var master = start(server.Url, true))
                {
                    bool filled = false;
                    var texts = Dialogs.Answer(form => {
                        // Every form other than the lock form gets Yes, which confirms the upload.
                        if (!(form is FormSettingLock))
                        {
                            return DialogResult.Yes;
                        }
                        // The first time the lock form opens, the first attachment row is marked
                        // fixed and the lock ticked; OK is clicked through BeginInvoke so it runs
                        // from the form's loop after the callback has returned null.
                        if (!filled)
                        {
                            filled = true;
                            ((ListView)Dialogs.Find(form, "lvAttachmentSettings")).Items[0].Checked = true;
                            ((CheckBox)Dialogs.Find(form, "cbUseSettingLock")).Checked = true;
                            form.BeginInvoke((Action)(() => ((Button)Dialogs.Find(form, "btnOk")).PerformClick()));
                        }
                        return null;
                    }, () => Assert.True(click(master, "btnSaveSettings")));
                    // A confirmation before the upload and a report after it are the only dialogs.
                    Assert.Equal(new[] { "Are you sure to save and regist settings to the server ?", "The settings were saved to the server." }, texts);
                    // Saving does not lock the master's own settings.
                    Assert.False(master.Logic.globalSettings.Locked);
                }

                using (var other = start(server.Url, false))
                {
                    // A non-master instance cannot click save.
                    Assert.False(click(other, "btnSaveSettings"));
                    var texts = Dialogs.Answer(form => DialogResult.OK, () => Assert.True(click(other, "btnLoadSettings")));
                    Assert.Equal(new[] { "The settings were loaded from the server." }, texts);
                    var data = other.Logic.globalSettings.Data;
                    // Only the ticked first row is fixed: CtrlBehavior is, ConfirmEverytime is
                    // not.
                    Assert.True(data.Attachment.CtrlBehavior.Fixed);
                    Assert.False(data.Attachment.ConfirmEverytime.Fixed);
                    Assert.True(data.SettingLock.Locked);
                    Assert.True(other.Logic.globalSettings.Locked);
                }
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void Load_ReplacesTheSettingsWithANewerCopy_AndLeavesThemForAnEqualOne()
        {
            var server = StandInServer.Start();
            try
            {
                using (var host = start(server.Url, false))
                {
                    var settings = host.Logic.globalSettings;
                    settings.Data.Attachment.FileExtension.Value = ".srv";
                    using (var done = new System.Threading.ManualResetEvent(false))
                    {
                        settings.UploadFinished += (s, e) => done.Set();
                        settings.WriteToServer(host.Logic);
                        // WriteToServer finishes in the background, so the test waits up to ten
                        // seconds for UploadFinished before changing the local value.
                        Assert.True(done.WaitOne(10000));
                    }

                    settings.Data.Attachment.FileExtension.Value = ".mine";
                    // The server copy differs from the local one and replaces it, so .mine becomes
                    // .srv again.
                    Assert.True(host.Logic.LoadSettingsFromServer().Updated);
                    Assert.Equal(".srv", settings.Data.Attachment.FileExtension.Value);

                    settings.Data.Attachment.FileExtension.Value = ".mine";
                    // After that load both copies are equal, so a second load succeeds without
                    // updating and the local change survives.
                    var updater = host.Logic.LoadSettingsFromServer();
                    Assert.False(updater.Updated);
                    Assert.Equal(MessageWorker.EWorkerResult.SUCCESSFULLY, updater.WorkerResult);
                    Assert.Equal(".mine", settings.Data.Attachment.FileExtension.Value);
                }
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void Updater_EndsWithAnError_WhenTheServerIsDown_AndAfterItsTimeout_WhenItIsSilent()
        {
            var down = StandInServer.Start();
            // Stopping right after start gives a URL on which connections are refused.
            down.Stop();
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            // This listener takes connections and never answers, so a request to it can only end
            // by timing out.
            silent.BeginAcceptSocket(r => { }, null);   // accepts, never answers
            // TimeoutSeconds is static, so the old value is kept here and restored in finally for
            // the tests that run later.
            int timeout = ServerRequest.TimeoutSeconds;
            try
            {
                using (var host = start(down.Url, false))
                {
                    var updater = host.Logic.LoadSettingsFromServer();
                    Assert.Equal(MessageWorker.EWorkerResult.ERROR, updater.WorkerResult);
                    Assert.False(string.IsNullOrEmpty(updater.ErrorMessage));

                    // The request would give up later than the updater, which gives up after 10 s.
                    ServerRequest.TimeoutSeconds = 60;
                    host.Logic.addinLocalSettings.Data.Option.ServerUrl = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/";
                    var watch = Stopwatch.StartNew();
                    updater = host.Logic.LoadSettingsFromServer();
                    // The updater gives up after 10 to 20 seconds, well before the 60 s request
                    // timeout, and reports itself aborted with its own timeout message.
                    Assert.InRange(watch.Elapsed.TotalSeconds, 10, 20);
                    Assert.Equal(MessageWorker.EWorkerResult.ABORTED, updater.WorkerResult);
                    Assert.Equal("Update license timeouted.", updater.ErrorMessage);
                    Assert.False(updater.Updated);
                }
            }
            finally
            {
                ServerRequest.TimeoutSeconds = timeout;
                silent.Stop();
            }
        }
    }
}
