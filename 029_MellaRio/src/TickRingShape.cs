/*
 * Builds a star-like ring: 32 teeth around an ellipse that fills the rectangle, each running in to
 * a smaller inner ellipse and back out. The first canvas item sets the inner ellipse's size;
 * without items, a default ratio is used.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal class TickRingShape : ShapeRenderer4
{
	internal TickRingShape(Canvas A_0, float A_1, float A_2, Shape A_3) : base(A_0, A_1, A_2, A_3)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF A_0)
	{
		float x = A_0.X;
		float y = A_0.Y;
		float width = A_0.Width;
		float height = A_0.Height;
		float num = 0f;
		if (Shape.canvas.Items.Count > 0)
		{
			// Only the first item is read, and its code is not checked. With height 100, a value
			// of 5400 gives num = 50 * 0.5 = 25, and a value of 10800 gives 0, which puts every
			// inner point at the centre.
			num = height / 2f * (1f - Convert.ToSingle(((PathToken)Shape.canvas.Items[0]).Value) / 10800f);
		}
		else
		{
			num = height / 2f * 0.7708333f;
		}
		float num2 = A_0.Height / 2f - num;
		// num3 simplifies to 2 * num, the inner height, and num4 scales it by width / height so
		// the inner ellipse keeps the outer aspect; with width 200 and num 25, num4 = 100.
		float num3 = height - 2f * num2;
		float num4 = num3 * width / height;
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[3];
		// The 32 steps of 11.25 degrees cover the full circle, and each inner point sits at the
		// half-step angle. Sine is negated because y grows downward, and every coordinate is
		// truncated to an int.
		for (int i = 0; i < 32; i++)
		{
			array[0] = new PointF((float)((int)(x + width / 2f + Math.Cos((double)AngleConverter4.DegreesToRadians((float)i * 11.25f)) * (double)width / 2.0)), (float)((int)(y + height / 2f + -Math.Sin((double)AngleConverter4.DegreesToRadians((float)i * 11.25f)) * (double)height / 2.0)));
			array[2] = new PointF((float)((int)(x + width / 2f + Math.Cos((double)AngleConverter4.DegreesToRadians((float)(i + 1) * 11.25f)) * (double)width / 2.0)), (float)((int)(y + height / 2f + -Math.Sin((double)AngleConverter4.DegreesToRadians((float)(i + 1) * 11.25f)) * (double)height / 2.0)));
			array[1] = new PointF((float)((int)(x + width / 2f + Math.Cos((double)AngleConverter4.DegreesToRadians(5.625f + (float)i * 11.25f)) * (double)num4 / 2.0)), (float)((int)(y + height / 2f + -Math.Sin((double)AngleConverter4.DegreesToRadians(5.625f + (float)i * 11.25f)) * (double)num3 / 2.0)));
			// Each tooth ends at array[2], which the next pass recomputes as its array[0], so the
			// lines join into one connected figure.
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
		}
		return graphicsPath;
	}
}
