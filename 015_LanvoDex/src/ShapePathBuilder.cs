/// <summary>
/// Static helpers that build path geometry on the canvas state at the top of parts.Fonts. Each move
/// method starts a new PathSegment at its target, where the relative forms add the offsets to
/// Position. It then appends the current Position, mapped through Transform, and returns that
/// point. CurveRelative chains its offsets cumulatively: from (0,0), the offsets (1,0), (1,1) and
/// (0,1) give the controls (1,0) and (2,1) and the end (2,2). The segment starts at the end point,
/// and the curve stores all three transformed points. GetLastPoint finds the latest Vector2D item,
/// appends a DrawItem copy of it and returns null if there is none.
/// </summary>
class ShapePathBuilder
{
    public static Vector2D MoveRelative(IDocumentParts parts, double dx, double dy)
    {
        CanvasState state = parts.Fonts.Peek();
        double d = dx;
        double d2 = dy;
        state.Segment = new PathSegment(state.Position.X + d, state.Position.Y + d2);
        double x;
        double y;
        state.Transform.TransformPoint(state.Position.X, state.Position.Y, out x, out y);
        Vector2D point = new Vector2D(x, y);
        state.Segment.Items.Append(point);
        return point;
    }
    
    public static FixedPoint MoveAbsolute(IDocumentParts parts, double px, double py)
    {
        CanvasState state = parts.Fonts.Peek();
        double d = px;
        double d2 = py;
        state.Segment = new PathSegment(d, d2);
        double x;
        double y;
        state.Transform.TransformPoint(state.Position.X, state.Position.Y, out x, out y);
        FixedPoint point = new FixedPoint(x, y);
        state.Segment.Items.Append(point);
        return point;
    }
    
    public static FixedPoint MoveRelativeTo(IDocumentParts parts, double dx, double dy)
    {
        CanvasState state = parts.Fonts.Peek();
        double d = dx;
        double d2 = dy;
        state.Segment = new PathSegment(state.Position.X + d, state.Position.Y + d2);
        double x;
        double y;
        state.Transform.TransformPoint(state.Position.X, state.Position.Y, out x, out y);
        FixedPoint point = new FixedPoint(x, y);
        state.Segment.Items.Append(point);
        return point;
    }
    
    public static CurveSegment CurveRelative(IDocumentParts parts, double dx1, double dy1, double dx2, double dy2, double dx3, double dy3)
    {
        CanvasState state = parts.Fonts.Peek();
        double startX = state.Position.X;
        double startY = state.Position.Y;
        double d = startX + dx1;
        double d2 = startY + dy1;
        double d3 = d + dx2;
        double d4 = d2 + dy2;
        double d5 = d3 + dx3;
        double d6 = d4 + dy3;
        state.Segment = new PathSegment(d5, d6);
        double x1;
        double y1;
        state.Transform.TransformPoint(d, d2, out x1, out y1);
        double x2;
        double y2;
        state.Transform.TransformPoint(d3, d4, out x2, out y2);
        double x3;
        double y3;
        state.Transform.TransformPoint(d5, d6, out x3, out y3);
        CurveSegment curve = new CurveSegment(x1, y1, x2, y2, x3, y3);
        state.Segment.Items.Append(curve);
        return curve;
    }
    
    internal static DrawItem GetLastPoint(IDocumentParts parts)
    {
        CanvasState state = parts.Fonts.Peek();
        DrawItem result = null;
        int index = state.Segment.Items.Count - 1;
        while (index >= 0 && !(state.Segment.Items[index] is Vector2D))
        {
            index--;
        }
        if (index >= 0)
        {
            Vector2D point = (Vector2D)state.Segment.Items[index];
            result = new DrawItem(point.X, point.Y);
            state.Segment.Items.Append(result);
        }
        return result;
    }
}
