// The names 015 CartesianPlaneRenderer.9 calls on an axis label (ChartTextElement, an alias of 015 ChartLabel): its size box and its element group.
using System.Drawing;

internal partial class ChartLabel
{
    // The label's element group (frame and laid-out text), set by the constructor and read by Content.
    private ChartSeriesElement aivs;

    internal RectangleF GetBounds()
    {
        return Bounds;
    }

    internal ChartSeriesElement GetShape()
    {
        return Content;
    }
}
