// Base of the widgets with fixed bounds (templates): laid out over pages by ShapeWidgetLayouter.
// Written from its callers.
using System.Drawing;

namespace LanvoDex.Graphics
{
    public abstract class PdfShapeWidget : PdfLayoutWidget
    {
        protected abstract RectangleF GetBoundsInternal();

        public RectangleF GetBounds()
        {
            return this.GetBoundsInternal();
        }

        protected override PdfLayoutResult Layout(PdfLayoutParams param)
        {
            ShapeWidgetLayouter layouter = new ShapeWidgetLayouter(this);
            return layouter.Layout(param);
        }
    }
}
