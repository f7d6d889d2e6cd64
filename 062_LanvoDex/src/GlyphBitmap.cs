/*
 * Holds a square one-bit-per-pixel bitmap sized from a point size and a resolution, with a movable
 * cursor that SetPixel subtracts from absolute coordinates before setting a bit.
 */
#pragma warning disable

#region Using Directives

using System;

#endregion

internal class GlyphBitmap
{
	private byte[,] bits;
	private double points;
	private int dpi;
	private double pixelWidth;
	private int cursorX;
	private int cursorY;
	private int lineWidth;

	public GlyphBitmap(int dpi, double points)
	{
		this.points = points;
		this.dpi = dpi;
		pixelWidth = points * dpi / 72d;
		// pixelWidth = points*dpi/72, so 12 pt at 96 dpi gives 16 pixels: 2 byte columns by 16
		// rows, indexed [byte column, row].
		bits = new byte[(int)Math.Ceiling(pixelWidth / 8d), (int)Math.Ceiling(pixelWidth)];
		cursorX = 0;
		cursorY = 0;
	}

	public byte[,] Bits2
	{
		get { return bits; }
	}

	public double Points2
	{
		get { return points; }
	}

	public double PixelWidth2
	{
		get { return pixelWidth; }
	}

	public int Dpi2
	{
		get { return dpi; }
	}

	public int CursorX2
	{
		get { return cursorX; }
		set { cursorX = value; }
	}

	public int CursorY2
	{
		get { return cursorY; }
		set { cursorY = value; }
	}

	public int LineWidth2
	{
		get { return lineWidth; }
		set { lineWidth = value; }
	}

	/// <summary>
	/// Pixels left of or above the cursor are ignored, and the catch drops those past the array's
	/// bounds; for example x - cursorX = 19 sets bit 3 of byte column 2.
	/// </summary>
	public void SetPixel(int x, int y)
	{
		int bit = x - cursorX;
		int row = y - cursorY;
		if (bit < 0 || row < 0)
		{
			return;
		}
		int column = 0;
		while (bit >= 8)
		{
			bit -= 8;
			column++;
		}
		try
		{
			Bits2[column, row] |= (byte)(1 << bit);
		}
		catch (IndexOutOfRangeException)
		{
		}
	}
}
