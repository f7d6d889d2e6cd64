/*
 * Reads and writes a fixed 14-byte dimensions record: 4-byte first and last rows, then 2-byte
 * first and last columns and a reserved word. ParseStructure reads the five values in that order
 * and then forces the last column above the first. InfillInternalData writes them back in the same
 * order without that adjustment. Reserved can only be read, so the parsed value is written out as
 * it came in.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType( TBIFFRecord.Dimensions )]
internal class DimensionsRecord3 : BiffRecordRaw
{
	#region Private datamembers

	private const int DEF_RECORDLENGTH = 14;

	/// <summary>
	/// Rows are signed 4-byte values and columns are unsigned 2-byte values, matching the ReadInt32
	/// and ReadUInt16 calls in ParseStructure.
	/// </summary>
	[FieldLayout( 0, 4, true )]private int m_firstRow;

	[FieldLayout( 4, 4, true )]private int m_lastRow;

	[FieldLayout( 8, 2 )]private ushort m_firstColumn;

	[FieldLayout( 10, 2 )]private ushort m_lastColumn;

	[FieldLayout( 12, 2 )]private ushort reserved;

	#endregion

	#region Public properties

	[CLSCompliant(false)]
	public ushort Reserved
	{
		get{return reserved;}
	}

	[CLSCompliant(false)]
	public int FirstRow
	{
		get{return m_firstRow;}
		set{m_firstRow = value;}
	}

	[CLSCompliant(false)]
	public int LastRow
	{
		get{return m_lastRow;}
		set{m_lastRow = value;}
	}

	[CLSCompliant(false)]
	public ushort FirstColumn
	{
		get{return m_firstColumn;}
		set{m_firstColumn = value;}
	}

	[CLSCompliant(false)]
	public ushort LastColumn
	{
		get{return m_lastColumn;}
		set{m_lastColumn = value;}
	}

	#endregion

	#region Overriden from BiffRecordRaw

	[CLSCompliant(false)]
	public override int MinimumRecordSize
	{
		get{return DEF_RECORDLENGTH;}
	}

	[CLSCompliant(false)]
	public override int MaximumRecordSize
	{
		get{return DEF_RECORDLENGTH;}
	}

	#endregion

	#region .ctor's
	public DimensionsRecord3() {}
	public DimensionsRecord3( System.IO.Stream iStream, out int iLength ) :
		base( iStream, out iLength ) {}
	public DimensionsRecord3( int iSize ):base( iSize ) {}


	#endregion

	#region Methods

	public override void ParseStructure( DataProvider iStream,
		int iOffset, int iItemSize, ExcelVersion version )
	{
		m_firstRow = iStream.ReadInt32( iOffset );
		iOffset += 4;
		m_lastRow = iStream.ReadInt32( iOffset );
		iOffset += 4;
		m_firstColumn = iStream.ReadUInt16( iOffset );
		iOffset += 2;
		m_lastColumn = iStream.ReadUInt16( iOffset );
		iOffset += 2;
		reserved = iStream.ReadUInt16( iOffset );

		// Keeps the last column strictly greater than the first: a first column of 5 and a last of
		// 3 give a last column of 6. The ushort cast wraps, so a first column of 65535 yields 0.
		if(m_lastColumn <= m_firstColumn)
			m_lastColumn = (ushort) (m_firstColumn + 1);
	}

	public override void InfillInternalData(DataProvider iStream, int iOffset, ExcelVersion version )
	{
		// The length is fixed whatever the values; the five writes total 4 + 4 + 2 + 2 + 2 = 14
		// bytes.
		m_iLength = DEF_RECORDLENGTH;

		iStream.WriteInt32( iOffset, m_firstRow );
		iOffset += 4;
		iStream.WriteInt32( iOffset, m_lastRow );
		iOffset += 4;
		iStream.WriteUInt16( iOffset, m_firstColumn );
		iOffset += 2;
		iStream.WriteUInt16( iOffset, m_lastColumn );
		iOffset += 2;
		iStream.WriteUInt16( iOffset, reserved );
	}
	#endregion
}
