/*
 * Holds the fields that describe one TIFF image and gives defaults to values a file may leave out.
 */
using LanvoDex.General.Render.Decode.Tiff.Enums;

internal class TiffImageInfo
{
    public int[] Bounds = new int[4];
    public int ImageWidth;
    public int ImageLength;
    public int SamplesPerPixel;
    public int BitsPerSample;
    public int Tiles;
    public int ImageDepth;
    public FileType FileType;
    public short Predictor;
    public SampleFormat SampleFormat;
    public Compression Compression;
    public Photometric Photometric;
    public Threshold Threshold;
    public FillOrder FillOrder;
    public Orientation Orientation;
    public short SampleCount;
    public int RowsPerStrip;
    public short GroupOptions;
    public short TileWidth;
    public double XPosition;
    public double YPosition;
    public float XResolution;
    public float YResolution;
    public ResUnit ResolutionUnit;
    public PlanarConfig PlanarConfig;
    public float XOffset;
    public float YOffset;
    public short[] DotRange = new short[2];
    public short Flags;
    public ExtraSample[] ExtraSamples;
    public int StripCount;
    public int TileCount;
    /// <summary>
    /// Each of the three channel arrays stays null until assigned, and TransferRange works the same
    /// way.
    /// </summary>
    public short[][] TransferFunction = new short[3][];
    public uint[] StripOffsets;
    public uint[] StripByteCounts;
    public bool IsLittleEndian;
    public TiffEntry[] Entries;
    public short FaxOptions;
    public int[] ColorMap;
    public short[] Halftone = new short[2];
    public YCbCrPosition YCbCrPositioning;
    public float[] ReferenceBlackWhite;
    public short[] YCbCrSubSampling = new short[2];
    public short[][] TransferRange = new short[3][];
    public int Copies;
    public string Artist;
    public int Quality;

    public TiffImageInfo()
    {
        this.FileType = FileType.UNKNOWN;
        // Compression and PlanarConfig start as UNKNOWN, so code that uses them must handle the
        // case where no value was set.
        this.Compression = Compression.UNKNOWN;
        this.Photometric = Photometric.MINISWHITE;
        this.PlanarConfig = PlanarConfig.UNKNOWN;
        // FillOrder MSB2LSB, Predictor 1, Orientation TOPLEFT, inch resolution, one sample per
        // pixel, and 2 by 2 YCbCr subsampling with centered positioning match the baseline TIFF
        // defaults for absent tags.
        this.FillOrder = FillOrder.MSB2LSB;
        this.Predictor = 1;
        this.Threshold = Threshold.BILEVEL;
        this.Orientation = Orientation.TOPLEFT;
        this.SampleCount = 1;
        // -1 stays when no value is assigned, and no real row count can equal it.
        this.RowsPerStrip = -1;
        this.ImageDepth = 1;
        this.IsLittleEndian = true;
        this.ResolutionUnit = ResUnit.INCH;
        this.SampleFormat = SampleFormat.UINT;
        this.SamplesPerPixel = 1;
        this.YCbCrSubSampling[0] = 2;
        this.YCbCrSubSampling[1] = 2;
        this.YCbCrPositioning = YCbCrPosition.CENTERED;
    }
}
