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
                globalSettings.WriteToServer(this);
                while (!done.WaitOne(20))
                {
                    Application.DoEvents();
                }
                globalSettings.UploadFinished -= finished;
            }
            Ribbon?.OnSettingChanged();
            MessageBox.Show(message == null ? tr("The settings were saved to the server.") : tr(message), Title, MessageBoxButtons.OK);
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
        /// </summary>
        public SettingsUpdater LoadSettingsFromServer()
        {
            var updater = new SettingsUpdater(this, globalSettings);
            updater.Run();
            if (updater.Updated)
            {
                globalSettings.UpdateLicenseSettings(CheckLicense());
                Ribbon?.OnSettingChanged();
            }
            return updater;
        }
    }
}
