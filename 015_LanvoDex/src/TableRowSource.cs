/*
 * Exposes a DataTable, a single DataColumn or a 1-D, jagged or 2-D Array as rows of strings plus
 * per-column metadata, for callers that do not care which source backs the data. Each constructor
 * fills exactly one of table, column or array, and every public method tests those fields in turn,
 * so only the branch for the active source takes effect. Table columns whose ColumnMapping is
 * Hidden are skipped, so a visible index has to be mapped to a raw column index before metadata is
 * read. GetRowValues advances its ref row argument, so repeated calls walk the rows in order. In
 * table mode the table's change events clear a shared snapshot of rows.
 */
using System;
using System.Collections;
using System.Data;

internal class TableRowSource
{
  DataTable table;
  int rowCount;
  /// <summary>
  /// Table mode holds the raw column count including hidden columns, column mode holds 1, and array
  /// mode holds the width worked out by ValidateArray.
  /// </summary>
  int columnCount;
  DataColumn column;
  Array array;
  /// <summary>
  /// Snapshot of rows taken by Select when cacheRows is on; ResetView sets it back to null so the
  /// next read takes a fresh snapshot.
  /// </summary>
  DataRow[] rows;
  bool cacheRows = true;

  internal bool CacheRows
  {
    get { return cacheRows; }
    set { cacheRows = value; }
  }

  public int RowCount
  {
    get { return rowCount; }
  }

  public int ColumnCount
  {
    get { return GetVisibleColumnCount(); }
  }

  public string[] ColumnNames
  {
    get { return GetColumnNames(); }
  }

  public string[] ColumnCaptions
  {
    get { return GetColumnCaptions(); }
  }

  private TableRowSource() { }

  /// <summary>
  /// Every table-based constructor ends here, so the null check and the event wiring in AttachTable
  /// apply to all of them.
  /// </summary>
  public TableRowSource(DataTable table)
  {
    if (table == null)
    {
      throw new ArgumentNullException(SR.arguments_null, MainResources.GetString("NamedPosition_Unknown"));
    }
    AttachTable(table);
  }

  /// <summary>
  /// GetTable runs before the chained constructor, so an empty DataSet or an unknown table name
  /// throws before any state is set.
  /// </summary>
  public TableRowSource(DataSet dataSet, string tableName) : this(GetTable(dataSet, tableName)) { }

  public TableRowSource(DataView view) : this(GetTable(view)) { }

  /// <summary>
  /// Column mode reads its cells through column.Table, which is why a detached column is rejected,
  /// and the row count is taken from that table once.
  /// </summary>
  public TableRowSource(DataColumn column)
  {
    if (column == null)
    {
      throw new ArgumentNullException(SR.Arguments_Unknown, SR.Arguments_Unknown);
    }
    if (column.Table == null)
    {
      throw new ArgumentNullException(SR.Arguments_Unknown, SR.Arguments_Unknown);
    }
    this.column = column;
    this.columnCount = 1;
    this.rowCount = this.column.Table.Rows.Count;
  }

  /// <summary>
  /// ValidateArray sets columnCount through its ref parameter, and the row count is the length of
  /// the first dimension: the number of outer elements for 1-D and jagged arrays, and the row
  /// dimension for 2-D arrays.
  /// </summary>
  public TableRowSource(Array array)
  {
    if (array == null)
    {
      throw new ArgumentException(SR.Arguments_Unknown, SR.Arguments_Unknown);
    }
    if (!ValidateArray(array, ref columnCount))
    {
      throw new ArgumentException(SR.arguments_null, SR.arguments_null);
    }
    this.array = array;
    this.rowCount = this.array.GetLength(0);
  }

  /// <summary>
  /// Returns null instead of throwing when row is at or past rowCount, so a caller can loop until
  /// null comes back; on success row has been advanced by one.
  /// </summary>
  public string[] GetRowValues(ref int row)
  {
    if (row < 0)
    {
      throw new IndexOutOfRangeException(SR.index_out_of_range);
    }
    string[] values = null;
    // rowCount is fixed when the source is attached, and the event handlers only clear the row
    // snapshot.
    if (row < rowCount)
    {
      if (table != null)
      {
        values = GetTableRow(table, ref row);
      }
      if (column != null)
      {
        values = GetColumnRow(column, ref row);
      }
      if (array != null)
      {
        values = GetArrayRow(array, ref row);
      }
    }
    return values;
  }

  public bool IsColumnReadOnly(int index)
  {
    if (index < 0 || index >= GetVisibleColumnCount())
    {
      throw new IndexOutOfRangeException(SR.index_out_of_range);
    }
    bool readOnly = false;
    if (table != null)
    {
      readOnly = table.Columns[GetRawColumnIndex(index)].ReadOnly;
    }
    if (column != null)
    {
      readOnly = column.ReadOnly;
    }
    if (array != null)
    {
      readOnly = array.IsReadOnly;
    }
    return readOnly;
  }

  /// <summary>
  /// Array mode has no column metadata, so after the index check it throws instead of returning a
  /// mapping; GetDefaultValue and AllowsNull below do the same.
  /// </summary>
  public MappingType GetColumnMapping(int index)
  {
    if (index < 0 || index >= GetVisibleColumnCount())
    {
      throw new IndexOutOfRangeException(SR.index_out_of_range);
    }
    MappingType mapping = MappingType.Hidden;
    if (table != null)
    {
      mapping = table.Columns[GetRawColumnIndex(index)].ColumnMapping;
    }
    if (column != null)
    {
      mapping = column.ColumnMapping;
    }
    if (array != null)
    {
      throw new ArgumentException(SR.Arguments_Unknown);
    }
    return mapping;
  }

  public Type GetColumnType(int index)
  {
    if (index < 0 || index >= GetVisibleColumnCount())
    {
      throw new IndexOutOfRangeException(SR.index_out_of_range);
    }
    Type type = null;
    if (table != null)
    {
      type = table.Columns[GetRawColumnIndex(index)].DataType;
    }
    if (column != null)
    {
      type = column.DataType;
    }
    if (array != null)
    {
      type = GetArrayElementType(array);
    }
    return type;
  }

  public object GetDefaultValue(int index)
  {
    if (index < 0 || index >= GetVisibleColumnCount())
    {
      throw new IndexOutOfRangeException(SR.index_out_of_range);
    }
    object value = null;
    if (table != null)
    {
      value = table.Columns[GetRawColumnIndex(index)].DefaultValue;
    }
    if (column != null)
    {
      value = column.DefaultValue;
    }
    if (array != null)
    {
      throw new ArgumentException(SR.Arguments_Unknown);
    }
    return value;
  }

  public bool AllowsNull(int index)
  {
    if (index < 0 || index >= GetVisibleColumnCount())
    {
      throw new IndexOutOfRangeException(SR.index_out_of_range);
    }
    bool allowNull = false;
    if (table != null)
    {
      allowNull = table.Columns[GetRawColumnIndex(index)].AllowDBNull;
    }
    if (column != null)
    {
      allowNull = column.AllowDBNull;
    }
    if (array != null)
    {
      throw new ArgumentException(SR.Arguments_Unknown);
    }
    return allowNull;
  }

  /// <summary>
  /// The type comes only from the first element (the first cell of the first row for jagged
  /// arrays), so it assumes every element has the same type.
  /// </summary>
  private Type GetArrayElementType(Array values)
  {
    Type type = null;
    switch (values.Rank)
    {
      case 1:
        // In a 1-D array whose first element is itself an Array, the source is treated as jagged
        // and the first inner element decides the type.
        Array first = values.GetValue(0) as Array;
        if (first == null)
        {
          type = values.GetValue(0).GetType();
        }
        else
        {
          type = first.GetValue(0).GetType();
        }
        break;
      case 2:
        type = values.GetValue(0, 0).GetType();
        break;
    }
    return type;
  }

  /// <summary>
  /// Returns the names of visible columns only, in raw order. In column mode a hidden column leaves
  /// the result null.
  /// </summary>
  private string[] GetColumnNames()
  {
    string[] names = null;
    if (table != null)
    {
      ArrayList list = new ArrayList();
      for (int col = 0; col < columnCount; ++col)
      {
        DataColumn current = table.Columns[col];
        if (current.ColumnMapping != MappingType.Hidden)
        {
          list.Add(current.ColumnName);
        }
      }
      names = list.ToArray(typeof(string)) as string[];
    }
    if (column != null)
    {
      if (column.ColumnMapping != MappingType.Hidden)
      {
        names = new string[] { column.ColumnName };
      }
    }
    return names;
  }

  private string[] GetColumnCaptions()
  {
    string[] captions = null;
    if (table != null)
    {
      ArrayList list = new ArrayList();
      for (int col = 0; col < columnCount; ++col)
      {
        DataColumn current = table.Columns[col];
        if (current.ColumnMapping != MappingType.Hidden)
        {
          // A column with an empty caption falls back to its ColumnName, so every visible column
          // gets one entry.
          if (current.Caption != string.Empty)
          {
            list.Add(current.Caption);
          }
          else
          {
            list.Add(current.ColumnName);
          }
        }
      }
      captions = list.ToArray(typeof(string)) as string[];
    }
    if (column != null)
    {
      if (column.ColumnMapping != MappingType.Hidden)
      {
        if (column.Caption != string.Empty)
        {
          captions = new string[] { column.Caption };
        }
        else
        {
          captions = new string[] { column.ColumnName };
        }
      }
    }
    return captions;
  }

  /// <summary>
  /// Rank 1 with non-array elements counts as one column. A jagged array is valid only when every
  /// row is a 1-D array with the same length as the first row. Any rank other than 1 or 2 is
  /// invalid.
  /// </summary>
  private bool ValidateArray(Array values, ref int columns)
  {
    bool valid = false;
    switch (values.Rank)
    {
      case 1:
        {
          int width = 0;
          Array first = values.GetValue(0) as Array;
          if (first == null)
          {
            columns = width + 1;
            valid = true;
            break;
          }
          if (first.Rank > 1)
          {
            valid = false;
            break;
          }
          width = first.GetLength(0);
          columns = width;
          valid = true;
          for (int i = 1; i < values.Length; ++i)
          {
            int length = 0;
            Array item = values.GetValue(i) as Array;
            // A non-array element keeps length at 0, so it passes only when the first row also has
            // zero length; for example, first row length 3 followed by a plain value fails.
            if (item != null)
            {
              if (item.Rank > 1)
              {
                return false;
              }
              length = item.GetLength(0);
            }
            if (width != length)
            {
              return false;
            }
          }
          break;
        }
      case 2:
        columns = values.GetLength(1);
        valid = true;
        break;
    }
    return valid;
  }

  private void AttachTable(DataTable source)
  {
    // A table without columns gets one column added, named from a resource string, so that it
    // always has at least one column; this changes the caller's table.
    if (source.Columns.Count == 0)
    {
      source.Columns.Add(SR.InternalError_Unknown);
    }
    this.table = source;
    this.columnCount = this.table.Columns.Count;
    this.rowCount = this.table.Rows.Count;
    // Any cell, row or delete change discards the cached snapshot, so cached reads do not return
    // rows that existed before the change.
    table.ColumnChanged += new DataColumnChangeEventHandler(this.OnDataColumnChanged);
    table.RowChanged += new DataRowChangeEventHandler(this.OnDataRowChanged);
    table.RowDeleted += new DataRowChangeEventHandler(this.OnDataRowDeleted);
  }

  private void OnDataRowDeleted(object sender, DataRowChangeEventArgs e) { ResetView(); }
  private void OnDataRowChanged(object sender, DataRowChangeEventArgs e) { ResetView(); }

  private void OnDataColumnChanged(object sender, DataColumnChangeEventArgs e) { ResetView(); }
  private void ResetView() { rows = null; }

  private int GetVisibleColumnCount()
  {
    int count = 0;
    if (table != null)
    {
      // Counts over the raw columnCount captured at attach time, checking each column's current
      // mapping.
      for (int col = 0; col < columnCount; ++col)
      {
        if (table.Columns[col].ColumnMapping != MappingType.Hidden)
        {
          ++count;
        }
      }
    }
    if (column != null)
    {
      if (column.ColumnMapping != MappingType.Hidden)
      {
        count = 1;
      }
      else
      {
        count = 0;
      }
    }
    if (array != null)
    {
      count = columnCount;
    }
    return count;
  }

  /// <summary>
  /// Maps a visible index to a raw table index by walking columns until index plus one visible
  /// columns have been passed. Example: with A visible, B hidden and C visible, index 1 stops at
  /// col 3, so the raw index is 2.
  /// </summary>
  private int GetRawColumnIndex(int index)
  {
    if (index < 0 || index >= GetVisibleColumnCount())
    {
      throw new IndexOutOfRangeException(SR.Arguments_Unknown);
    }
    int rawIndex = 0;
    if (table != null)
    {
      int remaining = index;
      int col = 0;
      while (remaining > -1)
      {
        if (table.Columns[col].ColumnMapping != MappingType.Hidden)
        {
          --remaining;
        }
        ++col;
      }
      rawIndex = col - 1;
    }
    if (column != null)
    {
      // A hidden single column has no visible index 0, but the GetVisibleColumnCount check above
      // already rejects every index in that case.
      if (column.ColumnMapping == MappingType.Hidden)
      {
        throw new ArgumentException(SR.Arguments_Unknown);
      }
      rawIndex = 0;
    }
    if (array != null)
    {
      rawIndex = index;
    }
    return rawIndex;
  }

  private string[] GetArrayRow(Array values, ref int row)
  {
    string[] data = null;
    switch (values.Rank)
    {
      case 1:
        Array first = values.GetValue(0) as Array;
        if (first == null)
        {
          // In a flat 1-D array columnCount is 1, so the loop copies the single element for this
          // row.
          data = new string[columnCount];
          for (int i = 0; i < columnCount; ++i)
          {
            data[i] = Convert.ToString(values.GetValue(row));
          }
        }
        else
        {
          data = new string[columnCount];
          // For a jagged array each row is an inner array and its elements are read up to the
          // width checked by ValidateArray.
          Array current = values.GetValue(row) as Array;
          for (int i = 0; i < columnCount; ++i)
          {
            data[i] = Convert.ToString(current.GetValue(i));
          }
        }
        break;
      case 2:
        data = new string[columnCount];
        for (int j = 0; j < columnCount; ++j)
        {
          data[j] = Convert.ToString(values.GetValue(row, j));
        }
        break;
      default:
        throw new ArgumentException(SR.arguments_null, SR.Arguments_Unknown);
    }
    // Advancing row here is what makes GetRowValues step forward; the same happens in GetColumnRow
    // and GetTableRow.
    ++row;
    return data;
  }

  private string[] GetColumnRow(DataColumn source, ref int row)
  {
    if (source.ColumnMapping == MappingType.Hidden)
    {
      throw new ArgumentException(SR.Arguments_Unknown);
    }
    string[] data = null;
    if (cacheRows)
    {
      if (rows == null)
      {
        // The snapshot is taken once per reset and indexed by row, so row positions follow
        // Select's order instead of Rows.
        rows = source.Table.Select();
      }
      object cell = rows[row][source.ColumnName];
      data = new string[] { Convert.ToString(cell) };
    }
    else
    {
      object cell = source.Table.Rows[row][source.ColumnName];
      data = new string[] { Convert.ToString(cell) };
    }
    ++row;
    return data;
  }

  private string[] GetTableRow(DataTable source, ref int row)
  {
    // An empty table throws ArgumentException here, but GetRowValues already returns null for it
    // because rowCount is 0.
    if (source.Rows.Count <= 0)
    {
      throw new ArgumentException(SR.Arguments_Unknown);
    }
    if (row < 0 || row >= source.Rows.Count)
    {
      throw new IndexOutOfRangeException(SR.index_out_of_range);
    }
    object[] items = null;
    if (cacheRows)
    {
      if (rows == null)
      {
        rows = source.Select();
      }
      items = rows[row].ItemArray;
    }
    else
    {
      items = source.Rows[row].ItemArray;
    }
    ArrayList list = new ArrayList();
    int itemCount = items.Length;
    // Walks the full ItemArray and keeps only visible columns, so the result lines up with
    // ColumnNames and ColumnCaptions.
    for (int col = 0; col < itemCount; ++col)
    {
      if (source.Columns[col].ColumnMapping != MappingType.Hidden)
      {
        list.Add(Convert.ToString(items[col]));
      }
    }
    ++row;
    return (list.ToArray(typeof(string)) as string[]);
  }

  private static DataTable GetTable(DataSet dataSet, string tableName)
  {
    if (dataSet == null)
    {
      throw new ArgumentNullException(SR.Arguments_Unknown, SR.Arguments_Unknown);
    }
    if (dataSet.Tables.Count <= 0)
    {
      throw new ArgumentException(SR.Arguments_Unknown, SR.Arguments_Unknown);
    }
    DataTable data = null;
    // A null or empty name selects the first table instead of requiring a match.
    if (tableName == null || tableName == string.Empty)
    {
      data = dataSet.Tables[0];
    }
    else
    {
      if (!dataSet.Tables.Contains(tableName))
      {
        // A name that is not found throws ArgumentNullException, with the requested name passed as
        // the message argument.
        throw new ArgumentNullException(SR.Arguments_Unknown, tableName);
      }
      data = dataSet.Tables[tableName];
    }
    return data;
  }

  private static DataTable GetTable(DataView view)
  {
    if (view == null)
    {
      throw new ArgumentNullException(SR.arguments_null, SR.Arguments_Unknown);
    }
    // Only the view's underlying table is used, so the view's filter and sort do not affect the
    // rows returned.
    return view.Table;
  }
}
