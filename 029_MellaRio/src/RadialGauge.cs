/*
 * Builds a sixteen-point star path inside a rectangle. Outer points lie on the ellipse that fills
 * the rectangle. Inner points lie on a smaller ellipse with the same proportions, whose size comes
 * from the first adjust value or a default. The path zigzags from each outer point to an inner
 * point and on to the next outer point.
 */
using System;
using System.Linq;

using System.Drawing.Drawing2D;
using System.Drawing;

internal class RadialGauge : ShapeRenderer4
		{
			internal RadialGauge(Canvas A_0, float A_1, float A_2, Shape A_3) : base(A_0, A_1, A_2, A_3)
			{
			}

			internal override GraphicsPath CreatePath(RectangleF A_0)
			{
				float num = A_0.X;
				float num2 = A_0.Y;
				float num3 = A_0.Width;
				float num4 = A_0.Height;
				float num5 = 0f;
				if (Shape.canvas.AdjustValues.Count <= 0)
				{
					// Default inner half-height is 0.7708333 of the half-height; height 96 gives
					// 37.
					num5 = num4 / 2f * 0.7708333f;
				}
				else
				{
					// The adjust value is read on a 10800 scale, so larger values shrink the inner
					// ellipse and 0 makes it match the outer one.
					num5 = num4 / 2f * (1f - System.Convert.ToSingle(((PathToken)Shape.canvas.AdjustValues[0]).Value) / 10800f);
				}
				float num9 = A_0.Height / 2f - num5;
				// Works out to twice the inner half-height, e.g. 74; the width is scaled by the
				// rectangle's aspect ratio, so width 200 gives about 154.17.
				float num6 = num4 - 2f * num9;
				float num7 = num6 * num3 / num4;
				GraphicsPath graphicsPath = new GraphicsPath();
				PointF[] array = new PointF[3];
				int num8 = 0;
				while (num8 < 16)
				{
					// Outer points sit every 22.5 degrees. The sine is negated because screen y
					// grows downward, and each coordinate is truncated to a whole pixel.
					array[0] = new PointF((float)(int)(num + num3 / 2f + Math.Cos(AngleConverter4.DegreesToRadians(num8 * 22.5)) * num3 / 2.0), (float)(int)(num2 + num4 / 2f + -Math.Sin(AngleConverter4.DegreesToRadians(num8 * 22.5)) * num4 / 2.0));
					array[2] = new PointF((float)(int)(num + num3 / 2f + Math.Cos(AngleConverter4.DegreesToRadians((num8 + 1) * 22.5)) * num3 / 2.0), (float)(int)(num2 + num4 / 2f + -Math.Sin(AngleConverter4.DegreesToRadians((num8 + 1) * 22.5)) * num4 / 2.0));
					// The inner point sits halfway between its two outer neighbours, at 11.25
					// degrees past the first.
					array[1] = new PointF((float)(int)(num + num3 / 2f + Math.Cos(AngleConverter4.DegreesToRadians(11.25 + num8 * 22.5)) * num7 / 2.0), (float)(int)(num2 + num4 / 2f + -Math.Sin(AngleConverter4.DegreesToRadians(11.25 + num8 * 22.5)) * num6 / 2.0));
					graphicsPath.AddLine(array[0], array[1]);
					graphicsPath.AddLine(array[1], array[2]);
					num8++;
				}
				return graphicsPath;
			}
		}
