/*
 * Holds one image's pixel bytes, alpha bytes, alpha and inversion flags, color model and bit
 * count, all fixed after construction. The getters return the stored arrays themselves, so changes
 * made through ImageData or AlphaData are seen by every holder.
 */
using LanvoDex.General.Paper.Drawing.Images;

internal class RawImageData
{
    private readonly byte[] alpha;
    private readonly int bitsPerPixel;
    private readonly ColorModel colorModel;
    private readonly byte[] data;
    private readonly bool isInverted;
    private readonly bool hasAlpha;

    public RawImageData(byte[] data
                            , byte[] alpha
                            , bool hasAlpha
                            , bool isInverted
                            , ColorModel colorModel
                            , int bitsPerPixel)
        : this(data, alpha, hasAlpha, colorModel, bitsPerPixel)
    {
        this.isInverted = isInverted;
    }

    /// <summary>
    /// Leaves isInverted at false; the six-argument form chains here and then sets it.
    /// </summary>
    public RawImageData(byte[] data
                            , byte[] alpha
                            , bool hasAlpha
                            , ColorModel colorModel
                            , int bitsPerPixel)
    {
        this.data = data;
        this.alpha = alpha;
        this.hasAlpha = hasAlpha;
        this.colorModel = colorModel;
        this.bitsPerPixel = bitsPerPixel;
    }

    public byte[] ImageData
    {
        get { return data; }
    }

    public byte[] AlphaData
    {
        get { return alpha; }
    }

    public bool HasAlpha
    {
        get { return hasAlpha; }
    }

    internal bool IsInverted
    {
        get { return isInverted; }
    }

    internal ColorModel ColorModel
    {
        get { return colorModel; }
    }

    /// <summary>
    /// Returns the value passed to the constructor as bitsPerPixel.
    /// </summary>
    internal int BitsPerComponent
    {
        get { return bitsPerPixel; }
    }
}
