/*
 * Holds the settings a JPEG decode is configured with, along with the fixed sizes and status codes
 * of the classic JPEG codec. JpegDecodeOptions is a plain property bag in which each property
 * reads and writes its own field with no checks. Range rules, such as a nonzero scale denominator
 * or a sensible color count, are left to the code that consumes it. Its DCT method default is read
 * from JpegConstants each time an instance is created.
 */
using LanvoDex.General.Render.Decode.Jpeg;
using LanvoDex.General.Render.Decode.Jpeg.Classic;

internal class JpegDecodeOptions
{
    /// <summary>
    /// Fields without initializers start at their type defaults: the zero value of Colorspace,
    /// false for every flag, and 0 for quality.
    /// </summary>
    private Colorspace _colorspace;
    private bool _fancyUpsampling;
    private bool _twoPassQuantization;
    private bool _grayscale;
    private bool _cacheBlocks;
    private bool _readSmallImages;
    private bool _saveMemory;
    private int _quality;
    /// <summary>
    /// Numerator and denominator both start at 1, so the default pair is 1/1.
    /// </summary>
    private int _scaleNumerator = 1;
    private int _scaleDenominator = 1;
    /// <summary>
    /// The value is cast across enum types from a static J_DCT_METHOD field. Because that field is
    /// writable, reassigning it changes the default only for instances created afterwards.
    /// </summary>
    private DCTMethod _dctMethod = (DCTMethod)JpegConstants.DefaultDctMethod;
    private DitherMode _ditherMode = DitherMode.FloydSteinberg;
    private bool _blockSmoothing = true;
    private bool _colorQuantization = true;
    private bool _optimizeHuffman = true;
    private int _maxColors = 256;

    public int Quality
    {
        get
        {
            return this._quality;
        }
        set
        {
            this._quality = value;
        }
    }
    public Colorspace OutputColorspace
    {
        get
        {
            return this._colorspace;
        }
        set
        {
            this._colorspace = value;
        }
    }
    public int ScaleNumerator
    {
        get
        {
            return this._scaleNumerator;
        }
        set
        {
            this._scaleNumerator = value;
        }
    }
    public int ScaleDenominator
    {
        get
        {
            return this._scaleDenominator;
        }
        set
        {
            this._scaleDenominator = value;
        }
    }
    public bool FancyUpsampling
    {
        get
        {
            return this._fancyUpsampling;
        }
        set
        {
            this._fancyUpsampling = value;
        }
    }
    public bool TwoPassQuantization
    {
        get
        {
            return this._twoPassQuantization;
        }
        set
        {
            this._twoPassQuantization = value;
        }
    }
    public DCTMethod DctMethod
    {
        get
        {
            return this._dctMethod;
        }
        set
        {
            this._dctMethod = value;
        }
    }
    public bool BlockSmoothing
    {
        get
        {
            return this._blockSmoothing;
        }
        set
        {
            this._blockSmoothing = value;
        }
    }
    public bool ColorQuantization
    {
        get
        {
            return this._colorQuantization;
        }
        set
        {
            this._colorQuantization = value;
        }
    }
    public bool Grayscale
    {
        get
        {
            return this._grayscale;
        }
        set
        {
            this._grayscale = value;
        }
    }
    public DitherMode DitherMode
    {
        get
        {
            return this._ditherMode;
        }
        set
        {
            this._ditherMode = value;
        }
    }
    public bool OptimizeHuffman
    {
        get
        {
            return this._optimizeHuffman;
        }
        set
        {
            this._optimizeHuffman = value;
        }
    }
    public int MaxColors
    {
        get
        {
            return this._maxColors;
        }
        set
        {
            this._maxColors = value;
        }
    }
    public bool CacheBlocks
    {
        get
        {
            return this._cacheBlocks;
        }
        set
        {
            this._cacheBlocks = value;
        }
    }
    public bool ReadSmallImages
    {
        get
        {
            return this._readSmallImages;
        }
        set
        {
            this._readSmallImages = value;
        }
    }
    public bool SaveMemory
    {
        get
        {
            return this._saveMemory;
        }
        set
        {
            this._saveMemory = value;
        }
    }
}

internal static class JpegConstants
{
    /// <summary>
    /// A block is 8 by 8 samples, which gives BlockSize 64 = 8 * 8.
    /// </summary>
    public const int BlockDimension = 8;
    public const int BlockSize = 64;
    public const int QuantTableCount = 4;
    public const int HuffmanTableCount = 4;
    public const int MaxComponentsInScan = 4;
    public const int MaxBlocksInMcuCompress = 10;
    public const int MaxBlocksInMcuDecompress = 10;
    public const int MaxSamplingFactor = 4;
    public const int MaxComponents = 10;
    public const int BitsInSample = 8;
    public const int MaxDimension = 65500;
    /// <summary>
    /// With 8-bit samples the range is 0 to 255, and 128 is its center.
    /// </summary>
    public const int MaxSampleValue = 255;
    public const int CenterSampleValue = 128;
    /// <summary>
    /// These are four distinct status codes, 0 to 3, that callers compare against. Because
    /// Suspended is 0, a zero-initialized status reads as suspended.
    /// </summary>
    public const int Suspended = 0;
    public const int ReachedStartOfScan = 1;
    public const int ReachedEndOfImage = 2;
    public const int RowCompleted = 3;
    public const int LookaheadBits = 8;
    /// <summary>
    /// Neither field is readonly, so both can be reassigned at run time. ISLOW is the default
    /// method and IFAST is kept as the fastest choice.
    /// </summary>
    public static J_DCT_METHOD DefaultDctMethod = J_DCT_METHOD.JDCT_ISLOW;
    public static J_DCT_METHOD FastestDctMethod = J_DCT_METHOD.JDCT_IFAST;
}
