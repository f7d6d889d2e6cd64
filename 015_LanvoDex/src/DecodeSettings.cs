/// <summary>
/// Holds JPEG decoding options as plain get/set properties over private fields, with no checks, so
/// any value, including zero or a negative number, is stored as given. New instances start with
/// scale and density 1, Floyd-Steinberg dithering, fancy upsampling, colour transform and restarts
/// on, and a buffer size of 256. The DCT method comes from CodecDefaults. Fields without an
/// initializer start as false, 0, or the enum's zero value. Properties can be set in any order
/// because none depends on another.
/// </summary>
internal class DecodeSettings
{
    /// <summary>
    /// Until it is set, this holds the Colorspace enum's zero value.
    /// </summary>
    private LanvoDex.General.Render.Decode.Jpeg.Colorspace colorSpace;
    private bool progressive;
    private bool interlaced;
    private bool trimmed;
    private bool adobeTransform;
    private bool exifPresent;
    private bool cmykOutput;
    /// <summary>
    /// Stays 0 until a caller sets it.
    /// </summary>
    private int componentCount;

    public int ComponentCount
    {
        get { return componentCount; }
        set { componentCount = value; }
    }

    public LanvoDex.General.Render.Decode.Jpeg.Colorspace ColorSpace
    {
        get { return colorSpace; }
        set { colorSpace = value; }
    }

    public int Scale
    {
        get { return scale; }
        set { scale = value; }
    }

    public int Density
    {
        get { return density; }
        set { density = value; }
    }

    public bool IsProgressive
    {
        get { return progressive; }
        set { progressive = value; }
    }

    public bool IsInterlaced
    {
        get { return interlaced; }
        set { interlaced = value; }
    }

    public LanvoDex.General.Render.Decode.Jpeg.DCTMethod DctMethod
    {
        get { return dctMethod; }
        set { dctMethod = value; }
    }

    public bool IsFancyUpsampling
    {
        get { return fancyUpsampling; }
        set { fancyUpsampling = value; }
    }

    public bool IsColorTransform
    {
        get { return colorTransform; }
        set { colorTransform = value; }
    }

    public bool IsTrimmed
    {
        get { return trimmed; }
        set { trimmed = value; }
    }

    public LanvoDex.General.Render.Decode.Jpeg.DitherMode DitherMode
    {
        get { return ditherMode; }
        set { ditherMode = value; }
    }

    public bool IsRestartEnabled
    {
        get { return restartEnabled; }
        set { restartEnabled = value; }
    }

    /// <summary>
    /// The setter accepts any int without checking it, so a zero or negative size is stored
    /// unchanged.
    /// </summary>
    public int BufferSize
    {
        get { return bufferSize; }
        set { bufferSize = value; }
    }

    public bool IsAdobeTransform
    {
        get { return adobeTransform; }
        set { adobeTransform = value; }
    }

    public bool IsExifPresent
    {
        get { return exifPresent; }
        set { exifPresent = value; }
    }

    public bool IsCmykOutput
    {
        get { return cmykOutput; }
        set { cmykOutput = value; }
    }

    /// <summary>
    /// Field initializers run before any constructor body, so these defaults are already in place
    /// when a new instance is created.
    /// </summary>
    private int scale = 1;
    private int density = 1;
    /// <summary>
    /// Casting the default value to the enum keeps the raw number even if it matches no named
    /// member.
    /// </summary>
    private LanvoDex.General.Render.Decode.Jpeg.DCTMethod dctMethod = (LanvoDex.General.Render.Decode.Jpeg.DCTMethod)CodecDefaults.DefaultDctMethod;
    private LanvoDex.General.Render.Decode.Jpeg.DitherMode ditherMode = LanvoDex.General.Render.Decode.Jpeg.DitherMode.FloydSteinberg;
    private bool fancyUpsampling = true;
    private bool colorTransform = true;
    private bool restartEnabled = true;
    private int bufferSize = 256;
}
