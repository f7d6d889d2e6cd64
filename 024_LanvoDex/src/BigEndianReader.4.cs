/*
 * Reads big-endian binary data through a wrapped BinaryReader. Each multi-byte read takes the raw
 * bytes, reverses them with ReverseBytes and hands them to BitConverter, while byte arrays and
 * strings pass straight through. The reader is shared state, set by the constructor or the Reader
 * property. Close closes the reader's stream and clears the field, so reads and seeks need a
 * reader in place first.
 */
using System;
using System.IO;
using System.Text;

using LanvoDex.Actions;

internal class BigEndianReader
{
    internal const int Int32Bytes = 4;
    internal const int Int16Bytes = 2;
    internal const int Int64Bytes = 8;
    /// <summary>
    /// Divisor for the fractional half of ReadFixed: 16384 is 2 to the 14th, so a fraction of 8192
    /// adds exactly 0.5.
    /// </summary>
    private const float FixedScale = 16384f;
    private BinaryReader reader;

    /// <summary>
    /// Gets or sets the stream binary reader.
    /// </summary>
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

    /// <summary>
    /// Code page 1252 is used by ReadString when unicode is false, one character per byte.
    /// </summary>
    private readonly Encoding encoding = Encoding.GetEncoding(1252);

    public BigEndianReader(BinaryReader reader)
    {
        int a = 4;
        if (reader == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", a));
        }
        this.reader = reader;
    }

    /// <summary>
    /// The stream is closed before the reader that wraps it, and a second Close finds reader null
    /// and does nothing.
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
    /// On a stream that cannot seek, the position is left unchanged and no error is raised.
    /// </summary>
    public void Seek(long position)
    {
        if (reader.BaseStream.CanSeek)
        {
            reader.BaseStream.Position = position;
        }
    }

    /// <summary>
    /// Moves count bytes from the current position by way of Seek, so it shares Seek's silent no-op
    /// on non-seekable streams.
    /// </summary>
    public void Skip(long count)
    {
        Seek(reader.BaseStream.Position + count);
    }

    /// <summary>
    /// Reverses the array in place and returns the same instance, so the caller's buffer is changed
    /// too.
    /// </summary>
    public byte[] ReverseBytes(byte[] buffer)
    {
        int a = 8;
        if (buffer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", a));
        }
        Array.Reverse(buffer);
        return buffer;
    }

    public long ReadInt64()
    {
        // If fewer than eight bytes remain, ReadBytes returns a shorter array and BitConverter
        // throws instead of returning a value.
        byte[] a = reader.ReadBytes(8);
        a = ReverseBytes(a);
        long b = BitConverter.ToInt64(a, 0);
        return b;
    }

    public ulong ReadUInt64()
    {
        byte[] a = reader.ReadBytes(8);
        a = ReverseBytes(a);
        ulong b = BitConverter.ToUInt64(a, 0);
        return b;
    }

    public int ReadInt32()
    {
        // Example: stream bytes 00 00 01 02 reverse to 02 01 00 00, which BitConverter reads on a
        // little-endian host as 258.
        byte[] a = reader.ReadBytes(4);
        a = ReverseBytes(a);
        int b = BitConverter.ToInt32(a, 0);
        return b;
    }

    public uint ReadUInt32()
    {
        byte[] a = reader.ReadBytes(4);
        a = ReverseBytes(a);
        uint b = BitConverter.ToUInt32(a, 0);
        return b;
    }

    public short ReadInt16()
    {
        byte[] a = reader.ReadBytes(2);
        a = ReverseBytes(a);
        short b = BitConverter.ToInt16(a, 0);
        return b;
    }

    public ushort ReadUInt16()
    {
        byte[] a = reader.ReadBytes(2);
        a = ReverseBytes(a);
        ushort b = BitConverter.ToUInt16(a, 0);
        return b;
    }

    public byte ReadByte()
    {
        byte a = reader.ReadByte();
        return a;
    }

    public float ReadFixed()
    {
        // The first two bytes are the signed integer part and the next two are the signed fraction
        // in units of 1/16384, so bytes 00 01 20 00 give 1 + 8192/16384 = 1.5.
        byte[] a = reader.ReadBytes(2);
        a = ReverseBytes(a);
        short b = BitConverter.ToInt16(a, 0);
        a = reader.ReadBytes(2);
        a = ReverseBytes(a);
        short c = BitConverter.ToInt16(a, 0);
        float d = c / FixedScale;
        float e = (float)b + d;
        return e;
    }

    public byte[] ReadBytes(int count)
    {
        return reader.ReadBytes(count);
    }

    public string ReadString(int length)
    {
        string a = ReadString(length, false);
        return a;
    }

    public string ReadString(int length, bool unicode)
    {
        string a = null;
        if (unicode)
        {
            byte[] b = ReadBytes(length);
            // length counts bytes, not characters: with big-endian UTF-16, a length of 6 yields
            // three characters.
            a = Encoding.BigEndianUnicode.GetString(b, 0, b.Length);
        }
        else
        {
            byte[] c = ReadBytes(length);
            a = encoding.GetString(c, 0, c.Length);
        }
        return a;
    }

    public int ReadBlock(byte[] buffer, int offset, int count)
    {
        int d = 8;
        if (buffer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", d));
        }
        int a = 0;
        int b = 0;
        do
        {
            // Read may return fewer bytes than asked, so the loop keeps filling at offset + a
            // until count bytes arrive or Read returns 0 at end of stream. The result is the
            // number actually read; reads of 6 then 4 for a count of 10 return 10.
            b = reader.Read(buffer, offset + a, count - a);
            if (b == 0)
            {
                break;
            }
            a += b;
        }
        while (a < count);
        return a;
    }
}
