/*
 * Traces a 32-pointed zigzag star. Its outer points lie on the ellipse that fills the bounds, and
 * its inner points lie on a smaller ellipse with the same proportions. The first adjustment value
 * sets how deep the points cut in.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class CircleSegmentPath : ElementRenderer
{
    internal CircleSegmentPath(Canvas A_0, float A_1, float A_2, DiagramShape A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF A_0)
    {
        float x = A_0.X;
        float y = A_0.Y;
        float width = A_0.Width;
        float height = A_0.Height;
        float num = 0f;
        if (element.Adjustments.Items.Count > 0)
        {
            // The value is in 1/10800 of the half-height. A value of 0 puts the inner points on
            // the outer ellipse, and 10800 pulls them to the center.
            num = height / 2f * (1f - Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[0]).GetValue()) / 10800f);
        }
        else
        {
            // The default matches a value of 2475. For a height of 100 it gives num = 38.54 and an
            // inner height of 77.08.
            num = height / 2f * 0.7708333f;
        }
        float num2 = A_0.Height / 2f - num;
        float num3 = height - 2f * num2;
        float num4 = num3 * width / height;
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] array = new PointF[3];
        // 32 steps of 11.25 degrees make a full turn. Each inner point lies 5.625 degrees past its
        // step, halfway between its outer neighbours. Sine is negated because screen y grows
        // downward, and the lines join into one open figure.
        for (int i = 0; i < 32; i++)
        {
            array[0] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter.ToRadians((double)i * 11.25)) * (double)width / 2.0), (float)(int)(y + height / 2f + -Math.Sin(AngleConverter.ToRadians((double)i * 11.25)) * (double)height / 2.0));
            array[2] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter.ToRadians((double)(i + 1) * 11.25)) * (double)width / 2.0), (float)(int)(y + height / 2f + -Math.Sin(AngleConverter.ToRadians((double)(i + 1) * 11.25)) * (double)height / 2.0));
            array[1] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter.ToRadians(5.625 + (double)i * 11.25)) * (double)num4 / 2.0), (float)(int)(y + height / 2f + -Math.Sin(AngleConverter.ToRadians(5.625 + (double)i * 11.25)) * (double)num3 / 2.0));
            graphicsPath.AddLine(array[0], array[1]);
            graphicsPath.AddLine(array[1], array[2]);
        }
        return graphicsPath;
    }
}
