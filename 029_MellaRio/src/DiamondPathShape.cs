/// <summary>
/// Builds a diamond outline. CreatePath returns a closed polygon through the midpoints of the
/// bounding rectangle's edges, plus a horizontal line that joins its left and right vertices.
/// </summary>
internal class DiamondPathShape : ShapeRenderer3
{
    internal DiamondPathShape(
        Canvas context,
        float left,
        float top,
        LayoutItem item)
        : base(context, left, top, item)
    {

    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        System.Drawing.PointF[] arr;

        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;

        arr = new System.Drawing.PointF[] {new System.Drawing.PointF(x + width / 2f, y),
                                            new System.Drawing.PointF(x + width, y + height / 2f),
                                            new System.Drawing.PointF(x + width / 2f, y + height),
                                            new System.Drawing.PointF(x, y + height / 2f)};

        System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
        gp.AddPolygon(arr);
        // For bounds (0,0,10,6) the vertices are (5,0), (10,3), (5,6), (0,3), and this line runs
        // from (0,3) to (10,3).
        gp.AddLine(x, y + height / 2f, x + width, y + height / 2f);

        return gp;
    }
}
