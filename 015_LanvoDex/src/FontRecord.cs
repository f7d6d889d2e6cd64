/*
 * Plain data record for one font's version, names, vertical metrics, character widths and bounding
 * values, with IsBold and IsItalic read from the low two bits of StyleFlags, so a value of 3 sets
 * both and 2 sets only italic.
 */
using System;

struct FontRecord
{
    public int Version;
    public bool IsFixedPitch;
    public bool IsSymbolic;
    public IntRectangle Header;
    public bool IsEmbedded;
    public float UnderlinePosition;
    public string FamilyName;
    public string StyleName;
    internal string FullName;
    public float Ascent;
    public float Descent,
           CapHeight,
           XHeight;
    public float Leading,
           ItalicAngle,
           StemWidth;

    public ushort UnitsPerEm;
    public short WeightClass;

    public int[] Widths;

    public int StyleFlags;
    public float MinX, MinY;
    public bool IsItalic
    {
        get { return (StyleFlags & 2) != 0; }
    }
    public bool IsBold
    {
        get { return (StyleFlags & 1) != 0; }
    }
}
