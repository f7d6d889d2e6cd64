/*
 * COM-visible width and height, each marshalled as a 32-bit integer.
 */
using System.Runtime.InteropServices;

[ComVisible(true)]
internal struct SizePair
{
    [MarshalAs(UnmanagedType.I4)] public int Width;
    [MarshalAs(UnmanagedType.I4)] public int Height;
}
