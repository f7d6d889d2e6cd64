/*
 * Quadratic Bézier segment given by start, control and end points, with Length computing its arc
 * length in closed form.
 */
using System;
using System.Drawing;
internal struct QuadraticSegment
{
	private PointF control;
	private PointF end;
	private PointF start;
	[System.Runtime.CompilerServices.SpecialName]
	public PointF GetStart()
	{
		return start;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetStart(PointF value)
	{
		start = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public PointF GetControl()
	{
		return control;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetControl(PointF value)
	{
		control = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public PointF GetEnd()
	{
		return end;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetEnd(PointF value)
	{
		end = value;
	}
	public float Length()
	{
		// This is A = start − 2·control + end. It is zero only when control is the midpoint of
		// start and end, where the curve is a straight line; for example, (0,0), (1,0), (2,0)
		// gives the plain distance 2.
		PointF pointF = new PointF(start.X - 2f * control.X + end.X, start.Y - 2f * control.Y + end.Y);
		if (pointF.IsEmpty)
		{
			return (float)Math.Sqrt((double)(MathHelper.Square(end.X - start.X) + MathHelper.Square(end.Y - start.Y)));
		}
		PointF pointF2 = new PointF(2f * control.X - 2f * start.X, 2f * control.Y - 2f * start.Y);
		// These are the coefficients of the squared speed |B + 2A·t|² = num·t² + num2·t + num3,
		// with B = 2·(control − start). The last line integrates its square root over t from 0 to
		// 1.
		float num = 4f * (pointF.X * pointF.X + pointF.Y * pointF.Y);
		float num2 = 4f * (pointF.X * pointF2.X + pointF.Y * pointF2.Y);
		float num3 = pointF2.X * pointF2.X + pointF2.Y * pointF2.Y;
		double num4 = 2.0 * Math.Sqrt(num + num2 + num3);
		double num5 = Math.Sqrt((double)num);
		double num6 = 2f * num * num5;
		double num7 = 2.0 * Math.Sqrt((double)num3);
		double num8 = num2 / num5;
		return (float)((num6 * num4 + num5 * num2 * (num4 - num7) + (4f * num3 * num - num2 * num2) * Math.Log((2.0 * num5 + num8 + num4) / (num8 + num7))) / (4.0 * num6));
	}
}
