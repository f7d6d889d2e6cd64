/*
 * Holds a fixed 16-byte chart axis display-units record with four fields: a display unit code, a
 * custom double value, a label byte and a trailing byte. ParseStructure skips the first 4 bytes
 * and reads the fields at offsets 4, 6, 14 and 15, the same positions their FieldLayout attributes
 * give. InfillInternalData fills those first 4 bytes with the type code and a zero word, then
 * writes the fields at the same positions. The minimum, maximum and store sizes all return
 * StoreLength.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartAxisDisplayUnits)]
class ChartAxisDisplayUnitsRecord : BiffRecordRaw, IRecordStorage
{
	public const int StoreLength = 16;

	[FieldLayout( 4, 2 )]
	private ushort m_iDispUnit;
	[FieldLayout( 6, 8, TFieldType.Float )]
	private double m_dCustomValue;
	[FieldLayout (14, 1)]
	private byte m_bJustifyDisplay;
	[FieldLayout(15, 1)]
	private byte m_dUnitString;

	public ChartAxisDisplayUnitsRecord()	{}
	public ChartAxisDisplayUnitsRecord( System.IO.Stream stream, out int len ):base( stream, out len ){}
	public ChartAxisDisplayUnitsRecord( int iRecordCode ):base( iRecordCode ) {}

	#region Properties
	public ChartDisplayUnitType DisplayUnitType()
	{
		return (ChartDisplayUnitType)m_iDispUnit;
	}

	public void SetDisplayUnitType(ChartDisplayUnitType value)
	{
		m_iDispUnit = (ushort)value;
	}

	public double DisplayUnitValue()
	{
		return m_dCustomValue;
	}

	public void SetDisplayUnitValue(double value)
	{
		m_dCustomValue = value;
	}

	public bool HasLabel()
	{
		// Only the value 3 counts as having a label, so a stored 0 or 1 both read as false.
		return (m_bJustifyDisplay == 0x3 ? true : false);
	}

	public void SetHasLabel(bool value)
	{
		// False is written as 1, not 0, so a record parsed with 0 comes back as 1 after
		// SetHasLabel(false).
		m_bJustifyDisplay = (value == true ? (byte)0x3 : (byte)0x01);
	}

	public byte TrailingByte()
	{
		return m_dUnitString;
	}

	public void SetTrailingByte(byte value)
	{
		m_dUnitString = value;
	}

	public override int MinimumRecordSize => RecordLength();
	public int RecordLength()
	{
		return StoreLength;
	}

	public override int MaximumRecordSize => FixedSize();
	public int FixedSize()
	{
		return StoreLength;
	}
	#endregion

	public override void ParseStructure( DataProvider provider, int iOffset, int iNextRecordOffset, ExcelVersion version )
	{
		// The skipped 4 bytes are the ones InfillInternalData fills with the type code and a zero
		// word.
		iOffset += 4;
		m_iDispUnit = provider.ReadUInt16( iOffset );
		iOffset += 2;
		m_dCustomValue = provider.ReadDouble( iOffset );
		iOffset += 8;
		m_bJustifyDisplay = provider.ReadByte(iOffset);
		iOffset++;
		m_dUnitString = provider.ReadByte(iOffset);
	}

	public override void InfillInternalData( DataProvider provider, int iOffset, ExcelVersion version )
	{
		provider.WriteUInt16( iOffset, (ushort)TypeCode);
		iOffset +=2;
		provider.WriteUInt16( iOffset, 0 );
		iOffset += 2;
		provider.WriteUInt16( iOffset, m_iDispUnit );
		iOffset += 2;
		provider.WriteDouble( iOffset, m_dCustomValue);
		iOffset += 8;
		provider.WriteByte( iOffset, m_bJustifyDisplay );
		iOffset++;
		provider.WriteByte( iOffset, m_dUnitString );

		// The length is set after writing and always equals the 16 bytes laid out above.
		m_iLength = StoreLength;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return StoreLength;
	}
}
