/*
 * Reads and writes one fixed-layout binary record: a 32-bit identifier, a kind byte, a packed byte
 * holding mode and five flags, nine bytes kept as they are, then level, extra, a skipped 32-bit
 * value and four single bytes. ReadBody and WriteBody handle the same fields in the same order, so
 * a record that was read writes back with the same layout.
 */
using System.IO;

internal class FormatRecord : RecordBase
{
    private int identifier;
    private byte kind;
    private byte mode;
    private bool flag4;
    private bool flag8;
    private bool flag16;
    private bool flag32;
    private bool flag64;
    private byte[] reserved;
    private byte level;
    private int extra;
    private byte index;
    private byte tag;
    private byte trailer1;
    private byte trailer2;

    public int GetIdentifier()
    {
        return identifier;
    }

    public void SetIdentifier(int value)
    {
        identifier = value;
    }

    public byte GetKind()
    {
        return kind;
    }

    public void SetKind(byte value)
    {
        kind = value;
    }

    public byte GetMode()
    {
        return mode;
    }

    public void SetMode(byte value)
    {
        mode = value;
    }

    public byte GetLevel()
    {
        return level;
    }

    public void SetLevel(byte value)
    {
        level = value;
    }

    public byte GetIndex()
    {
        return index;
    }

    public void SetIndex(byte value)
    {
        index = value;
    }

    public byte GetTag()
    {
        return tag;
    }

    public void SetTag(byte value)
    {
        tag = value;
    }

    protected override void ReadBody(BinaryReader reader)
    {
        identifier = reader.ReadInt32();
        kind = reader.ReadByte();
        // The packed byte is split with bit masks: bits 0-1 are the mode and bits 2-6 the flags,
        // so 0x47 gives mode 3 with flag4 and flag64 set; bit 7 is not stored and writes back as
        // zero.
        int num = reader.ReadByte();
        mode = (byte)(num & 3);
        flag4 = ((num & 4) == 4);
        flag8 = ((num & 8) == 8);
        flag16 = ((num & 0x10) == 16);
        flag32 = ((num & 0x20) == 32);
        flag64 = ((num & 0x40) == 64);
        reserved = new byte[9];
        for (int num2 = 0; num2 < reserved.Length; num2++)
        {
            reserved[num2] = reader.ReadByte();
        }

        level = reader.ReadByte();
        extra = reader.ReadInt32();
        // This 32-bit value is read and dropped; WriteBody puts four zero bytes in its place.
        reader.ReadInt32();
        index = reader.ReadByte();
        tag = reader.ReadByte();
        trailer1 = reader.ReadByte();
        trailer2 = reader.ReadByte();
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        writer.Write(identifier);
        writer.Write(kind);
        byte value = ((!flag64) ? ((byte)0) : ((byte)64));
        byte value2 = ((!flag32) ? ((byte)0) : ((byte)32));
        byte value3 = ((!flag16) ? ((byte)0) : ((byte)16));
        byte value4 = ((!flag8) ? ((byte)0) : ((byte)8));
        byte value5 = ((!flag4) ? ((byte)0) : ((byte)4));
        // Mode is ORed in without a mask, so values passed to SetMode must stay within 0-3 or they
        // would set flag bits.
        byte value6 = (byte)(mode | value5 | value4 | value3 | value2 | value);
        writer.Write(value6);
        // The reserved array is only allocated in ReadBody, so writing needs a prior read.
        byte[] array = reserved;
        for (int num = 0; num < array.Length; num++)
        {
            byte value7 = array[num];
            writer.Write(value7);
        }

        writer.Write(level);
        writer.Write(extra);
        writer.Write(0);
        writer.Write(index);
        writer.Write(tag);
        writer.Write(trailer1);
        writer.Write(trailer2);
    }

    public FormatRecord()
    {
    }
}
