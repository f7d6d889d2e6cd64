/*
 * Builds an outline of ten vertices fitted to the given rectangle, alternating between an outer
 * ellipse at 18° + k·72° and a smaller inner ellipse at 54° + k·72°. The first adjustment value,
 * or 20040 when there is none, sets how large the inner ring is. The shape's Flip value picks a
 * top-down layout (1 or 4) or a vertically mirrored one (2 or 3). Any other Flip value returns an
 * empty path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcShape : ShapeRenderer7
{
	internal ArcShape(Canvas A_0, float A_1, float A_2, ShapeStyle5 A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override GraphicsPath CreateBasePath(RectangleF A_0)
	{
		float height = A_0.Height;
		float width = A_0.Width;
		float num = A_0.X;
		float num2 = A_0.Y;
		// Both branches end up scaling by the height, because Min picks it when the box is wider
		// and Max picks it otherwise; for example, height 100 with no adjustment gives
		// 100·20040/100000 = 20.04.
		float num3 = 0f;
		if (Shape.Adjustments != null && Shape.Adjustments.Values.Count > 0)
		{
			if (width > height)
			{
				num3 = Math.Min(width, height) * Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000f;
			}
			else
			{
				num3 = Math.Max(width, height) * Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000f;
			}
		}
		else if (width > height)
		{
			num3 = Math.Min(width, height) * 20040f / 100000f;
		}
		else
		{
			num3 = Math.Max(width, height) * 20040f / 100000f;
		}
		// The box is enlarged so the outer vertices, which do not reach the full ellipse, land on
		// the original edges: height 100 becomes 100·2/(1+sin54°≈1.809) ≈ 110.56 and width 200
		// becomes 200/cos18° ≈ 210.29.
		height = (float)(2f * height / (1.0 + Math.Sin(AngleConverter3.ToRadians(54.0))));
		width = (float)(width / Math.Cos(AngleConverter3.ToRadians(18.0)));
		// The inner vertical diameter is the enlarged height minus twice (half the original height
		// − num3 + 6): 110.56 − 2·35.96 ≈ 38.64, and num6 scales this to the same aspect, ≈ 73.5.
		float num4 = A_0.Height / 2f - num3 + 6f;
		float num5 = height - 2f * num4;
		float num6 = num5 * width / height;
		// This shifts left by half the added width (210.29·(1−cos18°)/2 ≈ 5.15), so the center
		// stays where the original rectangle's center was.
		num = (float)(num - width * (1.0 - Math.Cos(AngleConverter3.ToRadians(18.0))) / 2.0);
		GraphicsPath val2 = new GraphicsPath();
		PointF[] array = new PointF[3];
		switch (Shape.Flip)
		{
		case 1:
		case 4:
			for (int num7 = 0; num7 < 5; num7++)
			{
				// Coordinates are truncated to whole pixels, and sine is negated because screen y
				// grows downward; each pass chains outer → inner → next outer vertex.
				array[0] = new PointF((float)(int)(num + width / 2f + Math.Cos(AngleConverter3.ToRadians(18 + num7 * 72)) * width / 2.0), (float)(int)(num2 + height / 2f + -Math.Sin(AngleConverter3.ToRadians(18 + num7 * 72)) * height / 2.0));
				array[1] = new PointF((float)(int)(num + width / 2f + Math.Cos(AngleConverter3.ToRadians(54 + num7 * 72)) * num6 / 2.0), (float)(int)(num2 + height / 2f + -Math.Sin(AngleConverter3.ToRadians(54 + num7 * 72)) * num5 / 2.0));
				array[2] = new PointF((float)(int)(num + width / 2f + Math.Cos(AngleConverter3.ToRadians(18 + (num7 + 1) * 72)) * width / 2.0), (float)(int)(num2 + height / 2f + -Math.Sin(AngleConverter3.ToRadians(18 + (num7 + 1) * 72)) * height / 2.0));
				val2.AddLine(array[0], array[1]);
				val2.AddLine(array[1], array[2]);
			}
			break;
		case 2:
		case 3:
			for (int num8 = 0; num8 < 5; num8++)
			{
				// This is the same ring reflected inside num2…num2+height, so the top vertex of
				// the other layout ends up at the bottom.
				array[0] = new PointF((float)(int)(num + width / 2f + Math.Cos(AngleConverter3.ToRadians(18 + num8 * 72)) * width / 2.0), (float)(int)(num2 + height - (height / 2f + -Math.Sin(AngleConverter3.ToRadians(18 + num8 * 72)) * height / 2.0)));
				array[1] = new PointF((float)(int)(num + width / 2f + Math.Cos(AngleConverter3.ToRadians(54 + num8 * 72)) * num6 / 2.0), (float)(int)(num2 + height - (height / 2f + -Math.Sin(AngleConverter3.ToRadians(54 + num8 * 72)) * num5 / 2.0)));
				array[2] = new PointF((float)(int)(num + width / 2f + Math.Cos(AngleConverter3.ToRadians(18 + (num8 + 1) * 72)) * width / 2.0), (float)(int)(num2 + height - (height / 2f + -Math.Sin(AngleConverter3.ToRadians(18 + (num8 + 1) * 72)) * height / 2.0)));
				val2.AddLine(array[0], array[1]);
				val2.AddLine(array[1], array[2]);
			}
			break;
		}
		return val2;
	}
}
