/*
 * Reads and writes a record holding one 2-byte chart group index, exposed through ChartGroupIndex.
 * The minimum, maximum and stored sizes are all RecordSize, so the record is always exactly 2
 * bytes, and ParseStructure and InfillInternalData touch only offset 0.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType( TBIFFRecord.ChartSertocrt )]
internal class ChartSeriesToGroupRecord : BiffRecordRaw, IRecordStorage
{
	#region Public Consts


	public const int RecordSize = 2;


	#endregion




	#region Private datamembers

	/// <summary>
	/// ChartGroupIndex reads and writes this field directly, with no range check.
	/// </summary>
	[FieldLayout( 0, 2 )]private ushort m_converted;

	#endregion

	#region Public properties

	[CLSCompliant(false)]
	public ushort ChartGroupIndex
	{
		get{ return m_converted;}
		set{m_converted=value;}
	}

	#endregion

	#region Overriden from BiffRecordRaw

	[CLSCompliant(false)]
	public override int MinimumRecordSize
	{
		get{ return RecordSize;}
	}

	[CLSCompliant(false)]
	public override int MaximumRecordSize
	{
		get{ return RecordSize;}
	}

	#endregion

	#region .ctor's

	public ChartSeriesToGroupRecord(){}
	public ChartSeriesToGroupRecord( System.IO.Stream iStream, out int iLength ):base( iStream, out iLength ){}
	public ChartSeriesToGroupRecord( int iSize ):base( iSize ){}

	#endregion

	#region Methods

	public override void ParseStructure( DataProvider iStream, int iOffset, int iItemSize, ExcelVersion version )
	{
		m_converted = iStream.ReadUInt16( iOffset );
	}

	public override void InfillInternalData( DataProvider iStream, int iOffset, ExcelVersion version )
	{
		// The length is taken from GetStoreSize before writing; the single UInt16 fills the whole
		// record.
		m_iLength = GetStoreSize(version);
		iStream.WriteUInt16( iOffset, m_converted ); 
	}
	#endregion

	public override int GetStoreSize(ExcelVersion version)
	{
		return RecordSize;
	}
}
