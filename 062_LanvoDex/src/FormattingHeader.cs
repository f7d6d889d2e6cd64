/*
 * Reads and writes a fixed binary layout: a 32-bit id, a kind byte, a packed byte holding a
 * two-bit level and five flags, nine reserved bytes, a width byte, two 32-bit values, and four
 * single bytes. ReadContent unpacks the packed byte into separate fields, and WriteContent packs
 * them back in the same order. The second 32-bit value is not kept.
 */
using System.IO;

internal class FormattingHeader : BinaryRecord
{
    private int id;

    private byte kind;

    private byte level;

    private bool flagA;

    private bool flagB;

    private bool flagC;

    private bool flagD;

    private bool flagE;

    private byte[] reserved;

    private byte width;

    private int extra;

    private byte shade;

    private byte tint;

    private byte trailingA;

    private byte trailingB;

    public int Id
    {
        get { return id; }
        set { id = value; }
    }

    public byte Kind
    {
        get { return kind; }
        set { kind = value; }
    }

    public byte Level
    {
        get { return level; }
        set { level = value; }
    }

    public byte Width
    {
        get { return width; }
        set { width = value; }
    }

    public byte Shade
    {
        get { return shade; }
        set { shade = value; }
    }

    public byte Tint
    {
        get { return tint; }
        set { tint = value; }
    }

    protected override void ReadContent(BinaryReader reader)
    {
        id = reader.ReadInt32();

        kind = reader.ReadByte();

        // Bits 0-1 give the level (0-3) and bits 2-6 give flagA to flagE; bit 7 is dropped. For
        // example, 0x2D (binary 101101) gives level 1 with flagA, flagB and flagD set.
        int num = reader.ReadByte();

        level = (byte)(num & 3);

        flagA = ((num & 4) == 4);

        flagB = ((num & 8) == 8);

        flagC = ((num & 0x10) == 16);

        flagD = ((num & 0x20) == 32);

        flagE = ((num & 0x40) == 64);

        reserved = new byte[9];

        for (int i = 0; i < reserved.Length; i++)
        {
            reserved[i] = reader.ReadByte();
        }

        width = reader.ReadByte();

        extra = reader.ReadInt32();
        // This value is read and discarded, and WriteContent writes 0 in its place, so a nonzero
        // value here is lost on a round trip.
        reader.ReadInt32();
        shade = reader.ReadByte();

        tint = reader.ReadByte();

        trailingA = reader.ReadByte();

        trailingB = reader.ReadByte();
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        writer.Write(id);

        writer.Write(kind);
        // This is the inverse of the unpacking in ReadContent. Level is not masked, so it must
        // stay within 0-3; level 5, for example, would also set the flagA bit.
        writer.Write((byte)(level | (flagA ? 4 : 0) | (flagB ? 8 : 0) | (flagC ? 16 : 0) | (flagD ? 32 : 0) | (flagE ? 64 : 0)));

        // Writes back the nine bytes kept by ReadContent, which is the only place that allocates
        // this array.
        byte[] array = reserved;
        for (int i = 0; i < array.Length; i++)
        {
            byte b = array[i];

            writer.Write(b);
        }

        writer.Write(width);

        writer.Write(extra);

        writer.Write(0);

        writer.Write(shade);

        writer.Write(tint);

        writer.Write(trailingA);

        writer.Write(trailingB);
    }

    public FormattingHeader()
    {
    }
}
