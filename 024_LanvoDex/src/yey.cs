/// <summary>
/// LineSegment models a stroked two-point line. It is read from a ChartBuilder that CanCreate
/// accepts, or built directly from two points, and offers geometry tests that mostly handle only
/// horizontal and vertical cases. Equality ignores direction and allows a tolerance set by stroke
/// width. Intersects, Merge and the two comparers rely on the Lower/Upper/Left/Right endpoint
/// helpers, so they inherit those helpers' tie rules. PipelineFactory links an ElementValidator,
/// ElementProcessor and ElementFilter: each stage gets the one built before it, the validator is
/// pointed back at the filter, and the filter is returned as the pipeline's entry point.
/// </summary>
internal class LineSegment : ChainBase {
    /// <summary>
    /// Fixed tolerance used by the two-argument AreClose, and so by the vertical and horizontal
    /// classification of every segment.
    /// </summary>
    private const float Epsilon = 0.01f;
    private System.Drawing.PointF start;
    private System.Drawing.PointF end;
    private System.Drawing.Color color;
    /// <summary>
    /// Stays at this default for segments built from two points; the builder constructor overwrites
    /// it with the stroke's line width.
    /// </summary>
    private float width = 0.01f;
    private static readonly System.Collections.IComparer xThenYComparer;
    private static readonly System.Collections.IComparer yThenXComparer;

    /// <summary>
    /// Call CanCreate first: this constructor casts the first child and its first child without
    /// checking the first cast. Color is taken only from a solid brush, otherwise it keeps its
    /// default, and the endpoints stay at the default point unless the path has exactly two points.
    /// </summary>
    internal LineSegment(ChartBuilder builder)
    {
        if (builder.GetStroke().GetBrush().GetBrushType() == BrushType.Solid)
        {
            color = ColorConverter.ToColor(((SolidBrush2)builder.GetStroke().GetBrush()).GetColor());
        }
        width = builder.GetStroke().GetLineWidth();
        BezierElement bezier = builder.GetChild(0) as BezierElement;
        RectanglePath path = bezier.GetChild(0) as RectanglePath;
        if (path != null && path.GetPoints().Count == 2)
        {
            start = (System.Drawing.PointF)path.GetPoints()[0];
            end = (System.Drawing.PointF)path.GetPoints()[1];
        }
    }

    /// <summary>
    /// Segments made here have no color and the default 0.01 width until SetColor and SetWidth are
    /// called, as Merge does.
    /// </summary>
    internal LineSegment(System.Drawing.PointF start, System.Drawing.PointF end)
    {
        this.start = start;
        this.end = end;
        color = System.Drawing.Color.Empty;
    }

    public override bool Equals(object obj)
    {
        LineSegment other = obj as LineSegment;
        if (other != null)
        {
            // The wider stroke sets the tolerance, e.g. widths 0.5 and 2 give 2, so each endpoint
            // coordinate may differ by up to 2.
            float tolerance = System.Math.Max(Width(), other.Width());
            // Both pairings are tried so a segment equals its reversed copy.
            bool result = (AreClose(Start(), other.Start(), tolerance) && AreClose(End(), other.End(), tolerance))
                || (AreClose(End(), other.Start(), tolerance) && AreClose(Start(), other.End(), tolerance));
            // Colors must also match exactly under Color's == operator, so an uncolored segment
            // never equals a colored one.
            return result && Color() == other.Color();
        }
        return false;
    }

    /// <summary>
    /// Two nulls are equal; a null first argument against a non-null second gives false, and a
    /// non-null first hands null to Equals, which returns false.
    /// </summary>
    public static bool IsEqualTo(LineSegment first, LineSegment second)
    {
        return first != null ? first.Equals(second) : second == null;
    }

    public static bool IsNotEqualTo(LineSegment first, LineSegment second)
    {
        return !IsEqualTo(first, second);
    }

    public override int GetHashCode()
    {
        return start.GetHashCode() ^ end.GetHashCode() ^ color.GetHashCode();
    }

    /// <summary>
    /// Both endpoints are shifted by subtracting offset, so offset becomes the drawing origin; the
    /// pen is disposed even if DrawLine throws.
    /// </summary>
    internal override void Draw(System.Drawing.Graphics graphics, System.Drawing.PointF offset)
    {
        System.Drawing.Pen pen = new System.Drawing.Pen(Color(), Width());
        try
        {
            System.Drawing.PointF from = new System.Drawing.PointF(Start().X - offset.X, Start().Y - offset.Y);
            System.Drawing.PointF to = new System.Drawing.PointF(End().X - offset.X, End().Y - offset.Y);
            graphics.DrawLine(pen, from, to);
        }
        finally
        {
            if (pen != null)
            {
                pen.Dispose();
            }
        }
    }

    internal bool Intersects(LineSegment other)
    {
        System.Drawing.PointF point;
        return this.Intersects(other, out point);
    }

    /// <summary>
    /// Tests overlap with the stroke-padded bounds; an overlap strip of zero width still counts if
    /// its height is nonzero, and the reverse also holds.
    /// </summary>
    internal bool Intersects(System.Drawing.RectangleF rectangle)
    {
        System.Drawing.RectangleF intersection = System.Drawing.RectangleF.Intersect(rectangle, GetBounds());
        return intersection.Width != 0f || intersection.Height != 0f;
    }

    internal System.Drawing.RectangleF GetBounds()
    {
        // Bounds are padded by half the stroke on every side, e.g. (0,5)-(10,5) with width 2 gives
        // left -1, top 4, right 11, bottom 6.
        float halfWidth = Width() / 2f;
        System.Drawing.PointF left = Left();
        System.Drawing.PointF lower = Lower();
        System.Drawing.PointF right = this.Right();
        System.Drawing.PointF upper = this.Upper();
        return System.Drawing.RectangleF.FromLTRB(left.X - halfWidth, lower.Y - halfWidth, right.X + halfWidth, upper.Y + halfWidth);
    }

    /// <summary>
    /// Only one coordinate is compared with End, using the stroke width as tolerance, so a point
    /// far beyond either end still counts as on the line if it lies on the same row or column.
    /// </summary>
    internal bool IsOnLine(System.Drawing.PointF point)
    {
        if (IsVertical())
        {
            return AreClose(point.X, End().X, width);
        }
        return AreClose(point.Y, End().Y, width);
    }

    /// <summary>
    /// Equals is unaffected by the swap, but IsOnLine, Merge and the comparers read Start or End
    /// and may give different results afterwards.
    /// </summary>
    internal void Reverse()
    {
        System.Drawing.PointF temp = start;
        start = end;
        end = temp;
    }

    /// <summary>
    /// Joins two segments that share an orientation into one covering both extents, e.g. vertical
    /// (3,0)-(3,4) and (3,6)-(3,2) give (3,0)-(3,6). The result always uses the first segment's X
    /// or Y and does not check that the two segments overlap or share a line; mixed or diagonal
    /// pairs throw.
    /// </summary>
    internal static LineSegment Merge(LineSegment first, LineSegment second)
    {
        LineSegment result;
        if (first.IsVertical() && second.IsVertical())
        {
            float minY = System.Math.Min(first.Lower().Y, second.Lower().Y);
            float maxY = System.Math.Max(first.Upper().Y, second.Upper().Y);
            result = new LineSegment(new System.Drawing.PointF(first.Start().X, minY), new System.Drawing.PointF(first.Start().X, maxY));
        }
        else if (first.IsHorizontal() && second.IsHorizontal())
        {
            float minX = System.Math.Min(first.Left().X, second.Left().X);
            float maxX = System.Math.Max(first.Right().X, second.Right().X);
            result = new LineSegment(new System.Drawing.PointF(minX, first.Start().Y), new System.Drawing.PointF(maxX, first.Start().Y));
        }
        else
        {
            throw new System.ArgumentException("冢㳤聦樨");
        }
        // The merged segment keeps the thicker stroke, the lower z-order and the first segment's
        // color.
        result.SetWidth(System.Math.Max(first.Width(), second.Width()));
        result.SetZOrder(System.Math.Min(first.GetZOrder(), second.GetZOrder()));
        result.SetColor(first.Color());
        return result;
    }

    /// <summary>
    /// Accepts only an unfilled, stroked, open builder with exactly one child, which must be a
    /// BezierElement whose first child is a RectanglePath with exactly two points, the shape the
    /// builder constructor relies on.
    /// </summary>
    internal static bool CanCreate(ChartBuilder builder)
    {
        if (builder.GetFill() != null)
        {
            return false;
        }
        if (builder.GetStroke() == null)
        {
            return false;
        }
        if (builder.IsClosed())
        {
            return false;
        }
        if (builder.GetChildCount() != 1)
        {
            return false;
        }
        BezierElement bezier = builder.GetChild(0) as BezierElement;
        if (bezier == null)
        {
            return false;
        }
        RectanglePath path = bezier.GetChild(0) as RectanglePath;
        if (path == null)
        {
            return false;
        }
        return path.GetPoints().Count == 2;
    }

    /// <summary>
    /// Handles only horizontal and vertical segments; any other pairing returns false with an empty
    /// point. The tolerance is the sum of both widths.
    /// </summary>
    internal bool Intersects(LineSegment other, out System.Drawing.PointF point)
    {
        bool result = false;
        point = System.Drawing.PointF.Empty;
        float tolerance = this.Width() + other.Width();
        if (this.IsHorizontal())
        {
            if (other.IsVertical())
            {
                // This is a box test, e.g. this (0,5)-(10,5) and other (4,0)-(4,3), both width 1,
                // give tolerance 2; 5 ≤ 3+2 passes, so the point is (4,5).
                result = Start().Y >= other.Lower().Y - tolerance
                    && Start().Y <= other.Upper().Y + tolerance
                    && other.Start().X >= Left().X - tolerance
                    && other.Start().X <= this.Right().X + tolerance;
                if (result)
                {
                    point = new System.Drawing.PointF(other.Start().X, Start().Y);
                }
            }
            else if (other.IsHorizontal())
            {
                // Parallel horizontals count only when they meet end to end: this left end near
                // the other's right end, or this right end near the other's left end.
                result = FloatHelper.Distance(Left(), other.Right()) <= tolerance;
                if (result)
                {
                    point = Left();
                }
                else
                {
                    result = FloatHelper.Distance(this.Right(), other.Left()) <= tolerance;
                    point = other.Right();
                }
            }
        }
        else if (this.IsVertical())
        {
            if (other.IsHorizontal())
            {
                result = other.Start().Y >= Lower().Y - tolerance
                    && other.Start().Y <= this.Upper().Y + tolerance
                    && Start().X >= other.Left().X - tolerance
                    && Start().X <= other.Right().X + tolerance;
                if (result)
                {
                    point = new System.Drawing.PointF(Start().X, other.Start().Y);
                }
            }
            else if (other.IsVertical())
            {
                // Same end-to-end rule for two verticals, comparing the lower and upper endpoints.
                result = FloatHelper.Distance(Lower(), other.Upper()) <= tolerance;
                if (result)
                {
                    point = Lower();
                }
                else
                {
                    result = FloatHelper.Distance(this.Upper(), other.Lower()) <= tolerance;
                    point = this.Upper();
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Each axis is checked on its own, so the accepted region is a square of half-side tolerance,
    /// not a circle.
    /// </summary>
    internal static bool AreClose(System.Drawing.PointF first, System.Drawing.PointF second, float tolerance)
    {
        if (AreClose(first.X, second.X, tolerance))
        {
            return AreClose(first.Y, second.Y, tolerance);
        }
        return false;
    }

    internal static bool AreClose(float first, float second)
    {
        return AreClose(first, second, Epsilon);
    }

    internal static bool AreClose(float first, float second, float tolerance)
    {
        return FloatHelper.AreEqual(first, second, tolerance);
    }

    /// <summary>
    /// Needs X equal within Epsilon and Y not, e.g. (2,0)-(2.005,3) is vertical; a segment shorter
    /// than Epsilon on both axes is neither vertical nor horizontal.
    /// </summary>
    internal static bool IsVerticalPair(System.Drawing.PointF first, System.Drawing.PointF second)
    {
        if (AreClose(first.X, second.X))
        {
            return !AreClose(first.Y, second.Y);
        }
        return false;
    }

    internal static bool IsHorizontalPair(System.Drawing.PointF first, System.Drawing.PointF second)
    {
        if (AreClose(first.Y, second.Y))
        {
            return !AreClose(first.X, second.X);
        }
        return false;
    }

    /// <summary>
    /// On equal Y this returns second, while UpperOf returns first, so a horizontal segment's Lower
    /// and Upper are different endpoints; LeftOf and RightOf split ties between first and second in
    /// the same way.
    /// </summary>
    internal static System.Drawing.PointF LowerOf(System.Drawing.PointF first, System.Drawing.PointF second)
    {
        if (first.Y >= second.Y)
        {
            return second;
        }
        return first;
    }

    internal static System.Drawing.PointF UpperOf(System.Drawing.PointF first, System.Drawing.PointF second)
    {
        if (second.Y > first.Y)
        {
            return second;
        }
        return first;
    }

    internal static System.Drawing.PointF LeftOf(System.Drawing.PointF first, System.Drawing.PointF second)
    {
        if (second.X < first.X)
        {
            return second;
        }
        return first;
    }

    internal static System.Drawing.PointF RightOf(System.Drawing.PointF first, System.Drawing.PointF second)
    {
        if (first.X <= second.X)
        {
            return second;
        }
        return first;
    }

    internal System.Drawing.Color Color()
    {
        return color;
    }

    internal void SetColor(System.Drawing.Color value)
    {
        color = value;
    }

    internal System.Drawing.PointF Start()
    {
        return start;
    }

    internal System.Drawing.PointF End()
    {
        return end;
    }

    internal bool IsVertical()
    {
        return IsVerticalPair(start, end);
    }

    internal bool IsHorizontal()
    {
        return IsHorizontalPair(start, end);
    }

    internal System.Drawing.PointF Lower()
    {
        return LowerOf(start, end);
    }

    internal System.Drawing.PointF Upper()
    {
        return UpperOf(start, end);
    }

    internal System.Drawing.PointF Left()
    {
        return LeftOf(start, end);
    }

    internal System.Drawing.PointF Right()
    {
        return RightOf(start, end);
    }

    internal static System.Collections.IComparer XThenYComparer()
    {
        return xThenYComparer;
    }

    internal static System.Collections.IComparer YThenXComparer()
    {
        return yThenXComparer;
    }

    internal float Width()
    {
        return width;
    }

    internal void SetWidth(float value)
    {
        width = value;
    }

    static LineSegment()
    {
        xThenYComparer = new XThenYOrderComparer();
        yThenXComparer = new YThenXOrderComparer();
    }

    /// <summary>
    /// Orders by the exact Start X with no tolerance, then by the lower endpoint's Y. For a
    /// horizontal segment Start may be either end, depending on direction. Arguments that are null
    /// or not LineSegments throw.
    /// </summary>
    private class XThenYOrderComparer : System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {
            LineSegment first = x as LineSegment;
            LineSegment second = y as LineSegment;
            if (LineSegment.IsEqualTo(first, null) || LineSegment.IsEqualTo(second, null))
            {
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 7));
            }
            if (first.Start().X != second.Start().X)
            {
                return first.Start().X < second.Start().X ? -1 : 1;
            }
            if (first.Lower().Y < second.Lower().Y)
            {
                return -1;
            }
            if (second.Lower().Y < first.Lower().Y)
            {
                return 1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Mirror of the X-first order: exact Start Y first, then the left endpoint's X, with the same
    /// rule for invalid arguments.
    /// </summary>
    private class YThenXOrderComparer : System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {
            LineSegment first = x as LineSegment;
            LineSegment second = y as LineSegment;
            if (LineSegment.IsEqualTo(first, null) || LineSegment.IsEqualTo(second, null))
            {
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 8));
            }
            if (first.Start().Y != second.Start().Y)
            {
                return first.Start().Y < second.Start().Y ? -1 : 1;
            }
            if (first.Left().X < second.Left().X)
            {
                return -1;
            }
            if (second.Left().X < first.Left().X)
            {
                return 1;
            }
            return 0;
        }
    }
}

internal class PipelineFactory
{
    internal static ElementContext Build(PageLayoutContext context)
    {
        ElementValidator validator = new ElementValidator(context);
        // Each stage is built from the stage created before it, so the three must be created in
        // this order.
        ElementProcessor processor = new ElementProcessor(validator, context);
        ElementFilter filter = new ElementFilter(processor, context);
        // The validator is pointed back at the filter only now, because the filter does not exist
        // when the validator is constructed.
        validator.SetRoot(filter);
        return filter;
    }
}
