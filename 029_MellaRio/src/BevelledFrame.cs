/*
 * Produces a closed twelve-sided outline for a box. Each side keeps a flat middle stretch from 37%
 * to 63% of its length, and each corner is cut by two segments meeting at a point inset 14% on
 * both axes. Only the size of the given bounds is used; the position comes from the renderer's
 * start point.
 */
using System.Drawing;

using System.Drawing.Drawing2D;


internal class BevelledFrame : ShapeRenderer3
{
	internal BevelledFrame(Canvas context, float x, float y, LayoutItem item)
    : base(context, x, y, item)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float x = this.StartX;
		float y = this.StartY;
		float width = bounds.Width;
		float height = bounds.Height;
		PointF[] pointFArray = new PointF[12];
		// Example with a 100 by 50 box at start (0, 0): the top edge runs from (37, 0) to (63, 0),
		// then the corner passes through (86, 7) before reaching (100, 18.5).
		pointFArray[0] = new PointF(0.370000f * width + x, y);
		pointFArray[1] = new PointF(0.630000f * width + x, y);
		pointFArray[2] = new PointF(0.860000f * width + x, 0.140000f * height + y);
		pointFArray[3] = new PointF(width + x, 0.370000f * height + y);
		pointFArray[4] = new PointF(width + x, 0.630000f * height + y);
		pointFArray[5] = new PointF(0.860000f * width + x, 0.860000f * height + y);
		pointFArray[6] = new PointF(0.630000f * width + x, height + y);
		pointFArray[7] = new PointF(0.370000f * width + x, height + y);
		pointFArray[8] = new PointF(0.140000f * width + x, 0.860000f * height + y);
		pointFArray[9] = new PointF(x, 0.630000f * height + y);
		pointFArray[10] = new PointF(x, 0.370000f * height + y);
		pointFArray[11] = new PointF(0.140000f * width + x, 0.140000f * height + y);
		graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
		graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
		graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
		graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
		graphicsPath.AddLine(pointFArray[4], pointFArray[5]);
		graphicsPath.AddLine(pointFArray[5], pointFArray[6]);
		graphicsPath.AddLine(pointFArray[6], pointFArray[7]);
		graphicsPath.AddLine(pointFArray[7], pointFArray[8]);
		graphicsPath.AddLine(pointFArray[8], pointFArray[9]);
		graphicsPath.AddLine(pointFArray[9], pointFArray[10]);
		graphicsPath.AddLine(pointFArray[10], pointFArray[11]);
		// The twelve segments run clockwise on screen, and the last one returns to the first point
		// before the figure is closed.
		graphicsPath.AddLine(pointFArray[11], pointFArray[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
