/*
 * Writes bytes and integers to a wrapped stream most significant byte first, and exposes the
 * stream's position, length and seeking. The stream is closed on Dispose only when the writer owns
 * it.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

internal class BigEndianWriter : IDisposable
{
    private Stream stream;
    private bool ownsStream;
    /// <summary>
    /// Owns the stream by default, so disposing this writer closes the stream.
    /// </summary>
    public BigEndianWriter(Stream stream)
        : this(stream, true)
    {
    }
    public BigEndianWriter(Stream stream, bool ownsStream)
    {
        this.stream = stream;
        this.ownsStream = ownsStream;
    }
    [SpecialName]
    public long Position()
    {
        return stream.Position;
    }
    [SpecialName]
    public long Length()
    {
        return stream.Length;
    }
    [SpecialName]
    public bool EndOfStream()
    {
        // True once Position reaches Length. For an empty stream 0 > -1 holds, so it is true at
        // once.
        return Position() > Length() - 1L;
    }
    public void SeekTo(long offset)
    {
        stream.Seek(offset, SeekOrigin.Begin);
    }
    public void WriteByte(byte value)
    {
        stream.WriteByte(value);
    }
    public void WriteUInt16(ushort value)
    {
        // The high byte goes first: 0x1234 is written as 12 then 34.
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)value);
    }
    public void WriteUInt16Swapped(ushort value)
    {
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)value);
    }
    public void WriteByteValue(byte value)
    {
        stream.WriteByte(value);
    }
    public void WriteIntBytes(int count, int value)
    {
        // Writes the low count bytes of value, highest first. With count 3 and value 0x123456 it
        // writes 12 34 56; count 0 writes nothing.
        for (int i = count; i-- > 0; )
        {
            stream.WriteByte((byte)(value >> (8 * i)));
        }
    }
    public void WriteBytes(byte[] data)
    {
        stream.Write(data, 0, data.Length);
    }
    void IDisposable.Dispose()
    {
        if (ownsStream)
        {
            stream.Close();
        }
    }
}
