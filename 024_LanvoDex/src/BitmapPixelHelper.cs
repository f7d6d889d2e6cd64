/*
 * Converts a bitmap into an array of packed integer colors. ToPixelArray walks every row-major
 * position, GetPixelAt maps that linear index to a pixel, and ColorToHex joins the formatted red,
 * green and blue parts and parses the result as one hexadecimal number.
 */
using System;
using System.Drawing;

internal class BitmapPixelHelper
{
	internal static System.Drawing.Color GetPixelAt(System.Drawing.Bitmap bitmap, long index)
	{
		int x = bitmap.Width - Convert.ToInt32(Math.Round((decimal)index / (decimal)bitmap.Width, 0));
		int y = Convert.ToInt32(Math.Round((decimal)index / (decimal)bitmap.Width, 0));
		if (y < bitmap.Width && x < bitmap.Height)
		{
			return bitmap.GetPixel(x, y);
		}
		// Positions that fail the bounds test read as gray rather than throwing.
		return Color.Gray;
	}

	/// <summary>
	/// Uses the same index-to-point mapping as GetPixelAt and silently skips writes that fall
	/// outside the tested bounds.
	/// </summary>
	internal static void SetPixelAt(ref Bitmap bitmap, long index, Color color)
	{
		int x = bitmap.Width - Convert.ToInt32(Math.Round((decimal)index / (decimal)bitmap.Width, 0));
		int y = Convert.ToInt32(Math.Round((decimal)index / (decimal)bitmap.Width, 0));
		if (x < bitmap.Width && y < bitmap.Height)
		{
			bitmap.SetPixel(x, y, color);
		}
	}

	internal static int ColorToHex(System.Drawing.Color color)
	{
		int num = 4;
		// Each channel is formatted with the string returned by PdfNamedAction.b, and the three
		// pieces are concatenated in R, G, B order before parsing.
		string s = string.Format(LanvoDex.Actions.PdfNamedAction.b("", num), color.R) + string.Format(LanvoDex.Actions.PdfNamedAction.b("", num), color.G) + string.Format(LanvoDex.Actions.PdfNamedAction.b("", num), color.B);
		return int.Parse(s, System.Globalization.NumberStyles.HexNumber);
	}

	internal static int[] ToPixelArray(System.Drawing.Bitmap bitmap)
	{
		int[] array = new int[bitmap.Width * bitmap.Height];
		for (int row = 0; row < bitmap.Height; row++)
		{
			for (int column = 0; column < bitmap.Width; column++)
			{
				// Row-major index, so row 2, column 3 of a 10-wide bitmap gives 23.
				long index = row * bitmap.Width + column;
				array[index] = ColorToHex(GetPixelAt(bitmap, index));
			}
		}
		return array;
	}
}
