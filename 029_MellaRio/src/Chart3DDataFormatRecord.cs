/*
 * Holds a chart record of two bytes: a base format and a top format, each exposed as an enum
 * through a plain cast. ParseStructure reads the two bytes at offset and offset+1.
 * InfillInternalData writes them back in the same order, so the layout matches the FieldLayout
 * positions 0 and 1.
 */
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[System.CLSCompliant(false)]
[RecordType(TBIFFRecord.Chart3DDataFormat)]
internal class Chart3DDataFormatRecord : BiffRecordRaw, IRecordStorage
{
	private const int StoreSize = 2;

	[FieldLayout(0, 1)]
	private byte baseFormat;

	[FieldLayout(1, 1)]
	private byte topFormat;

	/// <summary>
	/// The casts do not check values, so a byte with no named enum member is still kept and written
	/// back unchanged.
	/// </summary>
	public BaseFormatType BaseFormat
	{
		get
		{
			return (BaseFormatType)baseFormat;
		}
		set
		{
			baseFormat = (byte)value;
		}
	}

	public TopFormatType TopFormat
	{
		get
		{
			return (TopFormatType)topFormat;
		}
		set
		{
			topFormat = (byte)value;
		}
	}

	public Chart3DDataFormatRecord()
	{
	}

	public Chart3DDataFormatRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public Chart3DDataFormatRecord(int recordLength)
		: base(recordLength)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		baseFormat = provider.ReadByte(offset);
		topFormat = provider.ReadByte(offset + 1);
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		// The stored length is reset to the fixed two bytes before writing, whatever length the
		// record had when it was parsed.
		m_iLength = GetStoreSize(version);
		provider.WriteByte(offset, baseFormat);
		provider.WriteByte(offset + 1, topFormat);
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return 2;
	}
}
