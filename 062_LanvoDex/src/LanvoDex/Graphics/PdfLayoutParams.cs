// Parameters of one layout run of a widget (ElementLayouter.Layout): the page it starts on, the
// bounds on that page and the layout format (break mode, paginate bounds). Written from its callers.
using System.Drawing;

namespace LanvoDex.Graphics
{
    public class PdfLayoutParams
    {
        private PdfPageBase page;
        private RectangleF bounds;
        private PdfTextLayout format;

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
    }
}
