/*
 * Base for binary records that either keep their data as raw bytes or override Parse, Serialize
 * and Size. It also provides static helpers that read and write integers and byte runs at a
 * running offset. Each helper advances the offset by the number of bytes it handles, so
 * consecutive calls walk through a buffer field by field.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
internal abstract class RecordBase
{
    public const int ChunkHeaderSize = 0x0004;
    public const int ChunkSize = 0x0200;

    #region 库

    // Declared data length and data of a record that keeps its data as raw bytes: the defaults of Parse, Serialize
    // and Size for the subclasses that do not override them (StyleRecord5 and ProtectionRecord name theirs otherwise).
    private short m_length;
    internal byte[] emd;

    internal void emh(short length)
    {
        m_length = length;
    }

    internal short emg()
    {
        return m_length;
    }

    internal virtual void Serialize(byte[] pData, int pOffset)
    {
        // A record with no data assigned or parsed writes nothing.
        if (emd != null)
        {
            Array.Copy(emd, 0, pData, pOffset, emd.Length);
        }
    }

    internal virtual Int32 Parse(byte[] pData, int pOffset)
    {
        // emh must set the length first; Parse copies exactly that many bytes from pOffset and
        // returns the count consumed, so a length of zero yields an empty array.
        emd = new byte[emg()];
        Array.Copy(pData, pOffset, emd, 0, emd.Length);
        return emd.Length;
    }

    internal virtual Int32 Size
    {
        // Reports 0 until data has been parsed or assigned.
        get { return emd == null ? 0 : emd.Length; }
    }
    internal static Int16 ReadInt16(byte[] pData, ref int pOffset)
    {
        // BitConverter uses the machine's byte order and throws if fewer than two bytes remain
        // after pOffset.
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
        // The cb bytes go into a fresh array, so later changes to pData do not affect the result.
        Buffer.BlockCopy(pData, pOffset, result, 0, cb);
        pOffset += cb;
        return result;
    }
    internal static void Write(byte[] pData, ref int pOffset, Int16 value)
    {
        // Each numeric overload converts the value with BitConverter and passes the bytes to the
        // byte-array Write, which advances pOffset by their count; an Int32 moves it by 4.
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
        // pData needs room for value.Length bytes from pOffset; otherwise BlockCopy throws before
        // pOffset changes.
        Buffer.BlockCopy(value, 0, pData, pOffset, cb);
        pOffset += cb;
    }
    #endregion

}
