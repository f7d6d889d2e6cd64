/*
 * Copies a page range of a password-opened PDF into a new document and saves it as a Word file. It
 * picks the Doc format when the output extension matches a looked-up string and DocX otherwise.
 * Returns 0 on success, or -1 after printing any exception's message.
 */
using System;
using System.Runtime.CompilerServices;
using System.IO;

namespace PdfPageExtraction
{
    internal class PdfPageSplitter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ExtractPages(string inputFilePath, string password, string outFilePath, int startNo, int endNo)
        {
            int result = 0;
            Aspose.Pdf.DocSaveOptions.DocFormat format;
            if (Path.GetExtension(outFilePath).ToLower().Equals(iyuE8CamdUK4AEtnkj.StringLookup.Get(6904)))
            {
                format = Aspose.Pdf.DocSaveOptions.DocFormat.Doc;
            }
            else
            {
                format = Aspose.Pdf.DocSaveOptions.DocFormat.DocX;
            }
            try
            {
                Aspose.Pdf.Document doc = new Aspose.Pdf.Document(inputFilePath, password);
                Aspose.Pdf.Document destDoc = new Aspose.Pdf.Document();
                // Caps the range at the page count, so startNo 2 and endNo 50 on a 10-page file
                // copy pages 2 to 10.
                int endIndex = endNo > doc.Pages.Count ? doc.Pages.Count : endNo;
                for (int i = startNo; i <= endIndex; i++)
                {
                    destDoc.Pages.Add(doc.Pages[i]);
                }
                Aspose.Pdf.DocSaveOptions docSaveOptions = new Aspose.Pdf.DocSaveOptions
                {
                    Format = format
                };
                destDoc.Save(outFilePath, docSaveOptions);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                result = -1;
            }
            return result;
        }
    }
}
