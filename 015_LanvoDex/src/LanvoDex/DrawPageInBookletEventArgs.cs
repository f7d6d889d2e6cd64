using System;

namespace LanvoDex
{
    /// <summary>
    /// Event Arguments to convert.
    /// </summary>
    public class DrawPageInBookletEventArgs : EventArgs
    {
        private PdfPageBase pageInSource;
        private int pageNumberInSource;

        private PdfPageBase pageInBooklet;

        private int pageNumberInBooklet;

        /// <summary>
        /// Gets the source page.
        /// </summary>
        /// <value>The page.</value>
        public PdfPageBase PageInSource
        {
            get
            {
                return pageInSource;
            }
        }

        /// <summary>
        /// Gets the source page number.
        /// </summary>
        /// <value>The page number.</value>
        public int PageNumberInSource
        {
            get
            {
                return pageNumberInSource;
            }
        }

        /// <summary>
        /// Gets the booklet page.
        /// </summary>
        public PdfPageBase PageInBooklet
        {
            get { return pageInBooklet; }
        }

        /// <summary>
        /// Gets the booklet page number.
        /// </summary>
        /// <value>The page number.</value>
        public int PageNumberInBooklet
        {
            get
            {
                return pageNumberInBooklet;
            }
        }

        internal DrawPageInBookletEventArgs(PdfPageBase pageInSource, int sourcePageNumber, PdfPageBase pageInBooklet, int pageNumberInBooklet)
        {
            this.pageInSource = pageInSource;
            this.pageNumberInSource = sourcePageNumber;

            this.pageInBooklet = pageInBooklet;
            this.pageNumberInBooklet = pageNumberInBooklet;
        }
    }
}
