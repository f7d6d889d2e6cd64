using System;

namespace LanvoDex
{
    public class PageAddedEventArgs : EventArgs
    {
        private PdfNewPage page;

        /// <summary>
        /// Gets the new page.
        /// </summary>
        /// <value>The page.</value>
        public PdfNewPage Page
        {
            get
            {
                return page;
            }
        }

        private PageAddedEventArgs() 
        { 
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageAddedEventArgs"/> class.
        /// </summary>
        /// <param name="page">The page.</param>
        public PageAddedEventArgs(PdfNewPage page)
        {
            this.page = page;
        }
    }
}
