/*
 * Keeps one worksheet's storage: a cell store, several entry lists and range collections, plus
 * zoom and scale state, all built by Initialize when the constructor runs. Callers reach cells by
 * row and column numbers or by A1-style address strings, which are parsed into CellRange6 objects
 * and checked against grid limits. RefreshLayout trims every collection to 256 columns and 65536
 * rows and rewrites record cells inside the owner's regions, while RemoveMatches collapses
 * overlapping ranges in the range table. Scale setters all end in MarkZoomChanged, which raises
 * the deferred flag and pushes the value into aech.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Allocator : IEnumerable
{
    #region Declarations
    /// <summary>
    /// Initialize sets this to 255.0 or to 264.0, depending on Context().rii(). Zoom returns it,
    /// and RowHeight2 divides it by 20.
    /// </summary>
    internal double RowHeight;
    private bool isDirty;
    private EntryList8 SharedFormatTable;
    private RangeCollection2 NameTable;
    private CellRangeCollection FormulaTable;
    private EntryTable2 sheetHost;
    private CellRunList aeca;
    private Worksheet2 owner;
    private PageSetup2 ChartStore;
    private RangeCollection MergeRanges;
    /// <summary>
    /// Only MarkZoomChanged sets this, and nothing in this class clears it. IsDeferred exposes it.
    /// </summary>
    private bool deferred;
    /// <summary>
    /// Bit 0 makes RowHeight2 return the plain RowHeight / 20 instead of a pixel-rounded height.
    /// </summary>
    private byte flags;
    private EntryList3 aech;
    private byte ScrollRowIndex;
    private byte ScrollColumnIndex;
    private TokenCollection ranges;
    /// <summary>
    /// Starts at -1. RefreshLayout clamps any value of 256 or more down to 255.
    /// </summary>
    private short cursorIndex = -1;
    #endregion

    /// <summary>
    /// Gets the number of cells held by the table.
    /// </summary>
    public int CellCount
    {
        get { return aeca.CellTotal; }
    }

    /// <summary>
    /// Walks the cell store through NestedGroupEnumerator. GetRowEnumerator walks the same store
    /// through IndexedEnumerator instead.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return new NestedGroupEnumerator(aeca);
    }

    public IEnumerator GetRowEnumerator()
    {
        return new IndexedEnumerator(aeca);
    }

    internal double Zoom
    {
        get { return RowHeight; }
    }

    internal int ZoomRounded
    {
        // The ushort cast drops any fraction, so 264.0 gives 264.
        get { return (ushort)RowHeight; }
    }

    internal EntryList8 Rows()
    {
        return SharedFormatTable;
    }

    internal RangeCollection2 Items
    {
        get { return NameTable; }
    }

    internal EntryTable2 Host
    {
        get { return sheetHost; }
    }

    public CellRunList Cells()
    {
        return aeca;
    }

    #region constructors

    /// <summary>
    /// Owner and host are stored before Initialize runs, because Initialize passes owner to
    /// RangeCollection, PageSetup2 and EntryList3.
    /// </summary>
    internal Allocator(EntryTable2 host, Worksheet2 sheet)
    {
        owner = sheet;
        sheetHost = host;
        Initialize();
    }

    #endregion

    internal Worksheet2 Document()
    {
        return owner;
    }

    private void Initialize()
    {
        // Changes are discarded before any collection is rebuilt.
        Context().rgl().DiscardChanges();
        ranges = new TokenCollection();
        SharedFormatTable = new EntryList8();
        NameTable = new RangeCollection2();
        FormulaTable = new CellRangeCollection();

        // correctCharCount is the next multiple of 8 strictly above charCount. For example, with
        // rif() = 7 and rig() = 3, charCount = 59 and correctCharCount = 64, so standardWidth = 8
        // + 5/7 ≈ 8.714. If charCount is already a multiple such as 56, the result is 64, which
        // adds a full 8/rif().
        int charCount = Context().rif() * 8 + Context().rig();
        int correctCharCount = (charCount / 8 + 1) * 8;
        double standardWidth = 8.0 + (correctCharCount - charCount) * 1.0 / Context().rif();
        RowHeight = 255.0;
        isDirty = false;

        // Any value of rii() other than 96 replaces the 255.0 default with 264.0.
        if (Context().rii() != 96)
        {
            RowHeight = 264.0;
        }

        // The cell store is built after RowHeight is final, because it receives that height
        // together with this instance and the value 16.
        aeca = new CellRunList(this, RowHeight, 16);
        MergeRanges = new RangeCollection(owner);
        ChartStore = new PageSetup2(owner);
        aech = new EntryList3(owner, standardWidth);
    }

    internal PageSetup2 Comments()
    {
        return ChartStore;
    }

    internal RangeCollection Styles
    {
        get { return MergeRanges; }
    }

    internal ArrayList GetNodes()
    {
        return FormulaTable.ToArrayList();
    }

    /// <summary>
    /// Merges overlapping ranges and drops duplicates.
    /// </summary>
    internal void RemoveMatches()
    {
        // Null or empty tables return at once. A single entry would leave the loop below idle
        // anyway.
        if (FormulaTable == null || FormulaTable.Count < 1)
            return;

        // Each range i is compared against every later range, scanning from the end. An
        // overlapping range is dropped outright when rgl().adcb() is true or the bounds are
        // identical. Otherwise it is folded into current by union. For example, with A1:B2, C3:D4,
        // B2:C3: B2:C3 is merged into A1:C3, the scan restarts, and then C3:D4 merges to give
        // A1:D4.
        for (int i = 0; i < FormulaTable.Count - 1; i++)
        {
            RangeBounds current = FormulaTable[i];
            for (int j = FormulaTable.Count - 1; j > i; j--)
            {
                RangeBounds other = FormulaTable[j];
                if (RangeUtilities.IntersectRanges(current, other) == null)
                    continue;

                if (Context().rgl().adcb() || RangeUtilities.SameBounds(current, other))
                {
                    FormulaTable.RemoveAt(j);
                }
                else
                {
                    current = RangeUtilities.UnionBounds(current, other);
                    FormulaTable.RemoveAt(j);
                    // Setting j to Count makes the next decrement start again at the new last
                    // index. Ranges already passed are then rechecked against the enlarged bounds.
                    j = FormulaTable.Count;
                }
            }
            // The merged bounds are written into slot i only after every later range has been
            // absorbed or removed.
            FormulaTable.SetAt(i, current);
        }
    }

    /// <summary>
    /// Trims stored data to the limits of 256 columns and 65536 rows.
    /// </summary>
    internal void RefreshLayout()
    {
        Context().rgl().aday();

        // Scanning from the end removes entries whose code exceeds 255, and stops at the first
        // entry at or below 255. Only a trailing run is removed.
        for (int i = aech.Count - 1; i >= 0; i--)
        {
            AttributeValue entry = aech.ReadEntry(i);
            if (entry.GetCode() <= 255)
                break;
            aech.RemoveAt(i);
        }

        aeca.TrimTail();

        if (cursorIndex >= 256)
            cursorIndex = 255;

        if (FormulaTable != null)
            FormulaTable.ClampToLimits();

        if (SharedFormatTable != null && SharedFormatTable.Count > 0)
        {
            // The reverse loop lets RemoveEntry shift only entries that have already been visited.
            for (int i = SharedFormatTable.Count - 1; i >= 0; i--)
            {
                ColorAdjustment adjustment = SharedFormatTable[i];
                // An entry is dropped when BaseValue passes 65535 or Offset passes 255. Otherwise
                // only Maximum is clamped to 255.
                if (adjustment.BaseValue > 65535 || adjustment.Offset > 255)
                    SharedFormatTable.RemoveEntry(i);
                else if (adjustment.Maximum > 255)
                    adjustment.Maximum = 255;
            }
        }

        if (NameTable != null && NameTable.Count > 0)
        {
            for (int i = NameTable.Count - 1; i >= 0; i--)
            {
                ColumnRange range = NameTable[i];
                // A range is removed when its start passes 255 or its end passes 65535. A
                // surviving range keeps its place, with its extent capped at 65535.
                if (range.GetStart() > 255 || range.GetEnd() > 65535)
                    NameTable.RemoveRangeAt(i);
                else if (range.GetExtent() > 65535)
                    range.SetExtent(65535);
            }
        }

        if (MergeRanges != null && MergeRanges.Count > 0)
        {
            for (int i = MergeRanges.Count - 1; i >= 0; i--)
            {
                RangeBounds bounds = MergeRanges.aqyr(i).Position();
                // X is checked against the 65535 limit and Y against the 255 limit. A range whose
                // first corner is out of bounds is deleted, while a range with only its last
                // corner out is clamped.
                if (bounds.FirstX > 65535 || bounds.FirstY > 255)
                {
                    MergeRanges.DeleteRange(i);
                    continue;
                }

                bool changed = false;
                if (bounds.LastX > 65535)
                {
                    bounds.LastX = 65535;
                    changed = true;
                }
                if (bounds.LastY > 255)
                {
                    bounds.LastY = 255;
                    changed = true;
                }
                // Bounds are written back through Position only when a field was clamped.
                if (changed)
                    MergeRanges.aqyr(i).Position(bounds);
            }
        }

        if (owner.jwh().Count == 0)
            return;

        RecordList8 regions = owner.jwh();
        for (int o = 0; o < regions.Count; o++)
        {
            SheetRegion region = regions.rpb(o);
            if (region.FirstRow() > 65535 || region.FirstColumn() > 255
                || region.LastRow() > 65535 || region.LastColumn() > 255)
            {
                // Decrementing o after removal keeps the next region from being skipped.
                regions.RemoveAt(o--);
                continue;
            }

            for (int row = region.FirstRow(); row <= region.LastRow(); row++)
            {
                Track track = GetRowHandle(row);
                if (track == null)
                    continue;

                for (int column = region.FirstColumn(); column <= region.LastColumn(); column++)
                {
                    // Only cells that report IsRecord have their raw bytes passed through
                    // SerializerDispatch.ReadBlock with -1, -1 and the owner, and the result is
                    // stored back on the cell.
                    Cell cell = track.FindEventAtOrAfter(column);
                    if (cell != null && cell.IsRecord())
                    {
                        byte[] data = cell.RawData();
                        data = SerializerDispatch.ReadBlock(data, -1, -1, owner);
                        cell.RawData(data);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The flags passed to GetOrCreateCell are (true, false, false), while CellAt, CellByAddress
    /// and ResolveCell pass (false, true, true).
    /// </summary>
    public Cell GetCell(int row, int column)
    {
        return aeca.GetOrCreateCell(row, column, true, false, false);
    }

    public Track GetRow(int row)
    {
        return Cells().FindOrInsertBlock(row, true, false);
    }

    public Cell GetCellOrCreate(int row, int column)
    {
        return aeca.GetOrCreateCell(row, column, true, false, false);
    }

    public Track GetRowHandle(int row)
    {
        return Cells().FindOrInsertBlock(row, true, false);
    }

    public AttributeValue GetFormat(int index)
    {
        return FormatTable().FindEntry(index);
    }

    /// <summary>
    /// Returns false when FindOrInsertBlock yields no row. Otherwise the answer is the row's
    /// IsSelected.
    /// </summary>
    public bool HasValue(int row)
    {
        Track track = Cells().FindOrInsertBlock(row, true, false);
        if (track == null)
            return false;
        return track.IsSelected();
    }

    /// <summary>
    /// When FindEntry finds nothing, the answer falls back to HasEntryAt. Otherwise it is the
    /// entry's IsEnabled.
    /// </summary>
    public bool HasFormat(int index)
    {
        AttributeValue value = FormatTable().FindEntry(index);
        if (value == null)
            return FormatTable().HasEntryAt(index);
        return value.IsEnabled();
    }

    internal void AddRange(CellRange6 range)
    {
        ranges.Add(range);
    }

    /// <summary>
    /// Throws when the start lies after the end in either rows or columns. Counts are inclusive, so
    /// rows 2 to 4 give rowCount 3.
    /// </summary>
    internal CellRange6 ResolveRange(string startCell, string endCell)
    {
        int firstRow, firstColumn, lastRow, lastColumn;
        FormatDetector.ParseCellAddress(startCell, out firstRow, out firstColumn);
        FormatDetector.ParseCellAddress(endCell, out lastRow, out lastColumn);

        if (firstRow > lastRow || firstColumn > lastColumn)
            throw new ArgumentException(RecordTableEnumerator.b("", 15));

        return CreateRange(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1);
    }

    /// <summary>
    /// Zero counts are rejected, and the last row and column, row + rowCount - 1 and column +
    /// columnCount - 1, go through ValidateRangeBounds before the range is built.
    /// </summary>
    internal CellRange6 CreateRange(int row, int column, int rowCount, int columnCount)
    {
        if (rowCount == 0 || columnCount == 0)
            throw new ArgumentException(RecordTableEnumerator.b("", 0));

        SpreadsheetUtilities.ValidateRangeBounds(row, column, row + rowCount - 1, column + columnCount - 1);
        return new CellRange6(row, column, rowCount, columnCount, this);
    }

    /// <summary>
    /// Any sheet prefix up to the last '!' is dropped, and the rest is read in one of four forms.
    /// With no colon it is a single cell, giving a 1 by 1 range. A leading digit means a row span
    /// and a non-digit last character means a column span. Anything else is a cell-to-cell range.
    /// An empty part before the colon makes first[0] throw.
    /// </summary>
    internal CellRange6 ResolveAddress(string address)
    {
        int sheetSeparator = address.LastIndexOf('!');
        if (sheetSeparator != -1)
            address = address.Substring(sheetSeparator + 1);

        int colon = address.IndexOf(':');
        if (colon == -1)
        {
            address = address.Replace(RecordTableEnumerator.b("", 9), "");
            int row, column;
            FormatDetector.ParseCellAddress(address, out row, out column);
            return CreateRange(row, column, 1, 1);
        }

        string first = address.Substring(0, colon).Replace(RecordTableEnumerator.b("", 9), "");
        string last = address.Substring(colon + 1).Replace(RecordTableEnumerator.b("", 9), "");

        if (char.IsDigit(first[0]))
        {
            // Row numbers in the text count from one, so subtracting 1 makes them zero-based. For
            // example, "3:5" gives CreateSpan(2, 3, false).
            int firstRow = int.Parse(first) - 1;
            int lastRow = int.Parse(last) - 1;
            return CreateSpan(firstRow, lastRow - firstRow + 1, false);
        }

        if (!char.IsDigit(first[first.Length - 1]))
        {
            int firstColumn = FormatDetector.ColumnLettersToIndex(first);
            int lastColumn = FormatDetector.ColumnLettersToIndex(last);
            return CreateSpan(firstColumn, lastColumn - firstColumn + 1, true);
        }

        return ResolveRange(first, last);
    }

    /// <summary>
    /// A column span covers rows 0 to 1048575 of the given columns. A row span covers columns 0 to
    /// 16383 of the given rows. Only the last index is validated, after start and count are checked
    /// for being non-negative and positive.
    /// </summary>
    internal CellRange6 CreateSpan(int start, int count, bool isColumn)
    {
        if (start < 0 || count <= 0)
            throw new ArgumentException();

        if (isColumn)
        {
            SpreadsheetUtilities.ValidateColumnIndex(start + count - 1);
            return new CellRange6(0, start, 1048576, count, this);
        }

        SpreadsheetUtilities.ValidateRowIndex(start + count - 1);
        return new CellRange6(start, 0, count, 16384, this);
    }

    /// <summary>
    /// ColumnCell and ColumnAt both look up the cell with SeekCellBackward on the cell store.
    /// </summary>
    public Cell ColumnCell(int index)
    {
        return aeca.SeekCellBackward(index);
    }

    /// <summary>
    /// The coordinates are validated here before the lookup. CellByAddress and ResolveCell go
    /// straight from the parsed address to the lookup.
    /// </summary>
    public Cell CellAt(int row, int column)
    {
        SpreadsheetUtilities.ValidateCellCoordinates(row, column);
        return aeca.GetOrCreateCell(row, column, false, true, true);
    }

    public Cell CellByAddress(string address)
    {
        int row = 0;
        int column = 0;
        FormatDetector.ParseCellAddress(address, out row, out column);
        return aeca.GetOrCreateCell(row, column, false, true, true);
    }

    internal Cell ColumnAt(int index)
    {
        return aeca.SeekCellBackward(index);
    }

    internal Cell ResolveCell(string address)
    {
        int row = 0;
        int column = 0;
        FormatDetector.ParseCellAddress(address, out row, out column);
        return aeca.GetOrCreateCell(row, column, false, true, true);
    }

    internal Cell GetCellInternal(int row, int column, bool create, bool second, bool third)
    {
        return aeca.GetOrCreateCell(row, column, create, second, third);
    }

    internal Cell GetCellFlagged(int row, int column, bool create)
    {
        return aeca.GetOrCreateCell(row, column, create, true, true);
    }

    public void ClearCells()
    {
        aeca.ResetAll();
    }

    #region Scale

    /// <summary>
    /// ScaleIndex is divided by Context().rii(). SetScaleRatio inverts this with half-up rounding,
    /// so 1.5 at 96 gives 144.5 and stores index 144.
    /// </summary>
    public double ScaleRatio
    {
        get { return ScaleIndex * 1f / Context().rii(); }
    }

    public void SetScaleRatio(double value)
    {
        SetScaleIndex((int)(value * Context().rii() + 0.5));
    }

    /// <summary>
    /// Returns 1.05 only when TextDirection() equals SheetState.VeryHidden, and 1.0 otherwise.
    /// </summary>
    private double ComputeScaleFactor()
    {
        double result;
        if (owner.TextDirection() == SheetState.VeryHidden)
            result = 1.05;
        else
            result = 1.0;
        return result;
    }

    /// <summary>
    /// The stored Scale is converted with ComputeColumnWidthPixels. SetScaleIndex converts the
    /// other way with ComputeColumnOffset before calling MarkZoomChanged.
    /// </summary>
    public int ScaleIndex
    {
        get
        {
            double scale = FormatTable().Scale;
            return SpreadsheetUtilities.ComputeColumnWidthPixels(scale, Context());
        }
    }

    public void SetScaleIndex(int value)
    {
        MarkZoomChanged(SpreadsheetUtilities.ComputeColumnOffset(value, Context()));
    }

    public double ScaleValue
    {
        get { return FormatTable().Scale; }
    }

    /// <summary>
    /// Values outside [0, 256) and NaN are ignored, because the comparison fails. Otherwise the
    /// value is snapped to a whole pixel and kept to two decimals. For example, with rif() = 7 and
    /// rie() = 256, defmore is 7. Then 2.3 gives 30 pixels and becomes 2.29, while 0.5 gives 7
    /// pixels and stays 0.5.
    /// </summary>
    public void SetScaleValue(double value)
    {
        if (!(value >= 0.0 && value < 256.0))
            return;

        double res = value;
        int defheight = Context().rif();
        int defmore = (int)(Context().rie() / 256.0 * defheight + 0.5);

        if (res >= 1.0)
        {
            int pixels = (int)((res + 1.0) * defheight + defmore + 0.5);
            res = (int)((pixels - defmore - defheight) * 100.0 / defheight + 0.5) / 100.0;
        }
        else
        {
            int pixels = (int)(res * (defheight + defmore) + 0.5);
            res = (int)(pixels * 100.0 / (defheight + defmore) + 0.5) / 100.0;
        }

        MarkZoomChanged(res);
    }

    internal void MarkZoomChanged(double value)
    {
        // Deferred is raised before the scale is pushed into aech.
        deferred = true;
        aech.Scale = value;
    }

    internal bool IsDeferred
    {
        get { return deferred; }
    }

    /// <summary>
    /// Without bit 0 of flags, the height in points is rounded up to a whole pixel at rii() pixels
    /// per 72 points. For example, at 96, a RowHeight of 255 gives exactly 17 pixels and stays
    /// 12.75, while 264 gives 17.6, rounds up to 18 and becomes 13.5.
    /// </summary>
    public double RowHeight2
    {
        get
        {
            if ((flags & 1) != 0)
                return RowHeight / 20.0;
            return Math.Ceiling(RowHeight / 20.0 * Context().rii() / 72.0) * 72.0 / Context().rii();
        }
    }

    #endregion
}
