/*
 * Holds fixed product, contact and registry settings as constants, plus the current-user registry
 * root, so other license code reads them from one place.
 */
using Microsoft.Win32;

namespace MellaRio.License
{
    public class LicenseConst
    {
        #region Fields
        internal const string ProductName = "MellaRio";
        internal const string ProductVersion = "2.5";
        internal const string AboutText = "(About MellaRio)";
        internal const string WebsiteUrl = "http://www.vendor.example";
        internal const string PurchaseUrl = "http://www.vendor.example/Buy/purchase-excel-for-net-now.html";
        internal const string SupportEmail = "support@vendor.example";
        internal const string SupportMailto = "mailto:support@vendor.example";
        internal const string BuyPageUrl = "http://www.vendor.example/Buy/purchase-excel-for-net-now.html";
        /// <summary>
        /// A relative subkey path ending in a backslash, so another subkey name can be appended
        /// directly; it names no root, so it must be opened under one such as CurrentUserKey.
        /// </summary>
        internal const string RegistryBasePath = "Software\\e-norsavex\\Spire.DataExport\\2.5\\";
        internal const string LicenseValueName = "License";
        internal const string RegNameValueName = "RegName";
        internal const string RegKeyValueName = "RegKey";
        /// <summary>
        /// Static readonly rather than const, because a RegistryKey object cannot be a compile-time
        /// constant.
        /// </summary>
        internal static readonly RegistryKey CurrentUserKey = Registry.CurrentUser;
        #endregion
    }
}
