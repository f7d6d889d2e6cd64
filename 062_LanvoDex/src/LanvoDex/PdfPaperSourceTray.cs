/*
 * Names the paper source a printer should use for a range of pages, as a plain holder of a start
 * page, an end page and a System.Drawing.Printing PaperSource, with no logic of its own.
 */
namespace LanvoDex
{
    using System.Drawing.Printing;

    /// <summary>
    /// 打印设置信息
    /// </summary>
    public class PdfPaperSourceTray
    {
        /// <summary>
        /// No check ties StartPage to EndPage or limits either; values are kept as assigned, and
        /// both start at zero.
        /// </summary>
        private int __startPage;
        private int __endPage;
        private PaperSource printpapersource;
        /// <summary>
        /// 设置或获取打印的起始页
        /// </summary>
        public int StartPage
        {
            get
            {
                return __startPage;
            }
            set
            {
                __startPage = value;
            }
        }
        /// <summary>
        /// 设置或获取打印的结束页
        /// </summary>
        public int EndPage
        {
            get
            {
                return __endPage;
            }
            set
            {
                __endPage = value;
            }
        }
        /// <summary>
        /// 设置或获取打印各个页对应的PaperSource
        /// </summary>
        public PaperSource PrintPaperSource
        {
            get
            {
                return printpapersource;
            }
            set
            {
                printpapersource = value;
            }
        }

        public PdfPaperSourceTray()
        {
        }
    }
}
