/*
 * Reads a table of entries and, for each one, loads a compact-form CompressedRecord from an offset
 * given by its header into the attached collection.
 */
using System.IO;

internal class SectionRecord : PayloadBase, IEntryTableReader
{
    #region Fields

    #region Private

    private EntryCollection3 entries;

    #endregion

    #endregion

    #region Constructors

    internal SectionRecord(BinaryReader A_0)
        : base(A_0)
    {
        /* Empty. */
    }

    #endregion

    #region Methods

    internal void Attach(EntryCollection3 A_0)
    {
        // Assigned before ReadTable, because the entry callback writes into it.
        entries = A_0;
        TableReader.ReadTable(kuy(), kux(), this);
    }

    void IEntryTableReader.__n5feceb66ffc86f38d952786c(BinaryReader A_0, int A_1, int A_2)
    {
        CompressedRecord value;
        RecordHeader header = new RecordHeader(A_0);
        long position = A_0.BaseStream.Position;
        try
        {
            if (header.xnd != 0)
            {
                // The offset is kuw() plus xnd 2-byte units, so 1024 and 5 give 1034, while an xnd
                // of 0 yields an empty record. The finally block restores the position so the next
                // header is read in sequence.
                long num = (long)kuw() + ((long)header.xnd) * 2L;
                A_0.BaseStream.Seek(num, SeekOrigin.Begin);
                value = new CompressedRecord(A_0, true);
            }
            else
            {
                value = new CompressedRecord();
            }
            entries.dlv(A_1, A_2, value);
        }
        finally
        {
            A_0.BaseStream.Seek(position, SeekOrigin.Begin);
        }
    }

    #endregion
}
