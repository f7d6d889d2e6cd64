using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal abstract class RecordBase
{
    public const int ChunkHeaderSize = 0x0004;
    public const int ChunkSize = 0x0200;

    #region 库

    internal abstract void Serialize(byte[] pData, int pOffset);
    internal abstract Int32 Parse(byte[] pData, int pOffset);
    internal abstract Int32 Size { get; }
    internal static Int16 ReadInt16(byte[] pData, ref int pOffset)
    {
        Int16 value = BitConverter.ToInt16(pData, pOffset);
        pOffset += 2;
        return value;
    }
    internal static Int32 ReadInt32(byte[] pData, ref int pOffset)
    {
        Int32 value = BitConverter.ToInt32(pData, pOffset);
        pOffset += 4;
        return value;
    }
    internal static Int64 ReadInt64(byte[] pData, ref int pOffset)
    {
        Int64 value = BitConverter.ToInt64(pData, pOffset);
        pOffset += 8;
        return value;
    }
    internal static UInt16 ReadUInt16(byte[] pData, ref int pOffset)
    {
        UInt16 value = BitConverter.ToUInt16(pData, pOffset);
        pOffset += 2;
        return value;
    }
    internal static UInt32 ReadUInt32(byte[] pData, ref int pOffset)
    {
        UInt32 value = BitConverter.ToUInt32(pData, pOffset);
        pOffset += 4;
        return value;
    }
    internal static byte[] ReadBytes(byte[] pData, Int32 cb, ref int pOffset)
    {
        byte[] result = new byte[cb];
        Buffer.BlockCopy(pData, pOffset, result, 0, cb);
        pOffset += cb;
        return result;
    }
    internal static void Write(byte[] pData, ref int pOffset, Int16 value)
    {
        byte[] data = BitConverter.GetBytes(value);
        Write(pData, ref pOffset, data);
    }
    internal static void Write(byte[] pData, ref int pOffset, UInt16 value)
    {
        byte[] data = BitConverter.GetBytes(value);
        Write(pData, ref pOffset, data);
    }
    internal static void Write(byte[] pData, ref int pOffset, Int32 value)
    {
        byte[] data = BitConverter.GetBytes(value);
        Write(pData, ref pOffset, data);
    }
    internal static void Write(byte[] pData, ref int pOffset, Int64 value)
    {
        byte[] data = BitConverter.GetBytes(value);
        Write(pData, ref pOffset, data);
    }
    internal static void Write(byte[] pData, ref int pOffset, UInt32 value)
    {
        byte[] data = BitConverter.GetBytes(value);
        Write(pData, ref pOffset, data);
    }
    internal static void Write(byte[] pData, ref int pOffset, byte[] value)
    {
        int cb = value.Length;
        Buffer.BlockCopy(value, 0, pData, pOffset, cb);
        pOffset += cb;
    }
    #endregion

}
