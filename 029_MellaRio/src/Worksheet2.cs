using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Represents a sheet of the workbook.
/// </summary>
internal partial class Worksheet2
{
    #region fields
    /// <summary>
    /// worksheet name
    /// </summary>
    private string name;
    private Allocator context;
    private LineLayout lineLayout;
    private EntryRecord entryRecord;
    private int position;
    private WorkbookContext workbook;
    private CellRangeCollection2 cellRanges;
    internal ItemCollection4 Protection;
    internal PivotTableList Colors;
    private RecordCollection2 recordItems;
    private RecordList8 recordList;
    private ItemCollection3 items3;
    private Shapes2 shapes2;
    private ItemCollection5 items5;
    private int count;
    private ShapeCollection2 children;
    private ArrayList merges;
    private CellRangeState filters;
    internal short optionFlags;
    private byte alignment;
    private ArrayList items;
    private BinaryPayloadMessage hyperlinks;
    internal WorkbookRecordSet Pictures;
    private EntryList7 autoFilter;
    private ShapeCollection sorting;
    private CellRangeCollection3 rows2;
    private EntryCollection2 columns;
    internal PrintSetup2 PrintSetup;
    private VisibilityState colorPalette;
    private int firstRow;
    private int firstColumn;
    private SheetState textDirection;
    internal ColorValue2 objectFlags;
    private string tabName;
    private ArrayList names;
    private byte[] data;
    internal RowCollection Subtotals;
    private ArrayList events;
    private PairCollection formulas;
    private ElementCollection conditions;

    private BoundSheetType printMode = (BoundSheetType)1;
    internal int Zoom = 1;
    private ushort flags = 182;
    private int[] margins = new int[] { 100, 60, 100 };
    private bool rowSelectable = true;
    private int tabColorIndex = 64;
    #endregion fields

    #region constructors

    internal Worksheet2(EntryTable2 table, WorkbookContext workbook)
    {
        count = workbook.Count;
        this.workbook = workbook;
        children = new ShapeCollection2(this);
        cellRanges = new CellRangeCollection2(this);
        optionFlags = 1217;
        context = new Allocator(table, this);
        rows2 = new CellRangeCollection3(this);
        columns = new EntryCollection2(this);
        colorPalette = new VisibilityState();
        name = "";
        objectFlags = new ColorValue2(false);
        objectFlags.IsSystem(true);
    }

    internal Worksheet2(EntryTable2 table, WorkbookContext workbook, string name)
        : this(table, workbook)
    {
        this.name = name;
    }

    #endregion constructors

    internal EntryRecord Format()
    {
        if (entryRecord == null)
            entryRecord = new EntryRecord();
        return entryRecord;
    }

    internal EntryRecord CurrentFormat()
    {
        return entryRecord;
    }

    internal void SetFormat(EntryRecord value)
    {
        entryRecord = value;
    }

    internal LineLayout Cells()
    {
        if (lineLayout == null)
            lineLayout = new LineLayout(this);
        return lineLayout;
    }

    internal LineLayout CurrentCells()
    {
        return lineLayout;
    }

    internal void SetPosition(int value)
    {
        position = value;
    }

    internal WorkbookContext Records()
    {
        return workbook;
    }

    internal Workbook2 Document()
    {
        return workbook.rgl();
    }

    internal CellRangeCollection2 Rows()
    {
        return cellRanges;
    }

    public Allocator Context()
    {
        return context;
    }

    internal ItemCollection4 Protection2()
    {
        if (Protection == null)
            Protection = new ItemCollection4();
        return Protection;
    }

    internal PivotTableList Colors2()
    {
        if (Colors == null)
            Colors = new PivotTableList(this);
        return Colors;
    }

    internal int Zoom2()
    {
        return Zoom;
    }

    internal void SetZoom(int value)
    {
        Zoom = value;
    }

    /// <summary>
    /// Trims shapes, panes, selections and ranges to the limits of the older file format.
    /// </summary>
    internal void Render()
    {
        context.RefreshLayout();

        if (cellRanges != null && cellRanges.Count > 0)
        {
            CellEntry2 entry = null;
            for (int i = cellRanges.Count - 1; i >= 0; i--)
            {
                entry = cellRanges.EntryAt(i);
                if (entry.Span > 65535 || entry.Width > 255)
                    Sorting().Remove(entry.Body);
            }
        }

        if (lineLayout != null && (lineLayout.GetLeftEdge() > 65535 || lineLayout.GetTopEdge() > 255))
        {
            if (IsPrinting())
                Refresh();
            else
                ResetPane();
        }

        if (autoFilter != null && autoFilter.Count > 0)
        {
            for (int d = 0; d < autoFilter.Count; d++)
            {
                CellSelection selection = (CellSelection)autoFilter[d];
                for (int g = selection.Ranges2.Count - 1; g >= 0; g--)
                {
                    RangeBounds bounds = (RangeBounds)selection.Ranges2[g];
                    if (bounds.FirstX > 65535 || bounds.FirstY > 255)
                    {
                        if (selection.Index2 == g)
                        {
                            if (lineLayout == null)
                            {
                                selection.SelectCell(0, 0);
                            }
                            else
                            {
                                switch (selection.Kind2)
                                {
                                    case 0:
                                        selection.SelectCell(lineLayout.GetLeftEdge(), lineLayout.GetTopEdge());
                                        break;
                                    case 1:
                                        selection.SelectCell(0, lineLayout.GetTopEdge());
                                        break;
                                    case 2:
                                        selection.SelectCell(lineLayout.GetLeftEdge(), 0);
                                        break;
                                    case 3:
                                        selection.SelectCell(0, 0);
                                        break;
                                }
                            }
                        }
                        if (selection.Index2 > g)
                            selection.Index2 = selection.Index2 - 1;
                        selection.Ranges2.RemoveAt(g);
                        continue;
                    }
                    if (bounds.LastX > 65535)
                        bounds.LastX = 65535;
                    if (bounds.LastY > 255)
                        bounds.LastY = 255;
                    selection.Ranges2[g] = bounds;
                }
                if (selection.Row2 > 65535)
                    selection.Row2 = 65535;
                if (selection.Column2 > 255)
                    selection.Column2 = 255;
            }
        }

        if (firstRow > 65535)
            firstRow = 0;
        if (firstColumn > 255)
            firstColumn = 0;

        if (rows2 != null && rows2.Count > 0)
        {
            for (int i = rows2.Count - 1; i >= 0; i--)
            {
                ArrayList list = rows2[i].Ranges;
                for (int n = list.Count - 1; n >= 0; n--)
                {
                    RangeBounds bounds = (RangeBounds)list[n];
                    if (bounds.FirstX > 65535 || bounds.FirstY > 255)
                    {
                        list.RemoveAt(n);
                    }
                    else if (bounds.LastX > 65535 || bounds.LastY > 255)
                    {
                        if (bounds.LastX > 65535)
                            bounds.LastX = 65535;
                        if (bounds.LastY > 255)
                            bounds.LastY = 255;
                        list[n] = bounds;
                    }
                }
                if (list.Count == 0)
                    rows2.RemoveAt(i);
            }
        }

        if (Subtotals != null && Subtotals.Count > 0)
        {
            for (int r = Subtotals.Count - 1; r >= 0; r--)
            {
                RecordTable table = Subtotals.amnw(r);
                ArrayList ranges = table.Ranges;
                for (int w = ranges.Count - 1; w >= 0; w--)
                {
                    RangeBounds bounds = (RangeBounds)ranges[w];
                    if (bounds.FirstX > 65535 || bounds.FirstY > 255)
                    {
                        ranges.RemoveAt(w);
                    }
                    else if (bounds.LastX > 65535 || bounds.LastY > 255)
                    {
                        if (bounds.LastX > 65535)
                            bounds.LastX = 65535;
                        if (bounds.LastY > 255)
                            bounds.LastY = 255;
                        ranges[w] = bounds;
                    }
                }
                if (ranges.Count == 0)
                    Subtotals.RemoveAt(r);
            }
        }
    }

    public BoundSheetType PrintMode()
    {
        return printMode;
    }

    public void SetPrintMode(BoundSheetType value)
    {
        printMode = value;
    }

    public string SheetName()
    {
        return name;
    }

    // The formula evaluator's messages name the sheet with GetName().
    internal string GetName()
    {
        return name;
    }

    /// <summary>
    /// Renames the sheet and updates references to it in the workbook.
    /// </summary>
    public void SetSheetName(string value)
    {
        if (value == null || value == "")
            return;
        string newName = ResolveName(value);
        foreach (Worksheet2 sheet in workbook)
        {
            foreach (SheetContext item in sheet.children)
            {
                string text = item.ptk();
                if (text == null)
                    continue;
                int index = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                if (index == -1)
                    continue;
                string prefix = text.Substring(0, index);
                if (prefix.ToUpper().Equals(name.ToUpper()))
                {
                    string rest = text.Substring(index);
                    item.ptd(newName + rest);
                }
            }
        }
        name = newName;
        // the two workbook steps after a sheet rename (WorkbookContext rfs, riz) are held by no member
#if MELLARIO_UNSETTLED_RENAMEREFRESH
        workbook.rfs();
        workbook.riz();
#endif
    }

    /// <summary>
    /// Checks that the name is a valid and unique sheet name.
    /// </summary>
    internal string ResolveName(string value)
    {
        if (value.Length >= 32)
            throw new CriteriaException((StatusCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        for (int i = 0; i < value.Length; i++)
        {
            switch (value[i])
            {
                case ':':
                case '?':
                case '[':
                case '\\':
                case ']':
                case '*':
                case '/':
                    throw new CriteriaException((StatusCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
            }
        }
        if (value.ToUpper() != name.ToUpper())
        {
            for (int i = 0; i < workbook.Count; i++)
            {
                string other = workbook.rgm(i).SheetName();
                if (other.ToUpper() == value.ToUpper())
                    throw new CriteriaException((StatusCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
            }
        }
        return value;
    }

    internal void SetName(string value)
    {
        name = value;
    }

    internal ushort Flags()
    {
        return flags;
    }

    internal void SetFlags(ushort value)
    {
        flags = value;
    }

    internal bool IsHidden()
    {
        return (flags & 1) != 0;
    }

    internal void SetHidden(bool value)
    {
        if (value)
            flags |= 1;
        else
            flags &= 65534;
    }

    internal bool IsLocked()
    {
        return (flags & 2) != 0;
    }

    internal void SetLocked(bool value)
    {
        if (value)
            flags |= 2;
        else
            flags &= 65533;
    }

    internal bool IsProtected()
    {
        return (flags & 4) != 0;
    }

    internal void SetProtected(bool value)
    {
        if (value)
            flags |= 4;
        else
            flags &= 65531;
    }

    internal bool IsPrinting()
    {
        return (flags & 8) != 0;
    }

    internal void SetPrinting(bool value)
    {
        if (value)
            flags |= 8;
        else
            flags &= 65527;
    }

    internal bool IsVisible()
    {
        return (flags & 256) == 0;
    }

    internal void SetVisible(bool value)
    {
        if (value)
            flags &= 65279;
        else
            flags |= 256;
    }

    internal bool IsSelected()
    {
        return (flags & 16) != 0;
    }

    internal void SetSelected(bool value)
    {
        if (value)
            flags |= 16;
        else
            flags &= 65519;
    }

    internal bool IsGridShown()
    {
        return (flags & 64) != 0;
    }

    internal void SetGridShown(bool value)
    {
        if (value)
            flags |= 64;
        else
            flags &= 65471;
    }

    public bool IsFrozen()
    {
        return (flags & 128) != 0;
    }

    public void SetFrozen(bool value)
    {
        if (value)
            flags |= 128;
        else
            flags &= 65407;
    }

    public bool IsMerged()
    {
        return (flags & 512) != 0;
    }

    public void SetMerged(bool value)
    {
        if (value)
            flags |= 1536;
        else
            flags &= 65023;
    }

    internal void SetRange(int row, int column, int rows, int columns)
    {
        SpreadsheetUtilities.ValidateCellCoordinates(row, column);
        if (rows < 0 || columns < 0)
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        if (row == 0 && column == 0)
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        if (rows == 0 && columns == 0)
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        if (lineLayout == null)
        {
            lineLayout = new LineLayout(this);
            SetVisible(false);
        }
        else if (!IsPrinting())
        {
            SetVisible(true);
        }
        lineLayout.LayoutCells(row, column, rows, columns);
        SetPrinting(true);
    }

    public int[] Margins()
    {
        if (!IsPrinting() || lineLayout == null)
            return null;
        return new int[]
        {
            firstRow + lineLayout.GetWidth(),
            firstColumn + lineLayout.GetHeight(),
            lineLayout.GetWidth(),
            lineLayout.GetHeight()
        };
    }

    public bool TryGetPaneBounds(out int row, out int column, out int rows, out int columns)
    {
        row = column = rows = columns = 0;
        if (!IsPrinting() || lineLayout == null)
            return false;
        row = firstRow + lineLayout.GetWidth();
        column = firstColumn + lineLayout.GetHeight();
        rows = lineLayout.GetWidth();
        columns = lineLayout.GetHeight();
        return true;
    }

    internal void Refresh()
    {
        if (!IsPrinting())
            return;
        lineLayout = null;
        SetPrinting(false);
        SetVisible(true);
        if (autoFilter == null)
            return;
        for (int i = autoFilter.Count - 1; i >= 0; i--)
        {
            CellSelection selection = (CellSelection)autoFilter[i];
            if (selection.Kind2 != 3)
                autoFilter.RemoveAt(i);
        }
    }

    internal void ResetPane()
    {
        if (IsPrinting())
        {
            SetVisible(false);
            return;
        }
        lineLayout = null;
        if (autoFilter != null)
        {
            for (int i = autoFilter.Count - 1; i >= 0; i--)
            {
                CellSelection selection = (CellSelection)autoFilter[i];
                if (selection.Kind2 != 3)
                    autoFilter.RemoveAt(i);
            }
        }
        SetVisible(true);
    }

    internal RecordCollection2 GetRecordItems()
    {
        if (recordItems == null)
            recordItems = new RecordCollection2(Sorting());
        return recordItems;
    }

    internal RecordCollection2 CurrentRecordItems()
    {
        return recordItems;
    }

    internal RecordList8 GetRecordList()
    {
        if (recordList == null)
            recordList = new RecordList8(this);
        return recordList;
    }

    internal RecordList8 CurrentRecordList()
    {
        return recordList;
    }

    internal ItemCollection3 GetItems3()
    {
        if (items3 == null)
            items3 = new ItemCollection3(Sorting());
        return items3;
    }

    internal Shapes2 GetShapes2()
    {
        if (shapes2 == null)
            shapes2 = new Shapes2(Sorting());
        return shapes2;
    }

    internal ItemCollection5 GetItems5()
    {
        if (items5 == null)
            items5 = new ItemCollection5(Sorting());
        return items5;
    }

    internal ItemCollection5 CurrentItems5()
    {
        return items5;
    }

    internal int Count()
    {
        return count;
    }

    internal void SetCount(int value)
    {
        count = value;
    }

    public ShapeCollection2 Children()
    {
        return children;
    }

    public EntryList8 ActiveDocument()
    {
        return context.Rows();
    }

    internal EntryList8 Calculator()
    {
        return context.Rows();
    }

    public RangeCollection2 Styles()
    {
        return context.Items;
    }

    internal RangeCollection2 Styles2()
    {
        return context.Items;
    }

    public void AddReference(string reference)
    {
        int row, column;
        FormatDetector.ParseCellAddress(reference, out row, out column);
        Calculator().CreateEntryFrom(row, column);
        Styles2().AddFullSpanIndexed(row, column);
    }

    internal RangeCollection Workbook()
    {
        return context.Styles;
    }

    internal ArrayList Merges()
    {
        if (merges == null)
            merges = new ArrayList();
        return merges;
    }

    internal ArrayList MergeList()
    {
        return merges;
    }

    internal void SetSize(int column, int firstRow, int lastRow)
    {
        SpreadsheetUtilities.ValidateColumnIndex(column);
        SpreadsheetUtilities.ValidateRowRange(firstRow, lastRow);
        SheetPainter.RenderSheet(context, firstRow, lastRow, column, column, null);
    }

    internal void ClearAll()
    {
        SheetPainter.RenderSheet(context, 0, 1048575, 0, 16383, null);
    }

    internal void SetOptions(FlagSet options)
    {
        SheetPainter.RenderSheet(context, 0, 1048575, 0, 16383, options);
    }

    internal void SetWidth(int column)
    {
        SpreadsheetUtilities.ValidateColumnIndex(column);
        SheetPainter.RenderSheet(context, 0, 1048575, column, column, null);
    }

    internal void SetHeight(int firstColumn, int lastColumn)
    {
        SpreadsheetUtilities.ValidateColumnIndex(firstColumn);
        SpreadsheetUtilities.ValidateColumnIndex(lastColumn);
        SheetPainter.RenderSheet(context, 0, 1048575, firstColumn, lastColumn, null);
    }

    internal void SetRect(int firstColumn, int lastColumn, FlagSet options)
    {
        SpreadsheetUtilities.ValidateColumnIndex(firstColumn);
        SpreadsheetUtilities.ValidateColumnIndex(lastColumn);
        SheetPainter.RenderSheet(context, 0, 1048575, firstColumn, lastColumn, options);
    }

    internal void SetCell(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        SpreadsheetUtilities.ValidateColumnIndex(firstColumn);
        SpreadsheetUtilities.ValidateColumnIndex(lastColumn);
        SheetPainter.RenderSheet(context, firstRow, lastRow, firstColumn, lastColumn, null);
    }

    internal void SetRow(int row, int firstColumn, int lastColumn)
    {
        SpreadsheetUtilities.ValidateRowIndex(row);
        SpreadsheetUtilities.ValidateColumnRange(firstColumn, lastColumn);
        SetArea(row, row, firstColumn, lastColumn);
    }

    internal void SetRowOptions(int row, int firstColumn, int lastColumn, FlagSet options)
    {
        SpreadsheetUtilities.ValidateRowIndex(row);
        SpreadsheetUtilities.ValidateColumnRange(firstColumn, lastColumn);
        TextLayout4.RenderSheet(context, row, row, firstColumn, lastColumn, options);
    }

    internal void SelectAll()
    {
        if (context.Cells().Count == 0)
            return;
        Track last = context.Cells().BlockAt(context.Cells().Count - 1);
        FlagSet options = new FlagSet();
        TextLayout4.RenderSheet(context, 0, last.channel, 0, context.ResolveWidth(0), options);
    }

    internal void Reset()
    {
        CellRunList runs = context.Cells();
        for (int b = 0; b < runs.Count; b++)
        {
            bool found = false;
            Track track = runs.BlockAt(b);
            for (int e = 0; e < track.Events().Count; e++)
            {
                CellFormat7 format = ((Cell)track.Events()[e]).CloneRange();
                if (format.IsShrunk())
                {
                    found = true;
                    break;
                }
            }
            if (found)
                SetRowHidden(b, true);
        }
    }

    internal void SetOption(bool value)
    {
        if (context.Cells().Count == 0)
            return;
        Track last = context.Cells().BlockAt(context.Cells().Count - 1);
        FlagSet options = new FlagSet();
        options.Italic(value);
        TextLayout4.RenderSheet(context, 0, last.channel, 0, context.ResolveWidth(0), options);
    }

    internal void SetSelection(FlagSet options)
    {
        if (context.Cells().Count == 0)
            return;
        Track last = context.Cells().BlockAt(context.Cells().Count - 1);
        TextLayout4.RenderSheet(context, 0, last.channel, 0, context.ResolveWidth(0), options);
    }

    internal void SetSpanIndex(int firstRow, int lastRow)
    {
        SpreadsheetUtilities.ValidateRowIndex(firstRow);
        SpreadsheetUtilities.ValidateRowIndex(lastRow);
        FlagSet options = new FlagSet();
        options.aoos = true;
        TextLayout4.RenderSheet(context, firstRow, lastRow, 0, 16383, options);
    }

    internal void SetArea(int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        SpreadsheetUtilities.ValidateRangeBounds(firstRow, firstColumn, lastRow, lastColumn);
        FlagSet options = new FlagSet();
        options.aoos = firstColumn == 0 && lastColumn == 16383;
        TextLayout4.RenderSheet(context, firstRow, lastRow, firstColumn, lastColumn, options);
    }

    internal void HideRow(int row)
    {
        SetRowHidden(row, false);
    }

    internal void SetRowHidden(int row, bool value)
    {
        SpreadsheetUtilities.ValidateRowIndex(row);
        FlagSet options = new FlagSet();
        options.aoos = true;
        TextLayout4.RenderSheetOnImage(context, row, row, 0, 16383, options, value);
    }

    internal PageSetup2 ActiveCell()
    {
        if (printMode == BoundSheetType.Chart && children.Count > 0)
            return children.ajws(0).pvw();
        return context.Comments();
    }

    internal CellRangeState Filters()
    {
        if (filters == null)
            filters = new CellRangeState(this, this);
        return filters;
    }

    internal int FilterCount()
    {
        if (filters == null)
            return 0;
        return filters.Extent;
    }

    public void ClearFormulas()
    {
        filters = null;
    }

    public bool HasFilters()
    {
        return FilterCount() != 0;
    }

    internal bool IsAutoFit()
    {
        return (optionFlags & 16384) != 0;
    }

    public bool IsDirty()
    {
        return (optionFlags & 16384) != 0;
    }

    public void SetAutoSized(bool value)
    {
        if (value)
            optionFlags |= 16384;
        else
            optionFlags &= -16385;
    }

    public bool IsAnchored()
    {
        return (optionFlags & 8192) != 0;
    }

    public void SetAnchored(bool value)
    {
        if (value)
            optionFlags |= 8192;
        else
            optionFlags &= -8193;
    }

    internal byte Alignment()
    {
        return alignment;
    }

    internal void SetAlignment(byte value)
    {
        alignment = value;
    }

    internal ViewMode3 BorderStyle()
    {
        switch (alignment)
        {
            case 0:
                return 0;
            case 1:
                return (ViewMode3)1;
            case 2:
                return (ViewMode3)2;
            default:
                return 0;
        }
    }

    internal void SetBorderStyle(ViewMode3 value)
    {
        if (value == 0)
        {
            alignment = 0;
            workbook.SetActiveSheetIndex(RowCount());
            return;
        }
        if (alignment != 0)
        {
            alignment = (byte)value;
            return;
        }
        int index = -1;
        for (int i = RowCount() + 1; i < workbook.Count; i++)
        {
            if (workbook.rgm(i).CellsEmpty())
            {
                index = i;
                break;
            }
        }
        if (index == -1)
        {
            for (int i = RowCount() - 1; i >= 0; i--)
            {
                if (workbook.rgm(i).CellsEmpty())
                {
                    index = i;
                    break;
                }
            }
        }
        if (index == -1)
            throw new CriteriaException((StatusCode)10, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        alignment = (byte)value;
        SetMerged(false);
        workbook.rgj(index);
        if (workbook.rhw() == RowCount())
            workbook.rgr(index);
    }

    public void SetVisibility(bool visible, bool apply)
    {
        if (!apply)
        {
            SetEmpty(visible);
            return;
        }
        if (!visible)
        {
            alignment = 1;
            SetMerged(false);
            return;
        }
        alignment = 0;
    }

    public bool CellsEmpty()
    {
        return alignment == 0;
    }

    public void SetEmpty(bool value)
    {
        if (CellsEmpty() == value)
            return;
        if (value)
        {
            alignment = 0;
            workbook.SetActiveSheetIndex(RowCount());
            return;
        }
        int index = -1;
        for (int i = RowCount() + 1; i < workbook.Count; i++)
        {
            if (workbook.rgm(i).CellsEmpty())
            {
                index = i;
                break;
            }
        }
        if (index == -1)
        {
            for (int i = RowCount() - 1; i >= 0; i--)
            {
                if (workbook.rgm(i).CellsEmpty())
                {
                    index = i;
                    break;
                }
            }
        }
        if (index == -1)
            throw new CriteriaException((StatusCode)10, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        alignment = 1;
        SetMerged(false);
        if (workbook.rgt() == RowCount())
            workbook.rgj(index);
        if (workbook.rhw() == RowCount())
            workbook.rgr(index);
    }

    internal void SetVisibilityState(bool visible, bool marked)
    {
        if (visible)
        {
            alignment = 0;
            return;
        }
        if (marked)
        {
            alignment = 2;
            return;
        }
        alignment = 1;
    }

    internal bool IsMarked()
    {
        return alignment == 2;
    }

    internal ArrayList Items()
    {
        return items;
    }

    internal void SetItems(ArrayList value)
    {
        items = value;
    }

    internal BinaryPayloadMessage Hyperlinks()
    {
        return hyperlinks;
    }

    internal void SetTables(BinaryPayloadMessage value)
    {
        hyperlinks = value;
    }

    internal EntryList7 AutoFilter()
    {
        return autoFilter;
    }

    internal void SetAutoFilter(EntryList7 value)
    {
        autoFilter = value;
    }

    internal ShapeCollection Sorting()
    {
        if (sorting == null)
            sorting = new ShapeCollection(workbook, this, workbook.SheetDrawingGroup(), this, -1);
        return sorting;
    }

    internal ShapeCollection CurrentSorting()
    {
        return sorting;
    }

    internal void SetSorting(ShapeCollection value)
    {
        sorting = value;
    }

    private void ClearProtectionFlags(BookData kind)
    {
        EntryRecord record = Format();
        switch (kind)
        {
            case (BookData)1:
                record.SetIsVisibleFlag(false);
                return;
            case 0:
                record.SetIsVisibleFlag(false);
                record.SetIsEnabled(false);
                record.SetIsPinned(false);
                return;
            case (BookData)2:
                record.SetIsEnabled(false);
                return;
            case (BookData)3:
                record.SetIsPinned(false);
                return;
        }
    }

    internal void Protect(BookData kind)
    {
        if (entryRecord == null || entryRecord.GetChecksum() == 0)
            ClearProtectionFlags(kind);
    }

    internal void Protect(BookData kind, string password, string currentPassword)
    {
        if (entryRecord != null && !entryRecord.MatchesName(currentPassword))
            return;
        ClearProtectionFlags(kind);
        Format().SetChecksum((ushort)PasswordHasher.ComputePasswordHash(password));
    }

    internal void Clear()
    {
        Reset(null);
    }

    internal void Reset(string password)
    {
        if (entryRecord == null)
            return;
        if (!entryRecord.MatchesName(password))
            throw new CriteriaException((StatusCode)8, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        entryRecord = null;
    }

    public int RowCount()
    {
        return count;
    }

    internal bool HasFormat()
    {
        if (entryRecord != null)
            return !entryRecord.GetIsVisible();
        return false;
    }

    internal CellRangeCollection3 Rows2()
    {
        return rows2;
    }

    internal EntryCollection2 Columns()
    {
        return columns;
    }

    public PrintSetup2 PrintSetup2()
    {
        if (PrintSetup == null)
            PrintSetup = new PrintSetup2(this);
        return PrintSetup;
    }

    internal VisibilityState ColorPalette()
    {
        return colorPalette;
    }

    internal int FirstRow()
    {
        return firstRow;
    }

    internal void SetFirstRow(int value)
    {
        firstRow = value;
    }

    internal int FirstColumn()
    {
        return firstColumn;
    }

    internal void SetFirstColumn(int value)
    {
        SpreadsheetUtilities.ValidateColumnIndex(value);
        firstColumn = value;
    }

    internal int[] Margins2()
    {
        return margins;
    }

    internal void SetMargins(int[] value)
    {
        margins = value;
    }

    internal int Direction()
    {
        switch (textDirection)
        {
            case 0:
                return margins[0];
            case (SheetState)1:
                return margins[1];
            case (SheetState)2:
                return margins[2];
            default:
                return 100;
        }
    }

    internal void SetDirection(int value)
    {
        if (value < 10 || value > 400)
            return;
        switch (textDirection)
        {
            case 0:
                margins[0] = value;
                return;
            case (SheetState)1:
                margins[1] = value;
                return;
            case (SheetState)2:
                margins[2] = value;
                return;
        }
    }

    internal SheetState TextDirection()
    {
        return textDirection;
    }

    internal void SetTextDirection(SheetState value)
    {
        textDirection = value;
    }

    internal bool IsVerticalText()
    {
        return textDirection == (SheetState)1;
    }

    internal void SetVerticalText(bool value)
    {
        if (value)
            textDirection = (SheetState)1;
        else
            textDirection = 0;
    }

    public bool IsRowSelectable()
    {
        return rowSelectable;
    }

    public void SetRowSelectable(bool value)
    {
        rowSelectable = value;
    }

    internal void ClearAll2()
    {
        if (recordItems != null)
            recordItems.ReleaseItems();
        if (cellRanges != null)
            cellRanges.RemoveAllCells();
        if (children != null)
            children.ClearShapes();
        if (items3 != null)
            items3.Clear();
        if (shapes2 != null)
            shapes2.Clear();
        if (items5 != null)
            items5.Clear();
        if (sorting != null)
            sorting.Clear();
    }

    public ArrayList CollectCells()
    {
        if (autoFilter == null || autoFilter.Count == 0)
            return null;
        ArrayList result = new ArrayList();
        for (int b = 0; b < autoFilter.Count; b++)
        {
            CellSelection selection = (CellSelection)autoFilter[b];
            for (int d = 0; d < selection.Ranges2.Count; d++)
            {
                RangeBounds bounds = (RangeBounds)selection.Ranges2[d];
                CellRange6 range = context.CreateRange(bounds.FirstX, bounds.FirstY,
                    bounds.LastX - bounds.FirstX + 1, bounds.LastY - bounds.FirstY + 1);
                result.Add(range);
            }
        }
        return result;
    }

    internal Color TabColor()
    {
        if (objectFlags.IsSystem())
            return Color.Empty;
        return objectFlags.ResolveColor(workbook.rgl());
    }

    internal void SetTabColor(Color value)
    {
        if (ColorHelper.IsEmptyColor(value))
        {
            objectFlags.IsSystem(true);
            return;
        }
        objectFlags.SetColor((FormulaErrorKind)2, value.ToArgb());
    }

    internal void SetColumnCount(int index)
    {
        if (index >= 64)
        {
            objectFlags.IsSystem(true);
            return;
        }
        objectFlags.SetColor((FormulaErrorKind)3, index);
    }

    internal int SelectedCount()
    {
        if (objectFlags.IsSystem())
            return 64;
        bool resolved = false;
        return objectFlags.ResolveComponent(workbook, 64, out resolved);
    }

    internal Color GridlineColor()
    {
        if (tabColorIndex >= 64)
            return Color.Empty;
        return workbook.rgk().GetColor(tabColorIndex);
    }

    internal void SetGridlineColor(Color value)
    {
        int index = workbook.rgk().GetColorIndex(value);
        if (index == -1)
            throw new CriteriaException((StatusCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        tabColorIndex = index;
    }

    internal int TabColorIndex()
    {
        return tabColorIndex;
    }

    internal void SetTabColorIndex(int value)
    {
        tabColorIndex = value;
    }

    internal string TabName()
    {
        if (tabName == null || tabName == "")
            return name;
        return tabName;
    }

    internal void SetTabName(string value)
    {
        tabName = value;
    }

    internal string TabDisplay()
    {
        return tabName;
    }

    internal ArrayList Names()
    {
        return names;
    }

    internal void SetNames(ArrayList value)
    {
        names = value;
    }

    internal void SetData(byte[] value)
    {
        names = null;
        data = value;
    }

    internal object Data()
    {
        if (names != null)
            return names;
        return data;
    }

    internal RowCollection Subtotals2()
    {
        if (Subtotals == null)
            Subtotals = new RowCollection(this);
        return Subtotals;
    }

    internal string Filter()
    {
        if (autoFilter == null)
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
        return autoFilter.GetLabel();
    }

    internal void SetFilter(string value)
    {
        if (autoFilter == null)
            autoFilter = new EntryList7(this);
        autoFilter.SetLabel(value);
    }

    internal ArrayList Events()
    {
        return events;
    }

    internal void SetEvents(ArrayList value)
    {
        events = value;
    }

    internal PairCollection Formulas()
    {
        if (formulas == null)
            formulas = new PairCollection();
        return formulas;
    }

    internal PairCollection CurrentFormulas()
    {
        return formulas;
    }

    internal ElementCollection Conditions()
    {
        if (conditions == null)
            conditions = new ElementCollection(this);
        return conditions;
    }

    public override string ToString()
    {
        return string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), SheetName());
    }

    /// <summary>
    /// Evaluates a formula in the context of this sheet.
    /// </summary>
    public object Evaluate(string formula)
    {
        Cell cell = new Cell(0, 0, context);
        cell.AssignText(formula);
        StorageProxy2 proxy = new StorageProxy2(Records().rgl());
        proxy.Backend = (PrintOrientation)1;
        return proxy.LoadItem(cell);
    }

    /// <summary>
    /// Recalculates the formulas of this sheet.
    /// </summary>
    public void Calculate(bool allSheets, bool ignoreErrors, CustomFunctionHandler options)
    {
        for (int sheetIndex = 0; sheetIndex < workbook.Count; sheetIndex++)
        {
            CellRunList sheetRuns = workbook.rgm(sheetIndex).Context().Cells();
            byte mode = 0;
            if (sheetIndex != RowCount() && !allSheets)
                mode = 2;
            for (int d = 0; d < sheetRuns.Count; d++)
            {
                Track track = sheetRuns.GetBlock(d);
                for (int g = 0; g < track.Count(); g++)
                {
                    Cell cell = track.GetEvent(g);
                    if (cell.IsRecord())
                        cell.SetMode(mode);
                }
            }
        }

        StorageProxy2 proxy = new StorageProxy2(workbook.rgl());
        proxy.StoreItem(ignoreErrors, options);
        CellRunList runs = context.Cells();
        for (int o = 0; o < runs.Count; o++)
        {
            Track track = runs.GetBlock(o);
            for (int s = 0; s < track.Count(); s++)
            {
                Cell cell = track.GetEvent(s);
                if (cell.ValueKind2() != (FillMode3)4 || cell.Mode() == 2)
                    continue;
                try
                {
                    DocumentNode node = workbook.rhn().ParseCellFormula(cell);
                    if (node == null)
                        continue;
                    cell.SetMode(1);
                    object value = proxy.ReadEntry(node, cell);
                    if (cell.Locked)
                    {
                        cell.Locked = false;
                        cell.SetMode(2);
                    }
                    else if (cell.HasData())
                    {
                        CellFormulaCodec.FillRangeValues(value, cell);
                    }
                    else
                    {
                        cell.ApplyValue(value, 2);
                    }
                }
                catch (Exception ex)
                {
                    if (!ignoreErrors)
                    {
                        string[] parts = new string[5];
                        parts[0] = ErrorLog.GetMessage(ex);
                        parts[1] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                        parts[2] = cell.Address();
                        parts[3] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                        parts[4] = SheetName();
                        throw new CriteriaException((StatusCode)5, string.Concat(parts));
                    }
                }
            }
        }
    }
}
