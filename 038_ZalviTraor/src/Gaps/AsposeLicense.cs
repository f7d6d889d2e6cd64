// Written from its callers (Program.Main): sets the Aspose licence before a conversion; with no licence the libraries run as they would unlicensed.
using System;
using System.IO;

namespace ZalviTraor
{
    class AsposeLicense
    {
        static readonly string LicenseFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Aspose.Total.lic");

        public static void SetPdfLicense()
        {
            try
            {
                new Aspose.Pdf.License().SetLicense(LicenseFile);
            }
            catch
            {
                // No licence file or key: the library runs unlicensed (evaluation), nothing is printed.
            }
        }

        public static void SetCADLicense()
        {
            try
            {
                new Aspose.CAD.License().SetLicense(LicenseFile);
            }
            catch
            {
                // No licence file or key: the library runs unlicensed (evaluation), nothing is printed.
            }
        }
    }
}
