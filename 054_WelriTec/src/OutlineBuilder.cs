/*
 * Turns a shape into a PathShape of point paths that trace its outline, adding a clip taken from
 * its inner shape and its transform. Build makes a fresh builder per call, and BuildOutline first
 * lets PrepareOutline replace a stroked shape by offset copies of its geometry, then walks that
 * result as a visitor. Each segment visit starts new point and index lists, line sets and text
 * curves append points to them, and the segment end simplifies the points and adds them as one
 * path to the shared result. When the prepared shape has neither a visible stroke brush nor a
 * visible fill, an empty outline is returned instead.
 */
using System.Collections;
using System.Drawing;

internal class OutlineBuilder : ShapeVisitor
{
    /// <summary>
    /// Positions in points of the control points added by VisitText, in ascending order;
    /// FindRemovableCorners tests only these.
    /// </summary>
    private ArrayList indices;
    /// <summary>
    /// Points of the segment being visited; replaced at each VisitSegment and added to result at
    /// VisitEnd.
    /// </summary>
    private PointList points;
    /// <summary>
    /// Collects one path per visited segment; created anew by BuildOutline.
    /// </summary>
    private PathShape result;
    private ShapeCloner cloner;

    public OutlineBuilder()
    {
        cloner = new ShapeCloner();
    }

    /// <summary>
    /// A new builder per call keeps the per-visit fields separate between shapes, including the
    /// recursive call for an inner shape.
    /// </summary>
    internal static PathShape Build(IRenderPass shape)
    {
        OutlineBuilder builder = new OutlineBuilder();
        return builder.BuildOutline(shape);
    }

    public override void VisitSegment(IEffectVisitor segment)
    {
        points = new PointList();
        indices = new ArrayList();
    }

    public override void VisitEnd(IEffectVisitor segment)
    {
        this.Simplify();
        result.AddPath(points);
    }

    public override void VisitLineSet(ILineSet lineSet)
    {
        points.AddPoints(lineSet.GetPoints(), true);
    }

    public override void VisitText(TextElement text)
    {
        EndpointPair endpoints = text.GetEndpoints();
        ISegment[] segments = endpoints.GetSegments();
        // Each curve segment adds its start and control point, and the control's position is
        // recorded so Simplify can drop it as a corner; only the last segment's end is added after
        // the loop.
        for (int index = 0; index < segments.Length; index++)
        {
            points.Add(segments[index].GetStart());
            points.Add(segments[index].GetControl());
            indices.Add(points.GetCount() - 1);
        }
        points.Add(segments[segments.Length - 1].GetEnd());
    }

    private PathShape BuildOutline(IRenderPass shape)
    {
        result = new PathShape();
        IRenderPass outline = this.PrepareOutline(shape);
        // Visibility is judged on the prepared shape, so for a stroked shape the check sees the
        // fill PrepareOutline gave the copy.
        if (!HasVisibleBrush(outline))
        {
            return new PathShape(new PointList());
        }
        ((IPathElement)outline).Accept(this);
        // The inner shape's outline is built recursively with its own builder, and only its first
        // path is used as a clip; an inner outline with no paths adds no clip.
        if (shape.GetInner() != null)
        {
            PathShape inner = Build(shape.GetInner());
            PointList clip = inner.GetCount() > 0 ? inner.GetPath(0) : null;
            if (clip != null)
            {
                result.AddClip(clip);
            }
        }
        if (shape.GetTransform() != null)
        {
            result.SetTransform(shape.GetTransform());
        }
        result.SetComplete(true);
        return result;
    }

    private IRenderPass PrepareOutline(IRenderPass shape)
    {
        // Without a stroke the shape's own geometry is the outline.
        if (shape.GetStroke() == null)
        {
            return shape;
        }
        IRenderPass copy = cloner.CloneShape(shape, false, false);
        copy.SetFill(new PatternSpec(FilterDefaults.SolidColor));
        copy.GetStroke().SetWidth(1f);

        // A shape counts as filled when it has a fill object or reports IsFilled; filled shapes
        // keep only the inner edge.
        bool filled;
        if (shape.GetFill() != null)
        {
            filled = true;
        }
        else
        {
            filled = shape.IsFilled();
        }

        float width;
        if (shape.GetStroke().GetWidth() == 0f)
        {
            // A zero stroke width is treated as 0.75 when offsetting the inner and outer edges.
            width = 0.75f;
        }
        else
        {
            width = shape.GetStroke().GetWidth();
        }

        // A filled shape with zero stroke width keeps the copied geometry without any offset, so
        // the 0.75 width only matters for unfilled shapes here.
        if (filled && shape.GetStroke().GetWidth() == 0f)
        {
            return copy;
        }
        // The inner edge lies half the width inward: width 2 gives -1 here and +1 for the outer
        // edge in JoinOutlines.
        IRenderPass inner = DashPatternConverter.ApplyDashScale(copy, -width * 0.5f);
        if (filled)
        {
            return inner;
        }
        return JoinOutlines(width, copy, inner);
    }

    /// <summary>
    /// Moves the children of the normalized outer-edge shape into the inner shape: all but the last
    /// are appended, and the last one's children are inserted, in order, at the front of the inner
    /// shape's first child. For outer children A, B, C and inner X, Y the result is X (prefixed by
    /// C's children), Y, A, B. Both shapes must be CompositeElement, and the inner one needs a
    /// child when outer has any; the inner object is modified and returned.
    /// </summary>
    private static IRenderPass JoinOutlines(float width, IRenderPass stroked, IRenderPass inner)
    {
        IRenderPass outer = DashPatternConverter.ApplyDashScale(stroked, width * 0.5f);
        outer = ShapeNormalizer.Normalize(outer);
        CompositeElement outerGroup = (CompositeElement)outer;
        CompositeElement innerGroup = (CompositeElement)inner;
        for (int index = 0; index < outerGroup.ChildCount(); index++)
        {
            if (index != outerGroup.ChildCount() - 1)
            {
                innerGroup.AddChild(outerGroup.GetChild(index));
                continue;
            }
            CompositeElement last = (CompositeElement)outerGroup.GetChild(index);
            CompositeElement first = (CompositeElement)innerGroup.GetChild(0);
            for (int child = 0; child < last.ChildCount(); child++)
            {
                first.InsertChild(child, last.GetChild(child));
            }
        }
        return inner;
    }

    /// <summary>
    /// Corners go first because their positions were recorded before any removal; dropping
    /// duplicates first would shift those positions.
    /// </summary>
    private void Simplify()
    {
        this.RemoveCorners();
        this.RemoveDuplicates();
    }

    private void RemoveCorners()
    {
        ArrayList corners = this.FindRemovableCorners();
        // Positions are ascending, so each earlier removal shifts later ones left by one;
        // subtracting i compensates, e.g. corners 3 and 7 remove positions 3 and then 6.
        for (int i = 0; i < corners.Count; i++)
        {
            this.points.RemoveAt((int)corners[i] - i);
        }
    }

    private ArrayList FindRemovableCorners()
    {
        var rp = new ArrayList();
        int index;
        for (index = 0; index < this.indices.Count; index++)
        {
            // j is at least 1 and j + 1 exists, because VisitText adds a point before each control
            // and another after it.
            int j = (int)this.indices[index];
            if (IsInnerCorner(points.GetPoint(j - 1).GetLocation(), points.GetPoint(j).GetLocation(), points.GetPoint(j + 1).GetLocation(), points.IsClosed()))
            {
                rp.Add(j);
            }
        }
        return rp;
    }

    /// <summary>
    /// flag is true when the corner is not left of the line from start to end, flag2 when that line
    /// runs toward smaller X. Closed paths drop the corner when the two differ, open paths when
    /// they agree; e.g. start (0,0) and end (10,0) give flag2 false, so a closed path drops a
    /// corner not on the left, an open path one on the left.
    /// </summary>
    private static bool IsInnerCorner(PointF start, PointF corner, PointF end, bool closed)
    {
        var lhs = new Segment(start, end);
        bool flag = !lhs.IsOnLeft(corner);
        bool flag2 = (start.X - end.X) > 0f;
        if (closed)
        {
            return flag != flag2;
        }
        if (flag2)
        {
            return flag;
        }
        return !flag;
    }

    private void RemoveDuplicates()
    {
        if (this.points.GetCount() < 2)
        {
            return;
        }
        var duplicates = new ArrayList();
        int count = points.GetCount();
        // Each point equal to the one before it is marked; the loop stops before the last point,
        // so a final repeat of its predecessor survives this pass.
        for (int i = 1; i < count - 1; i++)
        {
            if (PointEquality.AreEqual(points.GetPoint(i - 1).GetLocation(), points.GetPoint(i).GetLocation()))
            {
                duplicates.Add(i);
            }
        }
        for (int i = 0; i < duplicates.Count; i++)
        {
            // Same shift compensation as in RemoveCorners.
            this.points.RemoveAt((int)duplicates[i] - i);
        }
        // A last point repeating the first is dropped when more than two remain, e.g. A, A, B, A
        // becomes A, B, A and then A, B.
        if (points.GetCount() > 2)
        {
            if (PointEquality.AreEqual(points.GetPoint(0).GetLocation(), points.GetPoint(points.GetCount() - 1).GetLocation()))
            {
                this.points.RemoveAt(points.GetCount() - 1);
            }
        }
    }

    private static bool HasVisibleBrush(IRenderPass shape)
    {
        if (shape.GetStroke() != null && IsVisible(shape.GetStroke().GetBrush()))
        {
            return true;
        }
        return IsVisible(shape.GetFill());
    }

    /// <summary>
    /// A missing brush is invisible, a FontGlyphs brush only when its color has zero alpha, and any
    /// other brush type counts as visible.
    /// </summary>
    private static bool IsVisible(GlyphSource brush)
    {
        if (brush == null)
        {
            return false;
        }
        FontGlyphs solid = brush as FontGlyphs;
        if (solid == null)
        {
            return true;
        }
        return !(solid.GetColor().GetAlpha() == 0);
    }
}
