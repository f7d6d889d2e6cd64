/*
 * Builds a 24-bit BMP file in one byte array: the constructor works out the row padding and sizes,
 * allocates the header plus the pixel rows, and writes the 54-byte header at once. SetPixel then
 * writes blue, green and red bytes straight into the rows after the header. Data returns that same
 * array, so pixels set later show up in it.
 */
using System;

using System.IO;


#pragma warning disable CS0612, CS0618

internal class BmpImage : IStreamHeader
{
	public BmpImage(int height, int width) : this(height, width, 96)
	{
	}

	public BmpImage(int height, int width, int dpi)
	{
		this.height = height;
		this.width = width;
		// Each row is padded to a multiple of 4 bytes (3*width is taken mod 4): width 5 gives 15
		// bytes, 15 % 4 = 3, padding 1, a 16-byte row; height 2 gives imageSize 32 and fileSize
		// 86.
		this.rowPadding = (4 - 3 * width % 4) % 4;
		this.imageSize = width * height * 3 + height * this.rowPadding;
		this.fileSize = width * height * 3 + height * this.rowPadding + this.headerSize;
		this.dpi = dpi;
		this.data = new byte[this.fileSize];
		this.WriteHeader();
	}

	public void SetPixel(int x, int y, byte blue, byte green, byte red)
	{
		// Row y starts after the header plus y full padded rows; with width 5 and padding 1, pixel
		// (1,1) sits at 6*3 + 1 + 54 = 73.
		int offset = (y * this.width + x) * 3 + y * this.rowPadding + this.headerSize;
		this.data[offset] = blue;
		this.data[offset + 1] = green;
		this.data[offset + 2] = red;
	}

	public int Height
	{
		get
		{
			return this.height;
		}
	}

	public int Version
	{
		get
		{
			return this.width;
		}
	}

	public byte[] Data
	{
		get
		{
			return this.data;
		}
	}

	private void WriteHeader()
	{
		// The stream wraps data itself, so the little-endian header lands in place at offset 0.
		MemoryStream memoryStream = new MemoryStream(this.data);
		using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
		{
			short word = 0;
			int value = 0;
			binaryWriter.Write((byte)66);
			binaryWriter.Write((byte)77);
			value = this.fileSize;
			binaryWriter.Write(value);
			value = 0;
			binaryWriter.Write(value);
			value = this.headerSize;
			binaryWriter.Write(value);
			value = 40;
			binaryWriter.Write(value);
			// Version returns the width, so this field holds the width.
			value = this.Version;
			binaryWriter.Write(value);
			value = this.Height;
			// A negative height marks rows as stored top-down, matching SetPixel, where row 0
			// comes first.
			binaryWriter.Write(-value);
			word = 1;
			binaryWriter.Write(word);
			word = 24;
			binaryWriter.Write(word);
			value = 0;
			binaryWriter.Write(value);
			value = this.imageSize;
			binaryWriter.Write(value);
			int resolution = this.dpi;
			// Dots per inch become pixels per metre: 96 gives 9600 / 2.54 = 3779.5, truncated to
			// 3779.
			value = (int)(100 * resolution / 2.54);
			binaryWriter.Write(value);
			value = (int)(100 * resolution / 2.54);
			binaryWriter.Write(value);
			value = 0;
			binaryWriter.Write(value);
			value = 0;
			binaryWriter.Write(value);
		}
	}

	private int height;

	private int width;

	private byte[] data;

	private int imageSize;

	private int rowPadding;

	private int fileSize;

	private int headerSize = 54;

	private int dpi = 96;
}
