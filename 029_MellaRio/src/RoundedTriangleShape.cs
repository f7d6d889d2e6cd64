/*
 * Builds a ten-pointed star outline whatever its name suggests: ten outer vertices on an ellipse
 * spanning the bounds alternate with ten inner vertices on a smaller concentric ellipse, whose
 * size comes from an inset fraction (first entry of ShapeContext.acwr.lop or 42533, over 100000).
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedTriangleShape : ShapeBase
{
    internal RoundedTriangleShape(Canvas context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float left;
        float top;
        float width;
        float height;
        float inset;
        float gap;
        float innerHeight;
        float innerWidth;
        GraphicsPath graphicsPath;
        PointF[] pointFArray;
        int num;
        left = bounds.X;
        top = bounds.Y;
        width = bounds.Width;
        height = bounds.Height;
        inset = 0f;
        if (ShapeContext.acwr != null && ShapeContext.acwr.lop.Count > 0)
        {
            // Both branches multiply by the height: when width > height the minimum is the height,
            // otherwise the maximum is.
            if (width > height)
            {
                inset = Math.Min(width, height) * Convert.ToSingle(ShapeContext.acwr.lop[0]) / 100000f;
            }
            else
            {
                inset = Math.Max(width, height) * Convert.ToSingle(ShapeContext.acwr.lop[0]) / 100000f;
            }
        }
        else
        {
            if (width > height)
            {
                inset = Math.Min(width, height) * 42533f / 100000f;
            }
            else
            {
                inset = Math.Max(width, height) * 42533f / 100000f;
            }
        }
        // The widest outer vertices sit at ±18°, reaching only cos 18° of the half-width; dividing
        // by cos 18° makes them span the original width, and the shift of left keeps the centre
        // fixed.
        width = (float)(width / Math.Cos(AngleConverter.ToRadians(18d)));
        gap = bounds.Height / 2f - inset;
        // This equals 2 × inset: height 100 with the default gives inset 42.533, gap 7.467 and
        // innerHeight 85.066.
        innerHeight = height - 2f * gap;
        innerWidth = innerHeight * width / height;
        left = (float)(left - width * (1d - Math.Cos(AngleConverter.ToRadians(18d))) / 2d);
        graphicsPath = new GraphicsPath();
        pointFArray = new PointF[3];
        // Each step links outer vertex num (18° + 36°·num), the inner vertex halfway on (36° +
        // 36°·num) and outer vertex num+1; the (int) casts truncate coordinates, and step 9 ends
        // back at 18°.
        for (num = 0; num < 10; num++)
        {
            pointFArray[0] = new PointF((float)(int)(left + width / 2f + Math.Cos(AngleConverter.ToRadians(18 + num * 36)) * width / 2d), (float)(int)(top + height / 2f + -Math.Sin(AngleConverter.ToRadians(18 + num * 36)) * height / 2d));
            pointFArray[2] = new PointF((float)(int)(left + width / 2f + Math.Cos(AngleConverter.ToRadians(18 + (num + 1) * 36)) * width / 2d), (float)(int)(top + height / 2f + -Math.Sin(AngleConverter.ToRadians(18 + (num + 1) * 36)) * height / 2d));
            pointFArray[1] = new PointF((float)(int)(left + width / 2f + Math.Cos(AngleConverter.ToRadians(36 + num * 36)) * innerWidth / 2d), (float)(int)(top + height / 2f + -Math.Sin(AngleConverter.ToRadians(36 + num * 36)) * innerHeight / 2d));
            graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
            graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
        }
        return graphicsPath;
    }
}
