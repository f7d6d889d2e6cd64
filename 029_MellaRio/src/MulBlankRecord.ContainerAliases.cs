// Rest of MulBlankRecord (src/MulBlankRecord.cs): the container-record members of BiffRecord4 under the names the class
// gives them (column bounds, item size, cell type, set/split/expand), as a MulRkRecord partial does for MulRkRecord.
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

internal partial class MulBlankRecord
{
    int BiffRecord4.Offset
    {
        get => GetFirstColumn();
        set => SetFirstColumn(value);
    }

    int BiffRecord4.Size
    {
        get => GetLastColumn();
        set => SetLastColumn(value);
    }

    int BiffRecord4.MaximumSize => GetItemSize();

    // One BLANK record (10 bytes with its header, 4 more in the 2007 layout).
    int BiffRecord4.GetCellSize(ExcelVersion version) => GetBlankStoreSize(version);

    TBIFFRecord BiffRecord4.RecordType => GetRecordType();

    void BiffRecord4.Add(BiffRecord3 record) => SetCellValue((IPrioritized)record);

    BiffRecord3[] BiffRecord4.Split(int size) => Array.ConvertAll(SplitAt(size), r => (BiffRecord3)r);

    BiffRecordRaw[] BiffRecord4.GetRawRecords(bool includeChildren) => ToRecords(includeChildren);
}
