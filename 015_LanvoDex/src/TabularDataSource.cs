/*
 * Presents a DataTable, a single DataColumn, or a one- or two-dimensional (including jagged) array
 * as rows of strings plus per-column metadata, leaving out any table column whose ColumnMapping is
 * Hidden. The DataSet and DataView constructors resolve to a DataTable and reuse the table
 * constructor, and each public constructor sets one of the three source fields that every member
 * then branches on. Callers read rows by passing an index by reference to GetRowValues, which
 * returns the row and advances the index, returning null once the index reaches RowCount. Column
 * metadata methods take visible column indexes, which GetMyColumnIndex translates to real table
 * positions. Row reads can go through a cached Select() result that table change events clear.
 */
using System;
using System.Collections;
using System.Data;

/// <summary>
/// Provides rows and column information from a table, view, column or array.
/// </summary>
internal class TabularDataSource
{
    /// <summary>
    /// Set by the DataTable, DataSet and DataView constructors; SetDataTable attaches change
    /// handlers to this table.
    /// </summary>
    private DataTable dataTable;
    /// <summary>
    /// Row count taken once at construction; change events do not update it, so GetRowValues stops
    /// at this count even if the source later gains or loses rows.
    /// </summary>
    private int rows;
    /// <summary>
    /// Physical column count. For a table it includes hidden columns, and the visible count comes
    /// from GetColumnsCount. For an array it is the row width, and for a single column it is 1.
    /// </summary>
    private int columns;
    private DataColumn dataColumn;
    private Array array;
    /// <summary>
    /// Cached result of Select(), used when useAllRows is true; null means the next row read
    /// rebuilds it. OnDataChanged resets it for tables, but the DataColumn constructor attaches no
    /// handlers, so in column mode it is built once and then kept.
    /// </summary>
    private DataRow[] rowsCleaned;

    /// <summary>
    /// Chooses between the cached Select() rows (true, the default) and direct Rows[index] access
    /// (false) in GetRowFromTable and GetRowFromColumn.
    /// </summary>
    bool useAllRows = true;

    /// <summary>
    /// Default to be private
    /// </summary>
    private TabularDataSource()
    {
    }

    /// <summary>
    /// Create a data source from a DataTable
    /// </summary>
    public TabularDataSource(DataTable table)
    {
        if (table == null)
        {
            throw new ArgumentNullException("table", "Table can not be null");
        }

        // SetDataTable may add a column to the caller's table and subscribes to its change events,
        // so this object stays referenced by the table.
        this.SetDataTable(table);
    }

    /// <summary>
    /// Create a data source from a named table
    /// It will use the first table if table name is null or "".
    /// </summary>
    public TabularDataSource(DataSet dataSet, string tableName) : this(GetDataTable(dataSet, tableName))
    {
    }
        
    /// <summary>
    /// Create a data source from a DataView
    /// </summary>
    public TabularDataSource(DataView dataView) : this(GetDataTable(dataView))
    {
    }
    /// <summary>
    /// Create a data source from a DataColumn
    /// </summary>
    public TabularDataSource(DataColumn dataColumn)
    {
        // A column detached from any table is rejected too, because both the row count and the
        // values are read through dataColumn.Table.
        if (dataColumn == null || dataColumn.Table == null)
        {
            throw new System.ArgumentNullException("dataColumn", "Column can not be null");
        }

        this.dataColumn = dataColumn;
        this.columns = 1;
        // The row count is that of the owning table's whole Rows collection.
        this.rows = this.dataColumn.Table.Rows.Count;
    }
    /// <summary>
    /// Create a data source from an Array
    /// </summary>
    public TabularDataSource(Array array)
    {
        if (array == null)
        {
            throw new System.ArgumentException("Array can not be null", "array");
        }
        // Fills columns and rejects arrays of rank above 2, as well as jagged arrays whose inner
        // arrays are multi-dimensional or differ in length. Example: an object[3,4] gives 4
        // columns and 3 rows, and a rank-1 array of five strings gives 1 column and 5 rows.
        if (!GetRowsAndColumnsFromArray(array, ref this.columns))
        {
            throw new System.ArgumentException("Array is not in rank of 1 or 2", "array");
        }

        this.array = array;
        // For a jagged array GetLength(0) counts the inner arrays, so each inner array becomes one
        // row.
        this.rows = this.array.GetLength(0);
    }

    /// <summary>
    /// Return the visible columns count of the data
    /// </summary>
    public int ColumnCount
    {
        // Counts only non-hidden columns, so it can be smaller than the physical count; every
        // metadata method validates its index against this value.
        get { return this.GetColumnsCount(); }
    }
    /// <summary>
    /// Return the rows count of the data
    /// </summary>
    public int RowCount
    {
        get { return this.rows; }
    }
    /// <summary>
    /// If true, rows are read from a selection of the table's current rows
    /// </summary>
    internal bool IsEnabled
    {
        get { return this.useAllRows;}
        // Changing this does not clear rowsCleaned, so switching back to true reuses whatever
        // selection was cached before the switch.
        set { this.useAllRows = value; }
    }
    #region Data access

        /// <summary>
        /// Return the Captions of columns
        /// </summary>
        public string[] ColumnCaptions
        {
            // Returns null for an array or a hidden single column, so callers must check the
            // result before using it.
            get { return this.GetHeaders(); }
        }
        /// <summary>
        /// Return the names of columns
        /// </summary>
        public string[] ColumnNames
        {
            get { return this.GetColumns(); }
        }

        /// <summary>
        /// Return the values of a row and advance the row index
        /// </summary>
        public string[] GetRowValues(ref int rowIndex)
        {
            // values stays null when rowIndex is at or past RowCount, which callers use as the
            // end-of-data signal.
            string[] values = null;

            if (rowIndex < 0)
            {
                throw new IndexOutOfRangeException("Row index out of range");
            }

            if (rowIndex < this.rows)
            {
                // Sources are tested in the order array, column, table, and each helper increments
                // rowIndex by exactly one after reading.
                if (array != null)
                {
                    values = GetRowFromArray(array, ref rowIndex);
                }
                else if (dataColumn != null)
                {
                    values = GetRowFromColumn(dataColumn, ref rowIndex);
                }
                else if (dataTable != null)
                {
                    values = GetRowFromTable(dataTable, ref rowIndex);
                }
            }

            return values;
        }

		/// <summary>
		/// Return a column is read only or not
		/// </summary>
		public bool IsColumnReadOnly(int columnIndex)
		{
			if (columnIndex < 0 || columnIndex >= this.GetColumnsCount())
			{
				throw new IndexOutOfRangeException("Column index out of range");
			}

			bool ret = false;

			if (dataTable != null)
			{
				// columnIndex counts visible columns only, so it is mapped to the table's real
				// column position before Columns is indexed.
				int mycolumn = GetMyColumnIndex(columnIndex);
				ret = dataTable.Columns[mycolumn].ReadOnly;
			}
			else if (dataColumn != null)
			{
				ret = dataColumn.ReadOnly;
			}
			else if (array != null)
			{
				ret = array.IsReadOnly;
			}

			return ret;
		}
		
		/// <summary>
		/// Return the mapping type of a column
		/// </summary>
		public MappingType GetColumnMapping(int columnIndex)
		{
			if (columnIndex < 0 || columnIndex >= this.GetColumnsCount())
			{
				throw new IndexOutOfRangeException("Column index out of range");
			}

			// Hidden is returned only when no source field is set; array sources throw instead.
			MappingType type = MappingType.Hidden;

			if (dataTable != null)
			{
				int mycolumn = GetMyColumnIndex(columnIndex);
				type = this.dataTable.Columns[mycolumn].ColumnMapping;
			}
			else if (dataColumn != null)
			{
				type = this.dataColumn.ColumnMapping;
			}
			else if (array != null)
			{
				throw new System.ArgumentException("Array has no column mapping");
			}

			return type;
		}
		
		/// <summary>
		/// Return the Type of a column
		/// </summary>
		public Type GetColumnType(int columnIndex)
		{
			if (columnIndex < 0 || columnIndex >= this.GetColumnsCount())
			{
				throw new IndexOutOfRangeException("Column index out of range");
			}

			System.Type type = null;

			if (dataTable != null)
			{
				int mycolumn = GetMyColumnIndex(columnIndex);
				type = this.dataTable.Columns[mycolumn].DataType;
			}
			else if (dataColumn != null)
			{
				type = this.dataColumn.DataType;
			}
			else if (array != null)
			{
				// The array's column type comes from its first element, or from the first inner
				// element for a jagged array, not from the array's declared element type.
				type = GetTypeFromArray(array);
			}

			return type;
		}

		/// <summary>
		/// Return the default value of a column
		/// </summary>
		public object GetDefaultValue(int columnIndex)
		{
			if (columnIndex < 0 || columnIndex >= this.GetColumnsCount())
			{
				throw new IndexOutOfRangeException("Column index out of range");
			}

			object value = null;

			if (dataTable != null)
			{
				int mycolumn = GetMyColumnIndex(columnIndex);
				value = this.dataTable.Columns[mycolumn].DefaultValue;
			}
			else if (dataColumn != null)
			{
				value = this.dataColumn.DefaultValue;
			}
			else if (array != null)
			{
				// Array sources throw here and in AllowsNull instead of returning a value, and
				// they do so only after the index check has passed.
				throw new System.ArgumentException("Array is readonly");
			}

			return value;
		}
		
		/// <summary>
		/// Return the null value allowed
		/// </summary>
		public bool AllowsNull(int columnIndex)
		{
			if (columnIndex < 0 || columnIndex >= this.GetColumnsCount())
			{
				throw new IndexOutOfRangeException("Column index out of range");
			}

			bool allow = false;

			if (dataTable != null)
			{
				int mycolumn = GetMyColumnIndex(columnIndex);
				allow = this.dataTable.Columns[mycolumn].AllowDBNull;
			}
			else if (dataColumn != null)
			{
				allow = this.dataColumn.AllowDBNull;
			}
			else if (array != null)
			{
				throw new System.ArgumentException("Array is readonly");
			}

			return allow;
		}

	#endregion

		#region Private methods

		/// <summary>
		/// Return type of array element
		/// </summary>
		private System.Type GetTypeFromArray(System.Array array)
		{
			System.Type type = null;

			// A rank-1 array whose first element is itself an array is treated as jagged, and the
			// type is read from that inner array's first element. Ranks above 2 leave the result
			// null.
			switch (array.Rank)
			{
				case 1:
					System.Array arrayLast = array.GetValue(0) as System.Array;
					if (arrayLast == null)
					{
						type = array.GetValue(0).GetType();
					}
					else
					{
						type = arrayLast.GetValue(0).GetType();
					}
					break;
				case 2:
					type = array.GetValue(0, 0).GetType();
					break;
			}

			return type;
		}

		/// <summary>
		/// Return headers of the data
		/// </summary>
		private string[] GetHeaders()
		{
			System.Collections.ArrayList headers = new System.Collections.ArrayList();
			int i = 0;
			DataColumn dc;

			if (dataTable != null)
			{
				// Walks the physical columns and skips hidden ones, so captions line up with
				// visible column indexes.
				for (i = 0; i < this.columns; i++)
				{
					dc = this.dataTable.Columns[i];
					if (dc.ColumnMapping != MappingType.Hidden)
					{
						// Uses ColumnName instead when the caption is an empty string.
						if (dc.Caption != string.Empty)
						{
							headers.Add(dc.Caption);
						}
						else
						{
							headers.Add(dc.ColumnName);
						}
					}
				}
			}
			else if (dataColumn != null)
			{
				if (dataColumn.ColumnMapping == MappingType.Hidden)
				{
					return null;
				}

				if (dataColumn.Caption != string.Empty)
				{
					return new string[] {dataColumn.Caption};
				}

				return new string[] {dataColumn.ColumnName};
			}
			else if (array != null)
			{
				return null;
			}
			else
			{
				return null;
			}

			// Reached only from the table branch; every other branch has already returned.
			return headers.ToArray(typeof(string)) as string[];
		}
		
		/// <summary>
		/// Return colum names of the data
		/// </summary>
		private string[] GetColumns()
		{
			System.Collections.ArrayList columns = new System.Collections.ArrayList();
			int i = 0;
			DataColumn dc;

			if (dataTable != null)
			{
				for (i = 0; i < this.columns; i++)
				{
					dc = this.dataTable.Columns[i];
					if (dc.ColumnMapping != MappingType.Hidden)
					{
						columns.Add(dc.ColumnName);
					}
				}

				return columns.ToArray(typeof(string)) as string[];
			}
			else if (dataColumn != null)
			{
				if (dataColumn.ColumnMapping == MappingType.Hidden)
				{
					return null;
				}

				return new string[] {dataColumn.ColumnName};
			}
			else if (array != null)
			{
				return null;
			}

			return  null;
		}
		
		/// <summary>
		/// Return columns of the array; false if the array can not be used
		/// </summary>
		private bool GetRowsAndColumnsFromArray(System.Array array, ref int columns)
		{
			bool ret = false;
			int count = 0;
			int c = 0;
			int k = 0;
			int i = 0;

			switch (array.Rank)
			{
				case 1:
					// The first element decides the layout: a non-array means a flat array with
					// one value per row and a single column.
					System.Array arrayLast = array.GetValue(0) as System.Array;
					if (arrayLast == null)
					{
						columns = 1;
						return true;
					}
					else
					{
						if (arrayLast.Rank > 1)
						{
							return false;
						}

						// Each later element must be a rank-1 array with the same length as the
						// first, and a non-array element counts as length 0. Example:
						// {{a,b},{c,d},{e,f}} gives 2 columns, while {{a,b},{c}} fails at i = 1
						// because 1 differs from 2.
						count = arrayLast.GetLength(0);
						k = array.Length;
						for (i = 1; i < k; i++)
						{
							c = 0;
							arrayLast = array.GetValue(i) as System.Array;
							if (arrayLast != null)
							{
								if (arrayLast.Rank > 1)
								{
									return false;
								}
								c = arrayLast.GetLength(0);
							}

							if (count != c)
							{
								return false;
							}

							ret = true;
							columns = count;
						}
						return ret;
					}
				case 2:
					// For a rectangular array the second dimension gives the column count and the
					// first gives the row count.
					columns = array.GetLength(1);
					return true;
				default:
					return false;
			}
		}

		private void SetDataTable(DataTable dataTable)
		{            
			// Adds a column to a table with no columns, so that columns is at least 1; this
			// changes the caller's table.
			if(dataTable.Columns.Count == 0)
			{
				dataTable.Columns.Add("PDFNET");
			}

			this.dataTable = dataTable;
			this.columns = dataTable.Columns.Count;
			this.rows = dataTable.Rows.Count;

			// All three events only clear the cached selection, so the next row read re-selects.
			// The table holds references to these handlers for as long as they stay attached.
			this.dataTable.ColumnChanged += new DataColumnChangeEventHandler(OnDataChanged);
			this.dataTable.RowChanged += new DataRowChangeEventHandler(OnDataChanged);
			this.dataTable.RowDeleted += new DataRowChangeEventHandler(OnRowDeleted);
		}

		private void OnRowDeleted(object sender, DataRowChangeEventArgs e)
		{
			OnDataChanged();
		}

		private void OnDataChanged(object sender, DataRowChangeEventArgs e)
		{
			OnDataChanged();
		}

		private void OnDataChanged(object sender, DataColumnChangeEventArgs e)
		{
			OnDataChanged();
		}

		private void OnDataChanged()
		{
			// Dropping the cache makes the next row read call Select() again, so later reads
			// reflect the change.
			this.rowsCleaned = null;
		}

		/// <summary>
		/// Get the visible columns count of data
		/// </summary>
		private int GetColumnsCount()
        {
			int count = 0;
			int i = 0;
			DataColumn dc;

            if (array != null)
            {
                return this.columns;
            }
            else if (dataColumn != null)
            {
                if (dataColumn.ColumnMapping != MappingType.Hidden)
                {
                    return 1;
                }

                return 0;
            }
            else if (dataTable != null)
			{
				// Counts only among the first this.columns columns, the count taken in
				// SetDataTable.
				for (i = 0; i < this.columns; i++)
				{
					dc = this.dataTable.Columns[i];
					if (dc.ColumnMapping != MappingType.Hidden)
					{
						count++;
					}
				}
			}

            return count;
        }

		/// <summary>
		/// Get the real column index of a visible column index
		/// </summary>
		private int GetMyColumnIndex(int columnIndex)
        {            
            int myColumn = 0;
			int count = columnIndex;
			int temp = 0;
            
            if (columnIndex < 0 || columnIndex >= this.GetColumnsCount())
            {
                throw new IndexOutOfRangeException("Column index out of range");
            }

            if (array != null)
            {
                return columnIndex;
            }
            else if (dataColumn != null)
            {
                if (dataColumn.ColumnMapping == MappingType.Hidden)
                {
                    throw new System.ArgumentException("Column is hidden");
                }

                return 0;
            }
            else if (dataTable != null)
			{
				temp = 0;
				// Walks the columns, counting down once per visible column, until the visible
				// column at columnIndex has been passed. Example: columns A visible, B hidden, C
				// visible with columnIndex 1: A takes count to 0, B is skipped, and C takes it to
				// -1 with temp at 3, so the result is 2 (C).
				while (count > -1)
				{
					if (dataTable.Columns[temp].ColumnMapping != MappingType.Hidden)
					{
						count --;
					}
					temp ++;
				}
				myColumn = temp - 1;
			}
            return myColumn;
        }

        /// <summary>
        /// Return all columns row values
        /// </summary>
        private string[] GetRowFromArray(System.Array array, ref int rowIndex)
        {
            string[] values = new string[this.columns];
            System.Array arrayLast;
			int g;

            switch (array.Rank)
            {
				case 1:
					arrayLast = array.GetValue(0) as System.Array;
					if (arrayLast == null)
					{
						// Flat array: columns is 1, so the loop reads only the element at
						// rowIndex.
						values = new string[this.columns];
	                    object result;
						for (g = 0; g < this.columns; g++)
						{
							result = array.GetValue(rowIndex);
							// Convert.ToString returns an empty string for null, so missing
							// elements become empty strings instead of null.
							values[g] = Convert.ToString(result);
						}
						rowIndex++;
					}
					else
					{
						values = new string[this.columns];
						// Jagged array: the inner array at rowIndex is the row, and its elements
						// are the column values.
						arrayLast = array.GetValue(rowIndex) as System.Array;
	                    object result1;
						for (g = 0; g < this.columns; g++)
						{
							result1 = arrayLast.GetValue(g);
							values[g] = Convert.ToString(result1);
						}
						rowIndex++;
					}
					break;
				case 2:
					values = new string[this.columns];
                    object result2;
					for (g = 0; g < this.columns; g++)
					{
						// A rank-2 array is read directly as [row, column].
						result2 = array.GetValue(rowIndex, g);
						values[g] = Convert.ToString(result2);
					}
                    rowIndex++;
					break;
				default:
					throw new System.ArgumentException("Array is not in rank od 1 or 2", "array");
			}
            
            return values;
        }

        /// <summary>
        /// Return one columns row value
        /// </summary>
        private string[] GetRowFromColumn(DataColumn dataColumn, ref int rowIndex)
        {
			string[] values = null;

            // The constructor accepts a hidden column, but reading a row from one throws here.
            if (dataColumn.ColumnMapping == MappingType.Hidden)
            {
				throw new System.ArgumentException("Column is hidden");
            }

            if (this.useAllRows)
            {
                if(rowsCleaned == null)
                {
                    // Select() with no arguments returns the table's rows as an array. It is built
                    // on the first read and then indexed by rowIndex on every call.
                    rowsCleaned = dataColumn.Table.Select();
                }

				object result;
				result = rowsCleaned[rowIndex][dataColumn.ColumnName];
				values = new string[] {Convert.ToString(result)};
            }
			else
			{
                object result;
                // Direct access reads the Rows collection by position, regardless of any cached
                // selection.
                result = dataColumn.Table.Rows[rowIndex][dataColumn.ColumnName];
				values = new string[] {Convert.ToString(result)};
			}

			rowIndex++;

            return values;
        }

        /// <summary>
        /// Return a table from a named table or first table of a dataset
        /// </summary>
        private static DataTable GetDataTable(DataSet dataSet, string tableName)
		{
			// Static because it is called from a constructor initializer, where instance members
			// cannot be used.
			DataTable dataTable;

			if (dataSet == null)
			{
				throw new ArgumentNullException("dataSet", "DataSet can not be null");
			}

			if (dataSet.Tables.Count > 0)
			{
				// A null or empty name selects the first table, and a name the set does not
				// contain throws.
				if (tableName != null && tableName != string.Empty)
				{
					if (dataSet.Tables.Contains(tableName))
					{
						dataTable = dataSet.Tables[tableName];
					}
					else
					{
						throw new ArgumentNullException("tableName", tableName);
					}
				}
				else
				{
					dataTable = dataSet.Tables[0];
				}
			}
			else
			{
				throw new ArgumentException("DataSet contains no table", "dataSet");
			}

			return dataTable;
		}

        /// <summary>
        /// Return a table from a dataview
        /// </summary>
        private static DataTable GetDataTable(DataView dataView)
        {
            if (dataView == null)
            {
                throw new ArgumentNullException("dataView", "DataView can not be null");
            }

            // Only the view's underlying table is kept, so the view's RowFilter and Sort have no
            // effect on which rows are read or their order.
            return dataView.Table;
        }

		/// <summary>
		/// Get all visible columns data of a data table row
		/// </summary>
		private string[] GetRowFromTable(DataTable dataTable, ref int rowIndex)
        {
            object[] objects;
            ArrayList list = new ArrayList();
            int count = 0;

            if (dataTable.Rows.Count <= 0)
            {
                throw new System.ArgumentException("Table contains no row");
            }

            // The index is checked against the current Rows.Count, even when the row is then taken
            // from the cached selection.
            if (rowIndex < 0 || rowIndex >= dataTable.Rows.Count)
            {
                throw new IndexOutOfRangeException("Row index out of range");
            }

            if (!this.useAllRows)
            {
                objects = dataTable.Rows[rowIndex].ItemArray;
            }
            else
            {
                if (rowsCleaned == null)
                {
                    rowsCleaned = dataTable.Select();
                }

                objects = rowsCleaned[rowIndex].ItemArray;
            }

            // ItemArray follows Columns order, so position count identifies the column whose
            // mapping is tested. Hidden values are dropped so the row lines up with ColumnNames,
            // ColumnCaptions and the visible column indexes.
            for (count = 0; count < objects.Length; count++)
            {
                if(dataTable.Columns[count].ColumnMapping != MappingType.Hidden)
                {
                    list.Add(Convert.ToString(objects[count]));
                }
            }

			rowIndex++;
	        return list.ToArray(typeof(string)) as string[];
        }
        #endregion
	}
