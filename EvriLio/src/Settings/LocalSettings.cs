/*
 * Loads and saves LocalSetting through the SsSettings base and runs LocalSetting's own Check
 * alongside the base check. In BeforeWrite, a null or empty column list of the confirm window is
 * replaced with copies of the defaults, so those lists are saved with columns. After writing,
 * OnAfterWrite is raised with a null message on success, or with the base error message on
 * failure.
 */
using Sealed;
using SsSettings;
using System;

namespace EvriLio.Settings
{
    [Serializable]
    public class LocalSettings:SsSettings<LocalSetting>
    {

        public event SettingEventHandler OnAfterWrite;

        public LocalSettings(string filename) : base(filename) { }

        public override bool Check()
        {
            return base.Check() & this.data.Check();
        }

        protected override void BeforeWrite()
        {
            base.BeforeWrite();
            // Assumes data.ConfirmWindow is not null, which LocalSetting.Check guarantees once it
            // has run.
            if (this.data.ConfirmWindow.ConfirmColumns == null || this.data.ConfirmWindow.ConfirmColumns.Count == 0)
            {
                this.data.ConfirmWindow.SetDefaultConfirmColumns();
            }
            if (this.data.ConfirmWindow.AttachFileColumns == null || this.data.ConfirmWindow.AttachFileColumns.Count == 0)
            {
                this.data.ConfirmWindow.SetDefaultAttachFileColumns();
            }
        }

        public override bool Write()
        {
            bool result = base.Write();
            this.OnAfterWrite?.Invoke(this, new SettingEventArgs(result ? null : base.ErrorMessage));
            return result;
        }

        public bool UpdateLicenseSettings(LicenseInfo info)
        {
            bool result = true;
            return result;
        }
    }
}
