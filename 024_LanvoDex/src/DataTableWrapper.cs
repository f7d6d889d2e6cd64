internal class DataTableWrapper
{
    /// <summary>
    /// A <see cref="System.Data.DataTable"/> from which the binding takes place.
    /// </summary>
    private System.Data.DataTable table;
    /// <summary>
    /// Number of rows in the dataset.
    /// </summary>
    private int rowCount;
    /// <summary>
    /// Number of columns in the dataset.
    /// </summary>
    private int columnCount;
    /// <summary>
    /// A <see cref="System.Data.DataColumn"/> used when the binding source is a single data column.
    /// </summary>
    private System.Data.DataColumn column;

    /// <summary>
    /// A <see cref="System.Array"/> from which the binding takes place.
    /// </summary>
    private System.Array array;

    private bool useSelectedRows = true;
    /// <summary>
    /// Cached values from <see cref="System.Data.DataTable"/>.
    /// </summary>
    private System.Data.DataRow[] cachedRows;
    /// <summary>
    /// Gets or sets a value indicating whether rows of a <see cref="System.Data.DataTable"/> binding source
    /// are read from the cached result of <see cref="System.Data.DataTable.Select()"/>.
    /// </summary>
    internal bool UseSelectedRows
    {
        get { return useSelectedRows; }
        set { useSelectedRows = value; }
    }
    /// <summary>
    /// Gets the number of rows of a dataset.
    /// </summary>
    /// <value>Zero if the binding source is empty.</value>
    public int RowCount
    {
        get { return rowCount; }
    }
    /// <summary>
    /// Gets the number of visible columns of a dataset.
    /// </summary>
    /// <value>Zero if the binding source is empty.</value>
    public int VisibleColumnCount
    {
        get { return GetVisibleColumnCount(); }
    }
    /// <summary>
    /// Gets the names of the visible columns of a dataset.
    /// </summary>
    /// <returns>An array of type <see cref="string"/> containing the names of columns of a dataset.</returns>
    public string[] ColumnNames
    {
        get { return GetColumnNamesCore(); }
    }
    /// <summary>
    /// Gets the captions of the visible columns of a dataset; a column without a caption gives its name.
    /// </summary>
    /// <returns>An array of type <see cref="string"/> containing the captions of columns of a dataset.</returns>
    public string[] Captions
    {
        get { return GetCaptionsCore(); }
    }
    /// <summary>
    /// Initializes a new <see cref="DataTableWrapper"/> class.
    /// </summary>
    private DataTableWrapper()
    {
    }
    /// <summary>
    /// Initializes a new <see cref="DataTableWrapper"/> class.
    /// </summary>
    public DataTableWrapper(System.Data.DataTable dataTable)
    {
        // Validations ...
        if (dataTable == null)
        {
            throw new System.ArgumentNullException("dataTable", "data table cannot be null.");
        }
        // Validations OK -> execute action.
        SetTable(dataTable);
    }
    public DataTableWrapper(System.Data.DataSet dataSet, string dataTable) : this(GetTable(dataSet, dataTable))
    {
    }
    public DataTableWrapper(System.Data.DataView dataView) : this(GetTable(dataView))
    {
    }

    public DataTableWrapper(System.Data.DataColumn dataColumn)
    {
        if (dataColumn == null || dataColumn.Table == null)
        {
            throw new System.ArgumentNullException("dataColumn", "data column or its table cannot be null");
        }

        column = dataColumn;
        columnCount = 1;
        /* Since we have a table, rows of a table coincide with rows of our binding data source. */
        rowCount = column.Table.Rows.Count;
    }


    /// <summary>
    /// Initializes a new <see cref="DataTableWrapper"/> class.
    /// </summary>
    public DataTableWrapper(System.Array array)
    {
        // Validation ...
        if (array == null)
        {
            throw new System.ArgumentException("data array cannot be null", "array");
        }

        if (!TryGetArrayColumnCount(array, ref columnCount))
        {
            throw new System.ArgumentException(
                  "data array must have a rank of 1 (one), 2(two) or 3(three), for example: int a[], int b[][], int c[][][]",
                "array"
            );
        }

        this.array = array;
        rowCount = this.array.GetLength(0);
    }
    /// <summary>
    /// Reads the values of the visible columns at the specified <paramref name="row"/> as strings
    /// and advances <paramref name="row"/> to the next row.
    /// </summary>
    /// <param name="row">Zero based row position.</param>
    /// <returns>The row values, or null when <paramref name="row"/> is past the last row.</returns>
    public string[] GetRow(ref int row)
    {
        // Validations ...
        if (row < 0)
        {
            throw new System.IndexOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("雴橵澸䌹譻總笿⤁⼃ⵅ耇葉訋菍糏稑蛓", 6));
        }

        string[] values = null;
        if (row >= rowCount)
        {
            return values;
        }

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
        return values;
    }
    /// <summary>
    /// Gets a value indicating whether a specified <paramref name="column"/> is read-only.
    /// </summary>
    /// <param name="column">Zero-based column position.</param>
    /// <returns><i>True</i> if the column is read-only; otherwise <i>false</i>.</returns>
    public bool IsColumnReadOnly(int column)
    {
        // Validations ...
        if (column < 0 || column >= GetVisibleColumnCount())
        {
            throw new System.IndexOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }

        bool readOnly = false;
        if (table != null)
        {
            int i = GetActualColumnIndex(column);
            readOnly = table.Columns[i].ReadOnly;
        }
        if (this.column != null)
        {
            readOnly = this.column.ReadOnly;
        }
        if (array != null)
        {
            readOnly = array.IsReadOnly;
        }
        return readOnly;
    }
    /// <summary>
    /// Gets a Type of mapping of a specified <paramref name="column"/> of a dataset.
    /// </summary>
    /// <param name="column">Zero-based column position.</param>
    /// <returns>Type of mapping; see: <see cref="System.Data.MappingType"/> for more information.</returns>
    public System.Data.MappingType GetColumnMapping(int column)
    {
        // Validations ...
        if (column < 0 || column >= GetVisibleColumnCount())
        {
            throw new System.IndexOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }

        System.Data.MappingType mapping = System.Data.MappingType.Hidden;
        if (table != null)
        {
            int i = GetActualColumnIndex(column);
            mapping = table.Columns[i].ColumnMapping;
        }
        if (this.column != null)
        {
            mapping = this.column.ColumnMapping;
        }
        if (array != null)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
        return mapping;
    }
    /// <summary>
    /// Gets a type of column of a dataset.
    /// </summary>
    /// <param name="column">Zero based column position.</param>
    /// <returns>Type <see cref="System.Type"/> of the column.</returns>
    public System.Type GetColumnType(int column)
    {
        // Validations ...
        if (column < 0 || column >= GetVisibleColumnCount())
        {
            throw new System.IndexOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }

        System.Type type = null;
        if (table != null)
        {
            int i = GetActualColumnIndex(column);
            type = table.Columns[i].DataType;
        }
        if (this.column != null)
        {
            type = this.column.DataType;
        }
        if (array != null)
        {
            type = GetArrayElementType(array);
        }
        return type;
    }
    /// <summary>
    /// Gets a default value for a specified column <paramref name="column"/>.
    /// </summary>
    /// <param name="column">Zero-based column position.</param>
    /// <returns>Type <see cref="System.Object"/>.</returns>
    public object GetColumnDefaultValue(int column)
    {
        // Validations ...
        if (column < 0 || column >= GetVisibleColumnCount())
        {
            throw new System.IndexOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }

        object defaultValue = null;
        if (table != null)
        {
            int i = GetActualColumnIndex(column);
            defaultValue = table.Columns[i].DefaultValue;
        }
        if (this.column != null)
        {
            defaultValue = this.column.DefaultValue;
        }
        if (array != null)
        {
            throw new System.ArgumentException("Data array must be of rank 1, 2, or 3.");
        }
        return defaultValue;
    }
    /// <summary>
    /// Gets a value indicating whether null values are allowed in a
    /// column specified by a <paramref name="column"/> position.
    /// </summary>
    /// <param name="column">Zero-based column position.</param>
    /// <returns>True if the column allows null values; otherwise false.</returns>
    public bool IsColumnNullable(int column)
    {
        // Validations ...
        if (column < 0 || column >= GetVisibleColumnCount())
        {
            throw new System.IndexOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }

        bool nullable = false;
        if (table != null)
        {
            int i = GetActualColumnIndex(column);
            nullable = table.Columns[i].AllowDBNull;
        }
        if (this.column != null)
        {
            nullable = this.column.AllowDBNull;
        }
        if (array != null)
        {
            throw new System.ArgumentException("Data array must be of rank 1, 2, or 3.");
        }
        return nullable;
    }
    /// <summary>
    /// Gets the type of the first element of an array.
    /// </summary>
    /// <param name="array">The source <see cref="System.Array"/>.</param>
    /// <returns><see cref="System.Type"/></returns>
    private System.Type GetArrayElementType(System.Array array)
    {
        System.Type type = null;
        switch (array.Rank)
        {
            case 1:
                {
                    System.Array inner = array.GetValue(0) as System.Array;
                    if (inner == null)
                    {
                        type = array.GetValue(0).GetType();
                    }
                    else
                    {
                        type = inner.GetValue(0).GetType();
                    }
                    break;
                }
            case 2:
                type = array.GetValue(0, 0).GetType();
                break;
        }
        return type;
    }
    /// <summary>
    /// Gets column / field names from a <see cref="System.Data.DataTable"/> source.
    /// </summary>
    private string[] GetColumnNamesCore()
    {
        string[] names = null;
        if (table != null)
        {
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            for (int i = 0; i < columnCount; i++)
            {
                System.Data.DataColumn c = table.Columns[i];
                if (c.ColumnMapping == System.Data.MappingType.Hidden)
                {
                    continue;
                }
                arrayList.Add(c.ColumnName);
            }
            names = arrayList.ToArray(typeof(string)) as string[];
        }
        if (column != null)
        {
            if (column.ColumnMapping == System.Data.MappingType.Hidden)
            {
                return names;
            }
            names = new string[] { column.ColumnName };
        }
        return names;
    }
    /// <summary>
    /// Gets column / field captions from a <see cref="System.Data.DataTable"/> source.
    /// </summary>
    private string[] GetCaptionsCore()
    {
        string[] captions = null;
        if (table != null)
        {
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            for (int i = 0; i < columnCount; i++)
            {
                System.Data.DataColumn c = table.Columns[i];
                if (c.ColumnMapping == System.Data.MappingType.Hidden)
                {
                    continue;
                }
                if (c.Caption != string.Empty)
                {
                    arrayList.Add(c.Caption);
                }
                else
                {
                    arrayList.Add(c.ColumnName);
                }
            }
            captions = arrayList.ToArray(typeof(string)) as string[];
        }
        if (column != null)
        {
            if (column.ColumnMapping == System.Data.MappingType.Hidden)
            {
                return captions;
            }
            if (column.Caption != string.Empty)
            {
                captions = new string[] { column.Caption };
            }
            else
            {
                captions = new string[] { column.ColumnName };
            }
        }
        return captions;
    }
    /// <summary>
    /// Checks that an array can serve as a binding source and gets its number of columns.
    /// </summary>
    /// <param name="array">The source <see cref="System.Array"/>.</param>
    /// <param name="column">Receives the number of columns.</param>
    /// <returns>True if the array is a one-dimensional, jagged with rows of equal length, or two-dimensional array.</returns>
    private bool TryGetArrayColumnCount(System.Array array, ref int column)
    {
        switch (array.Rank)
        {
            case 1:
                {
                    System.Array row = array.GetValue(0) as System.Array;
                    if (row == null)
                    {
                        column = 1;
                        return true;
                    }
                    if (row.Rank > 1)
                    {
                        return false;
                    }
                    int count = row.GetLength(0);
                    for (int i = 1; i < array.Length; i++)
                    {
                        int length = 0;
                        row = array.GetValue(i) as System.Array;
                        if (row != null)
                        {
                            if (row.Rank > 1)
                            {
                                return false;
                            }
                            length = row.GetLength(0);
                        }
                        if (count != length)
                        {
                            return false;
                        }
                    }
                    column = count;
                    return true;
                }
            case 2:
                column = array.GetLength(1);
                return true;
            default:
                return false;
        }
    }
    /// <summary>
    /// Sets the <paramref name="table"/> as a data source for the dataset.
    /// </summary>
    /// <param name="table">The <see cref="System.Data.DataTable"/> to bind.</param>
    private void SetTable(System.Data.DataTable table)
    {
        // if there are no columns specified in the passed dataTable, add a default column
        if (table.Columns.Count == 0)
        {
            table.Columns.Add("F1");
        }

        this.table = table;
        columnCount = this.table.Columns.Count;
        rowCount = this.table.Rows.Count;
        this.table.ColumnChanged += new System.Data.DataColumnChangeEventHandler(this.OnColumnChanged);
        this.table.RowChanged += new System.Data.DataRowChangeEventHandler(this.OnRowChanged);

        this.table.RowDeleted += new System.Data.DataRowChangeEventHandler(OnRowDeleted);
    }

    private void OnRowDeleted(object sender, System.Data.DataRowChangeEventArgs drevent)
    {
        ClearCache();
    }
    private void OnRowChanged(object sender, System.Data.DataRowChangeEventArgs drevent)
    {
        ClearCache();
    }
    private void OnColumnChanged(object sender, System.Data.DataColumnChangeEventArgs cevent)
    {
        ClearCache();
    }
    private void ClearCache()
    {
        cachedRows = null;
    }
    /// <summary>
    /// Returns an adjusted actual number of columns in a table.
    /// </summary>
    /// <returns><see cref="int"/></returns>
    private int GetVisibleColumnCount()
    {
        int num = 0;
        if (table != null)
        {
            for (int i = 0; i < columnCount; i++)
            {
                System.Data.DataColumn c = table.Columns[i];
                if (c.ColumnMapping == System.Data.MappingType.Hidden)
                {
                    continue;
                }
                num++;
            }
        }
        if (column != null)
        {
            num = column.ColumnMapping != System.Data.MappingType.Hidden ? 1 : 0;
        }
        if (array != null)
        {
            num = columnCount;
        }
        return num;
    }
    /// <summary>
    /// Returns an adjusted (corrected) index of a column in the actual <i>DataTable</i>. The original
    /// DataTable may embrace some hidden columns which is the cause we have to consider all index
    /// correction.
    /// </summary>
    /// <param name="index">A zero-based column index.</param>
    /// <returns>Returns a zero-based adjusted column index.</returns>
    private int GetActualColumnIndex(int index)
    {
        if (index < 0 || index >= GetVisibleColumnCount())
        {
            throw new System.IndexOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        int actual = 0;
        if (table != null)
        {
            int remaining = index;
            int i = 0;
            while (remaining > -1)
            {
                if (table.Columns[i].ColumnMapping != System.Data.MappingType.Hidden)
                {
                    remaining--;
                }
                i++;
            }
            actual = i - 1;
        }
        if (column != null)
        {
            if (column.ColumnMapping == System.Data.MappingType.Hidden)
            {
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 2));
            }
            actual = 0;
        }
        if (array != null)
        {
            actual = index;
        }
        return actual;
    }
    private string[] GetArrayRow(System.Array array, ref int row)
    {
        string[] strArray;
        switch (array.Rank)
        {
            case 1:
                {
                    System.Array inner = array.GetValue(0) as System.Array;
                    strArray = new string[columnCount];
                    if (inner != null)
                    {
                        inner = array.GetValue(row) as System.Array;
                        for (int k = 0; k < columnCount; k++)
                        {
                            object v = inner.GetValue(k);
                            strArray[k] = System.Convert.ToString(v);
                        }
                    }
                    else
                    {
                        for (int k = 0; k < columnCount; k++)
                        {
                            object v = array.GetValue(row);
                            strArray[k] = System.Convert.ToString(v);
                        }
                    }
                    break;
                }
            case 2:
                strArray = new string[columnCount];
                for (int l = 0; l < columnCount; l++)
                {
                    object v = array.GetValue(row, l);
                    strArray[l] = System.Convert.ToString(v);
                }
                break;
            default:
                throw new System.ArgumentException("Data array must be of rank 1, 2, or 3.", "");
        }

        row = row + 1;
        return strArray;
    }
    private string[] GetColumnRow(System.Data.DataColumn column, ref int row)
    {
        if (column.ColumnMapping == System.Data.MappingType.Hidden)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }

        string[] strArray;
        if (useSelectedRows)
        {
            if (cachedRows == null)
            {
                cachedRows = column.Table.Select();
            }
            object v = cachedRows[row][column.ColumnName];
            strArray = new string[] { System.Convert.ToString(v) };
        }
        else
        {
            object value = column.Table.Rows[row][column.ColumnName];
            strArray = new string[] { System.Convert.ToString(value) };
        }

        row++;
        return strArray;
    }
    private string[] GetTableRow(System.Data.DataTable table, ref int row)
    {
        if (table.Rows.Count <= 0)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        if (row < 0 || row >= table.Rows.Count)
        {
            throw new System.IndexOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }

        object[] itemArray;
        if (useSelectedRows)
        {
            if (cachedRows == null)
            {
                cachedRows = table.Select();
            }
            itemArray = cachedRows[row].ItemArray;
        }
        else
        {
            itemArray = table.Rows[row].ItemArray;
        }

        System.Collections.ArrayList values = new System.Collections.ArrayList();
        int columns = itemArray.Length;
        for (int i = 0; i < columns; i++)
        {
            if (table.Columns[i].ColumnMapping == System.Data.MappingType.Hidden)
            {
                continue;
            }
            values.Add(System.Convert.ToString(itemArray[i]));
        }

        row = row + 1;
        return values.ToArray(typeof(string)) as string[];
    }

    private static System.Data.DataTable GetTable(System.Data.DataSet dataSet, string dataTable)
    {
        if (dataSet == null)
        {
            throw new System.ArgumentNullException("dataSet", "");
        }
        if (dataSet.Tables.Count <= 0)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        if (dataTable == null || dataTable == string.Empty)
        {
            return dataSet.Tables[0];
        }
        if (!dataSet.Tables.Contains(dataTable))
        {
            throw new System.ArgumentNullException("dataTable", dataTable);
        }
        return dataSet.Tables[dataTable];
    }
    private static System.Data.DataTable GetTable(System.Data.DataView dataView)
    {
        if (dataView == null)
        {
            throw new System.ArgumentNullException("dataView", "");
        }
        return dataView.Table;
    }
}
