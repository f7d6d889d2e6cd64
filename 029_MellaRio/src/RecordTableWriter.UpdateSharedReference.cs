/*
 * Edits a block of cell records held as one byte buffer in dataProvider, where each record is a
 * 2-byte type code, a 2-byte length and then that many bytes of data. Most methods walk the buffer
 * from offset 0 and step by length + 4. They parse the formula, array or label records they need
 * and write them back through ReplaceRecordData, which takes the old and new sizes. The fields
 * minOffset and lastIndex hold the span the buffer covers, and minOffset < 0 means it holds
 * nothing. Other partial methods such as SeekRecord and ShiftData find offsets and make room.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

using TBIFFRecord = MellaRio.Core.Parser.Biff_Records.TBIFFRecord;

using Rectangle = System.Drawing.Rectangle;

internal partial class RecordTableWriter : IDisposable, IRecordStorage, ICloneableCell
{
	/// <summary>
	/// Points the leading shared token of the formula record found for row at the cell (sharedRow,
	/// sharedColumn). Nothing happens when no record is found, when it is not a Formula record, or
	/// when it has no tokens. Old and new sizes are passed as the same value, the re-measured store
	/// size plus the 4 header bytes.
	/// </summary>
	public void UpdateSharedReference(int row, int sharedRow, int sharedColumn, int sheetIndex)
	{
		int num = SeekRecord(row, out bool flag);
		if (!flag)
		{
			return;
		}
		TBIFFRecord rec = (TBIFFRecord)(ushort)dataProvider.ReadInt16(num);
		if (rec != TBIFFRecord.Formula)
		{
			return;
		}
		FormulaRecord obj = RecordFactory.ParseRecord(dataProvider, num, ExcelVersion) as FormulaRecord;
		Ptg[] array = obj.Tokens();
		if (array == null)
		{
			return;
		}
		SharedAreaPtg sharedPtg = ((array.Length != 0) ? (array[0] as SharedAreaPtg) : null);
		if (sharedPtg != null)
		{
			sharedPtg.Row = sharedRow;
			sharedPtg.Column = sharedColumn;
			obj.Tokens(array);
			int num2 = obj.GetStoreSize(ExcelVersion) + 4;
			ReplaceRecordData(num, num2, num2, obj, sheetIndex);
		}
	}

	/// <summary>
	/// Uses only the found flag from SeekRecord and ignores the offset.
	/// </summary>
	public bool ContainsRecord(int row)
	{
		SeekRecord(row, out var result);
		return result;
	}

	/// <summary>
	/// Merges the source's records into this buffer and takes the source's version, worksheet and
	/// workbook references. An empty source changes nothing.
	/// </summary>
	public void AppendRecords(RecordTableWriter wsSource, int oldSharedString, IntPtr pointerRow)
	{
		if (wsSource == null)
		{
			throw new ArgumentNullException("wsSource");
		}
		if (wsSource.dataLength <= 0)
		{
			return;
		}
		excelVersion = wsSource.excelVersion;
		worksheet = wsSource.worksheet;
		workbook = wsSource.workbook;
		int sourceFirst = wsSource.FirstIndex;
		int sourceLast = wsSource.LastIndex;
		// With no buffer or no data yet, the source bytes are copied whole from offset 0.
		if (dataProvider == null || dataLength <= 0)
		{
			dataLength = wsSource.dataLength;
			OpenDataProvider(pointerRow);
			ReserveCapacity(dataLength, oldSharedString);
			wsSource.dataProvider.CopyTo(0, dataProvider, 0, dataLength);
		}
		else
		{
			// Otherwise the source is spliced in at the offset SeekRecord gives for sourceFirst.
			// For example, with dataLength 100, insertion at 40 and a 30-byte source, the 60-byte
			// tail moves from 40 to 70, the source fills 40..69, and dataLength becomes 130.
			ShiftData(sourceFirst, sourceLast, oldSharedString);
			int num = SeekRecord(sourceFirst, out bool _);
			int num2 = dataLength - num;
			int sourceLength = wsSource.dataLength;
			ReserveCapacity(dataLength + sourceLength, oldSharedString);
			// When the insertion point is the end of the buffer there is no tail to move.
			if (num2 > 0)
			{
				dataProvider.MoveMemory(num + sourceLength, num, num2);
			}
			wsSource.dataProvider.CopyTo(0, dataProvider, num, sourceLength);
			dataLength += sourceLength;
		}
		// A negative minOffset means this table was empty, so the source span is taken as it is.
		// Otherwise the two spans are joined.
		if (minOffset < 0)
		{
			minOffset = sourceFirst;
			lastIndex = sourceLast;
		}
		else
		{
			minOffset = Math.Min(minOffset, sourceFirst);
			lastIndex = Math.Max(lastIndex, sourceLast);
		}
		// Both are set to -1 once the merge is done, since records now sit at different offsets.
		LastColIndex = -1;
		LastRowIndex = -1;
	}

	/// <summary>
	/// Rewrites every Formula and Array record so its tokens pass through
	/// FormulaUtil.OffsetTokensByRectangles with the two rectangles. It returns at once for an
	/// empty or unset table.
	/// </summary>
	public void OffsetFormulas(int sourceSheet, int targetSheet, Rectangle formularange, int offsetofoldreference, Rectangle returnarange, int sheetindex, XlsWorkbook workbook)
	{
		if (dataProvider == null || dataLength <= 0 || minOffset < 0)
		{
			return;
		}
		int num2 = 0;
		for (int index = 0; index < dataLength; index += num2 + 4)
		{
			TBIFFRecord tBIFFRecord = (TBIFFRecord)dataProvider.ReadInt16(index);
			num2 = dataProvider.ReadInt16(index + 2);
			if (tBIFFRecord == TBIFFRecord.Formula)
			{
				FormulaRecord obj = RecordFactory.ParseRecord(dataProvider, index, ExcelVersion) as FormulaRecord;
				Ptg[] array = obj.Tokens();
				// Passes FirstValue and Priority, each plus one, as the record's position
				// arguments.
				obj.Tokens(workbook.FormulaUtil.OffsetTokensByRectangles(array, sourceSheet, targetSheet, formularange, offsetofoldreference, returnarange, obj.FirstValue + 1, obj.Priority + 1));
				// Only within one sheet, and only when the record's shared state is 1 and its
				// index is registered, is the matching shared formula updated as well.
				if (sourceSheet == targetSheet && obj.SharedFormulaState == 1 && worksheet.CellRecords.Table.GetSharedFormulas().ContainsKey(obj.SharedFormulaIndex))
				{
					SharedFormulaRecord2 obj2 = worksheet.CellRecords.Table.GetSharedFormulas()[obj.SharedFormulaIndex];
					obj2.SetParsedTokens(array);
					// These deltas move the shared range with the target rectangle. For example,
					// Top 10 moved to 15 gives 5, and only bounds strictly past the original Top
					// or Left are shifted.
					int num4 = returnarange.Top - formularange.Top;
					int num5 = returnarange.Left - formularange.Left;
					obj2.SetFirstCol((obj2.GetFirstRow() > formularange.Top) ? (obj2.GetFirstRow() + num4) : obj2.GetFirstRow());
					obj2.SetLastRow((obj2.GetLastRow() > formularange.Top) ? (obj2.GetLastRow() + num4) : obj2.GetLastRow());
					obj2.SetFirstCol((obj2.GetFirstCol() > formularange.Left) ? (obj2.GetFirstCol() + num5) : obj2.GetFirstCol());
					obj2.SetLastCol((obj2.GetLastCol() > formularange.Left) ? (obj2.GetLastCol() + num5) : obj2.GetLastCol());
				}
				ReplaceRecordData(index, num2 + 4, obj.GetStoreSize(ExcelVersion) + 4, obj, sheetindex);
				// The step is set to the new size so the loop lands on the next record even when
				// the formula grew or shrank.
				num2 = obj.GetStoreSize(ExcelVersion);
			}
			else if (tBIFFRecord == TBIFFRecord.Array)
			{
				ArrayFormulaRecord obj3 = RecordFactory.ParseRecord(dataProvider, index, ExcelVersion) as ArrayFormulaRecord;
				Ptg[] array2 = obj3.GetTokens();
				obj3.SetTokens(workbook.FormulaUtil.OffsetTokensByRectangles(array2, sourceSheet, targetSheet, formularange, offsetofoldreference, returnarange, obj3.GetFirstRow() + 1, obj3.GetFirstColumn() + 1));
				int startIndex = num2 + 4;
				ReplaceRecordData(index, startIndex, obj3.GetStoreSize(ExcelVersion) + 4, obj3, sheetindex);
				num2 = obj3.GetStoreSize(ExcelVersion);
			}
		}
	}

	/// <summary>
	/// Moves the stored span by columnOffset and walks the buffer, shifting each record in place.
	/// </summary>
	public void OffsetRecords(int rowOffset, int columnOffset, int sheetIndex)
	{
		minOffset += columnOffset;
		lastIndex += columnOffset;
		int num2 = 0;
		for (int index = 0; index < dataLength; index += num2 + 4)
		{
			TBIFFRecord tBIFFRecord = (TBIFFRecord)dataProvider.ReadInt16(index);
			num2 = dataProvider.ReadInt16(index + 2);
			// Array records have all four bounds shifted. The rewrite keeps the same size because
			// only fixed-width fields change.
			if (tBIFFRecord == TBIFFRecord.Array)
			{
				ArrayFormulaRecord arrayRecord = (ArrayFormulaRecord)RecordFactory.ParseRecord(dataProvider, index, ExcelVersion);
				arrayRecord.SetFirstColumn(arrayRecord.GetFirstColumn() + columnOffset);
				arrayRecord.SetLastColumn(arrayRecord.GetLastColumn() + columnOffset);
				arrayRecord.SetFirstRow(arrayRecord.GetFirstRow() + rowOffset);
				arrayRecord.SetLastRow(arrayRecord.GetLastRow() + rowOffset);
				int index2 = num2 + 4;
				ReplaceRecordData(index, index2, index2, arrayRecord, sheetIndex);
			}
			else if (tBIFFRecord != TBIFFRecord.String)
			{
				int xfIndex = ReadXfIndex(index);
				WriteXfIndex(index, xfIndex + rowOffset);
				int rowIndex = ReadRowIndex(index);
				WriteRowIndex(index, rowIndex + columnOffset);
				if (tBIFFRecord == TBIFFRecord.MulBlank || tBIFFRecord == TBIFFRecord.MulRK)
				{
					MulBlankRecord.AddToXfIndex(dataProvider, index, num2, ExcelVersion, columnOffset);
				}
			}
		}
	}

	/// <summary>
	/// Runs the tokens of every Formula and Array record through ApplyTokens with formulaArray.
	/// Tokens are stored back only when that call returns true, but the record is rewritten and
	/// re-measured either way.
	/// </summary>
	public void RemapFormulas(XlsWorkbook workbook, int[] formulaArray, int oldSheetIndex)
	{
		if (formulaArray == null)
		{
			throw new ArgumentNullException("formulaArray");
		}
		int num = 0;
		for (int index = 0; index < dataLength; index += num + 4)
		{
			TBIFFRecord tBIFFRecord = (TBIFFRecord)dataProvider.ReadInt16(index);
			num = dataProvider.ReadInt16(index + 2);
			if (tBIFFRecord == TBIFFRecord.Formula || tBIFFRecord == TBIFFRecord.Array)
			{
				IPtgWriter obj = (IPtgWriter)RecordFactory.ParseRecord(dataProvider, index, ExcelVersion);
				Ptg[] array = obj.GetTokens();
				if (workbook.FormulaUtil.ApplyTokens(array, formulaArray))
				{
					obj.SetTokens(array);
				}
				BiffRecordRaw record = (BiffRecordRaw)obj;
				ReplaceRecordData(index, num + 4, record.GetStoreSize(ExcelVersion) + 4, record, oldSheetIndex);
				num = record.GetStoreSize(ExcelVersion);
			}
		}
	}

	/// <summary>
	/// Same walk as the array overload, with RemapReferenceTokens and a dictionary map.
	/// </summary>
	public void RemapFormulas(XlsWorkbook workbook, IDictionary<int, int> formulaArray, int oldSheetIndex)
	{
		if (formulaArray == null)
		{
			throw new ArgumentNullException("formulaArray");
		}
		int num = 0;
		for (int index = 0; index < dataLength; index += num + 4)
		{
			TBIFFRecord tBIFFRecord = (TBIFFRecord)dataProvider.ReadInt16(index);
			num = dataProvider.ReadInt16(index + 2);
			if (tBIFFRecord == TBIFFRecord.Formula || tBIFFRecord == TBIFFRecord.Array)
			{
				IPtgWriter obj = (IPtgWriter)RecordFactory.ParseRecord(dataProvider, index, ExcelVersion);
				Ptg[] array = obj.GetTokens();
				if (workbook.FormulaUtil.RemapReferenceTokens(array, formulaArray))
				{
					obj.SetTokens(array);
				}
				BiffRecordRaw record = (BiffRecordRaw)obj;
				ReplaceRecordData(index, num + 4, record.GetStoreSize(ExcelVersion) + 4, record, oldSheetIndex);
				num = record.GetStoreSize(ExcelVersion);
			}
		}
	}

	[CLSCompliant(false)]
	internal void ConvertSharedFormula(XlsWorkbook book, int row, int column, SharedFormulaRecord2 range)
	{
		// This value is passed as the sheet index to each ReplaceRecordData call below.
		int index_r = book.ReservedHandle.Decimals();
		if (HasMultiRkBlank)
		{
			FlushBlock(false, index_r);
		}
		// Returns when the stored span does not overlap range's GetFirstCol..GetLastCol.
		if (minOffset > range.GetLastCol() || lastIndex < range.GetFirstCol())
		{
			return;
		}
		int index = SeekRecord(range.GetFirstCol(), out var _);
		while (index < dataLength)
		{
			TBIFFRecord tBIFFRecord = (TBIFFRecord)dataProvider.ReadInt16(index);
			int num2 = dataProvider.ReadInt16(index + 2);
			if (tBIFFRecord == TBIFFRecord.Array || tBIFFRecord == TBIFFRecord.String)
			{
				index += num2 + 4;
				continue;
			}
			// Records are read in order, so the first key past GetLastCol ends the scan.
			int startIndex = ReadRowIndex(index);
			if (startIndex > range.GetLastCol())
			{
				return;
			}
			if (startIndex < range.GetFirstCol() || tBIFFRecord != TBIFFRecord.Formula)
			{
				index += num2 + 4;
				continue;
			}
			FormulaRecord formulaRecord = (FormulaRecord)RecordFactory.ParseRecord(dataProvider, index, ExcelVersion);
			formulaRecord.Bit1Flag = true;
			formulaRecord.Bit0Flag = true;
			formulaRecord.Bit3Flag = false;
			Ptg[] array = formulaRecord.Tokens();
			// Only a formula whose single token is tExp and that points at (row, column) is
			// expanded through ConvertSharedTokens. The flag changes above are written back only
			// in that case.
			if (array != null && array.Length == 1 && array[0].TokenCode == FormulaToken.tExp)
			{
				SharedAreaPtg sharedPtg = (SharedAreaPtg)array[0];
				if (sharedPtg.Row == row && sharedPtg.Column == column)
				{
					array = FormulaUtil.ConvertSharedTokens(range, book, formulaRecord.FirstValue, startIndex);
					formulaRecord.Tokens(array);
					int storeSize = formulaRecord.GetStoreSize(ExcelVersion);
					ReplaceRecordData(index, num2 + 4, storeSize + 4, formulaRecord, index_r);
					num2 = storeSize;
				}
			}
			index += num2 + 4;
		}
	}

	/// <summary>
	/// Maps each LabelSST string index through indexes. For example, index 2 with indexes [5, 7, 9]
	/// becomes 9, while an index past the end of the list stays as it is.
	/// </summary>
	public void MeasureRecords(List<int> indexes)
	{
		if (indexes == null)
		{
			throw new ArgumentNullException("indexes");
		}
		int num = 0;
		for (int index = 0; index < dataLength; index += num + 4)
		{
			TBIFFRecord tBIFFRecord = (TBIFFRecord)dataProvider.ReadInt16(index);
			num = dataProvider.ReadInt16(index + 2);
			if (tBIFFRecord == TBIFFRecord.LabelSST)
			{
				int num2 = LabelSstRecord.ReadIndex(dataProvider, index, ExcelVersion);
				if (num2 < indexes.Count)
				{
					num2 = indexes[num2];
					LabelSstRecord.WriteIndex(dataProvider, index, num2, ExcelVersion);
				}
			}
		}
	}

	/// <summary>
	/// Forwards to the full overload with ExcelFindOptions.None.
	/// </summary>
	public List<long> FindMatches(int startRow, int endRow, string inputString, FindType findType, int sheetIndex, bool matchCase, XlsWorkbook book)
	{
		return FindMatches(startRow, endRow, inputString, findType, ExcelFindOptions.None, sheetIndex, matchCase, book);
	}
}
