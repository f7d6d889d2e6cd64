/*
 * Continue-type record kept as raw bytes: it asks for a data array, parses nothing on load, and
 * reports its stored length as its size.
 */
using System;
using System.Security.Policy;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.Continue)]
internal class SpecialRecord : RawDataRecord, IBiffRecord
{
	public SpecialRecord()
	{
	}

	public override bool NeedDataArray
	{
		get
		{ return true; }
	}

	public override void AfterDataLoaded()
	{
		
	}
	public override void InfillInternalData(ExcelVersion version)
	{
	}

	public override Int32 GetStoreSize(ExcelVersion version)
	{

		return m_iLength;
	}
	
	/// <summary>
	/// SetLength and SetDataBuffer are independent; nothing here checks that the length matches the
	/// buffer.
	/// </summary>
	public void SetLength(int value)
	{ this.m_iLength = value;}

	public void SetDataBuffer(byte[] value)
	{this.m_arrData = value;}
}
