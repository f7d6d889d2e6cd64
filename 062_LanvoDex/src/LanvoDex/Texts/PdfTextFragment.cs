// Written from its callers (the PDF link programs): one piece of text found on a page by
// PdfTextFinder, with the rectangles it covers.
using System.Drawing;

namespace LanvoDex.Texts
{
    /// <summary>
    /// Represents text found on a page.
    /// </summary>
    public class PdfTextFragment
    {
        internal PdfTextFragment(PdfPageBase page, string text, RectangleF[] bounds)
        {
            Page = page;
            Text = text;
            Bounds = bounds;
        }

        /// <summary>Gets the page the text stands on.</summary>
        public PdfPageBase Page { get; private set; }

        /// <summary>Gets the text found.</summary>
        public string Text { get; private set; }

        /// <summary>Gets the rectangles the text covers, one for each line it stands on.</summary>
        public RectangleF[] Bounds { get; private set; }
    }
}
