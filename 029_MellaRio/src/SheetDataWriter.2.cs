/*
 * Turns a rectangular block of worksheet cells into a System.Data.DataTable. ReadRange keeps the
 * sheet's orientation: it makes one DataColumn per sheet column, types those columns from the
 * first row's cells through SetColumnType, then adds one DataRow per sheet row and converts each
 * cell to its column's type. BuildTable checks the range and calls PopulateTable, which transposes
 * it: each sheet row becomes a column and each sheet column a DataRow, with SetCellValue
 * converting each cell. Cells that are not found leave DBNull in their row.
 */
using System.Data;

internal partial class SheetDataWriter : System.Collections.IEnumerable
{
	public System.Data.DataTable ReadRange(int nFirstRow, int nFirstCol, int nRowCount, int nColCount)
	{
		// A zero count is rejected because the inclusive end index, first + count - 1, would then
		// fall before the start; negative counts are left to ValidateRangeBounds.
		if ((nRowCount == 0))
		{
			throw new System.ArgumentException("");
		}
		if ((nColCount == 0))
		{
			throw new System.ArgumentException("");
		}
		SpreadsheetUtilities.ValidateRangeBounds(nFirstRow, nFirstCol, ((nFirstRow + nRowCount) - 1), ((nFirstCol + nColCount) - 1));
		System.Data.DataTable table = new System.Data.DataTable();
		// The first row of the range sets each column's type and is also read as data below, so it
		// is not a header row. When GetTrack returns null, every column is made string instead.
		Track firstTrack = this.GetCellStore().GetTrack(nFirstRow, true, false);
		if ((firstTrack != null))
		{
			for (int nCol = nFirstCol; (nCol < (nFirstCol + nColCount)); nCol++)
			{
				table.Columns.Add();
				// If no cell is found here, the column keeps the DataTable default type, string.
				Cell3 headCell = firstTrack.FindAt(nCol);
				if ((headCell != null))
				{
					this.SetColumnType(table, (nCol - nFirstCol), headCell);
				}
			}
		}
		else
		{
			for (int nCol = 0; (nCol < nColCount); nCol++)
			{
				table.Columns.Add();
				table.Columns[nCol].DataType = typeof(string);
			}
		}
		for (int nRow = nFirstRow; (nRow < (nFirstRow + nRowCount)); nRow++)
		{
			// The row can be added before it is filled because DataRow is a reference. A row whose
			// track is null stays in the table with every field DBNull.
			DataRow row = table.NewRow();
			table.Rows.Add(row);
			Track track = this.GetCellStore().GetTrack(nRow, true, false);
			if ((track == null))
			{
				continue;
			}
			for (int nCol = nFirstCol; (nCol < (nFirstCol + nColCount)); nCol++)
			{
				Cell3 cell = track.FindAt(nCol);
				if ((cell == null))
				{
					continue;
				}
				int nIndex = (nCol - nFirstCol);
				switch (cell.ValueType())
				{
					case CellType2.Bool:
						row[nIndex] = cell.ResolveBool();
						break;
					case CellType2.DateTime:
						// The conversion follows the column type set from the first row, not this
						// cell's own type, so a date under a text cell in the first row is stored
						// as its display text.
						if ((table.Columns[nIndex].DataType == typeof(System.DateTime)))
						{
							row[nIndex] = cell.AsDateTime();
						}
						else
						{
							row[nIndex] = cell.GetDisplayText();
						}
						break;
					case CellType2.Error:
					case CellType2.Text:
					case CellType2.RichText:
						{
							string text = cell.GetDisplayText();
							// Null or empty text is skipped, so the field stays DBNull rather than
							// "".
							if (((text != null) && (text != "")))
							{
								row[nIndex] = text;
							}
						}
						break;
					case CellType2.Empty:
						break;
					case CellType2.Number:
						if ((table.Columns[nIndex].DataType == typeof(double)))
						{
							row[nIndex] = cell.ConvertToDouble();
						}
						else if ((table.Columns[nIndex].DataType == typeof(int)))
						{
							row[nIndex] = cell.ConvertToInt();
						}
						else if ((table.Columns[nIndex].DataType == typeof(string)))
						{
							// ToString uses the current culture, so 1.5 may become "1,5".
							double number = cell.ConvertToDouble();
							row[nIndex] = number.ToString();
						}
						else
						{
							row[nIndex] = cell.AsDateTime();
						}
						break;
				}
			}
		}
		return table;
	}
	public System.Data.DataTable BuildTable(int nFirstRow, int nFirstCol, int nRowCount, int nColCount, bool bFormatted, bool bREFStyle)
	{
		// The bREFStyle path goes to CreateTable before any argument check. From here on bREFStyle
		// is always false, so PopulateTable below always takes its transposed branch.
		if (bREFStyle)
		{
			return this.CreateTable(nFirstRow, nFirstCol, nRowCount, nColCount, bFormatted);
		}
		if ((nRowCount == 0))
		{
			throw new System.ArgumentException("");
		}
		if ((nColCount == 0))
		{
			throw new System.ArgumentException("");
		}
		SpreadsheetUtilities.ValidateRangeBounds(nFirstRow, nFirstCol, ((nFirstRow + nRowCount) - 1), ((nFirstCol + nColCount) - 1));
		System.Data.DataTable table = new System.Data.DataTable();
		if ((!bFormatted))
		{
			table = new System.Data.DataTable();
			this.PopulateTable(table, nFirstRow, nFirstCol, nRowCount, nColCount, bREFStyle);
			return table;
		}
		// When the first column is 16383, the table gets one column per sheet row, named from that
		// column's cell text, and no data rows.
		if ((nFirstCol == 16383))
		{
			table = new System.Data.DataTable();
			for (int nRow = nFirstRow; (nRow < (nFirstRow + nRowCount)); nRow++)
			{
				DataColumn dataColumn = table.Columns.Add();
				Cell3 name = this.GetCellAtWithFlag(nRow, nFirstCol, false);
				dataColumn.ColumnName = name.GetDisplayText();
			}
			return table;
		}
		// In formatted mode the leftmost column gives the names and the rest give the data. For
		// example, with rows 2–4 and columns 5–8, PopulateTable reads columns 6–8 into three
		// DataRows under three DataColumns (one for each of sheet rows 2, 3 and 4), and the loop
		// then names those columns from cells (2,5), (3,5) and (4,5). Two identical display texts
		// would throw DuplicateNameException when the name is assigned.
		this.PopulateTable(table, nFirstRow, (nFirstCol + 1), nRowCount, (nColCount - 1), bREFStyle);
		int nColumn = 0;
		for (int nRow = nFirstRow; (nRow < (nFirstRow + nRowCount)); nRow++)
		{
			DataColumn dataColumn = table.Columns[nColumn];
			Cell3 name = this.GetCellAtWithFlag(nRow, nFirstCol, false);
			dataColumn.ColumnName = name.GetDisplayText();
			nColumn++;
		}
		return table;
	}
	private void SetColumnType(System.Data.DataTable table, int nCTIndex, Cell3 rec)
	{
		SheetShape shape = rec.GetRoot();
		// Error and RichText leave the default string type, and an empty cell with a numeric
		// format makes the column DateTime.
		switch (rec.ValueType())
		{
			case CellType2.Bool:
				table.Columns[nCTIndex].DataType = typeof(bool);
				break;
			case CellType2.DateTime:
				table.Columns[nCTIndex].DataType = typeof(System.DateTime);
				break;
			case CellType2.Error:
				break;
			case CellType2.Empty:
				if (shape.HasNumericFormat())
				{
					table.Columns[nCTIndex].DataType = typeof(System.DateTime);
				}
				break;
			case CellType2.Number:
				// A Number cell makes the column double or int, chosen by the runtime type of the
				// boxed Value2.
				if ((rec.Value2() is double))
				{
					table.Columns[nCTIndex].DataType = typeof(double);
				}
				else
				{
					table.Columns[nCTIndex].DataType = typeof(int);
				}
				break;
			case CellType2.Text:
				table.Columns[nCTIndex].DataType = typeof(string);
				break;
		}
	}
	/// <summary>
	/// Follows the same conversion rules as the switch in ReadRange. The column must already exist
	/// and be typed, and nDRIndex must be within table.Columns.
	/// </summary>
	private void SetCellValue(System.Data.DataTable table, DataRow row, int nDRIndex, Cell3 rec)
	{
		string text;
		switch (rec.ValueType())
		{
			case CellType2.Bool:
				row[nDRIndex] = rec.ResolveBool();
				break;
			case CellType2.DateTime:
				if ((table.Columns[nDRIndex].DataType == typeof(System.DateTime)))
				{
					row[nDRIndex] = rec.AsDateTime();
				}
				else
				{
					row[nDRIndex] = rec.GetDisplayText();
				}
				break;
			case CellType2.Error:
			case CellType2.Text:
			case CellType2.RichText:
				text = rec.GetDisplayText();
				if (((text != null) && (text != "")))
				{
					row[nDRIndex] = text;
				}
				break;
			case CellType2.Empty:
				break;
			case CellType2.Number:
				if ((table.Columns[nDRIndex].DataType == typeof(double)))
				{
					row[nDRIndex] = rec.ConvertToDouble();
				}
				else if ((table.Columns[nDRIndex].DataType == typeof(int)))
				{
					row[nDRIndex] = rec.ConvertToInt();
				}
				else if ((table.Columns[nDRIndex].DataType == typeof(string)))
				{
					double number = rec.ConvertToDouble();
					row[nDRIndex] = number.ToString();
				}
				else
				{
					row[nDRIndex] = rec.AsDateTime();
				}
				break;
		}
	}
	private void PopulateTable(System.Data.DataTable table, int nFirstRow, int nFirstCol, int nRowCount, int nColCount, bool bREFStyle)
	{
		// This branch only adds columns, typed from the first row's track, and returns without
		// adding any rows.
		if (bREFStyle)
		{
			Track track = this.GetCellStore().GetTrack(nFirstRow, true, false);
			for (int nCol = nFirstCol; (nCol < (nFirstCol + nColCount)); nCol++)
			{
				table.Columns.Add();
				if ((track == null))
				{
					continue;
				}
				Cell3 rec = track.FindAt(nFirstCol);
				if ((rec != null))
				{
					this.SetColumnType(table, (nCol - nFirstCol), rec);
				}
			}
			return;
		}
		// Adds one DataColumn per sheet row at index nRow - nFirstRow, typed from the cell that
		// FindAt(nRow) returns on that row's track.
		for (int nRow = nFirstRow; (nRow < (nFirstRow + nRowCount)); nRow++)
		{
			table.Columns.Add();
			Track rowTrack = this.GetCellStore().GetTrack(nRow, true, false);
			if ((rowTrack == null))
			{
				continue;
			}
			Cell3 name = rowTrack.FindAt(nRow);
			if ((name != null))
			{
				this.SetColumnType(table, (nRow - nFirstRow), name);
			}
		}
		// Each sheet column becomes one DataRow, filled across all sheet rows of the range and
		// then added. Cells that GetCell does not return stay DBNull.
		for (int nCol = nFirstCol; (nCol < (nFirstCol + nColCount)); nCol++)
		{
			DataRow dRow = table.NewRow();
			for (int nRow = nFirstRow; (nRow < (nFirstRow + nRowCount)); nRow++)
			{
				Cell3 cell = this.cellBlocks.GetCell(nRow, nCol, true, false, false);
				if ((cell != null))
				{
					this.SetCellValue(table, dRow, (nRow - nFirstRow), cell);
				}
			}
			table.Rows.Add(dRow);
		}
	}
}
