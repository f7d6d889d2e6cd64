/*
 * Searches a buffer of BIFF cell records for cells whose text, formula, boolean/error or numeric
 * value matches a search value, and returns their encoded cell indexes. Each search starts at the
 * record that LocateRecord picks for firstRow. It then walks the records using their 4-byte header
 * and SkipRecord, and stops when a row passes lastRow or the buffer ends. A formula record may be
 * followed by Array and String records that belong to it, and the searches step over these so they
 * are not read as separate cells. With findFirst set, a search returns after its first hit, and
 * CollectLabelCells instead scans the whole buffer for shared-string labels whose index is in a
 * given set.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

internal partial class BiffRecordBuffer
{
	/// <summary>
	/// findType must include at least one of Text, Error, Formula or FormulaStringValue, or an
	/// ArgumentException is thrown before any data is read.
	/// </summary>
	public List<long> FindCells(int firstRow, int lastRow, string value, FindType findType, ExcelFindOptions options, int errorValue, bool findFirst, XlsWorkbook workbook)
	{
		bool findText = (findType & FindType.Text) == FindType.Text;
		bool findError = (findType & FindType.Error) == FindType.Error;
		bool findFormula = (findType & FindType.Formula) == FindType.Formula;
		bool findFormulaString = (findType & FindType.FormulaStringValue) == FindType.FormulaStringValue;

		if (!findText && !findFormula && !findError && !findFormulaString)
		{
			throw new ArgumentException("findType", "findType");
		}

		List<long> result = new List<long>();
		// An empty list comes back when there is no data, or when the requested rows lie wholly
		// below amdd or above amde.
		if (dataProvider == null || dataLength <= 0 || lastRow < amdd || firstRow > amde)
		{
			return result;
		}

		bool found;
		int offset = LocateRecord(firstRow, out found);
		while (offset < dataLength)
		{
			// Each record starts with a 2-byte type and a 2-byte data length, and the column and
			// row are read from the record body at the same offset.
			TBIFFRecord recordType = (TBIFFRecord)dataProvider.ReadInt16(offset);
			int length = dataProvider.ReadInt16(offset + 2);
			int column = ReadCellReference(offset);
			int row = ReadRecordField(offset);
			found = false;

			// The walk assumes records are in row order, so the first record past lastRow ends the
			// search.
			if (row > lastRow)
			{
				return result;
			}

			if (recordType == TBIFFRecord.Formula)
			{
				if (findFormula)
				{
					FormulaRecord formula = (FormulaRecord)RecordFactory.CreateRecord(dataProvider, offset, Version());
					string formulaText = string.Concat('=', workbook.FormulaUtil.FormulaToString(formula));
					if (options != ExcelFindOptions.None)
					{
						found = TextMatches(formulaText, value, options, workbook);
					}
					else
					{
						found = formulaText == value;
					}
				}

				// A record's full size is its 4 header bytes plus its length, so a length of 20 at
				// offset 100 puts the next record at 124.
				int nextOffset = offset + length + 4;
				if (nextOffset < dataLength)
				{
					recordType = (TBIFFRecord)dataProvider.ReadInt16(nextOffset);
					// An Array record can sit between a formula and its cached String record, and
					// moving offset onto it lets the final SkipRecord pass over it.
					if (recordType == TBIFFRecord.Array)
					{
						offset = nextOffset;
						nextOffset = SkipRecord(nextOffset);
						recordType = (TBIFFRecord)dataProvider.ReadInt16(nextOffset);
					}

					if (recordType == TBIFFRecord.String)
					{
						// With offset on the String record, the SkipRecord at the end of the loop
						// skips it too, and a string match replaces the formula-text result.
						offset = nextOffset;
						if (findFormulaString)
						{
							BiffRecordWriter stringRecord = (BiffRecordWriter)RecordFactory.CreateRecord(dataProvider, nextOffset, Version());
							if (options != ExcelFindOptions.None)
							{
								found = TextMatches(stringRecord.Value(), value, options, workbook);
							}
							else
							{
								found = stringRecord.Value() == value;
							}
						}
					}
				}
			}
			else if (recordType == TBIFFRecord.LabelSST)
			{
				// A LabelSST record stores an index into the workbook's shared string table rather
				// than the text itself.
				int sstIndex = StoredValueRecord.ReadValueAt(dataProvider, offset, Version());
				string text = workbook.InnerSST[sstIndex].GetText();
				if (options != ExcelFindOptions.None)
				{
					found = TextMatches(text, value, options, workbook);
				}
				else
				{
					// With no options set, this is a case-insensitive substring test on
					// lower-cased copies of both strings.
					found = text.ToLower().Contains(value.ToLower());
				}
			}
			else if (recordType == TBIFFRecord.Label)
			{
				if (findText)
				{
					LabelRecord label = (LabelRecord)RecordFactory.CreateRecord(dataProvider, offset, Version());
					if (options != ExcelFindOptions.None)
					{
						found = TextMatches(label.Text(), value, options, workbook);
					}
					else
					{
						found = label.Text() == value;
					}
				}
			}
			else if (recordType == TBIFFRecord.BoolErr)
			{
				if (findError)
				{
					BoolErrRecord boolErr = (BoolErrRecord)RecordFactory.CreateRecord(dataProvider, offset, Version());
					found = boolErr.IsBoolean() ? boolErr.Value() == errorValue : false;
				}
			}

			if (found)
			{
				// Records hold zero-based row and column while the encoder takes one-based ones,
				// so row 0, column 2 becomes GetCellIndex(1, 3).
				long cellIndex = CellAddressEncoder.GetCellIndex(row + 1, column + 1);
				result.Add(cellIndex);
				if (findFirst)
				{
					return result;
				}
			}

			offset = SkipRecord(offset);
		}

		return result;
	}

	/// <summary>
	/// MatchCase selects a case-sensitive current-culture comparison, and otherwise case is
	/// ignored. When the workbook's IsStartsOrEndsWith is set and whole-cell matching is off, true
	/// means StartsWith and false means EndsWith.
	/// </summary>
	private bool TextMatches(string text, string value, ExcelFindOptions options, XlsWorkbook workbook)
	{
		StringComparison comparison = (options & ExcelFindOptions.MatchCase) != 0
			? StringComparison.CurrentCulture
			: StringComparison.CurrentCultureIgnoreCase;
		bool matchEntire = (options & ExcelFindOptions.MatchEntireCellContent) != 0;
		bool? startsOrEndsWith = workbook.IsStartsOrEndsWith;

		if (startsOrEndsWith.HasValue && !matchEntire)
		{
			if (startsOrEndsWith.GetValueOrDefault())
			{
				return text.StartsWith(value, comparison);
			}
			return text.EndsWith(value, comparison);
		}

		// A result of 0 means value occurs at the very start, so "Total" matches "Totals" but not
		// "Subtotal".
		return text.IndexOf(value, 0, comparison) == 0;
	}

	/// <summary>
	/// findType must include FormulaValue or Number, and otherwise an ArgumentException is thrown.
	/// </summary>
	public List<long> FindNumericCells(int firstRow, int lastRow, double value, FindType findType, bool findFirst, XlsWorkbook workbook)
	{
		bool findFormulaValue = (findType & FindType.FormulaValue) != 0;
		bool findNumber = (findType & FindType.Number) != 0;

		if (!findFormulaValue && !findNumber)
		{
			throw new ArgumentException("findType", "findType");
		}

		List<long> result = new List<long>();
		if (dataProvider == null || dataLength <= 0 || lastRow < amdd || firstRow > amde)
		{
			return result;
		}

		FlushBlock(false, workbook.ReservedHandle.GetHandle());
		bool found;
		int offset = LocateRecord(firstRow, out found);
		while (offset < dataLength)
		{
			TBIFFRecord recordType = (TBIFFRecord)dataProvider.ReadInt16(offset);
			int length = dataProvider.ReadInt16(offset + 2);
			int column = ReadCellReference(offset);
			int row = ReadRecordField(offset);
			found = false;

			if (row > lastRow)
			{
				return result;
			}

			if (recordType == TBIFFRecord.Formula)
			{
				if (findFormulaValue)
				{
					FormulaRecord formula = (FormulaRecord)RecordFactory.CreateRecord(dataProvider, offset, Version());
					// The cached formula result is compared with exact double equality, so 0.1+0.2
					// would not match 0.3.
					found = formula.Value == value;
				}

				int nextOffset = offset + length + 4;
				if (nextOffset < dataLength)
				{
					TBIFFRecord nextType = (TBIFFRecord)dataProvider.ReadInt16(nextOffset);
					// Every consecutive Array or String record after the formula is stepped over,
					// with offset left on the last one.
					while (nextType == TBIFFRecord.Array || nextType == TBIFFRecord.String)
					{
						offset = nextOffset;
						nextOffset = SkipRecord(nextOffset);
						nextType = (TBIFFRecord)dataProvider.ReadInt16(nextOffset);
					}
				}
			}
			else if (recordType == TBIFFRecord.Number || recordType == TBIFFRecord.RK)
			{
				if (findNumber)
				{
					// Number and RK records both expose their numeric value through IRecordValue.
					IRecordValue record = (IRecordValue)RecordFactory.CreateRecord(dataProvider, offset, Version());
					found = record.Value == value;
				}
			}

			if (found)
			{
				long cellIndex = CellAddressEncoder.GetCellIndex(row + 1, column + 1);
				result.Add(cellIndex);
				if (findFirst)
				{
					return result;
				}
			}

			offset = SkipRecord(offset);
		}

		return result;
	}

	/// <summary>
	/// A BoolErr record matches only when its boolean flag equals isBoolean and its byte equals
	/// value. Formulas and their trailing records are stepped over, and other record types never
	/// match.
	/// </summary>
	public List<long> FindTypedCells(int firstRow, int lastRow, byte value, bool isBoolean, bool findFirst, XlsWorkbook workbook)
	{
		List<long> result = new List<long>();
		if (dataProvider == null || dataLength <= 0 || lastRow < amdd || firstRow > amde)
		{
			return result;
		}

		bool found;
		int offset = LocateRecord(firstRow, out found);
		while (offset < dataLength)
		{
			TBIFFRecord recordType = (TBIFFRecord)dataProvider.ReadInt16(offset);
			int length = dataProvider.ReadInt16(offset + 2);
			int column = ReadCellReference(offset);
			int row = ReadRecordField(offset);
			found = false;

			if (row > lastRow)
			{
				return result;
			}

			if (recordType == TBIFFRecord.Formula)
			{
				int nextOffset = offset + length + 4;
				if (nextOffset < dataLength)
				{
					recordType = (TBIFFRecord)dataProvider.ReadInt16(nextOffset);
					while ((nextOffset < dataLength && recordType == TBIFFRecord.Array) || recordType == TBIFFRecord.String)
					{
						offset = nextOffset;
						nextOffset = SkipRecord(nextOffset);
						recordType = (TBIFFRecord)dataProvider.ReadInt16(nextOffset);
					}
				}
			}
			else if (recordType == TBIFFRecord.BoolErr)
			{
				BoolErrRecord boolErr = (BoolErrRecord)RecordFactory.CreateRecord(dataProvider, offset, Version());
				if (boolErr.IsBoolean() != isBoolean)
				{
					found = false;
				}
				else
				{
					found = boolErr.Value() == value;
				}
			}

			if (found)
			{
				long cellIndex = CellAddressEncoder.GetCellIndex(row + 1, column + 1);
				result.Add(cellIndex);
				if (findFirst)
				{
					return result;
				}
			}

			offset = SkipRecord(offset);
		}

		return result;
	}

	/// <summary>
	/// Scans from offset 0 regardless of rows and appends to the caller's list, and only the keys
	/// of sstIndexes are consulted. A null or empty set leaves cells untouched.
	/// </summary>
	public void CollectLabelCells(Dictionary<int, object> sstIndexes, List<long> cells)
	{
		if (sstIndexes == null || sstIndexes.Count == 0)
		{
			return;
		}

		if (dataLength <= 0)
		{
			return;
		}

		int offset = 0;
		while (offset < dataLength)
		{
			TBIFFRecord recordType = (TBIFFRecord)dataProvider.ReadInt16(offset);
			if (recordType == TBIFFRecord.LabelSST)
			{
				int sstIndex = StoredValueRecord.ReadValueAt(dataProvider, offset, Version());
				if (sstIndexes.ContainsKey(sstIndex))
				{
					// Both coordinates are made one-based before encoding.
					int column = ReadCellReference(offset) + 1;
					int row = ReadRecordField(offset) + 1;
					cells.Add(CellAddressEncoder.GetCellIndex(row, column));
				}
			}
			offset = SkipRecord(offset);
		}
	}

	/// <summary>
	/// Returns the offset just past the record at offset and any Array or String records that
	/// follow it, or a value at least dataLength. For example, a Formula of length 20 at 0 followed
	/// by a String of length 8 at 24 and a Number at 36 returns 36.
	/// </summary>
	public int SkipRecord2(int offset)
	{
		if (offset >= dataLength)
		{
			return offset;
		}

		TBIFFRecord recordType;
		do
		{
			int length = dataProvider.ReadInt16(offset + 2);
			offset += 4 + length;
			if (offset >= dataLength)
			{
				return offset;
			}
			recordType = (TBIFFRecord)dataProvider.ReadInt16(offset);
		}
		while (recordType == TBIFFRecord.Array || recordType == TBIFFRecord.String);

		return offset;
	}
}
