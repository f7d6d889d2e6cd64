/*
 * Models a table on a worksheet: its range, columns, style flags and counters. The constructor
 * builds the columns from the first row of the range, and the header and total row setters shift
 * worksheet cells to match the new layout. Clone copies the table onto another sheet under a name
 * that no table in the workbook already uses, and UpdateLocation passes row or column inserts and
 * deletes on the table's own sheet to the matching handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Tables;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class XlsListObject : IListObject
{
    private string name;
    private IXLSRange location;
    private IList<IListObjectColumn> columns;
    private int index;
    private TableBuiltInStyles builtInTableStyle;
    private string displayName;
    private XlsWorksheet worksheet;
    private int totalsRowCount;
    private bool showColumnStripes;
    private bool autoFilterEnabled;
    private int tableId;
    /// <summary>
    /// Cleared whenever Location is assigned; Clone also reassigns it through ArrayCopier.was.
    /// </summary>
    internal Stream cachedStream;
    private string internalName;
    private bool displayFirstColumn;
    private bool displayLastColumn;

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
            // Changing the range drops cachedStream, so cached data built for the previous range
            // is not kept with the new one.
            cachedStream = null;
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

    public bool IsAutoFilterEnabled()
    {
        return autoFilterEnabled;
    }

    public void SetAutoFilterEnabled(bool value)
    {
        autoFilterEnabled = value;
    }

    /// <summary>
    /// Row stripes are shown by default; column stripes start off.
    /// </summary>
    private bool showRowStripes = true;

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

    public int GetTableId()
    {
        return tableId;
    }

    public void SetTableId(int value)
    {
        tableId = value;
    }

    internal string GetInternalName()
    {
        return internalName;
    }

    internal void SetInternalName(string value)
    {
        internalName = value;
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

    /// <summary>
    /// A new table starts with its header row shown, matching the constructor reading names from
    /// the first row.
    /// </summary>
    private bool displayHeaderRow = true;

    bool IListObject.DisplayHeaderRow
    {
        get
        {
            return displayHeaderRow;
        }
        set
        {
            // Setting the current value again returns at once, so cells are not shifted twice.
            if (displayHeaderRow == value)
            {
                return;
            }
            // While the workbook is loading, or when __nb17ef6d19c7a5b1ee83b907c() returns null,
            // only the flag changes and no cells are touched.
            if (!worksheet.ParentWorkbook.Loading && __nb17ef6d19c7a5b1ee83b907c() != null)
            {
                if (value)
                {
                    // Turning the header on uses the row just above the current first row. E.g. a
                    // range starting at row 5, column 2 with three columns gives header row 4, and
                    // cells (4,2), (4,3) and (4,4) receive the three column names.
                    int headerRow = __nb17ef6d19c7a5b1ee83b907c().Row - 1;
                    __n5feceb66ffc86f38d952786c(__n2c624232cdd221771294dfbb()[headerRow, __nb17ef6d19c7a5b1ee83b907c().Column, __nb17ef6d19c7a5b1ee83b907c().LastRow, __nb17ef6d19c7a5b1ee83b907c().LastColumn]);
                    int firstColumn = __nb17ef6d19c7a5b1ee83b907c().Column;
                    int count = columns.Count;
                    for (int i = 0; i < count; i++)
                    {
                        int column = firstColumn + i;
                        __nb17ef6d19c7a5b1ee83b907c()[headerRow, column, headerRow, column].Text = columns[i].Name;
                    }
                }
                else
                {
                    // Turning the header off blanks the first row's text and then passes the range
                    // from the next row down to the last row to the same call used above.
                    __n2c624232cdd221771294dfbb()[__nb17ef6d19c7a5b1ee83b907c().Row, __nb17ef6d19c7a5b1ee83b907c().Column, __nb17ef6d19c7a5b1ee83b907c().Row, __nb17ef6d19c7a5b1ee83b907c().LastColumn].Text = string.Empty;
                    __n5feceb66ffc86f38d952786c(__n2c624232cdd221771294dfbb()[__nb17ef6d19c7a5b1ee83b907c().Row + 1, __nb17ef6d19c7a5b1ee83b907c().Column, __nb17ef6d19c7a5b1ee83b907c().LastRow, __nb17ef6d19c7a5b1ee83b907c().LastColumn]);
                }
            }
            displayHeaderRow = value;
        }
    }

    bool IListObject.DisplayTotalRow
    {
        get
        {
            // Any nonzero totals row count counts as a shown total row.
            return totalsRowCount != 0;
        }
        set
        {
            // Nothing happens when the requested value equals ajlc().
            if (value == ajlc())
            {
                return;
            }
            IWorksheet sheet = location.Worksheet;
            IWorkbook parentWorkbook = sheet.Workbook;
            int maxRowCount = parentWorkbook.MaxRowCount;
            if (!value)
            {
                int lastRow = location.LastRow;
                // Everything below the table, up to row maxRowCount - 1, is moved up to start at
                // the table's last row, which overwrites the totals row. The range then shrinks by
                // totalsRowCount rows; e.g. rows 2..10 with one totals row become rows 2..9, and
                // the rows from 11 on start at row 10.
                IXLSRange rowsBelow = sheet[lastRow + 1, location.Column, maxRowCount - 1, location.LastColumn];
                (rowsBelow as XlsRange).MoveTo(sheet[lastRow, location.Column]);
                location = sheet[location.Row, location.Column, location.LastRow - totalsRowCount, location.LastColumn];
                totalsRowCount = 0;
                return;
            }
            // When the table already ends at maxRowCount, no row is added and totalsRowCount stays
            // 0, yet auto filter is still turned on below.
            if (location.LastRow != maxRowCount)
            {
                int totalRow = location.LastRow + 1;
                // Rows below the table shift down one to free the new totals row, which receives
                // the last data row's styles. E.g. rows 2..10 become rows 2..11, the old rows from
                // 11 on start at row 12, and row 11 takes row 10's styles.
                IXLSRange rowsBelow = sheet[totalRow, location.Column, maxRowCount - 1, location.LastColumn];
                (rowsBelow as XlsRange).MoveTo(sheet[totalRow + 1, location.Column]);
                IXLSRange lastDataRow = sheet[totalRow - 1, location.Column, totalRow - 1, location.LastColumn];
                (lastDataRow as XlsRange).adt(sheet[totalRow, location.Column], CopyRangeOptions.CopyStyles);
                location = sheet[location.Row, location.Column, location.LastRow + 1, location.LastColumn];
                totalsRowCount = 1;
            }
            SetAutoFilterEnabled(true);
        }
    }

    public XlsListObject(string tableName, IXLSRange range, int tableIndex)
    {
        worksheet = range.Worksheet as XlsWorksheet;
        // The table name and display name start out equal.
        name = (displayName = tableName);
        location = range;
        index = tableIndex;
        int row = range.Row;
        IWorksheet sheet = range.Worksheet;
        columns = new List<IListObjectColumn>();
        // Counts only the blank header cells, so generated names are numbered 1, 2, 3 in the order
        // the blanks appear, whatever their column.
        int i = 0;
        bool loading = worksheet.ParentWorkbook.Loading;
        for (int j = location.Column; j <= location.LastColumn; j++)
        {
            IXLSRange cell = sheet[row, j];
            string text = cell.Text;
            if (string.IsNullOrEmpty(text))
            {
                // A blank header cell gets a generated name made of a fixed prefix and the
                // counter. The name is written back to the cell only outside loading, so loaded
                // files keep their cells unchanged.
                text = CellsColor.b("tu5r", 3) + ++i;
                if (!loading)
                {
                    cell.Text = text;
                }
            }
            // Each column gets its 1-based position in the table and its worksheet column j + 1.
            columns.Add(new spr5304(text, columns.Count + 1, this, j + 1));
        }
    }

    internal XlsListObject Clone(XlsWorksheet targetSheet, Dictionary<string, string> names)
    {
        // MemberwiseClone copies every field as is, so the range and the column list are replaced
        // next to keep the copy from sharing them with the source.
        XlsListObject obj = (XlsListObject)MemberwiseClone();
        XlsWorkbook parentWorkbook = targetSheet.ParentWorkbook;
        // The range is rebuilt on the target sheet, with names as the name mapping for that Clone
        // call.
        obj.location = (IXLSRange)(location as ICombinedRange).Clone(targetSheet, names, parentWorkbook);
        if (columns != null)
        {
            int count = columns.Count;
            obj.columns = new List<IListObjectColumn>(count);
            for (int i = 0; i < count; i++)
            {
                spr5304 column = (spr5304)columns[i];
                // Each column is copied through its own method with the new table passed in.
                obj.columns.Add(column.__n5feceb66ffc86f38d952786c(obj));
            }
        }
        cachedStream = ArrayCopier.was(cachedStream);
        // The clone's value set by this call is first cleared, then set to a name that
        // GetUniqueName derives from this table's __n8527a891e224136950ff32ca(); the same name is
        // passed to ajlb.
        obj.__nd4735e3a265e16eee03f5971((string)null);
        string uniqueName;
        obj.__nd4735e3a265e16eee03f5971(uniqueName = GetUniqueName(parentWorkbook, __n8527a891e224136950ff32ca()));
        obj.ajlb(uniqueName);
        return obj;
    }

    /// <summary>
    /// Throws when workbook is null or the name is empty. A taken name has its trailing number
    /// raised until no sheet holds a table by that name: "Table3" tries "Table4", then "Table5";
    /// "Sales" tries "Sales1"; "12" tries "13".
    /// </summary>
    private string GetUniqueName(XlsWorkbook workbook, string tableName)
    {
        if (workbook == null)
        {
            throw new ArgumentNullException(CellsColor.b("vCł鮧쏩ġÇĎ", 3));
        }
        if (string.IsNullOrEmpty(tableName))
        {
            throw new ArgumentOutOfRangeException(CellsColor.b("vCż鮩¼Ýǁͪϥ", 3));
        }
        if (ContainsTableName(workbook, tableName))
        {
            string prefix;
            int number;
            SplitTrailingNumber(tableName, out prefix, out number);
            do
            {
                number++;
                tableName = prefix + number;
            }
            while (ContainsTableName(workbook, tableName));
        }
        return tableName;
    }

    /// <summary>
    /// Scans back over trailing digits to split the name into a prefix and a number. A name without
    /// digits gives number 0, and a name that is all digits gives an empty prefix.
    /// </summary>
    private void SplitTrailingNumber(string value, out string prefix, out int number)
    {
        prefix = string.Empty;
        number = 0;
        int i = value.Length;
        while (i > 0 && char.IsDigit(value[i - 1]))
        {
            i--;
        }
        if (i > 0)
        {
            prefix = value.Substring(0, i);
        }
        if (i < value.Length)
        {
            string s = value.Substring(i);
            number = int.Parse(s);
        }
    }

    /// <summary>
    /// Checks each worksheet's table collection by name, skipping sheets whose collection is null
    /// or empty; each sheet must be an XlsWorksheet for the cast to succeed.
    /// </summary>
    private bool ContainsTableName(XlsWorkbook workbook, string tableName)
    {
        IWorksheets worksheets = workbook.Worksheets;
        int count = worksheets.Count;
        for (int i = 0; i < count; i++)
        {
            ListObjectCollection innerListObjects = ((XlsWorksheet)worksheets[i]).InnerListObjects;
            if (innerListObjects != null && innerListObjects.Count != 0 && innerListObjects[tableName] != null)
            {
                return true;
            }
        }
        return false;
    }

    internal void UpdateLocation(XlsWorksheet sheet, int first, int count, bool isRow, bool isInsert)
    {
        // Changes on other sheets, compared by reference, and tables without a range are ignored.
        if (location == null || !ReferenceEquals(location.Worksheet, sheet))
        {
            return;
        }
        if (isInsert)
        {
            // Inserts go to ajlb, and deletes go to the overload below with the same arguments.
            ajlb(sheet, first, count, isRow);
        }
        else
        {
            __n5feceb66ffc86f38d952786c(sheet, first, count, isRow);
        }
    }
}
