/*
 * Renders this element's children into a chart series element built from a scaler, with an
 * optional clip layout. RenderClipped pushes this element's context onto the render context's
 * xuy() stack for the whole render and always pops it, even when building throws.
 */
using System.Drawing;

internal partial class ClipRegionRenderer : LayoutRenderer
{
    public LayoutState GetClip()
    {
        LayoutState result = this.clip;
        return result;
    }

    public void SetClip(LayoutState A_0)
    {
        this.clip = A_0;
    }

    public override PathElement2 RenderClipped(RenderContext3 A_0)
    {
        // The matching nds() in the finally block keeps the xuy() stack balanced.
        A_0.xuy().ndr(this.GetContext());
        try
        {
            ElementScaler scaler = BuildHost(A_0);
            ChartSeriesElement element = this.GetBuilder().snq(scaler);
            // Without a clip, the element is laid out with no clip layout attached.
            if (this.GetClip() != null)
            {
                RectangleF rectangleF = this.GetContext().airy();
                // By default the clip covers the whole context area, moved to a local origin of
                // (0,0).
                RectangleF rectangleF2 = new RectangleF(0f, 0f, rectangleF.Width, rectangleF.Height);
                RectangleF rectangleF3 = this.GetClip().Options().airy();
                if (!rectangleF3.IsEmpty)
                {
                    // Converts the clip rectangle into context-local coordinates: a context at
                    // (10,20) and a clip at (30,40,5,5) give (20,20,5,5).
                    rectangleF2 = new RectangleF(rectangleF3.X - rectangleF.X, rectangleF3.Y - rectangleF.Y, rectangleF3.Width, rectangleF3.Height);
                }
                element.hvi(this.GetClip().BuildLayout(A_0, rectangleF2, scaler));
            }
            this.LayoutChildren(A_0.xuy(), element);
            return element;
        }
        finally
        {
            A_0.xuy().nds();
        }
    }
}
