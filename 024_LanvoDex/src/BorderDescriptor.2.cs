/*
 * Reads and writes one fixed-layout binary record of 28 bytes. ReadFrom decodes the fields in a
 * set order and WriteTo emits them in the same order, so a field added to one method must be added
 * to the other at the same position. The byte after kind packs a two-bit style and five single-bit
 * flags.
 */
using System.IO;

internal class BorderDescriptor : RecordBase {
    private int id;
    private byte kind;
    private byte style;
    private bool flag1;
    private bool flag2;
    private bool flag3;
    private bool flag4;
    private bool flag5;
    private byte[] values;
    private byte level;
    private int offset;
    private byte top;
    private byte left;
    private byte tail1;
    private byte tail2;

    public int Id {
        get { return id; }
        set { id = value; }
    }

    public byte Kind {
        get { return kind; }
        set { kind = value; }
    }

    public byte Style {
        get { return style; }
        set { style = value; }
    }

    public byte Level {
        get { return level; }
        set { level = value; }
    }

    public byte Top {
        get { return top; }
        set { top = value; }
    }

    public byte Left {
        get { return left; }
        set { left = value; }
    }

    protected override void ReadFrom(BinaryReader reader) {
        id = reader.ReadInt32();
        kind = reader.ReadByte();
        int flags = reader.ReadByte();
        // The low two bits (mask 3) give style 0 to 3, and bits 2 to 6 become flag1 to flag5. Bit
        // 7 is dropped, so 0x85 reads as style 1 with flag1 set and is written back as 0x05.
        style = (byte)(flags & 3);
        flag1 = (flags & 4) == 4;
        flag2 = (flags & 8) == 8;
        flag3 = (flags & 16) == 16;
        flag4 = (flags & 32) == 32;
        flag5 = (flags & 64) == 64;
        // The nine bytes are kept in order and written back unchanged by WriteTo's loop.
        values = new byte[9];
        for (int i = 0; i < values.Length; i++) {
            values[i] = reader.ReadByte();
        }
        level = reader.ReadByte();
        offset = reader.ReadInt32();
        // These four bytes are read and discarded. WriteTo writes a zero Int32 in their place, so
        // their original value is not kept.
        reader.ReadInt32();
        top = reader.ReadByte();
        left = reader.ReadByte();
        tail1 = reader.ReadByte();
        tail2 = reader.ReadByte();
    }

    protected override void WriteTo(BinaryWriter writer) {
        writer.Write(id);
        writer.Write(kind);
        writer.Write((byte)(style | (flag1 ? 4 : 0) | (flag2 ? 8 : 0) | (flag3 ? 16 : 0) | (flag4 ? 32 : 0) | (flag5 ? 64 : 0)));
        // After ReadFrom, values holds exactly nine bytes, which keeps the written length equal to
        // the 28 bytes read: 4+1+1+9+1+4+4+1+1+1+1.
        foreach (byte value in values) {
            writer.Write(value);
        }
        writer.Write(level);
        writer.Write(offset);
        writer.Write(0);
        writer.Write(top);
        writer.Write(left);
        writer.Write(tail1);
        writer.Write(tail2);
    }

    public BorderDescriptor() {
    }
}
