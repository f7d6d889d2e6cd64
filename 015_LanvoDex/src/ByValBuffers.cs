/*
 * Groups four fixed-length arrays for interop marshaling, laid inline in this order: 2 UInt32
 * values, 4 UInt32 values, 64 bytes and 16 bytes.
 */
using System;
using System.Runtime.InteropServices;

internal struct ByValBuffers
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public UInt32[] Words;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public UInt32[] Quads;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
    public Byte[] Bytes64;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public Byte[] Bytes16;
}
