/*
 * Keeps an ordered list of SheetRegion objects for one worksheet and finds, adds, copies and
 * removes them. Lookups scan the list from the front and return the first match, or null when
 * nothing matches. AddRecord, AddRangeByAddress and CopyFrom first increment the rfg counter
 * reached through the parent sheet's Records(). They then pass the new value both as the suffix of
 * the region's name and as the third constructor argument. The removal loops let each region's
 * Try* method decide whether it is dropped.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordList8 : CollectionBase
{
    #region ** fields
    /// <summary>
    /// Owning worksheet; its Records() object carries the rfg counter shared by every region this
    /// list creates.
    /// </summary>
    private Worksheet2 fParentSheet;
    #endregion

    #region ** constructor
    internal RecordList8(Worksheet2 sheet)
    {
        fParentSheet = sheet;
    }
    #endregion

    #region ** properties
    /// <summary>
    /// An out-of-range index throws ArgumentOutOfRangeException from the underlying ArrayList.
    /// </summary>
    public SheetRegion this[int index]
    {
        get
        {
            return (SheetRegion)this.InnerList[index];
        }
    }

    /// <summary>
    /// Get region by name
    /// </summary>
    public SheetRegion this[string strName]
    {
        get
        {
            for (int i = 0; i < InnerList.Count; i++)
            {
                SheetRegion _Region = (SheetRegion)InnerList[i];
                // Comparison is case-insensitive because both sides are upper-cased; with a
                // non-empty list, a null strName throws NullReferenceException.
                if (_Region.BaseName().ToUpper() == strName.ToUpper())
                    return _Region;
            }
            return null;
        }
    }

    internal Worksheet2 Owner()
    {
        return fParentSheet;
    }
    #endregion

    #region ** methods
    internal CellFormat7 GetCell(int rowIndex, int columnIndex)
    {
        // Delegates to the first region whose bounds cover the cell; returns null when no region
        // does.
        SheetRegion region = FindRecord(rowIndex, columnIndex);
        if (region != null)
            return region.GetCell(rowIndex, columnIndex);
        return null;
    }

    internal void CopyFrom(RecordList8 source)
    {
        // Clearing first makes the list mirror the source instead of appending to what was already
        // here.
        Clear();
        for (int i = 0; i < source.Count; i++)
        {
            SheetRegion sourceRegion = source[i];
            // Each copy takes a fresh number from the shared counter rather than the source
            // region's number; with rfg at 4 and two source regions, the copies get 5 and 6.
            fParentSheet.Records().rfg++;
            SheetRegion region = new SheetRegion(this, string.Concat(RecordTableEnumerator.b("", 8), fParentSheet.Records().rfg), fParentSheet.Records().rfg);
            region.CopyFrom(sourceRegion);
            InnerList.Add(region);
        }
    }

    /// <summary>
    /// Find the region that holds a cell
    /// </summary>
    /// <param name="rowIndex">Row index</param>
    /// <param name="columnIndex">Column index</param>
    /// <returns>Region</returns>
    internal SheetRegion FindRecord(int rowIndex, int columnIndex)
    {
        for (int i = 0; i < Count; i++)
        {
            SheetRegion region = (SheetRegion)InnerList[i];
            // Bounds are inclusive on both ends: a region spanning rows 2–5 and columns 1–3
            // matches (5,3) but not (6,3). If regions overlap, the earliest in the list wins.
            if (rowIndex < region.FirstRow() || rowIndex > region.LastRow())
                continue;
            if (columnIndex < region.FirstColumn() || columnIndex > region.LastColumn())
                continue;
            return region;
        }
        return null;
    }

    /// <summary>
    /// Get region by display name
    /// </summary>
    internal SheetRegion FindByName(string strName)
    {
        for (int i = 0; i < InnerList.Count; i++)
        {
            SheetRegion _Region = (SheetRegion)InnerList[i];
            // Same search as the string indexer, but matched against DisplayName() instead of
            // BaseName().
            if (_Region.DisplayName().ToUpper() == strName.ToUpper())
                return _Region;
        }
        return null;
    }

    internal SheetRegion FindById(int id)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i].BaseIndex() == id)
                return this[i];
        }
        return null;
    }

    internal bool ContainsCell(int rowIndex, int columnIndex)
    {
        for (int i = 0; i < Count; i++)
        {
            SheetRegion region = this[i];
            // Only regions with a formula value take part. The row must equal the range's FirstX,
            // and the column must lie between FirstY and LastY inclusive. With FirstX 3, FirstY 2
            // and LastY 4, (3,4) is true and (4,3) is false.
            if (!region.HasFormulaValue())
                continue;
            if (rowIndex != region.EnsureFormulas().CurrentRange.FirstX)
                continue;
            if (columnIndex < region.EnsureFormulas().CurrentRange.FirstY)
                continue;
            if (columnIndex > region.EnsureFormulas().CurrentRange.LastY)
                continue;
            return true;
        }
        return false;
    }

    internal bool AllRecordsMatch(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        for (int i = 0; i < Count; i++)
        {
            // Returns false at the first region for which Overlaps fails; an empty list returns
            // true.
            if (!this[i].Overlaps(firstRow, firstColumn, lastRow, lastColumn))
                return false;
        }
        return true;
    }

    internal void RefreshAll()
    {
        for (int i = 0; i < Count; i++)
        {
            this[i].WriteCellsBack();
        }
    }

    public void CommitAll()
    {
        for (int i = 0; i < Count; i++)
        {
            this[i].StripMarkers();
        }
    }
    #endregion

    #region ** add methods
    public int AddRecord(int firstRow, int firstColumn, int lastRow, int lastColumn, bool flag)
    {
        // The counter is incremented before use, so with rfg at 7 the new region is numbered 8 and
        // its name ends in "8".
        fParentSheet.Records().rfg++;
        SheetRegion region = new SheetRegion(this, string.Concat(RecordTableEnumerator.b("", 5), fParentSheet.Records().rfg), fParentSheet.Records().rfg);
        region.FillCells(firstRow, firstColumn, lastRow, lastColumn, flag);
        base.InnerList.Add(region);
        // The region was appended at the end, so its index is Count - 1.
        return this.Count - 1;
    }

    public int AddRangeByAddress(string firstCell, string lastCell, bool flag)
    {
        int firstRow, lastRow, firstColumn, lastColumn;
        // The first address supplies the top-left row and column and the second the bottom-right;
        // the rest matches AddRecord apart from the name prefix.
        FormatDetector.ParseCellAddress(firstCell, out firstRow, out firstColumn);
        FormatDetector.ParseCellAddress(lastCell, out lastRow, out lastColumn);
        fParentSheet.Records().rfg++;
        SheetRegion region = new SheetRegion(this, string.Concat(RecordTableEnumerator.b("", 6), fParentSheet.Records().rfg), fParentSheet.Records().rfg);
        region.FillCells(firstRow, firstColumn, lastRow, lastColumn, flag);
        base.InnerList.Add(region);
        return this.Count - 1;
    }

    internal int Append(SheetRegion region)
    {
        // Leaves the counter untouched; the region keeps whatever name and number it already had.
        base.InnerList.Add(region);
        return Count - 1;
    }
    #endregion

    #region ** remove methods
    internal void RemoveMatchingCells(int first, int second)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i].TryResize(first, second))
                RemoveAt(i--);
        }
    }

    internal void RemoveMatchingRanges(RangeBounds bounds, int count, ChangeKind kind)
    {
        for (int i = 0; i < Count; i++)
        {
            // Same step-back removal; a region is dropped when its TryMoveCell returns true.
            if (this[i].TryMoveCell(bounds, count, kind))
                RemoveAt(i--);
        }
    }

    internal void RemoveMatchingPairs(int first, int second)
    {
        for (int i = 0; i < Count; i++)
        {
            // Same step-back removal, driven by TryShiftCells.
            if (this[i].TryShiftCells(first, second))
                RemoveAt(i--);
        }
    }

    internal void RemoveRecord(SheetRegion region)
    {
        // Removes by Equals match through the ArrayList and does nothing if the region is absent.
        InnerList.Remove(region);
    }
    #endregion
}
