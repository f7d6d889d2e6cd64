/*
 * Reads and writes a shape record made of a fixed header, a 32-bit identifier and a 32-bit word
 * holding twelve flag bits. The header read from the stream must match CreateHeader, and its
 * Category carries the shape type. Writing rebuilds Anchor from CreateHeader each time, so only
 * the category survives from any header read earlier. ResetFlags clears all twelve flags but
 * leaves Identifier, ShapeType and Anchor untouched.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal partial class ShapeData : SerializableBase
{
    /// <summary>
    /// Record header: after a read it holds the parsed header, and on write it is replaced by a
    /// fresh one before serializing.
    /// </summary>
    private PackedHeader anchor;
    private long identifier;
    private bool flipHorizontal;
    private bool flipVertical;
    private bool isConnector;
    private bool hasText;
    private bool isFilled;
    private bool isStroked;
    private bool isShadow;
    private bool isHidden;
    private bool isBackground;
    private bool hasHyperlink;
    private bool isLocked;
    private bool isPicture;
    private MSOSPT shapeType;

    public PackedHeader Anchor
    {
        get { return anchor; }
        set { anchor = value; }
    }

    public long Identifier
    {
        get { return identifier; }
        set { identifier = value; }
    }

    internal bool FlipHorizontal
    {
        get { return flipHorizontal; }
        set { flipHorizontal = value; }
    }

    internal bool FlipVertical
    {
        get { return flipVertical; }
        set { flipVertical = value; }
    }

    internal bool IsConnector
    {
        get { return isConnector; }
        set { isConnector = value; }
    }

    internal bool HasText
    {
        get { return hasText; }
        set { hasText = value; }
    }

    internal bool IsFilled
    {
        get { return isFilled; }
        set { isFilled = value; }
    }

    internal bool IsStroked
    {
        get { return isStroked; }
        set { isStroked = value; }
    }

    internal bool IsShadow
    {
        get { return isShadow; }
        set { isShadow = value; }
    }

    internal bool IsHidden
    {
        get { return isHidden; }
        set { isHidden = value; }
    }

    internal bool IsBackground
    {
        get { return isBackground; }
        set { isBackground = value; }
    }

    internal bool HasHyperlink
    {
        get { return hasHyperlink; }
        set { hasHyperlink = value; }
    }

    internal bool IsLocked
    {
        get { return isLocked; }
        set { isLocked = value; }
    }

    internal bool IsPicture
    {
        get { return isPicture; }
        set { isPicture = value; }
    }

    internal MSOSPT ShapeType
    {
        get { return shapeType; }
        set { shapeType = value; }
    }

    /// <summary>
    /// Only the anchor is created; the flags start false and the shape type starts at the enum's
    /// zero value.
    /// </summary>
    public ShapeData()
    {
        anchor = new PackedHeader();
    }

    public void ResetFlags()
    {
        IsLocked = false;
        FlipVertical = false;
        IsBackground = false;
        HasText = false;
        IsShadow = false;
        IsHidden = false;
        FlipHorizontal = false;
        HasHyperlink = false;
        IsStroked = false;
        IsPicture = false;
        IsFilled = false;
        IsConnector = false;
    }

    /// <summary>
    /// Builds the fixed header values that SerializeBody checks when reading and starts from when
    /// writing.
    /// </summary>
    public static ValueStore CreateHeader()
    {
        ValueStore header = new ValueStore();
        header.ReplaceExtraShort(2);
        header.ReplaceInt(61450);
        header.ReplaceLong(8L);
        return header;
    }

    protected override void SerializeBody(BinaryReader reader)
    {
        // A header that does not match the fixed values throws before any field is set.
        if (!ValueStore.ReadAndMatch(CreateHeader(), reader))
        {
            throw new Exception(PdfNamedAction.b("", 15));
        }
        Anchor.ReadFrom(reader);
        ShapeType = (MSOSPT)Anchor.Category;
        // msosptCurvedLeftArrow is stored as msosptSeal, so a shape read with that type is written
        // back as msosptSeal.
        if (ShapeType == MSOSPT.msosptCurvedLeftArrow)
        {
            ShapeType = MSOSPT.msosptSeal;
        }
        // The identifier is read as an unsigned 32-bit value widened to long.
        Identifier = BinaryHelper.ReadUInt32AsLong(reader);
        // Each flag is one bit of this word, from bit 0 for FlipHorizontal to bit 11 for
        // IsPicture, and higher bits are ignored. For example, a word of 17 (16 + 1) sets
        // FlipHorizontal and IsFilled.
        long flags = BinaryHelper.ReadUInt32AsLong(reader);
        FlipHorizontal = (flags & 1L) == 1L;
        FlipVertical = (flags & 2L) == 2L;
        IsConnector = (flags & 4L) == 4L;
        HasText = (flags & 8L) == 8L;
        IsFilled = (flags & 16L) == 16L;
        IsStroked = (flags & 32L) == 32L;
        IsShadow = (flags & 64L) == 64L;
        IsHidden = (flags & 128L) == 128L;
        IsBackground = (flags & 256L) == 256L;
        HasHyperlink = (flags & 512L) == 512L;
        IsLocked = (flags & 1024L) == 1024L;
        IsPicture = (flags & 2048L) == 2048L;
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        // Anchor is replaced here, so any header values read earlier are discarded except the
        // category set from ShapeType.
        Anchor = CreateHeader().BuildValueRecord();
        Anchor.Category = (short)ShapeType;
        Anchor.Write(writer);
        BinaryHelper.WriteInt32FromLong(writer, Identifier);
        // Packs the flags into the same bit layout the reader uses; for example, FlipVertical and
        // IsHidden give 2 | 128 = 130.
        long flags = (FlipHorizontal ? 1 : 0)
            | (FlipVertical ? 2 : 0)
            | (IsConnector ? 4 : 0)
            | (HasText ? 8 : 0)
            | (IsFilled ? 16 : 0)
            | (IsStroked ? 32 : 0)
            | (IsShadow ? 64 : 0)
            | (IsHidden ? 128 : 0)
            | (IsBackground ? 256 : 0)
            | (HasHyperlink ? 512 : 0)
            | (IsLocked ? 1024 : 0)
            | (IsPicture ? 2048 : 0);
        BinaryHelper.WriteInt32FromLong(writer, flags);
    }
}
