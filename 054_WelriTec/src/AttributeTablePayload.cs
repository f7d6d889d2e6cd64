/*
 * Reads an attribute table from the binary reader and hands each decoded cell to an EntryWriter.
 * Attach stores the writer and starts TableReader, which calls ReadEntry back for each cell with
 * its row and column.
 */
using System.IO;

internal class AttributeTablePayload : PayloadBase, IEntryTableReader {
    private EntryWriter writer;
    internal static bool isReady;

    internal AttributeTablePayload(BinaryReader reader) : base(reader) {
    }

    internal void Attach(EntryWriter target) {
        // This must be set before ReadTable runs, because every ReadEntry callback adds to it.
        writer = target;
        TableReader.ReadTable(GetReader(), GetTableOffset(), this);
    }

    void IEntryTableReader.ReadEntry(BinaryReader reader, int row, int column) {
        AttributeValue3 value;
        int index = reader.ReadByte();
        long position = reader.BaseStream.Position;
        try {
            if (index != 0) {
                // A nonzero byte selects a two-byte slot past the data offset, so index 3 is read
                // at data offset plus 6.
                long offset = GetDataOffset() + index * 2;
                reader.BaseStream.Seek(offset, SeekOrigin.Begin);
                value = new AttributeValue3(reader, true);
            } else {
                value = new AttributeValue3();
            }
            writer.Add(row, column, value);
        } finally {
            // This returns to the spot just after the index byte, even when parsing fails, so the
            // table reader goes on from the next cell.
            reader.BaseStream.Seek(position, SeekOrigin.Begin);
        }
    }
}
