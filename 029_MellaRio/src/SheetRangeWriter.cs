/*
 * Copies records from a named, forward-read source into a sheet, one row per record, starting at a
 * given row and column. TryLoadIndexTable first settles which source fields feed consecutive
 * columns and clamps that list to the sheet's last column. WriteCellRange then reads records one
 * by one and builds row blocks in a run list, which it hands to the cell store in a single replace
 * call. WriteCellValue fills each cell and, for dates, picks a format, using a per-call cache
 * keyed by style index.
 */
using System;
using System.Collections;

internal partial class SheetRangeWriter
{
	/// <summary>
	/// The column count comes from Codes if set, else LastIndex, else all names when LastIndex is
	/// negative. It is written back to LastIndex, and Codes is trimmed or built to match, so
	/// callers read both from parameters afterwards. Null names throw; no names or a zero count
	/// return false.
	/// </summary>
	public static bool TryLoadIndexTable(INamedCollection source, int firstColumn, ParameterSet parameters)
	{
		string[] names = source.GetNames();
		if (names == null)
			throw new CriteriaException(StatusCode.InvalidData, "");
		if (names.Length == 0)
			return false;

		int count = parameters.LastIndex;
		if (parameters.Codes != null)
			count = parameters.Codes.Length;
		else if (count < 0)
			count = names.Length;
		if (count == 0)
			return false;
		// Keeps the last column at index 16383: with firstColumn 16380 and count 10, count becomes
		// 16383 - 16380 + 1 = 4.
		if (firstColumn + count > 16383)
			count = 16383 - firstColumn + 1;
		parameters.LastIndex = count;

		if (parameters.Codes == null)
		{
			// Without codes, column i maps to field i.
			parameters.Codes = new int[count];
			for (int i = 0; i < count; i++)
				parameters.Codes[i] = i;
		}
		else if (count < parameters.Codes.Length)
		{
			// Codes is only shortened here, never lengthened.
			int[] codes = new int[count];
			for (int i = 0; i < count; i++)
				codes[i] = parameters.Codes[i];
			parameters.Codes = codes;
		}
		return true;
	}

	/// <summary>
	/// Returns the number of rows written, counting the header row when IsLocked is set, or 0 when
	/// TryLoadIndexTable finds no columns.
	/// </summary>
	internal static int WriteCellRange(INamedCollection source, Allocator sheet, int row, int column, ParameterSet parameters)
	{
		sheet.Cells().ResetCursor();
		sheet.Context().GetCalculator().Invalidate();
		SpreadsheetUtilities.ValidateCellCoordinates(row, column);
		if (parameters == null)
			parameters = new ParameterSet();
		if (!TryLoadIndexTable(source, column, parameters))
			return 0;

		int[] codes = parameters.Codes;
		// FirstIndex limits the rows; when it is negative, the source's own count is used.
		int rowCount = parameters.FirstIndex;
		if (rowCount < 0)
			rowCount = source.Count();
		bool keepExisting = parameters.IsVisible;
		CellRunList runs;
		// A negative source count bounds the rows only by the sheet's last row index, 1048575, and
		// starts the run list at 64 blocks.
		if (rowCount <= -1)
		{
			rowCount = 1048575 - row + 1;
			runs = new CellRunList(sheet, sheet.RowHeight, 64);
		}
		else
		{
			// The header row uses up one of the counted rows.
			if (parameters.IsLocked)
				rowCount++;
			// Clamps to the last row: starting at row 1048570 with 10 rows gives 1048575 - 1048570
			// + 1 = 6.
			if (row + rowCount > 1048575)
				rowCount = 1048575 - row + 1;
			runs = new CellRunList(sheet, sheet.RowHeight, rowCount);
		}

		Track track = null;
		int written = 0;
		Hashtable formatCache = new Hashtable();
		int columnCount = parameters.LastIndex;
		Cell cell;
		object value;
		bool isEmpty;
		object defaultValue;

		if (keepExisting)
		{
			// On this path, the existing block at the start row becomes a template for every new
			// row. Cells left or right of the target columns are copied onto each row as column
			// and CompareResult pairs.
			track = sheet.Cells().FindOrInsertBlock(row, true, false);
			int[][] leading = null;
			int[][] trailing = null;
			int extra = 0;
			Hashtable styles = new Hashtable();
			// Inclusive last target column: column 3 with 4 columns gives 6.
			int lastColumn = column + columnCount - 1;
			if (track != null)
			{
				ArrayList before = new ArrayList();
				ArrayList after = new ArrayList();
				for (int i = 0; i < track.Count(); i++)
				{
					Cell existing = track.GetEvent(i);
					if (existing.Column() < column)
						before.Add(new int[] { existing.Column(), existing.CompareResult });
					else if (existing.Column() <= lastColumn)
						styles[existing.Column] = existing.CompareResult;
					else
						after.Add(new int[] { existing.Column(), existing.CompareResult });
				}
				if (before.Count > 0)
				{
					leading = new int[before.Count][];
					for (int i = 0; i < before.Count; i++)
						leading[i] = (int[])before[i];
					extra += before.Count;
				}
				if (after.Count > 0)
				{
					trailing = new int[after.Count][];
					for (int i = 0; i < after.Count; i++)
						trailing[i] = (int[])after[i];
					extra += after.Count;
				}
			}

			// template holds the original block, because track is reused for the new blocks below.
			Track template = track;
			int currentRow = row;
			written = 0;
			if (parameters.IsLocked)
			{
				// Room for the target columns plus the carried-over outside cells.
				track = runs.AppendNewBlock(row, columnCount + extra);
				if (template != null)
					track.CopyStyleFrom(template);
				if (leading != null)
				{
					for (int i = 0; i < leading.Length; i++)
					{
						cell = track.AddNewEvent(leading[i][0]);
						cell.CompareResult = leading[i][1];
					}
				}
				// The header row writes field names through the same codes mapping as the data
				// rows.
				string[] names = source.GetNames();
				for (int i = 0; i < codes.Length; i++)
				{
					cell = track.InsertEvent(column + i, false, false);
					object headerStyle = styles[column + i];
					if (headerStyle != null)
						cell.CompareResult = (int)headerStyle;
					cell.ParseAndSetText(names[codes[i]]);
				}
				if (trailing != null)
				{
					for (int i = 0; i < trailing.Length; i++)
					{
						cell = track.AddNewEvent(trailing[i][0]);
						cell.CompareResult = trailing[i][1];
					}
				}
				written++;
				currentRow++;
			}

			// Each record becomes a fresh block: leading cells, then target columns, then trailing
			// cells.
			while (source.Read())
			{
				if (rowCount == -1)
				{
					if (currentRow > 1048575)
						break;
				}
				else if (written >= rowCount)
				{
					break;
				}

				written++;
				track = runs.AppendNewBlock(currentRow, columnCount + extra);
				if (template != null)
					track.CopyStyleFrom(template);
				if (leading != null)
				{
					for (int i = 0; i < leading.Length; i++)
					{
						cell = track.AddNewEvent(leading[i][0]);
						cell.CompareResult = leading[i][1];
					}
				}
				for (int i = 0; i < columnCount; i++)
				{
					value = source.GetValue(codes[i]);
					isEmpty = IsEmptyValue(value);
					object style = styles[column + i];
					defaultValue = parameters.GetValue(i);
					// A cell is created only when it has a value, a carried style or a default, so
					// blank source fields add no cells.
					if (!isEmpty || style != null || defaultValue != null)
					{
						cell = track.AddNewEvent(column + i);
						if (style != null)
							cell.CompareResult = (int)style;
						WriteCellValue(cell, value, isEmpty, defaultValue, parameters, i, formatCache);
					}
				}
				if (trailing != null)
				{
					for (int i = 0; i < trailing.Length; i++)
					{
						cell = track.AddNewEvent(trailing[i][0]);
						cell.CompareResult = trailing[i][1];
					}
				}
				currentRow++;
			}

			// Formula and name updates are switched off for this row change before the new runs
			// replace the sheet's blocks.
			if (runs.Count > 0)
			{
				ChangeContext change = new ChangeContext();
				change.UpdateFormulas = false;
				change.UpdateNames = false;
				sheet.PublishRowChange(row, runs.Count, change);
				sheet.Cells().ReplaceRunsFrom(-1, -1, 0, runs);
			}
			return written;
		}
		else
		{
			// Counts cells in existing blocks that are reused, for the final replace call.
			int replacedCount = 0;
			if (parameters.IsLocked)
			{
				string[] names = source.GetNames();
				// Here the header goes straight into the sheet's block, not into runs, and the
				// data then starts one row lower.
				track = sheet.Cells().FindOrInsertBlock(row, false, false);
				for (int i = 0; i < codes.Length; i++)
				{
					cell = track.InsertEvent(column + i, false, true);
					cell.ParseAndSetText(names[codes[i]]);
				}
				row++;
				written = 1;
			}

			int currentRow = row;
			int blockIndex;
			// firstBlock marks the first block of the range that runs will replace.
			sheet.Cells().TryFindBlock(currentRow, out blockIndex);
			int firstBlock = blockIndex;
			while (source.Read())
			{
				if (rowCount == -1)
				{
					if (currentRow > 1048575)
						break;
				}
				else if (written >= rowCount)
				{
					break;
				}

				written++;
				bool isNew = false;
				// Past the last stored block, every remaining row gets a new block.
				if (blockIndex == -1 || blockIndex >= sheet.Cells().Count)
				{
					track = runs.AppendNewBlock(currentRow, columnCount);
					isNew = true;
				}
				else
				{
					track = sheet.Cells().BlockAt(blockIndex);
					// An existing block is reused only if it belongs to exactly this row.
					// Otherwise a new block is added and blockIndex stays put, so the next row
					// checks the same block again.
					if (track.channel != currentRow)
					{
						track = runs.AppendNewBlock(currentRow, columnCount);
						isNew = true;
					}
					else
					{
						replacedCount += track.Count();
						blockIndex++;
						track = runs.AppendBlock(track);
					}
				}

				if (isNew)
				{
					for (int i = 0; i < columnCount; i++)
					{
						value = source.GetValue(codes[i]);
						isEmpty = IsEmptyValue(value);
						defaultValue = parameters.GetValue(i);
						if (!isEmpty || defaultValue != null)
						{
							cell = track.AddNewEvent(column + i);
							WriteCellValue(cell, value, isEmpty, defaultValue, parameters, i, formatCache);
						}
					}
				}
				else
				{
					for (int i = 0; i < columnCount; i++)
					{
						value = source.GetValue(codes[i]);
						isEmpty = IsEmptyValue(value);
						defaultValue = parameters.GetValue(i);
						// Every target column goes through InsertEvent, passing whether both the
						// value and the default are missing, so existing cells are reached even
						// for blank fields.
						cell = track.InsertEvent(column + i, isEmpty && defaultValue == null, false);
						WriteCellValue(cell, value, isEmpty, defaultValue, parameters, i, formatCache);
					}
				}
				currentRow++;
			}

			if (runs.Count > 0)
				sheet.Cells().ReplaceRunsFrom(firstBlock, blockIndex - 1, replacedCount, runs);
			return written;
		}
	}

	/// <summary>
	/// Null and DBNull count as empty; any other value, including an empty string, does not.
	/// </summary>
	internal static bool IsEmptyValue(object value)
	{
		if (value == null)
			return true;
		switch (Type.GetTypeCode(value.GetType()))
		{
			case TypeCode.Empty:
			case TypeCode.DBNull:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Empty values take the column default; strings go through SetText when IsEnabled is set;
	/// anything else is stored as an object. A per-column label overrides all formatting. Otherwise
	/// only date values get a format: the shared Label if given, else format 14 when the cell's
	/// style has none.
	/// </summary>
	internal static void WriteCellValue(Cell cell, object value, bool isEmpty, object defaultValue, ParameterSet parameters, int index, Hashtable formatCache)
	{
		if (cell == null)
			return;

		if (isEmpty)
			cell.SetObject(defaultValue);
		else if (parameters.IsEnabled && value is string)
			cell.SetText((string)value, true);
		else
			cell.SetObject(value);

		if (parameters.Labels != null && index < parameters.Labels.Length && parameters.Labels[index] != null && parameters.Labels[index] != "")
		{
			CellFormat7 columnFormat = cell.CreateCellRange();
			columnFormat.Name2(parameters.Labels[index]);
			cell.CompareKey(columnFormat);
			return;
		}

		if (!DateTimeHelper.IsDateTime(value))
			return;

		if (parameters.Label != null && parameters.Label != "")
		{
			CellFormat7 labelFormat = cell.CreateCellRange();
			labelFormat.Name2(parameters.Label);
			cell.CompareKey(labelFormat);
			return;
		}

		int styleIndex = cell.ComputeIndex();
		bool hasNumberFormat;
		if (formatCache[styleIndex] == null)
		{
			WorkbookContext context = cell.Context().Context();
			CellFormat7 style;
			// Indexes from 0 through Count read that format; any other index falls back to format
			// 15.
			if (styleIndex >= 0 && styleIndex <= context.Formats().Count)
				style = context.Formats().GetFormat(styleIndex);
			else
				style = context.Formats().GetFormat(15);

			// A style counts as formatted when OutlineLevel is nonzero or Name is non-empty. The
			// answer is cached so each style index is checked once per WriteCellRange call.
			if (style.OutlineLevel() != 0)
				hasNumberFormat = true;
			else if (style.Name() == null)
				hasNumberFormat = false;
			else
				hasNumberFormat = style.Name() != "";
			formatCache[styleIndex] = hasNumberFormat;
		}
		else
		{
			hasNumberFormat = (bool)formatCache[styleIndex];
		}

		if (!hasNumberFormat)
		{
			CellFormat7 dateFormat = cell.CreateCellRange();
			dateFormat.OutlineLevel(14);
			cell.CompareKey(dateFormat);
		}
	}
}
