/*
 * Walks rectangular regions of the sheet's eou record grid, and of the two-column eov grid when
 * deferred is set. For each cell it builds a fresh CellFormat and passes it, with the cell's
 * record, a target SheetShape, an integer constant chosen per region and the matching cellFlags or
 * columnBorders entry, to RecordCopier.CopyRecordWithIndex. SetRowFlags and SetColumnFlags mark
 * the cell's position against the region's first and last index, and some regions also set the
 * rmq/rmr/rms/rmt booleans. In every loop columnCount bounds rows and columnCount2 bounds columns,
 * while sheet.enm, enh, enn and enj fix where the leading rows and columns end. headerNames and
 * columnFormulas are indexed by offset from that boundary and choose rows or columns by string
 * prefix.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4
{
	private void ApplyColumnHeaderFormats(SheetShape target, bool enabled)
	{
		// Example: enm = 3 and enh = 0 give lastRow = 2, so rows 1 and 2 are visited and row 0 is
		// skipped.
		int lastRow = sheet.enm - 1 - sheet.enh;
		int firstColumn = sheet.enn - sheet.enj;
		for (int column = firstColumn; column < columnCount2; column++)
		{
			// columnFormulas is indexed from zero at firstColumn; with enn = 2 and enj = 0, column
			// 2 reads entry 0.
			string value = (string)columnFormulas[column - firstColumn];
			string prefix = RecordTableEnumerator.b("", 2);
			if (value == null || !value.StartsWith(prefix))
			{
				continue;
			}
			for (int row = 1; row <= lastRow; row++)
			{
				CellFormat cellFormat = new CellFormat();
				// The row range passed here starts at 1, matching the loop, so the first visited
				// row is flagged as the start of the range.
				SetRowFlags(cellFormat, row, 1, lastRow);
				cellFormat.rms = true;
				cellFormat.rmt = true;
				RecordCopier.CopyRecordWithIndex(sheet.eou[row, column], target, cellFormat, DefaultCapacity, cellFlags[row, column]);
			}
		}
	}

	private void ApplyRowHeaderFormats(SheetShape target, bool enabled)
	{
		int lastColumn = sheet.enn - 1 - sheet.enj;
		int firstRow = sheet.enm - sheet.enh;
		for (int row = firstRow; row < columnCount; row++)
		{
			// headerNames is indexed from zero at firstRow, the first row after the leading rows.
			string value = (string)headerNames[row - firstRow];
			string prefix = RecordTableEnumerator.b("", 8);
			if (value == null || !value.StartsWith(prefix))
			{
				continue;
			}
			// The columns covered run from 0 through enn - 1 - enj, the leading columns only.
			for (int column = 0; column <= lastColumn; column++)
			{
				CellFormat cellFormat = new CellFormat();
				SetColumnFlags(cellFormat, column, 0, lastColumn);
				cellFormat.rmq = true;
				cellFormat.rmr = true;
				RecordCopier.CopyRecordWithIndex(sheet.eou[row, column], target, cellFormat, 19, cellFlags[row, column]);
			}
		}
	}

	private void ApplyGroupRowFormats(SheetShape target)
	{
		int lastColumn = sheet.enn - 1 - sheet.enj;
		int firstRow = sheet.enm - sheet.enh;
		for (int row = firstRow; row < columnCount; row++)
		{
			// Same traversal and constant 19 as ApplyRowHeaderFormats, but rows are selected by a
			// different prefix.
			string value = (string)headerNames[row - firstRow];
			if (value == null || !value.StartsWith(RecordTableEnumerator.b("", 1)))
			{
				continue;
			}
			for (int column = 0; column <= lastColumn; column++)
			{
				CellFormat cellFormat = new CellFormat();
				SetColumnFlags(cellFormat, column, 0, lastColumn);
				cellFormat.rmq = true;
				cellFormat.rmr = true;
				RecordCopier.CopyRecordWithIndex(sheet.eou[row, column], target, cellFormat, 19, cellFlags[row, column]);
			}
		}
	}

	private void ApplyFirstRowFormats(SheetShape target)
	{
		// Nothing is copied unless epy().anwf() is positive.
		if (sheet.epy().anwf() <= 0)
		{
			return;
		}
		int firstColumn = sheet.enn - sheet.enj;
		int row = 0;
		for (int column = firstColumn; column < columnCount2; column++)
		{
			CellFormat cellFormat = new CellFormat();
			// Column flags are relative to firstColumn, so the first column past the leading
			// columns is flagged as the range start.
			SetColumnFlags(cellFormat, column, firstColumn, columnCount2 - 1);
			cellFormat.rmq = true;
			cellFormat.rmr = true;
			RecordCopier.CopyRecordWithIndex(sheet.eou[row, column], target, cellFormat, 22, cellFlags[row, column]);
		}
	}

	private void ApplyHeaderRowFormats(SheetShape target)
	{
		if (sheet.epz().anwf() <= 0)
		{
			return;
		}
		int lastColumn = sheet.enn - 1 - sheet.enj;
		// The single row processed is the last leading row, enm - 1 - enh.
		int row = sheet.enm - 1 - sheet.enh;
		for (int column = 0; column <= lastColumn; column++)
		{
			CellFormat cellFormat = new CellFormat();
			SetColumnFlags(cellFormat, column, 0, lastColumn);
			cellFormat.rmq = true;
			cellFormat.rmr = true;
			RecordCopier.CopyRecordWithIndex(sheet.eou[row, column], target, cellFormat, 22, cellFlags[row, column]);
		}
	}

	private void ApplyTotalRowFormats(SheetShape target)
	{
		// This method requires epz().anwf() to be at least 2.
		if (sheet.epz().anwf() <= 1)
		{
			return;
		}
		int firstRow = sheet.enm - sheet.enh;
		int lastRow = columnCount - 1;
		if (sheet.eqm())
		{
			// When eqm() holds, a mode other than eac trims one row from the end. With eac, the
			// earlier guard makes the else branch always apply, trimming eqb().anwf() rows.
			if (mode != AxisKind2.eac)
			{
				lastRow--;
			}
			else if (sheet.epz().anwf() > 1)
			{
				lastRow -= sheet.eqb().anwf();
			}
		}
		for (int row = firstRow; row <= lastRow; row++)
		{
			string text = (string)headerNames[row - firstRow];
			if (text == null || !text.StartsWith(RecordTableEnumerator.b("", 7)))
			{
				continue;
			}
			// The text after the prefix is split on '+', and ParseIndices turns the pieces into
			// indices. A null or empty result, or a first index other than 1, skips the row.
			string rest = text.Substring(RecordTableEnumerator.b("", 7).Length);
			int[] indices = ParseIndices(rest.Split(new char[]
			{
				'+'
			}));
			if (indices == null || indices.Length == 0 || indices[0] != 1)
			{
				continue;
			}
			// One CellFormat with all four booleans set is shared by every column of the row.
			CellFormat cellFormat = new CellFormat();
			cellFormat.rmr = true;
			cellFormat.rms = true;
			cellFormat.rmt = true;
			cellFormat.rmq = true;
			// With exactly one index, and the row offset absent from orderedItems, the copy spans
			// columns 0 through enn - 1 - enj. Otherwise only column 0 is copied, so indices {1,
			// 3} give a single cell.
			int lastColumn = 0;
			if (indices.Length == 1 && !orderedItems.Contains(row - firstRow))
			{
				lastColumn = sheet.enn - 1 - sheet.enj;
			}
			for (int column = 0; column <= lastColumn; column++)
			{
				RecordCopier.CopyRecordWithIndex(sheet.eou[row, column], target, cellFormat, DefaultCapacity, cellFlags[row, column]);
			}
		}
	}

	private void ApplyColumnTotalFormats(SheetShape target)
	{
		int firstColumn = sheet.enn - sheet.enj;
		int row = 0;
		if (sheet.epy().anwf() > 0)
		{
			// The row used is epy().anwf() when positive, otherwise row 0.
			row = sheet.epy().anwf();
		}
		for (int column = firstColumn; column < columnCount2; column++)
		{
			string text = (string)columnFormulas[column - firstColumn];
			// This test is inverted compared with the header methods: columns whose formula starts
			// with the prefix are skipped, and null formulas are processed.
			if (text != null && text.StartsWith(RecordTableEnumerator.b("", 12)))
			{
				continue;
			}
			CellFormat cellFormat = new CellFormat();
			RecordCopier.CopyRecordWithIndex(sheet.eou[row, column], target, cellFormat, 24, cellFlags[row, column]);
		}
	}

	private void ApplyWholeTableFormats(SheetShape target)
	{
		// When deferred is set, eov is walked first over eqa().anwf() rows and its two columns,
		// using columnBorders rather than cellFlags.
		if (deferred)
		{
			for (int i = 0; i < sheet.eqa().anwf(); i++)
			{
				for (int j = 0; j < 2; j++)
				{
					CellFormat borderFormat = new CellFormat();
					SetRowFlags(borderFormat, i, 0, sheet.eqa().anwf() - 1);
					SetColumnFlags(borderFormat, j, 0, 1);
					RecordCopier.CopyRecordWithIndex(sheet.eov[i, j], target, borderFormat, 0, columnBorders[i, j]);
				}
			}
		}
		// Every eou cell in the columnCount by columnCount2 area is then copied with constant 0,
		// the same constant the eov pass uses.
		for (int k = 0; k < columnCount; k++)
		{
			for (int l = 0; l < columnCount2; l++)
			{
				CellFormat cellFormat = new CellFormat();
				SetRowFlags(cellFormat, k, 0, columnCount - 1);
				SetColumnFlags(cellFormat, l, 0, columnCount2 - 1);
				RecordCopier.CopyRecordWithIndex(sheet.eou[k, l], target, cellFormat, 0, cellFlags[k, l]);
			}
		}
	}

	private void ApplyFirstBorderFormats(SheetShape target)
	{
		// Copies only eov column 0 with constant 1, and only when deferred is set.
		// ApplySecondBorderFormats does the same for column 1 with constant 2.
		if (deferred)
		{
			for (int i = 0; i < sheet.eqa().anwf(); i++)
			{
				CellFormat si = new CellFormat();
				si.rms = true;
				si.rmt = true;
				SetRowFlags(si, i, 0, sheet.eqa().anwf() - 1);
				RecordCopier.CopyRecordWithIndex(sheet.eov[i, 0], target, si, 1, columnBorders[i, 0]);
			}
		}
	}

	private void ApplySecondBorderFormats(SheetShape target)
	{
		if (deferred)
		{
			for (int i = 0; i < sheet.eqa().anwf(); i++)
			{
				CellFormat si = new CellFormat();
				si.rms = true;
				si.rmt = true;
				SetRowFlags(si, i, 0, sheet.eqa().anwf() - 1);
				RecordCopier.CopyRecordWithIndex(sheet.eov[i, 1], target, si, 2, columnBorders[i, 1]);
			}
		}
	}

	private void ApplyColumnStripes(SheetShape firstTarget, SheetShape secondTarget, int firstSize, int secondSize)
	{
		if (!sheet.ess())
		{
			return;
		}
		// Example: firstSize = 1 and secondSize = 2 give period 3. Offset 0 goes to firstTarget,
		// offsets 1 and 2 go to secondTarget at positions 0 and 1, and offset 3 starts again. If
		// both sizes are zero, the modulo throws DivideByZeroException.
		int period = firstSize + secondSize;
		int firstColumn = sheet.enn - sheet.enj;
		int firstRow = sheet.enm - sheet.enh;
		for (int column = firstColumn; column < columnCount2; column++)
		{
			int position = (column - firstColumn) % period;
			if (position >= 0 && position < firstSize && firstTarget != null)
			{
				// One format per column is reused for every row, and its row flags are rewritten
				// before each copy.
				CellFormat firstFormat = new CellFormat();
				SetColumnFlags(firstFormat, position, 0, firstSize - 1);
				for (int row = firstRow; row < columnCount; row++)
				{
					SetRowFlags(firstFormat, row, firstRow, columnCount - 1);
					RecordCopier.CopyRecordWithIndex(sheet.eou[row, column], firstTarget, firstFormat, 3, cellFlags[row, column]);
				}
			}
			// A negative secondPosition means the column already fell in the first band, so at
			// most one target receives each column.
			int secondPosition = position - firstSize;
			if (secondPosition >= 0 && secondPosition < secondSize && secondTarget != null)
			{
				CellFormat secondFormat = new CellFormat();
				SetColumnFlags(secondFormat, secondPosition, 0, secondSize - 1);
				for (int row = firstRow; row < columnCount; row++)
				{
					SetRowFlags(secondFormat, row, firstRow, columnCount - 1);
					RecordCopier.CopyRecordWithIndex(sheet.eou[row, column], secondTarget, secondFormat, 4, cellFlags[row, column]);
				}
			}
		}
	}

	private void ApplyRowStripes(SheetShape firstTarget, SheetShape secondTarget, int firstSize, int secondSize)
	{
		if (!sheet.erv())
		{
			return;
		}
		int period = firstSize + secondSize;
		// Unlike column stripes, rows are striped starting after the leading rows, but every
		// column from 0 is covered.
		int firstColumn = 0;
		int firstRow = sheet.enm - sheet.enh;
		for (int row = firstRow; row < columnCount; row++)
		{
			int position = (row - firstRow) % period;
			if (position >= 0 && position < firstSize && firstTarget != null)
			{
				CellFormat firstFormat = new CellFormat();
				SetRowFlags(firstFormat, position, 0, firstSize - 1);
				for (int column = firstColumn; column < columnCount2; column++)
				{
					SetColumnFlags(firstFormat, column, firstColumn, columnCount2 - 1);
					RecordCopier.CopyRecordWithIndex(sheet.eou[row, column], firstTarget, firstFormat, 5, cellFlags[row, column]);
				}
			}
			int secondPosition = position - firstSize;
			if (secondPosition >= 0 && secondPosition < secondSize && secondTarget != null)
			{
				CellFormat secondFormat = new CellFormat();
				SetRowFlags(secondFormat, secondPosition, 0, secondSize - 1);
				for (int column = firstColumn; column < columnCount2; column++)
				{
					SetColumnFlags(secondFormat, column, firstColumn, columnCount2 - 1);
					RecordCopier.CopyRecordWithIndex(sheet.eou[row, column], secondTarget, secondFormat, 6, cellFlags[row, column]);
				}
			}
		}
	}

	private void ApplyDataAreaFormats(SheetShape target)
	{
		// Requires erm() and at least one of epz().anwf() or epy().anwf() to be positive.
		if (!sheet.erm())
		{
			return;
		}
		if (sheet.epz().anwf() <= 0 && sheet.epy().anwf() <= 0)
		{
			return;
		}
		int lastColumn = sheet.enn - 1 - sheet.enj;
		// Covers all rows but only the leading columns 0 through enn - 1 - enj, using constant 8.
		for (int i = 0; i < columnCount; i++)
		{
			for (int j = 0; j <= lastColumn; j++)
			{
				CellFormat si = new CellFormat();
				SetRowFlags(si, i, 0, columnCount - 1);
				SetColumnFlags(si, j, 0, lastColumn);
				RecordCopier.CopyRecordWithIndex(sheet.eou[i, j], target, si, 8, cellFlags[i, j]);
			}
		}
	}
}
