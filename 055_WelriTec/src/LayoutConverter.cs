/*
 * Turns a drawing element into an OutlineSet of point lists. Convert first swaps a stroked element
 * for an outlined copy and returns an empty set for unpainted elements. It then walks the element
 * as a visitor: Reset, AddPoint and Traverse fill the shared points and pointIndices fields, and
 * Complete cleans each list and appends it to result. A child element is converted recursively and
 * merged in, and the element's transform is applied last.
 */
using System.Collections;
using System.Drawing;

internal partial class LayoutConverter : PathVisitor
{
    /// <summary>
    /// A new instance per call keeps the recursive child conversion in Convert from overwriting the
    /// parent's result, points or pointIndices.
    /// </summary>
    internal static OutlineSet Create(IElement element)
    {
        LayoutConverter converter = new LayoutConverter();
        return converter.Convert(element);
    }

    /// <summary>
    /// Fresh lists for each image element keep one element's points out of the next list that
    /// Complete appends.
    /// </summary>
    public override void Reset(IImageElement element)
    {
        this.points = new PointList();
        this.pointIndices = new ArrayList();
    }

    public override void Complete(IImageElement element)
    {
        CleanUpPoints();
        this.result.Append(this.points);
    }

    public override void AddPoint(ILineElement line)
    {
        this.points.AddRange(line.GetPoints(), true);
    }

    /// <summary>
    /// Adds both control points of every segment, but only the final segment's end point. Each
    /// recorded index is that of a second control point, so its neighbours at index-1 and index+1
    /// always exist. From [p0] and two segments this gives [p0, c1a, c2a, c1b, c2b, end] with
    /// indices 2 and 4. Needs at least one segment.
    /// </summary>
    public override void Traverse(BezierCommand command)
    {
        LineSegment2[] segments = command.GetCurve().GetSegments();
        for (int i = 0; i < segments.Length; ++i)
        {
            this.points.Add(segments[i].GetControl1());
            this.points.Add(segments[i].GetControl2());
            this.pointIndices.Add(this.points.GetCount() - 1);
        }
        this.points.Add(segments[segments.Length - 1].GetEnd());
    }

    private OutlineSet Convert(IElement element)
    {
        this.result = new OutlineSet();
        IElement prepared = PrepareStroke(element);
        // Nothing is visited when neither the stroke nor the fill would show.
        if (!IsPainted(prepared))
        {
            return new OutlineSet(new PointList());
        }
        ((IVisitable)prepared).Accept(this);
        if (element.GetChild() != null)
        {
            OutlineSet childResult = Create(element.GetChild());
            // Only the child's first point list is merged; any further lists are dropped.
            PointList childPoints = (childResult.GetCount() > 0) ? childResult.GetList(0) : null;
            if (childPoints != null)
            {
                this.result.Merge(childPoints);
            }
        }
        if (AffineTransform.NotEquals(element.GetTransform(), null))
        {
            this.result.ApplyTransform(element.GetTransform());
        }
        this.result.SetProcessed(true);
        return this.result;
    }

    /// <summary>
    /// A stroked element becomes a copy with a round join and width 1, offset by minus half the
    /// stroke width, for example -1 for width 2. A filled element with width 0 keeps the plain
    /// copy, and other filled elements keep the single offset. Unfilled elements go through
    /// MergeOutlines, where a width of 0 counts as 0.75 for the first offset.
    /// </summary>
    private IElement PrepareStroke(IElement element)
    {
        if (element.GetStroke() == null)
        {
            return element;
        }
        IElement copy = this.settings.CopyNode(element, false, false);
        copy.SetJoin(new JoinStyle(CurveHandlers.Round));
        copy.GetStroke().SetWidth(1f);
        bool filled = element.GetFill() != null || element.IsFilled();
        float width = (element.GetStroke().GetWidth() == 0f) ? 0.75f : element.GetStroke().GetWidth();
        if (filled && element.GetStroke().GetWidth() == 0f)
        {
            return copy;
        }
        IElement outline = StrokeOutliner.OutlineWithWidth(copy, -width * 0.5f);
        if (filled)
        {
            return outline;
        }
        return MergeOutlines(element.GetStroke().GetWidth(), copy, outline);
    }

    /// <summary>
    /// Offsets the stroked copy by plus half the width and reverses it. All but its last child are
    /// appended to outline, and the last child's subnodes overwrite, index by index, those of
    /// outline's first child.
    /// </summary>
    private static IElement MergeOutlines(float width, IElement stroked, IElement outline)
    {
        IElement inner = StrokeOutliner.OutlineWithWidth(stroked, width * 0.5f);
        inner = PathReverser.Transform(inner);
        INodeContainer innerNodes = (INodeContainer)inner;
        INodeContainer outlineNodes = (INodeContainer)outline;
        for (int i = 0; i < innerNodes.GetCount(); ++i)
        {
            if (i != innerNodes.GetCount() - 1)
            {
                outlineNodes.AddChild(innerNodes.GetChild(i));
                continue;
            }
            IImageElement source = (IImageElement)innerNodes.GetChild(i);
            IImageElement target = (IImageElement)outlineNodes.GetChild(0);
            for (int j = 0; j < ((INodeContainer)source).GetCount(); ++j)
            {
                ((INodeContainer)target).SetChild(j, ((INodeContainer)source).GetChild(j));
            }
        }
        return outline;
    }

    private void CleanUpPoints()
    {
        RemoveRedundantControlPoints();
        RemoveDuplicatePoints();
    }

    /// <summary>
    /// The indices are ascending, so subtracting the number already removed keeps them aligned:
    /// indices [2, 4] remove 2, then 3.
    /// </summary>
    private void RemoveRedundantControlPoints()
    {
        ArrayList redundant = FindRedundantControlPoints();
        for (int i = 0; i < redundant.Count; ++i)
        {
            this.points.RemoveAt(((int) redundant[i]) - i);
        }
    }

    private ArrayList FindRedundantControlPoints()
    {
        ArrayList found = new ArrayList();
        for (int i = 0; i < this.pointIndices.Count; ++i)
        {
            int index = (int) this.pointIndices[i];
            if (IsRedundant(this.points.GetItem(index - 1).GetLocation(), this.points.GetItem(index).GetLocation(), this.points.GetItem(index + 1).GetLocation(), this.points.IsClosed()))
            {
                found.Add(index);
            }
        }
        return found;
    }

    /// <summary>
    /// Whether the control point is redundant depends on its side of the start-to-end line. The
    /// test flips when the line runs right to left and flips again for closed lists. For an open
    /// list from (0,0) to (10,0), a control point that is not left of the line is redundant.
    /// </summary>
    private static bool IsRedundant(PointF start, PointF control, PointF end, bool closed)
    {
        OffsetLine line = new OffsetLine(start, end);
        bool outside = !line.IsLeft(control);
        bool reversed = (start.X - end.X) > 0;
        if (closed)
        {
            return outside != reversed;
        }
        return outside == reversed;
    }

    /// <summary>
    /// Only interior points are compared with their predecessor, so the first point is never
    /// removed. A final point equal to the first is dropped only while more than two remain: [a, a,
    /// b, a] loses index 1, then the last a.
    /// </summary>
    private void RemoveDuplicatePoints()
    {
        if (this.points.GetCount() >= 2)
        {
            ArrayList duplicates = new ArrayList();
            int count = this.points.GetCount();
            for (int i = 1; i < count - 1; ++i)
            {
                if (PathBounds.AreEqual(this.points.GetItem(i - 1).GetLocation(), this.points.GetItem(i).GetLocation()))
                {
                    duplicates.Add(i);
                }
            }
            for (int j = 0; j < duplicates.Count; ++j)
            {
                this.points.RemoveAt(((int) duplicates[j]) - j);
            }
            if (this.points.GetCount() > 2 && PathBounds.AreEqual(this.points.GetItem(0).GetLocation(), this.points.GetItem(this.points.GetCount() - 1).GetLocation()))
            {
                this.points.RemoveAt(this.points.GetCount() - 1);
            }
        }
    }

    private static bool IsPainted(IElement element)
    {
        if (element.GetStroke() != null && HasVisiblePaint(element.GetStroke().GetPaint()))
        {
            return true;
        }
        return HasVisiblePaint(element.GetFill());
    }

    /// <summary>
    /// Null paint is invisible, and any paint that is not an IPathFrame counts as visible. An
    /// IPathFrame counts as visible only when its colour alpha is non-zero.
    /// </summary>
    private static bool HasVisiblePaint(PaintBase paint)
    {
        if (paint == null)
        {
            return false;
        }
        IPathFrame frame = paint as IPathFrame;
        if (frame == null)
        {
            return true;
        }
        return frame.GetColor().GetAlpha() != 0;
    }

    public LayoutConverter()
    {
        this.settings = new PathCopier();
    }
}
