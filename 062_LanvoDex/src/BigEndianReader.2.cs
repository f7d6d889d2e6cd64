using System;
using System.IO;
using System.Text;
using System.Drawing.Text;
using System.Security.Cryptography;

/// <summary>
/// Reads big-endian values from the stream of a font data source.
/// </summary>
internal partial class BigEndianReader : IDisposable
{
    /// <summary>
    /// Every multi-byte read treats a short read as end of data and throws EndOfStreamException.
    /// </summary>
    private Stream stream;
    private StreamSource source;
    /// <summary>
    /// Instantiates a new object using a stream.
    /// </summary>
    public BigEndianReader(StreamSource source)
    {
        stream = source.OpenStream();
        this.source = source;
    }
    /// <summary>
    /// Gets the current position in the stream.
    /// </summary>
    public long Position
    {
        get
        {
            return stream.Position;
        }
    }
    /// <summary>
    /// Gets the total length of the input stream.
    /// </summary>
    public long Length
    {
        get
        {
            return stream.Length;
        }
    }
    /// <summary>
    /// Query if the input source has reached the end of the stream.
    /// </summary>
    public bool IsAtEnd
    {
        // True when Position >= Length, so an empty stream is always at its end.
        get
        {
            return Position > Length - 1;
        }
    }
    /// <summary>
    /// Seek to a position in the data.
    /// </summary>
    public void Seek(long position)
    {
        stream.Seek(position, SeekOrigin.Begin);
    }
    /// <summary>
    /// Read a single unsigned byte.
    /// </summary>
    public byte ReadByte()
    {
        int value = stream.ReadByte();
        if (value == -1)
        {
            throw new EndOfStreamException();
        }
        return (byte)value;
    }
    /// <summary>
    /// Read a single signed byte. 
    /// </summary>
    public System.SByte ReadSByte()
    {
        int value = stream.ReadByte();
        if (value == -1)
        {
            throw new EndOfStreamException();
        }
        return (sbyte)value;
    }
    /// <summary>
    /// Reads and returns the defined length byte of data.
    /// </summary>
    public byte[] ReadBytes(int count)
    {
        byte[] buffer = new byte[count];
        ReadBytesInto(count, buffer, 0);
        return buffer;
    }
    /// <summary>Reads count bytes into buffer at offset; a short read throws.</summary>
    public void ReadBytesInto(int count, byte[] buffer, int offset)
    {
        int read = stream.Read(buffer, offset, count);
        if (read < count)
        {
            throw new EndOfStreamException();
        }
    }
    /// <summary>Reads n bytes from the data stream as a string.</summary>
    public string ReadAscii(int count)
    {
        byte[] buffer = new byte[count];
        int read = stream.Read(buffer, 0, count);
        if (read == 0 || read < count)
        {
            throw new EndOfStreamException();
        }
        return System.Text.Encoding.ASCII.GetString(buffer);
    }
    /// <summary>
    /// Read a string using the given character set.
    /// </summary>
    public string ReadEncodedString(int count, string encoding)
    {
        return ReadEncodedStringTolerant(count, encoding, false);
    }
    /// <summary>
    /// Read a string using the given character set.
    /// </summary>
    public string ReadEncodedStringTolerant(int count, string encoding, bool tolerant)
    {
        byte[] buffer = new byte[count];
        // With count 0 nothing is read, and the encoding decodes an empty buffer. In tolerant mode
        // a short read leaves the unread tail as zero bytes, which are decoded too.
        if (count != 0)
        {
            int read = stream.Read(buffer, 0, count);
            if (!tolerant && (read == 0 || read < count))
            {
                throw new EndOfStreamException();
            }
        }
        return System.Text.Encoding.GetEncoding(encoding).GetString(buffer);
    }
    /// <summary>
    /// Read a date stored as seconds since 1904-01-01.
    /// </summary>
    public System.DateTime ReadDate()
    {
        return ReadDateTolerant(false);
    }
    /// <summary>
    /// Read a date stored as seconds since 1904-01-01.
    /// </summary>
    public System.DateTime ReadDateTolerant(bool tolerant)
    {
        // Seconds counted from 1904-01-01. When AddSeconds is out of range, tolerant mode returns
        // the epoch itself.
        long seconds = ReadInt64();
        DateTime date = new DateTime(1904, 1, 1);
        try
        {
            date = date.AddSeconds(seconds);
        }
        catch (ArgumentOutOfRangeException)
        {
            if (!tolerant)
            {
                throw;
            }
        }
        return date;
    }
    /// <summary>
    /// Read 32-bit fixed-point number.
    /// </summary>
    public float ReadFixed()
    {
        // 16.16 value: signed integer part plus unsigned fraction. Example: 0x0001 0x8000 gives
        // 1.5.
        float value = 0;
        value = ReadInt16();
        value += ReadUInt16() / 65536f;
        return value;
    }
    /// <summary>
    /// Read version or revision.
    /// <para />
    /// Equal to <see cref="ReadUInt16()"/>.
    /// </summary>
    public ushort ReadUShort()
    {
        return ReadUInt16();
    }
    /// <summary>
    /// Read short frame coordinate.
    /// <para />
    /// </summary>
    public short ReadShort()
    {
        return ReadInt16();
    }
    /// <summary>
    /// Read a single byte as a signed value.
    /// </summary>
    public sbyte ReadCffNumber()
    {
        // 0..126 stay as they are; larger bytes have 256 subtracted, so 200 gives -56.
        byte value = ReadUInt8();
        uint result;
        if (value < 127)
        {
            result = value;
        }
        else
        {
            result = value - 256u;
        }
        return (sbyte)result;
    }
    /// <summary>
    /// Read 16-bit signed fixed number with the low 14 bits of fraction (2.14
    /// <para />
    /// This type is used for font variation table.
    /// </summary>
    public double ReadF2Dot14()
    {
        short value = ReadInt16();
        // Arithmetic shift keeps the sign of the integer part. Example: 0x7000 gives 1 +
        // 12288/16384 = 1.75, and 0xC000 gives -1.0.
        return (value >> 14) + (value & 16383) / 16384.0;
    }
    /// <summary>
    /// Read int16 data from stream.
    /// </summary>
    public short ReadInt16()
    {
        ushort value = ReadUInt16();
        return (short)value;
    }
    /// <summary>
    /// Read int32 data from stream.
    /// </summary>
    public int ReadInt32()
    {
        uint value = ReadUInt32();
        return (int)value;
    }
    /// <summary>Read signed 64-bit integer.</summary>
    public long ReadInt64()
    {
        byte[] buffer = new byte[8];
        int read = stream.Read(buffer, 0, 8);
        if (read == 0 || read < 8)
        {
            throw new EndOfStreamException();
        }
        return ((long)buffer[0] << 56) + ((long)buffer[1] << 48) + ((long)buffer[2] << 40) + ((long)buffer[3] << 32) + ((long)buffer[4] << 24) + ((long)buffer[5] << 16) + ((long)buffer[6] << 8) + buffer[7];
    }
    /// <summary>Read unsigned 8-bit integer.</summary>
    public byte ReadUInt8()
    {
        int value = stream.ReadByte();
        if (value < 0)
        {
            throw new EndOfStreamException();
        }
        return (byte)value;
    }
    /// <summary>Read unsigned 16-bit integer.</summary>
    public ushort ReadUInt16()
    {
        byte[] buffer = new byte[2];
        int read = stream.Read(buffer, 0, 2);
        if (read == 0 || read < 2)
        {
            throw new EndOfStreamException();
        }
        return (ushort)((buffer[0] << 8) + buffer[1]);
    }
    /// <summary>
    /// Read unsigned 32-bit integer.
    /// </summary>
    public uint ReadUInt32()
    {
        byte[] buffer = new byte[4];
        int read = stream.Read(buffer, 0, 4);
        if (read == 0 || read < 4)
        {
            throw new EndOfStreamException();
        }
        return ((uint)buffer[0] << 24) + ((uint)buffer[1] << 16) + ((uint)buffer[2] << 8) + buffer[3];
    }

    void IDisposable.Dispose()
    {
        // The stream is closed only when the source owns it; otherwise the source stays
        // responsible for it.
        if (source.OwnsStream)
        {
            stream.Close();
        }
    }
}
