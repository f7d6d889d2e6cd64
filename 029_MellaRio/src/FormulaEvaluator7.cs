/*
 * Evaluates parsed formula trees against a workbook's sheets and caches what it reads along the
 * way. ResolveValue is the entry point: it first handles cells that belong to an array formula,
 * then dispatches on the node kind and, for default nodes, on the first payload byte to
 * per-operator evaluators that call back into ResolveValue for their children. Range reads go
 * through FindCell, which clamps the bounds, and then BuildRange, which keeps a short list of
 * recently built CachedRange grids. Per-sheet sizes and per-column row lookups are memoised in
 * columnCounts and valueCache; Reset clears most of this state, though valueCache is left
 * untouched.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
internal partial class FormulaEvaluator7 {
  // Variables
  internal Random RandomSource = null;
  internal PrintOrientation CalcSettings;
  internal bool HasChanges = false;
  private bool KeepCache = false;
  /// <summary>
  /// Recently built CachedRange entries, searched in order by BuildRange and capped at 20 by
  /// dropping the oldest entry first.
  /// </summary>
  private ArrayList pendingItems = null;
  private Hashtable cachedResults;
  /// <summary>
  /// Maps a string built from sheet index and column to the row Id that GetCellValue found, or to
  /// -1 when no row has content there.
  /// </summary>
  private Hashtable valueCache;
  private ArrayList pendingStack;
  /// <summary>
  /// Per-sheet clamped TotalSize values, indexed by sheet; null until GetCachedSpan first builds
  /// it.
  /// </summary>
  private int[] columnCounts;
  private CustomFunctionHandler currentFilter = null;
  private int cachedCount;
  internal Workbook2 Context = null;
  private bool IsRecalculating = false;
  private Hashtable entryMap;
  private ArrayList EntryList;
  private int byteCount;

  internal FormulaEvaluator7(Workbook2 workbook) {
    this.Context = workbook;
    this.pendingItems = new ArrayList();
    this.cachedResults = new Hashtable();
    this.valueCache = new Hashtable();
    this.pendingStack = new ArrayList();
    this.byteCount = workbook.Document().xjj();
    this.RandomSource = new Random();
  }

  /// <summary>
  /// Only stores the two settings; it reads nothing else and clears no cache.
  /// </summary>
  internal void Configure(bool keepCache, CustomFunctionHandler filter) {
    this.currentFilter = filter;
    this.KeepCache = keepCache;
  }

  /// <summary>
  /// Clears the range list, the result cache, the filter and the per-sheet sizes so they are
  /// rebuilt on next use; valueCache is kept.
  /// </summary>
  internal void Reset() {
    this.pendingItems.Clear();
    this.cachedResults.Clear();
    this.currentFilter = null;
    if (this.entryMap != null) {
      this.entryMap.Clear();
    }
    this.cachedCount = 0;
    this.columnCounts = null;
  }

  /// <summary>
  /// Returns the sheet's TotalSize, with negative sizes read as 0. The array is rebuilt whenever it
  /// is null or the sheet count has changed, so adding or removing a sheet refreshes every entry.
  /// Sheets resized without a count change keep their old value until Reset.
  /// </summary>
  internal int GetCachedSpan(int sheetIndex) {
    int index;
    int count;
    count = this.Context.Sheets().Count;
    if ((this.columnCounts == null) || (count != this.columnCounts.Length)) {
      this.columnCounts = new int[count];
      for (index = 0; (index < count); index++) {
        this.columnCounts[index] = this.Context.Sheets().rgm(index).Context().TotalSize;
        if ((this.columnCounts[index] < 0)) {
          this.columnCounts[index] = 0;
        }
      }
    }
    return this.columnCounts[sheetIndex];
  }

  /// <summary>
  /// Finds the highest row Id whose track has a non-empty value or a record at or after the given
  /// column. Rows are scanned from the last block down to the first, so the first match is the
  /// highest Id. An empty sheet returns 0 without touching the cache.
  /// </summary>
  internal int GetCellValue(int sheetIndex, int column) {
    string key;
    CellRunList runs;
    int index;
    Track track;
    Cell cell;
    if (this.GetCachedSpan(sheetIndex) == 0) {
      return 0;
    }
    key = sheetIndex + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 7) + column;
    if ((this.valueCache[key] != null)) {
      return (int)this.valueCache[key];
    }
    runs = this.Context.Sheets().rgm(sheetIndex).Context().Cells();
    index = runs.Count-1;
    while ((index >= 0)) {
      track = runs.GetBlock(index);
      cell = track.FindEventAtOrAfter(column);
      if ((cell != null)) {
        // A cell counts as content if it is a record or is not an empty string; an empty-string
        // cell is skipped, and the scan moves on to the next lower row.
        if (cell.IsRecord() || !cell.IsEmptyString()) {
          this.valueCache[key] = track.Id();
          return track.Id();
        }
      }
      index--;
    }
    // The miss is cached too, so later lookups of the same sheet and column return -1 without
    // scanning.
    this.valueCache[key] = -1;
    return -1;
  }

  /// <summary>
  /// Reads one slot of a row grid and, if it still holds a Cell, replaces the slot with the
  /// resolved value so the cell is evaluated at most once.
  /// </summary>
  private object ResolveNested(object[][] rows, int row, int column) {
    object value;
    object[] cells;
    value = rows[row];
    cells = (object[])(value);
    value = cells[column];
    if (((value != null) && (value is Cell))) {
      value = this.GetCellValue((Cell)value);
      cells[column] = value;
    }
    return value;
  }

  /// <summary>
  /// Normalises an anchor's rectangle before BuildRange. The X pair is swapped if reversed, then
  /// capped at the cached span or the allocator offset, and the Y pair is capped at StoredWidth.
  /// Each last value is kept at least equal to its first, so the result is never empty. Example: X
  /// 10..3 with limit 5 becomes 3..5.
  /// </summary>
  internal CachedRange FindCell(CellAnchor anchor, bool createIfMissing, bool reuse, bool useCachedSpan, bool resolveCells) {
    int sheetIndex;
    Allocator allocator;
    int firstX;
    int firstY;
    int lastX;
    int lastY;
    int limit;
    int swap;
    sheetIndex = anchor.SheetIndex;
    allocator = this.Context.Sheets().rgm(sheetIndex).Context();
    firstX = anchor.Range.FirstX;
    firstY = anchor.Range.FirstY;
    lastX = anchor.Range.LastX;
    lastY = anchor.Range.LastY;
    if ((firstX > lastX)) {
      swap = firstX;
      firstX = lastX;
      lastX = swap;
    }
    if ((useCachedSpan == true)) {
      limit = this.GetCachedSpan(sheetIndex);
    }
    else {
      limit = allocator.GetOffset(0);
    }
    if ((lastX > limit)) {
      lastX = limit;
    }
    if ((lastX < firstX)) {
      lastX = firstX;
    }
    if ((lastY > allocator.StoredWidth)) {
      lastY = allocator.StoredWidth;
    }
    if ((lastY < firstY)) {
      lastY = firstY;
    }
    return this.BuildRange(sheetIndex, firstX, firstY, lastX, lastY, createIfMissing, reuse, resolveCells);
  }

  /// <summary>
  /// Returns a cached or newly built grid for the five coordinates. A match in pendingItems forces
  /// reuse, so found entries always come back filled. Without a match, a new entry is added only
  /// when createIfMissing is set. When reuse is false the bare entry is returned with no values.
  /// </summary>
  internal CachedRange BuildRange(int sheetIndex, int firstRow, int firstColumn, int lastRow, int lastColumn, bool createIfMissing, bool reuse, bool resolveCells) {
    object[][] rows;
    object[] cells;
    int rowIndex;
    int cellIndex;
    int rowCount;
    int columnCount;
    object[][] values;
    Worksheet2 sheet;
    CellRunList runs;
    int blockIndex;
    int rowId;
    int rowOffset;
    int columnOffset;
    Track track;
    Cell cell;
    CachedRange range = null;
    bool found = false;
    for (int index = 0; (index < this.pendingItems.Count); index++) {
      range = (CachedRange)this.pendingItems[index];
      // Matches on the five stored fields in the same positional order used when an entry is
      // created below.
      if ((((((range.FirstRow == sheetIndex) && (range.FirstColumn == firstRow)) && (range.LastRow == firstColumn)) && (range.LastColumn == lastRow)) && (range.Depth == lastColumn))) {
        found = true;
        reuse = true;
        break;
      }
    }
    if (found) {
      // A hidden entry has its grid dropped so the code below builds it again.
      if ((range.IsHidden == true)) {
        range.Tag = null;
      }
    }
    else {
      range = null;
      if ((createIfMissing == true)) {
        range = new CachedRange();
        range.FirstRow = sheetIndex;
        range.FirstColumn = firstRow;
        range.LastRow = firstColumn;
        range.LastColumn = lastRow;
        range.Depth = lastColumn;
        if ((this.pendingItems.Count >= 20)) {
          this.pendingItems.RemoveAt(0);
        }
        this.pendingItems.Add(range);
      }
    }
    if ((reuse == false)) {
      return range;
    }
    if (range.Tag != null) {
      // IsLocked marks a grid whose cells were already resolved, so this pass over the cached grid
      // runs at most once per entry.
      if (resolveCells && !range.IsLocked) {
        range.IsLocked = true;
        rows = (object[][])(range.Tag);
        for (rowIndex = 0; (rowIndex < rows.Length); rowIndex++) {
          cells = rows[rowIndex];
          if ((cells == null)) {
            continue;
          }
          for (cellIndex = 0; (cellIndex < cells.Length); cellIndex++) {
            if ((cells[cellIndex] != null) && (cells[cellIndex] is Cell)) {
              cells[cellIndex] = this.GetCellValue((Cell)cells[cellIndex]);
            }
          }
        }
      }
      return range;
    }
    // Grid size comes from the requested bounds before clamping. For rows 2..5, rowCount is 4, and
    // a track with Id 3 lands in values[1]. Only values[0] and rows that have a track get an
    // array; all other rows stay null, which is why readers check each row for null.
    range.IsLocked = resolveCells;
    rowCount = lastRow - firstRow + 1;
    columnCount = lastColumn - firstColumn + 1;
    values = new object[rowCount][];
    values[0] = new object[columnCount];
    sheet = this.Context.Sheets().rgm(sheetIndex);
    runs = sheet.Context().Cells();
    // The clamp limits only which tracks are read; the grid keeps its requested size, so slots
    // beyond the sheet stay null.
    if ((lastRow > this.GetCachedSpan(sheetIndex))) {
      lastRow = this.GetCachedSpan(sheetIndex);
    }
    if ((lastColumn > sheet.Context().ResolveWidth(0))) {
      lastColumn = sheet.Context().ResolveWidth(0);
    }
    blockIndex = runs.FindRowIndex(firstRow, lastRow);
    if ((blockIndex != -1)) {
      for (; (blockIndex < runs.Count); blockIndex++) {
        track = runs.GetBlock(blockIndex);
        rowId = track.Id();
        if ((rowId > lastRow)) {
          break;
        }
        rowOffset = rowId - firstRow;
        values[rowOffset] = new object[columnCount];
        for (columnOffset = 0; (columnOffset < columnCount); columnOffset++) {
          cell = track.FindEventAtOrAfter(firstColumn + columnOffset);
          if ((cell == null)) {
            continue;
          }
          // In resolve mode every found cell is stored as a value. A locked record marks the entry
          // hidden, so the next lookup rebuilds it.
          if ((resolveCells == true)) {
            values[rowOffset][columnOffset] = this.GetCellValue(cell);
            if (cell.IsRecord() && cell.Locked) {
              range.IsHidden = true;
            }
          }
          else if (cell.IsRecord() && (cell.Mode() != 2)) {
            values[rowOffset][columnOffset] = cell;
          }
          else {
            values[rowOffset][columnOffset] = cell.ConvertValue();
          }
        }
      }
    }
    range.Tag = values;
    return range;
  }

  /// <summary>
  /// For a cell in an array formula, raw bytes 5 to 8 give the anchor row and a 14-bit value at
  /// byte 9 gives the anchor column. When the cell is not the anchor, the result depends on the
  /// anchor's mode. Mode 0 parses and evaluates the anchor's formula, fills the array, then returns
  /// this cell's own converted value. Mode 1 yields a circular error and mode 2 returns the stored
  /// value. Any other mode, or a mode 0 formula that fails to parse, goes on to evaluate node.
  /// </summary>
  internal object ResolveValue(DocumentNode node, Cell cell) {
    bool isArray;
    int row;
    int column;
    Cell source;
    DocumentNode formula;
    byte mode;
    object value;
    byte[] data;
    isArray = false;
    if ((cell != null)) {
      isArray = cell.IsArray();
    }
    if ((isArray == true)) {
      data = cell.RawData();
      row = BitConverter.ToInt32(data, 5);
      column = ReferenceCodec.ReadUInt14(data, 9);
      if ((row != cell.Row()) || (column != cell.Column())) {
        source = cell.Context().GetCellFlagged(row, column, false);
        mode = source.Mode();
        switch (mode) {
          case 0 : {
            formula = this.Context.Sheets().rhn().ParseCellFormula(source);
            if ((formula != null)) {
              value = this.ResolveValue(formula, source);
              CellFormulaCodec.FillRangeValues(value, source);
              return cell.ConvertValue();
            }
            break;
          }
          case 1 : {
            return ErrorValue2.Circular;
          }
          case 2 : {
            return cell.ConvertValue();
          }
        }
      }
    }
    if ((node == null)) {
      return null;
    }
    // String and BoolValue nodes share Evaluate; any other kind yields null.
    switch (node.Kind()) {
      case OperandKind2.DoubleNumber : {
        return this.EvaluateToken(node, cell);
      }
      case OperandKind2.Default : {
        return this.DispatchByType(node, cell);
      }
      case OperandKind2.String : {
        return this.Evaluate(node, cell);
      }
      case OperandKind2.BoolValue : {
        return this.Evaluate(node, cell);
      }
    }
    return null;
  }

  /// <summary>
  /// The first payload byte picks the evaluator, with several codes sharing one; a code not listed
  /// returns null.
  /// </summary>
  private object DispatchByType(DocumentNode node, Cell cell) {
    byte code;
    code = node.Payload()[0];
    switch (code) {
      case 3 :
      case 18 : {
        return this.EvaluateRangeArgs(node, cell);
      }
      case 4 :
      case 19 : {
        return this.EvaluateNode(node, cell);
      }
      case 5 : {
        return this.EvaluateMultiply(node, cell);
      }
      case 6 : {
        return this.EvaluateBinaryOperation(node, cell);
      }
      case 7 : {
        return this.AddOperands(node, cell);
      }
      case 8 : {
        return this.ConcatenateOperands(node, cell);
      }
      case 9 :
      case 10 :
      case 11 :
      case 12 :
      case 13 :
      case 14 : {
        return this.EvaluateArray(node, cell);
      }
      case 15 : {
        return this.ResolveReference(node, cell);
      }
      case 16 : {
        return this.ResolveArray(node, cell);
      }
      case 17 : {
        return this.EvaluateComparison(node, cell);
      }
      case 20 : {
        return this.ResolveDouble(node, cell);
      }
      case 21 : {
        return this.ResolveFirstArg(node, cell);
      }
      case 36 :
      case 68 :
      case 100 : {
        return this.EvaluateToken(node, cell);
      }
    }
    return null;
  }

  private object ResolveFirstArg(DocumentNode node, Cell cell) {
    DocumentNode operand;
    operand = (DocumentNode)node.Children()[0];
    return this.ResolveValue(operand, cell);
  }

  /// <summary>
  /// Evaluates the single operand and parses it as numeric text using a document setting. Null
  /// becomes 0 and a double is divided by 100, so 50 gives 0.5; any other result is a value error.
  /// Operands of BoolValue or other kinds are not evaluated, so null is passed to the parser.
  /// </summary>
  private object ResolveDouble(DocumentNode node, Cell cell) {
    object value;
    DocumentNode operand;
    operand = (DocumentNode)node.Children()[0];
    switch (operand.Kind()) {
      case OperandKind2.DoubleNumber : {
        value = this.EvaluateToken(operand, cell);
        break;
      }
      case OperandKind2.Default : {
        value = this.DispatchByType(operand, cell);
        break;
      }
      case OperandKind2.String : {
        value = this.Evaluate(operand, cell);
        break;
      }
      default : {
        value = null;
        break;
      }
    }
    value = FormulaHelper.ParseNumericText(value, this.Context.Document().xip());
    if ((value == null)) {
      return 0d;
    }
    if ((System.Type.GetTypeCode(value.GetType()) == TypeCode.Double)) {
      return (double)value / 100d;
    }
    return ErrorValue2.Value;
  }

  /// <summary>
  /// Each side is checked for an error before the next is evaluated, so a left error wins. Both
  /// values are then flattened, left first, into a single row.
  /// </summary>
  private object ResolveArray(DocumentNode node, Cell cell) {
    object first;
    object second;
    DocumentNode left;
    DocumentNode right;
    ArrayList items;
    object[][] result;
    int index;
    left = (DocumentNode)node.Children()[0];
    right = (DocumentNode)node.Children()[1];
    first = this.ResolveValue(left, cell);
    if ((first is ErrorValue2)) {
      return first;
    }
    second = this.ResolveValue(right, cell);
    if ((second is ErrorValue2)) {
      return second;
    }
    items = new ArrayList();
    FormulaHelper.FlattenValues(items, first);
    FormulaHelper.FlattenValues(items, second);
    result = new object[1][];
    result[0] = new object[items.Count];
    for (index = 0; (index < items.Count); index++) {
      result[0][index] = items[index];
    }
    return result;
  }

  /// <summary>
  /// Intersects two references. If either side is not a CellAnchor the result is null, different
  /// sheets give a value error, and no overlap gives a null error.
  /// </summary>
  private object ResolveReference(DocumentNode node, Cell cell) {
    object first;
    object second;
    CellAnchor left;
    CellAnchor right;
    DocumentNode leftNode;
    DocumentNode rightNode;
    object intersection;
    RangeBounds bounds;
    leftNode = (DocumentNode)node.Children()[0];
    rightNode = (DocumentNode)node.Children()[1];
    first = this.ResolveValue(leftNode, cell);
    if ((first is ErrorValue2)) {
      return first;
    }
    second = this.ResolveValue(rightNode, cell);
    if ((second is ErrorValue2)) {
      return second;
    }
    if (!(first is CellAnchor) || !(second is CellAnchor)) {
      return null;
    }
    left = (CellAnchor)first;
    right = (CellAnchor)second;
    if ((left.SheetIndex != right.SheetIndex)) {
      return ErrorValue2.Value;
    }
    intersection = RangeUtilities.IntersectRanges(left.Range, right.Range);
    if ((intersection == null)) {
      return ErrorValue2.Null;
    }
    // A node that has a parent and this name gets 1 instead of the grid.
    if ((node.Parent() != null) && (node.Name() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 7))) {
      return 1d;
    }
    bounds = (RangeBounds)intersection;
    // The grid is built over the intersected bounds, passed in the order FirstX, LastX, FirstY,
    // LastY.
    return this.BuildValueGridWithFlag(node, this.Context.Sheets().rgm(left.SheetIndex), cell, bounds.FirstX, bounds.LastX, bounds.FirstY, bounds.LastY, false);
  }
}
