/*
 * Finds cells in a WorkbookContext by their current value and rewrites them, returning how many
 * matched. Every public method walks the same nesting: each index below workbook.Count, the
 * CellRunList from rgm(i).jvi().Cells(), each Track in it and each Cell from GetEvent, filtering
 * on ValueKind2 and the value. Replace methods overwrite the matching cell only. Range writers and
 * ReplaceFromTable treat a text cell equal to a marker as an anchor and also fill neighbouring
 * cells, fetched through the Allocator's GetCellFlagged. The WriteOptions held here affect only
 * ReplaceTextValues.
 */
using System;
using System.Text;

internal class TableValueWriter
{
	private WorkbookContext workbook;

	private WriteOptions options;

	/// <summary>
	/// Uses a fresh WriteOptions with apnz(true) set; the second constructor takes the caller's
	/// options as they are.
	/// </summary>
	internal TableValueWriter(WorkbookContext workbook)
	{
		this.workbook = workbook;
		options = new WriteOptions();
		options.apnz(true);
	}

	internal TableValueWriter(WorkbookContext workbook, WriteOptions options)
	{
		this.workbook = workbook;
		this.options = options;
	}

	/// <summary>
	/// Only Boolean cells are compared, so a numeric 1 or 0 never matches true or false; the count
	/// is the number of cells rewritten.
	/// </summary>
	internal int ReplaceObjectValues(bool oldValue, object newValue)
	{
		int num = 0;
		for (int i = 0; i < workbook.Count; i++)
		{
			CellRunList runs = workbook.rgm(i).jvi().Cells();
			for (int j = 0; j < runs.Count; j++)
			{
				Track track = runs.BlockAt(j);
				for (int k = 0; k < track.Count(); k++)
				{
					Cell cell = track.GetEvent(k);
					if (cell.ValueKind2() == FillMode3.Boolean && cell.ToBoolean() == oldValue)
					{
						cell.SetObject(newValue);
						num++;
					}
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Integer and Number cells are both compared through ToInt32Checked, so a Number cell matches
	/// only when that conversion equals oldValue.
	/// </summary>
	internal int ReplaceIntegerValues(int oldValue, object newValue)
	{
		int num = 0;
		for (int i = 0; i < workbook.Count; i++)
		{
			CellRunList runs = workbook.rgm(i).jvi().Cells();
			for (int j = 0; j < runs.Count; j++)
			{
				Track track = runs.BlockAt(j);
				for (int k = 0; k < track.Count(); k++)
				{
					Cell cell = track.GetEvent(k);
					FillMode3 kind = cell.ValueKind2();
					switch (kind)
					{
					case FillMode3.Integer:
					case FillMode3.Number:
						if (cell.ToInt32Checked() == oldValue)
						{
							num++;
							cell.SetObject(newValue);
						}
						break;
					}
				}
			}
		}
		return num;
	}

	internal int ReplaceTextValues(string oldText, string newText)
	{
		int num = 0;
		// When apob() is false, matching ignores case: oldText is upper-cased once here and each
		// cell's text is upper-cased before comparing.
		if (!options.apob())
		{
			oldText = oldText.ToUpper();
		}
		for (int i = 0; i < workbook.Count; i++)
		{
			CellRunList runs = workbook.rgm(i).jvi().Cells();
			for (int j = 0; j < runs.Count; j++)
			{
				Track track = runs.BlockAt(j);
				for (int k = 0; k < track.Count(); k++)
				{
					Cell cell = track.GetEvent(k);
					if (cell.ValueKind2() != FillMode3.String)
					{
						continue;
					}
					string text = cell.DisplayText();
					// apoa() true means the whole cell text must equal oldText and is replaced by
					// newText; false means every occurrence inside the text is replaced.
					if (options.apoa())
					{
						if (options.apob())
						{
							if (text == oldText)
							{
								cell.ParseAndSetText(newText);
								num++;
							}
						}
						else if (text.ToUpper() == oldText)
						{
							cell.ParseAndSetText(newText);
							num++;
						}
					}
					else if (options.apob())
					{
						// An empty oldText never matches in substring mode, whereas in whole-text
						// mode it matches a cell whose text is empty.
						if (oldText.Length != 0 && text.IndexOf(oldText) != -1)
						{
							cell.ParseAndSetText(text.Replace(oldText, newText));
							num++;
						}
					}
					else
					{
						// Positions are found in the upper-cased copy but the unchanged pieces are
						// cut from the original text, so the untouched parts keep their case.
						// Example: text "aXbx", oldText "X", newText "-" gives matches at 1 and 3
						// and builds "a-b-".
						string upperText = text.ToUpper();
						if (oldText.Length == 0 || upperText.IndexOf(oldText) == -1)
						{
							continue;
						}
						StringBuilder stringBuilder = new StringBuilder();
						int startIndex = 0;
						int index = upperText.IndexOf(oldText, startIndex);
						while (index != -1)
						{
							stringBuilder.Append(text.Substring(startIndex, index - startIndex));
							stringBuilder.Append(newText);
							startIndex = index + oldText.Length;
							index = upperText.IndexOf(oldText, startIndex);
						}
						stringBuilder.Append(text.Substring(startIndex));
						// A cell is counted once however many occurrences it had.
						num++;
						cell.ParseAndSetText(stringBuilder.ToString());
					}
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Comparison here and in ReplaceTextWithDouble is exact and case-sensitive, whatever the
	/// options say.
	/// </summary>
	internal int ReplaceTextWithInteger(string oldText, int newValue)
	{
		int num = 0;
		for (int i = 0; i < workbook.Count; i++)
		{
			CellRunList runs = workbook.rgm(i).jvi().Cells();
			for (int j = 0; j < runs.Count; j++)
			{
				Track track = runs.BlockAt(j);
				for (int k = 0; k < track.Count(); k++)
				{
					Cell cell = track.GetEvent(k);
					if (cell.ValueKind2() == FillMode3.String && cell.DisplayText() == oldText)
					{
						num++;
						cell.SetInteger(newValue);
					}
				}
			}
		}
		return num;
	}

	internal int ReplaceTextWithDouble(string oldText, double newValue)
	{
		int num = 0;
		for (int i = 0; i < workbook.Count; i++)
		{
			CellRunList runs = workbook.rgm(i).jvi().Cells();
			for (int j = 0; j < runs.Count; j++)
			{
				Track track = runs.BlockAt(j);
				for (int k = 0; k < track.Count(); k++)
				{
					Cell cell = track.GetEvent(k);
					if (cell.ValueKind2() == FillMode3.String && cell.DisplayText() == oldText)
					{
						num++;
						cell.SetNumber(newValue);
					}
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Each marker cell receives values[0] and the remaining values go into the cells below it
	/// (vertical) or to its right. Example: marker at row 5, column 2, three values, vertical: rows
	/// 6 and 7 of column 2 get values[1] and values[2]. An empty array throws
	/// IndexOutOfRangeException at the first marker.
	/// </summary>
	public int WriteDoubleRange(string marker, double[] values, bool vertical)
	{
		int num = 0;
		for (int i = 0; i < workbook.Count; i++)
		{
			CellRunList runs = workbook.rgm(i).jvi().Cells();
			Allocator allocator = workbook.rgm(i).jvi();
			for (int j = 0; j < runs.Count; j++)
			{
				Track track = runs.BlockAt(j);
				for (int k = 0; k < track.Count(); k++)
				{
					Cell cell = track.GetEvent(k);
					if (cell.ValueKind2() != FillMode3.String || cell.DisplayText() != marker)
					{
						continue;
					}
					num++;
					cell.SetNumber(values[0]);
					// The marker cell's state is copied onto each filled cell whose GetState
					// returns -1; cells that already have a state keep it.
					int state = cell.GetState();
					if (vertical)
					{
						int firstRow = cell.Row() + 1;
						int column = cell.Column();
						for (int row = firstRow; row < firstRow + values.Length - 1; row++)
						{
							// Rows past 16384 are skipped one by one rather than ending the loop,
							// so the remaining values are simply not written.
							if (row > 16384)
							{
								continue;
							}
							cell = allocator.GetCellFlagged(row, column, false);
							cell.SetNumber(values[row - firstRow + 1]);
							if (cell.GetState() == -1)
							{
								cell.SetState(state);
							}
						}
					}
					else
					{
						int row = cell.Row();
						// A marker in column 255 or later gets only values[0]; nothing spills to
						// its right.
						if (cell.Column() >= 255)
						{
							continue;
						}
						// The byte cast truncates the column, but the check above keeps Column()+1
						// at or below 255, so the value is unchanged.
						int firstColumn = (byte)(cell.Column() + 1);
						for (int column = firstColumn; column < firstColumn + values.Length - 1; column++)
						{
							if (column > 255)
							{
								continue;
							}
							cell = allocator.GetCellFlagged(row, column, false);
							cell.SetNumber(values[column - firstColumn + 1]);
							if (cell.GetState() == -1)
							{
								cell.SetState(state);
							}
						}
					}
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Same layout as WriteDoubleRange, writing through SetInteger.
	/// </summary>
	public int WriteIntegerRange(string marker, int[] values, bool vertical)
	{
		int num = 0;
		for (int i = 0; i < workbook.Count; i++)
		{
			CellRunList runs = workbook.rgm(i).jvi().Cells();
			Allocator allocator = workbook.rgm(i).jvi();
			for (int j = 0; j < runs.Count; j++)
			{
				Track track = runs.BlockAt(j);
				for (int k = 0; k < track.Count(); k++)
				{
					Cell cell = track.GetEvent(k);
					if (cell.ValueKind2() != FillMode3.String || cell.DisplayText() != marker)
					{
						continue;
					}
					num++;
					cell.SetInteger(values[0]);
					int state = cell.GetState();
					if (vertical)
					{
						int firstRow = cell.Row() + 1;
						int column = cell.Column();
						for (int row = firstRow; row < firstRow + values.Length - 1; row++)
						{
							if (row > 16384)
							{
								continue;
							}
							cell = allocator.GetCellFlagged(row, column, false);
							cell.SetInteger(values[row - firstRow + 1]);
							if (cell.GetState() == -1)
							{
								cell.SetState(state);
							}
						}
					}
					else
					{
						int row = cell.Row();
						if (cell.Column() >= 255)
						{
							continue;
						}
						int firstColumn = (byte)(cell.Column() + 1);
						for (int column = firstColumn; column < firstColumn + values.Length - 1; column++)
						{
							if (column > 255)
							{
								continue;
							}
							cell = allocator.GetCellFlagged(row, column, false);
							cell.SetInteger(values[column - firstColumn + 1]);
							if (cell.GetState() == -1)
							{
								cell.SetState(state);
							}
						}
					}
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Same layout as WriteDoubleRange, writing text through ParseAndSetText.
	/// </summary>
	internal int WriteTextRange(string marker, string[] values, bool vertical)
	{
		int num = 0;
		for (int i = 0; i < workbook.Count; i++)
		{
			CellRunList runs = workbook.rgm(i).jvi().Cells();
			Allocator allocator = workbook.rgm(i).jvi();
			for (int j = 0; j < runs.Count; j++)
			{
				Track track = runs.BlockAt(j);
				for (int k = 0; k < track.Count(); k++)
				{
					Cell cell = track.GetEvent(k);
					if (cell.ValueKind2() != FillMode3.String || cell.DisplayText() != marker)
					{
						continue;
					}
					// The marker is counted before the null check, but a null entry returns 0 at
					// once. Cells already written keep their new text and later markers are not
					// visited.
					num++;
					if (values[0] == null)
					{
						return 0;
					}
					cell.ParseAndSetText(values[0]);
					int state = cell.GetState();
					if (vertical)
					{
						int firstRow = cell.Row() + 1;
						int column = cell.Column();
						for (int row = firstRow; row < firstRow + values.Length - 1; row++)
						{
							if (row > 16384)
							{
								continue;
							}
							cell = allocator.GetCellFlagged(row, column, false);
							if (values[row - firstRow + 1] == null)
							{
								return 0;
							}
							cell.ParseAndSetText(values[row - firstRow + 1]);
							if (cell.GetState() == -1)
							{
								cell.SetState(state);
							}
						}
					}
					else
					{
						int row = cell.Row();
						if (cell.Column() >= 255)
						{
							continue;
						}
						int firstColumn = (byte)(cell.Column() + 1);
						for (int column = firstColumn; column < firstColumn + values.Length - 1; column++)
						{
							if (column > 255)
							{
								continue;
							}
							cell = allocator.GetCellFlagged(row, column, false);
							if (values[column - firstColumn + 1] == null)
							{
								return 0;
							}
							cell.ParseAndSetText(values[column - firstColumn + 1]);
							if (cell.GetState() == -1)
							{
								cell.SetState(state);
							}
						}
					}
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Each matching marker becomes the top-left corner of an imported copy of the table. The
	/// marker text stays only if the first column of the first row is null.
	/// </summary>
	internal int ReplaceFromTable(string marker, System.Data.DataTable table)
	{
		int num = 0;
		for (int i = 0; i < workbook.Count; i++)
		{
			CellRunList runs = workbook.rgm(i).jvi().Cells();
			for (int j = 0; j < runs.Count; j++)
			{
				Track track = runs.BlockAt(j);
				for (int k = 0; k < track.Count(); k++)
				{
					Cell cell = track.GetEvent(k);
					if (cell.ValueKind2() == FillMode3.String && cell.DisplayText() == marker)
					{
						ImportTable(cell, table);
						num++;
					}
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Rows and columns are clipped to fit the grid. Example: anchor row 65530 with 10 rows gives
	/// rowCount 5, and an anchor in column 250 with 8 columns gives columnCount 5. Null fields
	/// leave their target cell untouched.
	/// </summary>
	private void ImportTable(Cell anchor, System.Data.DataTable table)
	{
		int firstRow = anchor.Row();
		int firstColumn = anchor.Column();
		int rowCount;
		if (table.Rows.Count + firstRow > 65535)
		{
			rowCount = 65535 - firstRow;
		}
		else
		{
			rowCount = table.Rows.Count;
		}
		int columnCount;
		if (table.Columns.Count + firstColumn > 255)
		{
			columnCount = 255 - firstColumn;
		}
		else
		{
			columnCount = table.Columns.Count;
		}
		Allocator allocator = anchor.Context();
		for (int i = 0; i < rowCount; i++)
		{
			System.Data.DataRow dataRow = table.Rows[i];
			for (int j = 0; j < columnCount; j++)
			{
				System.Data.DataColumn dataColumn = table.Columns[j];
				if (dataRow.IsNull(dataColumn))
				{
					continue;
				}
				// Cells are fetched only for non-null fields, so null fields do not go through
				// GetCellFlagged.
				Cell cell = allocator.GetCellFlagged(firstRow + i, firstColumn + j, false);
				object value = dataRow[dataColumn];
				switch (Type.GetTypeCode(value.GetType()))
				{
				case TypeCode.Empty:
				case TypeCode.DBNull:
					break;
				case TypeCode.Boolean:
					cell.SetBoolean((bool)value);
					break;
				case TypeCode.Char:
					cell.SetInteger((char)value);
					break;
				case TypeCode.SByte:
					cell.SetInteger((sbyte)value);
					break;
				case TypeCode.Byte:
					cell.SetInteger((byte)value);
					break;
				case TypeCode.Int16:
					cell.SetInteger((short)value);
					break;
				case TypeCode.UInt16:
					cell.SetInteger((ushort)value);
					break;
				case TypeCode.Int32:
					cell.SetInteger((int)value);
					break;
				case TypeCode.UInt32:
					// Integer types are stored through SetInteger only up to 536870911. Larger
					// values, and Int64 values below int.MinValue, are stored as doubles through
					// SetNumber.
					if ((uint)value <= 536870911u)
					{
						cell.SetInteger((int)(uint)value);
					}
					else
					{
						cell.SetNumber((uint)value);
					}
					break;
				case TypeCode.Int64:
					if ((long)value >= int.MinValue && (long)value <= 536870911L)
					{
						cell.SetInteger((int)(long)value);
					}
					else
					{
						cell.SetNumber((long)value);
					}
					break;
				case TypeCode.UInt64:
					if ((ulong)value <= 536870911ul)
					{
						cell.SetInteger((int)(ulong)value);
					}
					else
					{
						cell.SetNumber((ulong)value);
					}
					break;
				case TypeCode.Single:
					cell.SetNumber((float)value);
					break;
				case TypeCode.Double:
					cell.SetNumber((double)value);
					break;
				case TypeCode.Decimal:
					// The conversion to double can round decimals that have more significant
					// digits than a double holds.
					cell.SetNumber((double)(decimal)value);
					break;
				case TypeCode.DateTime:
				{
					cell.SetDateTime((DateTime)value);
					// After storing the date, a CellFormat7 from CreateCellRange gets
					// OutlineLevel(14) and is passed back through CompareKey.
					CellFormat7 format = cell.CreateCellRange();
					format.OutlineLevel(14);
					cell.CompareKey(format);
					break;
				}
				case TypeCode.String:
					cell.ParseAndSetText((string)value);
					break;
				default:
					// Types with no case of their own are written as their ToString() text.
					cell.ParseAndSetText(value.ToString());
					break;
				}
			}
		}
	}
}
