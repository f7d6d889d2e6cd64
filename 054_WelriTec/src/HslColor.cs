/*
 * Holds a color as hue, saturation and lightness, each a fraction from 0 to 1, and converts it to
 * and from RGB. The Color constructor works out HSL from the 0–255 channels. ToColor and
 * ToRgbColor run the same inverse math and differ only in the type they build; each calls
 * HueToChannel once per channel, with the hue shifted by +1/3, 0 and −1/3.
 */
using System;

internal class HslColor
{
	/// <summary>
	/// Hue is a fraction of a full turn, not degrees. The Color constructor writes these fields
	/// directly, so its values skip the property setters.
	/// </summary>
	private double hue;

	private double saturation;

	private double lightness;

	public double Saturation
	{
		get
		{
			return saturation;
		}
		set
		{
			saturation = NumberFormatter2.smethod_2(value, 0.0, 1.0);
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
			lightness = NumberFormatter2.smethod_2(value, 0.0, 1.0);
		}
	}

	public double Hue
	{
		get
		{
			return hue;
		}
		set
		{
			hue = NumberFormatter2.smethod_2(value, 0.0, 1.0);
		}
	}

	public HslColor(double hue, double saturation, double lightness)
	{
		Hue = hue;
		Saturation = saturation;
		Lightness = lightness;
	}

	public HslColor(System.Drawing.Color color)
	{
		double red = (double)((int)color.R) / 255.0;
		double green = (double)((int)color.G) / 255.0;
		double blue = (double)((int)color.B) / 255.0;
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
			// For pure red (255,0,0): max is 1, min is 0, lightness is 0.5 and delta is 1.
			// Lightness is not above 0.5, so saturation is 1/(1+0) = 1.
			saturation = ((lightness > 0.5) ? (delta / (2.0 - max - min)) : (delta / (max + min)));
			if (red == max)
			{
				// Adding 6 when green is below blue keeps the sector non-negative. For (255,0,128)
				// this gives about −0.5 + 6 = 5.5, and dividing by 6 below leaves about 0.92.
				hue = (green - blue) / delta + (double)((green < blue) ? 6 : 0);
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

	internal global::spr䎛 ToRgbColor()
	{
		double red = 0.0;
		double green = 0.0;
		double blue = 0.0;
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
			// q and p are the upper and lower channel levels. At lightness 0.5 and saturation 1, q
			// = 1 and p = 0, so red (t = 1/3) gets q = 1, green (t = 0) gets p = 0, and the (int)
			// casts below truncate rather than round.
			double q = (lightness < 0.5) ? (lightness * (1.0 + saturation)) : (lightness + saturation - lightness * saturation);
			double p = 2.0 * lightness - q;
			red = HueToChannel(p, q, hue + 0.33333333333333331);
			green = HueToChannel(p, q, hue);
			blue = HueToChannel(p, q, hue - 0.33333333333333331);
		}
		return global::spr䎛.ᜀ((int)(255.0 * red), (int)(255.0 * green), (int)(255.0 * blue));
	}

	public System.Drawing.Color ToColor()
	{
		double red = 0.0;
		double green = 0.0;
		double blue = 0.0;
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
			double q = (lightness < 0.5) ? (lightness * (1.0 + saturation)) : (lightness + saturation - lightness * saturation);
			double p = 2.0 * lightness - q;
			red = HueToChannel(p, q, hue + 0.33333333333333331);
			green = HueToChannel(p, q, hue);
			blue = HueToChannel(p, q, hue - 0.33333333333333331);
		}
		return System.Drawing.Color.FromArgb((int)(255.0 * red), (int)(255.0 * green), (int)(255.0 * blue));
	}

	/// <summary>
	/// Wraps t back into 0–1 with a single add or subtract. It then rises from p toward q below
	/// 1/6, stays at q up to 1/2, falls back toward p until 2/3, and is p after that.
	/// </summary>
	private static double HueToChannel(double p, double q, double t)
	{
		if (t < 0.0)
		{
			t += 1.0;
		}
		if (t > 1.0)
		{
			t -= 1.0;
		}
		if (t < 0.16666666666666666)
		{
			return p + (q - p) * 6.0 * t;
		}
		if (t < 0.5)
		{
			return q;
		}
		if (t < 0.66666666666666663)
		{
			return p + (q - p) * (0.66666666666666663 - t) * 6.0;
		}
		return p;
	}
}
