/*
 * Builds a 24-bit BMP file entirely in one byte array. The constructor sizes the array from the
 * dimensions, then writes the 54-byte header into its start. SetPixel then stores blue, green and
 * red bytes at offsets after the header, and Data returns the whole file ready to save.
 */
using System;
using System.IO;

internal class BmpWriter : BitmapBase
{
	private int width;

	private int height;

	private byte[] data;

	private int imageSize;

	private int rowPadding;

	private int fileSize;

	private int headerSize = 54;

	private int dpi = 96;

	public BmpWriter(int width, int height)
		: this(width, height, 96)
	{
	}

	public BmpWriter(int width, int height, int dpi)
	{
		this.width = width;
		this.height = height;
		// Computed from height: for height 5, 3*5%4 is 3, so the padding is (4-3)%4 = 1; a
		// multiple of 4 gives 0.
		rowPadding = (4 - 3 * height % 4) % 4;
		imageSize = height * width * 3 + width * rowPadding;
		fileSize = height * width * 3 + width * rowPadding + headerSize;
		this.dpi = dpi;
		// The array holds header and pixels together, so the header must fit within the first
		// headerSize bytes.
		data = new byte[fileSize];
		WriteHeader();
	}

	public int Width => width;

	public int Height => height;

	public byte[] Data => data;

	public void SetPixel(int x, int y, byte blue, byte green, byte red)
	{
		// For x=0, y=0 this gives headerSize, the first byte after the header.
		int num = (y * height + x) * 3 + y * rowPadding + headerSize;
		data[num] = blue;
		data[num + 1] = green;
		data[num + 2] = red;
	}

	private void WriteHeader()
	{
		// The stream wraps the existing array, so header bytes land directly in data; BinaryWriter
		// writes little-endian, as BMP requires.
		MemoryStream memoryStream = new MemoryStream(data);
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		try
		{
			short num = 0;
			int num2 = 0;
			// The "BM" signature, followed by the 14-byte file header fields and the 40-byte info
			// header.
			binaryWriter.Write((byte)66);
			binaryWriter.Write((byte)77);
			num2 = fileSize;
			binaryWriter.Write(num2);
			num2 = 0;
			binaryWriter.Write(num2);
			num2 = 54;
			binaryWriter.Write(num2);
			num2 = 40;
			binaryWriter.Write(num2);
			num2 = Height;
			binaryWriter.Write(num2);
			num2 = Width;
			binaryWriter.Write(-num2);
			num = 1;
			binaryWriter.Write(num);
			num = 24;
			binaryWriter.Write(num);
			num2 = 0;
			binaryWriter.Write(num2);
			num2 = imageSize;
			binaryWriter.Write(num2);
			int num3 = dpi;
			// Converts dots per inch to pixels per metre: 96 dpi gives 100*96/2.54 = 3779.5,
			// truncated to 3779.
			num2 = (int)(100.0 * (double)num3 / 2.54);
			binaryWriter.Write(num2);
			num2 = (int)(100.0 * (double)num3 / 2.54);
			binaryWriter.Write(num2);
			num2 = 0;
			binaryWriter.Write(num2);
			num2 = 0;
			binaryWriter.Write(num2);
		}
		finally
		{
			if (binaryWriter != null)
			{
				((IDisposable)binaryWriter)?.Dispose();
			}
		}
	}
}
