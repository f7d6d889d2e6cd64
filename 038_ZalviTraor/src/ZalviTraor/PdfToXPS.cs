/*
 * Adds a page range of a password-opened PDF to a new document and writes it with XpsSaveOptions.
 * It returns 0, or -1 if any step threw.
 */
using Aspose.Pdf;
using System;

namespace ZalviTraor
{
    class PdfToXPS
    {
        public static int Convert(string input,string password, string output, int nStart, int nEnd)
        {
            int status = 0;
            try
            {
                Aspose.Pdf.XpsSaveOptions option = new Aspose.Pdf.XpsSaveOptions();
                Aspose.Pdf.Document doc = new Aspose.Pdf.Document(input, password);//打开文档
                Aspose.Pdf.Document docNew = new Document();
                // For a 3-page file with nEnd 8, pages nStart through 3 are copied.
                int nLen = nEnd > doc.Pages.Count ? doc.Pages.Count : nEnd;//只转换指定范围的页面内容到新的文档对象

                for (int i = nStart;i<=nLen;i++)
                {
                    docNew.Pages.Add(doc.Pages[i]);
                }
                docNew.Save(output, option);//保存到文档中为XPS格式。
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
