using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

/// <summary>
/// Line segment.
/// </summary>
internal class LineSegment : DrawableBase
{

    #region fields

    /// <summary>
    /// Default tolerance for comparing coordinates.
    /// </summary>
    private const float DefaultTolerance = 0.01f;
    /// <summary>
    /// Start point on which the line is drawn.
    /// </summary>
    private PointF startPoint;
    /// <summary>
    /// End point on which the line is drawn.
    /// </summary>
    private PointF endPoint;
    /// <summary>
    /// Draw color.
    /// </summary>
    private Color penColor;
    /// <summary>
    /// Comparer that sorts lines from left to right.
    /// </summary>
    private static readonly IComparer leftToRightComparer;
    /// <summary>
    /// Comparer that sorts lines by their vertical position.
    /// </summary>
    private static readonly IComparer bottomToTopComparer;
    /// <summary>
    /// Pen width.
    /// </summary>
    private float penWidthTolerance = 0.01f;

    #endregion

    #region constructors

    static LineSegment()
    {
        leftToRightComparer = new LeftToRightSorter();
        bottomToTopComparer = new BottomToTopSorter();
    }

    /// <summary>
    /// Creates a line from a path geometry that holds a single two point polyline.
    /// </summary>
    /// <param name="geometry">The path geometry.</param>
    internal LineSegment(PathGeometry2 geometry)
    {
        if (geometry.Options().Brush.GetBrushType() == PsBrushType.Solid)
        {
            this.penColor = ColorHelper.ToColor(((SolidBrush2)geometry.Options().Brush).CreateDefault);
        }
        this.penWidthTolerance = geometry.Options().Width;
        PathFigure2 figure = geometry.GetItem(0) as PathFigure2;
        Polyline polyline = figure.GetItem(0) as Polyline;
        if (polyline != null && polyline.Points.Count == 2)
        {
            this.startPoint = (PointF)polyline.Points[0];
            this.endPoint = (PointF)polyline.Points[1];
        }
    }

    /// <summary>
    /// Creates a line between two points.
    /// </summary>
    /// <param name="start">Start point.</param>
    /// <param name="end">End point.</param>
    internal LineSegment(PointF start, PointF end)
    {
        this.startPoint = start;
        this.endPoint = end;
        this.penColor = Color.Empty;
    }

    #endregion

    #region static methods
    /// <summary>
    /// Returns the point with the minimum y.
    /// </summary>
    /// <param name="p1d">P1d.</param>
    /// <param name="p2d">P2d.</param>
    /// <returns>The point with the minimum y.</returns>
    internal static PointF PickMinY(PointF p1d, PointF p2d)
    {
        return p1d.Y < p2d.Y ? p1d : p2d;
    }

    /// <summary>
    /// Returns the point with the maximum y.
    /// </summary>
    /// <param name="p1d">P1d.</param>
    /// <param name="p2d">P2d.</param>
    /// <returns>The point with the maximum y.</returns>
    internal static PointF PickMaxY(PointF p1d, PointF p2d)
    {
        return p2d.Y > p1d.Y ? p2d : p1d;
    }

    /// <summary>
    /// Returns the point with the minimum x.
    /// </summary>
    /// <param name="p1d">P1d.</param>
    /// <param name="p2d">P2d.</param>
    /// <returns>The point with the minimum x.</returns>
    internal static PointF PickMinX(PointF p1d, PointF p2d)
    {
        return p1d.X > p2d.X ? p2d : p1d;
    }

    /// <summary>
    /// Returns the point with the maximum x.
    /// </summary>
    /// <param name="p1d">P1d.</param>
    /// <param name="p2d">P2d.</param>
    /// <returns>The point with the maximum x.</returns>
    internal static PointF PickMaxX(PointF p1d, PointF p2d)
    {
        return p1d.X > p2d.X ? p1d : p2d;
    }


    /// <summary>
    /// Check if two points are equal within a tolerance.
    /// </summary>
    /// <param name="point1">First point.</param>
    /// <param name="point2">Second point.</param>
    /// <param name="tolerance">Tolerance value.</param>
    /// <returns>True if both coordinates are equal.</returns>
    internal static bool ArePointsNearlyEqual(PointF point1, PointF point2, float tolerance)
    {
        if (AreNearlyEqual(point1.X, point2.X, tolerance))
        {
            return AreNearlyEqual(point1.Y, point2.Y, tolerance);
        }
        return false;
    }

    /// <summary>
    /// Check if the two number is equal or not.
    /// </summary>
    /// <param name="value1">First number.</param>
    /// <param name="value2">Seconde number.</param>
    /// <returns>True if the two numbers are equal.</returns>
    internal static bool AreNearlyEqual(float value1, float value2)
    {
        return AreNearlyEqual(value1, value2, DefaultTolerance);
    }
    /// <summary>
    /// Check if the two number is equal or not.
    /// </summary>
    /// <param name="value1">First number.</param>
    /// <param name="value2">Second number.</param>
    /// <param name="tolerance">Tolerance value.</param>
    /// <returns>True if the two numbers are equal.</returns>
    internal static bool AreNearlyEqual(float value1, float value2, float tolerance)
    {
        return LayoutGeometry.IsNearlyEqualWithin(value1, value2, (double)tolerance);
    }
    /// <summary>
    /// Check if two points form a vertical pair.
    /// </summary>
    /// <param name="point1">First point.</param>
    /// <param name="point2">Second point.</param>
    /// <returns>True if the x values are equal and the y values are not.</returns>
    internal static bool IsVerticalPair(PointF point1, PointF point2)
    {
        if (AreNearlyEqual(point1.X, point2.X))
        {
            return !AreNearlyEqual(point1.Y, point2.Y);
        }
        return false;
    }

    /// <summary>
    /// Check if two points form a horizontal pair.
    /// </summary>
    /// <param name="point1">First point.</param>
    /// <param name="point2">Second point.</param>
    /// <returns>True if the y values are equal and the x values are not.</returns>
    internal static bool IsHorizontalPair(PointF point1, PointF point2)
    {
        if (AreNearlyEqual(point1.Y, point2.Y))
        {
            return !AreNearlyEqual(point1.X, point2.X);
        }
        return false;
    }

    /// <summary>
    /// Check if two lines are equal.
    /// </summary>
    /// <param name="line1">First line.</param>
    /// <param name="line2">Second line.</param>
    /// <returns>True if the lines are equal.</returns>
    public static bool AreEqual(LineSegment line1, LineSegment line2)
    {
        if ((object)line1 != null)
        {
            return line1.Equals((object)line2);
        }
        return (object)line2 == null;
    }

    /// <summary>
    /// Check if two lines are not equal.
    /// </summary>
    /// <param name="line1">First line.</param>
    /// <param name="line2">Second line.</param>
    /// <returns>True if the lines are not equal.</returns>
    public static bool AreNotEqual(LineSegment line1, LineSegment line2)
    {
        return !AreEqual(line1, line2);
    }

    /// <summary>
    /// Returns a value indicating whether the path geometry describes a single line.
    /// </summary>
    /// <param name="geometry">The path geometry.</param>
    /// <returns>True if the geometry is an open, unstyled, two point polyline.</returns>
    internal static bool IsLineDefinition(PathGeometry2 geometry)
    {
        if (geometry.Style() != null)
        {
            return false;
        }
        if (geometry.Options() == null)
        {
            return false;
        }
        if (geometry.IsClosed)
        {
            return false;
        }
        if (geometry.GetCount() != 1)
        {
            return false;
        }
        PathFigure2 figure = geometry.GetItem(0) as PathFigure2;
        if (figure == null)
        {
            return false;
        }
        Polyline polyline = figure.GetItem(0) as Polyline;
        if (polyline == null)
        {
            return false;
        }
        return polyline.Points.Count == 2;
    }

    /// <summary>
    /// Returns the union of two lines that lie in the same direction.
    /// </summary>
    /// <param name="first">First line.</param>
    /// <param name="second">Second line.</param>
    /// <returns>The merged line.</returns>
    internal static LineSegment Merge(LineSegment first, LineSegment second)
    {
        LineSegment result;
        if (first.IsVertical && second.IsVertical)
        {
            float top = Math.Min(first.TopPoint.Y, second.TopPoint.Y);
            float bottom = Math.Max(first.BottomPoint.Y, second.BottomPoint.Y);
            result = new LineSegment(new PointF(first.StartPoint.X, top), new PointF(first.StartPoint.X, bottom));
        }
        else
        {
            if (!first.IsHorizontal || !second.IsHorizontal)
            {
                throw new ArgumentException("Undefined");
            }
            float left = Math.Min(first.LeftPoint.X, second.LeftPoint.X);
            float right = Math.Max(first.RightPoint.X, second.RightPoint.X);
            result = new LineSegment(new PointF(left, first.StartPoint.Y), new PointF(right, first.StartPoint.Y));
        }
        result.Width = Math.Max(first.Width, second.Width);
        result.Weight = Math.Min(first.Weight, second.Weight);
        result.LineColor = first.LineColor;
        return result;
    }

    #endregion

    #region methods

    /// <summary>
    /// Draw line.
    /// </summary>
    /// <param name="g">The Graphics which draw the line.</param>
    /// <param name="pointF">Offset.</param>
    internal override void Draw(Graphics g, PointF pointF)
    {

        Pen pen1 = new Pen(this.LineColor, this.Width);
        try
        {
            PointF point = new PointF(this.StartPoint.X - pointF.X, this.StartPoint.Y - pointF.Y);
            PointF pointF2 = new PointF(this.EndPoint.X - pointF.X, this.EndPoint.Y - pointF.Y);
            g.DrawLine(pen1, point, pointF2);
        }
        finally
        {
            if (pen1 != null)
            {
                ((IDisposable)pen1).Dispose();
            }
        }


    }

    /// <summary>
    /// Returns a value indicating whether this line touches or crosses another line.
    /// </summary>
    /// <param name="other">The other line.</param>
    /// <returns>True if the lines meet.</returns>
    internal bool Intersects(LineSegment other)
    {
        PointF point;
        return this.TryIntersect(other, out point);
    }

    /// <summary>
    /// Returns a value indicating whether the line overlaps a rectangle.
    /// </summary>
    /// <param name="rectangleF1">System.Drawing.RectangleF structure to test for intersection.</param>
    /// <returns>Return true if the line overlaps the rectangle,else return false.</returns>
    internal bool IntersectsRectangle(RectangleF rectangleF1)
    {
        RectangleF ref2 = RectangleF.Intersect(rectangleF1, this.GetBounds());
        if (ref2.Width == 0f)
        {
            return (ref2.Height != 0f);
        }
        return true;
    }

    /// <summary>
    /// Returns the area covered by the line and its pen.
    /// </summary>
    /// <returns>Return the area.</returns>
    internal RectangleF GetBounds()
    {
        float num1 = this.Width / 2f;
        PointF mF = this.LeftPoint;
        return RectangleF.FromLTRB(mF.X - num1,
            this.TopPoint.Y - num1, this.RightPoint.X + num1,
            this.BottomPoint.Y + num1);
    }


    /// <summary>
    /// Returns a value that indicates whether the specified System.Drawing.PointF lies on the line's axis.
    /// </summary>
    /// <param name="pointF">System.Drawing.PointF  to evaluate.</param>
    /// <returns>A value indicating whether the specified System.Drawing.PointF lies on the line's axis.</returns>
    internal bool ContainsPoint(PointF pointF)
    {
        if (!this.IsVertical)
        {
            return AreNearlyEqual(pointF.Y, this.EndPoint.Y, this.penWidthTolerance);
        }
        return AreNearlyEqual(pointF.X, this.EndPoint.X, this.penWidthTolerance);
    }
    /// <summary>
    /// Exchange start point and end point.
    /// </summary>
    internal void SwapEnds()
    {
        PointF temp = this.startPoint;
        this.startPoint = this.endPoint;
        this.endPoint = temp;
    }

    /// <summary>
    /// Checks whether the other line crosses or touches this line.
    /// </summary>
    /// <param name="other">The other line.</param>
    /// <param name="point">The meeting point.</param>
    /// <returns>Return true if the lines meet,else return false.</returns>
    internal bool TryIntersect(LineSegment other, out PointF point)
    {
        bool result = false;
        point = PointF.Empty;
        float tolerance = this.Width + other.Width;

        if (this.IsHorizontal)
        {
            if (other.IsVertical)
            {
                result = this.StartPoint.Y >= other.TopPoint.Y - tolerance
                    && this.StartPoint.Y <= other.BottomPoint.Y + tolerance
                    && other.StartPoint.X >= this.LeftPoint.X - tolerance
                    && other.StartPoint.X <= this.RightPoint.X + tolerance;
                if (result)
                {
                    point = new PointF(other.StartPoint.X, this.StartPoint.Y);
                }
            }
            else if (other.IsHorizontal)
            {
                result = LayoutGeometry.GetDistance(this.LeftPoint, other.RightPoint) <= tolerance;
                if (result)
                {
                    point = this.LeftPoint;
                }
                else
                {
                    result = LayoutGeometry.GetDistance(this.RightPoint, other.LeftPoint) <= tolerance;
                    point = other.RightPoint;
                }
            }
        }
        else if (this.IsVertical)
        {
            if (other.IsHorizontal)
            {
                result = other.StartPoint.Y >= this.TopPoint.Y - tolerance
                    && other.StartPoint.Y <= this.BottomPoint.Y + tolerance
                    && this.StartPoint.X >= other.LeftPoint.X - tolerance
                    && this.StartPoint.X <= other.RightPoint.X + tolerance;
                if (result)
                {
                    point = new PointF(this.StartPoint.X, other.StartPoint.Y);
                }
            }
            else if (other.IsVertical)
            {
                result = LayoutGeometry.GetDistance(this.TopPoint, other.BottomPoint) <= tolerance;
                if (result)
                {
                    point = this.TopPoint;
                }
                else
                {
                    result = LayoutGeometry.GetDistance(this.BottomPoint, other.TopPoint) <= tolerance;
                    point = this.BottomPoint;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the equivalence between the current instance and a specified System.Object.
    /// </summary>
    /// <param name="obj">System.Object on which to perform the equivalence operation.</param>
    /// <returns>True if both lines have the same ends, in either order, and the same color.</returns>
    public override bool Equals(object obj)
    {
        bool result = false;
        LineSegment other = obj as LineSegment;
        if (AreNotEqual(other, null))
        {
            float tolerance = Math.Max(this.Width, other.Width);
            bool samePoints;
            if (ArePointsNearlyEqual(this.StartPoint, other.StartPoint, tolerance)
                && ArePointsNearlyEqual(this.EndPoint, other.EndPoint, tolerance))
            {
                samePoints = true;
            }
            else if (ArePointsNearlyEqual(this.EndPoint, other.StartPoint, tolerance))
            {
                samePoints = ArePointsNearlyEqual(this.StartPoint, other.EndPoint, tolerance);
            }
            else
            {
                samePoints = false;
            }
            result = samePoints;
            result &= this.LineColor == other.LineColor;
        }
        return result;
    }

    /// <summary>
    /// Returns the hash code of the line.
    /// </summary>
    /// <returns>The hash code.</returns>
    public override int GetHashCode()
    {
        return this.startPoint.GetHashCode() ^ this.endPoint.GetHashCode() ^ this.penColor.GetHashCode();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Returns or sets draw color.
    /// </summary>
    internal Color LineColor
    {
        get
        {
            return this.penColor;
        }
        set
        {
            this.penColor = value;
        }
    }

    /// <summary>
    /// Returns start point on which the line is drawn.
    /// </summary>
    internal PointF StartPoint
    {
        get
        {
            return this.startPoint;
        }
    }

    /// <summary>
    /// Returns end point on which the line is drawn.
    /// </summary>
    internal PointF EndPoint
    {
        get
        {
            return this.endPoint;
        }
    }

    /// <summary>
    /// Returns a value indicating whether the line is vertical.
    /// </summary>
    internal bool IsVertical
    {
        get
        {
            return IsVerticalPair(this.startPoint, this.endPoint);
        }
    }

    /// <summary>
    /// Returns a value indicating whether the line is horizontal.
    /// </summary>
    internal bool IsHorizontal
    {
        get
        {
            return IsHorizontalPair(this.startPoint, this.endPoint);
        }
    }

    /// <summary>
    /// Returns min y point.
    /// </summary>
    internal PointF TopPoint
    {
        get
        {
            return PickMinY(this.startPoint, this.endPoint);
        }
    }

    /// <summary>
    /// Returns max y point.
    /// </summary>
    internal PointF BottomPoint
    {
        get
        {
            return PickMaxY(this.startPoint, this.endPoint);
        }
    }

    /// <summary>
    /// Returns min x point.
    /// </summary>
    internal PointF LeftPoint
    {
        get
        {
            return PickMinX(this.startPoint, this.endPoint);
        }
    }

    /// <summary>
    /// Returns max x point.
    /// </summary>
    internal PointF RightPoint
    {
        get
        {
            return PickMaxX(this.startPoint, this.endPoint);
        }
    }

    /// <summary>
    /// Returns the comparer that sorts lines from left to right.
    /// </summary>
    internal static IComparer LeftToRightComparer
    {
        get
        {
            return leftToRightComparer;
        }
    }

    /// <summary>
    /// Returns the comparer that sorts lines by their vertical position.
    /// </summary>
    internal static IComparer BottomToTopComparer
    {
        get
        {
            return bottomToTopComparer;
        }
    }

    /// <summary>
    /// Returns or sets pen width.
    /// </summary>
    internal float Width
    {
        get
        {
            return this.penWidthTolerance;
        }
        set
        {
            this.penWidthTolerance = value;
        }
    }

    #endregion

    #region sort

    /// <summary>
    /// Compare two lines by start x, then by top y.
    /// </summary>
    private class LeftToRightSorter : IComparer
    {
        public int Compare(object first, object second)
        {
            int num;
            LineSegment ref1 = first as LineSegment;
            LineSegment ref2 = second as LineSegment;
            if (AreEqual(ref1, null))
            {
                throw new ArgumentException(PdfNamedAction.DecryptString("學楲憯ࡱᥳ宵ࡷᥙ", 1));
            }
            if (AreEqual(ref2, null))
            {
                throw new ArgumentException(PdfNamedAction.DecryptString("學楲憯ࡱᥳ宵ࡷᥙ", 1));
            }
            else if (ref1.StartPoint.X != ref2.StartPoint.X)
            {
                num = ref1.StartPoint.X < ref2.StartPoint.X ? -1 : 1;
            }
            else if (ref1.TopPoint.Y < ref2.TopPoint.Y)
            {
                num = -1;
            }
            else if (ref1.TopPoint.Y > ref2.TopPoint.Y)
            {
                num = 1;
            }
            else
            {
                num = 0;
            }
            return num;
        }
    }

    /// <summary>
    /// Compare two lines by start y, then by left x.
    /// </summary>
    private class BottomToTopSorter : IComparer
    {
        public int Compare(object first, object second)
        {
            int num;
            LineSegment ref1 = first as LineSegment;
            LineSegment ref2 = second as LineSegment;
            if (AreEqual(ref1, null))
            {
                throw new ArgumentException(PdfNamedAction.DecryptString("學楲憯ࡱᥳ宵ࡷᥙ", 0));
            }
            if (AreEqual(ref2, null))
            {
                throw new ArgumentException(PdfNamedAction.DecryptString("學楲憯ࡱᥳ宵ࡷᥙ", 0));
            }
            else if (ref1.StartPoint.Y != ref2.StartPoint.Y)
            {
                num = ref1.StartPoint.Y < ref2.StartPoint.Y ? -1 : 1;
            }
            else if (ref1.LeftPoint.X < ref2.LeftPoint.X)
            {
                num = -1;
            }
            else if (ref1.LeftPoint.X > ref2.LeftPoint.X)
            {
                num = 1;
            }
            else
            {
                num = 0;
            }
            return num;
        }
    }

    #endregion
}
