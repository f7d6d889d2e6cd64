/*
 * Stands for a BIFF record registered under TBIFFRecord.Begin that carries no data: parsing and
 * state setup do nothing, and the first row index is always 0.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[System.CLSCompliant(false)]
[RecordType(TBIFFRecord.Begin)]
internal class RecordStub : BiffRecordBase3
{
	public RecordStub()
	{
    }
    public RecordStub(System.IO.Stream stream, out int length)
        : base(stream, out length)
    {
    }

    public RecordStub(int length)
        : base(length)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override int firstRowIndex()
    {
    	return 0;
    }
    
    public override void ParseStructure(DataProvider sheetStream, int iOffset, int iRecordSize, ExcelVersion version)
	{
		return;
	}
	
	public override void InitializeState()
	{
	}
	
	public override void SetMaxRowIndexValue(ExcelVersion version)
	{
		// The record always reports a length of zero.
		this.m_iLength = 0;
	}
}
