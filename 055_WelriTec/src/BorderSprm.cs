/*
 * Holds a four-byte record split into a code byte, a level byte, a reserved byte and a packed
 * byte, read from and written to a byte array at a given offset in that order. The packed byte
 * carries a count in bits 0 to 4 and a flag in bit 5.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
[CLSCompliant(false)]
internal class BorderSprm : WelriTec.BinaryRecord3
{
    private const int RecordSize = 4;
    private byte m_code;
    private byte m_level;
    private byte m_reserved;
    private byte m_packedByte;

    public BorderSprm(byte[] data, int offset)
    {
        WriteFrom(data, offset);
    }

    public BorderSprm()
    {
    }

    public byte Code
    {
        get { return m_code; }
        set { m_code = value; }
    }

    public byte Level
    {
        get { return m_level; }
        set { m_level = value; }
    }

    public byte Count
    {
        // For a packed byte of 167 (binary 10100111), the count is 167 & 31 = 7 and the flag is
        // set because bit 5 (32) is on.
        get { return (byte)(m_packedByte & 31); }
        set
        {
            byte count = value;
            // Mask 224 clears only bits 0 to 4, so the flag and the two top bits survive before
            // the new count is added.
            m_packedByte &= 224;
            m_packedByte += count;
        }
    }

    public bool IsFlagged
    {
        get
        {
            byte flag = (byte)(m_packedByte & 32);
            flag >>= 5;
            return flag == 1;
        }
        set
        {
            byte flag = (byte)(value ? 1 : 0);
            // Mask 223 clears only bit 5, so the count and the top two bits are kept.
            m_packedByte &= 223;
            flag <<= 5;
            m_packedByte += flag;
        }
    }

    public byte Reserved
    {
        get { return m_reserved; }
        set { m_reserved = value; }
    }

    public bool IsTerminator
    {
        get { return m_code == 255; }
    }

    internal byte PackedByte
    {
        get { return m_packedByte; }
        set { m_packedByte = value; }
    }

    internal override int GetSize()
    {
        return RecordSize;
    }

    internal override void WriteFrom(byte[] data, int offset)
    {
        m_code = data[offset];
        m_level = data[offset + 1];
        m_reserved = data[offset + 2];
        m_packedByte = data[offset + 3];
    }

    /// <summary>
    /// Returns the record size so the caller can advance its offset by four bytes per record.
    /// </summary>
    internal override int WriteTo(byte[] data, int offset)
    {
        data[offset] = m_code;
        data[offset + 1] = m_level;
        data[offset + 2] = m_reserved;
        data[offset + 3] = m_packedByte;
        return RecordSize;
    }
}
