/*
 * Sends files to a printer and returns how many pages were printed. Word and PDF files are loaded
 * through library document types and go to the named printer, or to the default printer when the
 * name is null. PDF printing can select only odd or only even pages, and pads an even-page run
 * with a blank page when needed. Images and separator pages are drawn as one page each through
 * PrintDocument's PrintPage event. The Word, PDF and image methods return 0 on any exception;
 * PrintBlank and PrintInterval let exceptions reach the caller.
 */
using System.Drawing.Printing;
using System.IO;
using WelriTec;
using LanvoDex;
using System;
namespace BatchEditDoc
{
    public class PrintHelper
    {
        /// <summary>  
        /// 打印本地文件  
        /// </summary>  
        /// <param name="fileName">需要打印文件的本地绝对路径</param>  
        public static void Print(string fileName)
        {

            try
            {
                // The "Print" verb hands the file to the shell's print handler for its file type,
                // with the window hidden, and Process.Start returns without waiting for printing
                // to finish.
                var info = new System.Diagnostics.ProcessStartInfo(fileName)
                {
                    CreateNoWindow = true,
                    Verb = "Print",
                    WindowStyle =
                        System.Diagnostics.ProcessWindowStyle.Hidden
                };
                System.Diagnostics.Process.Start(info);
            }
            catch (Exception ex)
            {
                // A failure is only written to stderr, and the caller gets no result either way.
                System.Console.Error.WriteLine(ex.Message);
            }

        }
        public static int PrintWord(string filepath,int type,string printername)
        {
            int pageCount = 0;
            try
            {
                //创建实例
                Document selectedFile = new Document();
                selectedFile.LoadFromFile(filepath);
                //获得文档页数
                pageCount =selectedFile.PageCount;
                //打印
                PrintDocument docToPrint = selectedFile.PrintDocument;
                // When the name is null, the PrintDocument keeps its default printer.
                if (printername != null)
                {
                    docToPrint.PrinterSettings.PrinterName = printername;
                }
                docToPrint.DocumentName = Path.GetFileName(filepath);
                docToPrint.PrinterSettings.Copies = 1;
                docToPrint.Print();
            }
            catch (Exception)
            {
                // Any exception, even one raised after printing began, makes the method return 0,
                // so the page count is returned only on success.
                return 0;
            }
            return pageCount;
        }
        public static int PrintPDF(string filepath,int type,string printername)
        {
            int pageCount = 0;
            try
            {
                //加载PDF文档  
                PdfDocument doc = new PdfDocument();
                doc.LoadFromFile(filepath);
                if (printername != null)
                {
                    doc.PrintSettings.PrinterName = printername;
                }
                pageCount = doc.Pages.Count;
                if (type==1)
                {
                    // Odd pages need the rounded-up half of the page count. With 5 pages this
                    // gives 3 entries, and j fills them with 1, 3 and 5.
                    pageCount = doc.Pages.Count % 2 == 0 ? doc.Pages.Count/2 : (doc.Pages.Count/2)+1;
                    int[] pages = new int[pageCount];
                    int j = 1;
                    for (int i = 0; i < pageCount; i++)
                    {
                        pages[i] = j;
                        j += 2;
                    }
                    doc.PrintSettings.SelectSomePages(pages);
                }else if (type==2)
                {
                    // Even pages need the rounded-down half. With 5 pages this gives 2 entries,
                    // and j fills them with 2 and 4.
                    pageCount = doc.Pages.Count/2;
                    int[] pages = new int[pageCount];
                    int j = 2;
                    for (int i = 0; i < pageCount; i++)
                    {
                        pages[i] = j;
                        j += 2;
                    }
                    doc.PrintSettings.SelectSomePages(pages);
                }
                doc.PrintSettings.DocumentName = Path.GetFileName(filepath);
                doc.Print();
                // With an odd page count the even run is one page shorter than the odd run (2
                // against 3), so a blank page evens the two stacks. The returned count includes
                // that blank page.
                if (type == 2 && doc.Pages.Count % 2 == 1)
                {
                    // PrintBlank does not catch its own errors, so a failure here lands in the
                    // catch below and returns 0 even though the document already printed.
                    PrintBlank();
                    pageCount++;
                }
            }
            catch
            {
                return 0;
            }
            return pageCount;
        }

        public static int PrintImage(string filepath)
        {
            PrintDocument doc;
            int pageCount = 0;
            try
            {
                doc = new PrintDocument();    //这个函数用于打印图片
                // The handler reloads the file each time a page prints and stretches it to the
                // full page bounds. Setting HasMorePages to false stops printing after one page,
                // which is why the count is 1.
                doc.PrintPage += (sender, e) =>    //这个事件是打印所需要处理的
                {
                    System.Drawing.Image img = System.Drawing.Image.FromFile(filepath);
                    System.Drawing.RectangleF rectangleF = e.PageBounds;
                    e.Graphics.DrawImage(img, rectangleF);
                    e.HasMorePages = false;
                    img.Dispose();
                };
                doc.Print();
                pageCount = 1;
            }
            catch
            {
                pageCount = 0;
            }
            return pageCount;
        }

        /// <summary>
        /// 打印空白页
        /// </summary>
        public static void PrintBlank()
        {
            PrintDocument doc = new PrintDocument();
            // The handler draws nothing, so the default printer puts out one empty page.
            doc.PrintPage += (sender, e) =>    //这个事件是打印所需要处理的
            {
                e.HasMorePages = false;
            };
            doc.Print();
        }

        /// <summary>
        /// 打印间隔页
        /// </summary>
        public static void PrintInterval(string title)
        {
            PrintDocument doc = new PrintDocument();
            doc.PrintPage += (sender, e) =>
            {
                // The relative path "interval.jpg" is resolved against the current working
                // directory. The image fills the page, and the title is drawn over it at a fixed
                // offset.
                System.Drawing.Image img = System.Drawing.Image.FromFile("interval.jpg");
                System.Drawing.RectangleF rectangleF = e.PageBounds;
                e.Graphics.DrawImage(img, rectangleF);
                System.Drawing.Font titleFont = new System.Drawing.Font("Arial", 20);
                e.Graphics.DrawString(title, titleFont, System.Drawing.Brushes.Black, 200, 200);
                titleFont.Dispose();
                e.HasMorePages = false;
                img.Dispose();
            };
            doc.Print();
        }
    }
}
