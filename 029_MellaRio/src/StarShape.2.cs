/*
 * Builds an eleven-point closed polygon whose corners are fixed fractions of the given width and
 * height. The element's SubShapeIndex picks one of four layouts. The first layout runs from the
 * top-left corner to the bottom right, and the others mirror it across the vertical axis, the
 * horizontal axis, or both.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class StarShape : ElementRenderer
{
	internal StarShape(Canvas A_0, float A_1, float A_2, DiagramShape A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF A_0)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		// Corners are offset from initialX and initialY; A_0 contributes only its width and
		// height, so its own X and Y are not used.
		float x = initialX;
		float y = initialY;
		float width = A_0.Width;
		float height = A_0.Height;
		// A SubShapeIndex not matched below leaves all eleven entries at the default (0,0), so the
		// polygon collapses to one point.
		PointF[] array = new PointF[11];
		switch (element.SubShapeIndex)
		{
		case ShapeFlip.None:
			array[0] = new PointF(x, y);
			array[1] = new PointF(x + 0.3f * width, y + 0.4f * height);
			array[2] = new PointF(x + 0.23f * width, y + 0.44f * height);
			array[3] = new PointF(x + 0.49f * width, y + 0.68f * height);
			array[4] = new PointF(x + 0.4f * width, y + 0.72f * height);
			array[5] = new PointF(x + 0.6f * width, y + height);
			array[6] = new PointF(x + width, y + 0.82f * height);
			array[7] = new PointF(x + 0.65f * width, y + 0.6f * height);
			array[8] = new PointF(x + 0.76f * width, y + 0.54f * height);
			array[9] = new PointF(x + 0.41f * width, y + 0.35f * height);
			array[10] = new PointF(x + 0.53f * width, y + 0.3f * height);
			break;
		// Each x fraction f becomes 1-f while heights stay the same; for example, index 1's 0.3
		// width in the first layout becomes 0.7 here.
		case ShapeFlip.FlipHorizontal:
			array[0] = new PointF(x + width, y);
			array[1] = new PointF(x + 0.7f * width, y + 0.4f * height);
			array[2] = new PointF(x + 0.77f * width, y + 0.44f * height);
			array[3] = new PointF(x + 0.51f * width, y + 0.68f * height);
			array[4] = new PointF(x + 0.6f * width, y + 0.72f * height);
			array[5] = new PointF(x + 0.4f * width, y + height);
			array[6] = new PointF(x, y + 0.82f * height);
			array[7] = new PointF(x + 0.35f * width, y + 0.6f * height);
			array[8] = new PointF(x + 0.24f * width, y + 0.54f * height);
			array[9] = new PointF(x + 0.59f * width, y + 0.35f * height);
			array[10] = new PointF(x + 0.47f * width, y + 0.3f * height);
			break;
		// Heights become 1-f of the first layout, with the points listed in reverse from its index
		// 6. Index 0 here, (width, 0.18 height), mirrors that layout's (width, 0.82 height).
		case ShapeFlip.FlipVertical:
			array[0] = new PointF(x + width, y + 0.18f * height);
			array[1] = new PointF(x + 0.6f * width, y);
			array[2] = new PointF(x + 0.4f * width, y + 0.28f * height);
			array[3] = new PointF(x + 0.49f * width, y + 0.32f * height);
			array[4] = new PointF(x + 0.23f * width, y + 0.56f * height);
			array[5] = new PointF(x + 0.3f * width, y + 0.6f * height);
			array[6] = new PointF(x, y + height);
			array[7] = new PointF(x + 0.53f * width, y + 0.7f * height);
			array[8] = new PointF(x + 0.41f * width, y + 0.65f * height);
			array[9] = new PointF(x + 0.76f * width, y + 0.46f * height);
			array[10] = new PointF(x + 0.65f * width, y + 0.4f * height);
			break;
		// Mirrors the previous layout across the vertical axis and keeps its point order, so index
		// 0 moves from the right edge to x.
		case ShapeFlip.FlipBoth:
			array[0] = new PointF(x, y + 0.18f * height);
			array[1] = new PointF(x + 0.4f * width, y);
			array[2] = new PointF(x + 0.6f * width, y + 0.28f * height);
			array[3] = new PointF(x + 0.51f * width, y + 0.32f * height);
			array[4] = new PointF(x + 0.77f * width, y + 0.56f * height);
			array[5] = new PointF(x + 0.7f * width, y + 0.6f * height);
			array[6] = new PointF(x + width, y + height);
			array[7] = new PointF(x + 0.47f * width, y + 0.7f * height);
			array[8] = new PointF(x + 0.59f * width, y + 0.65f * height);
			array[9] = new PointF(x + 0.24f * width, y + 0.46f * height);
			array[10] = new PointF(x + 0.35f * width, y + 0.4f * height);
			break;
		}
		// AddPolygon already joins the last point to the first, and CloseFigure ends the figure so
		// any later additions start a new one.
		graphicsPath.AddPolygon(array);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
