using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Written (CellPainter.DrawHeart): a heart filling the box, two lobes meeting in a notch at the middle of
/// the top edge a quarter of the height down, and the point at the middle of the bottom edge. It takes no stored value.
/// </summary>
internal class HeartShape : ShapeRenderer4
{
	internal HeartShape(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float width = rect.Width;
		float height = rect.Height;
		PointF notch = new PointF(StartX + width / 2f, StartY + height / 4f);
		PointF tip = new PointF(StartX + width / 2f, StartY + height);
		// The right lobe: up from the notch over the top edge, then down the right side to the tip.
		graphicsPath.AddBezier(notch, new PointF(StartX + width * 0.6f, StartY), new PointF(StartX + width, StartY), new PointF(StartX + width, StartY + height * 0.3f));
		graphicsPath.AddBezier(new PointF(StartX + width, StartY + height * 0.3f), new PointF(StartX + width * 0.95f, StartY + height * 0.6f), new PointF(StartX + width * 0.6f, StartY + height * 0.8f), tip);
		// The left lobe mirrors it, from the tip back up to the notch.
		graphicsPath.AddBezier(tip, new PointF(StartX + width * 0.4f, StartY + height * 0.8f), new PointF(StartX + width * 0.05f, StartY + height * 0.6f), new PointF(StartX, StartY + height * 0.3f));
		graphicsPath.AddBezier(new PointF(StartX, StartY + height * 0.3f), new PointF(StartX, StartY), new PointF(StartX + width * 0.4f, StartY), notch);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
