/*
 * Holds a fixed 26-byte shape anchor record: a shape id, four edge coordinates, a 16-bit packed
 * flag word and a z-index. One constructor decodes it from a BinaryReader, and the other builds it
 * from a ShapeBase for writing through IBinarySerializable.WriteTo. ApplyToShape copies a decoded
 * anchor back onto a shape without overwriting attributes the shape already has. Behind-text
 * wrapping is stored as InFrontOfText plus the BehindText bit, and it is rebuilt from that bit on
 * read and on apply.
 */
using System.IO;
using WelriTec.Documents;
using WelriTec.Fields.Shape;

/// <summary>
/// Привязка плавающего шейпа в двоичном документе.
/// </summary>
internal class ShapeAnchor : IBinarySerializable
{
    /// <summary>
    /// Five Int32 values, one UInt16 flag word and one Int32: 20 + 2 + 4 = 26 bytes.
    /// </summary>
    internal const int RecordSize = 26;

    internal int ShapeId;
    internal int Left;
    internal int Top;
    internal int Right;
    internal int Bottom;
    internal bool IsLayoutEnabled;
    internal HorizontalOrigin HorizontalOrigin;
    internal VerticalOrigin VerticalOrigin;
    internal TextWrappingStyle TextWrapping;
    internal TextWrappingType WrappingType;
    internal bool AllowOverlap;
    internal bool BehindText;
    internal bool AnchorLocked;
    internal int ZIndex;
    internal static bool IsInitialized;

    /// <summary>
    /// Конструктор для декодирования.
    /// </summary>
    /// <param name="reader">BinaryReader, откуда черпать данные.</param>
    internal ShapeAnchor( BinaryReader reader )
    {
        ShapeId = reader.ReadInt32();
        Left = reader.ReadInt32();
        Top = reader.ReadInt32();
        Right = reader.ReadInt32();
        Bottom = reader.ReadInt32();

        // Bit 0 is layout, bits 1–2 horizontal origin, bits 3–4 vertical origin, bits 5–8
        // wrapping, bits 9–12 wrapping type, bit 13 overlap, bit 14 behind text and bit 15 locked.
        // For example, flags 67 gives layout on, horizontal origin 1, vertical origin 0 and
        // wrapping 2.
        int flags = reader.ReadUInt16();
        IsLayoutEnabled = (flags & 1) != 0;
        HorizontalOrigin = (HorizontalOrigin)((flags & 6) >> 1);
        VerticalOrigin = (VerticalOrigin)((flags & 24) >> 3);
        TextWrapping = (TextWrappingStyle)((flags & 480) >> 5);
        WrappingType = (TextWrappingType)((flags & 7680) >> 9);
        AllowOverlap = (flags & 8192) != 0;
        BehindText = (flags & 16384) != 0;
        AnchorLocked = (flags & 32768) != 0;

        // Undoes the write-side mapping in the other constructor, where Behind is encoded as
        // InFrontOfText.
        if (BehindText && TextWrapping == TextWrappingStyle.InFrontOfText)
        {
            TextWrapping = TextWrappingStyle.Behind;
        }

        ZIndex = reader.ReadInt32();
    }

    /// <summary>
    /// Конструктор для кодирования шейпа.
    /// </summary>
    /// <param name="shape">Шейп, привязку которого нужно получить.</param>
    internal ShapeAnchor( ShapeBase shape )
    {
        ShapeId = shape.Id;
        IsLayoutEnabled = false;
        AllowOverlap = false;

        ShapeGeometry geometry = ShapeGeometry.FromShape(shape);
        TextWrappingStyle wrapping = (TextWrappingStyle)shape.GetShapeAttribute(4097);

        // Inline shapes get a zero offset and fixed origin, wrapping and lock values instead of
        // the shape's own.
        if (wrapping == TextWrappingStyle.Inline)
        {
            geometry.Left = 0d;
            geometry.Top = 0d;
            HorizontalOrigin = HorizontalOrigin.Column;
            VerticalOrigin = VerticalOrigin.Paragraph;
            TextWrapping = TextWrappingStyle.InFrontOfText;
            WrappingType = TextWrappingType.Both;
            BehindText = false;
            AnchorLocked = true;
        }
        else
        {
            HorizontalOrigin = shape.HorizontalOrigin;
            VerticalOrigin = shape.VerticalOrigin;

            // Origins beyond Column and Paragraph are clamped down to them before encoding.
            if (HorizontalOrigin > HorizontalOrigin.Column)
            {
                HorizontalOrigin = HorizontalOrigin.Column;
            }

            if (VerticalOrigin > VerticalOrigin.Paragraph)
            {
                VerticalOrigin = VerticalOrigin.Paragraph;
            }

            TextWrapping = wrapping == TextWrappingStyle.Behind ? TextWrappingStyle.InFrontOfText : wrapping;
            WrappingType = shape.TextWrappingType;
            BehindText = shape.BehindText;
            AnchorLocked = shape.AnchorLocked;
        }

        // Each edge is rounded on its own from position plus size, so Right minus Left can differ
        // from the rounded width.
        Left = UnitConverter.TwentiethPointsRounded(geometry.Left);
        Top = UnitConverter.TwentiethPointsRounded(geometry.Top);
        Right = UnitConverter.TwentiethPointsRounded(geometry.Left + geometry.Width);
        Bottom = UnitConverter.TwentiethPointsRounded(geometry.Top + geometry.Height);
        ZIndex = 0;
    }

    void IBinarySerializable.WriteTo( BinaryWriter writer )
    {
        writer.Write(ShapeId);
        writer.Write(Left);
        writer.Write(Top);
        writer.Write(Right);
        writer.Write(Bottom);

        // Values are shifted without masking, so each must already fit the field width that the
        // reading constructor decodes.
        int flags = 0;
        flags |= IsLayoutEnabled ? 1 : 0;
        flags |= (int)HorizontalOrigin << 1;
        flags |= (int)VerticalOrigin << 3;
        flags |= (int)TextWrapping << 5;
        flags |= (int)WrappingType << 9;
        flags |= AllowOverlap ? 8192 : 0;
        flags |= BehindText ? 16384 : 0;
        flags |= AnchorLocked ? 32768 : 0;

        writer.Write((ushort)flags);
        writer.Write(ZIndex);
    }

    /// <summary>
    /// Применяет привязку к шейпу.
    /// </summary>
    /// <param name="shape">Шейп.</param>
    /// <param name="keepOrigin">Не задавать начало отсчёта позиции.</param>
    internal void ApplyToShape( ShapeBase shape, bool keepOrigin )
    {
        // Bounds are always applied; the attributes below are set only when the shape lacks the
        // key.
        ShapeGeometry.ApplyBounds(shape, Left, Right, Top, Bottom);
        ShapeAttributes properties = shape.ShapePr;
        SetAttrIfMissing(properties, 4098, WrappingType);
        SetAttrIfMissing(properties, 4099, AnchorLocked);
        SetAttrIfMissing(properties, 954, BehindText);

        // Runs after key 954 is set, so the check sees the shape's own value if it had one and
        // otherwise the anchor's BehindText. It changes the anchor's own TextWrapping field before
        // that field is stored under 4097.
        if (!properties.GetFlag954() && TextWrapping == TextWrappingStyle.Behind)
        {
            TextWrapping = TextWrappingStyle.InFrontOfText;
        }

        if (properties.GetFlag954() && TextWrapping == TextWrappingStyle.InFrontOfText)
        {
            TextWrapping = TextWrappingStyle.Behind;
        }

        SetAttrIfMissing(properties, 4097, TextWrapping);

        // With keepOrigin the origin keys are left untouched even if missing.
        if (!keepOrigin)
        {
            SetAttrIfMissing(properties, 912, HorizontalOrigin);
            SetAttrIfMissing(properties, 914, VerticalOrigin);
        }
    }

    private static void SetAttrIfMissing( ShapeAttributes properties, int key, object value )
    {
        if (!properties.HasKey(key))
        {
            properties.SetAttr(key, value);
        }
    }
}
