/*
 * Plain value types that group fields with no methods or checks. Each is copied whole on
 * assignment or when passed, but array and string fields are references, so the copies share them.
 * With no StructLayout attribute, C# lays structs out sequentially, which matters only for
 * WindowsLogFont, the one struct here with a marshaling attribute.
 */
using System;
using System.Runtime.InteropServices;

internal struct WeightedLabel
{
    internal string Key;
    internal string Label;
    internal double Weight;
}

internal struct RectangleHolder
{
    public IntRectangle Content;
}

internal struct RgbaColor
{
    public byte Red;
    public byte Green;
    public byte Blue;
    public byte Alpha;
}

/// <summary>
/// Copying this struct copies the seven ushort scalars but not the five arrays, so both copies
/// point at the same Offsets, Widths, Heights, Advances and Kerning. In default(FontHeaderTable)
/// all five arrays are null.
/// </summary>
internal struct FontHeaderTable
{
    public ushort Version;
    public ushort Revision;
    public ushort Flags;
    public ushort UnitsPerEm;
    public ushort Created;
    public ushort Modified;
    public ushort MinX;
    public ushort[] Offsets;
    public ushort MacStyle;
    public ushort[] Widths;
    public ushort[] Heights;
    public ushort[] Advances;
    public ushort[] Kerning;
}

internal struct UIntTable
{
    public uint[] Entries;
}

internal struct ShortTriple
{
    public short First;
    public short Second;
    public short Third;
}

internal struct SizeHolder
{
    public IntSize Size;
}

internal struct IndexedPointer
{
    public int Index;
    /// <summary>
    /// IntPtr is 4 bytes in a 32-bit process and 8 bytes in a 64-bit one, so the size of this
    /// struct depends on the process.
    /// </summary>
    public IntPtr Pointer;
}

internal struct FileHeaderInfo
{
    public long CreatedTicks;
    public long ModifiedTicks;
    public uint Size;
    public uint Checksum;
    public float Scale;
    public float Ratio;
    public short Major;
    public short Minor;
    public ushort Revision;
    public short OffsetX;
    public short OffsetY;
    public ushort Padding;
    public ushort Reserved;
    public ushort Marker;
    public short Left;
    public short Top;
    public short Right;
}

internal struct WindowsLogFont
{
    public int Height;
    public uint Width;
    public uint Escapement;
    public int Orientation;
    public int Weight;
    public int ItalicFlag;
    public byte UnderlineFlag;
    public byte StrikeOutFlag;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public char[] FaceName;
    public short Charset;
    public short OutPrecision;
    public int ClipPrecision;
    public uint Quality;
    public uint PitchAndFamily;
    public short Reserved;
    public short Spare;
    public byte ReservedFlagA;
    public byte ReservedFlagB;
    public byte ExtraFlagA;
    public byte ExtraFlagB;
}

internal struct ByteQuad
{
    public byte A;
    public byte B;
    public byte C;
    public byte D;
}
