/*
 * Holds compile-time constants for product identity, build strings, an about caption, contact
 * details, and the section and value names for the stored registration name and key.
 */
namespace WelriTec.License
{
    public class LicenseConst
    {
        internal const string ProductName = "WelriTec";
        internal const string ProductVersion = "3.1";
        internal const string BuildNumber = "11.56.0.0";
        /// <summary>
        /// This caption is built from literals, not from ProductName, so changing ProductName
        /// leaves it as it is.
        /// </summary>
        internal const string AboutCaption = "(About " + "WelriTec" + ")";
        internal const string WebsiteUrl = "http://www.vendor.example";
        internal const string SupportEmail = "support@vendor.example";
        internal const string SupportMailto = "mailto:support@vendor.example";

        internal const string LicenseSection = "License";
        internal const string RegNameValueName = "RegName";
        internal const string RegKeyValueName = "RegKey";
    }
}
