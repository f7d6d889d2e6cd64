using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
internal interface BiffRecord4 : BiffRecord3
{
    /// <summary>
    /// Offset and Size can be set. MaximumSize is read-only.
    /// </summary>
    int Offset { get; set; }
    int Size { get; set; }
    int MaximumSize { get; }
    /// <summary>
    /// The stored size depends on the target ExcelVersion, so one record can report different sizes
    /// per version.
    /// </summary>
    int GetStoreSize(ExcelVersion version);
    // The size of one cell record the container splits into (header included), for that version.
    int GetCellSize(ExcelVersion version);
    TBIFFRecord RecordType { get; }
    void Add(BiffRecord3 record);
    BiffRecord3[] Split(int size);
    BiffRecordRaw[] GetRawRecords(bool includeChildren);
}
