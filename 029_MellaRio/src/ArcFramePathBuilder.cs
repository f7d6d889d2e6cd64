/// <summary>
/// Builds an open outline of an elliptical arc spanning 300 degrees of the bounds, plus three
/// straight lines that form a square corner in the gap between the arc's ends. Shape.Direction
/// picks the corner: 1 is bottom-right, 2 top-right, 3 top-left and 4 bottom-left. Any other value
/// returns an empty path.
/// </summary>
internal class ArcFramePathBuilder : ShapeRenderer3
{
	internal ArcFramePathBuilder(Canvas context, float startX, float startY, LayoutItem shape)
		: base(context, startX, startY, shape)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath BuildPath(System.Drawing.RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		// cos and sin of 315° are about 0.707 and -0.707, so each case's (endX, endY) is the
		// ellipse point on a diagonal. In case 1 it is the centre plus (0.707·w/2, 0.707·h/2), the
		// bottom-right point where that arc starts.
		double cos = System.Math.Cos(AngleMath.ToRadians(315.0));
		double sin = System.Math.Sin(AngleMath.ToRadians(315.0));
		switch (Shape.Direction)
		{
		case 1:
		{
			double endX = x + width / 2f + width / 2f * cos;
			double endY = y + height / 2f - height / 2f * sin;
			// GDI+ measures arc angles clockwise from the x axis with y pointing down, so a -300°
			// sweep from 45° ends at 105°, just left of bottom centre. The path joins each added
			// line to the previous end point, and the last line returns to the arc's start.
			graphicsPath.AddArc(x, y, width, height, 45f, -300f);
			graphicsPath.AddLine(x + width / 2f, y + height, x + width, y + height);
			graphicsPath.AddLine(x + width, y + height, x + width, (float)endY);
			graphicsPath.AddLine(x + width, (float)endY, (float)endX, (float)endY);
			break;
		}
		case 2:
		{
			graphicsPath.AddArc(x, y, width, height, -45f, 300f);
			double endX = x + width / 2f + width / 2f * cos;
			double endY = y + height / 2f + height / 2f * sin;
			graphicsPath.AddLine(x + width / 2f, y, x + width, y);
			graphicsPath.AddLine(x + width, y, x + width, (float)endY);
			graphicsPath.AddLine(x + width, (float)endY, (float)endX, (float)endY);
			break;
		}
		case 3:
		{
			graphicsPath.AddArc(x, y, width, height, 270f, 300f);
			double endX = x + width / 2f - width / 2f * cos;
			double endY = y + height / 2f + height / 2f * sin;
			graphicsPath.AddLine((float)endX, (float)endY, x, (float)endY);
			graphicsPath.AddLine(x, (float)endY, x, y);
			graphicsPath.AddLine(x, y, x + width / 2f, y);
			break;
		}
		case 4:
		{
			graphicsPath.AddArc(x, y, width, height, 90f, -300f);
			double endX = x + width / 2f - width / 2f * cos;
			double endY = y + height / 2f - height / 2f * sin;
			graphicsPath.AddLine((float)endX, (float)endY, x, (float)endY);
			graphicsPath.AddLine(x, (float)endY, x, y + height);
			graphicsPath.AddLine(x, y + height, x + width / 2f, y + height);
			break;
		}
		}
		return graphicsPath;
	}
}
