/*
 * Handles a fixed two-byte record holding two independent byte values, the first at offset 0 and
 * the second at offset 1, both zero until parsed or set. ParseStructure and InfillInternalData use
 * the same positions, so the values round-trip unchanged, and every size member here reports two.
 */
using System;
using System.IO;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Summary description for MMS.
/// </summary>
[RecordType(TBIFFRecord.MMS)]
[CLSCompliant(false)]
internal class FlagPairRecord : BiffRecordRaw, IRecordStorage
{
	#region Constants

	private const int STRUCT_SIZE = 2;

	#endregion

	#region Fields

	[FieldLayout( 0, 1 )]
	private byte m_addMenu = 0;
	[FieldLayout( 1, 1 )]
	private byte m_delMenu = 0;

	#endregion

	#region Constructors

	public FlagPairRecord()
		: base() { }

	public FlagPairRecord( Stream iStream, out int iTotalRead )
		: base( iStream, out iTotalRead ) { }

	public FlagPairRecord( int iLength )
		: base( iLength ) { }

	#endregion

	#region Overrides

	public override void ParseStructure( DataProvider iDataProvider, int iOffset, int iLengthToCover, ExcelVersion iVersion )
	{
		// This byte order must match InfillInternalData, which writes the first flag at offset 0
		// and the second at offset 1.
		m_addMenu = iDataProvider.ReadByte( iOffset );
		m_delMenu = iDataProvider.ReadByte( iOffset + 1 );
	}

	public override void InfillInternalData( DataProvider iDataProvider, int iOffset, ExcelVersion iVersion )
	{
		iDataProvider.WriteByte( iOffset, m_addMenu );
		iDataProvider.WriteByte( iOffset + 1, m_delMenu );
		// The length is reset to the fixed size whatever was parsed before.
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
	/// Gets the AddMenu
	/// </summary>
	public byte GetFirstFlag()
	{
		return m_addMenu;
	}

	/// <summary>
	/// Sets the AddMenu
	/// </summary>
	public void SetFirstFlag( byte value )
	{
		// Any byte value is accepted; nothing here limits it to 0 or 1.
		m_addMenu = value;
	}

	/// <summary>
	/// Gets the DelMenu
	/// </summary>
	public byte GetSecondFlag()
	{
		return m_delMenu;
	}

	/// <summary>
	/// Sets the DelMenu
	/// </summary>
	public void SetSecondFlag( byte value )
	{
		m_delMenu = value;
	}
	#endregion
}
