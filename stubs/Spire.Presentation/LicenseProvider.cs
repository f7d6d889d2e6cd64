// Plain stand-in for the maker's licence entry of its PowerPoint engine: accepts a key and grants nothing.
using System.IO;

namespace Spire.Presentation.License
{
    public static class LicenseProvider
    {
        public static void SetLicense(Stream stream)
        {
        }
    }
}
