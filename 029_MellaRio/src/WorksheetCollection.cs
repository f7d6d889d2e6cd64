/*
 * Groups several worksheets of one workbook so they can be read and edited as if they were a
 * single sheet. Setters and editing calls loop over the inner list and forward the same arguments
 * to each member in list order. Getters read the first member, compare it with the rest, and
 * return the shared value when all agree or a fixed fallback (false, int.MinValue, NaN, Visible,
 * Black or a colour constant) when any differs. Add compares each sheet against the workbook field
 * that FindParentWorkbook fills. A cached range, a page setup and a migrant range are created
 * lazily and kept in fields, and the insert and remove handlers keep tab selection and the
 * workbook window counters in step with membership.
 */
using MellaRio;
using MellaRio.Calculation;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

[DefaultMember("Item")]
internal partial class WorksheetCollection : CollectionExtended<IWorksheet>, 
IWorksheetGroup,
ICloneParent
{
  /// <summary>
  /// Owning workbook, filled by FindParentWorkbook. Add rejects any sheet whose Workbook is a
  /// different instance, and RemoveSheet, Add and the selection handlers call into it to change the
  /// active sheet and window state.
  /// </summary>
  private XlsWorkbook workbook;
  /// <summary>
  /// Built on the first read of PageSetup and reused for every later read; it is bound to this
  /// group, not to any one member sheet.
  /// </summary>
  private WorksheetPageSetup pageSetup;
  /// <summary>
  /// Last range returned by the Range getter. It is kept while the first sheet's used bounds stay
  /// the same and is replaced as soon as any of its four bounds differ.
  /// </summary>
  private IXLSRange cachedRange;
  /// <summary>
  /// Created on the first call to GetMigrantRange and returned unchanged by later calls.
  /// </summary>
  private IMigrantRange migrantRange;
  /// <summary>
  /// The group's own view mode; GetViewMode and SetViewMode only read and write this field and do
  /// not touch the member sheets.
  /// </summary>
  private ViewMode viewMode;
  /// <summary>
  /// Backing field for the FormulaEngine property; the group keeps its own value and does not pass
  /// it on to the member sheets.
  /// </summary>
  private FormulaEngine formulaEngine;
  /// <summary>
  /// Multicast delegate holding every CellValueChanged subscriber; it is rebuilt on each add or
  /// remove, because delegates are immutable.
  /// </summary>
  private XlsRange.CellValueChangedEventHandler cellValueChanged;
  /// <summary>
  /// Multicast delegate holding the CaculateValueChanged subscribers; RaiseValueChanged invokes it.
  /// </summary>
  private ValueChangedEventHandler calculateValueChanged;

  /// <summary>
  /// Subscription uses a lock-free compare-and-swap loop, so concurrent add and remove calls from
  /// several threads cannot overwrite each other's handlers.
  /// </summary>
  event XlsRange.CellValueChangedEventHandler IWorksheet.CellValueChanged
  {
    add
    {
      XlsRange.CellValueChangedEventHandler changedEventHandler1 = this.cellValueChanged;
      XlsRange.CellValueChangedEventHandler changedEventHandler2;
      do
      {
        XlsRange.CellValueChangedEventHandler changedEventHandler3 = changedEventHandler1;
        // Combines the handler into a new delegate built from the snapshot; the delegate stored in
        // the field is never changed in place.
        changedEventHandler2 = (XlsRange.CellValueChangedEventHandler) Delegate.Combine((Delegate) changedEventHandler3, (Delegate) value);
        // Stores the new delegate only if the field still holds the snapshot. If another thread
        // added handler B in the meantime, CompareExchange returns the newer delegate, the loop
        // runs again with B included, and both handlers survive.
        changedEventHandler1 = Interlocked.CompareExchange<XlsRange.CellValueChangedEventHandler>(ref this.cellValueChanged, changedEventHandler2, changedEventHandler3);
      }
      while ((object) changedEventHandler1 != (object) changedEventHandler3);
    }
    remove
    {
      XlsRange.CellValueChangedEventHandler changedEventHandler1 = this.cellValueChanged;
      XlsRange.CellValueChangedEventHandler changedEventHandler2;
      do
      {
        XlsRange.CellValueChangedEventHandler changedEventHandler3 = changedEventHandler1;
        // Delegate.Remove returns its source unchanged when the handler was never added, so
        // removing an unknown handler leaves the list as it was.
        changedEventHandler2 = (XlsRange.CellValueChangedEventHandler) Delegate.Remove((Delegate) changedEventHandler3, (Delegate) value);
        // Same retry rule as in add: a failed exchange hands back the current delegate, and the
        // removal is redone on that newer value.
        changedEventHandler1 = Interlocked.CompareExchange<XlsRange.CellValueChangedEventHandler>(ref this.cellValueChanged, changedEventHandler2, changedEventHandler3);
      }
      while ((object) changedEventHandler1 != (object) changedEventHandler3);
    }
  }

  /// <summary>
  /// Walks up the parent chain for an XlsWorkbook and stores it. When no such parent exists it
  /// throws instead of leaving the field null, so later code can rely on the field being set.
  /// </summary>
  private void FindParentWorkbook()
  {
    this.workbook = this.FindParent(typeof (XlsWorkbook)) as XlsWorkbook;
    if (this.workbook == null)
      throw new ArgumentOutOfRangeException(CellsColor.b("关翏蓛蠁䃂䑋挘", 9), CellsColor.b("关翏蓛蠁䃂䑋挘", 9));
  }

  /// <summary>
  /// Returns the new item's position, or -1 when the sheet is not taken into the group. Null input
  /// throws.
  /// </summary>
  public int Add(ITabSheet A_0)
  {
    if (A_0 == null)
      throw new ArgumentNullException(CellsColor.b("", 19));
    // The check compares references: a sheet belonging to any other workbook instance is rejected
    // with ArgumentOutOfRangeException.
    if (A_0.Workbook != this.workbook)
      throw new ArgumentOutOfRangeException(CellsColor.b("漏ⵆ⡋帝䥏", 19));
    // Outside loading, a sheet already marked selected is not added again and the call returns -1.
    // While the workbook is loading, selected sheets pass through and are added.
    if (A_0.IsSelected && !this.workbook.Loading)
      return -1;
    // When the sheet's WindowTwo.moe() check holds, the workbook makes this sheet active. This
    // runs before the IWorksheet type test below, so it takes effect even if that test then
    // refuses the sheet.
    if (((XlsWorksheetBase) A_0).WindowTwo.moe())
      this.workbook.SetActiveWorksheet(A_0 as XlsWorksheetBase);
    // Only IWorksheet instances are stored; any other tab sheet returns -1 and is not added.
    if (!(A_0 is IWorksheet))
      return -1;
    base.Add(A_0 as IWorksheet);
    // Position of the item just appended. For example, adding to a group of two sheets raises
    // Count to 3 and returns 2.
    return this.Count - 1;
  }

  public void SaveToHtml(string A_0)
  {
  }

  void IWorksheet.SaveToHtml(Stream A_0)
  {
  }

  public void SaveToHtml(string A_0, HTMLOptions A_1)
  {
  }

  void IWorksheet.SaveToHtml(Stream A_0, HTMLOptions A_1)
  {
  }

  /// <summary>
  /// Null input throws. When the group holds one sheet or none, the call changes nothing, so this
  /// path never leaves the group empty.
  /// </summary>
  public void RemoveSheet(ITabSheet A_0)
  {
    if (A_0 != null)
    {
      if (this.Count > 1)
      {
        // The `as` cast gives null for a tab sheet that is not an IWorksheet, and that null is
        // passed to Remove.
        this.Remove((IWorksheet) (A_0 as IWorksheet));
        // After the removal, the first remaining member becomes the active sheet, whichever
        // position the removed sheet had.
        XlsWorksheetBase xlsWorksheetBase = this.List[0] as XlsWorksheetBase;
        this.workbook.SetActiveWorksheet(xlsWorksheetBase);
        // Passes the newly activated sheet on to AppImplementation.mio, after the workbook has
        // already switched to it.
        AppImplementation.mio(xlsWorksheetBase);
      }
    }
    else
      throw new ArgumentNullException(CellsColor.b("下畆祈杊", 11));
  }

  /// <summary>
  /// Empties the group and then adds the given sheet. If Add then refuses the sheet (wrong
  /// workbook, already selected, not an IWorksheet), the group is left empty.
  /// </summary>
  public void ReplaceSheet(ITabSheet A_0)
  {
    if (A_0 == null)
      throw new ArgumentNullException(CellsColor.b("帔笉畨畊", 15));
    this.Clear();
    this.Add(A_0);
  }

  /// <summary>
  /// Builds the migrant range over this group with the reserved handle; GetMigrantRange calls this
  /// the first time it is needed.
  /// </summary>
  private void CreateMigrantRange()
  {
    this.migrantRange = (IMigrantRange) new MigrantRangeImpl((NativeHandle) this.ReservedHandle, this);
  }

  bool IWorksheetGroup.IsEmpty => this.Count == 0;

  public XlsWorkbook GetWorkbook() => this.workbook;

  FormulaEngine IWorksheet.FormulaEngine
  {
    get => this.formulaEngine;
    set => this.formulaEngine = value;
  }

  /// <summary>
  /// The cell is found through GetRangeAt. For a formula cell this returns the formula text, not
  /// its result; for any other cell it returns the stored value.
  /// </summary>
  public object GetCaculateValue(int A_0, int A_1)
  {
    IXLSRange range = this.GetRangeAt(A_0, A_1);
    return range.HasFormula ? (object) range.Formula : range.Value;
  }

  /// <summary>
  /// A null value is ignored. Any other value is written as its ToString() text to the same cell on
  /// every member through SetValue; for example 3.5 becomes "3.5" under the current culture.
  /// </summary>
  public void SetCaculateValue(object A_0, int A_1, int A_2)
  {
    if (A_0 == null)
      return;
    this.SetValue(A_1, A_2, A_0.ToString());
  }

  /// <summary>
  /// Uses the same compare-and-swap subscription loop as CellValueChanged, here on the
  /// calculateValueChanged field.
  /// </summary>
  event ValueChangedEventHandler IFormulaEngine.CaculateValueChanged
  {
    add
    {
      ValueChangedEventHandler changedEventHandler1 = this.calculateValueChanged;
      ValueChangedEventHandler changedEventHandler2;
      do
      {
        ValueChangedEventHandler changedEventHandler3 = changedEventHandler1;
        changedEventHandler2 = (ValueChangedEventHandler) Delegate.Combine((Delegate) changedEventHandler3, (Delegate) value);
        changedEventHandler1 = Interlocked.CompareExchange<ValueChangedEventHandler>(ref this.calculateValueChanged, changedEventHandler2, changedEventHandler3);
      }
      while ((object) changedEventHandler1 != (object) changedEventHandler3);
    }
    remove
    {
      ValueChangedEventHandler changedEventHandler1 = this.calculateValueChanged;
      ValueChangedEventHandler changedEventHandler2;
      do
      {
        ValueChangedEventHandler changedEventHandler3 = changedEventHandler1;
        changedEventHandler2 = (ValueChangedEventHandler) Delegate.Remove((Delegate) changedEventHandler3, (Delegate) value);
        changedEventHandler1 = Interlocked.CompareExchange<ValueChangedEventHandler>(ref this.calculateValueChanged, changedEventHandler2, changedEventHandler3);
      }
      while ((object) changedEventHandler1 != (object) changedEventHandler3);
    }
  }

  /// <summary>
  /// Returns at once when there are no subscribers. Otherwise it raises the event with this group
  /// as sender and the two integers and the string packed into ValueChangedEventArgs.
  /// </summary>
  public void RaiseValueChanged(int A_0, int A_1, string A_2)
  {
    if (this.calculateValueChanged == null)
      return;
    this.calculateValueChanged((object) this, new ValueChangedEventArgs(A_0, A_1, A_2));
  }

  IAutoFilters IWorksheet.AutoFilters => throw new NotSupportedException();

  IWorkbook ITabSheet.Workbook => (IWorkbook) this.workbook;

  IXLSRange[] IWorksheet.Cells => (IXLSRange[]) null;

  public ViewMode GetViewMode() => this.viewMode;

  public void SetViewMode(ViewMode A_0) => this.viewMode = A_0;

  /// <summary>
  /// Reads true only when every member shows page breaks, so all false and mixed values both read
  /// false; for example true, true, false reads false. Indexing the first member requires at least
  /// one sheet.
  /// </summary>
  bool IWorksheet.DisplayPageBreaks
  {
    get
    {
      IList<IWorksheet> innerList = this.InnerList;
      bool flag = innerList[0].DisplayPageBreaks;
      int index = 1;
      for (int count = innerList.Count; index < count; ++index)
      {
        IWorksheet iworksheet = innerList[index];
        if (flag != iworksheet.DisplayPageBreaks)
          return false;
      }
      return flag;
    }
    // Writes the value to each member in list order; an empty group changes nothing.
    set
    {
      IList<IWorksheet> innerList = this.InnerList;
      int index = 0;
      for (int count = innerList.Count; index < count; ++index)
      {
        IWorksheet iworksheet = innerList[index];
        iworksheet.DisplayPageBreaks = value;
      }
    }
  }

  bool IWorksheet.HasOleObjects
  {
    get => throw new NotSupportedException();
  }

  public void SetProtected(bool A_0) => throw new NotSupportedException();

  int IWorksheet.Index => -1;

  int ITabSheet.TabIndex => -1;

  bool ITabSheet.ProtectDrawingObjects => false;

  bool ITabSheet.ProtectScenarios => false;

  IXLSRange[] IWorksheet.MergedCells => (IXLSRange[]) null;

  string ITabSheet.Name
  {
    get => (string) null;
    set => throw new NotSupportedException();
  }

  INameRanges IWorksheet.Names => throw new NotSupportedException();

  public string GetCodeName() => (string) null;

  public void SetCodeName(string A_0) => throw new NotSupportedException();

  /// <summary>
  /// Creates the page setup on first access with the reserved handle and this group as its sheet;
  /// later reads get the same object.
  /// </summary>
  IPageSetup IWorksheet.PageSetup
  {
    get
    {
      if (this.pageSetup == null)
        this.pageSetup = new WorksheetPageSetup(this.ReservedHandle, (IWorksheet) this);
      return (IPageSetup) this.pageSetup;
    }
  }

  IXLSRange IWorksheet.AllocatedRange => this.GetAllocatedRange();

  IXLSRange[] IWorksheet.Rows => (IXLSRange[]) null;

  IXLSRange[] IWorksheet.Columns => (IXLSRange[]) null;

  double IWorksheet.DefaultRowHeight
  {
    get => 0.0;
    set
    {
    }
  }

  public bool IsProtected() => false;

  public void SetLocked(bool A_0)
  {
  }

  double IWorksheet.DefaultColumnWidth
  {
    get => 0.0;
    set
    {
    }
  }

  ExcelSheetType IWorksheet.Type => throw new NotImplementedException();

  /// <summary>
  /// Returns null for an empty group. The bounds come only from the first member, which is cast to
  /// XlsWorksheet, and the other members' used areas are not looked at.
  /// </summary>
  XlsRange IWorksheet.Range
  {
    get
    {
      if (this.IsGroupEmpty())
        return (XlsRange) null;
      XlsWorksheet worksheet = (XlsWorksheet) this.InnerList[0];
      int firstRow = worksheet.FirstRow;
      int lastRow = worksheet.LastRow;
      int firstColumn = worksheet.FirstColumn;
      int lastColumn = worksheet.LastColumn;
      // Rebuilds when any bound moved. For example, the cache covers rows 1-10 and columns 1-5 and
      // the first sheet now ends at row 12; LastRow 10 differs from 12, so a new RangeCollection2
      // is built. With equal bounds the same instance is returned.
      if (this.cachedRange == null || this.cachedRange.Row != firstRow || this.cachedRange.Column != firstColumn || this.cachedRange.LastRow != lastRow || this.cachedRange.LastColumn != lastColumn)
        this.cachedRange = (IXLSRange) new RangeCollection2(this.ReservedHandle, (object) this, firstRow, firstColumn, lastRow, lastColumn);
      // The `as` cast returns null when the cached object is not an XlsRange.
      return this.cachedRange as XlsRange;
    }
  }

  /// <summary>
  /// When zoom differs between members the getter returns int.MinValue; for example 100 and 75 read
  /// as int.MinValue, while 100 and 100 read as 100.
  /// </summary>
  int IWorksheet.Zoom
  {
    get
    {
      IList<IWorksheet> innerList = this.InnerList;
      int zoom = innerList[0].Zoom;
      int index = 1;
      for (int count = innerList.Count; index < count; ++index)
      {
        IWorksheet iworksheet = innerList[index];
        if (zoom != iworksheet.Zoom)
          return int.MinValue;
      }
      return zoom;
    }
    // Every member gets the same zoom; no range check is made here, so each sheet's own setter
    // decides what it accepts.
    set
    {
      IList<IWorksheet> innerList = this.InnerList;
      int index = 0;
      for (int count = innerList.Count; index < count; ++index)
      {
        IWorksheet iworksheet = innerList[index];
        iworksheet.Zoom = value;
      }
    }
  }

  /// <summary>
  /// When members disagree the result is Visible, so a mix of hidden and visible sheets reads the
  /// same as all visible.
  /// </summary>
  WorksheetVisibility ITabSheet.Visibility
  {
    get
    {
      IList<IWorksheet> innerList = this.InnerList;
      WorksheetVisibility visibility = innerList[0].Visibility;
      int index = 1;
      for (int count = innerList.Count; index < count; ++index)
      {
        IWorksheet iworksheet = innerList[index];
        if (visibility != iworksheet.Visibility)
          return WorksheetVisibility.Visible;
      }
      return visibility;
    }
    // The same visibility is written to each member in turn.
    set
    {
      IList<IWorksheet> innerList = this.InnerList;
      int index = 0;
      for (int count = innerList.Count; index < count; ++index)
      {
        IWorksheet iworksheet = innerList[index];
        iworksheet.Visibility = value;
      }
    }
  }

  int IWorksheet.VerticalSplit
  {
    get => throw new NotSupportedException();
    set => throw new NotSupportedException();
  }

  int IWorksheet.HorizontalSplit
  {
    get => throw new NotSupportedException();
    set => throw new NotSupportedException();
  }

  int IWorksheet.FirstVisibleRow
  {
    get => throw new NotSupportedException();
    set => throw new NotSupportedException();
  }

  int IWorksheet.FirstVisibleColumn
  {
    get => throw new NotSupportedException();
    set => throw new NotSupportedException();
  }

  int IWorksheet.ActivePane
  {
    get => throw new NotSupportedException();
    set => throw new NotSupportedException();
  }

  bool IWorksheet.IsDisplayZeros
  {
    get => throw new NotSupportedException();
    set => throw new NotSupportedException();
  }

  /// <summary>
  /// Reads false both when grid lines are off on every member and when the members disagree.
  /// </summary>
  bool IWorksheet.GridLinesVisible
  {
    get
    {
      IList<IWorksheet> innerList = this.InnerList;
      bool gridLinesVisible = innerList[0].GridLinesVisible;
      int index = 1;
      for (int count = innerList.Count; index < count; ++index)
      {
        IWorksheet iworksheet = innerList[index];
        if (gridLinesVisible != iworksheet.GridLinesVisible)
          return false;
      }
      return gridLinesVisible;
    }
    // Turns grid lines on or off on each member in list order.
    set
    {
      IList<IWorksheet> innerList = this.InnerList;
      int index = 0;
      for (int count = innerList.Count; index < count; ++index)
      {
        IWorksheet iworksheet = innerList[index];
        iworksheet.GridLinesVisible = value;
      }
    }
  }

  ExcelColors IWorksheet.GridLineColor
  {
    get => throw new NotSupportedException();
    set => throw new NotSupportedException();
  }

  /// <summary>
  /// Reads true only when every member shows row and column headers; any mismatch gives false.
  /// </summary>
  bool IWorksheet.RowColumnHeadersVisible
  {
    get
    {
      IList<IWorksheet> innerList = this.InnerList;
      bool columnHeadersVisible = innerList[0].RowColumnHeadersVisible;
      int index = 1;
      for (int count = innerList.Count; index < count; ++index)
      {
        IWorksheet iworksheet = innerList[index];
        if (columnHeadersVisible != iworksheet.RowColumnHeadersVisible)
          return false;
      }
      return columnHeadersVisible;
    }
    // Applies the header setting to each member.
    set
    {
      IList<IWorksheet> innerList = this.InnerList;
      int index = 0;
      for (int count = innerList.Count; index < count; ++index)
      {
        IWorksheet iworksheet = innerList[index];
        iworksheet.RowColumnHeadersVisible = value;
      }
    }
  }

  IVPageBreaks IWorksheet.VPageBreaks => (IVPageBreaks) null;

  IHPageBreaks IWorksheet.HPageBreaks => (IHPageBreaks) null;

  /// <summary>
  /// Reads true only when every member has the flag set; any mismatch gives false.
  /// </summary>
  bool IWorksheet.IsStringsPreserved
  {
    get
    {
      IList<IWorksheet> innerList = this.InnerList;
      bool stringsPreserved = innerList[0].IsStringsPreserved;
      int index = 1;
      for (int count = innerList.Count; index < count; ++index)
      {
        IWorksheet iworksheet = innerList[index];
        if (stringsPreserved != iworksheet.IsStringsPreserved)
          return false;
      }
      return stringsPreserved;
    }
    // Writes the flag to each member.
    set
    {
      IList<IWorksheet> innerList = this.InnerList;
      int index = 0;
      for (int count = innerList.Count; index < count; ++index)
      {
        IWorksheet iworksheet = innerList[index];
        iworksheet.IsStringsPreserved = value;
      }
    }
  }

  bool ITabSheet.IsPasswordProtected => false;

  IComments IWorksheet.Comments => throw new NotSupportedException();

  IXLSRange IWorksheet.this[int A_0, int A_1] => (IXLSRange) null;

  IXLSRange IWorksheet.this[int A_0, int A_1, int A_2, int A_3] => (IXLSRange) null;

  IXLSRange IWorksheet.this[string A_0] => (IXLSRange) null;

  public IXLSRange GetRangeByName(string A_0, bool A_1) => (IXLSRange) null;

  IHyperLinks IWorksheet.HyperLinks => throw new NotSupportedException();

  internal IXLSRange[] GetCellBlocks() => throw new NotSupportedException();

  public IWorksheetCustomProperties GetCustomProperties() => throw new NotSupportedException();

  /// <summary>
  /// Creates the migrant range through CreateMigrantRange on first use and then keeps returning the
  /// same instance.
  /// </summary>
  public IMigrantRange GetMigrantRange()
  {
    if (this.migrantRange == null)
      this.CreateMigrantRange();
    return this.migrantRange;
  }

  /// <summary>
  /// Unlike the other combined getters, this one checks Count first and returns false for an empty
  /// group instead of indexing a first member.
  /// </summary>
  bool IWorksheet.UseRangesCache
  {
    get
    {
      if (this.Count == 0)
        return false;
      IList<IWorksheet> innerList = this.InnerList;
      bool b = innerList[0].UseRangesCache;
      int index = 1;
      for (int count = innerList.Count; index < count; ++index)
      {
        IWorksheet iworksheet = innerList[index];
        if (b != iworksheet.UseRangesCache)
          return false;
      }
      return b;
    }
    // Writes the range-cache setting to each member; with no members nothing happens.
    set
    {
      IList<IWorksheet> innerList = this.InnerList;
      int index = 0;
      for (int count = innerList.Count; index < count; ++index)
      {
        IWorksheet iworksheet = innerList[index];
        iworksheet.UseRangesCache = value;
      }
    }
  }

  SheetProtectionType ITabSheet.Protection
  {
    get => throw new NotSupportedException(CellsColor.b("汚潼ㅈ烰⼒嵴夶匸", 17));
  }

  bool ITabSheet.ProtectContents
  {
    get => throw new NotSupportedException(CellsColor.b("汣昕譗枙㼛䝝", 19));
  }

  int IWorksheet.TopVisibleRow
  {
    get => throw new NotSupportedException();
    set => throw new NotSupportedException();
  }

  int IWorksheet.LeftVisibleColumn
  {
    get => throw new NotSupportedException();
    set => throw new NotSupportedException();
  }

  bool IWorksheet.AllocatedRangeIncludesFormatting
  {
    get => throw new NotSupportedException();
    set => throw new NotSupportedException();
  }

  PivotTablesCollection IWorksheet.PivotTables => throw new NotSupportedException();

  IListObjects IWorksheet.ListObjects => throw new NotSupportedException();

  IOleObjects IWorksheet.OleObjects => throw new NotSupportedException();

  public void Activate() => throw new NotSupportedException();

  public void CopyToClipboard() => throw new NotSupportedException();

  /// <summary>
  /// Clears each member's contents through its own Clear; the group keeps its members, unlike
  /// Remove further down.
  /// </summary>
  void IWorksheet.Clear()
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.Clear();
    }
  }

  /// <summary>
  /// Calls ClearData on each member in list order.
  /// </summary>
  public void ClearData()
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.ClearData();
    }
  }

  /// <summary>
  /// True only when the cell exists on every member. If the first member lacks it the method
  /// returns false at once; for example true, false stops at the second member and returns false.
  /// </summary>
  public bool CheckExistence(int A_0, int A_1)
  {
    IList<IWorksheet> innerList = this.InnerList;
    bool flag = innerList[0].CheckExistence(A_0, A_1);
    if (!flag)
      return flag;
    int index = 1;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      if (flag != iworksheet.CheckExistence(A_0, A_1))
        return false;
    }
    return flag;
  }

  public void CreateNamedRanges(string A_0, string A_1, bool A_2)
  {
    throw new NotImplementedException();
  }

  public IXLSRanges GetRangeList() => (IXLSRanges) null;

  public IMarkersDesigner CreateMarkersDesigner() => throw new NotImplementedException();

  /// <summary>
  /// Reads false when the column is hidden on every member and also when members disagree; for
  /// example visible, hidden reads false.
  /// </summary>
  public bool IsColumnVisible(int A_0)
  {
    IList<IWorksheet> innerList = this.InnerList;
    bool flag = innerList[0].IsColumnVisible(A_0);
    int index = 1;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      if (flag != iworksheet.IsColumnVisible(A_0))
        return false;
    }
    return flag;
  }

  /// <summary>
  /// Casts each member to XlsWorksheet and calls ShowColumn, so every member must be an
  /// XlsWorksheet or the cast throws InvalidCastException.
  /// </summary>
  public void SetColumnVisible(int A_0, bool A_1)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
      ((XlsWorksheet) innerList[index]).ShowColumn(A_0, A_1);
  }

  /// <summary>
  /// Sets the same pixel width for the column on each member through its XlsWorksheet overload.
  /// </summary>
  public void SetColumnWidthInPixels(int A_0, int A_1)
  {
    List<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
      ((XlsWorksheet) innerList[index]).SetColumnWidthInPixels(A_0, A_1);
  }

  /// <summary>
  /// Three-argument form of the pixel width setter, forwarded unchanged to each member.
  /// </summary>
  public void SetColumnWidthInPixelsRange(int A_0, int A_1, int A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
      ((XlsWorksheet) innerList[index]).SetColumnWidthInPixels(A_0, A_1, A_2);
  }

  /// <summary>
  /// True only when the row is visible on every member; mixed visibility reads false.
  /// </summary>
  public bool IsRowVisible(int A_0)
  {
    IList<IWorksheet> innerList = this.InnerList;
    bool flag = innerList[0].IsRowVisible(A_0);
    int index = 1;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      if (flag != iworksheet.IsRowVisible(A_0))
        return false;
    }
    return flag;
  }

  /// <summary>
  /// Forwards both arguments to each member's awi, reaching it through an `as` cast to
  /// XlsWorksheet.
  /// </summary>
  public void SetRowVisible(int A_0, bool A_1)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
      (innerList[index] as XlsWorksheet).awi(A_0, A_1);
  }

  /// <summary>
  /// Inserts the row at the same index on each member, so rows stay aligned across the group.
  /// </summary>
  public void InsertRow2(int A_0)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
      ((XlsWorksheet) innerList[index]).InsertRow(A_0);
  }

  /// <summary>
  /// Two-argument InsertRow forwarded to each member with the same values.
  /// </summary>
  public void InsertRowRange(int A_0, int A_1)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
      ((XlsWorksheet) innerList[index]).InsertRow(A_0, A_1);
  }

  /// <summary>
  /// Passes the insert options through unchanged to each member's InsertRow.
  /// </summary>
  public void InsertRowsWithOptions(int A_0, int A_1, InsertOptionsType A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
      ((XlsWorksheet) innerList[index]).InsertRow(A_0, A_1, A_2);
  }

  /// <summary>
  /// Inserts the column at the same index on each member.
  /// </summary>
  public void InsertColumn2(int A_0)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
      ((XlsWorksheet) innerList[index]).InsertColumn(A_0);
  }

  /// <summary>
  /// Two-argument InsertColumn forwarded to each member.
  /// </summary>
  public void InsertColumnRange(int A_0, int A_1)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
      ((XlsWorksheet) innerList[index]).InsertColumn(A_0, A_1);
  }

  /// <summary>
  /// Unlike the other column inserts, this forwards to each member's awn rather than InsertColumn,
  /// with the same three arguments.
  /// </summary>
  public void InsertColumnsWithOptions(int A_0, int A_1, InsertOptionsType A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
      ((XlsWorksheet) innerList[index]).awn(A_0, A_1, A_2);
  }

  /// <summary>
  /// Deletes the same row on each member through the IWorksheet interface.
  /// </summary>
  public void DeleteRow(int A_0)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.DeleteRow(A_0);
    }
  }

  /// <summary>
  /// Two-argument DeleteRow forwarded to each member through an `as` cast to XlsWorksheet.
  /// </summary>
  public void DeleteRowRange(int A_0, int A_1)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
      (innerList[index] as XlsWorksheet).DeleteRow(A_0, A_1);
  }

  /// <summary>
  /// Deletes the same column on each member.
  /// </summary>
  public void DeleteColumn(int A_0)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.DeleteColumn(A_0);
    }
  }

  /// <summary>
  /// Two-argument DeleteColumn forwarded to each member through an XlsWorksheet cast.
  /// </summary>
  public void DeleteColumnRange(int A_0, int A_1)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
      ((XlsWorksheet) innerList[index]).DeleteColumn(A_0, A_1);
  }

  /// <summary>
  /// Every member gets the same data at the same position. The returned count is the one from the
  /// last member, and 0 for an empty group, because each pass overwrites num1.
  /// </summary>
  public int InsertArray(object[] A_0, int A_1, int A_2, bool A_3)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int num1 = 0;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      num1 = iworksheet.InsertArray(A_0, A_1, A_2, A_3);
    }
    return num1;
  }

  /// <summary>
  /// Same last-member-wins result as the object[] form, here for string arrays.
  /// </summary>
  int IWorksheet.InsertArray(string[] A_0, int A_1, int A_2, bool A_3)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int num1 = 0;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      num1 = iworksheet.InsertArray(A_0, A_1, A_2, A_3);
    }
    return num1;
  }

  /// <summary>
  /// Integer array form; the last member's return value is the one passed back.
  /// </summary>
  int IWorksheet.InsertArray(int[] A_0, int A_1, int A_2, bool A_3)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int num1 = 0;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      num1 = iworksheet.InsertArray(A_0, A_1, A_2, A_3);
    }
    return num1;
  }

  /// <summary>
  /// Double array form with the same last-result rule.
  /// </summary>
  int IWorksheet.InsertArray(double[] A_0, int A_1, int A_2, bool A_3)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int num1 = 0;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      num1 = iworksheet.InsertArray(A_0, A_1, A_2, A_3);
    }
    return num1;
  }

  /// <summary>
  /// DateTime array form with the same last-result rule.
  /// </summary>
  int IWorksheet.InsertArray(DateTime[] A_0, int A_1, int A_2, bool A_3)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int num1 = 0;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      num1 = iworksheet.InsertArray(A_0, A_1, A_2, A_3);
    }
    return num1;
  }

  /// <summary>
  /// Two-dimensional form; only the last member's count survives the loop, and an empty group
  /// returns 0.
  /// </summary>
  public int InsertArray(object[,] A_0, int A_1, int A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int num1 = 0;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      num1 = iworksheet.InsertArray(A_0, A_1, A_2);
    }
    return num1;
  }

  /// <summary>
  /// Writes the same DataColumn into each member and returns the last member's result, or 0 when
  /// empty.
  /// </summary>
  public int InsertDataColumn(DataColumn A_0, bool A_1, int A_2, int A_3)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int num1 = 0;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      num1 = iworksheet.InsertDataColumn(A_0, A_1, A_2, A_3);
    }
    return num1;
  }

  /// <summary>
  /// Writes the same table into each member; every member reads the same DataTable instance in
  /// turn.
  /// </summary>
  public int InsertDataTable(DataTable A_0, bool A_1, int A_2, int A_3)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int num1 = 0;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      num1 = iworksheet.InsertDataTable(A_0, A_1, A_2, A_3);
    }
    return num1;
  }

  /// <summary>
  /// Five-argument table form forwarded unchanged; the last member's result is returned.
  /// </summary>
  public int InsertDataTable(DataTable A_0, bool A_1, int A_2, int A_3, bool A_4)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int num1 = 0;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      num1 = iworksheet.InsertDataTable(A_0, A_1, A_2, A_3, A_4);
    }
    return num1;
  }

  /// <summary>
  /// Six-argument table form forwarded unchanged; the last member's result is returned.
  /// </summary>
  public int InsertDataTable(DataTable A_0, bool A_1, int A_2, int A_3, int A_4, int A_5)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int num1 = 0;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      num1 = iworksheet.InsertDataTable(A_0, A_1, A_2, A_3, A_4, A_5);
    }
    return num1;
  }

  /// <summary>
  /// Casts each member to XlsWorksheet to reach the seven-argument InsertDataTable, so
  /// non-XlsWorksheet members would throw InvalidCastException.
  /// </summary>
  public int InsertDataTable(
    DataTable A_0,
    bool A_1,
    int A_2,
    int A_3,
    int A_4,
    int A_5,
    bool A_6)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int num1 = 0;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      num1 = ((XlsWorksheet) iworksheet).InsertDataTable(A_0, A_1, A_2, A_3, A_4, A_5, A_6);
    }
    return num1;
  }

  /// <summary>
  /// Writes the same DataView into each member and returns the last member's result.
  /// </summary>
  public int InsertDataView(DataView A_0, bool A_1, int A_2, int A_3)
  {
    List<IWorksheet> innerList = this.InnerList;
    int num1 = 0;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      num1 = iworksheet.InsertDataView(A_0, A_1, A_2, A_3);
    }
    return num1;
  }

  /// <summary>
  /// Five-argument view form forwarded unchanged to each member.
  /// </summary>
  public int InsertDataView(DataView A_0, bool A_1, int A_2, int A_3, bool A_4)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int num1 = 0;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      num1 = iworksheet.InsertDataView(A_0, A_1, A_2, A_3, A_4);
    }
    return num1;
  }

  /// <summary>
  /// Six-argument view form forwarded unchanged to each member.
  /// </summary>
  public int InsertDataView(DataView A_0, bool A_1, int A_2, int A_3, int A_4, int A_5)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int num1 = 0;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      num1 = iworksheet.InsertDataView(A_0, A_1, A_2, A_3, A_4, A_5);
    }
    return num1;
  }

  /// <summary>
  /// Seven-argument view form called through IWorksheet; the last member's result is returned.
  /// </summary>
  public int InsertDataView(
    DataView A_0,
    bool A_1,
    int A_2,
    int A_3,
    int A_4,
    int A_5,
    bool A_6)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int num1 = 0;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      num1 = iworksheet.InsertDataView(A_0, A_1, A_2, A_3, A_4, A_5, A_6);
    }
    return num1;
  }

  public void RemovePanes() => throw new NotSupportedException();

  public void UnprotectSheet(string A_0) => throw new NotSupportedException();

  public void Protect(string A_0, SheetProtectionType A_1)
  {
    throw new NotSupportedException();
  }

  public void ProtectSheet(string A_0)
  {
    throw new NotSupportedException();
  }

  public IXLSRange UnionRanges(IXLSRange A_0, IXLSRange A_1) => (IXLSRange) null;

  public IXLSRange IntersectRanges(IXLSRange A_0, IXLSRange A_1)
  {
    return (IXLSRange) null;
  }

  /// <summary>
  /// Auto-fits the row on each member separately, so heights can end up different when the contents
  /// differ.
  /// </summary>
  public void AutoFitRow(int A_0)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.AutoFitRow(A_0);
    }
  }

  /// <summary>
  /// Auto-fits the column on each member separately; widths can differ afterwards when the contents
  /// differ.
  /// </summary>
  public void AutoFitColumn(int A_0)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.AutoFitColumn(A_0);
    }
  }

  /// <summary>
  /// Runs the same text replacement on each member.
  /// </summary>
  public void Replace(string A_0, string A_1)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.Replace(A_0, A_1);
    }
  }

  /// <summary>
  /// Runs the replacement with a number on each member.
  /// </summary>
  void IWorksheet.Replace(string A_0, double A_1)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.Replace(A_0, A_1);
    }
  }

  /// <summary>
  /// Runs the replacement with a date on each member.
  /// </summary>
  void IWorksheet.Replace(string A_0, DateTime A_1)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.Replace(A_0, A_1);
    }
  }

  /// <summary>
  /// Forwards the array replacement and its flag to each member.
  /// </summary>
  public void Replace(string A_0, string[] A_1, bool A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.Replace(A_0, A_1, A_2);
    }
  }

  /// <summary>
  /// Integer array replacement forwarded to each member.
  /// </summary>
  void IWorksheet.Replace(string A_0, int[] A_1, bool A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.Replace(A_0, A_1, A_2);
    }
  }

  /// <summary>
  /// Double array replacement forwarded to each member.
  /// </summary>
  void IWorksheet.Replace(string A_0, double[] A_1, bool A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.Replace(A_0, A_1, A_2);
    }
  }

  /// <summary>
  /// Table replacement forwarded to each member with the same DataTable.
  /// </summary>
  void IWorksheet.Replace(string A_0, DataTable A_1, bool A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.Replace(A_0, A_1, A_2);
    }
  }

  /// <summary>
  /// Column replacement forwarded to each member with the same DataColumn.
  /// </summary>
  void IWorksheet.Replace(string A_0, DataColumn A_1, bool A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.Replace(A_0, A_1, A_2);
    }
  }

  /// <summary>
  /// Calls Remove on each member sheet, then clears the group's own list, so afterwards Count is 0.
  /// </summary>
  public void Remove()
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.Remove();
    }
    this.Clear();
  }

  public void MoveWorksheet(int A_0) => throw new NotSupportedException();

  /// <summary>
  /// The conversion uses only the first member, so the group needs at least one sheet.
  /// </summary>
  public int ColumnWidthToPixels(double A_0) => this.List[0].ColumnWidthToPixels(A_0);

  /// <summary>
  /// Pixels are converted back to a width with the first member's rules only.
  /// </summary>
  public double PixelsToColumnWidth(double A_0)
  {
    return this.List[0].PixelsToColumnWidth(A_0);
  }

  /// <summary>
  /// Sets the width on each member through XlsWorksheet.SetColumnWidth.
  /// </summary>
  public void SetColumnWidth2(int A_0, double A_1)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
      ((XlsWorksheet) innerList[index]).SetColumnWidth(A_0, A_1);
  }

  /// <summary>
  /// Goes through InnerSetRowHeight on each XlsWorksheet, not through a public row-height setter.
  /// </summary>
  public void SetRowHeight(int A_0, double A_1)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
      ((XlsWorksheet) innerList[index]).InnerSetRowHeight(A_0, A_1);
  }

  /// <summary>
  /// Sets the height in pixels for the row on each member.
  /// </summary>
  public void SetRowHeightPixels(int A_0, double A_1)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
      ((XlsWorksheet) innerList[index]).SetRowHeightInPixels(A_0, A_1);
  }

  /// <summary>
  /// Three-argument pixel height form forwarded to each member.
  /// </summary>
  public void SetRowHeightInPixelsRange(int A_0, int A_1, double A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
      ((XlsWorksheet) innerList[index]).SetRowHeightInPixels(A_0, A_1, A_2);
  }

  /// <summary>
  /// Returns the first member's pixel width when all members agree, otherwise int.MinValue; for
  /// example 64 and 64 give 64, while 64 and 80 give int.MinValue.
  /// </summary>
  public int GetColumnWidthPixels(int A_0)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int columnWidthPixels = ((XlsWorksheet) innerList[0]).GetColumnWidthPixels(A_0);
    int index = 1;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet worksheet = (IWorksheet) innerList[index];
      if (((XlsWorksheet) worksheet).GetColumnWidthPixels(A_0) != columnWidthPixels)
        return int.MinValue;
    }
    return columnWidthPixels;
  }

  /// <summary>
  /// Width values are compared exactly, so 8.43 and 8.4300001 count as different and the result is
  /// double.NaN. Callers must test with double.IsNaN, because NaN is unequal to itself.
  /// </summary>
  public double GetColumnWidthValue(int A_0)
  {
    IList<IWorksheet> innerList = this.InnerList;
    double columnWidth = ((XlsWorksheet) innerList[0]).GetColumnWidth(A_0);
    int index = 1;
    for (int count = innerList.Count; index < count; ++index)
    {
      XlsWorksheet xlsWorksheet = (XlsWorksheet) innerList[index];
      if (xlsWorksheet.GetColumnWidth(A_0) != columnWidth)
        return double.NaN;
    }
    return columnWidth;
  }

  /// <summary>
  /// Returns the shared row height or double.NaN on any mismatch; for example 15, 15, 20 gives NaN.
  /// </summary>
  public double GetRowHeightValue(int A_0)
  {
    IList<IWorksheet> innerList = this.InnerList;
    double rowHeight = ((XlsWorksheet) innerList[0]).GetRowHeight(A_0);
    int index = 1;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet worksheet = (IWorksheet) innerList[index];
      if (((XlsWorksheet) worksheet).GetRowHeight(A_0) != rowHeight)
        return double.NaN;
    }
    return rowHeight;
  }

  /// <summary>
  /// Returns the shared pixel height or int.MinValue when any member differs.
  /// </summary>
  public int GetRowHeightPixels(int A_0)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int rowHeightPixels = ((XlsWorksheet) innerList[0]).GetRowHeightPixels(A_0);
    int index = 1;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet worksheet = (IWorksheet) innerList[index];
      if (((XlsWorksheet) worksheet).GetRowHeightPixels(A_0) != rowHeightPixels)
        return int.MinValue;
    }
    return rowHeightPixels;
  }

  public IXLSRange FindString(string A_0, FindType A_1)
  {
    throw new NotImplementedException();
  }

  public IXLSRange FindNumber(double A_0, FindType A_1)
  {
    throw new NotImplementedException();
  }

  public IXLSRange FindBoolean(bool A_0) => throw new NotImplementedException();

  public IXLSRange FindDate(DateTime A_0) => throw new NotImplementedException();

  public IXLSRange FindTimeSpan(TimeSpan A_0) => throw new NotImplementedException();

  public IXLSRange[] FindAllText(string A_0, FindType A_1)
  {
    throw new NotImplementedException();
  }

  public IXLSRange[] FindAllNumbers(double A_0, FindType A_1)
  {
    throw new NotImplementedException();
  }

  public IXLSRange[] FindAllBooleans(bool A_0) => throw new NotImplementedException();

  public IXLSRange[] FindAllDates(DateTime A_0) => throw new NotImplementedException();

  public IXLSRange[] FindAllTimeSpans(TimeSpan A_0) => throw new NotImplementedException();

  public void SaveToFile(string A_0, string A_1) => throw new NotSupportedException();

  public void SaveToFileWithEncoding(string A_0, string A_1, Encoding A_2)
  {
    throw new NotSupportedException();
  }

  public void SaveToStream(Stream A_0, string A_1) => throw new NotSupportedException();

  public void SaveToStreamWithEncoding(
    Stream A_0,
    string A_1,
    Encoding A_2)
  {
    throw new NotSupportedException();
  }

  /// <summary>
  /// Applies the style object to the column on each member.
  /// </summary>
  public void SetDefaultColumnStyle(int A_0, IStyle A_1)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.SetDefaultColumnStyle(A_0, A_1);
    }
  }

  /// <summary>
  /// Three-argument form forwarded to each member with the same style object.
  /// </summary>
  public void SetDefaultColumnStyle(int A_0, int A_1, IStyle A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.SetDefaultColumnStyle(A_0, A_1, A_2);
    }
  }

  /// <summary>
  /// Applies the style object to the row on each member.
  /// </summary>
  public void SetDefaultRowStyle(int A_0, IStyle A_1)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.SetDefaultRowStyle(A_0, A_1);
    }
  }

  /// <summary>
  /// Three-argument row style form forwarded to each member.
  /// </summary>
  public void SetDefaultRowStyle(int A_0, int A_1, IStyle A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.SetDefaultRowStyle(A_0, A_1, A_2);
    }
  }

  public IStyle GetDefaultRowStyle(int A_0) => (IStyle) null;

  public IStyle GetDefaultColumnStyle(int A_0) => (IStyle) null;

  public void ProcessRange(IXLSRange A_0)
  {
    throw new NotImplementedException();
  }

  public void ProcessCell(int A_0, int A_1)
  {
    throw new NotImplementedException();
  }

  /// <summary>
  /// Writes the same text to the same cell on every member; SetCaculateValue also reaches the
  /// sheets through this method.
  /// </summary>
  public void SetValue(int A_0, int A_1, string A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.SetValue(A_0, A_1, A_2);
    }
  }

  /// <summary>
  /// Writes the number to the cell on each member.
  /// </summary>
  public void SetNumber(int A_0, int A_1, double A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.SetNumber(A_0, A_1, A_2);
    }
  }

  /// <summary>
  /// Writes the boolean to the cell on each member.
  /// </summary>
  public void SetBoolean(int A_0, int A_1, bool A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.SetBoolean(A_0, A_1, A_2);
    }
  }

  /// <summary>
  /// Writes the string as text to the cell on each member.
  /// </summary>
  public void SetText(int A_0, int A_1, string A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.SetText(A_0, A_1, A_2);
    }
  }

  /// <summary>
  /// Sets the same formula string on each member. Each sheet parses it on its own, so relative
  /// references resolve against that sheet.
  /// </summary>
  public void SetFormula(int A_0, int A_1, string A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.SetFormula(A_0, A_1, A_2);
    }
  }

  /// <summary>
  /// Writes the error string to the cell on each member.
  /// </summary>
  public void SetError(int A_0, int A_1, string A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.SetError(A_0, A_1, A_2);
    }
  }

  /// <summary>
  /// Blanks the cell on each member.
  /// </summary>
  public void SetBlank(int A_0, int A_1)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.SetBlank(A_0, A_1);
    }
  }

  /// <summary>
  /// Forwards the numeric formula result to each member.
  /// </summary>
  public void SetFormulaNumberValue(int A_0, int A_1, double A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.SetFormulaNumberValue(A_0, A_1, A_2);
    }
  }

  /// <summary>
  /// Forwards the error formula result to each member.
  /// </summary>
  public void SetFormulaErrorValue(int A_0, int A_1, string A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.SetFormulaErrorValue(A_0, A_1, A_2);
    }
  }

  /// <summary>
  /// Forwards the boolean formula result to each member.
  /// </summary>
  public void SetFormulaBoolValue(int A_0, int A_1, bool A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.SetFormulaBoolValue(A_0, A_1, A_2);
    }
  }

  /// <summary>
  /// Forwards the string formula result to each member.
  /// </summary>
  public void SetFormulaStringValue(int A_0, int A_1, string A_2)
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      iworksheet.SetFormulaStringValue(A_0, A_1, A_2);
    }
  }

  public string GetText(int A_0, int A_1) => throw new NotSupportedException();

  public double GetNumber(int A_0, int A_1) => throw new NotSupportedException();

  public string GetFormula(int A_0, int A_1, bool A_2) => throw new NotSupportedException();

  public string GetError(int A_0, int A_1) => throw new NotSupportedException();

  public bool GetBoolean(int A_0, int A_1) => throw new NotSupportedException();

  public string GetFormulaStringValue(int A_0, int A_1) => throw new NotSupportedException();

  public double GetFormulaNumberValue(int A_0, int A_1) => throw new NotSupportedException();

  public string GetFormulaErrorValue(int A_0, int A_1) => throw new NotSupportedException();

  public bool GetFormulaBoolValue(int A_0, int A_1) => throw new NotSupportedException();

  /// <summary>
  /// True only when every member has IsFreezePanes set; for an empty group the loop never runs and
  /// the result is true.
  /// </summary>
  public bool HasFrozenPanes()
  {
    IList<IWorksheet> innerList = this.InnerList;
    int index = 0;
    for (int count = innerList.Count; index < count; ++index)
    {
      IWorksheet iworksheet = innerList[index];
      if (!((XlsWorksheet) iworksheet).IsFreezePanes)
        return false;
    }
    return true;
  }

  public IXLSRange GetSelectedRange() => throw new NotImplementedException(CellsColor.b("甦全⼂൅ᩆ峈䩊嵌洎㩐", 15));

  public Image SaveToImage(int A_0, int A_1, int A_2, int A_3) => throw new NotSupportedException();

  public Image SaveToImage(
    Stream A_0,
    int A_1,
    int A_2,
    int A_3,
    int A_4,
    ImageType A_5)
  {
    throw new NotSupportedException();
  }

  Image IWorksheet.SaveToImage(
    Stream A_0,
    int A_1,
    int A_2,
    int A_3,
    int A_4,
    EmfType A_5)
  {
    throw new NotImplementedException();
  }

  public Image SaveToImage(
    Stream A_0,
    int A_1,
    int A_2,
    int A_3,
    int A_4,
    ImageType A_5,
    EmfType A_6)
  {
    throw new NotImplementedException();
  }

  /// <summary>
  /// When the tab colours differ the getter returns ExcelColors.Black, so a mixed group reads the
  /// same as an all-black one.
  /// </summary>
  ExcelColors ITabSheet.TabKnownColor
  {
    get
    {
      IList<IWorksheet> innerList = this.InnerList;
      ExcelColors tabKnownColor = innerList[0].TabKnownColor;
      int index = 1;
      for (int count = innerList.Count; index < count; ++index)
      {
        IWorksheet iworksheet = innerList[index];
        if (tabKnownColor != iworksheet.TabKnownColor)
          return ExcelColors.Black;
      }
      return tabKnownColor;
    }
    // Applies the known tab colour to each member.
    set
    {
      IList<IWorksheet> innerList = this.InnerList;
      int index = 0;
      for (int count = innerList.Count; index < count; ++index)
      {
        IWorksheet iworksheet = innerList[index];
        iworksheet.TabKnownColor = value;
      }
    }
  }

  /// <summary>
  /// Returns ColorConstants.abkl when members' tab colours differ. Color equality compares the
  /// stored value and name state, so two colours with the same ARGB can still count as different.
  /// </summary>
  Color ITabSheet.TabColor
  {
    get
    {
      IList<IWorksheet> innerList = this.InnerList;
      Color tabColor = innerList[0].TabColor;
      int index = 1;
      for (int count = innerList.Count; index < count; ++index)
      {
        IWorksheet iworksheet = innerList[index];
        if (tabColor != iworksheet.TabColor)
          return ColorConstants.abkl;
      }
      return tabColor;
    }
    set
    {
    }
  }

  public IChartShapes GetChartShapes() => throw new NotSupportedException();

  IPictures ITabSheet.Pictures => throw new NotSupportedException();

  public IShapes GetShapes() => throw new NotSupportedException();

  public void Select()
  {
  }

  public void Unselect()
  {
  }

  /// <summary>
  /// Reads true only when every member is right-to-left; mixed direction reads false.
  /// </summary>
  bool ITabSheet.IsRightToLeft
  {
    get
    {
      IList<IWorksheet> innerList = this.InnerList;
      bool rightToLeft = innerList[0].IsRightToLeft;
      int index = 1;
      for (int count = innerList.Count; index < count; ++index)
      {
        IWorksheet iworksheet = innerList[index];
        if (rightToLeft != iworksheet.IsRightToLeft)
          return false;
      }
      return rightToLeft;
    }
    // Applies the text direction to each member.
    set
    {
      IList<IWorksheet> innerList = this.InnerList;
      int index = 0;
      for (int count = innerList.Count; index < count; ++index)
      {
        IWorksheet iworksheet = innerList[index];
        iworksheet.IsRightToLeft = value;
      }
    }
  }

  bool ITabSheet.IsSelected => true;

  ITextBoxes ITabSheet.TextBoxes => throw new NotSupportedException();

  ICheckBoxes ITabSheet.CheckBoxes => throw new NotSupportedException();

  IRadioButtons ITabSheet.RadioButtons => throw new NotSupportedException();

  IComboBoxes ITabSheet.ComboBoxes => throw new NotSupportedException();

  /// <summary>
  /// Selects the inserted sheet's tab and passes the new member count, narrowed to ushort, to the
  /// workbook's WindowOne. Only when it is the first member is that sheet's RealIndex also passed
  /// on.
  /// </summary>
  private void OnSheetInserted(object A_0, CollectionChangeEventArgs<IWorksheet> A_1)
  {
    XlsWorksheetBase xlsWorksheetBase = (XlsWorksheetBase) A_1.Value;
    xlsWorksheetBase.SelectTab();
    this.workbook.WindowOne.anta((ushort) this.Count);
    if (this.Count != 1)
      return;
    this.workbook.WindowOne.ansx((ushort) xlsWorksheetBase.RealIndex);
  }

  /// <summary>
  /// Throws while exactly one member remains, so the last sheet cannot leave through this handler.
  /// Otherwise the leaving sheet is unselected before removal.
  /// </summary>
  private void OnSheetRemoving(object A_0, CollectionChangeEventArgs<IWorksheet> A_1)
  {
    if (this.Count == 1)
      throw new ApplicationException(CellsColor.b("嫦桜染", 9));
    ITabSheet iTabSheet = A_1.Value;
    iTabSheet.Unselect();
  }

  /// <summary>
  /// Calls Unselect(false) on each member, then sets the window counter to 0 to match. The members
  /// stay in the list.
  /// </summary>
  private void UnselectAll()
  {
    for (int index = 0; index < this.Count; ++index)
    {
      XlsWorksheetBase xlsWorksheetBase = (XlsWorksheetBase) this.List[index];
      xlsWorksheetBase.Unselect(false);
    }
    this.workbook.WindowOne.anta((ushort) 0);
  }

  internal bool? GetRangeState(RangeCollection2 A_0) => throw new Exception(CellsColor.b("ꨘ娚掜欞ꬠ岢掤Ꮦ洨", 0));

  internal void SetRangeState(RangeCollection2 A_0, bool? A_1)
  {
    throw new Exception(CellsColor.b("ꨕ娙揗欚ꬑ岨掣Ꭽ洯挱汳", 2));
  }
}
