/*
 * Maps between System.Drawing colors and the Word97Color palette. Colors are packed into an int
 * with R in the low byte, then G, then B, and an inverted alpha in the high byte. ToWord97Color
 * picks the palette entry closest in saturation, brightness and, for non-gray pairs, hue. ToColor
 * unpacks an entry's stored value. Palette order follows Word97Color values, so an enum value is
 * also an index into PaletteArgb.
 */
using WelriTec.Fields.Shape;
using System;
using System.Drawing;

internal class Word97ColorMapper
{
	/// <summary>
	/// Values use PackArgb's layout. Entry 0, -16777216 (0xFF000000), reads as transparent black.
	/// </summary>
	private static readonly int[] PaletteArgb = new int[]
	{
		-16777216, 0, 16711680, 16776960, 65280, 16711935, 255, 65535,
		16777215, 8388608, 8421376, 32768, 8388736, 128, 32896, 8421504, 12632256
	};

	private Word97ColorMapper()
	{
	}

	internal static Word97Color ToWord97Color(Color color)
	{
		return NearestWord97Color(PackArgb(color));
	}

	internal static Color ToColor(Word97Color color)
	{
		return UnpackArgb(ToArgb(color));
	}

	internal static Word97Color NearestWord97Color(int argb)
	{
		// An exactly transparent black input maps to Auto without a search. For example,
		// Color.FromArgb(0, 0, 0, 0) packs to -16777216.
		if (argb == -16777216)
		{
			return Word97Color.Auto;
		}
		double bestDistance = double.MaxValue;
		Word97Color result = Word97Color.Black;
		int index = 0;
		int[] palette = PaletteArgb;
		while (index < palette.Length)
		{
			double distance = ColorDistance(palette[index], argb);
			// Using <= lets a later entry win ties, so equal distances resolve to the highest
			// index.
			if (distance <= bestDistance)
			{
				bestDistance = distance;
				result = (Word97Color)index;
			}
			index++;
		}
		return result;
	}

	private static double ColorDistance(int first, int second)
	{
		int[] array = new int[3];
		int[] array2 = new int[3];
		// Only the low three bytes are compared, so alpha plays no part in the distance.
		array[0] = first & 255;
		array[1] = (first & 0xFF00) >> 8;
		array[2] = (first & 0xFF0000) >> 16;
		array2[0] = second & 255;
		array2[1] = (second & 0xFF00) >> 8;
		array2[2] = (second & 0xFF0000) >> 16;
		Color color = Color.FromArgb(array[0], array[1], array[2]);
		Color color2 = Color.FromArgb(array2[0], array2[1], array2[2]);
		ColorValue firstValue = new ColorValue(color);
		ColorValue secondValue = new ColorValue(color2);
		double distance = Math.Abs(firstValue.GetSaturation() - secondValue.GetSaturation()) + Math.Abs(firstValue.GetBrightness() - secondValue.GetBrightness());
		// Hue is left out when either color is gray, so a gray's hue value does not pull it toward
		// any palette entry.
		if (IsGray(array[0], array[1], array[2]) || IsGray(array2[0], array2[1], array2[2]))
		{
			return distance;
		}
		distance += Math.Abs(firstValue.GetHue() - secondValue.GetHue());
		return distance;
	}

	private static bool IsGray(int red, int green, int blue)
	{
		return red == green && green == blue;
	}

	internal static int ToArgb(Word97Color color)
	{
		// Values past the end of the palette fall back to -16777216, which UnpackArgb turns into
		// transparent black.
		if ((int)color < PaletteArgb.Length)
		{
			return PaletteArgb[(int)color];
		}
		return -16777216;
	}

	internal static int PackArgb(Color color)
	{
		int num = 0;
		num |= color.R << 0;
		num |= color.G << 8;
		num |= color.B << 16;
		// Alpha is stored inverted, so opaque 255 becomes high byte 0 and transparent 0 becomes
		// 0xFF.
		return num | (~color.A << 24);
	}

	internal static Color UnpackArgb(int value)
	{
		// Reverses PackArgb. For example, 0x00FF0000 gives red 0, green 0, blue 255 and alpha 255,
		// which is opaque blue.
		int red = value & 255;
		int green = (value >> 8) & 255;
		int blue = (value >> 16) & 255;
		int num = (value >> 24) & 255;
		int alpha = ~num & 255;
		return Color.FromArgb(alpha, red, green, blue);
	}
}
