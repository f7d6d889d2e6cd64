/*
 * Reads and writes a record whose whole body is one 2-byte flags word. The minimum, maximum and
 * stored sizes are all DEF_RECORD_LENGTH, so the record is always 2 bytes. Flags exposes the word
 * with no check on which bits are set.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.DSF)]
internal class DsfRecord : BiffRecordRaw, IRecordStorage
{
	#region Private datamembers

	private const int DEF_RECORD_LENGTH = 2;

	[FieldLayout( 0, 2 )]private ushort m_flags;

	#endregion

	#region Public properties

	[CLSCompliant(false)]
	public ushort Flags
	{
		get{return m_flags;}
		set{m_flags = value;}
	}

	#endregion

	#region Overriden from BiffRecordRaw

	[CLSCompliant(false)]
	public override int MinimumRecordSize
	{
		get{return DEF_RECORD_LENGTH;}
	}

	[CLSCompliant(false)]
	public override int MaximumRecordSize
	{
		get{return DEF_RECORD_LENGTH;}
	}

	#endregion

	#region .ctor's

	public DsfRecord() {}

	public DsfRecord( System.IO.Stream iStream, out int iLength )
		: base( iStream, out iLength ) {}

	public DsfRecord( int iSize ):base( iSize ) {}

	#endregion

	#region Methods

	public override void ParseStructure( DataProvider iStream, int iOffset,
		int iItemSize, ExcelVersion version )
	{
		m_flags = iStream.ReadUInt16( iOffset );
	}

	public override void InfillInternalData( DataProvider iStream, int iOffset, ExcelVersion version )
	{
		iStream.WriteUInt16( iOffset, m_flags );

		// Set after the write; the single UInt16 above is the full 2-byte body, as GetStoreSize
		// reports.
		m_iLength = DEF_RECORD_LENGTH;
	}

	[CLSCompliant(false)]
	public override int GetStoreSize(ExcelVersion version)
	{
		return DEF_RECORD_LENGTH;
	}
	#endregion
}
