/*
 * Reads and writes a palette record: an unsigned 16-bit color count followed by four bytes per
 * color, the first three being red, green and blue. Parsed colors get an alpha of 255, and the
 * fourth byte is written back as zero. ParseStructure and SetColors keep the count field and the
 * color array in step, and InfillInternalData and GetStoreSize both rely on that count.
 */
using System;
using System.IO;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Palette for changing color by index.
/// </summary>
[CLSCompliant( false )]
[RecordType( TBIFFRecord.Palette )]
internal class PaletteRecord : BiffRecordRaw, IRecordStorage
{
	#region Structure

	internal struct PaletteColor
	{
		public byte Red;
		public byte Green;
		public byte Blue;
		public byte Alpha;

		public override string ToString()
		{
			// Builds a System.Drawing.Color from the four bytes only to produce its text form.
			return System.Drawing.Color.FromArgb( Alpha, Red, Green, Blue ).ToString();
		}
	}

	#endregion

	#region Fields
	[FieldLayout( 0, 2 )]
	private ushort m_nOffset = 0x38;

	private PaletteColor[] m_rgBuff;
	#endregion

	#region Constructors

	public PaletteRecord()
	{

	}

	public PaletteRecord( Stream iStream, out int iTotalRead )
		: base( iStream, out iTotalRead )
	{

	}

	public PaletteRecord( int iLength )
		: base( iLength )
	{

	}
	#endregion

	#region Overrides

	public override void ParseStructure( DataProvider iDataProvider, int iOffset, int iLengthToCover, ExcelVersion iVersion )
	{
		m_nOffset = iDataProvider.ReadUInt16( iOffset );

		// Caps the count at what fits after the 2-byte count: with iLengthToCover 10, at most (10
		// - 2) / 4 = 2 colors are read, even if the stored count is larger.
		int maxCount = ( iLengthToCover - 2 ) / 4;

		if ( maxCount < 0 )
			maxCount = 0;

		if ( m_nOffset > maxCount )
			m_nOffset = (ushort)maxCount;

		m_rgBuff = new PaletteColor[m_nOffset];
		iOffset += 2;

		for ( int i = 0; i < m_nOffset; i++ )
		{
			m_rgBuff[i].Red = iDataProvider.ReadByte( iOffset );
			m_rgBuff[i].Green = iDataProvider.ReadByte( iOffset + 1 );
			m_rgBuff[i].Blue = iDataProvider.ReadByte( iOffset + 2 );
			// The fourth byte of each entry is skipped, so every parsed color is opaque.
			m_rgBuff[i].Alpha = 255;
			iOffset += 4;
		}
	}

	public override void InfillInternalData( DataProvider iDataProvider, int iOffset, ExcelVersion iVersion )
	{
		iDataProvider.WriteUInt16( iOffset, m_nOffset );
		// m_iLength doubles as the write cursor and grows by one per byte, so it ends at 2 + 4 ×
		// count.
		m_iLength = 2;

		for ( int i = 0; i < m_nOffset; i++ )
		{
			iDataProvider.WriteByte( iOffset + m_iLength, m_rgBuff[i].Red );
			m_iLength++;
			iDataProvider.WriteByte( iOffset + m_iLength, m_rgBuff[i].Green );
			m_iLength++;
			iDataProvider.WriteByte( iOffset + m_iLength, m_rgBuff[i].Blue );
			m_iLength++;
			// The fourth byte is always written as zero, not the color's alpha.
			iDataProvider.WriteByte( iOffset + m_iLength, 0 );
			m_iLength++;
		}
	}

	/// <summary>
	/// Gets the length of structure at the workspace.
	/// </summary>
	/// <returns>
	/// Length of Biff record.
	/// </returns>
	public override int GetStoreSize( ExcelVersion iVersion )
	{
		// Matches the bytes written by InfillInternalData; three colors give 2 + 3 × 4 = 14.
		return 2 + m_nOffset * 4;
	}

	public override int MinimumRecordSize => GetMinimumLength();
	public int GetMinimumLength()
	{
		return 2;
	}

	public override int MaximumRecordSize => GetMaximumLength();
	public int GetMaximumLength()
	{
		return 226;
	}
	#endregion

	#region Properties

	/// <summary>
	/// Gets the number of colors.
	/// </summary>
	public ushort GetColorCount()
	{
		return m_nOffset;
	}

	/// <summary>
	/// Gets the colors.
	/// </summary>
	public PaletteColor[] GetColors()
	{
		return m_rgBuff;
	}

	/// <summary>
	/// Sets the colors and the number of colors.
	/// </summary>
	public void SetColors( PaletteColor[] value )
	{
		m_rgBuff = value;
		// A null array sets the count to zero, so a later write emits only the count.
		m_nOffset = value == null ? (ushort)0 : (ushort)value.Length;
	}
	#endregion
}
