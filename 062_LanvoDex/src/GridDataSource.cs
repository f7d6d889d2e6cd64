/// <summary>
/// Serves a DataTable, a single DataColumn or a System.Array row by row as string arrays, along
/// with per-column metadata such as type, default, nullability and read-only state. The DataSet and
/// DataView constructors resolve to a DataTable, and each public constructor then fills exactly one
/// of table, column or array together with rowCount and columnCount. Every accessor tests those
/// three fields in turn with independent ifs, so only the branch for the one set source does any
/// work. For table and column sources, columns whose ColumnMapping is Hidden are left out of names,
/// captions, counts and row reads, and GetColumnIndex maps a visible index back to a real column
/// position. When Enabled is true, table and column reads go through a cached Select() snapshot,
/// which the table events subscribed in Initialize clear.
/// </summary>
internal class GridDataSource
{
    /// <summary>
    /// When true (the default), table and column reads index the cached rows snapshot. When false
    /// they index DataTable.Rows directly. Setting it does not clear the cache.
    /// </summary>
    internal bool Enabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    /// <summary>
    /// Assigned only in Initialize. A non-null value marks a table source, and every accessor tests
    /// it first.
    /// </summary>
    System.Data.DataTable table;
    /// <summary>
    /// Captured once at construction and never reassigned afterwards, so ReadNext stops at the row
    /// count the source had then, even if rows are added later.
    /// </summary>
    int rowCount;

    /// <summary>
    /// For tables, the total column count including hidden columns, fixed at Initialize. For a
    /// single column, 1. For arrays, the width that IsValidArray writes back.
    /// </summary>
    int columnCount;
    System.Data.DataColumn column;
    System.Array array;
    /// <summary>
    /// Snapshot from DataTable.Select(), built lazily on the first enabled read and reset to null
    /// by ClearRowCache so the next read rebuilds it.
    /// </summary>
    System.Data.DataRow[] rows;

    bool enabled = true;

    public int RowCount
    {
        get { return rowCount; }
    }

    /// <summary>
    /// Recomputed on every access by walking the columns, not cached.
    /// </summary>
    public int VisibleColumnCount
    {
        get { return this.CountVisibleColumns (); }
    }

    /// <summary>
    /// Null for array sources and for a single column that is Hidden.
    /// </summary>
    public string[] ColumnNames
    {
        get { return GetColumnNames (); }
    }

    public string[] ColumnCaptions
    {
        get { return GetColumnCaptions (); }
    }

    /// <summary>
    /// Leaves table, column and array all null, so CountVisibleColumns returns 0 and every
    /// index-taking method throws on any index.
    /// </summary>
    GridDataSource ()
    {
    }

    /// <summary>
    /// A null table is rejected before Initialize runs, because Initialize dereferences dataTable
    /// immediately.
    /// </summary>
    public GridDataSource (System.Data.DataTable dataTable) {
        if (dataTable == null)
        {
            throw new System.ArgumentNullException (
              LanvoDex.Actions.PdfNamedAction.DecryptString(
                "\u9cef\u5e9f\u8089\u6dc2\u4442\u8a06\u6f11\u4622\u0747\ud91c\udc8e\uba37\uaf8c\u230a\u0492\uceb4\u1aef\u2dba\uf374\udaf4\udcdf\u1159",
                3),
              LanvoDex.Actions.PdfNamedAction.DecryptString(
                "\u9cef\u5e9f\u8089\u6dc2\u4442\u8a06\u6f11\u4622\u0747\ud91c\udc8e\uba37\uaf8c\u230a\u0492\uceb4\u1aef\u2dba\uf374\udaf4\udcdf\u1159",
                3));
        }

        Initialize (dataTable);
    }

    /// <summary>
    /// GetTable runs before the chained constructor, so DataSet and table-name validation happen
    /// first.
    /// </summary>
    public GridDataSource (System.Data.DataSet dataSet, string tableName) : this (GetTable (dataSet, tableName)) { }

    /// <summary>
    /// Only dataView.Table is kept, so the view's filter and sort play no part in the rows read
    /// later.
    /// </summary>
    public GridDataSource (System.Data.DataView dataView) : this (GetTable (dataView)) { }

    /// <summary>
    /// The column must belong to a table, because the row count and every read go through
    /// column.Table. No change events are subscribed here, so an enabled snapshot taken for this
    /// source is never cleared.
    /// </summary>
    public GridDataSource (System.Data.DataColumn dataColumn) {
        if (dataColumn != null) {
            if (dataColumn.Table != null) {
                column = dataColumn;
                columnCount = 1;
                // Counts every row of the owning table, one value per row.
                rowCount = column.Table.Rows.Count;
            } else {
                throw new System.ArgumentNullException (
                  LanvoDex.Actions.PdfNamedAction.DecryptString(
                    "\uff88\uac75\u8d12\ue94c\u8733\udb8d\uabe9\ucea8\u330b\u7581\udc97\ud30a\ue9f8\ubcb1\ub36a\u61ec\u78c2\ua243\ue2f0",
                    6),
                  LanvoDex.Actions.PdfNamedAction.DecryptString(
                    "\uff88\uac75\u8d12\ue94c\u8733\udb8d\uabe9\ucea8\u330b\u7581\udc97\ud30a\ue9f8\ubcb1\ub36a\u61ec\u78c2\ua243\ue2f0",
                    6));
            }
        } else {
            throw new System.ArgumentNullException (
              LanvoDex.Actions.PdfNamedAction.DecryptString(
                "\uff88\uac75\u8d12\ue94c\u8733\udb8d\uabe9\ucea8\u330b\u7581\udc97\ud30a\ue9f8\ubcb1\ub36a\u61ec\u78c2\ua243\ue2f0",
                6),
              LanvoDex.Actions.PdfNamedAction.DecryptString(
                "\uff88\uac75\u8d12\ue94c\u8733\udb8d\uabe9\ucea8\u330b\u7581\udc97\ud30a\ue9f8\ubcb1\ub36a\u61ec\u78c2\ua243\ue2f0",
                6));
        }
    }

    /// <summary>
    /// IsValidArray validates the shape and, through the ref argument, writes the column width
    /// straight into columnCount.
    /// </summary>
    public GridDataSource (System.Array values) {
        if (values != null) {
            if (IsValidArray (values, ref columnCount)) {
                array = values;
                // Rows come from the first dimension. For example, an int[3,4] gives rowCount 3
                // and columnCount 4.
                rowCount = array.GetLength (0);
            } else {
                throw new System.ArgumentException (
                  LanvoDex.Actions.PdfNamedAction.DecryptString(
                    "\uf88b\uacd8\u8dc2\udd3e\u8f0c\udb3a\uab7d\uceaa\u37f6\u784f\ud972\uddae\uecd3\ubc53\ub1b4\u6755\u7c59\ua30f\ue340\ud800\udc0f\udcf7\ud9b1\udd0b\udceb\ud8f0\ude04\udcf0\uba50\uae1d\u936c\u886b\u5387\u6315\u4214\\u07er\ud9bd\udd26\u39bf\ucdf5\u696a\u4763\u56de\u0710\ud8dd\udfca\ubbfe\uaf47\u2314\u038d\ucde1\u1aae\u2d95\uf3eb\uda90\udcf1\u15db\u75bd\u1d4d\u6d32\u62bd\u0157\ub0f2\ue0bd\u7bd7\u08e0\u68ef\u5be3\ud083\ude88\ubed8\ua356\u37dc\u2494\u5051\ucd08\uc404\ub813\ua0a2\u057f\u994d\ub9cf\u6962\u5a29\u37f6\u0738\ud9ca\udcc4\uba02\uab0b\u2305\u53aa\ue0c9\u0099\uea2b\u1c13\u3073\u0700\u59f7\ud804\uddf7\ud8ac\udf0b\ud8b1\udec0\ud8f5\udd37\u36f1\u7677\u00a9\u8f24\u89e0\u9c3d\u682c\u4426\u1d33\u3d69\u9421\u4895\u1ae5\u765b\u2a13\u5879\u7d4e\u630b\u1186\uc063\udb6d\udcfa\udb6a\udc91\ud87a\ude8b\ud861\ude61\u0706\u962b\u3849\u56e5\u1253\u555b\u34b5\u166f\u59a1\u378c\u671b\u60a7\u30df\u9181\u258a\u698e\ua03b\u3008\uccc4",
                    2),
                  LanvoDex.Actions.PdfNamedAction.DecryptString(
                    "\uf88b\uacd8\u8dc2\udd3e\u8f0c\udb3a\uab7d\uceaa\u37f6\u784f\ud972\uddae\uecd3\ubc53\ub1b4\u6755\u7c59\ua30f\ue340\ud800\udc0f\udcf7\ud9b1\udd0b\udceb\ud8f0\ude04\udcf0\uba50\uae1d\u936c\u886b\u5387\u6315\u4214\\u07er\ud9bd\udd26\u39bf\ucdf5\u696a\u4763\u56de\u0710\ud8dd\udfca\ubbfe\uaf47\u2314\u038d\ucde1\u1aae\u2d95\uf3eb\uda90\udcf1\u15db\u75bd\u1d4d\u6d32\u62bd\u0157\ub0f2\ue0bd\u7bd7\u08e0\u68ef\u5be3\ud083\ude88\ubed8\ua356\u37dc\u2494\u5051\ucd08\uc404\ub813\ua0a2\u057f\u994d\ub9cf\u6962\u5a29\u37f6\u0738\ud9ca\udcc4\uba02\uab0b\u2305\u53aa\ue0c9\u0099\uea2b\u1c13\u3073\u0700\u59f7\ud804\uddf7\ud8ac\udf0b\ud8b1\udec0\ud8f5\udd37\u36f1\u7677\u00a9\u8f24\u89e0\u9c3d\u682c\u4426\u1d33\u3d69\u9421\u4895\u1ae5\u765b\u2a13\u5879\u7d4e\u630b\u1186\uc063\udb6d\udcfa\udb6a\udc91\ud87a\ude8b\ud861\ude61\u0706\u962b\u3849\u56e5\u1253\u555b\u34b5\u166f\u59a1\u378c\u671b\u60a7\u30df\u9181\u258a\u698e\ua03b\u3008\uccc4",
                    2));
            }
        } else {
            throw new System.ArgumentException (
              LanvoDex.Actions.PdfNamedAction.DecryptString(
                "\uf88b\uacd8\u8dc2\udd3e\u8f0c\udb3a\uab7d\uceaa\u37f6\u784f\ud972\uddae\uecd3\ubc53\ub1b4\u6755\u7c59\ua30f\ue340\ud800\udc0f\udcf7\ud9b1\udd0b\udceb\ud8f0\ude04\udcf0\uba50\uae1d\u936c\u886b\u5387\u6315\u4214\\u07er\ud9bd\udd26\u39bf\ucdf5\u696a\u4763\u56de\u0710\ud8dd\udfca\ubbfe\uaf47\u2314\u038d\ucde1\u1aae\u2d95\uf3eb\uda90\udcf1\u15db\u75bd\u1d4d\u6d32\u62bd\u0157\ub0f2\ue0bd\u7bd7\u08e0\u68ef\u5be3\ud083\ude88\ubed8\ua356\u37dc\u2494\u5051\ucd08\uc404\ub813\ua0a2\u057f\u994d\ub9cf\u6962\u5a29\u37f6\u0738\ud9ca\udcc4\uba02\uab0b\u2305\u53aa\ue0c9\u0099\uea2b\u1c13\u3073\u0700\u59f7\ud804\uddf7\ud8ac\udf0b\ud8b1\udec0\ud8f5\udd37\u36f1\u7677\u00a9\u8f24\u89e0\u9c3d\u682c\u4426\u1d33\u3d69\u9421\u4895\u1ae5\u765b\u2a13\u5879\u7d4e\u630b\u1186\uc063\udb6d\udcfa\udb6a\udc91\ud87a\ude8b\ud861\ude61\u0706\u962b\u3849\u56e5\u1253\u555b\u34b5\u166f\u59a1\u378c\u671b\u60a7\u30df\u9181\u258a\u698e\ua03b\u3008\uccc4",
                2),
              LanvoDex.Actions.PdfNamedAction.DecryptString(
                "\uf88b\uacd8\u8dc2\udd3e\u8f0c\udb3a\uab7d\uceaa\u37f6\u784f\ud972\uddae\uecd3\ubc53\ub1b4\u6755\u7c59\ua30f\ue340\ud800\udc0f\udcf7\ud9b1\udd0b\udceb\ud8f0\ude04\udcf0\uba50\uae1d\u936c\u886b\u5387\u6315\u4214\\u07er\ud9bd\udd26\u39bf\ucdf5\u696a\u4763\u56de\u0710\ud8dd\udfca\ubbfe\uaf47\u2314\u038d\ucde1\u1aae\u2d95\uf3eb\uda90\udcf1\u15db\u75bd\u1d4d\u6d32\u62bd\u0157\ub0f2\ue0bd\u7bd7\u08e0\u68ef\u5be3\ud083\ude88\ubed8\ua356\u37dc\u2494\u5051\ucd08\uc404\ub813\ua0a2\u057f\u994d\ub9cf\u6962\u5a29\u37f6\u0738\ud9ca\udcc4\uba02\uab0b\u2305\u53aa\ue0c9\u0099\uea2b\u1c13\u3073\u0700\u59f7\ud804\uddf7\ud8ac\udf0b\ud8b1\udec0\ud8f5\udd37\u36f1\u7677\u00a9\u8f24\u89e0\u9c3d\u682c\u4426\u1d33\u3d69\u9421\u4895\u1ae5\u765b\u2a13\u5879\u7d4e\u630b\u1186\uc063\udb6d\udcfa\udb6a\udc91\ud87a\ude8b\ud861\ude61\u0706\u962b\u3849\u56e5\u1253\u555b\u34b5\u166f\u59a1\u378c\u671b\u60a7\u30df\u9181\u258a\u698e\ua03b\u3008\uccc4",
                2));
        }
    }

    /// <summary>
    /// The caller owns the cursor. Each read helper increments index, and null is returned once
    /// index reaches rowCount. For example, with rowCount 2, calls starting at 0 return row 0
    /// (index becomes 1), then row 1 (index becomes 2), then null. A negative index throws.
    /// </summary>
    public string[] ReadNext (ref int index) {
        if (index < 0) {
            throw new System.IndexOutOfRangeException (LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bd8\udacf\ud8b5\udc73\ude8c\ude6c\ud8bc\udd33\u0701\u550c\uceb5\uadb9\uddb4\uc3e5\u5aa6\ued54\ua7ad\uf686\udadb\udf75\ua880\uaf82\u050e", 5));
        }

        string[] result = null;
        if (index >= rowCount) {
            return result;
        }

        // These are separate ifs rather than else-if. Because only one source field is set, only
        // one helper runs and its result is returned.
        if (table != null) {
            result = this.ReadTableRow (table, ref index);
        }
        if (column != null) {
            result = this.ReadColumnValue (column, ref index);
        }
        if (array != null) {
            result = this.ReadArrayRow (array, ref index);
        }

        return result;
    }

    /// <summary>
    /// index is a visible-column index, checked against CountVisibleColumns before any source is
    /// consulted.
    /// </summary>
    public bool IsReadOnly (int index) {
        if (index < 0 || index >= this.CountVisibleColumns ()) {
            throw new System.IndexOutOfRangeException (LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bd8\udacf\ud8b5\udc73\ude8c\ude6c\ud8bc\udd33\u0701\u550c\uceb5\uadb9\uddb4\uc3e5\u5aa6\ued54\ua7ad\uf686\udadb\udf75\ua880\uaf82\u050e", 1));
        }

        bool result = false;
        if (table != null) {
            // GetColumnIndex skips Hidden columns, so visible index 1 can refer to real column 2.
            result = table.Columns[this.GetColumnIndex (index)].ReadOnly;
        }
        if (column != null) {
            result = column.ReadOnly;
        }
        if (array != null) {
            // Array.IsReadOnly describes the array object as a whole and is the same for every
            // column index. For ordinary arrays it is false.
            result = array.IsReadOnly;
        }

        return result;
    }

    /// <summary>
    /// Array sources have no mapping metadata, so after the range check they throw. The Hidden
    /// initial value would survive only if no source were set, and in that case the range check has
    /// already thrown because the visible count is 0.
    /// </summary>
    public System.Data.MappingType GetColumnMapping (int index) {
        if (index < 0 || index >= this.CountVisibleColumns ()) {
            throw new System.IndexOutOfRangeException (LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bd8\udacf\ud8b5\udc73\ude8c\ude6c\ud8bc\udd33\u0701\u550c\uceb5\uadb9\uddb4\uc3e5\u5aa6\ued54\ua7ad\uf686\udadb\udf75\ua880\uaf82\u050e", 9));
        }

        System.Data.MappingType result = System.Data.MappingType.Hidden;
        if (table != null) {
            result = table.Columns[this.GetColumnIndex (index)].ColumnMapping;
        }
        if (column != null) {
            result = column.ColumnMapping;
        }
        if (array != null) {
            throw new System.ArgumentException (LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bd8\udacf\ud8b5\udc73\ude8c\ude6c\ud8bc\udd33\u0701\u550c\uceb5\uadb9\uddb4\uc3e5\u5aa6\ued54\ua7ad\uf686\udadb\udf75\ua880\uaf82\u050e", 9));
        }

        return result;
    }

    /// <summary>
    /// Table and column sources report DataColumn.DataType. Array sources report one type for every
    /// column, taken from a sample element.
    /// </summary>
    public System.Type GetDataType (int index) {
        if (index < 0 || index >= this.CountVisibleColumns ()) {
            throw new System.IndexOutOfRangeException (LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bd8\udacf\ud8b5\udc73\ude8c\ude6c\ud8bc\udd33\u0701\u550c\uceb5\uadb9\uddb4\uc3e5\u5aa6\ued54\ua7ad\uf686\udadb\udf75\ua880\uaf82\u050e", 17));
        }

        System.Type result = null;
        if (table != null) {
            result = table.Columns[this.GetColumnIndex (index)].DataType;
        }
        if (column != null) {
            result = column.DataType;
        }
        if (array != null) {
            // Uses the runtime type of the first element, so an object[] whose first item is an
            // int reports Int32.
            result = this.GetArrayElementType (array);
        }

        return result;
    }

    /// <summary>
    /// Returns the column's DefaultValue for tables and single columns. Array sources throw after
    /// the range check.
    /// </summary>
    public object GetDefaultValue (int index) {
        if (index < 0 || index >= this.CountVisibleColumns ()) {
            throw new System.IndexOutOfRangeException (LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bd8\udacf\ud8b5\udc73\ude8c\ude6c\ud8bc\udd33\u0701\u550c\uceb5\uadb9\uddb4\uc3e5\u5aa6\ued54\ua7ad\uf686\udadb\udf75\ua880\uaf82\u050e", 3));
        }

        object result = null;
        if (table != null) {
            result = table.Columns[this.GetColumnIndex (index)].DefaultValue;
        }
        if (column != null) {
            result = column.DefaultValue;
        }
        if (array != null) {
            throw new System.ArgumentException (LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bd8\udacf\ud8b5\udc73\ude8c\ude6c\ud8bc\udd33\u0701\u550c\uceb5\uadb9\uddb4\uc3e5\u5aa6\ued54\ua7ad\uf686\udadb\udf75\ua880\uaf82\u050e", 3));
        }

        return result;
    }

    /// <summary>
    /// Reports AllowDBNull for tables and single columns. Array sources throw, as they do in
    /// GetColumnMapping and GetDefaultValue.
    /// </summary>
    public bool AllowsNull (int index) {
        if (index < 0 || index >= this.CountVisibleColumns ()) {
            throw new System.IndexOutOfRangeException (LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bd8\udacf\ud8b5\udc73\ude8c\ude6c\ud8bc\udd33\u0701\u550c\uceb5\uadb9\uddb4\uc3e5\u5aa6\ued54\ua7ad\uf686\udadb\udf75\ua880\uaf82\u050e", 5));
        }

        bool result = false;
        if (table != null) {
            result = table.Columns[this.GetColumnIndex (index)].AllowDBNull;
        }
        if (column != null) {
            result = column.AllowDBNull;
        }
        if (array != null) {
            throw new System.ArgumentException (LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bd8\udacf\ud8b5\udc73\ude8c\ude6c\ud8bc\udd33\u0701\u550c\uceb5\uadb9\uddb4\uc3e5\u5aa6\ued54\ua7ad\uf686\udadb\udf75\ua880\uaf82\u050e", 5));
        }

        return result;
    }

    /// <summary>
    /// Inspects only the first element. For a jagged rank-1 array this is the first cell of the
    /// first row, for a flat rank-1 array it is element 0, and for rank 2 it is [0,0]. Any other
    /// rank yields null.
    /// </summary>
    System.Type GetArrayElementType (System.Array values)
    {
        System.Type type = null;
        switch (values.Rank)
        {
            case 1:
                System.Array row = values.GetValue (0) as System.Array;
                if (row == null) {
                    type = values.GetValue (0).GetType ();
                }
                else {
                    type = row.GetValue (0).GetType ();
                }
                break;

            case 2:
                type = values.GetValue (0, 0).GetType ();
                break;
        }

        return type;
    }

    /// <summary>
    /// Table sources give the names of non-Hidden columns in table order, limited to the first
    /// columnCount columns. A single visible column gives a one-element array. Every other case
    /// gives null.
    /// </summary>
    string[] GetColumnNames ()
    {
        System.Collections.ArrayList arrayList = null;
        int i = 0;
        System.Data.DataColumn dataColumn = null;
        string[] result;
        if (table == null)
        {
            if (column != null)
            {
                if (column.ColumnMapping != System.Data.MappingType.Hidden)
                {
                    result = new string[]
                    {
                        column.ColumnName
                    };
                    return result;
                }
            }
            result = null;
            return result;
        }
        arrayList = new System.Collections.ArrayList ();
        // Iterates to columnCount fixed at Initialize, so columns added to the table afterwards
        // are not listed.
        for (i = 0; i < columnCount; i++) {
            dataColumn = table.Columns[i];
            if (dataColumn.ColumnMapping != System.Data.MappingType.Hidden) {
                arrayList.Add (dataColumn.ColumnName);
            }
        }
        result = (arrayList.ToArray (typeof(string)) as string[]);
        return result;
    }

    /// <summary>
    /// Works like GetColumnNames but prefers Caption, falling back to ColumnName when Caption
    /// equals String.Empty. The result stays aligned with GetColumnNames by visible index.
    /// </summary>
    string[] GetColumnCaptions ()
    {
        System.Collections.ArrayList arrayList = null;
        int i = 0;
        System.Data.DataColumn dataColumn = null;
        string[] result;
        if (table == null)
        {
            if (column != null)
            {
                if (column.ColumnMapping == System.Data.MappingType.Hidden)
                {
                    result = null;
                    return result;
                }
                // A caption that is exactly the empty string falls back to the column name so that
                // no header is blank.
                if (column.Caption != System.String.Empty)
                {
                    result = new string[]
                    {
                        column.Caption
                    };
                    return result;
                }
                result = new string[]
                {
                    column.ColumnName
                };
                return result;
            }
            result = null;
            return result;
        }
        arrayList = new System.Collections.ArrayList ();
        for (i = 0; i < columnCount; i++)
        {
            dataColumn = table.Columns[i];
            if (dataColumn.ColumnMapping != System.Data.MappingType.Hidden)
            {
                if (dataColumn.Caption != System.String.Empty)
                {
                    arrayList.Add (dataColumn.Caption);
                }
                else
                {
                    arrayList.Add (dataColumn.ColumnName);
                }
            }
        }
        result = (arrayList.ToArray (typeof(string)) as string[]);
        return result;
    }

    /// <summary>
    /// A rank-2 array is accepted with its second dimension as the width. For rank 1, element 0
    /// decides the layout. If it is not an array, the source is one column of scalars. If it is an
    /// array, every element must be a rank-1 array of the same length. For example, {new[]{1,2},
    /// new[]{3,4}} gives 2 columns, while {new[]{1,2}, new[]{3}} is rejected. Ranks above 2 return
    /// false. For an empty rank-1 array, GetValue(0) throws during construction.
    /// </summary>
    bool IsValidArray (System.Array values, ref int columns) {
        switch (values.Rank)
        {
        case 1:
            System.Array row = (values.GetValue (0) as System.Array);
            // Only element 0 is examined, so the remaining elements are not checked for this
            // scalar layout.
            if (row == null) {
                columns = 1;
                return true;
            }
            // Multi-dimensional rows are rejected, because ReadArrayRow reads each row with a
            // single index.
            if (row.Rank > 1) {
                return false;
            }
            int width = row.GetLength (0);
            bool result = true;
            columns = width;
            // Starts at 1 because row 0 set the width. A later element that is null or not an
            // array counts as length 0, so it passes only when the width is 0.
            for (int i = 1; i < values.Length; i++) {
                int length = 0;
                row = (values.GetValue (i) as System.Array);
                if (row != null) {
                    if (row.Rank > 1) {
                        return false;
                    }
                    length = row.GetLength (0);
                }
                if (length != width) {
                    return false;
                }
            }
            return result;
        case 2:
            // Rank 2 needs no per-row check, because every row of a rectangular array has the same
            // length.
            columns = values.GetLength (1);
            return true;
        }
        return false;
    }

    /// <summary>
    /// A table with no columns gets one column added to the caller's own table, so columnCount is
    /// at least 1 and row reads have something to index.
    /// </summary>
    void Initialize (System.Data.DataTable dataTable) {
        if (dataTable.Columns.Count == 0) {
            dataTable.Columns.Add (LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bcd\ue74f\ud8c8\udf60\ude92\ude63\ud8e5\udc49\u0720\u5506\uce9c\uad8b\udd98\uc391", 15));
        }

        table = dataTable;
        columnCount = table.Columns.Count;
        rowCount = table.Rows.Count;

        // Any change to a column value, a row change or a row deletion discards the snapshot, so
        // the next enabled read calls Select() again. rowCount is not updated by these events.
        table.ColumnChanged += new System.Data.DataColumnChangeEventHandler(this.OnColumnChanged);
        table.RowChanged += new System.Data.DataRowChangeEventHandler(this.OnRowChanged);
        table.RowDeleted += new System.Data.DataRowChangeEventHandler(OnRowDeleted);
    }

    void OnRowDeleted (object sender, System.Data.DataRowChangeEventArgs e) { ClearRowCache (); }

    void OnRowChanged (object sender, System.Data.DataRowChangeEventArgs e) { ClearRowCache (); }

    void OnColumnChanged (object sender, System.Data.DataColumnChangeEventArgs e) { ClearRowCache (); }

    /// <summary>
    /// Only drops the snapshot. The fields that hold counts and the source reference are left as
    /// they are.
    /// </summary>
    void ClearRowCache () { rows = null; }

    /// <summary>
    /// Counts non-Hidden columns among the first columnCount columns for tables. A single column
    /// counts as 1, or 0 when Hidden. An array counts as its full width. With no source the count
    /// is 0. Every index check in the class bounds against this value.
    /// </summary>
    int CountVisibleColumns ()
    {
        if (table != null) {
            int visibleCount = 0;
            for (int i = 0; i < columnCount; i++) {
                System.Data.DataColumn dataColumn = table.Columns [i];
                if (dataColumn.ColumnMapping != System.Data.MappingType.Hidden) {
                    visibleCount++;
                }
            }
            return visibleCount;
        }

        if (column != null) {
            if (column.ColumnMapping != System.Data.MappingType.Hidden) {
                return 1;
            }
            return 0;
        }

        if (array == null) {
            return 0;
        }

        return columnCount;
    }

    /// <summary>
    /// Walks the real columns, decrementing remaining at each visible one until it passes -1; the
    /// last column visited is the answer. For example, with A visible, B hidden, C visible and
    /// index 1, A takes remaining to 0, B is skipped, and C takes it to -1, so the result is
    /// realIndex 3 - 1 = 2, which is C. The range check guarantees the walk ends inside the table.
    /// </summary>
    int GetColumnIndex (int index) {
        if (index < 0 || index >= this.CountVisibleColumns ()) {
            throw new System.IndexOutOfRangeException (LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bdb\uc333\ud8a3\udca8\ude90\ude6c\ud8f9\udc7a\u0717\u5504\uce86\uad81\udda7\uc3d3\u5af8\ued14\ua7ba\uf687\udabd\udf7a\ua880\uaf82\u050e", 18));
        }

        int result = 0;
        if (table != null) {
            int remaining = index;
            int realIndex = 0;
            while (remaining > -1) {
                System.Data.DataColumn dataColumn = table.Columns[realIndex];
                if (dataColumn.ColumnMapping != System.Data.MappingType.Hidden) {
                    remaining--;
                }
                realIndex++;
            }
            result = realIndex - 1;
        }

        if (column != null) {
            if (column.ColumnMapping == System.Data.MappingType.Hidden) {
                // A Hidden single column already has a visible count of 0, so the range check
                // above rejects it before this point.
                throw new System.ArgumentException (LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bdb\uc333\ud8a3\udca8\ude90\ude6c\ud8f9\udc7a\u0717\u5504\uce86\uad81\udda7\uc3d3\u5af8\ued14\ua7ba\uf687\udabd\udf7a\ua880\uaf82\u050e", 18));
            }
            result = 0;
        }

        if (array != null) {
            // Array columns are never hidden, so visible and real indexes are the same.
            result = index;
        }

        return result;
    }

    /// <summary>
    /// Converts each cell with Convert.ToString, which turns null into an empty string. After the
    /// rank-specific read, the switch increments index so that ReadNext's cursor advances.
    /// </summary>
    string[] ReadArrayRow (System.Array values, ref int index)
    {
        string[] result = null;
        switch (values.Rank)
        {
        case 1:
            System.Array row = (values.GetValue (0) as System.Array);
            result = new string[columnCount];
            if (row != null) {
                // The jagged layout was validated at construction, so every row is assumed to have
                // columnCount entries.
                row = (values.GetValue (index) as System.Array);
                for (int i = 0; i < columnCount; i++) {
                    result[i] = System.Convert.ToString (row.GetValue (i));
                }
            } else {
                // IsValidArray set columnCount to 1 for this flat layout, so the loop stores the
                // single value of this row once.
                for (int i = 0; i < columnCount; i++) {
                    result[i] = System.Convert.ToString (values.GetValue (index));
                }
            }
            break;
        case 2:
            result = new string[columnCount];
            for (int j = 0; j < columnCount; j++) {
                // Reads row index across the second dimension, which yields one string per column.
                result[j] = System.Convert.ToString (values.GetValue (index, j));
            }
            break;
        default:
            throw new System.ArgumentException (LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bc5\ud845\ude22\udd95\ud8e9\udc1f\u075e\u551c\u9acc\ube7d\udd8d\udc14\u88e7\ud829\udce2\ud8f7\udc70\u4d54\u4f24\uc07b\ud8c5\ude92\udc9b\udfca\ude16\udd1f\u42f4\u6fd9\udd52\u356b\u79e2\u2ab4\u02f8\ud85d\udc00\u2dff\u7740\u0717\ud852\udf07\u6e23\u4705\u3182\uabbc\baa4ot", 3), LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bc5\ud845\ude22\udd95\ud8e9\udc1f\u075e\u551c\u9acc\ube7d\udd8d\udc14\u88e7\ud829\udce2\ud8f7\udc70\u4d54\u4f24\uc07b\ud8c5\ude92\udc9b\udfca\ude16\udd1f\u42f4\u6fd9\udd52\u356b\u79e2\u2ab4\u02f8\ud85d\udc00\u2dff\u7740\u0717\ud852\udf07\u6e23\u4705\u3182\uabbc\baa4ot", 3));
        }
        index++;
        return result;
    }

    /// <summary>
    /// Returns a one-element row holding the column's value in row index. A Hidden column throws
    /// even though ReadNext allows the call. Reading by ColumnName rather than by ordinal ties each
    /// lookup to the column's current name.
    /// </summary>
    string[] ReadColumnValue (System.Data.DataColumn dataColumn, ref int index) {
        string[] result = null;
        if (dataColumn.ColumnMapping == System.Data.MappingType.Hidden) {
            throw new System.ArgumentException (LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bd8\udacf\ud8b5\udc73\ude8c\ude6c\ud8bc\udd33\u0701\u550c\uceb5\uadb9\uddb4\uc3e5\u5aa6\ued54\ua7ad\uf686\udadb\udf75\ua880\uaf82\u050e", 3));
        }
        if (enabled) {
            if (rows == null) {
                // The snapshot is shared with ReadTableRow and persists across calls, so a
                // sequence of reads stays on the same row set until ClearRowCache runs.
                rows = dataColumn.Table.Select ();
            }
            object obj = rows[ index ][ dataColumn.ColumnName ];
            result = new string[] {
                System.Convert.ToString(obj)
            };
            index = index + 1;
            return result;
        }
        object obj2 = dataColumn.Table.Rows[ index ][ dataColumn.ColumnName ];
        result = new string[] {
            System.Convert.ToString(obj2)
        };
        index = index + 1;
        return result;
    }

    /// <summary>
    /// Returns the converted values of the non-Hidden columns in column order, so the result length
    /// equals the visible count. An empty table throws ArgumentException, and an index outside the
    /// current Rows count throws IndexOutOfRangeException.
    /// </summary>
    string[] ReadTableRow (System.Data.DataTable dataTable, ref int index) {
        if (dataTable.Rows.Count <= 0) {
            throw new System.ArgumentException (LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bc5\ud846\ud8ac\udc00\ude90\ude22\udd95\u0709\u5504\uce82\uad94\udda4\uc39c\u5aa4\ued42\ua7ad\uf68e\udada\udf6f\ua834\uaf90\u0504", 12));
        }

        // Checks against the live Rows.Count, not rowCount, so rows removed after construction are
        // caught here.
        if (index < 0 || index >= dataTable.Rows.Count) {
            throw new System.IndexOutOfRangeException (LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bc5\ud846\ud8ac\udc00\ude90\ude22\udd95\u0709\u5504\uce82\uad94\udda4\uc39c\u5aa4\ued42\ua7ad\uf68e\udada\udf6f\ua834\uaf90\u0504", 12));
        }

        object[] itemArray;
        if (enabled) {
            if (rows == null) {
                rows = dataTable.Select();
            }
            // In enabled mode, index is a position in the Select() snapshot, which need not match
            // the same position in Rows.
            itemArray = rows[ index ].ItemArray;
        } else {
            itemArray = dataTable.Rows [ index ].ItemArray;
        }

        System.Collections.ArrayList result = new System.Collections.ArrayList();
        // Loops over every item of the row, including columns added after Initialize, and filters
        // by each column's current mapping.
        for (int i = 0; i < itemArray.Length; i++) {
            if (dataTable.Columns[i].ColumnMapping != System.Data.MappingType.Hidden) {
                result.Add (System.Convert.ToString(itemArray[i]));
            }
        }

        index++;
        return (result.ToArray (typeof(string)) as string[]);
    }

    /// <summary>
    /// A null DataSet or one with no tables throws. A non-empty tableName must name an existing
    /// table, and an unknown name throws with that name as the message. A null or empty name
    /// selects Tables[0].
    /// </summary>
    static System.Data.DataTable GetTable (System.Data.DataSet dataSet, string tableName) {
        System.Data.DataTable result = null;
        if (dataSet == null) {
            throw new System.ArgumentNullException (LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bd8\udacf\ud8b5\udc73\ude8c\ude6c\ud8bc\udd33\u0701\u550c\uceb5\uadb9\uddb4\uc3e5\u5aa6\ued54\ua7ad\uf686\udadb\udf75\ua880\uaf82\u050e", 6), LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bd8\udacf\ud8b5\udc73\ude8c\ude6c\ud8bc\udd33\u0701\u550c\uceb5\uadb9\uddb4\uc3e5\u5aa6\ued54\ua7ad\uf686\udadb\udf75\ua880\uaf82\u050e", 6));
        }
        if (dataSet.Tables.Count <= 0) {
            throw new System.ArgumentException (LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bd8\udacf\ud8b5\udc73\ude8c\ude6c\ud8bc\udd33\u0701\u550c\uceb5\uadb9\uddb4\uc3e5\u5aa6\ued54\ua7ad\uf686\udadb\udf75\ua880\uaf82\u050e", 6), LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bd8\udacf\ud8b5\udc73\ude8c\ude6c\ud8bc\udd33\u0701\u550c\uceb5\uadb9\uddb4\uc3e5\u5aa6\ued54\ua7ad\uf686\udadb\udf75\ua880\uaf82\u050e", 6));
        }
        if (tableName != null && tableName != System.String.Empty) {
            if (dataSet.Tables.Contains(tableName)) {
                result = dataSet.Tables[tableName];
            } else {
                throw new System.ArgumentNullException (LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bd8\udacf\ud8b5\udc73\ude8c\ude6c\ud8bc\udd33\u0701\u550c\uceb5\uadb9\uddb4\uc3e5\u5aa6\ued54\ua7ad\uf686\udadb\udf75\ua880\uaf82\u050e", 6), tableName);
            }
        } else {
            result = dataSet.Tables[0];
        }

        return result;
    }

    /// <summary>
    /// Returns the view's source table, with a null view rejected first so the DataTable
    /// constructor never receives a null from here.
    /// </summary>
    static System.Data.DataTable GetTable (System.Data.DataView dataView) {
        if (dataView == null) {
            throw new System.ArgumentNullException (LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bd8\udacf\ud8b5\udc73\ude8c\ude6c\ud8bc\udd33\u0701\u550c\uceb5\uadb9\uddb4\uc3e5\u5aa6\ued54\ua7ad\uf686\udadb\udf75\ua880\uaf82\u050e", 12), LanvoDex.Actions.PdfNamedAction.DecryptString("\u9bd8\udacf\ud8b5\udc73\ude8c\ude6c\ud8bc\udd33\u0701\u550c\uceb5\uadb9\uddb4\uc3e5\u5aa6\ued54\ua7ad\uf686\udadb\udf75\ua880\uaf82\u050e", 12));
        }

        return dataView.Table;
    }
}
