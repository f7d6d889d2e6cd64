// Parameters of one layout run of a widget placed by the HTML converter: as PdfLayoutParams, plus
// the vertical offsets at which the converted content breaks onto a new page. Written from its callers.
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.HtmlToPdf
{
    internal class HtmlToPdfLayoutParams
    {
        private PdfPageBase page;
        private RectangleF bounds;
        private PdfTextLayout format;
        private float[] verticalOffsets;

        public PdfPageBase Page
        {
            get { return page; }
            set { page = value; }
        }

        public RectangleF Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        public PdfTextLayout Format
        {
            get { return format; }
            set { format = value; }
        }

        public float[] VerticalOffsets
        {
            get { return verticalOffsets; }
            set { verticalOffsets = value; }
        }
    }
}
