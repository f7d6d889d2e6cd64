/*
 * Holds one run of BIFF records that starts with a StreamId record, cut from a larger record list.
 * CopyRecordsFrom fills the run, and FirstRecordValue reads or writes the StreamId of its first
 * record. AppendTo pushes the run into a RecordArrayList, and Clone copies it, both working on
 * whatever the last copy left in records.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;

internal class BiffRecordCollection : ICloneable
{
    private List<BiffRecordRaw> records;

    private StreamIdRecord FirstRecord
    {
        get
        {
            if (records == null)
            {
                return null;
            }
            return records.Count > 0 ? records[0] as StreamIdRecord : null;
        }
    }

    public int FirstRecordValue
    {
        get
        {
            StreamIdRecord record = FirstRecord;
            if (record == null)
            {
                // -1 marks a collection that is unfilled or empty, or whose first record is not a
                // StreamIdRecord.
                return -1;
            }
            return record.StreamId;
        }
        set
        {
            FirstRecord.StreamId = (ushort)value;
        }
    }

    public BiffRecordCollection()
    {
    }

    public BiffRecordCollection(IList<BiffRecordRaw> source, int index)
    {
        CopyRecordsFrom(source, index);
    }

    /// <summary>
    /// Replaces records with the StreamId record at index and each record after it, up to the next
    /// StreamId or the end, then returns where it stopped. E.g. types [StreamId, A, B, StreamId]
    /// copied from 0 give three records and return 3, the start of the next run.
    /// </summary>
    public int CopyRecordsFrom(IList<BiffRecordRaw> source, int index)
    {
        records = new List<BiffRecordRaw>();
        BiffRecordRaw biffRecordRaw = source[index];
        if (biffRecordRaw.TypeCode != TBIFFRecord.StreamId)
        {
            throw new ArgumentOutOfRangeException();
        }
        int count = source.Count;
        while (true)
        {
            records.Add(biffRecordRaw);
            index = index + 1;
            if (index >= count)
            {
                break;
            }
            biffRecordRaw = source[index];
            if (biffRecordRaw.TypeCode == TBIFFRecord.StreamId)
            {
                break;
            }
        }
        return index;
    }

    public void AppendTo(RecordArrayList list)
    {
        if (records != null)
        {
            if (records.Count > 0)
            {
                list.AddList(records);
            }
        }
    }

    public object Clone()
    {
        BiffRecordCollection clone = (BiffRecordCollection)MemberwiseClone();
        // MemberwiseClone alone would leave both objects on one list reference, so records is
        // reassigned from ArrayCloner.qxt.
        clone.records = ArrayCloner.qxt(records);
        return clone;
    }
}
