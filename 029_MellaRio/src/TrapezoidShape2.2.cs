/*
 * Builds a four-sided path inside the given bounds, with its shorter side inset by num2 at both
 * ends; the caller receives the new GraphicsPath.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TrapezoidShape2 : ElementRenderer
{
    internal TrapezoidShape2(Canvas context, float x, float y, DiagramShape shape)
    : base(context, x, y, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;

        PointF[] array = new PointF[4];
        float num2 = 0.0f;

        if (element.ShapeData.Adjustments.Count > 0)
        {
            // The inset is the first adjustment taken as a fraction of 21600 of the width: 5400 on
            // width 100 gives 25. Without adjustments it is about a quarter of the width.
            num2 = bounds.Width * (Convert.ToSingle(((ShapeProperty)element.ShapeData.Adjustments[0]).Value()) / 21600f);
        }
        else
        {
            num2 = bounds.Width * 0.2549537f;
        }

        // Styles 1 and 4 narrow the bottom edge, and styles 2 and 3 narrow the top; any other
        // style leaves all four points at (0, 0).
        switch (element.ShapeStyle)
        {
            case 1:
            case 4:
                {
                    array[0] = new PointF(x, y);
                    array[1] = new PointF(x + width, y);
                    array[2] = new PointF(x + width - num2, y + height);
                    array[3] = new PointF(x + num2, y + height);
                    break;
                }
            case 2:
            case 3:
                {
                    array[0] = new PointF(x + num2, y);
                    array[1] = new PointF(x + width - num2, y);
                    array[2] = new PointF(x + width, y + height);
                    array[3] = new PointF(x, y + height);
                    break;
                }
        }

        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddPolygon(array);

        return graphicsPath;
    }
}
