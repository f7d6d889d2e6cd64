/*
 * Writes integers, strings and raw bytes one after another into a fixed-size byte array, reversing
 * each integer's BitConverter bytes so that on little-endian hosts they land in big-endian order;
 * Position is the next free index.
 */
using System;
using System.Text;
using LanvoDex.Actions;

internal partial class BigEndianWriter
{
    internal const int Int32Size = 4;
    internal const int Int16Size = 2;
    internal const int Int64Size = 8;
    private readonly Encoding m_encoding;
    /// <summary>
    /// Never grows; a write past its end makes Array.Copy throw and leaves Position unchanged.
    /// </summary>
    private byte[] m_array;
    private int m_position;

    public byte[] Buffer
    {
        get
        {
            // Returns the whole array, including any unwritten bytes after Position.
            return m_array;
        }
    }

    public int Position
    {
        get
        {
            return m_position;
        }
    }

    public BigEndianWriter(int initialSize)
    {
        int i = 18;
        m_encoding = Encoding.GetEncoding(PdfNamedAction.DecryptString("", i));
        m_array = new byte[initialSize];
    }

    public void Write(short value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        // BitConverter yields machine order; on a little-endian host the reversal turns 0x0102
        // from 02 01 into 01 02.
        Array.Reverse(bytes);
        Write(bytes);
    }

    public void Write(ushort value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        Array.Reverse(bytes);
        Write(bytes);
    }

    public void Write(int value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        Array.Reverse(bytes);
        Write(bytes);
    }

    public void Write(uint value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        Array.Reverse(bytes);
        Write(bytes);
    }

    public void Write(string data)
    {
        int i = 2;
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", i));
        }
        // Uses the encoding chosen in the constructor; no length prefix or terminator is written.
        byte[] buffer = m_encoding.GetBytes(data);
        Write(buffer);
    }

    public void WriteBytes(byte[] buffer)
    {
        Write(buffer);
    }

    private void Write(byte[] data)
    {
        int i = 18;
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", i));
        }
        Array.Copy(data, 0, m_array, m_position, data.Length);
        m_position += data.Length;
    }
}
