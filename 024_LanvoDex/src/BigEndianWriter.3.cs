/*
 * Serializes values in big-endian order into a byte array whose size is fixed by the constructor.
 * Every public Write funnels into the private byte-array Write, which copies at writeOffset and
 * then advances it, so WriteOffset is the number of bytes written so far and Buffer holds them.
 */
using System;
using System.Text;

using LanvoDex.Actions;

internal class BigEndianWriter
{
    internal const int Int32Bytes = 4;
    internal const int Int16Bytes = 2;
    internal const int Int64Bytes = 8;
    private const float FixedScale = 0x4000;
    private readonly Encoding encoding;
    private byte[] buffer;
    private int writeOffset;

    public byte[] Buffer
    {
        get
        {
            return buffer;
        }
    }

    public int WriteOffset
    {
        get
        {
            return writeOffset;
        }
    }

    /// <summary>
    /// The buffer never grows; a write that would run past size makes Array.Copy throw before
    /// writeOffset moves.
    /// </summary>
    public BigEndianWriter(int size)
    {
        encoding = Encoding.GetEncoding(PdfNamedAction.b("", 17));
        buffer = new byte[size];
    }

    public void Write(short value)
    {
        // BitConverter yields host byte order, and reversing it gives big-endian on a
        // little-endian host, so the short 258 is written as 01 02.
        byte[] a = BitConverter.GetBytes(value);
        Array.Reverse(a);
        Write(a);
    }

    public void Write(ushort value)
    {
        byte[] a = BitConverter.GetBytes(value);
        Array.Reverse(a);
        Write(a);
    }

    public void Write(int value)
    {
        byte[] a = BitConverter.GetBytes(value);
        Array.Reverse(a);
        Write(a);
    }

    public void Write(uint value)
    {
        byte[] a = BitConverter.GetBytes(value);
        Array.Reverse(a);
        Write(a);
    }

    public void Write(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        // The encoded bytes are written with no length prefix or terminator, so nothing in the
        // buffer marks where the string ends.
        byte[] a = encoding.GetBytes(value);
        Write(a);
    }

    public void WriteBytes(byte[] value)
    {
        Write(value);
    }

    private void Write(byte[] value)
    {
        int a = 8;
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", a));
        }
        Array.Copy(value, 0, buffer, writeOffset, value.Length);
        // The offset advances only after a successful copy, so the next value starts right after
        // this one.
        writeOffset += value.Length;
    }
}
