using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Represents the custom chart binary BIFF record.
/// </summary>
[CLSCompliantAttribute(false)]
[RecordType(TBIFFRecord.ChartBoppCustom)]
internal class ChartCustomRecord : BiffRecordRaw, IRecordStorage, ICloneable
{
	#region Field

	/// <summary>
	/// Length of the data.
	/// </summary>
	[FieldLayout(0, 2)]
	private UInt16 m_dataLength;
	/// <summary>
	/// Record data.
	/// </summary>
	private byte[] m_data;
	#endregion

	#region Property
	/// <summary>
	/// Gets the length of the data.
	/// </summary>
	public UInt16 GetDataLength()
	{
		return m_dataLength;
	}

	/// <summary>
	/// Gets the data.
	/// </summary>
	public byte[] GetData()
	{
		return m_data;
	}

	/// <summary>
	/// Sets the data and its length.
	/// </summary>
	public void SetData(byte[] value)
	{
		int validType = 2;
		if (value == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", validType));
		}

		m_data = value;
		m_dataLength = (UInt16) value.Length;
	}
	#endregion

	/// <summary>
	/// Initializes a new instance of the record.
	/// </summary>
	public ChartCustomRecord()
	{
	}

	/// <summary>
	/// Initializes a new instance of the record from a stream.
	/// </summary>
	/// <param name="stream">Stream to read from.</param>
	/// <param name="recordCode">Code of the record.</param>
	public ChartCustomRecord(Stream stream, out int recordCode)
		: base(stream, out recordCode)
	{
	}

	/// <summary>
	/// Initializes a new instance of the record with the given code.
	/// </summary>
	public ChartCustomRecord(int code) : base(code)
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
		m_dataLength = provider.ReadUInt16(offset);
		m_data = new byte[m_dataLength];
		provider.ReadArray((offset + 2), m_data);
	}

	/// <summary>
	/// Writes the record's fields into the data provider.
	/// </summary>
	/// <param name="provider">Destination of the data.</param>
	/// <param name="offset">Offset to write at.</param>
	/// <param name="version">Excel version.</param>
	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteUInt16(offset, m_dataLength);

		provider.WriteBytes((offset + 2), m_data, 0, m_data.Length);

		m_iLength = (m_data.Length + 2);
	}

	/// <summary>
	/// Gets the size of the stored record.
	/// </summary>
	public override int GetStoreSize(ExcelVersion version)
	{
		return 2 + m_dataLength;
	}

	/// <summary>
	/// Creates a copy of the record, including its data.
	/// </summary>
	public override object Clone()
	{
		ChartCustomRecord result = (ChartCustomRecord) base.Clone();
		result.m_data = ArrayCloner.CloneByteArray(m_data);
		return result;
	}
}
