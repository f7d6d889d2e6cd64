/*
 * Collects fills and turns them into drawing output for a scaled shape, resetting one shared guide
 * context to the shape's scale and rotation before each build. BuildShapes renders every fill into
 * a single path and returns null when nothing was drawn. BuildPath makes one node item per fill,
 * then may move the segments of a three-segment outline by half its pen width.
 */
using System.Collections;

internal partial class PathBuilder
{
    private string text;

    /// <summary>
    /// One guide context serves every build; EmptyShape hands out this same object, so a holder
    /// sees whatever the latest Reset left in it.
    /// </summary>
    private readonly ShapeGuideContext guides = new ShapeGuideContext();

    private readonly ArrayList fills = new ArrayList();

    public ShapeGuideContext EmptyShape()
    {
        return guides;
    }

    public string Text()
    {
        // Null text reads as an empty string, so the comparison in AdjustFrame never sees null.
        if (text == null)
        {
            return "";
        }
        return text;
    }

    public void SetText(string value)
    {
        text = value;
    }

    internal ArrayList Points()
    {
        return fills;
    }

    internal ShapePath BuildShapes(IScaledShape shape)
    {
        // Reset comes before any fill renders, so guide values match this shape's scale and
        // rotation rather than those of an earlier build.
        guides.Reset(shape.Scale(), shape.Rotation());
        ShapePath path = new ShapePath();
        foreach (PathFill2 fill in Points())
        {
            fill.Render(path, shape);
        }
        // Callers get null instead of an empty path when no fill added anything.
        if (path.GetCount() != 0)
        {
            return path;
        }
        return null;
    }

    internal void AddShape(PathFill2 fill)
    {
        // Null fills are dropped here, so the build loops never receive one through this method.
        if (fill == null)
        {
            return;
        }
        fills.Add(fill);
    }

    internal DocumentNode BuildPath(IScaledShape shape)
    {
        guides.Reset(shape.Scale(), shape.Rotation());
        DocumentNode node = new DocumentNode();
        foreach (PathFill2 fill in Points())
        {
            ShapePath item = fill.CreateFillNode(shape);
            // Fills that yield no node are skipped, and the rest join the node in fill order.
            if (item != null)
            {
                node.Add3((DrawingItem)item);
            }
        }
        // Runs last because it inspects the finished node's item count.
        AdjustFrame(node, shape);
        return node;
    }

    private void AdjustFrame(DocumentNode node, IScaledShape shape)
    {
        // Adjusts only a visible shape whose text matches the fixed comparison value and whose
        // node holds exactly one path with one figure, pen options and exactly three items;
        // anything else is returned untouched.
        if (!shape.IsVisible())
        {
            return;
        }
        if (Text() != LanvoDex.Actions.PdfNamedAction.DecryptString("", 9))
        {
            return;
        }
        if (node.GetCount() != 1)
        {
            return;
        }
        ShapePath path = (ShapePath)node.GetItem(0);
        if (path.GetCount() != 1)
        {
            return;
        }
        if (path.Options() == null)
        {
            return;
        }
        PathFigure2 figure = (PathFigure2)((ContentGroup)path).GetItem(0);
        if (figure.GetCount() != 3)
        {
            return;
        }
        // With a pen width of 4, half is 2: segment 0's start moves by (-2,-2) and its end by
        // (2,-2), segment 1 moves by (2,-2) and (2,2), and segment 2 moves by (2,2) and (-2,2).
        float half = path.Options().Width / 2f;
        OffsetSegment(figure, 0, 0f - half, 0f - half, half, 0f - half);
        OffsetSegment(figure, 1, half, 0f - half, half, half);
        OffsetSegment(figure, 2, half, half, 0f - half, half);
    }

    private void OffsetSegment(PathFigure2 figure, int index, float startX, float startY, float endX, float endY)
    {
        DrawingItem item = ((ContentGroup)figure).GetItem(index);
        // Items that aren't polylines stay unchanged; a polyline needs at least two points, or
        // reading index 1 throws.
        if (!(item is Polyline polyline))
        {
            return;
        }
        OffsetPoint(polyline.Points, 0, startX, startY);
        OffsetPoint(polyline.Points, 1, endX, endY);
    }

    private void OffsetPoint(ArrayList points, int index, float dx, float dy)
    {
        // PointF is a struct, so the unboxed value is a copy, and the shifted point has to be
        // written back into the list for the change to take effect.
        System.Drawing.PointF pointF = (System.Drawing.PointF)points[index];
        points[index] = new System.Drawing.PointF(pointF.X + dx, pointF.Y + dy);
    }
}
