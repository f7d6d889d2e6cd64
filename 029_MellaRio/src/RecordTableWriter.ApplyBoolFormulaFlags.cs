/*
 * Keeps a table of cell records in a data provider, where each record is a 2-byte code, a 2-byte
 * length and a payload, and walks it by adding each length to reach the next record.
 * RebuildRecordTable rewrites the table in place from a layout with 32-bit row and column fields
 * into one with 16-bit fields. CompactRecordTable goes the other way, filling a new provider sized
 * by MeasureRecords and then swapping it in. Other methods seek records by row, parse Formula and
 * Array records to update or collect their name tokens, or count records. All of them share
 * dataProvider, dataLength, lastIndex and the LastRowIndex/LastColIndex cache.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

internal partial class RecordTableWriter : IDisposable, IRecordStorage, ICloneableCell
{
	/// <summary>
	/// RecordHandler callback: only Formula and Array records are parsed; their tokens are passed
	/// with the flag array to FormulaUtil.MarkNameReferences, and every other record code is
	/// ignored.
	/// </summary>
	public void ApplyBoolFormulaFlags(TBIFFRecord recordCode, int dataPos, object arg)
	{
		switch (recordCode)
		{
			case TBIFFRecord.Formula:
			case TBIFFRecord.Array:
				{
					IPtgWriter f = RecordFactory.ParseRecord(dataProvider, dataPos, ExcelVersion) as IPtgWriter;
					FormulaUtil.MarkNameReferences(f.GetTokens(), (bool[])arg);
				}
				break;
		}
	}

	/// <summary>
	/// Same filter as ApplyBoolFormulaFlags, but the int array is a mapping handed to
	/// FormulaUtil.RemapNameIndexes to rewrite the name indexes in the parsed tokens.
	/// </summary>
	public void ApplyIntFormulaFlags(TBIFFRecord recordCode, int dataPos, object arg)
	{
		switch (recordCode)
		{
			case TBIFFRecord.Formula:
			case TBIFFRecord.Array:
				{
					IPtgWriter f = RecordFactory.ParseRecord(dataProvider, dataPos, ExcelVersion) as IPtgWriter;
					Ptg[] _tokensRpn = f.GetTokens();
					FormulaUtil.RemapNameIndexes(_tokensRpn, (int[])arg);
				}
				break;
		}
	}

	/// <summary>
	/// Creates the provider only on the first call; later calls keep the existing provider and
	/// ignore the buffer.
	/// </summary>
	internal void OpenDataProvider(IntPtr buffer)
	{
		if (dataProvider == null)
		{
			dataProvider = UnitConverter.CreateDataProvider(buffer);
		}
	}

	public void WriteBoolArray(bool[] array)
	{
		ForEachRecord(new RecordHandler(ApplyBoolFormulaFlags), array);
	}

	public void WriteIntArray(int[] array)
	{
		ForEachRecord(new RecordHandler(ApplyIntFormulaFlags), array);
	}

	/// <summary>
	/// Scans forward from row for the first record whose code equals ActRec, giving up once the row
	/// passes lastRow. It returns the row where the record was found, or lastRow + 1 when there is
	/// none.
	/// </summary>
	public int FindRecordEnd(TBIFFRecord ActRec, int row, int lastRow)
	{
		// If either bound lies past lastIndex, the search is not tried and the not-found value is
		// returned at once.
		if (row > lastIndex)
		{
			return lastRow + 1;
		}
		if (lastRow > lastIndex)
		{
			return lastRow + 1;
		}

		bool found;
		int offsetPos = SeekRecord(row, out found);
		if (!found && offsetPos >= dataLength)
		{
			return lastRow + 1;
		}

		// When SeekRecord misses the exact row, the row is read from the record it landed on,
		// which can be a later row.
		int curRow = found ? row : ReadRowIndex(offsetPos);
		if (offsetPos >= dataLength)
		{
			curRow = lastRow + 1;
		}

		TBIFFRecord RecordCode = (TBIFFRecord)dataProvider.ReadInt16(offsetPos);
		while (curRow <= lastRow && RecordCode != ActRec)
		{
			offsetPos = SkipRecord(offsetPos);
			if (offsetPos >= dataLength)
			{
				curRow = lastRow + 1;
				break;
			}
			RecordCode = (TBIFFRecord)dataProvider.ReadInt16(offsetPos);
			// String and Array records do not update curRow, so they count as part of the row of
			// the record before them.
			if (RecordCode != TBIFFRecord.String && RecordCode != TBIFFRecord.Array)
			{
				curRow = ReadRowIndex(offsetPos);
			}
		}

		// A hit is cached: LastRowIndex gets the row and LastColIndex gets the byte offset of the
		// matching record, not a column number.
		if (curRow <= lastRow && offsetPos < dataLength)
		{
			LastRowIndex = curRow;
			LastColIndex = offsetPos;
		}
		return curRow;
	}

	/// <summary>
	/// Returns the row of the record that SeekRecord lands on, or lastRow + 1 when that offset is
	/// not below Count.
	/// </summary>
	public int SkipRecords(int row, int lastRow)
	{
		bool found;
		int offsetPos = SeekRecord(row, out found);
		if (offsetPos < Count)
		{
			return ReadRowIndex(offsetPos);
		}
		return lastRow + 1;
	}

	/// <summary>
	/// Walks every record from offset 0 and, for each Formula or Array record, adds the names its
	/// tokens refer to as keys of curRow.
	/// </summary>
	internal void ReadFormulasIntoMap(Dictionary<int, object> curRow)
	{
		if (curRow == null)
		{
			throw new ArgumentNullException("this.strm is null");
		}

		int recordIndex = 0;
		TBIFFRecord recordCode;

		while (recordIndex < dataLength)
		{
			recordCode = (TBIFFRecord)dataProvider.ReadInt16(recordIndex);
			if (recordCode == TBIFFRecord.Formula || recordCode == TBIFFRecord.Array)
			{
				IPtgWriter f =
					(IPtgWriter)RecordFactory.ParseRecord(dataProvider, recordIndex, ExcelVersion);
				Ptg[] _tokensRpn = f.GetTokens();
				StoreFormulaPtgs(curRow, _tokensRpn);
			}
			recordIndex = SkipRecord(recordIndex);
		}
	}

	private void StoreFormulaPtgs(Dictionary<int, object> curRow, Ptg[] _tokensRpn)
	{
		if (curRow == null) throw new ArgumentNullException("curRow is null");

		if (_tokensRpn == null) return;

		// Each key is the zero-based name index (NameIndex() minus 1) mapped to null. Setting a
		// key twice does no harm, so the backward loop order has no effect on the result.
		for (int i = _tokensRpn.Length - 1; i >= 0; i--)
		{
			Ptg a_token = _tokensRpn[i];
			NameToken r_op = a_token as NameToken;

			if (r_op != null)
			{
				curRow[r_op.NameIndex() - 1] = null;
			}
		}
	}

	/// <summary>
	/// Writes each record as code, then store size, then payload, one after another from
	/// dataOffset. The caller must make sure the provider has room for all of them.
	/// </summary>
	private void WriteRawRecords(int dataOffset, BiffRecordRaw[] records)
	{
		for (int x = 0, length = records.Length; x < length; x++)
		{
			BiffRecordRaw r = records[x];
			dataProvider.WriteInt16(dataOffset, (short)r.RecordCode);
			dataOffset += 2;

			int storeSize = r.GetStoreSize(ExcelVersion);
			dataProvider.WriteInt16(dataOffset, (short)storeSize);
			dataOffset += 2;

			r.InfillInternalData(dataProvider, dataOffset, ExcelVersion);
			dataOffset += storeSize;
		}
	}

	/// <summary>
	/// Works in place: the write position previousOffsetPos never passes the read position, because
	/// every record shrinks or keeps its size.
	/// </summary>
	private void RebuildRecordTable()
	{
		if (GetHeaderSize() == 4 | dataLength == 0)
		{
			return;
		}

		int offsetPos = 0;
		int previousOffsetPos = 0;
		int rowCnt = 65535;
		int cellCnt = 255;

		// When minOffset is over the column bound, the table is emptied by setting dataLength to 0
		// rather than being converted.
		if (minOffset > cellCnt)
		{
			minOffset = 0;
			lastIndex = 0;
			dataLength = previousOffsetPos;
			return;
		}

		while (offsetPos < dataLength)
		{
			TBIFFRecord RecordCode = (TBIFFRecord)dataProvider.ReadInt16(offsetPos);
			offsetPos += 2;
			int length = dataProvider.ReadInt16(offsetPos);
			offsetPos += 2;

			// Array records are parsed in the 2007 layout and written back in the 97to2003 layout,
			// with their new store size.
			if (RecordCode == TBIFFRecord.Array)
			{
				BiffRecordRaw record = RecordFactory.ParseRecord(
					dataProvider, offsetPos - 4, ExcelVersion.Version2007);
				int storeSize = record.GetStoreSize(ExcelVersion.Version97to2003);
				dataProvider.WriteInt16(previousOffsetPos, (short)RecordCode);
				previousOffsetPos += 2;
				dataProvider.WriteInt16(previousOffsetPos, (short)storeSize);
				previousOffsetPos += 2;
				record.InfillInternalData(dataProvider, previousOffsetPos, ExcelVersion.Version97to2003);
				previousOffsetPos += storeSize;
			}
			else if (RecordCode == TBIFFRecord.String)
			{
				dataProvider.CopyTo(offsetPos - 4, dataProvider, previousOffsetPos, length + 4);
				previousOffsetPos += length + 4;
			}
			else
			{
				int indexFrom = dataProvider.ReadInt32(offsetPos);
				int indexTo = dataProvider.ReadInt32(offsetPos + 4);
				// The first out-of-range row or column ends the loop, and every record from there
				// on is dropped by the final dataLength.
				if (indexTo > cellCnt || indexFrom > rowCnt)
				{
					break;
				}
				lastIndex = indexTo;
				dataProvider.WriteInt16(previousOffsetPos, (short)RecordCode);
				previousOffsetPos += 2;

				if (RecordCode == TBIFFRecord.Formula)
				{
					FormulaRecord formula = (FormulaRecord)RecordFactory.ParseRecord(
						dataProvider, offsetPos - 4, ExcelVersion.Version2007);
					int storeSize = formula.GetStoreSize(ExcelVersion.Version97to2003);
					dataProvider.WriteInt16(previousOffsetPos, (short)storeSize);
					previousOffsetPos += 2;
					FormulaRecord.SetTokenSizes(formula.Tokens(), true);
					formula.InfillInternalData(dataProvider, previousOffsetPos, ExcelVersion.Version97to2003);
					previousOffsetPos += storeSize;
				}
				else
				{
					// The 32-bit row and column become 16-bit, so the length shrinks by 4. For
					// example, length 14 (4 row, 4 column, 6 data) becomes size 10 (2, 2, 6). The
					// copy takes size bytes, but the write position moves only size - 4, so the 4
					// extra bytes are overwritten by the next record.
					int size = length - 4;
					dataProvider.WriteInt16(previousOffsetPos, (short)size);
					previousOffsetPos += 2;
					dataProvider.WriteUInt16(previousOffsetPos, (ushort)indexFrom);
					previousOffsetPos += 2;
					dataProvider.WriteInt16(previousOffsetPos, (short)indexTo);
					previousOffsetPos += 2;
					dataProvider.CopyTo(offsetPos + 8, dataProvider, previousOffsetPos, size);
					previousOffsetPos += size - 4;
				}
			}
			offsetPos += length;
		}
		// The new, shorter end of the table comes from the write position.
		dataLength = previousOffsetPos;
	}

	/// <summary>
	/// Needs MeasureRecords to have parsed the formulas in the same order as this loop, because
	/// each Formula record takes the next entry from the formulas list.
	/// </summary>
	private void CompactRecordTable(int blockSize)
	{
		if (GetHeaderSize() == 8)
		{
			return;
		}
		if (dataLength == 0)
		{
			return;
		}

		int offsetPos = 0;
		int writeOffset = 0;
		DataProvider target = UnitConverter.CreateDataProvider(GetHeapHandle());
		List<FormulaRecord> formulas = new List<FormulaRecord>();
		int szTotal = MeasureRecords(formulas);
		// The capacity is rounded up to a whole number of blocks, for example szTotal 1000 with
		// blockSize 256 gives (3 + 1) * 256 = 1024.
		target.EnsureCapacity((szTotal / blockSize + 1) * blockSize);
		int formulaIndex = 0;

		while (offsetPos < dataLength)
		{
			TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(offsetPos);
			offsetPos += 2;
			int length = dataProvider.ReadInt16(offsetPos);
			offsetPos += 2;

			if (code == TBIFFRecord.Array)
			{
				BiffRecordRaw record = RecordFactory.ParseRecord(
					dataProvider, offsetPos - 4, ExcelVersion.Version97to2003);
				int storeSize = record.GetStoreSize(ExcelVersion.Version2007);
				target.WriteInt16(writeOffset, (short)code);
				writeOffset += 2;
				target.WriteInt16(writeOffset, (short)storeSize);
				writeOffset += 2;
				record.InfillInternalData(target, writeOffset, ExcelVersion.Version2007);
				writeOffset += storeSize;
			}
			else if (code == TBIFFRecord.String)
			{
				int size = length + 4;
				dataProvider.CopyTo(offsetPos - 4, target, writeOffset, size);
				writeOffset += size;
			}
			else
			{
				int row = dataProvider.ReadUInt16(offsetPos);
				int column = dataProvider.ReadUInt16(offsetPos + 2);
				target.WriteInt16(writeOffset, (short)code);
				writeOffset += 2;

				if (code == TBIFFRecord.Formula)
				{
					FormulaRecord formula = formulas[formulaIndex];
					FormulaRecord.SetTokenSizes(formula.Tokens(), false);
					formulaIndex++;
					WriteSizedRecord(target, ref writeOffset, formula);
				}
				else
				{
					WriteMulRecord(target, ref writeOffset, offsetPos, code, length, row, column);
				}
			}
			offsetPos += length;
		}

		// The bytes written must equal the measured total. If they don't, the method throws before
		// the old provider is replaced, and the table stays unchanged.
		if (szTotal != writeOffset)
		{
			throw new InvalidOperationException("Record table size mismatch.");
		}

		dataLength = writeOffset;
		LastRowIndex = -1;
		LastColIndex = -1;
		// The cached seek position refers to the old layout, so it is cleared before the old
		// provider is disposed and the new one swapped in.
		dataProvider.Dispose();
		dataProvider = target;
	}

	/// <summary>
	/// storeSize is the source payload length. The 16-bit row and column become 32-bit, adding 4
	/// bytes. MulRK and MulBlank add 2 more because their trailing 16-bit last column is widened
	/// too. For example, MulBlank length 10 becomes 16: 4 + 4 + 4 + 4.
	/// </summary>
	private void WriteMulRecord(DataProvider stream, ref int writeOffset, int recordBaseOffset,
		TBIFFRecord RecordCode, int storeSize, int row, int column)
	{
		bool isMulRecord = RecordCode == TBIFFRecord.MulRK || RecordCode == TBIFFRecord.MulBlank;
		int newSize = storeSize + 4;
		if (isMulRecord)
		{
			newSize += 2;
		}

		stream.EnsureCapacity(writeOffset + newSize + 2);
		stream.WriteInt16(writeOffset, (short)newSize);
		writeOffset += 2;
		stream.WriteInt32(writeOffset, row);
		writeOffset += 4;
		stream.WriteInt32(writeOffset, column);
		writeOffset += 4;
		dataProvider.CopyTo(recordBaseOffset + 4, stream, writeOffset, storeSize);
		// The copy started at the source's row field, so moving storeSize - 4 keeps only the bytes
		// after the old row and column.
		writeOffset += storeSize - 4;

		if (isMulRecord)
		{
			// The last two source bytes hold the last column, which is rewritten as 32-bit over
			// the copied 16-bit value, extending the record by 2.
			int lastColumn = dataProvider.ReadInt16(recordBaseOffset + storeSize - 2);
			stream.WriteInt32(writeOffset - 2, lastColumn);
			writeOffset += 2;
		}
	}

	/// <summary>
	/// Writes the 2007-layout store size and then the formula payload, moving writeOffset past
	/// both.
	/// </summary>
	private void WriteSizedRecord(DataProvider stream, ref int writeOffset, FormulaRecord record)
	{
		int storeSize = record.GetStoreSize(ExcelVersion.Version2007);
		stream.WriteInt16(writeOffset, (short)storeSize);
		writeOffset += 2;
		stream.EnsureCapacity(writeOffset + storeSize);
		record.InfillInternalData(stream, writeOffset, ExcelVersion.Version2007);
		writeOffset += storeSize;
	}

	/// <summary>
	/// Must follow the same size rules that CompactRecordTable writes with: 4 header bytes per
	/// record, plus the payload grown by 4 (6 for MulRK/MulBlank), or the parsed 2007 store size
	/// for formulas and arrays. String records stay as they are.
	/// </summary>
	private int MeasureRecords(List<FormulaRecord> formulas)
	{
		if (formulas == null)
		{
			throw new ArgumentNullException("formulas");
		}

		int offsetPos = 0;
		int szTotal = 0;

		while (offsetPos < dataLength)
		{
			TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(offsetPos);
			int length = dataProvider.ReadInt16(offsetPos + 2);

			// Codes above 190 are only checked for String and Array; any other code in this range
			// is sized like a plain cell record, and the MulRK/MulBlank test is only reached for
			// lower codes.
			if ((int)code > 190)
			{
				if (code == TBIFFRecord.String)
				{
					szTotal += length + 4;
				}
				else if (code == TBIFFRecord.Array)
				{
					ArrayFormulaRecord rec = (ArrayFormulaRecord)RecordFactory.ParseRecord(
						dataProvider, offsetPos, ExcelVersion);
					szTotal += rec.GetStoreSize(ExcelVersion.Version2007) + 4;
				}
				else
				{
					szTotal += length + 4 + 4;
				}
			}
			else if (code == TBIFFRecord.Formula)
			{
				FormulaRecord rec = (FormulaRecord)RecordFactory.ParseRecord(
					dataProvider, offsetPos, ExcelVersion);
				formulas.Add(rec);
				szTotal += rec.GetStoreSize(ExcelVersion.Version2007) + 4;
			}
			else if (code == TBIFFRecord.MulRK || code == TBIFFRecord.MulBlank)
			{
				szTotal += length + 4 + 6;
			}
			else
			{
				szTotal += length + 4 + 4;
			}

			offsetPos += length + 4;
		}
		return szTotal;
	}

	/// <summary>
	/// Counts records by following the length fields. An empty table gives 0.
	/// </summary>
	private int CountRecords()
	{
		int offsetPos = 0;
		int count = 0;

		while (offsetPos < dataLength)
		{
			int length = dataProvider.ReadInt16(offsetPos + 2);
			offsetPos += length + 4;
			count++;
		}
		return count;
	}
}
