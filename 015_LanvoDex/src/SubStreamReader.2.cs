using System;
using System.IO;

internal class SubStreamReader : System.IDisposable
{
    private System.IO.Stream stream;
    private SizedContentSource source;
    private long offset;

    public SubStreamReader(SizedContentSource source, long offset)
    {
        this.stream = source.OpenStream();
        this.source = source;
        this.offset = offset;
        this.Seek(0L);
    }

    //
    // Summary:
    //     Gets the base stream.
    public System.IO.Stream BaseStream
    {
        get
        {
            return this.stream;
        }
    }

    //
    // Summary:
    //     Gets the current position.
    //
    // Value:
    //     An instance of the current position.
    public long Position
    {
        get
        {
            return this.stream.Position;
        }
    }

    //
    // Summary:
    //     Gets the length.
    //
    // Value:
    //     An instance of the length.
    public long Length
    {
        get
        {
            return this.stream.Length;
        }
    }

    //
    // Summary:
    //     Gets a value indicating whether the end of stream has been reached.
    //
    // Value:
    //     true if the end of stream has been reached; otherwise, false.
    public bool IsAtEnd
    {
        get
        {
            return this.Position > this.Length - (long)1;
        }
    }

    public void Seek(long position)
    {
        this.stream.Seek(position + this.offset, System.IO.SeekOrigin.Begin);
    }

    //
    // Summary:
    //     Reads an unsigned byte from the underlying stream.
    //
    // Returns:
    //     The unsigned byte.
    public byte ReadByte()
    {
        int value = this.stream.ReadByte();
        if (value == -1)
        {
            throw new EndOfStreamException();
        }
        return (byte)value;
    }

    /// <summary>
    /// 读取两个字节无符号整型，是大端模式。
    /// 比如字节为 0x00 和 0xFF，那么构造的整型为 0x00FF，而不是 0xFF00 
    /// </summary>
    /// <returns></returns>
    public ushort ReadUInt16()
    {
        byte[] buffer = new byte[2];
        int count;
        count = this.stream.Read(buffer, 0, 2);
        if (count == 0)
        {
            throw new EndOfStreamException();
        }
        if (count >= 2)
        {
            return (ushort)((buffer[0] << 8) + buffer[1]);
        }
        throw new EndOfStreamException();
    }

    //
    // Summary:
    //     Reads a big endian unsigned 16-bit value from the underlying stream.
    //
    // Returns:
    //     The UInt16.
    public ushort ReadUInt16Safe()
    {
        byte[] buffer = new byte[2];
        int count;
        count = this.stream.Read(buffer, 0, 2);
        if (count == 0)
        {
            throw new EndOfStreamException();
        }
        if (count >= 2)
        {
            return (ushort)((buffer[0] << 8) + buffer[1]);
        }
        throw new EndOfStreamException();
    }

    //
    // Summary:
    //     Reads an unsigned byte from the underlying stream.
    //
    // Returns:
    //     The unsigned byte.
    public byte ReadByteChecked()
    {
        int value = this.stream.ReadByte();
        if (value == -1)
        {
            throw new EndOfStreamException();
        }
        return (byte)value;
    }

    /// <summary>
    /// 读取不超过 4 个字节的无符号整数，读取的个数由参数确定。
    /// 返回的值也是大端的形式，比如读取 0xFF 和 0x00，
    /// 那么得到的整数为 0xFF00
    /// </summary>
    /// <param name="byteCount"></param>
    /// <returns></returns>
    public int ReadBigEndianValue(int byteCount)
    {
        int value = 0;
        int remaining;
        for (remaining = byteCount; remaining-- > 0; )
        {
            value <<= 8;
            value |= this.ReadByte();
        }
        return value;
    }

    //
    // Summary:
    //     Reads a specified number of bytes from the underlying stream.
    //
    // Returns:
    //     The bytes read; shorter than requested when fewer bytes were available.
    public byte[] ReadBytes(int count)
    {
        byte[] buffer = new byte[count];
        int read = this.BaseStream.Read(buffer, 0, count);
        if (read != count)
        {
            byte[] result = new byte[read];
            System.Array.Copy(buffer, result, read);
            return result;
        }
        return buffer;
    }

    //
    // Summary:
    //     Clean up.
    void System.IDisposable.Dispose()
    {
        if (this.source.__nef2d127de37b942baad06145())
        {
            this.stream.Close();
        }
    }
}
