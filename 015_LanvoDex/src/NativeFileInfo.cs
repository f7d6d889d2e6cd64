/*
 * Value struct of mixed integers, shorts and bytes around a fixed-length char array.
 */
using System.Runtime.InteropServices;

internal struct NativeFileInfo
{
    public int Id;
    public uint Value1;
    public uint Value2;
    public int Value3;
    public int Value4;
    public int Value5;
    public byte Byte1;
    public byte Byte2;
    /// <summary>
    /// ByValArray with SizeConst 32 marshals the name as 32 chars stored inline in the native
    /// struct, not as a pointer.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] public char[] Name;
    public short Short1;
    public short Short2;
    public int Value6;
    public uint Value7;
    public uint Value8;
    public short Short3;
    public short Short4;
    public byte Byte3;
    public byte Byte4;
    public byte Byte5;
    public byte Byte6;
}
