/*
 * Builds a scroll-like outline that depends on the flip mode. Modes 1 and 2 give a rounded left
 * end and a hollowed right end, modes 3 and 4 give the mirror image, and any other mode returns an
 * empty path. Each end is half of an ellipse 30% of the width wide, and GraphicsPath joins
 * consecutive segments with straight lines.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ScrollShape3 : ShapeRenderer7
{
	internal ScrollShape3(Canvas canvas, float x, float y, ShapeStyle5 shape) : base(canvas, x, y, shape)
	{
	}

	internal override GraphicsPath CreateBasePath(RectangleF rect)
	{
		float x = rect.X;
		float y = rect.Y;
		float width = rect.Width;
		float height = rect.Height;
		GraphicsPath graphicsPath = new GraphicsPath();
		switch (this.Shape.FlipMode)
		{
		case 1:
		case 2:
			graphicsPath.AddArc(x, y, 0.3f * width, height, 90f, 180f);
			graphicsPath.AddLine(x + 0.15f * width, y, x + 0.85f * width, y);
			graphicsPath.AddArc(x + 0.85f * width, y, 0.3f * width, height, 270f, -180f);
			graphicsPath.AddLine(x + 0.85f * width, y + height, x + 0.15f * width, y + height);
			break;
		case 3:
		case 4:
			graphicsPath.AddLine(x, y, x + 0.15f * width, y);
			graphicsPath.AddArc(x + rect.Width * 0.7f, y, 0.3f * width, height, 270f, 180f);
			graphicsPath.AddLine(x + 0.85f * width, y + height, x, y + height);
			graphicsPath.AddArc(x - 0.15f * width, y, 0.3f * width, height, 90f, -180f);
			break;
		}
		return graphicsPath;
	}
}
