/*
 * Holds the layout settings of one image, such as size, sample format, strip and tile layout,
 * compression and predictor, as mutable fields and properties. Eight of the settings sit behind
 * plain get/set properties over private fields, and the others are internal fields set directly.
 * CopyFrom copies every field from another instance onto this one, so one instance can take over
 * another's settings without replacing the object. CreateArray makes an array of new default
 * instances, so callers can index into it without null checks. Planar is read-only and mirrors
 * PlanarFlag, which is set through the field.
 */
using System;
using LanvoDex.Actions;

/// <summary>
/// Layout settings of an image.
/// </summary>
internal class ImageParameters
{
    private int width;
    private int height;
    private int bitsPerSample;
    private int samplesPerPixel;
    private int rowsPerStrip;
    private int compression;
    private int predictor;
    private int orientation;
    internal int TileWidth;
    internal int TileHeight;
    internal int PlanarFlag;
    internal int StripCount;
    internal bool IsTiled;
    internal int Quality;
    internal int Dither;
    internal int Rotation;
    internal int Gamma;
    internal int Threshold;
    internal int Flags;
    internal ExtraInfo Extra;

    internal ImageParameters()
    {
    }

    /// <summary>
    /// Copies all twenty fields; Extra is copied by plain assignment like the rest.
    /// </summary>
    internal void CopyFrom(ImageParameters other)
    {
        width = other.width;
        height = other.height;
        bitsPerSample = other.bitsPerSample;
        samplesPerPixel = other.samplesPerPixel;
        rowsPerStrip = other.rowsPerStrip;
        compression = other.compression;
        predictor = other.predictor;
        orientation = other.orientation;
        TileWidth = other.TileWidth;
        TileHeight = other.TileHeight;
        PlanarFlag = other.PlanarFlag;
        StripCount = other.StripCount;
        IsTiled = other.IsTiled;
        Quality = other.Quality;
        Dither = other.Dither;
        Rotation = other.Rotation;
        Gamma = other.Gamma;
        Threshold = other.Threshold;
        Flags = other.Flags;
        Extra = other.Extra;
    }

    public int Width
    {
        get { return width; }
        set { width = value; }
    }

    public int Height
    {
        get { return height; }
        set { height = value; }
    }

    public int BitsPerSample
    {
        get { return bitsPerSample; }
        set { bitsPerSample = value; }
    }

    public int SamplesPerPixel
    {
        get { return samplesPerPixel; }
        set { samplesPerPixel = value; }
    }

    public int RowsPerStrip
    {
        get { return rowsPerStrip; }
        set { rowsPerStrip = value; }
    }

    public int Compression
    {
        get { return compression; }
        set { compression = value; }
    }

    public int Predictor
    {
        get { return predictor; }
        set { predictor = value; }
    }

    public int Orientation
    {
        get { return orientation; }
        set { orientation = value; }
    }

    /// <summary>
    /// No setter; PlanarFlag is the only way to change this value.
    /// </summary>
    public int Planar
    {
        get { return PlanarFlag; }
    }

    /// <summary>
    /// A count of 0 gives an empty array and a negative count throws, so every returned element is
    /// a fresh, non-null instance.
    /// </summary>
    internal static ImageParameters[] CreateArray(int count)
    {
        int key = 19;
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", key));
        }

        ImageParameters[] result = new ImageParameters[count];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = new ImageParameters();
        }
        return result;
    }
}
