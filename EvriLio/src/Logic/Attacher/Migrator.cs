/*
 * Copies settings left by the earlier BizAttacher product into this add-in's settings. Execute
 * first checks that the older product's application-data folder exists, then runs the local
 * settings, global settings and folder-property steps in that order. Each step rethrows its
 * errors, so a failure stops the later steps, and Execute logs the message and returns false. The
 * settings steps replace whole sections on the shared Logic settings objects and write them out,
 * while the folder step copies XML files between the two ExSettings folders.
 */
using System;
using System.IO;

namespace EvriLio.Logic.Attacher
{
    public partial class Migrator
    {
        internal BizLogic Logic;
        private const string FromProduct = "BizAttacher";
        private string FromDataPath;

        public Migrator(BizLogic logic)
        {
            this.Logic = logic;

            // The path is resolved once from the add-in company and the fixed product name, so all
            // three steps read from the same folder.
            this.FromDataPath = SsOutlook.AddinLogic.getApplicationDataPath(this.Logic.AddinCompany, FromProduct);
        }

        public bool Execute()
        {
            bool result = true;

            try
            {
                // A missing older folder means there is nothing to migrate, which counts as
                // success rather than failure.
                if (!Directory.Exists(this.FromDataPath))
                {
                    return true;
                }

                this.MigrateLocalSettings();
                this.MigrateGlobalSettings();
                this.MigrateFolderProperties();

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
                // The older product's local settings are read from its .internal file; without
                // that file this step is skipped silently.
                string from_file = this.FromDataPath + Path.DirectorySeparatorChar + "BizAttacher.internal";
                if (!File.Exists(from_file))
                {
                    return;
                }
                // The old file is loaded through the current LocalSettings type, and only the four
                // attacher sections are copied; other sections in this add-in's local settings
                // keep their values.
                EvriLio.Settings.LocalSettings from_settings = new EvriLio.Settings.LocalSettings(from_file);
                // Each section is a new object built from the old one, so the assigned section is
                // not the instance loaded from the old file.
                this.Logic.localSettings.Data.AttacherOption  = new EvriLio.Settings.Attacher.Local.SecAttacherOption(from_settings.Data.AttacherOption);
                this.Logic.localSettings.Data.Attachment      = new EvriLio.Settings.Attacher.Local.SecAttachment(from_settings.Data.Attachment);
                this.Logic.localSettings.Data.MakingPassword  = new EvriLio.Settings.Attacher.Local.SecMakingPassword(from_settings.Data.MakingPassword);
                this.Logic.localSettings.Data.ToSendPassword  = new EvriLio.Settings.Attacher.Local.SecToSendPassword(from_settings.Data.ToSendPassword);
                // An exception before this point skips the write, though any sections already
                // replaced stay changed in memory.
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
                // Global settings come from the older product's .external file and follow the same
                // pattern as the local step, using the global section types.
                string from_file = this.FromDataPath + Path.DirectorySeparatorChar + "BizAttacher.external";
                if (!File.Exists(from_file))
                {
                    return;
                }
                EvriLio.Settings.GlobalSettings from_settings = new EvriLio.Settings.GlobalSettings(from_file);
                this.Logic.globalSettings.Data.AttacherOption  = new EvriLio.Settings.Attacher.Global.SecAttacherOption(from_settings.Data.AttacherOption);
                this.Logic.globalSettings.Data.Attachment      = new EvriLio.Settings.Attacher.Global.SecAttachment(from_settings.Data.Attachment);
                this.Logic.globalSettings.Data.MakingPassword  = new EvriLio.Settings.Attacher.Global.SecMakingPassword(from_settings.Data.MakingPassword);
                this.Logic.globalSettings.Data.ToSendPassword  = new EvriLio.Settings.Attacher.Global.SecToSendPassword(from_settings.Data.ToSendPassword);
                this.Logic.globalSettings.Write();

                this.Logic.TraceLog(String.Format("[{0}] global setting migrate finished", FromProduct));
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        #endregion

        #region "ExSettings utility"
        private void MigrateFolderProperties()
        {
            string from_data_path = this.FromDataPath + Path.DirectorySeparatorChar + "ExSettings";
            // This check sits outside the try, so a missing ExSettings folder returns quietly.
            if (!Directory.Exists(from_data_path))
            {
                return;
            }

            try
            {
                string to_data_path = this.Logic.AppDataPath + Path.DirectorySeparatorChar + "ExSettings";

                // An existing target folder is kept and merged into; only files with matching
                // names are replaced.
                if (!Directory.Exists(to_data_path))
                {
                    Directory.CreateDirectory(to_data_path);
                }
                else
                {
                    this.Logic.TraceLog("Directory: " + to_data_path + " will be overwritten by migrate");
                }

                // Only *.xml files at the top level are copied; subfolders and other files stay
                // behind.
                string[] files = Directory.GetFiles(from_data_path, "*.xml", System.IO.SearchOption.TopDirectoryOnly);
                foreach (var file in files)
                {
                    string filename = Path.GetFileName(file);
                    string new_file = Path.Combine(to_data_path, filename);
                    if (File.Exists(new_file))
                    {
                        this.Logic.TraceLog("File: " + file + " will be overwritten by migrator");
                    }
                    // Overwrite is true, so a file already in the target folder is replaced by the
                    // older product's copy.
                    File.Copy(file, new_file, true);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        #endregion

    }
}
