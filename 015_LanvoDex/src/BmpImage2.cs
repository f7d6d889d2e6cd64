/// <summary>
/// Builds a 32-bit BMP file in memory. The constructor allocates one byte array holding a 54-byte
/// header plus four bytes per pixel, and writes the header into it at once. SetPixel then fills
/// pixel bytes in place, and Data returns that same array.
/// </summary>
internal class BmpImage2 : IBitmapSource
{
	private int width;
	private int height;
	private byte[] data;
	private int fileSize;

	public BmpImage2(int width, int height)
	{
		this.width = width;
		this.height = height;
		// Example: a 10 by 2 image needs 10 * 2 * 4 = 80 pixel bytes plus 54 header bytes, so the
		// array is 134 bytes; the product is computed in int arithmetic.
		fileSize = Height * Width * 4 + 54;
		data = new byte[fileSize];
		WriteHeader();
	}

	public void SetPixel(int x, int y, byte blue, byte green, byte red)
	{
		int offset = (y * height + x) * 4 + 54;
		data[offset] = blue;
		data[offset + 1] = green;
		data[offset + 2] = red;
		// The fourth byte of each written pixel is always 255, whatever colour is passed.
		data[offset + 3] = byte.MaxValue;
	}

	/// <summary>
	/// Gets the width.
	/// </summary>
	/// <value>The width.</value>
	public int Width
	{
		get
		{
			return width;
		}
	}

	/// <summary>
	/// Gets the height.
	/// </summary>
	/// <value>The height.</value>
	public int Height
	{
		get
		{
			return height;
		}
	}

	/// <summary>
	/// Gets the bitmap file data.
	/// </summary>
	/// <value>The bitmap file data.</value>
	public byte[] Data
	{
		get
		{
			return data;
		}
	}

	private void WriteHeader()
	{
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(data);
		System.IO.BinaryWriter writer = new System.IO.BinaryWriter(memoryStream);
		try
		{
			short value = 0;
			int value2 = 0;
			writer.Write((byte)66);
			writer.Write((byte)77);
			value2 = fileSize;
			writer.Write(value2);
			value2 = 0;
			writer.Write(value2);
			value2 = 54;
			writer.Write(value2);
			value2 = 40;
			writer.Write(value2);
			value2 = Height;
			writer.Write(value2);
			value2 = Width;
			writer.Write(-value2);
			value = 1;
			writer.Write(value);
			value = 32;
			writer.Write(value);
			// This compression field and the five zero ints after it bring the header to exactly
			// 54 bytes. That matches the pixel-data offset written earlier and the 54 that
			// SetPixel adds.
			value2 = 0;
			writer.Write(value2);
			value2 = 0;
			writer.Write(value2);
			writer.Write(value2);
			writer.Write(value2);
			writer.Write(value2);
			writer.Write(value2);
		}
		finally
		{
			if (writer != null)
			{
				((System.IDisposable)writer).Dispose();
			}
		}
	}
}
