/*
 * Copies pages nStart through min(nEnd, page count) of a password-opened PDF into a new document
 * and saves it in Aspose's MobiXml format. It returns 0 on success and -1 after printing the
 * exception message.
 */
using Aspose.Pdf;
using System;

namespace ZalviTraor
{
    class PdfToXML
    {
        /// <summary>
        /// Convert 转换成XML文件
        /// </summary>
        /// <param name="input">pdf文件路径</param>
        /// <param name="output">XML文件路径</param>
        /// <returns>成功返回大于0，否则返回-1</returns>
        public static int Convert(string input, string password, string output, int nStart, int nEnd)
        {
            int status = 0;
            try
            {
                Document doc = new Document(input, password);
                Aspose.Pdf.Document docNew = new Document();
                // When nStart is greater than the capped end, the loop does not run and docNew is
                // saved with no pages added.
                int nLen = nEnd > doc.Pages.Count ? doc.Pages.Count : nEnd;//只转换指定范围的页面内容到新的文档对象

                for (int i = nStart; i <= nLen; i++)
                {
                    docNew.Pages.Add(doc.Pages[i]);
                }
                docNew.Save(output, SaveFormat.MobiXml);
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
