/*
 * Carries the PdfNewPage given to the public constructor as the payload of a page-added event,
 * exposed read-only through Page.
 */
using System;
namespace LanvoDex
{
    public class PageAddedEventArgs : EventArgs
    {
        private string newPageImagePath;
        private long m_Length;
        private float m_Width;
        private int m_Height;
        private long m_stride;

        private PdfNewPage pdfNewPage;

        public PdfNewPage Page
        {
            get
            {
                return pdfNewPage;
            }
        }

        /// <summary>
        /// Kept private so the event arguments can only be created with a page.
        /// </summary>
        private PageAddedEventArgs()
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="page"></param>
        public PageAddedEventArgs(
            PdfNewPage page)
        {
            pdfNewPage = page;
        }
    }
}
