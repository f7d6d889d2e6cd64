/*
 * Stores a single 16-bit count as a fixed two-byte record. ParseStructure reads it from the
 * payload offset, and InfillInternalData writes it back and sets the record length to two.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.IO;
using System.Runtime.CompilerServices;

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.ExternCount)]
internal class ExternCountRecord : BiffRecordRaw, IRecordStorage
{
	private const int DefaultRecordSize = 2;

	[FieldLayoutAttribute(0, 2)]
	private ushort m_count;

	[SpecialName]
	public ushort GetCount()
	{
		return m_count;
	}

	[SpecialName]
	public void SetCount(ushort value)
	{
		m_count = value;
	}

	/// <summary>
	/// Minimum and maximum sizes are both two, which pins the record to exactly one ushort.
	/// </summary>
	public override int MinimumRecordSize => RecordLength();
	[SpecialName]
	public int RecordLength()
	{
		return 2;
	}

	public override int MaximumRecordSize => MaxLength();
	[SpecialName]
	public int MaxLength()
	{
		return 2;
	}

	public ExternCountRecord()
	{
	}

	public ExternCountRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public ExternCountRecord(int recordSize)
		: base(recordSize)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		m_count = provider.ReadUInt16(offset);
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteUInt16(offset, m_count);
		// The length is set after writing so it always matches the two bytes that GetStoreSize
		// reports.
		m_iLength = 2;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return 2;
	}
}
