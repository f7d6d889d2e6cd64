/// <summary>
/// Reads big-endian numbers, fixed-point values and strings from a wrapped BinaryReader. Each
/// multibyte read takes the raw bytes from the reader, reverses them in place through ReverseBytes
/// and hands them to BitConverter, so each read advances the underlying stream by the value's size.
/// Seek and Skip move the base stream directly. Close disposes both the stream and the reader, and
/// the instance then holds no reader.
/// </summary>
internal class BigEndianReader2
{
    internal const int Int32Size = 4;

    internal const int Int16Size = 2;

    internal const int Int64Size = 8;

    private readonly System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(1252);

    /// <summary>
    /// Can be replaced through Reader; Stream, Seek and every read then use the new reader and its
    /// base stream.
    /// </summary>
    private System.IO.BinaryReader reader;

    public System.IO.BinaryReader Reader
    {
        get
        {
            return this.reader;
        }

        set
        {
            this.reader = value;
        }
    }

    public System.IO.Stream Stream
    {
        get
        {
            return this.reader.BaseStream;
        }
    }

    public BigEndianReader2(System.IO.BinaryReader reader)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        this.reader = reader;
    }

    public void Close()
    {
        // A second Close finds reader null and does nothing.
        if (this.reader != null)
        {
            if (this.reader.BaseStream != null)
            {
                this.reader.BaseStream.Close();
            }

            this.reader.Close();
        }

        this.reader = null;
    }

    public void Seek(long position)
    {
        // On a stream that cannot seek, the position is left unchanged with no error, so Skip does
        // nothing there either.
        if (this.reader.BaseStream.CanSeek)
        {
            this.reader.BaseStream.Position = position;
        }
    }

    public void Skip(long count)
    {
        this.Seek(this.reader.BaseStream.Position + count);
    }

    public byte[] ReverseBytes(byte[] bytes)
    {
        if (bytes == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }

        // Reverses the caller's array in place and returns that same array, not a copy.
        System.Array.Reverse(bytes);
        return bytes;
    }

    public long ReadInt64()
    {
        // If the stream ends early, ReadBytes returns fewer than 8 bytes and BitConverter throws
        // ArgumentException; the other fixed-size reads behave the same way.
        byte[] value = this.reader.ReadBytes(8);
        return System.BitConverter.ToInt64(this.ReverseBytes(value), 0);
    }

    public ulong ReadUInt64()
    {
        byte[] value = this.reader.ReadBytes(8);
        return System.BitConverter.ToUInt64(this.ReverseBytes(value), 0);
    }

    public int ReadInt32()
    {
        byte[] value = this.reader.ReadBytes(4);
        return System.BitConverter.ToInt32(this.ReverseBytes(value), 0);
    }

    public uint ReadUInt32()
    {
        byte[] value = this.reader.ReadBytes(4);
        return System.BitConverter.ToUInt32(this.ReverseBytes(value), 0);
    }

    public short ReadInt16()
    {
        byte[] value = this.reader.ReadBytes(2);
        return System.BitConverter.ToInt16(this.ReverseBytes(value), 0);
    }

    public ushort ReadUInt16()
    {
        byte[] value = this.reader.ReadBytes(2);
        return System.BitConverter.ToUInt16(this.ReverseBytes(value), 0);
    }

    public byte ReadByte()
    {
        byte result = this.reader.ReadByte();
        return result;
    }

    public float ReadFixed()
    {
        // Reads a signed 16-bit whole part, then a signed 16-bit fraction scaled by 1/16384; bytes
        // 00 01 20 00 give 1 + 8192/16384 = 1.5, and a fraction word at or above 0x8000 is
        // negative and lowers the result.
        byte[] value = this.reader.ReadBytes(2);
        short num = System.BitConverter.ToInt16(this.ReverseBytes(value), 0);
        value = this.reader.ReadBytes(2);
        short num2 = System.BitConverter.ToInt16(this.ReverseBytes(value), 0);
        float num3 = (float)num2 / 16384f;
        return (float)num + num3;
    }

    public byte[] ReadBytes(int count)
    {
        return this.reader.ReadBytes(count);
    }

    public string ReadString(int length)
    {
        return this.ReadString(length, false);
    }

    public string ReadString(int length, bool unicode)
    {
        string result;
        if (unicode)
        {
            byte[] bytes = this.ReadBytes(length);
            // Length counts bytes, so UTF-16 big-endian yields length/2 characters.
            result = System.Text.Encoding.BigEndianUnicode.GetString(bytes, 0, bytes.Length);
        }
        else
        {
            byte[] bytes = this.ReadBytes(length);
            // Code page 1252 maps each byte to one character.
            result = this.encoding.GetString(bytes, 0, bytes.Length);
        }

        return result;
    }

    public int ReadInto(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }

        int result = 0;
        // Read may return fewer bytes than asked, so this loops until count is reached or Read
        // returns 0 at end of stream; the total can then be less than count.
        while (result < count)
        {
            int num = this.reader.Read(buffer, offset + result, count - result);
            if (num == 0)
            {
                break;
            }

            result += num;
        }

        return result;
    }
}
