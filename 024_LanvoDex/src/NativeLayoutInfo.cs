/*
 * Flat record of int, uint, short and byte fields. Structs default to sequential layout, so the
 * field order and types fix the marshaled layout, and reordering or retyping a field changes it.
 */
using LanvoDex.Native;

using System;


using System.Runtime.InteropServices;


internal struct NativeLayoutInfo
{
    public int Height;

    public uint Flags;

    public short Weight;

    public short Style;

    public int Ascent;

    public int Descent;

    public int Leading;

    public short Kerning;

    public short Padding;

    /// <summary>
    /// Marshaled inline as 32 ints, a 128-byte block.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public int[] Reserved;

    public int Width;

    public int Advance;

    public int Baseline;

    public short Charset;

    public byte Quality;

    public byte PitchFamily;

    public short Spacing;

    public short Scale;

    public short Rotation;

    public short Stretch;

    public short Tracking;

    public short Thickness;

    public short Slant;

    public short Decoration;
}
