/*
 * Builds the outline of a vertical double arrow: a full-width rectangular body, a narrower stem
 * above and below it, and arrowheads meeting at the top and bottom centre. Four values set the
 * shape, each read from canvas items as a number out of 21600 and scaled by height or width: the
 * body's top inset (code 327), the arrowhead corners' side inset (328), the arrowhead depth (329)
 * and the stem's side inset (330). Values not supplied keep fixed defaults, and all four then
 * become one 18-point polygon.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal class ArrowCalloutShape : ShapeRenderer4
{
	internal ArrowCalloutShape(Canvas A_0, float A_1, float A_2, Shape A_3) : base(A_0, A_1, A_2, A_3)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF A_0)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		PointF[] array = new PointF[18];
		int count = Shape.canvas.Items.Count;
		// Items are matched by position and code order; a pair or triple in another order, or with
		// other codes, is read by code, and values not found keep their defaults.
		switch (count)
		{
		// A single item fills one value chosen by its code, and the other three keep their
		// defaults; any code other than 327, 328 or 329 is taken as the stem inset, not only 330.
		case 1:
			if (((PathToken)Shape.canvas.Items[0]).Code == 327)
			{
				num5 = A_0.Height * (Convert.ToSingle(((PathToken)Shape.canvas.Items[0]).Value) / 21600f);
				num6 = A_0.Width * 5200f / 21600f;
				num7 = A_0.Height * 2630f / 21600f;
				num8 = A_0.Width * 8193f / 21600f;
			}
			else if (((PathToken)Shape.canvas.Items[0]).Code == 328)
			{
				num5 = A_0.Height * 0.25462964f;
				num6 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Items[0]).Value) / 21600f;
				num7 = A_0.Height * 2630f / 21600f;
				num8 = A_0.Width * 8193f / 21600f;
			}
			else if (((PathToken)Shape.canvas.Items[0]).Code == 329)
			{
				num5 = A_0.Height * 0.25462964f;
				num6 = A_0.Width * 5200f / 21600f;
				num7 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Items[0]).Value) / 21600f;
				num8 = A_0.Width * 8193f / 21600f;
			}
			else
			{
				num5 = A_0.Height * 0.25462964f;
				num6 = A_0.Width * 5200f / 21600f;
				num7 = A_0.Height * 2630f / 21600f;
				num8 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Items[0]).Value) / 21600f;
			}
			break;
		// Two items must come in ascending code order to match a branch; items 327 then 329 set
		// the body inset and head depth, while 329 then 327 falls through to
		// ReadAdjustmentsByCode.
		case 2:
			if (((PathToken)Shape.canvas.Items[0]).Code == 327 && ((PathToken)Shape.canvas.Items[1]).Code == 328)
			{
				num5 = A_0.Height * (Convert.ToSingle(((PathToken)Shape.canvas.Items[0]).Value) / 21600f);
				num6 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Items[1]).Value) / 21600f;
				num7 = A_0.Height * 2630f / 21600f;
				num8 = A_0.Width * 8193f / 21600f;
			}
			else if (((PathToken)Shape.canvas.Items[0]).Code == 327 && ((PathToken)Shape.canvas.Items[1]).Code == 329)
			{
				num5 = A_0.Height * (Convert.ToSingle(((PathToken)Shape.canvas.Items[0]).Value) / 21600f);
				num6 = A_0.Width * 5200f / 21600f;
				num7 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Items[1]).Value) / 21600f;
				num8 = A_0.Width * 8193f / 21600f;
			}
			else if (((PathToken)Shape.canvas.Items[0]).Code == 327 && ((PathToken)Shape.canvas.Items[1]).Code == 330)
			{
				num5 = A_0.Height * (Convert.ToSingle(((PathToken)Shape.canvas.Items[0]).Value) / 21600f);
				num6 = A_0.Width * 5200f / 21600f;
				num7 = A_0.Height * 2630f / 21600f;
				num8 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Items[1]).Value) / 21600f;
			}
			else if (((PathToken)Shape.canvas.Items[0]).Code == 328 && ((PathToken)Shape.canvas.Items[1]).Code == 329)
			{
				num5 = A_0.Height * 0.25462964f;
				num6 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Items[0]).Value) / 21600f;
				num7 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Items[1]).Value) / 21600f;
				num8 = A_0.Width * 8193f / 21600f;
			}
			else if (((PathToken)Shape.canvas.Items[0]).Code == 328 && ((PathToken)Shape.canvas.Items[1]).Code == 330)
			{
				num5 = A_0.Height * 0.25462964f;
				num6 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Items[0]).Value) / 21600f;
				num7 = A_0.Height * 2630f / 21600f;
				num8 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Items[1]).Value) / 21600f;
			}
			else if (((PathToken)Shape.canvas.Items[0]).Code == 329 && ((PathToken)Shape.canvas.Items[1]).Code == 330)
			{
				num5 = A_0.Height * 0.25462964f;
				num6 = A_0.Width * 5200f / 21600f;
				num7 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Items[0]).Value) / 21600f;
				num8 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Items[1]).Value) / 21600f;
			}
			else
			{
				ReadAdjustmentsByCode(A_0, ref num5, ref num6, ref num7, ref num8);
			}
			break;
		// Three items match only four fixed code sequences, with 327, 328, 330 tested last; any
		// other triple is read by code.
		case 3:
			if (((PathToken)Shape.canvas.Items[0]).Code == 327 && ((PathToken)Shape.canvas.Items[1]).Code == 328 && ((PathToken)Shape.canvas.Items[2]).Code == 329)
			{
				num5 = A_0.Height * (Convert.ToSingle(((PathToken)Shape.canvas.Items[0]).Value) / 21600f);
				num6 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Items[1]).Value) / 21600f;
				num7 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Items[2]).Value) / 21600f;
				num8 = A_0.Width * 8193f / 21600f;
			}
			else if (((PathToken)Shape.canvas.Items[0]).Code == 327 && ((PathToken)Shape.canvas.Items[1]).Code == 329 && ((PathToken)Shape.canvas.Items[2]).Code == 330)
			{
				num5 = A_0.Height * (Convert.ToSingle(((PathToken)Shape.canvas.Items[0]).Value) / 21600f);
				num6 = A_0.Width * 5200f / 21600f;
				num7 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Items[1]).Value) / 21600f;
				num8 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Items[2]).Value) / 21600f;
			}
			else if (((PathToken)Shape.canvas.Items[0]).Code == 328 && ((PathToken)Shape.canvas.Items[1]).Code == 329 && ((PathToken)Shape.canvas.Items[2]).Code == 330)
			{
				num5 = A_0.Height * 0.25462964f;
				num6 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Items[0]).Value) / 21600f;
				num7 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Items[1]).Value) / 21600f;
				num8 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Items[2]).Value) / 21600f;
			}
			else if (((PathToken)Shape.canvas.Items[0]).Code == 327 && ((PathToken)Shape.canvas.Items[1]).Code == 328 && ((PathToken)Shape.canvas.Items[2]).Code == 330)
			{
				num5 = A_0.Height * (Convert.ToSingle(((PathToken)Shape.canvas.Items[0]).Value) / 21600f);
				num6 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Items[1]).Value) / 21600f;
				num7 = A_0.Height * 2630f / 21600f;
				num8 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Items[2]).Value) / 21600f;
			}
			else
			{
				ReadAdjustmentsByCode(A_0, ref num5, ref num6, ref num7, ref num8);
			}
			break;
		// Four items are mapped to the four values by position alone, without looking at their
		// codes, so list order decides which value each one sets.
		case 4:
			num5 = A_0.Height * (Convert.ToSingle(((PathToken)Shape.canvas.Items[0]).Value) / 21600f);
			num6 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Items[1]).Value) / 21600f;
			num7 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Items[2]).Value) / 21600f;
			num8 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Items[3]).Value) / 21600f;
			break;
		// No items, or five or more, give the full default shape; in that case no item is read at
		// all.
		default:
			num5 = A_0.Height * 0.25462964f;
			num6 = A_0.Width * 5200f / 21600f;
			num7 = A_0.Height * 2630f / 21600f;
			num8 = A_0.Width * 8193f / 21600f;
			break;
		}
		// num3 is the stem width (the width minus both stem insets), num4 is the distance from the
		// left head corner to the centre line, num2 is the head depth and num is the body height.
		// For a 216 by 216 box with defaults, num6 = 52, num7 = 26.3, num8 = 81.93 and num5 ≈ 55,
		// so num3 ≈ 52.14 and num ≈ 106. An inset above half the width or height makes num3 or num
		// negative, and the opposite edges cross.
		num3 = A_0.Width - num8 * 2f;
		num4 = A_0.Width / 2f - num6;
		num2 = num7;
		num = A_0.Height - num5 * 2f;
		// Points run clockwise on screen from the top tip, down the right head, stem and body
		// edges to the bottom tip, then back up the left side. The outline is mirrored about both
		// centre lines; with the defaults above, the tip is at (108, 0) and the head corners are
		// at x 52 and 164.
		array[0] = new PointF(A_0.X + A_0.Width / 2f, A_0.Y);
		array[1] = new PointF(A_0.X + A_0.Width - num6, A_0.Y + num2);
		array[2] = new PointF(A_0.X + A_0.Width / 2f + num3 / 2f, A_0.Y + num2);
		array[3] = new PointF(A_0.X + A_0.Width / 2f + num3 / 2f, A_0.Y + num5);
		array[4] = new PointF(A_0.X + A_0.Width, A_0.Y + num5);
		array[5] = new PointF(A_0.X + A_0.Width, A_0.Y + num5 + num);
		array[6] = new PointF(A_0.X + A_0.Width / 2f + num3 / 2f, A_0.Y + num5 + num);
		array[7] = new PointF(A_0.X + A_0.Width / 2f + num3 / 2f, A_0.Y + num5 + num + num5 - num2);
		array[8] = new PointF(A_0.X + A_0.Width - num6, A_0.Y + num5 + num + num5 - num2);
		array[9] = new PointF(A_0.X + A_0.Width / 2f, A_0.Y + A_0.Height);
		array[10] = new PointF(A_0.X + num6, A_0.Y + num5 + num + num5 - num2);
		// num6 + num4 - num3 / 2 works out to num8, the same left stem edge used by points 12, 15
		// and 16; for example, 52 + 56 - 26.07 = 81.93.
		array[11] = new PointF(A_0.X + num6 + num4 - num3 / 2f, A_0.Y + num5 + num + num5 - num2);
		array[12] = new PointF(A_0.X + num6 + num4 - num3 / 2f, A_0.Y + num5 + num);
		array[13] = new PointF(A_0.X, A_0.Y + num5 + num);
		array[14] = new PointF(A_0.X, A_0.Y + num5);
		array[15] = new PointF(A_0.X + num8, A_0.Y + num5);
		array[16] = new PointF(A_0.X + num8, A_0.Y + num2);
		array[17] = new PointF(A_0.X + num6, A_0.Y + num2);
		// AddPolygon closes the figure from point 17 back to the top tip.
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}

	/// <summary>
	/// Starts every value at its default and then reads each item by its code, so items in any
	/// order, or mixed with other codes, still give a shape.
	/// </summary>
	private void ReadAdjustmentsByCode(RectangleF A_0, ref float num5, ref float num6, ref float num7, ref float num8)
	{
		num5 = A_0.Height * 0.25462964f;
		num6 = A_0.Width * 5200f / 21600f;
		num7 = A_0.Height * 2630f / 21600f;
		num8 = A_0.Width * 8193f / 21600f;
		// A later item with a repeated code overwrites an earlier one, and codes outside 327 to
		// 330 are skipped. This method is reached only from pairs and triples that match no
		// ordered branch.
		foreach (PathToken token in Shape.canvas.Items)
		{
			if (token.Code == 327)
				num5 = A_0.Height * (Convert.ToSingle(token.Value) / 21600f);
			else if (token.Code == 328)
				num6 = A_0.Width * Convert.ToSingle(token.Value) / 21600f;
			else if (token.Code == 329)
				num7 = A_0.Height * Convert.ToSingle(token.Value) / 21600f;
			else if (token.Code == 330)
				num8 = A_0.Width * Convert.ToSingle(token.Value) / 21600f;
		}
	}
}
