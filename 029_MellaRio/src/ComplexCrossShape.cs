/*
 * Builds a 17-point polygon for a three-headed arrow: a stem with one head at its end, and a
 * crossbar at the other end carrying left and right heads. Up to three canvas tokens, told apart
 * by codes 327, 328 and 329, override the default head depth, stem width and head half-width, each
 * on a 21600 scale. The derived sizes feed one of two point sets, chosen by Shape.level, which
 * mirror each other vertically.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ComplexCrossShape : ShapeRenderer4
{
	internal ComplexCrossShape(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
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
		// With one token, its code picks which of the three proportions it replaces, and the other
		// two keep their defaults.
		switch (Shape.canvas.Tokens.Count)
		{
		case 1:
			if (((PathToken)Shape.canvas.Tokens[0]).Code == 327)
			{
				num4 = width * (System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[0]).Value) / 21600f);
				num5 = width * 0.40097222f;
				num6 = height * 0.28800926f;
			}
			else if (((PathToken)Shape.canvas.Tokens[0]).Code == 328)
			{
				num4 = width * 0.29833335f;
				num5 = width * System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[0]).Value) / 21600f;
				num6 = height * 0.28800926f;
			}
			else
			{
				num4 = width * 0.29833335f;
				num5 = width * 0.40097222f;
				num6 = height * System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[0]).Value) / 21600f;
			}
			break;
		// Two tokens are recognised only as the ordered pairs 327+328, 327+329 or 328+329, and any
		// other pair leaves all three values at zero.
		case 2:
			if (((PathToken)Shape.canvas.Tokens[0]).Code == 327 && ((PathToken)Shape.canvas.Tokens[1]).Code == 328)
			{
				num4 = width * (System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[0]).Value) / 21600f);
				num5 = width * System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[1]).Value) / 21600f;
				num6 = height * 0.28800926f;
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
		// Three tokens are read by position, without checking their codes.
		case 3:
			num4 = width * (System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[0]).Value) / 21600f);
			num5 = width * System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[1]).Value) / 21600f;
			num6 = height * System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[2]).Value) / 21600f;
			break;
		default:
			num4 = width * 0.29833335f;
			num5 = width * 0.40097222f;
			num6 = height * 0.28800926f;
			break;
		}
		// Stem width is what remains after two num5 margins; for a 100 by 100 rectangle with
		// defaults, num5 is about 40.10, so the stem is about 19.81 wide.
		num = width - num5 * 2f;
		num2 = num6;
		// num3 becomes the head depth; with num4 about 29.83 it is (100 - 59.67) / 2, about 20.17.
		num3 = (width - num4 * 2f) / 2f;
		// num2 is the head half-width, so each head spans num7 to width - num7. num10 is how far a
		// head overhangs the stem on each side, here about 28.80 - 9.90 = 18.90, and num11 equals
		// num5, the stem's inset.
		float num7 = width / 2f - num2;
		float num8 = num3;
		float num9 = num / 2f;
		float num10 = num2 - num / 2f;
		float num11 = width / 2f - num9;
		PointF[] array = new PointF[17];
		switch (Shape.level)
		{
		// Levels 1 and 4 point the main head up, with the crossbar along the bottom edge and its
		// heads touching the left and right edges.
		case 1:
		case 4:
			array[0] = new PointF(x + num7, y + num8);
			array[1] = new PointF(x + width / 2f, y);
			array[2] = new PointF(x + width - num7, y + num8);
			array[3] = new PointF(x + width - num11, y + num8);
			array[4] = new PointF(x + width - num11, y + height - num10 - 2f * num9);
			array[5] = new PointF(x + width - num8, y + height - num10 - 2f * num9);
			array[6] = new PointF(x + width - num8, y + height - 2f * num10 - 2f * num9);
			array[7] = new PointF(x + width, y + height - num10 - num9);
			array[8] = new PointF(x + width - num8, y + height);
			array[9] = new PointF(x + width - num8, y + height - num10);
			array[10] = new PointF(x + num8, y + height - num10);
			array[11] = new PointF(x + num8, y + height);
			array[12] = new PointF(x, y + height - num10 - num9);
			array[13] = new PointF(x + num8, y + height - 2f * num10 - 2f * num9);
			array[14] = new PointF(x + num8, y + height - num10 - 2f * num9);
			array[15] = new PointF(x + num11, y + height - num10 - 2f * num9);
			array[16] = new PointF(x + num11, y + num8);
			break;
		// Levels 2 and 3 flip this vertically, and for any other level all 17 points stay at the
		// origin.
		case 2:
		case 3:
			array[0] = new PointF(x + num7, y + height - num8);
			array[1] = new PointF(x + width / 2f, y + height);
			array[2] = new PointF(x + width - num7, y + height - num8);
			array[3] = new PointF(x + width - num11, y + height - num8);
			array[4] = new PointF(x + width - num11, y + num10 + num);
			array[5] = new PointF(x + width - num8, y + num10 + num);
			array[6] = new PointF(x + width - num8, y + 2f * num2);
			array[7] = new PointF(x + width, y + num2);
			array[8] = new PointF(x + width - num8, y);
			array[9] = new PointF(x + width - num8, y + num10);
			array[10] = new PointF(x + num8, y + num10);
			array[11] = new PointF(x + num8, y);
			array[12] = new PointF(x, y + num2);
			array[13] = new PointF(x + num8, y + 2f * num2);
			array[14] = new PointF(x + num8, y + 2f * num2 - num10);
			array[15] = new PointF(x + num11, y + 2f * num2 - num10);
			array[16] = new PointF(x + num11, y + height - num8);
			break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
