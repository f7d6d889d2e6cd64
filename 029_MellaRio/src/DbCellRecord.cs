/*
 * Reads and writes a record made of a signed 32-bit row offset followed by a variable list of
 * unsigned 16-bit offsets. ParseStructure derives the list length from the record length, and
 * InfillInternalData writes the same layout back with the length recomputed from the list. The
 * getters and setters expose the row offset and the offset array directly.
 */
using System;
using System.IO;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// DBCell.
/// Stores the offset to the first row block in the worksheet.
/// </summary>
[RecordType(TBIFFRecord.DBCell)]
[CLSCompliant(false)]
internal class DbCellRecord : OffsetRecord
{
	#region Constants

	private const int STRUCT_SIZE = 4; // without list of relative offsets
	private const int SIZEOF_USHORT = 2;

	#endregion

	#region Fields
	[FieldLayout( 0, 4, false )]
	private int m_firstRowRef = 0;
	/// <summary>
	/// Starts with one zero entry, so an unparsed record reports 6 bytes (4 + 1 × 2).
	/// </summary>
	private ushort[] m_offsetList = new ushort[1];
	#endregion

	#region Constructors

	/// <summary>
	/// Creates new <code>Dbcell</code>.
	/// </summary>
	public DbCellRecord() { }

	public DbCellRecord( Stream iStream, out int iTotalRead )
		: base( iStream, out iTotalRead ) { }

	public DbCellRecord( int iLength )
		: base( iLength ) { }
	#endregion

	#region Overrides

	public override void ParseStructure( DataProvider iDataProvider,
		int iOffset, int iLengthToCover, ExcelVersion iVersion )
	{
		m_firstRowRef = iDataProvider.ReadInt32( iOffset );
		iOffset += 4;

		// Rejects a body whose part after the 4-byte row offset is not a whole number of ushorts;
		// a length of 9 leaves 5 bytes and throws TableLoadException.
		CheckLength( );

		// Each remaining pair of bytes is one offset: a length of 10 gives (10 - 4) / 2 = 3
		// entries.
		int size = ( m_iLength - 4 ) / 2;
		m_offsetList = new ushort[size];

		for( int i = 0; i < size; i++ )
		{
			m_offsetList[i] = iDataProvider.ReadUInt16( iOffset );
			iOffset += 2;
		}
	}

	public override void InfillInternalData( DataProvider iDataProvider,
		int iOffset, ExcelVersion iVersion )
	{
		int listSize = m_offsetList.Length;
		// The length is set from the current list before writing, so a list replaced through
		// SetCellOffsets is stored at its new size.
		m_iLength = GetStoreSize( iVersion );

		iDataProvider.WriteInt32( iOffset, m_firstRowRef );
		iOffset += 4;
		for( int i = 0; i < listSize; i++ )
		{
			iDataProvider.WriteUInt16( iOffset, m_offsetList[i] );
			iOffset += 2;
		}			
	}

	/// <summary>
	/// Gets the length of structure at the workspace.
	/// </summary>
	/// <returns>
	/// Length of Biff record.
	/// </returns>
	public override int GetStoreSize14( ExcelVersion iVersion )
	{
		// Four bytes for the row offset plus two per entry, so three entries give 10.
		return STRUCT_SIZE + m_offsetList.Length * SIZEOF_USHORT;
	}

	public override int GetMinimumLength()
	{
		return STRUCT_SIZE;
	}
	#endregion

	#region Private Methods

	private void CheckLength( )
	{
		if( ( Length - 4 ) % SIZEOF_USHORT != 0 )
		{
			throw new TableLoadException( "" );
		}
	}
	#endregion

	#region Properties

	public int GetRowOffset()
	{
		return m_firstRowRef;
	}

	public void SetRowOffset( int value )
	{
		m_firstRowRef = value;
	}

	public ushort[] GetCellOffsets()
	{
		return m_offsetList;
	}

	public void SetCellOffsets( ushort[] value )
	{
		// Stores the array reference as given; later writes and the reported size follow its
		// length.
		m_offsetList = value;
	}
	#endregion
}
