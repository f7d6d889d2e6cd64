/*
 * Represents a record that carries no payload. Parsing reads nothing, and writing emits no bytes
 * and sets the length to 0. The maximum size and the stored size are both 0.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.EOF)]
internal class EofRecord : BiffRecordRaw, IRecordStorage
{
	public override int MaximumRecordSize
	{
		get
		{
			return 0;
		}
	}

	public EofRecord()
	{
	}

	public EofRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public EofRecord(int reserve)
		: base(reserve)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		m_iLength = 0;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return 0;
	}
}
