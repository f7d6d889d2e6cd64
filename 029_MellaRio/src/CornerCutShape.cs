/*
 * Builds a four-sided outline in which one frame corner is moved along its vertical side by 20% of
 * the height, so one horizontal edge slants; FlipMode picks the corner.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CornerCutShape : ShapeRenderer7
{
	internal CornerCutShape(Canvas canvas, float x, float y, ShapeStyle5 shape)
		: base(canvas, x, y, shape)
	{
	}

	internal override GraphicsPath CreateBasePath(RectangleF rect)
	{
        float x = rect.X;
        float y = rect.Y;
        float width = rect.Width;
        float height = rect.Height;
        // Unset points stay at (0, 0), so a FlipMode outside 1 to 4 yields a polygon collapsed
        // onto the origin.
        PointF[] points = new PointF[4];
        switch (this.Shape.FlipMode)
        {
            // Example for mode 1: with y 10 and height 100, the top-left point sits at y 30 while
            // the top-right stays at 10.
            case 1:
                points[0] = new PointF(x, y + 0.2f * height);
                points[1] = new PointF(x + width, y);
                points[2] = new PointF(x + width, y + height);
                points[3] = new PointF(x, y + height);
                break;
            // Mode 2 raises the bottom-left corner to 80% of the height, and mode 3 does the same
            // at the bottom right.
            case 2:
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + width, y);
                points[2] = new PointF(x + width, y + height);
                points[3] = new PointF(x, y + 0.8f * height);
                break;
            case 3:
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + width, y);
                points[2] = new PointF(x + width, y + 0.8f * height);
                points[3] = new PointF(x, y + height);
                break;
            // Mode 4 lowers the top-right corner, mirroring mode 1.
            case 4:
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + width, y + 0.2f * rect.Height);
                points[2] = new PointF(x + width, y + height);
                points[3] = new PointF(x, y + height);
                break;
        }
        GraphicsPath path = new GraphicsPath();
        // AddPolygon closes the figure, so the path can be filled and stroked as returned.
        path.AddPolygon(points);
        return path;
	}
}
