/*
 * Reads and writes a record made of a header followed by a list of entries. On reading, the header
 * comes first because it supplies both the entry count and the format version. The entries are
 * then read through a VersionedReader over the same stream, and the version sets that reader's
 * flag. Writing emits the header and then each entry with the given writer.
 */
using System.Collections;
using System.IO;

/// <summary>
/// A record made of a header followed by a list of entries.
/// </summary>
internal class RecordContainer : RecordBase2
{
    #region Fields

    private DocumentHeader header = new DocumentHeader();
    /// <summary>
    /// Holds RecordEntry objects. WriteContent casts each item, so an item of another type throws
    /// InvalidCastException.
    /// </summary>
    private ArrayList entries = new ArrayList();

    #endregion

    #region Properties

    public DocumentHeader Header
    {
        get
        {
            return header;
        }
        set
        {
            header = value;
        }
    }

    public ArrayList Entries
    {
        get
        {
            return entries;
        }
        set
        {
            entries = value;
        }
    }

    #endregion

    #region Methods

    protected override void ReadContent(BinaryReader reader)
    {
        Header.Read(reader);
        // The count is a ushort, so at most 65535 entries are read, and a count of zero reads
        // none.
        ushort count = Header.GetInfo().GetFormat().GetRecordCount();
        // The flag passed to the reader is true only when the format version is above zero.
        VersionedReader entryReader = new VersionedReader(reader.BaseStream, header.GetInfo().GetFormat().GetVersion() > 0);
        for (int index = 0; index < count; index++)
        {
            RecordEntry entry = new RecordEntry();
            entry.Read((BinaryReader)entryReader);
            Entries.Add(entry);
        }
    }

    /// <summary>
    /// The header is written as held and its count is not recomputed here, so it must match
    /// Entries.Count for the record to read back the same way.
    /// </summary>
    protected override void WriteContent(BinaryWriter writer)
    {
        Header.Write(writer);
        foreach (RecordEntry entry in Entries)
        {
            entry.Write(writer);
        }
    }

    #endregion
}
