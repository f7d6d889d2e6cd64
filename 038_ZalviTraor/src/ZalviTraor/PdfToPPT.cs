/*
 * Copies a page range of a PDF, opened with the given password, into a new document and saves that
 * as PowerPoint with Aspose.Pdf. It returns 0 on success; on any exception it returns -1 after
 * showing the message on the console and in a modal message box.
 */
using Aspose.Pdf;
using System;
using System.Windows.Forms;

namespace ZalviTraor
{
    class PdfToPPT
    {
        public static int Convert(string input, string password, string output, int nStart, int nEnd)
        {
            int status = 0;
            try
            {
                Aspose.Pdf.PptxSaveOptions option = new Aspose.Pdf.PptxSaveOptions();
                Aspose.Pdf.Document doc = new Aspose.Pdf.Document(input, password);

                Aspose.Pdf.Document docNew = new Aspose.Pdf.Document();
                // The end page is capped at the page count, so a 10-page file with nEnd 15 stops
                // at page 10. If nStart is above that cap, no pages are added to docNew.
                int nLen = nEnd > doc.Pages.Count ? doc.Pages.Count : nEnd;//只转换指定范围的页面内容到新的文档对象

                for (int i = nStart; i <= nLen; i++)
                {
                    docNew.Pages.Add(doc.Pages[i]);
                }
                docNew.Save(output, option);//保存当前文档到指定路径
                 
            }
            catch (Exception ex1)
            {
                status = -1;
                Console.WriteLine(ex1.Message);
                MessageBox.Show(ex1.Message);
            }
            return status;
        }
    }
}
