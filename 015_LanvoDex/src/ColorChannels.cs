/// <summary>
/// Stores a color as hue, saturation and lightness, and converts from a Brush2 RGB color and back.
/// The property setters pass each channel through AngleMath.wqd with bounds 0 and 1. Hue is stored
/// divided by 6, so each sixth of its range is one RGB sector.
/// </summary>
internal class ColorChannels
{
	private double hue;

	private double lightness;

	private double saturation;

	public double Hue
	{
		get
		{
			return hue;
		}
		set
		{
			hue = AngleMath.wqd(value, 0.0, 1.0);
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
			saturation = AngleMath.wqd(value, 0.0, 1.0);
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
			lightness = AngleMath.wqd(value, 0.0, 1.0);
		}
	}

	public ColorChannels(double hue, double saturation, double lightness)
	{
		Hue = hue;
		Saturation = saturation;
		this.Lightness = lightness;
	}

	/// <summary>
	/// Writes the fields directly, bypassing the setters. Example: RGB (255, 128, 0) gives max 1,
	/// min 0, lightness 0.5, saturation 1/1 = 1 and hue 0.502 / 1 = 0.502, which is divided by 6 to
	/// about 0.084.
	/// </summary>
	public ColorChannels(Brush2 color)
	{
		double red = (double)(int)color.qep() / 255.0;
		double green = (double)(int)color.qeq() / 255.0;
		double blue = (double)(int)color.qer() / 255.0;
		double max = System.Math.Max(System.Math.Max(red, green), blue);
		double min = System.Math.Min(System.Math.Min(red, green), blue);
		double average = (max + min) / 2.0;
		lightness = average;
		hue = average;
		saturation = average;
		if (max != min)
		{
			double delta = max - min;
			saturation = ((!(lightness > 0.5)) ? (delta / (max + min)) : (delta / (2.0 - max - min)));
			if (red == max)
			{
				hue = ((green - blue) / delta + (double)((!(green >= blue)) ? 6 : 0));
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
		else
		{
			hue = 0.0;
			saturation = 0.0;
		}
		hue /= 6.0;
	}

	/// <summary>
	/// Example: hue 0.0833, saturation 1 and lightness 0.5 give q 1 and p 0. Red at t 0.4167
	/// returns q, green at t 0.0833 gives 0.5, and blue wraps from -0.25 to 0.75 and returns p. The
	/// int casts then truncate to (255, 127, 0).
	/// </summary>
	public Brush2 ToRgb()
	{
		double red;
		double green;
		double blue;
		if (saturation == 0.0)
		{
			red = lightness;
			green = lightness;
			blue = lightness;
		}
		else
		{
			double q = ((!(lightness < 0.5)) ? (lightness + saturation - lightness * saturation) : (lightness * (1.0 + saturation)));
			double p = 2.0 * lightness - q;
			red = HueToRgb(p, q, hue + 0.3333333333333333);
			green = HueToRgb(p, q, hue);
			blue = HueToRgb(p, q, hue - 0.3333333333333333);
		}
		return Brush2.qet((int)(255.0 * red), (int)(255.0 * green), (int)(255.0 * blue));
	}

	private static double HueToRgb(double p, double q, double t)
	{
		if (t > 1.0)
		{
			t -= 1.0;
		}
		else if (t < 0.0)
		{
			t += 1.0;
		}
		if (!(t < 0.16666666666666666))
		{
			if (!(t < 0.5))
			{
				if (!(t < 0.6666666666666666))
				{
					return p;
				}
				return p + (q - p) * (0.6666666666666666 - t) * 6.0;
			}
			return q;
		}
		return p + (q - p) * 6.0 * t;
	}
}
