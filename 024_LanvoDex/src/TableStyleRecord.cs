/*
 * Reads and writes a fixed 28-byte record field by field, in the same order both ways. One flag
 * byte is split into a two-bit level and five single-bit flags, and nine bytes are kept unchanged
 * as a block. One four-byte value is skipped on read and written back as zero. Only some fields
 * have accessors, so the rest keep their values only through a read followed by a write.
 */
using System.IO;

internal class TableStyleRecord : RecordBase
{
    private int offset;
    private byte kind;
    private byte level;
    private bool flagBit2;
    private bool flagBit3;
    private bool flagBit4;
    private bool flagBit5;
    private bool flagBit6;
    /// <summary>
    /// Always nine bytes after ReadFrom. WriteTo loops over this array, so on a new instance it
    /// must be filled by a read first.
    /// </summary>
    private byte[] reservedBytes;
    private byte index;
    private int extraValue;
    private byte marker;
    private byte code;
    private byte tailByte1;
    private byte tailByte2;

    [global::System.Runtime.CompilerServices.SpecialName]
    public int GetOffset()
    {
        return offset;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetOffset(int value)
    {
        offset = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public byte GetKind()
    {
        return kind;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetKind(byte value)
    {
        kind = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public byte GetLevel()
    {
        return level;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetLevel(byte value)
    {
        level = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public byte GetIndex()
    {
        return index;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetIndex(byte value)
    {
        index = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public byte GetMarker()
    {
        return marker;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetMarker(byte value)
    {
        marker = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public byte GetCode()
    {
        return code;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetCode(byte value)
    {
        code = value;
    }

    protected override void ReadFrom(BinaryReader reader)
    {
        offset = reader.ReadInt32();
        kind = reader.ReadByte();
        int flags = reader.ReadByte();
        // Bits 0–1 give the level and bits 2–6 give the flags, while bit 7 is dropped. For a flag
        // byte of 71, level is 3 and flagBit2 and flagBit6 are set.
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
        index = reader.ReadByte();
        extraValue = reader.ReadInt32();
        // This value is discarded, and WriteTo puts zero in its place.
        reader.ReadInt32();
        marker = reader.ReadByte();
        code = reader.ReadByte();
        tailByte1 = reader.ReadByte();
        tailByte2 = reader.ReadByte();
    }

    protected override void WriteTo(BinaryWriter writer)
    {
        writer.Write(offset);
        writer.Write(kind);
        // Level is not masked here, so it must stay in 0 to 3 or it would set flag bits. A level
        // of 3 with only flagBit6 set gives 3 | 64 = 67.
        writer.Write((byte)(level | (flagBit2 ? 4 : 0) | (flagBit3 ? 8 : 0) | (flagBit4 ? 16 : 0) | (flagBit5 ? 32 : 0) | (flagBit6 ? 64 : 0)));
        byte[] bytes = reservedBytes;
        for (int i = 0; i < bytes.Length; i++)
        {
            byte value = bytes[i];
            writer.Write(value);
        }
        writer.Write(index);
        writer.Write(extraValue);
        // Written as an Int32 zero to fill the four bytes skipped on read.
        writer.Write(0);
        writer.Write(marker);
        writer.Write(code);
        writer.Write(tailByte1);
        writer.Write(tailByte2);
    }

    public TableStyleRecord()
    {
    }
}
