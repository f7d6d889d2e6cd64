using System;
using System.Drawing;
using System.Collections;

/// <summary>
/// Calculates bounding rectangles of elements.
/// </summary>
internal class GeometryCalculator : GeometryCalculatorBase
{
    /// <summary>
    /// Calculates the element's bounding rectangle.
    /// </summary>
    /// <returns><see cref="System.Drawing.RectangleF"/> structure.</returns>
    public RectangleF GetBounds(Element2 element)
    {
        PointF[] points = new PointF[4];
        // Corners are rotated about the element's own transform before the extent is taken, so a
        // rotated element gets the axis-aligned box of its turned corners, not of its unrotated
        // rectangle.
        FillCorners(points, 0, element);
        return CalculateBounds(points);
    }

    /// <summary>
    /// Calculates the bounding rectangle of all listed elements.
    /// </summary>
    /// <returns><see cref="System.Drawing.RectangleF"/> structure.</returns>
    public RectangleF GetBoundsOf(ArrayList items)
    {
        // An empty list yields an empty rectangle at the origin instead of reaching the point
        // array.
        if (items.Count == 0)
            return new RectangleF();
        PointF[] points = ToPoints(items);
        return CalculateBounds(points);
    }

    /// <summary>
    /// Converts element bounds into array of points
    /// </summary>
    /// <param name="points">Array of points.</param>
    /// <param name="index">The start index.</param>
    /// <param name="element">Element whose bounds are converted.</param>
    private static void FillCorners(PointF[] points, int index, Element2 element)
    {
        // Corners go clockwise from the top-left: (X,Y), (X+W,Y), (X+W,Y+H), (X,Y+H); double
        // values are narrowed to float here.
        points[index] = new PointF((float)element.X(), (float)element.Y());
        points[index + 1] = new PointF((float)(element.X() + element.Width()), (float)element.Y());
        points[index + 2] = new PointF((float)(element.X() + element.Width()), (float)(element.Y() + element.Height()));
        points[index + 3] = new PointF((float)element.X(), (float)(element.Y() + element.Height()));
        TransformMatrix3 td = element.GetRotationTransform();
        // Only the four slots from index on are transformed, so earlier elements' corners in a
        // shared array stay as they are.
        td.TransformPoints(points, index, 4);
    }

    /// <summary>
    /// Convert elements into array of points
    /// </summary>
    /// <param name="items">Elements list.</param>
    /// <returns>Array of points.</returns>
    private PointF[] ToPoints(ArrayList items)
    {
        PointF[] v;
        int i;
        ElementHolder ann;
        int index;

        // Each element takes four consecutive slots; element i fills slots i*4 to i*4+3, so three
        // elements need twelve points.
        v = new PointF[items.Count * 4];
        for (i = 0; i < items.Count; i++)
        {
            // Every item must be an ElementHolder, or the cast throws.
            ann = (ElementHolder)items[i];
            index = i * 4;
            FillCorners(v, index, ann.GetElement());
        }

        return v;
    }

    /// <summary>
    /// Calculates bounds for points' array.
    /// </summary>
    /// <param name="points">Array of points.</param>
    /// <returns><see cref="System.Drawing.RectangleF"/> structure.</returns>
    private RectangleF CalculateBounds(PointF[] points)
    {
        float minX,maxX;
        float minY,maxY;

        if (points.Length == 0)
            return new RectangleF();

        // Seeding with the first point rather than float extremes keeps the box tight even when
        // all coordinates are negative.
        minX = points[0].X;
        maxX = points[0].X;
        minY = points[0].Y;
        maxY = points[0].Y;
        for (int i = 0; i < points.Length; i++)
        {
            PointF point = points[i];
            if (point.X < minX)
                minX = point.X;
            if (point.X > maxX)
                maxX = point.X;
            if (point.Y < minY)
                minY = point.Y;
            if (point.Y > maxY)
                maxY = point.Y;
        }

        // Corners (2,5) and (7,1) give a rectangle at (2,1) with width 5 and height 4.
        return new RectangleF(minX,minY, maxX - minX, maxY - minY);
    }
}
