/*
 * Maintains a byte buffer of BIFF records, each a 2-byte code and a 2-byte data length followed by
 * the data, and steps from one record to the next by adding 4 to the length read at offset+2.
 * InvokeRecordCallbacks walks the buffer and hands each RK, Blank or other record to a callback,
 * which carries its own position in an IndexRange or OffsetRange state object. The callbacks
 * either measure or write runs of RK or Blank records with consecutive columns merged into one
 * MulRK or MulBlank record. ComputeCellOffsets and ShiftRecords do the reverse, expanding multi
 * records into single ones in place. Methods that read at an offset below cachedOffset reset
 * cachedOffset and amdi to -1.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

internal partial class BiffRecordBuffer : IDisposable, IRecordStorage, IBiffRecordAccess
{
	/// <summary>
	/// Returns record unchanged when the bound (the trailing value of the record at offset if
	/// useRecordSize, otherwise index) is at least index+1. Otherwise it advances the caller's
	/// offset past record, if there is one, and returns the record there only if ReadRecordField
	/// gives index+1; else null.
	/// </summary>
	private BiffRecord2 FindNextRecord(int index, BiffRecord2 record, ref int offset, bool useRecordSize)
	{
		int last = index;
		BiffRecord2 result = null;
		if (useRecordSize)
		{
			last = ReadRecordSize(offset);
		}
		if (last >= index + 1)
		{
			return record;
		}
		if (record != null)
		{
			offset += 4 + dataProvider.ReadInt16(offset + 2);
		}
		if (offset < dataLength && ReadRecordField(offset) == index + 1)
		{
			result = (BiffRecord2)GetRecord(offset);
		}
		return result;
	}

	/// <summary>
	/// Reads the 16-bit value in the last two data bytes: for data length 10 at offset 100, it
	/// reads at 100+4+10-2 = 112.
	/// </summary>
	private int ReadRecordSize(int offset)
	{
		int length = dataProvider.ReadInt16(offset + 2);
		return dataProvider.ReadInt16(offset + 4 + length - 2);
	}

	private void ProcessRecordSequence(int index, BiffRecord2 record, int arg)
	{
		// HasRkBlank is set here and never cleared.
		if (record != null && !HasRkBlank())
		{
			TBIFFRecord typeCode = record.TypeCode;
			if (typeCode == TBIFFRecord.RK || typeCode == TBIFFRecord.Blank)
			{
				HasRkBlank(true);
			}
		}
		bool found;
		int offset = LocateRecord(index, out found);
		int length = 0;
		// With no existing record, length stays 0, so ReplaceRecord inserts without removing
		// anything.
		if (!found)
		{
			cachedOffset = -1;
			amdi = -1;
		}
		else
		{
			// The replaced span starts as the whole old record including its 4-byte header, e.g.
			// data length 10 gives 14.
			length = dataProvider.ReadInt16(offset + 2) + 4;
			int next = offset + length;
			if (next < dataLength)
			{
				TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(next);
				// A directly following Array record is removed together with the old record, and
				// the String check then looks past it.
				if (code == TBIFFRecord.Array)
				{
					int arrayLength = dataProvider.ReadInt16(next + 2) + 4;
					next += arrayLength;
					length += arrayLength;
					if (next < dataLength)
					{
						code = (TBIFFRecord)dataProvider.ReadInt16(next);
					}
				}
				// A trailing String record is kept only when the new record is a Formula; a null
				// record, which removes the cell, takes the String with it.
				if (code == TBIFFRecord.String && (record == null || record.TypeCode != TBIFFRecord.Formula))
				{
					length += dataProvider.ReadInt16(next + 2) + 4;
				}
			}
		}
		BiffRecordRaw raw = (BiffRecordRaw)record;
		// A null record gives size 0, so the span is removed with nothing written.
		int newSize = raw != null ? raw.GetStoreSize(Version()) + 4 : 0;
		ReplaceRecord(offset, length, newSize, raw, arg);
		UpdateIndexRange(index, record);
	}

	/// <summary>
	/// Each callback must return an offset past the current record, or the loop never ends; the
	/// returned offset is at least dataLength.
	/// </summary>
	private int InvokeRecordCallbacks(RecordAction onRk, RecordAction onBlank, RecordAction onOther, object state)
	{
		int offset = 0;
		while (offset < dataLength)
		{
			TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(offset);
			if (code == TBIFFRecord.RK)
			{
				offset = onRk(state);
			}
			else if (code == TBIFFRecord.Blank)
			{
				offset = onBlank(state);
			}
			else
			{
				offset = onOther(state);
			}
		}
		return offset;
	}

	/// <summary>
	/// Adds the record size unchanged to the running total in amez and moves amey past it.
	/// </summary>
	private int SkipRecord(object state)
	{
		IndexRange range = (IndexRange)state;
		int offset = range.amey;
		int size = dataProvider.ReadInt16(offset + 2) + 4;
		range.amez += size;
		offset += size;
		range.amey = offset;
		return offset;
	}

	/// <summary>
	/// Collects following RK records whose column value rises by exactly one. A lone record keeps
	/// its size; a run of n costs a 4-byte header, 6 bytes per cell and 6 fixed bytes, e.g. 3 cells
	/// give 18+6+4 = 28 instead of 3*14 = 42.
	/// </summary>
	private int MeasureRecordBlock(object state)
	{
		IndexRange range = (IndexRange)state;
		int offset = range.amey;
		int firstColumn = ReadRecordField(offset);
		int lastColumn = firstColumn;
		int recordSize = 4 + dataProvider.ReadInt16(offset + 2);
		offset += recordSize;
		int total = range.amez;
		while (offset < dataLength)
		{
			if ((TBIFFRecord)dataProvider.ReadInt16(offset) != TBIFFRecord.RK)
			{
				break;
			}
			int column = ReadRecordField(offset);
			if (lastColumn + 1 != column)
			{
				break;
			}
			offset += 4 + dataProvider.ReadInt16(offset + 2);
			lastColumn = column;
		}
		int count = lastColumn - firstColumn + 1;
		if (count <= 1)
		{
			total += recordSize;
		}
		else
		{
			total += 6 * count + 6 + 4;
		}
		range.amez = total;
		range.amey = offset;
		return offset;
	}

	/// <summary>
	/// Blank counterpart of MeasureRecordBlock at 2 bytes per cell: 4 blanks give 8+6+4 = 18 bytes.
	/// </summary>
	private int MeasureRawRecordBlock(object state)
	{
		IndexRange range = (IndexRange)state;
		int offset = range.amey;
		int firstColumn = ReadRecordField(offset);
		int lastColumn = firstColumn;
		int recordSize = 4 + dataProvider.ReadInt16(offset + 2);
		offset += recordSize;
		int total = range.amez;
		while (offset < dataLength)
		{
			if ((TBIFFRecord)dataProvider.ReadInt16(offset) != TBIFFRecord.Blank)
			{
				break;
			}
			int column = ReadRecordField(offset);
			if (lastColumn + 1 != column)
			{
				break;
			}
			lastColumn = column;
			offset += 4 + dataProvider.ReadInt16(offset + 2);
		}
		int count = lastColumn - firstColumn + 1;
		if (count <= 1)
		{
			total += recordSize;
		}
		else
		{
			total += 2 * count + 6 + 4;
		}
		range.amez = total;
		range.amey = offset;
		return offset;
	}

	/// <summary>
	/// Copies one record from the source offset amfa to the target amfb and advances both by its
	/// size.
	/// </summary>
	private int CopyRecord(object state)
	{
		OffsetRange range = (OffsetRange)state;
		int offset = range.amfa;
		int size = dataProvider.ReadInt16(offset + 2) + 4;
		dataProvider.MoveMemory(range.amfb, offset, size);
		range.amfb += size;
		offset += size;
		range.amfa = offset;
		return offset;
	}

	private int CopyRecordSequence(object state)
	{
		OffsetRange range = (OffsetRange)state;
		int offset = range.amfa;
		int firstColumn = ReadRecordField(offset);
		int lastColumn = firstColumn;
		offset += 4 + dataProvider.ReadInt16(offset + 2);
		while (offset < dataLength)
		{
			if ((TBIFFRecord)dataProvider.ReadInt16(offset) != TBIFFRecord.RK)
			{
				break;
			}
			int column = ReadRecordField(offset);
			if (lastColumn + 1 != column)
			{
				break;
			}
			offset += 4 + dataProvider.ReadInt16(offset + 2);
			lastColumn = column;
		}
		int count = lastColumn - firstColumn + 1;
		// A run of one is copied as it stands instead of being merged.
		if (count <= 1)
		{
			return CopyRecord(state);
		}
		WriteRowBlock(range, count);
		HasMultiRkBlank(true);
		return offset;
	}

	private int WriteRecordSequence(object state)
	{
		OffsetRange range = (OffsetRange)state;
		int offset = range.amfa;
		int target = range.amfb;
		int firstColumn = ReadRecordField(offset);
		int lastColumn = firstColumn;
		offset += 4 + dataProvider.ReadInt16(offset + 2);
		while (offset < dataLength)
		{
			if ((TBIFFRecord)dataProvider.ReadInt16(offset) != TBIFFRecord.Blank)
			{
				break;
			}
			int column = ReadRecordField(offset);
			if (lastColumn + 1 != column)
			{
				break;
			}
			offset += 4 + dataProvider.ReadInt16(offset + 2);
			lastColumn = column;
		}
		// A lone Blank is copied; a run is rebuilt by ReadMulBlankRecord and written with its
		// header and 2*count+6 data bytes.
		int count = lastColumn - firstColumn + 1;
		if (count <= 1)
		{
			return CopyRecord(state);
		}
		int dataSize = 2 * count + 6;
		BiffRecordRaw record = ReadMulBlankRecord(range.amfa, count);
		dataProvider.WriteInt16(target, (short)record.RecordCode);
		target += 2;
		dataProvider.WriteInt16(target, (short)dataSize);
		target += 2;
		record.InfillInternalData(dataProvider, target, Version());
		range.amfb += dataSize + 4;
		range.amfa = offset;
		HasMultiRkBlank(true);
		return offset;
	}

	private CellRowRecord WriteRowBlock(OffsetRange range, int count)
	{
		// Only the 97-2003 layout is handled, where every RK record is 14 bytes, which the fixed
		// stride below depends on.
		if (Version() != ExcelVersion.Version97to2003)
		{
			throw new NotSupportedException();
		}
		int source = range.amfa;
		int target = range.amfb;
		if (source < cachedOffset)
		{
			cachedOffset = -1;
			amdi = -1;
		}
		// Writes the MulRK record code 189 at the target.
		dataProvider.WriteInt16(target, 189);
		source += 2;
		target += 2;
		int dataSize = 6 + 6 * count;
		dataProvider.WriteInt16(target, (short)dataSize);
		source += 2;
		target += 2;
		byte[] buffer = new byte[6];
		// Copies the first RK's first 4 data bytes (row and column) as the start of the merged
		// data.
		dataProvider.ReadArray(source, buffer, 4);
		short firstColumn = dataProvider.ReadInt16(source + 2);
		short lastColumn = (short)(firstColumn + count - 1);
		dataProvider.WriteBytes(target, buffer, 0, 4);
		target += 4;
		// Points at the 6 bytes after the row and column of the first RK (XF index and value),
		// then steps one 14-byte RK record per cell.
		source = range.amfa + 4 + 4;
		for (int i = 0; i < count; i++)
		{
			dataProvider.ReadArray(source, buffer);
			dataProvider.WriteBytes(target, buffer, 0, 6);
			source += 14;
			target += 6;
		}
		dataProvider.WriteInt16(target, lastColumn);
		target += 2;
		range.amfb = target;
		// Leaves amfa after the last merged RK: amfa + 14*count.
		range.amfa = source - 4 - 4;
		return null;
	}

	private CellRowRecord ReadMulRkRecord(int offset, int count)
	{
		if (offset < cachedOffset)
		{
			cachedOffset = -1;
			amdi = -1;
		}
		CellRowRecord record = (CellRowRecord)RecordFactory.CreateRecord(TBIFFRecord.MulRK);
		record.Row(ReadCellReference(offset));
		record.FirstColumn = ReadRecordField(offset);
		record.LastColumn = record.FirstColumn + count - 1;
		// Each RK is 14 bytes: XF index from ReadVersionedUInt16 and the 32-bit RK value at
		// offset+10.
		List<CellRowRecord.CellEntry> cells = new List<CellRowRecord.CellEntry>(count);
		for (int i = 0; i < count; i++)
		{
			ushort xfIndex = ReadVersionedUInt16(offset, false);
			int value = dataProvider.ReadInt32(offset + 10);
			cells.Add(new CellRowRecord.CellEntry(xfIndex, value));
			offset += 14;
		}
		record.Cells = cells;
		return record;
	}

	private MulBlankRecord ReadMulBlankRecord(int offset, int count)
	{
		if (offset < cachedOffset)
		{
			cachedOffset = -1;
			amdi = -1;
		}
		MulBlankRecord record = (MulBlankRecord)RecordFactory.CreateRecord(TBIFFRecord.MulBlank);
		record.FirstValue = ReadCellReference(offset);
		record.SetFirstColumn(ReadRecordField(offset));
		record.SetLastColumn(record.GetFirstColumn() + count - 1);
		// Blank records are 10 bytes each, so only their XF indexes are collected.
		List<ushort> xfIndexes = new List<ushort>(count);
		for (int i = 0; i < count; i++)
		{
			ushort xfIndex = ReadVersionedUInt16(offset, false);
			xfIndexes.Add(xfIndex);
			offset += 10;
		}
		record.SetIndexes(xfIndexes);
		return record;
	}

	/// <summary>
	/// The caller's rkRecord and blankRecord are reused and overwritten for each multi record
	/// found. extraSize sums, for every MulRK or MulBlank, the bytes gained by splitting it (cells
	/// times single-record size minus its current size); offsets come out ascending.
	/// </summary>
	private List<int> ComputeCellOffsets(MulBlankRecord blankRecord, CellRowRecord rkRecord, out int extraSize)
	{
		extraSize = 0;
		int offset = 0;
		List<int> offsets = new List<int>();
		while (offset < dataLength)
		{
			int size;
			CellRecord8 record = ResolveRecord(offset, blankRecord, rkRecord, out size);
			if (record != null)
			{
				extraSize += (record.LastColumn() - record.FirstColumn() + 1) * record.GetCellRecordSize(Version()) - size;
				offsets.Add(offset);
			}
			offset += size;
		}
		return offsets;
	}

	/// <summary>
	/// Works from the last multi record to the first so that bytes not yet moved stay at their old
	/// offsets. Example: MulBlank A at 0 (16 bytes, 3 cells, +14) and B at 40 (12 bytes, 2 cells,
	/// +8), dataLength 60: extraSize 22 moves 52..60 to 74..82 and writes B at 40..60; extraSize 14
	/// then moves 16..60, including the new B, to 30..74, and A is written at 0..30.
	/// </summary>
	private void ShiftRecords(List<int> offsets, int extraSize, MulBlankRecord blankRecord, CellRowRecord rkRecord, bool flag)
	{
		dataLength += extraSize;
		int end = dataLength;
		for (int i = offsets.Count - 1; i >= 0; i--)
		{
			int offset = offsets[i];
			int size;
			CellRecord8 record = ResolveRecord(offset, blankRecord, rkRecord, out size);
			int tailStart = offset + size;
			int oldEnd = end - extraSize;
			int tailLength = oldEnd - tailStart;
			if (tailLength > 0)
			{
				dataProvider.MoveMemory(tailStart + extraSize, tailStart, tailLength);
			}
			int expandedSize = (record.LastColumn() - record.FirstColumn() + 1) * record.GetCellRecordSize(Version());
			BiffRecordRaw[] records = record.SplitToRecords(flag);
			WriteRecords(offset, records);
			// Later tails shift by the growth still owed to earlier records only.
			end = tailStart + extraSize;
			extraSize -= expandedSize - size;
		}
	}

	/// <summary>
	/// Always sets size to the whole record including its header, and returns null for any code
	/// other than MulRK or MulBlank.
	/// </summary>
	private CellRecord8 ResolveRecord(int offset, MulBlankRecord blankRecord, CellRowRecord rkRecord, out int size)
	{
		CellRecord8 result = null;
		TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(offset);
		int length = dataProvider.ReadInt16(offset + 2);
		size = length + 4;
		if (code == TBIFFRecord.MulRK)
		{
			rkRecord.Length = length;
			rkRecord.ParseStructure(dataProvider, offset + 4, 0, Version());
			result = rkRecord;
		}
		else if (code == TBIFFRecord.MulBlank)
		{
			blankRecord.Length = length;
			blankRecord.ParseStructure(dataProvider, offset + 4, 0, Version());
			result = blankRecord;
		}
		return result;
	}

	/// <summary>
	/// Moves no bytes, so the room for the split records has to exist already.
	/// </summary>
	private void WriteResolvedRecord(int offset, CellRecord8 record, bool flag)
	{
		BiffRecordRaw[] records = record.SplitToRecords(flag);
		WriteRecords(offset, records);
	}

	/// <summary>
	/// Reads the first data field, 16 bits in the 97-2003 layout and 32 bits in the 2007 to 2013
	/// layouts; any other version throws NotSupportedException.
	/// </summary>
	public int ReadCellReference(int offset)
	{
		switch (Version())
		{
		case ExcelVersion.Version97to2003:
			return dataProvider.ReadUInt16(offset + 4);
		case ExcelVersion.Version2007:
		case ExcelVersion.Version2010:
		case ExcelVersion.Version2013:
			return dataProvider.ReadInt32(offset + 4);
		default:
			throw new NotSupportedException();
		}
	}
}
