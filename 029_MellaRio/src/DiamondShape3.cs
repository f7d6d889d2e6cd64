/*
 * Returns a diamond whose four vertices sit at the midpoints of the bounds' edges, plus a
 * horizontal line joining the left and right vertices.
 */
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal class DiamondShape3 : ShapeRenderer7
{
    internal DiamondShape3(Canvas canvas, float left, float top, ShapeStyle5 style)
        : base(canvas, left, top, style)
    {
    }

    internal override GraphicsPath CreateBasePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        // Vertices run clockwise on screen from top-centre: right, bottom, left.
        PointF[] points = new PointF[]
		{
			new PointF(x + width / 2f, y),
			new PointF(x + width, y + height / 2f),
			new PointF(x + width / 2f, y + height),
			new PointF(x, y + height / 2f)
		};
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddPolygon(points);
        // AddPolygon closes its figure, so this midline becomes a separate open figure in the same
        // path.
        graphicsPath.AddLine(x, y + height / 2f, x + width, y + height / 2f);
        return graphicsPath;
    }
}
