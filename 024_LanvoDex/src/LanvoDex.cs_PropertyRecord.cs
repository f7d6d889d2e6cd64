/*
 * Reads and writes a fixed 28-byte record body: an Int32, a byte, a packed flag byte, nine raw
 * bytes, a byte, an Int32, a skipped Int32 and four trailing bytes. WriteBody emits the fields in
 * the same order as ReadBody, so a record that has been read can be written back. The skipped
 * Int32 is always written as 0, and bit 0x80 of the flag byte is not kept.
 */
using System;
using System.IO;

internal class PropertyRecord : FlagRecordBase
{
    private Int32 m_TLpPd;
    private Byte m_tTableWidth;
    private Byte m_unused;
    private bool m_tdxAbs;
    private bool m_tdyAbs;
    private bool m_fTableWidth;
    private bool m_tTableOverlap;
    private bool m_tCaptionFrame;
    /// <summary>
    /// Only ReadBody allocates this array and no property sets it, so WriteBody throws on a record
    /// whose body was never read.
    /// </summary>
    private Byte[] m_unusedText;
    private Byte m_tPc;
    private Int32 m_xaPage;
    private Byte m_yaPage;
    private Byte m_tHorzAnchor;
    private Byte m_pctHoriz1;
    private Byte m_pctHoriz2;

    public Int32 Code
    {
        get { return m_TLpPd; }
        set { m_TLpPd = value; }
    }

    public Byte Level
    {
        get { return m_tTableWidth; }
        set { m_tTableWidth = value; }
    }

    public Byte Kind
    {
        get { return m_unused; }
        set { m_unused = value; }
    }

    public Byte Flag
    {
        get { return m_tPc; }
        set { m_tPc = value; }
    }

    public Byte Extra
    {
        get { return m_yaPage; }
        set { m_yaPage = value; }
    }

    public Byte Tail
    {
        get { return m_tHorzAnchor; }
        set { m_tHorzAnchor = value; }
    }

    protected override void ReadBody(System.IO.BinaryReader br)
    {
        this.m_TLpPd = br.ReadInt32();
        this.m_tTableWidth = br.ReadByte();

        // This one byte holds Kind in its low two bits and five booleans in bits 0x04 to 0x40. For
        // example, 0x2D gives Kind 1 and sets tdxAbs (0x04), tdyAbs (0x08) and tTableOverlap
        // (0x20).
        byte b = br.ReadByte();
        this.m_unused = (byte)(b & 0x03);
        this.m_tdxAbs = (b & 0x4) == 0x4;
        this.m_tdyAbs = (b & 0x8) == 0x8;
        this.m_fTableWidth = (b & 0x10) == 0x10;
        this.m_tTableOverlap = (b & 0x20) == 0x20;
        this.m_tCaptionFrame = (b & 0x40) == 0x40;

        this.m_unusedText = new Byte[9];
        for (int i = 0; i < m_unusedText.Length; i++)
        {
            m_unusedText[i] = br.ReadByte();
        }

        this.m_tPc = br.ReadByte();
        this.m_xaPage = br.ReadInt32();
        // These four bytes are read only to advance the stream, and their value is lost.
        br.ReadInt32();

        this.m_yaPage = br.ReadByte();
        this.m_tHorzAnchor = br.ReadByte();
        this.m_pctHoriz1 = br.ReadByte();
        this.m_pctHoriz2 = br.ReadByte();
    }

    protected override void WriteBody(BinaryWriter bw)
    {
        bw.Write(m_TLpPd);
        bw.Write(m_tTableWidth);
        // This rebuilds the flag byte from its parts. Bit 0x80 was discarded on read, so it is
        // always written as 0 here.
        bw.Write((byte)(
            this.m_unused
            | (this.m_tdxAbs ? 0x04 : 0x00)
            | (this.m_tdyAbs ? 0x08 : 0x00)
            | (this.m_fTableWidth ? 0x10 : 0x00)
            | (this.m_tTableOverlap ? 0x20 : 0x00)
            | (this.m_tCaptionFrame ? 0x40 : 0x00)
        ));
        foreach (Byte b in this.m_unusedText)
        {
            bw.Write(b);
        }

        bw.Write(m_tPc);

        bw.Write(m_xaPage);
        bw.Write(0);

        bw.Write(this.m_yaPage);
        bw.Write(this.m_tHorzAnchor);
        bw.Write(this.m_pctHoriz1);
        bw.Write(this.m_pctHoriz2);
    }


}
