/*
 * Writes bytes, 16-bit values and variable-width integers to a wrapped stream, high byte first,
 * and exposes the stream's position and length. Disposing closes the stream only when this writer
 * owns it.
 */
using LanvoDex.Graphics;
using System;
using System.Runtime.CompilerServices;

internal class BinaryStreamWriter : IDisposable
{
    private System.IO.Stream stream;
    private bool ownsStream;
    /// <summary>
    /// Defaults to owning the stream, so disposal closes it.
    /// </summary>
    public BinaryStreamWriter(System.IO.Stream stream)
        : this(stream, true)
    {
    }
    public BinaryStreamWriter(System.IO.Stream stream, bool ownsStream)
    {
        this.stream = stream;
        this.ownsStream = ownsStream;
    }
    public long Position { get { return stream.Position; } }
    public long Length { get { return stream.Length; } }
    /// <summary>
    /// True once Position reaches or passes Length, e.g. Position 10 with Length 10.
    /// </summary>
    public bool AtEnd { get { return Position > Length - 1; } }

    public void Seek(long position)
    {
        stream.Seek(position, System.IO.SeekOrigin.Begin);
    }

    public void WriteByte(byte value)
    {
        stream.WriteByte(value);
    }

    public void WriteUInt16(ushort value)
    {
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)(value));
    }


    public void WriteUInt16BigEndian(ushort value)
    {
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)(value));
    }

    public void WriteRawByte(byte value)
    {
        stream.WriteByte(value);
    }

    /// <summary>
    /// Writes the low byteCount bytes of value, high byte first: byteCount 3 with 0x010203 gives 01
    /// 02 03, and a byteCount of zero or less writes nothing.
    /// </summary>
    public void WriteTruncated(int byteCount, int value)
    {
        int count = byteCount;
        while (count-- > 0)
        {
            stream.WriteByte((byte)(value >> 8 * count));
        }
    }

    public void WriteBytes(byte[] data)
    {
        stream.Write(data, 0, data.Length);
    }

    #region IDisposable Members

    void IDisposable.Dispose()
    {
        if (ownsStream)
        {
            stream.Close();
        }
    }

    #endregion
}
