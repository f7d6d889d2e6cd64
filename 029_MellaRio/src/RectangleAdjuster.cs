/*
 * Grows a rectangle in place to cover a point, moving only the edge on the point's side.
 */
using System.Drawing;

internal struct RectangleAdjuster
{
    public static void IncludePoint(ref RectangleF rect, PointF point)
    {
        RectangleAdjuster.MoveHorizontalEdge(ref rect, point.X);
        RectangleAdjuster.MoveVerticalEdge(ref rect, point.Y);
    }

    public static void MoveHorizontalEdge(ref RectangleF rect, float x)
    {
        if (x < rect.X)
        {
            // Width is taken from the old Right before X moves: X=10, Width=5, x=4 gives Width 11,
            // X 4, and Right stays 15.
            rect.Width = rect.Right - x;
            rect.X = x;
        }
        else if (x > rect.Right)
        {
            rect.Width = x - rect.X;
        }
    }

    public static void MoveVerticalEdge(ref RectangleF rect, float y)
    {
        if (y < rect.Y)
        {
            rect.Height = rect.Bottom - y;
            rect.Y = y;
        }
        else if (y > rect.Bottom)
        {
            rect.Height = y - rect.Y;
        }
    }
}
