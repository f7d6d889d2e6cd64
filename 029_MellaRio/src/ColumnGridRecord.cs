/*
 * Reads and writes a record whose body is a single 16-bit value, kept in one field that
 * ParseStructure fills from the data and InfillInternalData writes back. Every size the record
 * reports is the fixed two bytes, so parsing and writing always cover the same span.
 */
using System;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.DxGCol)]
internal class ColumnGridRecord : BiffRecordRaw, IRecordStorage
{
	#region Constants

	private const int DEF_RECORD_SIZE = 2;
	#endregion
	#region Fields

	/// <summary>
	/// Two bytes at offset 0 of the record body; a newly built record holds 2340 until it is parsed
	/// or set.
	/// </summary>
	[FieldLayout(0, 2)]
	private UInt16 m_icvHeaderGrid = 2340;
	#endregion 

	#region Properties

	public UInt16 GetGridUnits()
	{
		return m_icvHeaderGrid;
	}

	public void SetGridUnits(UInt16 value)
	{
		m_icvHeaderGrid = value;
	}

	#endregion

	#region Overrided
	public override int MinimumRecordSize => GetRecordLength();
	public int GetRecordLength()
	{
		return DEF_RECORD_SIZE;
	}

	public override int MaximumRecordSize => GetDataLength();
	public int GetDataLength()
	{
		return DEF_RECORD_SIZE;
	}
	#endregion

     
     
            public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int pointer, int recordLength, ExcelVersion ver)
            {
                m_icvHeaderGrid = provider.ReadUInt16(pointer);
            }
     
     
     
     
            public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int pointer, ExcelVersion ver)
            {
                provider.WriteUInt16(pointer, m_icvHeaderGrid);
     
                // Stores the written length so it matches the two bytes just written.
                this.m_iLength = DEF_RECORD_SIZE;
            }
     
     
            public override int GetStoreSize(ExcelVersion version)
            {
                return DEF_RECORD_SIZE;
            }

	#region Ctor
	public ColumnGridRecord()
	{ }

	public ColumnGridRecord(System.IO.Stream iStream, out int recordCode)
		: base(iStream, out recordCode) { }

	public ColumnGridRecord(int code)
		: base(code)
	{ }

	#endregion
}
