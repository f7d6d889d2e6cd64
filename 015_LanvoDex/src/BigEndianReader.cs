/// <summary>
/// Reads big-endian binary values from a stream opened from a ContentSource2 at construction:
/// unsigned and signed integers of 1, 2, 4 and 8 bytes, 16.16 and 2.14 fixed-point numbers,
/// timestamps counted in seconds, and ASCII or named-encoding strings. Each multi-byte reader fills
/// a small byte buffer with one Read call and throws EndOfStreamException when that call returns
/// fewer bytes than asked. Callers position it with Seek and wrap it in using, so that Dispose
/// decides whether the stream is closed.
/// </summary>
internal class BigEndianReader : System.IDisposable
{
    
    private System.IO.Stream stream;
    
    private ContentSource2 source;
    
    public BigEndianReader(ContentSource2 source)
    {
        stream = source.OpenStream();
        this.source = source;
    }
    
    public long Position
    {
        get
        {
            return stream.Position;
        }
    }
    
    public long Length
    {
        get
        {
            return stream.Length;
        }
    }
    
    public bool IsAtEnd
    {
        get
        {
            // True once Position has reached or passed Length, so an empty stream (Length 0)
            // reports true at Position 0.
            return (Position > (Length - 1));
        }
    }
    
    public void Seek(long position)
    {
        // Positions are absolute, counted from the start of the stream.
        stream.Seek(position, System.IO.SeekOrigin.Begin);
    }
    
    public byte ReadByte()
    {
        int value = stream.ReadByte();
        // Stream.ReadByte returns -1 at end of stream, which is turned into an exception here
        // instead of being returned as a value.
        if ((value == -1))
        {
            throw new System.IO.EndOfStreamException();
        }
        return ((byte)(value));
    }
    
    public sbyte ReadSByte()
    {
        int value = stream.ReadByte();
        if ((value == -1))
        {
            throw new System.IO.EndOfStreamException();
        }
        // The cast wraps values 128 to 255 to negatives, so 0xFF becomes -1.
        return ((sbyte)(value));
    }
    
    public byte[] ReadBytes(int count)
    {
        byte[] buffer = new byte[count];
        ReadInto(count, buffer, 0);
        return buffer;
    }
    
    public void ReadInto(int count, byte[] buffer, int offset)
    {
        // Only one Read call is made, so a stream that delivers fewer than count bytes in that
        // call causes EndOfStreamException even if more data would follow.
        int read = stream.Read(buffer, offset, count);
        if ((read < count))
        {
            throw new System.IO.EndOfStreamException();
        }
    }
    
    public string ReadAscii(int count)
    {
        byte[] buffer = new byte[count];
        int read = stream.Read(buffer, 0, count);
        if (((read == 0) 
                    || (read < count)))
        {
            throw new System.IO.EndOfStreamException();
        }
        return System.Text.Encoding.ASCII.GetString(buffer);
    }
    
    public string ReadEncoded(int count, string encoding)
    {
        return ReadEncodedString(count, encoding, false);
    }
    
    public string ReadEncodedString(int count, string encoding, bool allowShortRead)
    {
        byte[] buffer = new byte[count];
        // With count 0 nothing is read, and the result is the decoding of an empty buffer.
        if ((count != 0))
        {
            int read = stream.Read(buffer, 0, count);
            // When allowShortRead is true, bytes that were not filled stay zero and are still
            // decoded as part of the string.
            if ((!allowShortRead 
                        && ((read == 0) 
                        || (read < count))))
            {
                throw new System.IO.EndOfStreamException();
            }
        }
        // The encoding is looked up by name through Encoding.GetEncoding, which throws for names
        // it does not recognise.
        return System.Text.Encoding.GetEncoding(encoding).GetString(buffer);
    }
    
    public System.DateTime ReadDateTime()
    {
        return ReadLongDateTime(false);
    }
    
    public System.DateTime ReadLongDateTime(bool ignoreOutOfRange)
    {
        // A signed count of seconds from the epoch built on the next line.
        long seconds = ReadInt64();
        System.DateTime result = new System.DateTime(1904, 1, 1);
        try
        {
            result = result.AddSeconds(((double)(seconds)));
        }
        catch (System.ArgumentOutOfRangeException )
        {
            // With ignoreOutOfRange set, a count that lands outside DateTime's range returns the
            // epoch itself instead of throwing.
            if (!ignoreOutOfRange)
            {
                throw;
            }
        }
        return result;
    }
    
    public float ReadFixed()
    {
        float value = 0;
        // The signed high word is the integer part and the unsigned low word is the fraction in
        // 65536ths, so bytes 00 01 80 00 give 1 + 32768/65536 = 1.5.
        value = ReadInt16();
        value = (value + (ReadUInt16()
                    / 65536f));
        return value;
    }
    
    public ushort ReadUShort()
    {
        return ReadUInt16();
    }
    
    public short ReadShort()
    {
        return ReadInt16();
    }
    
    public sbyte ReadPackedSByte()
    {
        byte value = ReadRequiredByte();
        // Bytes below 127 are returned unchanged, and the rest are shifted down by 256, so 200
        // becomes -56.
        if ((value < 127))
        {
            return ((sbyte)(value));
        }
        return ((sbyte)((value - 256)));
    }
    
    public double ReadF2Dot14()
    {
        short value = ReadInt16();
        // The arithmetic shift keeps the sign and gives an integer part from -2 to 1, while the
        // low 14 bits are the fraction: 0x7000 gives 1 + 12288/16384 = 1.75, and 0xC000 gives
        // -1.0.
        return ((double)(((value >> 14) 
                    + ((value & 16383) / 16384.0))));
    }
    
    public short ReadInt16()
    {
        ushort value = ReadUInt16();
        // The cast reinterprets the bits, so 0xFFFE reads as -2.
        return ((short)(value));
    }
    
    public int ReadInt32()
    {
        uint value = ReadUInt32();
        return ((int)(value));
    }
    
    public long ReadInt64()
    {
        byte[] buffer = new byte[8];
        int read = stream.Read(buffer, 0, 8);
        if (((read == 0) 
                    || (read < 8)))
        {
            throw new System.IO.EndOfStreamException();
        }
        // Byte 0 is the most significant, so the bytes 00 00 00 00 00 00 01 00 give 256.
        return (((((((((((long)(buffer[0])) << 56) 
                        + (((long)(buffer[1])) << 48)) 
                        + (((long)(buffer[2])) << 40)) 
                        + (((long)(buffer[3])) << 32)) 
                        + (((long)(buffer[4])) << 24)) 
                        + (((long)(buffer[5])) << 16)) 
                        + (((long)(buffer[6])) << 8)) 
                        + buffer[7]));
    }
    
    public byte ReadRequiredByte()
    {
        int value = stream.ReadByte();
        if ((value < 0))
        {
            throw new System.IO.EndOfStreamException();
        }
        return ((byte)(value));
    }
    
    public ushort ReadUInt16()
    {
        byte[] buffer = new byte[2];
        int read = stream.Read(buffer, 0, 2);
        if (((read == 0) 
                    || (read < 2)))
        {
            throw new System.IO.EndOfStreamException();
        }
        // The first byte is the high byte, so 0x12 0x34 yields 0x1234 (4660).
        return ((ushort)(((buffer[0] << 8) 
                    + buffer[1])));
    }
    
    public uint ReadUInt32()
    {
        byte[] buffer = new byte[4];
        int read = stream.Read(buffer, 0, 4);
        if (((read == 0) 
                    || (read < 4)))
        {
            throw new System.IO.EndOfStreamException();
        }
        return ((((((uint)(buffer[0])) << 24) 
                        + (((uint)(buffer[1])) << 16)) 
                        + (((uint)(buffer[2])) << 8)) 
                        + buffer[3]);
    }
    
    void System.IDisposable.Dispose()
    {
        // The stream is closed only when this check on the source returns true; otherwise it is
        // left open.
        if (source.__nef2d127de37b942baad06145())
        {
            stream.Close();
        }
    }
}
