/*
 * Holds the settings of one table on a worksheet and keeps its cell range in step with changes to
 * them. The constructor builds one column object for each header cell and invents names for blank
 * headers. Turning the header row or total row on or off moves the range, and may move or copy
 * cells, through the sheet's indexer. Clone re-parents the range and columns to another sheet and
 * finds a table name that is free across the workbook. UpdateRange passes row or column inserts
 * and removals to helpers only when the table lives on the given sheet.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Tables;
using System;
using System.Collections.Generic;
using System.IO;

internal partial class WorksheetTable : IListObject
{
	private string tableName;

	private IXLSRange tableLocation;

	private IList<IListObjectColumn> columns;

	private int tableIndex;

	private TableBuiltInStyles builtInTableStyle;

	private string displayName;

	private XlsWorksheet parentSheet;

	private int totalsRowCount;

	private bool showColumnStripes;

	private bool autoFilterEnabled;

	private int styleIndex;

	/// <summary>
	/// Set to null whenever Location is assigned through the interface, so a stored stream never
	/// outlives a change of range.
	/// </summary>
	internal Stream cachedStream;

	private string subType;

	private bool displayFirstColumn;

	private bool displayLastColumn;

	private bool showRowStripes = true;

	private bool displayHeaderRow = true;

	string IListObject.Name
	{
		get
		{
			return tableName;
		}
		set
		{
			tableName = value;
		}
	}

	IXLSRange IListObject.Location
	{
		get
		{
			return tableLocation;
		}
		set
		{
			tableLocation = value;
			cachedStream = null;
		}
	}

	IList<IListObjectColumn> IListObject.Columns => columns;

	int IListObject.Index
	{
		get
		{
			return tableIndex;
		}
	}

	/// <summary>
	/// Index is read-only through the interface, so the position is set only through this method.
	/// </summary>
	internal void SetIndex(int value)
	{
		tableIndex = value;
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

	IWorksheet IListObject.Worksheet => parentSheet;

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

	public bool IsAutoFilterEnabled()
	{
		return autoFilterEnabled;
	}

	public void SetAutoFilterEnabled(bool value)
	{
		autoFilterEnabled = value;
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

	public int GetStyleIndex()
	{
		return styleIndex;
	}

	public void SetStyleIndex(int value)
	{
		styleIndex = value;
	}

	internal string GetTableStyleName()
	{
		return subType;
	}

	internal void SetTableStyleName(string value)
	{
		subType = value;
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
			// Returning early on an unchanged value keeps a repeated assignment from moving the
			// range a second time.
			if (displayHeaderRow == value)
			{
				return;
			}
			IListObject table = this;
			// While the workbook is loading, or when there is no range yet, only the flag is
			// stored and no cells are touched.
			if (!parentSheet.ParentWorkbook.Loading && table.Location != null)
			{
				if (value)
				{
					// Turning the header on grows the range one row upward, for example rows 5 to
					// 10 become rows 4 to 10. The new top row then gets each column's name.
					int row = table.Location.Row - 1;
					table.Location = parentSheet[row, table.Location.Column, table.Location.LastRow, table.Location.LastColumn];
					int firstColumn = table.Location.Column;
					int count = columns.Count;
					for (int i = 0; i < count; i++)
					{
						int column = firstColumn + i;
						table.Location[row, column, row, column].Text = columns[i].Name;
					}
				}
				else
				{
					// Turning the header off first blanks the header cells, then drops the top
					// row, so rows 4 to 10 become rows 5 to 10.
					parentSheet[table.Location.Row, table.Location.Column, table.Location.Row, table.Location.LastColumn].Text = string.Empty;
					table.Location = parentSheet[table.Location.Row + 1, table.Location.Column, table.Location.LastRow, table.Location.LastColumn];
				}
			}
			displayHeaderRow = value;
		}
	}

	bool IListObject.DisplayTotalRow
	{
		get
		{
			// A total row counts as shown whenever totalsRowCount is not zero. The setter keeps
			// the count at 0 or 1.
			return totalsRowCount != 0;
		}
		set
		{
			if (value == ((IListObject)this).DisplayTotalRow)
			{
				return;
			}
			IWorksheet sheet = tableLocation.Worksheet;
			IWorkbook workbook = sheet.Workbook;
			int maxRowCount = workbook.MaxRowCount;
			// Removing the total row moves the cells below the table up one row onto the table's
			// last row. The range is then cut by totalsRowCount, so a range ending at row 20 ends
			// at row 19.
			if (!value)
			{
				int lastRow = tableLocation.LastRow;
				IXLSRange rowsBelow = sheet[lastRow + 1, tableLocation.Column, maxRowCount - 1, tableLocation.LastColumn];
				(rowsBelow as XlsRange).MoveTo(sheet[lastRow, tableLocation.Column]);
				tableLocation = sheet[tableLocation.Row, tableLocation.Column, tableLocation.LastRow - totalsRowCount, tableLocation.LastColumn];
				totalsRowCount = 0;
				return;
			}
			// Adding a total row when the table ends at row 20 moves rows 21 and below down to
			// start at 22. It copies row 20's styles into row 21 and extends the range to row 21.
			if (tableLocation.LastRow != maxRowCount)
			{
				int totalRow = tableLocation.LastRow + 1;
				IXLSRange rowsBelow = sheet[totalRow, tableLocation.Column, maxRowCount - 1, tableLocation.LastColumn];
				(rowsBelow as XlsRange).MoveTo(sheet[totalRow + 1, tableLocation.Column]);
				IXLSRange lastDataRow = sheet[totalRow - 1, tableLocation.Column, totalRow - 1, tableLocation.LastColumn];
				(lastDataRow as XlsRange).CopyToWithOptions(sheet[totalRow, tableLocation.Column], CopyRangeOptions.CopyStyles);
				tableLocation = sheet[tableLocation.Row, tableLocation.Column, tableLocation.LastRow + 1, tableLocation.LastColumn];
				totalsRowCount = 1;
			}
			// Reached whenever value is true, including when the range-end check above skipped
			// adding the row.
			SetAutoFilterEnabled(true);
		}
	}

	/// <summary>
	/// Column names come from the first row of location. Each column gets its 1-based position in
	/// the list and the sheet column plus one. A blank header becomes a generated prefix plus a
	/// counter of blank headers only, so blanks in the third and fifth columns get 1 and 2. The
	/// generated name is written back to the cell only when the workbook is not loading.
	/// </summary>
	public WorksheetTable(string name, IXLSRange location, int index)
	{
		parentSheet = (location.Worksheet as XlsWorksheet);
		tableName = (displayName = name);
		tableLocation = location;
		tableIndex = index;
		int row = location.Row;
		IWorksheet worksheet = location.Worksheet;
		columns = new List<IListObjectColumn>();
		int num = 0;
		bool loading = parentSheet.ParentWorkbook.Loading;
		int column = tableLocation.Column;
		for (int lastColumn = tableLocation.LastColumn; column <= lastColumn; column++)
		{
			IXLSRange cell = worksheet[row, column];
			string text = cell.Text;
			if (string.IsNullOrEmpty(text))
			{
				string prefix = RecordTableEnumerator.b("", 17);
				num++;
				text = prefix + num.ToString();
				if (!loading)
				{
					cell.Text = text;
				}
			}
			columns.Add(new ListObjectColumn(text, columns.Count + 1, this, column + 1));
		}
	}

	/// <summary>
	/// Starts from a memberwise copy, then replaces the sheet, the range and every column with
	/// copies tied to the clone. The clone's name and display name are both set to a name not yet
	/// used in the target workbook.
	/// </summary>
	internal WorksheetTable Clone(XlsWorksheet sheet, Dictionary<string, string> hashNewNames)
	{
		WorksheetTable clone = (WorksheetTable)MemberwiseClone();
		XlsWorkbook workbook = sheet.ParentWorkbook;
		clone.parentSheet = sheet;
		clone.tableLocation = ((ICombinedRange)tableLocation).Clone(sheet, hashNewNames, workbook);
		if (columns != null)
		{
			int count = columns.Count;
			clone.columns = new List<IListObjectColumn>(count);
			for (int i = 0; i < count; i++)
			{
				ListObjectColumn column = (ListObjectColumn)columns[i];
				clone.columns.Add(column.Clone(clone));
			}
		}
		cachedStream = ArrayCloner.CloneStream(cachedStream);
		clone.tableName = null;
		// The search starts from the source table's name, not the clone's cleared one.
		string uniqueName = GetUniqueName(workbook, tableName);
		clone.tableName = uniqueName;
		clone.displayName = uniqueName;
		return clone;
	}

	/// <summary>
	/// Throws on a null workbook or a null or empty name. A taken name has its trailing number
	/// raised until it is free: "Table2" tries "Table3", then "Table4". A taken "Sales" tries
	/// "Sales1" first.
	/// </summary>
	private string GetUniqueName(XlsWorkbook workbook, string name)
	{
		if (workbook == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		if (string.IsNullOrEmpty(name))
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 3));
		}
		if (TableNameExists(workbook, name))
		{
			SplitTrailingNumber(name, out string prefix, out int number);
			number++;
			name = prefix + number;
			while (TableNameExists(workbook, name))
			{
				number++;
				name = prefix + number;
			}
		}
		return name;
	}

	/// <summary>
	/// Splits off the run of trailing digits: "Table12" gives "Table" and 12, "123" gives an empty
	/// prefix and 123, and "Sales" gives "Sales" and 0. A digit run too long for an int makes
	/// int.Parse throw OverflowException.
	/// </summary>
	private void SplitTrailingNumber(string name, out string prefix, out int number)
	{
		prefix = string.Empty;
		number = 0;
		int index = name.Length;
		while (index > 0 && char.IsDigit(name[index - 1]))
		{
			index--;
		}
		if (index > 0)
		{
			prefix = name.Substring(0, index);
		}
		if (index < name.Length)
		{
			string digits = name.Substring(index);
			number = int.Parse(digits);
		}
	}

	/// <summary>
	/// Looks up the name in every worksheet's table collection and skips sheets with no tables. It
	/// stops at the first match.
	/// </summary>
	private bool TableNameExists(XlsWorkbook workbook, string name)
	{
		IWorksheets worksheets = workbook.Worksheets;
		int num = 0;
		for (int count = worksheets.Count; num < count; num++)
		{
			XlsWorksheet xlsWorksheet = (XlsWorksheet)worksheets[num];
			ListObjectCollection listObjectCollection = xlsWorksheet.InnerListObjects;
			if (listObjectCollection == null || listObjectCollection.Count == 0)
			{
				continue;
			}
			if (listObjectCollection[name] != null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Does nothing when there is no range or the table is on another sheet. index, count and
	/// option go unchanged to the insert or remove helper chosen by insert.
	/// </summary>
	internal void UpdateRange(XlsWorksheet sheet, int index, int count, bool option, bool insert)
	{
		if (tableLocation == null)
		{
			return;
		}
		if (tableLocation.Worksheet != sheet)
		{
			return;
		}
		if (insert)
		{
			InsertRowsOrColumns(sheet, index, count, option);
			return;
		}
		RemoveRowsOrColumns(sheet, index, count, option);
	}
}
