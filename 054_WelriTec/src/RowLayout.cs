/*
 * Holds a row's cells keyed by integer index and computes their widths, writing the results back
 * into the Cell objects. AddCell records one-way summary flags from each cell's width type, merge
 * state and header status, and these gate the width passes: RedistributeWidths runs only after a
 * fixed-width cell was added, and ComputeTotalWidth reports zero once an Auto or None cell was
 * added, which also stops ScaleWidths and FitToWidth. RedistributeWidths, FitToWidth and
 * GetCellByOffset read cells[0] to cells[Count-1], so they expect keys to run contiguously from
 * zero, or they throw KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using WelriTec.Documents;

internal class RowLayout:IDisposable
{
	private float width;

	private Dictionary<int, Cell> cells = new Dictionary<int, Cell>();

	/// <summary>
	/// AddCell only ever moves these flags one way and nothing resets them, so one qualifying cell
	/// settles a flag for the whole row.
	/// </summary>
	private bool collapsed;

	private bool enabled = true;

	private bool finalized;

	private bool header;

	private bool frozen;

	private bool sortable = true;

	private bool resizable = true;

	private bool last;

	private LayoutContext2 layout;

	/// <summary>
	/// The start and end indices are only stored and returned by the accessors below.
	/// </summary>
	private int? startIndex;

	private int? endIndex;

	public bool IsEnabled
	{
		get
		{
			return enabled;
		}
	}

	public bool IsSortable
	{
		get
		{
			return sortable;
		}
	}

	public bool IsResizable
	{
		get
		{
			return resizable;
		}
	}

	/// <summary>
	/// Counts cells whose width is exactly zero, not cells with a nonzero width.
	/// </summary>
	public int VisibleCellCount
	{
		get
		{
			return CountZeroWidthCells();
		}
	}

	public int CellTotal
	{
		get
		{
			return cells.Count;
		}
	}

	public int TotalSpan
	{
		get
		{
			return ComputeTotalSpan();
		}
	}

	public int? GetStartIndex()
	{
		return startIndex;
	}

	public void SetStartIndex(int? value)
	{
		startIndex = value;
	}

	public int? GetEndIndex()
	{
		return endIndex;
	}

	public void SetEndIndex(int? value)
	{
		endIndex = value;
	}

	public bool HasPending
	{
		get
		{
			return ComputeHasPending();
		}
	}

	public bool IsLast
	{
		get
		{
			return last;
		}
	}

	public bool IsFrozen
	{
		get
		{
			return frozen;
		}
	}

	public RowLayout()
	{
		cells = new Dictionary<int, Cell>();
	}

	public void SetWidth(float width)
	{
		this.width = width;
	}

	public RowLayout(LayoutContext2 rowF)
		: this()
	{
		layout = rowF;
	}

	/// <summary>
	/// The field initializer still creates the cell dictionary here, but the layout context stays
	/// null.
	/// </summary>
	public RowLayout(float left)
	{
		width = left;
	}

	public float TotalWidth
	{
		get
		{
			return ComputeTotalWidth();
		}
	}

	public bool IsCollapsed
	{
		get
		{
			return collapsed;
		}
	}

	public bool IsHeader
	{
		get
		{
			return header;
		}
	}

	public bool IsFinalized
	{
		get
		{
			return finalized;
		}
	}

	public Cell GetCell(int index)
	{
		return GetCellAt(index);
	}

	public LayoutContext2 Layout
	{
		get
		{
			return layout;
		}
	}

	/// <summary>
	/// A second call does nothing because cells is null by then; every other member that touches
	/// cells will then throw NullReferenceException.
	/// </summary>
	public void Dispose()
	{
		if (cells != null)
		{
			foreach (KeyValuePair<int, Cell> kvp in cells)
			{
				if (kvp.Value != null)
				{
					kvp.Value.Dispose();
				}
			}
			cells.Clear();
			cells = null;
		}
	}

	public bool ContainsCell(int index)
	{
		return cells.ContainsKey(index);
	}

	/// <summary>
	/// The copy gets the same layout context and flags but starts with no cells, and width and the
	/// start/end indices keep their defaults.
	/// </summary>
	public RowLayout Clone()
	{
		RowLayout rowLayout = new RowLayout(layout);
		rowLayout.sortable = IsSortable;
		rowLayout.resizable = IsResizable;
		rowLayout.enabled = IsEnabled;
		rowLayout.collapsed = IsCollapsed;
		rowLayout.finalized = IsFinalized;
		rowLayout.header = IsHeader;
		rowLayout.frozen = IsFrozen;
		rowLayout.last = IsLast;
		return rowLayout;
	}

	/// <summary>
	/// Sets each fixed-width cell to its preferred width and takes the rounded total change, shared
	/// equally, from the flexible cells.
	/// </summary>
	public void RedistributeWidths()
	{
		if (!collapsed)
		{
			return;
		}
		List<Cell> list = new List<Cell>();
		List<Cell> list2 = new List<Cell>();
		int count = cells.Count;
		float num = 0f;
		int i = 0;
		while (i < count)
		{
			Cell cell = cells[i];
			if (cell.IsFixedWidth())
			{
				list.Add(cell);
			}
			else
			{
				list2.Add(cell);
			}
			i++;
		}
		if (list.Count > 0)
		{
			float num3 = 0f;
			foreach (Cell item in list)
			{
				num3 += (float)Math.Round((double)(item.GetPreferredWidth() - item.GetWidth()));
				item.SetWidth(item.GetPreferredWidth());
			}
			// For example, one fixed cell growing from 100 to 130 over three flexible cells gives
			// 10 each; a negative change makes the flexible cells grow instead.
			num = num3 / (float)list2.Count;
		}
		if (list2.Count > 0 && num != 0f)
		{
			int j = 0;
			int count2 = list2.Count;
			while (j < count2)
			{
				float num2 = list2[j].GetWidth() - num;
				// A cell that would drop below its preferred width keeps its width, and its share
				// is spread over the cells after it: with 10 to take and two cells left, the
				// amount becomes 15.
				if (num2 >= list2[j].GetPreferredWidth())
				{
					list2[j].SetWidth(num2);
				}
				else
				{
					num += num / (float)(count2 - (j + 1));
				}
				j++;
			}
		}
		list.Clear();
		list2.Clear();
	}

	/// <summary>
	/// Multiplies every width by target over current total, so a 200 total scaled to 300 uses
	/// factor 1.5.
	/// </summary>
	public void ScaleWidths(float width)
	{
		if (TotalWidth == 0f)
		{
			return;
		}
		float num = width / TotalWidth;
		foreach (KeyValuePair<int, Cell> item in cells)
		{
			item.Value.SetWidth(item.Value.GetWidth() * num);
		}
	}

	/// <summary>
	/// Subtracts each other cell's width, or its preferred width when the width is not positive, or
	/// else its minimum, then splits what is left equally among auto-width cells; 500 less 100 and
	/// 150 gives two auto cells 125 each.
	/// </summary>
	public void FitToWidth(float width)
	{
		if (!HasPending || TotalWidth == 0f)
		{
			return;
		}
		List<Cell> list = new List<Cell>();
		int count = cells.Count;
		float num = width;
		int i = 0;
		while (i < count)
		{
			Cell cell = cells[i];
			if (cell.IsAutoWidth())
			{
				list.Add(cell);
			}
			else if (cell.GetWidth() > 0f)
			{
				num -= cell.GetWidth();
			}
			else if (cell.GetPreferredWidth() > 0f)
			{
				num -= cell.GetPreferredWidth();
			}
			else
			{
				num -= cell.GetMinWidth();
			}
			i++;
		}
		if (list.Count > 0)
		{
			float num2 = num / (float)list.Count;
			foreach (Cell item in list)
			{
				item.SetWidth(num2);
			}
		}
		list.Clear();
	}

	/// <summary>
	/// Applies the factor without checking the total, so a zero scale collapses every cell.
	/// </summary>
	internal void ScaleAll(float _left, float scale)
	{
		foreach (KeyValuePair<int, Cell> item in cells)
		{
			item.Value.SetWidth(item.Value.GetWidth() * scale);
		}
	}

	internal TableLayout CreateLayout(float width)
	{
		return BuildLayout(cells, width);
	}

	/// <summary>
	/// Gives each column an equal share first, then recurses on the columns whose minimum content
	/// did not fit, using the width that remains.
	/// </summary>
	internal TableLayout BuildLayout(Dictionary<int, Cell> columns, float rowWidth)
	{
		TableLayout tableLayout = new TableLayout();
		if (0 < columns.Count)
		{
			Dictionary<int, Cell> dictionary = new Dictionary<int, Cell>();
			float num = 0f;
			float rowWidth2 = rowWidth / (float)columns.Count;
			foreach (KeyValuePair<int, Cell> column2 in columns)
			{
				Cell value = column2.Value;
				// A column that fits takes its maximum width, and that maximum, not the share, is
				// deducted from the remaining width.
				if (value.GetMinContentWidth() <= rowWidth2)
				{
					value.SetWidth(value.GetMaxWidth());
					rowWidth -= value.GetMaxWidth();
					continue;
				}
				// A single column too wide for the row is clamped to the full width, and the
				// returned layout records it as overflowing.
				if (columns.Count == 1 && value.GetMaxWidth() > rowWidth2)
				{
					value.SetWidth(rowWidth2);
					tableLayout.SetCellIndex((ushort)value.GetIndex());
					tableLayout.SetWidth(rowWidth2);
					tableLayout.SetPreferredWidth(value.GetPreferredWidth());
					tableLayout.SetMargin(value.GetMargin());
					tableLayout.Format = value.GetFormat();
					tableLayout.SetOverflow(true);
					continue;
				}
				dictionary.Add(column2.Key, column2.Value);
				num += value.GetPreferredWidth();
			}
			if (dictionary.Count > 0)
			{
				// Each recursion has fewer columns, so it ends: with 300 over three columns, one
				// fitting at 90 leaves 210, and two columns with preferred 200 and 100 then get
				// 140 and 70.
				if (dictionary.Count < columns.Count)
				{
					tableLayout = BuildLayout(dictionary, rowWidth);
				}
				else
				{
					foreach (KeyValuePair<int, Cell> item in dictionary)
					{
						Cell value2 = item.Value;
						// If no preferred widths exist, every deferred column gets the equal
						// share.
						if (num == 0f)
						{
							value2.SetWidth(rowWidth2);
							continue;
						}
						value2.SetWidth(rowWidth * (value2.GetPreferredWidth() / num));
					}
				}
			}
		}
		return tableLayout;
	}

	public float GetCellWidth(int cellIndex)
	{
		return cells[cellIndex].GetWidth();
	}

	public Cell GetCellAt(int nCellIndex)
	{
		return cells[nCellIndex];
	}

	/// <summary>
	/// Returns the cell at which the running span sum reaches the offset, or cell 0 if none does;
	/// spans 2, 1, 3 map offset 3 to cell 1.
	/// </summary>
	public Cell GetCellByOffset(int columnIndex)
	{
		int num = 0;
		if (columnIndex == 0)
		{
			return cells[0];
		}
		int index = 0;
		while (index < cells.Count)
		{
			num += cells[index].GetSpan();
			if (num == columnIndex)
			{
				return cells[index];
			}
			index++;
		}
		return cells[0];
	}

	/// <summary>
	/// Flags change before the insert, so a duplicate index throws ArgumentException but leaves the
	/// flags already updated.
	/// </summary>
	public void AddCell(int index, Cell column)
	{
		if (!collapsed)
		{
			collapsed = column.IsFixedWidth();
		}
		if (column.GetWidthType() != WidthUnit2.Point)
		{
			enabled = false;
		}
		if (column.GetWidthType() != WidthUnit2.Auto)
		{
			sortable = false;
		}
		if (column.GetWidthType() != WidthUnit2.Percent)
		{
			resizable = false;
		}
		if (column.GetWidthType() == WidthUnit2.Auto || column.GetWidthType() == WidthUnit2.None)
		{
			last = true;
		}
		if (column.GetHorizontalMerge() == CellMerge.Continue)
		{
			finalized = true;
		}
		if (column.GetVerticalMerge() == CellMerge.Continue)
		{
			header = true;
		}
		if (column.IsHeaderCell())
		{
			frozen = true;
		}
		cells.Add(index, column);
	}

	/// <summary>
	/// Unlike AddCell, this marks the cell hidden and locked and does not touch any row flags.
	/// </summary>
	public void AddCellWithWidth(int index, Cell column, int width)
	{
		column.SetHidden(true);
		column.SetLocked(true);
		column.SetWidth(width);
		cells.Add(index, column);
	}

	/// <summary>
	/// Returns zero whenever an Auto or None cell was added, which makes ScaleWidths and FitToWidth
	/// return early.
	/// </summary>
	private float ComputeTotalWidth()
	{
		float num = 0f;
		if (IsLast)
		{
			return num;
		}
		foreach (KeyValuePair<int, Cell> item in cells)
		{
			num += item.Value.GetWidth();
		}
		return num;
	}

	private int CountZeroWidthCells()
	{
		int num = 0;
		foreach (KeyValuePair<int, Cell> item in cells)
		{
			if (item.Value.GetWidth() != 0f)
			{
				continue;
			}
			num++;
		}
		return num;
	}

	private int ComputeTotalSpan()
	{
		int num = 0;
		foreach (KeyValuePair<int, Cell> item in cells)
		{
			num += item.Value.GetSpan();
		}
		return num;
	}

	private bool ComputeHasPending()
	{
		bool flag = false;
		foreach (KeyValuePair<int, Cell> item in cells)
		{
			if (!item.Value.IsAutoWidth())
			{
				continue;
			}
			flag = true;
		}
		return flag;
	}

	/// <summary>
	/// The sum is rounded to four decimals with Math.Round's default midpoint-to-even rule.
	/// </summary>
	internal float SumWeights()
	{
		float num = 0f;
		foreach (KeyValuePair<int, Cell> item in cells)
		{
			num += item.Value.GetWeight();
		}
		return (float)Math.Round((double)num, 4);
	}
}
