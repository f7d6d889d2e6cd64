/*
 * Represents one straight ruling line, given by a start and an end point with a color and a stroke
 * width, and built either from a two-point ShapePath or from two points. Equality, containment and
 * intersection all use tolerances drawn from the stroke widths, so nearly coincident lines are
 * treated as one. Union merges two collinear-axis lines into one spanning both. TryIntersect finds
 * the crossing point of a horizontal and a vertical line, or the touching end of two lines on the
 * same axis. The two nested comparers sort lines by position along X or Y.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class RulingLine : cg
{
    // Fields
    private const float DefaultWidth = 0.01f;
    private PointF start;
    private PointF end;
    private Color color;
    /// <summary>
    /// Constructed from points, a line keeps this 0.01 width; the ShapePath constructor replaces it
    /// with the owner's value.
    /// </summary>
    private float width = 0.01f;
    private static readonly IComparer xComparer;
    private static readonly IComparer yComparer;

    // Methods
    static RulingLine()
    {
        // Both comparers are stateless, so one shared instance of each serves every caller of
        // XComparer and YComparer.
        RulingLine.xComparer = new XOrderComparer();
        RulingLine.yComparer = new YOrderComparer();
    }

    internal RulingLine(ShapePath path)
    {
        if ((int)path.Owner().ᜌ().ᜍ() == 0)
        {
            // The color is only taken when this condition holds; otherwise it stays
            // default(Color).
            this.color = ColorMapper.ᜀ(((BorderSegment)path.Owner().ᜌ()).ᜀ());
        }
        this.width = path.Owner().ᜀ();
        // Reads the same nesting that IsLineObject tests: the first figure of the path, then that
        // figure's first point list.
        PathFigure2 figure = ((sprᮤ)path).ᜀ(0) as PathFigure2;
        PointList points = ((sprᮤ)figure).ᜀ(0) as PointList;
        // With any other point count, start and end keep their default (0,0) values.
        if ((points != null) && (points.ᜀ().Count == 2))
        {
            this.start = (PointF)points.ᜀ()[0];
            this.end = (PointF)points.ᜀ()[1];
        }
    }

    internal RulingLine(PointF start, PointF end)
    {
        this.start = start;
        this.end = end;
        // Color.Empty makes Equals match only lines whose color is also Color.Empty.
        this.color = System.Drawing.Color.Empty;
    }

    public override bool Equals(object obj)
    {
        RulingLine other = obj as RulingLine;
        bool result = false;
        if (AreNotEqual(other, null))
        {
            // The looser of the two widths sets the tolerance: widths 0.5 and 1 give 1, so ends
            // 0.8 apart still match.
            float tolerance = Math.Max(this.Width(), other.Width());
            bool sameEnds;
            if (ArePointsNear(this.Start(), other.Start(), tolerance) && ArePointsNear(this.End(), other.End(), tolerance))
            {
                sameEnds = true;
            }
            else
            {
                // A line with swapped ends is the same segment, so reversed endpoints also count
                // as equal.
                sameEnds = ArePointsNear(this.End(), other.Start(), tolerance) && ArePointsNear(this.Start(), other.End(), tolerance);
            }
            result = sameEnds && (this.Color() == other.Color());
        }
        return result;
    }

    public static bool AreEqual(RulingLine first, RulingLine second)
    {
        // A null first argument is equal only to null; otherwise the instance Equals decides, and
        // it returns false for null.
        return ((first != null) ? first.Equals(second) : (second == null));
    }

    public static bool AreNotEqual(RulingLine first, RulingLine second)
    {
        return !AreEqual(first, second);
    }

    public override int GetHashCode()
    {
        return ((this.start.GetHashCode() ^ this.end.GetHashCode()) ^ this.color.GetHashCode());
    }

    internal override void Draw(Graphics graphics, PointF offset)
    {
        // Each call creates its own pen and releases it in the finally block, even if DrawLine
        // throws.
        System.Drawing.Pen pen = new System.Drawing.Pen(this.Color(), this.Width());
        try
        {
            // The offset is subtracted from both ends, shifting the line into the target's
            // coordinate space.
            PointF from = new PointF(this.Start().X - offset.X, this.Start().Y - offset.Y);
            PointF to = new PointF(this.End().X - offset.X, this.End().Y - offset.Y);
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

    internal bool Intersects(RulingLine other)
    {
        PointF point;
        return this.TryIntersect(other, out point);
    }

    internal bool IntersectsBounds(RectangleF bounds)
    {
        // RectangleF.Intersect returns an empty rectangle when there is no overlap. A zero width
        // with a nonzero height still counts, so touching along an edge is a hit.
        RectangleF intersection = RectangleF.Intersect(bounds, this.GetBounds());
        if (intersection.Width == 0f)
        {
            return (intersection.Height != 0f);
        }
        return true;
    }

    internal RectangleF GetBounds()
    {
        // Half the stroke width pads each side: start (10,5), end (30,5), width 2 gives left 9,
        // top 4, right 31, bottom 6.
        float half = this.Width() / 2f;
        PointF left = this.Left();
        return RectangleF.FromLTRB((left.X - half), (this.Top().Y - half), (this.Right().X + half), (this.Bottom().Y + half));
    }

    internal bool ContainsPoint(PointF point)
    {
        // Only the coordinate across the line is compared, within the stroke width; where the
        // point lies along the line is not checked. Lines that are not vertical, diagonals
        // included, compare Y.
        if (this.IsVertical())
        {
            return AreNearlyEqualWithin(point.X, this.End().X, this.width);
        }
        return AreNearlyEqualWithin(point.Y, this.End().Y, this.width);
    }

    internal void ReverseDirection()
    {
        PointF point = this.Start();
        this.start = this.End();
        this.end = point;
    }

    internal static RulingLine Union(RulingLine first, RulingLine second)
    {
        RulingLine result;
        // The result takes its fixed X from first, so the caller must pass lines on the same axis;
        // mixed or diagonal pairs throw.
        if (first.IsVertical() && second.IsVertical())
        {
            float top = Math.Min(first.Top().Y, second.Top().Y);
            float bottom = Math.Max(first.Bottom().Y, second.Bottom().Y);
            result = new RulingLine(new PointF(first.Start().X, top), new PointF(first.Start().X, bottom));
        }
        else if (first.IsHorizontal() && second.IsHorizontal())
        {
            float left = Math.Min(first.Left().X, second.Left().X);
            float right = Math.Max(first.Right().X, second.Right().X);
            result = new RulingLine(new PointF(left, first.Start().Y), new PointF(right, first.Start().Y));
        }
        else
        {
            throw new ArgumentException("");
        }
        result.Width(Math.Max(first.Width(), second.Width()));
        result.ᜂ(Math.Min(first.ᜑ(), second.ᜑ()));
        // Color comes from first alone; the second line's color is dropped.
        result.Color(first.Color());
        return result;
    }

    internal static bool IsLineObject(ShapePath path)
    {
        // Each test rejects a path that the ShapePath constructor could not read as exactly one
        // open figure holding one two-point list.
        if (path.Outline() != null)
        {
            return false;
        }
        if (path.Owner() == null)
        {
            return false;
        }
        if (path.IsClosed())
        {
            return false;
        }
        if (path.ᜋ() != 1)
        {
            return false;
        }
        if (!(((sprᮤ)path).ᜀ(0) is PathFigure2))
        {
            return false;
        }
        PathFigure2 figure = (PathFigure2)((sprᮤ)path).ᜀ(0);
        if (!(((sprᮤ)figure).ᜀ(0) is PointList))
        {
            return false;
        }
        return (((PointList)((sprᮤ)figure).ᜀ(0)).ᜀ().Count == 2);
    }

    internal bool TryIntersect(RulingLine other, out PointF point)
    {
        bool result = false;
        point = PointF.Empty;
        // The two widths add here, unlike Equals, which takes the larger.
        float tolerance = this.Width() + other.Width();
        if (this.IsHorizontal())
        {
            if (other.IsVertical())
            {
                // Horizontal (0,10)-(100,10) and vertical (50,0)-(50,8), width 1 each, give
                // tolerance 2; 10 <= 8+2 holds, so the point is (50,10).
                result = (this.Start().Y >= (other.Top().Y - tolerance))
                    && (this.Start().Y <= (other.Bottom().Y + tolerance))
                    && (other.Start().X >= (this.Left().X - tolerance))
                    && (other.Start().X <= (this.Right().X + tolerance));
                if (result)
                {
                    point = new PointF(other.Start().X, this.Start().Y);
                }
            }
            else if (other.IsHorizontal())
            {
                // For two horizontal lines, this line's left end is tested against the other's
                // right end, then its right end against the other's left end. The point is the end
                // of this line that was tested.
                result = GeometryUtil.ᜁ(this.Left(), other.Right()) <= tolerance;
                if (result)
                {
                    point = this.Left();
                }
                else
                {
                    result = GeometryUtil.ᜁ(this.Right(), other.Left()) <= tolerance;
                    point = this.Right();
                }
            }
        }
        else if (this.IsVertical())
        {
            // Mirrors the horizontal case with the roles swapped, so the result does not depend on
            // which line is this.
            if (other.IsHorizontal())
            {
                result = (other.Start().Y >= (this.Top().Y - tolerance))
                    && (other.Start().Y <= (this.Bottom().Y + tolerance))
                    && (this.Start().X >= (other.Left().X - tolerance))
                    && (this.Start().X <= (other.Right().X + tolerance));
                if (result)
                {
                    point = new PointF(this.Start().X, other.Start().Y);
                }
            }
            else if (other.IsVertical())
            {
                result = GeometryUtil.ᜁ(this.Top(), other.Bottom()) <= tolerance;
                if (result)
                {
                    point = this.Top();
                }
                else
                {
                    result = GeometryUtil.ᜁ(this.Bottom(), other.Top()) <= tolerance;
                    point = this.Bottom();
                }
            }
        }
        // Diagonal or zero-length lines fail both orientation tests, so any pair with one of them
        // returns false.
        return result;
    }

    internal static bool ArePointsNear(PointF first, PointF second, float tolerance)
    {
        return (AreNearlyEqualWithin(first.X, second.X, tolerance) && AreNearlyEqualWithin(first.Y, second.Y, tolerance));
    }

    internal static bool AreNearlyEqual(float first, float second)
    {
        return AreNearlyEqualWithin(first, second, 0.01f);
    }

    internal static bool AreNearlyEqualWithin(float first, float second, float tolerance)
    {
        return GeometryUtil.ᜀ(first, second, (double)tolerance);
    }

    internal static bool AreVerticallyAligned(PointF first, PointF second)
    {
        // A zero-length line is neither vertical nor horizontal, because its other coordinates are
        // also nearly equal.
        return (AreNearlyEqual(first.X, second.X) && !AreNearlyEqual(first.Y, second.Y));
    }

    internal static bool AreHorizontallyAligned(PointF first, PointF second)
    {
        return (AreNearlyEqual(first.Y, second.Y) && !AreNearlyEqual(first.X, second.X));
    }

    internal static PointF PickTopPoint(PointF first, PointF second)
    {
        // When the Y values are equal, Top returns the second point and Bottom the first, so the
        // two never return the same point.
        return ((first.Y < second.Y) ? first : second);
    }

    internal static PointF PickBottomPoint(PointF first, PointF second)
    {
        return ((second.Y > first.Y) ? second : first);
    }

    internal static PointF PickLeftPoint(PointF first, PointF second)
    {
        return ((second.X < first.X) ? second : first);
    }

    internal static PointF PickRightPoint(PointF first, PointF second)
    {
        return ((first.X > second.X) ? first : second);
    }

    // Properties
    internal Color Color()
    {
        return this.color;
    }

    internal void Color(Color value)
    {
        this.color = value;
    }

    internal PointF Start()
    {
        return this.start;
    }

    internal PointF End()
    {
        return this.end;
    }

    internal bool IsVertical()
    {
        return AreVerticallyAligned(this.start, this.end);
    }

    internal bool IsHorizontal()
    {
        return AreHorizontallyAligned(this.start, this.end);
    }

    internal PointF Top()
    {
        return PickTopPoint(this.start, this.end);
    }

    internal PointF Bottom()
    {
        return PickBottomPoint(this.start, this.end);
    }

    internal PointF Left()
    {
        return PickLeftPoint(this.start, this.end);
    }

    internal PointF Right()
    {
        return PickRightPoint(this.start, this.end);
    }

    internal static IComparer XComparer()
    {
        return RulingLine.xComparer;
    }

    internal static IComparer YComparer()
    {
        return RulingLine.yComparer;
    }

    internal float Width()
    {
        return this.width;
    }

    internal void Width(float value)
    {
        this.width = value;
    }

    // Nested Types
    private class XOrderComparer : IComparer
    {
        /// <summary>
        /// Non-RulingLine arguments become null through the as cast and throw, the same as a null
        /// argument.
        /// </summary>
        public int Compare(object x, object y)
        {
            RulingLine first = x as RulingLine;
            RulingLine second = y as RulingLine;
            if (RulingLine.AreEqual(first, null) || RulingLine.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("澀澧濰濾濾瀮濸濺濵澀濷潙濷澀濬濱澀澮濽瀁濴濰濢濿濹温濷濽濹濳溌濽濽溑濡濸濳澀漕濺濶濽濶澀温濻潒濷濼濸濸瀄瀇濤濷", 7));
            }
            // Exact float comparison, not the tolerant helpers, so X values 0.001 apart still
            // order the lines. Ties are broken by the upper end.
            if (first.Start().X != second.Start().X)
            {
                if (first.Start().X < second.Start().X)
                {
                    return -1;
                }
                return 1;
            }
            if (first.Top().Y < second.Top().Y)
            {
                return -1;
            }
            if (first.Top().Y > second.Top().Y)
            {
                return 1;
            }
            return 0;
        }
    }

    private class YOrderComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            RulingLine first = x as RulingLine;
            RulingLine second = y as RulingLine;
            if (RulingLine.AreEqual(first, null) || RulingLine.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("澀澧濰濾濾瀮濸濺濵澀濷潙濷澀濬濱澀澮濽瀁濴濰濢濿濹温濷濽濹濳溌濽濽溑濡濸濳澀漕濺濶濽濶澀温濻潒濷濼濸濸瀄瀇濤濷", 9));
            }
            // Orders by the start's Y, then by the leftmost X, the row-wise counterpart of
            // XOrderComparer.
            if (first.Start().Y != second.Start().Y)
            {
                if (first.Start().Y < second.Start().Y)
                {
                    return -1;
                }
                return 1;
            }
            if (first.Left().X < second.Left().X)
            {
                return -1;
            }
            if (first.Left().X > second.Left().X)
            {
                return 1;
            }
            return 0;
        }
    }
}
