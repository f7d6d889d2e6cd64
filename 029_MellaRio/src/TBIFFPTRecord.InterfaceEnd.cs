/*
 * A BIFF record type with no content. Its minimum size and token code are zero, PrepareData clears
 * any data, and InitializeData sets the length to zero whatever the version.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.InterfaceEnd)]
internal class InterfaceEndRecord : BiffRecordBase3
{
    public override int MinimumRecordSize
    {
        get { return 0; }
    }

    public override int TokenCode
    {
        get { return 0; }
    }

    public InterfaceEndRecord()
    {
    }

    public InterfaceEndRecord(Stream Stream, out int Param)
        : base(Stream, out Param)
    {
    }

    public InterfaceEndRecord(int iVer)
        : base(iVer)
    {
    }

    public override void PrepareData()
    {
        this.ClearData();
    }

    public override void InitializeData(ExcelVersion TypeCode)
    {
        base.m_iLength = 0;
    }
}
