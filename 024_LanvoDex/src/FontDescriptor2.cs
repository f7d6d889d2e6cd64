/*
 * Holds a font's descriptive metrics, style flags and per-character width data as plain public
 * fields. IsSerif and IsFixedPitch are not stored; each is derived from one bit of Flags.
 */
using System;

internal struct FontDescriptor2
{
    public int Weight;

    public bool IsBold;

    public bool IsItalic;

    public RectangleConverter BoundingBox;

    public bool IsEmbedded;

    public float Ascent;

    public string FontName;

    public string FontFamily;

    internal string FontStretch;

    public float Descent;

    public float CapHeight;

    public float ItalicAngle;

    public float StemVertical;

    public float StemHorizontal;

    public float AverageWidth;

    public float MaxWidth;

    public ushort FirstChar;

    public short MissingWidth;

    public int[] Widths;

    public int Flags;

    public float Leading;

    public float XHeight;

    public bool IsSerif
    {
        get
        {
            // Tests the bit with value 2, so Flags = 3 gives IsSerif true and Flags = 1 gives
            // false.
            return (Flags & 2) != 0;
        }
    }

    public bool IsFixedPitch
    {
        get
        {
            // Tests the bit with value 1, so Flags = 2 gives IsFixedPitch false while IsSerif is
            // true.
            return (Flags & 1) != 0;
        }
    }
}
