using System;
using System.Linq;
using System.IO;
using LanvoDex.General.Paper.Drawing.Images;

/// <summary>
/// Parser, that can read the binary header and IFD of a TIFF file.
/// </summary>
internal class TiffImageInfo
{
	#region constants
	private const ushort DefaultSamplesPerPixel = 1;
	private const ushort DefaultNumberOfInks = 4;

	private const ushort TIFFSignature = 42;

	private const ushort TagImageWidth = 256;
	private const ushort TagImageLength = 257;
	private const ushort TagBitsPerSample = 258;
	private const ushort TagCompression = 259;
	private const ushort TagPhotometricInterpretation = 262;
	private const ushort TagXResolution = 282;
	private const ushort TagYResolution = 283;
	private const ushort TagResolutionUnit = 296;
	private const ushort TagPlanarConfiguration = 284;
	private const ushort TagSamplesPerPixel = 277;
	private const ushort TagInkSet = 332;
	private const ushort TagNumberOfInks = 334;
	#endregion

	private readonly long _startOfTiffHeader;
	private uint _tiffHeight;
	private uint _tiffWidth;
	private double _tiffHorizontalResolution;
	private double _tiffVerticalResolution;

	/// <summary>
	/// Create new TIFF parser from a byte array
	/// </summary>
	public TiffImageInfo(byte[] data)
		: this(new MemoryStream(data))
	{
	}

	/// <summary>
	/// Create new TIFF parser from a stream
	/// </summary>
	public TiffImageInfo(Stream stream)
		: this(new BinaryInput(stream))
	{
	}

	#region Helper struts for internal processing

	/// <summary>
	/// A single zero entry stands for "BitsPerSample absent", which IsBilevel relies on.
	/// </summary>
	private ushort[] _bitsPerSample = new ushort[1];
	private TiffCompressionCore _compression = TiffCompressionCore.None;
	private TiffInkSetCore _inkSet = TiffInkSetCore.Cmyk;
	/// <summary>
	/// Four inks is assumed when NumberOfInks is missing, so a CMYK file without the tag still
	/// passes IsCmyk.
	/// </summary>
	private ushort _numberOfInks = DefaultNumberOfInks;
	private TiffPhotometricInterpretationCore _photometricInterpretation = TiffPhotometricInterpretationCore.Unspecified;
	private TiffPlanarConfigurationCore _planarConfiguration = TiffPlanarConfigurationCore.Chunky;
	private TiffResolutionUnitCore _resolutionUnit = TiffResolutionUnitCore.Inch;
	private ushort _samplesPerPixel = DefaultSamplesPerPixel;

	#endregion

	/// <summary>
	/// Create new TIFF parser from a readonly stream.
	/// </summary>
	public TiffImageInfo(BinaryInput reader)
	{
		// IFD and value offsets are relative to the header start, so a TIFF embedded at a nonzero
		// position in a larger stream still resolves correctly.
		_startOfTiffHeader = reader.BaseStream.Position;
		ParseImageFileHeader(reader);
	}

	#region Properties

	/// <summary>
	/// Image width in pixel
	/// </summary>
	public int Width
	{
		get
		{
			// A missing or zero ImageWidth falls back to 100 so callers never receive a zero size.
			if (_tiffWidth == 0)
			{
				// If width is 0, return a default width to avoid zero length errors in callers.
				return 100;
			}

			return (int)_tiffWidth;
		}
	}

	/// <summary>
	/// Image height in pixel
	/// </summary>
	public int Height
	{
		get
		{
			// A missing or zero ImageLength falls back to 100, just as for width.
			if (_tiffHeight == 0)
			{
				// If height is 0, return a default height to avoid zero length errors in callers.
				return 100;
			}

			return (int)_tiffHeight;
		}
	}

	/// <summary>
	/// Horizontal DPI resolution as stored in TIFF
	/// </summary>
	public double XResolution
	{
		get { return _tiffHorizontalResolution; }
	}

	/// <summary>
	/// Vertical DPI resolution as stored in TIFF
	/// </summary>
	public double YResolution
	{
		get { return _tiffVerticalResolution; }
	}

	/// <summary>
	/// Image data is in a supported combination of color layout and compression.
	/// </summary>
	public bool IsDecodable
	{
		get
		{
			// Only known resolution units are supported
			if (_resolutionUnit != TiffResolutionUnitCore.None &&
				_resolutionUnit != TiffResolutionUnitCore.Inch &&
				_resolutionUnit != TiffResolutionUnitCore.Centimeter)
				return false;

			// The resolution unit is checked first; any unit other than None, Inch or Centimeter
			// rejects the image even if its colour layout matches.
			return IsBilevel || IsGrayscale || IsPalette || IsRgb || IsCmyk;
		}
	}

	#endregion

	#region Checking helper methods

	/// <summary>
	/// Bi-level image without explicit BitsPerSample
	/// </summary>
	private bool IsBilevel
	{
		get
		{
			if (_photometricInterpretation != 0 &&
				_photometricInterpretation != TiffPhotometricInterpretationCore.BlackIsZero)
				return false;

			// A BitsPerSample of 1, or 0 when the tag is absent, counts as bi-level.
			if (_bitsPerSample[0] != 0 && _bitsPerSample[0] != 1)
				return false;

			if (_compression == TiffCompressionCore.None)
				return true;

			if (_compression == TiffCompressionCore.Rle)
				return true;

			if (_compression == TiffCompressionCore.Ccitt3)
				return true;

			if (_compression == TiffCompressionCore.Ccitt4)
				return true;

			if (_compression == TiffCompressionCore.Lzw)
				return true;

			return _compression == TiffCompressionCore.PackBits;
		}
	}

	/// <summary>
	/// Grayscale image with 4, 8 or 16 bits per sample
	/// </summary>
	private bool IsGrayscale
	{
		get
		{
			if (_photometricInterpretation != 0 &&
				_photometricInterpretation != TiffPhotometricInterpretationCore.BlackIsZero)
				return false;

			// An explicit depth of 1 is not accepted here or as bi-level.
			if (_bitsPerSample[0] != 4 && _bitsPerSample[0] != 8 && _bitsPerSample[0] != 16)
				return false;

			if (_compression == TiffCompressionCore.None)
				return true;

			if (_compression == TiffCompressionCore.Rle)
				return true;

			return _compression == TiffCompressionCore.PackBits;
		}
	}

	/// <summary>
	/// Palette image with 1, 4 or 8 bits per sample
	/// </summary>
	private bool IsPalette
	{
		get
		{
			if (_photometricInterpretation != TiffPhotometricInterpretationCore.RgbPalette)
				return false;

			if (_bitsPerSample[0] != 1 && _bitsPerSample[0] != 4 && _bitsPerSample[0] != 8)
				return false;

			if (_compression == TiffCompressionCore.None)
				return true;

			if (_compression == TiffCompressionCore.Lzw)
				return true;

			return _compression == TiffCompressionCore.PackBits;
		}
	}

	/// <summary>
	/// Chunky RGB image with 8 or 16 bits per sample
	/// </summary>
	private bool IsRgb
	{
		get
		{
			if (_photometricInterpretation != TiffPhotometricInterpretationCore.Rgb)
				return false;

			if (_planarConfiguration != TiffPlanarConfigurationCore.Chunky)
				return false;

			// Each sample needs its own BitsPerSample entry; a single shared entry for three
			// samples fails this check.
			if (_bitsPerSample.Length != _samplesPerPixel)
				return false;

			if (!HasUniformBitDepth)
				return false;

			if (_compression == TiffCompressionCore.None)
				return true;

			if (_compression == TiffCompressionCore.Lzw)
				return true;

			if (_compression == TiffCompressionCore.Jpeg)
				return true;

			return _compression == TiffCompressionCore.PackBits;
		}
	}

	/// <summary>
	/// Chunky CMYK image with four inks and 8 or 16 bits per sample
	/// </summary>
	private bool IsCmyk
	{
		get
		{
			if (_photometricInterpretation != TiffPhotometricInterpretationCore.Cmyk)
				return false;

			if (_planarConfiguration != TiffPlanarConfigurationCore.Chunky)
				return false;

			if (_inkSet != TiffInkSetCore.Cmyk)
				return false;

			// Only exactly four inks are accepted, matching the four CMYK channels.
			if (_numberOfInks != 4)
				return false;

			if (_bitsPerSample.Length != _samplesPerPixel)
				return false;

			if (!HasUniformBitDepth)
				return false;

			if (_compression == TiffCompressionCore.None)
				return true;

			if (_compression == TiffCompressionCore.Lzw)
				return true;

			if (_compression == TiffCompressionCore.Jpeg)
				return true;

			return _compression == TiffCompressionCore.PackBits;
		}
	}

	/// <summary>
	/// Every sample has the same depth of 8 or 16 bits
	/// </summary>
	private bool HasUniformBitDepth
	{
		get
		{
			// The first depth must be 8 or 16, and the loop then requires every other entry to
			// equal it.
			bool result = (_bitsPerSample[0] == 8) || (_bitsPerSample[0] == 16);

			// every value must match the first one
			for (int n = 0; n < _bitsPerSample.Length; n++)
			{
				result = result && (_bitsPerSample[n] == _bitsPerSample[0]);
			}

			return result;
		}
	}

	#endregion

	#region IFD loading and parsing

	/// <summary>
	/// Parse TIFF header info
	/// </summary> 
	private void ParseImageFileHeader(BinaryInput reader)
	{
		// II = Intel byte order, MM = Motorola byte order
		short byteOrder = reader.ReadInt16();
		// Both bytes of "MM" are equal, so 19789 reads the same whichever byte order the reader
		// uses.
		bool isMotorola = (byteOrder == 19789);

		ushort tiffVersion = ReadUInt16(reader, isMotorola);
		if (tiffVersion != TIFFSignature)
		{
			// On a wrong signature every field keeps its default, so Width and Height report 100
			// and IsDecodable is judged on defaults alone.
			return;
		}

		// move to start of 'Directory'
		uint startOfDirectory = ReadUInt32(reader, isMotorola);
		// The stream is moved to the first IFD; only this one directory is read, and the next-IFD
		// link after it is ignored.
		reader.BaseStream.Position = _startOfTiffHeader + startOfDirectory;

		ushort tagId;
		ushort tagType;
		uint tagCount;

		ushort itemCount = ReadUInt16(reader, isMotorola);
		// Each entry is 12 bytes: tag id (2), type (2), count (4), then the value or an offset to
		// it (4).
		long offsetForDataValues = reader.BaseStream.Position; // increases 12 bytes for each item
		for (int i = 0; i < itemCount; i++)
		{
			// Reposition on every pass, because following a value offset or reading the value
			// leaves the stream somewhere else.
			reader.BaseStream.Position = offsetForDataValues;
			offsetForDataValues += 12;

			tagId = ReadUInt16(reader, isMotorola);
			tagType = ReadUInt16(reader, isMotorola);
			tagCount = ReadUInt32(reader, isMotorola);

			// Values larger than 4 bytes are stored at an offset (1 = BYTE, 2 = ASCII, 3 = SHORT, 4 = LONG, 5 = RATIONAL)
			bool valueIsOffset = ((tagType == 1 || tagType == 2) && tagCount > 4) ||
				(tagType == 3 && tagCount > 2) ||
				(tagType == 4 && tagCount > 1) ||
				(tagType == 5);
			if (valueIsOffset)
			{
				uint valueOffset = ReadUInt32(reader, isMotorola);
				reader.BaseStream.Position = _startOfTiffHeader + valueOffset;
			}

			switch (tagId)
			{
				case TagImageWidth:
					// Width may be stored as SHORT or LONG; any type other than 3 is read as a
					// 32-bit value.
					_tiffWidth = (tagType == 3) ? ReadUInt16(reader, isMotorola) : ReadUInt32(reader, isMotorola);
					break;

				case TagImageLength:
					_tiffHeight = (tagType == 3) ? ReadUInt16(reader, isMotorola) : ReadUInt32(reader, isMotorola);
					break;

				case TagBitsPerSample:
					// The array length becomes tagCount, which IsRgb and IsCmyk later compare with
					// SamplesPerPixel.
					_bitsPerSample = ReadUInt16Array(reader, isMotorola, tagCount);
					break;

				case TagCompression:
					_compression = (TiffCompressionCore)ReadUInt16(reader, isMotorola);
					break;

				case TagPhotometricInterpretation:
					_photometricInterpretation = (TiffPhotometricInterpretationCore)ReadUInt16(reader, isMotorola);
					break;

				case TagXResolution:
					_tiffHorizontalResolution = ReadDouble(reader, isMotorola);
					break;

				case TagYResolution:
					_tiffVerticalResolution = ReadDouble(reader, isMotorola);
					break;

				case TagInkSet:
					_inkSet = (TiffInkSetCore)ReadUInt16(reader, isMotorola);
					break;

				case TagNumberOfInks:
					_numberOfInks = ReadUInt16(reader, isMotorola);
					break;

				case TagSamplesPerPixel:
					_samplesPerPixel = ReadUInt16(reader, isMotorola);
					break;

				case TagResolutionUnit:
					_resolutionUnit = (TiffResolutionUnitCore)ReadUInt16(reader, isMotorola);
					break;

				case TagPlanarConfiguration:
					_planarConfiguration = (TiffPlanarConfigurationCore)ReadUInt16(reader, isMotorola);
					break;

				default:
					break;
			}
		}
	}

	/// <summary>
	/// Read endian-aware UInt16
	/// </summary> 
	private static ushort ReadUInt16(BinaryInput reader, bool isMotorola)
	{
		// Bytes are swapped only for Intel order, so this relies on the reader returning Motorola
		// (big-endian) order as read.
		ushort value = reader.ReadUInt16();
		if (!isMotorola)
		{
			value = BitMath.SwapBytes(value);
		}
		return value;
	}

	/// <summary>
	/// Read endian-aware UInt32
	/// </summary> 
	private static uint ReadUInt32(BinaryInput reader, bool isMotorola)
	{
		uint value = reader.ReadUInt32();
		if (isMotorola == false)
		{
			value = BitMath.SwapBytes(value);
		}
		return value;
	}

	/// <summary>
	/// Read array of UInt16 values.
	/// </summary> 
	private static ushort[] ReadUInt16Array(BinaryInput reader, bool isMotorola, uint tagCount)
	{
		// Each value takes two bytes; the count cannot exceed what the stream still holds
		long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
		// This check rejects a corrupt count before allocating. With 10 bytes left, at most 5
		// values are allowed.
		if (remaining < 0 || tagCount > remaining / 2)
		{
			throw new EndOfStreamException();
		}

		ushort[] items = new ushort[tagCount];

		// Value
		for (int n = 0; n < items.Length; n++)
		{
			items[n] = ReadUInt16(reader, isMotorola);
		}

		return items;
	}

	/// <summary>
	/// Read endian-aware rational value.
	/// </summary> 
	private static double ReadDouble(BinaryInput reader, bool isMotorola)
	{
		// Nominator  
		uint nom = ReadUInt32(reader, isMotorola);

		// Denomiator 
		uint denom = ReadUInt32(reader, isMotorola);

		// Calc result 
		if (denom == 0)
		{
			// A zero denominator yields a resolution of 0 instead of throwing.
			return 0;
		}

		// Example: 300/1 gives 300.
		return (double)nom / denom;
	}

	#endregion Parse

	#region Static members

	/// <summary>
	/// Check for valid signature, without creating and tif parser
	/// </summary>
	/// <param name="data"></param> 
	public static bool IsTiff(byte[] data)
	{
		using (MemoryStream m = new MemoryStream(data))
		{
			return IsTiff((Stream)m);
		}
	}

	/// <summary>
	/// Check for valid signature, without creating and tif parser
	/// </summary> 
	public static bool IsTiff(Stream stream)
	{
		// Only the two-byte order mark is checked, not the 42 signature. Two bytes are consumed
		// from the caller's stream.
		BinaryReader r = new BinaryReader(stream);

		// II = Intel byte order, MM = Motorola byte order
		int intelOrMotorola = r.ReadInt16();
		// 18761 is "II", Intel order.
		if (intelOrMotorola == 18761)
		{
			return true;
		}
		else if (intelOrMotorola == 19789)
		{
			return true;
		}

		return false;
	}

	#endregion
}
