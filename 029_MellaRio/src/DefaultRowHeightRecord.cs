/*
 * Holds a default row height and a 16-bit flags word as a fixed four-byte body, with the height at
 * bytes 0–1 and the flags at 2–3. ParseStructure and InfillInternalData walk that layout in the
 * same order, so a change to one must be mirrored in the other.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.DefaultRowHeight)]
internal class DefaultRowHeightRecord : BiffRecordRaw
{
	private const int RecordSize = 4;

	[FieldLayout(0, 2)]
	private ushort rowHeight;

	[FieldLayout(2, 2)]
	private ushort flags = 255;

	public ushort RowHeight
	{
		get
		{
			return this.rowHeight;
		}
		set
		{
			this.rowHeight = value;
		}
	}
	public ushort Flags
	{
		get
		{
			return this.flags;
		}
		set
		{
			this.flags = value;
		}
	}
	/// <summary>
	/// Minimum and maximum sizes are both 4, matching the two 16-bit fields.
	/// </summary>
	public override int MinimumRecordSize => GetDataLength();
	public int GetDataLength()
	{
		return 4;
	}
	public override int MaximumRecordSize => GetRecordLength();
	public int GetRecordLength()
	{
		return 4;
	}
	public DefaultRowHeightRecord()
	{
	}
	public DefaultRowHeightRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
	{
	}
	public DefaultRowHeightRecord(int reserve) : base(reserve)
	{
	}
	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		this.rowHeight = provider.ReadUInt16(offset);
		offset += 2;
		this.flags = provider.ReadUInt16(offset);
	}
	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		// Sets the stored length to the full four-byte body before the two fields are written.
		this.m_iLength = 4;
		provider.WriteUInt16(offset, this.rowHeight);
		offset += 2;
		provider.WriteUInt16(offset, this.flags);
	}
}
