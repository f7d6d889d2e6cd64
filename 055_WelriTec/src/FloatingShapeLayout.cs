/*
 * Holds a floating shape's placement as a fixed 26-byte record: an id, the left, top, right and
 * bottom edges, a 16-bit word of packed flags and a trailing integer. ReadFrom and WriteTo unpack
 * and repack the flags field by field. ApplyTo copies the bounds and layout settings onto a shape,
 * filling in only properties it does not already have. While the record is in memory, a shape laid
 * out in a cell with InFrontOfText wrapping is reported as Behind, and writing turns it back.
 */
using System;
using System.IO;
using WelriTec.Documents;
using WelriTec.Fields;

[CLSCompliant(false)]
internal class FloatingShapeLayout : StreamRecordBase
{
    /// <summary>
    /// Bytes per record: five 4-byte integers, 2 bytes of flags and a 4-byte trailing integer (20 +
    /// 2 + 4).
    /// </summary>
    internal const int StructSize = 26;
    private int shapeId;
    private int left;
    private int top;
    private int right;
    private int bottom;
    private bool lockAnchor;
    private int horizontalAnchor;
    private int verticalAnchor;
    private int wrapStyle;
    private int wrapType;
    private bool allowOverlap;
    private bool layoutInCell;
    private bool behindDocument;
    private int extraData;
    /// <summary>
    /// Kept only in memory: ReadFrom, WriteTo and Clone never touch it, so a clone starts with
    /// false.
    /// </summary>
    private bool isHidden;

    internal int ShapeId
    {
        get { return this.shapeId; }
        set { this.shapeId = value; }
    }

    internal int Left
    {
        get { return this.left; }
        set { this.left = value; }
    }

    internal int Top
    {
        get { return this.top; }
        set { this.top = value; }
    }

    internal int Right
    {
        get { return this.right; }
        set { this.right = value; }
    }

    internal int Bottom
    {
        get { return this.bottom; }
        set { this.bottom = value; }
    }

    internal bool LockAnchor
    {
        get { return this.lockAnchor; }
        set { this.lockAnchor = value; }
    }

    internal HorizontalOrigin HorizontalAnchor
    {
        get { return (HorizontalOrigin)this.horizontalAnchor; }
        set { this.horizontalAnchor = (int)value; }
    }

    internal VerticalOrigin VerticalAnchor
    {
        get { return (VerticalOrigin)this.verticalAnchor; }
        set { this.verticalAnchor = (int)value; }
    }

    internal TextWrappingStyle WrapStyle
    {
        get { return (TextWrappingStyle)this.wrapStyle; }
        set { this.wrapStyle = (int)value; }
    }

    internal TextWrappingType WrapType
    {
        get { return (TextWrappingType)this.wrapType; }
        set { this.wrapType = (int)value; }
    }

    internal bool AllowOverlap
    {
        get { return this.allowOverlap; }
        set { this.allowOverlap = value; }
    }

    internal bool LayoutInCell
    {
        get { return this.layoutInCell; }
        set { this.layoutInCell = value; }
    }

    internal bool BehindDocument
    {
        get { return this.behindDocument; }
        set { this.behindDocument = value; }
    }

    internal bool IsHidden
    {
        get { return this.isHidden; }
        set { this.isHidden = value; }
    }

    internal int ExtraData
    {
        get { return this.extraData; }
        set { this.extraData = value; }
    }

    /// <summary>
    /// Derived from the edges. Setting it keeps Top and moves Bottom; Top 100 with Height 50 gives
    /// Bottom 150.
    /// </summary>
    internal int Height
    {
        get { return this.bottom - this.top; }
        set { this.bottom = this.top + value; }
    }

    /// <summary>
    /// Like Height, setting it keeps Left and moves Right.
    /// </summary>
    internal int Width
    {
        get { return this.right - this.left; }
        set { this.right = this.left + value; }
    }

    internal FloatingShapeLayout(Stream stream)
    {
        this.ReadFrom(stream);
    }

    internal FloatingShapeLayout()
    {
    }

    internal void ReadFrom(Stream stream)
    {
        // Fields are read in record order, which must stay in step with WriteTo.
        this.shapeId = ReadInt32(stream);
        this.left = ReadInt32(stream);
        this.top = ReadInt32(stream);
        this.right = ReadInt32(stream);
        this.bottom = ReadInt32(stream);
        // Flag bits: bit 0 is the lock, bits 1-2 the horizontal anchor, bits 3-4 the vertical
        // anchor, bits 5-8 the wrap style, bits 9-12 the wrap type, and bits 13, 14 and 15 are
        // overlap, in-cell layout and behind-document.
        int flags = ReadInt16(stream);
        this.lockAnchor = (flags & 1) != 0;
        this.horizontalAnchor = (flags & 6) >> 1;
        this.verticalAnchor = (flags & 24) >> 3;
        this.wrapStyle = (flags & 480) >> 5;
        this.wrapType = (flags & 7680) >> 9;
        this.allowOverlap = (flags & 8192) != 0;
        this.layoutInCell = (flags & 16384) != 0;
        this.behindDocument = (flags & 32768) != 0;
        // Must come after layoutInCell is decoded; the swap affects only the in-memory value, and
        // WriteTo undoes it.
        if (this.layoutInCell && this.WrapStyle == TextWrappingStyle.InFrontOfText)
        {
            this.WrapStyle = TextWrappingStyle.Behind;
        }
        this.extraData = ReadInt32(stream);
    }

    internal void WriteTo(Stream stream)
    {
        WriteInt32(stream, this.shapeId);
        WriteInt32(stream, this.left);
        WriteInt32(stream, this.top);
        WriteInt32(stream, this.right);
        WriteInt32(stream, this.bottom);
        // Reverse of the mapping in ReadFrom. Only the written value changes; this object keeps
        // reporting Behind.
        int style = this.wrapStyle;
        if (this.WrapStyle == TextWrappingStyle.Behind && this.layoutInCell)
        {
            style = (int)TextWrappingStyle.InFrontOfText;
        }
        int flags = 0;
        flags |= this.lockAnchor ? 1 : 0;
        // Shifts are not masked, so each value must fit its field (two bits for the anchors, four
        // for style and type) or it spills into the next bits. The cast to short keeps the low 16
        // bits, with bit 15 becoming the sign.
        flags |= this.horizontalAnchor << 1;
        flags |= this.verticalAnchor << 3;
        flags |= style << 5;
        flags |= this.wrapType << 9;
        flags |= this.allowOverlap ? 8192 : 0;
        flags |= this.layoutInCell ? 16384 : 0;
        flags |= this.behindDocument ? 32768 : 0;
        WriteInt16(stream, (short)flags);
        WriteInt32(stream, this.extraData);
    }

    /// <summary>
    /// Copies every serialized field by value, so changing the copy leaves the original untouched.
    /// </summary>
    internal FloatingShapeLayout Clone()
    {
        FloatingShapeLayout layout = new FloatingShapeLayout();
        layout.extraData = this.extraData;
        layout.behindDocument = this.behindDocument;
        layout.layoutInCell = this.layoutInCell;
        layout.lockAnchor = this.lockAnchor;
        layout.allowOverlap = this.allowOverlap;
        layout.horizontalAnchor = this.horizontalAnchor;
        layout.verticalAnchor = this.verticalAnchor;
        layout.shapeId = this.shapeId;
        layout.wrapStyle = this.wrapStyle;
        layout.wrapType = this.wrapType;
        layout.left = this.left;
        layout.right = this.right;
        layout.bottom = this.bottom;
        layout.top = this.top;
        return layout;
    }

    /// <summary>
    /// Sets the bounds first. Each layout value is then added only if the shape's property table
    /// lacks its key, so values already on the shape take precedence over this record. With
    /// skipAnchors true the two anchor properties are left alone.
    /// </summary>
    internal void ApplyTo(ShapeCore shape, bool skipAnchors)
    {
        ShapeBoundsWriter.SetBounds(shape, this.Left, this.Right, this.Top, this.Bottom);
        ShapePropertyTable properties = shape.GetProperties();
        FloatingShapeLayout.SetIfMissing(properties, 4097, (object)this.WrapStyle);
        FloatingShapeLayout.SetIfMissing(properties, 4098, (object)this.WrapType);
        FloatingShapeLayout.SetIfMissing(properties, 4099, (object)this.BehindDocument);
        FloatingShapeLayout.SetIfMissing(properties, 954, (object)this.LayoutInCell);
        if (!skipAnchors)
        {
            // The stored anchor integers are cast numerically to the Shape position enums, so a
            // value of 2 here becomes a value of 2 there.
            FloatingShapeLayout.SetIfMissing(properties, 912, (object)(Shape.RelativeHorizontalPosition)this.horizontalAnchor);
            FloatingShapeLayout.SetIfMissing(properties, 914, (object)(Shape.RelativeVerticalPosition)this.verticalAnchor);
        }
    }

    /// <summary>
    /// Leaves an existing entry untouched, even one holding a different value.
    /// </summary>
    private static void SetIfMissing(ShapePropertyTable properties, int key, object value)
    {
        if (!properties.ContainsKey(key))
        {
            properties.SetProperty(key, value);
        }
    }
}
