// Class held by no folder: hands out the record objects a row storage's cells are read into, one per BIFF record
// type, made by RecordFactory on first use and reused after (the row storage and its enumerator read each cell
// record into it; a caller that keeps a record clones it). Written from its callers.
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

internal class RecordExtractor
{
    private readonly Dictionary<int, BiffRecordRaw> records = new Dictionary<int, BiffRecordRaw>();

    // The record object of that type.
    public BiffRecordRaw GetRecord(int typeCode)
    {
        BiffRecordRaw record;
        if (!records.TryGetValue(typeCode, out record))
        {
            record = RecordFactory.CreateRecord(typeCode);
            records.Add(typeCode, record);
        }
        return record;
    }

    // The record stored at offset (code, length, data), read into the record object of its type.
    public BiffRecordRaw GetRecord(DataProvider provider, int offset, ExcelVersion version)
    {
        int typeCode = provider.ReadInt16(offset);
        int length = provider.ReadInt16(offset + 2);
        BiffRecordRaw record = GetRecord(typeCode);
        record.Length = length;
        record.ParseStructure(provider, offset + 4, length, version);
        return record;
    }
}
