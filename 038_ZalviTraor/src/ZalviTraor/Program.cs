/*
 * Command-line entry point that first checks a clock-derived code in args[0], then picks a
 * converter from the input and output file extensions. PDF input is routed by output extension to
 * the per-format classes, and args[9] chooses between the Aspose-based classes and SpireTransPDF
 * for Word and Excel. .dwg input goes to CadExport and any other input to OtherToPDF. The result
 * is printed as a message followed by a code; converter return values are not read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace ZalviTraor
{
    class Program
    {
        /// <summary>
        /// 校验字符串是否按照设定的要求
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        static bool checkPath(string s)
        {
            // Matches only if the whole string is one or more ASCII letters, digits or
            // underscores; an empty string fails, and a null s throws from Match.
            Regex reg = new Regex("^[0-9a-zA-Z_]{1,}$");//定义了正则表达式
            Match mch = reg.Match(s);//处理字符串
            if (mch.Success)//s包含a-zA-Z_0-9之间的字符，为真
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 主函数
        /// </summary>
        /// <param name="args">
        /// @1.MD5校验码
        /// @2.input转换的文档全路径
        /// @3.password,打开pdf文档的密码
        /// @4.output输出的文档全路径
        /// @5.白色阈值[0,255] 度数越大越偏黑色，度数越小越偏白色
        /// @6.缩小倍数，例如传入2，就是宽缩小到原来的1/2，高缩小到原来的1/3
        /// @7.pdf转换的开始页面，不能传入小于1的参数
        /// @8.pdf转换的结束页面，不能传入大于pdf文档中的总页数的参数
        /// @9.要转换的文档的类型,如果传入jpg,就被转换为jpg,如果传入png就被转换为png，如果传入pdf就被转换为pdf，
        /// @10.使用Aspose.Words组件的松购压缩
        /// 如果是传入bmp，就会保存bmp文档。
        /// 如果是传入word,excel,txt,html,ppt,en.img,xml,xaml,pdfa,htm,xls,doc,docx,txt,xsl,epub,htm,fo,jpeg,tex,pdf,ps，被转换为这些格式。
        /// 如果是传入doc或者是ppt或者是其他格式的文档，会保存为dll库中已经设置的格式
        /// 在执行完相应的操作后返回结果信息，1代表处理成功，0代表文档不存在，-1代表文档处理失败。
        /// </param>
        static void Main(string[] args)
        {
            AsposeLicense.SetPdfLicense();
            // Arguments are read by position with no length check. A missing argument, or a
            // non-numeric value in args[4] to args[7], throws outside the try below and ends the
            // process without printing a code.
            string sMD5 = args[0].ToLower();
            // The expected value follows the local clock: at 10:05 it is 12476 + 10*7113 + 5*77 =
            // 83991. Its EncryptMD5 result must equal args[0] ignoring case; on a mismatch Main
            // returns without printing anything.
            int nRet = 12476 + (DateTime.Now.Hour * 7113) + DateTime.Now.Minute * 77;
            if (MD5.EncryptMD5(nRet.ToString()).ToLower().Equals(sMD5))//MD5密码校验
            {
                string inputFile = args[1];//要转换的文档全路径
                string input_password = args[2];//pdf加密的密码
                string outputFile = args[3];//转换后的保存全路径
                int nThresold = Convert.ToInt32(args[4]);//白色阈值
                int nRate = Convert.ToInt32(args[5]);//压缩倍数
                int nStart = Convert.ToInt32(args[6]);//开始页面
                int nEnd = Convert.ToInt32(args[7]);//结束页面
                string flag_type = args[8];//压缩目标类型
                // Only an exact uppercase "Y" gives true; "y" or any other value gives false.
                bool zmYS = args[9] == "Y" ? true : false;//是否使用一个组件全转换
                // suffix comes from the type argument, not from outputFile, and is compared
                // without a leading dot in the image branch.
                string suffix = flag_type.ToLower();//也是要转换被压缩成为的文档类型

                //如果文件不存在就退出
                if (!File.Exists(inputFile))
                {
                    Console.WriteLine(inputFile + "文档不存在!");
                    // This 0 is the not-found result code, and no conversion is attempted.
                    Console.WriteLine(0);
                    return;
                }
                // GetExtension keeps the leading dot, and ToLower makes the tests below
                // case-insensitive, so "A.PDF" matches ".pdf".
                string extension = Path.GetExtension(inputFile).ToLower();//被转换文档的类型（PDF）
                string outputExtension = Path.GetExtension(outputFile).ToLower();//要转换成的文档类型（Doc,jpg,png)

                try
                {
                    if (extension.Equals(".pdf"))//输入的文档是PDF文档
                    {
                        AsposeLicense.SetPdfLicense();//Aspose要先设置授权    
                        // PDF output is handled by the ShrinkImages branch below.
                        if (outputExtension.Equals(".doc") || outputExtension.Equals(".docx"))
                        {
                            if (zmYS)
                                PDFToDoc.Convert(inputFile, input_password, outputFile, nStart, nEnd);
                            else
                                SpireTransPDF.Convert(inputFile, input_password, outputFile, nStart, nEnd, outputExtension.Remove(0, 1));
                        }
                        else if (outputExtension.Equals(".xls") || outputExtension.Equals(".xlsx"))//输出的保存文档是Excel文档
                        {
                            if (zmYS)
                                PdfToXLS.Convert(inputFile, input_password, outputFile, nStart, nEnd);
                            else
                                SpireTransPDF.Convert(inputFile, input_password, outputFile, nStart, nEnd, ".xlsx");
                        }
                        else if (outputExtension.Equals(".xps"))//输出的保存文档是Xps文档
                        {
                            PdfToXPS.Convert(inputFile, input_password, outputFile, nStart, nEnd);
                        }
                        else if (outputExtension.Equals(".ppt") || outputExtension.Equals(".pptx"))
                        {
                            PdfToPPT.Convert(inputFile, input_password, outputFile, nStart, nEnd);
                        }
                        else if (outputExtension.Equals(".xml"))//输出的保存文档是Xml文档
                        {
                            PdfToXML.Convert(inputFile, input_password, outputFile, nStart, nEnd);
                        }
                        else if (outputExtension.Equals(".svg"))//输出的保存文档是Svg文档
                        {
                            PdfToSVG.Convert(inputFile, input_password, outputFile, nStart, nEnd);
                        }
                        else if (outputExtension.Equals(".tex"))//输出的保存文档是Tex文档
                        {
                            PdfToTex.Convert(inputFile, input_password, outputFile, nStart, nEnd);
                        }
                        else if (outputExtension.Equals(".pdfa"))//输出的保存文档是Pdfa文档
                        {
                            PdfToPDFA.Convert(inputFile, input_password, outputFile, nStart, nEnd);
                        }
                        else if (outputExtension.Equals(".html"))//输出的保存文档是Html文档
                        {
                            PdfToHTML.Convert(inputFile, input_password, outputFile, nStart, nEnd);
                        }
                        else if (outputExtension.Equals(".pdf"))//将PDF压缩为PDF文件
                        {
                            // nThresold is used only in this branch; nRate is also passed to the
                            // image branch.
                            ShrinkImages.Convert(inputFile, input_password, outputFile, nStart, nEnd, nThresold, nRate);
                        }
                        else if (suffix.Equals("jpeg") || suffix.Equals("jpg") || suffix.Equals("png") || suffix.Equals("bmp") || suffix.Equals("tiff"))//压缩后保存文档为图片
                        {
                            // Chosen by the type argument and reached only after every
                            // output-extension test above fails. If this test fails too, nothing
                            // is converted and the success code is still printed.
                            SpireTransPDF.Convert2Img(inputFile, input_password, outputFile, nStart, nEnd, nRate, suffix);
                        }
                    }
                    else if (extension.Equals(".dwg"))
                    {
                        //设置授权
                        AsposeLicense.SetCADLicense();
                        // This path ignores the password, the page range and the compression
                        // arguments.
                        CadExport.CadExportToPdf(inputFile, outputFile, 0, true, 500, 500);
                    }
                    else
                    {
                        // Only the two paths are passed, so the password, page range and
                        // compression arguments are unused for other input types.
                        OtherToPDF.Convert(inputFile, outputFile);//解析Doc
                    }
                    Console.WriteLine("成功!");
                    Console.WriteLine(1);//返回处理成功
                }
                catch
                {
                    // Only exceptions that escape a converter reach here. The Pdf* converters
                    // above catch their own exceptions and return -1, and that value is not
                    // checked.
                    Console.WriteLine("转换失败!");
                    Console.WriteLine(-1);//返回处理失败
                }
            }
        }
    }
}
