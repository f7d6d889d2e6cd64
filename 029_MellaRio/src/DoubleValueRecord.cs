/*
 * One class serves the left, right, top and bottom margin records, each of which carries a single
 * 8-byte double. ParseStructure reads that double at the data offset, and InfillInternalData
 * writes it back. The minimum and maximum sizes are both DATA_SIZE, so the data has one fixed
 * length of 8 bytes.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.LeftMargin)]
[RecordType(TBIFFRecord.RightMargin)]
[RecordType(TBIFFRecord.TopMargin)]
[RecordType(TBIFFRecord.BottomMargin)]
class DoubleValueRecord : BiffRecordRaw
{
	public const double DEFAULT_VALUE = 0.000000;

	private const int DATA_SIZE = 8;

	[FieldLayout(0, 8, TFieldType.Float)] 
	private double m_dValue;

	#region Properties

	public double Value()
	{
		return m_dValue;
	}

	public void SetValue(double value)
	{ 
		m_dValue = value;
	}

	public override int MinimumRecordSize => FixedSize();
	public int FixedSize()
	{
		return DATA_SIZE;
	}

	public override int MaximumRecordSize => RecordLength();
	public int RecordLength()
	{
		return DATA_SIZE;
	}

	#endregion
	
	#region Constructor

	public DoubleValueRecord()
	{

	}

	public DoubleValueRecord(System.IO.Stream stream, out int iLen)
		:base(stream, out iLen)
	{
	}

	public DoubleValueRecord(int iRecordCode) 
		:base(iRecordCode)
	{
	}

	#endregion
	
	
	#region Parse & Serialize
	public override void ParseStructure(DataProvider provider, int offset, int iContinuePosition, ExcelVersion version)
	{
		m_dValue = provider.ReadDouble(offset);
	}

	public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
	{
		// The length is fixed at 8 before writing, whatever length the record had when it was
		// parsed.
		m_iLength = DATA_SIZE;
		provider.WriteDouble(iOffset, m_dValue);
	}
	#endregion
}
