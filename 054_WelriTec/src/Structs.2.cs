/*
 * Declares value types made only of fields, with no methods, so callers read and write the fields
 * directly and each assignment copies the whole struct. C# structs default to sequential layout,
 * so field order sets the memory layout wherever these structs are marshaled.
 */
using System;
using System.Runtime.InteropServices;

internal struct ParagraphSpacingData {
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
    public int Height;
    public int Weight;
    public int Depth;
    public int Flags;
    public int Index;
    public int Offset;
    public int Size;
    public byte Alpha;
    public byte Red;
    public byte Green;
    public byte Blue;
    public byte Style;
    public byte Mode;
    public byte Tag;
    public byte Reserved1;
    public byte Reserved2;
}

internal struct NamedResource {
    private ushort kind;
    private ushort flags;
    private uint id;
    /// <summary>
    /// When marshaled, name travels as a pointer to a null-terminated UTF-16 string rather than as
    /// characters inside the struct.
    /// </summary>
    [MarshalAs(UnmanagedType.LPWStr)]
    private string name;
}

internal struct TabStopInfo {
    public ImageStyle StyleId;
    public IntPtr Handle;
    public Usage Owner;
    public int Count;
    public Options Options;
}

[CLSCompliant(false)]
internal struct ColorTriple {
    public int Red;
    public int Green;
    public int Blue;
}

internal struct PaddingBytes {
    public byte Segment1;
    public byte Segment2;
    public byte Segment3;
    public byte Segment4;
    public byte Segment5;
    public byte Segment6;
    public byte Segment7;
    public byte Segment8;
    public byte Segment9;
    public byte Segment10;
}
