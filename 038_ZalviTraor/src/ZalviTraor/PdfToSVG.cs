/*
 * Builds a new PDF from pages nStart through min(nEnd, page count) of the password-opened file and
 * saves it as SVG. It returns 0, or -1 after printing the exception message.
 */
using Aspose.Pdf;
using System;

namespace ZalviTraor
{
    class PdfToSVG
    {
        public static int Convert(string input, string password, string output, int nStart, int nEnd)
        {
            int status = 0;
            try
            {
                // Zip compression is switched off, so the SVG output is written as plain files
                // rather than packed into an archive.
                Aspose.Pdf.SvgSaveOptions option = new Aspose.Pdf.SvgSaveOptions() { CompressOutputToZipArchive = false };
                Document doc = new Document(input, password);//打开文档

                Aspose.Pdf.Document docNew = new Document();
                int nLen = nEnd > doc.Pages.Count ? doc.Pages.Count : nEnd;//只转换指定范围的页面内容到新的文档对象

                for (int i = nStart; i <= nLen; i++)
                {
                    docNew.Pages.Add(doc.Pages[i]);
                }

                docNew.Save(output, option);//保存到文档中为SVG格式。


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
