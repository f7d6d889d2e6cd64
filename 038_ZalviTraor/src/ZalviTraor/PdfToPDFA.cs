// Written from its caller (Program.Main, .pdfa output): the page range converted to PDF/A-1b and saved through Aspose.Pdf, as the part's other PdfToX converters do.
using Aspose.Pdf;
using System;

namespace ZalviTraor
{
    class PdfToPDFA
    {
        public static int Convert(string input, string password, string output, int nStart, int nEnd)
        {
            int status = 0;
            try
            {
                Document doc = new Document(input, password);
                Document docNew = new Document();
                int nLen = nEnd > doc.Pages.Count ? doc.Pages.Count : nEnd;

                for (int i = nStart; i <= nLen; i++)
                {
                    docNew.Pages.Add(doc.Pages[i]);
                }
                docNew.Convert(output + ".log", PdfFormat.PDF_A_1B, ConvertErrorAction.Delete);
                docNew.Save(output);
            }
            catch (Exception ex1)
            {
                Console.WriteLine(ex1.Message);
                status = -1;
            }
            return status;
        }
    }
}
