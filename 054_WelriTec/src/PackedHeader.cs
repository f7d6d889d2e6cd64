/*
 * A four-byte record header that is read from and written to a byte array at a given offset. The
 * fourth byte packs a record version in bits 0–4 and a container flag in bit 5, and both setters
 * keep bits 6 and 7 unchanged.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
[CLSCompliant(false)]
internal class PackedHeader : BinaryCodec
{
    private byte firstByte;

    private byte secondByte;

    private byte thirdByte;

    private byte fourthByte;

    public PackedHeader(byte[] data, int offset)
    {
        __n6b86b273ff34fce19d6b804e(data, offset);
    }

    public PackedHeader()
    {
    }

    public byte FirstByte
    {
        get { return firstByte; }
        set { firstByte = value; }
    }

    public byte SecondByte
    {
        get { return secondByte; }
        set { secondByte = value; }
    }

    public byte RecordVersion
    {
        // Example: a fourthByte of 42 (binary 101010) gives version 10 and IsContainer true.
        get { return (byte)(fourthByte & 31); }
        set
        {
            byte b = value;
            // Bits 5–7 are kept and the value is added rather than ORed, so it must be at most 31
            // or it spills into the flag bits.
            fourthByte &= 224;
            fourthByte += b;
        }
    }

    public bool IsContainer
    {
        get { return ((byte)(fourthByte & 32) >> 5 == 1);}
        set
        {
            byte b = value ? (byte)1 : (byte)0;
            // Clears bit 5, then adds 32 or 0.
            fourthByte &= 223;
            b <<= 5;
            fourthByte += b;
        }
    }

    public byte ThirdByte
    {
        get { return thirdByte; }
        set { thirdByte = value; }
    }

    public bool IsEmpty
    {
        // A first byte of 255 marks the header as empty.
        get { return (firstByte == 255); }
    }

    internal byte FourthByte
    {
        get { return fourthByte; }
        set { fourthByte = value; }
    }

    internal override int GetSize()
    {
        return 4;
    }

    /// <summary>
    /// data must hold at least offset + 4 bytes, and WriteFields has the same requirement.
    /// </summary>
    internal override void ReadFields(byte[] data, int offset)
    {
        firstByte = data[offset];
        secondByte = data[offset + 1];
        thirdByte = data[offset + 2];
        fourthByte = data[offset + 3];
    }

    internal override int WriteFields(byte[] data, int offset)
    {
        data[offset] = firstByte;
        data[offset + 1] = secondByte;
        data[offset + 2] = thirdByte;
        data[offset + 3] = fourthByte;
        return 4;
    }
}
