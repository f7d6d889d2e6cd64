/*
 * Wraps one of three data sources and reads it row by row as string arrays for display: a
 * DataTable (given directly, named in a DataSet, or taken from a DataView), a single DataColumn,
 * or a one- or two-dimensional array. Each public constructor fills exactly one of dataTable_,
 * dataColumn_ or arry_, along with cols and rowCount, and every public method branches on
 * whichever field is non-null. For table sources, columns whose ColumnMapping is Hidden are left
 * out, and GetRealColumn maps a visible index back to its physical column. Callers walk the rows
 * by passing the same pos to GetRow repeatedly; it advances pos and returns null once pos reaches
 * rowCount. When active is true, table and column rows come from a cached Select() result that the
 * table's change events clear.
 */
using System;
using System.Collections;
using System.Data;

/// <summary>
/// 包装DataTable、DataColumn或数组数据源，按行返回字符串形式的数据
/// </summary>
    internal class DataTableWrapper
    {
    /// <summary>
    /// 指示读取DataTable的行数据时是否使用Select()返回的行
    /// </summary>
    internal bool GetActive()
    {
        return active;
    }

    /// <summary>
    /// Switching this does not clear selectedRows; a cache built while active stays until a table
    /// event resets it.
    /// </summary>
    internal void SetActive(bool value)
    {
        active=value;
    }
    /// <summary>
    /// 要返回行数
    /// </summary>
    public int RowCount()
    {
        // Set only by the constructors: the table's or column's row count, or the array's first
        // dimension. Rows added later do not change it.
        return rowCount;
    }
    /// <summary>
    /// 返回要显示的总列数
    /// </summary>
    public int GetVisibleCount()
    {
        // Hidden columns are excluded, so for a table source this can be less than cols.
        return GetTotalDisplayColumn();
    }
    /// <summary>
    /// 返回要显示的列的字段名
    /// </summary>
    public string[] GetColumnNames()
    {
        // Returns null for an array source, and for a column source whose mapping is Hidden.
        return BuildColumnNames();
    }
    /// <summary>
    /// 返回要显示的列的标题
    /// </summary>
    public string[] GetCaptions()
    {
        // For a table, captions line up index for index with GetColumnNames and with the values
        // GetRow returns.
        return BuildCaptions();
    }

    /// <summary>
    /// Each public constructor sets exactly one of dataTable_, dataColumn_ and arry_. The others
    /// stay null, and every member picks its branch by testing them for null.
    /// </summary>
    DataTable dataTable_;
    /// <summary>
    /// Number of rows GetRow will serve; a pos at or past it yields null.
    /// </summary>
    int rowCount;
    /// <summary>
    /// Physical column count: all table columns including hidden ones, 1 for a column source, or
    /// the array width found by TryGetColumnCount.
    /// </summary>
    int cols;
    DataColumn dataColumn_;
    Array arry_;
    /// <summary>
    /// Cached result of Table.Select(). It is built on the first active read and cleared by the
    /// table's change events, so the next read rebuilds it.
    /// </summary>
    DataRow[] selectedRows;
    /// <summary>
    /// True makes row reads go through selectedRows; false reads Rows[pos] directly.
    /// </summary>
    bool active = true;

    /// <summary>
    /// Leaves every source null, so rowCount is 0 and GetTotalDisplayColumn returns 0.
    /// </summary>
    DataTableWrapper()
    { }
    /// <summary>
    /// 从DataTable初始化DataTableWrapper类的新实例
    /// </summary>
    public DataTableWrapper(DataTable table)
    {
        const int i =19;
        // Checked here because Initialize dereferences the table at once.
        if(table==null)
        {
            throw new ArgumentNullException(i.ToString(i.ToString(i.ToString("")))
       ,i.ToString(i.ToString(i.ToString(""))));
        }
        Initialize(table);
    }

    /// <summary>
    /// 初始化DataTableWrapper类的实例，该实例的数据源是Dataset中的DataTable。
    /// </summary>
    public DataTableWrapper(DataSet dataSet,string dataMember):this(GetDataTable(dataSet,dataMember)){}

    /// <summary>
    /// 初始化DataTableWrapper类的实例，该实例使用DataView所属的DataTable做为数据源
    /// </summary>
    public DataTableWrapper(DataView dataView):this(GetDataTable(dataView)){}

    /// <summary>
    /// 初始化DataTableWrapper类的实例，该实例的数据源是从DataColumn中取一列数据做为源
    /// </summary>
    public DataTableWrapper(DataColumn dataColumn)
    {
        const int i =4;
        if(dataColumn==null) { throw new ArgumentNullException(i.ToString(i.ToString(i.ToString("")))
       ,i.ToString(i.ToString(i.ToString("")))); }
        // The column must belong to a table, since every row is read through dataColumn_.Table.
        if(dataColumn.Table == null) { throw new ArgumentNullException(i.ToString(i.ToString(i.ToString("")))
       ,i.ToString(i.ToString(i.ToString("")))); }
        dataColumn_=dataColumn;
        cols = 1;
        rowCount=dataColumn_.Table.Rows.Count;
    }
    /// <summary>
    /// 初始化DataTableWrapper类的实例，该实例的数据源是Array
    /// </summary>
    public DataTableWrapper(Array arry)
    {
        const int i =2;
        if(arry == null) { throw new ArgumentException(i.ToString(i.ToString(i.ToString(""))),
                                        i.ToString(i.ToString(i.ToString("")))); }
        // TryGetColumnCount both checks the shape and writes the width into cols. A false result
        // rejects jagged rows of unequal length, inner arrays of rank above 1, and arrays of rank
        // above 2.
        if(!TryGetColumnCount(arry, ref cols)) { throw new ArgumentException(i.ToString(i.ToString(i.ToString(""))),
                                        i.ToString(i.ToString(i.ToString("")))); }
        arry_=arry;
        // For a 1-D array this is its length; for a 2-D array the first dimension counts the rows.
        rowCount=arry_.GetLength(0);
    }

    /// <summary>
    /// 返回第pos行的数据
    /// </summary>
    /// <param name="pos">要返回行的位置。函数返回时值增加1, 指向下一行</param>
    /// <returns>pos超出行数时返回NULL</returns>
    public string[] GetRow(ref int pos)
    {
        if(pos<0)
        {
            throw new IndexOutOfRangeException("pos should greater than -1");
        }
        string[] row=null;
        // Returning null here leaves pos unchanged, which is how callers detect the end of the
        // data.
        if(pos>=rowCount)
        {
            return row;
        }
        // At most one source field is non-null, so at most one of these branches runs, and each
        // helper increments pos.
        if(dataTable_!=null)
        {
            row=GetRowDataFromDataTable(dataTable_,ref pos);
        }
        if(dataColumn_!=null)
        {
            row=GetRowDataFromDataColumn(dataColumn_,ref pos);
        }
        if(arry_ != null)
        {
            row=GetRowDataFromArray(arry_,ref pos);
        }
        return row;
    }

    /// <summary>
    /// 返回第index个显示列是否只读
    /// </summary>
    public bool IsReadOnly(int index)
    {
        const int i =8;
        // The index is a display position that counts only non-hidden columns; for tables,
        // GetRealColumn converts it to a physical position.
        if(index<0||index>=GetTotalDisplayColumn())
        {
            throw new IndexOutOfRangeException(i.ToString(i.ToString(i.ToString(""))));
        }
        bool readOnly=false;
        if(dataTable_!=null)
        {
            readOnly=dataTable_.Columns[GetRealColumn(index)].ReadOnly;
        }
        if(dataColumn_!=null)
        {
            readOnly=dataColumn_.ReadOnly;
        }
        if(arry_!=null)
        {
            // Array.IsReadOnly is false for a .NET array, so array sources report every column as
            // writable.
            readOnly=arry_.IsReadOnly;
        }
        return readOnly;
    }

    /// <summary>
    /// 返回第index个显示列的MappingType，数据源为Array时引发异常
    /// </summary>
    public MappingType GetColumnMapping(int index)
    {
        const int i =10;
        if(index<0||index>=GetTotalDisplayColumn())
        {
            throw new IndexOutOfRangeException(i.ToString(i.ToString(i.ToString(""))));
        }
        // This initial value is never returned. With no source, the display count is 0 and the
        // index check above throws.
        MappingType mapping=MappingType.Hidden;
        if(dataTable_!=null)
        {
            mapping=dataTable_.Columns[GetRealColumn(index)].ColumnMapping;
        }
        if(dataColumn_!=null)
        {
            mapping=dataColumn_.ColumnMapping;
        }
        if(arry_!=null)
        {
            throw new ArgumentException(i.ToString(i.ToString(i.ToString(""))));
        }
        return mapping;
    }

    /// <summary>
    /// 返回第index个显示列的数据类型
    /// </summary>
    public Type GetDataType(int index)
    {
        const int i =10;
        if(index<0||index>=GetTotalDisplayColumn())
        {
            throw new IndexOutOfRangeException(i.ToString(i.ToString(i.ToString(""))));
        }
        Type type=null;
        if(dataTable_!=null)
        {
            type=dataTable_.Columns[GetRealColumn(index)].DataType;
        }
        if(dataColumn_!=null)
        {
            type=dataColumn_.DataType;
        }
        if(arry_!=null)
        {
            // Every array column reports the same type, taken from the first element, whatever
            // index is asked for.
            type=GetElementType(arry_);
        }
        return type;
    }

    /// <summary>
    /// 返回第index个显示列的默认值，数据源为Array时引发异常
    /// </summary>
    public object GetDefaultValue(int index)
    {
        const int i =4;
        if(index<0||index>=GetTotalDisplayColumn())
        {
            throw new IndexOutOfRangeException(i.ToString(i.ToString(i.ToString(""))));
        }
        object defaultValue=null;
        if(dataTable_!=null)
        {
            defaultValue=dataTable_.Columns[GetRealColumn(index)].DefaultValue;
        }
        if(dataColumn_!=null)
        {
            defaultValue=dataColumn_.DefaultValue;
        }
        if(arry_!=null)
        {
            throw new ArgumentException(i.ToString(i.ToString(i.ToString(""))));
        }
        return defaultValue;
    }

    /// <summary>
    /// 返回第index个显示列是否允许空值，数据源为Array时引发异常
    /// </summary>
    public bool AllowsNull(int index)
    {
        const int i =1;
        if(index<0||index>=GetTotalDisplayColumn())
        {
            throw new IndexOutOfRangeException(i.ToString(i.ToString(i.ToString(""))));
        }
        bool allowNull=false;
        if(dataTable_!=null)
        {
            allowNull=dataTable_.Columns[GetRealColumn(index)].AllowDBNull;
        }
        if(dataColumn_!=null)
        {
            allowNull=dataColumn_.AllowDBNull;
        }
        if(arry_!=null)
        {
            throw new ArgumentException(i.ToString(i.ToString(i.ToString(""))));
        }
        return allowNull;
    }

        /// <summary>
        /// 返回数组中第一个元素的类型
        /// </summary>
        Type GetElementType(Array arry)
        {
            Type type=null;
            // Only ranks 1 and 2 are handled; any other rank yields null.
            switch(arry.Rank)
            {
            case 1:
                // A jagged layout (an array of arrays) is recognised by its first element being an
                // array. In that case the type comes from that inner array's first element.
                Array first=arry.GetValue(0) as Array;
                if(first==null)
                {
                    type=arry.GetValue(0).GetType();
                }
                else
                {
                    type=first.GetValue(0).GetType();
                }
                break;
            case 2:
                type=arry.GetValue(0,0).GetType();
                break;
            }
            return type;
        }

        /// <summary>
        /// 返回要显示的列的字段名
        /// </summary>
        string[] BuildColumnNames()
        {
            // Stays null for array sources, which have no field names.
            string[] s=null;
            if(dataTable_!=null)
            {
                ArrayList ali=new ArrayList();
                int iCol=0;
                while(true)
                {
                    // Walks all cols physical columns and keeps only the non-hidden ones, so the
                    // result follows the display order used by GetRealColumn and
                    // GetRowDataFromDataTable.
                    if(iCol >= cols)
                    {
                        break;
                    }
                    DataColumn dc=dataTable_.Columns[iCol];
                    if(dc.ColumnMapping!=MappingType.Hidden)
                    {
                        ali.Add(dc.ColumnName);
                    }
                    iCol++;
                }
                s=ali.ToArray(typeof(string)) as string[];
            }
            if(dataColumn_!=null&&dataColumn_.ColumnMapping!=MappingType.Hidden)
            {
                s=new string[1]{dataColumn_.ColumnName};
            }
            return s;
        }

        /// <summary>
        /// 返回要显示的列头，标题为空时使用字段名
        /// </summary>
        string[] BuildCaptions()
        {
            string[] s=null;
            if(dataTable_!=null)
            {
                ArrayList ali=new ArrayList();
                int iCol=0;
                while(true)
                {
                    if(iCol >= cols)
                    {
                        break;
                    }
                    DataColumn dc=dataTable_.Columns[iCol];
                    if(dc.ColumnMapping!=MappingType.Hidden)
                    {
                        // An empty caption falls back to the field name. For example, a column
                        // named Price with Caption "" shows Price.
                        if(dc.Caption!=string.Empty)
                        {
                            ali.Add(dc.Caption);
                        }
                        else
                        {
                            ali.Add(dc.ColumnName);
                        }
                    }
                    iCol++;
                }
                s=ali.ToArray(typeof(string)) as string[];
            }
            if(dataColumn_!=null&&dataColumn_.ColumnMapping!=MappingType.Hidden)
            {
                if(dataColumn_.Caption!=string.Empty)
                {
                    s=new string[1]{dataColumn_.Caption};
                }
                else
                {
                    s=new string[1]{dataColumn_.ColumnName};
                }
            }
            return s;
        }

        /// <summary>
        /// 返回第iRow行的数据，仅适用于Array类型的数据源。
        /// </summary>
        /// <param name="arry"></param>
        /// <param name="iRow">要返回行的位置。函数返回时值增加1, 指向下一行</param>
        /// <returns>仅在数据源为Array时返回数值</returns>
        string[] GetRowDataFromArray(Array arry,ref int iRow)
        {
            const int i =19;
            string[] s=null;
            switch(arry.Rank)
            {
            case 1:
                // Uses the same test on element 0 that TryGetColumnCount used to set cols, to tell
                // scalar elements from a jagged layout.
                Array result1=arry.GetValue(0) as Array;
                if(result1 == null) {
                    // Here cols is 1, set by TryGetColumnCount for scalar elements, so the loop
                    // stores the single element at iRow.
                    s=new string[cols];
                    for(int j=0;j<cols;j++)
                    {
                        object result=arry.GetValue(iRow);
                        s[j]=Convert.ToString(result);
                    }
                }
                else
                {
                    s=new string[cols];
                    // Row iRow is itself an inner array, and its first cols entries become the
                    // row. For example, a jagged array whose element 1 is {3,4} gives ["3","4"] at
                    // iRow 1.
                    result1=arry.GetValue(iRow) as Array;
                    for(int k=0;k<cols;k++)
                    {
                        object result=result1.GetValue(k);
                        s[k]=Convert.ToString(result);
                    }
                }
                break;
            case 2:
                s=new string[cols];
                // For a 2-D array, the row is the iRow-th slice along dimension 0. For example,
                // new int[4,3] yields three strings per row.
                for(int i2=0;i2<cols;i2++)
                {
                    object result=arry.GetValue(iRow,i2);
                    s[i2]=Convert.ToString(result);
                }
                break;
            default:
                throw new ArgumentException("暂时只支持1维或二维的数据源",i.ToString(i.ToString(i.ToString(""))));
            }
            // Advanced only after a row was built; the default branch throws before reaching here.
            iRow++;
            return s;
        }

        /// <summary>
        /// 返回第iRow行的数据，仅适用于DataColumn类型的数据源。
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="iRow">要返回行的位置。函数返回时值增加1, 指向下一行</param>
        /// <returns>仅在数据源为DataColumn时返回数值</returns>
        string[] GetRowDataFromDataColumn(DataColumn dc,ref int iRow)
        {
            const int i =6;
            // A column source whose mapping is Hidden cannot be read as a row.
            if(dc.ColumnMapping==MappingType.Hidden)
            {
                throw new ArgumentException(i.ToString(i.ToString(i.ToString(""))));
            }
            string[] sResult=null;
            object obValue;
            if(active)
            {
                // Select() with no arguments returns the table's current rows. The result is
                // cached so repeated GetRow calls do not run it again.
                if(selectedRows==null)
                {
                    selectedRows=dc.Table.Select();
                }
                obValue=selectedRows[iRow][dc.ColumnName];
            }
            else
            {
                obValue=dc.Table.Rows[iRow][dc.ColumnName];
            }
            // Convert.ToString turns DBNull into an empty string, so null cells show as "".
            sResult=new string[1] { System.Convert.ToString(obValue) };
            iRow++;
            return sResult;
        }
        /// <summary>
        /// 返回第iRow行的数据，仅适用于DataTable类型的数据源。
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="iRow">要返回行的位置。函数返回时值增加1, 指向下一行</param>
        /// <returns>仅在数据源为DataTable时返回数值</returns>
        string[] GetRowDataFromDataTable(DataTable dt,ref int iRow)
        {
            const int i =9;
            if(dt.Rows.Count<=0)
            {
                throw new ArgumentException(i.ToString(i.ToString(i.ToString(""))));
            }
            // Bounds are checked against the table's live row count, which can differ from the
            // rowCount fixed at construction.
            if(iRow<0||iRow>=dt.Rows.Count)
            {
                throw new IndexOutOfRangeException(i.ToString(i.ToString(i.ToString(""))));
            }
            object[] values;
            if(active)
            {
                if(selectedRows==null)
                {
                    selectedRows=dt.Select();
                }
                // ItemArray holds one value per physical column in column order, so index i1 below
                // matches dt.Columns[i1].
                values=selectedRows[iRow].ItemArray;
            }
            else
            {
                values=dt.Rows[iRow].ItemArray;
            }
            ArrayList ali=new ArrayList();
            int i1=0;
            int count=values.Length;
            while(true)
            {
                if(i1 >= count)
                {
                    break;
                }
                // Hidden columns are dropped so the values align with GetColumnNames and
                // GetCaptions. For example, columns A, B (hidden) and C with values 1, 2, 3 give
                // ["1","3"].
                if(dt.Columns[i1].ColumnMapping!=MappingType.Hidden)
                {
                    ali.Add(System.Convert.ToString(values[i1]));
                }
                i1++;
            }
            iRow++;
            string[] ss=ali.ToArray(typeof(string)) as string[];
            return ss;
        }

        /// <summary>
        /// 取得数组数据源的列数
        /// </summary>
        /// <param name="arry"></param>
        /// <param name="colCount">返回列数</param>
        /// <returns>数组可以做为数据源时返回true</returns>
        bool TryGetColumnCount(Array arry,ref int colCount)
        {
            // Returns false for any rank other than 1 or 2; colCount is written only on the paths
            // that return true or reach the jagged check.
            int rank=arry.Rank;
            if(rank==1)
            {
                // Element 0 decides the layout: a non-array means one scalar column, and an array
                // means a jagged layout. An empty 1-D array makes GetValue(0) throw.
                Array a1=arry.GetValue(0) as Array;
                if(a1==null)
                {
                    colCount=1;
                    return true;
                }
                // Inner arrays must be one-dimensional.
                if(a1.Rank>1)
                {
                    return false;
                }
                int length=a1.GetLength(0);
                colCount=length;
                int index=1;
                // Every later element must be a 1-D array of the same length, and a null or
                // non-array element counts as length 0. For example, {new int[3], new int[3]}
                // gives width 3, while {new int[3], new int[2]} returns false.
                while(true)
                {
                    if(index >= arry.Length)
                    {
                        break;
                    }
                    Array ary=arry.GetValue(index) as Array;
                    int l1=0;
                    if(ary!=null)
                    {
                        if(ary.Rank>1)
                        {
                            return false;
                        }
                        l1=ary.GetLength(0);
                    }
                    if(l1!=length)
                    {
                        return false;
                    }
                    colCount=length;
                    index++;
                }
                return true;
            }
            else if(rank==2)
            {
                // The second dimension of a rectangular array is the column count; for example,
                // new int[4,3] gives 3.
                colCount=arry.GetLength(1);
                return true;
            }
            return false;
        }
        void Initialize(DataTable table)
        {
            // A table with no columns gets one added to the caller's own table, so cols is at
            // least 1.
            if(table.Columns.Count==0)
            {
                table.Columns.Add("test");
            }
            dataTable_=table;
            cols=dataTable_.Columns.Count;
            rowCount=dataTable_.Rows.Count;
            // These handlers keep selectedRows from going stale. Any column value change, row
            // change (additions included) or row deletion clears the cache.
            dataTable_.ColumnChanged+=new DataColumnChangeEventHandler(OnTableChanged);
            dataTable_.RowChanged+=new DataRowChangeEventHandler(OnTableChanged);
            dataTable_.RowDeleted+=new DataRowChangeEventHandler(OnRowChanged);
        }

        void OnRowChanged(object sender,DataRowChangeEventArgs e)
        {
            ResetSelectedRows();
        }

        /// <summary>
        /// The row-event overload; sharing a name with the column-event handler works because the
        /// argument types differ.
        /// </summary>
        void OnTableChanged(object sender,DataRowChangeEventArgs e)
        {
            ResetSelectedRows();
        }

        void OnTableChanged(object sender,DataColumnChangeEventArgs e)
        {
            ResetSelectedRows();
        }

        /// <summary>
        /// Only clears the cache; rowCount and cols are not recomputed.
        /// </summary>
        void ResetSelectedRows()
        {
            selectedRows=null;
        }
        /// <summary>
        /// 得到要显示的总列数
        /// </summary>
        int GetTotalDisplayColumn()
        {
            int realCount=0;
            int colCount=0;
            DataColumn dc;
            // Checks the column source first, then the array, then the table. An array source
            // counts every column, since arrays have no column mapping.
            if(dataColumn_ != null)
            {
                if(dataColumn_.ColumnMapping == MappingType.Hidden) { return 0; }
                return 1;
            }
            else if(arry_ != null) { return cols; }
            else if(dataTable_ != null)
            {
                DataColumnCollection dtc=dataTable_.Columns;
                while(true)
                {
                    if(colCount >= cols)
                    {
                        break;
                    }
                    dc=dtc[colCount];
                    // Only non-hidden columns among the first cols are counted.
                    if(dc.ColumnMapping != MappingType.Hidden)
                    {
                        realCount++;
                    }
                    colCount++;
                }
            }
            return realCount;
        }
        /// <summary>
        /// 将第index个显示列的位置转换为数据源中的实际列位置
        /// </summary>
        int GetRealColumn(int index)
        {
            int realColumn=0,remaining,column;
            DataColumn dc;
            if(index<0||index>=GetTotalDisplayColumn())
            {
                throw new IndexOutOfRangeException("没有找到正确的列");
            }
            if(dataTable_!=null)
            {
                // Walks the physical columns, decrementing remaining on each visible one until it
                // drops below zero; the column just passed is the answer. With A, B (hidden), C
                // and index 1: A brings remaining to 0, B is skipped, C brings it to -1, column
                // ends at 3, so realColumn is 2.
                remaining=index;
                column=0;
                while(true)
                {
                    if(remaining <= -1)
                    {
                        break;
                    }
                    dc=dataTable_.Columns[column];
                    if(dc.ColumnMapping!=MappingType.Hidden)
                    {
                        remaining--;
                    }
                    column++;
                }
                realColumn=column-1;
            }
            if(dataColumn_ != null)
            {
                if(dataColumn_.ColumnMapping == MappingType.Hidden) { throw new ArgumentException("数据源未找到"); }
                realColumn=0;
            }
            if(arry_ != null)
            {
                // Array sources have no hidden columns, so display and physical positions match.
                realColumn=index;
            }
            return realColumn;
        }

        /// <summary>
        /// 从DataSet中得到给定名称的DataTable
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="dataMember">为空时返回第一个DataTable</param>
        static DataTable GetDataTable(DataSet dataSet,string dataMember)
        {
            DataTable retTable=default(DataTable);
            int i =10;
            if(dataSet==null)
            {
                throw new ArgumentNullException("dataSet");
            }
            // A DataSet without tables is rejected before any name lookup.
            if(dataSet.Tables.Count<=0)
            {
                throw new ArgumentException(i.ToString(i.ToString(i.ToString(""))),i.ToString(i.ToString(i.ToString(""))));
            }
            // A null or empty dataMember selects the first table.
            if(dataMember!=null && dataMember!=string.Empty)
            {
                if(!dataSet.Tables.Contains(dataMember))
                {
                    // A name that is not in the set throws ArgumentNullException, with the name as
                    // its message.
                    throw new ArgumentNullException(i.ToString(i.ToString(i.ToString(""))),dataMember);
                }
                retTable=dataSet.Tables[dataMember];
            }
            else
            {
                retTable=dataSet.Tables[0];
            }
            return retTable;
        }

        /// <summary>
        /// 返回DataView所属的DataTable
        /// </summary>
        static DataTable GetDataTable(DataView dataView)
{
const int i =18;
                if(dataView==null) { throw new ArgumentNullException(i.ToString(i.ToString(i.ToString(""))),i.ToString(i.ToString(i.ToString("")))); }
                // Only the underlying table is kept; the view's RowFilter and Sort play no part in
                // what GetRow returns.
                return dataView.Table;
            }
}
