/// <summary>
/// Holds the values of one TIFF image directory as public fields. The constructor sets starting
/// values: no compression, min-is-white photometric, MSB-first fill order, top-left orientation,
/// bilevel threshold, one bit per sample, depth 1, one plane, predictor 1, unsigned samples, inch
/// resolution unit, little-endian byte order, and 2 by 2 YCbCr subsampling with centered
/// positioning. The format and planar layout start as unknown, and DirectoryIndex starts at -1.
/// </summary>
internal class TiffDirectory
{
    /// <summary>
    /// Starts with four slots, and nothing here ties its length to StripCount.
    /// </summary>
    public int[] StripOffsets = new int[4];

    public int ImageWidth;

    public int ImageLength;

    public int BitsPerSample;

    public int RowsPerStrip;

    public int SamplesPerPixel;

    public int ImageDepth;

    public LanvoDex.General.Render.Decode.Tiff.Enums.FileType Format;

    public short Predictor;

    public LanvoDex.General.Render.Decode.Tiff.Enums.SampleFormat SampleEncoding;

    public LanvoDex.General.Render.Decode.Tiff.Enums.Compression CompressionMethod;

    public LanvoDex.General.Render.Decode.Tiff.Enums.Photometric PhotometricInterpretation;

    public LanvoDex.General.Render.Decode.Tiff.Enums.Threshold ThresholdMode;

    public LanvoDex.General.Render.Decode.Tiff.Enums.FillOrder BitOrder;

    public LanvoDex.General.Render.Decode.Tiff.Enums.Orientation ImageOrientation;

    public short Planes;

    public int DirectoryIndex;

    public short ExtraCount;

    public short ResolutionUnitCode;

    public double XOffset;

    public double YOffset;

    public float XResolution;

    public float YResolution;

    public LanvoDex.General.Render.Decode.Tiff.Enums.ResUnit ResolutionUnit;

    public LanvoDex.General.Render.Decode.Tiff.Enums.PlanarConfig PlanarLayout;

    public float XPosition;

    public float YPosition;

    /// <summary>
    /// Starts as a pair of shorts, the same size as Ratios and SubsamplingFactors.
    /// </summary>
    public short[] BitsPerSampleValues = new short[2];

    /// <summary>
    /// The outer array has three entries, and each inner array is null until it is assigned.
    /// </summary>
    public short[][] LookupTables = new short[3][];

    public short[] Ratios = new short[2];

    public short ExtraSampleCount;

    public LanvoDex.General.Render.Decode.Tiff.Enums.ExtraSample[] ExtraSamples;

    public int StripCount;

    public int TileCount;

    public uint[] StripByteCounts;

    public uint[] TileByteCounts;

    public bool IsLittleEndian;

    public short ColorMapLength;

    public int[] ColorMap;

    public short[] SubsamplingFactors = new short[2];

    public LanvoDex.General.Render.Decode.Tiff.Enums.YCbCrPosition YCbCrLayout;

    public float[] ReferenceBlackWhite;

    /// <summary>
    /// Like LookupTables, this has three entries whose inner arrays start as null.
    /// </summary>
    public short[][] ColorTables = new short[3][];

    public int Tag;

    public string DocumentName;

    public int ExifOffset;

    public ImageBuffer[] Entries;

    public TiffDirectory()
    {
        Format = LanvoDex.General.Render.Decode.Tiff.Enums.FileType.Unknown;
        CompressionMethod = LanvoDex.General.Render.Decode.Tiff.Enums.Compression.NONE;
        PhotometricInterpretation = LanvoDex.General.Render.Decode.Tiff.Enums.Photometric.MINISWHITE;
        PlanarLayout = LanvoDex.General.Render.Decode.Tiff.Enums.PlanarConfig.UNKNOWN;
        BitOrder = LanvoDex.General.Render.Decode.Tiff.Enums.FillOrder.MSB2LSB;
        Predictor = 1;
        ThresholdMode = LanvoDex.General.Render.Decode.Tiff.Enums.Threshold.BILEVEL;
        ImageOrientation = LanvoDex.General.Render.Decode.Tiff.Enums.Orientation.TOPLEFT;
        Planes = 1;
        DirectoryIndex = -1;
        ImageDepth = 1;
        IsLittleEndian = true;
        ResolutionUnit = LanvoDex.General.Render.Decode.Tiff.Enums.ResUnit.INCH;
        SampleEncoding = LanvoDex.General.Render.Decode.Tiff.Enums.SampleFormat.UINT;
        BitsPerSample = 1;
        // Both factors start at 2, so chroma is taken as halved horizontally and vertically unless
        // the values are overwritten.
        SubsamplingFactors[0] = 2;
        SubsamplingFactors[1] = 2;
        YCbCrLayout = LanvoDex.General.Render.Decode.Tiff.Enums.YCbCrPosition.CENTERED;
    }
}
