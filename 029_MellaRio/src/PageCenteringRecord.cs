/*
 * Serves both the vertical and horizontal centering records with one 16-bit flag word, read from
 * and written to the payload offset as-is. Minimum and maximum record sizes are both two bytes.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.IO;
using System.Runtime.CompilerServices;

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.VCenter)]
[RecordTypeAttribute(TBIFFRecord.HCenter)]
internal class PageCenteringRecord : BiffRecordRaw
{
	[FieldLayoutAttribute(0, 2)]
	private ushort m_flags;

	[SpecialName]
	public ushort GetFlags()
	{
		return m_flags;
	}

	[SpecialName]
	public void SetFlags(ushort value)
	{
		m_flags = value;
	}

	public override int MinimumRecordSize => RecordLength();
	[SpecialName]
	public int RecordLength()
	{
		return 2;
	}

	public override int MaximumRecordSize => RecordCodeLength();
	[SpecialName]
	public int RecordCodeLength()
	{
		return 2;
	}

	public PageCenteringRecord()
	{
	}

	public PageCenteringRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public PageCenteringRecord(int recordSize)
		: base(recordSize)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		m_flags = provider.ReadUInt16(offset);
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		// The length comes from GetStoreSize, which this class does not override, so the inherited
		// size is used rather than a fixed two.
		m_iLength = GetStoreSize(version);
		provider.WriteUInt16(offset, m_flags);
	}
}
