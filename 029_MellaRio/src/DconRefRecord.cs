using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents the DCONRef binary BIFF record.
/// </summary>
[CLSCompliantAttribute(false)]
[RecordType(TBIFFRecord.DCONRef)]
internal class DconRefRecord : BiffRecordRaw, IRecordStorage
{
	/// <summary>
	/// First index.
	/// </summary>
	[FieldLayout(0, 2)]
	private UInt16 m_firstIndex;
	/// <summary>
	/// Second index.
	/// </summary>
	[FieldLayout(2, 2)]
	private UInt16 m_secondIndex;
	/// <summary>
	/// First flag byte.
	/// </summary>
	[FieldLayout(4, 1)]
	private byte m_firstFlag;
	/// <summary>
	/// Second flag byte.
	/// </summary>
	[FieldLayout(5, 1)]
	private byte m_secondFlag;
	/// <summary>
	/// Text stored with a 16-bit length.
	/// </summary>
	[FieldLayout(6, TFieldType.String16Bit)]
	private string m_text;

	/// <summary>
	/// Initializes a new instance of the record.
	/// </summary>
	public DconRefRecord()
	{
	}

	/// <summary>
	/// Initializes a new instance of the record from a stream.
	/// </summary>
	/// <param name="stream">Stream to read from.</param>
	/// <param name="recordCode">Code of the record.</param>
	public DconRefRecord(Stream stream, out int recordCode)
		: base(stream, out recordCode)
	{
	}

	/// <summary>
	/// Initializes a new instance of the record with the given code.
	/// </summary>
	/// <param name="code">Code of the record.</param>
	public DconRefRecord(int code) : base(code)
	{
	}

	/// <summary>
	/// Gets the first index.
	/// </summary>
	public UInt16 GetFirstIndex()
	{
		return m_firstIndex;
	}

	/// <summary>
	/// Sets the first index.
	/// </summary>
	public void SetFirstIndex(UInt16 value)
	{
		m_firstIndex = value;
	}

	/// <summary>
	/// Gets the second index.
	/// </summary>
	public UInt16 GetSecondIndex()
	{
		return m_secondIndex;
	}

	/// <summary>
	/// Sets the second index.
	/// </summary>
	public void SetSecondIndex(UInt16 value)
	{
		m_secondIndex = value;
	}

	/// <summary>
	/// Gets the first flag byte.
	/// </summary>
	public byte GetFirstFlag()
	{
		return m_firstFlag;
	}

	/// <summary>
	/// Sets the first flag byte.
	/// </summary>
	public void SetFirstFlag(byte value)
	{
		m_firstFlag = value;
	}

	/// <summary>
	/// Gets the second flag byte.
	/// </summary>
	public byte GetSecondFlag()
	{
		return m_secondFlag;
	}

	/// <summary>
	/// Sets the second flag byte.
	/// </summary>
	public void SetSecondFlag(byte value)
	{
		m_secondFlag = value;
	}

	/// <summary>
	/// Gets the text.
	/// </summary>
	public string GetText()
	{
		return m_text;
	}

	/// <summary>
	/// Sets the text.
	/// </summary>
	public void SetText(string value)
	{
		m_text = value;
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
		m_firstIndex = provider.ReadUInt16(offset);

		m_secondIndex = provider.ReadUInt16(offset + 2);

		m_firstFlag = provider.ReadByte(offset + 4);

		m_secondFlag = provider.ReadByte(offset + 5);

		int stringLength;
		m_text = provider.ReadString16Bit((offset + 6), out stringLength);
	}

	/// <summary>
	/// Writes the record's fields into the data provider.
	/// </summary>
	/// <param name="dataProvider">Destination of the data.</param>
	/// <param name="offset">Offset to write at.</param>
	/// <param name="version">Excel version.</param>
	public override void InfillInternalData(DataProvider dataProvider, int offset, ExcelVersion version)
	{
		dataProvider.WriteUInt16(offset, m_firstIndex);

		dataProvider.WriteUInt16((offset + 2), m_secondIndex);

		dataProvider.WriteByte((offset + 4), m_firstFlag);

		dataProvider.WriteByte((offset + 5), m_secondFlag);

		dataProvider.WriteString16Bit((offset + 6), m_text);

		m_iLength = GetStoreSize(version);
	}

	/// <summary>
	/// Gets the size of the stored record.
	/// </summary>
	public override int GetStoreSize(ExcelVersion version)
	{
		return 9 + m_text.Length * 2;
	}
}
