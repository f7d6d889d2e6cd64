using System;
using System.Text;
using System.IO;

internal class BigEndianReader
{
    internal const int Int32Size = 4;
    internal const int Int16Size = 2;
    internal const int Int64Size = 8;
    private const float maxSize = 16384;

    private BinaryReader reader;

    /// <summary>
    /// Used to decode strings with ANSI characters
    /// </summary>
    private readonly Encoding latinEncoder = Encoding.GetEncoding(1252);

    /// <summary>
    /// Gets the underlying binary reader
    /// </summary>
    public BinaryReader GetReader()
    {
        return reader;
    }

    /// <summary>
    /// Sets the underlying binary reader
    /// </summary>
    public void SetReader(BinaryReader value)
    {
        reader = value;
    }

    /// <summary>
    /// Gets the underlying base stream
    /// </summary>
    public Stream GetBaseStream()
    {
        return reader.BaseStream;
    }

    /// <summary>
    /// Initializes a new instance of the BigEndianReader class
    /// </summary>
    /// <param name="reader">Binary reader to read the data from</param>
    public BigEndianReader(BinaryReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        this.reader = reader;
    }

    public void Close()
    {
        if (reader != null)
        {
            if (reader.BaseStream != null)
            {
                this.reader.BaseStream.Close();
            }
            this.reader.Close();
            this.reader = null;
        }
    }

    /// <summary>
    /// Seek to an absolute position in the stream
    /// </summary>
    /// <param name="pos">Absolute position to seek to</param>
    public void Seek(long pos)
    {
        if (reader.BaseStream.CanSeek)
        {
            reader.BaseStream.Position = pos;
        }
    }

    /// <summary>
    /// Skip some bytes in the stream
    /// </summary>
    /// <param name="n">Number of bytes to skip</param>
    public void Skip(long n)
    {
        Seek(reader.BaseStream.Position + n);
    }

    /// <summary>
    /// Inverts the byte order
    /// </summary>
    /// <param name="bytes">The byte array to invert</param>
    /// <returns> The inverted byte array</returns>
    public byte[] ReverseBytes(byte[] bytes)
    {
        if (bytes == null)
        {
            throw new ArgumentNullException("bytes");
        }
        Array.Reverse(bytes);
        return bytes;
    }

    /// <summary>
    /// Reads an signed long from the stream
    /// </summary>
    /// <returns></returns>
    public long ReadInt64()
    {
        byte[] bytes = reader.ReadBytes(sizeof(long));

        bytes = ReverseBytes(bytes);

        long val = BitConverter.ToInt64(bytes, 0);
        return val;
    }

    /// <summary>
    /// Reads an unsigned 64 bit integer from the stream
    /// </summary>
    /// <returns></returns>
    public UInt64 ReadUInt64()
    {
        byte[] bytes = reader.ReadBytes(sizeof(UInt64));

        bytes = ReverseBytes(bytes);

        ulong val = BitConverter.ToUInt64(bytes, 0);
        return val;
    }

    /// <summary>
    /// Reads an signed integer from the stream
    /// </summary>
    /// <returns></returns>
    public int ReadInt32()
    {
        byte[] bytes = reader.ReadBytes(sizeof(int));

        bytes = ReverseBytes(bytes);

        int val = BitConverter.ToInt32(bytes, 0);
        return val;
    }

    /// <summary>
    /// Reads an unsigned 32 bit integer from the stream
    /// </summary>
    /// <returns></returns>
    public uint ReadUInt32()
    {
        byte[] bytes = reader.ReadBytes(sizeof(uint));

        bytes = ReverseBytes(bytes);

        uint val = BitConverter.ToUInt32(bytes, 0);
        return val;
    }

    /// <summary>
    /// Reads a signed 16 bit integer from the stream
    /// </summary>
    /// <returns></returns>
    public short ReadInt16()
    {
        byte[] bytes = reader.ReadBytes(sizeof(short));

        bytes = ReverseBytes(bytes);

        short val = BitConverter.ToInt16(bytes, 0);
        return val;
    }

    /// <summary>
    /// Reads a unsigned 16 bit integer from the stream
    /// </summary>
    /// <returns></returns>
    public ushort ReadUInt16()
    {
        byte[] bytes = reader.ReadBytes(sizeof(ushort));

        bytes = ReverseBytes(bytes);

        ushort val = BitConverter.ToUInt16(bytes, 0);
        return val;
    }

    /// <summary>
    /// Reads a unsigned byte from the stream
    /// </summary>
    /// <returns></returns>
    public byte ReadByteValue()
    {
        byte val = reader.ReadByte();
        return val;
    }

    /// <summary>
    /// Reads a fixed point number
    /// </summary>
    /// <returns></returns>
    public float ReadFixedPoint()
    {
        byte[] bytes = reader.ReadBytes(2);

        bytes = ReverseBytes(bytes);

        // interpret the whole part as signed
        short whole = BitConverter.ToInt16(bytes, 0);

        // read fractional part
        bytes = reader.ReadBytes(2);

        bytes = ReverseBytes(bytes);
        short fraction = BitConverter.ToInt16(bytes, 0);
        float part = fraction / maxSize;

        float val = whole + part;
        return val;
    }

    /// <summary>
    /// Reads a specified number of bytes into an array
    /// </summary>
    /// <param name="count">Number of bytes to read</param>
    /// <returns></returns>
    public byte[] ReadBytes(int count)
    {
        return (reader.ReadBytes(count));
    }

    /// <summary>
    /// Reads a ANSI string from the stream
    /// </summary>
    /// <param name="count">Number of bytes to read</param>
    /// <returns></returns>
    public string ReadFixedString(int count)
    {
        string val = ReadText(count, false);
        return val;
    }

    /// <summary>
    /// Reads a string from the stream.
    /// </summary>
    /// <param name="count">Number of bytes to read</param>
    /// <param name="unicode">True to read big-endian Unicode; otherwise ANSI</param>
    /// <returns></returns>
    public string ReadText(int count, bool unicode)
    {
        string val = null;

        if (unicode)
        {
            byte[] binValString = ReadBytes(count);
            val = Encoding.BigEndianUnicode.GetString(binValString, 0, binValString.Length);
        }
        else
        {
            byte[] binValString = ReadBytes(count);
            val = latinEncoder.GetString(binValString, 0, binValString.Length);
        }

        return val;
    }

    /// <summary>
    /// Repeatedly reads from the stream until the buffer is filled.
    /// The implementation is guaranteed to return all bytes asked for, unless EOF is reached.
    /// </summary>
    /// <param name="buffer">The buffer to write to.</param>
    /// <param name="offset">The position in the buffer to begin the write at.</param>
    /// <param name="count">The number of bytes to read.</param>
    /// <returns>The total number of bytes read</returns>
    public int ReadInto(byte[] buffer, int offset, int count)
    {
        int total = 0;
        int read;

        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }

        do
        {
            read = reader.Read(buffer, offset + total, count - total);
            total += read;
        } while (read > 0 && total < count);

        return total;
    }
}
