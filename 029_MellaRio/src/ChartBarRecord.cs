using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents the chart bar binary BIFF record.
/// </summary>
[CLSCompliantAttribute(false)]
[RecordType(TBIFFRecord.ChartBar)]
internal class ChartBarRecord : BiffRecordRaw, IChartAreaFlags, IRecordStorage
{
	private const int RecordSize = 6;
	#region Field
	/// <summary>
	/// Stored negated row delta.
	/// </summary>
	[FieldLayout(0, 2)]
	private UInt16 m_rowDelta;

	/// <summary>
	/// Gap width.
	/// </summary>
	[FieldLayout(2, 2)]
	private UInt16 m_gapWidth = 150;

	/// <summary>
	/// Option flags.
	/// </summary>
	[FieldLayout(4, 2)]
	private UInt16 m_options;

	/// <summary>
	/// Flag bit 0.
	/// </summary>
	[FieldLayout(4, 0, TFieldType.Bit)]
	private bool m_flagZero;

	/// <summary>
	/// Flag bit 1.
	/// </summary>
	[FieldLayout(4, 1, TFieldType.Bit)]
	private bool m_flagOne;

	/// <summary>
	/// Flag bit 2.
	/// </summary>
	[FieldLayout(4, 2, TFieldType.Bit)]
	private bool m_flagTwo;

	/// <summary>
	/// Flag bit 3.
	/// </summary>
	[FieldLayout(4, 3, TFieldType.Bit)]
	private bool m_flagThree;
	#endregion


	/// <summary>
	/// Gets the row delta.
	/// </summary>
	public int GetRowDelta()
	{
		return -(short)m_rowDelta;
	}

	/// <summary>
	/// Sets the row delta.
	/// </summary>
	public void SetRowDelta(int value)
	{
		if (value != GetRowDelta())
		{
			m_rowDelta = (UInt16) (-value);
		}
	}

	/// <summary>
	/// Gets the gap width.
	/// </summary>
	public UInt16 GetGapWidth()
	{
		return m_gapWidth;
	}

	/// <summary>
	/// Sets the gap width.
	/// </summary>
	public void SetGapWidth(UInt16 value)
	{
		if (value != m_gapWidth)
		{
			m_gapWidth = value;
		}
	}

	/// <summary>
	/// Gets the option flags.
	/// </summary>
	public UInt16 GetOptions()
	{
		return m_options;
	}

	/// <summary>
	/// Gets flag bit 0.
	/// </summary>
	public bool GetFlagZero()
	{
		return m_flagZero;
	}

	/// <summary>
	/// Sets flag bit 0.
	/// </summary>
	public void SetFlagZero(bool value)
	{
		m_flagZero = value;
	}

	/// <summary>
	/// Gets flag bit 1.
	/// </summary>
	public bool GetFlagOne()
	{
		return m_flagOne;
	}

	/// <summary>
	/// Sets flag bit 1.
	/// </summary>
	public void SetFlagOne(bool value)
	{
		m_flagOne = value;
	}

	/// <summary>
	/// Gets flag bit 2.
	/// </summary>
	public bool IsReadOnly()
	{
		return m_flagTwo;
	}

	/// <summary>
	/// Sets flag bit 2.
	/// </summary>
	public void SetFlagTwo(bool value)
	{
		m_flagTwo = value;
	}

	/// <summary>
	/// Gets flag bit 3.
	/// </summary>
	public bool GetFlagThree()
	{
		return m_flagThree;
	}

	/// <summary>
	/// Sets flag bit 3.
	/// </summary>
	public void SetFlagThree(bool value)
	{
		m_flagThree = value;
	}

	/// <summary>
	/// Initializes a new instance of the record.
	/// </summary>
	public ChartBarRecord()
	{
	}

	/// <summary>
	/// Initializes a new instance of the record from a stream.
	/// </summary>
	/// <param name="stream">Stream to read from.</param>
	/// <param name="recordCode">Code of the record.</param>
	public ChartBarRecord(Stream stream, out int recordCode)
		: base(stream, out recordCode)
	{
	}

	/// <summary>
	/// Initializes a new instance of the record with the given code.
	/// </summary>
	public ChartBarRecord(int code)
		: base(code)
	{
	}

	// the stacked (bit 1) and 100 percent (bit 2) flags of the chart group
	bool IChartAreaFlags.IsEnabled
	{
		get { return GetFlagOne(); }
		set { SetFlagOne(value); }
	}

	bool IChartAreaFlags.IsReadOnly
	{
		get { return IsReadOnly(); }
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
		m_rowDelta = provider.ReadUInt16(offset);
		offset += 2;
		m_gapWidth = provider.ReadUInt16(offset);
		offset += 2;
		m_options = provider.ReadUInt16(offset);

		m_flagZero = provider.ReadBit(offset, 0);

		m_flagOne = provider.ReadBit(offset, 1);

		m_flagTwo = provider.ReadBit(offset, 2);

		m_flagThree = provider.ReadBit(offset, 3);
	}

	/// <summary>
	/// Writes the record's fields into the data provider.
	/// </summary>
	/// <param name="provider">Destination of the data.</param>
	/// <param name="offset">Offset to write at.</param>
	/// <param name="version">Excel version.</param>
	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		m_options &= 15;

		m_iLength = GetStoreSize(version);
		provider.WriteUInt16(offset, m_rowDelta);
		offset += 2;
		provider.WriteUInt16(offset, m_gapWidth);
		offset += 2;
		provider.WriteUInt16(offset, m_options);

		provider.WriteBit(offset, m_flagZero, 0);

		provider.WriteBit(offset, m_flagOne, 1);

		provider.WriteBit(offset, m_flagTwo, 2);

		provider.WriteBit(offset, m_flagThree, 3);
	}

	/// <summary>
	/// Gets the size of the stored record.
	/// </summary>
	public override int GetStoreSize(ExcelVersion version)
	{
		return RecordSize;
	}
}
