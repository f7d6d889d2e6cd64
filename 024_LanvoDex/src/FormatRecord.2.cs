/*
 * Reads and writes a fixed 28-byte formatting record through the RecordBase Deserialize and
 * Serialize overrides, which must visit the fields in the same order. The order is a 32-bit
 * identifier, a kind byte, a packed flag byte, nine reserved bytes, a mode byte, a 32-bit offset,
 * a 32-bit slot that is skipped on read and written as zero, and then four single bytes. Only six
 * fields have public properties; the flag booleans, reserved bytes, offset, spacing and alignment
 * are kept so they can be written back.
 */
using System.IO;

/// <summary>
/// Fixed-size formatting record with a packed flag byte.
/// </summary>
internal class FormatRecord : RecordBase
{
    #region Private Fields
    int identifier;
    byte kind;
    byte level;
    bool hasFlag4;
    bool hasFlag8;
    bool hasFlag16;
    bool hasFlag32;
    bool hasFlag64;
    byte[] reserved;
    byte mode;
    int offset;
    byte style;
    byte weight;
    byte spacing;
    byte alignment;
    #endregion Private Fields

    #region Public Properties
    public int Identifier
    {
        get { return identifier; }
        set { identifier = value; }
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

    public byte Style
    {
        get { return style; }
        set { style = value; }
    }

    public byte Weight
    {
        get { return weight; }
        set { weight = value; }
    }
    #endregion Public Properties

    public FormatRecord()
    {
    }

    protected override void Deserialize(System.IO.BinaryReader reader)
    {
        identifier = reader.ReadInt32();
        kind = reader.ReadByte();
        int flags = reader.ReadByte();
        // Bits 0 and 1 hold the level (0 to 3) and bits 2 to 6 become the five booleans; bit 7 is
        // not kept, so it is always written back as zero.
        level = (byte)(flags & 3);
        hasFlag4 = (flags & 4) == 4;
        hasFlag8 = (flags & 8) == 8;
        hasFlag16 = (flags & 16) == 16;
        hasFlag32 = (flags & 32) == 32;
        hasFlag64 = (flags & 64) == 64;
        // The nine reserved bytes are stored verbatim so a read followed by a write reproduces
        // them.
        reserved = new byte[9];
        for (int i = 0; i < reserved.Length; i++)
        {
            reserved[i] = reader.ReadByte();
        }
        mode = reader.ReadByte();
        offset = reader.ReadInt32();
        // The four bytes after the offset are read and not stored; Serialize writes a 32-bit 0 in
        // their place.
        reader.ReadInt32();
        style = reader.ReadByte();
        weight = reader.ReadByte();
        spacing = reader.ReadByte();
        alignment = reader.ReadByte();
    }

    protected override void Serialize(System.IO.BinaryWriter writer)
    {
        writer.Write(identifier);
        writer.Write(kind);
        // Rebuilds the flag byte from the same bit positions Deserialize split it into. For
        // example, level 2 with hasFlag8 and hasFlag32 set gives 2 | 8 | 32 = 42.
        writer.Write((byte)(level | (hasFlag4 ? 4 : 0) | (hasFlag8 ? 8 : 0) | (hasFlag16 ? 16 : 0) | (hasFlag32 ? 32 : 0) | (hasFlag64 ? 64 : 0)));
        foreach (byte value in reserved)
        {
            writer.Write(value);
        }
        writer.Write(mode);
        writer.Write(offset);
        writer.Write(0);
        writer.Write(style);
        writer.Write(weight);
        writer.Write(spacing);
        writer.Write(alignment);
    }
}
