using System.IO;
using System;

internal partial class PictureInfo : RecordBase
{
    /// <summary>
    /// Gets or sets the offset.
    /// </summary>
    public Int32 Offset()
    {
        return offset;
    }
    public void SetOffset(Int32 value)
    {
        offset = value;
    }

    /// <summary>
    /// Gets or sets the kind.
    /// </summary>
    public byte Kind()
    {
        return kind;
    }
    public void SetKind(byte value)
    {
        kind = value;
    }

    /// <summary>
    /// Gets or sets the mode (low two bits of the flags byte).
    /// </summary>
    public byte Mode()
    {
        return mode;
    }
    public void SetMode(byte value)
    {
        mode = value;
    }

    /// <summary>
    /// Gets or sets the code.
    /// </summary>
    public byte Code()
    {
        return code;
    }
    public void SetCode(byte value)
    {
        code = value;
    }

    /// <summary>
    /// Gets or sets the index.
    /// </summary>
    public byte Index()
    {
        return index;
    }
    public void SetIndex(byte value)
    {
        index = value;
    }

    /// <summary>
    /// Gets or sets the mark.
    /// </summary>
    public byte Mark()
    {
        return mark;
    }
    public void SetMark(byte value)
    {
        mark = value;
    }

    protected override void Read(BinaryReader reader)
    {
        offset = reader.ReadInt32();
        kind = reader.ReadByte();
        var flags = reader.ReadByte();
        mode = (byte)(flags & 0x03);
        flagBit2 = (flags & 0x04) == 0x04;
        flagBit3 = (flags & 0x08) == 0x08;
        flagBit4 = (flags & 0x10) == 0x10;
        flagBit5 = (flags & 0x20) == 0x20;
        flagBit6 = (flags & 0x40) == 0x40;
        data = new byte[9];
        for (int i = 0; i < data.Length; i++)
            data[i] = reader.ReadByte();
        code = reader.ReadByte();
        adjustment = reader.ReadInt32();
        reader.ReadInt32();
        index = reader.ReadByte();
        mark = reader.ReadByte();
        tailByte1 = reader.ReadByte();
        tailByte2 = reader.ReadByte();
    }

    protected override void Write(BinaryWriter writer)
    {
        writer.Write(offset);
        writer.Write(kind);
        writer.Write((byte)(mode | (flagBit2 ? 0x04 : 0) | (flagBit3 ? 0x08 : 0)
            | (flagBit4 ? 0x10 : 0) | (flagBit5 ? 0x20 : 0) | (flagBit6 ? 0x40 : 0)));
        foreach (var value in data) writer.Write(value);
        writer.Write(code);
        writer.Write(adjustment);
        writer.Write((int)0);
        writer.Write(index);
        writer.Write(mark);
        writer.Write(tailByte1);
        writer.Write(tailByte2);
    }
}
