/*
 * Supplies an ellipse path that exactly fills the given bounds, for the renderer base class to
 * use.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
internal class EllipseShape2 : ShapeRenderer4
{
    internal EllipseShape2(Canvas canvas, float offsetX, float offsetY, Shape shape) : base(canvas, offsetX, offsetY, shape)
    {
    }
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddEllipse(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        return path;
    }
}
