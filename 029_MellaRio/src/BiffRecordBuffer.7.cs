using System;
using System.Collections;
using System.Drawing;

using MellaRio.Core.Parser.Biff_Records;

internal partial class BiffRecordBuffer : IDisposable, IRecordStorage, IBiffRecordAccess {
	#region Methods

	void WriteRecords(int position, int length, IList records, int granularity) {
		if (records == null)
			throw new ArgumentNullException();

		// counting rows
		int dataSize = 0;
		int len = records.Count;
		for (int i = 0; i < len; i++) {
			BiffRecordRaw rec = (BiffRecordRaw)records[i];
			int recordSize = rec.GetStoreSize(Version());
			dataSize += recordSize + 4;
		}

		int diff = dataSize - length;

		// resizing buffer if preallocated space is not enough
		if (diff > 0)
			EnsureBufferCapacity(diff + dataLength, granularity);

		// copying remaining data
		if (length != dataSize) {
			int remaining = dataLength - position - length;
			if (remaining > 0)
				dataProvider.MoveMemory(position + dataSize, position + length, remaining);
			dataLength += dataSize - length;
		}

		// filling
		for (int i = 0; i < len; i++) {
			BiffRecordRaw rec = (BiffRecordRaw)records[i];
			dataProvider.WriteInt16(position, (short)rec.TypeCode);
			dataProvider.WriteInt16(position + 2, (short)rec.GetStoreSize(Version()));

			rec.InfillInternalData(dataProvider, position, Version());
			position += rec.Length + 4;
		}
	}

	int LocateRecord(int position, out bool found) {
		return ScanRecord(position, out found, out _, false);
	}
	int ScanRecord(int position, out bool found, out bool resizeBuffer, bool onlyUsed) {
		found = false;
		resizeBuffer = false;
		if (position < amdd || dataLength <= 0)
			return 0;

		int startOffset;
		int currentIndex;
		if (position > amde) {
			startOffset = dataLength;
			currentIndex = int.MaxValue;
		}
		else {
			startOffset = 0;
			// cached offset validation for speed optimization
			bool useCache = position >= amdi && amdi >= 0;
			int recLength = -4;
			bool hasMultiRecords = HasMultiRkBlank();
			if (useCache) {
				startOffset = cachedOffset;
				currentIndex = amdi;
			}
			else
				currentIndex = amdd;

			while (true) {
				startOffset += recLength + 4;
				if (startOffset >= dataLength) {
					currentIndex = int.MaxValue;
					break;
				}

				long value = dataProvider.ReadInt64(startOffset);
				TBIFFRecord id = (TBIFFRecord)(int)(value & 0xffffL);
				value >>= 16;
				recLength = (int)(value & 0xffffL);

				if (id != TBIFFRecord.String && id != TBIFFRecord.Array) {
					value = value >> 32;
					if (PointerSize() != 4)
						currentIndex = dataProvider.ReadInt32(startOffset + 4 + 4);
					else
						currentIndex = (int)(value & 0xffffL);

					// searching records related to operated range
					if (hasMultiRecords &&
						(id == TBIFFRecord.MulRK || id == TBIFFRecord.MulBlank)) {
						if (AdvanceRecordOffset(ref startOffset, recLength, currentIndex, position, ref resizeBuffer, id, onlyUsed))
							break;
					}
				}

				if (currentIndex >= position)
					break;
			}
		}

		found = currentIndex <= position;
		if (found && !resizeBuffer) {
			amdi = currentIndex;
			cachedOffset = startOffset;
		}

		return startOffset;
	}

	bool AdvanceRecordOffset(ref int startOffset, int length, int recordIndex, int position, ref bool resizing, TBIFFRecord recordId, bool onlyUsed) {
		int fieldSize = PointerSize();
		int lastFieldOffset = startOffset + 4 + length - fieldSize / 2;
		int lastIndex = fieldSize == 4 ?
			dataProvider.ReadInt16(lastFieldOffset) :
			dataProvider.ReadInt32(lastFieldOffset);

		if (recordIndex > position || lastIndex < position)
			return false;

		resizing = true;
		int itemSize = recordId == TBIFFRecord.MulRK ? 6 : 2;
		if (onlyUsed) {
			amdi = recordIndex;
			cachedOffset = startOffset;
			startOffset = startOffset + 4 + fieldSize + (position - recordIndex) * itemSize;
		}

		return true;
	}

	void EnsureBufferCapacity(int minSize, int granularity) {
		int size = minSize / granularity * granularity + granularity;
		if (this.workbook != null)
			this.dataProvider.EnsureCapacity(size, workbook.MaxImportRows);
		else
			this.dataProvider.EnsureCapacity(size);
	}

	void TrackIndexRange(int position) {
		if (position < 0)
			throw new ArgumentOutOfRangeException();

		amdd = amdd >= 0 ? Math.Min(amdd, position) : position;
		amde = Math.Max(amde, position);
	}

	void UpdateIndexRange(int position, BiffRecord2 record) {
		if (position < 0)
			throw new ArgumentOutOfRangeException();

		if (record != null) {
			amdd = amdd < 0 ? position : Math.Min(amdd, position);
			amde = Math.Max(amde, position);
			return;
		}

		if (position == amdd) {
			if (position == amde) {
				amdd = amde = -1;
				dataLength = 0;
			}
			else
				amdd = ReadRecordField(0);
			return;
		}

		if (position != amde)
			return;

		int lastIndex = -1;
		int offset = 0;
		while (offset < dataLength) {
			TBIFFRecord recordId = (TBIFFRecord)dataProvider.ReadInt16(offset);
			int length = dataProvider.ReadInt16(offset + 2);

			if (recordId != TBIFFRecord.Array && recordId != TBIFFRecord.String) {
				if (recordId == TBIFFRecord.MulBlank || recordId == TBIFFRecord.MulRK)
					lastIndex = ReadTrailingField(offset, length);
				else
					lastIndex = ReadRecordField(offset);
			}

			offset += 4 + length;
		}

		if (lastIndex < 0) {
			amdd = -1;
			amde = -1;
			dataLength = 0;
		}
		else
			amde = lastIndex;
	}

	int FindRecordIndex(int position) {
		int formulaOffset;
		return SearchRecord(position, out formulaOffset);
	}

	int SearchRecord(int position, out int formulaOffset) {
		formulaOffset = -1;
		if (position < amdd || position > amde)
			return -1;

		bool found;
		int offset = LocateRecord(position, out found);
		if (!found)
			return -1;

		TBIFFRecord recordId = (TBIFFRecord)dataProvider.ReadInt16(offset);
		if (recordId != TBIFFRecord.Formula)
			return -1;

		formulaOffset = offset;
		offset = SkipRecord(offset);
		if (offset >= dataLength)
			return offset;

		recordId = (TBIFFRecord)dataProvider.ReadInt16(offset);
		if (recordId == TBIFFRecord.Array) {
			offset = SkipRecord(offset);
			if (offset >= dataLength)
				return offset;
			recordId = (TBIFFRecord)dataProvider.ReadInt16(offset);
		}

		if (recordId == TBIFFRecord.String)
			CompactRecords(offset);

		return offset;
	}

	void CompactRecords(int position) {
		if (position < cachedOffset) {
			cachedOffset = -1;
			amdi = -1;
		}

		int recordLength = dataProvider.ReadInt16(position + 2) + 4;
		int diff = dataLength - position - recordLength;

		if (diff > 0) {
			dataProvider.MoveMemory(position, position + recordLength, diff);
		}

		dataLength -= recordLength;
	}

	int SkipRecord(int offset) {
		int length = dataProvider.ReadInt16(offset + 2);
		return offset + 4 + length;
	}

	Point FindCellRange(int start, int finish, out int outStart, out int finishOut) {
		outStart = -1;
		finishOut = -1;

		// array empty
		if (amdd < 0)
			return System.Drawing.Point.Empty;

		start = Math.Max(amdd, start);
		finish = Math.Min(amde, finish);

		// range out
		if (start > finish)
			return System.Drawing.Point.Empty;

		// whole data requested
		if (start == amdd && finish == amde) {
			outStart = start;
			finishOut = finish;
			return new Point(0, dataLength);
		}

		int index = LocateRecord(start, out _);

		// first record out of bounds for our data
		if (index >= dataLength)
			return System.Drawing.Point.Empty;

		start = ReadRecordField(index);
		outStart = start;
		finishOut = start;
		int cellOffset = index;

		if (finishOut == finish) {
			cellOffset = SkipCellRecords(cellOffset);
			return new Point(index, cellOffset);
		}

		while (finishOut < finish && cellOffset < dataLength) {
			TBIFFRecord record_id = (TBIFFRecord)dataProvider.ReadInt16(cellOffset);
			int len = dataProvider.ReadInt16(cellOffset + 2);
			int curIndex = ReadRecordField(cellOffset);

			if (curIndex > finish)
				break;

			cellOffset += 4 + len;

			// mark end of range
			if (record_id == TBIFFRecord.MulRK || record_id == TBIFFRecord.MulBlank)
				finishOut = dataProvider.ReadInt16(cellOffset - 2);
			else
				finishOut = curIndex;

			if (cellOffset < dataLength) {
				record_id = (TBIFFRecord)dataProvider.ReadInt16(cellOffset);
				if (record_id == TBIFFRecord.Array) {
					cellOffset = SkipRecord(cellOffset);
					if (cellOffset < dataLength)
						record_id = (TBIFFRecord)dataProvider.ReadInt16(cellOffset);
				}

				// to strings
				if (record_id == TBIFFRecord.String)
					cellOffset = SkipRecord(cellOffset);
			}
		}

		return new Point(index, cellOffset);
	}

	int SkipCellRecords(int position) {
		if (position >= dataLength)
			return position;

		position = SkipRecord(position);
		if (position >= dataLength)
			return position;

		TBIFFRecord recordId = (TBIFFRecord)dataProvider.ReadInt16(position);
		if (recordId == TBIFFRecord.Array) {
			position = SkipRecord(position);
			if (position < dataLength)
				recordId = (TBIFFRecord)dataProvider.ReadInt16(position);
		}

		if (recordId == TBIFFRecord.String)
			position = SkipRecord(position);

		return position;
	}

	CellRecord8 MapRecordType(TBIFFRecord record) {
		TBIFFRecord recordType = record == TBIFFRecord.RK ?
			TBIFFRecord.MulRK :
			TBIFFRecord.MulBlank;

		return (CellRecord8)RecordFactory.aqur(recordType);
	}

	#endregion
}
