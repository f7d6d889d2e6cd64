/*
 * Holds one shape's position and text-wrapping record. It can be built from a binary stream or
 * from a ShapeBase, written back out, and applied to a shape. Bounds are kept in twips, and the
 * layout settings are packed into one 16-bit value. The reading constructor and Write share that
 * bit layout, so both must change together. ApplyToShape only fills attributes the shape does not
 * already have.
 */
using System;
using System.IO;
using WelriTec.Documents;
using WelriTec.Fields.Shape;

internal class ShapeWrapping : IBinaryWritable
{
    /// <summary>
    /// Five Int32 bounds and id (20 bytes), the UInt16 flag word (2) and the Int32 ZIndex (4) give
    /// 26 bytes.
    /// </summary>
    internal const int RecordSize = 26;

    internal int Id;
    internal int Left;
    internal int Top;
    internal int Right;
    internal int Bottom;
    internal bool LayoutInCell;
    internal WelriTec.Documents.HorizontalOrigin HorizontalOrigin;
    internal WelriTec.Documents.VerticalOrigin VerticalOrigin;
    internal WelriTec.Documents.TextWrappingStyle WrappingStyle;
    internal WelriTec.Documents.TextWrappingType WrappingType;
    internal bool UseRelativePosition;
    internal bool BehindText;
    internal bool AnchorLocked;
    internal int ZIndex;
    internal static bool IsInitialized;
    
    internal ShapeWrapping(BinaryReader reader)
    {
        Id = reader.ReadInt32();
        Left = reader.ReadInt32();
        Top = reader.ReadInt32();
        Right = reader.ReadInt32();
        Bottom = reader.ReadInt32();
        // The bits are: 0 LayoutInCell, 1–2 horizontal origin, 3–4 vertical origin, 5–8 wrapping
        // style, 9–12 wrapping type, 13 relative position, 14 behind text and 15 anchor locked.
        // For example, v = 35 gives LayoutInCell true, HorizontalOrigin 1, VerticalOrigin 0 and
        // WrappingStyle 1.
        var v = reader.ReadUInt16();
        
        LayoutInCell = (v & 1) != 0;
        HorizontalOrigin = (WelriTec.Documents.HorizontalOrigin)((v & 6) >> 1);
        VerticalOrigin = (WelriTec.Documents.VerticalOrigin)((v & 24) >> 3);
        WrappingStyle = (WelriTec.Documents.TextWrappingStyle)((v & 480) >> 5);
        WrappingType = (WelriTec.Documents.TextWrappingType)((v & 7680) >> 9);
        UseRelativePosition = (v & 8192) != 0;
        BehindText = (v & 16384) != 0;
        AnchorLocked = (v & 32768) != 0;
        // The record stores "behind" as InFrontOfText plus the BehindText bit, so in memory it is
        // turned back into Behind.
        if (BehindText)
        {
            if (WrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText)
            {
                WrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind;
            }
        }

        ZIndex = reader.ReadInt32();
    }


    internal ShapeWrapping(ShapeBase shape)
    {
        Id = shape.Id;
        LayoutInCell = false;
        UseRelativePosition = false;
        var ve = ShapeGeometry.FromShape(shape);

        var v = (WelriTec.Documents.TextWrappingStyle)shape.GetShapeAttribute(4097);

        // Inline shapes get position 0,0 and a fixed set of origin, style and anchor values.
        if (v == WelriTec.Documents.TextWrappingStyle.Inline)
        {
            ve.Left = 0;
            ve.Top = 0;
            HorizontalOrigin = WelriTec.Documents.HorizontalOrigin.Column;
            VerticalOrigin = WelriTec.Documents.VerticalOrigin.Paragraph;
            WrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
            WrappingType = WelriTec.Documents.TextWrappingType.Both;
            BehindText = false;
            AnchorLocked = true;
        }
        else
        {
            HorizontalOrigin = shape.HorizontalOrigin;
            VerticalOrigin = shape.VerticalOrigin;
            // Origins above Column and Paragraph are clamped to those values.
            if (HorizontalOrigin > WelriTec.Documents.HorizontalOrigin.Column)
            {
                HorizontalOrigin = WelriTec.Documents.HorizontalOrigin.Column;
            }

            if (VerticalOrigin > WelriTec.Documents.VerticalOrigin.Paragraph)
            {
                VerticalOrigin = WelriTec.Documents.VerticalOrigin.Paragraph;
            }

            // This is the inverse of the reading constructor: Behind is stored as InFrontOfText,
            // and behind-ness travels in BehindText.
            WrappingStyle = v;
            if (v == WelriTec.Documents.TextWrappingStyle.Behind)
            {
                WrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
            }
            WrappingType = shape.TextWrappingType;
            BehindText = shape.BehindText;
            AnchorLocked = shape.AnchorLocked;
        }
        // Right and Bottom are edges rather than sizes. With 20 twips per point, Left 10 and Width
        // 5 give Left 200 and Right 300.
        Left = UnitConverter2.PointsToTwipsRounded(ve.Left);
        Top = UnitConverter2.PointsToTwipsRounded(ve.Top);
        Right = UnitConverter2.PointsToTwipsRounded(ve.Left + ve.Width);
        Bottom = UnitConverter2.PointsToTwipsRounded(ve.Top + ve.Height);
        ZIndex = 0;
    }

    void IBinaryWritable.Write(BinaryWriter writer)
    {
        writer.Write(Id);
        writer.Write(Left);
        writer.Write(Top);
        writer.Write(Right);
        writer.Write(Bottom);
        // This uses the same bit layout the reading constructor decodes. The cast keeps the low 16
        // bits.
        var v = 0;
        v |= LayoutInCell ? 1 : 0;
        v |= (int)HorizontalOrigin << 1;
        v |= (int)VerticalOrigin << 3;
        v |= (int)WrappingStyle << 5;
        v |= (int)WrappingType << 9;
        v |= UseRelativePosition ? 8192 : 0;
        v |= BehindText ? 16384 : 0;
        v |= AnchorLocked ? 32768 : 0;
        writer.Write((UInt16)v);
        writer.Write(ZIndex);
    }

    /// <summary>
    /// Bounds are always applied. The other attributes are set only when absent, and origins are
    /// left alone when skipOrigins is true.
    /// </summary>
    internal void ApplyToShape(ShapeBase shape, bool skipOrigins)
    {
        ShapeGeometry.ApplyBounds(shape, Left, Right, Top, Bottom);
        var v = shape.ShapePr;
        SetIfMissing(v, 4098, WrappingType);
        SetIfMissing(v, 4099, AnchorLocked);
        SetIfMissing(v, 954, BehindText);
        // The check uses the shape's behind-text attribute as it is after SetIfMissing, so an
        // existing value wins. The WrappingStyle field itself is changed here to match it.
        if (v.IsBehindText())
        {
            if (WrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText)
            {
                WrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind;
            }
        }
        else if (WrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind)
        {
            WrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
        }
        SetIfMissing(v, 4097, WrappingStyle);
        if (!skipOrigins)
        {
            SetIfMissing(v, 912, HorizontalOrigin);
            SetIfMissing(v, 914, VerticalOrigin);
        }
    }

    /// <summary>
    /// An attribute the shape already has is never overwritten.
    /// </summary>
    private static void SetIfMissing(ShapePropertyCollection properties, int key, object value)
    {
        if (!properties.HasAttr(key))
        {
            properties.SetAttr(key, value);
        }
    }
}
