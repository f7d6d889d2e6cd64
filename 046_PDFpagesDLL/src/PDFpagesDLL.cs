/*
 * Counts the pages of a PDF, Word or PowerPoint file and returns the count as a string, through a
 * COM-visible interface and class so COM clients can call it. GetFilePages checks a gate argument,
 * picks a branch from the path's last four characters, and calls one or more private counters for
 * that type. Each counter catches every exception and returns 0, which the dispatcher reads as
 * failure and uses to try the next method. The Word and PowerPoint fallbacks start Office through
 * COM interop and run only when the caller passes "MS".
 */
using System;
using System.Runtime.InteropServices;
using iTextSharp;
using LanvoDex;
using WordApp = Microsoft.Office.Interop.Word;       //引用Word的命名空间   实际是Microsoft.Office.Interop.Word.dll簇程序集的调用
using PptApp = Microsoft.Office.Interop.PowerPoint; //引用Powerpoint的命名空间

namespace PDFpagesDLL
{
    [ComVisibleAttribute(true)]
    public interface GetPagesInfo
    {
        string GetFilePages(string FilePath, string yymm, string MS);

    }

    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisibleAttribute(true)]

    public class PagesInfo : GetPagesInfo
    {

        public string GetFilePages(string FilePath, string yymm, string MS)

        {
            // Unless yymm equals this exact string, no file is opened and the result is "0".
            if (yymm != "madeinLantanex")
            {
                
                return "0";
                
            }
            String strOutPage;

            // The type is taken from the last four characters only, which is why Word and
            // PowerPoint are matched as "docx" and "pptx" without the dot. A path shorter than
            // four characters matches no type, so the method returns "0".
            String postfix = FilePath.Length < 4 ? "" : FilePath.Substring(FilePath.Length - 4, 4).ToLower();

            // Stays 0 when the suffix matches no branch, so unknown types such as ".txt" return
            // "0". The comparisons ignore case because postfix was lowercased.
            Int32 iOutPage=0;

                // Only one of the three suffix checks can match, so at most one branch runs.
                if (postfix == ".pdf")
                {
                    iOutPage = GetPdfpagesiText(FilePath);       //iText方法

                    if (iOutPage <= 0)
                    {
                        //如果返回的值小于0，很可能pdf是加密的，iText无法解决，于是转换到spire处理
                        iOutPage = GetPdfpagesSpire(FilePath);
                    }                    
                }

                if ((postfix == ".doc") || (postfix == "docx"))

                {
                    iOutPage = GetDOCpagesAspose(FilePath);
                    // A result of 1 or less counts as doubtful, not just 0. Word is then asked,
                    // and the larger value wins. For example, 1 from Aspose and 5 from Word gives
                    // 5, while 3 from Aspose skips Word.
                    if (iOutPage <= 1)
                    {
                        if (MS == "MS")
                        {
                            Int32 iMSOutPage = GetDOCpagesMS(FilePath);
                            if (iMSOutPage > iOutPage)
                            {
                                iOutPage = iMSOutPage;
                            }

                        }
                    }



                }


                if ((postfix == ".ppt") || (postfix == "pptx"))

                {
                    iOutPage = GetPPTpagesAspose(FilePath);          //Spire's PPT page cnt calculation is wrong,use Aspose
                    // Unlike the Word branch, the PowerPoint fallback runs only when Aspose
                    // returns 0 or less. A result of 1 is kept.
                    if (iOutPage <= 0)
                    {
                        if (MS == "MS")
                            {
                                Int32 iMSOutPage = GetPPTpagesMS(FilePath);
                                if (iMSOutPage > iOutPage)
                                {
                                    iOutPage = iMSOutPage;
                                }
                            }
                        
                    }
                }







            // The count is returned as a decimal string, such as "12". Every failure path yields
            // "0".
            int ipagelong = iOutPage;
            strOutPage= ipagelong.ToString();

            return strOutPage;
        }

        /// <summary>
        /// Returns 0 when iTextSharp throws, for example on a missing or unreadable file. The
        /// dispatcher then retries with the second PDF reader.
        /// </summary>
        private Int32 GetPdfpagesiText(String filepath)
        {
            try
            {
                iTextSharp.text.pdf.PdfReader reader = new iTextSharp.text.pdf.PdfReader(filepath);
                int intPageNum = reader.NumberOfPages;
                reader.Close();
                return intPageNum;
            }
            catch
            {
                return 0;

            }
        }

        /// <summary>
        /// Second PDF attempt, used only after the iText count is 0 or less. A negative count is
        /// clamped to 0, so the dispatcher never sees a value below 0.
        /// </summary>
        private Int32 GetPdfpagesSpire(String filepath)
        {
            try
            {
                PdfDocument pdf = new PdfDocument();
                pdf.LoadFromFile(filepath);
                Int32 page = pdf.Pages.Count;
                if (page < 0)
                {
                    page = 0;
                }
                pdf.Close();
                return page;
            }
            catch
            {
                return 0;

            }
        }

        
        /// <summary>
        /// Asks a running Word instance to paginate the document with ComputeStatistics, so the
        /// count reflects Word's own layout.
        /// </summary>
        private Int32 GetDOCpagesMS(String filepath)
        {
            Microsoft.Office.Interop.Word.Application oWD = null;
            try
            {
                oWD = new Microsoft.Office.Interop.Word.ApplicationClass(); //启动word实例
                Microsoft.Office.Interop.Word.Document oDoc;
                object oMissing = System.Reflection.Missing.Value;//创建一个空对象用于存储空值
                // This starts a separate Word instance. If an exception is thrown before Quit, the
                // catch quits that instance and returns 0.
                oWD.Visible = true;
                object CacheFilePath = filepath;        //打开本地已存在的word文件路径CacheFilePath,object类型能够存储所有类型的数据
                // Only the path is passed. Every optional parameter gets Missing.Value, which
                // leaves it at Word's default.
                oDoc = oWD.Documents.Open(ref CacheFilePath, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);

                Int32 wordpagecount = oDoc.ComputeStatistics(Microsoft.Office.Interop.Word.WdStatistic.wdStatisticPages, ref oMissing);

                // The document is closed and Word quits without saving, so opening the file for
                // counting never writes to it.
                object format = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;

                //关闭word文档  
                oWD.ActiveDocument.Close(ref format, ref oMissing, ref oMissing);
                //关闭word实例
                oWD.Quit(ref format, ref oMissing, ref oMissing);

                return wordpagecount;
            }
            catch
            {
                if (oWD != null)
                {
                    try
                    {
                        object doNotSave = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
                        object missing = System.Reflection.Missing.Value;
                        oWD.Quit(ref doNotSave, ref missing, ref missing);
                    }
                    catch
                    {
                    }
                }
                return 0;

            }
        }

        
        /// <summary>
        /// Reads the page count from the document's built-in properties without calling any layout
        /// step. A result of 0 or 1 sends the dispatcher to Word when "MS" is given.
        /// </summary>
        private Int32 GetDOCpagesAspose(String filepath)
        {
            try
            {
                //word(local)
                Aspose.Words.Document docx = new Aspose.Words.Document(filepath);

                int wordpagecount = docx.BuiltInDocumentProperties.Pages;

                return wordpagecount;
            }
            catch
            {
                return 0;

            }
        }

        private Int32 GetDOCpagesSpire(String filepath)
        {
            try
            {
                //word(local)
                WelriTec.Document doc = new WelriTec.Document(filepath);


                int wordpagecount = doc.BuiltinDocumentProperties.PageCount;
                doc.Close();
                if (wordpagecount < 0)
                {
                    wordpagecount = 0;
                }
                return wordpagecount;
            }
            catch
            {
                return 0;

            }
        }


        
        /// <summary>
        /// Starts PowerPoint through COM and counts slides. The instance is quit on both the
        /// success path and the exception path.
        /// </summary>
        private Int32 GetPPTpagesMS(String filepath)
        {
            PptApp.Application App = null;
            try
            {
                App = new PptApp.Application();

                // The file opens read-only (second argument msoTrue) and without a window (fourth
                // argument msoFalse).
                PptApp.Presentation objPresSet = App.Presentations.Open(filepath, Microsoft.Office.Core.MsoTriState.msoTrue, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse);
                Int32 countofabcde = objPresSet.Slides.Count;
                objPresSet.Close();

                App.Quit();

                return countofabcde;
            }
            catch
            {
                if (App != null)
                {
                    try
                    {
                        App.Quit();
                    }
                    catch
                    {
                    }
                }
                return 0;

            }

        }


        /// <summary>
        /// Counts slides with Aspose.Slides and disposes the presentation after reading the count.
        /// Any exception gives 0, which is the only case that triggers the PowerPoint fallback.
        /// </summary>
        private Int32 GetPPTpagesAspose(String filepath)
        {
            try
            {
                //ppt(local)
                Aspose.Slides.Presentation pptpages = new Aspose.Slides.Presentation(filepath);
                
                int pptSlidesCount = pptpages.Slides.Count;
                pptpages.Dispose();

                return pptSlidesCount;
            }
            catch
            {
                return 0;

            }
        }



    }
}
