/*
 * Builds a 32-point outline that is symmetric about both centre lines of the given rectangle: a
 * tip at the middle of each side, with seven points in each quadrant between neighbouring tips.
 * Eight offsets, four horizontal and four vertical, place those inner points. Each offset is a
 * fraction of the width or height on a scale where 21600 means the full size. Adjustments on the
 * shape's canvas are read as PathToken entries with Code 327 to 330; each one overrides one
 * vertical/horizontal pair of offsets, and any pair not overridden keeps its built-in default. The
 * result is a single polygon positioned at the rectangle's own X and Y.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OctagonPathShape : ShapeRenderer4
{
	internal OctagonPathShape(Canvas shapeType, float X, float Y, Shape shape)
		: base(shapeType, X, Y, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF A_0)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		// Offsets pair up by source: num2 and num come from code 327 (default 5368), num4 and num3
		// from 328 (8048), num6 and num5 from 329 (2716), and num8 and num7 from 330 (9468). In
		// each pair the first scales by height and the second by width. They start at zero, and
		// that is what remains when no branch below assigns them.
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		PointF[] points = new PointF[32];
		int count = Shape.canvas.Adjustments.Count;
		switch (count)
		{
		// With one adjustment, its Code picks the pair it replaces, and the other three pairs use
		// their defaults.
		case 1:
			switch (((PathToken)Shape.canvas.Adjustments[0]).Code)
			{
			case 327:
				// Example: a Value of 10800 on a 200-wide, 100-high box gives num2 = 50 and num =
				// 100, half of each dimension.
				num2 = A_0.Height * (Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f);
				num = A_0.Width * (Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f);
				num4 = A_0.Height * 8048f / 21600f;
				num3 = A_0.Width * 8048f / 21600f;
				num6 = A_0.Height * 2716f / 21600f;
				num5 = A_0.Width * 2716f / 21600f;
				num8 = A_0.Height * 9468f / 21600f;
				num7 = A_0.Width * 9468f / 21600f;
				break;
			case 328:
				// 0.24851851 is 5368/21600 folded into one factor, so this matches the width line
				// below it.
				num2 = A_0.Height * 0.24851851f;
				num = A_0.Width * 5368f / 21600f;
				num4 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f;
				num3 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f;
				num6 = A_0.Height * 2716f / 21600f;
				num5 = A_0.Width * 2716f / 21600f;
				num8 = A_0.Height * 9468f / 21600f;
				num7 = A_0.Width * 9468f / 21600f;
				break;
			case 329:
				num2 = A_0.Height * 0.24851851f;
				num = A_0.Width * 5368f / 21600f;
				num4 = A_0.Height * 8048f / 21600f;
				num3 = A_0.Width * 8048f / 21600f;
				num6 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f;
				num5 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f;
				num8 = A_0.Height * 9468f / 21600f;
				num7 = A_0.Width * 9468f / 21600f;
				break;
			// Any code other than 327, 328 or 329 lands here and is treated as 330 rather than
			// ignored.
			default:
				num2 = A_0.Height * 0.24851851f;
				num = A_0.Width * 5368f / 21600f;
				num4 = A_0.Height * 8048f / 21600f;
				num3 = A_0.Width * 8048f / 21600f;
				num6 = A_0.Height * 2716f / 21600f;
				num5 = A_0.Width * 2716f / 21600f;
				num8 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f;
				num7 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f;
				break;
			}
			break;
		case 2:
		{
			// Two adjustments must arrive in ascending code order. Each listed pair maps
			// Adjustments[0] to the lower code's offsets and Adjustments[1] to the higher code's.
			int code0 = ((PathToken)Shape.canvas.Adjustments[0]).Code;
			int code1 = ((PathToken)Shape.canvas.Adjustments[1]).Code;
			if (code0 == 327 && code1 == 328)
			{
				num2 = A_0.Height * (Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f);
				num = A_0.Width * (Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f);
				num4 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
				num3 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
				num6 = A_0.Height * 2716f / 21600f;
				num5 = A_0.Width * 2716f / 21600f;
				num8 = A_0.Height * 9468f / 21600f;
				num7 = A_0.Width * 9468f / 21600f;
			}
			else if (code0 == 327 && code1 == 329)
			{
				num2 = A_0.Height * (Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f);
				num = A_0.Width * (Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f);
				num4 = A_0.Height * 8048f / 21600f;
				num3 = A_0.Width * 8048f / 21600f;
				num6 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
				num5 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
				num8 = A_0.Height * 9468f / 21600f;
				num7 = A_0.Width * 9468f / 21600f;
			}
			else if (code0 == 327 && code1 == 330)
			{
				num2 = A_0.Height * (Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f);
				num = A_0.Width * (Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f);
				num4 = A_0.Height * 8048f / 21600f;
				num3 = A_0.Width * 8048f / 21600f;
				num6 = A_0.Height * 2716f / 21600f;
				num5 = A_0.Width * 2716f / 21600f;
				num8 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
				num7 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
			}
			else if (code0 == 328 && code1 == 329)
			{
				num2 = A_0.Height * 0.24851851f;
				num = A_0.Width * 5368f / 21600f;
				num4 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f;
				num3 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f;
				num6 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
				num5 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
				num8 = A_0.Height * 9468f / 21600f;
				num7 = A_0.Width * 9468f / 21600f;
			}
			else if (code0 == 328 && code1 == 330)
			{
				num2 = A_0.Height * 0.24851851f;
				num = A_0.Width * 5368f / 21600f;
				num4 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f;
				num3 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f;
				num6 = A_0.Height * 2716f / 21600f;
				num5 = A_0.Width * 2716f / 21600f;
				num8 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
				num7 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
			}
			else if (code0 == 329 && code1 == 330)
			{
				num2 = A_0.Height * 0.24851851f;
				num = A_0.Width * 5368f / 21600f;
				num4 = A_0.Height * 8048f / 21600f;
				num3 = A_0.Width * 8048f / 21600f;
				num6 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f;
				num5 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f;
				num8 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
				num7 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
			}
			// A pair of codes not listed, including a reversed order or a duplicate, matches no
			// branch and leaves all eight offsets at zero.
			break;
		}
		case 3:
		{
			// The four branches cover every three-of-four choice of codes, again only in ascending
			// order, with the missing code's pair on its default.
			int code0 = ((PathToken)Shape.canvas.Adjustments[0]).Code;
			int code1 = ((PathToken)Shape.canvas.Adjustments[1]).Code;
			int code2 = ((PathToken)Shape.canvas.Adjustments[2]).Code;
			if (code0 == 327 && code1 == 328 && code2 == 329)
			{
				num2 = A_0.Height * (Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f);
				num = A_0.Width * (Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f);
				num4 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
				num3 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
				num6 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[2]).Value) / 21600f;
				num5 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[2]).Value) / 21600f;
				num8 = A_0.Height * 9468f / 21600f;
				num7 = A_0.Width * 9468f / 21600f;
			}
			else if (code0 == 327 && code1 == 329 && code2 == 330)
			{
				num2 = A_0.Height * (Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f);
				num = A_0.Width * (Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f);
				num4 = A_0.Height * 8048f / 21600f;
				num3 = A_0.Width * 8048f / 21600f;
				num6 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
				num5 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
				num8 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[2]).Value) / 21600f;
				num7 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[2]).Value) / 21600f;
			}
			else if (code0 == 328 && code1 == 329 && code2 == 330)
			{
				num2 = A_0.Height * 0.24851851f;
				num = A_0.Width * 5368f / 21600f;
				num4 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f;
				num3 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f;
				num6 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
				num5 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
				num8 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[2]).Value) / 21600f;
				num7 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[2]).Value) / 21600f;
			}
			else if (code0 == 327 && code1 == 328 && code2 == 330)
			{
				num2 = A_0.Height * (Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f);
				num = A_0.Width * (Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f);
				num4 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
				num3 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
				num6 = A_0.Height * 2716f / 21600f;
				num5 = A_0.Width * 2716f / 21600f;
				num8 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[2]).Value) / 21600f;
				num7 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[2]).Value) / 21600f;
			}
			// An unmatched triple falls through with every offset still zero, as with two
			// adjustments.
			break;
		}
		case 4:
			// Four adjustments are taken by position as 327, 328, 329 and 330; their Code values
			// are not checked.
			num2 = A_0.Height * (Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f);
			num = A_0.Width * (Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f);
			num4 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
			num3 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
			num6 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[2]).Value) / 21600f;
			num5 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[2]).Value) / 21600f;
			num8 = A_0.Height * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[3]).Value) / 21600f;
			num7 = A_0.Width * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[3]).Value) / 21600f;
			break;
		default:
			// No adjustments, or more than four, use the defaults for all eight offsets.
			num2 = A_0.Height * 0.24851851f;
			num = A_0.Width * 5368f / 21600f;
			num4 = A_0.Height * 8048f / 21600f;
			num3 = A_0.Width * 8048f / 21600f;
			num6 = A_0.Height * 2716f / 21600f;
			num5 = A_0.Width * 2716f / 21600f;
			num8 = A_0.Height * 9468f / 21600f;
			num7 = A_0.Width * 9468f / 21600f;
			break;
		}
		// Point 0 is the left tip, and points 1 to 7 climb the upper-left quadrant to the top tip
		// at 8. The term (Width - num*2)/2 equals Width/2 - num, so num and num2 are distances
		// from the centre lines. num3, num5 and num7 are measured in from the left edge, and num4,
		// num6 and num8 down from the top. With defaults on a 216 by 216 box, point 3 sits at
		// (54.32, 94.68) and point 4 at (54.32, 54.32).
		points[0] = new PointF(A_0.X, A_0.Y + A_0.Height / 2f);
		points[1] = new PointF(A_0.X + num5, A_0.Y + num4);
		points[2] = new PointF(A_0.X + num5, A_0.Y + num8);
		points[3] = new PointF(A_0.X + (A_0.Width - num * 2f) / 2f, A_0.Y + num8);
		points[4] = new PointF(A_0.X + (A_0.Width - num * 2f) / 2f, A_0.Y + (A_0.Height - num2 * 2f) / 2f);
		points[5] = new PointF(A_0.X + num7, A_0.Y + (A_0.Height - num2 * 2f) / 2f);
		points[6] = new PointF(A_0.X + num7, A_0.Y + num6);
		points[7] = new PointF(A_0.X + num3, A_0.Y + num6);
		points[8] = new PointF(A_0.X + A_0.Width / 2f, A_0.Y);
		// Points 9 to 15 mirror points 7 down to 1 across the vertical centre line by subtracting
		// each x offset from Width, ending just before the right tip at 16.
		points[9] = new PointF(A_0.X + A_0.Width - num3, A_0.Y + num6);
		points[10] = new PointF(A_0.X + A_0.Width - num7, A_0.Y + num6);
		points[11] = new PointF(A_0.X + A_0.Width - num7, A_0.Y + (A_0.Height - num2 * 2f) / 2f);
		points[12] = new PointF(A_0.X + (A_0.Width - (A_0.Width - num * 2f) / 2f), A_0.Y + (A_0.Height - num2 * 2f) / 2f);
		points[13] = new PointF(A_0.X + (A_0.Width - (A_0.Width - num * 2f) / 2f), A_0.Y + num8);
		points[14] = new PointF(A_0.X + A_0.Width - num5, A_0.Y + num8);
		points[15] = new PointF(A_0.X + A_0.Width - num5, A_0.Y + num4);
		points[16] = new PointF(A_0.X + A_0.Width, A_0.Y + A_0.Height / 2f);
		// Points 17 to 23 mirror points 15 down to 9 across the horizontal centre line by
		// subtracting the y offsets from Height, leading to the bottom tip at 24.
		points[17] = new PointF(A_0.X + A_0.Width - num5, A_0.Y + A_0.Height - num4);
		points[18] = new PointF(A_0.X + A_0.Width - num5, A_0.Y + A_0.Height - num8);
		points[19] = new PointF(A_0.X + A_0.Width - (A_0.Width - num * 2f) / 2f, A_0.Y + A_0.Height - num8);
		points[20] = new PointF(A_0.X + (A_0.Width - (A_0.Width - num * 2f) / 2f), A_0.Y + A_0.Height - (A_0.Height - num2 * 2f) / 2f);
		points[21] = new PointF(A_0.X + (A_0.Width - num7), A_0.Y + A_0.Height - (A_0.Height - num2 * 2f) / 2f);
		points[22] = new PointF(A_0.X + A_0.Width - num7, A_0.Y + A_0.Height - num6);
		points[23] = new PointF(A_0.X + A_0.Width - num3, A_0.Y + A_0.Height - num6);
		points[24] = new PointF(A_0.X + A_0.Width / 2f, A_0.Y + A_0.Height);
		// Points 25 to 31 complete the lower-left quadrant, mirroring points 7 down to 1
		// vertically so the outline heads back toward point 0.
		points[25] = new PointF(A_0.X + num3, A_0.Y + A_0.Height - num6);
		points[26] = new PointF(A_0.X + num7, A_0.Y + A_0.Height - num6);
		points[27] = new PointF(A_0.X + num7, A_0.Y + A_0.Height - (A_0.Height - num2 * 2f) / 2f);
		points[28] = new PointF(A_0.X + (A_0.Width - num * 2f) / 2f, A_0.Y + A_0.Height - (A_0.Height - num2 * 2f) / 2f);
		points[29] = new PointF(A_0.X + (A_0.Width - num * 2f) / 2f, A_0.Y + A_0.Height - num8);
		points[30] = new PointF(A_0.X + num5, A_0.Y + A_0.Height - num8);
		points[31] = new PointF(A_0.X + num5, A_0.Y + A_0.Height - num4);
		// AddPolygon joins the last point back to the first, so no explicit closing edge is
		// needed.
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
