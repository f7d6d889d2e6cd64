/*
 * Builds a capsule outline: two half-ellipses, each 30% of the width wide and the full height
 * tall, joined by straight bottom and top edges.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal class ScrollShape2 : ShapeRenderer4
{
	internal ScrollShape2(Canvas A_0, float A_1, float A_2, Shape A_3) : base(A_0, A_1, A_2, A_3)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF A_0)
	{
		float x = A_0.X;
		float y = A_0.Y;
		float width = A_0.Width;
		float height = A_0.Height;
		GraphicsPath graphicsPath = new GraphicsPath();
		// The arc starts at the right ellipse's top (270) and sweeps clockwise to its bottom at
		// 0.85 width, where the bottom line begins.
		graphicsPath.AddArc(x + 0.7f * width, y, 0.3f * width, height, 270f, 180f);
		graphicsPath.AddLine(x + 0.85f * width, y + height, x + 0.15f * width, y + height);
		graphicsPath.AddArc(x, y, 0.3f * width, height, 90f, 180f);
		graphicsPath.AddLine(x + 0.15f * width, y, x + 0.85f * width, y);
		return graphicsPath;
	}
}
