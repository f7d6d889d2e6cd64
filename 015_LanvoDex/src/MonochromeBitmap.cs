/// <summary>
/// Holds a square, one-bit-per-pixel bitmap sized from a point size and a resolution in dots per
/// inch. pixelWidth is points × resolution / 72, so 12 points at 300 dpi gives 50 pixels and a byte
/// array of 7 columns by 50 rows. SetPixel subtracts the current offsets and drops pixels that land
/// at negative coordinates. It splits the remaining x into a byte column and a bit by repeatedly
/// subtracting 8, so x 19 sets bit 3 (value 8) of column 2. Pixels past the array edge are silently
/// ignored by catching the index exception.
/// </summary>
internal class MonochromeBitmap
{
	private byte[,] bitmap;

	private double points;

	private int resolution;

	private double pixelWidth;

	private int offsetX;

	private int offsetY;

	private int byteOffset;

	public MonochromeBitmap(int resolution, double points)
	{
		this.points = points;
		this.resolution = resolution;
		pixelWidth = points * (double)resolution / 72.0;
		bitmap = new byte[(int)System.Math.Ceiling(pixelWidth / 8.0), (int)System.Math.Ceiling(pixelWidth)];
		offsetX = 0;
		offsetY = 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte[,] Bitmap()
	{
		return bitmap;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double Points()
	{
		return points;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double PixelWidth()
	{
		return pixelWidth;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Resolution()
	{
		return resolution;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int OffsetX()
	{
		return offsetX;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void OffsetX(int value)
	{
		offsetX = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int OffsetY()
	{
		return offsetY;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void OffsetY(int value)
	{
		offsetY = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int ByteOffset()
	{
		return byteOffset;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void ByteOffset(int value)
	{
		byteOffset = value;
	}

	public void SetPixel(int x, int y)
	{
		int column = default(int);
		int bit;
		int row;
		while (true)
		{
			bit = x - offsetX;
			row = y - offsetY;
			if (bit < 0)
			{
				break;
			}
			if (row < 0)
			{
				break;
			}
			for (column = 0; bit >= 8; bit -= 8, column++)
			{
			}
			try
			{
				ref byte reference = ref Bitmap()[column, row];
				reference |= (byte)(1 << bit);
			}
			catch (System.IndexOutOfRangeException)
			{
			}
			break;
		}
	}
}
