/*
 * Represents a straight line segment between two points, mainly horizontal or vertical, built
 * either from a two-point path inside a TextElement or from two explicit points. Callers test an
 * element with IsLineElement before using the TextElement constructor. Float comparisons go
 * through ApproximatelyEqual, which passes a tolerance to SpatialRelations, so orientation,
 * equality, connection and alignment checks all accept small coordinate differences. The two
 * static comparers order segments for sorting, and Merge joins collinear segments of the same
 * orientation into one spanning segment.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;


internal class LineSegment2 : RenderableBase
{
    private PointF start;
    private PointF end;
    private Color color;
    /// <summary>
    /// Also serves as the matching tolerance in Equals, ConnectsTo and IsAlignedWith, so a thicker
    /// line matches more loosely.
    /// </summary>
    private float thickness = 0.01f;
    private const float DefaultTolerance = 0.01f;

    /// <summary>
    /// Orders segments by exact Start.X, then by the smaller Y of their endpoints; for example, two
    /// segments at X=3 spanning Y 2..8 and Y 5..1 compare as second before first (1 &lt; 2).
    /// </summary>
    class YOrderComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            // Any argument that is not a LineSegment2, null included, is rejected with
            // ArgumentException rather than ordered.
            LineSegment2 first = x as LineSegment2;
            LineSegment2 second = y as LineSegment2;
            if (first == null)
                throw new ArgumentException("");

            if (second == null)
                throw new ArgumentException("");

            if (first.Start.X != second.Start.X)
            {
                if (first.Start.X < second.Start.X)
                    return -1;

                return 1;
            }

            if (first.MinYPoint.Y < second.MinYPoint.Y)
                return -1;

            if (first.MinYPoint.Y > second.MinYPoint.Y)
                return 1;

            return 0;
        }
    }

    private static readonly IComparer yComparer = new YOrderComparer();

    /// <summary>
    /// Mirror of YOrderComparer: orders by exact Start.Y, then by the smaller X of the endpoints.
    /// </summary>
    class XOrderComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LineSegment2 first = x as LineSegment2;
            LineSegment2 second = y as LineSegment2;
            if (first == null)
                throw new ArgumentException("");

            if (second == null)
                throw new ArgumentException("");

            if (first.Start.Y != second.Start.Y)
            {
                if (first.Start.Y < second.Start.Y)
                    return -1;

                return 1;
            }

            if (first.MinXPoint.X < second.MinXPoint.X)
                return -1;

            if (first.MinXPoint.X > second.MinXPoint.X)
                return 1;

            return 0;
        }
    }

    private static readonly IComparer xComparer = new XOrderComparer();

    /// <summary>
    /// Expects an element accepted by IsLineElement; if the first path does not hold exactly two
    /// points, start and end keep their default (0,0) values.
    /// </summary>
    internal LineSegment2(TextElement element)
    {
        // Color is read only for an Indexed color space; otherwise it stays at the default Color
        // value.
        if (element.ihx().yhr().rea() == ColorSpace.Indexed)
            color = ColorUtil.wck(((Brush2)element.ihx().yhr()).aajg());

        thickness = element.ihx().yhk();

        FigurePath figure = element.ihm(0) as FigurePath;
        PathElement path = figure.ihm(0) as PathElement;

        if (path != null && path.acti().Count == 2)
        {
            start = (PointF)path.acti()[0];
            end = (PointF)path.acti()[1];
        }
    }
    /// <summary>
    /// Color is set to Color.Empty, and thickness keeps its 0.01 default.
    /// </summary>
    internal LineSegment2(PointF startPoint, PointF endPoint)
    {
        start = startPoint;
        end = endPoint;
        color = Color.Empty;
    }

    public override bool Equals(object obj)
    {
        LineSegment2 other = obj as LineSegment2;

        // AreNotEqual(other, null) is false only when other is null, because a non-null other
        // compared with null returns false at this same check, so this acts as the null test.
        if (!AreNotEqual(other, null))
            return false;

        // Uses the larger thickness as tolerance and accepts endpoints in either order, so
        // (0,0)-(5,0) equals (5,0)-(0,0); color must match exactly.
        float tolerance = Math.Max(Thickness, other.Thickness);
        bool result;

        if (ApproximatelyEqual(Start, other.Start, tolerance) && ApproximatelyEqual(End, other.End, tolerance))
            result = true;
        else
            result = ApproximatelyEqual(End, other.Start, tolerance) &&
                     ApproximatelyEqual(Start, other.End, tolerance);

        result &= Color == other.Color;
        return result;
    }

    public static bool AreEqual(LineSegment2 first, LineSegment2 second)
    {
        // Two nulls are equal; a null and a non-null are not.
        return first != null ? first.Equals(second) : second == null;
    }

    public static bool AreNotEqual(LineSegment2 first, LineSegment2 second)
    {
        return !AreEqual(first, second);
    }

    public override int GetHashCode()
    {
        return start.GetHashCode() ^ end.GetHashCode() ^ color.GetHashCode();
    }

    internal override void Draw(Graphics graphics, PointF offset)
    {
        Pen pen;

        // The pen is disposed when the using block ends; both endpoints are shifted by subtracting
        // offset before drawing.
        using (pen = new Pen(Color, Thickness))
        {
            PointF pointF = new PointF(Start.X - offset.X, Start.Y - offset.Y);
            PointF pointF2 = new PointF(End.X - offset.X, End.Y - offset.Y);
            graphics.DrawLine(pen, pointF, pointF2);
        }
    }
    internal bool ConnectsTo(LineSegment2 other)
    {
        PointF junction;

        return ConnectsTo(other, out junction);
    }

    internal bool IntersectsWith(RectangleF rect)
    {
        // RectangleF.Intersect yields an empty rectangle when there is no overlap; an overlap with
        // one non-zero side, such as a shared edge, still counts as intersecting.
        RectangleF rectangleF = RectangleF.Intersect(rect, GetBounds());
        if (rectangleF.Width == 0f)
        {
            return rectangleF.Height != 0f;
        }
        return true;
    }
    internal RectangleF GetBounds()
    {
        // Pads the endpoint box by half the thickness on every side, so a horizontal line with
        // thickness 2 from (0,5) to (4,5) gives bounds (-1,4)-(5,6).
        float f = Thickness / 2f;
        PointF minXPoint = MinXPoint;
        return RectangleF.FromLTRB(minXPoint.X - f, MinYPoint.Y - f, MaxXPoint.X + f, MaxYPoint.Y + f);
    }


    internal bool IsAlignedWith(PointF point)
    {
        if (IsVertical)
        {
            // Compares against End's coordinate across the line's direction, using the line's own
            // thickness as tolerance; any segment that is not vertical compares Y.
            return ApproximatelyEqual(point.X, End.X, thickness);
        }
        return ApproximatelyEqual(point.Y, End.Y, thickness);
    }
    internal void SwapEndpoints()
    {
        PointF pointF = start;
        start = end;
        end = pointF;
    }
    internal static LineSegment2 Merge(LineSegment2 first, LineSegment2 second)
    {
        LineSegment2 merged;
        // Both inputs must share an orientation; the result takes its fixed coordinate from first,
        // for example horizontal (0,5)-(3,5) and (2,5)-(7,5) merge into (0,5)-(7,5).
        if (first.IsVertical && second.IsVertical)
        {
            float num = Math.Min(first.MinYPoint.Y, second.MinYPoint.Y);
            float y = Math.Max(first.MaxYPoint.Y, second.MaxYPoint.Y);
            merged = new LineSegment2(new PointF(first.Start.X, num), new PointF(first.Start.X, y));
        }
        else
        {
            if (!first.IsHorizontal || !second.IsHorizontal)
                throw new ArgumentException("");

            float num = Math.Min(first.MinXPoint.X, second.MinXPoint.X);
            float x = Math.Max(first.MaxXPoint.X, second.MaxXPoint.X);
            merged = new LineSegment2(new PointF(num, first.Start.Y), new PointF(x, first.Start.Y));
        }

        // The merged segment keeps the larger thickness, the smaller hrl value and the first
        // segment's color.
        merged.Thickness = Math.Max(first.Thickness, second.Thickness);
        merged.hrm(Math.Min(first.hrl(), second.hrl()));
        merged.Color = first.Color;

        return merged;
    }
    internal static bool IsLineElement(TextElement element)
    {
        // Accepts only elements whose ihy is null, whose ihx is present, whose iib is false and
        // whose ihn is exactly 1, and whose first child path has exactly two points.
        if (element.ihy() != null || element.ihx() == null || element.iib() || element.ihn() != 1)
        {
            return false;
        }

        if (element.ihm(0) is FigurePath && ((FigurePath)element.ihm(0)).ihm(0) is PathElement)
        {
            return ((PathElement)((FigurePath)element.ihm(0)).ihm(0)).acti().Count == 2;
        }

        return false;
    }

    internal bool ConnectsTo(LineSegment2 other, out PointF junction)
    {
        junction = PointF.Empty;
        // Tolerance is the sum of both thicknesses. A perpendicular pair connects when each line's
        // fixed coordinate lies within the other's span widened by that tolerance, and the
        // junction is their crossing point.
        float tolerance = Thickness + other.Thickness;
        bool connected = false;

        if (IsHorizontal)
        {
            if (other.IsVertical)
            {
                connected = Start.Y >= other.MinYPoint.Y - tolerance
                    && Start.Y <= other.MaxYPoint.Y + tolerance
                    && other.Start.X >= MinXPoint.X - tolerance
                    && other.Start.X <= MaxXPoint.X + tolerance;

                if (connected)
                    junction = new PointF(other.Start.X, Start.Y);
            }
            else if (other.IsHorizontal)
            {
                // For two parallel segments only end-to-end gaps count: this segment's low end
                // near the other's high end is tested first, then its high end near the other's
                // low end.
                connected = SpatialRelations.Distance(MinXPoint, other.MaxXPoint) <= tolerance;
                if (connected)
                {
                    junction = MinXPoint;
                }
                else
                {
                    connected = SpatialRelations.Distance(MaxXPoint, other.MinXPoint) <= tolerance;
                    junction = MaxXPoint;
                }
            }
        }
        else if (IsVertical)
        {
            if (other.IsHorizontal)
            {
                connected = other.Start.Y >= MinYPoint.Y - tolerance
                    && other.Start.Y <= MaxYPoint.Y + tolerance
                    && Start.X >= other.MinXPoint.X - tolerance
                    && Start.X <= other.MaxXPoint.X + tolerance;

                if (connected)
                    junction = new PointF(Start.X, other.Start.Y);
            }
            else if (other.IsVertical)
            {
                connected = SpatialRelations.Distance(MinYPoint, other.MaxYPoint) <= tolerance;
                if (connected)
                {
                    junction = MinYPoint;
                }
                else
                {
                    connected = SpatialRelations.Distance(MaxYPoint, other.MinYPoint) <= tolerance;
                    junction = MaxYPoint;
                }
            }
        }

        return connected;
    }

    internal static bool ApproximatelyEqual(PointF first, PointF second, float tolerance)
    {
        if (ApproximatelyEqual(first.X, second.X, tolerance))
        {
            return ApproximatelyEqual(first.Y, second.Y, tolerance);
        }
        return false;
    }

    internal static bool ApproximatelyEqual(float first, float second)
    {
        // Uses the same 0.01 tolerance as the default thickness.
        return ApproximatelyEqual(first, second, 0.01f);
    }
    internal static bool ApproximatelyEqual(float first, float second, float tolerance)
    {
        return SpatialRelations.ApproximatelyEqual(first, second, (double)tolerance);
    }
    internal static bool AreVertical(PointF first, PointF second)
    {
        // Needs matching X and differing Y, so a segment whose ends coincide within 0.01 is
        // neither vertical nor horizontal; (1,0)-(1.005,10) counts as vertical.
        return ApproximatelyEqual(first.X, second.X) && !ApproximatelyEqual(first.Y, second.Y);
    }
    internal static bool AreHorizontal(PointF first, PointF second)
    {
        if (ApproximatelyEqual(first.Y, second.Y))
        {
            return !ApproximatelyEqual(first.X, second.X);
        }
        return false;
    }
    internal static PointF MinY(PointF first, PointF second)
    {
        // On equal Y this returns second, while MaxY returns first; MinX returns first and MaxX
        // returns second on equal X.
        return (first.Y < second.Y) ? first : second;
    }
    internal static PointF MaxY(PointF first, PointF second)
    {
        return (!(second.Y > first.Y)) ? first : second;
    }
    internal static PointF MinX(PointF first, PointF second)
    {
        return (!(second.X < first.X)) ? first : second;
    }
    internal static PointF MaxX(PointF first, PointF second)
    {
        return (!(first.X > second.X)) ? second : first;
    }
    internal Color Color
    {
        get { return color; }
        set { color = value; }
    }
    internal PointF Start
    {
        get { return start; }
    }
    internal PointF End
    {
        get { return end; }
    }
    internal bool IsVertical
    {
        // Computed from the current endpoints on every access, so SwapEndpoints does not change
        // orientation or the Min/Max points.
        get { return AreVertical(start, end); }
    }
    internal bool IsHorizontal
    {
        get { return AreHorizontal(start, end); }
    }
    internal PointF MinYPoint
    {
        get { return MinY(start, end); }
    }
    internal PointF MaxYPoint
    {
        get { return MaxY(start, end); }
    }
    internal PointF MinXPoint
    {
        get { return MinX(start, end); }
    }
    internal PointF MaxXPoint
    {
        get { return MaxX(start, end); }
    }

    internal static IComparer YComparer
    {
        get { return yComparer; }
    }
    internal static IComparer XComparer
    {
        get { return xComparer; }
    }
    internal float Thickness
    {
        get { return thickness; }
        set { thickness = value; }
    }
}
