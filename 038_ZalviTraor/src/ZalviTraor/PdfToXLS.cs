/*
 * Provides three PDF-to-Excel exports through Aspose.Pdf, each opening the PDF with the password
 * and returning 0 or, after printing the exception message, -1. ControlColumn and
 * ExportAllPagesToSingle save every page and differ only in the option they set. Convert alone
 * copies a page range into a new document first, so only it uses nStart and nEnd.
 */
using System;
using Aspose;
using Aspose.Pdf;

namespace ZalviTraor
{
    class PdfToXLS
    {
        /// <summary>
        /// 控制第一列
        /// </summary>
        /// <param name="input">PDF文件路径</param>
        /// <param name="output">Excel文件路径</param>
        /// <returns>成功返回大于0,否则返回-1</returns>
        public static int ControlColumn(string input, string password, string output)
        {
            // Success leaves this at 0; the method never returns a positive value.
            int status = 0;
            try
            {
                ExcelSaveOptions option = new ExcelSaveOptions();//创建转换的option对象
                option.InsertBlankColumnAtFirst = false;//如果设置为true, 在转换的excel的第一列列会出现白色区域
                Document pdfDoc = new Document(input, password);
                pdfDoc.Save(output, option);//保存转换的数据
            }
            catch (Exception ex1)
            {
                Console.WriteLine(ex1.Message);
                status = -1;
            }
            return status;
        }


        /// <summary>
        /// 转换到Excel文件
        /// </summary>
        /// <param name="input">PDF文件路径</param>
        /// <param name="output">Excel文件路径</param>
        /// <returns>成功返回大于0,否则返回-1</returns>
        public static int Convert(string input, string password, string output, int nStart, int nEnd)
        {
            int status = 0;
            try
            {
                ExcelSaveOptions option = new ExcelSaveOptions();
                // The format is fixed to XLSX whatever extension the output path has, so a .xls
                // path sent here still gets XLSX content.
                option.Format = ExcelSaveOptions.ExcelFormat.XLSX;
                Document doc = new Document(input, password);

                Aspose.Pdf.Document docNew = new Document();
                // For a 5-page PDF with nStart 2 and nEnd 9, the cap gives 5, so pages 2 through 5
                // are copied.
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


        /// <summary>
        /// 导出所有的PDF页面到Excel工作簿的SINGLE Worksheet
        /// </summary>
        /// <param name="input">PDF文件路径</param>
        /// <param name="output">Excel文件路径</param>
        /// <returns>成功返回大于0,否则返回-1.</returns>
        public static int ExportAllPagesToSingle(string input, string password, string output)
        {
            int status = 0;
            try
            {
                ExcelSaveOptions option = new ExcelSaveOptions();
                //如果option.MinimizeTheNumberOfWorksheets设置为true
                //PDF中的所有页面都写在Excel图表的一个Worksheet中
                option.MinimizeTheNumberOfWorksheets = true;
                Document doc = new Document(input, password);
                doc.Save(output, option);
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
