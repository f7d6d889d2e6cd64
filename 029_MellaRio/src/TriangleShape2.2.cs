/*
 * Builds a closed three-sided GraphicsPath sized by the bounds. One vertex sits along the width at
 * a position set by the element's first parameter token, and SubShapeIndex decides whether that
 * vertex lies on the top or the bottom edge.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TriangleShape2 : ElementRenderer
{
    internal TriangleShape2(Canvas context, float initialX, float initialY, DiagramShape shape)
        : base(context, initialX, initialY, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] array = new PointF[3];
        float num;
        if (element.Parameters.Items.Count > 0)
        {
            // The first token is read in units of 1/21600 of the width, so width 200 and value
            // 5400 give 200*5400/21600 = 50. With no tokens, the vertex sits at half the width.
            num = bounds.Width * Convert.ToSingle(((PathToken)element.Parameters.Items[0]).Value) / 21600f;
        }
        else
        {
            num = bounds.Width / 2f;
        }
        // Indices 1 and 4 put that vertex on the top edge, with the base along the bottom; indices
        // 2 and 3 put it on the bottom edge. Any other index leaves all three points at (0,0).
        // Positions are offset by initialX and initialY, not by bounds.X and bounds.Y.
        switch (element.SubShapeIndex)
        {
            case 1:
                array[0] = new PointF(num + initialX, initialY);
                array[1] = new PointF(bounds.Width + initialX, bounds.Height + initialY);
                array[2] = new PointF(initialX, bounds.Height + initialY);
                break;
            case 2:
                array[0] = new PointF(initialX, initialY);
                array[1] = new PointF(bounds.Width + initialX, initialY);
                array[2] = new PointF(num + initialX, bounds.Height + initialY);
                break;
            case 3:
                array[0] = new PointF(initialX, initialY);
                array[1] = new PointF(bounds.Width + initialX, initialY);
                array[2] = new PointF(num + initialX, bounds.Height + initialY);
                break;
            case 4:
                array[0] = new PointF(num + initialX, initialY);
                array[1] = new PointF(bounds.Width + initialX, bounds.Height + initialY);
                array[2] = new PointF(initialX, bounds.Height + initialY);
                break;
        }
        graphicsPath.AddLine(array[0], array[1]);
        graphicsPath.AddLine(array[1], array[2]);
        graphicsPath.AddLine(array[2], array[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
