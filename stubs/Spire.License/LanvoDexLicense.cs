// Stand-in for the maker's licence component under the name 003_AL2PDF calls (LanvoDex.License.LicenseProvider): grants nothing.
namespace LanvoDex.License
{
    public static class LicenseProvider
    {
        /// <summary>Accepts a key and grants nothing, as Spire.License.LicenseProvider.SetLicenseKey.</summary>
        public static void SetLicenseKey(string key)
        {
            Spire.License.LicenseProvider.SetLicenseKey(key);
        }
    }
}
