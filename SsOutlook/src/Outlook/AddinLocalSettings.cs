using System;
using Seal.Slogger;
using SsSettings;

namespace SsOutlook
{
    /// <summary>
    /// Options of the add-in itself, kept per user.
    /// </summary>
    [Serializable]
    public class AddinOption
    {
        /// <summary>Version of the settings format last migrated to (ProductDetail.SettingsVersion).</summary>
        public int SettingsVersion { get; set; } = 0;
        /// <summary>Locale of the texts; null or empty means the system's.</summary>
        public string Locale { get; set; } = null;
        public ELogLevel LogLevel { get; set; } = ELogLevel.WARNING;
        /// <summary>The maker's server; null or empty means ProductDetail.getCompanyUrl().</summary>
        public string ServerUrl { get; set; } = null;
        public bool VersionCheck { get; set; } = false;
        public int VersionCheckDays { get; set; } = 7;
        public DateTime LastVersionCheck { get; set; } = DateTime.MinValue;
        /// <summary>The activation code last accepted by the licence server.</summary>
        public string ActivationCode { get; set; } = null;
    }

    [Serializable]
    public class AddinLocalSetting
    {
        public AddinOption Option { get; set; } = new AddinOption();
    }

    public class AddinLocalSettings : SsSettings<AddinLocalSetting>
    {
        public event SettingEventHandler OnAfterWrite;

        public AddinLocalSettings(string file) : base(file) { }

        public override bool Check()
        {
            bool result = base.Check();
            if (data.Option == null)
            {
                data.Option = new AddinOption();
            }
            return result;
        }

        public override bool Write()
        {
            bool result = base.Write();
            OnAfterWrite?.Invoke(this, new SettingEventArgs(result ? null : ErrorMessage));
            return result;
        }

        /// <summary>
        /// Writes the file without telling the OnAfterWrite listeners.
        /// </summary>
        public bool WriteNoInvoke()
        {
            return base.Write();
        }
    }
}
