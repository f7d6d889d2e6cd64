/*
 * Reads big-endian values from a wrapped BinaryReader. Each multi-byte read takes the raw bytes,
 * reverses them in place into low-byte-first order and decodes them with BitConverter. Strings are
 * decoded from a byte count using code page 1252 or big-endian UTF-16. SetPosition, Skip and Read
 * all work on the same underlying stream. Close releases both the stream and the reader and drops
 * the reference, so any later call other than Close throws NullReferenceException.
 */
using System;
using System.IO;
using System.Text;

internal class BigEndianReader
{
    internal const int IntSize = 4;
    internal const int ShortSize = 2;
    internal const int LongSize = 8;
    private const float FixedDivisor = 16384f;

    private BinaryReader reader;
    private readonly Encoding encoding = Encoding.GetEncoding(1252);

    public BinaryReader Reader
    {
        get
        {
            return reader;
        }
        set
        {
            reader = value;
        }
    }

    public Stream BaseStream
    {
        get
        {
            return reader.BaseStream;
        }
    }


    public BigEndianReader(BinaryReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        this.reader = reader;
    }

    /// <summary>
    /// Closing twice is harmless because reader is set to null after the first call.
    /// </summary>
    public void Close()
    {
        if (reader != null)
        {
            if (reader.BaseStream != null)
            {
                reader.BaseStream.Close();
            }
            reader.Close();
            reader = null;
        }
    }

    /// <summary>
    /// On a stream that cannot seek this does nothing, so a requested move is silently ignored
    /// rather than reported.
    /// </summary>
    public void SetPosition(long position)
    {
        if (reader.BaseStream.CanSeek)
        {
            reader.BaseStream.Position = position;
        }
    }

    public void Skip(long offset)
    {
        SetPosition(reader.BaseStream.Position + offset);
    }

    /// <summary>
    /// Reverses the caller's array in place and returns that same array, so the input itself is
    /// changed.
    /// </summary>
    public byte[] ReverseBytes(byte[] source)
    {
        if (source == null)
        {
            throw new ArgumentNullException("source");
        }
        Array.Reverse(source);
        return source;
    }


    public long ReadInt64()
    {
        // Near the end of the stream ReadBytes can return fewer than 8 bytes, and BitConverter
        // then throws an ArgumentException for the short array.
        byte[] value = reader.ReadBytes(8);
        value = ReverseBytes(value);
        long result = BitConverter.ToInt64(value, 0);
        return result;
    }

    public ulong ReadUInt64()
    {
        byte[] value = reader.ReadBytes(8);
        value = ReverseBytes(value);
        ulong result = BitConverter.ToUInt64(value, 0);
        return result;
    }

    public int ReadInt32()
    {
        byte[] value = reader.ReadBytes(4);
        value = ReverseBytes(value);
        int result = BitConverter.ToInt32(value, 0);
        return result;
    }

    public uint ReadUInt32()
    {
        byte[] value = reader.ReadBytes(4);
        value = ReverseBytes(value);
        uint result = BitConverter.ToUInt32(value, 0);
        return result;
    }

    public short ReadInt16()
    {
        byte[] value = reader.ReadBytes(2);
        value = ReverseBytes(value);
        short result = BitConverter.ToInt16(value, 0);
        return result;
    }

    public ushort ReadUInt16()
    {
        byte[] value = reader.ReadBytes(2);
        value = ReverseBytes(value);
        ushort result = BitConverter.ToUInt16(value, 0);
        return result;
    }

    public byte ReadByte()
    {
        byte result = reader.ReadByte();
        return result;
    }

    /// <summary>
    /// Reads a signed 16-bit integer part and then a signed 16-bit fraction scaled by 16384, so
    /// bytes 00 01 20 00 give 1 + 8192/16384 = 1.5.
    /// </summary>
    public float ReadFixed()
    {
        byte[] value = reader.ReadBytes(2);
        value = ReverseBytes(value);
        short num = BitConverter.ToInt16(value, 0);
        value = reader.ReadBytes(2);
        value = ReverseBytes(value);
        short num2 = BitConverter.ToInt16(value, 0);
        float num3 = (float)num2 / 16384f;
        float result = (float)num + num3;
        return result;
    }


    public byte[] ReadBytes(int count)
    {
        return reader.ReadBytes(count);
    }

    public string ReadString(int count)
    {
        string result = ReadString(count, false);
        return result;
    }

    /// <summary>
    /// count is a byte count in both branches, so with unicode set, 6 bytes yield 3 characters.
    /// </summary>
    public string ReadString(int count, bool unicode)
    {
        string result = null;
        if (unicode)
        {
            byte[] array = ReadBytes(count);
            result = Encoding.BigEndianUnicode.GetString(array, 0, array.Length);
        }
        else
        {
            byte[] array2 = ReadBytes(count);
            result = encoding.GetString(array2, 0, array2.Length);
        }

        return result;
    }

    /// <summary>
    /// Keeps reading until count bytes are stored from offset onward or a read returns 0, and
    /// returns the number actually stored, which falls short of count when the stream runs out.
    /// </summary>
    public int Read(byte[] buffer, int offset, int count)
    {
        int num = 0;

        if (buffer == null)
        {
            throw new ArgumentNullException("b");
        }

        while (num < count)
        {
            int num2 = reader.Read(buffer, offset + num, count - num);
            if (num2 == 0)
            {
                break;
            }
            num += num2;
        }

        return num;
    }
}
