/*
 * Describes a layout for marshaling: an origin rectangle, unsigned width and height, and two
 * arrays marshaled as pointers, one of offsets and one of ShortPoint entries.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal struct LayoutHeader
{
    public IntRectangle Origin;
    public uint Width;
    public uint Height;

    [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysUInt)]
    public uint[] Offsets;

    [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct, SizeParamIndex = 1)]
    public ShortPoint[] Entries;
}
