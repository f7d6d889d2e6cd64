/*
 * Builds an uncompressed 32-bit BMP file in one byte array. The constructor sizes the array as a
 * 54-byte header plus four bytes per pixel and writes the header once. SetPixel then fills the
 * pixel area. GetData returns that same array, so later SetPixel calls change bytes a caller
 * already holds.
 */
using System.IO;

using Spire.License;
using LanvoDex.Graphics;
using LanvoDex.Widget;
using LanvoDex.Annotations;
using LanvoDex.Exporting.XPS;
using LanvoDex.Graphics.Fonts;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Fields;
using LanvoDex.Texts;

internal class BmpImage : BmpImageBase
{
	private int _width;
	private int _height;
	private byte[] _data;
	private int _fileLength;

	public BmpImage(int width, int height)
	{
		this._width = width;
		this._height = height;
		// For a 2 by 3 image this gives 2 * 3 * 4 + 54 = 78 bytes; the 54 is a 14-byte file header
		// plus the 40-byte info header written by WriteHeader.
		this._fileLength = this.GetHeight() * this.GetWidth() * 4 + 54;
		this._data = new byte[this._fileLength];
		this.WriteHeader();
	}

	public void SetPixel(int x, int y, byte r, byte g, byte b)
	{
		// The offset of 54 skips the header; nothing checks x or y, so an index past the array end
		// throws IndexOutOfRangeException.
		int index = ((y * this._height) + x) * 4;
		this._data[index + 54] = r;
		this._data[(index + 54) + 1] = g;
		this._data[(index + 54) + 2] = b;
		this._data[(index + 54) + 3] = 0xFF;
	}

	public int GetWidth()
	{
		return this._width;
	}

	public int GetHeight()
	{
		return this._height;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte[] GetData()
	{
		return this._data;
	}

	private void WriteHeader()
	{
		using (BinaryWriter binaryWriter = new BinaryWriter(new MemoryStream(this._data)))
		{
			// The writes below fill exactly 54 bytes: 14 for signature, length, reserved field and
			// pixel offset, 16 for info size, the two dimensions, planes and bit depth, then six
			// zero ints.
			short num = 0;
			int num2 = 0;
			binaryWriter.Write((byte)'B');
			binaryWriter.Write((byte)'M');
			num2 = this._fileLength;
			binaryWriter.Write(num2);
			num2 = 0;
			binaryWriter.Write(num2);
			num2 = 0x36;
			binaryWriter.Write(num2);
			num2 = 0x28;
			binaryWriter.Write(num2);
			num2 = this.GetHeight();
			binaryWriter.Write(num2);
			num2 = this.GetWidth();
			binaryWriter.Write(-num2);
			num = 1;
			binaryWriter.Write(num);
			num = 0x20;
			binaryWriter.Write(num);
			num2 = 0;
			binaryWriter.Write(num2);
			num2 = 0;
			binaryWriter.Write(num2);
			binaryWriter.Write(num2);
			binaryWriter.Write(num2);
			binaryWriter.Write(num2);
			binaryWriter.Write(num2);
		}
	}
}
