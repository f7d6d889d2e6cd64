/*
 * Carries a newly added PdfNewPage to event handlers. The page is set once through the public
 * constructor and read back through Page.
 */
using System;

namespace LanvoDex
{
    public class PageAddedEventArgs : EventArgs
    {
        private PdfNewPage page;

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

        public PageAddedEventArgs(PdfNewPage page)
        {
            this.page = page;
        }
    }
}
