/*
 * Works on a buffer of packed cell records, each a two-byte record code, a two-byte body size and
 * the body, and walks it by those size fields. Formula and array records are reparsed through
 * RecordFactory so that their tokens can be updated from a bool or int array, or their cell
 * references collected into a dictionary. CompactRecords rewrites the buffer in place from a
 * layout with 32-bit row and column to one with 16-bit row and column. RebuildBuffer does the
 * reverse into a new provider: it measures the output first, then writes, then checks the size and
 * swaps providers. The cached position in amdi and cachedOffset is refreshed by SkipRecord and
 * cleared by RebuildBuffer.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

internal partial class BiffRecordBuffer : IDisposable, IRecordStorage, IBiffRecordAccess
{
	/// <summary>
	/// Callback that SaveBoolFlags hands to VisitRecords; for a formula or array record at pos it
	/// reparses the record with the current Version() and passes the tokens and the bool array to
	/// FormulaUtil.ckc, while other record kinds do nothing.
	/// </summary>
	public void ApplyBoolFormulas(TBIFFRecord record, int pos, object token)
	{
		switch (record)
		{
			case TBIFFRecord.Formula:
			case TBIFFRecord.Array:
				{
					FormulaRecord6 formula = RecordFactory.aqur(dataProvider, pos, Version()) as FormulaRecord6;
					FormulaUtil.ckc(formula.__n5feceb66ffc86f38d952786c(), (bool[])token);
					break;
				}
		}
	}

	/// <summary>
	/// Int counterpart of ApplyBoolFormulas, reached through SaveIntArray.
	/// </summary>
	public void ApplyIntFormulas(TBIFFRecord record, int pos, object token)
	{
		switch (record)
		{
			case TBIFFRecord.Formula:
			case TBIFFRecord.Array:
				FormulaRecord6 formula = RecordFactory.aqur(dataProvider, pos, Version()) as FormulaRecord6;
				Ptg[] tokens = formula.__n5feceb66ffc86f38d952786c();
				FormulaUtil.ckc(tokens, (int[])token);
				break;
		}
	}

	/// <summary>
	/// The provider is created only on the first call; later calls keep the existing one whatever
	/// ptr is passed.
	/// </summary>
	internal void AttachProvider(IntPtr ptr)
	{
		if(dataProvider == null)
			dataProvider = HeapBuffers.mio(ptr);
	}

	public void SaveBoolFlags(bool[] relativeFlags)
	{
		RecordHandler handler = new RecordHandler(ApplyBoolFormulas);
		VisitRecords(handler, relativeFlags);
	}

	public void SaveIntArray(int[] deltaRows)
	{
		RecordHandler handler = new RecordHandler(ApplyIntFormulas);
		VisitRecords(handler, deltaRows);
	}

	/// <summary>
	/// Looks for the first record of the given kind whose index lies in startIndex..endIndex and
	/// returns that index, or endIndex + 1 when there is none.
	/// </summary>
	public int SkipRecord(TBIFFRecord record, int startIndex, int endIndex)
	{
		// Indices past amde can have no record, so this returns the not-found value at once.
		if(startIndex > amde || endIndex > amde)
			return endIndex + 1;

		bool found;
		int offset = LocateRecord(startIndex, out found);
		if(!found && offset >= dataLength)
			return endIndex + 1;

		// When LocateRecord lands on a later record instead of an exact match, the search starts
		// from that record's own index field.
		int index = found ? startIndex : ReadRecordField(offset);
		if(offset >= dataLength)
			index = endIndex + 1;

		TBIFFRecord current = (TBIFFRecord)dataProvider.ReadInt16(offset);
		while(index <= endIndex && current != record)
		{
			offset = SkipRecord(offset);
			if(offset >= dataLength)
			{
				index = endIndex + 1;
				break;
			}
			current = (TBIFFRecord)dataProvider.ReadInt16(offset);
			// String and Array records leave index unchanged, so they keep the index of the record
			// they follow.
			if(current != TBIFFRecord.String && current != TBIFFRecord.Array)
				index = ReadRecordField(offset);
		}

		// Only a hit is cached, so the next lookup can start from this offset.
		if(index <= endIndex && offset < dataLength)
		{
			amdi = index;
			cachedOffset = offset;
		}
		return index;
	}

	/// <summary>
	/// Returns the index field of the record that LocateRecord finds for index, or limit + 1 when
	/// the offset falls past ByteLength().
	/// </summary>
	public int ResolveOffset(int index, int limit)
	{
		bool found;
		int offset = LocateRecord(index, out found);
		if(offset < ByteLength())
			return ReadRecordField(offset);
		return limit + 1;
	}

	/// <summary>
	/// Scans every record from offset 0 and adds the cell references from each formula or array
	/// record to formulas.
	/// </summary>
	internal void LoadFormulas(Dictionary<int, object> formulas)
	{
		if (formulas == null)
			throw new ArgumentNullException(nameof(formulas));

		int pos = 0;
		while (pos < dataLength)
		{
			TBIFFRecord record = (TBIFFRecord)dataProvider.ReadInt16(pos);
			if (record == TBIFFRecord.Formula || record == TBIFFRecord.Array)
			{
				FormulaRecord6 formula = (FormulaRecord6)RecordFactory.aqur(dataProvider, pos, Version());
				Ptg[] tokens = formula.__n5feceb66ffc86f38d952786c();
				StoreFormulaTokens(formulas, tokens);
			}
			pos = SkipRecord(pos);
		}
	}

	private void StoreFormulaTokens(Dictionary<int, object> formulas, Ptg[] tokens)
	{
		if (formulas == null)
			throw new ArgumentNullException(nameof(formulas));
		if (tokens == null)
			return;

		// The key is abvk() - 1 and the value is always null, so the dictionary acts as a set and
		// a repeated cell just overwrites its entry.
		for (int i = tokens.Length - 1; i >= 0; i--)
		{
			CellPtg cell = tokens[i] as CellPtg;
			if (cell != null)
				formulas[cell.abvk() - 1] = null;
		}
	}

	/// <summary>
	/// Writes the records back to back from offset; e.g. store sizes 10 and 6 at offset 0 fill
	/// bytes 0 to 13 and 14 to 23.
	/// </summary>
	private void WriteRecords(int offset, BiffRecordRaw[] defiColl)
	{
		int size = offset;
		for (int i = 0, len = defiColl.Length; i < len; i++)
		{
			BiffRecordRaw raw = defiColl[i];
			dataProvider.WriteInt16(size, (short)raw.RecordCode);
			size += 2;
			int internalSize = raw.GetStoreSize(Version());
			dataProvider.WriteInt16(size, (short)internalSize);
			size += 2;
			raw.InfillInternalData(dataProvider, size, Version());
			size += internalSize;
		}
	}

	/// <summary>
	/// Converts the buffer in place, reading each record at ptrCurData and writing its narrower
	/// form at ptrCurRes, which never runs ahead of the read cursor in the branches below.
	/// </summary>
	private void CompactRecords()
	{
		const int RECORD_CODE_SIZE = sizeof(short);
		const int RECORD_SIZE = sizeof(short);
		const int MAX_ROW = 65535;
		const int MAX_COLUMN = 255;

		if (PointerSize() == 4 | dataLength == 0)
			return;

		int ptrCurData = 0;
		int ptrCurRes = 0;

		// With amdd above 255 no record is kept: the buffer is emptied and both column bounds
		// reset.
		if (amdd > MAX_COLUMN)
		{
			amdd = 0;
			amde = 0;
			dataLength = ptrCurRes;
			return;
		}

		while (ptrCurData < dataLength)
		{
			TBIFFRecord record = (TBIFFRecord)dataProvider.ReadInt16(ptrCurData);
			ptrCurData += RECORD_CODE_SIZE;
			int recordSize = dataProvider.ReadInt16(ptrCurData);
			ptrCurData += RECORD_SIZE;

			if (record == TBIFFRecord.Array)
			{
				BiffRecordRaw raw = RecordFactory.aqur(dataProvider, ptrCurData - 4, ExcelVersion.Version2007);
				int rawSize = raw.GetStoreSize(ExcelVersion.Version97to2003);
				dataProvider.WriteInt16(ptrCurRes, (short)record);
				ptrCurRes += RECORD_CODE_SIZE;
				dataProvider.WriteInt16(ptrCurRes, (short)rawSize);
				ptrCurRes += RECORD_SIZE;
				raw.InfillInternalData(dataProvider, ptrCurRes, ExcelVersion.Version97to2003);
				ptrCurRes += rawSize;
			}
			else if (record == TBIFFRecord.String)
			{
				// String records are copied unchanged, header included.
				dataProvider.CopyTo(ptrCurData - 4, dataProvider, ptrCurRes, recordSize + 4);
				ptrCurRes += recordSize + 4;
			}
			else
			{
				int row = dataProvider.ReadInt32(ptrCurData);
				int column = dataProvider.ReadInt32(ptrCurData + 4);
				// The first cell outside 65535 rows or 255 columns stops the loop, and because
				// dataLength is set to ptrCurRes, it and every later record are dropped.
				if (column > MAX_COLUMN || row > MAX_ROW)
					break;

				// amde ends as the column of the last cell record written.
				amde = column;
				dataProvider.WriteInt16(ptrCurRes, (short)record);
				ptrCurRes += RECORD_CODE_SIZE;

				if (record == TBIFFRecord.Formula)
				{
					FormulaRecord formula = (FormulaRecord)RecordFactory.aqur(dataProvider, ptrCurData - 4, ExcelVersion.Version2007);
					int formulaSize = formula.GetStoreSize(ExcelVersion.Version97to2003);
					dataProvider.WriteInt16(ptrCurRes, (short)formulaSize);
					ptrCurRes += RECORD_SIZE;
					// Token sizes are switched before the record is written in the 97-2003 layout.
					FormulaRecord.SetTokenSizes(formula.Tokens(), true);
					formula.InfillInternalData(dataProvider, ptrCurRes, ExcelVersion.Version97to2003);
					ptrCurRes += formulaSize;
				}
				else
				{
					// The body loses 4 bytes when row and column shrink from 4 to 2 bytes each;
					// e.g. recordSize 14 gives a stored size of 10.
					int bodySize = recordSize - 4;
					dataProvider.WriteInt16(ptrCurRes, (short)bodySize);
					ptrCurRes += 2;
					dataProvider.WriteUInt16(ptrCurRes, (ushort)row);
					ptrCurRes += 2;
					dataProvider.WriteInt16(ptrCurRes, (short)column);
					ptrCurRes += 2;
					dataProvider.CopyTo(ptrCurData + 8, dataProvider, ptrCurRes, bodySize);
					// Row and column already took 4 of bodySize, so the cursor moves only bodySize
					// - 4 to reach the record's end.
					ptrCurRes += bodySize - 4;
				}
			}

			ptrCurData += recordSize;
		}

		dataLength = ptrCurRes;
	}

	/// <summary>
	/// Widens the buffer back to 32-bit rows and columns in a new provider that replaces the
	/// current one.
	/// </summary>
	private void RebuildBuffer(int blockSize)
	{
		const int RECORD_CODE_SIZE = sizeof(short);
		const int RECORD_SIZE = sizeof(short);

		if (PointerSize() == 8)
			return;
		if (dataLength == 0)
			return;

		int ptrCurData = 0;
		int ptrCurRes = 0;
		DataProvider result = HeapBuffers.mio(GetHandle());
		List<FormulaRecord> formulas = new List<FormulaRecord>();
		// MeasureRecords also parses each formula record once, in buffer order, for the write loop
		// to reuse.
		int totalSize = MeasureRecords(formulas);
		// Capacity is rounded up to whole blocks; total 1000 with blockSize 256 gives (3 + 1) *
		// 256 = 1024, and an exact multiple still gains one more block.
		result.EnsureCapacity((totalSize / blockSize + 1) * blockSize);
		int formulaIndex = 0;

		while (ptrCurData < dataLength)
		{
			TBIFFRecord record = (TBIFFRecord)dataProvider.ReadInt16(ptrCurData);
			ptrCurData += RECORD_CODE_SIZE;
			int recordSize = dataProvider.ReadInt16(ptrCurData);
			ptrCurData += RECORD_SIZE;
			switch (record)
			{
				case TBIFFRecord.Array:
					{
						BiffRecordRaw raw = RecordFactory.aqur(dataProvider, ptrCurData - 4, ExcelVersion.Version97to2003);
						int rawSize = raw.GetStoreSize(ExcelVersion.Version2007);
						result.WriteInt16(ptrCurRes, (short)record);
						ptrCurRes += RECORD_CODE_SIZE;
						result.WriteInt16(ptrCurRes, (short)rawSize);
						ptrCurRes += RECORD_SIZE;
						raw.InfillInternalData(result, ptrCurRes, ExcelVersion.Version2007);
						ptrCurRes += rawSize;
						break;
					}
				case TBIFFRecord.String:
					{
						int length = recordSize + 4;
						dataProvider.CopyTo(ptrCurData - 4, result, ptrCurRes, length);
						ptrCurRes += length;
						break;
					}
				default:
					{
						int row = dataProvider.ReadUInt16(ptrCurData);
						int column = dataProvider.ReadUInt16(ptrCurData + 2);
						result.WriteInt16(ptrCurRes, (short)record);
						ptrCurRes += RECORD_CODE_SIZE;
						if (record == TBIFFRecord.Formula)
						{
							// formulaIndex follows the same record order as MeasureRecords, so the
							// Nth formula here is the Nth one parsed there.
							FormulaRecord formula = formulas[formulaIndex];
							FormulaRecord.SetTokenSizes(formula.Tokens(), false);
							formulaIndex++;
							WriteStoredRecord(result, ref ptrCurRes, formula);
						}
						else
						{
							WriteRecordBody(result, ref ptrCurRes, ptrCurData, record, recordSize, row, column);
						}
						break;
					}
			}

			ptrCurData += recordSize;
		}

		// The written size must match the measured size exactly, otherwise the buffer is not
		// replaced.
		if (totalSize != ptrCurRes)
			throw new InvalidOperationException("Not implemented yet!");

		dataLength = ptrCurRes;
		// Offsets have all moved, so the cached lookup position is cleared.
		amdi = -1;
		cachedOffset = -1;
		// The old provider is disposed only after every byte has been read from it.
		dataProvider.Dispose();
		dataProvider = result;
	}

	/// <summary>
	/// Writes one cell record in the wide layout: size, 32-bit row, 32-bit column, then the rest of
	/// the body; MulRK and MulBlank also widen their trailing last-column field, e.g. recordSize 10
	/// becomes a 16-byte body.
	/// </summary>
	private void WriteRecordBody(DataProvider result, ref int ptrCurRes,
		int ptrCurData, TBIFFRecord record, int recordSize, int rowFirst, int colFirst)
	{
		bool multBlank = (record == TBIFFRecord.MulRK || record == TBIFFRecord.MulBlank);
		int lenght = recordSize + 4;
		if (multBlank)
			lenght += 2;
		result.EnsureCapacity(ptrCurRes + lenght + 2);
		result.WriteInt16(ptrCurRes, (short)lenght);
		ptrCurRes += 2;
		result.WriteInt32(ptrCurRes, rowFirst);
		ptrCurRes += 4;
		result.WriteInt32(ptrCurRes, colFirst);
		ptrCurRes += 4;
		dataProvider.CopyTo(ptrCurData + 4, result, ptrCurRes, recordSize);
		ptrCurRes += recordSize - 4;
		if (multBlank)
		{
			// The 2-byte last column at the end of the source body is rewritten as 4 bytes over
			// the copy's last 2 bytes, adding 2 to the length.
			int lastColumn = dataProvider.ReadInt16(ptrCurData + recordSize - 2);
			result.WriteInt32(ptrCurRes - 2, lastColumn);
			ptrCurRes += 2;
		}
	}

	/// <summary>
	/// Writes the size field and the formula body in the 2007 layout, growing the buffer first.
	/// </summary>
	private void WriteStoredRecord(DataProvider result, ref int ptrCurRes, FormulaRecord raw)
	{
		int rawSize = raw.GetStoreSize(ExcelVersion.Version2007);
		result.WriteInt16(ptrCurRes, (short)rawSize);
		ptrCurRes += 2;
		result.EnsureCapacity(ptrCurRes + rawSize);
		raw.InfillInternalData(result, ptrCurRes, ExcelVersion.Version2007);
		ptrCurRes += rawSize;
	}

	/// <summary>
	/// Totals header plus wide body for every record, e.g. a plain cell of size s takes s + 8 and a
	/// MulRK or MulBlank takes s + 10, matching what the write loop produces.
	/// </summary>
	private int MeasureRecords(List<FormulaRecord> formulas)
	{
		if (formulas == null)
			throw new ArgumentNullException(nameof(formulas));

		int ptrCurData = 0;
		int total = 0;
		while (ptrCurData < dataLength)
		{
			TBIFFRecord record = (TBIFFRecord)dataProvider.ReadInt16(ptrCurData);
			int size = dataProvider.ReadInt16(ptrCurData + 2);
			switch (record)
			{
				case TBIFFRecord.Formula:
					FormulaRecord formula = (FormulaRecord)RecordFactory.aqur(dataProvider, ptrCurData, Version());
					formulas.Add(formula);
					total += formula.GetStoreSize(ExcelVersion.Version2007) + 4;
					break;
				case TBIFFRecord.MulRK:
				case TBIFFRecord.MulBlank:
					total += size + 4 + 6;
					break;
				case TBIFFRecord.String:
					total += size + 4;
					break;
				case TBIFFRecord.Array:
					ArrayFormulaRecord array = (ArrayFormulaRecord)RecordFactory.aqur(dataProvider, ptrCurData, Version());
					total += array.GetStoreSize(ExcelVersion.Version2007) + 4;
					break;
				default:
					total += size + 4 + 4;
					break;
			}
			ptrCurData += size + 4;
		}
		return total;
	}

	/// <summary>
	/// Counts records by stepping over each header and body until dataLength.
	/// </summary>
	private int CountRecords()
	{
		int quantity = 0;
		int ptrCurData = 0;
		int size;
		while (ptrCurData < dataLength)
		{
			size = dataProvider.ReadInt16(ptrCurData + 2);
			ptrCurData += size + 4;
			quantity++;
		}
		return quantity;
	}
}
