/*
 * Builds a filled region bounded by a line and one side of the drawing area, and records the
 * line's two endpoints in Points. Draw chooses a vertical, horizontal or slanted case from the
 * direction components and can append the path and a color fill to the render context.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render;

internal class LinePlotLayer : ClippedLine
{
	public LinePlotLayer(float A_0, float A_1, float A_2, float A_3, float A_4, float A_5, Color A_6) : base(A_0, A_1, A_2, A_3, A_4, A_5, A_6)
	{
		canvas = RenderFactory.CreateCanvasElement(ViewLayer.LayerType.PS);
	}

	public override void Draw(PsRenderContext A_0, float A_1, float A_2, bool A_3)
	{
		// A zero DirectionY means a vertical line at PointX; the path closes a rectangle from it
		// to x = Width over height A_2.
		if (DirectionY == 0f)
		{
			Points[0] = new PointF(PointX, 0f);
			Points[1] = new PointF(PointX, A_2);
			canvas.MoveTo(PointX, 0f);
			canvas.LineTo(PointX, A_2);
			canvas.LineTo(Width, A_2);
			canvas.LineTo(Width, 0f);
		}
		else if (DirectionX == 0f)
		{
			// A zero DirectionX means a horizontal line at PointY, closed to y = Height across
			// width A_1.
			Points[0] = new PointF(0f, PointY);
			Points[1] = new PointF(A_1, PointY);
			canvas.MoveTo(0f, PointY);
			canvas.LineTo(A_1, PointY);
			canvas.LineTo(A_1, Height);
			canvas.LineTo(0f, Height);
		}
		else
		{
			// Solves DirectionX*x + DirectionY*y + num2 = 0: b is y at x = 0 and c is y at x =
			// A_1. For directions (1, 2), num2 = -10 and A_1 = 8, b = 5 and c = 1.
			float num2 = NegativeDot(PointX, PointY, DirectionX, DirectionY);
			float b = (0f - num2) / DirectionY;
			float c = (0f - (num2 + A_1 * DirectionX)) / DirectionY;
			Points[0] = new PointF(0f, (float)Math.Round(b));
			Points[1] = new PointF(A_1, (float)Math.Round(c));
			// The path edge moves up one unit when Height is nonzero and down one when it is zero,
			// while Points keeps the unshifted rounded values.
			if (Height != 0f)
			{
				canvas.MoveTo(0f, b - 1f);
				canvas.LineTo(A_1, c - 1f);
				canvas.LineTo(A_1, Height);
				canvas.LineTo(0f, Height);
			}
			else
			{
				canvas.MoveTo(0f, b + 1f);
				canvas.LineTo(A_1, c + 1f);
				canvas.LineTo(A_1, Height);
				canvas.LineTo(0f, Height);
			}
		}
		// The path and a fill in Color are queued only when A_3 is set, with the path added first.
		if (A_3)
		{
			A_0.Operations.Add(canvas.Build());
			A_0.Operations.Add(new ColorFill(ColorValue2.FromColor(Color)));
		}
	}
}
