using System;
using System.Collections;
using System.Data;

#pragma warning disable 1591

internal class TableDataSource {
	private TableDataSource() {
	}
	public TableDataSource(DataTable table) {
		if (table == null) {
			throw new ArgumentNullException("", "");
		}
		this.Initialize(table);
	}
	public TableDataSource(DataSet dataSet, string tableName) : this(GetTable(dataSet, tableName))
	{
	}
	public TableDataSource(DataView view) : this(GetTable(view))
	{
	}
	public TableDataSource(DataColumn column) {
		if (column == null || column.Table == null) {
			throw new ArgumentNullException("", "");
		}
		this.column = column;
		this.columnCount = 1;
		this.rowCount = this.column.Table.Rows.Count;
	}
	public TableDataSource(Array array) {
		if (array == null || !this.IsValidArray(array, ref this.columnCount)) {
			throw new ArgumentException("", "");
		}
		this.array = array;
		this.rowCount = this.array.GetLength(0);
	}
	internal bool GetEnabled() {
		return this.enabled;
	}
	internal void SetEnabled(bool value) {
		this.enabled = value;
	}
	public int GetRowCount() {
		return this.rowCount;
	}
	public int GetColumnCount() {
		return this.GetVisibleColumnCount();
	}
	public string[] GetColumnNames() {
		return this.BuildColumnNames();
	}
	public string[] GetColumnCaptions() {
		return this.BuildColumnCaptions();
	}
	public string[] GetRowValues(ref int rowIndex) {
		if (rowIndex < 0) {
			throw new IndexOutOfRangeException("");
		}
		string[] result = null;
		if (rowIndex >= this.rowCount) {
			return result;
		}
		if (this.table != null) {
			result = this.GetTableRow(this.table, ref rowIndex);
		}
		if (this.column != null) {
			result = this.GetColumnRow(this.column, ref rowIndex);
		}
		if (this.array != null) {
			result = this.GetArrayRow(this.array, ref rowIndex);
		}
		return result;
	}
	public bool IsColumnReadOnly(int index) {
		if (index < 0 || index >= this.GetVisibleColumnCount()) {
			throw new IndexOutOfRangeException("");
		}
		bool result = false;
		if (this.table != null) {
			result = this.table.Columns[this.GetColumnIndex(index)].ReadOnly;
		}
		if (this.column != null) {
			result = this.column.ReadOnly;
		}
		if (this.array != null) {
			result = this.array.IsReadOnly;
		}
		return result;
	}
	public MappingType GetColumnMapping(int index) {
		if (index < 0 || index >= this.GetVisibleColumnCount()) {
			throw new IndexOutOfRangeException("");
		}
		MappingType result = MappingType.Hidden;
		if (this.table != null) {
			result = this.table.Columns[this.GetColumnIndex(index)].ColumnMapping;
		}
		if (this.column != null) {
			result = this.column.ColumnMapping;
		}
		if (this.array != null) {
			throw new ArgumentException("");
		}
		return result;
	}
	public Type GetColumnType(int index) {
		if (index < 0 || index >= this.GetVisibleColumnCount()) {
			throw new IndexOutOfRangeException("");
		}
		Type result = null;
		if (this.table != null) {
			result = this.table.Columns[this.GetColumnIndex(index)].DataType;
		}
		if (this.column != null) {
			result = this.column.DataType;
		}
		if (this.array != null) {
			result = this.GetArrayElementType(this.array);
		}
		return result;
	}
	public object GetColumnDefaultValue(int index) {
		if (index < 0 || index >= this.GetVisibleColumnCount()) {
			throw new IndexOutOfRangeException("");
		}
		object result = null;
		if (this.table != null) {
			result = this.table.Columns[this.GetColumnIndex(index)].DefaultValue;
		}
		if (this.column != null) {
			result = this.column.DefaultValue;
		}
		if (this.array != null) {
			throw new ArgumentException("");
		}
		return result;
	}
	public bool GetColumnAllowsNull(int index) {
		if (index < 0 || index >= this.GetVisibleColumnCount()) {
			throw new IndexOutOfRangeException("");
		}
		bool result = false;
		if (this.table != null) {
			result = this.table.Columns[this.GetColumnIndex(index)].AllowDBNull;
		}
		if (this.column != null) {
			result = this.column.AllowDBNull;
		}
		if (this.array != null) {
			throw new ArgumentException("");
		}
		return result;
	}
	private Type GetArrayElementType(Array array) {
		Type result = null;
		if (array.Rank == 1) {
			Array firstRow = array.GetValue(0) as Array;
			if (firstRow == null) {
				result = array.GetValue(0).GetType();
			} else {
				result = firstRow.GetValue(0).GetType();
			}
		} else if (array.Rank == 2) {
			result = array.GetValue(0, 0).GetType();
		}
		return result;
	}
	private string[] BuildColumnNames() {
		string[] result = null;
		if (this.table != null) {
			ArrayList names = new ArrayList();
			for (int i = 0; i < this.columnCount; i++) {
				DataColumn dataColumn = this.table.Columns[i];
				if (dataColumn.ColumnMapping != MappingType.Hidden) {
					names.Add(dataColumn.ColumnName);
				}
			}
			result = names.ToArray(typeof(string)) as string[];
		}
		if (this.column != null && this.column.ColumnMapping != MappingType.Hidden) {
			result = new string[]
			{
				this.column.ColumnName
			};
		}
		return result;
	}
	private string[] BuildColumnCaptions() {
		string[] result = null;
		if (this.table != null) {
			ArrayList captions = new ArrayList();
			for (int i = 0; i < this.columnCount; i++) {
				DataColumn dataColumn = this.table.Columns[i];
				if (dataColumn.ColumnMapping == MappingType.Hidden) {
					continue;
				}
				if (dataColumn.Caption != string.Empty) {
					captions.Add(dataColumn.Caption);
				} else {
					captions.Add(dataColumn.ColumnName);
				}
			}
			result = captions.ToArray(typeof(string)) as string[];
		}
		if (this.column != null && this.column.ColumnMapping != MappingType.Hidden) {
			if (this.column.Caption != string.Empty) {
				result = new string[]
				{
					this.column.Caption
				};
			} else {
				result = new string[]
				{
					this.column.ColumnName
				};
			}
		}
		return result;
	}
	private bool IsValidArray(Array array, ref int columns) {
		if (array.Rank == 2) {
			columns = array.GetLength(1);
			return true;
		}
		if (array.Rank != 1) {
			return false;
		}
		Array firstRow = array.GetValue(0) as Array;
		if (firstRow == null) {
			columns = 1;
			return true;
		}
		if (firstRow.Rank > 1) {
			return false;
		}
		int width = firstRow.GetLength(0);
		columns = width;
		for (int i = 1; i < array.Length; i++) {
			Array row = array.GetValue(i) as Array;
			int rowWidth = 0;
			if (row != null) {
				if (row.Rank > 1) {
					return false;
				}
				rowWidth = row.GetLength(0);
			}
			if (width != rowWidth) {
				return false;
			}
		}
		return true;
	}
	private void Initialize(DataTable table) {
		if (table.Columns.Count == 0) {
			table.Columns.Add("");
		}
		this.table = table;
		this.columnCount = this.table.Columns.Count;
		this.rowCount = this.table.Rows.Count;
		this.table.ColumnChanged += new DataColumnChangeEventHandler(this.OnColumnChanged);
		this.table.RowChanged += new DataRowChangeEventHandler(this.OnRowChanged);
		this.table.RowDeleted += new DataRowChangeEventHandler(this.OnRowDeleted);
	}
	private int GetVisibleColumnCount() {
		int result = 0;
		if (this.table != null) {
			for (int i = 0; i < this.columnCount; i++) {
				if (this.table.Columns[i].ColumnMapping != MappingType.Hidden) {
					result++;
				}
			}
		}
		if (this.column != null) {
			if (this.column.ColumnMapping != MappingType.Hidden) {
				result = 1;
			} else {
				result = 0;
			}
		}
		if (this.array != null) {
			result = this.columnCount;
		}
		return result;
	}
	private int GetColumnIndex(int index) {
		if (index < 0 || index >= this.GetVisibleColumnCount()) {
			throw new IndexOutOfRangeException("");
		}
		int result = 0;
		if (this.table != null) {
			int remaining = index;
			int i = 0;
			while (remaining > -1) {
				if (this.table.Columns[i].ColumnMapping != MappingType.Hidden) {
					remaining--;
				}
				i++;
			}
			result = i - 1;
		}
		if (this.column != null) {
			if (this.column.ColumnMapping == MappingType.Hidden) {
				throw new ArgumentException("");
			}
			result = 0;
		}
		if (this.array != null) {
			result = index;
		}
		return result;
	}
	private void OnRowDeleted(object sender, DataRowChangeEventArgs e)
	{
		this.ClearRowCache();
	}
	private void OnRowChanged(object sender, DataRowChangeEventArgs e)
	{
		this.ClearRowCache();
	}
	private void OnColumnChanged(object sender, DataColumnChangeEventArgs e)
	{
		this.ClearRowCache();
	}
	private void ClearRowCache()
	{
		this.cachedRows = null;
	}
	private string[] GetArrayRow(Array array, ref int rowIndex)
	{
		string[] result = null;
		if (array.Rank == 1) {
			Array firstRow = array.GetValue(0) as Array;
			result = new string[this.columnCount];
			if (firstRow != null) {
				Array row = array.GetValue(rowIndex) as Array;
				for (int i = 0; i < this.columnCount; i++) {
					result[i] = Convert.ToString(row.GetValue(i));
				}
			} else {
				for (int i = 0; i < this.columnCount; i++) {
					result[i] = Convert.ToString(array.GetValue(rowIndex));
				}
			}
		} else if (array.Rank == 2) {
			result = new string[this.columnCount];
			for (int i = 0; i < this.columnCount; i++) {
				result[i] = Convert.ToString(array.GetValue(rowIndex, i));
			}
		} else {
			throw new ArgumentException("", "");
		}
		rowIndex = rowIndex + 1;
		return result;
	}
	private string[] GetColumnRow(DataColumn column, ref int rowIndex)
	{
		if (column.ColumnMapping == MappingType.Hidden) {
			throw new ArgumentException("");
		}
		string[] result = null;
		if (!this.enabled) {
			result = new string[]
			{
				Convert.ToString(column.Table.Rows[rowIndex][column.ColumnName])
			};
		} else {
			if (this.cachedRows == null) {
				this.cachedRows = column.Table.Select();
			}
			result = new string[]
			{
				Convert.ToString(this.cachedRows[rowIndex][column.ColumnName])
			};
		}
		rowIndex = rowIndex + 1;
		return result;
	}
	private string[] GetTableRow(DataTable table, ref int rowIndex)
	{
		if (table.Rows.Count <= 0) {
			throw new ArgumentException("");
		}
		if (rowIndex < 0 || rowIndex >= table.Rows.Count) {
			throw new IndexOutOfRangeException("");
		}
		object[] items = null;
		if (!this.enabled) {
			items = table.Rows[rowIndex].ItemArray;
		} else {
			if (this.cachedRows == null) {
				this.cachedRows = table.Select();
			}
			items = this.cachedRows[rowIndex].ItemArray;
		}
		ArrayList values = new ArrayList();
		for (int i = 0; i < items.Length; i++) {
			if (table.Columns[i].ColumnMapping != MappingType.Hidden) {
				values.Add(Convert.ToString(items[i]));
			}
		}
		rowIndex = rowIndex + 1;
		return values.ToArray(typeof(string)) as string[];
	}
	private static DataTable GetTable(DataSet dataSet, string tableName)
	{
		if (dataSet == null) {
			throw new ArgumentNullException("", "");
		}
		if (dataSet.Tables.Count <= 0) {
			throw new ArgumentException("", "");
		}
		if (tableName == null || tableName == string.Empty) {
			return dataSet.Tables[0];
		}
		if (!dataSet.Tables.Contains(tableName)) {
			throw new ArgumentNullException("", tableName);
		}
		return dataSet.Tables[tableName];
	}
	private static DataTable GetTable(DataView view)
	{
		if (view == null) {
			throw new ArgumentNullException("", "");
		}
		return view.Table;
	}
	private DataTable table;
	private int rowCount;
	private int columnCount;
	private bool enabled = true;
	private DataColumn column;
	private Array array;
	private DataRow[] cachedRows;
}
