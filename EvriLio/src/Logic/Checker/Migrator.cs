/*
 * Copies settings left by the earlier BizChecker product into this add-in's settings. Execute
 * returns true without doing any work when that product's application-data folder is missing;
 * otherwise it migrates the local settings file and then the global one. An exception from either
 * step is logged and turns the result false, and a local failure skips the global step. Unlike the
 * attacher migrator, this one has no ExSettings files to copy.
 */
using System;
using System.IO;

namespace EvriLio.Logic.Checker
{
    public partial class Migrator
    {
        internal BizLogic Logic;
        private const string FromProduct = "BizChecker";
        private string FromDataPath;

        public Migrator(BizLogic logic)
        {
            this.Logic = logic;

            this.FromDataPath = SsOutlook.AddinLogic.getApplicationDataPath(this.Logic.AddinCompany, FromProduct);
        }

        public bool Execute()
        {
            bool result = true;
            
            try
            {
                if (!Directory.Exists(this.FromDataPath))
                {
                    return true;
                }

                this.MigrateLocalSettings();
                this.MigrateGlobalSettings();
            }
            catch (Exception ex)
            {
                Logic.ErrorLog(ex.Message);
                result = false;
            }

            return result;
        }

        #region "Settings"

        private void MigrateLocalSettings()
        {
            try
            {
                // The .internal file holds the local settings; if it is missing, the step returns
                // without changing or writing anything.
                string from_file = this.FromDataPath + Path.DirectorySeparatorChar + "BizChecker.internal";
                if (!File.Exists(from_file))
                {
                    return;
                }
                EvriLio.Settings.LocalSettings from_settings = new EvriLio.Settings.LocalSettings(from_file);

                // Only the checker option and confirm-window sections are replaced, each with a
                // new object built from the old section; other local sections keep their values.
                this.Logic.localSettings.Data.CheckerOption   = new EvriLio.Settings.Checker.Local.SecCheckerOption(from_settings.Data.CheckerOption);
                this.Logic.localSettings.Data.ConfirmWindow   = new EvriLio.Settings.Checker.Local.SecConfirmWindow(from_settings.Data.ConfirmWindow);

                this.Logic.localSettings.Write();

                this.Logic.TraceLog(String.Format("[{0}] local setting migrate finished", FromProduct));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void MigrateGlobalSettings()
        {
            try
            {
                // Global settings come from the older product's .external file, and a missing file
                // skips this step.
                string from_file = this.FromDataPath + Path.DirectorySeparatorChar + "BizChecker.external";
                if (!File.Exists(from_file))
                {
                    return;
                }
                EvriLio.Settings.GlobalSettings from_settings = new EvriLio.Settings.GlobalSettings(from_file);

                // Three global sections are replaced here (checker option, sending confirmation
                // and inspection) before a single Write call.
                this.Logic.globalSettings.Data.CheckerOption   = new EvriLio.Settings.Checker.Global.SecCheckerOption(from_settings.Data.CheckerOption);
                this.Logic.globalSettings.Data.ConfirmSending  = new EvriLio.Settings.Checker.Global.SecConfirmSending(from_settings.Data.ConfirmSending);
                this.Logic.globalSettings.Data.Inspection      = new EvriLio.Settings.Checker.Global.SecInspection(from_settings.Data.Inspection);

                this.Logic.globalSettings.Write();

                this.Logic.TraceLog(String.Format("[{0}] global setting migrate finished", FromProduct));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
