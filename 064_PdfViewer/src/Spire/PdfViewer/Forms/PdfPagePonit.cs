/*
 * Pairs a page index with a point on that page; the internal constructor sets both, while the
 * public one leaves PageIndex at 0 and Locaton at (0,0).
 */
using System.Drawing;

namespace Spire.PdfViewer.Forms
{
    public partial class PdfPagePonit
    {
        long pdfDoc;
        int pageIndex;
        float width;
        float height;
        PointF point;
        

        public int PageIndex
        {
            get { return pageIndex; }
        }

        public PointF Locaton
        {
            get { return point; }
        }
        public PdfPagePonit() { }

        internal PdfPagePonit(int pageID, PointF point)
        {
            this.pageIndex = pageID;
            this.point = point;
        }
    }
}
