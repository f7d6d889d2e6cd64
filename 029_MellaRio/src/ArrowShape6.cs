/*
 * Builds the stroke path for a straight line shape and draws its outline. CreateBasePath picks one
 * of three layouts: a vertical line when the width is no more than the line weight, a horizontal
 * line when the height is no more than the line weight, and otherwise a corner-to-corner diagonal.
 * The Flip code then decides which end the path starts from. Both methods do nothing when the
 * shape has no line.
 */
using MellaRio.Core.Converter.Exporting.EMF;

class ArrowShape6 : ShapeRenderer7
{
    internal ArrowShape6(Canvas canvas, float left, float top, ShapeStyle5 shape)
        : base(canvas, left, top, shape)
    {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreateBasePath(System.Drawing.RectangleF rect)
    {
        System.Drawing.PointF start = default(System.Drawing.PointF);
        System.Drawing.PointF end = default(System.Drawing.PointF);
        System.Drawing.PointF topLeft = default(System.Drawing.PointF), bottomLeft = default(System.Drawing.PointF), bottomRight = default(System.Drawing.PointF), topRight = default(System.Drawing.PointF);
        System.Drawing.Drawing2D.GraphicsPath path;
        path = new System.Drawing.Drawing2D.GraphicsPath();
        // With no line there is nothing to stroke, so an empty path is returned rather than null.
        if (Shape.GetLine().IsNone())
        {
            return path;
        }
        // The width is checked first, so a shape that is thin in both directions is always drawn
        // vertical. The x coordinate is the shape's left plus half of rect.Right; for example,
        // left 10 and rect.Right 4 give x = 12.
        if (Shape.GetWidth() <= Shape.GetLine().GetWeight())
        {
            start = new System.Drawing.PointF(Shape.GetLeft() + rect.Right / 2f, Shape.GetTop());
            end = new System.Drawing.PointF(Shape.GetLeft() + rect.Right / 2f, Shape.GetTop() + Shape.GetHeight());
            // Flip 1 or 4 runs the path from top to bottom, and every other value reverses it.
            if (Shape.Flip == 1 || Shape.Flip == 4)
            {
                path.AddLine(start, end);
            }
            else
            {
                path.AddLine(end, start);
            }
        }
        else if (Shape.GetHeight() <= Shape.GetLine().GetWeight())
        {
            // This is the horizontal case, placed at the shape's top plus half of rect.Bottom.
            start = new System.Drawing.PointF(Shape.GetLeft(), Shape.GetTop() + rect.Bottom / 2f);
            end = new System.Drawing.PointF(Shape.GetLeft() + Shape.GetWidth(), Shape.GetTop() + rect.Bottom / 2f);
            // Flip 1 or 2 runs the path from left to right, and every other value reverses it.
            if (Shape.Flip == 1 || Shape.Flip == 2)
            {
                path.AddLine(start, end);
            }
            else
            {
                path.AddLine(end, start);
            }
        }
        else
        {
            // The corner points take rect.Width and rect.Height directly as the far x and y
            // coordinates.
            topLeft = new System.Drawing.PointF(rect.X, rect.Y);
            bottomLeft = new System.Drawing.PointF(rect.X, rect.Height);
            bottomRight = new System.Drawing.PointF(rect.Width, rect.Height);
            topRight = new System.Drawing.PointF(rect.Width, rect.Y);
            // Each flip value from 1 to 4 picks one diagonal and its direction. Any other value
            // adds no segment and returns an empty path.
            switch (Shape.Flip)
            {
                case 1:
                    {
                        path.AddLine(topLeft, bottomRight);
                        break;
                    }
                case 2:
                    {
                        path.AddLine(bottomLeft, topRight);
                        break;
                    }
                case 3:
                    {
                        path.AddLine(bottomRight, topLeft);
                        break;
                    }
                case 4:
                    {
                        path.AddLine(topRight, bottomLeft);
                        break;
                    }
            }
        }
        return path;
    }
    internal override void DrawShape()
    {
        if (Shape.GetLine().IsNone())
            return;
        float width = Shape.GetBounds().Width;
        // The outline uses the full bounds size and is drawn 18 units below Top.
        DrawOutline(Canvas, Left, Top + 18f, width, Shape.GetBounds().Height);
    }
}
