// Written from its caller (Program.Main, .html output): the page range saved as HTML through Aspose.Pdf, as the part's other PdfToX converters do.
using Aspose.Pdf;
using System;

namespace ZalviTraor
{
    class PdfToHTML
    {
        public static int Convert(string input, string password, string output, int nStart, int nEnd)
        {
            int status = 0;
            try
            {
                HtmlSaveOptions option = new HtmlSaveOptions();
                Document doc = new Document(input, password);
                Document docNew = new Document();
                int nLen = nEnd > doc.Pages.Count ? doc.Pages.Count : nEnd;

                for (int i = nStart; i <= nLen; i++)
                {
                    docNew.Pages.Add(doc.Pages[i]);
                }
                docNew.Save(output, option);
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
