/*
 * Reads a TIFF header and its first image file directory to learn image size, resolution and pixel
 * layout, then judges whether that layout can be handled. The constructors wrap bytes or a stream
 * in a ByteReader2 and run ReadHeader at once, which fills the private fields from directory
 * entries; tags that are absent leave the field initializers in place. IsSupportedFormat then
 * matches those fields against accepted combinations of colour model, sample depth and
 * compression. IsTiffFile is a separate static test of the first two bytes.
 */
using System.IO;
using LanvoDex.General.Paper.Drawing.Images;

internal class TiffImageReader
{
	private const ushort DefaultSamplesPerPixel = 1;

	private const ushort DefaultInkCount = 4;

	/// <summary>
	/// Stream position at construction; the header's directory and value offsets are added to it,
	/// so a TIFF embedded partway into a larger stream still resolves correctly.
	/// </summary>
	private readonly long startPosition;

	/// <summary>
	/// One zero entry until tag 258 is read, so a file without that tag passes the bilevel depth
	/// test.
	/// </summary>
	private ushort[] bitsPerSample = new ushort[1];

	private TiffCompressionCore compression = TiffCompressionCore.None;

	private uint height;

	private TiffInkSetCore inkSet = TiffInkSetCore.Cmyk;

	private ushort numberOfInks = 4;

	private TiffPhotometricInterpretationCore photometric = TiffPhotometricInterpretationCore.Unspecified;

	private TiffPlanarConfigurationCore planarConfiguration = TiffPlanarConfigurationCore.Chunky;

	private TiffResolutionUnitCore resolutionUnit = TiffResolutionUnitCore.Inch;

	private ushort samplesPerPixel = 1;

	private uint width;

	private double xResolution;

	private double yResolution;

	public TiffImageReader(byte[] data)
		: this(new MemoryStream(data))
	{
	}

	public TiffImageReader(Stream stream)
		: this(new ByteReader2(stream))
	{
	}

	/// <summary>
	/// Parsing happens here, so every property reflects the file as soon as the object exists.
	/// </summary>
	public TiffImageReader(ByteReader2 reader)
	{
		startPosition = reader.aazb().Position;
		ReadHeader(reader);
	}

	public int Width
	{
		get
		{
			// A zero width, from a missing tag or a header that stopped early, is reported as 100.
			if (width == 0)
			{
				return 100;
			}
			return (int)width;
		}
	}

	public int Height
	{
		get
		{
			if (height == 0)
			{
				return 100;
			}
			return (int)height;
		}
	}

	public double XResolution
	{
		get
		{
			return xResolution;
		}
	}

	public double YResolution
	{
		get
		{
			return yResolution;
		}
	}

	public bool IsSupportedFormat()
	{
		// The unit is checked before any colour model, so an unknown unit rejects the image
		// whatever its pixels are.
		if (resolutionUnit != TiffResolutionUnitCore.None && resolutionUnit != TiffResolutionUnitCore.Inch && resolutionUnit != TiffResolutionUnitCore.Centimeter)
		{
			return false;
		}
		if (IsSupportedBilevel())
		{
			return true;
		}
		if (IsSupportedGrayscale())
		{
			return true;
		}
		if (IsSupportedPalette())
		{
			return true;
		}
		if (IsSupportedRgb())
		{
			return true;
		}
		return IsSupportedCmyk();
	}

	private bool IsSupportedBilevel()
	{
		if (photometric != TiffPhotometricInterpretationCore.WhiteIsZero && photometric != TiffPhotometricInterpretationCore.BlackIsZero)
		{
			return false;
		}
		if (bitsPerSample[0] != 0 && bitsPerSample[0] != 1)
		{
			return false;
		}
		if (compression == TiffCompressionCore.None || compression == TiffCompressionCore.Rle || compression == TiffCompressionCore.Ccitt3 || compression == TiffCompressionCore.Ccitt4 || compression == TiffCompressionCore.Lzw)
		{
			return true;
		}
		return compression == TiffCompressionCore.PackBits;
	}

	private bool IsSupportedGrayscale()
	{
		if (photometric != TiffPhotometricInterpretationCore.WhiteIsZero && photometric != TiffPhotometricInterpretationCore.BlackIsZero)
		{
			return false;
		}
		// Grayscale accepts only None, Rle and PackBits, a narrower set than bilevel, which also
		// takes both CCITT schemes and Lzw.
		if (bitsPerSample[0] != 4 && bitsPerSample[0] != 8 && bitsPerSample[0] != 16)
		{
			return false;
		}
		if (compression == TiffCompressionCore.None || compression == TiffCompressionCore.Rle)
		{
			return true;
		}
		return compression == TiffCompressionCore.PackBits;
	}

	private bool IsSupportedPalette()
	{
		if (photometric != TiffPhotometricInterpretationCore.RgbPalette)
		{
			return false;
		}
		if (bitsPerSample[0] != 1 && bitsPerSample[0] != 4 && bitsPerSample[0] != 8)
		{
			return false;
		}
		if (compression == TiffCompressionCore.None || compression == TiffCompressionCore.Lzw)
		{
			return true;
		}
		return compression == TiffCompressionCore.PackBits;
	}

	private bool IsSupportedRgb()
	{
		if (photometric != TiffPhotometricInterpretationCore.Rgb)
		{
			return false;
		}
		// Each sample needs its own depth entry: RGB with samplesPerPixel 3 needs three
		// bitsPerSample values.
		if (planarConfiguration != TiffPlanarConfigurationCore.Chunky || bitsPerSample.Length != samplesPerPixel || !HasUniformSampleDepth())
		{
			return false;
		}
		if (compression == TiffCompressionCore.None || compression == TiffCompressionCore.Lzw || compression == TiffCompressionCore.Jpeg)
		{
			return true;
		}
		return compression == TiffCompressionCore.PackBits;
	}

	private bool IsSupportedCmyk()
	{
		if (photometric != TiffPhotometricInterpretationCore.Cmyk)
		{
			return false;
		}
		if (planarConfiguration != TiffPlanarConfigurationCore.Chunky || inkSet != TiffInkSetCore.Cmyk || numberOfInks != 4 || bitsPerSample.Length != samplesPerPixel || !HasUniformSampleDepth())
		{
			return false;
		}
		if (compression == TiffCompressionCore.None || compression == TiffCompressionCore.Lzw || compression == TiffCompressionCore.Jpeg)
		{
			return true;
		}
		return compression == TiffCompressionCore.PackBits;
	}

	private bool HasUniformSampleDepth()
	{
		// The first depth must be 8 or 16 and every other entry must equal it: {8,8,8} passes,
		// {8,8,16} and {4,4,4} fail.
		bool result = bitsPerSample[0] == 8 || bitsPerSample[0] == 16;
		for (int i = 0; i < bitsPerSample.Length; i++)
		{
			result = result && bitsPerSample[i] == bitsPerSample[0];
		}
		return result;
	}

	private void ReadHeader(ByteReader2 reader)
	{
		short byteOrder = reader.aazf();
		// 19789 selects big-endian reading; any other mark is read with the swapped path in
		// ReadUInt16 and ReadUInt32.
		bool bigEndian = byteOrder == 19789;
		ushort magic = ReadUInt16(reader, bigEndian);
		// A wrong magic number stops parsing, so all fields keep their defaults.
		if (magic != 42)
		{
			return;
		}
		uint directoryOffset = ReadUInt32(reader, bigEndian);
		reader.aazb().Position = startPosition + directoryOffset;
		ushort entryCount = ReadUInt16(reader, bigEndian);
		long entryPosition = reader.aazb().Position;
		for (int i = 0; i < entryCount; i++)
		{
			// Each entry is 12 bytes, and the position is reset before every entry, so a case that
			// jumps to an offset or reads nothing cannot shift the next entry.
			reader.aazb().Position = entryPosition;
			entryPosition += 12L;
			ushort tag = ReadUInt16(reader, bigEndian);
			ushort type = ReadUInt16(reader, bigEndian);
			uint count = ReadUInt32(reader, bigEndian);
			// Values too large for the 4-byte value field are stored elsewhere and this field
			// holds their offset: three type-3 values take 6 bytes, over 4, so the offset is
			// followed, while one type-3 value is read in place; type 5 always needs 8 bytes.
			if (((type == 1 || type == 2) && count > 4) || (type == 3 && count > 2) || (type == 4 && count > 1) || type == 5)
			{
				uint valueOffset = ReadUInt32(reader, bigEndian);
				reader.aazb().Position = startPosition + valueOffset;
			}
			switch (tag)
			{
			case 256:
				// Type 3 entries hold 16-bit values, anything else is read as 32-bit.
				width = type == 3 ? ReadUInt16(reader, bigEndian) : ReadUInt32(reader, bigEndian);
				break;
			case 257:
				height = type == 3 ? ReadUInt16(reader, bigEndian) : ReadUInt32(reader, bigEndian);
				break;
			case 258:
				bitsPerSample = ReadUInt16Array(reader, bigEndian, count);
				break;
			case 259:
				compression = (TiffCompressionCore)ReadUInt16(reader, bigEndian);
				break;
			case 262:
				photometric = (TiffPhotometricInterpretationCore)ReadUInt16(reader, bigEndian);
				break;
			case 277:
				samplesPerPixel = ReadUInt16(reader, bigEndian);
				break;
			case 282:
				xResolution = ReadRational(reader, bigEndian);
				break;
			case 283:
				yResolution = ReadRational(reader, bigEndian);
				break;
			case 284:
				planarConfiguration = (TiffPlanarConfigurationCore)ReadUInt16(reader, bigEndian);
				break;
			case 296:
				resolutionUnit = (TiffResolutionUnitCore)ReadUInt16(reader, bigEndian);
				break;
			case 332:
				inkSet = (TiffInkSetCore)ReadUInt16(reader, bigEndian);
				break;
			case 334:
				numberOfInks = ReadUInt16(reader, bigEndian);
				break;
			}
		}
	}

	public static bool IsTiffFile(byte[] data)
	{
		using (MemoryStream stream = new MemoryStream(data))
		{
			return IsTiffFile(stream);
		}
	}

	public static bool IsTiffFile(Stream stream)
	{
		BinaryReader binaryReader = new BinaryReader(stream);
		int byteOrder = binaryReader.ReadInt16();
		// The two accepted marks are the same as the two byte orders ReadHeader tells apart; the
		// stream is left two bytes further on.
		if (byteOrder != 18761)
		{
			return byteOrder == 19789;
		}
		return true;
	}

	private static ushort ReadUInt16(ByteReader2 reader, bool bigEndian)
	{
		// The raw value is passed through BitFlags.aayu only when the header did not select
		// big-endian order.
		ushort value = reader.aazg();
		if (!bigEndian)
		{
			value = BitFlags.aayu(value);
		}
		return value;
	}

	private static uint ReadUInt32(ByteReader2 reader, bool bigEndian)
	{
		uint value = reader.aaze();
		if (!bigEndian)
		{
			value = BitFlags.aayu(value);
		}
		return value;
	}

	private static ushort[] ReadUInt16Array(ByteReader2 reader, bool bigEndian, uint count)
	{
		Stream stream = reader.aazb();
		long available = stream.Length - stream.Position;
		// The count is checked against the remaining bytes before allocating: with 10 bytes left,
		// a count of 6 needs 12 and throws.
		if (count > available / 2)
		{
			throw new EndOfStreamException();
		}
		ushort[] array = new ushort[count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = ReadUInt16(reader, bigEndian);
		}
		return array;
	}

	private static double ReadRational(ByteReader2 reader, bool bigEndian)
	{
		uint numerator = ReadUInt32(reader, bigEndian);
		uint denominator = ReadUInt32(reader, bigEndian);
		// A zero denominator yields 0.0 instead of dividing: 300/1 gives 300.0, 72/0 gives 0.0.
		if (denominator != 0)
		{
			return (double)numerator / denominator;
		}
		return 0.0;
	}
}
