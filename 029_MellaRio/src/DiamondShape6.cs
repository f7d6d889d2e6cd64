/*
 * Builds a diamond outline from the shape's size and start offset, and draws the shape's label
 * inside it. RenderContent takes a box of about half the width and 0.6 of the height. It shrinks
 * that box for a drawn border and shifts it for the cap style and shadow. It then moves it toward
 * the diamond's centre and makes it at least one font line tall.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DiamondShape6 : ShapeRenderer4
{
    internal DiamondShape6(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
    {
    }

    /// <summary>
    /// Only the size of the bounds is used; the position comes from StartX/StartY. With width 100,
    /// height 60 and start (10,20), the corners are (60,20), (110,50), (60,80) and (10,50).
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[4];
        points[0] = new PointF(bounds.Width / 2 + StartX, StartY);
        points[1] = new PointF(bounds.Width + StartX, bounds.Height / 2 + StartY);
        points[2] = new PointF(bounds.Width / 2 + StartX, bounds.Height + StartY);
        points[3] = new PointF(StartX, bounds.Height / 2 + StartY);
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[0]);
        path.CloseFigure();
        return path;
    }

    internal override void RenderContent()
    {
        float scale;
        RectangleF textBounds;
        float offset;
        // Clears any transform so the text box is placed in untransformed coordinates.
        Canvas.ResetTransform();
        textBounds = new RectangleF(Shape.getBoundsRect().X, Shape.getBoundsRect().Y, Shape.getBoundsRect().Width * 0.47f, Shape.getBoundsRect().Height * 0.6f);
        // A negative Inflate trims every side. A border width of 4 removes 2 from each edge, so
        // the box loses 4 in width and 4 in height.
        if (!Shape.getHandleStyle().IsActive())
        {
            textBounds.Inflate(-(Shape.getHandleStyle().BorderWidth() / 2), -(Shape.getHandleStyle().BorderWidth() / 2));
        }
        scale = GraphicsHelper.GetFontScale(Shape.getFont());
        if (Shape.getStartCap() == ShapeStyleKind.ANGLE || Shape.getStartCap() == ShapeStyleKind.DIAGRAM)
        {
            textBounds.X += scale;
        }
        else if (Shape.getStartCap() == ShapeStyleKind.MEASURE || Shape.getStartCap() == ShapeStyleKind.LINEAR)
        {
            textBounds.Width -= scale;
        }
        // The added 0.26 of the width and 0.2 of the height centre the box: 0.26 + 0.47 + 0.27
        // covers the width, and 0.2 + 0.6 + 0.2 covers the height.
        textBounds.X += (float)Shape.getShadow().GetLeft() + (float)Shape.getWidth() * 0.26f;
        textBounds.Y += (float)Shape.getShadow().GetTop() + (float)Shape.getHeight() * 0.2f;
        // A box shorter than one font line grows about its middle. A height of 10 with a 16-tall
        // font gives offset 3, so Y moves up 3 and the height becomes 16.
        if (textBounds.Height < Shape.getFont().Height)
        {
            offset = (Shape.getFont().Height - textBounds.Height) / 2;
            textBounds = new RectangleF(textBounds.X, textBounds.Y - offset, textBounds.Width, Shape.getFont().Height);
        }
        GraphicsHelper.DrawTextInBounds(Canvas, Shape, textBounds, Shape.getLabel(), Shape.getAlignment(), Shape.getFont(), Shape.getColor(), Shape.getStartCap(), Shape.getEndCap());
    }
}
