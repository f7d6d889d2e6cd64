/*
 * Fixed-layout struct for native interop that marshals inline arrays of 2 uints, 4 uints, 64 bytes
 * and 16 bytes, in declaration order.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct CipherHeader
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public uint[] Count;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public uint[] Keys;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
    public byte[] Buffer;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[] Iv;
}
