/*
 * Holds a fixed 16-byte record whose only value read back from input is a 32-bit checksum. Writing
 * emits a row and column pair, eight zero bytes, and then the checksum at byte 12.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

[RecordTypeAttribute(TBIFFRecord.Compatibility)]
internal class CompatibilityRecord : BiffRecordRaw, IRecordStorage
{
	/// <summary>
	/// Written as the first four bytes on save, but never filled in by ParseStructure.
	/// </summary>
	private PositionPair position;

	private uint checksum;

	public uint Checksum
	{
		get
		{
			return checksum;
		}
		set
		{
			checksum = value;
		}
	}

	public CompatibilityRecord()
	{
		position = new PositionPair();
		// The row index is fixed here and is never changed by any other member of this class.
		position.SetRowIndex((ushort)2188);
	}

	public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
	{
		// Only the checksum is parsed; the first 12 bytes are skipped, so position keeps its
		// constructor value.
		checksum = provider.ReadUInt32(iOffset + 12);
	}

	public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
	{
		provider.WriteUInt16(iOffset, position.GetRowIndex());
		provider.WriteUInt16(iOffset + 2, position.GetColumnIndex());
		// Bytes 4 to 11 are always written as zero.
		provider.WriteInt64(iOffset + 4, 0L);
		provider.WriteUInt32(iOffset + 12, checksum);
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return 16;
	}
}
