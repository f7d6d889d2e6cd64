// Written from its callers (PdfGoToAction, bookmarks, link annotations, the viewers): a page and
// the view of it that a link or bookmark jumps to, written as a PDF destination array.
using System;
using System.Drawing;

namespace LanvoDex.General
{
    /// <summary>
    /// Represents a destination: a page, a location on it, a zoom and a view mode.
    /// </summary>
    public class PdfDestination : IPdfWrapper
    {
        private PdfPageBase page;
        private PointF location = PointF.Empty;
        private float zoom;
        private PdfDestinationMode mode = PdfDestinationMode.Location;
        private bool isLocationSet;
        private PdfArray array = new PdfArray();

        public PdfDestination(PdfPageBase page)
        {
            if (page == null)
                throw new ArgumentNullException("page");
            this.page = page;
        }

        public PdfDestination(PdfPageBase page, PointF location) : this(page)
        {
            this.location = location;
            this.isLocationSet = true;
        }

        /// <summary>
        /// Gets or sets the page the destination shows.
        /// </summary>
        public PdfPageBase Page
        {
            get { return page; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                page = value;
            }
        }

        /// <summary>
        /// Gets the zero-based index of the page in its document, or -1.
        /// </summary>
        public int PageNumber
        {
            get
            {
                PdfDocumentBase document = page.Document;
                return document == null ? -1 : document.Pages.IndexOf(page);
            }
        }

        /// <summary>
        /// Gets or sets the location on the page (page coordinates, top-left origin).
        /// </summary>
        public PointF Location
        {
            get { return location; }
            set
            {
                location = value;
                isLocationSet = true;
            }
        }

        /// <summary>
        /// Gets or sets the zoom factor; 0 keeps the viewer's zoom.
        /// </summary>
        public float Zoom
        {
            get { return zoom; }
            set { zoom = value; }
        }

        public PdfDestinationMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        internal void SetLocationSet(bool value)
        {
            isLocationSet = value;
        }

        /// <summary>
        /// Builds the destination array: [page /XYZ left top zoom], [page /Fit] or [page /FitH top].
        /// </summary>
        internal PdfArray GetArray()
        {
            array.Clear();
            array.Add(new PdfReferenceHolder(page));
            float top = page.Size.Height - location.Y;
            switch (mode)
            {
                case PdfDestinationMode.FitToPage:
                    array.Add(new PdfName("Fit"));
                    break;
                case PdfDestinationMode.FitH:
                    array.Add(new PdfName("FitH"));
                    array.Add(new PdfNumber(top));
                    break;
                default:
                    array.Add(new PdfName("XYZ"));
                    // Without a location the view opens at the top-left corner of the page.
                    array.Add(new PdfNumber(isLocationSet ? location.X : 0f));
                    array.Add(new PdfNumber(isLocationSet ? top : page.Size.Height));
                    array.Add(new PdfNumber(zoom));
                    break;
            }
            return array;
        }

        PdfObject IPdfWrapper.Element
        {
            get { return GetArray(); }
        }
    }
}
