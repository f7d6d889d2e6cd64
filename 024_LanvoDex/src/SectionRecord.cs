/*
 * Maps a fixed 28-byte record to fields and back: a 4-byte number, kind, a flags byte, nine
 * reserved bytes kept as read, mode, a 4-byte dataValue, an unused 4-byte field, tag, extra and
 * two trailing bytes. Write emits the fields in the same order. A read-then-write round trip
 * therefore reproduces the bytes, except that the unused field is written as 0 and flag bit 7 is
 * dropped.
 */
using System.IO;

internal class SectionRecord : RecordBase
{
    private int number;
    private byte kind;
    private byte level;
    private bool flagBit2;
    private bool flagBit3;
    private bool flagBit4;
    private bool flagBit5;
    private bool flagBit6;
    private byte[] reservedBytes;
    private byte mode;
    private int dataValue;
    private byte tag;
    private byte extra;
    private byte trailingByte1;
    private byte trailingByte2;

    public int Number
    {
        get { return number; }
        set { number = value; }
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

    public byte Mode
    {
        get { return mode; }
        set { mode = value; }
    }

    public byte Tag
    {
        get { return tag; }
        set { tag = value; }
    }

    public byte Extra
    {
        get { return extra; }
        set { extra = value; }
    }

    protected override void Read(BinaryReader reader)
    {
        number = reader.ReadInt32();
        kind = reader.ReadByte();
        // The low two bits give level (0 to 3), and bits 2 to 6 become the booleans. For example,
        // flags 71 = 64 + 4 + 3 yields level 3 with flagBit2 and flagBit6 set; bit 7 is not kept
        // anywhere.
        int flags = reader.ReadByte();
        level = (byte)(flags & 3);
        flagBit2 = (flags & 4) == 4;
        flagBit3 = (flags & 8) == 8;
        flagBit4 = (flags & 16) == 16;
        flagBit5 = (flags & 32) == 32;
        flagBit6 = (flags & 64) == 64;
        reservedBytes = new byte[9];
        for (int i = 0; i < reservedBytes.Length; i++)
        {
            reservedBytes[i] = reader.ReadByte();
        }

        mode = reader.ReadByte();
        dataValue = reader.ReadInt32();
        reader.ReadInt32();
        tag = reader.ReadByte();
        extra = reader.ReadByte();
        trailingByte1 = reader.ReadByte();
        trailingByte2 = reader.ReadByte();
    }

    protected override void Write(BinaryWriter writer)
    {
        writer.Write(number);
        writer.Write(kind);
        writer.Write((byte)(level | (flagBit2 ? 4 : 0) | (flagBit3 ? 8 : 0) | (flagBit4 ? 16 : 0) | (flagBit5 ? 32 : 0) | (flagBit6 ? 64 : 0)));
        // reservedBytes is only allocated in Read, so Write expects Read to have run first on this
        // instance.
        foreach (byte value in reservedBytes)
        {
            writer.Write(value);
        }

        writer.Write(mode);
        writer.Write(dataValue);
        writer.Write(0);
        writer.Write(tag);
        writer.Write(extra);
        writer.Write(trailingByte1);
        writer.Write(trailingByte2);
    }

    public SectionRecord()
    {
    }
}
