/*
 * Reads and writes nine 16-bit fields, 18 bytes, keeping six of them; the three unnamed slots are
 * skipped on read and filled with the constants 1, 15 and 0 on write, so their read values do not
 * survive a round trip.
 */
using System.IO;

internal class TableHeaderRecord :
      RecordBase
{
    internal ushort MajorVersion { get; set; }

    /// <summary>
    /// Only ReadBody sets this, so a new instance writes 0.
    /// </summary>
    internal ushort TableCount { get; private set; }

    internal ushort EntrySize { get; set; }

    internal short Left { get; set; }

    internal short Top { get; set; }

    internal short Right { get; set; }

    protected override void ReadBody(System.IO.BinaryReader reader)
    {
        MajorVersion = reader.ReadUInt16();
        TableCount = reader.ReadUInt16();
        reader.ReadUInt16();
        EntrySize = reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        Left = reader.ReadInt16();
        Top = reader.ReadInt16();
        Right = reader.ReadInt16();
    }

    protected override void WriteBody(System.IO.BinaryWriter writer)
    {
        writer.Write(MajorVersion);
        writer.Write(TableCount);
        writer.Write((short)1);
        writer.Write(EntrySize);
        writer.Write((ushort)15);
        writer.Write((ushort)0);
        writer.Write(Left);
        writer.Write(Top);
        writer.Write(Right);
    }

    public TableHeaderRecord()
    {
    }
}
