/// <summary>
/// Parses a property entry: two skipped bytes, flag and type bytes, a 16-bit width, a 32-bit offset
/// and a tag byte, then Left and Top only when HasPosition is set, otherwise both stay 0.
/// </summary>
internal class PropertyRecord {
    internal ModeFlags Flags;
    internal FontWeightClass Type;
    internal int Width;
    internal int Offset;
    internal int Tag;
    internal int Left;
    internal int Top;
    internal PropertyRecord(System.IO.BinaryReader reader) {
        reader.ReadByte();
        reader.ReadByte();
        Flags = (ModeFlags)reader.ReadByte();
        Type = (FontWeightClass)reader.ReadByte();
        Width = reader.ReadUInt16();
        Offset = reader.ReadInt32();
        Tag = reader.ReadByte();
        if ((Flags & ModeFlags.HasPosition) != 0) {
            Left = reader.ReadUInt16();
            Top = reader.ReadUInt16();
        }
    }
}
