/*
 * Reads and writes a row index record. It has a 16-byte header of four 32-bit integers, followed
 * by one 32-bit offset for each DbCell row block. Before the base class writes the record,
 * FillStream refreshes those offsets from the current stream positions of the attached
 * DbCellRecord list. The stored size grows by 4 bytes for each offset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ContinueRecords;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Security;
using RecordTableEnumerator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.Index)]
internal class IndexRecord : BiffRecordRaw, IRecordStorage
{
	private const int DEF_FIXED_SIZE = 16;

	private const int DEF_SUB_ITEM_SIZE = 4;

	[FieldLayoutAttribute(0, 4, true)]
	private int reserved;

	[FieldLayoutAttribute(4, 4, true)]
	private int firstRowIndex;

	[FieldLayoutAttribute(8, 4, true)]
	private int lastRowIndex;

	[FieldLayoutAttribute(12, 4, true)]
	private int dbCellOffset;

	/// <summary>
	/// One entry per row block; it may be null, in which case only the header is written.
	/// </summary>
	private int[] dbCellOffsets;

	/// <summary>
	/// When set, FillStream copies each block's StreamPos into the matching dbCellOffsets slot.
	/// </summary>
	private List<DbCellRecord> rowBlocks;

	public int FirstRowIndex
	{
		get
		{
			return firstRowIndex;
		}
		set
		{
			firstRowIndex = value;
		}
	}

	public int LastRowIndex
	{
		get
		{
			return lastRowIndex;
		}
		set
		{
			lastRowIndex = value;
		}
	}

	public int[] DbCellOffsets
	{
		get
		{
			return dbCellOffsets;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException();
			}
			// Values longer than 2048 entries are rejected before assignment, and null throws
			// ArgumentNullException, so the field keeps its old value on failure.
			if (value.Length > 2048)
			{
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("^\u0016:nb\u00162\u0017P/.", 19));
			}
			dbCellOffsets = value;
		}
	}

	public int Reserved
	{
		get
		{
			return reserved;
		}
	}

	public int DbCellOffset
	{
		get
		{
			return dbCellOffset;
		}
	}

	public override int MinimumRecordSize => RecordLength;
	public int RecordLength
	{
		get
		{
			return 16;
		}
	}

	internal List<DbCellRecord> RowBlocks
	{
		get
		{
			return rowBlocks;
		}
		set
		{
			rowBlocks = value;
		}
	}

	public IndexRecord()
	{
	}

	public IndexRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public IndexRecord(int iReserve)
		: base(iReserve)
	{
	}

	public override int FillStream(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int streamPosition)
	{
		// The offsets must be refreshed first, because row blocks get their stream positions only
		// once they have been placed, and stale values would otherwise be written.
		UpdateDbCellOffsets();
		return base.FillStream(writer, provider, encryptor, streamPosition);
	}

	public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
	{
		reserved = provider.ReadInt32(iOffset);
		iOffset += 4;
		firstRowIndex = provider.ReadInt32(iOffset);
		iOffset += 4;
		lastRowIndex = provider.ReadInt32(iOffset);
		iOffset += 4;
		dbCellOffset = provider.ReadInt32(iOffset);
		iOffset += 4;
		// The length must be a multiple of 4, so the trailing bytes split evenly into 32-bit
		// offsets.
		ValidateLength();
		// Everything past the 16-byte header counts as offsets. For example, a length of 28 gives
		// (28 - 16) / 4 = 3 entries.
		dbCellOffsets = new int[(m_iLength - 16) / 4];
		for (int i = 0; iOffset < m_iLength; i++)
		{
			dbCellOffsets[i] = provider.ReadInt32(iOffset);
			iOffset += 4;
		}
	}

	public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
	{
		// The length is recomputed from the current array, so adding or removing offsets changes
		// the size that gets written.
		m_iLength = GetStoreSize(version);
		provider.WriteInt32(iOffset, reserved);
		iOffset += 4;
		provider.WriteInt32(iOffset, firstRowIndex);
		iOffset += 4;
		provider.WriteInt32(iOffset, lastRowIndex);
		iOffset += 4;
		provider.WriteInt32(iOffset, dbCellOffset);
		iOffset += 4;
		if (dbCellOffsets == null)
		{
			return;
		}
		int count = dbCellOffsets.Length;
		for (int i = 0; i < count; i++)
		{
			provider.WriteInt32(iOffset, dbCellOffsets[i]);
			iOffset += 4;
		}
	}

	private void ValidateLength()
	{
		// For example, a length of 30 throws a TableLoadException, while 28 passes.
		if (m_iLength % 4 != 0)
		{
			throw new TableLoadException(RecordTableEnumerator.b("QW\u0018g36L5\u0004Soao%\u0002&z}pv\u001eU\u0010{\u00103", 13));
		}
	}

	public void UpdateDbCellOffsets()
	{
		// With no row blocks attached, the existing offsets are left as they are.
		if (rowBlocks == null)
		{
			return;
		}
		int num = 0;
		int count = rowBlocks.Count;
		while (num < count)
		{
			DbCellRecord dbCell = rowBlocks[num];
			long streamPos = dbCell.StreamPos;
			// The stream position is truncated to int. Slot num must already exist, so the array
			// needs at least as many entries as rowBlocks.
			dbCellOffsets[num] = (int)streamPos;
			num++;
		}
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		int num;
		if (dbCellOffsets != null)
		{
			num = dbCellOffsets.Length;
		}
		else
		{
			num = 0;
		}
		// For example, 3 offsets give 16 + 3 * 4 = 28 bytes; a null array gives 16.
		return 16 + num * 4;
	}
}
