/*
 * Presents a DataTable, a single DataColumn or a one- or two-dimensional array as rows of strings,
 * with per-column metadata, behind one set of methods. Each constructor sets exactly one of the
 * table, column or array fields, and the row and column methods branch on whichever is set.
 * Columns whose ColumnMapping is Hidden are skipped, so callers address columns by a visible index
 * that GetTableColumnIndex maps back to the table's real position. GetRowValues advances the
 * caller's index so a loop can read successive rows. Table and column reads may go through a
 * cached Select() snapshot, which table change events discard.
 */
using System;
using System.Collections;
using System.Data;

internal class DataSource
    {
        /// <summary>
        /// Set for table, DataSet and DataView sources; AttachTable subscribes this instance to its
        /// change events.
        /// </summary>
        private DataTable table;
        /// <summary>
        /// Captured once at construction; GetRowValues returns null for any index at or past this
        /// value.
        /// </summary>
        private int rowCount;
        /// <summary>
        /// Physical column count, Hidden columns included for tables; 1 for a single column or an
        /// array of scalars.
        /// </summary>
        private int columnCount;
        private DataColumn column;
        private Array array;
        /// <summary>
        /// Rows returned by Select(), used while useRowCache is true; set to null by the table
        /// event handlers so the next read rebuilds it.
        /// </summary>
        private DataRow[] rowCache;
        private bool useRowCache = true;

        /// <summary>
        /// When false, rows are read directly from Rows by position instead of from the Select()
        /// snapshot.
        /// </summary>
        internal bool UseRowCache
        {
            get { return this.useRowCache; }
            set { this.useRowCache = value; }
        }

        public int RowCount
        {
            get { return this.rowCount; }
        }

        /// <summary>
        /// Recounts the non-Hidden columns on every access.
        /// </summary>
        public int VisibleColumnCount
        {
            get { return this.CountVisibleColumns(); }
        }

        /// <summary>
        /// Null for array sources and for a single column whose mapping is Hidden.
        /// </summary>
        public string[] ColumnNames
        {
            get { return this.BuildColumnNames(); }
        }

        /// <summary>
        /// Uses each visible column's Caption, falling back to ColumnName when the caption is an
        /// empty string; null in the same cases as ColumnNames.
        /// </summary>
        public string[] ColumnHeaders
        {
            get { return this.BuildColumnHeaders(); }
        }

        private DataSource()
        {
        }

        public DataSource(DataTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table", "table");
            }
            // AttachTable may add a column to the table, then records the counts and subscribes to
            // its events.
            this.AttachTable(table);
        }

        /// <summary>
        /// SelectTable runs before the chained constructor, so a null DataSet, an empty Tables
        /// collection or an unknown dataMember throws before anything is attached.
        /// </summary>
        public DataSource(DataSet dataSet, string dataMember) : this(SelectTable(dataSet, dataMember))
        {
        }

        /// <summary>
        /// Only dataView.Table is kept, so rows are read from the table itself and not through the
        /// view's filter or sort.
        /// </summary>
        public DataSource(DataView dataView) : this(GetViewTable(dataView))
        {
        }

        public DataSource(DataColumn column)
        {
            if (column == null || column.Table == null)
            {
                throw new ArgumentNullException("listAccessor", "listAccessor");
            }
            // The row count comes from the column's owning table, and values are later looked up
            // by this column's name.
            this.column = column;
            this.columnCount = 1;
            this.rowCount = this.column.Table.Rows.Count;
        }

        public DataSource(Array array)
        {
            // TryGetArrayColumnCount fills columnCount through ref and rejects ranks other than 1
            // and 2, as well as jagged arrays whose rows differ in length; an int[3][] whose rows
            // all have length 2 gives 3 rows and 2 columns.
            if (array == null || !this.TryGetArrayColumnCount(array, ref this.columnCount))
            {
                throw new ArgumentException("array", "array");
            }
            this.array = array;
            // Dimension 0 is the row count for both a rectangular and a jagged array.
            this.rowCount = this.array.GetLength(0);
        }

        /// <summary>
        /// Each helper increments index after reading, so a caller can pass the same variable in a
        /// loop until null comes back. At or past rowCount the index is left unchanged and null is
        /// returned.
        /// </summary>
        public string[] GetRowValues(ref int index)
        {
            if (index < 0)
            {
                throw new IndexOutOfRangeException("index");
            }
            string[] result = null;
            if (index >= this.rowCount)
            {
                return result;
            }
            if (this.table != null)
            {
                result = this.GetTableRow(this.table, ref index);
            }
            else if (this.column != null)
            {
                result = this.GetColumnRow(this.column, ref index);
            }
            else if (this.array != null)
            {
                result = this.GetArrayRow(this.array, ref index);
            }
            return result;
        }

        public bool IsColumnReadOnly(int index)
        {
            if (index < 0 || index >= this.CountVisibleColumns())
            {
                throw new IndexOutOfRangeException("index");
            }
            bool result = false;
            if (this.table != null)
            {
                // Translates the visible index to a physical one so Hidden table columns are
                // skipped.
                int num = this.GetTableColumnIndex(index);
                result = this.table.Columns[num].ReadOnly;
            }
            else if (this.column != null)
            {
                result = this.column.ReadOnly;
            }
            else if (this.array != null)
            {
                result = this.array.IsReadOnly;
            }
            return result;
        }

        public MappingType GetColumnMapping(int index)
        {
            if (index < 0 || index >= this.CountVisibleColumns())
            {
                throw new IndexOutOfRangeException("index");
            }
            // Arrays carry no mapping metadata, so the array branch throws instead of returning
            // this default.
            MappingType result = MappingType.Hidden;
            if (this.table != null)
            {
                int num = this.GetTableColumnIndex(index);
                result = this.table.Columns[num].ColumnMapping;
            }
            else if (this.column != null)
            {
                result = this.column.ColumnMapping;
            }
            else if (this.array != null)
            {
                throw new ArgumentException("index");
            }
            return result;
        }

        public Type GetColumnType(int index)
        {
            if (index < 0 || index >= this.CountVisibleColumns())
            {
                throw new IndexOutOfRangeException("index");
            }
            Type result = null;
            if (this.table != null)
            {
                int num = this.GetTableColumnIndex(index);
                result = this.table.Columns[num].DataType;
            }
            else if (this.column != null)
            {
                result = this.column.DataType;
            }
            else if (this.array != null)
            {
                // The type is taken from a stored value and not from the array's declared element
                // type.
                result = this.GetArrayElementType(this.array);
            }
            return result;
        }

        public object GetDefaultValue(int index)
        {
            if (index < 0 || index >= this.CountVisibleColumns())
            {
                throw new IndexOutOfRangeException("index");
            }
            object result = null;
            if (this.table != null)
            {
                int num = this.GetTableColumnIndex(index);
                result = this.table.Columns[num].DefaultValue;
            }
            else if (this.column != null)
            {
                result = this.column.DefaultValue;
            }
            else if (this.array != null)
            {
                throw new ArgumentException("index");
            }
            return result;
        }

        public bool AllowsNull(int index)
        {
            if (index < 0 || index >= this.CountVisibleColumns())
            {
                throw new IndexOutOfRangeException("index");
            }
            bool result = false;
            if (this.table != null)
            {
                int num = this.GetTableColumnIndex(index);
                result = this.table.Columns[num].AllowDBNull;
            }
            else if (this.column != null)
            {
                result = this.column.AllowDBNull;
            }
            else if (this.array != null)
            {
                throw new ArgumentException("index");
            }
            return result;
        }

        /// <summary>
        /// Returns the runtime type of the first value: the first element of the first inner array
        /// for a jagged array, the first element for scalars, or element [0,0] for rank 2. Other
        /// ranks give null.
        /// </summary>
        private Type GetArrayElementType(Array source)
        {
            Type result;
            switch (source.Rank)
            {
            case 1:
            {
                Array array = source.GetValue(0) as Array;
                if (array != null)
                {
                    result = array.GetValue(0).GetType();
                }
                else
                {
                    result = source.GetValue(0).GetType();
                }
                break;
            }
            case 2:
                result = source.GetValue(0, 0).GetType();
                break;
            default:
                result = null;
                break;
            }
            return result;
        }

        private string[] BuildColumnNames()
        {
            string[] result;
            if (this.table != null)
            {
                ArrayList arrayList = new ArrayList();
                for (int i = 0; i < this.columnCount; i++)
                {
                    DataColumn dataColumn = this.table.Columns[i];
                    // Only columns below the count captured at attach time are considered, and
                    // Hidden ones are dropped, so names line up with visible indexes.
                    if (dataColumn.ColumnMapping != MappingType.Hidden)
                    {
                        arrayList.Add(dataColumn.ColumnName);
                    }
                }
                result = (arrayList.ToArray(typeof(string)) as string[]);
            }
            else if (this.column != null)
            {
                if (this.column.ColumnMapping != MappingType.Hidden)
                {
                    result = new string[]
                    {
                        this.column.ColumnName
                    };
                }
                else
                {
                    result = null;
                }
            }
            else
            {
                result = null;
            }
            return result;
        }

        private string[] BuildColumnHeaders()
        {
            string[] result;
            if (this.table != null)
            {
                ArrayList arrayList = new ArrayList();
                for (int i = 0; i < this.columnCount; i++)
                {
                    DataColumn dataColumn = this.table.Columns[i];
                    if (dataColumn.ColumnMapping != MappingType.Hidden)
                    {
                        // An empty Caption falls back to ColumnName, so every visible column still
                        // yields a header.
                        if (dataColumn.Caption != string.Empty)
                        {
                            arrayList.Add(dataColumn.Caption);
                        }
                        else
                        {
                            arrayList.Add(dataColumn.ColumnName);
                        }
                    }
                }
                result = (arrayList.ToArray(typeof(string)) as string[]);
            }
            else if (this.column != null)
            {
                if (this.column.ColumnMapping != MappingType.Hidden)
                {
                    if (this.column.Caption != string.Empty)
                    {
                        result = new string[]
                        {
                            this.column.Caption
                        };
                    }
                    else
                    {
                        result = new string[]
                        {
                            this.column.ColumnName
                        };
                    }
                }
                else
                {
                    result = null;
                }
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// For rank 1, a non-array first element means an array of scalars, giving one column
        /// (length 0 plus 1). Otherwise the first element fixes the width, and every later element
        /// must be a one-dimensional array of that same length. A later element that is not an
        /// array counts as length 0. For example, {{1,2},{3}} fails on the second row.
        /// </summary>
        private bool TryGetArrayColumnCount(Array source, ref int count)
        {
            bool result = false;
            switch (source.Rank)
            {
            case 1:
            {
                int length = 0;
                Array array = source.GetValue(0) as Array;
                if (array == null)
                {
                    count = length + 1;
                    result = true;
                    break;
                }
                // An inner array with more than one dimension cannot be read as a row, so the
                // whole array is rejected.
                if (array.Rank > 1)
                {
                    result = false;
                    break;
                }
                length = array.GetLength(0);
                count = length;
                result = true;
                // The check starts at 1 because the first row already set the width.
                for (int i = 1; i < source.Length; i++)
                {
                    int rowLength = 0;
                    Array row = source.GetValue(i) as Array;
                    if (row != null)
                    {
                        if (row.Rank > 1)
                        {
                            return false;
                        }
                        rowLength = row.GetLength(0);
                    }
                    if (length != rowLength)
                    {
                        return false;
                    }
                }
                break;
            }
            case 2:
                // Rank 2 uses the second dimension as the column count; any other rank leaves
                // result false.
                count = source.GetLength(1);
                result = true;
                break;
            }
            return result;
        }

        private void AttachTable(DataTable source)
        {
            // An empty table gets one column named "column", added to the caller's own table
            // before the counts are read, so columnCount is at least 1.
            if (source.Columns.Count == 0)
            {
                source.Columns.Add("column");
            }
            this.table = source;
            this.columnCount = this.table.Columns.Count;
            this.rowCount = this.table.Rows.Count;
            // Any value change, row change or deletion drops the cached snapshot; rowCount itself
            // is not recalculated here.
            this.table.ColumnChanged += new DataColumnChangeEventHandler(this.OnColumnChanged);
            this.table.RowChanged += new DataRowChangeEventHandler(this.OnRowChanged);
            this.table.RowDeleted += new DataRowChangeEventHandler(this.OnRowDeleted);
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
            this.rowCache = null;
        }

        private int CountVisibleColumns()
        {
            int result;
            if (this.table != null)
            {
                result = 0;
                // Loops up to the column count captured at attach time, not the table's current
                // Columns.Count.
                for (int i = 0; i < this.columnCount; i++)
                {
                    DataColumn dataColumn = this.table.Columns[i];
                    if (dataColumn.ColumnMapping != MappingType.Hidden)
                    {
                        result++;
                    }
                }
            }
            else if (this.array != null)
            {
                result = this.columnCount;
            }
            else if (this.column != null && this.column.ColumnMapping != MappingType.Hidden)
            {
                result = 1;
            }
            else
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Maps a visible index to a physical column index. With columns A visible, B Hidden and C
        /// visible, index 1 gives 2.
        /// </summary>
        private int GetTableColumnIndex(int index)
        {
            if (index < 0 || index >= this.CountVisibleColumns())
            {
                throw new IndexOutOfRangeException("index");
            }
            int result = 0;
            if (this.table != null)
            {
                int remaining = index;
                int i = 0;
                // remaining drops by one for each visible column and the loop stops just after the
                // visible column that makes it -1. For index 1 over A, B, C, remaining goes 1, 0
                // (at A), stays 0 (at B), then -1 (at C), leaving i at 3, so the result is 2. The
                // range check above ensures a match exists before the columns run out.
                while (remaining > -1)
                {
                    DataColumn dataColumn = this.table.Columns[i];
                    if (dataColumn.ColumnMapping != MappingType.Hidden)
                    {
                        remaining--;
                    }
                    i++;
                }
                result = i - 1;
            }
            else if (this.column != null)
            {
                if (this.column.ColumnMapping == MappingType.Hidden)
                {
                    throw new ArgumentException("index");
                }
                result = 0;
            }
            else if (this.array != null)
            {
                result = index;
            }
            return result;
        }

        private string[] GetArrayRow(Array source, ref int rowIndex)
        {
            Array array = null;
            string[] array2;
            switch (source.Rank)
            {
            case 1:
                // The first element decides between jagged and scalar layout, the same test the
                // constructor used.
                array = (source.GetValue(0) as Array);
                if (array != null)
                {
                    array2 = new string[this.columnCount];
                    // This is the inner array for the requested row; its first columnCount
                    // elements become the strings.
                    array = (source.GetValue(rowIndex) as Array);
                    for (int i = 0; i < this.columnCount; i++)
                    {
                        object value = array.GetValue(i);
                        array2[i] = Convert.ToString(value);
                    }
                }
                else
                {
                    array2 = new string[this.columnCount];
                    // columnCount is 1 for scalars, so this converts the single value at rowIndex
                    // once.
                    for (int k = 0; k < this.columnCount; k++)
                    {
                        object value2 = source.GetValue(rowIndex);
                        array2[k] = Convert.ToString(value2);
                    }
                }
                break;
            case 2:
            {
                // Rank 2 reads row rowIndex across the second dimension.
                array2 = new string[this.columnCount];
                for (int j = 0; j < this.columnCount; j++)
                {
                    object value3 = source.GetValue(rowIndex, j);
                    array2[j] = Convert.ToString(value3);
                }
                break;
            }
            // Not reached for constructed instances, since the constructor accepts only ranks 1
            // and 2.
            default:
                throw new ArgumentException("index", "index");
            }
            rowIndex++;
            return array2;
        }

        private string[] GetColumnRow(DataColumn source, ref int rowIndex)
        {
            // A Hidden column has no visible cell to return.
            if (source.ColumnMapping == MappingType.Hidden)
            {
                throw new ArgumentException("rowIndex");
            }
            string[] result;
            if (this.useRowCache)
            {
                if (this.rowCache == null)
                {
                    // The snapshot is built on first read and reused until it is cleared or
                    // UseRowCache is turned off.
                    this.rowCache = source.Table.Select();
                }
                // The value is looked up by column name in the cached row at the same position.
                result = new string[] { Convert.ToString(this.rowCache[rowIndex][source.ColumnName]) };
            }
            else
            {
                result = new string[] { Convert.ToString(source.Table.Rows[rowIndex][source.ColumnName]) };
            }
            rowIndex++;
            return result;
        }

        private string[] GetTableRow(DataTable source, ref int rowIndex)
        {
            // An empty table throws here instead of returning null, although GetRowValues already
            // returns null when rowCount is 0.
            if (source.Rows.Count <= 0)
            {
                throw new ArgumentException("rowIndex");
            }
            // The bound is checked against the table's current row count, not the count captured
            // at construction.
            if (rowIndex < 0 || rowIndex >= source.Rows.Count)
            {
                throw new IndexOutOfRangeException("rowIndex");
            }
            object[] array;
            if (this.useRowCache)
            {
                if (this.rowCache == null)
                {
                    // The snapshot is built lazily on first read; the event handlers null it so
                    // the next call rebuilds it.
                    this.rowCache = source.Select();
                }
                array = this.rowCache[rowIndex].ItemArray;
            }
            else
            {
                array = source.Rows[rowIndex].ItemArray;
            }
            // Values are filtered by column position with the same Hidden test as
            // BuildColumnNames, so each row's strings line up with the visible headers.
            ArrayList arrayList = new ArrayList();
            int i = 0;
            int num = array.Length;
            while (i < num)
            {
                if (source.Columns[i].ColumnMapping != MappingType.Hidden)
                {
                    arrayList.Add(Convert.ToString(array[i]));
                }
                i++;
            }
            rowIndex++;
            return (arrayList.ToArray(typeof(string)) as string[]);
        }

        private static DataTable SelectTable(DataSet dataSet, string dataMember)
        {
            DataTable result;
            if (dataSet == null)
            {
                throw new ArgumentNullException("dataSet", "dataSet");
            }
            if (dataSet.Tables.Count <= 0) {
			throw new ArgumentException("dataSet.Tables.Count", "dataSet.Tables.Count");
		}
            // A named member must exist in Tables; a null or empty name selects the first table.
            if (!string.IsNullOrEmpty(dataMember)) {
			if (dataSet.Tables.Contains(dataMember)) {
				result = dataSet.Tables[dataMember];
			} else {
				throw new ArgumentNullException("dataMember", dataMember);
			}
		} else {
			result = dataSet.Tables[0];
		}
            return result;
        }

        private static DataTable GetViewTable(DataView dataView)
        {
            if (dataView == null)
            {
                throw new ArgumentNullException("dataView", "dataView");
            }
            // Only the view's underlying table is returned; the view itself is not kept.
            return dataView.Table;
        }
    }
