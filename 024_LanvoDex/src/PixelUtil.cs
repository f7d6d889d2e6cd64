/*
 * PixelUtil maps a linear index to bitmap coordinates and reads or writes pixels there. It also
 * packs colours into ints. ToPixelArray combines both to fill an array of width times height
 * entries, row by row.
 */
using System;
using System.Drawing;

internal class PixelUtil
{
	internal static Color GetPixelAt(Bitmap bitmap, long index)
	{
		int num = bitmap.Width - Convert.ToInt32(Math.Round((decimal)index / bitmap.Width, 0));
		int num2 = Convert.ToInt32(Math.Round((decimal)index / bitmap.Width, 0));
		if (num < 0 || num >= bitmap.Width || num2 < 0 || num2 >= bitmap.Height)
		{
			// Coordinates outside the bitmap give Gray instead of an exception.
			return Color.Gray;
		}
		return bitmap.GetPixel(num, num2);
	}

	internal static void SetPixelAt(ref Bitmap bitmap, long index, Color color)
	{
		int num = bitmap.Width - Convert.ToInt32(Math.Round((decimal)index / bitmap.Width, 0));
		int num2 = Convert.ToInt32(Math.Round((decimal)index / bitmap.Width, 0));
		// Writes outside the bitmap are silently ignored.
		if (num >= 0 && num < bitmap.Width && num2 >= 0 && num2 < bitmap.Height)
		{
			bitmap.SetPixel(num, num2, color);
		}
	}

	internal static int ColorToArgb(Color color)
	{
		// Alpha is dropped, so the result lies in 0..0xFFFFFF. For R 255, G 0 and B 16, the text
		// is "FF0010", which parses to 16711696.
		string text = $"{color.R:X2}"
				+ $"{color.G:X2}"
				+ $"{color.B:X2}";
		return int.Parse(text, System.Globalization.NumberStyles.HexNumber);
	}

	internal static int[] ToPixelArray(Bitmap bitmap)
	{
		int[] array = new int[bitmap.Width * bitmap.Height];
		for (int i = 0; i < bitmap.Height; i++)
		{
			for (int j = 0; j < bitmap.Width; j++)
			{
				// Row-major index: in a 10-wide bitmap, row 2 and column 3 give 23.
				long num = i * bitmap.Width + j;
				array[num] = ColorToArgb(GetPixelAt(bitmap, num));
			}
		}
		return array;
	}
}
