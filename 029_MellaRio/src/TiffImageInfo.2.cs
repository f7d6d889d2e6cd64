/*
 * Reads the header and first directory of a TIFF image from a byte array or stream, then reports
 * its pixel size and resolution and whether its colour layout is one the checks accept. The
 * constructor records where the image starts, and ReadHeader fills the fields from the directory
 * entries. Every file offset is added to that start position. The support properties then test
 * combinations of those fields against fixed lists of accepted values. IsTiffHeader is a separate
 * quick check of the first two bytes.
 */
using System.IO;

internal class TiffImageInfo
{
	private const ushort DefaultSamplesPerPixel = 1;

	private const ushort DefaultNumberOfInks = 4;

	/// <summary>
	/// Stream position of the TIFF's first byte. Directory and value offsets are relative to it, so
	/// an image inside a larger stream is still read correctly.
	/// </summary>
	private readonly long startPosition;

	private uint width;

	private uint height;

	private double xResolution;

	private double yResolution;

	public TiffImageInfo(byte[] data)
		: this(new BinaryStreamReader2(new MemoryStream(data)))
	{
	}

	/// <summary>
	/// This starting value matches none of the colour checks, so the image counts as unsupported
	/// unless tag 262 is read.
	/// </summary>
	private PhotometricInterpretation photometric = (PhotometricInterpretation)32767;

	private PlanarConfiguration resolutionUnit = (PlanarConfiguration)2;

	private Compression2 compression = (Compression2)1;

	private Predictor planarConfiguration = (Predictor)1;

	private Orientation3 inkSet = (Orientation3)1;

	private ushort samplesPerPixel = DefaultSamplesPerPixel;

	private ushort numberOfInks = DefaultNumberOfInks;

	/// <summary>
	/// A single zero entry stands in for a missing tag 258. IsBilevel accepts a zero width.
	/// </summary>
	private ushort[] bitsPerSample = new ushort[1];

	public TiffImageInfo(BinaryStreamReader2 reader)
	{
		startPosition = reader.Source.Position;
		ReadHeader(reader);
	}

	private void ReadHeader(BinaryStreamReader2 reader)
	{
		short byteOrder = reader.ReadShort();
		// Values read later through ReadUInt16 and ReadUInt32 are passed through ByteSwap.ucz only
		// when this is false.
		bool bigEndian = byteOrder == 19789;
		ushort magic = ReadUInt16(reader, bigEndian);
		if (magic != 42)
		{
			// A wrong magic number leaves every field at its default, so IsSupported is false and
			// Width and Height report 100.
			return;
		}
		uint ifdOffset = ReadUInt32(reader, bigEndian);
		reader.Source.Position = startPosition + ifdOffset;
		ushort entryCount = ReadUInt16(reader, bigEndian);
		// Each directory entry is 12 bytes: tag, type, count, and a 4-byte value-or-offset field.
		// Reading a value may move the stream, so the next entry is found from this saved
		// position, not from where the last read stopped.
		long position = reader.Source.Position;
		for (int i = 0; i < entryCount; i++)
		{
			reader.Source.Position = position;
			position += 12L;
			ushort tag = ReadUInt16(reader, bigEndian);
			ushort type = ReadUInt16(reader, bigEndian);
			uint count = ReadUInt32(reader, bigEndian);
			// A value is stored in the entry itself only when it fits in 4 bytes. Example: tag 258
			// of type 3 with count 3 needs 6 bytes, so the field holds an offset and the stream
			// jumps there. Type 5 values are 8 bytes and are always behind an offset.
			if (((type == 1 || type == 2) && count > 4) || (type == 3 && count > 2) || (type == 4 && count > 1) || type == 5)
			{
				uint valueOffset = ReadUInt32(reader, bigEndian);
				reader.Source.Position = startPosition + valueOffset;
			}
			switch (tag)
			{
			case 256:
				if (type == 3)
				{
					// When a short is stored inline, it sits in the first two bytes of the value
					// field.
					width = ReadUInt16(reader, bigEndian);
				}
				else
				{
					width = ReadUInt32(reader, bigEndian);
				}
				break;
			case 257:
				if (type == 3)
				{
					height = ReadUInt16(reader, bigEndian);
				}
				else
				{
					height = ReadUInt32(reader, bigEndian);
				}
				break;
			case 258:
				bitsPerSample = ReadUInt16Array(reader, bigEndian, count);
				break;
			case 259:
				compression = (Compression2)ReadUInt16(reader, bigEndian);
				break;
			case 262:
				photometric = (PhotometricInterpretation)ReadUInt16(reader, bigEndian);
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
				planarConfiguration = (Predictor)ReadUInt16(reader, bigEndian);
				break;
			case 296:
				resolutionUnit = (PlanarConfiguration)ReadUInt16(reader, bigEndian);
				break;
			case 332:
				inkSet = (Orientation3)ReadUInt16(reader, bigEndian);
				break;
			case 334:
				numberOfInks = ReadUInt16(reader, bigEndian);
				break;
			}
		}
	}

	public static bool IsTiffHeader(byte[] data)
	{
		using MemoryStream input = new MemoryStream(data);
		return new BinaryReader(input).ReadInt16() switch
		{
			18761 => true, 
			19789 => true, 
			_ => false, 
		};
	}

	private static ushort ReadUInt16(BinaryStreamReader2 reader, bool bigEndian)
	{
		ushort num = reader.ReadUShort();
		if (!bigEndian)
		{
			num = ByteSwap.ucz(num);
		}
		return num;
	}

	private static uint ReadUInt32(BinaryStreamReader2 reader, bool bigEndian)
	{
		uint num = reader.ReadUInt();
		if (!bigEndian)
		{
			num = ByteSwap.ucz(num);
		}
		return num;
	}

	private static ushort[] ReadUInt16Array(BinaryStreamReader2 reader, bool bigEndian, uint count)
	{
		// Counts the shorts left in the stream. With 10 bytes left, 5 are available, so a count of
		// 6 throws before an array is allocated.
		long available = (reader.Source.Length - reader.Source.Position) / 2;
		if (count > available)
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

	private static double ReadRational(BinaryStreamReader2 reader, bool bigEndian)
	{
		uint numerator = ReadUInt32(reader, bigEndian);
		uint denominator = ReadUInt32(reader, bigEndian);
		if (denominator != 0)
		{
			return (double)numerator / denominator;
		}
		// A zero denominator gives 0 instead of a division result. For example, 300/1 gives 300.0.
		return 0u;
	}

	public int Width
	{
		get
		{
			if (width == 0)
			{
				// A zero width, meaning tag 256 was missing or the header was rejected, is
				// reported as 100.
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

	public bool IsSupported
	{
		get
		{
			// The resolution unit must be 1, 2 or 3 before any colour model is tested.
			if (resolutionUnit != (PlanarConfiguration)1 && resolutionUnit != (PlanarConfiguration)2 && resolutionUnit != (PlanarConfiguration)3)
			{
				return false;
			}
			if (!(IsBilevel || IsGrayscale || IsPalette || IsRgb))
			{
				return IsCmyk;
			}
			return true;
		}
	}

	private bool IsBilevel
	{
		get
		{
			if (photometric != (PhotometricInterpretation)0 && photometric != (PhotometricInterpretation)1)
			{
				return false;
			}
			if (bitsPerSample[0] != 0 && bitsPerSample[0] != 1)
			{
				return false;
			}
			if (compression != (Compression2)1 && compression != (Compression2)2 && compression != (Compression2)3 && compression != (Compression2)4 && compression != (Compression2)5)
			{
				return compression == (Compression2)32773;
			}
			return true;
		}
	}

	private bool IsGrayscale
	{
		get
		{
			if (photometric != (PhotometricInterpretation)0 && photometric != (PhotometricInterpretation)1)
			{
				return false;
			}
			if (bitsPerSample[0] != 4 && bitsPerSample[0] != 8 && bitsPerSample[0] != 16)
			{
				return false;
			}
			if (compression != (Compression2)1 && compression != (Compression2)5)
			{
				return compression == (Compression2)32773;
			}
			return true;
		}
	}

	private bool IsPalette
	{
		get
		{
			if (photometric != (PhotometricInterpretation)3)
			{
				return false;
			}
			if (bitsPerSample[0] != 1 && bitsPerSample[0] != 4 && bitsPerSample[0] != 8)
			{
				return false;
			}
			if (compression != (Compression2)1 && compression != (Compression2)5)
			{
				return compression == (Compression2)32773;
			}
			return true;
		}
	}

	private bool IsRgb
	{
		get
		{
			// The number of bit widths must equal samplesPerPixel. For example, 3 samples need
			// [8,8,8].
			if (photometric != (PhotometricInterpretation)2 || planarConfiguration != (Predictor)1 || bitsPerSample.Length != samplesPerPixel || !HasUniformBitsPerSample)
			{
				return false;
			}
			if (compression != (Compression2)1 && compression != (Compression2)5 && compression != (Compression2)6)
			{
				return compression == (Compression2)32773;
			}
			return true;
		}
	}

	private bool IsCmyk
	{
		get
		{
			if (photometric != (PhotometricInterpretation)5 || planarConfiguration != (Predictor)1 || inkSet != (Orientation3)1 || numberOfInks != 4 || bitsPerSample.Length != samplesPerPixel || !HasUniformBitsPerSample)
			{
				return false;
			}
			if (compression != (Compression2)1 && compression != (Compression2)5 && compression != (Compression2)6)
			{
				return compression == (Compression2)32773;
			}
			return true;
		}
	}

	private bool HasUniformBitsPerSample
	{
		get
		{
			// True only when the first width is 8 or 16 and every entry equals it. [8,8,8] passes,
			// and [8,8,16] fails.
			bool flag = bitsPerSample[0] == 8 || bitsPerSample[0] == 16;
			for (int i = 0; i < bitsPerSample.Length; i++)
			{
				flag = flag && bitsPerSample[i] == bitsPerSample[0];
			}
			return flag;
		}
	}
}
