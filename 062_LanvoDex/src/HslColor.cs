/*
 * Holds a color as hue, saturation and lightness in the range 0–1. It converts from ArgbColor with
 * the usual min/max formulas, and converts back by sampling HueToComponent at three hue offsets.
 */
using System;

internal partial class HslColor
{
	private double hue;

	private double lightness;

	private double saturation;

	public HslColor(double hue, double saturation, double lightness)
	{
		Hue = hue;
		Saturation = saturation;
		Lightness = lightness;
	}

	public HslColor(ArgbColor color)
	{
		double red = color.Red / 255.0;
		double green = color.Green / 255.0;
		double blue = color.Blue / 255.0;
		double max = Math.Max(Math.Max(red, green), blue);
		double min = Math.Min(Math.Min(red, green), blue);
		double average = (max + min) / 2.0;
		lightness = average;
		hue = average;
		saturation = average;
		if (max == min)
		{
			hue = 0.0;
			saturation = 0.0;
		}
		else
		{
			double delta = max - min;
			if (lightness > 0.5)
			{
				saturation = delta / (2.0 - max - min);
			}
			else
			{
				saturation = delta / (max + min);
			}
			if (red == max)
			{
				// Hue is measured here in sixths of the circle; adding 6 when green < blue keeps
				// it positive, and the division by 6 below maps it to 0–1.
				hue = (green - blue) / delta + (green < blue ? 6 : 0);
			}
			else if (green == max)
			{
				hue = (blue - red) / delta + 2.0;
			}
			else if (blue == max)
			{
				hue = (red - green) / delta + 4.0;
			}
		}
		hue /= 6.0;
	}

	public double Hue
	{
		get
		{
			return hue;
		}
		set
		{
			hue = MathUtil.Clamp(value, 0.0, 1.0);
		}
	}

	public double Saturation
	{
		get
		{
			return saturation;
		}
		set
		{
			saturation = MathUtil.Clamp(value, 0.0, 1.0);
		}
	}

	public double Lightness
	{
		get
		{
			return lightness;
		}
		set
		{
			lightness = MathUtil.Clamp(value, 0.0, 1.0);
		}
	}

	public ArgbColor ToRgb()
	{
		double red;
		double green;
		double blue;
		if (lightness == 0.0)
		{
			red = 0.0;
			green = 0.0;
			blue = 0.0;
		}
		else if (saturation == 0.0)
		{
			red = lightness;
			green = lightness;
			blue = lightness;
		}
		else
		{
			double upper = (lightness < 0.5) ? (lightness * (1.0 + saturation)) : (lightness + saturation - lightness * saturation);
			double lower = 2.0 * lightness - upper;
			// For pure red, lightness 0.5 and saturation 1 give upper 1 and lower 0. Red samples
			// position 1/3 (upper), green samples 0 (lower) and blue samples 2/3 (lower), giving
			// 255, 0, 0.
			red = HueToComponent(lower, upper, hue + 0.3333333333333333);
			green = HueToComponent(lower, upper, hue);
			blue = HueToComponent(lower, upper, hue - 0.3333333333333333);
		}
		// The cast truncates rather than rounds, so 0.999 becomes 254, not 255.
		return ArgbColor.FromRgb((int)(255.0 * red), (int)(255.0 * green), (int)(255.0 * blue));
	}

	private static double HueToComponent(double lower, double upper, double position)
	{
		// Offsets of ±1/3 from a hue in 0–1 stay within −1/3 to 4/3, so a single wrap brings the
		// position back into 0–1.
		if (position < 0.0)
		{
			position += 1.0;
		}
		if (position > 1.0)
		{
			position -= 1.0;
		}
		if (position < 0.16666666666666666)
		{
			return lower + (upper - lower) * 6.0 * position;
		}
		if (position < 0.5)
		{
			return upper;
		}
		if (position < 0.6666666666666666)
		{
			return lower + (upper - lower) * (0.6666666666666666 - position) * 6.0;
		}
		return lower;
	}
}
