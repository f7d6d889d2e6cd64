using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Represents a straight line element
/// </summary>
internal class LineSegment2 : GraphicElement
{
    private const float Epsilon = 0.01f;
    private PointF start;
    private PointF end;
    private Color color;
    private float width = Epsilon;
    private static readonly IComparer yComparer;
    private static readonly IComparer xComparer;

    /// <summary>
    /// Creates a line from the specified record
    /// </summary>
    /// <param name="objrecord">The record that describes the line</param>
    internal LineSegment2(AxisShapeGroup objrecord)
    {
        if (objrecord.igz().ygh().rcq() == spr2183.igr)
        {
            color = ColorMapper.wba(((ColorSpaceInfo) objrecord.igz().ygh()).aahw());
        }

        width = objrecord.igz().yga();

        PathFigure2 regionPath = objrecord.igo(0) as PathFigure2;
        PointCollection element = regionPath.igo(0) as PointCollection;
        if (element != null && element.acry().Count == 2)
        {
            start = (PointF) element.acry()[0];
            end = (PointF) element.acry()[1];
        }
    }

    /// <summary>
    /// Initializes a new instance of the line class
    /// </summary>
    /// <param name="start">start point of the line</param>
    /// <param name="end">end point of the line</param>
    internal LineSegment2(PointF start, PointF end)
    {
        this.start = start;
        this.end = end;
        this.color = Color.Empty;
    }

    /// <summary>
    /// Determines whether the specified System.Object is equal to the current line
    /// </summary>
    /// <param name="obj">Object will be compared</param>
    /// <returns>true if the specified System.Object is equal to the current line; otherwise, false</returns>
    public override bool Equals(object obj)
    {
        bool result = false;
        LineSegment2 b = obj as LineSegment2;

        if (Inequality(b, null))
        {
            float epsilon = Math.Max(this.LineWidth(), b.LineWidth());

            result =
                (
                    AreEqual(this.StartPoint(), b.StartPoint(), epsilon)
                    && AreEqual(EndPoint(), b.EndPoint(), epsilon)
                )
                ||
                (
                    AreEqual(EndPoint(), b.StartPoint(), epsilon)
                    && AreEqual(this.StartPoint(), b.EndPoint(), epsilon)
                );

            result &= LineColor() == b.LineColor();
        }

        return result;
    }

    /// <summary>
    /// Checks whether the specified lines are equal.
    /// </summary>
    /// <param name="a">The first line.</param>
    /// <param name="b">The second line.</param>
    /// <returns>true if both lines are equal or both are null; otherwise, false.</returns>
    public static bool Equality(LineSegment2 a, LineSegment2 b)
    {
        if (a as LineSegment2 != null)
        {
            return a.Equals(b);
        }
        else
        {
            return b == null;
        }
    }

    /// <summary>
    /// Checks whether the specified lines are not equal
    /// </summary>
    /// <param name="a">The first line</param>
    /// <param name="b">The second line</param>
    /// <returns>true if the lines are not equal; otherwise, false</returns>
    public static bool Inequality(LineSegment2 a, LineSegment2 b)
    {
        return !(Equality(a, b));
    }

    /// <summary>
    /// Returns the hash code for this instance
    /// </summary>
    /// <returns>The hash code of the end points and the color</returns>
    public override int GetHashCode()
    {
        return start.GetHashCode()
               ^ end.GetHashCode()
               ^ color.GetHashCode();
    }

    /// <summary>
    /// Paints this instance
    /// </summary>
    /// <param name="graphics">Graphics object that instantiates this instance</param>
    /// <param name="offset">Offset point that sets a relative position for painting</param>
    internal override void Draw(Graphics graphics, PointF offset)
    {
        using (Pen pen = new Pen(this.LineColor(), this.LineWidth()))
        {
            PointF start = new PointF(
                this.StartPoint().X - offset.X,
                this.StartPoint().Y - offset.Y);
            PointF end = new PointF(
                this.EndPoint().X - offset.X,
                this.EndPoint().Y - offset.Y);

            graphics.DrawLine(pen, start, end);
        }
    }

    /// <summary>
    /// Checks whether the current line crosses the specified line
    /// </summary>
    /// <param name="b">The specific instance</param>
    /// <returns>True if the current Line crosses the specific Line</returns>
    internal bool Crosses(LineSegment2 b)
    {
        PointF crosspoint;
        return Crosses(b, out crosspoint);
    }

    /// <summary>
    /// Checks whether the current line is on the specified rectangle
    /// </summary>
    /// <param name="rect">The specified rectangle</param>
    /// <returns>Returns true if the current Line is on the specified rectangle; otherwise, false</returns>
    internal bool IntersectsWith(RectangleF rect)
    {
        RectangleF intersect = RectangleF.Intersect(rect, this.GetBounds());
        return (intersect.Width != 0) || (intersect.Height != 0);
    }

    /// <summary>
    /// Gets a rectangle that contains the current line.
    /// </summary>
    /// <returns>The bounds of the line widened by half the line width</returns>
    internal RectangleF GetBounds()
    {
        float halfpenWidth = this.LineWidth() / 2;
        PointF location = this.LeftPoint();
        return RectangleF.FromLTRB(
            location.X - halfpenWidth,
            this.TopPoint().Y - halfpenWidth,
            this.RightPoint().X + halfpenWidth,
            this.BottomPoint().Y + halfpenWidth);
    }

    /// <summary>
    /// Checks whether the specified point lies on the axis of the current line.
    /// </summary>
    /// <param name="point">The specified point</param>
    /// <returns>True if the point lies on the line within its width; otherwise, false</returns>
    internal bool IsOnLine(PointF point)
    {
        if (IsVertical())
        {
            return AreEqual(point.X, EndPoint().X, width);
        }
        else
        {
            return AreEqual(point.Y, EndPoint().Y, width);
        }
    }

    /// <summary>
    /// Swaps the start and end points of the current line
    /// </summary>
    internal void SwapEnds()
    {
        PointF t = start;
        start = end;
        end = t;
    }

    /// <summary>
    /// Merges two lines that run in the same direction.
    /// </summary>
    /// <param name="A">The first line to merge.</param>
    /// <param name="B">The second line to merge.</param>
    /// <returns>Returns a new line that covers both lines.</returns>
    internal static LineSegment2 Merge(LineSegment2 A, LineSegment2 B)
    {
        LineSegment2 line;

        if (A.IsVertical() && B.IsVertical())
        {
            float top = Math.Min(A.TopPoint().Y, B.TopPoint().Y);
            float bottom = Math.Max(A.BottomPoint().Y, B.BottomPoint().Y);
            line = new LineSegment2(
                new PointF(A.StartPoint().X, top),
                new PointF(A.StartPoint().X, bottom));
        }
        else
        {
            if (!A.IsHorizontal() || !B.IsHorizontal())
            {
                throw new ArgumentException("Line A along the y-axis of the Spr");
            }

            float left = Math.Min(A.LeftPoint().X, B.LeftPoint().X);
            float right = Math.Max(A.RightPoint().X, B.RightPoint().X);
            line = new LineSegment2(
                new PointF(left, A.StartPoint().Y),
                new PointF(right, A.StartPoint().Y));
        }

        line.SetLineWidth(Math.Max(A.LineWidth(), B.LineWidth()));
        line.hqo(Math.Min(A.hqn(), B.hqn()));
        line.SetLineColor(A.LineColor());
        return line;
    }

    /// <summary>
    /// Checks whether the specified record describes a single line.
    /// </summary>
    /// <param name="objrecord">The record to check</param>
    /// <returns>True if a line can be created from the record; otherwise, false</returns>
    internal static bool IsLineRecord(AxisShapeGroup objrecord)
    {
        return objrecord.iha() == null
               && objrecord.igz() != null
               && objrecord.ihd() == false
               && objrecord.igp() == 1
               && objrecord.igo(0) is PathFigure2
               && ((PathFigure2) objrecord.igo(0)).igo(0) is PointCollection
               && ((PointCollection) ((PathFigure2) objrecord.igo(0)).igo(0)).acry().Count == 2;
    }

    /// <summary>
    /// Crosses with specified Line
    /// </summary>
    /// <param name="s">The specified Line</param>
    /// <param name="crosspoint">coordinates of the crossing point</param>
    /// <returns>True if the current Line crosses the specified Line</returns>
    internal bool Crosses(LineSegment2 s, out PointF crosspoint)
    {
        bool crosses = false;
        crosspoint = PointF.Empty;

        float epsilon = this.LineWidth() + s.LineWidth();

        if (this.IsHorizontal())
        {
            if (s.IsVertical())
            {
                // s is vertical line
                crosses =
                    this.StartPoint().Y >= s.TopPoint().Y - epsilon &&
                    this.StartPoint().Y <= s.BottomPoint().Y + epsilon &&
                    s.StartPoint().X >= this.LeftPoint().X - epsilon &&
                    s.StartPoint().X <= this.RightPoint().X + epsilon;

                if (crosses)
                {
                    crosspoint = new PointF(
                        s.StartPoint().X,
                        this.StartPoint().Y);
                }
            }
            else if (s.IsHorizontal())
            {
                // s is horizontal line
                crosses = ElementComparer.anjd(this.LeftPoint(), s.RightPoint()) <= epsilon;
                if (crosses)
                {
                    crosspoint = this.LeftPoint();
                }
                else
                {
                    crosses = ElementComparer.anjd(this.RightPoint(), s.LeftPoint()) <= epsilon;
                    crosspoint = this.RightPoint();
                }
            }
        }
        else if (this.IsVertical())
        {
            if (s.IsHorizontal())
            {
                // s is horizontal line
                crosses =
                    s.StartPoint().Y >= this.TopPoint().Y - epsilon &&
                    s.StartPoint().Y <= this.BottomPoint().Y + epsilon &&
                    this.StartPoint().X >= s.LeftPoint().X - epsilon &&
                    this.StartPoint().X <= s.RightPoint().X + epsilon;

                if (crosses)
                {
                    crosspoint = new PointF(
                        this.StartPoint().X,
                        s.StartPoint().Y);
                }
            }
            else if (s.IsVertical())
            {
                // s is vertical line
                crosses = ElementComparer.anjd(this.TopPoint(), s.BottomPoint()) <= epsilon;
                if (crosses)
                {
                    crosspoint = this.TopPoint();
                }
                else
                {
                    crosses = ElementComparer.anjd(this.BottomPoint(), s.TopPoint()) <= epsilon;
                    crosspoint = this.BottomPoint();
                }
            }
        }

        return crosses;
    }

    /// <summary>
    /// Checks if the specified points are equal within the tolerance.
    /// </summary>
    /// <param name="A">The first PointF.</param>
    /// <param name="B">The second PointF.</param>
    /// <param name="epsilon">The tolerance value used to check if the numbers are equal.</param>
    /// <returns>Returns true if both coordinates of the points are equal; otherwise, false.</returns>
    internal static bool AreEqual(PointF A, PointF B, float epsilon)
    {
        return
            AreEqual(A.X, B.X, epsilon) &&
            AreEqual(A.Y, B.Y, epsilon);
    }

    /// <summary>
    /// Checks if the specified values are equal.
    /// </summary>
    /// <param name="a">The first number.</param>
    /// <param name="b">The second number.</param>
    /// <returns>Returns true if the specified numbers are equal; otherwise, false.</returns>
    internal static bool AreEqual(float a, float b)
    {
        return AreEqual(a, b, Epsilon);
    }

    /// <summary>
    /// Checks if the specified values are equal
    /// </summary>
    /// <param name="a">The first number</param>
    /// <param name="b">The second number</param>
    /// <param name="epsilon">The tolerance value used to check if the numbers are equal.</param>
    /// <returns>Returns true if the specified numbers are equal; otherwise, false.</returns>
    internal static bool AreEqual(float a, float b, float epsilon)
    {
        return ElementComparer.anjc(a, b, epsilon);
    }

    /// <summary>
    /// Checks if the points lie on the same vertical line
    /// </summary>
    /// <param name="A">The first PointF</param>
    /// <param name="B">The second PointF</param>
    /// <returns>Returns true if the points share the X coordinate but not the Y coordinate; otherwise, false.</returns>
    internal static bool IsVerticalPair(PointF A, PointF B)
    {
        return AreEqual(A.X, B.X)
               && !AreEqual(A.Y, B.Y);
    }

    /// <summary>
    /// Checks if the points are in the same Y plane
    /// </summary>
    /// <param name="A">The first PointF</param>
    /// <param name="B">The second PointF</param>
    /// <returns>Returns true if the points share the Y coordinate but not the X coordinate; otherwise, false.</returns>
    internal static bool IsHorizontalPair(PointF A, PointF B)
    {
        return AreEqual(A.Y, B.Y)
               && !AreEqual(A.X, B.X);
    }

    /// <summary>
    /// Gets the upper point of the specified PointF
    /// </summary>
    /// <param name="pt1">The first PointF</param>
    /// <param name="pt2">The second PointF</param>
    /// <returns>Returns the upper point of the specified PointF</returns>
    internal static PointF MinYPoint(PointF pt1, PointF pt2)
    {
        if (pt1.Y < pt2.Y)
        {
            return pt1;
        }
        else
        {
            return pt2;
        }
    }

    /// <summary>
    /// Gets the lower point of the specified PointF.
    /// </summary>
    /// <param name="pt1">The first PointF.</param>
    /// <param name="pt2">The second PointF.</param>
    /// <returns>Returns the lower point of the specified PointF.</returns>
    internal static PointF MaxYPoint(PointF pt1, PointF pt2)
    {
        if (pt2.Y > pt1.Y)
        {
            return pt2;
        }
        else
        {
            return pt1;
        }
    }

    /// <summary>
    /// Gets the left point of the specified PointF
    /// </summary>
    /// <param name="pt1">The first PointF</param>
    /// <param name="pt2">The second PointF</param>
    /// <returns>Returns the left point of the specified PointF</returns>
    internal static PointF MinXPoint(PointF pt1, PointF pt2)
    {
        if (pt2.X < pt1.X)
        {
            return pt2;
        }
        else
        {
            return pt1;
        }
    }

    /// <summary>
    /// Gets the right point of the specified PointF.
    /// </summary>
    /// <param name="pt1">The first PointF.</param>
    /// <param name="pt2">The second PointF.</param>
    /// <returns>Returns the right point of the specified PointF.</returns>
    internal static PointF MaxXPoint(PointF pt1, PointF pt2)
    {
        if (pt1.X > pt2.X)
        {
            return pt1;
        }
        else
        {
            return pt2;
        }
    }

    /// <summary>
    /// Gets the color of the line that is used when drawing
    /// </summary>
    internal Color LineColor()
    {
        return color;
    }
    /// <summary>
    /// Sets the color of the line
    /// </summary>
    /// <param name="value">The new color</param>
    internal void SetLineColor(Color value)
    {
        this.color = value;
    }

    /// <summary>
    /// Gets the start point of the current line
    /// </summary>
    internal PointF StartPoint()
    {
        return this.start;
    }

    /// <summary>
    /// Gets the end point of the current line
    /// </summary>
    internal PointF EndPoint()
    {
        return this.end;
    }

    /// <summary>
    /// Checks whether the current line is Y direction
    /// </summary>
    internal bool IsVertical()
    {
        return IsVerticalPair(start, end);
    }

    /// <summary>
    /// Checks whether the current line is X direction
    /// </summary>
    internal bool IsHorizontal()
    {
        return IsHorizontalPair(start, end);
    }

    /// <summary>
    /// Gets the top position of the current line.
    /// </summary>
    internal PointF TopPoint()
    {
        return MinYPoint(start, end);
    }

    /// <summary>
    /// Gets the bottom position of the current line
    /// </summary>
    internal PointF BottomPoint()
    {
        return MaxYPoint(start, end);
    }

    /// <summary>
    /// Gets the left position of the current line
    /// </summary>
    internal PointF LeftPoint()
    {
        return MinXPoint(start, end);
    }

    /// <summary>
    /// Gets the right position of the current line
    /// </summary>
    internal PointF RightPoint()
    {
        return MaxXPoint(start, end);
    }

    /// <summary>
    /// Gets the comparer that orders lines by start X, then by top Y
    /// </summary>
    internal static IComparer YComparer()
    {
        return yComparer;
    }

    /// <summary>
    /// Gets the comparer that orders lines by start Y, then by left X
    /// </summary>
    internal static IComparer XComparer()
    {
        return xComparer;
    }

    /// <summary>
    /// Gets the width of the current line
    /// </summary>
    internal float LineWidth()
    {
        return this.width;
    }

    /// <summary>
    /// Sets the width of the current line
    /// </summary>
    /// <param name="width">The width of the line.</param>
    internal void SetLineWidth(float width)
    {
        this.width = width;
    }
    static LineSegment2()
    {
        yComparer = new LineSegment2.YOrderComparer();
        xComparer = new LineSegment2.XOrderComparer();
    }
    private class YOrderComparer : IComparer
    {
        /// <summary>
        /// Compares two lines by the X coordinate of their start points, then by the Y coordinate of their top points.
        /// </summary>
        /// <param name="x">The first object.</param>
        /// <param name="y">The second object.</param>
        /// <returns>
        /// Returns a value less than zero if x comes before y,
        /// a value greater than zero if x comes after y,
        /// and zero if the two lines have the same position.
        /// </returns>
        public int Compare(object x, object y)
        {
            LineSegment2 Line1 = x as LineSegment2;
            LineSegment2 line = y as LineSegment2;
            if (LineSegment2.Equality(Line1, null) || LineSegment2.Equality(line, null))
            {
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 10));
            }
            if (Line1.StartPoint().X != line.StartPoint().X)
            {
                if (Line1.StartPoint().X < line.StartPoint().X)
                {
                    return -1;
                }
                return 1;
            }
            if (Line1.TopPoint().Y < line.TopPoint().Y)
            {
                return -1;
            }
            if (Line1.TopPoint().Y > line.TopPoint().Y)
            {
                return 1;
            }
            return 0;
        }
    }
    private class XOrderComparer : IComparer
    {
        /// <summary>
        /// Compares two lines by the Y coordinate of their start points, then by the X coordinate of their left points.
        /// </summary>
        /// <param name="x">The first object.</param>
        /// <param name="y">The second object.</param>
        /// <returns>
        /// Returns a value less than zero if x comes before y,
        /// a value greater than zero if x comes after y,
        /// and zero if the two lines have the same position.
        /// </returns>
        public int Compare(object x, object y)
        {
            LineSegment2 Line1 = x as LineSegment2;
            LineSegment2 line = y as LineSegment2;
            if (LineSegment2.Equality(Line1, null) || LineSegment2.Equality(line, null))
            {
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 0));
            }
            if (Line1.StartPoint().Y != line.StartPoint().Y)
            {
                if (Line1.StartPoint().Y < line.StartPoint().Y)
                {
                    return -1;
                }
                return 1;
            }
            if (Line1.LeftPoint().X < line.LeftPoint().X)
            {
                return -1;
            }
            if (Line1.LeftPoint().X > line.LeftPoint().X)
            {
                return 1;
            }
            return 0;
        }
    }
}
