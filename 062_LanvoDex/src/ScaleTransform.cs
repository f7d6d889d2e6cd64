/*
 * Rescales the red, green and blue channels by the options' amount and keeps alpha: amounts at or
 * below zero pull normalized channels toward zero, positive amounts pull them toward one.
 */
using System;

internal class ScaleTransform : ColorTransform
{
	public ScaleTransform()
	{
	}

	public ScaleTransform(TransformOptions A_0)
	{
		this.SetOptions(A_0);
	}

	public override ArgbColor ScaleBounds(ArgbColor A_0)
	{
		int num = this.ScaleChannel(A_0.GetRed());
		int num2 = this.ScaleChannel(A_0.GetGreen());
		int num3 = this.ScaleChannel(A_0.GetBlue());
		return new ArgbColor(A_0.GetAlpha(), num, num2, num3);
	}

	private int ScaleChannel(int A_0)
	{
		double num = ColorMath.Normalize(A_0);
		double num2 = this.GetOptions().GetAmount();
		double num3;
		// Amount -0.25 turns a normalized 0.8 into 0.6; amount 0.25 turns 0.8 into 0.2 + 0.75 =
		// 0.95.
		if (!(num2 > 0.0))
		{
			num3 = num * (1.0 + num2);
		}
		else
		{
			num3 = num * num2 + (1.0 - num2);
		}
		return ColorMath.Denormalize(num3);
	}

	protected override ColorTransform Clone()
	{
		return new ScaleTransform();
	}
}
