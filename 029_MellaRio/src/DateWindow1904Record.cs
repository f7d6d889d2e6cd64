/*
 * Reads and writes a 2-byte options word and, separately, its lowest bit as the Date1904 flag. On
 * parse both fields come from the same two bytes. On write the flag is applied over the word, so
 * whatever Date1904 holds decides bit 0 of the output.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType( TBIFFRecord.DateWindow1904 )]
internal class DateWindow1904Record : BiffRecordRaw
{
	#region Private datamembers

	[FieldLayout( 0, 2 )]
	private ushort m_value;

	[FieldLayout( 0, 0, TFieldType.Bit )]
	private bool m_IsDate1904;

	#endregion

	#region Public properties
	[CLSCompliant(false)]
	public ushort Options
	{
		get{ return m_value;}
		set{ m_value = value;}
	}

	[CLSCompliant(false)]
	public bool Date1904
	{
		get{ return m_IsDate1904;}
		set{ m_IsDate1904 = value;}
	}
	#endregion

	#region Overriden from BiffRecordRaw

	[CLSCompliant(false)]
	public override int MinimumRecordSize
	{
		get{ return 2;}
	}

	[CLSCompliant(false)]
	public override int MaximumRecordSize
	{
		get{ return 2;}
	}
	#endregion

	#region .ctor's

	public DateWindow1904Record(){}
	public DateWindow1904Record( System.IO.Stream iStream, out int iLength )
		: base ( iStream, out iLength ){}
	public DateWindow1904Record( int iSize ) : base ( iSize ){}

	#endregion

	#region Methods

	public override void ParseStructure( DataProvider iStream, int iOffset, int iItemSize, ExcelVersion version )
	{
		m_value = iStream.ReadUInt16( iOffset );
		// Reads bit 0 of the word just read; m_value keeps that same bit, so the two agree right
		// after parsing.
		m_IsDate1904 = iStream.ReadBit( iOffset, 0);
	}

	public override void InfillInternalData( DataProvider iStream, int iOffset, ExcelVersion version )
	{
		iStream.WriteUInt16( iOffset, m_value ); 
		// Written after the word, so it overrides bit 0: Date1904, not Options, decides that bit
		// in what is written.
		iStream.WriteBit( iOffset, m_IsDate1904, 0 );
		m_iLength = 2;
	}
	#endregion

}
