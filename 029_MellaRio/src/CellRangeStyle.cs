/*
 * Holds a rectangular sheet range together with a collection of per-column entries, and uses them
 * to hide worksheet rows. The range is stored as a cell-name address string plus a CellRange7 that
 * is kept in step with it by ParseAddress, SetBounds, LoadFromReference and the shift methods. The
 * public setters each change one entry, addressed by its offset from the left column, and set
 * Modified. RefreshLayout then walks the writer's rows below the top row, hides rows that fail an
 * entry's test or fall outside a top/bottom count, and clears Modified. ShiftRange and ResizeRange
 * move or drop the range when columns or rows are inserted or deleted.
 */
using System;
using System.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellRangeStyle
{
	/// <summary>
	/// Sheet whose data writer supplies the row tracks, the cell grid and the row-hiding calls used
	/// here.
	/// </summary>
	private SheetContext m_sheet;

	/// <summary>
	/// Source object for ResolvedBounds and HasStyleRecord; its runtime type (CellContext,
	/// Worksheet3 or neither) decides where the row bounds come from.
	/// </summary>
	private object m_value;

	internal GridSorter FormatHelper;

	/// <summary>
	/// In this class StartRow is the top row, StartColumn the bottom row, EndRow the left column
	/// and EndColumn the right column, as ParseAddress and SetBounds assign them.
	/// </summary>
	private CellRange7 m_range;

	private string m_rangeString;

	/// <summary>
	/// Set by every setter and by partial column deletion, and cleared at the end of RefreshLayout.
	/// </summary>
	internal bool Modified;

	/// <summary>
	/// Entries whose Depth is an offset from the left column, so column = m_range.EndRow + Depth.
	/// </summary>
	private EntryCollection2 m_formats;

	internal CellRangeStyle(SheetContext sheet, object value)
	{
		m_sheet = sheet;
		m_range = default(CellRange7);
		m_value = value;
		m_formats = new EntryCollection2(this);
	}

	internal SheetContext Sheet
	{
		get { return m_sheet; }
	}

	internal bool HasStyleRecord
	{
		get { return m_value != null && m_value is CellContext; }
	}

	/// <summary>
	/// Top row is one past the stored top, and the bottom row defaults to the writer's TotalRows; a
	/// CellContext or Worksheet3 value replaces both with its own first and last rows.
	/// </summary>
	internal CellRange7 ResolvedBounds
	{
		get
		{
			CellRange7 result = default(CellRange7);
			result.StartRow = m_range.StartRow + 1;
			result.StartColumn = m_sheet.GetDataWriter().TotalRows;
			result.EndRow = m_range.EndRow;
			result.EndColumn = m_range.EndColumn;
			if (m_value is CellContext)
			{
				CellContext context = (CellContext)m_value;
				result.StartRow = context.FirstRow() + 1;
				result.StartColumn = context.LastRow();
			}
			else if (m_value is Worksheet3)
			{
				Worksheet3 worksheet = (Worksheet3)m_value;
				result.StartRow = worksheet.FirstRow;
				result.StartColumn = worksheet.LastRow;
			}
			return result;
		}
	}

	/// <summary>
	/// Creates the GridSorter on first use and reuses it afterwards.
	/// </summary>
	internal GridSorter Helper
	{
		get
		{
			if (FormatHelper == null)
			{
				FormatHelper = new GridSorter(this);
			}
			return FormatHelper;
		}
	}

	/// <summary>
	/// The address is always copied, but the range and entries are copied only when the source has
	/// an address; otherwise this instance keeps its old range.
	/// </summary>
	internal void CopyFrom(CellRangeStyle source)
	{
		m_rangeString = source.m_rangeString;
		if (source.m_rangeString != null)
		{
			m_range = CellRange7.Clone(source.m_range);
			m_formats.MergeFrom(source.m_formats);
		}
	}

	/// <summary>
	/// Builds a single-row range: top and bottom are both row, spanning firstColumn to lastColumn.
	/// </summary>
	public void SetBounds(int row, int firstColumn, int lastColumn)
	{
		m_rangeString = DateConverter.GetCellName(row, firstColumn) + RecordTableEnumerator.b("", 15) + DateConverter.GetCellName(row, lastColumn);
		m_range.StartRow = row;
		m_range.StartColumn = row;
		m_range.EndRow = firstColumn;
		m_range.EndColumn = lastColumn;
	}

	public string Address
	{
		get { return m_rangeString; }
		// A non-empty address is parsed into m_range, which can throw RecordException; null or
		// empty clears the entries and leaves m_range as it was.
		set
		{
			m_rangeString = value;
			if (value != null && value != "")
			{
				ParseAddress();
				return;
			}
			m_formats.Clear();
		}
	}

	/// <summary>
	/// For each grid area that covers a cell of the top row, every column of the overlap except the
	/// last has its entry marked suppressed and not visible. Example: range columns 0..10 and an
	/// area over columns 2..5 mark entries 2, 3 and 4. The loop then jumps past the area.
	/// </summary>
	internal void RefreshCells()
	{
		if (m_rangeString == null || m_rangeString == "")
			return;
		int row = m_range.StartRow;
		CellBoundsList grid = m_sheet.GetDataWriter().Grid;
		for (int column = m_range.EndRow; column <= m_range.EndColumn; column++)
		{
			for (int i = 0; i < grid.Count; i++)
			{
				CellRange7 area = grid[i];
				if (row < area.StartRow || row > area.StartColumn || column < area.EndRow || column > area.EndColumn)
					continue;
				int last = area.EndColumn <= m_range.EndColumn ? area.EndColumn : m_range.EndColumn;
				int first = area.EndRow >= m_range.EndRow ? area.EndRow : m_range.EndRow;
				for (int col = first; col < last; col++)
				{
					if (m_formats == null)
					{
						m_formats = new EntryCollection2(this);
					}
					SheetCellState state = FormatList()[col - m_range.EndRow];
					state.Suppressed = true;
					state.Visible = false;
				}
				// Continues scanning after this area, so an area is handled once and other areas
				// overlapping it are not checked for these columns.
				column = area.EndColumn;
				break;
			}
		}
	}

	/// <summary>
	/// A null range leaves both the range and the address unchanged; otherwise the address is
	/// rebuilt from the top-left and bottom-right corners.
	/// </summary>
	internal void LoadFromReference(NameRecord reference)
	{
		CellRange2 range = reference.GetRange();
		if (range == null)
			return;
		m_range = range.Bounds;
		m_rangeString = DateConverter.GetCellName(m_range.StartRow, m_range.EndRow) + RecordTableEnumerator.b("", 1) + DateConverter.GetCellName(m_range.StartColumn, m_range.EndColumn);
	}

	/// <summary>
	/// Valid indexes run from 0 to right minus left, one per column of the range; the other
	/// index-checked setters below use the same test.
	/// </summary>
	public void SetCellText(int index, string text)
	{
		if (index < 0 || index > m_range.EndColumn - m_range.EndRow)
			throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 4));
		SheetCellState state = m_formats[index];
		state.AssignText(text);
		Modified = true;
	}

	public void ApplyFormat(int index, AttributeKind2 kind, int value1, int value2, int value3, int value4, int value5, int value6)
	{
		SheetCellState state = m_formats[index];
		state.SetRange(index, kind, value1, value2, value3, value4, value5, value6);
		Modified = true;
	}

	public void SetFormatSpec(int index, AttributeKind2 kind, int value1, int value2, int value3, int value4, int value5, int value6)
	{
		SheetCellState state = m_formats[index];
		state.ApplyRange(index, kind, value1, value2, value3, value4, value5, value6);
		Modified = true;
	}

	public void ApplyFormatText(int index, string text)
	{
		SheetCellState state = m_formats[index];
		state.SetText(text);
		Modified = true;
	}

	public void SetCellLabel(int index, string label)
	{
		if (index < 0 || index > m_range.EndColumn - m_range.EndRow)
			throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 2));
		SheetCellState state = m_formats[index];
		state.SetFilterText(label);
		Modified = true;
	}

	public void SetBorderFlags(int index, bool first, bool second, int value)
	{
		if (index < 0 || index > m_range.EndColumn - m_range.EndRow)
			throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 10));
		SheetCellState state = m_formats[index];
		state.SetOptions(first, second, value);
		Modified = true;
	}

	public void SetFont(int index, CellFont font)
	{
		SheetCellState state = m_formats[index];
		state.SetRecord(font);
		Modified = true;
	}

	public void SetBackColor(int index, CellsColor color)
	{
		SheetCellState state = m_formats[index];
		state.ApplyCellsColor(color);
		Modified = true;
	}

	public void SetBorderColors(int index, AlignmentCode code, CellsColor firstColor, CellsColor secondColor)
	{
		SheetCellState state = m_formats[index];
		state.ApplyCellsColorPair(code, firstColor, secondColor);
		Modified = true;
	}

	public void SetAlignment(int index, Cell5 cell, int value)
	{
		SheetCellState state = m_formats[index];
		state.SetPairValue(cell, value);
		Modified = true;
	}

	public void ClearFormat(int index)
	{
		if (index < 0 || index > m_range.EndColumn - m_range.EndRow)
			throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 5));
		SheetCellState state = m_formats[index];
		state.ActivateSheet();
		Modified = true;
	}

	public void ClearCell(int index)
	{
		if (index < 0 || index > m_range.EndColumn - m_range.EndRow)
			throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 12));
		SheetCellState state = m_formats[index];
		state.InitializeList();
		Modified = true;
	}

	public void SetCellValue(int index, ValueKind2 kind, object value)
	{
		if (value == null)
			throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 19));
		SetCellValueWithType(index, kind, value, false, ValueKind2.None, null);
		Modified = true;
	}

	/// <summary>
	/// A secondKind other than None requires a non-null secondValue; both are checked before the
	/// entry is fetched, so a rejected call changes nothing.
	/// </summary>
	public void SetCellValueWithType(int index, ValueKind2 kind, object value, bool flag, ValueKind2 secondKind, object secondValue)
	{
		if (index < 0 || index > m_range.EndColumn - m_range.EndRow)
			throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 3));
		if (secondKind != ValueKind2.None && secondValue == null)
			throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 3));
		SheetCellState state = m_formats[index];
		state.SetPairList(kind, value, flag, secondKind, secondValue);
		Modified = true;
	}

	/// <summary>
	/// Clears every entry and resets IsSelected on every track in the writer's cell store.
	/// </summary>
	public void RebuildFormats()
	{
		m_formats.Clear();
		SheetDataWriter writer = m_sheet.GetDataWriter();
		for (int i = 0; i < writer.GetCellStore().Count; i++)
		{
			Track track = writer.GetCellStore().GetTrack(i);
			if (track.IsSelected())
			{
				track.IsSelected(false);
			}
		}
	}

	/// <summary>
	/// Compares against Depth, the offset from the left column, and removes only the first match.
	/// </summary>
	public void RemoveFormat(int column)
	{
		for (int i = 0; i < m_formats.Count; i++)
		{
			SheetCellState state = m_formats.GetItem(i);
			if (state.Depth == column)
			{
				m_formats.RemoveItemAt(i);
				return;
			}
		}
	}

	internal bool ContainsFormat(object value)
	{
		for (int i = 0; i < m_formats.Count; i++)
		{
			SheetCellState state = m_formats.GetItem(i);
			if (!state.Matches(value))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Without entries nothing is hidden and Modified stays as it was.
	/// </summary>
	public void RefreshLayout()
	{
		if (m_formats.Count == 0)
			return;
		SheetDataWriter writer = m_sheet.GetDataWriter();
		int row = m_range.StartRow + 1;
		int column = 0;
		int firstColumn = m_range.EndRow;
		// BlockTotal of -1 is treated as 0, so the loops below then run over no rows.
		int lastRow = writer.BlockTotal;
		if (lastRow == -1)
		{
			lastRow = 0;
		}
		int lastVisibleRow = m_range.StartColumn;
		// hasRows is true only when the range spans more than one row, and only then can the track
		// scan shorten lastRow.
		bool hasRows = m_range.StartColumn != m_range.StartRow;
		// Tracks between the row after the top and lastRow with zero Beats or IsSelected get the
		// writer's default height. When the range has several rows, lastVisibleRow grows while
		// tracks are consecutive past the bottom row; at the first gap lastRow is cut back to it.
		// Example: bottom 10 with tracks at 11, 12 and 14 gives lastRow 12.
		for (int i = 0; i < writer.GetCellStore().Count; i++)
		{
			Track track = writer.GetCellStore().GetTrack(i);
			if (track.Channel() < row)
				continue;
			if (track.Channel() > lastRow)
				break;
			if (track.Beats() == 0d || track.IsSelected())
			{
				writer.SetRowHeight(track.channel, writer.GetHeightInPoints());
			}
			if (!hasRows || track.Channel() <= lastVisibleRow || track.HasSelectedItem)
				continue;
			if (lastVisibleRow + 1 == track.Channel())
			{
				lastVisibleRow = track.Channel();
				continue;
			}
			lastRow = lastVisibleRow;
			break;
		}

		for (int i = 0; i < m_formats.Count; i++)
		{
			SheetCellState state = m_formats.GetItem(i);
			// DateRange entries compute their own range over this column and the rows up to
			// lastRow.
			if (state.Kind == CellChangeKind.DateRange)
			{
				((DateRangeFilter)state.Content).ComputeRange(writer, firstColumn + state.Depth, row, lastRow);
			}
			// Top10 entries are fully handled in this loop and are skipped in the per-row pass
			// below.
			if (state.Kind != CellChangeKind.Top10)
				continue;
			column = firstColumn + state.Depth;
			// Groups row numbers by numeric value; SortedList keeps the keys in ascending order,
			// so the value list runs from smallest to largest.
			SortedList groups = new SortedList();
			int numericCount = 0;
			for (row = m_range.StartRow + 1; row <= lastRow; row++)
			{
				Cell3 cell = writer.GetCellAt(row, column);
				// A missing cell hides its row at once, while non-number, non-date cells are
				// skipped without being counted.
				if (cell == null)
				{
					writer.HideRow(row);
					continue;
				}
				if (cell.ValueType() != CellType2.DateTime && cell.ValueType() != CellType2.Number)
					continue;
				numericCount++;
				double key = cell.ConvertToDouble();
				ArrayList rows = (ArrayList)groups[key];
				if (rows == null)
				{
					rows = new ArrayList();
					groups[key] = rows;
				}
				rows.Add(row);
			}

			CellSpanInfo info = (CellSpanInfo)state.Content;
			bool top = info.IsTop();
			bool percent = info.IsPercent();
			int count = info.GetCount();
			// A percentage count is taken from the counted numeric cells with integer division.
			// Example: 40 cells at 10 percent give 4, and 9 cells at 10 percent give 0.
			if (percent)
			{
				count = numericCount * count / 100;
			}
			// Top mode walks groups from the largest value down until the row total reaches count,
			// stores that group's value as the threshold and hides every row in the smaller
			// groups. If the total never reaches count, index ends at -1 and nothing is hidden.
			if (top)
			{
				IList values = groups.GetValueList();
				int total = 0;
				int index = groups.Count - 1;
				while (index >= 0)
				{
					ArrayList rows = (ArrayList)values[index];
					total += rows.Count;
					index--;
					if (total >= count)
					{
						info.SetValue(writer.GetCellAtWithFlag((int)rows[0], column, false).ConvertToDouble());
						break;
					}
				}
				for (; index >= 0; index--)
				{
					foreach (int hiddenRow in (ArrayList)values[index])
					{
						writer.HideRow(hiddenRow);
					}
				}
			}
			else
			{
				// Bottom mode is the mirror image: it walks up from the smallest value and hides
				// the rows of all larger groups.
				IList values = groups.GetValueList();
				int total = 0;
				int index = 0;
				while (index < groups.Count)
				{
					ArrayList rows = (ArrayList)values[index];
					total += rows.Count;
					index++;
					if (total >= count)
					{
						info.SetValue(writer.GetCellAtWithFlag((int)rows[0], column, false).ConvertToDouble());
						break;
					}
				}
				for (; index < values.Count; index++)
				{
					foreach (int hiddenRow in (ArrayList)values[index])
					{
						writer.HideRow(hiddenRow);
					}
				}
			}
		}

		// Each remaining row is tested against every non-Top10 entry in turn, and the first
		// failing entry hides the row. Rows whose track is IsSelected or has zero Beats are
		// skipped.
		for (row = m_range.StartRow + 1; row <= lastRow; row++)
		{
			int trackIndex = writer.GetCellStore().IndexOfRow(row);
			if (trackIndex != -1)
			{
				Track track = writer.GetCellStore().GetTrack(trackIndex);
				if (track.IsSelected() || track.Beats() == 0d)
					continue;
			}
			for (int i = 0; i < m_formats.Count; i++)
			{
				SheetCellState state = m_formats.GetItem(i);
				if (state.Kind == CellChangeKind.Top10)
					continue;
				column = firstColumn + state.Depth;
				Cell3 cell = writer.GetCellAt(row, column);
				if (!state.TryApply(cell, row, column))
				{
					writer.HideRow(row);
					break;
				}
			}
		}
		Modified = false;
	}

	/// <summary>
	/// Creates the collection if needed, unlike FormatList, which returns the field as it is.
	/// </summary>
	public EntryCollection2 Formats
	{
		get
		{
			if (m_formats == null)
			{
				m_formats = new EntryCollection2(this);
			}
			return m_formats;
		}
	}

	internal EntryCollection2 FormatList()
	{
	    return m_formats;
	}

	internal bool HasFormats
	{
		get
		{
			if (m_formats != null)
				return m_formats.Count > 0;
			return false;
		}
	}

	/// <summary>
	/// Counts columns of the range minus the columns merged away by grid areas crossing the top
	/// row, matching what RefreshCells suppresses. Example: columns 0..10 with one area over 2..5
	/// gives 11 - 3 = 8.
	/// </summary>
	internal int CellCount
	{
		get
		{
			if (m_rangeString == null || m_rangeString == "")
				return 0;
			int count = m_range.EndColumn - m_range.EndRow + 1;
			int row = m_range.StartRow;
			CellBoundsList grid = m_sheet.GetDataWriter().Grid;
			for (int column = m_range.EndRow; column <= m_range.EndColumn; column++)
			{
				for (int i = 0; i < grid.Count; i++)
				{
					CellRange7 area = grid[i];
					if (row < area.StartRow || row > area.StartColumn || column < area.EndRow || column > area.EndColumn)
						continue;
					int last = area.EndColumn <= m_range.EndColumn ? area.EndColumn : m_range.EndColumn;
					int first = area.EndRow >= m_range.EndRow ? area.EndRow : m_range.EndRow;
					count -= last - first;
					column = area.EndColumn;
					break;
				}
			}
			return count;
		}
	}

	/// <summary>
	/// The cast keeps only the low 16 bits of the top row.
	/// </summary>
	internal ushort FirstRow
	{
		get { return (ushort)m_range.StartRow; }
	}

	internal CellRange7 Bounds
	{
		get { return m_range; }
	}

	/// <summary>
	/// Row insertion (count &gt; 0) or deletion (count &lt; 0) at index. If the top row is among
	/// the deleted rows index..index-count-1, the address is dropped and the entries and track
	/// selections are cleared. Otherwise RangeListOperations.StretchRangeStart computes the new
	/// range and may report it removed.
	/// </summary>
	internal void ResizeRange(int index, int count)
	{
		CellRange7 range = m_range;
		if (count < 0 && range.StartRow >= index && range.StartRow <= index - count - 1)
		{
			m_rangeString = null;
			RebuildFormats();
			return;
		}
		bool removed = false;
		range = RangeListOperations.StretchRangeStart(range, index, count, ref removed);
		if (removed)
		{
			m_rangeString = null;
			RebuildFormats();
			return;
		}
		m_range = range;
		m_rangeString = DateConverter.GetCellName(range.StartRow, range.EndRow) + RecordTableEnumerator.b("", 16) + DateConverter.GetCellName(range.StartColumn, range.EndColumn);
	}

	/// <summary>
	/// Column insertion (count &gt; 0) or deletion (count &lt; 0) at index.
	/// </summary>
	internal void ShiftRange(int index, int count)
	{
		CellRange7 range = m_range;
		if (count > 0)
		{
			// Inserting at or before the left column moves the whole range right, and entry
			// offsets stay the same.
			if (index <= m_range.EndRow)
			{
				range.EndRow = range.EndRow + count;
				range.EndColumn = range.EndColumn + count;
				m_range = range;
				m_rangeString = DateConverter.GetCellName(range.StartRow, range.EndRow) + RecordTableEnumerator.b("", 4) + DateConverter.GetCellName(range.StartColumn, range.EndColumn);
				return;
			}
			if (index > m_range.EndColumn)
				return;
			// Inserting inside the range widens it, and entries at or past the insertion offset
			// move by count. Example: columns 3..7 with 2 inserted at 5 gives 3..9, and entries
			// with Depth 2 or more gain 2.
			range.EndColumn = range.EndColumn + count;
			m_range = range;
			m_rangeString = DateConverter.GetCellName(range.StartRow, range.EndRow) + RecordTableEnumerator.b("", 4) + DateConverter.GetCellName(range.StartColumn, range.EndColumn);
			int offset = index - range.EndRow;
			for (int i = 0; i < m_formats.Count; i++)
			{
				SheetCellState state = m_formats.GetItem(i);
				if (state.Depth >= offset)
				{
					state.Depth = state.Depth + count;
				}
			}
			return;
		}

		bool removed = false;
		// Last deleted column. Example: index 2 and count -3 delete columns 2..4, so lastDeleted
		// is 4.
		int lastDeleted = index - count - 1;
		if (index <= m_range.EndRow)
		{
			// A deletion that ends left of the range shifts the whole range left by the deleted
			// width.
			if (lastDeleted < m_range.EndRow)
			{
				range.EndRow = range.EndRow + count;
				range.EndColumn = range.EndColumn + count;
				m_range = range;
				m_rangeString = DateConverter.GetCellName(range.StartRow, range.EndRow) + RecordTableEnumerator.b("", 4) + DateConverter.GetCellName(range.StartColumn, range.EndColumn);
			}
			else if (lastDeleted > m_range.EndColumn)
			{
				// A deletion that covers the whole range drops the address only; m_range and the
				// entries are kept.
				m_rangeString = null;
			}
			else
			{
				// Partial deletion over the left edge moves the left column to index, removes
				// entries with Depth up to removedCount and adds count to the Depth of the rest.
				// This is the only branch that sets removed.
				int removedCount = lastDeleted - range.EndRow;
				range.EndRow = index;
				range.EndColumn = range.EndColumn + count;
				m_range = range;
				m_rangeString = DateConverter.GetCellName(range.StartRow, range.EndRow) + RecordTableEnumerator.b("", 4) + DateConverter.GetCellName(range.StartColumn, range.EndColumn);
				Modified = true;
				for (int i = 0; i < m_formats.Count; i++)
				{
					SheetCellState state = m_formats.GetItem(i);
					if (state.Depth > removedCount)
					{
						state.Depth = state.Depth + count;
					}
					else
					{
						m_formats.RemoveItemAt(i--);
						removed = true;
					}
				}
			}
		}
		else if (index < m_range.EndColumn)
		{
			if (lastDeleted >= m_range.EndColumn)
			{
				int offset = index - range.EndRow;
				range.EndColumn = range.EndColumn + (lastDeleted - 1);
				m_range = range;
				m_rangeString = DateConverter.GetCellName(range.StartRow, range.EndRow) + RecordTableEnumerator.b("", 4) + DateConverter.GetCellName(range.StartColumn, range.EndColumn);
				for (int i = 0; i < m_formats.Count; i++)
				{
					SheetCellState state = m_formats.GetItem(i);
					if (state.Depth >= offset)
					{
						m_formats.RemoveItemAt(i--);
					}
				}
			}
			else
			{
				// Deletion strictly inside the range narrows it, removes entries in the deleted
				// offsets and moves later ones back. Example: columns 0..9 with index 3 and count
				// -2 give 0..7, remove Depth 3 and 4, and renumber 5..9 as 3..7.
				int offset = index - range.EndRow;
				int lastOffset = offset - count - 1;
				range.EndColumn = range.EndColumn + count;
				m_range = range;
				m_rangeString = DateConverter.GetCellName(range.StartRow, range.EndRow) + RecordTableEnumerator.b("", 4) + DateConverter.GetCellName(range.StartColumn, range.EndColumn);
				for (int i = 0; i < m_formats.Count; i++)
				{
					SheetCellState state = m_formats.GetItem(i);
					if (state.Depth < offset)
						continue;
					if (state.Depth > lastOffset)
					{
						state.Depth = state.Depth + count;
					}
					else
					{
						m_formats.RemoveItemAt(i--);
					}
				}
			}
		}
		// Entries and track selections are reset only when partial left-edge deletion emptied the
		// collection.
		if (removed && m_formats.Count == 0)
		{
			RebuildFormats();
		}
	}

	/// <summary>
	/// A single cell name sets both corners to the same cell. A pair separated by ':' is parsed
	/// corner by corner, then swapped so top is at most bottom and left is at most right. Any parse
	/// error, or more than one ':', becomes a RecordException.
	/// </summary>
	private void ParseAddress()
	{
		int row;
		int column;
		if (m_rangeString == null || m_rangeString == "")
			throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 5));
		if (m_rangeString.IndexOf(':') == -1)
		{
			try
			{
				DateConverter.ParseCellName(m_rangeString.Replace(RecordTableEnumerator.b("", 5), ""), out row, out column);
				m_range.EndRow = column;
				m_range.EndColumn = column;
				m_range.StartRow = row;
				m_range.StartColumn = row;
			}
			catch (Exception)
			{
				throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 5));
			}
			return;
		}
		string[] parts = m_rangeString.Split(new char[] { ':' });
		if (parts.Length != 2)
			throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 5));
		try
		{
			DateConverter.ParseCellName(parts[0].Replace(RecordTableEnumerator.b("", 5), ""), out row, out column);
			m_range.EndRow = column;
			m_range.StartRow = row;
			DateConverter.ParseCellName(parts[1].Replace(RecordTableEnumerator.b("", 5), ""), out row, out column);
			m_range.EndColumn = column;
			m_range.StartColumn = row;
		}
		catch (Exception)
		{
			throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 5));
		}
		if (m_range.StartRow > m_range.StartColumn)
		{
			row = m_range.StartRow;
			m_range.StartRow = m_range.StartColumn;
			m_range.StartColumn = row;
		}
		if (m_range.EndRow > m_range.EndColumn)
		{
			column = m_range.EndRow;
			m_range.EndRow = m_range.EndColumn;
			m_range.EndColumn = column;
		}
	}

	/// <summary>
	/// Booleans map to a fixed string, Int32 and Double use invariant formatting, and other types
	/// use ToString; value must not be null, since GetType is called on it.
	/// </summary>
	internal static string FormatValue(object value)
	{
		switch (Type.GetTypeCode(value.GetType()))
		{
			case TypeCode.Boolean:
				if ((bool)value)
					return RecordTableEnumerator.b("", 15);
				return RecordTableEnumerator.b("", 15);
			case TypeCode.Int32:
				return CellTokenMapper.ToInvariantString((int)value);
			case TypeCode.Double:
				return CellTokenMapper.ToInvariantString((double)value);
			default:
				return value.ToString();
		}
	}
}
