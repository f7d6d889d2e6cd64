/*
 * Reads and writes a fixed 6-byte record made of three consecutive 2-byte values: a link type, an
 * object id and a variable index. ParseStructure and InfillInternalData step through them in the
 * same order, at offsets 0, 2 and 4. The minimum, maximum and stored sizes all report the same 6
 * bytes.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType( TBIFFRecord.ChartObjectLink )]
internal class ChartObjectLinkRecord : BiffRecordRaw, IRecordStorage
{
	#region Public Consts

	public const int RecordSize = 6;

	#endregion

	#region Private datamebers

	[FieldLayout( 0, 2 )]private ushort m_linkType;
	[FieldLayout( 2, 2 )]private ushort m_refserneg;
	[FieldLayout( 4, 2 )]private ushort m_ptIND;

	#endregion

	#region Public properties

	[CLSCompliant(false)]
	public ObjectTextLinkType LinkType
	{
		// The enum cast does no validation, so a stored value with no matching ObjectTextLinkType
		// member is returned and written back unchanged.
		get{ return (ObjectTextLinkType)m_linkType;}
		set{ m_linkType = (ushort)value;}
	}

	[CLSCompliant(false)]
	public ushort ObjectId
	{
		get{ return m_refserneg;}
		set{m_refserneg=value;}
	}

	[CLSCompliant(false)]
	public ushort VariableIndex
	{
		get{ return m_ptIND;}
		set{m_ptIND = value;}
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

	public ChartObjectLinkRecord(){}
	public ChartObjectLinkRecord( System.IO.Stream iStream, out int iLength)
		:base( iStream, out iLength ){}
	public ChartObjectLinkRecord( int iSize ):base( iSize ){}

	#endregion

	#region Methods

	public override void ParseStructure( DataProvider iStream, int iOffset, int iItemSize, ExcelVersion version )
	{
		m_linkType = iStream.ReadUInt16( iOffset );
		iOffset += 2;
		m_refserneg = iStream.ReadUInt16( iOffset );
		iOffset += 2;
		m_ptIND = iStream.ReadUInt16( iOffset );
	}

	public override void InfillInternalData( DataProvider iStream, int iOffset, ExcelVersion version )
	{
		// The length comes from GetStoreSize, which is always RecordSize; the three writes below
		// fill exactly those 6 bytes.
		m_iLength = GetStoreSize(version);
		iStream.WriteUInt16( iOffset, m_linkType ); 
		iOffset += 2;
		iStream.WriteUInt16( iOffset, m_refserneg ); 
		iOffset += 2;
		iStream.WriteUInt16( iOffset, m_ptIND ); 
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return RecordSize;
	}
	#endregion
}
