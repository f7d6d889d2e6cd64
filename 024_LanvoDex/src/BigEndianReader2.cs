/*
 * Wraps a BinaryReader to read big-endian values. Each multi-byte read takes the raw bytes,
 * reverses them in place and passes them to BitConverter, which on a little-endian host then sees
 * them in its native order. Strings are read as a fixed byte count and decoded with code page 1252
 * or big-endian UTF-16. Close shuts both the stream and the reader.
 */
using System.IO;
using System.Text;
using System;


internal class BigEndianReader2 {
    /// <summary>
    /// Code page 1252 maps each byte to one character, so a non-Unicode ReadString of count bytes
    /// gives count characters.
    /// </summary>
    private readonly Encoding encoding = Encoding.GetEncoding(1252);
    private BinaryReader reader;
    public BinaryReader Reader {
        get {
            return reader;
        }
        set {
            reader = value;
        }
    }

    public Stream BaseStream {
        get {
            return reader.BaseStream;
        }
    }

    internal const int Mask4 = 4;

    internal const int Mask2 = 2;

    internal const int Mask8 = 8;

    const float FixedPointDivisor = 16384f;

    public BigEndianReader2(BinaryReader reader) {
        if (reader == null) {
            throw new ArgumentNullException("reader");
        }
        this.Reader = reader;
    }

    /// <summary>
    /// Closes the underlying stream before the reader, then clears Reader so a second Close does
    /// nothing.
    /// </summary>
    public void Close() {
        if (this.Reader != null) {
            if (this.Reader.BaseStream != null) {
                this.Reader.BaseStream.Close();
            }
            this.Reader.Close();
            this.Reader = null;
        }
    }

    /// <summary>
    /// On a non-seekable stream the position is left unchanged and no error is raised, so Skip does
    /// nothing there as well.
    /// </summary>
    public void Seek(long position) {
        if (this.Reader.BaseStream.CanSeek == true) {
            this.Reader.BaseStream.Position = position;
        }
    }

    public void Skip(long offset) {
        Seek(this.Reader.BaseStream.Position + offset);
    }

    /// <summary>
    /// Reverses the caller's array in place and returns that same array.
    /// </summary>
    public byte[] ReverseBytes(byte[] value) {
        if (value == null) {
            throw new ArgumentNullException("value");
        }
        Array.Reverse((Array)value);
        return value;
    }

    public long ReadInt64() {
        // ReadBytes can return fewer than 8 bytes at end of stream, and BitConverter then throws
        // ArgumentException because the array is too short.
        byte[] data = this.Reader.ReadBytes(8);
        data = ReverseBytes(data);
        long value = BitConverter.ToInt64(data, 0);
        return value;
    }

    public ulong ReadUInt64() {
        byte[] data = this.Reader.ReadBytes(8);
        data = ReverseBytes(data);
        ulong value = BitConverter.ToUInt64(data, 0);
        return value;
    }

    public int ReadInt32() {
        byte[] data = this.Reader.ReadBytes(4);
        data = ReverseBytes(data);
        int value = BitConverter.ToInt32(data, 0);
        return value;
    }

    public uint ReadUInt32() {
        byte[] data = this.Reader.ReadBytes(4);
        data = ReverseBytes(data);
        uint value = BitConverter.ToUInt32(data, 0);
        return value;
    }

    public short ReadInt16() {
        byte[] data = this.Reader.ReadBytes(2);
        data = ReverseBytes(data);
        short value = BitConverter.ToInt16(data, 0);
        return value;
    }

    public ushort ReadUInt16() {
        byte[] data = this.Reader.ReadBytes(2);
        data = ReverseBytes(data);
        ushort value = BitConverter.ToUInt16(data, 0);
        return value;
    }

    public byte ReadByte() {
        byte value = this.Reader.ReadByte();
        return value;
    }

    /// <summary>
    /// Reads a signed 16-bit integer part followed by a signed 16-bit fraction scaled by 1/16384.
    /// For example, bytes 00 01 20 00 give 1 + 8192/16384 = 1.5.
    /// </summary>
    public float ReadFixedPoint() {
        byte[] data = this.Reader.ReadBytes(2);
        data = ReverseBytes(data);
        short byteValue = BitConverter.ToInt16(data, 0);
        data = this.Reader.ReadBytes(2);
        data = ReverseBytes(data);
        short remainingBytes = BitConverter.ToInt16(data, 0);
        float decimalValue = remainingBytes / FixedPointDivisor;
        float value = byteValue + decimalValue;
        return value;
    }

    public byte[] ReadBytes(int count) {
        return this.Reader.ReadBytes(count);
    }

    public string ReadString(int count) {
        return ReadString(count, false);
    }

    public string ReadString(int count, bool unicode) {
        string value = null;
        if (unicode) {
            byte[] arrayString = this.ReadBytes(count);
            // In Unicode mode count is a byte count, so 6 bytes decode to 3 UTF-16 characters.
            value = System.Text.Encoding.BigEndianUnicode.GetString(arrayString, 0, arrayString.Length);
        }
        else {
            byte[] arrayString = this.ReadBytes(count);
            value = encoding.GetString(arrayString, 0, arrayString.Length);
        }
        return value;
    }

    public int ReadFully(byte[] buffer, int offset, int count) {
        if (buffer == null)
            throw new ArgumentNullException("buffer");

        int num = 0;
        int numRead;
        // Read may return fewer bytes than asked, so the loop repeats until count is reached or
        // Read returns 0 at end of stream. The result can therefore be less than count.
        while (num < count) {
            numRead = Reader.Read(buffer, offset + num, count - num);
            if (numRead == 0)
                break;
            num += numRead;
        }

        return num;
    }
}
