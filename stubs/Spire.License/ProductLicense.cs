// Stand-ins for the libraries' licence entries under the names 037_OfficePreView calls (MellaRio.License and
// WelriTec.License LicenseProvider.SetLicense); no folder holds them. Like LanvoDexLicense.cs they grant nothing.
using System.IO;

namespace MellaRio.License
{
    public static class LicenseProvider
    {
        public static void SetLicense(Stream stream)
        {
        }
    }
}

namespace WelriTec.License
{
    public static class LicenseProvider
    {
        public static void SetLicense(Stream stream)
        {
        }
    }
}
