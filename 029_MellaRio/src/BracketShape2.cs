/*
 * Builds a closed D-shaped outline with one flat vertical side, while the other side bulges as
 * half of an ellipse spanning the full rectangle; Shape.level chooses which side curves.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BracketShape2 : ShapeRenderer4
{
	internal BracketShape2(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		float x = rect.X;
		float y = rect.Y;
		float width = rect.Width;
		float height = rect.Height;
		GraphicsPath graphicsPath = new GraphicsPath();
		switch (Shape.level)
		{
		// Levels 1 and 2 curve on the right, with the arc sweeping from the top through the right
		// edge to the bottom.
		case 1:
		case 2:
			graphicsPath.AddLine(x, y, x + 0.5f * width, y);
			graphicsPath.AddArc(x, y, width, height, 270f, 180f);
			graphicsPath.AddLine(x + width / 2f, y + height, x, y + height);
			graphicsPath.AddLine(x, y + height, x, y);
			break;
		// Levels 3 and 4 mirror this with the curve on the left, and any other level adds no
		// segments.
		case 3:
		case 4:
			graphicsPath.AddArc(x, y, width, height, 90f, 180f);
			graphicsPath.AddLine(x + width / 2f, y, x + width, y);
			graphicsPath.AddLine(x + width, y, x + width, y + height);
			graphicsPath.AddLine(x + width, y + height, x + width / 2f, y + height);
			break;
		}
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
