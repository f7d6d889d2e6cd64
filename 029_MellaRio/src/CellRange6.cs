/*
 * Models a rectangular block of cells on one sheet, held as four inclusive corner indices plus a
 * reference to the Allocator that owns the cells, formats and merged areas. Geometry methods
 * (Intersects, Intersect, Subtract, Shift, ClampExtent) work only on the bounds. The formatting,
 * border, move, copy and paste methods walk the bounds and read or write cells through the
 * Allocator, and their loops treat X as the row index and Y as the column index. Several
 * operations run backwards when source and target overlap on the same sheet, so that no cell is
 * overwritten before it is read. MoveTo rewrites references using the old bounds before replacing
 * them, and Paste narrows the bounds temporarily and then restores them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal partial class CellRange6
{
    /// <summary>
    /// Upper limit that ClampExtent applies to FirstX and LastX after shifting; a shift that would
    /// pass it stops at this value.
    /// </summary>
    private const int MaxRowIndex = 1048575;
    /// <summary>
    /// Format index treated the same as -1 by CopyWithFormat and GetMergedFormatIndex, so cells
    /// carrying either one are considered to have no format of their own.
    /// </summary>
    private const int DefaultFormatIndex = 15;

    // Fields
    private Allocator m_sheet;
    /// <summary>
    /// Name of the range; null until Name(string), SetRawName, CopyFrom or CopyAll sets it, and
    /// MoveTo reapplies it when it is non-null.
    /// </summary>
    private string m_name;
    /// <summary>
    /// Inclusive corners. As a value type it is copied on every plain read such as Bounds or a
    /// local assignment, so loops work on a snapshot while writes through range change this
    /// instance.
    /// </summary>
    private RangeBounds range;

    /// <summary>
    /// Builds inclusive bounds from an origin and a size: LastX = firstX + width - 1, so width 3
    /// from X 2 ends at X 4. A zero width or height raises CriteriaException with InvalidRange.
    /// </summary>
    internal CellRange6(int firstX, int firstY, int width, int height, Allocator sheet)
    {
        if (width == 0 || height == 0)
        {
            throw new CriteriaException(StatusCode.InvalidRange, "");
        }
        m_sheet = sheet;
        int lastX = firstX + width - 1;
        // The ushort cast keeps only the low 16 bits of the last Y, so LastY lies in 0..65535;
        // firstY 10 with height 5 gives 14.
        ushort lastY = (ushort)(firstY + height - 1);
        range.FirstX = firstX;
        range.FirstY = firstY;
        range.LastX = lastX;
        range.LastY = lastY;
    }

    // Properties
    internal RangeBounds Bounds
    {
        get { return range; }
    }

    /// <summary>
    /// Number of X indices, counting both ends: X 2..4 gives 3. MoveTo stores it as its row count.
    /// </summary>
    public int Width()
    {
        return range.LastX - range.FirstX + 1;
    }

    /// <summary>
    /// Number of Y indices, counting both ends: Y 0..0 gives 1, which Paste tests to decide whether
    /// to repeat a paste once per Y.
    /// </summary>
    public int Height()
    {
        return range.LastY - range.FirstY + 1;
    }

    /// <summary>
    /// Returns FirstX, the base that the indexer and CellAt add x to.
    /// </summary>
    public int FirstColumn
    {
        get { return range.FirstX; }
    }

    /// <summary>
    /// Returns FirstY, the base that the indexer and CellAt add y to.
    /// </summary>
    public int FirstRow
    {
        get { return range.FirstY; }
    }

    public Worksheet2 SheetData()
    {
        return m_sheet.Document();
    }

    public string Name()
    {
        return m_name;
    }

    /// <summary>
    /// Trims the text, cuts it to 255 characters and stores it, then looks the stored name up in
    /// the context's named ranges and rebuilds that record's formula from the current bounds and
    /// the document's row count. A null value fails at Trim with NullReferenceException.
    /// </summary>
    public void Name(string value)
        {
            string name = value.Trim();
            if (name.Length > 255)
            {
                name = name.Substring(0, 255);
            }
            m_name = name;
            // The lookup uses the trimmed and shortened name, not the value passed in.
            int index = m_sheet.Context().NamedRanges.IndexOf(m_name);
            CellRecord record = m_sheet.Context().NamedRanges.GetItem(index);
            // LoadFormula receives the bounds as they are at this moment; MoveTo calls this setter
            // only after replacing range, so the name follows the move.
            record.LoadFormula(m_sheet.Document().RowCount(), range);
        }

    /// <summary>
    /// Returns a <code>String</code> representing the position of this range, with its sheet.
    /// </summary>
    public string Address
    {
        // Builds the text piece by piece: the sheet name, then the column letters of FirstY and
        // the 1-based X (X 0 is written as 1), then the same two parts for the far corner when the
        // range is more than one cell.
        get
        {
            StringBuilder finalAddr = new StringBuilder();
            finalAddr.Append("");
            string sheetName = m_sheet.Document().SheetName();
            // When IsValidNamedRange accepts the sheet name, the name is rebuilt with literals
            // around it before it is appended.
            if (SpreadsheetUtilities.IsValidNamedRange(sheetName))
            {
                sheetName = "" + sheetName + "";
            }
            finalAddr.Append(sheetName);
            finalAddr.Append("");
            finalAddr.Append("");
            finalAddr.Append(FormatDetector.ColumnNumberToLetters(range.FirstY));
            finalAddr.Append("");
            finalAddr.Append(range.FirstX + 1);
            // A single cell has FirstX == LastX and FirstY == LastY and gets only one corner.
            if (range.FirstX != range.LastX || range.FirstY != range.LastY)
            {
                finalAddr.Append("");
                finalAddr.Append("");
                finalAddr.Append(FormatDetector.ColumnNumberToLetters(range.LastY));
                finalAddr.Append("");
                finalAddr.Append(range.LastX + 1);
            }
            return finalAddr.ToString();
        }
    }

    internal string Reference
    {
        get
        {
            // A single cell gives one FormatCellAddress result; otherwise the first and last
            // corners are joined with a literal between them.
            if (range.FirstX == range.LastX && range.FirstY == range.LastY)
            {
                return FormatDetector.FormatCellAddress(range.FirstX, range.FirstY);
            }
            return FormatDetector.FormatCellAddress(range.FirstX, range.FirstY) + "" + FormatDetector.FormatCellAddress(range.LastX, range.LastY);
        }
    }

    public double RowHeight
    {
        // Reads GetColumnWidthChars for FirstRow, which is FirstY.
        get { return m_sheet.GetColumnWidthChars(this.FirstRow); }
        set
        {
            // A range 16384 or more Y indices high takes the single MarkZoomChanged call and
            // returns without touching individual columns; otherwise SetColumnWidth runs once for
            // each Y from FirstY to LastY.
            if (this.Height() >= 16384)
            {
                m_sheet.MarkZoomChanged(value);
                return;
            }
            RangeBounds bounds = range;
            for (int column = bounds.FirstY; column <= bounds.LastY; column++)
            {
                m_sheet.SetColumnWidth(column, value);
            }
        }
    }

    public double ColumnWidth
    {
        // Reads GetRowHeight for FirstColumn, which is FirstX.
        get { return m_sheet.GetRowHeight(this.FirstColumn); }
        set
        {
            // Values outside 0..409 raise ArgumentOutOfRangeException before anything changes, on
            // both paths: 409 is accepted and 409.5 is rejected.
            if (value < 0d || value > 409d)
            {
                throw new ArgumentOutOfRangeException();
            }
            // A range 1048576 or more X indices wide goes to a single SetWidthPoints call;
            // otherwise SetRowHeight runs for each X from FirstX to LastX.
            if (this.Width() >= 1048576)
            {
                m_sheet.SetWidthPoints(value);
                return;
            }
            RangeBounds bounds = range;
            for (int row = bounds.FirstX; row <= bounds.LastX; row++)
            {
                m_sheet.SetRowHeight(row, value);
            }
        }
    }

    public Cell this[int x, int y]
    {
        // x and y are offsets from the origin, checked against Width and Height: in a 3 by 2
        // range, x must be 0..2 and y must be 0..1. Unlike CellAt, the indexer goes through
        // GetCellFlagged with false, the same lookup the write paths in this class use.
        get
        {
            if (x < 0 || x >= this.Width() || y < 0 || y >= this.Height())
            {
                throw new CriteriaException(StatusCode.InvalidRange, "");
            }
            return m_sheet.GetCellFlagged(this.FirstColumn + x, this.FirstRow + y, false);
        }
    }

    // Methods
    public IEnumerator GetEnumerator2()
    {
        // The enumerator receives the sheet and a copy of the bounds, so a later change to range
        // does not affect it.
        return new NestedItemEnumerator(m_sheet, range);
    }

    /// <summary>
    /// Same offset check as the indexer, but the cell comes from GetCellOrCreate, whose result the
    /// other methods here test for null before using it.
    /// </summary>
    public Cell CellAt(int x, int y)
    {
        if (x < 0 || x >= this.Width() || y < 0 || y >= this.Height())
        {
            throw new CriteriaException(StatusCode.InvalidRange, "");
        }
        return m_sheet.GetCellOrCreate(this.FirstColumn + x, this.FirstRow + y);
    }

    /// <summary>
    /// Ranges on different sheets never intersect. Otherwise the overlap on each axis is from the
    /// larger first index to the smaller last index: X 2..5 against X 4..8 gives 4..5, which is not
    /// empty, and the Y axis is tested the same way.
    /// </summary>
    public bool Intersects(CellRange6 another_range)
    {
        if (!ReferenceEquals(m_sheet, another_range.m_sheet))
        {
            return false;
        }
        int first = Math.Max(range.FirstX, another_range.range.FirstX);
        int last = Math.Min(range.LastX, another_range.range.LastX);
        if (first > last)
        {
            return false;
        }
        first = Math.Max(range.FirstY, another_range.range.FirstY);
        last = Math.Min(range.LastY, another_range.range.LastY);
        return first <= last;
    }

    /// <summary>
    /// 	<para>Intersect a rectangle  </para>
    /// </summary>
    public CellRange6 Intersect(CellRange6 another_range)
    {
        // Returns null for different sheets, or when the overlap is empty on either axis.
        if (!ReferenceEquals(m_sheet, another_range.m_sheet))
        {
            return null;
        }

        // Get new ranges
        int left3 = Math.Max(range.FirstX, another_range.range.FirstX);
        int right3 = Math.Min(range.LastX, another_range.range.LastX);
        if (left3 > right3)
        {
            return null;
        }
        int top3 = Math.Max(range.FirstY, another_range.range.FirstY);
        int bottom3 = Math.Min(range.LastY, another_range.range.LastY);
        if (top3 > bottom3)
        {
            return null;
        }

        // When the overlap equals this range or the other range, that existing instance is
        // returned rather than a new one, so a caller may get back the very object it passed in.
        if (left3 == range.FirstX && right3 == range.LastX && top3 == range.FirstY && bottom3 == range.LastY)
        {
            return this;
        }
        if (left3 == another_range.range.FirstX && right3 == another_range.range.LastX &&
            top3 == another_range.range.FirstY && bottom3 == another_range.range.LastY)
        {
            return another_range;
        }

        // Return position
        return new CellRange6(left3, top3, right3 - left3 + 1, bottom3 - top3 + 1, m_sheet);
    }

    /// <summary>
    /// Combines this range with another one into ranges that do not overlap
    /// </summary>
    public ArrayList Subtract(CellRange6 another_range)
    {
        // Different sheets give back both inputs unchanged; otherwise the list holds one, two or
        // three ranges whose union covers both inputs.
        ArrayList result = new ArrayList();
        if (!ReferenceEquals(m_sheet, another_range.m_sheet))
        {
            result.Add(this);
            result.Add(another_range);
            return result;
        }

        RangeBounds own = range;
        RangeBounds other = another_range.range;

        int firstX = Math.Max(own.FirstX, other.FirstX);
        int lastX = Math.Min(own.LastX, other.LastX);
        // firstX > lastX means there is no X overlap. The ranges merge into one only when they
        // touch (lastX + 1 == firstX) and span the same Y: X 0..2 and X 3..5 over Y 1..4 become X
        // 0..5.
        if (firstX > lastX)
        {
            if (lastX + 1 != firstX || own.FirstY != other.FirstY || own.LastY != other.LastY)
            {
                result.Add(this);
                result.Add(another_range);
                return result;
            }
            int mergedFirst = Math.Min(own.FirstX, other.FirstX);
            int mergedLast = Math.Max(own.LastX, other.LastX);
            result.Add(new CellRange6(mergedFirst, own.FirstY, mergedLast - mergedFirst + 1, own.LastY - own.FirstY + 1, m_sheet));
            return result;
        }

        int firstY = Math.Max(own.FirstY, other.FirstY);
        int lastY = Math.Min(own.LastY, other.LastY);
        // Same rule on the Y axis once X overlaps: ranges that touch and share the X extent merge,
        // and any others are returned as they are.
        if (firstY > lastY)
        {
            if (lastY + 1 != firstY || own.FirstX != other.FirstX || own.LastX != other.LastX)
            {
                result.Add(this);
                result.Add(another_range);
                return result;
            }
            int mergedFirst = Math.Min(own.FirstY, other.FirstY);
            int mergedLast = Math.Max(own.LastY, other.LastY);
            result.Add(new CellRange6(own.FirstX, mergedFirst, own.LastX - own.FirstX + 1, mergedLast - mergedFirst + 1, m_sheet));
            return result;
        }

        // When the overlap equals this range, this lies inside the other and only the other is
        // returned; the next test handles the mirror case.
        if (firstX == own.FirstX && lastX == own.LastX && firstY == own.FirstY && lastY == own.LastY)
        {
            result.Add(another_range);
            return result;
        }
        if (firstX == other.FirstX && lastX == other.LastX && firstY == other.FirstY && lastY == other.LastY)
        {
            result.Add(this);
            return result;
        }

        // Equal X extents with overlapping Y merge into the union of the Y extents; equal Y
        // extents, tested below, merge into the union of the X extents.
        if (own.FirstX == other.FirstX && own.LastX == other.LastX)
        {
            int mergedFirst = Math.Min(own.FirstY, other.FirstY);
            int mergedLast = Math.Max(own.LastY, other.LastY);
            result.Add(new CellRange6(own.FirstX, mergedFirst, own.LastX - own.FirstX + 1, mergedLast - mergedFirst + 1, m_sheet));
            return result;
        }
        if (own.FirstY == other.FirstY && own.LastY == other.LastY)
        {
            int mergedFirst = Math.Min(own.FirstX, other.FirstX);
            int mergedLast = Math.Max(own.LastX, other.LastX);
            result.Add(new CellRange6(mergedFirst, own.FirstY, mergedLast - mergedFirst + 1, own.LastY - own.FirstY + 1, m_sheet));
            return result;
        }

        // Split into a leading part, the shared band and a trailing part
        RangeBounds upper = own;
        RangeBounds lower = other;
        // upper is the range that starts at the smaller X; with equal FirstX no leading piece is
        // made. Trace: own X 0..4 Y 0..2 and other X 2..6 Y 1..5 give X 0..1 Y 0..2, then the band
        // X 2..4 Y 0..5, then X 5..6 Y 1..5.
        if (upper.FirstX > lower.FirstX)
        {
            RangeBounds swap = upper;
            upper = lower;
            lower = swap;
        }

        CellRange6 leading = null;
        if (upper.FirstX < lower.FirstX)
        {
            // The leading piece covers only the X indices before the other range starts, with
            // upper's Y extent, since only upper occupies them.
            leading = new CellRange6(upper.FirstX, upper.FirstY, lower.FirstX - upper.FirstX, upper.LastY - upper.FirstY + 1, m_sheet);
            result.Add(leading);
        }

        // Inside the shared X span both ranges are present, so the band spans the union of their Y
        // extents.
        int bandFirstY = Math.Min(own.FirstY, other.FirstY);
        int bandLastY = Math.Max(own.LastY, other.LastY);
        CellRange6 band;
        // If the leading piece already has the band's Y extent, it is stretched to lastX instead
        // of adding a second range; this writes the instance's range field directly.
        if (leading != null && leading.range.FirstY == bandFirstY && leading.range.LastY == bandLastY)
        {
            leading.range.LastX = lastX;
            band = leading;
        }
        else
        {
            band = new CellRange6(firstX, bandFirstY, lastX - firstX + 1, bandLastY - bandFirstY + 1, m_sheet);
            result.Add(band);
        }

        // Both ranges end at the same X, so nothing follows the band.
        if (upper.LastX == lower.LastX)
        {
            return result;
        }

        RangeBounds trailing = default(RangeBounds);
        // The trailing piece starts after the range that ends first and takes the Y extent of the
        // range that reaches further in X.
        if (upper.LastX <= lower.LastX)
        {
            trailing.FirstX = upper.LastX + 1;
            trailing.LastX = lower.LastX;
            trailing.FirstY = lower.FirstY;
            trailing.LastY = lower.LastY;
        }
        else
        {
            trailing.FirstX = lower.LastX + 1;
            trailing.LastX = upper.LastX;
            trailing.FirstY = upper.FirstY;
            trailing.LastY = upper.LastY;
        }

        // A trailing piece with the band's Y extent is absorbed by stretching the band, which at
        // this point may be the leading piece itself.
        if (band.range.FirstY == trailing.FirstY && band.range.LastY == trailing.LastY)
        {
            band.range.LastX = trailing.LastX;
            return result;
        }
        result.Add(new CellRange6(trailing.FirstX, trailing.FirstY, trailing.LastX - trailing.FirstX + 1, trailing.LastY - trailing.FirstY + 1, m_sheet));
        return result;
    }

    /// <summary>
    /// RangeUtilities.AdjustColumnSpan recomputes the bounds from start and delta; the changed flag
    /// it reports is discarded here.
    /// </summary>
    internal void Shift(int start, int delta)
    {
        bool changed = false;
        range = RangeUtilities.AdjustColumnSpan(range, start, delta, ref changed);
    }

    /// <summary>
    /// A range that ends before start is left alone. A range that starts before start but reaches
    /// it moves only LastX, and a range at or after start moves both ends by delta. Example with
    /// start 10 and delta 3: X 12..15 becomes 15..18, and X 5..12 becomes 5..15.
    /// </summary>
    internal void ClampExtent(int start, int delta)
    {
        if (range.FirstX < start)
        {
            if (range.LastX < start)
            {
                return;
            }
            int shiftedLast = range.LastX + delta;
            // A negative new LastX leaves the range unchanged; a value above MaxRowIndex is stored
            // as MaxRowIndex.
            if (shiftedLast < 0)
            {
                return;
            }
            range.LastX = shiftedLast <= MaxRowIndex ? shiftedLast : MaxRowIndex;
            return;
        }

        int first = range.FirstX + delta;
        // FirstX is capped at MaxRowIndex and keeps its old value when the shifted value would be
        // negative; LastX below is capped only at the top.
        if (first > MaxRowIndex)
        {
            range.FirstX = MaxRowIndex;
        }
        else if (first >= 0)
        {
            range.FirstX = first;
        }
        int last = range.LastX + delta;
        range.LastX = last <= MaxRowIndex ? last : MaxRowIndex;
    }

    /// <summary>
    /// Copies the bounds and the name but keeps this instance's sheet, and skips the named-range
    /// update that Name(string) performs.
    /// </summary>
    internal void CopyFrom(CellRange6 other)
    {
        range = other.range;
        m_name = other.m_name;
    }

    /// <summary>
    /// Sets the name without the trimming, the length limit or the named-range formula update done
    /// by Name(string).
    /// </summary>
    internal void SetRawName(string name)
    {
        m_name = name;
    }

    public void Select()
    {
        m_sheet.NotifyRange(this.FirstColumn, this.FirstRow, this.Width(), this.Height());
    }

    public void Deselect()
    {
        m_sheet.NotifyRangeSimple(this.FirstColumn, this.FirstRow, this.Width(), this.Height());
    }

    /// <summary>
    /// A format with no workbook is first bound to the sheet's context. flags.Flag1 selects a
    /// whole-format path that registers the format once and gives every cell its index, or -1 for a
    /// null format. Otherwise only the style parts chosen by flags are copied into each cell's own
    /// format.
    /// </summary>
    public void ApplyBorder(CellFormat7 format, FlagSet2 flags)
    {
        if (format != null && format.Workbook() == null)
        {
            format.Workbook(m_sheet.Context());
        }
        RangeBounds bounds = range;
        CellRunList cells = m_sheet.Cells();
        cells.ResetCursor();

        if (flags.Flag1)
        {
            int index = -1;
            if (format != null)
            {
                index = this.SheetData().Records().RegisterFormat(format);
            }
            for (int row = bounds.FirstX; row <= bounds.LastX; row++)
            {
                Track track = cells.FindOrInsertBlock(row, false, true);
                for (int column = bounds.FirstY; column <= bounds.LastY; column++)
                {
                    Cell cell = track.FindEvent(column);
                    cell.SetState(index);
                }
            }
            return;
        }

        // Cells that start with the same format index end with the same one. The first cell seen
        // with each index builds and applies the merged format, and its resulting state is cached
        // for the rest. Hashtable returns null for a missing key, which marks that first visit.
        Hashtable cache = new Hashtable();
        for (int row = bounds.FirstX; row <= bounds.LastX; row++)
        {
            Track track = cells.FindOrInsertBlock(row, false, true);
            for (int column = bounds.FirstY; column <= bounds.LastY; column++)
            {
                Cell cell = track.FindEvent(column);
                int key = cell.ComputeIndex();
                if (cache[key] == null)
                {
                    CellFormat7 cellFormat = cell.CreateCellRange();
                    // CopyStyleFlags moves only the parts that flags selects from format into the
                    // cell's format, and the result goes to CompareKey before the cell's new state
                    // is cached.
                    SpreadsheetUtilities.CopyStyleFlags(format, cellFormat, flags);
                    cell.CompareKey(cellFormat);
                    cache.Add(key, cell.GetState());
                }
                else
                {
                    cell.SetState((int)cache[key]);
                }
            }
        }
    }

    /// <summary>
    /// Registers the format in the sheet's context and gives the resulting index to every cell; a
    /// null format gives -1.
    /// </summary>
    public void ApplyStyle(CellFormat7 format)
    {
        int index = -1;
        if (format != null)
        {
            index = m_sheet.Context().RegisterFormat(format);
        }
        ApplyStyleIndex(index);
    }

    /// <summary>
    /// Visits each X from FirstX to LastX and each Y from FirstY to LastY, so a 2 by 3 range sets
    /// six cells.
    /// </summary>
    internal void ApplyStyleIndex(int index)
    {
        RangeBounds bounds = range;
        for (int row = bounds.FirstX; row <= bounds.LastX; row++)
        {
            for (int column = bounds.FirstY; column <= bounds.LastY; column++)
            {
                Cell cell = m_sheet.GetCellFlagged(row, column, false);
                cell.SetState(index);
            }
        }
    }

    /// <summary>
    /// Fills all four slots with the same style and color, so every outer edge gets the same line.
    /// </summary>
    public void ApplyBorders(ImageLayer style, Color color)
    {
        ApplyBorderSet(new ImageLayer[] { style, style, style, style }, new Color[] { color, color, color, color });
    }

    /// <summary>
    /// Draws the outline of the range; the arrays hold top, bottom, left and right in that order.
    /// </summary>
    public void ApplyBorderSet(ImageLayer[] styles, Color[] colors)
    {
        // Only the outline is drawn. Each cell receives just the edges that lie on the range
        // border, with style and color looked up through GetBorderSlot, so both arrays need at
        // least four entries.
        int firstX = range.FirstX;
        int lastX = range.LastX;
        int firstY = range.FirstY;
        int lastY = range.LastY;
        Hashtable cache;

        // One X index, a single row: the first Y cell gets Left, Top and Bottom, the interior
        // cells get Top and Bottom, and the last cell gets Right, Top and Bottom. A single cell
        // gets all four edges.
        if (firstX == lastX)
        {
            if (firstY == lastY)
            {
                SetEdges(m_sheet.GetCellFlagged(firstX, firstY, false), styles, colors,
                    BorderEdge.Left, BorderEdge.Right, BorderEdge.Top, BorderEdge.Bottom);
                return;
            }
            SetEdges(m_sheet.GetCellFlagged(firstX, firstY, false), styles, colors,
                BorderEdge.Left, BorderEdge.Top, BorderEdge.Bottom);
            cache = new Hashtable();
            for (int column = firstY + 1; column < lastY; column++)
            {
                SetEdgesCached(m_sheet.GetCellFlagged(firstX, column, false), cache, styles, colors,
                    BorderEdge.Top, BorderEdge.Bottom);
            }
            SetEdges(m_sheet.GetCellFlagged(firstX, lastY, false), styles, colors,
                BorderEdge.Right, BorderEdge.Top, BorderEdge.Bottom);
            return;
        }

        // One Y index, a single column: the first X cell gets Left, Right and Top, the interior
        // cells get Left and Right, and the last cell gets Left, Right and Bottom.
        if (firstY == lastY)
        {
            SetEdges(m_sheet.GetCellFlagged(firstX, firstY, false), styles, colors,
                BorderEdge.Left, BorderEdge.Right, BorderEdge.Top);
            cache = new Hashtable();
            for (int row = firstX + 1; row < lastX; row++)
            {
                SetEdgesCached(m_sheet.GetCellFlagged(row, firstY, false), cache, styles, colors,
                    BorderEdge.Left, BorderEdge.Right);
            }
            SetEdges(m_sheet.GetCellFlagged(lastX, firstY, false), styles, colors,
                BorderEdge.Left, BorderEdge.Right, BorderEdge.Bottom);
            return;
        }

        // Top line
        SetEdges(m_sheet.GetCellFlagged(firstX, firstY, false), styles, colors, BorderEdge.Left, BorderEdge.Top);
        // Each line gets a fresh cache because a cached state is valid only for the edge set it
        // was built with; reusing the top line's cache on the bottom line would copy top borders
        // there.
        cache = new Hashtable();
        // Interior loops run from firstY + 1 to lastY - 1, leaving the corners to the SetEdges
        // calls, which give each corner two edges.
        for (int column = firstY + 1; column < lastY; column++)
        {
            SetEdgesCached(m_sheet.GetCellFlagged(firstX, column, false), cache, styles, colors, BorderEdge.Top);
        }
        SetEdges(m_sheet.GetCellFlagged(firstX, lastY, false), styles, colors, BorderEdge.Right, BorderEdge.Top);

        // Bottom line
        SetEdges(m_sheet.GetCellFlagged(lastX, firstY, false), styles, colors, BorderEdge.Left, BorderEdge.Bottom);
        cache = new Hashtable();
        for (int column = firstY + 1; column < lastY; column++)
        {
            SetEdgesCached(m_sheet.GetCellFlagged(lastX, column, false), cache, styles, colors, BorderEdge.Bottom);
        }
        SetEdges(m_sheet.GetCellFlagged(lastX, lastY, false), styles, colors, BorderEdge.Right, BorderEdge.Bottom);

        // Left line
        cache = new Hashtable();
        for (int row = firstX + 1; row < lastX; row++)
        {
            SetEdgesCached(m_sheet.GetCellFlagged(row, firstY, false), cache, styles, colors, BorderEdge.Left);
        }

        // Right line
        cache = new Hashtable();
        for (int row = firstX + 1; row < lastX; row++)
        {
            SetEdgesCached(m_sheet.GetCellFlagged(row, lastY, false), cache, styles, colors, BorderEdge.Right);
        }
    }

    /// <summary>
    /// Sets each requested edge on the format returned by CreateCellRange, taking style and color
    /// from the slot that edge maps to, then hands the finished format to CompareKey once.
    /// </summary>
    private static void SetEdges(Cell cell, ImageLayer[] styles, Color[] colors, params BorderEdge[] edges)
    {
        CellFormat7 format = cell.CreateCellRange();
        foreach (BorderEdge edge in edges)
        {
            int slot = GetBorderSlot(edge);
            format.SetFormatAttribute(edge, styles[slot], colors[slot]);
        }
        cell.CompareKey(format);
    }

    /// <summary>
    /// Cells with the same starting index reuse the state computed for the first of them, which
    /// holds only while the edge set stays the same for the whole lifetime of the cache.
    /// </summary>
    private static void SetEdgesCached(Cell cell, Hashtable cache, ImageLayer[] styles, Color[] colors, params BorderEdge[] edges)
    {
        int key = cell.ComputeIndex();
        if (cache[key] == null)
        {
            SetEdges(cell, styles, colors, edges);
            cache.Add(key, cell.GetState());
        }
        else
        {
            cell.SetState((int)cache[key]);
        }
    }

    /// <summary>
    /// Maps an edge to its array slot; Right and any value other than Top, Bottom and Left all map
    /// to 3.
    /// </summary>
    private static int GetBorderSlot(BorderEdge edge)
    {
        switch (edge)
        {
            case BorderEdge.Top:
                return 0;
            case BorderEdge.Bottom:
                return 1;
            case BorderEdge.Left:
                return 2;
            default:
                return 3;
        }
    }

    /// <summary>
    /// Left and Right walk column FirstY or LastY through every X, and Top and Bottom walk X FirstX
    /// or LastX across every Y. Any other edge value changes nothing. One cache serves the whole
    /// call because the edge is fixed.
    /// </summary>
    public void ApplyEdge(BorderEdge edge, ImageLayer style, Color color)
    {
        RangeBounds bounds = range;
        Hashtable cache = new Hashtable();
        if (edge == BorderEdge.Left)
        {
            for (int row = bounds.FirstX; row <= bounds.LastX; row++)
            {
                ApplyEdgeToCell(m_sheet.GetCellFlagged(row, bounds.FirstY, false), edge, style, color, cache);
            }
        }
        else if (edge == BorderEdge.Right)
        {
            for (int row = bounds.FirstX; row <= bounds.LastX; row++)
            {
                ApplyEdgeToCell(m_sheet.GetCellFlagged(row, bounds.LastY, false), edge, style, color, cache);
            }
        }
        else if (edge == BorderEdge.Top)
        {
            for (int column = bounds.FirstY; column <= bounds.LastY; column++)
            {
                ApplyEdgeToCell(m_sheet.GetCellFlagged(bounds.FirstX, column, false), edge, style, color, cache);
            }
        }
        else if (edge == BorderEdge.Bottom)
        {
            for (int column = bounds.FirstY; column <= bounds.LastY; column++)
            {
                ApplyEdgeToCell(m_sheet.GetCellFlagged(bounds.LastX, column, false), edge, style, color, cache);
            }
        }
    }

    /// <summary>
    /// Sets only this one edge's style and color on the cell's format, then caches the resulting
    /// state by starting index, the same way SetEdgesCached does.
    /// </summary>
    private static void ApplyEdgeToCell(Cell cell, BorderEdge edge, ImageLayer style, Color color, Hashtable cache)
    {
        int key = cell.ComputeIndex();
        if (cache[key] == null)
        {
            CellFormat7 format = cell.CreateCellRange();
            BorderFormat border = format.Annotation2().GetBorder(edge);
            border.Style(style);
            border.Color = color;
            cell.CompareKey(format);
            cache.Add(key, cell.GetState());
        }
        else
        {
            cell.SetState((int)cache[key]);
        }
    }

    /// <summary>
    /// Moves the format table entry keyed by from to the key to. When there is no entry at from,
    /// any entry at to is removed, so the target also matches the source's absence.
    /// </summary>
    private void MoveColumnFormat(int from, int to)
    {
        int index = m_sheet.FormatTable().BinarySearchIndex(from);
        if (index != -1)
        {
            // The source entry is fetched before RemoveAt, so its values can still be copied into
            // the entry for to.
            AttributeValue source = m_sheet.FormatTable().GetEntry(index);
            m_sheet.FormatTable().RemoveAt(index);
            AttributeValue target = m_sheet.FormatTable().GetOrAddEntry(to);
            target.CopyFrom(source);
            return;
        }
        index = m_sheet.FormatTable().BinarySearchIndex(to);
        if (index != -1)
        {
            m_sheet.FormatTable().RemoveAt(index);
        }
    }

    /// <summary>
    /// Row-block counterpart of MoveColumnFormat: the block at from moves to to, and when there is
    /// no block at from, the block at to is dropped.
    /// </summary>
    private void MoveRowBlock(int from, int to)
    {
        int index = m_sheet.Cells().FindBlockIndex(from);
        if (index != -1)
        {
            Track source = m_sheet.Cells().BlockAt(index);
            m_sheet.Cells().RemoveBlockAt(index);
            Track target = m_sheet.Cells().FindOrInsertBlock(to, false, true);
            target.CopyFrom(source);
            return;
        }
        index = m_sheet.Cells().FindBlockIndex(to);
        if (index != -1)
        {
            m_sheet.Cells().RemoveBlockAt(index);
        }
    }

    /// <summary>
    /// Moves the cell at offset (offsetX, offsetY) from the current origin to the same offset from
    /// (targetX, targetY). A missing source only advances the cell list cursor. Otherwise the
    /// source is unmerged, the cursor is moved to it and its content is merged into the target, and
    /// a record cell then has its raw data rewritten by WriteTail against the old bounds and the
    /// new origin.
    /// </summary>
    private void MoveCell(int offsetX, int offsetY, int targetX, int targetY)
    {
        Cell source = m_sheet.GetCellOrCreate(range.FirstX + offsetX, range.FirstY + offsetY);
        if (source == null)
        {
            m_sheet.Cells().MoveCursorBy(targetX + offsetX, targetY + offsetY);
            return;
        }
        source.Unmerge();
        m_sheet.Cells().MoveCursorBy(source.Row(), source.Column());
        Cell target = m_sheet.GetCellFlagged(targetX + offsetX, (short)(targetY + offsetY), false);
        target.Merge(source);
        if (target.IsRecord())
        {
            byte[] data = target.RawData();
            SerializerDispatch.WriteTail(range, targetX, targetY, m_sheet.Document(), true, data, -1, -1);
            target.RawData(data);
        }
    }

    /// <summary>
    /// Moving to the current origin does nothing. Otherwise pending changes are committed, then
    /// column formats, row blocks and cells are moved and formulas and named ranges are rewritten.
    /// Next, anchored entries are shifted and merged areas are moved through the notifier, and only
    /// then are the bounds replaced.
    /// </summary>
    public void MoveTo(int firstX, int firstY)
    {
        if (firstX == range.FirstX && firstY == range.FirstY)
        {
            return;
        }

        m_sheet.Context().rho().Commit();
        // target only supplies the new far corner, which is used to skip cells that now lie inside
        // the moved block.
        CellRange6 target = new CellRange6(firstX, firstY, this.Width(), this.Height(), m_sheet);
        int rows = this.Width();
        int columns = this.Height();

        // When Width() is exactly 65536, column format entries move too. A move to a lower Y runs
        // ascending and a move to a higher Y runs descending, so no entry is overwritten before it
        // has moved: moving Y 2 to Y 3 handles the last column first.
        if (this.Width() == 65536)
        {
            if (range.FirstY >= firstY)
            {
                for (int i = 0; i < columns; i++)
                {
                    MoveColumnFormat(range.FirstY + i, firstY + i);
                }
            }
            else
            {
                for (int i = columns - 1; i >= 0; i--)
                {
                    MoveColumnFormat(range.FirstY + i, firstY + i);
                }
            }
        }

        // The same ordering rule applies to row blocks when Height() is exactly 256.
        if (this.Height() == 256)
        {
            if (range.FirstX >= firstX)
            {
                for (int i = 0; i < rows; i++)
                {
                    MoveRowBlock(range.FirstX + i, firstX + i);
                }
            }
            else
            {
                for (int i = rows - 1; i >= 0; i--)
                {
                    MoveRowBlock(range.FirstX + i, firstX + i);
                }
            }
        }

        // Move the cells, backwards when the target overlaps the source ahead of it
        bool overlapsBelow = firstX > range.FirstX && firstX <= range.LastX && firstY >= range.FirstY && firstY <= range.LastY;
        bool overlapsRight = firstX >= range.FirstX && firstX <= range.LastX && firstY > range.FirstY && firstY <= range.LastY;
        // Example: X 0..4 moved to X 2 makes overlapsBelow true, so x runs down from 4 and row 4
        // reaches row 6 before row 2 is overwritten. A move to a lower origin runs forward for the
        // same reason.
        if (overlapsBelow || overlapsRight)
        {
            for (int x = rows - 1; x >= 0; x--)
            {
                for (int y = columns - 1; y >= 0; y--)
                {
                    MoveCell(x, y, firstX, firstY);
                }
            }
        }
        else
        {
            for (int x = 0; x < rows; x++)
            {
                for (int y = 0; y < columns; y++)
                {
                    MoveCell(x, y, firstX, firstY);
                }
            }
        }

        // Update references in the cells outside the new position
        for (int i = 0; i < m_sheet.Cells().Count; i++)
        {
            Track track = m_sheet.Cells().BlockAt(i);
            for (int j = 0; j < track.Count(); j++)
            {
                Cell cell = track.GetEvent(j);
                if (!cell.IsRecord())
                {
                    continue;
                }
                // Cells now inside the moved block were already rewritten by MoveCell, so only
                // cells outside it are handled here. Locked cells refresh their shared formulas,
                // and array cells are then skipped.
                if (cell.Row() >= firstX && cell.Row() <= target.range.LastX &&
                    cell.Column() >= firstY && cell.Column() <= target.range.LastY)
                {
                    continue;
                }
                if (cell.IsLocked())
                {
                    cell.RefreshSharedFormulas();
                }
                if (cell.IsArray())
                {
                    continue;
                }
                byte[] data = cell.RawData();
                // WriteTail is given the old bounds because range is not replaced until the end of
                // the method.
                SerializerDispatch.WriteTail(range, firstX, firstY, m_sheet.Document(), true, data, -1, -1);
                cell.RawData(data);
            }
        }

        // Update named ranges
        Worksheet2 document = m_sheet.Document();
        // Named range definitions are rewritten the same way, and records with no data are
        // skipped.
        NamedRangeCollection names = document.Records().NamedRanges;
        for (int i = 0; i < names.Count; i++)
        {
            CellRecord record = names.GetItem(i);
            byte[] data = record.Data();
            if (data != null)
            {
                SerializerDispatch.WriteTail(range, firstX, firstY, m_sheet.Document(), true, data, -1, -1);
                record.Data(data);
            }
        }

        // Move entries anchored inside the range
        for (int i = 0; i < document.Rows().Count; i++)
        {
            // Only entries anchored inside the old bounds move. The anchor shifts with the block
            // and the body keeps its offset from the anchor: anchor (3,5) in a block at (2,4)
            // moved to (10,20) becomes (11,21), and a body Left of 4 becomes 12.
            CellEntry2 entry = document.Rows().ItemAt(i);
            if (entry.Span < range.FirstX || entry.Span > range.LastX ||
                entry.Width < range.FirstY || entry.Width > range.LastY)
            {
                continue;
            }
            int offsetX = entry.Span - range.FirstX;
            int offsetY = entry.Width - range.FirstY;
            int oldX = entry.Span;
            int oldY = entry.Width;
            entry.Span = firstX + offsetX;
            entry.Width = firstY + offsetY;
            offsetX = entry.Body.Left() - oldX;
            offsetY = entry.Body.Top() - oldY;
            entry.Body.Left(entry.Span + offsetX);
            entry.Body.Top(entry.Width + offsetY);
        }

        // The notifier is told about the move while range still holds the old bounds; after that
        // the bounds are rebuilt from the new origin and the unchanged size.
        m_sheet.Notifier().MoveRangeTo(range, rows, columns, firstX, firstY);
        range = default(RangeBounds);
        range.FirstX = firstX;
        range.FirstY = firstY;
        range.LastX = firstX + rows - 1;
        range.LastY = firstY + columns - 1;
        // Reapplying the name makes its named-range formula follow the new bounds.
        if (m_name != null)
        {
            this.Name(m_name);
        }
    }

    /// <summary>
    /// Attaches each source cell to the matching target cell, and detaches target cells that have
    /// no source counterpart. On each axis the copied area is the smaller of the two ranges, so a 5
    /// by 5 source copied into a 3 by 4 target copies 3 by 4 cells.
    /// </summary>
    public void CopyCells(CellRange6 source)
    {
        this.SheetData().Document().Reset();
        if (source.m_sheet.Document().Workbook().Count != 0)
        {
            m_sheet.Document().Workbook().MoveRange(source.m_sheet.Document().Workbook(), source.Bounds, this.Bounds);
        }

        RangeBounds from = source.range;
        RangeBounds to = range;
        int rows = from.LastX - from.FirstX + 1;
        int columns = from.LastY - from.FirstY + 1;
        int targetRows = to.LastX - to.FirstX + 1;
        int targetColumns = to.LastY - to.FirstY + 1;
        if (rows > targetRows)
        {
            rows = targetRows;
        }
        if (columns > targetColumns)
        {
            columns = targetColumns;
        }

        // On the same sheet, a target that starts later in X and not earlier in Y, within the
        // copied extent, would overwrite source cells still to be read. That case runs from the
        // last offset back to the first.
        if (ReferenceEquals(source.m_sheet, m_sheet) &&
            to.FirstX > from.FirstX && to.FirstX <= from.FirstX + rows &&
            to.FirstY >= from.FirstY && to.FirstY <= from.FirstY + columns)
        {
            for (int x = rows - 1; x >= 0; x--)
            {
                for (int y = columns - 1; y >= 0; y--)
                {
                    Cell cell = source.m_sheet.GetCellOrCreate(from.FirstX + x, from.FirstY + y);
                    if (cell != null)
                    {
                        m_sheet.GetCellFlagged(to.FirstX + x, to.FirstY + y, false).Attach(cell);
                    }
                    else
                    {
                        Cell old = m_sheet.GetCellOrCreate(to.FirstX + x, to.FirstY + y);
                        if (old != null)
                        {
                            old.DetachFromSheet();
                        }
                    }
                }
            }
            return;
        }

        for (int x = 0; x < rows; x++)
        {
            for (int y = 0; y < columns; y++)
            {
                Cell cell = source.m_sheet.GetCellOrCreate(from.FirstX + x, from.FirstY + y);
                if (cell != null)
                {
                    m_sheet.GetCellFlagged(to.FirstX + x, to.FirstY + y, false).Attach(cell);
                }
                else
                {
                    Cell old = m_sheet.GetCellOrCreate(to.FirstX + x, to.FirstY + y);
                    if (old != null)
                    {
                        old.DetachFromSheet();
                    }
                }
            }
        }
        RemoveMergedOverlapping(to);
    }

    /// <summary>
    /// Works like CopyCells, with the same size clipping, overlap test and reverse order, but each
    /// cell goes through CopyCellValue.
    /// </summary>
    public void CopyValues(CellRange6 source)
    {
        RangeBounds from = source.range;
        RangeBounds to = range;
        int rows = from.LastX - from.FirstX + 1;
        int columns = from.LastY - from.FirstY + 1;
        int targetRows = to.LastX - to.FirstX + 1;
        int targetColumns = to.LastY - to.FirstY + 1;
        if (rows > targetRows)
        {
            rows = targetRows;
        }
        if (columns > targetColumns)
        {
            columns = targetColumns;
        }

        if (ReferenceEquals(source.m_sheet, m_sheet) &&
            to.FirstX > from.FirstX && to.FirstX <= from.FirstX + rows &&
            to.FirstY >= from.FirstY && to.FirstY <= from.FirstY + columns)
        {
            for (int x = rows - 1; x >= 0; x--)
            {
                for (int y = columns - 1; y >= 0; y--)
                {
                    CopyCellValue(source, from.FirstX + x, from.FirstY + y, to.FirstX + x, to.FirstY + y);
                }
            }
            return;
        }

        for (int x = 0; x < rows; x++)
        {
            for (int y = 0; y < columns; y++)
            {
                CopyCellValue(source, from.FirstX + x, from.FirstY + y, to.FirstX + x, to.FirstY + y);
            }
        }
        RemoveMergedOverlapping(to);
    }

    /// <summary>
    /// A non-formula value is copied as an object, while a formula is copied by parsing the
    /// source's DisplayText into the target. A missing source cell detaches any target cell.
    /// </summary>
    private void CopyCellValue(CellRange6 source, int sourceX, int sourceY, int targetX, int targetY)
    {
        Cell cell = source.m_sheet.GetCellOrCreate(sourceX, sourceY);
        if (cell != null)
        {
            if (cell.ValueKind() != ValueKind8.Formula)
            {
                m_sheet.GetCellFlagged(targetX, targetY, false).SetObject(cell.Content);
            }
            else
            {
                m_sheet.GetCellFlagged(targetX, targetY, false).ParseAndSetText(cell.DisplayText());
            }
            return;
        }
        Cell old = m_sheet.GetCellOrCreate(targetX, targetY);
        if (old != null)
        {
            old.DetachFromSheet();
        }
    }

    /// <summary>
    /// Calls StripMarkers on unit-scale regions whose first row lies within the X extent of bounds
    /// and whose column span overlaps its Y extent. Regions that start above or below the X extent
    /// are left alone even if they reach into bounds.
    /// </summary>
    internal void RemoveMergedOverlapping(RangeBounds bounds)
    {
        foreach (SheetRegion region in this.SheetData().Regions())
        {
            if (!region.IsUnitScale())
            {
                continue;
            }
            if (region.FirstRow() < bounds.FirstX || region.FirstRow() > bounds.LastX)
            {
                continue;
            }
            if (region.FirstColumn() > bounds.LastY || region.LastColumn() < bounds.FirstY)
            {
                continue;
            }
            region.StripMarkers();
        }
    }

    /// <summary>
    /// Clears the format entries for the first target columns, then copies every source entry in
    /// the source Y extent with its key shifted by to.FirstY - from.FirstY: source Y 3, copied from
    /// Y 1 to Y 5, lands on 7.
    /// </summary>
    private void CopyColumnFormats(CellRange6 source, RangeBounds from, RangeBounds to, int columns)
    {
        for (int column = to.FirstY; column < to.FirstY + columns; column++)
        {
            int index = m_sheet.FormatTable().BinarySearchIndex(column);
            if (index != -1)
            {
                m_sheet.FormatTable().RemoveAt(index);
            }
        }
        for (int column = from.FirstY; column <= from.LastY; column++)
        {
            int index = source.m_sheet.FormatTable().BinarySearchIndex(column);
            if (index != -1)
            {
                AttributeValue value = source.m_sheet.FormatTable().GetEntry(index);
                AttributeValue copy = m_sheet.FormatTable().GetOrAddEntry(value.GetCode() + to.FirstY - from.FirstY);
                copy.CopyFrom(value);
            }
        }
    }

    /// <summary>
    /// Row-block counterpart of CopyColumnFormats: target blocks are removed first, then each
    /// source block is copied to its channel shifted by to.FirstX - from.FirstX.
    /// </summary>
    private void CopyRowBlocks(CellRange6 source, RangeBounds from, RangeBounds to, int rows)
    {
        for (int row = to.FirstX; row < to.FirstX + rows; row++)
        {
            int index = m_sheet.Cells().FindBlockIndex(row);
            if (index != -1)
            {
                m_sheet.Cells().RemoveBlockAt(index);
            }
        }
        for (int row = from.FirstX; row <= from.LastX; row++)
        {
            int index = source.m_sheet.Cells().FindBlockIndex(row);
            if (index != -1)
            {
                Track block = source.m_sheet.Cells().BlockAt(index);
                Track copy = m_sheet.Cells().FindOrInsertBlock(block.channel + to.FirstX - from.FirstX, false, true);
                copy.CopyFrom(block);
            }
        }
    }

    /// <summary>
    /// Copies only formatting: column formats and row blocks for the exact sizes tested below, then
    /// a format index for each cell, then merged areas and subtotal regions. Cell content is not
    /// touched.
    /// </summary>
    public void CopyWithFormat(CellRange6 source)
    {
        PropertyBag options = new PropertyBag(false, CopyFlag.Range);
        RangeBounds from = source.range;
        RangeBounds to = range;
        int rows = from.LastX - from.FirstX + 1;
        int columns = from.LastY - from.FirstY + 1;
        int targetRows = to.LastX - to.FirstX + 1;
        int targetColumns = to.LastY - to.FirstY + 1;
        if (rows > targetRows)
        {
            rows = targetRows;
        }
        if (columns > targetColumns)
        {
            columns = targetColumns;
        }

        if (rows == 65536)
        {
            CopyColumnFormats(source, from, to, columns);
        }
        if (columns == 256)
        {
            CopyRowBlocks(source, from, to, rows);
        }

        // Within one context a format index is reused as it is. Across contexts the source format
        // object is fetched and applied, so the target context assigns its own index.
        bool sameContext = ReferenceEquals(m_sheet.Context, source.m_sheet.Context);
        for (int x = 0; x < rows; x++)
        {
            for (int y = 0; y < columns; y++)
            {
                // GetMergedFormatIndex may return an index that carries the bottom border of the
                // cell just above the source range.
                int sourceIndex = source.GetMergedFormatIndex(from.FirstX + x, from.FirstY + y);
                int targetIndex = m_sheet.GetNodeHeight(to.FirstX + x, to.FirstY + y);
                // Cells that already carry the same index are skipped, as are cells where both
                // sides have no format of their own (-1 or DefaultFormatIndex).
                if (sourceIndex == targetIndex && sameContext)
                {
                    continue;
                }
                bool sourceIsDefault = sourceIndex == -1 || sourceIndex == DefaultFormatIndex;
                if (sourceIsDefault && (targetIndex == -1 || targetIndex == DefaultFormatIndex))
                {
                    continue;
                }
                Cell cell = m_sheet.GetCellFlagged(to.FirstX + x, to.FirstY + y, false);
                if (sameContext || sourceIsDefault)
                {
                    cell.SetState(sourceIndex);
                }
                else
                {
                    cell.CompareKey(source.m_sheet.Context().GetFormat(sourceIndex));
                }
            }
        }

        CopyMergedCells(source, false);
        if (source.m_sheet.Document().Subtotals2().Count != 0)
        {
            m_sheet.Document().Subtotals2().ShiftRegions(source.m_sheet.Document().Subtotals2(), source.range, range, options, false);
        }
    }

    /// <summary>
    /// Returns the format index at (x, y) in this range's sheet. On the range's first X, when the
    /// cell has no top border and the cell above has a bottom border, a copy of the format is built
    /// with that border as its top edge, and its index is returned instead. This way a border drawn
    /// just above the range survives the copy.
    /// </summary>
    private int GetMergedFormatIndex(int x, int y)
    {
        WorkbookContext context = m_sheet.Context();
        int index = m_sheet.GetNodeHeight(x, y);
        CellFormat7 format = context.rhx();
        CellFormat7 merged = null;
        // -1 and DefaultFormatIndex both start from the context's rhx() format.
        if (index != -1 && index != DefaultFormatIndex)
        {
            format = context.Formats().ItemAt(index);
        }

        // Take over the bottom border of the cell above the range as top border
        if (x == range.FirstX && x != 0 && format.Annotation2().GetBorder(BorderEdge.Top).Style() == ImageLayer.None)
        {
            // x == 0 never reaches this lookup, since there is no row above it.
            Cell above = m_sheet.GetCellOrCreate(x - 1, y);
            if (above != null && above.IsValidState())
            {
                CellFormat7 aboveFormat = above.CreateCellRange();
                if (aboveFormat.Annotation2().GetBorder(BorderEdge.Bottom).Style() != ImageLayer.None)
                {
                    merged = new CellFormat7(context);
                    merged.CopyFrom(format);
                    BorderFormat top = merged.Annotation2().GetBorder(BorderEdge.Top);
                    top.Style(aboveFormat.Annotation2().GetBorder(BorderEdge.Bottom).Style());
                    top.line.CopyFrom(aboveFormat.Annotation2().GetBorder(BorderEdge.Bottom).line);
                }
            }
        }

        if (merged != null)
        {
            index = context.Formats().IndexOf(merged);
        }
        return index;
    }

    /// <summary>
    /// Drops merged areas lying wholly inside the target, then copies each source merged area lying
    /// wholly inside the source bounds to the same offset from the target origin. With transpose
    /// the offsets and extents swap axes. Example: area X 1..2 Y 3..3 with source origin (0,0) and
    /// target origin (10,20) lands at X 11..12 Y 23..23, or at X 13..13 Y 21..22 when transposed.
    /// </summary>
    private void CopyMergedCells(CellRange6 source, bool transpose)
    {
        RangeBounds target = this.Bounds;
        RangeBounds origin = source.Bounds;

        // Remove merged areas lying inside the target
        for (int i = 0; i < m_sheet.Notifier().Count; i++)
        {
            RangeBounds merged = m_sheet.Notifier()[i];
            if (merged.FirstX >= target.FirstX && merged.LastX <= target.LastX &&
                merged.FirstY >= target.FirstY && merged.LastY <= target.LastY)
            {
                m_sheet.Notifier().RemoveAt(i);
                // Stepping i back after RemoveAt keeps the loop on the item that moved into slot
                // i.
                i--;
            }
        }

        // Count is read once, so the loop covers only the areas present before copying, even when
        // source and target share a sheet and Add grows that same list.
        int count = source.m_sheet.Notifier().Count;
        for (int i = 0; i < count; i++)
        {
            RangeBounds merged = source.m_sheet.Notifier()[i];
            if (merged.FirstX < origin.FirstX || merged.LastX > origin.LastX ||
                merged.FirstY < origin.FirstY || merged.LastY > origin.LastY)
            {
                continue;
            }
            int offsetX = merged.FirstX - origin.FirstX;
            int offsetY = merged.FirstY - origin.FirstY;
            int width = merged.LastX - merged.FirstX + 1;
            int height = merged.LastY - merged.FirstY + 1;
            RangeBounds copy = default(RangeBounds);
            if (!transpose)
            {
                copy.FirstX = target.FirstX + offsetX;
                copy.LastX = copy.FirstX + width - 1;
                copy.FirstY = target.FirstY + offsetY;
                copy.LastY = copy.FirstY + height - 1;
            }
            else
            {
                copy.FirstX = target.FirstX + offsetY;
                copy.LastX = copy.FirstX + height - 1;
                copy.FirstY = target.FirstY + offsetX;
                copy.LastY = copy.FirstY + width - 1;
            }
            m_sheet.Notifier().Add(copy);
        }
    }

    /// <summary>
    /// When the source is one Y index high and the target is higher, the paste repeats once per
    /// target Y with range narrowed to that single Y, and the bounds are restored afterwards. A
    /// target of Y 3..5 gives three passes, at Y 3, 4 and 5.
    /// </summary>
    public void Paste(CellRange6 source, LabelState state)
    {
        if (this.Height() == 1 || source.Height() != 1)
        {
            PasteCore(source, state);
            return;
        }
        int first = this.FirstRow;
        int count = this.Height();
        for (int i = 0; i < count; i++)
        {
            range.LastY = i + first;
            range.FirstY = range.LastY;
            PasteCore(source, state);
        }
        range.FirstY = first;
        range.LastY = first + count - 1;
    }

    /// <summary>
    /// state.Target selects which parts are copied, and state.Visible selects transposed placement.
    /// ColumnWidths is handled alone and returns early; every other target passes through the
    /// switches below, each of which adds one kind of data.
    /// </summary>
    private void PasteCore(CellRange6 source, LabelState state)
    {
        Allocator sourceSheet = source.m_sheet;
        if (state.Target == MergeState.ColumnWidths)
        {
            for (int column = source.Bounds.FirstY; column <= source.Bounds.LastY; column++)
            {
                int offset = column - source.Bounds.FirstY;
                double width = sourceSheet.GetColumnWidthChars(column);
                double current = m_sheet.GetColumnWidthChars(this.Bounds.FirstY + offset);
                // Only widths that differ by more than double.Epsilon are written, so columns with
                // equal widths are left untouched.
                if (Math.Abs(width - current) > double.Epsilon)
                {
                    m_sheet.SetColumnWidth(this.Bounds.FirstY + offset, width);
                }
            }
            return;
        }

        PropertyBag options = new PropertyBag(false);
        // The transposed list has no Formats case, so with Visible set a Formats paste copies only
        // merged areas and subtotal regions below.
        if (state.Visible)
        {
            switch (state.Target)
            {
                case MergeState.All:
                case MergeState.AllExceptBorders:
                case MergeState.Formulas:
                case MergeState.FormulasAndNumberFormats:
                case MergeState.Values:
                case MergeState.ValuesAndNumberFormats:
                    PasteTransposed(source, state);
                    break;
            }
        }
        else
        {
            switch (state.Target)
            {
                case MergeState.All:
                case MergeState.AllExceptBorders:
                case MergeState.Formats:
                case MergeState.Formulas:
                case MergeState.FormulasAndNumberFormats:
                case MergeState.Values:
                case MergeState.ValuesAndNumberFormats:
                    PasteDirect(source, state);
                    break;
            }
        }

        switch (state.Target)
        {
            case MergeState.All:
            case MergeState.AllExceptBorders:
            case MergeState.Formats:
                // Merged areas and subtotal regions are transposed together with the cells when
                // Visible is set.
                CopyMergedCells(source, state.Visible);
                m_sheet.Document().Subtotals2().ShiftRegions(source.m_sheet.Document().Subtotals2(), source.Bounds, this.Bounds, options, state.Visible);
                break;
        }

        switch (state.Target)
        {
            case MergeState.All:
            case MergeState.AllExceptBorders:
            case MergeState.Comments:
                m_sheet.Document().Rows().CopyRangeTo(source, this, state.Visible);
                break;
        }

        switch (state.Target)
        {
            case MergeState.All:
            case MergeState.AllExceptBorders:
            case MergeState.Validation:
                m_sheet.Document().Rows2().Relocate(source.m_sheet.Document().Rows2(), source.Bounds, this.Bounds, options, state.Visible);
                break;
        }

        switch (state.Target)
        {
            case MergeState.All:
            case MergeState.AllExceptBorders:
                // Sorting entries are copied only for pastes that are not transposed, and only
                // when the source has any.
                if (source.m_sheet.Document().Sorting().Count != 0 && !state.Visible)
                {
                    m_sheet.Document().Sorting().CopyRange(source.m_sheet.Document().Sorting(), source.range, range, options);
                }
                break;
        }
    }

    /// <summary>
    /// Source offset (row, column) is written to target offset (column, row): the source cell at
    /// row 0, column 2 lands on target X FirstX + 2, Y FirstY. With state.Enabled, missing source
    /// rows or cells leave the target unchanged; otherwise the matching target cells are cleared by
    /// Synchronize with null.
    /// </summary>
    private void PasteTransposed(CellRange6 source, LabelState state)
    {
        int rows = source.Bounds.LastX - source.Bounds.FirstX + 1;
        int columns = source.Bounds.LastY - source.Bounds.FirstY + 1;
        for (int row = 0; row < rows; row++)
        {
            Track track = source.m_sheet.GetRowHandle(row + source.Bounds.FirstX);
            if (track == null)
            {
                if (state.Enabled)
                {
                    continue;
                }
                for (int column = 0; column < columns; column++)
                {
                    Cell cell = m_sheet.GetCellOrCreate(column + this.Bounds.FirstX, row + this.Bounds.FirstY);
                    if (cell != null)
                    {
                        cell.Synchronize(null, state.Target);
                    }
                }
                continue;
            }

            for (int column = 0; column < columns; column++)
            {
                Cell sourceCell = track.FindEventAtOrAfter(column + source.Bounds.FirstY);
                if (sourceCell != null)
                {
                    Cell cell = m_sheet.GetCellFlagged(column + this.Bounds.FirstX, row + this.Bounds.FirstY, false);
                    cell.Synchronize(sourceCell, state.Target);
                }
                else if (!state.Enabled)
                {
                    Cell cell = m_sheet.GetCellOrCreate(column + this.Bounds.FirstX, row + this.Bounds.FirstY);
                    if (cell != null)
                    {
                        cell.Synchronize(null, state.Target);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same placement without transposing. When source and target are on the same sheet and
    /// IntersectRanges reports an overlap, the source cells are snapshotted first.
    /// </summary>
    private void PasteDirect(CellRange6 source, LabelState state)
    {
        int rows = source.Bounds.LastX - source.Bounds.FirstX + 1;
        int columns = source.Bounds.LastY - source.Bounds.FirstY + 1;

        object overlap = null;
        if (ReferenceEquals(m_sheet, source.m_sheet))
        {
            overlap = RangeUtilities.IntersectRanges(source.Bounds, this.Bounds);
        }

        if (overlap != null)
        {
            // Take a snapshot of the overlapping cells before they are overwritten
            RangeBounds shared = (RangeBounds)overlap;
            // Source cells inside the overlap are copied into new Cell objects, because writing
            // the target would change them before they are read. Cells outside the overlap are
            // never written by this paste and are kept by reference. Rows with no source block
            // stay null in the snapshot.
            Cell[][] snapshot = new Cell[rows][];
            for (int row = 0; row < rows; row++)
            {
                Track track = source.m_sheet.GetRowHandle(row + source.Bounds.FirstX);
                if (track == null)
                {
                    continue;
                }
                snapshot[row] = new Cell[columns];
                for (int column = 0; column < columns; column++)
                {
                    Cell cell = track.FindEventAtOrAfter(column + source.Bounds.FirstY);
                    if (cell == null)
                    {
                        continue;
                    }
                    if (cell.Row() < shared.FirstX || cell.Row() > shared.LastX ||
                        cell.Column() < shared.FirstY || cell.Column() > shared.LastY)
                    {
                        snapshot[row][column] = cell;
                    }
                    else
                    {
                        Cell copy = new Cell(cell.Row(), (short)cell.Column(), source.m_sheet);
                        copy.Merge(cell);
                        snapshot[row][column] = copy;
                    }
                }
            }

            for (int row = 0; row < rows; row++)
            {
                // A null snapshot row means the source row had no block. Unless Enabled is set,
                // the existing target cells in that row are cleared, and a target row without a
                // block is skipped.
                if (snapshot[row] == null)
                {
                    if (state.Enabled)
                    {
                        continue;
                    }
                    Track targetTrack = m_sheet.GetRowHandle(row + this.Bounds.FirstX);
                    if (targetTrack == null)
                    {
                        continue;
                    }
                    for (int column = 0; column < columns; column++)
                    {
                        Cell cell = targetTrack.FindEventAtOrAfter(column + this.Bounds.FirstY);
                        if (cell != null)
                        {
                            cell.Synchronize(null, state.Target);
                        }
                    }
                    continue;
                }

                for (int column = 0; column < columns; column++)
                {
                    if (snapshot[row][column] != null)
                    {
                        Cell cell = m_sheet.GetCellFlagged(row + this.Bounds.FirstX, column + this.Bounds.FirstY, false);
                        cell.Synchronize(snapshot[row][column], state.Target);
                    }
                    else if (!state.Enabled)
                    {
                        Cell cell = m_sheet.GetCellOrCreate(row + this.Bounds.FirstX, column + this.Bounds.FirstY);
                        if (cell != null)
                        {
                            cell.Synchronize(null, state.Target);
                        }
                    }
                }
            }
            return;
        }

        // With no overlap, source cells are read and written in one pass, following the same
        // Enabled rule for missing rows and cells.
        for (int row = 0; row < rows; row++)
        {
            Track track = source.m_sheet.GetRowHandle(row + source.Bounds.FirstX);
            if (track == null)
            {
                if (state.Enabled)
                {
                    continue;
                }
                Track targetTrack = m_sheet.GetRowHandle(row + this.Bounds.FirstX);
                if (targetTrack == null)
                {
                    continue;
                }
                for (int column = 0; column < columns; column++)
                {
                    Cell cell = targetTrack.FindEventAtOrAfter(column + this.Bounds.FirstY);
                    if (cell != null)
                    {
                        cell.Synchronize(null, state.Target);
                    }
                }
                continue;
            }

            for (int column = 0; column < columns; column++)
            {
                Cell sourceCell = track.FindEventAtOrAfter(column + source.Bounds.FirstY);
                if (sourceCell != null)
                {
                    Cell cell = m_sheet.GetCellFlagged(row + this.Bounds.FirstX, column + this.Bounds.FirstY, false);
                    cell.Synchronize(sourceCell, state.Target);
                }
                else if (!state.Enabled)
                {
                    Cell cell = m_sheet.GetCellOrCreate(row + this.Bounds.FirstX, column + this.Bounds.FirstY);
                    if (cell != null)
                    {
                        cell.Synchronize(null, state.Target);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Copies content, formats, the name, merged areas and sheet-level collections from source.
    /// Copying a range onto itself at the same origin, when it fits within this range's size, does
    /// nothing.
    /// </summary>
    public void CopyAll(CellRange6 source)
    {
        this.SheetData().Document().Reset();
        if (ReferenceEquals(m_sheet, source.m_sheet) &&
            source.FirstColumn == this.FirstColumn && source.FirstRow == this.FirstRow &&
            source.Width() <= this.Width() && source.Height() <= this.Height())
        {
            return;
        }

        PropertyBag options = new PropertyBag(false, CopyFlag.Range);
        RangeBounds from = source.range;
        RangeBounds to = range;
        int rows = from.LastX - from.FirstX + 1;
        int columns = from.LastY - from.FirstY + 1;
        int targetRows = to.LastX - to.FirstX + 1;
        int targetColumns = to.LastY - to.FirstY + 1;
        if (rows > targetRows)
        {
            rows = targetRows;
        }
        if (columns > targetColumns)
        {
            columns = targetColumns;
        }

        // Source record cells flagged as dirty are unmerged before anything is copied.
        for (int x = from.FirstX; x <= from.LastX; x++)
        {
            Track track = source.m_sheet.GetRowHandle(x);
            if (track == null)
            {
                continue;
            }
            for (int y = from.FirstY; y <= from.LastY; y++)
            {
                Cell cell = track.FindEventAtOrAfter(y);
                if (cell != null && cell.IsRecord() && cell.IsDirty())
                {
                    cell.Unmerge();
                }
            }
        }

        // Column formats and row blocks use the same exact-size tests and helpers as
        // CopyWithFormat.
        if (rows == 65536)
        {
            CopyColumnFormats(source, from, to, columns);
        }
        if (columns == 256)
        {
            CopyRowBlocks(source, from, to, rows);
        }

        // Same overlap test and reverse order as CopyCells, with Assign in place of Attach.
        if (ReferenceEquals(source.m_sheet, m_sheet) &&
            to.FirstX > from.FirstX && to.FirstX <= from.FirstX + rows &&
            to.FirstY >= from.FirstY && to.FirstY <= from.FirstY + columns)
        {
            for (int x = rows - 1; x >= 0; x--)
            {
                for (int y = columns - 1; y >= 0; y--)
                {
                    Cell cell = source.m_sheet.GetCellOrCreate(from.FirstX + x, from.FirstY + y);
                    if (cell != null)
                    {
                        Cell copy = m_sheet.GetCellFlagged(to.FirstX + x, to.FirstY + y, false);
                        copy.Assign(cell);
                    }
                    else
                    {
                        Cell old = m_sheet.GetCellOrCreate(to.FirstX + x, to.FirstY + y);
                        if (old != null)
                        {
                            old.DetachFromSheet();
                        }
                    }
                }
            }
        }
        else
        {
            // The forward path works one row block at a time. A source row without a block clears
            // the matching cells of an existing target block, and a missing target block is
            // skipped.
            for (int x = 0; x < rows; x++)
            {
                Track sourceTrack = source.m_sheet.GetRowHandle(from.FirstX + x);
                if (sourceTrack != null)
                {
                    Track targetTrack = m_sheet.Cells().FindOrInsertBlock(to.FirstX + x, false, true);
                    for (int y = 0; y < columns; y++)
                    {
                        Cell cell = sourceTrack.FindEventAtOrAfter(from.FirstY + y);
                        if (cell != null)
                        {
                            Cell copy = targetTrack.FindEvent(to.FirstY + y);
                            copy.Assign(cell);
                        }
                        else
                        {
                            Cell old = targetTrack.FindEventAtOrAfter(to.FirstY + y);
                            if (old != null)
                            {
                                old.DetachFromSheet();
                            }
                        }
                    }
                }
                else
                {
                    Track targetTrack = m_sheet.GetRowHandle(to.FirstX + x);
                    if (targetTrack == null)
                    {
                        continue;
                    }
                    for (int y = 0; y < columns; y++)
                    {
                        Cell old = targetTrack.FindEventAtOrAfter(to.FirstY + y);
                        if (old != null)
                        {
                            old.DetachFromSheet();
                        }
                    }
                }
            }
            RemoveMergedOverlapping(to);
        }

        // Collection-level data follow the cells. Each collection is copied only when the source
        // has entries, except the rows collection, which is always given the range.
        m_sheet.Document().Rows().CopyRangeTo(source, this, false);
        // The name is copied by plain assignment, so no named-range formula is rebuilt.
        m_name = source.m_name;
        CopyMergedCells(source, false);
        if (source.m_sheet.Document().Workbook().Count != 0)
        {
            m_sheet.Document().Workbook().MoveRange(source.m_sheet.Document().Workbook(), source.Bounds, this.Bounds);
        }
        if (source.m_sheet.Document().Sorting().Count != 0)
        {
            m_sheet.Document().Sorting().CopyRange(source.m_sheet.Document().Sorting(), source.range, range, options);
        }
        if (source.m_sheet.Document().Rows2().Count != 0)
        {
            m_sheet.Document().Rows2().Relocate(source.m_sheet.Document().Rows2(), source.range, range, options, false);
        }
        if (source.m_sheet.Document().Subtotals2().Count != 0)
        {
            m_sheet.Document().Subtotals2().ShiftRegions(source.m_sheet.Document().Subtotals2(), source.range, range, options, false);
        }
    }

    /// <summary>
    /// Combines the sheet name and Reference into a location, then formats it together with the
    /// name when one is set, or on its own otherwise.
    /// </summary>
    public override string ToString()
    {
        string location = string.Concat(m_sheet.Document().SheetName, "", this.Reference);
        if (m_name != null)
        {
            return string.Format("", m_name, location);
        }
        return string.Format("", location);
    }
}
