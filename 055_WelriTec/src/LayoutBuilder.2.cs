/// <summary>
/// Turns a shape into a LayoutResult holding one point list per figure. Build first turns a stroked
/// shape into filled geometry, and returns an empty result when nothing would be visible. Otherwise
/// it visits the shape, and each figure's runs and edge loops collect vertices into the shared
/// fields points and corners between Reset and Flush. Flush simplifies those vertices and adds them
/// to the result. A clip shape is laid out recursively, and its first point list becomes the
/// result's clip. The transform is copied as well.
/// </summary>
internal class LayoutBuilder : ElementVisitor
{
    private System.Collections.ArrayList corners;
    private SegmentList2 points;
    private LayoutResult result;
    private ShapeCloner cloner;

    internal static LayoutResult BuildLayout(Shape2 shape)
    {
        LayoutBuilder builder = new LayoutBuilder();
        return builder.Build(shape);
    }

    /// <summary>
    /// Each figure gets fresh lists, so corner indices never point into an earlier figure's points.
    /// AddRun and ProcessItems need this to have run, since both fields are null before it.
    /// </summary>
    public override void Reset(ShapeFigure figure)
    {
        points = new SegmentList2();
        corners = new System.Collections.ArrayList();
    }

    public override void Flush(ShapeFigure figure)
    {
        Simplify();
        result.Add(points);
    }

    public override void AddRun(PathCommand command)
    {
        points.AddPoints(command.GetPoints(), true);
    }

    /// <summary>
    /// Adds each edge's start and then its corner, recording the corner's index. For two edges this
    /// gives s0, c0, s1, c1, e1 with corners 1 and 3, so every corner has a neighbour on each side
    /// for FindRemovableCorners.
    /// </summary>
    public override void ProcessItems(BezierCommand command)
    {
        EdgeLoop loop = command.GetLoop();
        Edge[] edges = loop.GetEdges();
        for (int i = 0; i < edges.Length; i++)
        {
            points.AddPoint(edges[i].GetStart());
            points.AddPoint(edges[i].GetCorner());
            corners.Add(points.GetCount() - 1);
        }
        points.AddPoint(edges[edges.Length - 1].GetEnd());
    }

    private LayoutResult Build(Shape2 shape)
    {
        result = new LayoutResult();
        Shape2 prepared = PrepareShape(shape);
        // Visibility is tested on the prepared shape, whose fill PrepareShape may have replaced.
        // An invisible shape returns a separate empty result, and the field result goes unused.
        if (!HasVisibleFill(prepared))
        {
            return new LayoutResult(new SegmentList2());
        }
        ((IVisitable)prepared).Accept(this);
        if (shape.GetClip() != null)
        {
            LayoutResult clipResult = BuildLayout(shape.GetClip());
            SegmentList2 clip = null;
            if (clipResult.GetCount() > 0)
            {
                clip = clipResult.GetItem(0);
            }
            if (clip != null)
            {
                result.SetClip(clip);
            }
        }
        if (ObjectUtil.NotEquals(shape.GetTransform(), null))
        {
            result.SetTransform(shape.GetTransform());
        }
        result.SetCompleted(true);
        return result;
    }

    /// <summary>
    /// The clone gets a default fill and an opaque stroke. A filled or closed shape with a
    /// zero-width stroke keeps that outline. Other filled shapes are shrunk inward by half the
    /// width (a width of 2 widens by -1, and a zero width counts as 0.75). Open shapes are merged
    /// with the outward widening.
    /// </summary>
    private Shape2 PrepareShape(Shape2 shape)
    {
        if (shape.GetStroke() == null)
        {
            return shape;
        }
        Shape2 outline = cloner.CloneShape(shape, false, false);
        outline.SetFill(new ImageSource(ColorTable.Default));
        outline.GetStroke().SetOpacity(1f);
        bool filled = shape.GetFill() != null || shape.IsClosed();
        float width = (shape.GetStroke().GetWidth() == 0f) ? 0.75f : shape.GetStroke().GetWidth();
        if (filled && shape.GetStroke().GetWidth() == 0f)
        {
            return outline;
        }
        Shape2 inner = PathStroker.Widen(outline, -width * 0.5f);
        if (filled)
        {
            return inner;
        }
        return MergeOutline(shape.GetStroke().GetWidth(), outline, inner);
    }

    /// <summary>
    /// Every widened figure except the last is appended to target. The last figure's items are
    /// inserted, in order, at the front of target's first figure.
    /// </summary>
    private static Shape2 MergeOutline(float strokeWidth, Shape2 outline, Shape2 target)
    {
        Shape2 widened = PathStroker.Widen(outline, strokeWidth * 0.5f);
        widened = GeometryRewriter.Create(widened);
        for (int i = 0; i < widened.GetCount(); i++)
        {
            if (i != widened.GetCount() - 1)
            {
                target.AddItem(widened.GetItem(i));
            }
            else
            {
                ShapeFigure last = (ShapeFigure)widened.GetItem(i);
                ShapeFigure first = (ShapeFigure)target.GetItem(0);
                for (int j = 0; j < last.GetCount(); j++)
                {
                    first.InsertItem(j, last.GetItem(j));
                }
            }
        }
        return target;
    }

    private void Simplify()
    {
        // Corners are removed first because the indices in corners refer to the unmodified points,
        // and removing duplicates would shift them.
        RemoveCorners();
        RemoveDuplicatePoints();
    }

    private void RemoveCorners()
    {
        System.Collections.ArrayList removable = FindRemovableCorners();
        for (int i = 0; i < removable.Count; i++)
        {
            // The indices are ascending, so each earlier removal shifts the next one down by one;
            // for example, indices 1 and 3 are removed at 1 and then 2.
            points.RemoveAt((int)removable[i] - i);
        }
    }

    private System.Collections.ArrayList FindRemovableCorners()
    {
        System.Collections.ArrayList removable = new System.Collections.ArrayList();
        for (int i = 0; i < corners.Count; i++)
        {
            int index = (int)corners[i];
            if (IsRemovableCorner(points.GetVertex(index - 1).GetPoint(), points.GetVertex(index).GetPoint(), points.GetVertex(index + 1).GetPoint(), points.IsClockwise()))
            {
                removable.Add(index);
            }
        }
        return removable;
    }

    /// <summary>
    /// The corner is tested against the chord from previous to next. For a clockwise list it is
    /// removable when exactly one of outside and leftward holds; otherwise it is removable when
    /// both or neither hold.
    /// </summary>
    private static bool IsRemovableCorner(System.Drawing.PointF previous, System.Drawing.PointF corner, System.Drawing.PointF next, bool clockwise)
    {
        LineSegment2 segment = new LineSegment2(previous, next);
        bool outside = !segment.IsOnLeft(corner);
        bool leftward = previous.X - next.X > 0f;
        if (clockwise)
        {
            return outside ^ leftward;
        }
        if (leftward)
        {
            return outside;
        }
        return !outside;
    }

    private void RemoveDuplicatePoints()
    {
        if (points.GetCount() < 2)
        {
            return;
        }
        System.Collections.ArrayList duplicates = new System.Collections.ArrayList();
        int count = points.GetCount();
        // The last point is not compared here, because the closing check below handles it. For A,
        // A, B, A, index 1 goes, leaving A, B, A, and then the repeated end leaves A, B.
        for (int i = 1; i <= count - 2; i++)
        {
            if (Geometry.PointsEqual(points.GetVertex(i - 1).GetPoint(), points.GetVertex(i).GetPoint()))
            {
                duplicates.Add(i);
            }
        }
        for (int j = 0; j < duplicates.Count; j++)
        {
            points.RemoveAt((int)duplicates[j] - j);
        }
        if (points.GetCount() > 2 && Geometry.PointsEqual(points.GetVertex(0).GetPoint(), points.GetVertex(points.GetCount() - 1).GetPoint()))
        {
            points.RemoveAt(points.GetCount() - 1);
        }
    }

    private static bool HasVisibleFill(Shape2 shape)
    {
        if (shape.GetStroke() != null && IsVisible(shape.GetStroke().GetFill()))
        {
            return true;
        }
        return IsVisible(shape.GetFill());
    }

    /// <summary>
    /// A null fill is invisible, any non-solid fill counts as visible, and a solid fill is visible
    /// only when its alpha is non-zero.
    /// </summary>
    private static bool IsVisible(IFontSource fill)
    {
        if (fill == null)
        {
            return false;
        }
        SolidFill solid = fill as SolidFill;
        if (solid == null)
        {
            return true;
        }
        return solid.GetColor().GetAlpha() != 0;
    }

    public LayoutBuilder()
    {
        cloner = new ShapeCloner();
    }
}
