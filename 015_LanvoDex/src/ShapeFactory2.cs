/*
 * Static helpers that each build one ChartSeriesElement, adding zero or more PathGeometry2 shapes
 * through hvi. The shapes are a rectangle styled via TextLayoutHelper, geometry from
 * SurfaceSeriesRenderer.CreateBubbleShape, a line segment with an optional marker, or a lone
 * marker. The private constructor keeps the class from being instantiated.
 */
using System.Drawing;

using System.Windows;

internal class ShapeFactory2
{
    private ShapeFactory2()
    {
    }

    internal static ChartSeriesElement CreateRectangle(int index, ParseState2 state, RectangleF bounds, ChartRenderContext context)
    {
        ChartSeriesElement local1 = new ChartSeriesElement();
        PathGeometry2 icon = PathGeometry2.FromRect2(bounds);

        TextLayoutHelper.AddSeriesItems(icon, state.GetOrCreateElementConfig(), context.StyleResolver().nix(), index);
        local1.hvi(icon);
        return local1;
    }

    internal static ChartSeriesElement CreateSizedRectangle(int index, ParseState2 state, RectangleF bounds, ChartRenderContext context)
    {
        ChartSeriesElement local1 = new ChartSeriesElement();
        PathGeometry2 icon = SurfaceSeriesRenderer.CreateBubbleShape(index, state, bounds, context);
        local1.hvi(icon);
        return local1;
    }

    /// <summary>
    /// Either part can be skipped. With both flags false, or drawLine false and no marker returned,
    /// the element comes back empty rather than null.
    /// </summary>
    internal static ChartSeriesElement CreateCurve(bool drawLine, bool drawMarker, int index, ParseState2 state, PointF start, PointF end, PointF markerPoint, ChartRenderContext context)
    {
        ChartSeriesElement local1 = new ChartSeriesElement();
        if (drawLine)
        {
            PointF[] tfArray = new PointF[] { start, end };

            PathGeometry2 au = PathGeometry2.FromPoints(tfArray, false);

            TextLayoutHelper.AddSeriesItems(au, state.GetOrCreateElementConfig(), context.StyleResolver().njb(), index);
            local1.hvi(au);
        }

        if (drawMarker)
        {
            PathGeometry2 icon = MarkerRenderer.CreateFilledMarker(markerPoint, state.GetOrCreateStyle(), index, context);
            // CreateFilledMarker can return null, so only a real marker is added.
            if (icon != null)
            {
                local1.hvi(icon);
            }
        }

        return local1;
    }

    internal static ChartSeriesElement CreatePointShape(int index, ParseState2 state, PointF point, ChartRenderContext context)
    {
        ChartSeriesElement wg = new ChartSeriesElement();

        PathGeometry2 icon = MarkerRenderer.CreateFilledMarker(point, state.GetOrCreateStyle(), index, context);

        // When no marker is returned, the caller gets an empty element rather than null.
        if (icon != null)
        {
            wg.hvi(icon);
        }

        return wg;
    }
}
