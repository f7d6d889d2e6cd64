/*
 * Static helpers that each build a new node holding the path shapes for one data label's shape.
 * The node's contents depend on the requested kind: a rectangle segment, a bubble shape, or a line
 * with an optional marker. Path styling takes the label options' style, the context's area or line
 * style, and the index.
 */
using System.Drawing;
using LanvoDex.Security;

internal class ShapeFactory
{
    /// <summary>
    /// The private constructor means the class is used only through its static methods.
    /// </summary>
    private ShapeFactory()
    {
    }

    internal static DocumentNode CreatePathFromRectangle(int index, DataLabelOptions options, RectangleF bounds, ChartContext2 context)
    {
        DocumentNode node = new DocumentNode();
        PathShape path = PathShape.FromRectangleSegment(bounds);
        ChartDrawingHelper.AppendElements(path, options.Style, (ThemedShapeBase)context.StyleResolver().GetAreaStyle(), index);
        node.Add3((ShapeElement)path);
        return node;
    }

    internal static DocumentNode CreateRectangleShape(int index, DataLabelOptions options, RectangleF bounds, ChartContext2 context)
    {
        DocumentNode node = new DocumentNode();
        // Styling here is left entirely to the bubble renderer.
        PathShape path = BubbleSeriesRenderer.CreateBubbleShape(index, options, bounds, context);
        node.Add3((ShapeElement)path);
        return node;
    }

    /// <summary>
    /// Either part can be switched off. If both flags are false, or if the marker is null when only
    /// the marker is requested, an empty node is returned.
    /// </summary>
    internal static DocumentNode CreateLineShape(bool drawLine, bool drawMarker, int index, DataLabelOptions options, PointF start, PointF end, PointF markerPoint, ChartContext2 context)
    {
        DocumentNode node = new DocumentNode();
        if (drawLine)
        {
            PathShape line = PathShape.FromPoints(new PointF[2] { start, end }, false);
            ChartDrawingHelper.AppendElements(line, options.Style, (ThemedShapeBase)context.StyleResolver().GetLineStyle(), index);
            node.Add3((ShapeElement)line);
        }
        if (drawMarker)
        {
            PathShape marker = MarkerRenderer.CreateFilledMarker(markerPoint, options.Layout(), index, context);
            // A null marker is skipped rather than added to the node.
            if (marker != null)
            {
                node.Add3((ShapeElement)marker);
            }
        }
        return node;
    }

    internal static DocumentNode CreatePointShape(int index, DataLabelOptions options, PointF point, ChartContext2 context)
    {
        DocumentNode node = new DocumentNode();
        PathShape marker = MarkerRenderer.CreateFilledMarker(point, options.Layout(), index, context);
        if (marker != null)
        {
            node.Add3((ShapeElement)marker);
        }
        return node;
    }
}
