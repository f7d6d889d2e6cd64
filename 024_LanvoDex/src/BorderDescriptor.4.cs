/*
 * Holds one fixed-size border record and moves it to and from a binary stream through the Read and
 * Write overrides of RecordBase. Read takes 28 bytes in a fixed order, and Write emits the same
 * layout in the same order, so the two must change together.
 */
using System.IO;

internal class BorderDescriptor : RecordBase
{
    private int size;
    private byte kind;
    private byte mode;
    private bool flag04;
    private bool flag08;
    private bool flag10;
    private bool flag20;
    private bool flag40;
    private byte[] extraBytes;
    private byte category;
    private int value;
    private byte status;
    private byte level;
    private byte trailer1;
    private byte trailer2;

    public BorderDescriptor()
    {
    }

    public int GetSize() { return size; }
    public void SetSize(int value) { size = value; }
    public byte GetKind() { return kind; }
    public void SetKind(byte value) { kind = value; }
    public byte GetMode() { return mode; }
    public void SetMode(byte value) { mode = value; }
    public byte GetCategory() { return category; }
    public void SetCategory(byte value) { category = value; }
    public byte GetStatus() { return status; }
    public void SetStatus(byte value) { status = value; }
    public byte GetLevel() { return level; }
    public void SetLevel(byte value) { level = value; }

    /// <summary>
    /// Reads the fields in stream order. The int32 after value is consumed and discarded, so its
    /// content is not kept.
    /// </summary>
    protected override void Read(BinaryReader reader)
    {
        size = reader.ReadInt32();
        kind = reader.ReadByte();
        // Bits 0-1 hold the mode and bits 2-6 the five booleans. Bit 7 is not stored. For example,
        // 77 (64+8+4+1) gives mode 1 with flag04, flag08 and flag40 set.
        int flags = reader.ReadByte();
        mode = (byte)(flags & 3);
        flag04 = (flags & 4) == 4;
        flag08 = (flags & 8) == 8;
        flag10 = (flags & 16) == 16;
        flag20 = (flags & 32) == 32;
        flag40 = (flags & 64) == 64;
        extraBytes = new byte[9];
        for (int i = 0; i < extraBytes.Length; i++)
        {
            extraBytes[i] = reader.ReadByte();
        }
        category = reader.ReadByte();
        value = reader.ReadInt32();
        reader.ReadInt32();
        status = reader.ReadByte();
        level = reader.ReadByte();
        trailer1 = reader.ReadByte();
        trailer2 = reader.ReadByte();
    }

    /// <summary>
    /// Rebuilds the flags byte from mode and the booleans, so mode must stay within 0-3 or it
    /// spills into the flag bits. The discarded int32 goes out as zero, and extraBytes, which only
    /// Read fills, is written back unchanged.
    /// </summary>
    protected override void Write(BinaryWriter writer)
    {
        writer.Write(size);
        writer.Write(kind);
        writer.Write((byte)(mode | (flag04 ? 4 : 0) | (flag08 ? 8 : 0) | (flag10 ? 16 : 0) | (flag20 ? 32 : 0) | (flag40 ? 64 : 0)));
        byte[] bytes = extraBytes;
        for (int i = 0; i < bytes.Length; i++)
        {
            writer.Write(bytes[i]);
        }
        writer.Write(category);
        writer.Write(value);
        writer.Write(0);
        writer.Write(status);
        writer.Write(level);
        writer.Write(trailer1);
        writer.Write(trailer2);
    }
}
