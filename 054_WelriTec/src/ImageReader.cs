/*
 * Identifies an image from the first bytes of a readable, seekable stream, reads its pixel width
 * and height, and keeps a copy of all the stream's bytes. The constructor calls DetectFormat,
 * which tries PNG, JPEG, GIF, EMF/WMF, icon, BMP and TIFF in that order. Each test rewinds the
 * stream to position 0, and each later test runs only while the format is still Unknown. A matched
 * format hands off to a size reader that seeks to fixed header offsets and parses them with the
 * little-endian helpers, or decodes PNG and JPEG through System.Drawing.
 */
using System;
using System.Drawing;
using System.IO;
using WelriTec.Documents;

#nullable disable

internal class ImageReader : IDisposable
{
	private const string gifSignature = "GIF8";

	private const int tiffMagic = 42;

	private Stream stream;

	private int height;

	private int width;

	private ImageFormat format;

	private byte[] rawData;

	private float resolution;

	/// <summary>
	/// Each signature array is compared byte by byte with the start of the stream by the matching
	/// Is method; for TIFF either byte-order pair must be followed by 42 in the third byte.
	/// </summary>
	private byte[] pngSignature = new byte[8] { 137, 80, 78, 71, 13, 10, 26, 10 };

	private byte[] jpegSignature = new byte[2] { 255, 216 };

	private byte[] bmpSignature = new byte[2] { 66, 77 };

	private byte[] tiffLittleEndian = new byte[2] { 73, 73 };

	private byte[] tiffBigEndian = new byte[2] { 77, 77 };

	public ImageReader(Stream stream)
	{
		// Both checks are needed because every detector sets Position back to 0 and later reads
		// from fixed offsets.
		if (!stream.CanRead)
		{
			throw new ArgumentException(WelriTec.BookmarkStart.b("ߨ߃ߙ\u07ed߅ߋߘߙ߁ౡ߉ߕߎ߃\u07ed\u07dd\u07e7ౚ\u07f2\u07f3ߊ\u07f3ౢ߿\u07ed๑\u0e5b\u0e5c\u0e4b\u0e56\u0e4c\u0e57ࡇ\u082d\u0834࠼࠼\u083d≤", 3));
		}
		if (!stream.CanSeek)
		{
			throw new ArgumentException(WelriTec.BookmarkStart.b("ߨ߃ߙ\u07ed߅ߋߘߙ߁ౡ߉ߕߎ߃\u07ed\u07dd\u07e7ౚ\u07f2\u07f3ߊ\u07f3ౢ߿\u07ed๑\u0e5b\u0e5c\u0e4b\u0e56\u0e4c\u0e57ࡇ\u082d\u0834࠼࠼\u083d≤", 3));
		}
		this.stream = stream;
		DetectFormat();
		// Reaching here with Unknown means no test matched, so construction fails; on success this
		// reader owns the stream until Dispose.
		if (format == WelriTec.Documents.ImageFormat.Unknown)
		{
			throw new ArgumentException(WelriTec.BookmarkStart.b("ߨ߃ߙ\u07ed߅ߋߘߙ߁ౡ߉ߕߎ߃\u07ed\u07dd\u07e7ౚ\u07f2\u07f3ߊ\u07f3ౢ߿\u07ed๑\u0e5b\u0e5c\u0e4b\u0e56\u0e4c\u0e57ࡇ\u082d\u0834࠼࠼\u083d≤", 3));
		}
	}

	internal ImageReader()
	{
	}

	public int Width
	{
		get
		{
			return width;
		}
	}

	public int Height
	{
		get
		{
			return height;
		}
	}

	public ImageFormat Format
	{
		get
		{
			return format;
		}
	}

	public Size Size
	{
		get
		{
			return new Size(width, height);
		}
	}

	internal byte[] RawData
	{
		get
		{
			return rawData;
		}
	}

	public ImageFormat ReadFormat()
	{
		return format;
	}

	public float Resolution
	{
		get
		{
			return resolution;
		}
	}

	public bool IsMetafile()
	{
		if (ReadFormat() == WelriTec.Documents.ImageFormat.Emf)
		{
			return true;
		}
		if (ReadFormat() == WelriTec.Documents.ImageFormat.Wmf)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The order decides which format wins when several tests could match, since a match stops all
	/// later tests. Metafile detection assigns Emf or Wmf inside IsMetafileHeader, which lets
	/// ReadMetafileSize branch on it.
	/// </summary>
	private void DetectFormat()
	{
		if (IsPng())
		{
			format = WelriTec.Documents.ImageFormat.Png;
			ReadPngSize();
		}
		if (format == WelriTec.Documents.ImageFormat.Unknown && IsJpeg())
		{
			format = WelriTec.Documents.ImageFormat.Jpeg;
			ReadJpegSize();
		}
		if (format == WelriTec.Documents.ImageFormat.Unknown && IsGif())
		{
			format = WelriTec.Documents.ImageFormat.Gif;
			ReadGifSize();
		}
		if (format == WelriTec.Documents.ImageFormat.Unknown && IsMetafileHeader())
		{
			ReadMetafileSize();
		}
		if (format == WelriTec.Documents.ImageFormat.Unknown && IsIcon())
		{
			format = WelriTec.Documents.ImageFormat.Icon;
			ReadIconSize();
		}
		if (format == WelriTec.Documents.ImageFormat.Unknown && IsBmp())
		{
			format = WelriTec.Documents.ImageFormat.Bmp;
			ReadBmpSize();
		}
		if (format == WelriTec.Documents.ImageFormat.Unknown && IsTiff())
		{
			format = WelriTec.Documents.ImageFormat.Tiff;
			ReadTiffSize();
		}
		if (format != WelriTec.Documents.ImageFormat.Unknown)
		{
			// Rewinds before copying so rawData holds the whole stream from byte 0, sized by
			// stream.Length.
			ResetPosition();
			rawData = new byte[stream.Length];
			stream.Read(rawData, 0, rawData.Length);
		}
	}

	private bool IsTiff()
	{
		ResetPosition();
		byte[] array = new byte[3];
		stream.Read(array, 0, array.Length);
		if (array[0] == tiffLittleEndian[0] && array[1] == tiffLittleEndian[1])
		{
			return array[2] == 42;
		}
		if (array[0] != tiffBigEndian[0] || array[1] != tiffBigEndian[1])
		{
			return false;
		}
		return array[2] == 42;
	}

	private bool IsBmp()
	{
		ResetPosition();
		for (int i = 0; i < bmpSignature.Length; i++)
		{
			if (bmpSignature[i] != stream.ReadByte())
			{
				return false;
			}
		}
		return true;
	}

	private void ReadBmpSize()
	{
		ResetPosition();
		// Skips the 14-byte block and one 32-bit value, so width and height come from the
		// little-endian 32-bit values at offsets 18 and 22.
		int num = 14;
		byte[] array = new byte[num];
		stream.Read(array, 0, num);
		ReadInt32();
		width = ReadInt32();
		height = ReadInt32();
	}

	private bool IsIcon()
	{
		ResetPosition();
		// An icon is recognised by a zero first word followed by a second word of 1.
		int reserved = ReadWord();
		int type = ReadWord();
		return reserved == 0 && type == 1;
	}

	private bool IsPng()
	{
		ResetPosition();
		for (int i = 0; i < pngSignature.Length; i++)
		{
			if (pngSignature[i] != stream.ReadByte())
			{
				return false;
			}
		}
		return true;
	}

	private bool IsJpeg()
	{
		ResetPosition();
		for (int i = 0; i < jpegSignature.Length; i++)
		{
			if (jpegSignature[i] != stream.ReadByte())
			{
				return false;
			}
		}
		return true;
	}

	private bool IsGif()
	{
		ResetPosition();
		// Reads the first six bytes, one char per byte.
		string text = ReadString(6);
		return text.StartsWith(WelriTec.BookmarkStart.b("", 4));
	}

	private bool IsMetafileHeader()
	{
		ResetPosition();
		// A first little-endian 32-bit value of 1 marks Emf; otherwise the stream is rewound and
		// the same value is compared with a fixed number that marks Wmf.
		if (ReadInt32() == 1)
		{
			format = WelriTec.Documents.ImageFormat.Emf;
			return true;
		}
		ResetPosition();
		if (ReadInt32() == -1698247209)
		{
			format = WelriTec.Documents.ImageFormat.Wmf;
			return true;
		}
		return false;
	}

	private void ReadPngSize()
	{
		ResetPosition();
		// Dimensions come from decoding the stream with System.Drawing.Bitmap rather than from
		// header bytes.
		Bitmap bitmap = new Bitmap(stream);
		width = bitmap.Width;
		height = bitmap.Height;
	}

	private void ReadJpegSize()
	{
		ResetPosition();
		Bitmap bitmap = new Bitmap(stream);
		width = bitmap.Width;
		height = bitmap.Height;
	}

	private void ReadGifSize()
	{
		// There is no rewind here: IsGif has just read six bytes, so these little-endian words
		// come from offsets 6 and 8.
		width = ReadUInt16();
		height = ReadUInt16();
	}

	private void ReadIconSize()
	{
		ResetPosition();
		byte[] array = new byte[6];
		stream.Read(array, 0, array.Length);
		// Width and height are single bytes at offsets 6 and 7, so each lies between 0 and 255.
		width = stream.ReadByte();
		height = stream.ReadByte();
	}

	private void ReadMetafileSize()
	{
		ResetPosition();
		if (format == WelriTec.Documents.ImageFormat.Emf)
		{
			// Skips 16 bytes and reads the 32-bit values at offsets 16 and 20.
			byte[] array = new byte[16];
			stream.Read(array, 0, array.Length);
			width = ReadInt32();
			height = ReadInt32();
		}
		else if (Format == WelriTec.Documents.ImageFormat.Wmf)
		{
			// Skips 10 bytes and reads signed 16-bit values at offsets 10 and 12.
			byte[] array = new byte[10];
			stream.Read(array, 0, array.Length);
			width = ReadInt16();
			height = ReadInt16();
		}
	}

	private void ReadTiffSize()
	{
		int widthTag = 256;
		int heightTag = 257;
		// Position 4 holds the 32-bit offset of the tag list; an offset below 0 or past the stream
		// length throws.
		stream.Position = 4L;
		int offset = ReadInt32();
		if (offset < 0 || offset > stream.Length)
		{
			throw new Exception(WelriTec.BookmarkStart.b("ȃȒ\u0237ȴɃȘɅȘķȜʔʕȞʕℜ", 11));
		}
		// Skips a 2-byte field at the start of the list; each entry is then read as 12 bytes: a
		// tag, a 16-bit field, a 32-bit field and a 32-bit value.
		stream.Position = offset + 2;
		while (stream.Position < stream.Length)
		{
			int tag = ReadUInt16();
			ReadUInt16();
			ReadInt32();
			int value = ReadInt32();
			// Tag 256 gives the width and tag 257 the height. The loop stops at the first other
			// tag once height is non-zero, or else at end of stream.
			if (tag == widthTag)
			{
				width = value;
			}
			else if (tag == heightTag)
			{
				height = value;
			}
			else if (height != 0)
			{
				return;
			}
		}
	}

	private int ReadInt32BigEndian()
	{
		byte[] array = new byte[4];
		stream.Read(array, 0, 4);
		// Most significant byte first: bytes 00 00 01 00 give 256.
		return (array[0] << 24) + (array[1] << 16) + (array[2] << 8) + array[3];
	}

	private int ReadInt32()
	{
		byte[] array = new byte[4];
		stream.Read(array, 0, 4);
		// Least significant byte first: bytes 01 00 00 00 give 1, the value the Emf test looks
		// for.
		return array[0] + (array[1] << 8) + (array[2] << 16) + (array[3] << 24);
	}

	private int ReadUInt16BigEndian()
	{
		byte[] array = new byte[2];
		stream.Read(array, 0, 2);
		return (array[0] << 8) + array[1];
	}

	private int ReadUInt16()
	{
		byte[] array = new byte[2];
		stream.Read(array, 0, 2);
		return array[0] | (array[1] << 8);
	}

	private int ReadWord()
	{
		int num = stream.ReadByte();
		// Low byte first, masked to 16 bits: bytes 0x34 then 0x12 give 0x1234.
		return (num + (stream.ReadByte() << 8)) & 0xFFFF;
	}

	private int ReadInt16()
	{
		int num = ReadWord();
		// Values above 32767 wrap to negative: 65535 becomes -1 and 32768 becomes -32768.
		if (num > 32767)
		{
			num -= 65536;
		}
		return num;
	}

	private string ReadString(int length)
	{
		char[] array = new char[length];
		int num = 0;
		while (num < length)
		{
			// Each byte becomes the char with the same code, so chars range from 0 to 255; a read
			// past the end yields -1 cast to char.
			array[num] = (char)stream.ReadByte();
			num++;
		}
		return new string(array);
	}

	private void ResetPosition()
	{
		stream.Position = 0L;
	}

	internal static ImageReader Create(MemoryStream stream)
	{
		return new ImageReader(stream);
	}

	internal void Save(MemoryStream stream, ImageFormat imageFormat)
	{
	}

	public void Dispose()
	{
		rawData = null;
		// A second call only clears rawData again, because the stream field is null after the
		// first.
		if (stream != null)
		{
			stream.Dispose();
			stream = null;
		}
	}
}
