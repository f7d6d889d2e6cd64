/*
 * Loads an XML file into an empty Aspose.Pdf document with BindXml and saves it to output as a
 * PDF. It returns 0, or -1 after printing the message of any exception.
 */
using System;
using Aspose.Pdf;
using Aspose.Pdf.Text;
using System.IO;

namespace ZalviTraor
{
    class XMLToPdf
    {
        /// <summary>
        /// 转换XML文件为PDF文件。
        /// </summary>
        /// <param name="input">输入的Xml的全路径</param>
        /// <param name="output">输出的Pdf的全路径，文件名不能是中文字符</param>
        /// <returns>转换成功返回大于0，否则返回-1</returns>
        public static int Convert(string input, string output)
        {
            int status = 0;
            try
            {
                string folderName = output.Replace(System.IO.Path.GetExtension(output), "");//从一个文件名中获取它的文件夹名称
                // The using block disposes the document after Save, including when an exception is
                // thrown.
                using (Document pdfInline = new Document())//创建Document对象，它接受pdf的一个新的实例；
                {
                    pdfInline.BindXml(input);
                    // Each cast throws InvalidCastException if the object found under that id is
                    // of another type, which lands in the catch and returns -1.
                    Page page = (Page)pdfInline.GetObjectById("369_31");
                    TextSegment ts1 = (TextSegment)pdfInline.GetObjectById("376_8");
                    TextSegment ts9 = (TextSegment)pdfInline.GetObjectById("376_44");
                    pdfInline.Save(output);
                }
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
