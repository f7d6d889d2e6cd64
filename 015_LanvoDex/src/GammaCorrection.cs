/*
 * Converts between 8-bit sRGB channel values and linear-light doubles using the sRGB transfer
 * curve, clamping input outside range. UnpackComponents and PackComponents apply these conversions
 * to the three color channels of an ArgbColor.
 */
using System;

internal class GammaCorrection
{
	public static double ToLinearComponent(int value)
	{
		double component = value / 255d;
		if (component < 0d)
		{
			return 0d;
		}
		if (component <= 0.04045)
		{
			return component / 12.92;
		}
		if (component <= 1d)
		{
			return Math.Pow((component + 0.055) / 1.055, 2.4);
		}
		return 1d;
	}

	public static int ToGammaByte(double value)
	{
		double component;
		if (value < 0d)
		{
			component = 0d;
		}
		else if (value <= 0.0031308)
		{
			component = value * 12.92;
		}
		else if (value < 1d)
		{
			component = 1.055 * Math.Pow(value, 1d / 2.4) - 0.055;
		}
		else
		{
			component = 1d;
		}
		return MathUtil.RoundToInt(component * 255d);
	}

	public static double[] UnpackComponents(ArgbColor color)
	{
		int argb = color.ToArgb();
		double[] components = new double[3];
		// Reading the low byte first and filling from index 2 down puts the lowest byte at index
		// 2. The top byte is discarded after three shifts.
		for (int i = 2; i >= 0; i--)
		{
			components[i] = ToLinearComponent(argb & 255);
			argb >>= 8;
		}
		return components;
	}

	public static ArgbColor PackComponents(double[] components)
	{
		// With three components, the three shifts move this 255 into the top byte.
		int argb = 255;
		foreach (double component in components)
		{
			argb <<= 8;
			argb |= ToGammaByte(component);
		}
		return new ArgbColor(argb);
	}

	public GammaCorrection()
	{
	}
}
