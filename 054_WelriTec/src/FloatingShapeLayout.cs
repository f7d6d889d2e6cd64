/*
 * Holds a floating shape's position and wrapping settings as a fixed binary record, and moves them
 * between a stream, a shape object and shape attributes. A record is filled from a stream by
 * ReadFrom, from a ShapeObject by converting its bounds to rounded twentieths of a point, or left
 * empty for Clone to fill. One 16-bit flag word packs protection, both origins, wrap style, wrap
 * type and the locked, behind-text and anchor bits. ReadFrom and WriteTo translate between the
 * stored InFrontOfText-plus-behind-bit form and the in-memory Behind style, and ApplyTo pushes the
 * record onto a ShapeBase, filling only attributes the shape lacks.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

[CLSCompliant(false)]
internal partial class FloatingShapeLayout : BitHelper
{
    /// <summary>
    /// Record size in bytes; ReadFrom and WriteTo must keep their field order matching it: id, four
    /// edges, a 16-bit flag word, then reserved.
    /// </summary>
    internal const int StructSize = 26;
    private int id;
    /// <summary>
    /// The four edges are the stored geometry; width and height are derived from them on each call.
    /// </summary>
    private int left;
    private int top;
    private int right;
    private int bottom;
    private bool isProtected;
    /// <summary>
    /// Origins and wrap values are kept as raw ints so ReadFrom can store extracted bit fields
    /// directly; the typed accessors cast them without range checks.
    /// </summary>
    private int horizontalOrigin;
    private int verticalOrigin;
    private int wrapStyle;
    private int wrapType;
    private bool isLayoutLocked;
    private bool behindText;
    private bool anchorLocked;
    private int reserved;
    private bool isHidden;

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetId()
    {
        return this.id;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetId(int value)
    {
        this.id = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetLeft()
    {
        return this.left;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLeft(int value)
    {
        this.left = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetTop()
    {
        return this.top;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetTop(int value)
    {
        this.top = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetRight()
    {
        return this.right;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetRight(int value)
    {
        this.right = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetBottom()
    {
        return this.bottom;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetBottom(int value)
    {
        this.bottom = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetIsProtected()
    {
        return this.isProtected;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIsProtected(bool value)
    {
        this.isProtected = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal HorizontalOrigin GetHorizontalOrigin()
    {
        return (HorizontalOrigin)this.horizontalOrigin;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetHorizontalOrigin(HorizontalOrigin value)
    {
        this.horizontalOrigin = (int)value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal VerticalOrigin GetVerticalOrigin()
    {
        return (VerticalOrigin)this.verticalOrigin;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetVerticalOrigin(VerticalOrigin value)
    {
        this.verticalOrigin = (int)value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal TextWrappingStyle GetWrapStyle()
    {
        return (TextWrappingStyle)this.wrapStyle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetWrapStyle(TextWrappingStyle value)
    {
        this.wrapStyle = (int)value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal TextWrappingType GetWrapType()
    {
        return (TextWrappingType)this.wrapType;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetWrapType(TextWrappingType value)
    {
        this.wrapType = (int)value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetIsLayoutLocked()
    {
        return this.isLayoutLocked;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIsLayoutLocked(bool value)
    {
        this.isLayoutLocked = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetBehindText()
    {
        return this.behindText;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetBehindText(bool value)
    {
        this.behindText = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetAnchorLocked()
    {
        return this.anchorLocked;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetAnchorLocked(bool value)
    {
        this.anchorLocked = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetIsHidden()
    {
        return this.isHidden;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIsHidden(bool value)
    {
        this.isHidden = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetReserved()
    {
        return this.reserved;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetReserved(int value)
    {
        this.reserved = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetHeight()
    {
        // Derived from the edges: top 100 and bottom 250 give 150, and the result is negative if
        // bottom lies above top.
        return this.bottom - this.top;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetHeight(int value)
    {
        // Keeps top fixed and moves bottom, so top 100 with height 50 gives bottom 150; a later
        // SetTop changes the height instead of moving the box.
        this.bottom = this.top + value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetWidth()
    {
        return this.right - this.left;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetWidth(int value)
    {
        this.right = this.left + value;
    }

    internal FloatingShapeLayout(Stream stream)
    {
        this.ReadFrom(stream);
    }

    internal FloatingShapeLayout(ShapeObject shape)
    {
        this.id = shape.Id;
        this.isProtected = false;
        this.isLayoutLocked = false;
        ShapeBounds bounds = ShapeBounds.ReadBounds(shape);

        // Inline shapes keep their size but lose their offset and get fixed origin, wrap and
        // anchor values; any other wrap takes these settings from the shape.
        if (shape.WrapType != TextWrappingStyle.Inline)
        {
            this.horizontalOrigin = (int)shape.HorizontalOrigin;
            // Clamping to 2 keeps each origin within the two bits WriteTo gives it; an origin of 5
            // is stored as 2.
            if (this.horizontalOrigin > 2)
            {
                this.horizontalOrigin = 2;
            }

            this.verticalOrigin = (int)shape.VerticalOrigin;
            if (this.verticalOrigin > 2)
            {
                this.verticalOrigin = 2;
            }

            this.wrapStyle = (int)shape.WrapType;
            this.wrapType = (int)shape.TextWrappingType;
            this.behindText = shape.BehindText;
            this.anchorLocked = shape.AnchorLocked;
        }
        else
        {
            // Zeroed before conversion, so left and top become 0 while right and bottom become the
            // rounded width and height.
            bounds.Left = 0.0;
            bounds.Top = 0.0;
            this.horizontalOrigin = 2;
            this.verticalOrigin = 2;
            this.wrapStyle = 3;
            this.wrapType = 0;
            this.behindText = false;
            this.anchorLocked = true;
        }

        // Right and bottom round the edge sum, not the size, so GetWidth can differ by one unit
        // from the width rounded on its own.
        this.left = UnitConverter.TwentiethPointsRounded(bounds.Left);
        this.top = UnitConverter.TwentiethPointsRounded(bounds.Top);
        this.right = UnitConverter.TwentiethPointsRounded(bounds.Left + bounds.Width);
        this.bottom = UnitConverter.TwentiethPointsRounded(bounds.Top + bounds.Height);
        this.reserved = 0;
    }

    /// <summary>
    /// Leaves every field zero or false; Clone relies on this and then copies each field.
    /// </summary>
    internal FloatingShapeLayout()
    {
    }

    internal void ReadFrom(Stream stream)
    {
        this.id = BitHelper.ckq(stream);
        this.left = BitHelper.ckq(stream);
        this.top = BitHelper.ckq(stream);
        this.right = BitHelper.ckq(stream);
        this.bottom = BitHelper.ckq(stream);
        // Bit 0 protected, bits 1-2 horizontal origin, 3-4 vertical origin, 5-8 wrap style, 9-12
        // wrap type, 13 layout locked, 14 behind text, 15 anchor locked. For example, 37 gives
        // protected, horizontal origin 2, vertical origin 0 and wrap style 1.
        int flags = BitHelper.ckt(stream);
        this.isProtected = (flags & 1) != 0;
        this.horizontalOrigin = (flags & 6) >> 1;
        this.verticalOrigin = (flags & 24) >> 3;
        this.wrapStyle = (flags & 480) >> 5;
        this.wrapType = (flags & 7680) >> 9;
        this.isLayoutLocked = (flags & 8192) != 0;
        this.behindText = (flags & 16384) != 0;
        this.anchorLocked = (flags & 32768) != 0;

        // A stored InFrontOfText with the behind bit set means Behind in memory; WriteTo reverses
        // this, so the record round-trips.
        if (this.behindText && this.GetWrapStyle() == TextWrappingStyle.InFrontOfText)
        {
            this.SetWrapStyle(TextWrappingStyle.Behind);
        }

        this.reserved = BitHelper.ckq(stream);
    }

    internal void WriteTo(Stream stream)
    {
        BitHelper.ckq(stream, this.id);
        BitHelper.ckq(stream, this.left);
        BitHelper.ckq(stream, this.top);
        BitHelper.ckq(stream, this.right);
        BitHelper.ckq(stream, this.bottom);
        int flags = 0;
        // Only the written value changes; this object keeps reporting Behind.
        int style = this.wrapStyle;
        // Converting only when behindText is set matches ReadFrom, which maps back only with that
        // bit; a Behind style without the bit is written as is.
        if (this.GetWrapStyle() == TextWrappingStyle.Behind && this.behindText)
        {
            style = (int)TextWrappingStyle.InFrontOfText;
        }
        flags |= this.isProtected ? 1 : 0;
        // Values are shifted without masking, so each stays in its own bits only while origins are
        // at most 3 and wrap values at most 15.
        flags |= this.horizontalOrigin << 1;
        flags |= this.verticalOrigin << 3;
        flags |= style << 5;
        flags |= this.wrapType << 9;
        flags |= this.isLayoutLocked ? 0x2000 : 0;
        flags |= this.behindText ? 0x4000 : 0;
        flags |= this.anchorLocked ? 0x8000 : 0;
        // The cast keeps the low 16 bits, and bit 15 makes the short negative; ReadFrom's masks
        // cover only bits 0-15, so the flags still decode the same.
        BitHelper.ckp(stream, (short)flags);
        BitHelper.ckq(stream, this.reserved);
    }

    internal FloatingShapeLayout Clone()
    {
        // Every field is a value type, so the copy shares no state with this record.
        FloatingShapeLayout copy = new FloatingShapeLayout();
        copy.reserved = this.reserved;
        copy.anchorLocked = this.anchorLocked;
        copy.behindText = this.behindText;
        copy.isProtected = this.isProtected;
        copy.isLayoutLocked = this.isLayoutLocked;
        copy.horizontalOrigin = this.horizontalOrigin;
        copy.verticalOrigin = this.verticalOrigin;
        copy.id = this.id;
        copy.wrapStyle = this.wrapStyle;
        copy.wrapType = this.wrapType;
        copy.left = this.left;
        copy.right = this.right;
        copy.bottom = this.bottom;
        copy.top = this.top;
        return copy;
    }

    internal void ApplyTo(ShapeBase shape, bool skipOrigins)
    {
        ShapeBounds.SetNormalizedBounds(shape, this.GetLeft(), this.GetRight(), this.GetTop(), this.GetBottom());
        ShapeAttributes properties = shape.ShapePr;

        // Aligns this record's wrap style with the shape's behind flag, changing this object
        // itself: Behind becomes InFrontOfText when the shape is not behind text, and the reverse
        // when it is. The two conditions exclude each other.
        if (!shape.BehindText && this.GetWrapStyle() == TextWrappingStyle.Behind)
        {
            this.SetWrapStyle(TextWrappingStyle.InFrontOfText);
        }

        if (shape.BehindText && this.GetWrapStyle() == TextWrappingStyle.InFrontOfText)
        {
            this.SetWrapStyle(TextWrappingStyle.Behind);
        }

        // Attributes already on the shape win. The behind value written is this record's flag,
        // which can differ from the shape's BehindText tested above.
        SetAttrIfMissing(properties, 4097, this.GetWrapStyle());
        SetAttrIfMissing(properties, 4098, this.GetWrapType());
        SetAttrIfMissing(properties, 4099, this.GetAnchorLocked());
        SetAttrIfMissing(properties, 954, this.GetBehindText());

        if (!skipOrigins)
        {
            // The stored origin number is reused directly as the relative-position enum value.
            SetAttrIfMissing(properties, 912, (RelativeHorizontalPosition)this.horizontalOrigin);
            SetAttrIfMissing(properties, 914, (RelativeVerticalPosition)this.verticalOrigin);
        }
    }

    private static void SetAttrIfMissing(ShapeAttributes properties, int key, object value)
    {
        if (!properties.HasKey(key))
        {
            properties.SetAttr(key, value);
        }
    }
}
