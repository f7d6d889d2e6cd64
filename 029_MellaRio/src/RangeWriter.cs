/*
 * Inserts subtotal rows into a worksheet range, grouping consecutive rows that share a label and
 * writing one formula per chosen column plus a bold label for each group, then a final total row.
 * WriteRows is the only entry point: it stores the settings in fields, picks the label column,
 * shifts the column offsets to sheet columns, clears page breaks and, when asked, strips existing
 * subtotal rows. It then hands off to WriteSummariesBelow or WriteSummariesAbove. Both walk rows
 * through the shared currentRow field and widen range.lastColumn, which serves as the last row
 * bound, each time they insert a row.
 */
using System;
using System.Text;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class RangeWriter
{
	/// <summary>
	/// The range being subtotalled; every loop in this class reads its row and column bounds from
	/// here once WriteRows has set it.
	/// </summary>
	private CellRange5 range;

	private ChartPointKind subtotalFunction;

	private int[] columns;

	private bool replaceExisting;

	private bool insertPageBreaks;

	private bool summaryBelow;

	private bool createOutline;

	/// <summary>
	/// Row cursor shared by WriteRows, RemoveSubtotalRows and both writers; each of them resets it
	/// at the start of its own loop.
	/// </summary>
	private int currentRow;

	/// <summary>
	/// Holds the label offset at first, then the absolute sheet column whose text decides group
	/// breaks.
	/// </summary>
	private int labelColumn;

	private Worksheet2 sheet;

	private RowCollection5 rows;

	/// <summary>
	/// Absolute column that receives each summary label; it can differ from labelColumn when the
	/// label column is itself being subtotalled.
	/// </summary>
	private int labelColumnIndex;

	/// <summary>
	/// Column letters for each subtotal column, built once in WriteRows and paired with columns by
	/// index.
	/// </summary>
	private string[] columnNames;

	private string totalLabel;

	private string grandTotalLabel;

	/// <summary>
	/// Both labels set here are replaced when WriteRows runs. Outlining starts on and is only
	/// switched off by WriteRows.
	/// </summary>
	internal RangeWriter(Worksheet2 worksheet)
	{
		int num = 0;
		totalLabel = CellsColor.b("䈃䘅䤇䐉䠋䈍请䨑䄓䜕䨗䄙䐛愝䈟✡䤣즥≧✩൫㘭⤯⠱㌳ⴵㄷ㐹㜻㼽兿䐁", num);
		grandTotalLabel = CellsColor.b("䈃䘅䤇䐉䠋䈍请䨑䄓䜕䨗䄙䐛愝䈟༡", num);
		sheet = worksheet;
		rows = worksheet.GetRows();
		createOutline = true;
	}

	/// <summary>
	/// subtotalColumns holds offsets from the range's first column, and this method rewrites them
	/// in place to absolute columns, so the caller's array changes. The below argument may be
	/// overridden when existing subtotals are kept.
	/// </summary>
	internal void WriteRows(CellRange5 dataRange, int labelOffset, ChartPointKind function, int[] subtotalColumns, bool replace, bool pageBreaks, bool below)
	{
		range = dataRange;
		labelColumn = labelOffset;
		subtotalFunction = function;
		columns = subtotalColumns;
		replaceExisting = replace;
		insertPageBreaks = pageBreaks;
		summaryBelow = below;
		// Builds the per-group label from the function and the application culture, and the grand
		// total label from it.
		totalLabel = CellColorMapper.ColorRoleToNameInTheme(function, sheet.GetWorkbook().GetApplication().GetCulture());
		grandTotalLabel = CellsColor.b("", 5) + totalLabel;
		labelColumnIndex = dataRange.firstColumn + labelOffset;

		// If the label offset is also a subtotal column, the label has to go elsewhere: the
		// nearest column to its left that is not subtotalled, or failing that a newly inserted
		// column at the start of the range.
		bool found = false;
		for (int i = subtotalColumns.Length - 1; i >= 0; i--)
		{
			if (subtotalColumns[i] == labelOffset)
			{
				found = true;
			}
		}
		if (found)
		{
			found = false;
			for (int column = labelOffset - 1; column >= 0; column--)
			{
				found = true;
				for (int i = subtotalColumns.Length - 1; i >= 0; i--)
				{
					if (subtotalColumns[i] == column)
					{
						found = false;
						break;
					}
				}
				if (found)
				{
					labelColumnIndex = dataRange.firstColumn + column;
					break;
				}
			}
			if (!found)
			{
				labelColumnIndex = dataRange.firstColumn;
				// Inserting a column pushes the data one column right, so both range bounds move
				// by one before any column name is computed.
				sheet.InsertColumn(dataRange.firstColumn);
				dataRange.firstColumn = dataRange.firstColumn + 1;
				dataRange.endColumn = dataRange.endColumn + 1;
			}
		}

		columnNames = new string[subtotalColumns.Length];
		for (int i = 0; i < subtotalColumns.Length; i++)
		{
			// The name is taken from the absolute column; the next line then converts the offset
			// in place. For example, offset 2 with firstColumn 3 gives column 5.
			columnNames[i] = DateConverter.GetColumnName(subtotalColumns[i] + dataRange.firstColumn);
			subtotalColumns[i] += dataRange.firstColumn;
		}

		// Removes any horizontal page break sitting just under a row in the range, so earlier
		// breaks do not mix with the new ones.
		for (currentRow = dataRange.firstRow; currentRow <= dataRange.lastColumn; currentRow++)
		{
			int index = sheet.GetHorizontalPageBreaks().IndexOf(currentRow + 1);
			if (index != -1)
			{
				sheet.GetHorizontalPageBreaks().RemoveAt(index);
			}
		}

		labelColumn = dataRange.firstColumn + labelOffset;

		if (replace)
		{
			bool outlineCleared = false;
			// Flattens the outline and deletes rows whose subtotal cells hold a formula with the
			// given prefix. The cursor steps back after a delete so the row that moves up is
			// checked too, and the bound shrinks by one.
			for (currentRow = dataRange.firstRow; currentRow <= dataRange.lastColumn; currentRow++)
			{
				Row2 row = rows.GetRow(currentRow, true, false);
				if (row == null)
				{
					continue;
				}
				if (row.GetOutlineLevel() != 0)
				{
					row.SetOutlineLevel(0);
					outlineCleared = true;
				}
				for (int i = 0; i < subtotalColumns.Length; i++)
				{
					EvaluationContext2 cell = row.GetCell(subtotalColumns[i]);
					if (cell != null && cell.HasFormula() && cell.GetFormula().StartsWith(CellsColor.b("䈃䘅䤇䐉䠋䈍请䨑䄓", 5)))
					{
						sheet.DeleteRow(currentRow--);
						dataRange.lastColumn = dataRange.lastColumn - 1;
						break;
					}
				}
			}
			if (outlineCleared)
			{
				int maxLevel = 0;
				// Finds the highest outline level still left in the range. The break assumes
				// GetRowAt returns rows in ascending index order.
				for (int i = 0; i < rows.Count; i++)
				{
					Row2 row = rows.GetRowAt(i);
					if (row.index < dataRange.firstRow)
					{
						continue;
					}
					if (row.index > dataRange.lastColumn)
					{
						break;
					}
					if (row.GetOutlineLevel() > maxLevel)
					{
						maxLevel = row.GetOutlineLevel();
					}
				}
				sheet.SetMaxOutlineLevel((byte)maxLevel);
			}
		}
		else
		{
			// When existing subtotals are kept, the side is taken from the data: a subtotal in the
			// first row means summaries sit above. Outlining is dropped if any row's label column
			// lies past the label offset.
			below = !RowHasSubtotal(dataRange.firstRow);
			for (int i = 0; i < rows.Count; i++)
			{
				Row2 row = rows.GetRowAt(i);
				if (row.index < dataRange.firstRow)
				{
					continue;
				}
				if (row.index > dataRange.lastColumn)
				{
					break;
				}
				int column = FindLabelColumn(row);
				if (column != -1 && column > labelOffset)
				{
					createOutline = false;
				}
			}
		}

		if (!below)
		{
			WriteSummariesAbove();
			return;
		}
		WriteSummariesBelow();
	}

	/// <summary>
	/// Returns the last column holding a plain value before the first formula with the given
	/// prefix, or -1 if no such formula appears in the range's columns.
	/// </summary>
	private int FindLabelColumn(Row2 row)
	{
		int result = -1;
		for (int column = range.firstColumn; column <= range.endColumn; column++)
		{
			EvaluationContext2 cell = row.GetCell(column);
			if (cell == null || cell.IsBlank())
			{
				continue;
			}
			if (!cell.HasFormula())
			{
				result = column;
				continue;
			}
			if (cell.GetFormula().StartsWith(CellsColor.b("", 13)))
			{
				return result;
			}
		}
		return -1;
	}

	private bool RowHasSubtotal(Row2 row)
	{
		for (int column = range.firstColumn; column <= range.endColumn; column++)
		{
			EvaluationContext2 cell = row.GetCell(column);
			if (cell != null && cell.HasFormula() && cell.GetFormula().StartsWith(CellsColor.b("", 9)))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same test as the Row2 overload, but it looks the row up by index and returns false when the
	/// row does not exist.
	/// </summary>
	private bool RowHasSubtotal(int rowIndex)
	{
		Row2 row = sheet.GetRows().GetRow(rowIndex, true, false);
		if (row == null)
		{
			return false;
		}
		for (int column = range.firstColumn; column <= range.endColumn; column++)
		{
			EvaluationContext2 cell = row.GetCell(column);
			if (cell != null && cell.HasFormula() && cell.GetFormula().StartsWith(CellsColor.b("", 19)))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Walks from the bottom up so deleting a row never shifts a row that has not been checked yet.
	/// </summary>
	private void RemoveSubtotalRows()
	{
		for (currentRow = range.lastColumn; currentRow >= range.firstRow; currentRow--)
		{
			bool hasSubtotal = RowHasSubtotal(currentRow);
			if (hasSubtotal)
			{
				sheet.DeleteRow(currentRow);
				range.lastColumn = range.lastColumn - 1;
			}
		}
	}

	/// <summary>
	/// Walks down the range and ends a group when the label changes (ignoring case), turns blank,
	/// or an existing subtotal row is reached. It inserts the summary row at the current position,
	/// so it lands directly below the group.
	/// </summary>
	private void WriteSummariesBelow()
	{
		bool reachedEnd = false;
		string previousLabel = "";
		int groupStartRow = -1;
		// For the function kinds IsSupportedType accepts, the new formula cells have their number
		// format reset.
		bool resetFormat = IsSupportedType(subtotalFunction);
		int functionIndex = CellColorMapper.ColorRoleToIndex(subtotalFunction);
		string formulaPrefix = string.Concat(CellsColor.b("", 18), functionIndex, CellsColor.b("", 18));
		EvaluationContext2 labelCell = null;
		CellFormat7 labelFormat = new CellFormat7(sheet.GetWorkbook());
		labelFormat.GetFont().SetBold(true);
		labelFormat.SetIncludeFont(true);
		// One bold format is registered with the workbook and shared by every label cell this
		// method writes.
		int labelFormatIndex = sheet.GetWorkbook().AddFormat(labelFormat);
		if (replaceExisting)
		{
			RemoveSubtotalRows();
		}
		int subtotalRowCount = 0;
		int[] formatIndexes = null;
		for (currentRow = range.firstRow; currentRow <= range.lastColumn; currentRow++)
		{
			subtotalRowCount = 0;
			Row2 row = rows.GetRow(currentRow, true, false);
			if (row == null)
			{
				continue;
			}
			bool insertSubtotal = false;
			bool isSubtotalRow = RowHasSubtotal(row);
			string label = "";
			if (isSubtotalRow)
			{
				insertSubtotal = true;
			}
			else
			{
				EvaluationContext2 cell = row.GetCell(labelColumn);
				if (cell != null && cell.GetCellKind() != CellKind6.Blank)
				{
					label = cell.GetDisplayText();
				}
				if (label == "")
				{
					if (groupStartRow != -1 && previousLabel != "")
					{
						insertSubtotal = true;
					}
				}
				else if (groupStartRow != -1)
				{
					if (string.Compare(label, previousLabel, true) != 0)
					{
						insertSubtotal = true;
					}
					else
					{
						previousLabel = label;
					}
				}
				else
				{
					previousLabel = label;
					groupStartRow = currentRow;
				}
			}
			if (!insertSubtotal)
			{
				continue;
			}

			// Formula row numbers are one-based. A group at indices 5 to 8 broken at row 9 gets a
			// new row 9 covering rows 6 to 9 in the formula, that is, indices 5 to 8.
			if (previousLabel != "" && groupStartRow != -1)
			{
				sheet.InsertRow(currentRow);
				range.lastColumn = range.lastColumn + 1;
				for (int i = 0; i < columns.Length; i++)
				{
					StringBuilder formula = new StringBuilder(formulaPrefix);
					formula.Append(columnNames[i]);
					formula.Append(groupStartRow + 1);
					formula.Append(':');
					formula.Append(columnNames[i]);
					formula.Append(currentRow);
					formula.Append(')');
					EvaluationContext2 cell = sheet.GetCell(currentRow, columns[i], false);
					cell.SetFormula(formula.ToString());
					ResetNumberFormat(resetFormat, cell);
				}
				labelCell = sheet.GetCell(currentRow, labelColumnIndex, false);
				labelCell.SetText(previousLabel + CellsColor.b("", 18) + totalLabel);
				labelCell.SetFormat(labelFormatIndex);
				if (createOutline && groupStartRow < currentRow)
				{
					sheet.GroupRows(groupStartRow, currentRow - 1, false);
				}
				if (insertPageBreaks)
				{
					sheet.GetHorizontalPageBreaks().Add(currentRow + 1, 0);
				}
				previousLabel = label;
				// Skips past the inserted summary row so the row that triggered the break is read
				// again at its new index.
				currentRow++;
			}

			// A new non-blank label starts the next group at the current row; a blank label leaves
			// the previous start row in place.
			if (!isSubtotalRow)
			{
				if (label != "")
				{
					groupStartRow = currentRow;
				}
				continue;
			}

			// Keeps the format of each subtotal column from the row above the first existing
			// subtotal row; these formats are copied onto the total row cells later.
			formatIndexes = new int[columns.Length];
			for (int i = 0; i < columns.Length; i++)
			{
				EvaluationContext2 cell = sheet.GetExistingCell(currentRow - 1, columns[i]);
				formatIndexes[i] = cell.formatIndex;
			}
			subtotalRowCount = 1;
			currentRow++;
			// Counts the run of consecutive existing subtotal rows and moves the cursor past it.
			while (currentRow <= range.lastColumn)
			{
				Row2 nextRow = rows.GetRow(currentRow, true, false);
				if (nextRow == null || !RowHasSubtotal(nextRow))
				{
					break;
				}
				subtotalRowCount++;
				currentRow++;
			}
			if (currentRow > range.lastColumn)
			{
				reachedEnd = true;
				currentRow -= subtotalRowCount / 2;
				break;
			}
			currentRow--;
			groupStartRow = -1;
		}

		// Closes the last open group when the loop ended on data rather than on existing
		// subtotals, using the same formula layout as above.
		if (!reachedEnd && groupStartRow != -1)
		{
			sheet.InsertRows(currentRow, 1);
			labelCell = sheet.GetCell(currentRow, labelColumnIndex, false);
			labelCell.SetText(previousLabel + CellsColor.b("", 18) + totalLabel);
			labelCell.SetFormat(labelFormatIndex);
			if (createOutline)
			{
				sheet.GroupRows(groupStartRow, currentRow - 1, false);
			}
			for (int i = 0; i < columns.Length; i++)
			{
				StringBuilder formula = new StringBuilder(formulaPrefix);
				formula.Append(columnNames[i]);
				formula.Append(groupStartRow + 1);
				formula.Append(':');
				formula.Append(columnNames[i]);
				formula.Append(currentRow);
				formula.Append(')');
				EvaluationContext2 cell = sheet.GetCell(currentRow, columns[i], false);
				cell.SetFormula(formula.ToString());
				ResetNumberFormat(resetFormat, cell);
			}
			currentRow++;
		}

		// The total row always goes in at the final cursor position, its formulas starting at the
		// range's first row, and a page break is always added after it.
		sheet.InsertRows(currentRow, 1);
		labelCell = sheet.GetCell(currentRow, labelColumnIndex, false);
		labelCell.SetText(grandTotalLabel);
		labelCell.SetFormat(labelFormatIndex);
		for (int i = 0; i < columns.Length; i++)
		{
			StringBuilder formula = new StringBuilder(formulaPrefix);
			formula.Append(columnNames[i]);
			formula.Append(range.firstRow + 1);
			formula.Append(':');
			formula.Append(columnNames[i]);
			formula.Append(currentRow - subtotalRowCount / 2 - 1);
			formula.Append(')');
			EvaluationContext2 cell = sheet.GetCell(currentRow, columns[i], false);
			cell.SetFormula(formula.ToString());
			ResetNumberFormat(resetFormat, cell);
			if (formatIndexes != null)
			{
				cell.formatIndex = formatIndexes[i];
			}
		}
		if (createOutline && !reachedEnd)
		{
			sheet.GroupRows(range.firstRow, currentRow - 1, false);
		}
		sheet.GetHorizontalPageBreaks().Add(currentRow + 1, 0);
	}

	/// <summary>
	/// Walks up from the last row and closes a group when the label changes. The summary row goes
	/// in just above the group it covers, so the group's rows move down by one.
	/// </summary>
	private void WriteSummariesAbove()
	{
		bool reachedStart = false;
		int subtotalRow = -1;
		string previousLabel = "";
		int groupEndRow = -1;
		int functionIndex = CellColorMapper.ColorRoleToIndex(subtotalFunction);
		string formulaPrefix = string.Concat(CellsColor.b("", 16), functionIndex, CellsColor.b("", 16));
		EvaluationContext2 labelCell = null;
		CellFormat7 labelFormat = new CellFormat7(sheet.GetWorkbook());
		labelFormat.GetFont().SetBold(true);
		labelFormat.SetIncludeFont(true);
		int labelFormatIndex = sheet.GetWorkbook().AddFormat(labelFormat);
		for (currentRow = range.lastColumn; currentRow >= range.firstRow; currentRow--)
		{
			EvaluationContext2 cell = sheet.GetRows().GetCell(currentRow, labelColumn, true, false, false);
			if (cell == null || cell.GetCellKind() == CellKind6.Blank)
			{
				continue;
			}
			string label = cell.GetDisplayText();
			if (groupEndRow == -1)
			{
				previousLabel = label;
				// The first label found from the bottom opens a group whose end is the range's
				// last row, even when blank rows lie below it.
				groupEndRow = currentRow < range.lastColumn ? range.lastColumn : currentRow;
				continue;
			}
			if (label == previousLabel)
			{
				continue;
			}
			// When existing subtotals are kept, a label change on a row that already has a
			// subtotal formula only records that row. Nothing is inserted unless summaries go
			// above and the row is the range's first row, which ends the walk.
			if (!replaceExisting)
			{
				Row2 row = sheet.GetRows().GetRow(currentRow, true, false);
				bool hasSubtotal = false;
				for (int i = 0; i < columns.Length; i++)
				{
					EvaluationContext2 subtotalCell = row.GetCell(columns[i]);
					if (subtotalCell != null && subtotalCell.HasFormula() && subtotalCell.GetFormula().StartsWith(CellsColor.b("", 16)))
					{
						hasSubtotal = true;
						break;
					}
				}
				if (hasSubtotal)
				{
					if (subtotalRow == -1)
					{
						subtotalRow = currentRow;
					}
					if (summaryBelow || currentRow != range.firstRow)
					{
						continue;
					}
					reachedStart = true;
				}
			}

			// Example: labels change at index 4 with the group ending at 8. A row is inserted at
			// 5, the group end becomes 9, and the formula covers rows 7 to 10, the shifted indices
			// 6 to 9.
			int summaryRow = currentRow + 1;
			groupEndRow++;
			sheet.InsertRow(summaryRow);
			range.lastColumn = range.lastColumn + 1;
			for (int i = 0; i < columns.Length; i++)
			{
				StringBuilder formula = new StringBuilder(formulaPrefix);
				formula.Append(columnNames[i]);
				formula.Append(summaryRow + 2);
				formula.Append(':');
				formula.Append(columnNames[i]);
				formula.Append(groupEndRow + 1);
				formula.Append(')');
				sheet.GetCell(summaryRow, columns[i], false).SetFormula(formula.ToString());
			}
			labelCell = sheet.GetCell(summaryRow, labelColumnIndex, false);
			labelCell.SetText(previousLabel + CellsColor.b("", 16) + totalLabel);
			labelCell.SetFormat(labelFormatIndex);
			if (createOutline)
			{
				if (subtotalRow == -1)
				{
					sheet.GroupRows(summaryRow + 1, groupEndRow, false);
				}
				else
				{
					sheet.GroupRows(subtotalRow + 2, groupEndRow, false);
				}
			}
			subtotalRow = -1;
			if (insertPageBreaks && !reachedStart)
			{
				sheet.GetHorizontalPageBreaks().Add(groupEndRow + 1, 0);
			}
			previousLabel = label;
			groupEndRow = currentRow;
			if (reachedStart)
			{
				break;
			}
		}

		// After the loop the cursor is one row above the range's first row, so stepping down puts
		// the top group's summary row at the range start.
		currentRow++;
		if (!reachedStart)
		{
			groupEndRow++;
			sheet.InsertRows(currentRow, 1);
			range.lastColumn = range.lastColumn + 1;
			labelCell = sheet.GetCell(currentRow, labelColumnIndex, false);
			labelCell.SetText(previousLabel + CellsColor.b("", 16) + totalLabel);
			labelCell.SetFormat(labelFormatIndex);
			if (createOutline)
			{
				sheet.GroupRows(currentRow + 1, groupEndRow, false);
			}
			for (int i = 0; i < columns.Length; i++)
			{
				StringBuilder formula = new StringBuilder(formulaPrefix);
				formula.Append(columnNames[i]);
				formula.Append(currentRow + 2);
				formula.Append(':');
				formula.Append(columnNames[i]);
				formula.Append(groupEndRow + 1);
				formula.Append(')');
				sheet.GetCell(currentRow, columns[i], false).SetFormula(formula.ToString());
			}
			// A total row only appears here when old subtotals were replaced. It goes above the
			// top group's summary and covers everything from the range's second row to its last
			// row.
			if (replaceExisting)
			{
				sheet.InsertRows(currentRow, 1);
				range.lastColumn = range.lastColumn + 1;
				labelCell = sheet.GetCell(currentRow, labelColumnIndex, false);
				labelCell.SetText(grandTotalLabel);
				labelCell.SetFormat(labelFormatIndex);
				for (int i = 0; i < columns.Length; i++)
				{
					StringBuilder formula = new StringBuilder(formulaPrefix);
					formula.Append(columnNames[i]);
					formula.Append(range.firstRow + 2);
					formula.Append(':');
					formula.Append(columnNames[i]);
					formula.Append(range.lastColumn + 1);
					formula.Append(')');
					sheet.GetCell(currentRow, columns[i], false).SetFormula(formula.ToString());
				}
			}
		}
		if (createOutline)
		{
			sheet.GroupRows(range.firstRow + 1, range.lastColumn, false);
		}
		sheet.GetHorizontalPageBreaks().Add(groupEndRow + 1, 0);
	}

	/// <summary>
	/// Sets the cell to number format index 0 with no custom format string, only when reset is
	/// true.
	/// </summary>
	private void ResetNumberFormat(bool reset, EvaluationContext2 cell)
	{
		if (!reset)
		{
			return;
		}
		CellFormat7 format = cell.GetFormat();
		format.SetNumberFormatIndex(0);
		format.SetNumberFormat(null);
		cell.SetFormat(format);
	}

	/// <summary>
	/// True for exactly seven function kinds; every other kind keeps the cell's existing number
	/// format.
	/// </summary>
	internal static bool IsSupportedType(ChartPointKind type)
	{
		switch (type)
		{
		case ChartPointKind.Count:
		case ChartPointKind.Product:
		case ChartPointKind.CountNums:
		case ChartPointKind.StdDev:
		case ChartPointKind.StdDevp:
		case ChartPointKind.Var:
		case ChartPointKind.Varp:
			return true;
		default:
			return false;
		}
	}
}
