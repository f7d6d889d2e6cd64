/*
 * Holds the state of one worksheet table: its names, range, columns, style flags and totals row
 * count. The constructor treats the first row of the range as the header row and builds one column
 * for each range column. Cloning copies this state onto another sheet under a name that no table
 * in the workbook is using yet. Turning the header or totals row on or off changes the sheet
 * itself, not just the flag, and grows or shrinks the range by one row. Row and column inserts or
 * deletes reach the range through UpdateLocation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Tables;

internal partial class WorksheetTable : IListObject
{
	private string name;

	private IXLSRange location;

	private IList<IListObjectColumn> columns;

	private int index;

	private TableBuiltInStyles builtInTableStyle;

	private string displayName;

	private XlsWorksheet worksheet;

	private int totalsRowCount;

	private bool showRowStripes = true;

	private bool showColumnStripes;

	private bool hasAutoFilter;

	private int rowOffset;

	/// <summary>
	/// Content stream held for the table; it is dropped whenever Location is assigned, so it never
	/// outlives the range it came from.
	/// </summary>
	internal Stream contentStream;

	private string tableStyleName;

	private bool displayFirstColumn;

	private bool displayLastColumn;

	/// <summary>
	/// Both this flag and row stripes start on, and every other display flag starts off.
	/// </summary>
	private bool displayHeaderRow = true;

	string IListObject.Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	IXLSRange IListObject.Location
	{
		get
		{
			return location;
		}
		set
		{
			location = value;
			contentStream = null;
		}
	}

	IList<IListObjectColumn> IListObject.Columns
	{
		get
		{
			return columns;
		}
	}

	int IListObject.Index
	{
		get
		{
			return index;
		}
	}

	internal void SetIndex(int value)
	{
		index = value;
	}

	TableBuiltInStyles IListObject.BuiltInTableStyle
	{
		get
		{
			return builtInTableStyle;
		}
		set
		{
			builtInTableStyle = value;
		}
	}

	IWorksheet IListObject.Worksheet
	{
		get
		{
			return worksheet;
		}
	}

	string IListObject.DisplayName
	{
		get
		{
			return displayName;
		}
		set
		{
			displayName = value;
		}
	}

	int IListObject.TotalsRowCount
	{
		get
		{
			return totalsRowCount;
		}
	}

	internal void SetTotalsRowCount(int value)
	{
		totalsRowCount = value;
	}

	public bool HasAutoFilter()
	{
		return hasAutoFilter;
	}

	public void SetHasAutoFilter(bool value)
	{
		hasAutoFilter = value;
	}

	bool IListObject.ShowTableStyleRowStripes
	{
		get
		{
			return showRowStripes;
		}
		set
		{
			showRowStripes = value;
		}
	}

	bool IListObject.ShowTableStyleColumnStripes
	{
		get
		{
			return showColumnStripes;
		}
		set
		{
			showColumnStripes = value;
		}
	}

	public int GetRowOffset()
	{
		return rowOffset;
	}

	public void SetRowOffset(int value)
	{
		rowOffset = value;
	}

	internal string GetTableStyleName()
	{
		return tableStyleName;
	}

	internal void SetTableStyleName(string value)
	{
		tableStyleName = value;
	}

	bool IListObject.DisplayFirstColumn
	{
		get
		{
			return displayFirstColumn;
		}
		set
		{
			displayFirstColumn = value;
		}
	}

	bool IListObject.DisplayLastColumn
	{
		get
		{
			return displayLastColumn;
		}
		set
		{
			displayLastColumn = value;
		}
	}

	bool IListObject.DisplayHeaderRow
	{
		get
		{
			return displayHeaderRow;
		}
		set
		{
			// Setting the same value returns early, so no row is added to or removed from the
			// sheet twice.
			if (displayHeaderRow == value)
			{
				return;
			}
			// While the workbook is loading, or when there is no range yet, only the flag changes
			// and the sheet is left alone.
			if (!worksheet.ParentWorkbook.Loading && GetLocation() != null)
			{
				if (value)
				{
					// Showing the header adds the row above the range and writes each column name
					// into it; for example, rows 5–10 become rows 4–10, with the names in row 4.
					int headerRow = GetLocation().Row - 1;
					SetLocation(GetWorksheet()[headerRow, GetLocation().Column, GetLocation().LastRow, GetLocation().LastColumn]);
					int firstColumn = GetLocation().Column;
					int count = columns.Count;
					for (int i = 0; i < count; i++)
					{
						int column = firstColumn + i;
						GetLocation()[headerRow, column, headerRow, column].Text = columns[i].Name;
					}
				}
				else
				{
					// Hiding the header blanks the first row's text and starts the range one row
					// lower.
					GetWorksheet()[GetLocation().Row, GetLocation().Column, GetLocation().Row, GetLocation().LastColumn].Text = string.Empty;
					SetLocation(GetWorksheet()[GetLocation().Row + 1, GetLocation().Column, GetLocation().LastRow, GetLocation().LastColumn]);
				}
			}
			displayHeaderRow = value;
		}
	}

	bool IListObject.DisplayTotalRow
	{
		get
		{
			// The totals row counts as shown whenever its row count is not zero.
			return totalsRowCount != 0;
		}
		set
		{
			if (value == IsTotalsRowShown())
			{
				return;
			}
			IWorksheet sheet = location.Worksheet;
			IWorkbook workbook = sheet.Workbook;
			int maxRowCount = workbook.MaxRowCount;
			if (!value)
			{
				// Hiding moves everything below the range up by one row, onto the old last row,
				// and then trims the range by the totals row count; for example, rows 2–10 become
				// 2–9.
				int lastRow = location.LastRow;
				IXLSRange below = sheet[lastRow + 1, location.Column, maxRowCount - 1, location.LastColumn];
				(below as XlsRange).MoveTo(sheet[lastRow, location.Column]);
				location = sheet[location.Row, location.Column, location.LastRow - totalsRowCount, location.LastColumn];
				totalsRowCount = 0;
				return;
			}
			// A totals row is added only when the range does not already end at the workbook's
			// maximum row.
			if (location.LastRow != maxRowCount)
			{
				// Rows below are pushed down one row, and the new row takes the styles of the last
				// data row; for example, rows 2–9 become 2–10, with row 10 styled like row 9.
				int totalRow = location.LastRow + 1;
				IXLSRange below = sheet[totalRow, location.Column, maxRowCount - 1, location.LastColumn];
				(below as XlsRange).MoveTo(sheet[totalRow + 1, location.Column]);
				IXLSRange lastDataRow = sheet[totalRow - 1, location.Column, totalRow - 1, location.LastColumn];
				(lastDataRow as XlsRange).CopyToWithOptions(sheet[totalRow, location.Column], CopyRangeOptions.CopyStyles);
				location = sheet[location.Row, location.Column, location.LastRow + 1, location.LastColumn];
				totalsRowCount = 1;
			}
			// Showing the totals row turns on the auto filter, even when no row could be added.
			SetHasAutoFilter(true);
		}
	}

	public WorksheetTable(string tableName, IXLSRange range, int tableIndex)
	{
		worksheet = range.Worksheet as XlsWorksheet;
		name = displayName = tableName;
		location = range;
		index = tableIndex;
		// The first row of the range is the header row.
		int headerRow = range.Row;
		IWorksheet sheet = range.Worksheet;
		columns = new List<IListObjectColumn>();
		int generated = 0;
		bool loading = worksheet.ParentWorkbook.Loading;
		int firstColumn = location.Column;
		int lastColumn = location.LastColumn;
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			IXLSRange cell = sheet[headerRow, column];
			string columnName = cell.Text;
			// A blank header gets a name built from a running count of blank headers. That name is
			// written to the cell only outside loading, so loaded files keep their header cells as
			// they are.
			if (columnName == null || columnName.Length == 0)
			{
				generated++;
				columnName = "" + generated.ToString();
				if (!loading)
				{
					cell.Text = columnName;
				}
			}
			// Columns are numbered from 1 in range order, and each also receives its worksheet
			// column plus one.
			columns.Add(new TableColumn(columnName, columns.Count + 1, this, column + 1));
		}
	}

	internal WorksheetTable Clone(XlsWorksheet sheet, Dictionary<string, string> names)
	{
		// MemberwiseClone shares every reference field, so the worksheet, location and columns are
		// replaced next to keep the clone from sharing them with this table.
		WorksheetTable clone = (WorksheetTable)MemberwiseClone();
		XlsWorkbook parentWorkbook = sheet.ParentWorkbook;
		clone.worksheet = sheet;
		clone.location = (location as ICombinedRange).Clone(sheet, names, parentWorkbook);
		if (columns != null)
		{
			int count = columns.Count;
			clone.columns = new List<IListObjectColumn>(count);
			for (int i = 0; i < count; i++)
			{
				TableColumn column = (TableColumn)columns[i];
				// Each column is cloned against the new table, so it belongs to the clone and not
				// to this table.
				clone.columns.Add((IListObjectColumn)column.Clone(clone));
			}
		}
		contentStream = ArrayCloner.CloneStream(contentStream);
		// The clone's display name is cleared first, and then both its name and display name get
		// the unique name.
		clone.SetDisplayName(null);
		string text = GetUniqueName(parentWorkbook, GetDisplayName());
		clone.SetDisplayName(text);
		clone.SetName(text);
		return clone;
	}

	private string GetUniqueName(XlsWorkbook workbook, string tableName)
	{
		if (workbook == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		if (string.IsNullOrEmpty(tableName))
		{
			throw new ArgumentOutOfRangeException("name");
		}
		// A free name is kept as it is. Otherwise the trailing number is raised until a free name
		// is found; for example, a taken Table3 tries Table4, then Table5, and a taken Sales
		// becomes Sales1.
		if (!NameExists(workbook, tableName))
		{
			return tableName;
		}
		string prefix;
		int number;
		SplitNumberSuffix(tableName, out prefix, out number);
		number++;
		tableName = prefix + number;
		while (NameExists(workbook, tableName))
		{
			number++;
			tableName = prefix + number;
		}
		return tableName;
	}

	private void SplitNumberSuffix(string text, out string prefix, out int number)
	{
		prefix = string.Empty;
		number = 0;
		int position = text.Length;
		// The scan walks back over trailing digits; for example, Table12 gives Table and 12, and
		// 42 gives an empty prefix and 42. A digit run too large for an int makes int.Parse throw.
		while (position > 0 && char.IsDigit(text[position - 1]))
		{
			position--;
		}
		if (position > 0)
		{
			prefix = text.Substring(0, position);
		}
		if (position < text.Length)
		{
			string s = text.Substring(position);
			number = int.Parse(s);
		}
	}

	private bool NameExists(XlsWorkbook workbook, string tableName)
	{
		IWorksheets worksheets = workbook.Worksheets;
		int count = worksheets.Count;
		for (int i = 0; i < count; i++)
		{
			XlsWorksheet xlsWorksheet = (XlsWorksheet)worksheets[i];
			// Sheets with no table collection, or an empty one, are skipped. A name counts as
			// taken if any sheet's collection returns a table for it.
			ListObjectCollection listObjectCollection = xlsWorksheet.InnerListObjects;
			if (listObjectCollection == null || listObjectCollection.Count == 0)
			{
				continue;
			}
			if (listObjectCollection[tableName] != null)
			{
				return true;
			}
		}
		return false;
	}

	internal void UpdateLocation(XlsWorksheet sheet, int position, int count, bool isInsert, bool isRow)
	{
		// Nothing changes when the table has no range or when the change happens on another sheet.
		if (location == null)
		{
			return;
		}
		if (location.Worksheet != sheet)
		{
			return;
		}
		if (isRow)
		{
			UpdateRows(sheet, position, count, isInsert);
		}
		else
		{
			UpdateColumns(sheet, position, count, isInsert);
		}
	}
}
