/*
 * Lightens or darkens a colour by a signed factor, keeping its alpha.
 */
using System.Drawing;

internal struct ColorShading
{
	public static readonly float MinShadeFactor;

	public static readonly float MaxShadeFactor;

	/// <summary>
	/// Negative factors scale each channel by 1 + factor (100 at -0.25 gives 75); positive ones
	/// move it toward 255 (100 at 0.5 gives 177). Factors beyond -1..1 yield channels FromArgb
	/// rejects.
	/// </summary>
	public static Color AdjustBrightness(Color color, float factor)
	{
		float red = color.R;
		float green = color.G;
		float blue = color.B;
		if (factor == 0f)
		{
			return color;
		}
		if (factor < 0f)
		{
			factor = 1f + factor;
			red *= factor;
			green *= factor;
			blue *= factor;
		}
		else
		{
			red = (255f - red) * factor + red;
			green = (255f - green) * factor + green;
			blue = (255f - blue) * factor + blue;
		}
		return Color.FromArgb(color.A, (int)red, (int)green, (int)blue);
	}

	static ColorShading()
	{
		MinShadeFactor = 0.3f;
		MaxShadeFactor = 0.5f;
	}
}
