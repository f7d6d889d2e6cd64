/*
 * Builds a four-cornered polygon path filling the given rectangle, with one corner moved inward by
 * a fifth of the height. Item.apui selects which corner moves. Case 3 lifts the bottom-right
 * corner, case 2 the bottom-left, case 1 lowers the top-left and case 4 lowers the top-right.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CutCornerShape2 : ShapeRenderer2
{

	internal CutCornerShape2(Canvas shape, float x1, float y1, ShapeNode pen)
		: base(shape, x1, y1, pen)
	{
	}

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF rect)
	{
		float x = rect.X;
		float y = rect.Y;
		float width = rect.Width;
		float height = rect.Height;

		PointF[] points = new PointF[4];
		int parallelogramType = Item.apui;

		switch (parallelogramType)
		{
			case 3:
				points[0] = new PointF(x, y);
				points[1] = new PointF(x + width, y);
				// For a rect at y = 10 with height 100, this corner sits at 10 + 80 = 90 instead
				// of 110.
				points[2] = new PointF(x + width, y + 0.8f * height);
				points[3] = new PointF(x, y + height);
				break;
			case 2:
				points[0] = new PointF(x, y);
				points[1] = new PointF(x + width, y);
				points[2] = new PointF(x + width, y + height);
				points[3] = new PointF(x, y + 0.8f * height);
				break;
			case 1:
				points[0] = new PointF(x, y + 0.2f * height);
				points[1] = new PointF(x + width, y);
				points[2] = new PointF(x + width, y + height);
				points[3] = new PointF(x, y + height);
				break;
			case 4:
				points[0] = new PointF(x, y);
				points[1] = new PointF(x + width, y + 0.2f * rect.Height);
				points[2] = new PointF(x + width, y + height);
				points[3] = new PointF(x, y + height);
				break;
		}

		// Points are added in clockwise order starting at the top-left.
		GraphicsPath path = new GraphicsPath();
		path.AddPolygon(points);
		return path;
	}
}
