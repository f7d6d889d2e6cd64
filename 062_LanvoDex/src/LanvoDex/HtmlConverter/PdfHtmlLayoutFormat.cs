/*
 * Holds the options for laying HTML out into a PDF as plain properties: a page layout, three clip
 * settings, a load timeout, and a waiting flag with its waiting time. The internal HtmlType and
 * LoadComplete carry state only the library itself can set. Every setter stores its value
 * unchanged, and nothing here checks ranges or null.
 */
using LanvoDex.Graphics;

namespace LanvoDex.HtmlConverter
{
    public class PdfHtmlLayoutFormat
    {
        Clip clipFitToPage;
        Clip clipFitToHtml;
        Clip clipTrimPage;
        bool isWaiting=false;
        LoadHtmlType type;
        /// <summary>
        /// Defaults to 30000 until LoadHtmlTimeout is set; any int, including zero or a negative
        /// value, is accepted.
        /// </summary>
        private int loadHtmlTimeout = 30000;
        /// <summary>
        /// Defaults to 500 and is stored apart from isWaiting, so setting WaitingTime does not turn
        /// waiting on.
        /// </summary>
        private int waitingTime = 500;
        /// <summary>
        /// Starts false for each new instance and is changed only through the internal
        /// LoadComplete.
        /// </summary>
        private bool complete = false;
        public PdfLayoutType Layout
        {
            get
            {
                return layout;
            }
            set
            {
                layout = value;
            }
        }
        public Clip FitToPage
        {
            get
            {
                return this.clipFitToPage;
            }
            set
            {
                clipFitToPage = value;
            }
        }
        public Clip FitToHtml
        {
            get
            {
                return this.clipFitToHtml;
            }
            set
            {
                clipFitToHtml = value;
            }
        }
        public Clip TrimPage
        {
            get
            {
                return this.clipTrimPage;
            }
            set
            {
                clipTrimPage = value;
            }
        }
        public int LoadHtmlTimeout
        {
            get
            {
                return loadHtmlTimeout;
            }
            set
            {
                loadHtmlTimeout = value;
            }
        }
        public bool IsWaiting
        {
            get
            {
                return this.isWaiting;
            }
            set
            {
                this.isWaiting = value;
            }
        }
        public int WaitingTime
        {
            get
            {
                return this.waitingTime;
            }
            set
            {
                this.waitingTime = value;
            }
        }
        internal LoadHtmlType HtmlType
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }
        internal bool LoadComplete
        {
            get
            {
                return complete;
            }
            set
            {
                complete = value;
            }
        }
        /// <summary>
        /// Although declared last, this initialiser runs before any constructor body, so Layout
        /// returns OnePage until set.
        /// </summary>
        PdfLayoutType layout = PdfLayoutType.OnePage;
    }
}
