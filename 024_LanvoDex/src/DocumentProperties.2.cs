/*
 * Holds one fixed-layout record of 28 bytes that Read fills and Write emits in the same field
 * order, so reading and then writing reproduces the layout. The second byte after Position is
 * split into a two-bit Kind and five single-bit flags on read and packed back together on write.
 * The four bytes after number are skipped on read and written as zero.
 */
using System.IO;

internal class DocumentProperties : RecordBase
{
    private int position;
    private byte level;
    private byte kind;
    private bool flag2;
    private bool flag3;
    private bool flag4;
    private bool flag5;
    private bool flag6;
    private byte[] reserved;
    private byte tag;
    private int number;
    private byte mark;
    private byte extra;
    private byte spare1;
    private byte spare2;

    public int Position
    {
        get { return position; }
        set { position = value; }
    }

    public byte Level
    {
        get { return level; }
        set { level = value; }
    }

    public byte Kind
    {
        get { return kind; }
        set { kind = value; }
    }

    public byte Tag
    {
        get { return tag; }
        set { tag = value; }
    }

    public byte Mark
    {
        get { return mark; }
        set { mark = value; }
    }

    public byte Extra
    {
        get { return extra; }
        set { extra = value; }
    }

    protected override void Read(BinaryReader reader)
    {
        position = reader.ReadInt32();
        level = reader.ReadByte();
        // Bits 0-1 give kind (0 to 3) and bits 2-6 give the flags, while bit 0x80 isn't kept and
        // so comes back as zero on write; for 0x2D, kind is 1 and flag2, flag3 and flag5 are set.
        int num = reader.ReadByte();
        kind = (byte)(num & 0x03);
        flag2 = (num & 0x04) == 0x04;
        flag3 = (num & 0x08) == 0x08;
        flag4 = (num & 0x10) == 0x10;
        flag5 = (num & 0x20) == 0x20;
        flag6 = (num & 0x40) == 0x40;
        // The nine bytes are kept exactly as read so Write can copy them back unchanged.
        reserved = new byte[9];
        for (int i = 0; i < reserved.Length; i++)
        {
            reserved[i] = reader.ReadByte();
        }
        tag = reader.ReadByte();
        number = reader.ReadInt32();
        reader.ReadInt32();
        mark = reader.ReadByte();
        extra = reader.ReadByte();
        spare1 = reader.ReadByte();
        spare2 = reader.ReadByte();
    }

    protected override void Write(BinaryWriter writer)
    {
        writer.Write(position);
        writer.Write(level);
        writer.Write((byte)(kind | (flag2 ? 0x04 : 0) | (flag3 ? 0x08 : 0) | (flag4 ? 0x10 : 0) | (flag5 ? 0x20 : 0) | (flag6 ? 0x40 : 0)));

        byte[] buffer = reserved;
        for (int i = 0; i < buffer.Length; i++)
        {
            byte value = buffer[i];
            writer.Write(value);
        }
        writer.Write(tag);
        writer.Write(number);
        writer.Write((int)0);
        writer.Write(mark);
        writer.Write(extra);
        writer.Write(spare1);
        writer.Write(spare2);
    }

    public DocumentProperties()
    {
    }
}
