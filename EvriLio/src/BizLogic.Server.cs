using System;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Sealed;
using SsSettings;
using EvriLio.Forms.Common;
using EvriLio.Settings;

namespace EvriLio
{
    /// <summary>
    /// The setting lock: the master saves the shared settings to the maker's server, the others load them.
    /// </summary>
    public partial class BizLogic
    {
        /// <summary>
        /// Fixed flags and the lock chosen in FormSettingLock, saved and uploaded. Master only.
        /// </summary>
        public void actionSaveSettings(IRibbonControl control)
        {
            LicenseInfo info = CheckLicense();
            if (!info.Master || !info.SettingLock)
            {
                return;
            }
            using (var form = new FormSettingLock(this, info.RunType, globalSettings.Locked, globalSettings.Data))
            {
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                SaveSettingsToServer(form.Settings);
            }
        }

        /// <summary>
        /// Takes the edited copy as the global settings, writes them and uploads them; the error text
        /// of the upload, or null.
        /// </summary>
        public string SaveSettingsToServer(GlobalSetting settings)
        {
            var data = globalSettings.Data;
            data.SettingLock = settings.SettingLock;
            data.Attachment = settings.Attachment;
            data.MakingPassword = settings.MakingPassword;
            data.ToSendPassword = settings.ToSendPassword;
            data.AttacherOption = settings.AttacherOption;
            data.CheckerOption = settings.CheckerOption;
            data.Inspection = settings.Inspection;
            data.ConfirmSending = settings.ConfirmSending;
            data.SettingLock.LastUpdate = DateTime.UtcNow;
            globalSettings.Write();

            string message = null;
            using (var done = new ManualResetEvent(false))
            {
                SettingEventHandler finished = (s, e) => { message = e.Message; done.Set(); };
                globalSettings.UploadFinished += finished;
                without_ui_context(() => globalSettings.WriteToServer(this));
                while (!done.WaitOne(20))
                {
                    Application.DoEvents();
                }
                globalSettings.UploadFinished -= finished;
            }
            if (string.IsNullOrEmpty(message))
            {
                // The copy held is now the server's, with the time the server keeps for it.
                data.SettingLock.LastUpdate = globalSettings.UpdateTime;
                globalSettings.Write();
            }
            Ribbon?.OnSettingChanged();
            MessageBox.Show(string.IsNullOrEmpty(message) ? tr("The settings were saved to the server.") : tr(message), Title, MessageBoxButtons.OK);
            return message;
        }

        public void actionLoadSettings(IRibbonControl control)
        {
            var updater = LoadSettingsFromServer();
            MessageBox.Show(updater.ErrorMessage != null ? tr(updater.ErrorMessage)
                : tr(updater.Updated ? "The settings were loaded from the server." : "The settings are up to date."),
                Title, MessageBoxButtons.OK);
        }

        /// <summary>
        /// Runs the updater: the global settings are replaced by the server's when they are newer.
        /// The time of the copy held is the server's time of the last copy saved or loaded, not the
        /// file's (every local write changes that).
        /// </summary>
        public SettingsUpdater LoadSettingsFromServer()
        {
            globalSettings.UpdateTime = globalSettings.Data.SettingLock.LastUpdate.ToUniversalTime();
            var updater = new SettingsUpdater(this, globalSettings);
            without_ui_context(updater.Run);
            if (updater.Updated)
            {
                globalSettings.Data.SettingLock.LastUpdate = globalSettings.UpdateTime;
                globalSettings.Write();
                globalSettings.UpdateLicenseSettings(CheckLicense());
                Ribbon?.OnSettingChanged();
            }
            return updater;
        }

        /// <summary>
        /// The server's answers are waited for on this thread, so they are not posted to its queue
        /// but handled where they arrive.
        /// </summary>
        private static void without_ui_context(Action action)
        {
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                action();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }
    }
}
