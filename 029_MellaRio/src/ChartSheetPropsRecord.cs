using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents the chart sheet properties binary BIFF record.
/// </summary>
[CLSCompliantAttribute(false)]
[RecordType(TBIFFRecord.ChartShtprops)]
internal class ChartSheetPropsRecord : BiffRecordRaw, IRecordStorage
{
	/// <summary>
	/// Size of the record including the extra byte.
	/// </summary>
	public const int ExtendedSize = 4;

	/// <summary>
	/// Size of the record without the extra byte.
	/// </summary>
	public const int BaseSize = 3;

	/// <summary>
	/// Option flags.
	/// </summary>
	[FieldLayout(0, 2)]
	private UInt16 m_options;

	/// <summary>
	/// Option bit 0.
	/// </summary>
	[FieldLayout(0, 0, TFieldType.Bit)]
	private bool m_isOptionZero;

	/// <summary>
	/// Option bit 1.
	/// </summary>
	[FieldLayout(0, 1, TFieldType.Bit)]
	private bool m_isOptionOne = true;

	/// <summary>
	/// Option bit 2.
	/// </summary>
	[FieldLayout(0, 2, TFieldType.Bit)]
	private bool m_isOptionTwo = true;

	/// <summary>
	/// Option bit 3.
	/// </summary>
	[FieldLayout(0, 3, TFieldType.Bit)]
	private bool m_isOptionThree = true;

	/// <summary>
	/// Option bit 4.
	/// </summary>
	[FieldLayout(0, 4, TFieldType.Bit)]
	private bool m_isOptionFour;

	/// <summary>
	/// How empty cells are plotted.
	/// </summary>
	[FieldLayout(2, 1)]
	private byte m_emptyPlotMode;
	/// <summary>
	/// Extra byte.
	/// </summary>
	[FieldLayout(3, 1)]
	private byte m_extraByte;

	#region Property

	/// <summary>
	/// Gets the option flags.
	/// </summary>
	public UInt16 GetOptions()
	{
		return m_options;
	}

	/// <summary>
	/// Gets option bit 0.
	/// </summary>
	public bool GetIsOptionZero()
	{
		return m_isOptionZero;
	}

	/// <summary>
	/// Sets option bit 0.
	/// </summary>
	public void SetIsOptionZero(bool value)
	{
		m_isOptionZero = value;
	}

	/// <summary>
	/// Gets option bit 1.
	/// </summary>
	public bool GetIsOptionOne()
	{
		return m_isOptionOne;
	}

	/// <summary>
	/// Sets option bit 1.
	/// </summary>
	public void SetIsOptionOne(bool value)
	{
		m_isOptionOne = value;
	}

	/// <summary>
	/// Gets option bit 2.
	/// </summary>
	public bool GetIsOptionTwo()
	{
		return m_isOptionTwo;
	}

	/// <summary>
	/// Sets option bit 2.
	/// </summary>
	public void SetIsOptionTwo(bool value)
	{
		m_isOptionTwo = value;
	}

	/// <summary>
	/// Gets option bit 3.
	/// </summary>
	public bool GetIsOptionThree()
	{
		return m_isOptionThree;
	}

	/// <summary>
	/// Sets option bit 3.
	/// </summary>
	public void SetIsOptionThree(bool value)
	{
		m_isOptionThree = value;
	}

	/// <summary>
	/// Gets option bit 4.
	/// </summary>
	public bool GetIsOptionFour()
	{
		return m_isOptionFour;
	}

	/// <summary>
	/// Sets option bit 4.
	/// </summary>
	public void SetIsOptionFour(bool value)
	{
		m_isOptionFour = value;
	}

	/// <summary>
	/// Gets how empty cells are plotted.
	/// </summary>
	public ChartPlotEmptyType GetEmptyPlotMode()
	{
		return (ChartPlotEmptyType) m_emptyPlotMode;
	}

	/// <summary>
	/// Sets how empty cells are plotted.
	/// </summary>
	public void SetEmptyPlotMode(ChartPlotEmptyType value)
	{
		m_emptyPlotMode = (Byte) value;
	}

	/// <summary>
	/// Gets the extra byte.
	/// </summary>
	public byte GetExtraByte()
	{
		return m_extraByte;
	}

	/// <summary>
	/// Sets the extra byte.
	/// </summary>
	public void SetExtraByte(byte value)
	{
		m_extraByte = value;
	}
	#endregion

	#region Struct

	public override int MinimumRecordSize => GetFixedSize();
	/// <summary>
	/// Gets the size of the record without the extra byte.
	/// </summary>
	public int GetFixedSize()
	{
		return BaseSize;
	}

	public override int MaximumRecordSize => GetExtendedSize();
	/// <summary>
	/// Gets the size of the record including the extra byte.
	/// </summary>
	public int GetExtendedSize()
	{
		return ExtendedSize;
	}
	#endregion

	/// <summary>
	/// Initializes a new instance of the record.
	/// </summary>
	public ChartSheetPropsRecord()
	{
	}

	/// <summary>
	/// Initializes a new instance of the record from a stream.
	/// </summary>
	/// <param name="stream">Stream to read from.</param>
	/// <param name="recordCode">Code of the record.</param>
	public ChartSheetPropsRecord(Stream stream, out int recordCode)
		: base(stream, out recordCode)
	{
	}

	/// <summary>
	/// Initializes a new instance of the record with the given code.
	/// </summary>
	public ChartSheetPropsRecord(int code)
		: base(code)
	{
	}

	/// <summary>
	/// Reads the record's fields from the data provider.
	/// </summary>
	/// <param name="provider">Source of the data.</param>
	/// <param name="offset">Offset of the record data.</param>
	/// <param name="length">Length of the record data.</param>
	/// <param name="version">Excel version.</param>
	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		m_options = provider.ReadUInt16(offset);
		m_isOptionZero = provider.ReadBit(offset, 0);
		m_isOptionOne = provider.ReadBit(offset, 1);
		m_isOptionTwo = provider.ReadBit(offset, 2);
		m_isOptionThree = provider.ReadBit(offset, 3);
		m_isOptionFour = provider.ReadBit(offset, 4);
		m_emptyPlotMode = provider.ReadByte(offset + 2);

		if (length > 3)
		{
			m_extraByte = provider.ReadByte(offset + 3);
		}
	}

	/// <summary>
	/// Writes the record's fields into the data provider.
	/// </summary>
	/// <param name="provider">Destination of the data.</param>
	/// <param name="offset">Offset to write at.</param>
	/// <param name="version">Excel version.</param>
	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteUInt16(offset, m_options);

		provider.WriteBit(offset, m_isOptionZero, 0);

		provider.WriteBit(offset, m_isOptionOne, 1);

		provider.WriteBit(offset, m_isOptionTwo, 2);

		provider.WriteBit(offset, m_isOptionThree, 3);

		provider.WriteBit(offset, m_isOptionFour, 4);
		offset += 2;
		provider.WriteByte(offset, m_emptyPlotMode);
		offset++;
		provider.WriteByte(offset, m_extraByte);

		m_iLength = GetStoreSize(version);
	}

	/// <summary>
	/// Gets the size of the stored record.
	/// </summary>
	public override int GetStoreSize(ExcelVersion version)
	{
		return 4;
	}
}
