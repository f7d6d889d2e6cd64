/*
 * Stores a shape's anchor frame as a 26-byte record and converts it to and from a shape's
 * properties. One constructor parses the record and the other builds it from a shape's geometry,
 * wrapping and origins. The interface method writes it back with the same field order and bit
 * layout. ApplyTo pushes the frame onto a shape. When built from a shape, the Behind style is
 * stored as InFrontOfText with the behindText bit set, and reading turns that pair back into
 * Behind.
 */
#region using

using System.IO;
using WelriTec.Documents;

#endregion

// ReSharper disable CheckNamespace
internal class ShapeFrame : IBinaryRecord
{
    /// <summary>
    /// Five Int32 fields (20 bytes), a UInt16 of flags (2) and the Int32 z-index (4) make 26 bytes.
    /// </summary>
    internal const int ShapeRecordSize = 26;

    internal int id;

    internal int left;

    internal int top;

    internal int right;

    internal int bottom;

    internal bool allowOverlap;

    internal HorizontalOrigin horizontalOrigin;

    internal VerticalOrigin verticalOrigin;

    internal TextWrappingStyle wrappingStyle;

    internal TextWrappingType wrappingType;

    internal bool useAnchor;

    internal bool behindText;

    internal bool anchorLocked;

    internal int zIndex;

    internal static bool isInitialized;

    internal ShapeFrame(System.IO.BinaryReader reader)
    {
        this.id = reader.ReadInt32();
        this.left = reader.ReadInt32();
        this.top = reader.ReadInt32();
        this.right = reader.ReadInt32();
        this.bottom = reader.ReadInt32();
        // The bits are: 0 overlap, 1-2 horizontal origin, 3-4 vertical origin, 5-8 wrapping style,
        // 9-12 wrapping type, 13 anchor use, 14 behind text and 15 anchor lock. For example 0x4025
        // gives overlap set, horizontal 2, vertical 0, style 1, type 0 and behindText set.
        var flags = reader.ReadUInt16();
        this.allowOverlap = (flags & 0x01) != 0;
        this.horizontalOrigin = (HorizontalOrigin)((flags & 0x06) >> 1);
        this.verticalOrigin = (VerticalOrigin)((flags & 0x18) >> 3);
        this.wrappingStyle = (TextWrappingStyle)((flags & 0x1E0) >> 5);
        this.wrappingType = (TextWrappingType)((flags & 0x1E00) >> 9);
        this.useAnchor = (flags & 0x2000) != 0;
        this.behindText = (flags & 0x4000) != 0;
        this.anchorLocked = (flags & 0x8000) != 0;

        if (this.behindText && (this.wrappingStyle == TextWrappingStyle.InFrontOfText))
        {
            this.wrappingStyle = TextWrappingStyle.Behind;
        }

        this.zIndex = reader.ReadInt32();
    }

    internal ShapeFrame(WelriTec.Fields.Shape.ShapeBase shape)
    {
        var num = shape.Id;

        this.id = num;
        this.allowOverlap = false;
        this.useAnchor = false;
        var rectangleF = ShapeGeometry.fpi(shape);
        // Key 4097 is the same key ApplyTo writes the wrapping style to.
        var textWrappingStyle = (TextWrappingStyle)shape.__nd4735e3a265e16eee03f5971(4097);

        // Inline shapes get a frame at offset zero with fixed origins, front-of-text style and a
        // locked anchor; only the rectangle's width and height are kept.
        if (textWrappingStyle == TextWrappingStyle.Inline)
        {
            rectangleF.fpe = 0d;
            rectangleF.fpf = 0d;
            this.horizontalOrigin = HorizontalOrigin.Column;
            this.verticalOrigin = VerticalOrigin.Paragraph;
            this.wrappingStyle = TextWrappingStyle.InFrontOfText;
            this.wrappingType = TextWrappingType.Both;
            this.behindText = false;
            this.anchorLocked = true;
        }
        else
        {
            this.horizontalOrigin = shape.HorizontalOrigin;
            
            // Origins beyond Column or Paragraph are clamped to those values.
            if (this.horizontalOrigin > HorizontalOrigin.Column)
            {
                this.horizontalOrigin = HorizontalOrigin.Column;
            }
            
            this.verticalOrigin = shape.VerticalOrigin;

            if (this.verticalOrigin > VerticalOrigin.Paragraph)
            {
                this.verticalOrigin = VerticalOrigin.Paragraph;
            }

            // Behind is stored as InFrontOfText, and the behindText value copied below keeps the
            // distinction.
            this.wrappingStyle = (textWrappingStyle == TextWrappingStyle.Behind) ? TextWrappingStyle.InFrontOfText : textWrappingStyle;
            this.wrappingType = shape.TextWrappingType;
            this.behindText = shape.BehindText;
            this.anchorLocked = shape.AnchorLocked;
        }

        // Right and bottom are left plus width and top plus height before conversion, so a
        // rectangle at 10 with width 5 takes its right edge from 15.
        this.left = UnitConverter2.abpl(rectangleF.fpe);
        this.top = UnitConverter2.abpl(rectangleF.fpf);
        this.right = UnitConverter2.abpl(rectangleF.fpe + rectangleF.fpg);
        this.bottom = UnitConverter2.abpl(rectangleF.fpf + rectangleF.fph);
        this.zIndex = 0;
    }

    void IBinaryRecord.__n5feceb66ffc86f38d952786c(System.IO.BinaryWriter writer)
    {
        writer.Write(this.id);
        writer.Write(this.left);
        writer.Write(this.top);
        writer.Write(this.right);
        writer.Write(this.bottom);
        // Packs the same bits the reading constructor unpacks. An enum value wider than its field
        // would spill into the next field's bits.
        var flags = 0;

        flags |= this.allowOverlap ? 1 : 0;
        flags |= ((int)this.horizontalOrigin) << 1;
        flags |= ((int)this.verticalOrigin) << 3;
        flags |= ((int)this.wrappingStyle) << 5;
        flags |= ((int)this.wrappingType) << 9;
        flags |= this.useAnchor ? 0x2000 : 0;
        flags |= this.behindText ? 0x4000 : 0;
        flags |= this.anchorLocked ? 0x8000 : 0;
        writer.Write((ushort)flags);
        writer.Write(this.zIndex);
    }

    internal void ApplyTo(WelriTec.Fields.Shape.ShapeBase shape, bool keepOrigins)
    {
        ShapeGeometry.fpj(shape, this.left, this.right, this.top, this.bottom);
        var shapeAttributeSet = shape.ShapePr;

        SetAttrIfMissing(shapeAttributeSet, 4098, this.wrappingType);
        SetAttrIfMissing(shapeAttributeSet, 4099, this.anchorLocked);
        SetAttrIfMissing(shapeAttributeSet, 954, this.behindText);

        // Normalizes the style in place to match adzf(): false turns Behind into InFrontOfText,
        // and true turns InFrontOfText into Behind. This changes the frame's own field, so a later
        // write uses the new value.
        if (!shapeAttributeSet.adzf())
        {
            if (this.wrappingStyle == TextWrappingStyle.Behind)
            {
                this.wrappingStyle = TextWrappingStyle.InFrontOfText;
            }
        }
        else if (this.wrappingStyle == TextWrappingStyle.InFrontOfText)
        {
            this.wrappingStyle = TextWrappingStyle.Behind;
        }

        SetAttrIfMissing(shapeAttributeSet, 4097, this.wrappingStyle);

        // With keepOrigins set, the shape's own origins are left untouched.
        if (!keepOrigins)
        {
            SetAttrIfMissing(shapeAttributeSet, 912, this.horizontalOrigin);
            SetAttrIfMissing(shapeAttributeSet, 914, this.verticalOrigin);
        }
    }

    /// <summary>
    /// Writes the value only when jdq returns false for the key; any key for which jdq returns true
    /// keeps its current value.
    /// </summary>
    private static void SetAttrIfMissing(ShapeProperties properties, int key, object value)
    {
        if (!properties.jdq(key))
        {
            properties.SetAttr(key, value);
        }
    }
}
