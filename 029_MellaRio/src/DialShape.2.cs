/*
 * Outlines a sixteen-point star for the shape renderer. The outer tips lie on the ellipse that
 * fills the bounds. The valleys between them lie on a smaller centred ellipse, sized from the
 * first cursor item or from a default when there is none.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DialShape : ShapeRenderer2
{
    internal DialShape(Canvas context, float left, float top, ShapeNode node)
        : base(context, left, top, node)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float depth;
        // Depth is the inner ellipse's vertical radius. An item value of 5400 gives 1 - 5400/10800
        // = 0.5, so depth is a quarter of the height.
        if (Item.Cursor.Items.Count <= 0)
        {
            depth = height / 2f * 0.7708333f;
        }
        else
        {
            depth = height / 2f * (1f - Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value) / 10800f);
        }
        float gap = bounds.Height / 2f - depth;
        float innerHeight = height - 2f * gap;
        // innerHeight reduces to 2 * depth, and innerWidth keeps the outer aspect ratio. For 200
        // by 100 bounds and depth 25, the inner ellipse is 100 by 50.
        float innerWidth = innerHeight * width / height;
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] array = new PointF[3];
        // Each pass adds two lines: from the tip at i * 22.5 degrees to the valley at the
        // half-step angle, then on to the next tip. Y is negated so the angles turn
        // counterclockwise on screen, and the int casts cut coordinates to whole numbers.
        for (int i = 0; i < 16; i++)
        {
            array[0] = new PointF((float)(int)(left + width / 2f + Math.Cos(AngleConverter2.DegreesToRadians(i * 22.5)) * width / 2.0), (float)(int)(top + height / 2f + -Math.Sin(AngleConverter2.DegreesToRadians(i * 22.5)) * height / 2.0));
            array[2] = new PointF((float)(int)(left + width / 2f + Math.Cos(AngleConverter2.DegreesToRadians((i + 1) * 22.5)) * width / 2.0), (float)(int)(top + height / 2f + -Math.Sin(AngleConverter2.DegreesToRadians((i + 1) * 22.5)) * height / 2.0));
            array[1] = new PointF((float)(int)(left + width / 2f + Math.Cos(AngleConverter2.DegreesToRadians(11.25 + i * 22.5)) * innerWidth / 2.0), (float)(int)(top + height / 2f + -Math.Sin(AngleConverter2.DegreesToRadians(11.25 + i * 22.5)) * innerHeight / 2.0));
            graphicsPath.AddLine(array[0], array[1]);
            graphicsPath.AddLine(array[1], array[2]);
        }
        return graphicsPath;
    }
}
