/*
 * Detects whether the stream holds a WMF, placeable WMF or EMF/EMF+ metafile, then reads the
 * matching headers once, during construction, and records where the record data begins. Every
 * size, bounds and DPI query afterwards switches on that detected type. EMF variants answer from
 * the EMF header, placeable WMF from its placeable header, and plain WMF from 96 DPI and bounds
 * found by scanning its records. A drawing target can be attached with SetTarget. Dispose clears
 * the target and disposes the stream.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;

internal class MetafileReader : System.IDisposable
{
    /// <summary>
    /// The 96 is also written as a literal in GetWmfDpi and the inch conversions, so changing this
    /// constant alone alters neither.
    /// </summary>
    public const float DefaultDpi = 96f;
    public static readonly System.Drawing.RectangleF DefaultBounds;
    public static System.Drawing.SizeF DefaultSize;
    private readonly MfMetafileType metafileType;
    private readonly System.IO.Stream stream;
    /// <summary>
    /// Byte position just past the last header read, set once in ReadHeaders.
    /// </summary>
    private int dataOffset;
    private MetafileHeader3 emfHeader;
    private EmfPlusHeader2 placeableHeader;
    private MetafileHeader2 wmfHeader;
    private sprḆ target;

    /// <summary>
    /// The MemoryStream created here belongs to the reader and is closed by Dispose.
    /// </summary>
    public MetafileReader(byte[] data) : this(new System.IO.MemoryStream(data))
    {
    }

    /// <summary>
    /// Stays Empty for every type except plain WMF, where ComputeWmfBounds fills it during
    /// construction.
    /// </summary>
    private System.Drawing.RectangleF wmfBounds = System.Drawing.RectangleF.Empty;

    /// <summary>
    /// The reader takes over the stream: it must be seekable, because ReadHeaders rewinds it, and
    /// Dispose closes it.
    /// </summary>
    public MetafileReader(System.IO.Stream source)
    {
        stream = source;
        metafileType = sprᾞ.ParseMetafileTypeFromStream(source);
        ReadHeaders();
    }

    public sprḆ Target()
    {
        return target;
    }

    public void SetTarget(sprḆ value)
    {
        target = value;
    }

    public void Dispose()
    {
        // Because the stream is disposed here, GetStream and anything else that reads from it must
        // not be used after Dispose.
        stream.Dispose();
        target = null;
    }

    internal System.IO.Stream GetStream()
    {
        return stream;
    }

    internal int GetDataOffset()
    {
        return dataOffset;
    }

    internal MfMetafileType GetMetafileType()
    {
        return metafileType;
    }

    internal bool IsWmfPlaceable()
    {
        return metafileType == MfMetafileType.WmfPlaceable;
    }

    internal bool IsEmfOnly()
    {
        return metafileType == MfMetafileType.EmfOnly;
    }

    internal bool IsEmfPlusDual()
    {
        return metafileType == MfMetafileType.EmfPlusDual;
    }

    internal bool IsEmfPlusOnly()
    {
        return metafileType == MfMetafileType.EmfPlusOnly;
    }

    internal bool IsEmfPlus()
    {
        if (!IsEmfPlusDual())
        {
            return IsEmfPlusOnly();
        }
        return true;
    }

    internal bool IsEmfFamily()
    {
        if (!IsEmfOnly())
        {
            return IsEmfPlus();
        }
        return true;
    }

    internal float GetRawWidth()
    {
        switch (metafileType)
        {
            case MfMetafileType.Wmf:
            case MfMetafileType.WmfPlaceable:
                return GetWmfDpi();
            case MfMetafileType.EmfOnly:
            case MfMetafileType.EmfPlusOnly:
            case MfMetafileType.EmfPlusDual:
                return emfHeader.WidthMm;
            default:
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18));
        }
    }

    internal float GetRawHeight()
    {
        switch (metafileType)
        {
            case MfMetafileType.Wmf:
            case MfMetafileType.WmfPlaceable:
                return GetWmfDpi();
            case MfMetafileType.EmfOnly:
            case MfMetafileType.EmfPlusOnly:
            case MfMetafileType.EmfPlusDual:
                return emfHeader.HeightMm;
            default:
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10));
        }
    }

    internal float GetWidthInches()
    {
        // For a plain WMF the raw width is the 96 from GetWmfDpi, so this yields 96 / 96 = 1.
        return GetRawWidth() / 96f;
    }

    internal float GetHeightInches()
    {
        return GetRawHeight() / 96f;
    }

    internal System.Drawing.SizeF GetFrameSize()
    {
        switch (metafileType)
        {
            case MfMetafileType.Wmf:
            case MfMetafileType.WmfPlaceable:
                return DefaultSize;
            case MfMetafileType.EmfOnly:
            case MfMetafileType.EmfPlusOnly:
            case MfMetafileType.EmfPlusDual:
                return emfHeader.PixelSize;
            default:
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16));
        }
    }

    public System.Drawing.RectangleF GetBounds()
    {
        switch (metafileType)
        {
            case MfMetafileType.Wmf:
                return GetWmfBounds();
            case MfMetafileType.WmfPlaceable:
                return placeableHeader.IsNonEmpty() ? placeableHeader.GetBounds() : DefaultBounds;
            case MfMetafileType.EmfOnly:
            case MfMetafileType.EmfPlusOnly:
            case MfMetafileType.EmfPlusDual:
                // Width and height each grow by one unit, so scaled bounds of 0,0,99,49 become a
                // 100 × 50 rectangle.
                return new System.Drawing.RectangleF(emfHeader.ScaledBounds.X, emfHeader.ScaledBounds.Y, emfHeader.ScaledBounds.Width + 1f, emfHeader.ScaledBounds.Height + 1f);
            default:
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
        }
    }

    public System.Drawing.SizeF GetSize()
    {
        return GetBounds().Size;
    }

    public System.Drawing.SizeF GetScaledSize()
    {
        System.Drawing.SizeF size = GetSize();
        return new System.Drawing.SizeF((float)Units.RatioToPoints(size.Width, GetRawWidth()), (float)Units.RatioToPoints(GetSize().Height, GetRawHeight()));
    }

    /// <summary>
    /// EMF-family files always report 0 here; only WMF types consult the WMF header.
    /// </summary>
    internal int GetRecordCount()
    {
        if (IsEmfFamily())
        {
            return 0;
        }
        return wmfHeader.Inch();
    }

    private void ReadHeaders()
    {
        // Rewinds so the headers are read from byte 0 even if detecting the type moved the
        // position.
        stream.Position = 0L;
        // The BinaryReader is left undisposed because disposing it would also close the stream
        // that later calls still read.
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
        if (IsEmfFamily())
        {
            emfHeader = new MetafileHeader3();
            emfHeader.ReadHeader(reader);
        }
        else
        {
            // In a placeable file the placeable header comes first, so it is read before the
            // standard WMF header that follows it.
            if (IsWmfPlaceable())
            {
                placeableHeader = new EmfPlusHeader2();
                placeableHeader.Read(reader);
            }
            wmfHeader = new MetafileHeader2();
            wmfHeader.ReadFrom(reader);
        }
        // Captured after all headers are read, so it marks where the records start for every type.
        dataOffset = (int)stream.Position;
        // Bounds are computed after dataOffset is set, so the reader handed to the calculator
        // already reports where the records start.
        if (metafileType == MfMetafileType.Wmf)
        {
            ComputeWmfBounds();
        }
    }

    private float GetWmfDpi()
    {
        if (IsWmfPlaceable())
        {
            // Placeable files take this value from the placeable header's RecordCount(); plain WMF
            // falls back to 96.
            return placeableHeader.RecordCount();
        }
        return 96f;
    }

    private void ComputeWmfBounds()
    {
        BoundsCalculator2 calculator = new BoundsCalculator2(this);
        wmfBounds = calculator.ᜣ();
    }

    private System.Drawing.RectangleF GetWmfBounds()
    {
        // An empty scan result, or a type that never scans, gives the 1280 × 1024 default.
        if (!wmfBounds.IsEmpty)
        {
            return wmfBounds;
        }
        return DefaultBounds;
    }

    public byte[] GetImageBytes()
    {
        if (IsEmfFamily())
        {
            // EMF-family files return null; only WMF data goes through DibExtractor.
            return null;
        }
        DibExtractor extractor = new DibExtractor(this);
        return extractor.GetDibBytes();
    }

    static MetafileReader()
    {
        DefaultBounds = new System.Drawing.RectangleF(0f, 0f, 1280f, 1024f);
        DefaultSize = new System.Drawing.SizeF(1280f, 1024f);
    }
}
