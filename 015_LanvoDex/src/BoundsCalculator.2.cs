/*
 * Finds the axis-aligned rectangle that encloses one canvas, or all the canvases of a list of
 * elements, after each canvas's transform is applied. Each canvas adds four corners to a shared
 * point array, four slots per canvas. The corners are then transformed in place, and ComputeBounds
 * takes the minimum and maximum X and Y over all points. An empty list or an empty array gives a
 * default, zero-sized rectangle.
 */
using System.Collections;
using System.Drawing;

internal class BoundsCalculator : agd
{
    public RectangleF GetBounds(PageCanvas canvas)
    {
        PointF[] array = new PointF[4];
        FillCorners(array, 0, canvas);
        return ComputeBounds(array);
    }

    public RectangleF GetBounds(ArrayList elements)
    {
        if (elements.Count != 0)
        {
            PointF[] array = CollectCorners(elements);
            return ComputeBounds(array);
        }
        return default(RectangleF);
    }

    private static void FillCorners(PointF[] points, int startIndex, PageCanvas canvas)
    {
        // Corners run from the rjf()/rjg() origin, adding ᜐ() to X and rje() to Y. The transform
        // is applied only after all four are set.
        points[startIndex] = new PointF((float)canvas.rjf(), (float)canvas.rjg());
        points[startIndex + 1] = new PointF((float)(canvas.rjf() + canvas.ᜐ()), (float)canvas.rjg());
        points[startIndex + 2] = new PointF((float)(canvas.rjf() + canvas.ᜐ()), (float)(canvas.rjg() + canvas.rje()));
        points[startIndex + 3] = new PointF((float)canvas.rjf(), (float)(canvas.rjg() + canvas.rje()));
        TransformMatrix2 transform = canvas.__n01485efd6a05ab365aec7ee8();
        transform.ᜀ(points, startIndex, 4);
    }

    private PointF[] CollectCorners(ArrayList elements)
    {
        PointF[] array = new PointF[elements.Count * 4];
        for (int i = 0; i < elements.Count; i++)
        {
            // Every entry must be a ChartElement3, or the cast throws.
            ChartElement3 element = (ChartElement3)elements[i];
            int startIndex = i * 4;
            FillCorners(array, startIndex, element.ᜁ());
        }
        return array;
    }

    private RectangleF ComputeBounds(PointF[] points)
    {
        if (points.Length == 0)
        {
            return default(RectangleF);
        }
        float minX = points[0].X;
        float maxX = points[0].X;
        float minY = points[0].Y;
        float maxY = points[0].Y;
        // Seeding with the first point means a point can't be both below the minimum and above the
        // maximum, so else-if skips no case.
        for (int i = 0; i < points.Length; i++)
        {
            PointF pointF = points[i];
            if (pointF.X < minX)
            {
                minX = pointF.X;
            }
            else if (pointF.X > maxX)
            {
                maxX = pointF.X;
            }
            if (pointF.Y < minY)
            {
                minY = pointF.Y;
            }
            else if (pointF.Y > maxY)
            {
                maxY = pointF.Y;
            }
        }
        // For example, the corners (2,5), (8,5), (8,9) and (2,9) give (2, 5, 6, 4).
        return new RectangleF(minX, minY, maxX - minX, maxY - minY);
    }
}
