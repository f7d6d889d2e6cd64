/*
 * Builds a ring path: an outer ellipse at the current position and item size, and an inner ellipse
 * inset by a ratio. GraphicsPath's default alternate fill turns the inner ellipse into a hole.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RingShape : ShapeRenderer2
{
    internal RingShape(Canvas context, float x, float y, ShapeNode node)
        : base(context, x, y, node)
    {
    }
    internal override GraphicsPath
CreatePath(RectangleF bounds)
    {
        float left = CurrentX, top = CurrentY;
        float width = Item.Bounds.Width, height = Item.Bounds.Height;
        float ratio = 0f;
        if (Item.Cursor.Items.Count > 0)
        {
            // The first token is divided by 21600; 5400 gives 0.25, the default when no token is
            // present.
            ratio = Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value) /
                21600f;
        }
        else
        {
            ratio = 0.25f;
        }
        GraphicsPath path = new GraphicsPath();
        RectangleF ellipse = new RectangleF(left, top, width, height);
        path.AddEllipse(ellipse);
        // Shrinks each side by the ratio times the size; width 100 at 0.25 gives an inner width of
        // 50.
        ellipse.Inflate(-ratio * width, -ratio * height);
        path.AddEllipse(ellipse);
        return path;
    }
}
