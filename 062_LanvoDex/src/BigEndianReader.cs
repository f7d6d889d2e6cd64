/*
 * Reads big-endian binary data through a wrapped BinaryReader: each multi-byte read takes raw
 * bytes, reverses them with ReverseBytes and passes them to BitConverter, while bytes and strings
 * pass straight through. Seek, Skip and FillBuffer share the same stream position. Close releases
 * stream and reader together.
 */
using System;
using System.IO;

internal class BigEndianReader
{
    internal const int Int32Size = 4;
    internal const int Int16Size = 2;
    internal const int Int64Size = 8;

    private const float F2Dot14Divisor = 16384f;

    BinaryReader reader;

    readonly System.Text.Encoding windows1252 = System.Text.Encoding.GetEncoding(1252);

    public BigEndianReader(BinaryReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        this.reader = reader;
    }

    public BinaryReader Reader
    {
        get { return reader; }
        set { reader = value; }
    }

    public Stream BaseStream
    {
        get { return reader.BaseStream; }
    }

    /// <summary>
    /// Closes the stream before the reader and then clears the field, so a second Close returns at
    /// once.
    /// </summary>
    public void Close()
    {
        if (reader == null) return;
        if (reader.BaseStream != null)
            reader.BaseStream.Close();
        reader.Close();
        reader = null;
    }

    /// <summary>
    /// Does nothing on a stream that cannot seek, so Skip then leaves the position unchanged too.
    /// </summary>
    public void Seek(long offset)
    {
        if (reader.BaseStream.CanSeek)
            reader.BaseStream.Position = offset;
    }

    public void Skip(long count)
    {
        Seek(reader.BaseStream.Position + count);
    }

    public byte[] ReverseBytes(byte[] bytes)
    {
        if (bytes == null)
            throw new ArgumentNullException("bytes");
        Array.Reverse(bytes);
        return bytes;
    }

    public long ReadInt64()
    {
        var val = reader.ReadBytes(8);
        val = ReverseBytes(val);
        var ret = BitConverter.ToInt64(val, 0);
        return ret;
    }

    public ulong ReadUInt64()
    {
        var val = reader.ReadBytes(8);
        val = ReverseBytes(val);
        var ret = BitConverter.ToUInt64(val, 0);
        return ret;
    }

    public int ReadInt32()
    {
        // Reversal gives BitConverter little-endian order on a little-endian host: 00 00 01 02
        // becomes 02 01 00 00, returning 258. A short read near end of stream makes BitConverter
        // throw.
        var val = reader.ReadBytes(4);
        val = ReverseBytes(val);
        var ret = BitConverter.ToInt32(val, 0);
        return ret;
    }

    public uint ReadUInt32()
    {
        var val = reader.ReadBytes(4);
        val = ReverseBytes(val);
        var ret = BitConverter.ToUInt32(val, 0);
        return ret;
    }

    public short ReadInt16()
    {
        var val = reader.ReadBytes(2);
        val = ReverseBytes(val);
        var ret = BitConverter.ToInt16(val, 0);
        return ret;
    }

    public ushort ReadUInt16()
    {
        var val = reader.ReadBytes(2);
        val = ReverseBytes(val);
        var ret = BitConverter.ToUInt16(val, 0);
        return ret;
    }

    public byte ReadByte()
    {
        return reader.ReadByte();
    }

    /// <summary>
    /// Reads two big-endian 16-bit values, four bytes in all; the second is divided by 16384, so
    /// 0x0001 then 0x2000 gives 1 + 0.5 = 1.5.
    /// </summary>
    public float ReadF2Dot14()
    {
        var val = reader.ReadBytes(2);
        val = ReverseBytes(val);
        var integerPart = BitConverter.ToInt16(val, 0);
        val = reader.ReadBytes(2);
        val = ReverseBytes(val);
        var fractionalPart = BitConverter.ToInt16(val, 0);
        float restPart = fractionalPart / F2Dot14Divisor;
        return integerPart + restPart;
    }

    public byte[] ReadBytes(int count)
    {
        return reader.ReadBytes(count);
    }

    public string ReadString(int length)
    {
        return ReadTextString(length, false);
    }

    /// <summary>
    /// length counts bytes: 10 bytes give 5 BigEndianUnicode characters but 10 code page 1252
    /// characters.
    /// </summary>
    public string ReadTextString(int length, bool isUnicode)
    {
        string ret = null;

        if (isUnicode)
        {
            var bytes = ReadBytes(length);
            ret = System.Text.Encoding.BigEndianUnicode.GetString(bytes, 0, bytes.Length);
        }

        else
        {
            var bytes = ReadBytes(length);
            ret = windows1252.GetString(bytes, 0, bytes.Length);
        }

        return ret;
    }

    /// <summary>
    /// Loops because Read may return fewer bytes than asked, stopping at count or when Read returns
    /// 0, and returns the total read.
    /// </summary>
    public int FillBuffer(byte[] buffer, int offset, int count)
    {
        int num = 0;
        int num2;
        if (buffer == null)
            throw new ArgumentNullException("buffer");

        for (; num < count; num += num2)
        {
            num2 = reader.Read(buffer, offset + num, count - num);
            if (num2 == 0)
                break;
        }
        return num;
    }
}
