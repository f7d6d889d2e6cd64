/*
 * Presents a set of worksheets from one workbook as if they were a single worksheet, so that one
 * call on the group is carried out on every member sheet. Most setters and mutating methods walk
 * the inner list in order and forward the call to each sheet, often through a cast to
 * XlsWorksheet. Most readers take the first sheet's value, compare it with every other member, and
 * return it only when all agree; otherwise they return a fallback such as false, int.MinValue,
 * NaN, Visible, None or Transparent. Members with no group meaning return null or default values,
 * or throw. The owning workbook found by SetParents is the shared state that Add, Remove and the
 * selection handlers use to keep the active sheet and the selected-tab count in step with the
 * group.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using MellaRio;
using MellaRio.Calculation;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetGroup : CollectionExtended<IWorksheet>, IWorksheetGroup, ICloneParent
{
    #region Fields

    /// <summary>
    /// Owning workbook, set by SetParents. Add checks each incoming sheet against it, and Remove
    /// and the selection handlers update its active sheet and its window tab fields.
    /// </summary>
    private XlsWorkbook m_book;
    /// <summary>
    /// Created on the first read of PageSetup and returned unchanged on later reads.
    /// </summary>
    private PageSetup5 m_pageSetup;
    /// <summary>
    /// Range object cached by the Range property. It is rebuilt only when the first sheet's used
    /// bounds no longer match it.
    /// </summary>
    private IXLSRange m_cellsRange;
    /// <summary>
    /// Created on demand by GetMigrantRange, then reused.
    /// </summary>
    private IMigrantRange m_migrantRange;
    private ViewMode m_viewMode;
    /// <summary>
    /// Holds whatever the FormulaEngine setter was given. It is not passed on to the member sheets.
    /// </summary>
    private FormulaEngine m_formulaEngine;
    /// <summary>
    /// Backing delegate for the CellValueChanged event. Its accessors update it with
    /// compare-and-swap loops rather than a lock.
    /// </summary>
    private XlsRange.CellValueChangedEventHandler m_cellValueChanged;
    /// <summary>
    /// Backing delegate for CaculateValueChanged, invoked by RaiseCaculateValueChanged.
    /// </summary>
    private ValueChangedEventHandler m_CalculateValueChanged;

    #endregion

    #region Events

    /// <summary>
    /// Both accessors take a snapshot of the delegate, build the combined or reduced delegate from
    /// it, and publish it with Interlocked.CompareExchange. If another thread replaced the field in
    /// between, the exchange returns that newer value, which no longer equals the snapshot, so the
    /// loop retries with it and no concurrent subscription is lost.
    /// </summary>
    event XlsRange.CellValueChangedEventHandler IWorksheet.CellValueChanged
    {
        add
        {
            XlsRange.CellValueChangedEventHandler handler = m_cellValueChanged;
            XlsRange.CellValueChangedEventHandler assumed;

            do
            {
                assumed = handler;
                // CompareExchange stores assumed + value only if the field still holds assumed,
                // and it returns the field's prior value in every case. A return equal to assumed
                // therefore means the store took place and the loop can stop.
                handler = System.Threading.Interlocked.CompareExchange<XlsRange.CellValueChangedEventHandler>(
                    ref m_cellValueChanged, assumed + value, assumed);

            } while (handler != assumed);
        }
        remove
        {
            XlsRange.CellValueChangedEventHandler handler = m_cellValueChanged;
            XlsRange.CellValueChangedEventHandler assumed;

            do
            {
                assumed = handler;
                // Same retry loop for removal. Subtracting a handler that is not subscribed yields
                // an unchanged delegate, and the exchange then succeeds on the first pass.
                handler = System.Threading.Interlocked.CompareExchange<XlsRange.CellValueChangedEventHandler>(
                    ref m_cellValueChanged, assumed - value, assumed);

            } while (handler != assumed);
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Looks up the owning XlsWorkbook among the parents and throws if there is none. Once this
    /// returns, m_book is non-null for the code that dereferences it.
    /// </summary>
    private void SetParents()
    {
        m_book = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (m_book == null)
            throw new ArgumentOutOfRangeException("parent", "Parent workbook was not found.");
    }

    /// <summary>
    /// Returns the sheet's index in the group, or -1 when the sheet is not added. A null sheet, or
    /// a sheet whose Workbook is not the owning workbook, throws instead.
    /// </summary>
    public int Add(ITabSheet sheet)
    {
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        if (sheet.Workbook != m_book)
            throw new ArgumentOutOfRangeException("sheet");

        // Outside loading, a sheet that already reports itself selected is rejected with -1, which
        // keeps a sheet from entering the group twice. While the workbook is loading this check is
        // skipped, so selected sheets are accepted then.
        if (sheet.IsSelected && !m_book.Loading)
            return -1;

        // The cast to XlsWorksheetBase is unconditional. When the sheet's WindowTwo data marks it
        // as selected, the workbook's active sheet is switched to it before the type check that
        // follows.
        if (((XlsWorksheetBase)sheet).WindowTwo.IsSelected)
            m_book.SetActiveWorksheet(sheet as XlsWorksheetBase);

        // The list stores IWorksheet, so a tab sheet of any other kind is not stored and -1 is
        // returned.
        if (!(sheet is IWorksheet))
            return -1;

        base.Add(sheet as IWorksheet);
        // Count - 1 is the last position after base.Add. For example, the third sheet added to an
        // empty group returns 2.
        return Count - 1;
    }

    public void SaveToHtml(string fileName)
    {

    }

    void IWorksheet.SaveToHtml(Stream stream)
    {

    }

    public void SaveToHtml(string fileName, HTMLOptions options)
    {

    }

    void IWorksheet.SaveToHtml(Stream stream, HTMLOptions options)
    {

    }

    /// <summary>
    /// Null throws. With one member or fewer nothing happens, so the group keeps at least one sheet
    /// through this method. Otherwise the sheet is removed and the first remaining member becomes
    /// the workbook's active sheet and is selected in the application. For example, removing B from
    /// {A, B, C} makes A active.
    /// </summary>
    public void Remove(ITabSheet sheet)
    {
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        if (Count > 1)
        {
            base.Remove(sheet as IWorksheet);

            // List[0] is read after removal, when at least one member remains because Count was
            // above 1 before it.
            XlsWorksheetBase new_ws = List[0] as XlsWorksheetBase;
            m_book.SetActiveWorksheet(new_ws);
            AppImplementation.SelectSheet(new_ws);
        }
    }

    /// <summary>
    /// The collection's own Clear runs before Add, so afterwards the group holds at most this
    /// sheet. Add's checks still apply and its return value is ignored; a rejected sheet leaves the
    /// group empty.
    /// </summary>
    public void ReplaceWith(ITabSheet sheet)
    {
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        Clear();
        Add(sheet);
    }

    /// <summary>
    /// Builds the migrant range from ReservedHandle cast to SpreadsheetFactory, with the group as
    /// its owner. GetMigrantRange calls it when none exists yet.
    /// </summary>
    private void InitMigrantRange()
    {
        m_migrantRange = new MigrantRange((SpreadsheetFactory)ReservedHandle, this);
    }

    public XlsWorkbook GetParentWorkbook()
    {
        return m_book;
    }

    /// <summary>
    /// Writes value.ToString() into the cell of every member through SetValue. A null value is
    /// ignored rather than clearing the cell.
    /// </summary>
    public void SetCaculateValue(Object value, int row, int column)
    {
        if (value != null)
            SetValue(row, column, value.ToString());
    }

    /// <summary>
    /// Raises CaculateValueChanged with the group as sender and the row, column and text in the
    /// event arguments. Nothing is raised when there are no subscribers.
    /// </summary>
    public void RaiseCaculateValueChanged(int row, int column, string value)
    {
        if (m_CalculateValueChanged != null)
        {
            ValueChangedEventArgs arg = new ValueChangedEventArgs(row, column, value);
            m_CalculateValueChanged(this, arg);
        }
    }

    /// <summary>
    /// The view mode lives on the group itself and is not read from or written to the member
    /// sheets.
    /// </summary>
    public ViewMode GetViewMode()
    {
        return m_viewMode;
    }

    public void SetViewMode(ViewMode value)
    {
        m_viewMode = value;
    }

    public void SetFlagUnsupported(bool value)
    {
        throw new NotSupportedException();
    }

    public string GetSheetName()
    {
        return null;
    }

    public void SetSheetName(string value)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// This flag is not stored: the getter always reports false and SetFlagValue discards its
    /// argument.
    /// </summary>
    public bool GetFlagValue()
    {
        return false;
    }

    public void SetFlagValue(bool value)
    {
    }

    internal IXLSRange[] GetAllRanges()
    {
        throw new NotSupportedException();
    }

    public IWorksheetCustomProperties GetCustomProperties()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Lazy creation: the first call builds the migrant range, and every later call returns that
    /// same instance.
    /// </summary>
    public IMigrantRange GetMigrantRange()
    {
        if (m_migrantRange == null)
            InitMigrantRange();
        return m_migrantRange;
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
    /// Clears the contents of every member sheet. As an explicit interface member it does not clash
    /// with the collection's Clear, which empties the group's list and is what ReplaceWith and
    /// Remove() call.
    /// </summary>
    void IWorksheet.Clear()
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].Clear();
    }

    /// <summary>
    /// Forwards ClearData to each member in list order.
    /// </summary>
    public void ClearData()
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].ClearData();
    }

    /// <summary>
    /// True only when the cell exists on every member. The first sheet is read without a count
    /// check, so at least one member is expected. The method returns false at once when the first
    /// sheet lacks the cell, or as soon as a later sheet disagrees. For example, present on sheets
    /// 1 and 2 but absent on 3 gives false.
    /// </summary>
    public bool CheckExistence(int row, int column)
    {
        IList<IWorksheet> sheets = InnerList;
        bool result = sheets[0].CheckExistence(row, column);
        if (!result)
            return result;

        for (int i = 1; i < sheets.Count; i++)
        {
            if (sheets[i].CheckExistence(row, column) != result)
                return false;
        }
        return result;
    }

    public void CreateNamedRanges(string namesRange, string targetRange, bool vertical)
    {
        throw new NotSupportedException();
    }

    public IXLSRanges GetXlsRanges()
    {
        return null;
    }

    public IMarkersDesigner GetMarkersDesigner()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Same agreement rule as CheckExistence, without the early exit. A column visible on all
    /// sheets gives true, and one hidden on all gives false. Mixed visibility also gives false, so
    /// it reads the same as hidden.
    /// </summary>
    public bool IsColumnVisible(int columnIndex)
    {
        IList<IWorksheet> sheets = InnerList;
        bool result = sheets[0].IsColumnVisible(columnIndex);
        for (int i = 1; i < sheets.Count; i++)
        {
            if (sheets[i].IsColumnVisible(columnIndex) != result)
                return false;
        }
        return result;
    }

    /// <summary>
    /// Each member is cast to XlsWorksheet, so every sheet in the group must be of that type for
    /// this and the similar forwarding methods below.
    /// </summary>
    public void ShowColumn2(int columnIndex, bool isVisible)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            ((XlsWorksheet)sheets[i]).ShowColumn(columnIndex, isVisible);
    }

    /// <summary>
    /// Sets the pixel width of one column on each member.
    /// </summary>
    public void SetColumnWidthInPixels(int columnIndex, int value)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            ((XlsWorksheet)sheets[i]).SetColumnWidthInPixels(columnIndex, value);
    }

    /// <summary>
    /// Range variant: count columns starting at startColumnIndex get the same pixel width on every
    /// member.
    /// </summary>
    public void SetColumnWidthInPixelsRange(int startColumnIndex, int count, int value)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            ((XlsWorksheet)sheets[i]).SetColumnWidthInPixels(startColumnIndex, count, value);
    }

    /// <summary>
    /// Agreement rule as in IsColumnVisible: mixed visibility across members reads as false.
    /// </summary>
    public bool IsRowVisible(int rowIndex)
    {
        IList<IWorksheet> sheets = InnerList;
        bool result = sheets[0].IsRowVisible(rowIndex);
        for (int i = 1; i < sheets.Count; i++)
        {
            if (sheets[i].IsRowVisible(rowIndex) != result)
                return false;
        }
        return result;
    }

    /// <summary>
    /// Uses an as cast, so a member that is not an XlsWorksheet yields null here and the call on it
    /// fails with a null reference.
    /// </summary>
    public void ShowRow2(int rowIndex, bool isVisible)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
        {
            XlsWorksheet sheet = sheets[i] as XlsWorksheet;
            sheet.ShowRow(rowIndex, isVisible);
        }
    }

    /// <summary>
    /// Inserts on each member in list order. Nothing is undone if a later sheet throws, so earlier
    /// members keep the new row.
    /// </summary>
    public void InsertRow3(int rowIndex)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            ((XlsWorksheet)sheets[i]).InsertRow(rowIndex);
    }

    /// <summary>
    /// Inserts rowCount rows at rowIndex on every member.
    /// </summary>
    public void InsertRows(int rowIndex, int rowCount)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            ((XlsWorksheet)sheets[i]).InsertRow(rowIndex, rowCount);
    }

    /// <summary>
    /// Same as InsertRows but passes insertOptions through to each sheet unchanged.
    /// </summary>
    public void InsertRow2(int rowIndex, int rowCount, InsertOptionsType insertOptions)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            ((XlsWorksheet)sheets[i]).InsertRow(rowIndex, rowCount, insertOptions);
    }

    /// <summary>
    /// Column counterpart of InsertRow3, forwarded to each member in order.
    /// </summary>
    public void InsertColumn3(int columnIndex)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            ((XlsWorksheet)sheets[i]).InsertColumn(columnIndex);
    }

    /// <summary>
    /// Inserts columnCount columns at columnIndex on each member.
    /// </summary>
    public void InsertColumn2(int columnIndex, int columnCount)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            ((XlsWorksheet)sheets[i]).InsertColumn(columnIndex, columnCount);
    }

    /// <summary>
    /// Passes insertOptions to each member's column insert unchanged.
    /// </summary>
    public void InsertColumnWithOptions(int columnIndex, int columnCount, InsertOptionsType insertOptions)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            ((XlsWorksheet)sheets[i]).InsertColumn(columnIndex, columnCount, insertOptions);
    }

    /// <summary>
    /// Goes through IWorksheet, with no cast, for the single-row delete.
    /// </summary>
    public void DeleteRow(int index)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].DeleteRow(index);
    }

    /// <summary>
    /// Multi-row delete through an as cast. Each member must be an XlsWorksheet, or the call fails
    /// on a null reference.
    /// </summary>
    public void DeleteRow2(int index, int count)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
        {
            XlsWorksheet sheet = sheets[i] as XlsWorksheet;
            sheet.DeleteRow(index, count);
        }
    }

    /// <summary>
    /// Single-column delete forwarded through IWorksheet.
    /// </summary>
    public void DeleteColumn(int index)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].DeleteColumn(index);
    }

    /// <summary>
    /// Deletes count columns from index on every member.
    /// </summary>
    public void DeleteColumn2(int index, int count)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            ((XlsWorksheet)sheets[i]).DeleteColumn(index, count);
    }

    /// <summary>
    /// Every member receives the same array at the same position. The returned value is the last
    /// sheet's result only, because each iteration overwrites the previous one; an empty group
    /// returns 0.
    /// </summary>
    public int InsertArray(object[] arrObject, int firstRow, int firstColumn, bool isVertical)
    {
        IList<IWorksheet> sheets = InnerList;
        int result = 0;
        for (int i = 0; i < sheets.Count; i++)
            result = sheets[i].InsertArray(arrObject, firstRow, firstColumn, isVertical);
        return result;
    }

    /// <summary>
    /// String-array overload with the same last-result-wins return.
    /// </summary>
    int IWorksheet.InsertArray(string[] arrString, int firstRow, int firstColumn, bool isVertical)
    {
        IList<IWorksheet> sheets = InnerList;
        int result = 0;
        for (int i = 0; i < sheets.Count; i++)
            result = sheets[i].InsertArray(arrString, firstRow, firstColumn, isVertical);
        return result;
    }

    /// <summary>
    /// Integer-array overload; returns the last member's result, or 0 when the group is empty.
    /// </summary>
    int IWorksheet.InsertArray(int[] arrInt, int firstRow, int firstColumn, bool isVertical)
    {
        IList<IWorksheet> sheets = InnerList;
        int result = 0;
        for (int i = 0; i < sheets.Count; i++)
            result = sheets[i].InsertArray(arrInt, firstRow, firstColumn, isVertical);
        return result;
    }

    /// <summary>
    /// Double-array overload following the same pattern.
    /// </summary>
    int IWorksheet.InsertArray(double[] arrDouble, int firstRow, int firstColumn, bool isVertical)
    {
        IList<IWorksheet> sheets = InnerList;
        int result = 0;
        for (int i = 0; i < sheets.Count; i++)
            result = sheets[i].InsertArray(arrDouble, firstRow, firstColumn, isVertical);
        return result;
    }

    /// <summary>
    /// DateTime-array overload following the same pattern.
    /// </summary>
    int IWorksheet.InsertArray(DateTime[] arrDateTime, int firstRow, int firstColumn, bool isVertical)
    {
        IList<IWorksheet> sheets = InnerList;
        int result = 0;
        for (int i = 0; i < sheets.Count; i++)
            result = sheets[i].InsertArray(arrDateTime, firstRow, firstColumn, isVertical);
        return result;
    }

    /// <summary>
    /// Two-dimensional overload. There is no orientation flag because the array's own shape decides
    /// the layout on each sheet.
    /// </summary>
    public int InsertArray(object[,] arrObject, int firstRow, int firstColumn)
    {
        IList<IWorksheet> sheets = InnerList;
        int result = 0;
        for (int i = 0; i < sheets.Count; i++)
            result = sheets[i].InsertArray(arrObject, firstRow, firstColumn);
        return result;
    }

    /// <summary>
    /// Writes the column into every member; only the last member's return value reaches the caller.
    /// </summary>
    public int InsertDataColumn(DataColumn dataColumn, bool columnHeaders, int firstRow, int firstColumn)
    {
        IList<IWorksheet> sheets = InnerList;
        int result = 0;
        for (int i = 0; i < sheets.Count; i++)
            result = sheets[i].InsertDataColumn(dataColumn, columnHeaders, firstRow, firstColumn);
        return result;
    }

    /// <summary>
    /// Each member imports the whole table at the same anchor cell; the result is the last
    /// member's.
    /// </summary>
    public int InsertDataTable(DataTable dataTable, bool columnHeaders, int firstRow, int firstColumn)
    {
        IList<IWorksheet> sheets = InnerList;
        int result = 0;
        for (int i = 0; i < sheets.Count; i++)
            result = sheets[i].InsertDataTable(dataTable, columnHeaders, firstRow, firstColumn);
        return result;
    }

    /// <summary>
    /// Passes preserveTypes through so each sheet decides how values are typed.
    /// </summary>
    public int InsertDataTable(DataTable dataTable, bool columnHeaders, int firstRow, int firstColumn, bool preserveTypes)
    {
        IList<IWorksheet> sheets = InnerList;
        int result = 0;
        for (int i = 0; i < sheets.Count; i++)
            result = sheets[i].InsertDataTable(dataTable, columnHeaders, firstRow, firstColumn, preserveTypes);
        return result;
    }

    /// <summary>
    /// maxRows and maxColumns are applied by each sheet, so every member receives the same clipped
    /// block.
    /// </summary>
    public int InsertDataTable(DataTable dataTable, bool columnHeaders, int firstRow, int firstColumn, int maxRows, int maxColumns)
    {
        IList<IWorksheet> sheets = InnerList;
        int result = 0;
        for (int i = 0; i < sheets.Count; i++)
            result = sheets[i].InsertDataTable(dataTable, columnHeaders, firstRow, firstColumn, maxRows, maxColumns);
        return result;
    }

    /// <summary>
    /// Calls the XlsWorksheet overload through an as cast, so each member must be an XlsWorksheet.
    /// </summary>
    public int InsertDataTable(DataTable dataTable, bool columnHeaders, int firstRow, int firstColumn, int maxRows, int maxColumns, bool preserveTypes)
    {
        IList<IWorksheet> sheets = InnerList;
        int result = 0;
        for (int i = 0; i < sheets.Count; i++)
            result = (sheets[i] as XlsWorksheet).InsertDataTable(dataTable, columnHeaders, firstRow, firstColumn, maxRows, maxColumns, preserveTypes);
        return result;
    }

    /// <summary>
    /// DataView overloads mirror the DataTable ones, including the last-result return.
    /// </summary>
    public int InsertDataView(DataView dataView, bool columnHeaders, int firstRow, int firstColumn)
    {
        IList<IWorksheet> sheets = InnerList;
        int result = 0;
        for (int i = 0; i < sheets.Count; i++)
            result = sheets[i].InsertDataView(dataView, columnHeaders, firstRow, firstColumn);
        return result;
    }

    /// <summary>
    /// Forwards preserveTypes unchanged to each member's view import.
    /// </summary>
    public int InsertDataView(DataView dataView, bool columnHeaders, int firstRow, int firstColumn, bool preserveTypes)
    {
        IList<IWorksheet> sheets = InnerList;
        int result = 0;
        for (int i = 0; i < sheets.Count; i++)
            result = sheets[i].InsertDataView(dataView, columnHeaders, firstRow, firstColumn, preserveTypes);
        return result;
    }

    /// <summary>
    /// Limits are applied per sheet, so each member gets the same clipped block.
    /// </summary>
    public int InsertDataView(DataView dataView, bool columnHeaders, int firstRow, int firstColumn, int maxRows, int maxColumns)
    {
        IList<IWorksheet> sheets = InnerList;
        int result = 0;
        for (int i = 0; i < sheets.Count; i++)
            result = sheets[i].InsertDataView(dataView, columnHeaders, firstRow, firstColumn, maxRows, maxColumns);
        return result;
    }

    /// <summary>
    /// Full overload forwarded through IWorksheet, with no cast.
    /// </summary>
    public int InsertDataView(DataView dataView, bool columnHeaders, int firstRow, int firstColumn, int maxRows, int maxColumns, bool preserveTypes)
    {
        IList<IWorksheet> sheets = InnerList;
        int result = 0;
        for (int i = 0; i < sheets.Count; i++)
            result = sheets[i].InsertDataView(dataView, columnHeaders, firstRow, firstColumn, maxRows, maxColumns, preserveTypes);
        return result;
    }

    public void RemovePanes()
    {
        throw new NotSupportedException();
    }

    public void SetTabLabel(string label)
    {
        throw new NotSupportedException();
    }

    public void Protect(string password, SheetProtectionType options)
    {
        throw new NotSupportedException();
    }

    public void Unprotect(string password)
    {
        throw new NotSupportedException();
    }

    public IXLSRange MergeRanges(IXLSRange destination, IXLSRange source)
    {
        return null;
    }

    public IXLSRange IntersectRanges(IXLSRange range1, IXLSRange range2)
    {
        return null;
    }

    /// <summary>
    /// Each member measures and fits the row by its own contents, so the resulting heights can
    /// differ between sheets.
    /// </summary>
    public void AutoFitRow(int rowIndex)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].AutoFitRow(rowIndex);
    }

    /// <summary>
    /// As AutoFitRow, each member sizes the column from its own cells.
    /// </summary>
    public void AutoFitColumn(int columnIndex)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].AutoFitColumn(columnIndex);
    }

    /// <summary>
    /// Each member searches and replaces independently; there is no combined result.
    /// </summary>
    public void Replace(string oldValue, string newValue)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].Replace(oldValue, newValue);
    }

    /// <summary>
    /// Numeric replacement forwarded to every member.
    /// </summary>
    void IWorksheet.Replace(string oldValue, double newValue)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].Replace(oldValue, newValue);
    }

    /// <summary>
    /// DateTime replacement forwarded to every member.
    /// </summary>
    void IWorksheet.Replace(string oldValue, DateTime newValue)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].Replace(oldValue, newValue);
    }

    /// <summary>
    /// Forwards the array of strings and the orientation flag to each member.
    /// </summary>
    public void Replace(string oldValue, string[] newValues, bool isVertical)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].Replace(oldValue, newValues, isVertical);
    }

    /// <summary>
    /// Integer-array variant of the same forwarding.
    /// </summary>
    void IWorksheet.Replace(string oldValue, int[] newValues, bool isVertical)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].Replace(oldValue, newValues, isVertical);
    }

    /// <summary>
    /// Double-array variant of the same forwarding.
    /// </summary>
    void IWorksheet.Replace(string oldValue, double[] newValues, bool isVertical)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].Replace(oldValue, newValues, isVertical);
    }

    /// <summary>
    /// Each member expands the table in place of oldValue; isFieldNamesShown is passed on
    /// unchanged.
    /// </summary>
    void IWorksheet.Replace(string oldValue, DataTable newValues, bool isFieldNamesShown)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].Replace(oldValue, newValues, isFieldNamesShown);
    }

    /// <summary>
    /// DataColumn variant, forwarded to every member.
    /// </summary>
    void IWorksheet.Replace(string oldValue, DataColumn newValues, bool isFieldNamesShown)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].Replace(oldValue, newValues, isFieldNamesShown);
    }

    /// <summary>
    /// Reads the member count once before the loop and calls Remove on each member sheet. It then
    /// empties the group's own list through the collection's Clear.
    /// </summary>
    public void Remove()
    {
        IList<IWorksheet> sheets = InnerList;
        int count = sheets.Count;
        for (int i = 0; i < count; i++)
            sheets[i].Remove();

        Clear();
    }

    public void MoveWorksheet(int destIndex)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// The conversion uses the first member only; the other members are not consulted.
    /// </summary>
    public int ColumnWidthToPixels(double widthInChars)
    {
        IWorksheet sheet = List[0];
        return sheet.ColumnWidthToPixels(widthInChars);
    }

    /// <summary>
    /// Reverse conversion, also taken from the first member only.
    /// </summary>
    public double PixelsToColumnWidth(double pixels)
    {
        IWorksheet sheet = List[0];
        return sheet.PixelsToColumnWidth(pixels);
    }

    /// <summary>
    /// Sets the character width of the column on each member.
    /// </summary>
    public void SetColumnWidth2(int columnIndex, double value)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            ((XlsWorksheet)sheets[i]).SetColumnWidth(columnIndex, value);
    }

    /// <summary>
    /// Calls InnerSetRowHeight on each member rather than a public row-height setter.
    /// </summary>
    public void SetRowHeightForAll(int rowIndex, double value)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            ((XlsWorksheet)sheets[i]).InnerSetRowHeight(rowIndex, value);
    }

    /// <summary>
    /// Sets one row's pixel height on every member.
    /// </summary>
    public void SetRowHeightPixels(int rowIndex, double value)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            ((XlsWorksheet)sheets[i]).SetRowHeightInPixels(rowIndex, value);
    }

    /// <summary>
    /// Range variant: count rows from startRowIndex get the same pixel height on each member.
    /// </summary>
    public void SetRowHeightInPixelsRange(int startRowIndex, int count, double value)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            ((XlsWorksheet)sheets[i]).SetRowHeightInPixels(startRowIndex, count, value);
    }

    /// <summary>
    /// int.MinValue marks disagreement. For example, widths 64, 64, 64 return 64, while 64, 64, 80
    /// return int.MinValue.
    /// </summary>
    public int GetColumnWidthPixels(int columnIndex)
    {
        IList<IWorksheet> sheets = InnerList;
        int result = ((XlsWorksheet)sheets[0]).GetColumnWidthPixels(columnIndex);
        for (int i = 1; i < sheets.Count; i++)
        {
            if (((XlsWorksheet)sheets[i]).GetColumnWidthPixels(columnIndex) != result)
                return int.MinValue;
        }
        return result;
    }

    /// <summary>
    /// double.NaN marks disagreement. Callers must test it with double.IsNaN, since NaN never
    /// equals itself. The comparison is exact, so widths that differ only by rounding still count
    /// as different.
    /// </summary>
    public double GetColumnWidth2(int columnIndex)
    {
        IList<IWorksheet> sheets = InnerList;
        double result = ((XlsWorksheet)sheets[0]).GetColumnWidth(columnIndex);
        for (int i = 1; i < sheets.Count; i++)
        {
            if (((XlsWorksheet)sheets[i]).GetColumnWidth(columnIndex) != result)
                return double.NaN;
        }
        return result;
    }

    /// <summary>
    /// Same rule for row height: exact agreement returns the height, and any difference returns
    /// NaN.
    /// </summary>
    public double GetRowHeight3(int rowIndex)
    {
        IList<IWorksheet> sheets = InnerList;
        double result = ((XlsWorksheet)sheets[0]).GetRowHeight(rowIndex);
        for (int i = 1; i < sheets.Count; i++)
        {
            if (((XlsWorksheet)sheets[i]).GetRowHeight(rowIndex) != result)
                return double.NaN;
        }
        return result;
    }

    /// <summary>
    /// Pixel height, with int.MinValue returned when any member differs from the first.
    /// </summary>
    public int GetRowHeightPixels(int rowIndex)
    {
        IList<IWorksheet> sheets = InnerList;
        int result = ((XlsWorksheet)sheets[0]).GetRowHeightPixels(rowIndex);
        for (int i = 1; i < sheets.Count; i++)
        {
            if (((XlsWorksheet)sheets[i]).GetRowHeightPixels(rowIndex) != result)
                return int.MinValue;
        }
        return result;
    }

    public IXLSRange Find(string value, FindType flags)
    {
        throw new NotSupportedException();
    }

    public IXLSRange Find(double value, FindType flags)
    {
        throw new NotSupportedException();
    }

    public IXLSRange Find(bool value)
    {
        throw new NotSupportedException();
    }

    public IXLSRange Find(DateTime value)
    {
        throw new NotSupportedException();
    }

    public IXLSRange Find(TimeSpan value)
    {
        throw new NotSupportedException();
    }

    public IXLSRange[] FindAll(string value, FindType flags)
    {
        throw new NotSupportedException();
    }

    public IXLSRange[] FindAll(double value, FindType flags)
    {
        throw new NotSupportedException();
    }

    public IXLSRange[] FindAll(bool value)
    {
        throw new NotSupportedException();
    }

    public IXLSRange[] FindAll(DateTime value)
    {
        throw new NotSupportedException();
    }

    public IXLSRange[] FindAll(TimeSpan value)
    {
        throw new NotSupportedException();
    }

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
    /// Applies the same style object to the column on each member.
    /// </summary>
    public void SetDefaultColumnStyle(int columnIndex, IStyle defaultStyle)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].SetDefaultColumnStyle(columnIndex, defaultStyle);
    }

    /// <summary>
    /// Forwards the inclusive column span and style to every member.
    /// </summary>
    public void SetDefaultColumnStyle(int firstColumnIndex, int lastColumnIndex, IStyle defaultStyle)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].SetDefaultColumnStyle(firstColumnIndex, lastColumnIndex, defaultStyle);
    }

    /// <summary>
    /// Applies the default row style on each member.
    /// </summary>
    public void SetDefaultRowStyle(int rowIndex, IStyle defaultStyle)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].SetDefaultRowStyle(rowIndex, defaultStyle);
    }

    /// <summary>
    /// Forwards the row span and style to every member.
    /// </summary>
    public void SetDefaultRowStyle(int firstRowIndex, int lastRowIndex, IStyle defaultStyle)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].SetDefaultRowStyle(firstRowIndex, lastRowIndex, defaultStyle);
    }

    public IStyle GetDefaultRowStyle(int rowIndex)
    {
        return null;
    }

    public IStyle GetDefaultColumnStyle(int columnIndex)
    {
        return null;
    }

    public void SelectRange(IXLSRange range)
    {
        throw new NotSupportedException();
    }

    public void FreezePanes(int rowIndex, int columnIndex)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Writes the same text to the cell of every member. SetCaculateValue also writes through here.
    /// </summary>
    public void SetValue(int row, int column, string value)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].SetValue(row, column, value);
    }

    /// <summary>
    /// Typed cell writers follow the same pattern: identical value, identical position, every
    /// member, in list order.
    /// </summary>
    public void SetNumber(int row, int column, double value)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].SetNumber(row, column, value);
    }

    public void SetBoolean(int row, int column, bool value)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].SetBoolean(row, column, value);
    }

    public void SetText(int row, int column, string value)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].SetText(row, column, value);
    }

    /// <summary>
    /// Each member stores the same formula text at the same position.
    /// </summary>
    public void SetFormula(int row, int column, string value)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].SetFormula(row, column, value);
    }

    public void SetError(int row, int column, string value)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].SetError(row, column, value);
    }

    public void SetBlank(int row, int column)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].SetBlank(row, column);
    }

    /// <summary>
    /// The cached formula results below are written to each member the same way.
    /// </summary>
    public void SetFormulaNumberValue(int row, int column, double value)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].SetFormulaNumberValue(row, column, value);
    }

    public void SetFormulaErrorValue(int row, int column, string value)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].SetFormulaErrorValue(row, column, value);
    }

    public void SetFormulaBoolValue(int row, int column, bool value)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].SetFormulaBoolValue(row, column, value);
    }

    public void SetFormulaStringValue(int row, int column, string value)
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].SetFormulaStringValue(row, column, value);
    }

    public string GetText(int row, int column)
    {
        throw new NotSupportedException();
    }

    public double GetNumber(int row, int column)
    {
        throw new NotSupportedException();
    }

    public string GetFormula(int row, int column, bool isR1C1)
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
    /// True only when every member has freeze panes. The loop returns false at the first member
    /// without them, and an empty group returns true because the loop never runs.
    /// </summary>
    public bool IsFreezePanesEnabled()
    {
        IList<IWorksheet> sheets = InnerList;
        for (int i = 0; i < sheets.Count; i++)
        {
            if (!((XlsWorksheet)sheets[i]).IsFreezePanes)
                return false;
        }
        return true;
    }

    public IXLSRange GetDefaultRange()
    {
        throw new NotSupportedException("Not supported for a worksheet group.");
    }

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

    public IChartShapes GetChartShapes()
    {
        throw new NotSupportedException();
    }

    public IShapes GetShapes()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Select and Unselect do nothing for the group itself.
    /// </summary>
    public void Select()
    {
    }

    public void Unselect()
    {
    }

    /// <summary>
    /// These throw a plain Exception rather than NotSupportedException, so a handler catching only
    /// NotSupportedException will not catch them.
    /// </summary>
    internal bool? GetRangeFlag(ConditionalFormatContainer range)
    {
        throw new Exception("Not supported for a worksheet group.");
    }

    internal void SetRangeFlag(ConditionalFormatContainer range, bool? value)
    {
        throw new Exception("Not supported for a worksheet group.");
    }
    #endregion

    #region Properties

    /// <summary>
    /// The group is empty exactly when it holds no members.
    /// </summary>
    bool IWorksheetGroup.IsEmpty
    {
        get { return Count == 0; }
    }

    /// <summary>
    /// The engine is stored on the group only; member sheets keep their own.
    /// </summary>
    FormulaEngine IWorksheet.FormulaEngine
    {
        get
        {
            return m_formulaEngine;
        }
        set
        {
            m_formulaEngine = value;
        }
    }

    /// <summary>
    /// Same lock-free compare-and-swap subscription loop as CellValueChanged.
    /// RaiseCaculateValueChanged reads this field to invoke subscribers.
    /// </summary>
    event ValueChangedEventHandler IFormulaEngine.CaculateValueChanged
    {
        add
        {
            ValueChangedEventHandler handler = m_CalculateValueChanged;
            ValueChangedEventHandler assumed;

            do
            {
                assumed = handler;
                handler = System.Threading.Interlocked.CompareExchange<ValueChangedEventHandler>(
                    ref m_CalculateValueChanged, assumed + value, assumed);

            } while (handler != assumed);

        }
        remove
        {
            ValueChangedEventHandler handler = m_CalculateValueChanged;
            ValueChangedEventHandler assumed;

            do
            {
                assumed = handler;
                handler = System.Threading.Interlocked.CompareExchange<ValueChangedEventHandler>(
                    ref m_CalculateValueChanged, assumed - value, assumed);

            } while (handler != assumed);
        }
    }

    IAutoFilters IWorksheet.AutoFilters
    {
        get { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Returns the owning workbook found by SetParents.
    /// </summary>
    IWorkbook ITabSheet.Workbook
    {
        get { return m_book; }
    }

    IXLSRange[] IWorksheet.Cells
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Getter uses the agreement rule, with mixed values reading as false. The setter writes the
    /// value to every member.
    /// </summary>
    bool IWorksheet.DisplayPageBreaks
    {
        get
        {
            IList<IWorksheet> sheets = InnerList;
            bool result = sheets[0].DisplayPageBreaks;
            for (int i = 1; i < sheets.Count; i++)
            {
                if (sheets[i].DisplayPageBreaks != result)
                    return false;
            }
            return result;
        }
        set
        {
            IList<IWorksheet> sheets = InnerList;
            for (int i = 0; i < sheets.Count; i++)
                sheets[i].DisplayPageBreaks = value;
        }
    }

    bool IWorksheet.HasOleObjects
    {
        get { throw new NotSupportedException(); }
    }

    /// <summary>
    /// The group reports -1 for Index and TabIndex, whatever positions its members hold.
    /// </summary>
    int IWorksheet.Index
    {
        get { return -1; }
    }

    int ITabSheet.TabIndex
    {
        get { return -1; }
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
        get { return null; }
    }

    string ITabSheet.Name
    {
        get { return null; }
        set { throw new NotSupportedException(); }
    }

    INameRanges IWorksheet.Names
    {
        get { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Lazily built from ReservedHandle with the group as owner, then the same instance is returned
    /// on every read.
    /// </summary>
    IPageSetup IWorksheet.PageSetup
    {
        get
        {
            if (m_pageSetup == null)
                m_pageSetup = new PageSetup5(ReservedHandle, this);
            return m_pageSetup;
        }
    }

    /// <summary>
    /// Computed afresh on each read by GetAllocatedRange.
    /// </summary>
    IXLSRange IWorksheet.AllocatedRange
    {
        get { return GetAllocatedRange(); }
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

    /// <summary>
    /// Defaults read as 0.0, and values written to them are discarded.
    /// </summary>
    double IWorksheet.DefaultRowHeight
    {
        get { return 0.0; }
        set { }
    }

    double IWorksheet.DefaultColumnWidth
    {
        get { return 0.0; }
        set { }
    }

    ExcelSheetType IWorksheet.Type
    {
        get { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Builds a range spanning the first member's used area. The other members' bounds are not
    /// considered.
    /// </summary>
    XlsRange IWorksheet.Range
    {
        get
        {
            // When TryGetFromCache reports true, the property returns null without building a
            // range.
            if (TryGetFromCache())
                return null;

            // The first member must be an XlsWorksheet for its FirstRow, LastRow, FirstColumn and
            // LastColumn to be read.
            XlsWorksheet wsFirst = (XlsWorksheet)InnerList[0];
            int iCurRow = wsFirst.FirstRow;
            int iLastRow = wsFirst.LastRow;
            int iCurCol = wsFirst.FirstColumn;
            int iLastCol = wsFirst.LastColumn;

            // The cached range is reused only while all four bounds match. For example, a first
            // sheet using rows 1 to 10 and columns 1 to 5 yields a container at (1, 1, 10, 5).
            // Later reads return it until the sheet grows to row 11, which forces a new one.
            if ((m_cellsRange == null) || (m_cellsRange.Row != iCurRow)
                || (m_cellsRange.Column != iCurCol) || (m_cellsRange.LastRow != iLastRow)
                || (m_cellsRange.LastColumn != iLastCol))
            {
                m_cellsRange = new ConditionalFormatContainer(ReservedHandle, this, iCurRow, iCurCol, iLastRow, iLastCol);
            }

            // Returned through an as cast, so the caller gets null if the cached object is not an
            // XlsRange.
            return m_cellsRange as XlsRange;
        }
    }

    /// <summary>
    /// Mixed zoom levels read as int.MinValue. The setter applies one zoom to every member.
    /// </summary>
    int IWorksheet.Zoom
    {
        get
        {
            IList<IWorksheet> sheets = InnerList;
            int result = sheets[0].Zoom;
            for (int i = 1; i < sheets.Count; i++)
            {
                if (sheets[i].Zoom != result)
                    return int.MinValue;
            }
            return result;
        }
        set
        {
            IList<IWorksheet> sheets = InnerList;
            for (int i = 0; i < sheets.Count; i++)
                sheets[i].Zoom = value;
        }
    }

    /// <summary>
    /// When members differ, the getter reports Visible rather than any member's state. The setter
    /// gives every member the same visibility.
    /// </summary>
    WorksheetVisibility ITabSheet.Visibility
    {
        get
        {
            IList<IWorksheet> sheets = InnerList;
            WorksheetVisibility result = sheets[0].Visibility;
            for (int i = 1; i < sheets.Count; i++)
            {
                if (sheets[i].Visibility != result)
                    return WorksheetVisibility.Visible;
            }
            return result;
        }
        set
        {
            IList<IWorksheet> sheets = InnerList;
            for (int i = 0; i < sheets.Count; i++)
                sheets[i].Visibility = value;
        }
    }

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
    /// Agreement getter, with mixed values reading as false. The setter writes to all members.
    /// </summary>
    bool IWorksheet.GridLinesVisible
    {
        get
        {
            IList<IWorksheet> sheets = InnerList;
            bool result = sheets[0].GridLinesVisible;
            for (int i = 1; i < sheets.Count; i++)
            {
                if (sheets[i].GridLinesVisible != result)
                    return false;
            }
            return result;
        }
        set
        {
            IList<IWorksheet> sheets = InnerList;
            for (int i = 0; i < sheets.Count; i++)
                sheets[i].GridLinesVisible = value;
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
    /// Header visibility follows the same agreement rule and forwarding setter.
    /// </summary>
    bool IWorksheet.RowColumnHeadersVisible
    {
        get
        {
            IList<IWorksheet> sheets = InnerList;
            bool result = sheets[0].RowColumnHeadersVisible;
            for (int i = 1; i < sheets.Count; i++)
            {
                if (sheets[i].RowColumnHeadersVisible != result)
                    return false;
            }
            return result;
        }
        set
        {
            IList<IWorksheet> sheets = InnerList;
            for (int i = 0; i < sheets.Count; i++)
                sheets[i].RowColumnHeadersVisible = value;
        }
    }

    IVPageBreaks IWorksheet.VPageBreaks
    {
        get { return null; }
    }

    IHPageBreaks IWorksheet.HPageBreaks
    {
        get { return null; }
    }

    /// <summary>
    /// Mixed settings read as false; the setter forwards to every member.
    /// </summary>
    bool IWorksheet.IsStringsPreserved
    {
        get
        {
            IList<IWorksheet> sheets = InnerList;
            bool result = sheets[0].IsStringsPreserved;
            for (int i = 1; i < sheets.Count; i++)
            {
                if (sheets[i].IsStringsPreserved != result)
                    return false;
            }
            return result;
        }
        set
        {
            IList<IWorksheet> sheets = InnerList;
            for (int i = 0; i < sheets.Count; i++)
                sheets[i].IsStringsPreserved = value;
        }
    }

    bool ITabSheet.IsPasswordProtected
    {
        get { return false; }
    }

    IComments IWorksheet.Comments
    {
        get { throw new NotSupportedException(); }
    }

    IHyperLinks IWorksheet.HyperLinks
    {
        get { throw new NotSupportedException(); }
    }

    /// <summary>
    /// The only agreement getter here that guards an empty group, returning false instead of
    /// indexing the first member.
    /// </summary>
    bool IWorksheet.UseRangesCache
    {
        get
        {
            if (Count == 0)
                return false;

            IList<IWorksheet> sheets = InnerList;
            bool result = sheets[0].UseRangesCache;
            for (int i = 1; i < sheets.Count; i++)
            {
                if (sheets[i].UseRangesCache != result)
                    return false;
            }
            return result;
        }
        set
        {
            IList<IWorksheet> sheets = InnerList;
            for (int i = 0; i < sheets.Count; i++)
                sheets[i].UseRangesCache = value;
        }
    }

    SheetProtectionType ITabSheet.Protection
    {
        get { throw new NotSupportedException("Protection is not supported for a worksheet group."); }
    }

    bool ITabSheet.ProtectContents
    {
        get { throw new NotSupportedException("Protection is not supported for a worksheet group."); }
    }

    int IWorksheet.TopVisibleRow
    {
        get { throw new NotSupportedException(); }
        set { throw new NotSupportedException(); }
    }

    int IWorksheet.LeftVisibleColumn
    {
        get { throw new NotSupportedException(); }
        set { throw new NotSupportedException(); }
    }

    bool IWorksheet.AllocatedRangeIncludesFormatting
    {
        get { throw new NotSupportedException(); }
        set { throw new NotSupportedException(); }
    }

    PivotTablesCollection IWorksheet.PivotTables
    {
        get { throw new NotSupportedException(); }
    }

    IListObjects IWorksheet.ListObjects
    {
        get { throw new NotSupportedException(); }
    }

    IOleObjects IWorksheet.OleObjects
    {
        get { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Mixed tab colors read as ExcelColors.None. The setter writes the same known color to every
    /// member.
    /// </summary>
    ExcelColors ITabSheet.TabKnownColor
    {
        get
        {
            IList<IWorksheet> sheets = InnerList;
            ExcelColors result = sheets[0].TabKnownColor;
            for (int i = 1; i < sheets.Count; i++)
            {
                if (sheets[i].TabKnownColor != result)
                    return ExcelColors.None;
            }
            return result;
        }
        set
        {
            IList<IWorksheet> sheets = InnerList;
            for (int i = 0; i < sheets.Count; i++)
                sheets[i].TabKnownColor = value;
        }
    }

    /// <summary>
    /// Mixed colors read as Transparent. Unlike TabKnownColor, the setter discards its value, so
    /// the tab color cannot be changed through the group.
    /// </summary>
    Color ITabSheet.TabColor
    {
        get
        {
            IList<IWorksheet> sheets = InnerList;
            Color result = sheets[0].TabColor;
            for (int i = 1; i < sheets.Count; i++)
            {
                if (sheets[i].TabColor != result)
                    return PresetColors.Transparent;
            }
            return result;
        }
        set { }
    }

    IPictures ITabSheet.Pictures
    {
        get { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Mixed direction reads as false; the setter forwards to all members.
    /// </summary>
    bool ITabSheet.IsRightToLeft
    {
        get
        {
            IList<IWorksheet> sheets = InnerList;
            bool result = sheets[0].IsRightToLeft;
            for (int i = 1; i < sheets.Count; i++)
            {
                if (sheets[i].IsRightToLeft != result)
                    return false;
            }
            return result;
        }
        set
        {
            IList<IWorksheet> sheets = InnerList;
            for (int i = 0; i < sheets.Count; i++)
                sheets[i].IsRightToLeft = value;
        }
    }

    /// <summary>
    /// The group always reports itself as selected.
    /// </summary>
    bool ITabSheet.IsSelected
    {
        get { return true; }
    }

    ITextBoxes ITabSheet.TextBoxes
    {
        get { throw new NotSupportedException(); }
    }

    ICheckBoxes ITabSheet.CheckBoxes
    {
        get { throw new NotSupportedException(); }
    }

    IRadioButtons ITabSheet.RadioButtons
    {
        get { throw new NotSupportedException(); }
    }

    IComboBoxes ITabSheet.ComboBoxes
    {
        get { throw new NotSupportedException(); }
    }

    #endregion

    #region Indexers

    /// <summary>
    /// The group returns no range for any cell or name lookup through its indexers.
    /// </summary>
    IXLSRange IWorksheet.this[int row, int column]
    {
        get
        {
            return null;
        }
    }

    IXLSRange IWorksheet.this[int row1, int column1, int row2, int column2]
    {
        get
        {
            return null;
        }
    }

    IXLSRange IWorksheet.this[string name]
    {
        get
        {
            return null;
        }
    }

    public IXLSRange this[string name, bool isR1C1]
    {
        get
        {
            return null;
        }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Expects e.Value to be an XlsWorksheetBase and selects its tab. The workbook's selected-tab
    /// count is then set to the group's Count, cast to ushort.
    /// </summary>
    private void OnSelectionChanged(object sender, CollectionChangeEventArgs<IWorksheet> e)
    {
        var sheet = e.Value as XlsWorksheetBase;
        sheet.SelectTab();
        this.m_book.WindowOne.TabSelected = (ushort)Count;

        // With a single member, that sheet's RealIndex also becomes the workbook's current tab.
        // For example, a sheet with RealIndex 3 alone in the group makes tab 3 current.
        if (Count == 1)
            m_book.WindowOne.TabCurrent = (ushort)(sheet.RealIndex);
    }

    void Restore_CollectionCleared(object sender, CollectionChangeEventArgs<IWorksheet> e)
    {
        // When this runs with exactly one member, it throws ApplicationException and does not
        // unselect that sheet.
        if (Count == 1)
            throw new ApplicationException("A collection must always contain at least one element");

        // Otherwise the sheet carried by the event is unselected.
        var tab = e.Value;
        tab.Unselect();
    }

    /// <summary>
    /// Calls Unselect(false) on every member, which requires each to be an XlsWorksheetBase.
    /// </summary>
    void InitHandlers()
    {
        for (int i = 0; i < Count; i++)
        {
            var xlsTab = List[i] as XlsWorksheetBase;
            xlsTab.Unselect(false);
        }

        // Resets the workbook's selected-tab count to zero after all members are unselected.
        m_book.WindowOne.TabSelected = (ushort)0;
    }

    #endregion
}
