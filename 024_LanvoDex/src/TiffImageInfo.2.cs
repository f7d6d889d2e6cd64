/// <summary>Holds the field values of an image file directory.</summary>
internal class TiffImageInfo
{
	/// <summary>
	/// Holds four entries, all zero until assigned; the constructor leaves them untouched and sets
	/// only the single sampleFormat field.
	/// </summary>
	public int[] sampleFormats = new int[4];

	public int imageWidth;

	public short[] pageNumber = new short[2];

	public int imageLength;

	/// <summary>
	/// Only the outer array of three is allocated; each inner array stays null until assigned, so
	/// readers must check it before indexing.
	/// </summary>
	public short[][] transferFunction = new short[3][];

	/// <summary>
	/// Both entries start at zero, since the constructor does not set them.
	/// </summary>
	public short[] yCbCrSubSampling = new short[2];

	public int imageDepth;

	public int blockWidth;

	public int blockLength;

	public int blockDepth;

	public LanvoDex.General.Render.Decode.Tiff.Enums.FileType subFileType;

	public short bitsPerSample;

	public LanvoDex.General.Render.Decode.Tiff.Enums.SampleFormat sampleFormat;

	public LanvoDex.General.Render.Decode.Tiff.Enums.Compression compression;

	public LanvoDex.General.Render.Decode.Tiff.Enums.Photometric photometric;

	public LanvoDex.General.Render.Decode.Tiff.Enums.Threshold threshold;

	public LanvoDex.General.Render.Decode.Tiff.Enums.FillOrder fillOrder;

	public LanvoDex.General.Render.Decode.Tiff.Enums.Orientation orientation;

	public short samplesPerPixel;

	public int rowsPerStrip;

	public short minSampleValue;

	public short maxSampleValue;

	public double sMinSampleValue;

	public double sMaxSampleValue;

	public float xResolution;

	public float yResolution;

	public LanvoDex.General.Render.Decode.Tiff.Enums.ResUnit resolutionUnit;

	public LanvoDex.General.Render.Decode.Tiff.Enums.PlanarConfig planarConfig;

	public float xPosition;

	public float yPosition;

	public int tileWidth;

	public int tileLength;

	/// <summary>
	/// Null until assigned, as is stripByteCounts; the constructor allocates neither.
	/// </summary>
	public uint[] stripOffsets;

	public uint[] stripByteCounts;

	public short extraSampleCount;

	public LanvoDex.General.Render.Decode.Tiff.Enums.ExtraSample[] extraSampleTypes;

	public bool isLittleEndian;

	public short dotRange;

	public int[] subDirectoryOffsets;

	/// <summary>
	/// Only two entries are allocated, and the constructor sets both of them to 2.
	/// </summary>
	public short[] referenceBlackWhite = new short[2];

	public LanvoDex.General.Render.Decode.Tiff.Enums.YCbCrPosition yCbCrPositioning;

	public float[] referenceValues;

	/// <summary>
	/// Like transferFunction, this has three inner slots that start null.
	/// </summary>
	public short[][] colorTable = new short[3][];

	public int inkSetCount;

	public string inkNames;

	public int customValueCount;

	public TiffDirectory[] directories;

	/// <summary>
	/// Fields the constructor does not set keep their zero or null defaults, so imageWidth,
	/// imageLength, the tile sizes and the counts start at 0, and arrays not allocated above stay
	/// null.
	/// </summary>
	public TiffImageInfo()
	{
		// default(...) gives each of these two enums its zero-valued member.
		subFileType = default(LanvoDex.General.Render.Decode.Tiff.Enums.FileType);
		compression = default(LanvoDex.General.Render.Decode.Tiff.Enums.Compression);
		photometric = LanvoDex.General.Render.Decode.Tiff.Enums.Photometric.MINISWHITE;
		planarConfig = LanvoDex.General.Render.Decode.Tiff.Enums.PlanarConfig.UNKNOWN;
		fillOrder = LanvoDex.General.Render.Decode.Tiff.Enums.FillOrder.MSB2LSB;
		bitsPerSample = 1;
		threshold = LanvoDex.General.Render.Decode.Tiff.Enums.Threshold.BILEVEL;
		orientation = LanvoDex.General.Render.Decode.Tiff.Enums.Orientation.TOPLEFT;
		samplesPerPixel = 1;
		// Starts at -1 rather than 0, unlike the other integer fields.
		rowsPerStrip = -1;
		blockDepth = 1;
		isLittleEndian = true;
		resolutionUnit = LanvoDex.General.Render.Decode.Tiff.Enums.ResUnit.INCH;
		sampleFormat = LanvoDex.General.Render.Decode.Tiff.Enums.SampleFormat.UINT;
		imageDepth = 1;
		referenceBlackWhite[0] = 2;
		referenceBlackWhite[1] = 2;
		yCbCrPositioning = LanvoDex.General.Render.Decode.Tiff.Enums.YCbCrPosition.CENTERED;
	}
}
