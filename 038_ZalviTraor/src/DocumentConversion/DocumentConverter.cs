/*
 * Converts one office-format input file to PDF, choosing the Aspose library from the input's
 * lowercased extension, and returns 0 on success or -1 when conversion throws. Each branch runs
 * its matching ConversionSetup step before it loads the file and saves it as PDF.
 */
namespace DocumentConversion
{
    using System;
    using System.Runtime.CompilerServices;
    using System.IO;
    internal class DocumentConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ConvertDocument(string filepath, string outfilepath)
        {
            int result = 0;
            // Lowercasing lets the comparisons match any letter case. This line sits outside the
            // try, so a failure here reaches the caller rather than becoming -1.
            String extension = Path.GetExtension(filepath).ToLower();
            try
            {
                // An extension matching none of the three pairs writes nothing and still returns
                // 0.
                if (extension.Equals(iyuE8CamdUK4AEtnkj.StringLookup.Get(6878)) || extension.Equals(iyuE8CamdUK4AEtnkj.StringLookup.Get(6890)))
                {
                    GbQNanX9oxo0UrN3uX.ConversionSetup.SetupSlides();
                    new Aspose.Slides.Presentation(filepath).Save(outfilepath, Aspose.Slides.Export.SaveFormat.Pdf);
                }
                else if (extension.Equals(iyuE8CamdUK4AEtnkj.StringLookup.Get(6904)) || extension.Equals(iyuE8CamdUK4AEtnkj.StringLookup.Get(6916)))
                {
                    GbQNanX9oxo0UrN3uX.ConversionSetup.SetupWords();
                    new Aspose.Words.Document(filepath).Save(outfilepath, Aspose.Words.SaveFormat.Pdf);
                }
                else if (extension.Equals(iyuE8CamdUK4AEtnkj.StringLookup.Get(6930)) || extension.Equals(iyuE8CamdUK4AEtnkj.StringLookup.Get(6942)))
                {
                    GbQNanX9oxo0UrN3uX.ConversionSetup.SetupCells();
                    new Aspose.Cells.Workbook(filepath).Save(outfilepath, Aspose.Cells.SaveFormat.Pdf);
                }
            }
            catch (Exception ex)
            {
                // A failure in setup, loading or saving is reported only through the console
                // message and this code.
                result = -1;
                Console.WriteLine(ex.Message);
            }
            return result;
        }
    }
}
