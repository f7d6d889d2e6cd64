/*
 * Reads and writes a fixed 16-byte chart axis display-units record, made of a 4-byte header
 * followed by a 2-byte unit value, an 8-byte double scale, a label flag byte and an options byte.
 * ParseStructure skips the header and reads the four fields in that order. InfillInternalData
 * writes the type code and a zero word, then the same fields at the same offsets. The FieldLayout
 * offsets match both methods, and the properties expose the fields directly.
 */
using System;
using MellaRio;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartAxisDisplayUnits)]
internal class ChartDisplayUnitsRecord : BiffRecordRaw, IRecordStorage
{
	#region Const
	/// <summary>
	/// 16 = 4 header bytes + 2 (unit) + 8 (double) + 1 (flag) + 1 (options).
	/// </summary>
	public const int RecordSize = 16;
	#endregion

	#region Fields
    /// <summary>
    /// Offsets count from the record start, so the header bytes 0–3 come before the first field.
    /// </summary>
    [FieldLayout(4, 2)]
    private UInt16 m_displayValue;
    [FieldLayout(6, 8, TFieldType.Float)]
    private double m_dPowerValue;
    [FieldLayout(14, 1)]
    private byte m_bData;
    [FieldLayout(15, 1)]
    private byte format;
	#endregion

    #region Ctor
	public ChartDisplayUnitsRecord()
		: base()
	{

	}

	public ChartDisplayUnitsRecord( System.IO.Stream iStream, out int iReadBytes )
		: base(iStream, out iReadBytes )
	{
	}

	public ChartDisplayUnitsRecord(int iLength)
		: base(iLength)
	{
	}
	#endregion

	#region Methods

	#region Properties
    /// <summary>
    /// Display value.
    /// </summary>
    public ChartDisplayUnitType DisplayUnit
    {
        get { return (ChartDisplayUnitType)m_displayValue; }
        set { m_displayValue = (UInt16)value; }
    }

    /// <summary>
    /// A floating-point number that specifies the scale specified by the user.
    /// </summary>
    public double CustomValue
    {
        get { return m_dPowerValue; }
        set { m_dPowerValue = value; }
    }

    public bool ShowLabel
    {
        // Only the exact value 0x03 reads as true; any other stored byte, such as 0x02, reads as
        // false.
        get { return m_bData == 0x03; }
        // The setter replaces the whole byte with 0x03 or 0x01 and discards whatever other bits
        // were read.
        set { m_bData = (value ? (byte)0x03 : (byte)0x01); }
    }

    public byte Options
    {
        get { return format; }
        set { format = value; }
    }
	#endregion

	public override Int32 MinimumRecordSize
	{
		get { return RecordSize; }
	}

	/// <summary>
	/// Minimum and maximum are both 16, so the record size never varies.
	/// </summary>
	public override int MaximumRecordSize => GetDataSize;
	public Int32 GetDataSize
	{
		get { return RecordSize; }
	}

	public override void ParseStructure(DataProvider provider, Int32 iOffset, Int32 iSize, ExcelVersion version)
	{
        // Skips the type code and zero word that InfillInternalData writes at offsets 0 and 2.
        iOffset += 4;
        m_displayValue = provider.ReadUInt16(iOffset); iOffset += 2;
        m_dPowerValue = provider.ReadDouble(iOffset); iOffset += 8;
        m_bData = provider.ReadByte(iOffset); iOffset += 1;
        format = provider.ReadByte(iOffset);
	}

	public override void InfillInternalData(DataProvider provider, Int32 iOffset, ExcelVersion version)
	{
		provider.WriteUInt16(iOffset, (UInt16)(UInt32)TypeCode); iOffset += 2;
        provider.WriteUInt16(iOffset, 0x0000); iOffset += 2;
        provider.WriteUInt16(iOffset, m_displayValue); iOffset += 2;
        provider.WriteDouble(iOffset, m_dPowerValue); iOffset += 8;
        provider.WriteByte(iOffset, m_bData); iOffset += 1;
        provider.WriteByte(iOffset, format);
        // Records the length as the full 16 bytes just written.
        m_iLength = RecordSize;
	}

	public override Int32 GetStoreSize(ExcelVersion version)
	{
		return RecordSize;
	}
	#endregion
}
