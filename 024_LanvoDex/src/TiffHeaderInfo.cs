/*
 * Reads the first image directory of a TIFF header from a byte array, a stream or a FontReader.
 * Reading starts where the reader is positioned at construction, and header offsets are taken
 * relative to that point. Tag values are stored into fields that start with defaults, so a missing
 * tag or a header that stops early leaves the default in place. Width and Height report the stored
 * size, and HasValidResolution judges the stored colour model, sample depths, compression and
 * resolution unit against a fixed set of allowed combinations.
 */
using System.IO;
using LanvoDex.General.Paper.Drawing.Images;

internal class TiffHeaderInfo
{
	private const ushort DefaultSamplesPerPixel = 1;

	private const ushort DefaultNumberOfInks = 4;

	/// <summary>
	/// Stream position at construction, which header offsets are added to; with the stream at 50
	/// and a directory offset of 8, the directory is read at 58.
	/// </summary>
	private readonly long startPosition;

	private uint height;

	private uint width;

	private double xResolution;

	private double yResolution;

	public TiffHeaderInfo(byte[] data)
		: this((Stream)new MemoryStream(data))
	{
	}

	public TiffHeaderInfo(Stream stream)
		: this(new FontReader(stream))
	{
	}

	/// <summary>
	/// C# runs field initializers before any constructor body, so these defaults are set before
	/// ReadHeader overwrites them, whatever their place in the file.
	/// </summary>
	private ushort[] bitsPerSample = new ushort[1];

	private TiffCompressionCore compression = TiffCompressionCore.None;

	private TiffInkSetCore inkSet = TiffInkSetCore.Cmyk;

	private ushort numberOfInks = 4;

	private TiffPhotometricInterpretationCore photometric = TiffPhotometricInterpretationCore.Unspecified;

	private TiffPlanarConfigurationCore planarConfiguration = TiffPlanarConfigurationCore.Chunky;

	private TiffResolutionUnitCore resolutionUnit = TiffResolutionUnitCore.Inch;

	private ushort samplesPerPixel = 1;

	public TiffHeaderInfo(FontReader reader)
		: base()
	{
		startPosition = reader.aayc().Position;
		ReadHeader(reader);
	}

	public int Width()
	{
		// Zero means the tag was absent or the header was not read, and a fallback of 100 is
		// returned instead.
		if (width != 0)
		{
			return (int)width;
		}
		return 100;
	}

	public int Height()
	{
		if (height != 0)
		{
			return (int)height;
		}
		return 100;
	}

	public double XResolution()
	{
		return xResolution;
	}

	public double YResolution()
	{
		return yResolution;
	}

	public bool HasValidResolution()
	{
		// The resolution unit is checked first, and then the image must fit at least one of the
		// five colour-model checks below.
		if (resolutionUnit != TiffResolutionUnitCore.None
			&& resolutionUnit != TiffResolutionUnitCore.Inch
			&& resolutionUnit != TiffResolutionUnitCore.Centimeter)
		{
			return false;
		}
		return IsBilevel() || IsGrayscale() || IsPalette() || IsRgb() || IsCmyk();
	}

	private bool IsBilevel()
	{
		if (photometric != TiffPhotometricInterpretationCore.WhiteIsZero
			&& photometric != TiffPhotometricInterpretationCore.BlackIsZero)
		{
			return false;
		}
		// A stored depth of 1, or 0 when the bitsPerSample tag is absent, passes here.
		if (bitsPerSample[0] != 0 && bitsPerSample[0] != 1)
		{
			return false;
		}
		return compression == TiffCompressionCore.None
			|| compression == TiffCompressionCore.Rle
			|| compression == TiffCompressionCore.Ccitt3
			|| compression == TiffCompressionCore.Ccitt4
			|| compression == TiffCompressionCore.Lzw
			|| compression == TiffCompressionCore.PackBits;
	}

	private bool IsGrayscale()
	{
		if (photometric != TiffPhotometricInterpretationCore.WhiteIsZero
			&& photometric != TiffPhotometricInterpretationCore.BlackIsZero)
		{
			return false;
		}
		// Only the first sample depth is checked, and a depth of 1 is left to IsBilevel.
		if (bitsPerSample[0] != 4 && bitsPerSample[0] != 8 && bitsPerSample[0] != 16)
		{
			return false;
		}
		return compression == TiffCompressionCore.None
			|| compression == TiffCompressionCore.Rle
			|| compression == TiffCompressionCore.PackBits;
	}

	private bool IsPalette()
	{
		if (photometric != TiffPhotometricInterpretationCore.RgbPalette)
		{
			return false;
		}
		if (bitsPerSample[0] != 1 && bitsPerSample[0] != 4 && bitsPerSample[0] != 8)
		{
			return false;
		}
		return compression == TiffCompressionCore.None
			|| compression == TiffCompressionCore.Lzw
			|| compression == TiffCompressionCore.PackBits;
	}

	private bool IsRgb()
	{
		if (photometric != TiffPhotometricInterpretationCore.Rgb)
		{
			return false;
		}
		if (planarConfiguration != TiffPlanarConfigurationCore.Chunky)
		{
			return false;
		}
		// With the defaults of one sample per pixel and a one-element array, this passes, and the
		// result then rests on the depth check.
		if (bitsPerSample.Length != samplesPerPixel)
		{
			return false;
		}
		if (!HasUniformSampleDepth())
		{
			return false;
		}
		return compression == TiffCompressionCore.None
			|| compression == TiffCompressionCore.Lzw
			|| compression == TiffCompressionCore.Jpeg
			|| compression == TiffCompressionCore.PackBits;
	}

	private bool IsCmyk()
	{
		if (photometric != TiffPhotometricInterpretationCore.Cmyk)
		{
			return false;
		}
		if (planarConfiguration != TiffPlanarConfigurationCore.Chunky)
		{
			return false;
		}
		if (inkSet != TiffInkSetCore.Cmyk)
		{
			return false;
		}
		// Both inkSet and numberOfInks default to these values, so a file without these tags still
		// passes this check.
		if (numberOfInks != 4)
		{
			return false;
		}
		if (bitsPerSample.Length != samplesPerPixel)
		{
			return false;
		}
		if (!HasUniformSampleDepth())
		{
			return false;
		}
		return compression == TiffCompressionCore.None
			|| compression == TiffCompressionCore.Lzw
			|| compression == TiffCompressionCore.Jpeg
			|| compression == TiffCompressionCore.PackBits;
	}

	private bool HasUniformSampleDepth()
	{
		// The first depth must be 8 or 16 and every later entry must match it; {8,8,8} passes,
		// while {8,8,16} and {4,4,4} fail.
		bool result = bitsPerSample[0] == 8 || bitsPerSample[0] == 16;
		for (int i = 0; i < bitsPerSample.Length; i++)
		{
			result = result && bitsPerSample[i] == bitsPerSample[0];
		}
		return result;
	}

	private void ReadHeader(FontReader reader)
	{
		short byteOrder = reader.aayg();
		// Any other marker is treated as little-endian, so ReadUInt16 and ReadUInt32 then pass
		// values through EndianConverter.aaxv.
		bool bigEndian = byteOrder == 19789;
		ushort magic = ReadUInt16(reader, bigEndian);
		// A wrong magic number ends reading here, so every field keeps its default.
		if (magic != 42)
		{
			return;
		}
		uint directoryOffset = ReadUInt32(reader, bigEndian);
		reader.aayc().Position = startPosition + directoryOffset;
		ushort entryCount = ReadUInt16(reader, bigEndian);
		long entryPosition = reader.aayc().Position;
		for (int i = 0; i < entryCount; i++)
		{
			// Each entry is 12 bytes, and the position is reset every pass because a value read
			// may have moved to an out-of-entry offset.
			reader.aayc().Position = entryPosition;
			entryPosition += 12L;
			ushort tag = ReadUInt16(reader, bigEndian);
			ushort type = ReadUInt16(reader, bigEndian);
			uint count = ReadUInt32(reader, bigEndian);
			// Values of at most four bytes stay inline in the entry, so a type 3 entry with count
			// 2 is read in place but count 3 is read from an offset. A type 5 value holds two
			// 32-bit numbers and is always read from an offset.
			if (((type == 1 || type == 2) && count > 4)
				|| (type == 3 && count > 2)
				|| (type == 4 && count > 1)
				|| type == 5)
			{
				uint valueOffset = ReadUInt32(reader, bigEndian);
				reader.aayc().Position = startPosition + valueOffset;
			}
			switch (tag)
			{
			case 256:
				// Type 3 is read as a 16-bit value and every other type as 32-bit.
				width = (type == 3) ? ReadUInt16(reader, bigEndian) : ReadUInt32(reader, bigEndian);
				break;
			case 257:
				height = (type == 3) ? ReadUInt16(reader, bigEndian) : ReadUInt32(reader, bigEndian);
				break;
			case 258:
				// The count is capped by the bytes left in the stream, halved for two bytes per
				// value, so a corrupt count cannot allocate a huge array. A count of zero keeps
				// the default single zero depth.
				if (count > 0 && count <= (reader.aayc().Length - reader.aayc().Position) / 2)
				{
					bitsPerSample = ReadUInt16Array(reader, bigEndian, count);
				}
				break;
			case 259:
				// Enum casts keep unknown numbers as they are, and such values then fail every
				// check in HasValidResolution.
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

	public static bool IsTiffData(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			return IsTiffStream(memoryStream);
		}
	}

	public static bool IsTiffStream(Stream stream)
	{
		BinaryReader binaryReader = new BinaryReader(stream);
		// Only two bytes are read, and the stream is left two bytes further on. The magic number
		// and directory are not checked.
		int byteOrder = binaryReader.ReadInt16();
		if (byteOrder == 18761)
		{
			return true;
		}
		return byteOrder == 19789;
	}

	private static ushort ReadUInt16(FontReader reader, bool bigEndian)
	{
		ushort value = reader.aayh();
		if (bigEndian)
		{
			return value;
		}
		return EndianConverter.aaxv(value);
	}

	private static uint ReadUInt32(FontReader reader, bool bigEndian)
	{
		uint value = reader.aayf();
		if (bigEndian)
		{
			return value;
		}
		return EndianConverter.aaxv(value);
	}

	private static ushort[] ReadUInt16Array(FontReader reader, bool bigEndian, uint count)
	{
		// The caller bounds count by the remaining stream length, so the int cast stays small.
		ushort[] array = new ushort[(int)count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = ReadUInt16(reader, bigEndian);
		}
		return array;
	}

	private static double ReadRational(FontReader reader, bool bigEndian)
	{
		uint numerator = ReadUInt32(reader, bigEndian);
		uint denominator = ReadUInt32(reader, bigEndian);
		// A zero denominator gives 0.0 in place of a division error; 300/1 gives 300.0.
		if (denominator != 0)
		{
			return (double)numerator / denominator;
		}
		return 0.0;
	}
}
