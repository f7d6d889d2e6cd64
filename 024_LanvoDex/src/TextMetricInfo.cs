/*
 * Holds text metrics in the default sequential layout, so the field order is the native order.
 * Unlike TextMetricEx, FaceName here is an int array.
 */
using System.Runtime.InteropServices;

internal struct TextMetricInfo
{
    public int Height;

    public uint Weight;

    public short Italic;

    public short Underlined;

    public int Ascent;

    public int Descent;

    public int InternalLeading;

    public short Overhang;

    public short Struck;

    /// <summary>
    /// Marshals inline as 32 ints, 128 bytes within the struct, rather than as a pointer.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public int[] FaceName;

    public int ExternalLeading;

    public int AveCharWidth;

    public int MaxCharWidth;

    public short FirstChar;

    public byte PitchFamily;

    public byte CharSetValue;

    public short LastChar;

    public short DefaultChar;

    public short BreakChar;

    public short DigitizedAspectX;

    public short DigitizedAspectY;

    public short Orientation;

    public short Escapement;

    public short Reserved;
}
