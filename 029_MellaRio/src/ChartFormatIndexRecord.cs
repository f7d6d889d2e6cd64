/*
 * Reads and writes a record whose whole body is one 2-byte format index. Parsing, writing and the
 * reported store size all work on the same fixed 2 bytes, so FormatIndex is the only state that
 * reaches the buffer.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType( TBIFFRecord.ChartIfmt )]
internal class ChartFormatIndexRecord : BiffRecordRaw, IRecordStorage
{
	#region Private datamembers

	private const int DEF_RECORD_LENGTH = 2;

	[FieldLayout( 0, 2 )]private ushort m_formatIndex;
	#endregion

	#region Public properties

	[CLSCompliant(false)]
	public ushort FormatIndex
	{
		get{ return m_formatIndex;}
		set 
		{
			if( value != m_formatIndex )
				m_formatIndex = value;
		}
	}


	#endregion

	#region .ctor's
	public ChartFormatIndexRecord()
	{}

	public ChartFormatIndexRecord(System.IO.Stream iStream, out int iLength)
		:base( iStream, out iLength ){}
	public ChartFormatIndexRecord( int iSize ):base( iSize ){}

	#endregion

	#region Methods

	public override void ParseStructure( DataProvider iStream, int iOffset, int iItemSize, ExcelVersion version )
	{
		m_formatIndex = iStream.ReadUInt16( iOffset );
	}

	public override void InfillInternalData( DataProvider iStream, int iOffset, ExcelVersion version )
	{
		iStream.WriteUInt16( iOffset, m_formatIndex );
		// The length is the fixed 2 bytes, matching GetStoreSize and the single WriteUInt16 above.
		m_iLength = DEF_RECORD_LENGTH;
	}

	[CLSCompliant(false)]
	public override int GetStoreSize(ExcelVersion version)
	{
		return DEF_RECORD_LENGTH;
	}
	#endregion
}
