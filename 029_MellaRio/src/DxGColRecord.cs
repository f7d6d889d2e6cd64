/*
 * Stores a record holding a single unsigned 16-bit width value at offset 0, which is 2340 until
 * parsed or set. Parsing, writing, the store size and both record size limits all use the same
 * two-byte structure, and GetDxGCol and SetDxGCol read and replace the value.
 */
using System.IO;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// DxGCol
/// </summary>
[RecordType( TBIFFRecord.DxGCol )]
internal class DxGColRecord : BiffRecordRaw, IRecordStorage
{
	#region Constants

	private const int STRUCT_SIZE = 2;
	#endregion

	#region Fields
	[FieldLayout( 0, 2 )]
	private ushort m_defWidth = 2340;
	#endregion

	#region Constructors
	/// <summary>
	/// Creates new <code>BiffRecordRaw</code>.
	/// </summary>
	public DxGColRecord()
		: base( ) { }

	public DxGColRecord( Stream iStream, out int iTotalRead )
		: base( iStream, out iTotalRead ) { }

	public DxGColRecord( int iLength )
		: base( iLength ) { }
	#endregion

	#region Overrides

	public override void ParseStructure( DataProvider iDataProvider,
		int iOffset, int iLengthToCover, ExcelVersion iVersion )
	{
		// Only the first two bytes are read; iLengthToCover is ignored.
		m_defWidth = iDataProvider.ReadUInt16( iOffset );
	}

	public override void InfillInternalData( DataProvider iDataProvider,
		int iOffset, ExcelVersion iVersion )
	{
		iDataProvider.WriteUInt16( iOffset, m_defWidth );
		// Sets the length to the fixed size so it matches GetStoreSize.
		m_iLength = STRUCT_SIZE;
	}

	public override int GetStoreSize( ExcelVersion iVersion )
	{
		return STRUCT_SIZE;
	}

	public override int MinimumRecordSize => GetFixedSize();
	public int GetFixedSize()
	{
		return STRUCT_SIZE;
	}

	public override int MaximumRecordSize => GetDataSize();
	public int GetDataSize()
	{
		return STRUCT_SIZE;
	}
	#endregion

	#region Properties

	/// <summary>
	/// Gets the DefWidth
	/// </summary>
	public ushort GetDxGCol()
	{
		return m_defWidth;
	}

	/// <summary>
	/// Sets the DefWidth
	/// </summary>
	public void SetDxGCol( ushort value )
	{
		m_defWidth = value;
	}
	#endregion
}
