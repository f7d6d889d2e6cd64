/// <summary>
/// Holds a run of records that starts with a stream id record and ends before the next one.
/// CollectRecords fills it from a larger list and returns where the next run starts, and the
/// leading record's identifier is read and written through RecordIndex and SetRecordIndex.
/// </summary>
internal class RecordSequence : System.ICloneable
{
    private System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw> records;
    [System.Runtime.CompilerServices.SpecialName]
    private StreamIdRecord GetStreamIdRecord()
    {
        if (records == null)
        {
            return null;
        }
        return records.Count > 0 ? records[0] as StreamIdRecord : null;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int RecordIndex()
    {
        StreamIdRecord record = GetStreamIdRecord();
        if (record == null)
        {
            return -1;
        }
        return record.Identifier;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetRecordIndex(int value)
    {
        // Needs a leading StreamIdRecord, or the null result throws NullReferenceException; the
        // ushort cast wraps values outside 0 to 65535, so 65536 becomes 0.
        GetStreamIdRecord().Identifier = (ushort)value;
    }
    public RecordSequence()
    {
    }
    public RecordSequence(System.Collections.Generic.IList<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw> source,
                          int index)
    {
        CollectRecords(source, index);
    }
    public int CollectRecords(System.Collections.Generic.IList<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw> source,
                              int index)
    {
        records = new System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw>();
        MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record = source[index];
        if (record.TypeCode != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.StreamId)
        {
            throw new System.ArgumentOutOfRangeException();
        }
        int count = source.Count;
        // Example: for types StreamId, A, B, StreamId, C and index 0 the run is StreamId, A, B and
        // 3 is returned; calling again with 3 gives StreamId, C and returns 5, the list count.
        do
        {
            records.Add(record);
            index++;
            if (index >= count)
            {
                break;
            }
            record = source[index];
        }
        while (record.TypeCode != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.StreamId);
        return index;
    }
    public void AppendTo(RecordArrayList list)
    {
        if (records != null && records.Count > 0)
        {
            list.AddList(records);
        }
    }
    public object Clone()
    {
        // MemberwiseClone alone would leave both objects referring to one list, so records is
        // reassigned from ArrayCloner.CloneList.
        RecordSequence copy = (RecordSequence)MemberwiseClone();
        copy.records = ArrayCloner.CloneList<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw>(records);
        return copy;
    }
}
