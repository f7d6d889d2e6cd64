using System;
using System.Collections;
using System.Data;

// Role: Wraps an array, a data column or a data table so we can treat them uniformly.
internal class TableView {
  public TableView(System.Data.DataTable Table) {
    if (Table == null)
      throw new System.ArgumentNullException("DataTable", "Cannot create a DataTableWrapper with a null DataTable");

    Initialize(Table);
  }
  public TableView(System.Data.DataSet Set, string TableName) : this(InitialDataTableFromDataSet(Set, TableName)) {}
  public TableView(System.Data.DataView View)                  : this(InitialDataTableFromDataView(View)) { }
  public TableView(System.Data.DataColumn Column) {
    if (Column == null || Column.Table == null)
      throw new System.ArgumentNullException("DataColumn", "Cannot create a DataTableWrapper with a null DataColumn or with a DataColumn that is not connected to a DataTable");

    _DataColumn = Column;
    _VirtualColumnCount = 1;
    _RowCount = _DataColumn.Table.Rows.Count;
  }
  public TableView(System.Array Rows) {
    if (Rows == null)
      throw new System.ArgumentException("Array", "Cannot create a DataTableWrapper with a null Rows array");

    if (IsRectangularArray(Rows, ref _VirtualColumnCount) == false)
      throw new System.ArgumentException("Array", "Cannot create a DataTableWrapper with a non-rectangular Rows array");

    _Array    = Rows;
    _RowCount = _Array.GetLength(0);
  }

  public string[] GetRowValues(ref int i) {
    string[] Row;

    if (i < 0) throw new System.IndexOutOfRangeException("Row index cannot be negative");

    Row = null;

    if (i < _RowCount) {
      if      (_DataTable     != null) Row = GetRowFromDataTable(_DataTable,     ref i);
      else if (_DataColumn    != null) Row = GetRowFromDataColumn(_DataColumn,   ref i);
      else if (_Array         != null) Row = GetRowFromArray(_Array,             ref i);
    }

    return Row;
  }

  public bool IsColumnReadOnly(int i) {
    bool ReadOnly = false;

    if (i < 0 || i >= DataTableColumnCount()) throw new System.IndexOutOfRangeException("Column index is out of range");

    if      (_DataTable  != null) ReadOnly = _DataTable.Columns[MapUIColumnToDataColumn(i)].ReadOnly;
    else if (_DataColumn != null) ReadOnly = _DataColumn.ReadOnly;
    else if (_Array      != null) ReadOnly = _Array.IsReadOnly;

    return ReadOnly;
  }

  public MappingType GetColumnMapping(int i) {
    MappingType Mapping = MappingType.Hidden;

    if (i < 0 || i >= DataTableColumnCount()) throw new System.IndexOutOfRangeException("Column index is out of range");

    if      (_DataTable  != null) Mapping = _DataTable.Columns[MapUIColumnToDataColumn(i)].ColumnMapping;
    else if (_DataColumn != null) Mapping = _DataColumn.ColumnMapping;
    else if (_Array      != null) throw new System.ArgumentException("An array has no column mapping");

    return Mapping;
  }

  public System.Type GetColumnType(int i) {
    System.Type Type = null;

    if (i < 0 || i >= DataTableColumnCount()) throw new System.IndexOutOfRangeException("Column index is out of range");

    if      (_DataTable  != null) Type = _DataTable.Columns[MapUIColumnToDataColumn(i)].DataType;
    else if (_DataColumn != null) Type = _DataColumn.DataType;
    else if (_Array      != null) Type = GetArrayDataType(_Array);

    return Type;
  }

  public object GetDefaultValue(int i) {
    object DefaultValue = null;

    if (i < 0 || i >= DataTableColumnCount()) throw new System.IndexOutOfRangeException("Column index is out of range");

    if      (_DataTable  != null) DefaultValue = _DataTable.Columns[MapUIColumnToDataColumn(i)].DefaultValue;
    else if (_DataColumn != null) DefaultValue = _DataColumn.DefaultValue;
    else if (_Array      != null) throw new System.ArgumentException("An array has no default value");

    return DefaultValue;
  }

  public bool AllowsNull(int i) {
    bool AllowDBNull = false;

    if (i < 0 || i >= DataTableColumnCount()) throw new System.IndexOutOfRangeException("Column index is out of range");

    if      (_DataTable  != null) AllowDBNull = _DataTable.Columns[MapUIColumnToDataColumn(i)].AllowDBNull;
    else if (_DataColumn != null) AllowDBNull = _DataColumn.AllowDBNull;
    else if (_Array      != null) throw new System.ArgumentException("An array has no null setting");

    return AllowDBNull;
  }

  private bool           _AllowCheckDBNull = true;
  private TableView()           { }

  //--------------------------------- helper methods to initialize the class data --------------------------------

  private static System.Data.DataTable InitialDataTableFromDataSet(System.Data.DataSet Set, string TableName) {
    DataTable Table;

    if (Set == null) throw new System.ArgumentNullException("DataSet", "Cannot create a DataTableWrapper with a null DataSet");

    if (Set.Tables.Count == 0) throw new System.ArgumentException("Cannot create a DataTableWrapper with a DataSet that holds no tables", "DataSet");

    if (TableName != null && TableName != string.Empty) { // Fetch the table
      if (Set.Tables.Contains(TableName) == false) throw new System.ArgumentNullException("TableName", TableName);
      else                                         Table = Set.Tables[TableName];
    }
    else { // Fetch the first table - synonym for DataTable with no name
      Table = Set.Tables[0];
    }

    return Table;
  }
  private static System.Data.DataTable InitialDataTableFromDataView(System.Data.DataView View) {
    if (View == null) {
       throw new System.ArgumentNullException("DataView", "Cannot create a DataTableWrapper with a null DataView");
    }

    return View.Table;
  }

  private System.Type GetArrayDataType(Array Rows) {
    Array     Row;
    System.Type Type = null;

    switch (Rows.Rank) {
      case 1: Row = Rows.GetValue(0) as Array;

              if (Row != null) Type = Row.GetValue(0).GetType(); // Array of arrays
              else             Type = Rows.GetValue(0).GetType();

              break;
      case 2: Type = Rows.GetValue(0, 0).GetType();
              break;
    }

    return Type;
  }

  // Returns the names of the visible columns.
  private string[] CalculateColumnNames() {
    ArrayList NameList;
    int       i;
    string[]  Names = null;

    if (_DataTable != null) {
      NameList = new ArrayList();

      for (i = 0; i < _VirtualColumnCount; i ++) {
        System.Data.DataColumn Column = _DataTable.Columns[i];

        // Skip invisible columns
        if (Column.ColumnMapping == MappingType.Hidden) continue;

        NameList.Add(Column.ColumnName);
      }

      Names = NameList.ToArray(typeof(string)) as string[];
    }
    else if (_DataColumn != null) {
      if (_DataColumn.ColumnMapping != MappingType.Hidden)
        Names = new string[] { _DataColumn.ColumnName };
    }

    return Names;
  }

  // Returns the headers of the visible columns: the column caption, or the column name when there is no caption.
  private string[] CalculateCaptions() {
    System.Collections.ArrayList CaptionList;
    int                          i;
    string[]                     Captions = null;

    if (_DataTable != null) {
      CaptionList = new ArrayList();

      for (i = 0; i < _VirtualColumnCount; i ++) {
        System.Data.DataColumn Column = _DataTable.Columns[i];

        // Skip invisible columns
        if (Column.ColumnMapping == MappingType.Hidden) continue;

        if (Column.Caption != string.Empty) CaptionList.Add(Column.Caption); // Use the column caption
        else                                CaptionList.Add(Column.ColumnName); // No caption, use the column name
      }

      Captions = CaptionList.ToArray(typeof(string)) as string[];
    }
    else if (_DataColumn != null) {
      if (_DataColumn.ColumnMapping != MappingType.Hidden) {
        if (_DataColumn.Caption != string.Empty) { // Use the column caption
          Captions = new string[] { _DataColumn.Caption };
        }
        else { // No caption, use the column name
          Captions = new string[] { _DataColumn.ColumnName };
        }
      }
    }

    return Captions;
  }

  /// Checks whether the given Array is a two-dimensional array, a
  /// one-dimensional array of values or an array of arrays of equal
  /// length, and returns its number of columns.
  private bool IsRectangularArray(Array ToValidate, ref int virtualColumnCount) {
    int    ColumnCount, Length, Current;
    Array  Element;
    bool   IsRectangular = false;

    switch (ToValidate.Rank) {
      case 1:  ColumnCount = 0;
               Element     = ToValidate.GetValue(0) as Array;

               // A one-dimensional array of values has a single column
               if (Element == null) {
                 virtualColumnCount = ColumnCount = ColumnCount + 1;
                 IsRectangular      = true;
                 break;
               }

               if (Element.Rank > 1) return false;

               // The first row gives the expected length
               ColumnCount        = Element.GetLength(0);
               virtualColumnCount = ColumnCount;
               IsRectangular      = true;

               // Every other row must have the same length
               for (Current = 1; Current < ToValidate.Length; Current ++) {
                 Element = ToValidate.GetValue(Current) as Array;
                 Length  = 0;

                 if (Element != null) {
                   if (Element.Rank > 1) return false;

                   Length = Element.GetLength(0);
                 }

                 if (ColumnCount != Length) return false;
               }

               break;

      // A two-dimensional array is rectangular by definition
      case 2:  virtualColumnCount = ToValidate.GetLength(1);
               IsRectangular      = true;
               break;
    }

    return IsRectangular;
  }

  // Private function to initialize the TableWrapper using a table that the
  // user passes in.
  private void Initialize(DataTable Table) {
    if (Table.Columns.Count == 0) { // Add a default column because it is not allowed to have a zero column DataTable
      Table.Columns.Add("Default");
    }

    _DataTable        =  Table;
    _VirtualColumnCount           =  _DataTable.Columns.Count;

    _RowCount           =  _DataTable.Rows.Count;

    // Hook up so we can get notified when the DataTable changes
    _DataTable.ColumnChanged += new DataColumnChangeEventHandler(DataTableColumnChanged);
    _DataTable.RowChanged     += new DataRowChangeEventHandler(DataTableRowChanged);
    _DataTable.RowDeleted     += new DataRowChangeEventHandler(DataTableRowDeleted);
  }

  // Handle the DataTable's row deleted event.
  private void DataTableRowDeleted( object sender, System.Data.DataRowChangeEventArgs e) {
    InvalidateDataRows();
  }

  // Handle the DataTable's row changed event.
  private void DataTableRowChanged(object sender, System.Data.DataRowChangeEventArgs e) {
    InvalidateDataRows();
  }

  // Handle the DataTable's column changed event.
  private void DataTableColumnChanged(object sender, System.Data.DataColumnChangeEventArgs e) {
    InvalidateDataRows();
  }

  private void InvalidateDataRows() {
    _DataRows = null;
  }

  // Returns the number of visible columns in this wrapper class.
  private int DataTableColumnCount() {
    int Count;
    int i;

    Count = 0;

    if      (_DataTable != null) {
      for (i = 0; i < _VirtualColumnCount; i ++) {
        System.Data.DataColumn Column = _DataTable.Columns[i];

        // Skip invisible columns
        if (Column.ColumnMapping == MappingType.Hidden) continue;

        Count ++;
      }
    }
    else if (_DataColumn != null) Count = _DataColumn.ColumnMapping == MappingType.Hidden ? 0 : 1;
    else if (_Array      != null) Count = _VirtualColumnCount;

    return Count;
  }

  // Maps the index of a visible column to the index of the wrapped column, skipping hidden columns.
  private int MapUIColumnToDataColumn(int i) {
    int Wrapper, Visibles, Mapped;

    if (i < 0 || i >= DataTableColumnCount()) throw new System.IndexOutOfRangeException("Column index is out of range");

    Mapped = 0;

    if      (_DataTable    != null) {
      Visibles = i;

      for (Wrapper = 0; Visibles > -1; Wrapper ++) {
        // Only visible columns count towards the index
        if (_DataTable.Columns[Wrapper].ColumnMapping != MappingType.Hidden) Visibles --;
      }

      Mapped = Wrapper - 1;
    }
    else if (_DataColumn   != null) {
      if (_DataColumn.ColumnMapping == MappingType.Hidden) throw new System.ArgumentException("The column is hidden");

      Mapped = 0;
    }
    else if (_Array        != null) Mapped = i;

    return Mapped;
  }

  private string[] GetRowFromArray(Array Rows, ref int i) {
    int    j;
    Array  NestedArray;
    string[] Row;

    switch (Rows.Rank) {
      case 1: NestedArray = Rows.GetValue(0) as Array;

              Row = new string[ _VirtualColumnCount ];

              if (NestedArray != null) { // Wrapping an array of arrays.
                NestedArray = Rows.GetValue(i) as Array;

                for (j = 0; j < _VirtualColumnCount; j ++) {
                  object Value = NestedArray.GetValue(j);
                  Row[j] = Convert.ToString(Value);
                }
              }
              else { // Rows is a one-dimensional array of values.
                for (j = 0; j < _VirtualColumnCount; j ++) {
                  object Value = Rows.GetValue(i);
                  Row[j] = Convert.ToString(Value);
                }
              }

              break;

      case 2: // Rows is a two-dimensional array.
              Row = new string[ _VirtualColumnCount ];

              for (j = 0; j < _VirtualColumnCount; j ++) {
                object Value = Rows.GetValue(i, j);
                Row[j] = Convert.ToString(Value);
              }

              break;

      default: throw new System.ArgumentException("Invalid number of arguments", "Array");
    }

    i ++;
    return Row;
  }

  private string[] GetRowFromDataColumn(DataColumn Value, ref int i) {
    object    Val;
    string[] Row;

    if (Value.ColumnMapping == MappingType.Hidden) throw new System.ArgumentException("The column is hidden");

    if (!_AllowCheckDBNull) { // Read the row directly from the table.
      Val = Value.Table.Rows[i][Value.ColumnName];
    }
    else { // Select the rows once and read from the cached rows afterwards.
      if (_DataRows == null) _DataRows = Value.Table.Select();

      Val = _DataRows[i][Value.ColumnName];
    }

    Row = new string[] { Convert.ToString(Val) };

    i ++;

    return Row;
  }

  private string[] GetRowFromDataTable(DataTable Value, ref int i) {
    object[] Row;
    ArrayList   ColumnList;
    int         MaxOfColumn, Column;
    string[]  StringRow;

    if (Value.Rows.Count <= 0) throw new System.ArgumentException("The table has no rows");

    if (i < 0 || i >= Value.Rows.Count) throw new System.IndexOutOfRangeException("Row index is out of range");

    if (!_AllowCheckDBNull) { // Read the row directly from the table.
      Row = Value.Rows[i].ItemArray;
    }
    else { // Select the rows once and read from the cached rows afterwards.
      if (_DataRows == null) _DataRows = Value.Select();

      Row = _DataRows[i].ItemArray;
    }

    ColumnList  = new ArrayList();

    MaxOfColumn = Row.Length;

    for (Column = 0; Column < MaxOfColumn; Column ++) {
      // Hide any columns that the DataColumn specifies should be hidden from
      // the user
      if (Value.Columns[Column].ColumnMapping == MappingType.Hidden) continue;

      // Add the column to the display
      ColumnList.Add(Convert.ToString(Row[Column]));
    }

    i ++;

    StringRow = ColumnList.ToArray(typeof(string)) as string[];

    return StringRow;
  }

  // Public properties ---------------------------------------------------------------------

  internal bool Active {
    get { return _AllowCheckDBNull; }
    set { _AllowCheckDBNull = value; }
  }

  public int RowCount {
    get { return this._RowCount; }
  }

  public int VisibleCount {
    get { return DataTableColumnCount(); }
  }

  public string[] ColumnNames {
    get { return CalculateColumnNames(); }
  }

  public string[] DisplayHeaders {
    get { return CalculateCaptions(); }
  }

  private System.Data.DataTable _DataTable;
  private System.Data.DataColumn _DataColumn;
  private int _RowCount;
  private int _VirtualColumnCount;
  private Array _Array;
  private DataRow[] _DataRows;
}
