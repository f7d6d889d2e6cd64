/*
 * Keeps subtitle records in insertion order and writes them out, stamping each with the list id
 * first. AddRecord returns the new count, the record's one-based index.
 */
using System.Collections;
using System.IO;

internal class RecordList : IRecordList
{
    private readonly ArrayList _records = new ArrayList();

    public RecordList()
    {
    }

    SubtitleRecord IRecordList.GetRecord(int index)
    {
        if (_records.Count == 0)
            return null;
        // Indexes above the count clamp to the last record, e.g. index 9 with 4 records gives the
        // fourth.
        return (SubtitleRecord)_records[(index > _records.Count ? _records.Count : index) - 1];
    }

    int IRecordList.AddRecord(SubtitleRecord record)
    {
        _records.Add(record);
        return _records.Count;
    }

    internal void Write(BinaryWriter binaryWriter, int listId)
    {
        foreach (SubtitleRecord record in _records)
        {
            record.ListId = (uint)listId;
            record.Write(binaryWriter);
        }
    }
}
