/*
 * Builds a closed eight-point polygon of a block arrow with a notched tail, filling the given
 * rectangle. Head length and shaft thickness come from up to two adjustment tokens in Item.Cursor,
 * or from default fractions, and Item.Direction picks whether the tip points right or left.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShapeGeometry : ShapeRenderer2
{
	internal ArrowShapeGeometry(Canvas A_0, float A_1, float A_2, ShapeNode A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF A_0)
	{
		GraphicsPath graphicsPath;
		float num = A_0.X;
		float num2 = A_0.Y;
		float num3 = A_0.Width;
		float num4 = A_0.Height;
		float num8 = 0f;
		float num7 = 0f;
		// Adjustment values are on a 21600 scale across the width and 10800 across the height; for
		// a width of 100 and a Value of 16200, the head length num7 is 100 * 5400 / 21600 = 25.
		if (Item.Cursor.Items.Count == 2)
		{
			num7 = num3 * (Convert.ToSingle(21600 - ((PathToken)Item.Cursor.Items[0]).Value) / 21600f);
			num8 = num4 * Convert.ToSingle(10800 - ((PathToken)Item.Cursor.Items[1]).Value) / 10800f;
		}
		else if (Item.Cursor.Items.Count == 1)
		{
			// With one token, code 327 means it sets the head length and the default shaft
			// thickness is used; otherwise it sets the thickness.
			if (((PathToken)Item.Cursor.Items[0]).Code == 327)
			{
				num7 = num3 * (Convert.ToSingle(21600 - ((PathToken)Item.Cursor.Items[0]).Value) / 21600f);
				num8 = num4 * 0.46666667f;
			}
			else
			{
				num7 = num3 * 0.23333333f;
				num8 = num4 * Convert.ToSingle(10800 - ((PathToken)Item.Cursor.Items[0]).Value) / 10800f;
			}
		}
		else
		{
			num7 = num3 * 0.23333333f;
			num8 = num4 * 0.46666667f;
		}
		graphicsPath = new GraphicsPath();
		// num5 is the gap above and below the shaft, and num6 is the tail notch depth, which
		// scales the head length by half the shaft thickness over half the total height.
		float num5 = (num4 - num8) / 2f;
		float num6 = num8 / 2f / (num5 + num8 / 2f) * num7;
		PointF[] array = new PointF[8];
		int num9 = Item.Direction;
		switch (num9)
		{
		// Cases 1 and 2 put the tip at the right edge, with the notch point set in from the left
		// edge by num6.
		case 1:
		case 2:
			array[0] = new PointF(num, num2 + num5);
			array[1] = new PointF(num + num3 - num7, num2 + num5);
			array[2] = new PointF(num + num3 - num7, num2);
			array[3] = new PointF(num + num3, num2 + num4 / 2f);
			array[4] = new PointF(num + num3 - num7, num2 + num4);
			array[5] = new PointF(num + num3 - num7, num2 + num4 - num5);
			array[6] = new PointF(num, num2 + num4 - num5);
			array[7] = new PointF(num + num6, num2 + num5 + num8 / 2f);
			break;
		// Cases 3 and 4 mirror the right-pointing points so that the tip sits at the left edge.
		case 3:
		case 4:
			array[0] = new PointF(num + num3, num2 + num5);
			array[1] = new PointF(num + num7, num2 + num5);
			array[2] = new PointF(num + num7, num2);
			array[3] = new PointF(num, num2 + num4 / 2f);
			array[4] = new PointF(num + num7, num2 + num4);
			array[5] = new PointF(num + num7, num2 + num4 - num5);
			array[6] = new PointF(num + num3, num2 + num4 - num5);
			array[7] = new PointF(num + num3 - num6, num2 + num5 + num8 / 2f);
			break;
		}
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
