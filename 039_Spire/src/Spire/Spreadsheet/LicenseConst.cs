/*
 * Holds the product's identifying constants and maps a license object to a license type.
 */
using Spire.License;
using System;
using System.ComponentModel;

namespace Spire.Spreadsheet
{
    public class LicenseConst
    {
        internal const string ProductName = "Spire.SpreadSheet";
        internal const string Version = "2.5";
        internal const string WebsiteUrl = "http://www.vendor.example";
        internal const string PurchaseUrl = "http://www.vendor.example/buy.html";
        internal const string SupportEmail = "support@vendor.example";
        internal const string SupportMailto = "mailto:support@vendor.example";
        internal const string PurchaseNowUrl = "http://www.vendor.example/buy.html";
        internal static readonly Microsoft.Win32.RegistryKey CurrentUserRegistry = Microsoft.Win32.Registry.CurrentUser;
        internal static LicenseType GetLicenseType(System.ComponentModel.License license) {
            // Evalution is returned only when the license's exact runtime type is LicenseInfo, its
            // update right has not expired and its own Type is Evalution. A null license, any
            // other type (subclasses included) or an expired update right gives Normal, even for
            // an evaluation license.
            if (license != null) {
                if (license.GetType() == typeof(LicenseInfo)) {
                    if (((LicenseInfo)license).IsUpdateRightExpired)
                        return LicenseType.Normal;

                    if (((LicenseInfo)license).Type == LicenseType.Evalution)
                        return LicenseType.Evalution;

                    return LicenseType.Normal;
                }
                return LicenseType.Normal;
            }
            return LicenseType.Normal;
        }
    }
}
