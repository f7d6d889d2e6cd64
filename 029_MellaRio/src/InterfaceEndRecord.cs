/*
 * Represents a record with no payload. Both the minimum and maximum record size report 0, and
 * InfillInternalData resets the length to 0.
 */
using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;

[RecordTypeAttribute(TBIFFRecord.InterfaceEnd)]
[CLSCompliant(false)]
internal class InterfaceEndRecord : RawDataRecord
{
    public override int MinimumRecordSize => __n5feceb66ffc86f38d952786c();
    public int __n5feceb66ffc86f38d952786c()
    {
        return 0;
    }

    public override int MaximumRecordSize => GetSubRecordCount();
    public int GetSubRecordCount()
    {
        return 0;
    }

    public InterfaceEndRecord()
    {
    }

    public InterfaceEndRecord(Stream stream, out int itemSize)
      : base(stream, out itemSize)
    {
    }

    public InterfaceEndRecord(int size)
      : base(size)
    {
    }

    /// <summary>
    /// Field values are read only after the raw data has been loaded into the record.
    /// </summary>
    public override void AfterDataLoaded()
    {
        this.ReadFieldValues();
    }

    public override void InfillInternalData(ExcelVersion version)
    {
        // The length is set to 0 for every version passed in, so the record always carries no
        // data.
        this.m_iLength = 0;
    }
}
