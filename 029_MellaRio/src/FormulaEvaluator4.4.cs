/*
 * Writes three blocks of layout records for a sheet: a row block, a column block and a shared
 * block. Each block calls a fixed series of Write helpers with shapes that LayoutFactory builds
 * from the owning workbook, and copies sheet cells into shapes through RecordCopier. All three
 * read the same instance state: sheet, columnFormulas (indexed by row minus the first data row),
 * headerNames (indexed by column minus the first data column), cellFlags, and the bounds
 * columnCount and columnCount2. Rows and columns are sorted by whether their formula or header
 * begins with a decoded marker string, and by the first '+'-separated index after it. The order of
 * the Write calls sets the order of records in the output.
 */
using System;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;

internal partial class FormulaEvaluator4
{
	private void WriteRowRecords()
	{
		// Each method decodes its own marker with its own argument, and only strings that start
		// with that marker are parsed for indices.
		string marker = RecordTableEnumerator.Decode("", 4);
		// Every shape in this method is created against this workbook, which is reached through
		// the owner of the sheet's book context.
		Workbook2 book = sheet.Book.Context.GetOwner().GetWorkbook();
		WriteHeaderRecord(LayoutFactory.CreateRowHeader(book));
		WriteBeginRecord(LayoutFactory.CreateRowBegin(book));
		WriteBoundsRecord(LayoutFactory.CreateBounds(book));
		WriteDefaultRecord(LayoutFactory.CreateRowDefaults(book));
		WriteFormatRecord(LayoutFactory.CreateRowFormat(book));
		WriteStyleRecord(LayoutFactory.CreateRowStyle(book));
		SheetShape labels = LayoutFactory.CreateRowLabels(book);
		WriteRows(labels, labels, labels);
		WriteShapes(null, LayoutFactory.CreateRowShapes(book), null);
		WriteSizeRecord(LayoutFactory.CreateRowSize(book));
		SheetShape linkStart = LayoutFactory.CreateRowLinkStart(book);
		SheetShape linkEnd = LayoutFactory.CreateRowLinkEnd(book);
		WriteLinkRecords(linkStart, linkEnd, null);
		WriteTrailerRecord(LayoutFactory.CreateRowTrailer(book));
		WriteCellRecord(LayoutFactory.CreateCell(book));
		WriteShape(LayoutFactory.CreateRowShape(book));
		WriteLinkRecord(LayoutFactory.CreateRowLink(book));
		WriteFlagRecord(LayoutFactory.CreateRowFlag(book), false);

		// The data start offset from the base, so headerNames[column - firstColumn] is the header
		// of the first data column when column equals firstColumn.
		int firstColumn = sheet.ColumnIndex - sheet.ColumnBase;
		// Row grouping runs only with at least two row fields.
		if (sheet.GetRowFields().GetCount() >= 2)
		{
			int firstRow = sheet.RowIndex - sheet.RowBase;
			int row = firstRow;
			bool open = false;
			SheetShape level = LayoutFactory.CreateRowLevel(book);
			while (row < columnCount2)
			{
				string formula = (string)columnFormulas[row - firstRow];
				int[] indices = null;
				if (formula != null && formula.StartsWith(marker))
				{
					indices = ParseIndices(formula.Substring(marker.Length).Split('+'));
				}
				// Unmarked rows, or rows whose first index is not 1, get a closing level record
				// (last argument false).
				if (indices == null || indices[0] != 1)
				{
					WriteLevelRecord(level, firstColumn, row, false);
				}
				else if (!open)
				{
					// The first marked row only opens a group. It writes an opening level record
					// and copies no cells.
					WriteLevelRecord(level, firstColumn, row, true);
					open = true;
				}
				else
				{
					// The next marked row copies cells from itself up to the following stop row.
					// Example: if rows 2, 5 and 8 are marked, row 2 opens, row 5 finds end 8, rows
					// 5 to 7 are copied, row 8 gets a closing record, and the walk resumes at 9.
					open = false;
					int end = row + 1;
					// Rows with a null formula never stop the scan. It stops at a formula equal to
					// the marker, or at a marked formula whose first index is 1.
					while (end < columnCount2)
					{
						formula = (string)columnFormulas[end - firstRow];
						if (formula != null)
						{
							if (formula == marker)
							{
								break;
							}
							if (formula.StartsWith(marker) && ParseIndices(formula.Substring(marker.Length).Split('+'))[0] == 1)
							{
								break;
							}
						}
						end++;
					}
					// With no stop row found, end is clamped to the last row. That row is then
					// left out of the copy loop (current < end) and gets only the closing record.
					if (end == columnCount2)
					{
						end = columnCount2 - 1;
					}
					SheetShape item = LayoutFactory.CreateRowItem(book);
					SheetShape groupItem = LayoutFactory.CreateRowGroupItem(book);
					for (int current = row; current < end; current++)
					{
						// Only the first row of the range gets an opening level record.
						WriteLevelRecord(level, firstColumn, current, current == row);
						CellFormat format = new CellFormat();
						// Column 1 of each row is always copied with the plain item shape and
						// index 3.
						RecordCopier.CopyRecordWithIndex(sheet.Cells[1, current], item, format, 3, cellFlags[1, current]);
						formula = (string)columnFormulas[current - firstRow];
						// Rows whose own formula carries the marker use the group item shape for
						// their remaining columns.
						SheetShape shape = (formula != null && formula.StartsWith(marker)) ? groupItem : item;
						firstColumn = sheet.ColumnIndex - sheet.ColumnBase;
						for (int column = firstColumn; column < columnCount; column++)
						{
							string header = (string)headerNames[column - firstColumn];
							// Only a header exactly equal to the marker skips its column; a longer
							// marked header is still copied.
							if (header == null || header != marker)
							{
								RecordCopier.CopyRecordWithIndex(sheet.Cells[column, current], shape, format, 3, cellFlags[column, current]);
							}
						}
					}
					WriteLevelRecord(level, firstColumn, end, false);
					// Setting row to end, followed by row++, consumes the closing row so that it
					// cannot reopen a group.
					row = end;
				}
				row++;
			}
		}

		// Columns whose header is marked with first index 1 have every cell from row 0 copied with
		// a column-scoped format.
		for (int column = firstColumn; column < columnCount; column++)
		{
			string header = (string)headerNames[column - firstColumn];
			if (header == null || !header.StartsWith(marker))
			{
				continue;
			}
			int[] indices = ParseIndices(header.Substring(marker.Length).Split('+'));
			if (indices[0] != 1)
			{
				continue;
			}
			SheetShape item = LayoutFactory.CreateColumnItem(book);
			for (int row = 0; row < columnCount2; row++)
			{
				CellFormat format = new CellFormat();
				format.ColumnScoped = true;
				RecordCopier.CopyRecordWithIndex(sheet.Cells[column, row], item, format, DefaultCapacity, cellFlags[column, row]);
			}
		}
	}

	/// <summary>
	/// Emits the column block, copying marked rows of the leading column and writing level records
	/// for marked rows.
	/// </summary>
	private void WriteColumnRecords()
	{
		string marker = RecordTableEnumerator.Decode("", 6);
		Workbook2 book = sheet.Book.Context.GetOwner().GetWorkbook();
		WriteBeginRecord(LayoutFactory.CreateColumnBegin(book));
		WriteOptionsRecord(LayoutFactory.CreateColumnOptions(book));
		WriteDefaultRecord(LayoutFactory.CreateColumnDefaults(book));
		WriteFormatRecord(LayoutFactory.CreateColumnFormat(book));
		WriteStyleRecord(LayoutFactory.CreateColumnStyle(book));
		SheetShape labels = LayoutFactory.CreateColumnLabels(book);
		WriteLabelRecords(labels, labels, labels);
		SheetShape cell = LayoutFactory.CreateColumnCell(book);
		int firstRow = sheet.RowIndex - sheet.RowBase;
		int column = 0;
		// The copied column is 0, or 1 when any row field exists.
		if (sheet.GetRowFields().GetCount() > 0)
		{
			column = 1;
		}
		for (int row = firstRow; row < columnCount2; row++)
		{
			bool marked = false;
			string formula = (string)columnFormulas[row - firstRow];
			if (formula != null)
			{
				if (formula.StartsWith(marker))
				{
					int[] indices = ParseIndices(formula.Substring(marker.Length).Split('+'));
					if (indices[0] == 1)
					{
						marked = true;
					}
				}
				else if (formula == marker)
				{
					marked = true;
				}
			}
			// Only marked rows are copied, with index 22.
			if (marked)
			{
				CellFormat format = new CellFormat();
				RecordCopier.CopyRecordWithIndex(sheet.Cells[column, row], cell, format, 22, cellFlags[column, row]);
			}
		}

		SheetShape rowsStart = LayoutFactory.CreateColumnRowsStart(book);
		SheetShape rows = LayoutFactory.CreateColumnRows(book);
		WriteRows(rowsStart, rows, rows);
		WriteEntryRecord(LayoutFactory.CreateColumnEntry(book));
		WriteShapes(LayoutFactory.CreateColumnShapes(book), null, null);

		// With more than one column field, the cells of the column just left of the data start are
		// copied, starting one row above it. Example: RowIndex 5 and RowBase 1 give firstRow 3.
		if (sheet.GetColumnFields().GetCount() > 1)
		{
			firstRow = sheet.RowIndex - 1 - sheet.RowBase;
			column = sheet.ColumnIndex - sheet.ColumnBase - 1;
			SheetShape levelCell = LayoutFactory.CreateColumnLevelCell(book);
			for (int row = firstRow; row < columnCount2; row++)
			{
				CellFormat format = new CellFormat();
				format.RowScoped = true;
				RecordCopier.CopyRecordWithIndex(sheet.Cells[column, row], levelCell, format, 22, cellFlags[column, row]);
			}
		}

		WriteExpansionRecord(LayoutFactory.CreateExpansion(book));
		WriteColumnInfoRecord(LayoutFactory.CreateExpansion(book));
		WriteLinkRecords(LayoutFactory.CreateColumnLink(book), null, null);
		SheetShape groups = LayoutFactory.CreateColumnGroups(book);
		WriteGroupRecords(null, groups, groups);
		firstRow = sheet.RowIndex - sheet.RowBase;
		int firstColumn = sheet.ColumnIndex - sheet.ColumnBase;
		// Three field shapes: the whole-area record is written once at the data origin, and the
		// level shapes are written per marked row below.
		SheetShape whole = LayoutFactory.CreateField(book, BitField.Whole);
		SheetShape firstLevel = LayoutFactory.CreateField(book, BitField.FirstLevel);
		SheetShape secondLevel = LayoutFactory.CreateField(book, BitField.SecondLevel);
		WriteLevelRecord(whole, firstColumn, firstRow, true);

		// With more than one row field, index 1 writes a first-level record at column 1. A 2 in
		// the first or second position writes a second-level record at column 2. Example: suffix
		// "3+2" gives second level, and "1+2" gives first level because that branch is tested
		// first.
		if (sheet.GetRowFields().GetCount() > 1)
		{
			for (int row = firstRow; row < columnCount2; row++)
			{
				string formula = (string)columnFormulas[row - firstRow];
				if (formula == null || !formula.StartsWith(marker))
				{
					continue;
				}
				int[] indices = ParseIndices(formula.Substring(marker.Length).Split('+'));
				if (indices[0] == 1)
				{
					WriteLevelRecord(firstLevel, 1, row, true);
				}
				else if (indices[0] == 2 || (indices.Length >= 2 && indices[1] == 2))
				{
					WriteLevelRecord(secondLevel, 2, row, true);
				}
			}
		}

		// The tail link and tail shape close the block.
		WriteLinkRecord(LayoutFactory.CreateColumnTailLink(book));
		WriteShape(LayoutFactory.CreateColumnTail(book));
	}

	/// <summary>
	/// Emits the shared block; unlike the column block, it copies the leading column for every data
	/// row.
	/// </summary>
	private void WriteSharedRecords()
	{
		string marker = RecordTableEnumerator.Decode("", 16);
		Workbook2 book = sheet.Book.Context.GetOwner().GetWorkbook();
		WriteHeaderRecord(LayoutFactory.CreateSharedHeader(book));
		SheetShape begin = LayoutFactory.CreateSharedBegin(book);
		WriteBeginRecord(begin);
		// The same begin shape serves both the begin and the options records.
		WriteOptionsRecord(begin);
		WriteBoundsRecord(LayoutFactory.CreateSharedBounds(book));
		WriteDefaultRecord(LayoutFactory.CreateSharedDefaults(book));
		WriteFormatRecord(LayoutFactory.CreateSharedFormat(book));
		WriteStyleRecord(LayoutFactory.CreateSharedStyle(book));
		SheetShape cell = LayoutFactory.CreateSharedCell(book);
		int firstRow = sheet.RowIndex - sheet.RowBase;
		int column = 0;
		if (sheet.GetRowFields().GetCount() > 0)
		{
			column = 1;
		}
		// Every row from the data start is copied with index 22, marked or not.
		for (int row = firstRow; row < columnCount2; row++)
		{
			CellFormat format = new CellFormat();
			RecordCopier.CopyRecordWithIndex(sheet.Cells[column, row], cell, format, 22, cellFlags[column, row]);
		}

		SheetShape labels = LayoutFactory.CreateSharedLabels(book);
		WriteLabelRecords(labels, labels, labels);
		WriteFlagRecord(LayoutFactory.CreateSharedFlag(book), true);
		SheetShape shapes = LayoutFactory.CreateSharedShapes(book);
		WriteShapes(shapes, shapes, shapes);
		SheetShape linkStart = LayoutFactory.CreateSharedLinkStart(book);
		SheetShape linkEnd = LayoutFactory.CreateSharedLinkEnd(book);
		WriteLinkRecords(linkStart, linkEnd, linkEnd);
		// The label scan runs only when the column fields have items.
		if (HasFieldItems(sheet.GetColumnFields()))
		{
			ScanLabels(LayoutFactory.CreateSharedScan(book));
		}
		WriteTrailerRecord(LayoutFactory.CreateSharedTrailer(book));
		WriteShape(LayoutFactory.CreateSharedShape(book));
		WriteLinkRecord(LayoutFactory.CreateSharedLink(book));

		// With more than one row field, marked rows whose first index is 1 get an opening level
		// record at column 1.
		if (sheet.GetRowFields().GetCount() > 1)
		{
			SheetShape level = LayoutFactory.CreateSharedLevel(book);
			LayoutFactory.CreateSharedSubLevel(book);
			firstRow = sheet.RowIndex - sheet.RowBase;
			for (int row = firstRow; row < columnCount2; row++)
			{
				string formula = (string)columnFormulas[row - firstRow];
				if (formula == null)
				{
					continue;
				}
				if (formula.StartsWith(marker))
				{
					int[] indices = ParseIndices(formula.Substring(marker.Length).Split('+'));
					if (indices[0] == 1)
					{
						WriteLevelRecord(level, 1, row, true);
					}
				}
				else if (formula == marker)
				{
					WriteLevelRecord(level, 1, row, true);
				}
			}
		}
	}
}
