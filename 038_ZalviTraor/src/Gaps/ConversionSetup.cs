// Written from its callers (DocumentConversion.DocumentConverter): sets the Aspose licence of the library a conversion uses, as AsposeLicense does for Pdf and CAD.
using System;
using System.IO;

namespace GbQNanX9oxo0UrN3uX
{
    internal class ConversionSetup
    {
        static readonly string LicenseFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Aspose.Total.lic");

        public static void SetupSlides()
        {
            try
            {
                new Aspose.Slides.License().SetLicense(LicenseFile);
            }
            catch
            {
                // No licence file or key: the library runs unlicensed (evaluation), nothing is printed.
            }
        }

        public static void SetupWords()
        {
            try
            {
                new Aspose.Words.License().SetLicense(LicenseFile);
            }
            catch
            {
                // No licence file or key: the library runs unlicensed (evaluation), nothing is printed.
            }
        }

        public static void SetupCells()
        {
            try
            {
                new Aspose.Cells.License().SetLicense(LicenseFile);
            }
            catch
            {
                // No licence file or key: the library runs unlicensed (evaluation), nothing is printed.
            }
        }
    }
}
