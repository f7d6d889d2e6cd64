using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents the series text record.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartSeriesText)]
internal class SeriesTextRecord : BiffRecordRaw, IRecordStorage
{
	/// <summary>
	/// Min record size.
	/// </summary>
	public const int FixedHeaderSize = 3;

	[FieldLayout(0, 2)]
	private ushort m_seriesIndex;

	/// <summary>
	/// Gets or sets the series index.
	/// </summary>
	public ushort SeriesIndex
	{
		get
		{
			return m_seriesIndex;
		}
		set
		{
			m_seriesIndex = value;
		}
	}

	/// <summary>
	/// Gets or sets the text.
	/// </summary>
	public string Text
	{
		get
		{
			return m_text;
		}
		set
		{
			m_text = value;
		}
	}

	/// <summary>
	/// Gets the minimum record size.
	/// </summary>
	public override int MinimumRecordSize
	{
		get
		{
			return 3;
		}
	}

	/// <summary>
	/// Text.
	/// </summary>
	[FieldLayout(2, 1, TFieldType.String)]
	private string m_text = string.Empty;

	/// <summary>
	/// Initializes a new instance of the <see cref="SeriesTextRecord" /> class.
	/// </summary>
	public SeriesTextRecord()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SeriesTextRecord"/> class.
	/// </summary>
	/// <param name="stream">The Helper <see cref="T:System.IO.Stream" /> object.</param>
	/// <param name="itemSize">Size of the read item.</param>
	public SeriesTextRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public SeriesTextRecord(int reserve)
		: base(reserve)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		m_seriesIndex = provider.ReadUInt16(offset);
		int textLength;
		m_text = provider.ReadString8Bit(offset + 2, out textLength);
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteUInt16(offset, m_seriesIndex);
		int start = offset;
		offset += 2;
		provider.WriteString8BitUpdateOffset(ref offset, m_text);
		m_iLength = offset - start;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return 4 + this.m_text.Length * 2;
	}
}
