/*
 * Supplies the product identity, settings version and file version that the ProductDetail base
 * class asks for through its overridable getters. A configured server address can replace the
 * company URL the base class would give.
 */
using System.Diagnostics;
using Seal.General;

namespace EvriLio
{
    /// <summary>
    /// EvriLio's product data. The maker's server address is a setting; without one the company's
    /// address is used.
    /// </summary>
    public class BizProduct : ProductDetail
    {
        public const int SETTINGS_VERSION = 1;

        public string ServerUrl { get; set; }

        public string AddinDll => typeof(BizProduct).Assembly.FullName;

        public string ResourceNamespaceName => "EvriLio";

        protected override string getOemKey() => "SOLNORA";

        protected override string getProductKey() => "EVRILIO";

        protected override FileVersionInfo getFileVersionInfo()
        {
            if (_fileVersionInfo == null)
            {
                // The version info is read from the assembly file on the first call and cached in
                // _fileVersionInfo, so later calls return the same object.
                _fileVersionInfo = FileVersionInfo.GetVersionInfo(typeof(BizProduct).Assembly.Location);
            }
            return _fileVersionInfo;
        }

        protected override string getProductNickname() => "EvriLio";

        public override int getSettingsVersion() => SETTINGS_VERSION;

        public override string getCompanyUrl()
        {
            // A null or empty ServerUrl falls back to the base URL; otherwise all trailing slashes
            // are trimmed and exactly one is added, so "host/app//" and "host/app" both become
            // "host/app/".
            return string.IsNullOrEmpty(ServerUrl) ? base.getCompanyUrl() : ServerUrl.TrimEnd('/') + "/";
        }
    }
}
