/*
 * Holds a sheet's default column width as one unsigned 16-bit value, read from and written to a
 * fixed two-byte record body at the offset the caller passes.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.DefaultColWidth)]
internal class DefaultColWidthRecord : BiffRecordRaw, IRecordStorage
{
	private const int RecordSize = 2;

	/// <summary>
	/// Occupies bytes 0–1 of the body; keeps 8 until ParseStructure or the setter replaces it.
	/// </summary>
	[FieldLayout(0, 2)]
	private ushort columnWidth = 8;

	public ushort ColumnWidth
	{
		get
		{
			return this.columnWidth;
		}
		set
		{
			this.columnWidth = value;
		}
	}
	/// <summary>
	/// Minimum and maximum sizes are both 2, so a body of any other length does not fit this
	/// record.
	/// </summary>
	public override int MinimumRecordSize => GetDataLength();
	public int GetDataLength()
	{
		return 2;
	}
	public override int MaximumRecordSize => GetRecordLength();
	public int GetRecordLength()
	{
		return 2;
	}
	public DefaultColWidthRecord()
	{
	}
	public DefaultColWidthRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
	{
	}
	public DefaultColWidthRecord(int reserve) : base(reserve)
	{
	}
	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		this.columnWidth = provider.ReadUInt16(offset);
	}
	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteUInt16(offset, this.columnWidth);
		// Sets the stored length to the two bytes just written so the record's size matches its
		// body.
		this.m_iLength = 2;
	}
	public override int GetStoreSize(ExcelVersion version)
	{
		return 2;
	}
}
