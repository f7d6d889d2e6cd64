/*
 * Builds a 24-point polygon for a four-headed cross arrow, with a head at the middle of each edge
 * joined by horizontal and vertical bars of one shared width. Canvas tokens with codes 327, 328
 * and 329 override the default head half-width, bar width and head depth, each on a 21600 scale.
 * The points then run clockwise on screen, starting from the top head's left corner.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CrossShape : ShapeRenderer4
{
	internal CrossShape(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		float x = rect.X;
		float y = rect.Y;
		float width = rect.Width;
		float height = rect.Height;
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		// One token replaces the value its code names. Two tokens are recognised only as 327+328,
		// 327+329 or 328+329, and otherwise all three stay zero. Three tokens are read by
		// position.
		switch (Shape.canvas.Tokens.Count)
		{
		case 1:
			if (((PathToken)Shape.canvas.Tokens[0]).Code == 327)
			{
				num4 = width * (System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[0]).Value) / 21600f);
				num5 = width * 0.40097222f;
				num6 = height * 0.20166667f;
			}
			else if (((PathToken)Shape.canvas.Tokens[0]).Code == 328)
			{
				num4 = width * 0.29833335f;
				num5 = width * System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[0]).Value) / 21600f;
				num6 = height * 0.20166667f;
			}
			else
			{
				num4 = width * 0.29833335f;
				num5 = width * 0.40097222f;
				num6 = height * System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[0]).Value) / 21600f;
			}
			break;
		case 2:
			if (((PathToken)Shape.canvas.Tokens[0]).Code == 327 && ((PathToken)Shape.canvas.Tokens[1]).Code == 328)
			{
				num4 = width * (System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[0]).Value) / 21600f);
				num5 = width * System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[1]).Value) / 21600f;
				num6 = height * 0.20166667f;
			}
			else if (((PathToken)Shape.canvas.Tokens[0]).Code == 327 && ((PathToken)Shape.canvas.Tokens[1]).Code == 329)
			{
				num4 = width * (System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[0]).Value) / 21600f);
				num5 = width * 0.40097222f;
				num6 = height * System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[1]).Value) / 21600f;
			}
			else if (((PathToken)Shape.canvas.Tokens[0]).Code == 328 && ((PathToken)Shape.canvas.Tokens[1]).Code == 329)
			{
				num4 = width * 0.29833335f;
				num5 = width * System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[0]).Value) / 21600f;
				num6 = height * System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[1]).Value) / 21600f;
			}
			break;
		case 3:
			num4 = width * (System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[0]).Value) / 21600f);
			num5 = width * System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[1]).Value) / 21600f;
			num6 = height * System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[2]).Value) / 21600f;
			break;
		// With no tokens the defaults differ slightly from those filled in alongside a token:
		// 0.3020 and 0.4081 against 0.2983 and 0.4010.
		default:
			num4 = width * 0.30203703f;
			num5 = width * 0.40814814f;
			num6 = height * 0.20166667f;
			break;
		}
		// For a 100 by 100 rectangle with no tokens, the bar width num is about 18.37, the head
		// half-width num2 about 19.80 and the head depth num8 about 20.17.
		num = width - num5 * 2f;
		num2 = (width - num4 * 2f) / 2f;
		num3 = num6;
		// num7, about 30.20, is where the top and bottom heads start. num9, about 9.19, is half
		// the bar width, num10, about 10.61, is each head's overhang past the bar, and num11
		// equals num5, the vertical bar's inset.
		float num7 = width / 2f - num2;
		float num8 = num3;
		float num9 = num / 2f;
		float num10 = num2 - num / 2f;
		float num11 = width / 2f - num9;
		PointF[] array = new PointF[24];
		array[0] = new PointF(x + num7, y + num8);
		array[1] = new PointF(x + width / 2f, y);
		array[2] = new PointF(x + width - num7, y + num8);
		array[3] = new PointF(x + width - num11, y + num8);
		// The right head reuses num8 as its depth along x and num9 + num10, which equals num2, as
		// its half-height, so all four heads share one depth and one half-span.
		array[4] = new PointF(x + width - num11, y + height / 2f - num9);
		array[5] = new PointF(x + width - num8, y + height / 2f - num9);
		array[6] = new PointF(x + width - num8, y + height / 2f - num9 - num10);
		array[7] = new PointF(x + width, y + height / 2f);
		array[8] = new PointF(x + width - num8, y + height / 2f + num9 + num10);
		array[9] = new PointF(x + width - num8, y + height / 2f + num9);
		array[10] = new PointF(x + width - num11, y + height / 2f + num9);
		array[11] = new PointF(x + width - num11, y + height - num8);
		array[12] = new PointF(x + width - num7, y + height - num8);
		array[13] = new PointF(x + width / 2f, y + height);
		array[14] = new PointF(x + num7, y + height - num8);
		// num7 + num10 simplifies to num11, so the left edge of the vertical bar mirrors the right
		// edge at width - num11.
		array[15] = new PointF(x + num7 + num10, y + height - num8);
		array[16] = new PointF(x + num7 + num10, y + height / 2f + num9);
		array[17] = new PointF(x + num8, y + height / 2f + num9);
		array[18] = new PointF(x + num8, y + height / 2f + num9 + num10);
		array[19] = new PointF(x, y + height / 2f);
		array[20] = new PointF(x + num8, y + height / 2f - num9 - num10);
		array[21] = new PointF(x + num8, y + height / 2f - num9);
		array[22] = new PointF(x + num7 + num10, y + height / 2f - num9);
		array[23] = new PointF(x + num7 + num10, y + num8);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
