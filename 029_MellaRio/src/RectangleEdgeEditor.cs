/*
 * Expands a RectangleF just enough to cover a point, one axis at a time, never shrinking it.
 */
using System.Drawing;

internal struct RectangleEdgeEditor
{
    public static void SetLocation(ref RectangleF rect, PointF p)
    {
        SetLeft(ref rect, p.X);
        SetTop(ref rect, p.Y);
    }

    public static void SetLeft(ref RectangleF rect, float x)
    {
        if (x < rect.X)
        {
            // Width uses the old Right, so it must precede moving X; e.g. X=10, Width=5, x=4 gives
            // Width 11.
            rect.Width = rect.Right - x;
            rect.X = x;
        }
        else if (x > rect.Right)
        {
            rect.Width = x - rect.X;
        }
    }

    public static void SetTop(ref RectangleF rect, float y)
    {
        if (y < rect.Y)
        {
            rect.Height = rect.Bottom - y;
            rect.Y = y;
        }
        else if (y  > rect.Bottom)
        {
            rect.Height = y - rect.Y;
        }
    }
}
