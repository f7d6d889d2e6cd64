using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Defines a set of helper methods for 2D geometry.
/// </summary>
internal partial class GeometryHelper3
{
    #region Fields

    /// <summary>
    /// Defines the default tolerance to delta errors.
    /// </summary>
    public const float Epsilon    = 1.0E-3f;

    #endregion

    #region Methods

    /// <summary>
    /// Gets the center of a rectangle.
    /// </summary>
    /// <param name="rect">Rectangle.</param>
    /// <returns>A point that specifies the center of a rectangle.</returns>
    static public PointF GetCenter(RectangleF rect)
    {
        return new PointF(rect.X + (rect.Width / 2), rect.Y + (rect.Height / 2));
    }

    /// <summary>
    /// Gets the four corners of a rectangle.
    /// </summary>
    /// <param name="rect">Rectangle.</param>
    /// <returns>An array of four points that specifies the corners of a rectangle.</returns>
    static public PointF[] GetCorners(RectangleF rect)
    {
        return new PointF[]
        {
            new PointF(rect.Left,  rect.Top),
            new PointF(rect.Right, rect.Top),
            new PointF(rect.Right, rect.Bottom),
            new PointF(rect.Left,  rect.Bottom)
        };
    }

    /// <summary>
    /// Gets the bounding rectangle of a rectangle rotated about its center.
    /// </summary>
    /// <param name="rect">Rectangle.</param>
    /// <param name="angle">The rotation angle.</param>
    /// <returns>The rectangle that bounds the rotated rectangle.</returns>
    static public RectangleF InflateRectangle(RectangleF rect, float angle)
    {
        return GetBoundingRectangle(GetRotatedCorners(rect, angle));
    }

    /// <summary>
    /// Creates rectangle for a set of points.
    /// </summary>
    /// <param name="points">An array of points.</param>
    /// <returns>Specifies the rectangle for a set of points.</returns>
    static public RectangleF GetBoundingRectangle(PointF[] points)
    {
        if ((points == null) || (points.Length == 0)) 
            return RectangleF.Empty;

        PointF p = points[0];
        float X1 = p.X;
        float X2 = X1;
        float Y1 = p.Y;
        float Y2 = Y1;

        for(int i = 0; i < points.Length; i++) 
        {
            p = points[i];
            if (p.X < X1)
                X1 = p.X;
            else if (p.X > X2)
                X2 = p.X;

            if (p.Y < Y1)
                Y1 = p.Y;
            else if (p.Y > Y2)
                Y2 = p.Y;
        }

        return new RectangleF(X1, Y1, X2 - X1, Y2 - Y1);
    }

    /// <summary>
    /// Rotates the corners of a rectangle about its center.
    /// </summary>
    /// <param name="rect">Rectangle.</param>
    /// <param name="angle">The rotation angle.</param>
    /// <returns>An array of points that describes the rotated rectangle.</returns>
    static public PointF[] GetRotatedCorners(RectangleF rect, float angle)
    {
        TransformMatrix3 matrix = new TransformMatrix3();

        matrix.ᜀ(angle, GetCenter(rect));

        PointF[] corners = GetCorners(rect);
        matrix.ᜀ(corners);

        return corners;
    }

    /// <summary>
    /// Rotates a point about the specified center.
    /// </summary>
    /// <param name="point">Point to rotate.</param>
    /// <param name="center">Center of the rotation.</param>
    /// <param name="angle">The rotation angle.</param>
    /// <returns>The rotated point.</returns>
    static public PointF RotatePoint(PointF point, PointF center, float angle)
    {
        TransformMatrix3 matrix = new TransformMatrix3();

        matrix.ᜀ(angle, center);

        return matrix.ᜀ(point);
    }

    /// <summary>
    /// Gets the rectangle that contains both specified rectangles.
    /// </summary>
    /// <param name="a">Rectangle.</param>
    /// <param name="b">Rectangle.</param>
    /// <returns>The rectangle that bounds both rectangles.</returns>
    static public RectangleF GetUnion(RectangleF a, RectangleF b)
    {
        PointF[] first = GetCorners(a);
        PointF[] second = GetCorners(b);

        return GetBoundingRectangle(new PointF[]
        {
            first[0], first[1], first[2], first[3],
            second[0], second[1], second[2], second[3]
        });
    }

    /// <summary>
    /// Gets the point at the given relative position within a rectangle.
    /// </summary>
    /// <param name="x">Relative horizontal position.</param>
    /// <param name="y">Relative vertical position.</param>
    /// <param name="rect">Rectangle.</param>
    /// <returns>The point within the rectangle.</returns>
    static public PointF GetPointAt(float x, float y, RectangleF rect)
    {
        return new PointF(x * rect.Width + rect.X, y * rect.Height + rect.Y);
    }

    /// <summary>
    /// Defines clockwise of the specified rectangle.
    /// </summary>
    /// <param name="points">An array of points which describes the rectangle.</param>
    /// <returns>True if the array of points specifies the rectangle clockwise; otherwise, false.</returns>
    static public bool IsClockwise(PointF[] points)
    {
        float area = 0;
        int i;

        switch (points.Length)
        {
            case 2:
                return (points[1].X - points[0].X < 0);

            default:
            {
                for (i = 0; i < points.Length; i++)
                {
                    if (i != (points.Length - 1))
                        area += points[i].X * points[i + 1].Y - points[i + 1].X * points[i].Y;
                    else
                        area += points[i].X * points[0].Y - points[0].X * points[i].Y;
                }
                return (area < 0);
            }
        }
    }

    /// <summary>
    /// Defines clockwise of the specified rectangle.
    /// </summary>
    /// <param name="points">An arraylist of points which describes the rectangle.</param>
    /// <returns>True if the arraylist of points specifies the rectangle clockwise; otherwise, false.</returns>
    static public bool IsClockwise(ArrayList points)
    {
        return IsClockwise((PointF[])points.ToArray(typeof(PointF)));
    }

    /// <summary>
    /// Estimates the distance between two points.
    /// </summary>
    /// <param name="a">Point.</param>
    /// <param name="b">Point.</param>
    /// <returns>Positive value which represents the distance between the specified points.</returns>
    static public float GetDistance(PointF a, PointF b)
    {
        return (float)Math.Sqrt(Square(a.X - b.X) + Square(a.Y - b.Y));
    }

    /// <summary>
    /// Estimates if the distance between the two specified points is less than the specified value.
    /// </summary>
    /// <param name="a">Point.</param>
    /// <param name="b">Point.</param>
    /// <param name="d">Distance.</param>
    /// <returns>True if the distance between the points is less than the specified value; otherwise, false.</returns>
    static public bool IsWithinDistance(PointF a, PointF b, float d)
    {
        return (GetDistance(a, b) < d);
    }

    /// <summary>
    /// Estimates if the distance between the two specified points is less than the tolerance.
    /// </summary>
    /// <param name="a">Point.</param>
    /// <param name="b">Point.</param>
    /// <returns>True if the distance between the points is less than the tolerance.</returns>
    static public bool AreEqualPoints(PointF a, PointF b)
    {
        return (GetDistance(a, b) < Epsilon);
    }

    /// <summary>
    /// Estimates if the specified values is less than the tolerance.
    /// </summary>
    /// <param name="a">A floating value.</param>
    /// <param name="b">A floating value.</param>
    /// <returns>True if the difference between the specified values is less than the tolerance.</returns>
    static public bool AreNearlyEqual(float a, float b)
    {
        return (Math.Abs(b - a) < Epsilon);
    }

    /// <summary>
    /// Estimates square of the given number.
    /// </summary>
    /// <param name="a">A number.</param>
    /// <returns>Returns a * a.</returns>
    static public float Square(float a)
    {
        return a * a;
    }

    /// <summary>
    /// Sums the measures of the specified items.
    /// </summary>
    /// <param name="items">An array of measurable items.</param>
    /// <returns>The sum of the measures.</returns>
    static public float SumMeasures(Measurable[] items)
    {
        float sum = 0.0f;

        for (int i = 0; i < items.Length; i++)
        {
            sum += items[i].ᜃ();
        }

        return sum;
    }

    #endregion
}
