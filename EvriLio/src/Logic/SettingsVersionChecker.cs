/*
 * Builds the full paths of this add-in's old and new settings files. All of them sit in
 * Logic.AppDataPath and are named after Logic.AddinFileNode, with .global, .local, .bglobal and
 * .blocal for the old files and .external and .internal for the new ones. Each public property
 * calls a private getter that computes its path on first use and caches it in a matching field, so
 * later reads return the stored string.
 */
using System.IO;

namespace EvriLio.Logic
{
    public partial class SettingsVersionChecker
    {
        internal SsOutlook.AddinLogic Logic;
        public string OldGlobalSettingsFile { get { return getOldGlobalSettingsFile();} }
        public string OldLocalSettingsFile { get { return getOldLocalSettingsFile(); } }
        public string OldGlobalBinarySettingsFile { get { return getOldGlobalBinarySettingsFile(); } }
        public string OldLocalBinarySettingsFile { get { return getOldLocalBinarySettingsFile(); } }
        public string NewGlobalSettingsFile { get { return getNewGlobalSettingsFile(); } }
        public string NewLocalSettingsFile { get { return getNewLocalSettingsFile(); } }

        private string _OldGlobalSettingsFile = null;
        private string _OldLocalSettingsFile = null;
        private string _OldGlobalBinarySettingsFile = null;
        private string _OldLocalBinarySettingsFile = null;

        private string _NewGlobalSettingsFile = null;
        private string _NewLocalSettingsFile = null;

        public SettingsVersionChecker(SsOutlook.AddinLogic logic)
        {
            this.Logic = logic;
        }

        private string getOldDataPath()
        {
            return this.Logic.AppDataPath;
        }

        private string getOldFileNode()
        {
            return this.Logic.AddinFileNode; 
        }

        private string getOldGlobalSettingsFile()
        {
            // The path is built once, so a later change to AppDataPath or AddinFileNode does not
            // reach the cached value.
            if (this._OldGlobalSettingsFile == null)
            {
                string filename = this.getOldFileNode() + ".global";
                this._OldGlobalSettingsFile = Path.Combine(this.getOldDataPath(), filename);
            }

            return this._OldGlobalSettingsFile;
        }

        private string getOldLocalSettingsFile()
        {
            if (this._OldLocalSettingsFile == null)
            {
                string filename = this.getOldFileNode() + ".local";
                this._OldLocalSettingsFile = Path.Combine(this.getOldDataPath(), filename);
            }

            return this._OldLocalSettingsFile;
        }

        private string getOldGlobalBinarySettingsFile()
        {
            if (this._OldGlobalBinarySettingsFile == null)
            {
                // The .bglobal and .blocal names give the old binary settings their own files
                // beside the text ones.
                string filename = this.getOldFileNode() + ".bglobal";
                this._OldGlobalBinarySettingsFile = Path.Combine(this.getOldDataPath(), filename);
            }

            return this._OldGlobalBinarySettingsFile;
        }

        private string getOldLocalBinarySettingsFile()
        {
            if (this._OldLocalBinarySettingsFile == null)
            {
                string filename = this.getOldFileNode() + ".blocal";
                this._OldLocalBinarySettingsFile = Path.Combine(this.getOldDataPath(), filename);
            }

            return this._OldLocalBinarySettingsFile;
        }

        private string getNewGlobalSettingsFile()
        {
            if (this._NewGlobalSettingsFile == null)
            {
                // The .external and .internal suffixes match the names the migrators read from the
                // older products' folders; node "BizCan" gives BizCan.external in the same folder
                // as the old BizCan.global.
                string filename = this.Logic.AddinFileNode + ".external";
                this._NewGlobalSettingsFile = Path.Combine(this.Logic.AppDataPath, filename);
            }

            return this._NewGlobalSettingsFile;
        }

        private string getNewLocalSettingsFile()
        {
            if (this._NewLocalSettingsFile == null)
            {
                string filename = this.Logic.AddinFileNode + ".internal";
                this._NewLocalSettingsFile = Path.Combine(this.Logic.AppDataPath, filename);
            }

            return this._NewLocalSettingsFile;
        }
    }
}
