/*
 * Evaluates a formula reference node over a rectangular worksheet range, and picks the result by
 * the name of the function that encloses the node. Outside array context, a reference that
 * ReferenceMatcher accepts is resolved to a single cell through EvaluateCellValue. Any other
 * reference has its bounds normalised so that first is never past last. The parent's name is then
 * looked up in a 44-entry table that is built once and cached in LookupTables. The index found
 * picks a branch: some branches fold the cells into a number, boolean or null, some return a
 * CellAnchor describing the range, and some hand off to FillNumericRange or FillValueArray. A node
 * with no parent, no parent name or no table entry falls back to ReadRangeValues, as do branches
 * where the node sits in an argument slot they don't treat as a range.
 */
using System;
using System.Collections.Generic;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Row and column bounds may arrive in either order. isArrayContext is only recomputed from the
	/// cell when the caller passes false.
	/// </summary>
	private object EvaluateNode(DocumentNode node, Worksheet2 sheet, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool isArrayContext, bool qualified)
	{
		// Every table key and every name comparison below is produced by the same b call with this
		// argument.
		int stringKey = 6;
		bool matches = false;
		if (!isArrayContext)
		{
			// A null cell counts as non-array, so the single-cell match below is still tried for
			// it.
			isArrayContext = cell != null && cell.IsArray();
			if (!isArrayContext)
				matches = ReferenceMatcher.MatchesNode(node, qualified);
		}
		if (matches)
		{
			// When IsLoaded is set, the cell is read at the range's first corner without computing
			// bounds.
			if (IsLoaded)
				return EvaluateCellValue(node, sheet, cell, firstRow, firstColumn);
			int[] bounds = ReferenceMatcher.ComputeBounds(cell, firstRow, firstColumn, lastRow, lastColumn);
			// ComputeBounds returning null means no usable cell position, which becomes the error
			// value. Otherwise bounds[0] and bounds[1] stand in for row and column.
			if (bounds == null)
				return ErrorValue2.Value;
			return EvaluateCellValue(node, sheet, cell, bounds[0], bounds[1]);
		}
		bool empty = true;
		double result = 0d;
		// These are captured before the swaps below, so the branch for index 19 can still see the
		// end bounds as the caller wrote them.
		int originalLastRow = lastRow;
		int originalLastColumn = lastColumn;
		if (Options == 0)
			sheet.Document().adac.vgp(cell, sheet, firstColumn, firstRow, lastColumn, lastRow);
		// Normalises the range, for example rows 5 and 2 become firstRow 2 and lastRow 5, so every
		// loop below runs from first to last.
		if (firstRow > lastRow)
		{
			int temp = firstRow;
			firstRow = lastRow;
			lastRow = temp;
		}
		if (firstColumn > lastColumn)
		{
			int temp = firstColumn;
			firstColumn = lastColumn;
			lastColumn = temp;
		}
		if (node.Parent() == null)
			return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
		string functionName = node.Parent().Name();
		if (functionName == null)
			return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
		// Dictionary.Add throws on a repeated key, so the 44 keys must be distinct. They map to
		// indexes 0 to 43, one per case below.
		if (LookupTables.LookupTable078 == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(44);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 6);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 7);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 8);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 9);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 10);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 11);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 12);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 13);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 14);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 15);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 16);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 17);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 18);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 19);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 20);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 21);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 22);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 23);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 24);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 25);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 26);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 27);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 28);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 29);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 30);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 31);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 32);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 33);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 34);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 35);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 36);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 37);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 38);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 39);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 40);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 41);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 42);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 43);
			LookupTables.LookupTable078 = table;
		}
		int functionIndex;
		// Names not in the table are read as plain range values.
		if (!LookupTables.LookupTable078.TryGetValue(functionName, out functionIndex))
			return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
		switch (functionIndex)
		{
		case 0:
		case 1:
		{
			// The total adds doubles and also DateTimes converted to serial numbers. The first
			// error value met is returned at once and stops the scan.
			double sum = 0d;
			int counted = 0;
			CellRunList runs = sheet.Context().aecs();
			// FindRowIndex yields -1 when no stored block falls in the row span, which leaves the
			// total at 0.
			int blockIndex = runs.FindRowIndex(firstRow, lastRow);
			if (blockIndex != -1)
			{
				for (; blockIndex < runs.Count; blockIndex++)
				{
					Track track = runs.GetBlock(blockIndex);
					// Blocks are walked in order and the walk stops at the first block whose
					// channel is past lastRow.
					if (track.channel > lastRow)
						break;
					for (int column = firstColumn; column <= lastColumn; column++)
					{
						Cell current = track.FindEventAtOrAfter(column);
						if (current == null)
							continue;
						object value = WriteRecord(current);
						if (value == null)
							continue;
						if (value is ErrorValue2)
							return value;
						TypeCode typeCode = Type.GetTypeCode(value.GetType());
						if (typeCode == TypeCode.Double)
						{
							sum += (double)value;
							// Only one of the two names counts cells and clears the empty flag;
							// for the other, empty stays true and is never checked.
							if (node.Parent().Name() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
							{
								counted++;
								empty = false;
							}
						}
						else if (typeCode == TypeCode.DateTime)
						{
							double serial = FormatDetector.ToSerialDate((DateTime)value, Context.adat().xip());
							sum += serial;
							if (node.Parent().Name() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
							{
								counted++;
								empty = false;
							}
						}
					}
				}
			}
			if (node.Parent().Name() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
			{
				// For the counting name, a range without a single number or date yields null.
				// Otherwise, with three numeric cells for example, CurrentIndex is set to 2 and
				// the total is returned.
				if (empty)
					return null;
				CurrentIndex = counted - 1;
			}
			return sum;
		}
		case 2:
			// Converts the zero-based column to one-based, so column 0 gives 1.0.
			return (double)(firstColumn + 1);
		case 3:
			// The width of the range: columns 2 to 4 give 3.0.
			return (double)(lastColumn - firstColumn + 1);
		case 4:
		case 7:
			return ErrorValue2.Value;
		case 5:
		case 6:
		{
			double count = 0d;
			// Rows past the context's Length are clipped off before scanning.
			if (lastRow > sheet.Context().Length)
				lastRow = sheet.Context().Length;
			for (int row = firstRow; row <= lastRow; row++)
			{
				// A null block means the row has no stored cells and is skipped.
				Track track = sheet.Context().aecs().EnsureBlock(row);
				if (track == null)
					continue;
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					Cell current = track.FindEventAtOrAfter(column);
					if (current == null)
						continue;
					object value = WriteRecord(current);
					if (value == null)
						continue;
					// For the name matched here, only double values are counted. For the other
					// name, every non-null value is counted. The result is 0.0 when nothing
					// qualifies.
					if (node.Parent().Name() != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) || Type.GetTypeCode(value.GetType()) == TypeCode.Double)
						count++;
				}
			}
			return count;
		}
		case 8:
			// Array evaluation always reads the range. Outside it, a parent whose first payload
			// byte is 66 gets the error value.
			if (isArrayContext || cell.IsArray())
				return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
			if (node.Parent().Payload()[0] == 66)
				return ErrorValue2.Value;
			return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
		case 9:
		case 10:
		{
			for (int row = firstRow; row <= lastRow; row++)
			{
				// Scanning stops at the first row past GetOffset(0), so rows beyond it never take
				// part.
				if (row > sheet.Context().GetOffset(0))
					break;
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					Cell current = sheet.Context().GetCell(row, column);
					object value;
					if (current == null)
					{
						// A missing cell takes part as 0, so values 3, blank, 7 give 7 under the
						// maximum name and 0 under the other.
						value = 0d;
					}
					else
					{
						value = WriteRecord(current);
						value = FormulaHelper.ToDoubleValue(value, Context.adat().xip());
						if (value is ErrorValue2)
							return value;
					}
					// The first value seeds the result. After that, the matched name keeps the
					// largest value and the other name keeps the smallest.
					if (empty)
					{
						result = (double)value;
						empty = false;
					}
					else if (node.Parent().Name() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
					{
						if ((double)value > result)
							result = (double)value;
					}
					else if ((double)value < result)
					{
						result = (double)value;
					}
				}
			}
			// This is only true when no cell position was visited at all, for example when
			// firstRow is already past GetOffset(0).
			if (empty)
				return null;
			return result;
		}
		case 11:
		case 12:
		{
			for (int row = firstRow; row <= lastRow; row++)
			{
				if (row > sheet.Context().GetOffset(0))
					break;
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					Cell current = sheet.Context().GetCell(row, column);
					// Unlike the branch for 9 and 10, missing and null cells are skipped here
					// rather than treated as 0.
					if (current == null)
						continue;
					object value = WriteRecord(current);
					if (value == null)
						continue;
					if (value is ErrorValue2)
						return value;
					// Dates are converted with ParseNumericText, and any value that is still not a
					// double, such as text, is ignored. Values 3, text, 7 give 7 or 3.
					if (value is DateTime)
						value = FormulaHelper.ParseNumericText(value, Context.adat().xip());
					if (!(value is double))
						continue;
					if (empty)
					{
						result = (double)value;
						empty = false;
					}
					else if (node.Parent().Name() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
					{
						if ((double)value > result)
							result = (double)value;
					}
					else if ((double)value < result)
					{
						result = (double)value;
					}
				}
			}
			if (empty)
				return null;
			return result;
		}
		case 13:
		{
			for (int row = firstRow; row <= lastRow; row++)
			{
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					Cell current = sheet.Context().GetCell(row, column);
					if (current == null)
						continue;
					object value = WriteRecord(current);
					if (value == null)
						continue;
					if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
					{
						// double.Epsilon is the smallest positive double, so only an exact zero
						// counts as false here.
						if (Math.Abs((double)value) < double.Epsilon)
							return false;
						empty = false;
					}
					// Values that are neither double nor boolean leave the result and the empty
					// flag untouched. A range with no number or boolean gives null.
					if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
					{
						if (!(bool)value)
							return false;
						empty = false;
					}
				}
			}
			if (empty)
				return null;
			return true;
		}
		case 14:
		{
			for (int row = firstRow; row <= lastRow; row++)
			{
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					Cell current = sheet.Context().GetCell(row, column);
					if (current == null)
						continue;
					object value = WriteRecord(current);
					if (value == null)
						continue;
					if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
					{
						// Returns true at the first nonzero number or true boolean. Otherwise the
						// result is false, or null if no number or boolean was seen.
						if (!(Math.Abs((double)value) < double.Epsilon))
							return true;
						empty = false;
					}
					if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
					{
						if ((bool)value)
							return true;
						empty = false;
					}
				}
			}
			if (empty)
				return null;
			return false;
		}
		case 15:
		{
			// Only the first argument of the parent is turned into an anchor; in any other
			// position the node is read as values.
			if (node.Parent().Children()[0] != node)
				return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
			CellAnchor anchor = default(CellAnchor);
			anchor.Range.abqk = firstRow;
			anchor.Range.abql = lastRow;
			anchor.Range.abqm = firstColumn;
			anchor.Range.abqn = lastColumn;
			// SheetIndex is filled from sheet.RowCount(), the same way in every anchor this method
			// builds.
			anchor.SheetIndex = sheet.RowCount();
			return anchor;
		}
		case 16:
		case 17:
		case 18:
		{
			// Here the anchor is only built when the node is the parent's second argument.
			if (node.Parent().Children()[1] != node)
				return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
			CellAnchor anchor = default(CellAnchor);
			anchor.Range.abqk = firstRow;
			anchor.Range.abql = lastRow;
			anchor.Range.abqm = firstColumn;
			anchor.Range.abqn = lastColumn;
			anchor.SheetIndex = sheet.RowCount();
			return anchor;
		}
		case 19:
		{
			// The Count check keeps the indexer in range for parents with fewer than three
			// arguments.
			if (node.Parent().Children().Count <= 2 || node.Parent().Children()[2] != node)
				return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
			CellAnchor anchor = default(CellAnchor);
			anchor.Range.abqk = firstRow;
			// The unswapped end bounds are used here. For rows written as 5 then 2, abqk gets 2
			// after the swap and abql also gets 2.
			anchor.Range.abql = originalLastRow;
			anchor.Range.abqm = firstColumn;
			anchor.Range.abqn = originalLastColumn;
			anchor.SheetIndex = sheet.RowCount();
			return anchor;
		}
		case 20:
		{
			CellAnchor anchor = default(CellAnchor);
			anchor.Range.abqk = firstRow;
			anchor.Range.abql = lastRow;
			anchor.Range.abqm = firstColumn;
			anchor.Range.abqn = lastColumn;
			anchor.SheetIndex = sheet.RowCount();
			// Only this branch also records a BookIndex, taken from Context.adbc().rgu().
			anchor.BookIndex = Context.adbc().rgu();
			return anchor;
		}
		case 21:
		case 22:
		case 23:
		{
			// This is the inverse test of the branches above: the second argument is read as
			// values, and every other position becomes an anchor.
			if (node.Parent().Children()[1] == node)
				return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
			// The anchor's last row is clipped to GetOffset(0), so it never reaches past that row.
			if (sheet.Context().GetOffset(0) < lastRow)
				lastRow = sheet.Context().GetOffset(0);
			CellAnchor anchor = default(CellAnchor);
			anchor.Range.abqk = firstRow;
			anchor.Range.abql = lastRow;
			anchor.Range.abqm = firstColumn;
			anchor.Range.abqn = lastColumn;
			anchor.SheetIndex = sheet.RowCount();
			return anchor;
		}
		case 24:
		case 25:
		case 26:
		case 27:
		{
			// Clipped the same way, but this branch builds an anchor whatever the node's argument
			// position.
			if (sheet.Context().GetOffset(0) < lastRow)
				lastRow = sheet.Context().GetOffset(0);
			CellAnchor anchor = default(CellAnchor);
			anchor.Range.abqk = firstRow;
			anchor.Range.abql = lastRow;
			anchor.Range.abqm = firstColumn;
			anchor.Range.abqn = lastColumn;
			anchor.SheetIndex = sheet.RowCount();
			return anchor;
		}
		case 28:
		{
			// Without an array cell, the result is the one-based first row.
			if (cell == null || !cell.IsArray())
				return (double)(firstRow + 1);
			// In array context, the result is a one-column array of one-based row numbers: rows 4
			// to 6 give {5}, {6}, {7}.
			object[][] rows = new object[lastRow - firstRow + 1][];
			for (int index = 0; index < rows.Length; index++)
			{
				rows[index] = new object[] { (double)(firstRow + index + 1) };
			}
			return rows;
		}
		case 29:
			// The height of the range: rows 3 to 7 give 5.0.
			return (double)(lastRow - firstRow + 1);
		case 30:
		{
			// The first argument is read as values; later arguments become anchors.
			if (node.Parent().Children()[0] == node)
				return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
			CellAnchor anchor = default(CellAnchor);
			anchor.Range.abqk = firstRow;
			anchor.Range.abqm = firstColumn;
			anchor.Range.abql = lastRow;
			anchor.Range.abqn = lastColumn;
			anchor.SheetIndex = sheet.RowCount();
			return anchor;
		}
		case 31:
		case 32:
		case 33:
		case 34:
		case 35:
		case 36:
			return FillNumericRange(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
		case 37:
			return FillValueArray(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
		case 38:
			// This index shares FillNumericRange with 31 to 36, but passes false for both trailing
			// flags.
			return FillNumericRange(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, false, false);
		case 39:
			// Rows past GetOffset(0) are clipped before the values are read.
			if (lastRow > sheet.Context().GetOffset(0))
				lastRow = sheet.Context().GetOffset(0);
			return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
		case 40:
		case 41:
		case 42:
		{
			CellAnchor anchor = default(CellAnchor);
			anchor.Range.abqk = firstRow;
			anchor.Range.abql = lastRow;
			anchor.Range.abqm = firstColumn;
			anchor.Range.abqn = lastColumn;
			anchor.SheetIndex = sheet.RowCount();
			return anchor;
		}
		case 43:
		{
			if (node.Parent().Children()[1] != node)
				return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
			CellAnchor anchor = default(CellAnchor);
			anchor.Range.abqk = firstRow;
			anchor.Range.abql = lastRow;
			anchor.Range.abqm = firstColumn;
			anchor.Range.abqn = lastColumn;
			anchor.SheetIndex = sheet.RowCount();
			// Only this anchor also carries the sheet object itself.
			anchor.Sheet = sheet;
			return anchor;
		}
		default:
			// Every index the table holds has a case above, so this only catches values outside 0
			// to 43.
			return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
		}
	}
}
