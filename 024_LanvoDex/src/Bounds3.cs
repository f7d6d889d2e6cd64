/*
 * Reads a WMF or EMF metafile's headers from a stream and answers size, bounds and resolution
 * questions about it. The constructor detects the metafile type, then reads only the headers that
 * type carries: an EMF metafile header, or an optional placeable file header followed by a WMF
 * header. Each query switches on the detected type and draws on whichever header was read, falling
 * back to fixed 1280 by 1024 defaults when no usable bounds exist. For plain WMF, bounds are
 * computed once during construction. The instance owns the stream and disposes it.
 */
using System;
using System.Drawing;
using System.IO;

using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;

internal class Bounds3 : IDisposable
{
    /// <summary>
    /// Wraps the byte array in a MemoryStream, so the bytes must stay unchanged while this instance
    /// is in use.
    /// </summary>
    public Bounds3(byte[] data) : this(new MemoryStream(data))
    {
    }

    public Bounds3(Stream stream)
    {
        this.stream = stream;
        // Detection happens before any header is read, because ReadHeaders picks which headers to
        // read from this type.
        this.metafileType = ImageDecoder.DetectMetafileType(stream);
        this.ReadHeaders();
    }

    public MetafileOwner Owner()
    {
        return this.owner;
    }

    public void Owner(MetafileOwner value)
    {
        this.owner = value;
    }

    public void Dispose()
    {
        // Disposing closes the stream passed to the constructor, so callers must not reuse that
        // stream afterwards.
        this.stream.Dispose();
        this.owner = null;
    }

    internal Stream GetStream()
    {
        return this.stream;
    }

    internal int GetStreamStart()
    {
        return this.streamStart;
    }

    internal MfMetafileType GetMetafileType()
    {
        return this.metafileType;
    }

    internal bool IsPlaceable()
    {
        return this.metafileType == MfMetafileType.WmfPlaceable;
    }

    internal bool IsEmfOnly()
    {
        return this.metafileType == MfMetafileType.EmfOnly;
    }

    internal bool IsEmfPlusDual()
    {
        return this.metafileType == MfMetafileType.EmfPlusDual;
    }

    internal bool IsEmfPlusOnly()
    {
        return this.metafileType == MfMetafileType.EmfPlusOnly;
    }

    internal bool IsEmfPlus()
    {
        return this.IsEmfPlusDual() || this.IsEmfPlusOnly();
    }

    internal bool IsEmf()
    {
        return this.IsEmfOnly() || this.IsEmfPlus();
    }

    /// <summary>
    /// Returns a resolution value, not a width. For WMF it is the DPI from GetDpi. For EMF it is
    /// the header's millimeter width. GetInchWidth and GetPixelSize both use this value.
    /// </summary>
    internal float GetPixelWidth()
    {
        switch (this.metafileType)
        {
            case MfMetafileType.Wmf:
            case MfMetafileType.WmfPlaceable:
                return this.GetDpi();
            case MfMetafileType.EmfOnly:
            case MfMetafileType.EmfPlusOnly:
            case MfMetafileType.EmfPlusDual:
                return this.metafileHeader.WidthMillimeters();
            default:
                throw new InvalidOperationException("");
        }
    }

    internal float GetPixelHeight()
    {
        switch (this.metafileType)
        {
            case MfMetafileType.Wmf:
            case MfMetafileType.WmfPlaceable:
                return this.GetDpi();
            case MfMetafileType.EmfOnly:
            case MfMetafileType.EmfPlusOnly:
            case MfMetafileType.EmfPlusDual:
                return this.metafileHeader.HeightMillimeters();
            default:
                throw new InvalidOperationException("");
        }
    }

    internal float GetInchWidth()
    {
        // Divides by the 96 base DPI. For example, a WMF without a placeable header gives 96 / 96
        // = 1.
        return this.GetPixelWidth() / 96f;
    }

    internal float GetInchHeight()
    {
        return this.GetPixelHeight() / 96f;
    }

    /// <summary>
    /// WMF carries no device size, so the shared DefaultSize is returned. EMF reports the device
    /// size from its header.
    /// </summary>
    internal SizeF GetDefaultSize()
    {
        switch (this.metafileType)
        {
            case MfMetafileType.Wmf:
            case MfMetafileType.WmfPlaceable:
                return Bounds3.DefaultSize;
            case MfMetafileType.EmfOnly:
            case MfMetafileType.EmfPlusOnly:
            case MfMetafileType.EmfPlusDual:
                return this.metafileHeader.DeviceSize();
            default:
                throw new InvalidOperationException("");
        }
    }

    /// <summary>
    /// Any metafile type outside the five listed ones throws here, as in the other type switches.
    /// </summary>
    public RectangleF GetBounds()
    {
        switch (this.metafileType)
        {
            case MfMetafileType.Wmf:
                return this.GetCalculatedBounds();
            case MfMetafileType.WmfPlaceable:
                // A placeable header whose bounds are not visible falls back to DefaultBounds
                // rather than to computed bounds.
                if (this.fileHeader.IsVisible())
                {
                    return this.fileHeader.Bounds();
                }
                return Bounds3.DefaultBounds;
            case MfMetafileType.EmfOnly:
            case MfMetafileType.EmfPlusOnly:
            case MfMetafileType.EmfPlusDual:
                RectangleF frame = this.metafileHeader.ScaledFrame();
                // Grows the scaled frame by one unit in each dimension. For example, a frame 99
                // wide and 49 high yields bounds of 100 by 50.
                return new RectangleF(frame.X, frame.Y, frame.Width + 1f, frame.Height + 1f);
            default:
                throw new InvalidOperationException("");
        }
    }

    public SizeF GetSize()
    {
        return this.GetBounds().Size;
    }

    public SizeF GetPixelSize()
    {
        SizeF sizeF = this.GetSize();
        // Both dimensions go through UnitConverter.ToPixels with the per-axis value from
        // GetPixelWidth or GetPixelHeight. GetSize is evaluated twice, once per dimension.
        return new SizeF((float)UnitConverter.ToPixels((double)sizeF.Width, (double)this.GetPixelWidth()), (float)UnitConverter.ToPixels((double)this.GetSize().Height, (double)this.GetPixelHeight()));
    }

    internal int GetTrailerSize()
    {
        if (this.IsEmf())
        {
            return 0;
        }
        return this.wmfHeader.GetSize();
    }

    private void ReadHeaders()
    {
        // Rewinds to offset 0 so header reading does not depend on where type detection left the
        // stream position.
        this.stream.Position = 0L;
        BinaryReader binaryReader = new BinaryReader(this.stream);
        if (this.IsEmf())
        {
            this.metafileHeader = new MetafileHeader();
            this.metafileHeader.ReadHeader(binaryReader);
        }
        else
        {
            if (this.IsPlaceable())
            {
                this.fileHeader = new FileHeader();
                this.fileHeader.Read(binaryReader);
            }
            this.wmfHeader = new WmfHeader();
            this.wmfHeader.Read(binaryReader);
        }
        // Records the offset just past the headers. GetStreamStart exposes this offset to code
        // that reads the records that follow.
        this.streamStart = (int)this.stream.Position;
        // Only plain WMF needs computed bounds. Placeable WMF takes its bounds from the file
        // header, and EMF from the metafile header. The calculation runs after streamStart is set,
        // so the calculator, which receives this instance, sees the final offset.
        if (this.metafileType == MfMetafileType.Wmf)
        {
            this.CalculateBounds();
        }
    }

    private float GetDpi()
    {
        if (this.IsPlaceable())
        {
            // A placeable header supplies its own DPI through Kind. Otherwise the 96 base DPI
            // applies.
            return this.fileHeader.Kind();
        }
        return 96f;
    }

    private void CalculateBounds()
    {
        this.calculatedBounds = new BoundsCalculator3(this).Calculate();
    }

    private RectangleF GetCalculatedBounds()
    {
        // An empty result, including the initial Empty value, falls back to DefaultBounds.
        if (!this.calculatedBounds.IsEmpty)
        {
            return this.calculatedBounds;
        }
        return Bounds3.DefaultBounds;
    }

    public byte[] ExtractBytes()
    {
        // EMF yields null. Only WMF metafiles go through the extractor.
        if (this.IsEmf())
        {
            return null;
        }
        return new CalriRiaor(this).Extract();
    }

    public const float BaseDpi = 96f;

    public static readonly RectangleF DefaultBounds = new RectangleF(0f, 0f, 1280f, 1024f);

    public static SizeF DefaultSize = new SizeF(1280f, 1024f);

    private readonly MfMetafileType metafileType;

    private readonly Stream stream;

    private int streamStart;

    private RectangleF calculatedBounds = RectangleF.Empty;

    private MetafileHeader metafileHeader;

    private FileHeader fileHeader;

    private WmfHeader wmfHeader;

    private MetafileOwner owner;
}
