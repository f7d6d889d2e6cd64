using Aspose.Pdf;
using System;
using System.IO;

namespace ZalviTraor
{
    class PdfToTex
    {
        /// <summary>
        /// 转换文档到TEX格式
        /// replace extenstion of output file name with folder name
        /// to avoind including multiple temp files in one directory
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        /// <returns></returns>
        public static int Convert(string input, string password, string output, int nStart, int nEnd)
        {
            int status = 0;
            try
            {
                LaTeXSaveOptions option = new LaTeXSaveOptions();
                // Strips the extension to get the output folder, e.g. "C:\out\a.tex" becomes
                // "C:\out\a". Replace removes every copy of that text in the path. An output with
                // no extension makes GetExtension return "", and Replace then throws, so the
                // method returns -1.
                String folderName = output.Replace(System.IO.Path.GetExtension(output), "");
                option.OutDirectoryPath = folderName;//设置输出文件夹

                Document doc = new Document(input, password);

                Aspose.Pdf.Document docNew = new Document();
                // The upper page is capped at the page count; nStart is not capped.
                int nLen = nEnd > doc.Pages.Count ? doc.Pages.Count : nEnd;//只转换指定范围的页面内容到新的文档对象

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
