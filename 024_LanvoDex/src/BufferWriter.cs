/*
 * Serializes values into a fixed-size byte array, appending at a running position. Each public
 * Write turns its value into bytes and passes them to the private byte-array Write, which copies
 * them in and advances the position. Integers are written with BitConverter's machine-order bytes
 * reversed, and strings are encoded as ISO-8859-1.
 */
using System;
using System.Text;

internal class BufferWriter
{
    internal const int FlagFour = 4;
    internal const int FlagTwo = 2;
    internal const int FlagEight = 8;
    private const float ScaleFactor = 16384f;
    private readonly Encoding encoding;
    private byte[] buf;
    private int ptr;

    /// <summary>
    /// Returns the whole backing array, including any unused bytes past Position.
    /// </summary>
    public byte[] Buffer
    {
        get { return buf; }
    }

    public int Position
    {
        get { return ptr; }
    }

    internal BufferWriter(int bufsize)
    {
        encoding = Encoding.GetEncoding("iso-8859-1");
        // The array never grows, so its size caps the total bytes written.
        buf = new byte[bufsize];
    }

    public void Write(short short_0)
    {
        byte[] buffer = BitConverter.GetBytes(short_0);
        // On a little-endian host this puts the high byte first, so 0x0102 is stored as 01 02.
        Array.Reverse(buffer);
        Write(buffer);
    }

    public void Write(ushort ushort_0)
    {
        byte[] buffer = BitConverter.GetBytes(ushort_0);
        Array.Reverse(buffer);
        Write(buffer);
    }

    public void Write(int int_0)
    {
        byte[] buffer = BitConverter.GetBytes(int_0);
        Array.Reverse(buffer);
        Write(buffer);
    }

    public void Write(uint uint_0)
    {
        byte[] buffer = BitConverter.GetBytes(uint_0);
        Array.Reverse(buffer);
        Write(buffer);
    }

    public void Write(string string_0)
    {
        byte[] array;

        if (string_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("-2/i8/`bclih.l8-$+7$1-(+3", 13));
        }

        // ISO-8859-1 gives one byte per character.
        array = encoding.GetBytes(string_0);
        Write(array);
    }

    public void WriteBytes(byte[] byte_0)
    {
        Write(byte_0);
    }

    private void Write(byte[] byte_0)
    {
        if (byte_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("-2/i8/`bclih.l8-$+0(),4${8)", 15));
        }

        // Array.Copy throws if the bytes would run past the end of buf, and ptr is then left
        // unchanged.
        Array.Copy(byte_0, 0, buf, ptr, byte_0.Length);
        ptr += byte_0.Length;
    }
}
