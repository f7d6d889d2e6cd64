/*
 * Reads cell entries for a sheet from a record whose start position and header byte come from the
 * base class. AttachTable must run first, because it stores the sheet that Read writes to before
 * handing the reader, header byte and this object to RecordDispatcher. Each Read call takes one
 * offset byte and builds a blob either from a seeked location or as an empty blob.
 */
using System.IO;

internal class TableReader : BinaryRecordBase, IBinaryReadable
{
    private Sheet sheet;

    internal static bool initialized;

    internal TableReader(BinaryReader reader) : base(reader)
    {
    }

    internal void AttachTable(Sheet table)
    {
        this.sheet = table;
        // The sheet must be set before dispatching, because Read calls SetCell on it.
        RecordDispatcher.Dispatch(base.Reader(), base.HeaderByte(), this);
    }

    void IBinaryReadable.Read(BinaryReader reader, int row, int column)
    {
        SerializedBlob blob;
        int offset = reader.ReadByte();
        long position = reader.BaseStream.Position;
        try
        {
            if (offset != 0)
            {
                // Offsets count 2-byte units from the record start, so offset 10 points 20 bytes
                // past StartPosition.
                long position2 = base.StartPosition() + offset * 2;
                reader.BaseStream.Seek(position2, SeekOrigin.Begin);
                blob = new SerializedBlob(reader, true);
            }
            else
            {
                blob = new SerializedBlob();
            }
            this.sheet.SetCell(row, column, blob);
        }
        finally
        {
            // Restores the position just after the offset byte even if blob reading throws, so the
            // next entry is read from the right place.
            reader.BaseStream.Seek(position, SeekOrigin.Begin);
        }
    }
}
