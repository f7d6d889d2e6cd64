// The names 015 CartesianPlaneRenderer.9 (ChartTextElement, an alias of 015 ChartLabel) and 015 LabelLayout call on a chart label: its size box, its element group and its factory.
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

    // 015 LabelLayout (data labels): the same three under the scrambled names (aivu() group, aivv() box, static aivu(...) = Create).
    internal ChartSeriesElement aivu()
    {
        return Content;
    }

    internal RectangleF aivv()
    {
        return Bounds;
    }

    internal static ChartLabel aivu(SeriesTextSource source, ChartDocument2 document, ElementConfig config, RunProperties runProperties, float width, ChartRenderContext context, ShapeStyleBase style, bool useConfigOutline)
    {
        return Create(source, document, config, runProperties, width, context, style, useConfigOutline);
    }
}
