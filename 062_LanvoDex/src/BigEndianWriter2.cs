using System;
using System.IO;
using System.Text;

/// <summary>
/// Writes values to a stream most significant byte first. Disposing closes the stream only when the
/// writer owns it.
/// </summary>
internal partial class BigEndianWriter2 : IDisposable
{
    private Stream stream;

    private bool ownsStream;

    /// <summary>
    /// Defaults to owning the stream, so disposing this writer also closes the stream.
    /// </summary>
    public BigEndianWriter2(Stream stream)
        : this(stream, true)
    {
    }

    public BigEndianWriter2(Stream stream, bool ownsStream)
    {
        this.stream = stream;
        this.ownsStream = ownsStream;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public long Position()
    {
        return stream.Position;
    }

    /// <summary>
    /// Moves the underlying stream directly, so later writes start at the new offset.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Position(long value)
    {
        stream.Position = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public long Length()
    {
        return stream.Length;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool AtEnd()
    {
        // True once Position reaches Length. With Length 10, positions 0 to 9 are false and 10 or
        // beyond is true.
        return Position() > Length() - 1L;
    }

    /// <summary>Seeks the specified offset.</summary>
    /// <param name="offset">The offset from the beginning of the stream.</param>
    public void SeekTo(long offset)
    {
        stream.Seek(offset, SeekOrigin.Begin);
    }

    /// <summary>Writes a byte.</summary>
    /// <param name="value">The value.</param>
    public void WriteByte(byte value)
    {
        stream.WriteByte(value);
    }

    /// <summary>Writes a byte.</summary>
    /// <param name="value">The value.</param>
    public void Write(byte value)
    {
        WriteByte(value);
    }

    /// <summary>Writes the value.</summary>
    /// <param name="value">The value.</param>
    public void Write(byte[] value)
    {
        stream.Write(value, 0, value.Length);
    }

    /// <summary>Writes the specified bytes.</summary>
    /// <param name="bytes">The bytes.</param>
    /// <param name="length">The length to write.</param>
    public void Write(byte[] bytes, int length)
    {
        stream.Write(bytes, 0, length);
    }

    /// <summary>Writes a string in ascii.</summary>
    /// <param name="value">The value.</param>
    /// <returns>The size written.</returns>
    public int WriteAscii(string value)
    {
        // Characters outside ASCII are replaced by the encoder, one byte each, so the returned
        // count equals the string length.
        byte[] array = Encoding.ASCII.GetBytes(value);
        stream.Write(array, 0, array.Length);
        return array.Length;
    }

    public int WriteString(string value, string encodingName)
    {
        // The count returned is in bytes, which can exceed the character count for multi-byte
        // encodings.
        byte[] array = Encoding.GetEncoding(encodingName).GetBytes(value);
        stream.Write(array, 0, array.Length);
        return array.Length;
    }

    /// <summary>Writes the int16.</summary>
    /// <param name="value">The value.</param>
    /// <returns>The size written.</returns>
    public int WriteInt16(short value)
    {
        // Casting to uint before the shift and to byte after keeps only the wanted 8 bits; 0x1234
        // is written as 12 34.
        stream.WriteByte((byte)((uint)value >> 8));
        stream.WriteByte((byte)value);
        return 2;
    }

    /// <summary>Writes the uint16.</summary>
    /// <param name="value">The value.</param>
    /// <returns>The size written.</returns>
    public int WriteUInt16(ushort value)
    {
        stream.WriteByte((byte)((uint)value >> 8));
        stream.WriteByte((byte)value);
        return 2;
    }

    /// <summary>Writes the int32.</summary>
    /// <param name="value">The value.</param>
    /// <returns>The size written.</returns>
    public int WriteInt32(int value)
    {
        stream.WriteByte((byte)((uint)value >> 24));
        stream.WriteByte((byte)((uint)value >> 16));
        stream.WriteByte((byte)((uint)value >> 8));
        stream.WriteByte((byte)value);
        return 4;
    }

    /// <summary>Writes the uint32.</summary>
    /// <param name="value">The value.</param>
    /// <returns>The size written.</returns>
    public int WriteUInt32(uint value)
    {
        // Widening to long keeps the shift free of sign bits; 0x01020304 is written as 01 02 03
        // 04.
        stream.WriteByte((byte)((long)value >> 24));
        stream.WriteByte((byte)((long)value >> 16));
        stream.WriteByte((byte)((long)value >> 8));
        stream.WriteByte((byte)value);
        return 4;
    }

    /// <summary>Writes the int64.</summary>
    /// <param name="value">The value.</param>
    /// <returns>The size written.</returns>
    public int WriteInt64(long value)
    {
        stream.WriteByte((byte)(value >> 56));
        stream.WriteByte((byte)(value >> 48));
        stream.WriteByte((byte)(value >> 40));
        stream.WriteByte((byte)(value >> 32));
        stream.WriteByte((byte)(value >> 24));
        stream.WriteByte((byte)(value >> 16));
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)value);
        return 8;
    }

    /// <summary>Writes the Fixed.</summary>
    /// <param name="value">The value.</param>
    public int WriteFixed(float value)
    {
        // The integer part is written first, then the fraction scaled by 65536. For 1.5 that is
        // 0x0001 followed by 0x8000.
        WriteInt16((short)value);
        WriteInt16((short)((value - (short)value) * 65536f));
        return 4;
    }

    public int WriteF2Dot14(double value)
    {
        // Scales by 2^14 and rounds, so 1.5 becomes 24576, written as 60 00.
        WriteInt16((short)Math.Round(value * 16384.0));
        return 2;
    }

    /// <summary>Writes the specified time.</summary>
    /// <param name="time">The time.</param>
    /// <returns>The size written.</returns>
    internal int WriteMacDate(DateTime time)
    {
        DateTime dateTime = new DateTime(1904, 1, 1);
        // Counts seconds since the Mac epoch built on the line above. Dates before that epoch give
        // a negative count.
        double num = (time - dateTime).TotalSeconds;
        // The long cast drops fractional seconds by truncating toward zero.
        WriteInt64((long)num);
        return 8;
    }

    internal int WriteInt16Value(short value)
    {
        return WriteInt16(value);
    }

    internal int WriteUInt16Value(ushort value)
    {
        return WriteUInt16(value);
    }

    /// <summary>
    /// Leaves a caller-owned stream open so that the caller can keep using it.
    /// </summary>
    void IDisposable.Dispose()
    {
        if (ownsStream)
        {
            stream.Close();
        }
    }
}
