/*
 * Holds a one-bit-per-pixel raster sized from a point size and a resolution. Pixels are set
 * relative to a movable cursor origin.
 */
using System;
using System.Drawing;

internal class MonoBitmap
{
	private byte[,] bitmap;

	private double dpi;

	private int points;

	private double pixels;

	private int cursorX;

	private int cursorY;

	private int shade;

	public MonoBitmap(int A_0, double A_1)
	{
		dpi = A_1;
		points = A_0;
		// 72 points at 300 dpi give 300 pixels, so the array is 38 byte columns by 300 rows.
		pixels = A_1 * A_0 / 72.0;
		bitmap = new byte[(int)Math.Ceiling(pixels / 8.0), (int)Math.Ceiling(pixels)];
		cursorX = 0;
		cursorY = 0;
	}

	public byte[,] Bitmap()
	{
		return bitmap;
	}

	public double Dpi()
	{
		return dpi;
	}

	public double Pixels()
	{
		return pixels;
	}

	public int Points()
	{
		return points;
	}

	public int CursorX()
	{
		return cursorX;
	}

	public void CursorX(int A_0)
	{
		cursorX = A_0;
	}

	public int CursorY()
	{
		return cursorY;
	}

	public void CursorY(int A_0)
	{
		cursorY = A_0;
	}

	public int Shade()
	{
		return shade;
	}

	public void Shade(int A_0)
	{
		shade = A_0;
	}

	/// <summary>
	/// Each byte packs eight horizontal pixels, with the lowest bit as the leftmost pixel of its
	/// group.
	/// </summary>
	public void MarkPixel(int A_0, int A_1)
	{
		int x = A_0 - cursorX;
		int y = A_1 - cursorY;
		if (x < 0 || y < 0)
		{
			return;
		}
		int column = 0;
		// This divides x by 8: x = 19 gives column 2 and bit 3.
		while (x >= 8)
		{
			x -= 8;
			column++;
		}
		// Pixels past the right or bottom edge are dropped silently.
		try
		{
			Bitmap()[column, y] |= (byte)(1 << x);
		}
		catch (IndexOutOfRangeException)
		{
		}
	}
}
