/*
 * Loads and saves GlobalSetting through the SyncSettings base and adds lock handling driven by a
 * LicenseInfo. Locked is true only for a non-master instance whose lock is both Lockable and
 * Locked. UpdateLicenseSettings applies the license to the lock flags and calls Write only when
 * something changed. Write raises OnAfterWrite with a null message on success, or with the base
 * error message on failure.
 */
using Sealed;
using SsSettings;
using System;
using System.Windows.Forms;

namespace EvriLio.Settings
{
    [Serializable]
    public class GlobalSettings : SyncSettings<GlobalSetting>
    {
        [NonSerialized]
        private bool IsMaster = false;
        public event SettingEventHandler OnAfterWrite;

        public bool Locked
        {
            get
            {
                return Data != null && Data.SettingLock != null
                    && (!IsMaster && Data.SettingLock.Lockable && Data.SettingLock.Locked);
            }
        }

        public GlobalSettings(string filename) : base(filename) { }

        /// <summary>
        /// The non-short-circuit &amp; runs data.Check even when base.Check fails, so null sections
        /// are still repaired.
        /// </summary>
        public override bool Check()
        {
            return base.Check() & this.data.Check();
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
            // The | runs both updates even when the first one reports a change.
            if (update_lockmode(info) | update_setting_data(info))
            {
                result = Write();
            }
          
            return result;
        }

        /// <summary>
        /// Returns whether the lock flags changed. A disabled license forces Lockable off; an
        /// enabled one copies info.SettingLock into it. A lock still Locked but no longer Lockable
        /// is then unlocked; for example, Lockable and Locked both true with a disabled license end
        /// both false and return true. Exceptions are swallowed, and the result so far is returned.
        /// </summary>
        private bool update_lockmode(LicenseInfo info)
        {
            bool result = false;
            try
            {
                IsMaster = info.Master;
                if (!info.Enabled)
                {
                    if (Data != null && Data.SettingLock != null)
                    {
                        result = Data.SettingLock.Lockable;
                        Data.SettingLock.Lockable = false;
                    }
                }
                else if (Data != null && Data.SettingLock != null)
                {
                    result = Data.SettingLock.Lockable != info.SettingLock;
                    Data.SettingLock.Lockable = info.SettingLock;
                }
                if (Data != null && Data.SettingLock != null && !Data.SettingLock.Lockable && Data.SettingLock.Locked)
                {
                    result = true;
                    Data.SettingLock.Locked = false;
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        private bool update_setting_data(LicenseInfo info)
        {
            return false;
        }
    }
}
