/*
 * Reads and writes a four-word record followed by a nested FlagsRecord. The words are a width, two
 * words that each pack a 4-bit low field with a 12-bit high field, and a plain offset word. Detail
 * is created in the constructor so that reading can fill it in place.
 */
using System.IO;

internal class BorderRecord : SerializableBase
{
    public ushort Width { get; set; }

    public ushort Kind { get; set; }

    public ushort Spacing { get; set; }

    public ushort Padding { get; set; }

    public ushort Margin { get; set; }

    public ushort Offset { get; set; }

    public FlagsRecord Detail { get; set; }

    protected override void ReadFrom(BinaryReader reader)
    {
        ushort num;
        num = reader.ReadUInt16();
        // Only the low 12 bits are kept on read, but WriteTo writes Width without masking it.
        Width = (ushort)(num & 0xFFF);
        num = reader.ReadUInt16();
        Kind = (ushort)(num & 0xF);
        Spacing = (ushort)(num >> 4);
        num = reader.ReadUInt16();
        Margin = (ushort)(num & 0xF);
        Padding = (ushort)(num >> 4);
        Offset = reader.ReadUInt16();
        Detail.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void WriteTo(BinaryWriter writer)
    {
        writer.Write(Width);
        // Kind must stay within 0–15 or its bits overlap Spacing; for example, Kind 3 and Spacing
        // 10 pack to 3 | 160 = 163.
        ushort value = (ushort)(Kind | (Spacing << 4));
        writer.Write(value);
        // Same packing as the previous word, with Margin in the low 4 bits and Padding in the
        // upper 12.
        value = (ushort)(Margin | (Padding << 4));
        writer.Write(value);
        writer.Write(Offset);
        Detail.__n0e6523810856a138a75dec70(writer);
    }

    public BorderRecord()
    {
        Detail = new FlagsRecord();
    }
}
