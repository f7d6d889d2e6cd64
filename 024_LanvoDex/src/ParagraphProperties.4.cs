/*
 * Reads and writes a fixed-layout binary record of paragraph settings: a start value, a flags
 * byte, a packed byte holding a level and five switches, nine opaque bytes, a tag, a count, an
 * ignored integer and four trailing bytes. Read and Write keep the same field order, so a record
 * read and written again keeps its bytes, apart from the ignored integer and bit 0x80 of the
 * packed byte. Read must run before Write, because Write walks the padding array that only Read
 * creates.
 */
using System;
using System.IO;

/// <summary>
/// Paragraph property settings and flags.
/// </summary>
internal class ParagraphProperties : RecordBase
{
    #region "Properties"
    public int Start
    {
        get
        {
            return start;
        }
        set
        {
            start = value;
        }
    }

    public byte Flags
    {
        get
        {
            return flags;
        }
        set
        {
            flags = value;
        }
    }

    public byte Level
    {
        get
        {
            return level;
        }
        set
        {
            level = value;
        }
    }

    public byte Tag
    {
        get
        {
            return tag;
        }
        set
        {
            tag = value;
        }
    }

    public byte Index
    {
        get
        {
            return index;
        }
        set
        {
            index = value;
        }
    }

    public byte Extra
    {
        get
        {
            return extra;
        }
        set
        {
            extra = value;
        }
    }
    #endregion

    #region Methods
    protected override void Read(BinaryReader br)
    {
        int iTemp;

        this.start = br.ReadInt32();
        this.flags = br.ReadByte();
        // The low two bits hold the level (0 to 3) and bits 0x4 to 0x40 hold the five switches.
        // For example, 0x26 gives level 2 with keepNext and widowControl set. Bit 0x80 is dropped.
        iTemp = br.ReadByte();
        this.level = (byte)(iTemp & 0x3);
        this.keepNext = ((iTemp & 0x4) == 0x4);
        this.keepTogether = ((iTemp & 0x8) == 0x8);
        this.pageBreakBefore = ((iTemp & 0x10) == 0x10);
        this.widowControl = ((iTemp & 0x20) == 0x20);
        this.justified = ((iTemp & 0x40) == 0x40);

        // The nine bytes are kept as they are and written back unchanged, so these positions
        // survive a round trip.
        this.padding = new byte[9];
        for (int i = 0; i < padding.Length; i++)
        {
            this.padding[i] = br.ReadByte();
        }

        this.tag = br.ReadByte();
        this.count = br.ReadInt32();
        // This integer is skipped and not stored; Write puts a zero in its place.
        br.ReadInt32();
        this.index = br.ReadByte();
        this.extra = br.ReadByte();
        this.reservedByte1 = br.ReadByte();
        this.reservedByte2 = br.ReadByte();
    }

    protected override void Write(BinaryWriter bw)
    {
        bw.Write(this.start);
        bw.Write(this.flags);
        // Level must stay between 0 and 3, because it is ORed unmasked into the same byte as the
        // switch bits.
        bw.Write((byte)(
            this.level |
            (keepNext ? 4 : 0) |
            (keepTogether ? 8 : 0) |
            (pageBreakBefore ? 16 : 0) |
            (widowControl ? 32 : 0) |
            (justified ? 64 : 0)));
        foreach (byte b in padding)
        {
            bw.Write((byte)b);
        }
        bw.Write((byte)this.tag);
        bw.Write(this.count);

        bw.Write((int)0);

        bw.Write((byte)this.index);
        bw.Write((byte)this.extra);
        bw.Write((byte)this.reservedByte1);
        bw.Write((byte)this.reservedByte2);
    }
    #endregion

    #region Fields
    private int start;
    private byte flags;
    private byte level;
    private bool keepNext;
    private bool keepTogether;
    private bool pageBreakBefore;
    private bool widowControl;
    private bool justified;
    private byte[] padding;
    private byte tag;
    private int count;
    private byte index;
    private byte extra;
    private byte reservedByte1;
    private byte reservedByte2;
    #endregion
}
