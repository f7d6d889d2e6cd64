/*
 * Shifts a color's RGB toward black or white by a signed amount, keeping alpha; two preset amounts
 * are set in the static constructor.
 */
using System.Drawing;
using System.Drawing.Imaging;

internal struct ColorAdjuster2
{
	public static readonly float LightAmount;

	public static readonly float MediumAmount;

	public static Color AdjustColor(Color color, float amount)
	{
		if (amount == 0f)
		{
			return color;
		}
		float red = color.R;
		float green = color.G;
		float blue = color.B;
		if (amount < 0f)
		{
			// A negative amount becomes a scale factor, so -0.3 multiplies each channel by 0.7.
			amount = 1f + amount;
			red *= amount;
			green *= amount;
			blue *= amount;
		}
		else
		{
			// A positive amount moves each channel that fraction toward 255: 100 at 0.5 gives
			// 177.5, which the int cast truncates to 177.
			red = (255f - red) * amount + red;
			green = (255f - green) * amount + green;
			blue = (255f - blue) * amount + blue;
		}
		return Color.FromArgb(color.A, (int)red, (int)green, (int)blue);
	}

	static ColorAdjuster2()
	{
		LightAmount = 0.3f;
		MediumAmount = 0.5f;
	}
}
