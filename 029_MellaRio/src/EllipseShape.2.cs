/// <summary>
/// Supplies the outline for an ellipse renderer: CreatePath returns a new GraphicsPath holding one
/// ellipse inscribed in the given bounds, which the caller then owns and disposes.
/// </summary>
internal class EllipseShape : ShapeRenderer2
{
    // Methods
    internal EllipseShape(Canvas context, float x, float y, ShapeNode node)
        : base(context, x, y, node)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddEllipse(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        return path;
    }
}
