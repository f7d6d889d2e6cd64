/*
 * Traces a seven-pointed star as fourteen connected lines. CreatePath takes the inner size from
 * the first adjustment and stretches the bounds to a scaled ellipse. It then alternates outer and
 * inner vertices around that ellipse, truncating each coordinate to a whole number.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SpokeShape : ShapeRenderer3
{
    internal SpokeShape(Canvas context, float startX, float startY, LayoutItem item) : base(context, startX, startY, item)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float inset;
        // Both branches pick the height. When width exceeds height the minimum is the height,
        // otherwise the maximum is.
        float size = width > height ? Math.Min(width, height) : Math.Max(width, height);
        if (Shape.placement == null || Shape.placement.Adjustments.Count <= 0)
        {
            inset = size * 35591f / 100000f;
        }
        else
        {
            inset = size * Convert.ToSingle(Shape.placement.Adjustments[0]) / 100000f;
        }

        // For 100 by 100 bounds the scaled height is 200 / (1 + 0.901), about 105.2, and the width
        // is 100 / 0.975, about 102.6. Left moves back by about 1.3 to keep the stretched width
        // centred, while top stays as given.
        height = (float)(2f * height / (1d + Math.Sin(AngleMath.ToRadians(64.28571428571429))));
        width = (float)(width / Math.Cos(AngleMath.ToRadians(12.857142857142858)));
        float innerOffset = bounds.Height / 2f - inset;
        // With the default inset of 35.591 the inner offset is 14.409. That makes the inner height
        // about 76.4 and the inner width about 74.5, keeping the outer aspect.
        float innerHeight = height - 2f * innerOffset;
        float innerWidth = innerHeight * width / height;
        left = (float)(left - width * (1d - Math.Cos(AngleMath.ToRadians(12.857142857142858))) / 2d);

        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[3];
        // The angles use integer division, so i = 3 gives 154 rather than 154.29. The last outer
        // point lands at 348, the same place as the first at -12, which brings the outline back to
        // its start. Y subtracts the sine because screen y grows downward.
        for (int i = 0; i < 7; i++)
        {
            points[0] = new PointF(
                (float)(int)(left + width / 2f + Math.Cos(AngleMath.ToRadians(-12 + i * 360 / 7)) * width / 2d),
                (float)(int)(top + height / 2f - Math.Sin(AngleMath.ToRadians(-12 + i * 360 / 7)) * height / 2d));
            points[2] = new PointF(
                (float)(int)(left + width / 2f + Math.Cos(AngleMath.ToRadians(-12 + (i + 1) * 360 / 7)) * width / 2d),
                (float)(int)(top + height / 2f - Math.Sin(AngleMath.ToRadians(-12 + (i + 1) * 360 / 7)) * height / 2d));
            points[1] = new PointF(
                (float)(int)(left + width / 2f + Math.Cos(AngleMath.ToRadians(12 + i * 360 / 7)) * innerWidth / 2d),
                (float)(int)(top + height / 2f - Math.Sin(AngleMath.ToRadians(12 + i * 360 / 7)) * innerHeight / 2d));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }
        return path;
    }
}
