/*
 * Pairs a 32-bit offset and length with an unmanaged data pointer.
 */
using System;

[CLSCompliant(false)]
internal struct ExtentInfo
{
    public uint Offset;
    public uint Length;
    public IntPtr Data;
}
