/// <summary>
/// Holds a row, a column and a format index, and writes a record of type 513 with length 6. The
/// output is the type, the length, and then the three 16-bit values in that order.
/// </summary>
internal class TripleWordPacket : PacketBase
{
    private ushort row;
    private ushort column;
    private ushort formatIndex;

    internal TripleWordPacket(ushort row, ushort column, ushort formatIndex)
    {
        this.SetRecordType((short)513);
        this.SetLength((short)6);
        this.row = row;
        this.column = column;
        this.formatIndex = formatIndex;
    }

    internal override void WriteTo(BinaryStreamWriter writer)
    {
        writer.Write(this.GetRecordType());
        writer.Write(this.GetLength());
        writer.Write(this.row);
        writer.Write(this.column);
        writer.Write(this.formatIndex);
        return;
    }
}
