/*
 * Holds the tag values of one TIFF image as public fields that callers read and write directly.
 * Only the constructor has code, and it sets the fields whose starting value is not zero or null.
 * The arrays created here have fixed sizes, while the strip tables, extra samples, JPEG tables,
 * reference values and entries stay null until a caller assigns them.
 */
using System.Resources;

using System.IO;

using LanvoDex.General.Render.Decode.Tiff.Enums;




/// <summary>

/// Directory entry class.

/// </summary>



internal class TiffImageInfo

{



public int ImageWidth;



public int ImageLength;



public int ImageDepth;



public int[] FieldsSet = new int[4];



public short[] Subsampling = new short[2];



public int TileWidth;



public int TileLength;



public int TileDepth;



public FileType SubfileType;



public short BitsPerSample;



public SampleFormat SampleFormat;



public Compression Compression;



public Photometric Photometric;



public Threshold Threshold;



public FillOrder FillOrder;



public Orientation Orientation;



public short SamplesPerPixel;



public int RowsPerStrip;



public short MinSampleValue;



public short MaxSampleValue;



public double SMinSampleValue;



public double SMaxSampleValue;



public float XResolution;



public float VerticalResolution;



public ResUnit ResolutionUnit;



public PlanarConfig PlanarConfig;



public float XPosition;



public float YResolution;



/// <summary>
/// Only the outer array of three is created; each inner array stays null until assigned, so it must
/// be checked before indexing.
/// </summary>
public short[][] ColorMap = new short[3][];



public short[] HalftoneHints = new short[2];



public short ExtraSampleCount;



public ExtraSample[] ExtraSamples;



public int StripCount;



/// <summary>
/// StripCount and StripsAllocated are plain fields, not derived from the lengths of the strip
/// arrays, so they must be updated together with those arrays.
/// </summary>
public int StripsAllocated;



public uint[] StripOffsets;



public uint[] StripByteCounts;



public bool StripByteCountsSorted;



public short JpegProc;



public int[] JpegTables;



public short[] YCbCrSubsampling = new short[2];



public YCbCrPosition YCbCrPositioning;



public float[] ReferenceBlackWhite;



/// <summary>
/// As with ColorMap, only the outer array of three exists until a caller fills the inner ones.
/// </summary>
public short[][] TransferFunction = new short[3][];



public int InkSet;



public string InkNames;



public int InkNamesLength;



public BufferSegment[] Entries;



/// <summary>

/// Initializes a new instance of the <see cref="TiffImageInfo" /> class.

/// </summary>

public TiffImageInfo (   )

{



SubfileType = FileType.UNKNOWN;



Compression = Compression.UNSET;



Photometric = Photometric.MINISWHITE;



PlanarConfig = PlanarConfig.UNKNOWN;



FillOrder = FillOrder.MSB2LSB;



BitsPerSample = 1;



Threshold = Threshold.BILEVEL;



Orientation = Orientation.TOPLEFT;



SamplesPerPixel = 1;



// Starts at -1 rather than at a row count.
RowsPerStrip = -1;



TileDepth = 1;



StripByteCountsSorted = true;



ResolutionUnit = ResUnit.INCH;



SampleFormat = SampleFormat.UINT;



ImageDepth = 1;



// Both subsampling factors start at 2.
YCbCrSubsampling[0] = 2;



YCbCrSubsampling[1] = 2;



YCbCrPositioning = YCbCrPosition.CENTERED;



}



}
