// Class held by no folder: the list of BIFF records a workbook or sheet is saved into, written from its
// callers (the Serialize* methods, ClipboardWorkbook, XlsWorkbook). UpdateBiffRecordsOffsets gives each
// record its position in the stream: a four-byte header (type, length) and the record data.
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

public class RecordArrayList : List<IRecordStorage>
{
    internal void AddRecord(IRecordStorage record)
    {
        Add(record);
    }

    internal void AddWithoutClone(IRecordStorage record)
    {
        Add(record);
    }

    internal void AddList(ICollection records)
    {
        foreach (IRecordStorage record in records)
        {
            Add(record);
        }
    }

    internal void UpdateBiffRecordsOffsets()
    {
        long position = 0;
        foreach (IRecordStorage record in this)
        {
            record.StreamPos = position;
            BiffRecordRaw raw = record as BiffRecordRaw;
            position += 4 + (raw != null ? raw.GetStoreSize(ExcelVersion.Version97to2003) : 0);
        }
    }
}
