/*
 * Identifies image formats from their leading bytes, reads pixel size and resolution from format
 * headers, and builds or strips binary headers around bitmap and metafile data, with a few GDI+
 * drawing and saving helpers. Detection flows from LoadFormatFromFile or DetectFormatFromStream
 * into DetectFormatFromBytes, which tries the Is* byte checks in a fixed order. Metadata flows
 * from LoadMetadataFromFile through ParseMetadata, which detects the encoding and hands the same
 * bytes to one parser. The JPEG parser walks segments and passes two segment kinds to the JFIF and
 * Exif readers. Shared state is the writable DefaultDpi fallback and a name table built lazily on
 * first use.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class ImageHelper
{
	/// <summary>
	/// Dividing a pixels-per-meter count by this gives dots per inch; for example, 3780 / 39.37 is
	/// about 96.01.
	/// </summary>
	private const double InchesPerMeter = 39.37007874015748;

	/// <summary>
	/// Fallback resolution for BMP headers with zero resolution, for ParseIconMetadata, for the
	/// fixed default in ParseMetadataByFormat and for CreateBlankBitmap. ParseJpegMetadata and
	/// ReadJfifSegment use a literal 96 instead, so changing this field does not change JPEG
	/// results. Because it is public, static and writable, a change affects every later call.
	/// </summary>
	public static float DefaultDpi = 96f;

	/// <summary>
	/// All members are static, so the class is never instantiated.
	/// </summary>
	private ImageHelper()
	{
	}

	/// <summary>
	/// Opens the path through UriEscaper.OpenStream and sniffs the format from the first bytes. The
	/// stream is disposed even if detection throws.
	/// </summary>
	public static ImageEncoding LoadFormatFromFile(string path)
	{
		using (Stream stream = UriEscaper.OpenStream(path))
		{
			return ImageHelper.DetectFormatFromStream(stream);
		}
	}

	/// <summary>
	/// The stream must be seekable, because Position is set. It is rewound to 0, not to its earlier
	/// position, both before and after reading, so the caller reads the image from its start. The
	/// 64-byte buffer starts zeroed, so a shorter stream leaves trailing zeros for the checks to
	/// read. 64 bytes also cover the furthest check, IsEmf, which reads up to offset 44.
	/// </summary>
	public static ImageEncoding DetectFormatFromStream(Stream stream)
	{
		stream.Position = 0L;
		byte[] array = new byte[64];
		stream.Read(array, 0, array.Length);
		stream.Position = 0L;
		return ImageHelper.DetectFormatFromBytes(array);
	}

	/// <summary>
	/// Runs the checks in a fixed order and returns the first match, so an earlier check wins when
	/// bytes satisfy two of them. IsIcon and IsPlaceableWmf both map to Wmf, and IsWmf maps to
	/// Pict. Each check reads from offset 0 with a BinaryReader, so a direct caller passing fewer
	/// bytes than a check needs gets an EndOfStreamException instead of Unknown.
	/// </summary>
	public static ImageEncoding DetectFormatFromBytes(byte[] data)
	{
		if (ImageHelper.IsIcon(data))
		{
			return ImageEncoding.Wmf;
		}
		if (ImageHelper.IsPlaceableWmf(data))
		{
			return ImageEncoding.Wmf;
		}
		if (ImageHelper.IsEmf(data))
		{
			return ImageEncoding.Emf;
		}
		if (ImageHelper.IsJpeg(data))
		{
			return ImageEncoding.Jpeg;
		}
		if (ImageHelper.IsPng(data))
		{
			return ImageEncoding.Png;
		}
		if (ImageHelper.IsBmp(data))
		{
			return ImageEncoding.Bmp;
		}
		if (ImageHelper.IsWmf(data))
		{
			return ImageEncoding.Pict;
		}
		if (ImageHelper.IsGif(data))
		{
			return ImageEncoding.Gif;
		}
		if (ImageHelper.IsTiff(data))
		{
			return ImageEncoding.Tiff;
		}
		return ImageEncoding.Unknown;
	}

	/// <summary>
	/// A GDI+ format outside the seven that GetFormatCode knows becomes Unknown, and
	/// GetFormatNameFromCode then throws for it.
	/// </summary>
	public static string GetFormatName(ImageFormat format)
	{
		return ImageHelper.GetFormatNameFromCode(ImageHelper.GetFormatCode(format));
	}

	/// <summary>
	/// The name is lowercased in GetFormatCodeByName. A name that maps to Unknown or Pict throws
	/// InvalidOperationException in GetImageFormat, which has no case for either.
	/// </summary>
	public static ImageFormat GetImageFormatByName(string name)
	{
		return ImageHelper.GetImageFormat(ImageHelper.GetFormatCodeByName(name));
	}

	/// <summary>
	/// Unknown, and any value without a case, throws InvalidOperationException instead of returning
	/// a name.
	/// </summary>
	public static string GetFormatNameFromCode(ImageEncoding encoding)
	{
		switch (encoding)
		{
		case ImageEncoding.Emf:
			return RecordTableEnumerator.b("366f944ca029241ebdepjhnw44jn4w", 1);
		case ImageEncoding.Wmf:
			return RecordTableEnumerator.b("366f944ca029241ebdepjhnw44jn4w", 1);
		case ImageEncoding.Pict:
			return RecordTableEnumerator.b("366f944ca029241ebdepjhnw44jn4w", 1);
		case ImageEncoding.Jpeg:
			return RecordTableEnumerator.b("366f944ca029241ebdepjhnw44jn4w", 1);
		case ImageEncoding.Png:
			return RecordTableEnumerator.b("366f944ca029241ebdepjhnw44jn4w", 1);
		case ImageEncoding.Bmp:
			return RecordTableEnumerator.b("366f944ca029241ebdepjhnw44jn4w", 1);
		case ImageEncoding.Gif:
			return RecordTableEnumerator.b("366f944ca029241ebdepjhnw44jn4w", 1);
		case ImageEncoding.Tiff:
			return RecordTableEnumerator.b("366f944ca029241ebdepjhnw44jn4w", 1);
		default:
			throw new InvalidOperationException(RecordTableEnumerator.b("196f954d9829221eaa8dkiol104emg4p21ik35k695l4l5h1kl38lk94l64n808j280b6a", 1));
		}
	}

	/// <summary>
	/// A null name throws NullReferenceException at ToLower. The first call builds the ten-entry
	/// table, stores it in LookupTables.LookupTable043, and every later call reuses it. The switch
	/// maps the stored index to an encoding, with two keys each for Jpeg and Tiff. Names missing
	/// from the table return Unknown.
	/// </summary>
	public static ImageEncoding GetFormatCodeByName(string name)
	{
		string text = name.ToLower();
		if (text != null)
		{
			if (LookupTables.LookupTable043 == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
				dictionary.Add(RecordTableEnumerator.b("366c9349", 12), 0);
				dictionary.Add(RecordTableEnumerator.b("3668934dab9b", 12), 1);
				dictionary.Add(RecordTableEnumerator.b("366c9349aa8d", 12), 2);
				dictionary.Add(RecordTableEnumerator.b("366c9349aa8e", 12), 3);
				dictionary.Add(RecordTableEnumerator.b("366b934c", 12), 4);
				dictionary.Add(RecordTableEnumerator.b("366c9349ac8b", 12), 5);
				dictionary.Add(RecordTableEnumerator.b("366c9349ac8c", 12), 6);
				dictionary.Add(RecordTableEnumerator.b("366c9349ac8f", 12), 7);
				dictionary.Add(RecordTableEnumerator.b("366c9349ac8e", 12), 8);
				dictionary.Add(RecordTableEnumerator.b("366c9349ac8d", 12), 9);
				LookupTables.LookupTable043 = dictionary;
			}
			int index;
			if (LookupTables.LookupTable043.TryGetValue(text, out index))
			{
				switch (index)
				{
				case 0:
					return ImageEncoding.Bmp;
				case 1:
					return ImageEncoding.Emf;
				case 2:
				case 3:
					return ImageEncoding.Jpeg;
				case 4:
					return ImageEncoding.Png;
				case 5:
					return ImageEncoding.Wmf;
				case 6:
					return ImageEncoding.Pict;
				case 7:
					return ImageEncoding.Gif;
				case 8:
				case 9:
					return ImageEncoding.Tiff;
				}
			}
		}
		return ImageEncoding.Unknown;
	}

	/// <summary>
	/// ImageFormat.Equals compares the format GUIDs, so a separately constructed ImageFormat with
	/// the same GUID still matches. Any other format, such as Icon or Exif, gives Unknown.
	/// </summary>
	public static ImageEncoding GetFormatCode(ImageFormat format)
	{
		if (format.Equals(ImageFormat.Jpeg))
		{
			return ImageEncoding.Jpeg;
		}
		if (format.Equals(ImageFormat.Png))
		{
			return ImageEncoding.Png;
		}
		if (format.Equals(ImageFormat.Emf))
		{
			return ImageEncoding.Emf;
		}
		if (format.Equals(ImageFormat.Wmf))
		{
			return ImageEncoding.Wmf;
		}
		if (format.Equals(ImageFormat.Bmp))
		{
			return ImageEncoding.Bmp;
		}
		if (format.Equals(ImageFormat.Gif))
		{
			return ImageEncoding.Gif;
		}
		if (format.Equals(ImageFormat.Tiff))
		{
			return ImageEncoding.Tiff;
		}
		return ImageEncoding.Unknown;
	}

	/// <summary>
	/// Reverses GetFormatCode for its seven formats. Pict and Unknown have no GDI+ counterpart here
	/// and throw InvalidOperationException.
	/// </summary>
	public static ImageFormat GetImageFormat(ImageEncoding encoding)
	{
		switch (encoding)
		{
		case ImageEncoding.Emf:
			return ImageFormat.Emf;
		case ImageEncoding.Wmf:
			return ImageFormat.Wmf;
		case ImageEncoding.Jpeg:
			return ImageFormat.Jpeg;
		case ImageEncoding.Png:
			return ImageFormat.Png;
		case ImageEncoding.Bmp:
			return ImageFormat.Bmp;
		case ImageEncoding.Gif:
			return ImageFormat.Gif;
		case ImageEncoding.Tiff:
			return ImageFormat.Tiff;
		default:
			throw new InvalidOperationException(RecordTableEnumerator.b("196f954d9829221eaa8dkiol104emg4p21ik35k695l4l5h1kl38lk94l64n808j280b6a", 18));
		}
	}

	/// <summary>
	/// Reads the whole file into a byte array through StreamHelper2.ReadStreamBytes before parsing,
	/// so the parsers can seek anywhere in memory.
	/// </summary>
	public static ImageBounds LoadMetadataFromFile(string path)
	{
		using (Stream stream = File.OpenRead(path))
		{
			return ImageHelper.ParseMetadata(StreamHelper2.ReadStreamBytes(stream, false));
		}
	}

	public static ImageBounds ParseMetadata(byte[] data)
	{
		return ImageHelper.ParseMetadataByFormat(data, ImageHelper.DetectFormatFromBytes(data));
	}

	/// <summary>
	/// Emf, Wmf, Tiff and Unknown have no parser here. They get a fixed 100 by 100 size at
	/// DefaultDpi on both axes without any data being read.
	/// </summary>
	public static ImageBounds ParseMetadataByFormat(byte[] data, ImageEncoding encoding)
	{
		switch (encoding)
		{
		case ImageEncoding.Pict:
			return ImageHelper.ParseRectangleMetadata(data);
		case ImageEncoding.Jpeg:
			return ImageHelper.ParseJpegMetadata(data);
		case ImageEncoding.Png:
			return ImageHelper.ParseWmfMetadata(data);
		case ImageEncoding.Bmp:
			return ImageHelper.ParseBmpMetadata(data);
		case ImageEncoding.Gif:
			return ImageHelper.ParseIconMetadata(data);
		default:
			return ImageBounds.Create(100, 100, (double)ImageHelper.DefaultDpi, (double)ImageHelper.DefaultDpi);
		}
	}

	/// <summary>
	/// BinaryReader is little-endian, so the first two bytes are compared as one word against two
	/// accepted values. 19789 is also the value ReadExifSegment treats as big-endian order.
	/// </summary>
	public static bool IsTiff(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			int num = binaryReader.ReadInt16();
			return num == 18761 || num == 19789;
		}
	}

	/// <summary>
	/// Only the first two bytes are compared, read as one little-endian unsigned word.
	/// </summary>
	public static bool IsJpeg(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			uint num = binaryReader.ReadUInt16();
			return num == 55551u;
		}
	}

	/// <summary>
	/// Checks the first eight bytes as two little-endian 32-bit words, and reads the second only
	/// when the first matches. ParseWmfMetadata starts its chunk walk right after these eight
	/// bytes.
	/// </summary>
	public static bool IsPng(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			uint signature = binaryReader.ReadUInt32();
			if (signature != 1196314761u)
			{
				return false;
			}
			uint tail = binaryReader.ReadUInt32();
			return tail == 169478669u;
		}
	}

	/// <summary>
	/// Validates the header step by step: a 2-byte signature, a 4-byte file size, 4 skipped bytes,
	/// then a data offset that must not exceed the file size unless the size is 0. The header size
	/// must be 12 or at least 16. The method then skips 4 bytes for size 12, or 8 bytes otherwise,
	/// before reading planes and bit count. For example, header size 40 with 1 plane and 24 bits
	/// passes.
	/// </summary>
	public static bool IsBmp(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			if (binaryReader.ReadUInt16() != 19778u)
			{
				return false;
			}
			uint fileSize = binaryReader.ReadUInt32();
			binaryReader.ReadUInt32();
			uint dataOffset = binaryReader.ReadUInt32();
			if (fileSize != 0u && dataOffset > fileSize)
			{
				return false;
			}
			uint headerSize = binaryReader.ReadUInt32();
			bool isCoreHeader = headerSize == 12u;
			if (!isCoreHeader && headerSize < 16u)
			{
				return false;
			}
			if (isCoreHeader)
			{
				binaryReader.ReadUInt32();
			}
			else
			{
				binaryReader.ReadInt32();
				binaryReader.ReadInt32();
			}
			uint planes = binaryReader.ReadUInt16();
			if (planes != 1u)
			{
				return false;
			}
			uint bitCount = binaryReader.ReadUInt16();
			return bitCount == 1u || bitCount == 4u || bitCount == 8u || bitCount == 16u || bitCount == 24u || bitCount == 32u;
		}
	}

	/// <summary>
	/// Masking keeps the low 24 bits of the little-endian word, so only the first three bytes are
	/// compared and the fourth is ignored. The data still needs four bytes.
	/// </summary>
	public static bool IsGif(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			int num = binaryReader.ReadInt32() & 16777215;
			return num == 4606279;
		}
	}

	/// <summary>
	/// Skips five words and takes the word at offset 10 after ByteUtil.ReverseUInt16Bytes. A value
	/// of 273 matches at once. A value of 17 matches only if the next word, handled the same way,
	/// gives 767. Any other value fails. ParseRectangleMetadata reads these same leading words.
	/// </summary>
	public static bool IsWmf(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			binaryReader.ReadUInt16();
			binaryReader.ReadUInt16();
			binaryReader.ReadUInt16();
			binaryReader.ReadUInt16();
			binaryReader.ReadUInt16();
			int num = ByteUtil.ReverseUInt16Bytes(binaryReader.ReadUInt16());
			if (num == 273)
			{
				return true;
			}
			if (num != 17)
			{
				return false;
			}
			int num2 = ByteUtil.ReverseUInt16Bytes(binaryReader.ReadUInt16());
			return num2 == 767;
		}
	}

	/// <summary>
	/// Compares only the first little-endian word with 40.
	/// </summary>
	public static bool IsDib(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			uint num = binaryReader.ReadUInt16();
			return num == 40u;
		}
	}

	/// <summary>
	/// The first word must be 0 or 1 and the second must be 9. The method then skips offsets 4 to
	/// 15 and requires the word at offset 16 to be 0, so the data needs 18 bytes.
	/// DetectFormatFromBytes runs this check first.
	/// </summary>
	public static bool IsIcon(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			int num = binaryReader.ReadInt16();
			if (num != 0 && num != 1)
			{
				return false;
			}
			int headerSize = binaryReader.ReadInt16();
			if (headerSize != 9)
			{
				return false;
			}
			binaryReader.ReadInt16();
			binaryReader.ReadInt32();
			binaryReader.ReadInt16();
			binaryReader.ReadInt32();
			int num2 = binaryReader.ReadInt16();
			return num2 == 0;
		}
	}

	/// <summary>
	/// Checks a 32-bit key followed by a zero word. BuildPlaceableWmf writes 52695 and then 39622,
	/// which read back little-endian as 39622 × 65536 + 52695 = 2596720087, followed by a zero
	/// word, so its output passes this check.
	/// </summary>
	public static bool IsPlaceableWmf(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			uint key = binaryReader.ReadUInt32();
			if (key != 2596720087u)
			{
				return false;
			}
			int handle = binaryReader.ReadInt16();
			return handle == 0;
		}
	}

	/// <summary>
	/// Runs the same two checks that DetectFormatFromBytes maps to Wmf. IsPlaceableWmf runs only
	/// when IsIcon fails.
	/// </summary>
	public static bool IsWmfOrIcon(byte[] data)
	{
		if (!ImageHelper.IsIcon(data))
		{
			return ImageHelper.IsPlaceableWmf(data);
		}
		return true;
	}

	/// <summary>
	/// The first 32-bit word must be 1. The reader then jumps to offset 40 and compares the word
	/// there, so the data needs at least 44 bytes.
	/// </summary>
	public static bool IsEmf(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			uint num = binaryReader.ReadUInt32();
			if (num != 1u)
			{
				return false;
			}
			binaryReader.BaseStream.Position = 40L;
			uint signature = binaryReader.ReadUInt32();
			return signature == 1179469088u;
		}
	}

	/// <summary>
	/// Starts the reader at position 0, so all of data follows the new 14-byte file header.
	/// </summary>
	public static byte[] ReadPayload(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			return ImageHelper.BuildBitmapFile(binaryReader, data.Length);
		}
	}

	/// <summary>
	/// Reads WmfHeader only to learn the color table size, then rewinds to the saved position so
	/// the header bytes are copied too. The result is 14 + length bytes: the file header, then
	/// length bytes from the reader. DataOffset is 54 plus the color table size, where 54 is 14
	/// plus the 40-byte header size that BuildBitmapFileWithHeader also assumes. For example, an
	/// 8-byte table gives 62.
	/// </summary>
	private static byte[] BuildBitmapFile(BinaryReader reader, int length)
	{
		int num = (int)reader.BaseStream.Position;
		WmfHeader header = new WmfHeader();
		header.Read(reader);
		reader.BaseStream.Position = num;
		byte[] array = new byte[14 + length];
		using (MemoryStream memoryStream = new MemoryStream(array))
		{
			BinaryWriter writer = new BinaryWriter(memoryStream);
			BitmapFileHeader fileHeader = new BitmapFileHeader();
			fileHeader.FileSize = (uint)(14 + length);
			fileHeader.DataOffset = (uint)(54 + header.GetColorTableSize());
			fileHeader.WriteTo(writer);
			writer.Flush();
			reader.Read(array, 14, length);
		}
		return array;
	}

	/// <summary>
	/// Reads the header and validates the palette size: it must be non-negative and no larger than
	/// the remaining stream, or InvalidDataException is thrown. The palette is read right after the
	/// header, and pixel data is then taken from headerLength bytes past the saved start. The
	/// output holds a re-serialized header, the palette and the data. For example, an 8-byte
	/// palette with dataLength 100 gives num2 = 48, a 162-byte array and a DataOffset of 62.
	/// </summary>
	public static byte[] BuildBitmapFileWithHeader(BinaryReader reader, int headerLength, int dataLength)
	{
		int num = (int)reader.BaseStream.Position;
		WmfHeader header = new WmfHeader();
		header.Read(reader);
		int paletteSize = header.GetColorTableSize();
		long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
		if (paletteSize < 0 || paletteSize > remaining)
		{
			throw new InvalidDataException();
		}
		int num2 = 40 + paletteSize;
		byte[] palette = reader.ReadBytes(paletteSize);
		reader.BaseStream.Position = (num + headerLength);
		byte[] array = new byte[14 + num2 + dataLength];
		using (MemoryStream memoryStream = new MemoryStream(array))
		{
			BinaryWriter writer = new BinaryWriter(memoryStream);
			BitmapFileHeader fileHeader = new BitmapFileHeader();
			fileHeader.FileSize = (uint)(14 + num2 + dataLength);
			fileHeader.DataOffset = (uint)(14 + num2);
			fileHeader.WriteTo(writer);
			header.Write(writer);
			writer.Write(palette);
			writer.Flush();
			reader.Read(array, 14 + num2, dataLength);
		}
		return array;
	}

	/// <summary>
	/// Drops the 14-byte file header added by BuildBitmapFile. Data shorter than 14 bytes gives a
	/// negative array length, which throws OverflowException.
	/// </summary>
	public static byte[] StripBmpFileHeader(byte[] data)
	{
		byte[] array = new byte[data.Length - 14];
		Array.Copy(data, 14, array, 0, array.Length);
		return array;
	}

	/// <summary>
	/// The MemoryStream is not disposed, because GDI+ needs the source stream of Image.FromStream
	/// to stay open for the image's lifetime. A decoded image that is not a Bitmap makes the cast
	/// throw.
	/// </summary>
	public static Bitmap ReadBitmap(BinaryReader reader, int length)
	{
		MemoryStream stream = new MemoryStream(ImageHelper.BuildBitmapFile(reader, length));
		return (Bitmap)Image.FromStream(stream);
	}

	/// <summary>
	/// Decoding and cast errors are swallowed and return null. InvalidDataException from
	/// BuildBitmapFileWithHeader is thrown before the try block, so it still propagates.
	/// </summary>
	public static Bitmap ReadBitmapWithHeader(BinaryReader reader, int headerLength, int dataLength)
	{
		MemoryStream stream = new MemoryStream(ImageHelper.BuildBitmapFileWithHeader(reader, headerLength, dataLength));
		Bitmap result = null;
		try
		{
			result = (Bitmap)Image.FromStream(stream);
		}
		catch
		{
		}
		return result;
	}

	/// <summary>
	/// Accepts only one plane at one bit per pixel, and throws for anything else. The 62 header
	/// bytes, which match DataOffset, are the file header, WmfHeader and two 32-bit palette
	/// entries. Version receives width, Flags receives height, and Width and Height receive the
	/// resolutions.
	/// </summary>
	public static byte[] BuildWmfFile(int width, int height, int horizontalResolution, int verticalResolution, int planes, int bitCount, int rowLength, byte[] pixels)
	{
		if (planes != 1)
		{
			throw new Exception(RecordTableEnumerator.b("1655934c97982226ab8fkiol104emg4p21ik35k695l4l5h1kl38lk94l63a6061", 2));
		}
		if (bitCount != 1)
		{
			throw new Exception(RecordTableEnumerator.b("1655934c97982226ab8fkiol104emg4p21ik35k695l4l5h1kl38lk94l63a6061", 2));
		}
		int num = 62 + pixels.Length * 2;
		byte[] array = new byte[num];
		using (MemoryStream memoryStream = new MemoryStream(array))
		{
			BinaryWriter writer = new BinaryWriter(memoryStream);
			BitmapFileHeader fileHeader = new BitmapFileHeader();
			fileHeader.FileSize = (uint)num;
			fileHeader.DataOffset = 62u;
			fileHeader.WriteTo(writer);
			WmfHeader header = new WmfHeader();
			header.Version = width;
			header.Flags = height;
			header.ChannelCount = (ushort)planes;
			header.BitDepth = (ushort)bitCount;
			header.Width = horizontalResolution;
			header.Height = verticalResolution;
			header.Write(writer);
			writer.Write(0);
			writer.Write(16777215);
			writer.Flush();
			// Each output row is padded with zeros to a multiple of 4 bytes; for example,
			// rowLength 3 gives stride 4 and one pad byte.
			int stride = (int)ByteUtil.RoundUpToMultiple((long)rowLength, 4);
			int padding = stride - rowLength;
			int offset = (int)fileHeader.DataOffset;
			// Rows are written bottom-up: source row height - 1 comes first and row 0 last, each
			// read from pixels starting at row * rowLength.
			for (int row = height - 1; row >= 0; row--)
			{
				for (int column = 0; column < rowLength; column++)
				{
					array[offset] = pixels[row * rowLength + column];
					offset++;
				}
				for (int pad = 0; pad < padding; pad++)
				{
					array[offset] = 0;
					offset++;
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Skips the 14-byte file header and reads Version and Flags as the pixel size. Width and
	/// Height are per-meter resolutions converted to DPI, so 3780 gives about 96.01. A zero
	/// resolution on either axis falls back to DefaultDpi.
	/// </summary>
	public static ImageBounds ParseBmpMetadata(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			memoryStream.Position = 14L;
			BinaryReader reader = new BinaryReader(memoryStream);
			WmfHeader header = new WmfHeader();
			header.Read(reader);
			ImageBounds result = ImageBounds.Create(header.Version, header.Flags, header.Width / InchesPerMeter, header.Height / InchesPerMeter);
			if (result.DpiX() == 0.0)
			{
				result.SetDpiX(ImageHelper.DefaultDpi);
			}
			if (result.DpiY() == 0.0)
			{
				result.SetDpiY(ImageHelper.DefaultDpi);
			}
			return result;
		}
	}

	/// <summary>
	/// Width and height are the unsigned little-endian words at offsets 6 and 8. Resolution is
	/// always DefaultDpi. ParseMetadataByFormat uses this parser for Gif.
	/// </summary>
	public static ImageBounds ParseIconMetadata(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			memoryStream.Position = 6L;
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			ushort num = binaryReader.ReadUInt16();
			ushort num2 = binaryReader.ReadUInt16();
			return ImageBounds.Create((int)num, (int)num2, (double)ImageHelper.DefaultDpi, (double)ImageHelper.DefaultDpi);
		}
	}

	/// <summary>
	/// Walks length-prefixed chunks from offset 8 until a stopping branch runs or the stream ends.
	/// Each chunk starts with a 32-bit length and a 4-character type. Each pass ends by seeking
	/// length + 4 from the start of the chunk data, which skips the data and the 4 bytes after it.
	/// </summary>
	public static ImageBounds ParseWmfMetadata(byte[] data)
	{
		ImageBounds bounds = ImageBounds.Create();
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			EndianReader reader = new EndianReader(memoryStream);
			memoryStream.Position = 8L;
			bool finished = false;
			while (!finished && memoryStream.Position < memoryStream.Length)
			{
				uint length = reader.ReadUInt();
				string chunkType = new string(reader.ReadChars(4));
				if (chunkType == RecordTableEnumerator.b("2365974fa2", 16))
				{
					bounds.SetWidth(reader.ReadInt());
					bounds.SetHeight(reader.ReadInt());
					// Reading width and height consumed 8 data bytes, and seeking back keeps the
					// shared length + 4 skip aligned to the next chunk.
					memoryStream.Seek(-8L, SeekOrigin.Current);
				}
				else if (chunkType == RecordTableEnumerator.b("", 16))
				{
					// Reads two 32-bit per-unit counts and a unit byte. Only unit 1 converts the
					// counts to DPI; otherwise the DPI from ImageBounds.Create() stays. No
					// realignment is needed here, because finished ends the loop.
					uint pixelsPerUnitX = reader.ReadUInt();
					uint pixelsPerUnitY = reader.ReadUInt();
					byte unit = reader.ReadByte();
					if (unit == 1)
					{
						bounds.SetDpiX(pixelsPerUnitX / InchesPerMeter);
						bounds.SetDpiY(pixelsPerUnitY / InchesPerMeter);
					}
					finished = true;
				}
				else if (chunkType == RecordTableEnumerator.b("", 16))
				{
					finished = true;
				}
				memoryStream.Seek((length + 4u), SeekOrigin.Current);
			}
		}
		return bounds;
	}

	/// <summary>
	/// Skips the leading 2-byte marker, then reads markers until marker &amp; 65520 equals 65472
	/// (values 65472 to 65487), except 65476 and 65484. Other segments are skipped by their length
	/// minus 2, since the length counts its own two bytes. At the stopping marker, the method skips
	/// 3 bytes (the length and one more) and reads height, then width.
	/// </summary>
	public static ImageBounds ParseJpegMetadata(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			ImageBounds bounds = ImageBounds.Create();
			EndianReader reader = new EndianReader(memoryStream);
			reader.ReadUShort();
			ushort marker = reader.ReadUShort();
			while ((marker & 65520) != 65472 || marker == 65476 || marker == 65484)
			{
				if (!ImageHelper.ReadApplicationSegment(marker, reader, bounds))
				{
					ushort length = reader.ReadUShort();
					memoryStream.Seek((length - 2), SeekOrigin.Current);
				}
				marker = reader.ReadUShort();
			}
			if (bounds.DpiX() == 0.0)
			{
				bounds.SetDpiX(96.0);
			}
			if (bounds.DpiY() == 0.0)
			{
				bounds.SetDpiY(96.0);
			}
			memoryStream.Seek(3L, SeekOrigin.Current);
			bounds.SetHeight(reader.ReadUShort());
			bounds.SetWidth(reader.ReadUShort());
			return bounds;
		}
	}

	/// <summary>
	/// Returns true only when a segment reader has consumed the whole segment, so ParseJpegMetadata
	/// does not skip it again.
	/// </summary>
	private static bool ReadApplicationSegment(ushort marker, EndianReader reader, ImageBounds bounds)
	{
		if (marker == 65504)
		{
			ImageHelper.ReadJfifSegment(reader, bounds);
			return true;
		}
		if (marker == 65505)
		{
			ImageHelper.ReadExifSegment(reader, bounds);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The length, 7 skipped bytes, the unit byte and two densities take 14 bytes, so seeking
	/// length - 14 lands at the segment end. Unit 2 multiplies by 2.54, so 38 becomes 96.52. X
	/// falls back only when the unit is not 1, while Y falls back whenever it is zero;
	/// ParseJpegMetadata fills any zero that remains.
	/// </summary>
	private static void ReadJfifSegment(EndianReader reader, ImageBounds bounds)
	{
		ushort length = reader.ReadUShort();
		reader.BaseStream().Seek(7L, SeekOrigin.Current);
		byte units = reader.ReadByte();
		ushort densityX = reader.ReadUShort();
		ushort densityY = reader.ReadUShort();
		if (units == 1)
		{
			bounds.SetDpiX(densityX);
			bounds.SetDpiY(densityY);
		}
		else if (units == 2)
		{
			bounds.SetDpiX(densityX * 2.54);
			bounds.SetDpiY(densityY * 2.54);
		}
		if (units != 1 && bounds.DpiX() == 0.0)
		{
			bounds.SetDpiX(96.0);
		}
		if (bounds.DpiY() == 0.0)
		{
			bounds.SetDpiY(96.0);
		}
		reader.BaseStream().Seek((length - 14), SeekOrigin.Current);
	}

	/// <summary>
	/// The saved position is at the length field, so jumping to position + length reaches the
	/// segment end whatever the block read. The order word, one skipped word and the 32-bit offset
	/// take 8 bytes after tiffStart. Seeking ifdOffset - 8 therefore lands at tiffStart +
	/// ifdOffset.
	/// </summary>
	private static void ReadExifSegment(EndianReader reader, ImageBounds bounds)
	{
		long position = reader.BaseStream().Position;
		ushort length = reader.ReadUShort();
		string header = new string(reader.ReadChars(6));
		if (header.StartsWith(RecordTableEnumerator.b("3861934c969a20019c9b", 19)))
		{
			long tiffStart = reader.BaseStream().Position;
			bool bigEndian = reader.ReadShort() == 19789;
			ImageHelper.ReadUInt16Ordered(reader, bigEndian);
			uint ifdOffset = ImageHelper.ReadUInt32Ordered(reader, bigEndian);
			reader.BaseStream().Seek((ifdOffset - 8u), SeekOrigin.Current);
			ushort entryCount = ImageHelper.ReadUInt16Ordered(reader, bigEndian);
			// Each entry is 12 bytes: the tag, a skipped word, a skipped 32-bit count and a 32-bit
			// value offset. Tags 282 and 283 read a rational at tiffStart + valueOffset, and other
			// tags are ignored.
			for (int i = 0; i < entryCount; i++)
			{
				ushort tag = ImageHelper.ReadUInt16Ordered(reader, bigEndian);
				ImageHelper.ReadUInt16Ordered(reader, bigEndian);
				ImageHelper.ReadUInt32Ordered(reader, bigEndian);
				uint valueOffset = ImageHelper.ReadUInt32Ordered(reader, bigEndian);
				if (tag == 282)
				{
					bounds.SetDpiX(ImageHelper.ReadRational(reader, tiffStart + valueOffset, bigEndian));
				}
				if (tag == 283)
				{
					bounds.SetDpiY(ImageHelper.ReadRational(reader, tiffStart + valueOffset, bigEndian));
				}
			}
		}
		reader.BaseStream().Position = position + length;
	}

	/// <summary>
	/// Restores the stream position so the entry walk continues where it left off. 300 over 1 gives
	/// 300. A zero denominator gives 0.0, which ParseJpegMetadata later replaces with 96.
	/// </summary>
	private static double ReadRational(EndianReader reader, long offset, bool bigEndian)
	{
		long position = reader.BaseStream().Position;
		reader.BaseStream().Position = offset;
		uint numerator = ImageHelper.ReadUInt32Ordered(reader, bigEndian);
		uint denominator = ImageHelper.ReadUInt32Ordered(reader, bigEndian);
		reader.BaseStream().Position = position;
		if (denominator == 0u)
		{
			return 0.0;
		}
		return (double)numerator / denominator;
	}

	/// <summary>
	/// Byte-swaps the value EndianReader returned unless bigEndian is set, so values follow the
	/// order word read in ReadExifSegment; ReadUInt32Ordered applies the same rule to 32-bit
	/// values.
	/// </summary>
	private static ushort ReadUInt16Ordered(EndianReader reader, bool bigEndian)
	{
		ushort value = reader.ReadUShort();
		if (!bigEndian)
		{
			value = ByteUtil.ReverseUInt16Bytes(value);
		}
		return value;
	}

	private static uint ReadUInt32Ordered(EndianReader reader, bool bigEndian)
	{
		uint value = reader.ReadUInt();
		if (!bigEndian)
		{
			value = ByteUtil.ReverseUInt32Bytes(value);
		}
		return value;
	}

	/// <summary>
	/// Skips the first word and reverses the next four. For example, the words 10, 20, 110 and 220
	/// give Create(20, 10, 220, 110, PointsToEmu(200), PointsToEmu(100)).
	/// </summary>
	public static ImageBounds ParseRectangleMetadata(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			binaryReader.ReadUInt16();
			int num2 = ByteUtil.ReverseUInt16Bytes(binaryReader.ReadUInt16());
			int num3 = ByteUtil.ReverseUInt16Bytes(binaryReader.ReadUInt16());
			int num4 = ByteUtil.ReverseUInt16Bytes(binaryReader.ReadUInt16());
			int num5 = ByteUtil.ReverseUInt16Bytes(binaryReader.ReadUInt16());
			int num6 = (int)UnitConverter2.PointsToEmu((double)(num5 - num3));
			int num7 = (int)UnitConverter2.PointsToEmu((double)(num4 - num2));
			return ImageBounds.Create(num3, num2, num5, num4, num6, num7);
		}
	}

	/// <summary>
	/// Writes a 22-byte header: two key words, a zero word, X, Y, Right, Bottom and DpiX as 16-bit
	/// words, two zero words, and a checksum. The checksum XORs the key words, the four bounds
	/// values and DpiX truncated to int, and writes the low 16 bits. The zero words leave the
	/// checksum unchanged.
	/// </summary>
	public static byte[] BuildPlaceableWmf(byte[] data, ImageBounds bounds)
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream, Encoding.Unicode);
			int num2 = 0;
			binaryWriter.Write((ushort)52695);
			num2 ^= 52695;
			binaryWriter.Write((ushort)39622);
			num2 ^= 39622;
			binaryWriter.Write((short)0);
			binaryWriter.Write((short)bounds.X());
			num2 ^= bounds.X();
			binaryWriter.Write((short)bounds.Y());
			num2 ^= bounds.Y();
			binaryWriter.Write((short)bounds.Right());
			num2 ^= bounds.Right();
			binaryWriter.Write((short)bounds.Bottom());
			num2 ^= bounds.Bottom();
			binaryWriter.Write((short)bounds.DpiX());
			num2 ^= (int)bounds.DpiX();
			binaryWriter.Write((short)0);
			binaryWriter.Write((short)0);
			binaryWriter.Write((ushort)num2);
			binaryWriter.Write(data);
			return memoryStream.ToArray();
		}
	}

	/// <summary>
	/// Removes the 22 bytes that BuildPlaceableWmf adds. Data that fails the check is returned as
	/// the same array, not a copy.
	/// </summary>
	public static byte[] StripPlaceableHeader(byte[] data)
	{
		if (ImageHelper.IsPlaceableWmf(data))
		{
			byte[] array = new byte[data.Length - 22];
			Array.Copy(data, 22, array, 0, array.Length);
			return array;
		}
		return data;
	}

	/// <summary>
	/// Seeking back 40 bytes returns to the start of WmfHeader, so the copy is everything after the
	/// 14-byte file header. The output starts with a 9-word header holding the total size and the
	/// largest record size, both in 16-bit words. Each record starts with its own size in words.
	/// The header and records before the pixel record total 30 words, and the two records after it
	/// add 4 + 3.
	/// </summary>
	public static byte[] ConvertWmfToEmf(byte[] data)
	{
		MemoryStream memoryStream = new MemoryStream(data);
		BinaryReader binaryReader = new BinaryReader(memoryStream);
		BitmapFileHeader fileHeader = new BitmapFileHeader();
		fileHeader.ReadFrom(binaryReader);
		WmfHeader header = new WmfHeader();
		header.Read(binaryReader);
		memoryStream.Seek(-40L, SeekOrigin.Current);
		byte[] array = new byte[data.Length - 14];
		memoryStream.Read(array, 0, array.Length);
		// num4 is the size of the pixel record in words: 26 bytes of fields plus the data, rounded
		// up. For example, 100 data bytes give (100 + 27) / 2 = 63 words, and the total becomes 30
		// + 63 + 7 = 100 words.
		int num4 = (array.Length + 26 + 1) / 2;
		MemoryStream memoryStream2 = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream2);
		binaryWriter.Write((ushort)1);
		binaryWriter.Write((ushort)9);
		binaryWriter.Write((ushort)768);
		binaryWriter.Write((uint)(30 + num4 + 4 + 3));
		binaryWriter.Write((ushort)0);
		binaryWriter.Write((uint)num4);
		binaryWriter.Write((ushort)0);
		binaryWriter.Write(4u);
		binaryWriter.Write((ushort)259);
		binaryWriter.Write((ushort)8);
		binaryWriter.Write(5u);
		binaryWriter.Write((ushort)523);
		binaryWriter.Write((ushort)0);
		binaryWriter.Write((ushort)0);
		binaryWriter.Write(5u);
		binaryWriter.Write((ushort)524);
		// Writes Flags + 1 and then Version + 1, matching BuildEmptyWmf's height + 1 and width +
		// 1, since BuildWmfFile stores height in Flags and width in Version.
		binaryWriter.Write((ushort)(header.Flags + 1));
		binaryWriter.Write((ushort)(header.Version + 1));
		binaryWriter.Write(3u);
		binaryWriter.Write((ushort)30);
		binaryWriter.Write(4u);
		binaryWriter.Write((ushort)263);
		binaryWriter.Write((ushort)4);
		binaryWriter.Write((uint)num4);
		binaryWriter.Write((ushort)2881);
		binaryWriter.Write(13369376u);
		binaryWriter.Write((ushort)header.Flags);
		binaryWriter.Write((ushort)header.Version);
		binaryWriter.Write((ushort)0);
		binaryWriter.Write((ushort)0);
		binaryWriter.Write((ushort)header.Flags);
		binaryWriter.Write((ushort)header.Version);
		binaryWriter.Write((ushort)0);
		binaryWriter.Write((ushort)0);
		binaryWriter.Write(array);
		// An odd data length gets one zero byte, so the record fills the num4 words counted for
		// it.
		if (ByteUtil.IsOdd(array.Length))
		{
			binaryWriter.Write((byte)0);
		}
		binaryWriter.Write(4u);
		binaryWriter.Write((ushort)295);
		binaryWriter.Write((ushort)65535);
		binaryWriter.Write(3u);
		binaryWriter.Write((ushort)0);
		// Closing the writer also closes memoryStream2, but MemoryStream.ToArray still works after
		// a close.
		binaryWriter.Close();
		return memoryStream2.ToArray();
	}

	/// <summary>
	/// Writes the same header and first four records as ConvertWmfToEmf plus the 3-word final
	/// record, with no pixel data. That totals 9 + 4 + 5 + 5 + 3 = 26 words, with 5 as the largest
	/// record, matching the two size fields.
	/// </summary>
	public static byte[] BuildEmptyWmf(int height, int width)
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write((ushort)1);
			binaryWriter.Write((ushort)9);
			binaryWriter.Write((ushort)768);
			binaryWriter.Write(26u);
			binaryWriter.Write((ushort)0);
			binaryWriter.Write(5u);
			binaryWriter.Write((ushort)0);
			binaryWriter.Write(4u);
			binaryWriter.Write((ushort)259);
			binaryWriter.Write((ushort)8);
			binaryWriter.Write(5u);
			binaryWriter.Write((ushort)523);
			binaryWriter.Write((ushort)0);
			binaryWriter.Write((ushort)0);
			binaryWriter.Write(5u);
			binaryWriter.Write((ushort)524);
			binaryWriter.Write((ushort)(height + 1));
			binaryWriter.Write((ushort)(width + 1));
			binaryWriter.Write(3u);
			binaryWriter.Write((ushort)0);
			binaryWriter.Close();
			return memoryStream.ToArray();
		}
	}

	/// <summary>
	/// Creates a 32-bit ARGB canvas at DefaultDpi; the helpers below override the resolution with
	/// the source image's.
	/// </summary>
	public static Bitmap CreateBlankBitmap(int width, int height)
	{
		Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
		bitmap.SetResolution(ImageHelper.DefaultDpi, ImageHelper.DefaultDpi);
		return bitmap;
	}

	/// <summary>
	/// Paints the source over white at its own size and resolution, so transparent pixels come out
	/// white.
	/// </summary>
	internal static Bitmap CloneBitmap(Bitmap source)
	{
		Bitmap bitmap = ImageHelper.CreateBlankBitmap(source.Width, source.Height);
		bitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);
		Graphics graphics = Graphics.FromImage(bitmap);
		graphics.Clear(Color.White);
		graphics.DrawImage(source, 0, 0);
		return bitmap;
	}

	/// <summary>
	/// Flattens the image onto white the same way as CloneBitmap before encoding, so the saved BMP
	/// carries no transparency.
	/// </summary>
	internal static void SaveAsBmp(Image image, Stream stream)
	{
		Bitmap bitmap = ImageHelper.CreateBlankBitmap(image.Width, image.Height);
		bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
		Graphics graphics = Graphics.FromImage(bitmap);
		graphics.Clear(Color.White);
		graphics.DrawImage(image, 0, 0);
		bitmap.Save(stream, ImageFormat.Bmp);
	}

	/// <summary>
	/// Unlike SaveAsBmp, there is no white fill, and MakeTransparent runs on the fresh canvas, so
	/// areas the source leaves transparent stay transparent in the PNG.
	/// </summary>
	internal static void SaveAsPng(Image image, Stream stream)
	{
		Bitmap bitmap = ImageHelper.CreateBlankBitmap(image.Width, image.Height);
		bitmap.MakeTransparent();
		bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
		Graphics graphics = Graphics.FromImage(bitmap);
		graphics.DrawImage(image, 0, 0);
		bitmap.Save(stream, ImageFormat.Png);
		graphics.Dispose();
	}

	/// <summary>
	/// The cast throws InvalidCastException for an image that is not a Bitmap. Pixels go column by
	/// column, x outer and y inner, as A, R, G and B bytes. In an image 2 pixels high, pixel (1, 0)
	/// therefore starts at (1 × 2 + 0) × 4 = 8.
	/// </summary>
	public static byte[] GetArgbPixels(Image image)
	{
		Size size = image.Size;
		int num = size.Width;
		size = image.Size;
		int num2 = size.Height;
		Bitmap bitmap = (Bitmap)image;
		byte[] array = new byte[num * num2 * 4];
		int num3 = 0;
		for (int i = 0; i < num; i++)
		{
			for (int j = 0; j < num2; j++)
			{
				Color pixel = bitmap.GetPixel(i, j);
				array[num3++] = pixel.A;
				array[num3++] = pixel.R;
				array[num3++] = pixel.G;
				array[num3++] = pixel.B;
			}
		}
		return array;
	}

	/// <summary>
	/// Compares MimeType exactly and case-sensitively, and returns the first matching installed
	/// encoder or null.
	/// </summary>
	public static ImageCodecInfo FindEncoderByMime(string mimeType)
	{
		ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
		for (int num = 0; num < imageEncoders.Length; num++)
		{
			if (imageEncoders[num].MimeType == mimeType)
			{
				return imageEncoders[num];
			}
		}
		return null;
	}

	/// <summary>
	/// Passes quality to the encoder as given, without clamping, as the only encoder parameter.
	/// </summary>
	public static void SaveJpeg(Image image, Stream stream, long quality)
	{
		EncoderParameter encoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
		ImageCodecInfo encoder = ImageHelper.FindEncoderByMime(RecordTableEnumerator.b("31609043b4b100b674", 3));
		EncoderParameters encoderParameters = new EncoderParameters(1);
		encoderParameters.Param[0] = encoderParameter;
		image.Save(stream, encoder, encoderParameters);
	}

	/// <summary>
	/// Flattens the image onto white the same way as CloneBitmap and returns the copy.
	/// </summary>
	public static Image WhiteBackground(Image image)
	{
		Bitmap bitmap = ImageHelper.CreateBlankBitmap(image.Width, image.Height);
		bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
		Graphics graphics = Graphics.FromImage(bitmap);
		graphics.Clear(Color.White);
		graphics.DrawImage(image, new Point(0, 0));
		return bitmap;
	}

	/// <summary>
	/// Image.Flags is an int; Enum.Parse reads its decimal text as an ImageFlags value, whose
	/// ToString lists the names of the set flags separated by commas.
	/// </summary>
	public static string GetImageFlagsText(Image image)
	{
		ImageFlags flags = (ImageFlags)Enum.Parse(typeof(ImageFlags), image.Flags.ToString());
		return flags.ToString();
	}

	/// <summary>
	/// Runs a case-sensitive substring search of the flag-name text for either of two fixed
	/// strings; a match anywhere counts.
	/// </summary>
	public static bool HasMultiFrameFlag(Image image)
	{
		string text = ImageHelper.GetImageFlagsText(image);
		if (text.IndexOf(RecordTableEnumerator.b("36609043b4b100b674", 3)) > -1)
		{
			return true;
		}
		return text.IndexOf(RecordTableEnumerator.b("3671904eb4b800bf72acd6", 3)) > -1;
	}

	/// <summary>
	/// Clamps scale to the range 0.5 to 1.0. The output keeps the source's width and height, and
	/// scale only selects the Graphics settings: bilinear below 1.0, bicubic at 1.0. The result is
	/// copied before the temporary bitmap is disposed. Source is disposed too, so callers must not
	/// use it afterwards.
	/// </summary>
	public static Bitmap ScaleBitmap(Bitmap source, double scale)
	{
		if (scale > 1.0)
		{
			scale = 1.0;
		}
		if (scale < 0.5)
		{
			scale = 0.5;
		}
		Bitmap bitmap = new Bitmap(source.Width, source.Height, PixelFormat.Format24bppRgb);
		Graphics graphics = Graphics.FromImage(bitmap);
		if (scale == 0.5)
		{
			graphics.CompositingQuality = CompositingQuality.HighSpeed;
			graphics.SmoothingMode = SmoothingMode.HighSpeed;
			graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
		}
		if (scale != 1.0)
		{
			graphics.CompositingQuality = CompositingQuality.HighQuality;
			graphics.SmoothingMode = SmoothingMode.HighQuality;
			graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
		}
		else
		{
			graphics.CompositingQuality = CompositingQuality.HighQuality;
			graphics.SmoothingMode = SmoothingMode.HighQuality;
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
		}
		Rectangle rectangle = new Rectangle(0, 0, source.Width, source.Height);
		graphics.DrawImage(source, rectangle);
		Bitmap result = new Bitmap(bitmap);
		graphics.Dispose();
		bitmap.Dispose();
		source.Dispose();
		return result;
	}

	/// <summary>
	/// Unlike CreateBlankBitmap, leaves the resolution at the Bitmap default instead of setting
	/// DefaultDpi.
	/// </summary>
	public static Bitmap CreateArgbBitmap(int width, int height)
	{
		return new Bitmap(width, height, PixelFormat.Format32bppArgb);
	}
}
