/*
 * Holds one image's pixel bytes, optional alpha bytes, color model, bits per component, and
 * compressed and inverted flags, read back through accessor methods. The byte arrays are stored as
 * given, so later changes by the caller show through.
 */
using LanvoDex.General.Paper.Drawing.Images;

internal class ImageData
{
    private readonly byte[] _alphaBytes;
    private readonly int _bitsPerComponent;
    private readonly ColorModel _model;
    private readonly byte[] _imageBytes;
    private readonly bool _isInverted;
    private readonly bool _isCompressed;

    /// <summary>
    /// Only this overload sets the inverted flag; the shorter one leaves it false. The chained
    /// constructor runs first, then the flag is assigned.
    /// </summary>
    public ImageData(byte[] imageBytes, byte[] alphaBytes, bool isCompressed, bool isInverted, ColorModel model, int bitsPerComponent) : this(imageBytes, alphaBytes, isCompressed, model, bitsPerComponent)
    {
        _isInverted = isInverted;
    }

    public ImageData(byte[] imageBytes, byte[] alphaBytes, bool isCompressed, ColorModel model, int bitsPerComponent)
    {
        _imageBytes = imageBytes;
        _alphaBytes = alphaBytes;
        _isCompressed = isCompressed;
        _model = model;
        _bitsPerComponent = bitsPerComponent;
    }

    public byte[] ImageBytes()
    {
        return _imageBytes;
    }

    public byte[] AlphaBytes()
    {
        return _alphaBytes;
    }

    public bool IsCompressed()
    {
        return _isCompressed;
    }

    internal bool IsInverted()
    {
        return _isInverted;
    }

    internal ColorModel Model()
    {
        return _model;
    }

    internal int BitsPerComponent()
    {
        return _bitsPerComponent;
    }
}
