/*
 * Builds the outline of a block arrow that fits a rectangle and points right or left. CreatePath
 * first works out two sizes from up to two parameter tokens, whose values are on a 0–21600 scale
 * of the bounds, or from built-in fractions. It then picks one of three outlines. Both sizes
 * collapsed gives a bare head triangle. A zero-thickness shaft that spans the full width gives an
 * open set of lines. Anything else gives the usual seven-point arrow. SubShapeIndex chooses the
 * direction and must be 1–4 for the seven-point arrow to get vertices.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Web;

class ArrowShape4 : ElementRenderer
{
    internal ArrowShape4(Canvas context, 
        float x, float y, 
        DiagramShape shape)
        : base(context, x, y, shape)
    {
    }

    /// <summary>
    /// Returns a new path in the coordinates of bounds. It reads the element's Parameters and
    /// SubShapeIndex.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        // a is the shaft thickness and b is the shaft length, which is also the distance from the
        // tail edge to the base of the head.
        float a = 1f;
        float b = 1f;
        PointF[] vertexes = new PointF[7];
        GraphicsPath graphicsPath = new GraphicsPath();
        int count = element.Parameters.Items.Count;

        switch (count)
        {
            case 1:
                // With a single token, code 327 means the value sets the shaft length. Any other
                // code means it sets the shaft's inset from the top and bottom edges.
                if (((PathToken)element.Parameters.Items[0]).Code != 327)
                {
                    b = bounds.Width * 0.74703705f;
                    // The inset is taken off both edges. For example, value 5400 on a height of 60
                    // gives an inset of 15, so a = 60 - 30 = 30.
                    a = bounds.Height - 2 * (Convert.ToSingle(((PathToken)element.Parameters.Items[0]).Value) / 21600f * bounds.Height);
                }
                else
                {
                    b = Convert.ToSingle(((PathToken)element.Parameters.Items[0]).Value) / 21600f * bounds.Width;
                    a = bounds.Height - 2 * (bounds.Height * 0.2336574f);
                }
                break;
            case 2:
                // With two tokens the codes are not checked. The first always gives the length and
                // the second always gives the inset.
                b = Convert.ToSingle(((PathToken)element.Parameters.Items[0]).Value) / 21600f * bounds.Width;
                a = bounds.Height - 2 * (Convert.ToSingle(((PathToken)element.Parameters.Items[1]).Value) / 21600f * bounds.Height);
                break;
            default:
                // Default example for 100×60: a = 60 - 2·14.02 ≈ 31.96 and b ≈ 74.70.
                a = bounds.Height - 2 * (bounds.Height * 0.2336574f);
                b = bounds.Width * 0.74703705f;
                break;
        }

        // Indexes 3 and 4 point left. Every other index counts as pointing right in the two
        // collapsed cases.
        bool toLeft = element.SubShapeIndex == 3 || element.SubShapeIndex == 4;
        // A shaft with no thickness that runs the full width. The path is a line from the tail
        // side's middle to the far edge's middle plus a vertical line along that edge, left open
        // with no CloseFigure.
        if (a <= 0f && b == bounds.Width)
        {
            float edge = toLeft ? bounds.Left : bounds.Width + bounds.Left;
            vertexes[0] = new PointF(toLeft ? bounds.Width + bounds.Left : bounds.Left, bounds.Height / 2 + bounds.Top);
            vertexes[1] = new PointF(edge, bounds.Top);
            vertexes[2] = new PointF(edge, bounds.Height / 2 + bounds.Top);
            vertexes[3] = new PointF(edge, bounds.Height + bounds.Top);

            graphicsPath.AddLine(vertexes[0], vertexes[2]);
            graphicsPath.AddLine(vertexes[1], vertexes[2]);
            graphicsPath.AddLine(vertexes[2], vertexes[3]);
            return graphicsPath;
        }

        // When both the thickness and the length are zero or less, the result is a closed triangle
        // spanning the whole bounds, with its tip at the middle of the pointing side.
        if (a <= 0f && b <= 0f)
        {
            //Only the arrow head is left.
            vertexes[0] = new PointF(toLeft ? bounds.Width + bounds.Left : bounds.Left, bounds.Top);
            vertexes[1] = new PointF(toLeft ? bounds.Left : bounds.Width + bounds.Left, bounds.Height / 2 + bounds.Top);
            vertexes[2] = new PointF(toLeft ? bounds.Width + bounds.Left : bounds.Left, bounds.Height + bounds.Top);

            graphicsPath.AddLine(vertexes[0], vertexes[1]);
            graphicsPath.AddLine(vertexes[1], vertexes[2]);
            graphicsPath.AddLine(vertexes[2], vertexes[0]);
            return graphicsPath;
        }

        // An index outside 1–4 leaves all seven vertices at (0,0).
        switch (element.SubShapeIndex)
        {
            case 1:
            case 2:
                //Arrow to right.
                vertexes[0] = new PointF(bounds.Left, (bounds.Height - a) / 2 + bounds.Top);
                vertexes[1] = new PointF(b + bounds.Left, (bounds.Height - a) / 2 + bounds.Top);
                vertexes[2] = new PointF(b + bounds.Left, bounds.Top);
                vertexes[3] = new PointF(bounds.Width + bounds.Left, bounds.Height / 2 + bounds.Top);
                vertexes[4] = new PointF(b + bounds.Left, bounds.Height + bounds.Top);
                vertexes[5] = new PointF(b + bounds.Left, bounds.Height - (bounds.Height - a) / 2 + bounds.Top);
                vertexes[6] = new PointF(bounds.Left, bounds.Height - (bounds.Height - a) / 2 + bounds.Top);
                break;
            case 3:
            case 4:
                //Arrow to left.
                vertexes[0] = new PointF(bounds.Left, bounds.Height / 2 + bounds.Top);
                // For a left arrow, b is still the shaft length, but it is measured from the right
                // edge. The head base therefore sits at Width - b.
                vertexes[1] = new PointF(bounds.Width - b + bounds.Left, bounds.Top);
                vertexes[2] = new PointF(bounds.Width - b + bounds.Left, (bounds.Height - a) / 2 + bounds.Top);
                vertexes[3] = new PointF(bounds.Width + bounds.Left, (bounds.Height - a) / 2 + bounds.Top);
                vertexes[4] = new PointF(bounds.Width + bounds.Left, (bounds.Height - a) / 2 + a + bounds.Top);
                vertexes[5] = new PointF(bounds.Width - b + bounds.Left, bounds.Height - (bounds.Height - a) / 2 + bounds.Top);
                vertexes[6] = new PointF(bounds.Width - b + bounds.Left, bounds.Height + bounds.Top);
                break;
        }

        // The seven segments are joined in order inside one figure, and the last one returns to
        // vertex 0.
        graphicsPath.AddLine(vertexes[0], vertexes[1]);
        graphicsPath.AddLine(vertexes[1], vertexes[2]);
        graphicsPath.AddLine(vertexes[2], vertexes[3]);
        graphicsPath.AddLine(vertexes[3], vertexes[4]);
        graphicsPath.AddLine(vertexes[4], vertexes[5]);
        graphicsPath.AddLine(vertexes[5], vertexes[6]);
        graphicsPath.AddLine(vertexes[6], vertexes[0]);

        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
