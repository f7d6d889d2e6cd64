/*
 * Presents a set of worksheets from one workbook as a single IWorksheet and ITabSheet, so one call
 * can act on every sheet in the set. Setters and editing methods loop over InnerList and pass the
 * same arguments to each member, usually after a cast to XlsWorksheet. Getters read the first
 * member and compare it with the rest. When members disagree, a getter returns a fixed fallback
 * such as false, int.MinValue, NaN, Visible, None or Transparent. Construction must find an owning
 * XlsWorkbook; Add, Remove and the insert and remove handlers keep the workbook's active sheet and
 * tab counters in step, and page setup, range and migrant range objects are built lazily and
 * cached.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using MellaRio;
using MellaRio.Calculation;
using MellaRio.Charts;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Interface;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class XlsWorksheetCollection : CollectionExtended<IWorksheet>, IWorksheetGroup, ICloneParent
{
    /// <summary>
    /// Owning workbook, resolved once by FindParents during construction. Add compares incoming
    /// sheets with it, and the active-sheet and tab-count bookkeeping writes through it.
    /// </summary>
    private XlsWorkbook workbook;
    /// <summary>
    /// Null until IWorksheet.PageSetup is first read; after that the same object is returned on
    /// every read.
    /// </summary>
    private PageSetupImpl pageSetup;
    /// <summary>
    /// Last MultiSheetRange built by IWorksheet.Range. It is replaced only when the first member's
    /// used bounds no longer match its Row, Column, LastRow and LastColumn.
    /// </summary>
    private IXLSRange range;
    /// <summary>
    /// Built by CreateMigrantRange on the first GetMigrantRange call and reused after that.
    /// </summary>
    private IMigrantRange migrantRange;
    /// <summary>
    /// Kept only for GetViewMode and SetViewMode; setting it does not write anything to the member
    /// sheets.
    /// </summary>
    private ViewMode viewMode;
    /// <summary>
    /// Plain storage behind the explicit IWorksheet.FormulaEngine property; assigning it changes
    /// only this field, not any member.
    /// </summary>
    private FormulaEngine formulaEngine;
    /// <summary>
    /// Handlers added through the explicit IWorksheet.CellValueChanged accessors accumulate here.
    /// </summary>
    private XlsRange.CellValueChangedEventHandler cellValueChanged;
    /// <summary>
    /// Handlers for IFormulaEngine.CaculateValueChanged; RaiseCaculateValueChanged calls them with
    /// this group as the sender.
    /// </summary>
    private ValueChangedEventHandler caculateValueChanged;

    // The workbook's group of selected sheets (XlsWorkbook.InitializeCollections makes it under the workbook).
    internal XlsWorksheetCollection(IApplicationContext application, object parent)
        : base(application, parent)
    {
        // Resolving the workbook first lets every later member use the workbook field without a
        // null check; construction fails when no XlsWorkbook ancestor is found.
        FindParents();
    }

    /// <summary>
    /// Because this is an explicit implementation, handlers can be attached only through an
    /// IWorksheet reference to the group.
    /// </summary>
    event XlsRange.CellValueChangedEventHandler IWorksheet.CellValueChanged
    {
        add
        {
            cellValueChanged += value;
        }
        remove
        {
            cellValueChanged -= value;
        }
    }

    private void FindParents()
    {
        // FindParent is given the XlsWorkbook type. The as-cast yields null when nothing of that
        // type comes back, and the check below turns that null into an exception.
        workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (workbook == null)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
    }

    /// <summary>
    /// Adds a sheet to the group and returns its new index, or -1 when the sheet is refused.
    /// Preconditions: item is non-null, belongs to this workbook object and is an XlsWorksheetBase,
    /// because the WindowTwo cast runs before the IWorksheet test. Example: with two members,
    /// adding a third worksheet returns Count - 1 = 2.
    /// </summary>
    public int Add(ITabSheet item)
    {
        int retValue;
        if (item == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));

        // This is a reference comparison, so a sheet owned by another workbook instance is
        // rejected even if it looks the same.
        if (item.Workbook != workbook)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 19));

        // An already selected sheet is refused with -1. The exception is while workbook.Loading is
        // true, so sheets read with their selected flag set can still enter the group.
        if (item.IsSelected && !workbook.Loading)
            return -1;

        // When the sheet's window settings report IsPaged, it becomes the workbook's active sheet.
        // This runs before the IWorksheet test, so a tab that is not a worksheet can change the
        // active sheet and still get -1.
        if (((XlsWorksheetBase)item).WindowTwo.IsPaged)
        {
            workbook.SetActiveWorksheet(item as XlsWorksheetBase);
        }

        // Only IWorksheet items can be stored, because the base collection is typed on IWorksheet.
        if (!(item is IWorksheet))
        {
            retValue = -1;
        }
        else
        {
            base.Add(item as IWorksheet);
            // The base Add appends, so the new item's index is the last one.
            retValue = this.Count - 1;
        }
        return retValue;
    }

    public void SaveToHtml(string filename)
    {
    }

    void IWorksheet.SaveToHtml(Stream stream)
    {
    }

    public void SaveToHtml(string filename, HTMLOptions options)
    {
    }

    void IWorksheet.SaveToHtml(Stream stream, HTMLOptions options)
    {
    }

    /// <summary>
    /// Removes one sheet but keeps at least one member: with zero or one member it returns and
    /// changes nothing. After a removal, the first remaining member becomes both the workbook's
    /// active sheet and the host's selected sheet, whichever sheet was taken out.
    /// </summary>
    public void Remove(ITabSheet sheet)
    {
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));

        if (Count <= 1)
            return;
        base.Remove(sheet as IWorksheet);
        // List[0] exists here because the guard above required at least two members before one was
        // removed.
        XlsWorksheetBase tempSheet = List[0] as XlsWorksheetBase;
        workbook.SetActiveWorksheet(tempSheet);
        ((AppHost)AppImplementation).SelectSheet(tempSheet);
    }

    /// <summary>
    /// The null check runs before Clear, so a null argument leaves the group untouched. After
    /// Clear, the sheet goes through Add, so all of Add's checks and its -1 result apply to it.
    /// </summary>
    public void ReplaceWithSheet(ITabSheet sheet)
    {
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));

        Clear();
        Add(sheet);
    }

    private void CreateMigrantRange()
    {
        // The adapter receives the group itself, so its work is tied to this set of sheets.
        // ReservedHandle must be an ExcelObjectFactory, or the direct cast throws
        // InvalidCastException.
        migrantRange = new MigrantRangeAdapter((ExcelObjectFactory)ReservedHandle, this);
    }

    /// <summary>
    /// Many getters below read the first member without a guard; test this before calling them on a
    /// group that may be empty.
    /// </summary>
    public bool IsEmpty
    {
        get
        {
            return Count == 0;
        }
    }

    public XlsWorkbook GetWorkbook()
    {
        return workbook;
    }

    FormulaEngine IWorksheet.FormulaEngine
    {
        get
        {
            return formulaEngine;
        }
        set
        {
            formulaEngine = value;
        }
    }

    /// <summary>
    /// Returns the formula text when the cell holds a formula, and the stored value otherwise. The
    /// cell comes from GetRange at the given row and column.
    /// </summary>
    public object GetCaculateValue(int rowIndex, int columnIndex)
    {
        {
            IXLSRange retValue = GetRange<IXLSRange>(rowIndex, columnIndex);
            if (retValue.HasFormula)
                return retValue.Formula;
            return retValue.Value;
        }
    }

    /// <summary>
    /// Writes the value as text to the same cell of every member through SetValue. A null value is
    /// ignored and does not clear any cell. Example: an int 42 is written as the string "42".
    /// </summary>
    public void SetCaculateValue(object value, int rowIndex, int columnIndex)
    {
        if (value != null)
        {
            SetValue(rowIndex, columnIndex, value.ToString());
        }
    }

    event ValueChangedEventHandler IFormulaEngine.CaculateValueChanged
    {
        add
        {
            caculateValueChanged += value;
        }
        remove
        {
            caculateValueChanged -= value;
        }
    }

    /// <summary>
    /// Event arguments are built only when at least one handler is attached; with none, the call
    /// does nothing.
    /// </summary>
    public void RaiseCaculateValueChanged(int rowIndex, int columnIndex, string value)
    {
        if (caculateValueChanged != null)
        {
            ValueChangedEventArgs e = new ValueChangedEventArgs(rowIndex, columnIndex, value);
            caculateValueChanged(this, e);
        }
    }

    IAutoFilters IWorksheet.AutoFilters
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    IWorkbook ITabSheet.Workbook
    {
        get
        {
            return workbook;
        }
    }

    IXLSRange[] IWorksheet.Cells
    {
        get
        {
            return null;
        }
    }

    public ViewMode GetViewMode()
    {
        return viewMode;
    }

    public void SetViewMode(ViewMode value)
    {
        viewMode = value;
    }

    /// <summary>
    /// Reports the flag only when all members share it. The first member's value is compared with
    /// the rest, and any mismatch gives false, so the result is true only when every member is
    /// true. Example: true, true, false gives false. The group must have at least one member,
    /// because list[0] is read without a guard.
    /// </summary>
    bool IWorksheet.DisplayPageBreaks
    {
        get
        {
            IList<IWorksheet> list = InnerList;
            bool initValue = list[0].DisplayPageBreaks;
            for (int i = 1, len = list.Count; i < len; i++)
            {
                IWorksheet item = list[i];
                if (initValue != item.DisplayPageBreaks)
                    return false;
            }
            return initValue;
        }
        set
        {
            // Writes the same value to every member in list order; an empty group is left
            // unchanged.
            IList<IWorksheet> list = InnerList;
            for (int i = 0, len = list.Count; i < len; i++)
            {
                IWorksheet tempItem = list[i];
                tempItem.DisplayPageBreaks = value;
            }
        }
    }

    bool IWorksheet.HasOleObjects
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    public void SetUnsupportedFlag(bool value)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Returns -1 whatever the members' positions are; TabIndex below does the same.
    /// </summary>
    int IWorksheet.Index
    {
        get
        {
            return -1;
        }
    }

    int ITabSheet.TabIndex
    {
        get
        {
            return -1;
        }
    }

    bool ITabSheet.ProtectDrawingObjects
    {
        get
        {
            return false;
        }
    }

    bool ITabSheet.ProtectScenarios
    {
        get
        {
            return false;
        }
    }

    IXLSRange[] IWorksheet.MergedCells
    {
        get
        {
            return null;
        }
    }

    string ITabSheet.Name
    {
        set
        {
            throw new NotSupportedException();
        }
        get
        {
            return null;
        }
    }

    INameRanges IWorksheet.Names
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    public string GetCodeName()
    {
        return null;
    }

    public void SetCodeName(string value)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Created on first access with the group as its parent, so every later read returns the same
    /// page setup object.
    /// </summary>
    IPageSetup IWorksheet.PageSetup
    {
        get
        {
            if (pageSetup == null)
            {
                pageSetup = new PageSetupImpl(ReservedHandle, this);
            }
            return pageSetup;
        }
    }

    IXLSRange IWorksheet.AllocatedRange
    {
        get
        {
            return GetAllocatedRange();
        }
    }

    IXLSRange[] IWorksheet.Rows
    {
        get
        {
            return null;
        }
    }

    IXLSRange[] IWorksheet.Columns
    {
        get
        {
            return null;
        }
    }

    double IWorksheet.DefaultRowHeight
    {
        get
        {
            return 0;
        }
        set
        {
        }
    }

    public bool GetHasPanes()
    {
        return false;
    }

    public void SetUnusedFlag(bool value)
    {
    }

    double IWorksheet.DefaultColumnWidth
    {
        get
        {
            return 0;
        }
        set
        {
        }
    }

    ExcelSheetType IWorksheet.Type
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Builds a range over the first member's used area, from FirstRow to LastRow and FirstColumn
    /// to LastColumn; other members' bounds are not consulted. Example: if the first sheet uses
    /// rows 1 to 10 and columns 1 to 3, reads return the cached range until the sheet reaches row
    /// 11, and then a new MultiSheetRange replaces it. An empty group gives null.
    /// </summary>
    XlsRange IWorksheet.Range
    {
        get
        {
            if (Count == 0)
                return null;
            // The direct cast requires the first member to be an XlsWorksheet; any other type
            // throws InvalidCastException.
            XlsWorksheet tempSheet = (XlsWorksheet)InnerList[0];
            int row = tempSheet.FirstRow;
            int lastRow = tempSheet.LastRow;
            int column = tempSheet.FirstColumn;
            int lastColm = tempSheet.LastColumn;
            if ((range == null)
                || (range.Row != row)
                || (range.Column != column)
                || (range.LastRow != lastRow)
                || (range.LastColumn != lastColm))
            {
                range = new MultiSheetRange(ReservedHandle, this, row, column, lastRow, lastColm);
            }
            // The as-cast returns the cached object, or null when it is not an XlsRange.
            return range as XlsRange;
        }
    }

    /// <summary>
    /// Mixed zoom levels come back as int.MinValue. Example: members at 100 and 75 give
    /// int.MinValue, while members all at 100 give 100. The setter writes the same zoom to every
    /// member.
    /// </summary>
    int IWorksheet.Zoom
    {
        get
        {
            IList<IWorksheet> list = InnerList;
            int initValue = list[0].Zoom;
            for (int i = 1, len = list.Count; i < len; i++)
            {
                IWorksheet item = list[i];
                if (initValue != item.Zoom)
                    return int.MinValue;
            }
            return initValue;
        }
        set
        {
            IList<IWorksheet> list = InnerList;
            for (int i = 0, len = list.Count; i < len; i++)
            {
                IWorksheet temp = list[i];
                temp.Zoom = value;
            }
        }
    }

    /// <summary>
    /// When members differ, the getter reports Visible rather than any member's value, so a mixed
    /// group reads the same as a group where every sheet is visible.
    /// </summary>
    WorksheetVisibility ITabSheet.Visibility
    {
        get
        {
            IList<IWorksheet> list = InnerList;
            WorksheetVisibility initValue = list[0].Visibility;
            for (int i = 1, len = list.Count; i < len; i++)
            {
                IWorksheet item = list[i];
                if (initValue != item.Visibility)
                    return WorksheetVisibility.Visible;
            }
            return initValue;
        }
        set
        {
            IList<IWorksheet> list = InnerList;
            for (int i = 0, len = list.Count; i < len; i++)
            {
                IWorksheet item = list[i];
                item.Visibility = value;
            }
        }
    }

    /// <summary>
    /// Split, pane and first-visible positions are not offered for a group; each accessor from here
    /// through IsDisplayZeros throws NotSupportedException.
    /// </summary>
    int IWorksheet.VerticalSplit
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    int IWorksheet.HorizontalSplit
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    int IWorksheet.FirstVisibleRow
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    int IWorksheet.FirstVisibleColumn
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    int IWorksheet.ActivePane
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    bool IWorksheet.IsDisplayZeros
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Same agreement rule as DisplayPageBreaks: true only when every member shows grid lines, and
    /// false for any mismatch.
    /// </summary>
    bool IWorksheet.GridLinesVisible
    {
        get
        {
            IList<IWorksheet> list = InnerList;
            bool initValue = list[0].GridLinesVisible;
            for (int i = 1, len = list.Count; i < len; i++)
            {
                IWorksheet worksheet = list[i];
                if (initValue != worksheet.GridLinesVisible)
                    return false;
            }
            return initValue;
        }
        set
        {
            IList<IWorksheet> list = InnerList;
            for (int i = 0, len = list.Count; i < len; i++)
            {
                IWorksheet worksheet = list[i];
                worksheet.GridLinesVisible = value;
            }
        }
    }

    ExcelColors IWorksheet.GridLineColor
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// True only when every member shows row and column headers; a mismatch or an all-false group
    /// gives false.
    /// </summary>
    bool IWorksheet.RowColumnHeadersVisible
    {
        get
        {
            IList<IWorksheet> list = InnerList;

            bool initValue = list[0].RowColumnHeadersVisible;
            for (int i = 1, len = list.Count; i < len; i++)
            {
                IWorksheet item = list[i];
                if (initValue != item.RowColumnHeadersVisible)
                    return false;
            }
            return initValue;
        }
        set
        {
            IList<IWorksheet> list = InnerList;

            for (int i = 0, len = list.Count; i < len; i++)
            {
                IWorksheet item = list[i];
                item.RowColumnHeadersVisible = value;
            }
        }
    }

    IVPageBreaks IWorksheet.VPageBreaks
    {
        get
        {
            return null;
        }
    }

    IHPageBreaks IWorksheet.HPageBreaks
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// The first member's flag is returned only if every other member matches it; otherwise the
    /// result is false.
    /// </summary>
    bool IWorksheet.IsStringsPreserved
    {
        get
        {
            IList<IWorksheet> list = InnerList;

            bool initValue = list[0].IsStringsPreserved;
            for (int i = 1, len = list.Count; i < len; i++)
            {
                IWorksheet item = list[i];
                if (initValue != item.IsStringsPreserved)
                    return false;
            }
            return initValue;

        }
        set
        {
            IList<IWorksheet> list = InnerList;
            for (int i = 0, len = list.Count; i < len; i++)
            {
                IWorksheet item = list[i];
                item.IsStringsPreserved = value;
            }
        }
    }

    bool ITabSheet.IsPasswordProtected
    {
        get
        {
            return false;
        }
    }

    IComments IWorksheet.Comments
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The cell indexers return null for a group; IWorksheet.Range gives a range over the group's
    /// sheets.
    /// </summary>
    IXLSRange IWorksheet.this[int firstRow, int firstColumn]
    {
        get
        { return null; }
    }

    IXLSRange IWorksheet.this[int firstRow, int firstColumn, int lastRow, int lastColumn]
    {
        get
        { return null; }
    }

    IXLSRange IWorksheet.this[string name]
    {
        get
        { return null; }
    }

    public IXLSRange this[string name, bool returnNullIfNotFound]
    {
        get
        { return null; }
    }

    IHyperLinks IWorksheet.HyperLinks
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    internal IXLSRange[] GetRangeArray()
    {
        throw new NotSupportedException();
    }

    public IWorksheetCustomProperties GetCustomProperties()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Builds the adapter on the first call; later calls return the same instance.
    /// </summary>
    public IMigrantRange GetMigrantRange()
    {
        if (migrantRange == null)
        {
            CreateMigrantRange();
        }
        return migrantRange;
    }

    /// <summary>
    /// Unlike the similar getters, this one returns false for an empty group before reading
    /// list[0].
    /// </summary>
    bool IWorksheet.UseRangesCache
    {
        get
        {
            if (Count == 0)
                return false;
            IList<IWorksheet> list = InnerList;

            bool initValue = list[0].UseRangesCache;
            for (int i = 1, len = list.Count; i < len; i++)
            {
                IWorksheet item = list[i];
                if (initValue != item.UseRangesCache)
                    return false;
            }
            return initValue;
        }
        set
        {
            IList<IWorksheet> list = InnerList;
            for (int i = 0, len = list.Count; i < len; i++)
            {
                IWorksheet item = list[i];
                item.UseRangesCache = value;
            }
        }
    }

    SheetProtectionType ITabSheet.Protection
    {
        get
        {
            throw new NotSupportedException(RecordTableEnumerator.b("", 19));
        }
    }

    bool ITabSheet.ProtectContents
    {
        get
        {
            throw new NotSupportedException(RecordTableEnumerator.b("", 8));
        }
    }

    int IWorksheet.TopVisibleRow
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    int IWorksheet.LeftVisibleColumn
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    bool IWorksheet.AllocatedRangeIncludesFormatting
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    PivotTablesCollection IWorksheet.PivotTables
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    IListObjects IWorksheet.ListObjects
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    IOleObjects IWorksheet.OleObjects
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    public void Activate()
    {
        throw new NotSupportedException();
    }

    public void CopyToClipboard()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Clears each member's contents in turn; the members stay in the group.
    /// </summary>
    void IWorksheet.Clear()
    {
        IList<IWorksheet> list = InnerList;

        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            item.Clear();
        }
    }

    /// <summary>
    /// Each member must be an XlsWorksheet; for any other type the as-cast gives null and the call
    /// throws NullReferenceException.
    /// </summary>
    public void ClearData()
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).ClearData();
        }
    }

    /// <summary>
    /// True only when the cell exists on every member. A false from the first member returns at
    /// once, and after a true, the first member that lacks the cell ends the scan with false.
    /// Example: with three sheets where only the second lacks the cell, the result is false after
    /// two checks.
    /// </summary>
    public bool CheckExistence(int row, int column)
    {
        IList<IWorksheet> list = InnerList;

        bool initValue = (list[0] as XlsWorksheet).CheckExistence(row, column);
        int len = list.Count;
        if (initValue)
        {
            for (int i = 1; i < len; i++)
            {
                IWorksheet item = list[i];
                if (initValue != (item as XlsWorksheet).CheckExistence(row, column))
                    return false;
            }
            return initValue;
        }
        else
        {
            return false;
        }
    }

    public void CreateNamedRanges(string sRange, string sName, bool boolean)
    {
        throw new NotSupportedException();
    }

    public IXLSRanges GetNamedRanges()
    {
        return null;
    }

    public IMarkersDesigner ReservedMarkerDesigner()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Returns the column's shared visibility, or false when members disagree, so true means the
    /// column is visible on every member.
    /// </summary>
    public bool IsColumnVisible(int columnIndex)
    {
        IList<IWorksheet> list = InnerList;

        bool initValue = (list[0] as XlsWorksheet).IsColumnVisible(columnIndex);
        for (int i = 1, len = list.Count; i < len; i++)
        {
            IWorksheet worksheet = list[i];
            if (initValue != (worksheet as XlsWorksheet).IsColumnVisible(columnIndex))
                return false;
        }
        return initValue;
    }

    /// <summary>
    /// Applies the same show or hide setting to this column on each member.
    /// </summary>
    public void ShowColumn(int index, bool value)
    {
        IList<IWorksheet> list = InnerList;

        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet worksheet = list[i];
            (worksheet as XlsWorksheet).ShowColumn(index, value);
        }
    }

    /// <summary>
    /// Gives the column the same pixel width on every member; the direct cast requires every member
    /// to be an XlsWorksheet.
    /// </summary>
    public void SetColumnWidthInPixels(int column, int pixels)
    {
        List<IWorksheet> list = InnerList;

        for (int i = 0, len = list.Count; i < len; i++)
        {
            XlsWorksheet item = (XlsWorksheet)list[i];
            item.SetColumnWidthInPixels(column, pixels);
        }
    }

    /// <summary>
    /// Sets one pixel width for the whole column span on each member, with the bounds passed
    /// through unchanged.
    /// </summary>
    public void SetColumnWidthInPixels(int firstColumn, int lastColumn, int pixels)
    {
        IList<IWorksheet> list = InnerList;

        for (int i = 0, len = list.Count; i < len; i++)
        {
            XlsWorksheet item = (XlsWorksheet)list[i];
            item.SetColumnWidthInPixels(firstColumn, lastColumn, pixels);
        }
    }

    /// <summary>
    /// Returns the row's shared visibility, or false when members disagree; a group of one reports
    /// that sheet's own value.
    /// </summary>
    public bool IsRowVisible(int rowIndex)
    {
        IList<IWorksheet> list = InnerList;

        bool initValue = (list[0] as XlsWorksheet).IsRowVisible(rowIndex);
        for (int i = 1, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            if (initValue != (item as XlsWorksheet).IsRowVisible(rowIndex))
                return false;
        }
        return initValue;
    }

    /// <summary>
    /// Shows or hides the same row on every member in list order.
    /// </summary>
    public void ShowRow(int index, bool value)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            XlsWorksheet worksheet = list[i] as XlsWorksheet;
            worksheet.ShowRow(index, value);
        }
    }

    /// <summary>
    /// Inserts one row at the same index on each member, so the members' row positions stay
    /// aligned.
    /// </summary>
    public void InsertWorksheetRow(int index)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).InsertRow(index);
        }
    }

    /// <summary>
    /// Inserts the given number of rows at rowIndex on each member; both arguments are passed
    /// through unchanged.
    /// </summary>
    public void InsertRow(int rowIndex, int rows)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).InsertRow(rowIndex, rows);
        }
    }

    /// <summary>
    /// Passes the row index, count and options to each member's InsertRow overload that accepts
    /// InsertOptionsType.
    /// </summary>
    public void HideRowAt(int rowIndex, int rows, InsertOptionsType type)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet worksheet = list[i];
            (worksheet as XlsWorksheet).InsertRow(rowIndex, rows, type);
        }
    }

    /// <summary>
    /// Inserts one column at the same index on every member.
    /// </summary>
    public void InsertColumnAll(int columnIndex)
    {
        IList<IWorksheet> list = InnerList;
        int len = list.Count;
        for (int i = 0; i < len; i++)
        {
            IWorksheet worksheet = list[i];
            (worksheet as XlsWorksheet).InsertColumn(columnIndex);
        }
    }

    /// <summary>
    /// Inserts the given number of columns at columnIndex on each member.
    /// </summary>
    public void InsertColumnRange(int columnIndex, int columns)
    {
        IList<IWorksheet> list = InnerList;

        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).InsertColumn(columnIndex, columns);
        }
    }


    /// <summary>
    /// Passes the same three arguments to each member in list order.
    /// </summary>
    public void InsertColumn(int columnIndex, int columns, InsertOptionsType type)
    {
        IList<IWorksheet> list = InnerList;

        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet worksheet = list[i];
            (worksheet as XlsWorksheet).zk(columnIndex, columns, type);
        }
    }

    /// <summary>
    /// Deletes the row on each member in turn. Nothing is rolled back when a later member throws,
    /// so earlier members keep the change.
    /// </summary>
    public void DeleteRow(int rowIndex)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).DeleteRow(rowIndex);
        }
    }

    /// <summary>
    /// Deletes the same block of rows on every member, with the same no-rollback ordering as the
    /// single-row overload.
    /// </summary>
    public void DeleteRow(int rowIndex, int rows)
    {
        IList<IWorksheet> list = InnerList;

        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet worksheet = list[i];
            (worksheet as XlsWorksheet).DeleteRow(rowIndex, rows);
        }
    }

    /// <summary>
    /// Deletes the column on each member in list order.
    /// </summary>
    public void DeleteColumn(int columnIndex)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).DeleteColumn(columnIndex);
        }
    }

    /// <summary>
    /// Deletes the same block of columns on every member.
    /// </summary>
    public void DeleteColumnRange(int columnIndex, int columns)
    {
        IList<IWorksheet> list = InnerList;

        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet worksheet = list[i];
            (worksheet as XlsWorksheet).DeleteColumn(columnIndex, columns);
        }
    }

    /// <summary>
    /// Writes the array into each member and returns the count from the last member's call. Earlier
    /// members' results are overwritten, and an empty group returns 0.
    /// </summary>
    public int InsertArray(object[] values, int firstRow, int firstColumn, bool isVertical)
    {
        int retValue = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0; i < list.Count; i++)
        {
            IWorksheet worksheet = list[i];
            retValue = (worksheet as XlsWorksheet).InsertArray(values, firstRow, firstColumn, isVertical);
        }
        return retValue;
    }

    /// <summary>
    /// Same last-result rule for strings, but each member is called through the IWorksheet
    /// interface, with no cast to XlsWorksheet.
    /// </summary>
    int IWorksheet.InsertArray(string[] values, int firstRow, int firstColumn, bool isVertical)
    {
        int retValue = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0; i < list.Count; i++)
        {
            IWorksheet worksheet = list[i];
            retValue = worksheet.InsertArray(values, firstRow, firstColumn, isVertical);
        }
        return retValue;
    }

    /// <summary>
    /// Integer array overload; the returned count is the last member's, or 0 for an empty group.
    /// </summary>
    int IWorksheet.InsertArray(int[] values, int firstRow, int firstColumn, bool isVertical)
    {
        int retValue = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0; i < list.Count; i++)
        {
            IWorksheet worksheet = list[i];
            retValue = worksheet.InsertArray(values, firstRow, firstColumn, isVertical);
        }
        return retValue;

    }

    /// <summary>
    /// Double array overload, following the same forwarding and last-result rule.
    /// </summary>
    int IWorksheet.InsertArray(double[] values, int firstRow, int firstColumn, bool isVertical)
    {
        int retValue = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0; i < list.Count; i++)
        {
            IWorksheet worksheet = list[i];
            retValue = worksheet.InsertArray(values, firstRow, firstColumn, isVertical);
        }
        return retValue;
    }

    /// <summary>
    /// DateTime array overload, with the same forwarding and the same 0 for an empty group.
    /// </summary>
    int IWorksheet.InsertArray(DateTime[] values, int firstRow, int firstColumn, bool isVertical)
    {
        int retValue = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0; i < list.Count; i++)
        {
            IWorksheet worksheet = list[i];
            retValue = worksheet.InsertArray(values, firstRow, firstColumn, isVertical);
        }
        return retValue;
    }

    /// <summary>
    /// Writes the two-dimensional block at the same anchor on every member and returns the last
    /// member's result.
    /// </summary>
    public int InsertArray(object[,] values, int firstRow, int firstColumn)
    {
        int retValue = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0; i < list.Count; i++)
        {
            IWorksheet worksheet = list[i];
            retValue = (worksheet as XlsWorksheet).InsertArray(values, firstRow, firstColumn);
        }
        return retValue;
    }

    /// <summary>
    /// Inserts the data column at the same anchor on each member; the returned value comes from the
    /// last member.
    /// </summary>
    public int InsertDataColumn(DataColumn dataColumn, bool columnHeaders, int firstRow, int firstColumn)
    {
        int retValue = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0; i < list.Count; i++)
        {
            IWorksheet worksheet = list[i];
            retValue = (worksheet as XlsWorksheet).InsertDataColumn(dataColumn, columnHeaders, firstRow, firstColumn);
        }
        return retValue;
    }

    /// <summary>
    /// Inserts the table at the same anchor on every member, with or without headers as requested;
    /// the result is the last member's.
    /// </summary>
    public int InsertDataTable(DataTable dataTable, bool columnHeaders, int firstRow, int firstColumn)
    {
        int retValue = 0;

        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            retValue = (item as XlsWorksheet).InsertDataTable(dataTable, columnHeaders, firstRow, firstColumn);
            ;
        }
        return retValue;
    }

    /// <summary>
    /// Same as the four-argument overload, with isAllowNull passed on to every member.
    /// </summary>
    public int InsertDataTable(DataTable dataTable, bool columnHeaders, int firstRow, int firstColumn, bool isAllowNull)
    {
        int retValue = 0;

        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            retValue = (item as XlsWorksheet).InsertDataTable(dataTable, columnHeaders, firstRow, firstColumn, isAllowNull);
        }
        return retValue;
    }

    /// <summary>
    /// Passes the row and column limits to each member unchanged; the last member's result is
    /// returned.
    /// </summary>
    public int InsertDataTable(DataTable dataTable, bool columnHeaders, int firstRow, int firstColumn, int maxRows, int maxColumns)
    {
        int retValue = 0;
        IList<IWorksheet> list = InnerList;

        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            retValue = (item as XlsWorksheet).InsertDataTable(dataTable, columnHeaders, firstRow, firstColumn, maxRows, maxColumns);
        }
        return retValue;
    }

    /// <summary>
    /// Full overload: limits and the null flag go to every member, and the result is the last
    /// member's.
    /// </summary>
    public int InsertDataTable(DataTable dataTable, bool columnHeaders, int firstRow, int firstColumn, int maxRows, int maxColumns, bool isAllowNull)
    {
        int retValue = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet worksheet = list[i];
            retValue = (worksheet as XlsWorksheet).InsertDataTable(dataTable, columnHeaders, firstRow, firstColumn, maxRows, maxColumns, isAllowNull);
        }
        return retValue;
    }

    /// <summary>
    /// Inserts the view at the same anchor on each member and returns the last member's result.
    /// </summary>
    public int InsertDataView(DataView dataView, bool columnHeaders, int firstRow, int firstColumn)
    {
        int retValue = 0;
        List<IWorksheet> list = InnerList;
        for (int i = 0; i < list.Count; i++)
        {
            IWorksheet item = list[i];
            retValue = (item as XlsWorksheet).InsertDataView(dataView, columnHeaders, firstRow, firstColumn);
        }
        return retValue;
    }

    /// <summary>
    /// Adds the isAllowNull flag to the forwarded arguments; otherwise the same as the overload
    /// above.
    /// </summary>
    public int InsertDataView(DataView dataView, bool columnHeaders, int firstRow, int firstColumn, bool isAllowNull)
    {
        int retValue = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet worksheet = list[i];
            retValue = (worksheet as XlsWorksheet).InsertDataView(dataView, columnHeaders, firstRow, firstColumn, isAllowNull);
        }

        return retValue;
    }

    /// <summary>
    /// Passes the row and column limits through to each member's view insert.
    /// </summary>
    public int InsertDataView(DataView dataView, bool columnHeaders, int firstRow, int firstColumn, int maxRows, int maxColumns)
    {
        int retValue = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet worksheet = list[i];
            retValue = (worksheet as XlsWorksheet).InsertDataView(dataView, columnHeaders, firstRow, firstColumn, maxRows, maxColumns);
        }
        return retValue;
    }

    /// <summary>
    /// Full view overload, with the same last-result rule and 0 for an empty group.
    /// </summary>
    public int InsertDataView(DataView dataView, bool columnHeaders, int firstRow, int firstColumn, int maxRows, int maxColumns, bool isAllowNull)
    {
        int ret = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0; i < list.Count; i++)
        {
            IWorksheet item = list[i];
            ret = (item as XlsWorksheet).InsertDataView(dataView, columnHeaders, firstRow, firstColumn, maxRows, maxColumns, isAllowNull);
        }
        return ret;
    }

    /// <summary>
    /// Pane removal, pane setup, protection, merging and intersection below are not offered for a
    /// group; these members throw or return null.
    /// </summary>
    public void RemovePanes()
    {
        throw new NotSupportedException();
    }

    public void SetPane(string panePosition)
    {
        throw new NotSupportedException();
    }

    public void Protect(string password, SheetProtectionType protectType)
    {
        throw new NotSupportedException();
    }

    public void Protect(string password)
    {
        throw new NotSupportedException();
    }

    public IXLSRange MergeRangesB(IXLSRange range1, IXLSRange range2)
    {
        return null;
    }

    public IXLSRange Intersect(IXLSRange range1, IXLSRange range2)
    {
        return null;
    }

    /// <summary>
    /// Autofits the row on each member separately, so members can end with different heights;
    /// GetRowHeightValue then reports NaN.
    /// </summary>
    public void AutoFitRow(int rowIndex)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).AutoFitRow(rowIndex);
        }
    }

    /// <summary>
    /// Autofits the column on each member separately; differing results make GetColumnWidthValue
    /// return NaN.
    /// </summary>
    public void AutoFitColumn(int columnIndex)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).AutoFitColumn(columnIndex);
        }
    }

    /// <summary>
    /// Runs the same text replacement on each member.
    /// </summary>
    public void Replace(string oldValue, string newValue)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).Replace(oldValue, newValue);
        }
    }

    /// <summary>
    /// Numeric replacement, called through the IWorksheet interface on each member.
    /// </summary>
    void IWorksheet.Replace(string oldValue, double newValue)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            item.Replace(oldValue, newValue);
        }
    }

    void IWorksheet.Replace(string oldValue, DateTime newValue)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            item.Replace(oldValue, newValue);
        }
    }

    /// <summary>
    /// Replaces with a string array, laid out vertically or horizontally according to isVertical,
    /// on every member.
    /// </summary>
    public void Replace(string oldValue, string[] newValue, bool isVertical)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).Replace(oldValue, newValue, isVertical);
        }
    }

    void IWorksheet.Replace(string oldValue, int[] newValue, bool isVertical)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            item.Replace(oldValue, newValue, isVertical);
        }
    }

    void IWorksheet.Replace(string oldValue, double[] newValue, bool isVertical)
    {
        IList<IWorksheet> list = InnerList;

        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            item.Replace(oldValue, newValue, isVertical);
        }
    }

    /// <summary>
    /// Replaces with table data on each member through the interface method.
    /// </summary>
    void IWorksheet.Replace(string oldValue, DataTable newValue, bool isVertical)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            item.Replace(oldValue, newValue, isVertical);
        }
    }

    void IWorksheet.Replace(string oldValue, DataColumn newValue, bool isVertical)
    {
        IList<IWorksheet> list = InnerList;

        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            item.Replace(oldValue, newValue, isVertical);
        }
    }

    /// <summary>
    /// Calls Remove on every member and then empties the group. Clear runs after the loop, so every
    /// member is reached before the list is emptied.
    /// </summary>
    public void Remove()
    {
        IList<IWorksheet> list = InnerList;

        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).Remove();
        }

        Clear();
    }

    public void MoveWorksheet(int offset)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Converts using only the first member; other members' settings are not consulted, and an
    /// empty group makes List[0] throw.
    /// </summary>
    public int ColumnWidthToPixels(double character)
    {
        IWorksheet item = List[0];
        return (item as XlsWorksheet).ColumnWidthToPixels(character);
    }

    /// <summary>
    /// The pixel count is truncated to int before conversion, so 20.7 pixels is converted as 20.
    /// </summary>
    public double PixelsToColumnWidth(double pixels)
    {
        IWorksheet item = List[0];
        return (item as XlsWorksheet).PixelsToColumnWidth((int)pixels);
    }

    /// <summary>
    /// Applies the same width to the column on every member; the direct cast requires each member
    /// to be an XlsWorksheet.
    /// </summary>
    public void SetColumnWidthAll(int columnIndex, double width)
    {
        IList<IWorksheet> list = InnerList;
        int len = list.Count;
        for (int i = 0; i < len; i++)
        {
            XlsWorksheet item = (XlsWorksheet)list[i];
            item.SetColumnWidth(columnIndex, width);
        }
    }

    /// <summary>
    /// Gives the row the same height on each member.
    /// </summary>
    public void SetRowHeightAll(int rowIndex, double height)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            XlsWorksheet worksheet = list[i] as XlsWorksheet;
            worksheet.SetRowHeight(rowIndex, height);
        }
    }

    /// <summary>
    /// Sets the row's height in pixels on each member.
    /// </summary>
    public void SetRowHeightPixels(int rowIndex, double height)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet worksheet = list[i];
            (worksheet as XlsWorksheet).SetRowHeightInPixels(rowIndex, height);
        }
    }

    /// <summary>
    /// Sets one pixel height for rows firstRow through lastRow on each member.
    /// </summary>
    public void SetRowHeightRange(int firstRow, int lastRow, double height)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).SetRowHeightInPixels(firstRow, lastRow, height);
        }
    }

    public int GetColumnWidthPixels(int column)
    {
        IList<IWorksheet> list = InnerList;

        double initValue = (list[0] as XlsWorksheet).GetColumnWidth(column);
        int i = 1;
        int len = list.Count;
        for (; i < len; i++)
        {
            IWorksheet item = list[i];
            if (initValue != ((XlsWorksheet)item).GetColumnWidthPixels(column))
                return int.MinValue;
        }
        return (int)initValue;
    }

    /// <summary>
    /// Returns the width shared by all members, or NaN. NaN comes back when the first member's
    /// width is NaN or any other member differs; the early NaN test matters because NaN never
    /// equals itself. Example: widths 8.43 and 8.43 give 8.43, while 8.43 and 10 give NaN.
    /// </summary>
    public double GetColumnWidthValue(int col)
    {
        IList<IWorksheet> list = InnerList;

        double initValue = ((XlsWorksheet)list[0]).GetColumnWidth(col);
        int i = 1, len = list.Count;
        if (!double.IsNaN(initValue))
        {
            for (; i < len; i++)
            {
                XlsWorksheet item = (XlsWorksheet)list[i];
                if (initValue != item.GetColumnWidth(col))
                    return double.NaN;
            }
            return initValue;
        }
        return double.NaN;
    }

    /// <summary>
    /// Same agreement rule for row height: the shared value when every member matches, otherwise
    /// NaN, including when the first member already reports NaN.
    /// </summary>
    public double GetRowHeightValue(int row)
    {
        IList<IWorksheet> list = InnerList;

        double initValue = (list[0] as XlsWorksheet).GetRowHeight(row);
        int i = 1, len = list.Count;
        if (!double.IsNaN(initValue))
        {
            for (; i < len; i++)

            {
                XlsWorksheet worksheet = list[i] as XlsWorksheet;
                if (initValue != worksheet.GetRowHeight(row))
                    return double.NaN;
            }
            return initValue;
        }
        return double.NaN;
    }

    /// <summary>
    /// Returns the shared pixel height, or int.MinValue when any member differs from the first.
    /// </summary>
    public int GetRowHeightPixels(int row)
    {
        IList<IWorksheet> list = InnerList;
        int initValue = (list[0] as XlsWorksheet).GetRowHeightPixels(row);
        int i = 1, len = list.Count;
        for (; i < len; i++)

        {
            XlsWorksheet worksheet = list[i] as XlsWorksheet;
            if (initValue != worksheet.GetRowHeightPixels(row))
                return int.MinValue;
        }
        return initValue;
    }

    /// <summary>
    /// Searching is not offered on a group; every Find and FindAll overload below throws
    /// NotSupportedException.
    /// </summary>
    public IXLSRange Find(string findValue, FindType findType)
    {
        throw new NotSupportedException();
    }

    public IXLSRange Find(double findValue, FindType findType)
    {
        throw new NotSupportedException();
    }

    public IXLSRange FindBoolean(bool findValue)
    {
        throw new NotSupportedException();
    }

    public IXLSRange Find(DateTime findValue)
    {
        throw new NotSupportedException();
    }

    public IXLSRange Find(TimeSpan findValue)
    {
        throw new NotSupportedException();
    }

    public IXLSRange[] FindAllStrings(string stringValue, FindType flags)
    {
        throw new NotSupportedException();
    }

    public IXLSRange[] FindAllNumbers(double doubleValue, FindType flags)
    {
        throw new NotSupportedException();
    }

    public IXLSRange[] FindAll(bool boolValue)
    {
        throw new NotSupportedException();
    }

    public IXLSRange[] FindAllDates(DateTime dateValue)
    {
        throw new NotSupportedException();
    }

    public IXLSRange[] FindAllTimeSpans(TimeSpan timeValue)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Saving the group to a delimited file or stream is not offered; each overload throws
    /// NotSupportedException.
    /// </summary>
    public void SaveToFile(string fileName, string separator)
    {
        throw new NotSupportedException();
    }

    public void SaveToFile(string fileName, string separator, Encoding encoding)
    {
        throw new NotSupportedException();
    }

    public void SaveToStream(Stream stream, string separator)
    {
        throw new NotSupportedException();
    }

    public void SaveToStream(Stream stream, string separator, Encoding encoding)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Assigns the same style object to the column on every member.
    /// </summary>
    public void SetDefaultColumnStyle(int column, IStyle xfs)
    {
        IList<IWorksheet> list = InnerList;

        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).SetDefaultColumnStyle(column, xfs);
        }
    }

    /// <summary>
    /// Applies the style to the column span on each member, with the bounds passed through
    /// unchanged.
    /// </summary>
    public void SetDefaultColumnStyle(int firstColumn, int lastColumn, IStyle xfs)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).SetDefaultColumnStyle(firstColumn, lastColumn, xfs);
        }

    }

    /// <summary>
    /// Assigns the same default style to the row on every member.
    /// </summary>
    public void SetDefaultRowStyle(int row, IStyle xfs)
    {
        IList<IWorksheet> list = InnerList;

        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).SetDefaultRowStyle(row, xfs);
        }
    }

    /// <summary>
    /// Applies the style to the rows from i through last on each member.
    /// </summary>
    public void SetDefaultRowStyle(int i, int last, IStyle xfs)
    {
        IList<IWorksheet> list = InnerList;
        for (int index = 0, len = list.Count; index < len; index++)
        {
            IWorksheet worksheet = list[index];
            (worksheet as XlsWorksheet).SetDefaultRowStyle(i, last, xfs);
        }
    }

    /// <summary>
    /// Reading a default style returns null for a group, even after the setters above have run.
    /// </summary>
    public IStyle GetDefaultRowStyle(int row)
    {
        return null;
    }

    public IStyle GetDefaultColumnStyle(int column)
    {
        return null;
    }

    public void DeleteRangeName(IXLSRange range)
    {
        throw new NotSupportedException();
    }

    public void DeleteRangeName(int row, int column)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Writes the string to the same cell on every member; SetCaculateValue also writes through
    /// here.
    /// </summary>
    public void SetValue(int row, int column, string value)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).SetValue(row, column, value);
        }
    }

    /// <summary>
    /// Uses foreach over InnerList, so changing the group's membership during the loop makes the
    /// enumerator throw InvalidOperationException.
    /// </summary>
    public void SetNumber(int row, int column, double value)
    {
        IList<IWorksheet> list = InnerList;
        foreach (IWorksheet item in list)
        {
            (item as XlsWorksheet).SetNumber(row, column, value);
        }
    }

    /// <summary>
    /// Stores the boolean in the same cell of each member.
    /// </summary>
    public void SetBoolean(int row, int column, bool value)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).SetBoolean(row, column, value);
        }
    }

    /// <summary>
    /// Stores the value as text in the same cell of every member.
    /// </summary>
    public void SetText(int row, int column, string value)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).SetText(row, column, value);
        }
    }

    /// <summary>
    /// Sets the same formula text on every member, passing false as the last argument to each
    /// member's SetFormula.
    /// </summary>
    public void SetFormula(int row, int column, string formulaText)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).SetFormula(row, column, formulaText, false);
        }
    }

    /// <summary>
    /// Writes the error value to the same cell on each member.
    /// </summary>
    public void SetError(int row, int column, string value)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet worksheet = list[i];
            (worksheet as XlsWorksheet).SetError(row, column, value);
        }
    }

    /// <summary>
    /// Blanks the cell on every member.
    /// </summary>
    public void SetBlank(int row, int column)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).SetBlank(row, column);
        }
    }

    /// <summary>
    /// Stores a numeric formula result in the cell on each member.
    /// </summary>
    public void SetFormulaNumberValue(int row, int column, double value)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).SetFormulaNumberValue(row, column, value);
        }
    }

    /// <summary>
    /// Stores an error formula result in the cell on each member.
    /// </summary>
    public void SetFormulaErrorValue(int row, int column, string value)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).SetFormulaErrorValue(row, column, value);
        }
    }

    /// <summary>
    /// Stores a boolean formula result in the cell on each member.
    /// </summary>
    public void SetFormulaBoolValue(int row, int column, bool boolValue)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).SetFormulaBoolValue(row, column, boolValue);
        }
    }

    /// <summary>
    /// Stores a string formula result in the cell on each member.
    /// </summary>
    public void SetFormulaStringValue(int row, int column, string value)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).SetFormulaStringValue(row, column, value);
        }
    }

    /// <summary>
    /// Unlike the setters above, the typed cell getters are not offered for a group; each one
    /// throws NotSupportedException.
    /// </summary>
    public string GetText(int row, int column)
    {
        throw new NotSupportedException();
    }

    public double GetNumber(int row, int column)
    {
        throw new NotSupportedException();
    }

    public string GetFormula(int row, int column, bool formulaR1C1)
    {
        throw new NotSupportedException();
    }

    public string GetError(int row, int column)
    {
        throw new NotSupportedException();
    }

    public bool GetBoolean(int row, int column)
    {
        throw new NotSupportedException();
    }

    public string GetFormulaStringValue(int row, int column)
    {
        throw new NotSupportedException();
    }

    public double GetFormulaNumberValue(int row, int column)
    {
        throw new NotSupportedException();
    }

    public string GetFormulaErrorValue(int row, int column)
    {
        throw new NotSupportedException();
    }

    public bool GetFormulaBoolValue(int row, int column)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Returns true only when every member reports IsFreezePanes, and stops at the first member
    /// that does not; an empty group returns true.
    /// </summary>
    public bool AreAllPanesFree()
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            XlsWorksheet item = (XlsWorksheet)list[i];
            if (!item.IsFreezePanes)
                return false;
        }
        return true;
    }

    public IXLSRange GetLastRange()
    {
        throw new NotSupportedException(RecordTableEnumerator.b("", 6));
    }

    /// <summary>
    /// Rendering a group to an image is not offered; each SaveToImage overload throws
    /// NotSupportedException.
    /// </summary>
    public Image SaveToImage(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        throw new NotSupportedException();
    }

    public Image SaveToImage(Stream stream, int firstRow, int firstColumn, int lastRow, int lastColumn, ImageType imageType)
    {
        throw new NotSupportedException();
    }

    Image IWorksheet.SaveToImage(Stream stream, int firstRow, int firstColumn, int lastRow, int lastColumn, EmfType emfType)
    {
        throw new NotSupportedException();
    }

    public Image SaveToImage(Stream stream, int firstRow, int firstColumn, int lastRow, int lastColumn, ImageType imageType, EmfType emfType)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Mixed tab colours read as ExcelColors.None; the setter writes the same known colour to every
    /// member.
    /// </summary>
    ExcelColors ITabSheet.TabKnownColor
    {
        get
        {
            IList<IWorksheet> list = InnerList;
            ExcelColors initValue = list[0].TabKnownColor;
            for (int i = 1, len = list.Count; i < len; i++)
            {
                IWorksheet item = list[i];
                if (initValue != item.TabKnownColor)
                    return ExcelColors.None;
            }
            return initValue;
        }
        set
        {
            IList<IWorksheet> list = InnerList;
            for (int i = 0, len = list.Count; i < len; i++)
            {
                IWorksheet item = list[i];
                item.TabKnownColor = value;
            }
        }
    }

    System.Drawing.Color ITabSheet.TabColor
    {
        set
        {
        }
        // Mixed tab colours come back as PresetColors.Transparent; otherwise the first member's
        // colour is returned.
        get
        {
            IList<IWorksheet> list = InnerList;
            System.Drawing.Color initValue = list[0].TabColor;
            for (int i = 1, len = list.Count; i < len; i++)
            {
                IWorksheet item = list[i];
                if (initValue != item.TabColor)
                    return PresetColors.Transparent;
            }
            return initValue;
        }
    }

    public IChartShapes GetChartShapes()
    {
        throw new NotSupportedException();
    }

    IPictures ITabSheet.Pictures
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    public IShapes GetShapes()
    {
        throw new System.NotSupportedException();
    }

    public void Select()
    {
    }

    public void Unselect()
    {
    }

    bool ITabSheet.IsRightToLeft
    {
        // Writes the same direction to every member.
        set
        {
            IList<IWorksheet> list = InnerList;
            for (int i = 0, len = list.Count; i < len; i++)
            {
                IWorksheet item = list[i];
                item.IsRightToLeft = value;
            }
        }
        // True only when every member is right-to-left; any mismatch gives false.
        get
        {
            IList<IWorksheet> list = InnerList;
            bool initValue = list[0].IsRightToLeft;
            for (int i = 1, len = list.Count; i < len; i++)
            {
                IWorksheet item = list[i];
                if (initValue != item.IsRightToLeft)
                    return false;
            }
            return initValue;
        }
    }

    /// <summary>
    /// Reports true regardless of the members' own selection flags.
    /// </summary>
    bool ITabSheet.IsSelected
    {
        get
        {
            return true;
        }
    }

    ITextBoxes ITabSheet.TextBoxes
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    ICheckBoxes ITabSheet.CheckBoxes
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    IRadioButtons ITabSheet.RadioButtons
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    IComboBoxes ITabSheet.ComboBoxes
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// After a sheet joins, marks its tab as selected and sets the workbook's selected-tab count to
    /// the new Count, cast to ushort. When the sheet is the group's first member, its RealIndex
    /// becomes the active tab index.
    /// </summary>
    private void OnWorksheetInserted(object sender, MellaRio.Core.Spreadsheet.Collections.CollectionChangeEventArgs<IWorksheet> args)
    {
        XlsWorksheetBase worksheet = args.Value as XlsWorksheetBase;
        worksheet.SelectTab();
        workbook.WindowOne.SelectedTabCount = (ushort)Count;
        if (Count == 1)
            workbook.WindowOne.ActiveTabIndex = (ushort)worksheet.RealIndex;
    }

    /// <summary>
    /// Refuses to remove the last member by throwing ApplicationException, which matches the guard
    /// in Remove; otherwise the sheet being removed is unselected first.
    /// </summary>
    private void OnWorksheetRemoving(object sender, MellaRio.Core.Spreadsheet.Collections.CollectionChangeEventArgs<IWorksheet> args)
    {
        if (Count == 1)
            throw new ApplicationException(RecordTableEnumerator.b("", 11));
        ITabSheet item = args.Value as ITabSheet;
        (item as XlsWorksheetBase).Unselect();
    }

    /// <summary>
    /// Unselects every member with the false argument and then sets the selected-tab count to 0;
    /// the members stay in the list.
    /// </summary>
    private void UnselectAll()
    {
        for (int i = 0, len = Count; i < len; i++)
        {
            XlsWorksheetBase worksheet = List[i] as XlsWorksheetBase;
            worksheet.Unselect(false);
        }
        workbook.WindowOne.SelectedTabCount = 0;
    }

    internal bool? GetRangeState(MultiSheetRange range)
    {
        throw new Exception(RecordTableEnumerator.b("", 9));
    }

    internal void SetRangeState(MultiSheetRange range, bool? value)
    {
        throw new Exception(RecordTableEnumerator.b("", 4));
    }
}
