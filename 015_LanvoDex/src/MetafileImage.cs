/*
 * Wraps a WMF or EMF metafile stream. The constructor detects the metafile kind, and ReadHeaders
 * then reads the matching headers and records where the record payload begins. Size queries switch
 * on that kind: EMF variants use the EMF header, placeable WMF uses its placeable header, and
 * plain WMF plays its records to measure bounds. When no size is found, they fall back to a fixed
 * 1280 by 1024 default. The stream stays open for later readers and is disposed in Dispose.
 */
using System;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;

internal partial class MetafileImage: IDisposable
{
    /// <summary>
    /// The byte array is wrapped in a MemoryStream that this instance owns and disposes.
    /// </summary>
    public MetafileImage(byte[] imageData)
        : this(new MemoryStream(imageData))
    {
    }

    public MetafileImage(Stream A_0)
    {
        // The stream must be seekable, because ReadHeaders sets Position to zero. This instance
        // takes ownership and disposes it in Dispose.
        this.stream = A_0;
        // The kind is detected before ReadHeaders because it decides which headers are read.
        this.metafileType = ImageFileHelper.DetectMetafileKindFromStream(A_0);
        this.ReadHeaders();
    }

    public byte[] ExtractBytes()
    {
        // EMF variants give null; only WMF data goes to StretchDibExtractor.
        if (this.IsEmf())
        {
            return null;
        }
        StretchDibExtractor extractor = new StretchDibExtractor(this);
        return extractor.GetDibBytes();
    }

    public FontCache3 GetOwner()
    {
        return this.owner;
    }

    public void SetOwner(FontCache3 A_0)
    {
        this.owner = A_0;
    }

    public RectangleF GetBounds()
    {
        switch (this.metafileType)
        {
            case MfMetafileType.Wmf:
                return this.GetPlayedBounds();

            case MfMetafileType.WmfPlaceable:
                // A placeable header with no area falls back to DefaultBounds.
                if (!this.placeableHeader.HasArea())
                {
                    return DefaultBounds;
                }
                return this.placeableHeader.Bounds();

            case MfMetafileType.EmfOnly:
            case MfMetafileType.EmfPlusOnly:
            case MfMetafileType.EmfPlusDual:
                // One is added to the scaled frame's width and height, so a frame 99 wide and 49
                // high yields 100 by 50.
                return new RectangleF(this.header.GetScaledFrame().X, this.header.GetScaledFrame().Y, this.header.GetScaledFrame().Width + 1f, this.header.GetScaledFrame().Height + 1f);
        }
        throw new InvalidOperationException(PdfNamedAction.b("", 13));
    }

    public SizeF GetSize()
    {
        return this.GetBounds().Size;
    }

    public SizeF GetScaledSize()
    {
        SizeF ef = this.GetSize();
        // The second argument is the raw measure. For EMF it is the header's millimeter size; for
        // WMF it is the placeable header's Flags value, or 96.
        return new SizeF((float) UnitConverter.ScaleToPoints((double) ef.Width, (double) this.GetRawWidth()), (float) UnitConverter.ScaleToPoints((double) this.GetSize().Height, (double) this.GetRawHeight()));
    }

    internal Stream GetBaseStream()
    {
        return this.stream;
    }

    internal float GetRawWidth()
    {
        switch (this.metafileType)
        {
            case MfMetafileType.Wmf:
            case MfMetafileType.WmfPlaceable:
                // For WMF, raw width and raw height return the same value.
                return this.GetPlaceableDpi();

            case MfMetafileType.EmfOnly:
            case MfMetafileType.EmfPlusOnly:
            case MfMetafileType.EmfPlusDual:
                return this.header.WidthMillimeters();
        }
        throw new InvalidOperationException(PdfNamedAction.b("", 3));
    }

    internal int GetPayloadOffset()
    {
        return this.payloadOffset;
    }

    internal float GetRawHeight()
    {
        switch (this.metafileType)
        {
            case MfMetafileType.Wmf:
            case MfMetafileType.WmfPlaceable:
                return this.GetPlaceableDpi();

            case MfMetafileType.EmfOnly:
            case MfMetafileType.EmfPlusOnly:
            case MfMetafileType.EmfPlusDual:
                return this.header.HeightMillimeters();
        }
        throw new InvalidOperationException(PdfNamedAction.b("", 1));
    }

    internal float GetWidth()
    {
        // A raw value of 192 gives 2.
        return this.GetRawWidth() / 96f;
    }

    internal float GetHeight()
    {
        return this.GetRawHeight() / 96f;
    }

    internal SizeF GetNativeSize()
    {
        switch (this.metafileType)
        {
            case MfMetafileType.Wmf:
            case MfMetafileType.WmfPlaceable:
                // WMF always reports DefaultSize here, whatever its headers hold.
                return DefaultSize;

            case MfMetafileType.EmfOnly:
            case MfMetafileType.EmfPlusOnly:
            case MfMetafileType.EmfPlusDual:
                return this.header.DeviceSize();
        }
        throw new InvalidOperationException(PdfNamedAction.b("", 19));
    }

    internal int GetEmbeddedCount()
    {
        // EMF data has no WMF header, so the count is zero.
        if (this.IsEmf())
        {
            return 0;
        }
        return this.wmfHeader.Count;
    }

    internal MfMetafileType GetMetafileType()
    {
        return this.metafileType;
    }

    internal bool IsPlaceable()
    {
        return (this.metafileType == MfMetafileType.WmfPlaceable);
    }

    internal bool IsEmfOnly()
    {
        return (this.metafileType == MfMetafileType.EmfOnly);
    }

    internal bool IsEmfPlusDual()
    {
        return (this.metafileType == MfMetafileType.EmfPlusDual);
    }

    internal bool IsEmfPlusOnly()
    {
        return (this.metafileType == MfMetafileType.EmfPlusOnly);
    }

    internal bool IsEmfPlus()
    {
        // True for both EMF+ kinds. IsEmf adds EmfOnly, and every other kind counts as WMF in
        // these checks.
        if (!this.IsEmfPlusDual())
        {
            return this.IsEmfPlusOnly();
        }
        return true;
    }

    internal bool IsEmf()
    {
        if (!this.IsEmfOnly())
        {
            return this.IsEmfPlus();
        }
        return true;
    }

    private void ReadHeaders()
    {
        // Rewinds so the headers are read from the start, wherever the stream was left.
        this.stream.Position = 0L;
        BinaryReader reader = new BinaryReader(this.stream);
        if (this.IsEmf())
        {
            this.header = new MetafileHeader2();
            this.header.ReadHeader(reader);
        }
        else
        {
            // The placeable header comes before the standard WMF header, so it is read first.
            if (this.IsPlaceable())
            {
                this.placeableHeader = new ChecksummedRecordHeader();
                this.placeableHeader.Read(reader);
            }
            this.wmfHeader = new MetafileHeader3();
            this.wmfHeader.ReadFrom(reader);
        }
        // The position right after the headers marks where the records begin.
        this.payloadOffset = (int) this.stream.Position;
        // This runs only for plain WMF, after payloadOffset is set, so the player built from this
        // instance sees the finished header state.
        if (this.metafileType == MfMetafileType.Wmf)
        {
            this.ComputeBoundsFromRecords();
        }
    }

    private float GetPlaceableDpi()
    {
        if (this.IsPlaceable())
        {
            // The Flags value of the placeable header is returned as the DPI figure.
            return this.placeableHeader.Flags();
        }
        return 96f;
    }

    private void ComputeBoundsFromRecords()
    {
        MetafilePlayer2 player = new MetafilePlayer2(this);
        this.playedBounds = player.MeasureBounds();
    }

    private RectangleF GetPlayedBounds()
    {
        // Empty played bounds, for example when no measurable record was found, fall back to
        // DefaultBounds.
        if (!this.playedBounds.IsEmpty)
        {
            return this.playedBounds;
        }
        return DefaultBounds;
    }

    public void Dispose()
    {
        // After Dispose, any member that reads the stream fails; the owner reference is also
        // cleared.
        this.stream.Dispose();
        this.owner = null;
    }

    static MetafileImage()
    {
        DefaultBounds = new RectangleF(0f, 0f, 1280f, 1024f);
        DefaultSize = new SizeF(1280f, 1024f);
    }

    public const float DefaultDpi = 96f;
    public static readonly RectangleF DefaultBounds;
    /// <summary>
    /// DefaultSize is not readonly, so assigning it changes what every WMF instance reports from
    /// GetNativeSize.
    /// </summary>
    public static SizeF DefaultSize;
    private readonly MfMetafileType metafileType;
    private readonly Stream stream;
    private int payloadOffset;
    private MetafileHeader2 header;
    private ChecksummedRecordHeader placeableHeader;
    /// <summary>
    /// The played bounds stay Empty unless ReadHeaders measured a plain WMF.
    /// </summary>
    private RectangleF playedBounds = RectangleF.Empty;
    private MetafileHeader3 wmfHeader;
    private FontCache3 owner;
}
