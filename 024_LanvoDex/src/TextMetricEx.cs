/*
 * Holds text metrics laid out for interop marshaling. Having no StructLayout attribute, the struct
 * uses C#'s default sequential layout, so the field order here is the marshaled order and must not
 * be rearranged.
 */
using System;
using System.Runtime.InteropServices;

internal struct TextMetricEx
{
    public int Height;

    public uint Flags;

    public uint Weight;

    public int Ascent;

    public int Descent;

    public int AveCharWidth;

    public byte Italic;

    public byte Underlined;

    /// <summary>
    /// Marshals inline, and the native size reserves room for 32 characters whatever the managed
    /// array's length.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public char[] FaceName;

    public short FirstChar;

    public short LastChar;

    public int MaxCharWidth;

    public uint Overhang;

    public uint DigitizedAspect;

    public short Escapement;

    public short Orientation;

    public byte DefaultChar;

    public byte BreakChar;

    public byte PitchAndFamily;

    public byte CharSet;
}
