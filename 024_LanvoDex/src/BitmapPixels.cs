/*
 * Reads and writes single bitmap pixels by a flat index and packs a Color's red, green and blue
 * bytes into an int by formatting them and parsing the joined text as hexadecimal. ToPixelArray
 * applies both steps to every pixel of a bitmap.
 */
using LanvoDex.Actions;
using System;
using System.Drawing;
using System.Globalization;

internal class BitmapPixels
{
	internal static Color GetPixelAt(Bitmap bitmap, long index)
	{
		// Both coordinates come from index / Width, rounded half-to-even as decimal rounding does
		// by default. For width 10 and index 25, 2.5 rounds to 2, so x = 8 and y = 2. Only the
		// upper bounds are checked, and a miss returns Gray.
		int x = bitmap.Width - Convert.ToInt32(Math.Round((decimal)index / (decimal)bitmap.Width, 0));
		int y = Convert.ToInt32(Math.Round((decimal)index / (decimal)bitmap.Width, 0));
		if (x >= bitmap.Width || y >= bitmap.Height)
		{
			return Color.Gray;
		}
		return bitmap.GetPixel(x, y);
	}

	internal static void SetPixelAt(ref Bitmap bitmap, long index, Color color)
	{
		// Uses the same mapping as GetPixelAt, and an index out of range is dropped without
		// writing.
		int x = bitmap.Width - Convert.ToInt32(Math.Round((decimal)index / (decimal)bitmap.Width, 0));
		int y = Convert.ToInt32(Math.Round((decimal)index / (decimal)bitmap.Width, 0));
		if (x >= bitmap.Width || y >= bitmap.Height)
		{
			return;
		}
		bitmap.SetPixel(x, y, color);
	}

	internal static int ColorToInt(Color color)
	{
		int num = 19;
		// Each byte is formatted with the string PdfNamedAction.b returns for 19, so the bit
		// layout of the parsed hexadecimal result follows that format.
		string text = string.Format(PdfNamedAction.b("", num), color.R) + string.Format(PdfNamedAction.b("", num), color.G) + string.Format(PdfNamedAction.b("", num), color.B);
		return int.Parse(text, NumberStyles.HexNumber);
	}

	internal static int[] ToPixelArray(Bitmap bitmap)
	{
		int[] array = new int[bitmap.Width * bitmap.Height];
		for (int row = 0; row < bitmap.Height; row++)
		{
			for (int column = 0; column < bitmap.Width; column++)
			{
				// The index is row-major, and each index goes through GetPixelAt's own coordinate
				// mapping.
				long index = row * bitmap.Width + column;
				array[index] = ColorToInt(GetPixelAt(bitmap, index));
			}
		}
		return array;
	}
}
