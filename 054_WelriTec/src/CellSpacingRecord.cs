/// <summary>
/// Holds one six-byte cell spacing entry: a start column and end column as unsigned 16-bit values,
/// then a signed 16-bit spacing. They are read and written in that order, and the casts on write
/// truncate values outside 16-bit ranges.
/// </summary>
internal class CellSpacingRecord : IBinarySerializable
{
    internal const int RecordSize = 6;
    internal int startColumn;
    internal int endColumn;
    internal int spacing;

    internal CellSpacingRecord()
    {
    }

    internal CellSpacingRecord(System.IO.BinaryReader reader)
    {
        this.startColumn = reader.ReadUInt16();
        this.endColumn = reader.ReadUInt16();
        this.spacing = reader.ReadInt16();
    }

    void IBinarySerializable.WriteTo(System.IO.BinaryWriter writer)
    {
        writer.Write((ushort)startColumn);
        writer.Write((ushort)endColumn);
        writer.Write((short)this.spacing);
    }
}
