/*
 * Turns a drawing into a wrap outline of polygons, one per path figure. A stroked drawing is first
 * replaced by a copy offset by half the stroke width. The visit then starts a fresh polygon and
 * control-index list in InitializeState, appends vertices in VisitPoint and VisitSegments, and in
 * CompleteWrap prunes corner and duplicate vertices before adding the polygon to the shared
 * result. A clip drawing is wrapped recursively and its first polygon attached, along with any
 * transform.
 */
using System.Collections;

internal class WrapPathBuilder : BaseNode
{
    private Polygon polygon;
    private ArrayList bezierIndexes;
    private ClipResult result;
    private SelectiveCloner cloner;

    public WrapPathBuilder()
    {
        cloner = new SelectiveCloner();
    }

    internal static ClipResult CreateWrap(Drawing2 drawing)
    {
        WrapPathBuilder builder = new WrapPathBuilder();
        return builder.Build(drawing);
    }

    public override void InitializeState(PathFigure figure)
    {
        polygon = new Polygon();
        bezierIndexes = new ArrayList();
    }

    public override void CompleteWrap(PathFigure figure)
    {
        FinishPolygon();
        result.AddPolygon(polygon);
    }

    public override void VisitPoint(Contour contour)
    {
        polygon.AddPoints(contour.GetPoints(), true);
    }

    public override void VisitSegments(AnimationContext context)
    {
        BezierSegment bezier = context.GetBezier();
        PathSegment2[] segments = bezier.GetSegments();
        for (int i = 0; i < segments.Length; i++)
        {
            polygon.AddVertex(segments[i].GetStart());
            polygon.AddVertex(segments[i].GetControl());
            // Records the index of the control vertex so FindCornerIndexes can test it against its
            // two neighbours.
            bezierIndexes.Add(polygon.GetVertexCount() - 1);
        }
        polygon.AddVertex(segments[segments.Length - 1].GetEnd());
    }

    private ClipResult Build(Drawing2 drawing)
    {
        result = new ClipResult();
        Drawing2 prepared = PrepareDrawing(drawing);
        // A drawing with nothing visible yields an empty polygon result that is never marked
        // valid.
        if (!HasVisiblePaint(prepared))
            return new ClipResult(new Polygon());

        ((IPathNode)prepared).Accept(this);

        if (drawing.GetClipDrawing() != null)
        {
            ClipResult clip = CreateWrap(drawing.GetClipDrawing());
            Polygon clipPolygon = clip.GetPolygonCount() > 0 ? clip.GetPolygon(0) : null;
            if (clipPolygon != null)
                result.SetClipPolygon(clipPolygon);
        }

        if (TransformMatrix.NotEquals(drawing.GetTransform(), null))
            result.SetTransform(drawing.GetTransform());

        result.SetValid(true);
        return result;
    }

    private Drawing2 PrepareDrawing(Drawing2 drawing)
    {
        if (drawing.GetStroke() == null)
            return drawing;

        Drawing2 copy = cloner.CloneSelective(drawing, false, false);
        copy.SetFill(new DashSource(ColorConverter.DefaultColor));
        copy.GetStroke().SetOpacity(1f);

        // Treated as filled when a fill exists or the path is closed.
        bool filled = drawing.GetFill() != null ? true : drawing.IsClosed();
        // A zero stroke width falls back to 0.75 for the offsets below; for width 2 the sides are
        // offset by -1 and +1.
        float width = drawing.GetStroke().GetWidth() == 0f ? 0.75f : drawing.GetStroke().GetWidth();

        // Filled shapes with a zero-width stroke keep the unoffset copy.
        if (filled && drawing.GetStroke().GetWidth() == 0f)
            return copy;

        Drawing2 inner = DashedPathSplitter.SplitAt(copy, -width * 0.5f);
        if (filled)
            return inner;

        return Combine(width, copy, inner);
    }

    private static Drawing2 Combine(float width, Drawing2 source, Drawing2 inner)
    {
        Drawing2 outer = DashedPathSplitter.SplitAt(source, width * 0.5f);
        // The outer side is reversed so it runs opposite to the inner side before they are joined.
        outer = ReversingCopier.Copy(outer);
        for (int i = 0; i < outer.GetChildCount(); i++)
        {
            if (i != outer.GetChildCount() - 1)
            {
                inner.AddChild(outer.GetChild(i));
            }
            else
            {
                // The last outer figure's children are inserted at positions 0, 1, ... of the
                // inner first figure, so they precede its own children, keeping their order.
                PathFigure lastFigure = (PathFigure)outer.GetChild(i);
                PathFigure firstFigure = (PathFigure)inner.GetChild(0);
                for (int j = 0; j < lastFigure.GetChildCount(); j++)
                {
                    firstFigure.InsertChild(j, lastFigure.GetChild(j));
                }
            }
        }
        return inner;
    }

    private void FinishPolygon()
    {
        RemoveCornerPoints();
        RemoveDuplicatePoints();
    }

    private void RemoveCornerPoints()
    {
        ArrayList indexes = FindCornerIndexes();
        for (int i = 0; i < indexes.Count; i++)
        {
            // Each removal shifts later vertices down by one, so the i-th index is reduced by i:
            // indexes 3 and 7 remove vertices 3 and then 6, which needs ascending indexes.
            polygon.RemoveVertex((int)indexes[i] - i);
        }
    }

    private ArrayList FindCornerIndexes()
    {
        ArrayList indexes = new ArrayList();
        for (int i = 0; i < bezierIndexes.Count; i++)
        {
            int index = (int)bezierIndexes[i];
            if (IsCorner(polygon.GetVertex(index - 1).GetPoint(), polygon.GetVertex(index).GetPoint(), polygon.GetVertex(index + 1).GetPoint(), polygon.IsClockwise()))
                indexes.Add(index);
        }
        return indexes;
    }

    private static bool IsCorner(System.Drawing.PointF start, System.Drawing.PointF middle, System.Drawing.PointF end, bool clockwise)
    {
        GeometricShape line = new GeometricShape(start, end);
        bool offLine = !line.ContainsPoint(middle);
        // For counterclockwise polygons a leftward span (start.X greater than end.X) is a corner
        // when the middle point is off the line, otherwise when it is on it; clockwise inverts
        // both cases.
        bool leftward = start.X - end.X > 0f;
        if (clockwise)
            return offLine ^ leftward;
        if (leftward)
            return offLine;
        return !offLine;
    }

    private void RemoveDuplicatePoints()
    {
        if (polygon.GetVertexCount() < 2)
            return;

        ArrayList duplicates = new ArrayList();
        int count = polygon.GetVertexCount();
        // The last vertex is left out of this pass; of each coinciding pair the later vertex is
        // dropped, with the same index shift as in RemoveCornerPoints.
        for (int i = 1; i < count - 1; i++)
        {
            if (GeometryUtil2.PointsCoincide(polygon.GetVertex(i - 1).GetPoint(), polygon.GetVertex(i).GetPoint()))
                duplicates.Add(i);
        }
        for (int i = 0; i < duplicates.Count; i++)
        {
            polygon.RemoveVertex((int)duplicates[i] - i);
        }

        // A closing vertex repeating the first is dropped, but only while more than two vertices
        // remain.
        if (polygon.GetVertexCount() > 2 && GeometryUtil2.PointsCoincide(polygon.GetVertex(0).GetPoint(), polygon.GetVertex(polygon.GetVertexCount() - 1).GetPoint()))
            polygon.RemoveVertex(polygon.GetVertexCount() - 1);
    }

    private static bool HasVisiblePaint(Drawing2 drawing)
    {
        if (drawing.GetStroke() != null && IsVisible(drawing.GetStroke().GetPaint()))
            return true;
        return IsVisible(drawing.GetFill());
    }

    private static bool IsVisible(ContentNode paint)
    {
        if (paint == null)
            return false;
        ColorFill colorFill = paint as ColorFill;
        // Non-colour paints count as visible; colours only when alpha is non-zero.
        if (colorFill == null)
            return true;
        return colorFill.GetColor().GetAlpha() != 0;
    }
}
