using System.Collections.Generic;
using System.Diagnostics;

namespace Seal.General
{
    public abstract class ProductDetail
    {
        protected FileVersionInfo _fileVersionInfo;

        /** OEM License Control Key. This definition is used to share license charge with other OEM Products.
         *  Even if your product's EXE is different, You can share the license Key with other OEM Products. 
         */
        public string OemKey => getOemKey();
        protected abstract string getOemKey();

        /** Product License Control Key. This definition is used to manage your product's license.
        *  If you have different EXE but share the same Product key license, you should use OemKey libcense algorythm.
        */
        public string ProductKey => getProductKey();
        protected abstract string getProductKey();

        /// <summary>
        /// Subclasses decide where the version info comes from; ProductTitle, ProductDescription
        /// and ProductCopyright each call this again and read FileDescription, Comments and
        /// LegalCopyright from the result.
        /// </summary>
        protected FileVersionInfo ProductFileVersionInfo => getFileVersionInfo();
        protected abstract FileVersionInfo getFileVersionInfo();

        public string ProductNickname => getProductNickname();
        protected abstract string getProductNickname();

        public string ProductTitle => getProductTitle();

        string getProductTitle() => ProductFileVersionInfo.FileDescription;

        public string ProductDescription => getProductDescription();

        string getProductDescription() => ProductFileVersionInfo.Comments;

        public string ProductCopyright => getProductCopyright();

        string getProductCopyright() => ProductFileVersionInfo.LegalCopyright;

        public int SettingsVersion => getSettingsVersion();

        /** Settings File Version. It's used to distinguish the version of Product Settings File and used for supporting appropriate migration.
        */
        public abstract int getSettingsVersion();

        public List<ExternallyProduct> ExternallyProducts { get; protected set; }

        public ProductDetail(List<ExternallyProduct> externally_products = null)
        {
            // A null list stays null; otherwise a shallow copy is kept, so later adds or removes
            // on the caller's list do not show up here.
            ExternallyProducts = externally_products == null ? null : new List<ExternallyProduct>(externally_products);
        }

        /// <summary>
        /// The URL builders append paths with no separator, so an override must return a value
        /// ending in a slash.
        /// </summary>
        public virtual string getCompanyUrl()
        {
            return "https://solnora.example/";
        }

        public virtual string getCompanyDocumentUrl()
        {
            return "https://document.solnora.example/";
        }

        /// <summary>
        /// For a nickname "My Tool" the node is "MyTool", giving the license page at
        /// mdse/MyTool/license.html under the company URL.
        /// </summary>
        string getProductNode() => ProductNickname.Replace(" ", "");

        public virtual string getUrlAboutLicense()
        {
            var node = getProductNode();
            return getCompanyUrl() + "mdse/" + node + "/license.html";
        }

        public virtual string getUrlRequestLicense()
        {
            var node = getProductNode();
            return getCompanyUrl() + "mdse/" + node + "/order.html";
        }
        
        public virtual string getUrlHelp()
        {
            var node = getProductNode();
            return getCompanyUrl() + "products/" + node + "/help/index.html";
        }
    }
}
