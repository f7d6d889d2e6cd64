/*
 * Computes the smallest axis-aligned rectangle that covers the visited content. Each Visit
 * override passes corner or point coordinates to Include, which widens four running extremes, and
 * Bounds reads them, so every Visit call must come before Bounds is read.
 */
using System;
using System.Drawing;

internal class BoundsCalculator : ContentVisitor
{
    private float minX;

    private float maxX;

    private float minY;

    private float maxY;

    /// <summary>
    /// Stays false until the first Include, so the first box seeds the extremes instead of being
    /// merged with the default zeros, which would always pull the origin in.
    /// </summary>
    private bool hasBounds;

    public RectangleF Bounds
    {
        get
        {
            // If nothing was visited, this is an empty rectangle at the origin. For example,
            // Include(2,3,5,7) then Include(1,4,4,9) gives (1,3,4,6).
            return new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }
    }

    public override void Visit(TextElement element)
    {
        Include(element.GetLocation().X, element.GetLocation().Y, element.GetLocation().X + element.GetSize().Width, element.GetLocation().Y + element.GetSize().Height);
        base.Visit(element);
    }

    public override void Visit(PathElement element)
    {
        foreach (PointF point in element.GetPoints())
        {
            Include(point.X, point.Y, point.X, point.Y);
        }
        base.Visit(element);
    }

    /// <summary>
    /// Both control points are included, so the box encloses the curve but can be larger than it.
    /// </summary>
    public override void Visit(BezierCommand element)
    {
        BezierCurve2 curve = element.GetCurve();
        PointF point = curve.GetStartPoint();
        Include(point.X, point.Y, point.X, point.Y);
        BezierCurve2 endCurve = element.GetCurve();
        point = endCurve.GetEndPoint();
        Include(point.X, point.Y, point.X, point.Y);
        BezierCurve2 firstControlCurve = element.GetCurve();
        point = firstControlCurve.GetFirstControlPoint();
        Include(point.X, point.Y, point.X, point.Y);
        point = element.GetCurve().GetSecondControlPoint();
        Include(point.X, point.Y, point.X, point.Y);
        base.Visit(element);
    }

    private void Include(float left, float top, float right, float bottom)
    {
        if (!hasBounds)
        {
            minX = left;
            maxX = right;
            minY = top;
            maxY = bottom;
            hasBounds = true;
            return;
        }
        minX = Math.Min(minX, left);
        maxX = Math.Max(maxX, right);
        minY = Math.Min(minY, top);
        maxY = Math.Max(maxY, bottom);
    }
}
