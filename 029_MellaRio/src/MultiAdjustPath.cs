/*
 * Builds a nine-point polygon inside the given bounds from up to three adjustment values, each
 * read on a 0 to 21600 scale and turned into a share of the width or height. Missing values fall
 * back to fixed fractions. The derived lengths e, g and s come from those shares, and Shape.level
 * picks one of four mirrored layouts of the same outline.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class MultiAdjustPath : ShapeRenderer4
{
    internal MultiAdjustPath(Canvas canvas, float offsetX, float offsetY, Shape shape) : base(canvas, offsetX, offsetY, shape)
    {
    }

    internal override GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        float a = bounds.X;
        float b = bounds.Y;
        float c = bounds.Width;
        float d = bounds.Height;
        float e = 0f;
        float g = 0f;
        float i = 0f;
        float l = 0f;
        float n = 0f;
        float o = 0f;
        PointF[] t;
        GraphicsPath r;
        float s;
        // Three tokens are read by position with no code check: the first and second scale the
        // width, the third the height. With two tokens the first share is the fixed default; with
        // one token the second and third are.
        if (Shape.canvas.Adjustments.Count == 3)
        {
            l = c * (Convert.ToSingle(((PathToken) Shape.canvas.Adjustments[0]).Value) / 21600f);
            n = c * Convert.ToSingle(((PathToken) Shape.canvas.Adjustments[1]).Value) / 21600f;
            o = d * Convert.ToSingle(((PathToken) Shape.canvas.Adjustments[2]).Value) / 21600f;
        }
        else if (Shape.canvas.Adjustments.Count == 2)
        {
            l = c * 0.41351852f;
            n = c * Convert.ToSingle(((PathToken) Shape.canvas.Adjustments[0]).Value) / 21600f;
            o = d * Convert.ToSingle(((PathToken) Shape.canvas.Adjustments[1]).Value) / 21600f;
        }
        else if (Shape.canvas.Adjustments.Count == 1)
        {
            l = c * (Convert.ToSingle(((PathToken) Shape.canvas.Adjustments[0]).Value) / 21600f);
            n = c * 0.8565278f;
            o = d * 0.33185184f;
        }
        else
        {
            l = c * 0.41351852f;
            n = c * 0.8565278f;
            o = d * 0.33185184f;
        }
        // With the defaults on a 100 by 100 box: l = 41.35, n = 85.65 and o = 33.19, so e = 100 −
        // 41.35 − 2 × 14.35 = 29.95, g = 14.35 + 14.98 = 29.32, and s = 14.35, which equals c − n.
        // Because c − 2g reduces to l, the first point of level 1 always lies l from the left
        // edge.
        e = c - l - 2f * (c - n);
        g = c - n + e / 2f;
        i = o;
        r =
            new GraphicsPath();
        s =
            g - e / 2f;
        PointF[] array =
            t =
            new PointF[9];
        // Level 2 flips level 1 top to bottom, level 4 flips it left to right, and level 3 does
        // both; any other level leaves all nine points at (0, 0).
        switch (Shape.level)
        {
            case 1:
                // Points 0 to 2 span the pointed end from x = c − 2g to the right edge, with its
                // tip on the top edge. Points 3 to 8 trace a bar e thick that runs down from it to
                // the bottom and then left to the left edge.
                array[0] = new System.Drawing.PointF(a + (c - 2f * g), b + i);
                array[1] = new System.Drawing.PointF(a + (c - g), b);
                array[2] = new System.Drawing.PointF(a + c, b + i);
                array[3] = new System.Drawing.PointF(a + (c - s), b + i);
                array[4] = new System.Drawing.PointF(a + (c - s), b + d);
                array[5] = new System.Drawing.PointF(a, b + d);
                array[6] = new System.Drawing.PointF(a, b + (d - e));
                array[7] = new System.Drawing.PointF(a + (c - e - s), b + (d - e));
                array[8] = new System.Drawing.PointF(a + (c - e - s), b + i);
                break;
            case 3:
                array[0] = new System.Drawing.PointF(a + 2f * g, b + d - i);
                array[1] = new System.Drawing.PointF(a + g, b + d);
                array[2] = new System.Drawing.PointF(a, b + d - i);
                array[3] = new System.Drawing.PointF(a + s, b + d - i);
                array[4] = new System.Drawing.PointF(a + s, b);
                array[5] = new System.Drawing.PointF(a + c, b);
                array[6] = new System.Drawing.PointF(a + c, b + e);
                array[7] = new System.Drawing.PointF(a + e + s, b + e);
                array[8] = new System.Drawing.PointF(a + e + s, b + d - i);
                break;
            case 2:
                array[0] = new System.Drawing.PointF(a + (c - 2f * g), b + d - i);
                array[1] = new System.Drawing.PointF(a + (c - g), b + d);
                array[2] = new System.Drawing.PointF(a + c, b + d - i);
                array[3] = new System.Drawing.PointF(a + (c - s), b + d - i);
                array[4] = new System.Drawing.PointF(a + (c - s), b);
                array[5] = new System.Drawing.PointF(a, b);
                array[6] = new System.Drawing.PointF(a, b + e);
                array[7] = new System.Drawing.PointF(a + (c - e - s), b + e);
                array[8] = new System.Drawing.PointF(a + (c - e - s), b + d - i);
                break;
            case 4:
                array[0] = new System.Drawing.PointF(a + 2f * g, b + i);
                array[1] = new System.Drawing.PointF(a + g, b);
                array[2] = new System.Drawing.PointF(a, b + i);
                array[3] = new System.Drawing.PointF(a + s, b + i);
                array[4] = new System.Drawing.PointF(a + s, b + d);
                array[5] = new System.Drawing.PointF(a + c, b + d);
                array[6] = new System.Drawing.PointF(a + c, b + d - e);
                array[7] = new System.Drawing.PointF(a + e + s, b + d - e);
                array[8] = new System.Drawing.PointF(a + e + s, b + i);
                break;
        }
        r.AddPolygon(t);
        return r;
    }
}
