/*
 * Holds the conditional-format-style cell entries of one sheet group together with the rectangular
 * ranges they apply to, both kept in untyped ArrayLists. Entries are created through the Add
 * methods, which stamp each cell with a running offset taken from the shared WorkbookContext, or
 * they are cloned from another collection by the Copy methods. Ranges arrive from binary records
 * through ReadRanges, are written back eight bytes each by WriteRange, and can be trimmed by
 * SubtractRange, which splits a range around a removed block. Query methods scan the cells for
 * categories, formulas or sheet-name tokens, and SplitCells moves special-category cells into a
 * new collection that shares the same range list.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System;
using System.Collections;
using System.Text;

internal class CellCollection2
{
    /// <summary>
    /// Reference to owning group collection.
    /// </summary>
    internal GroupCollection Sheet;
    /// <summary>
    /// Reference to ArrayList wrapped by this collection.
    /// </summary>
    private ArrayList cells;
    /// <summary>
    /// Reference to ArrayList wrapped by this collection.
    /// </summary>
    internal ArrayList ranges;
    /// <summary>
    /// Set by ReadRanges from bit 0 of the record's third byte, and carried over by every Copy
    /// method.
    /// </summary>
    internal bool RecordFlag;
    internal bool IsFiltered;
    /// <summary>
    /// Shared workbook state; its CellOffset counter is advanced by each AddCell and AddCellValue
    /// call, so offsets stay unique across all collections using the same context.
    /// </summary>
    internal WorkbookContext Context;
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="sheet">Owning group collection.</param>
    internal CellCollection2(GroupCollection sheet)
    {
        // The context comes from the owning group, so the group must already have one when this
        // collection is built.
        this.Sheet = sheet;
        this.ranges = new ArrayList(4);
        this.cells = new ArrayList(3);
        this.RecordFlag = false;
        this.Context = sheet.Context;
    }
    /// <summary>
    /// Creates an empty collection bound to the passed context.
    /// </summary>
    /// <param name="context">Workbook context.</param>
    internal CellCollection2(WorkbookContext context)
    {
        this.ranges = new ArrayList(4);
        this.cells = new ArrayList(3);
        this.RecordFlag = false;
        this.Context = context;
    }
    /// <summary>
    /// Returns internal list wrapped by this collection.
    /// </summary>
    internal ArrayList CellList
    {
        get
        {
            return this.cells;
        }
    }
    /// <summary>
    /// Copies one collection to another.
    /// </summary>
    /// <param name="source">Collection to copy.</param>
    internal void CopyFrom(CellCollection2 source)
    {
        this.RecordFlag = source.RecordFlag;
        // The new range list starts empty; the source's ranges are not carried over, only its
        // cells.
        this.ranges = new ArrayList(source.ranges.Count);
        this.cells = new ArrayList(source.CellCount);
        this.IsFiltered = source.IsFiltered;
        for (int i = 0; i < source.CellCount; i++)
        {
            // Each cell is rebuilt with this collection as its owner and then filled from the
            // source cell with no copy options.
            FormulaCell item = new FormulaCell(this);
            item.CopyFrom(source[i], null);
            this.cells.Add(item);
        }
    }
    internal void CopyWithRange(CellCollection2 source, CellRange5 range)
    {
        this.RecordFlag = source.RecordFlag;
        this.ranges = new ArrayList(source.ranges.Count);
        this.cells = new ArrayList(source.CellCount);
        this.IsFiltered = source.IsFiltered;
        // The copy ends up with exactly one range, the one passed in, whatever ranges the source
        // had.
        this.ranges.Add(range);
        for (int i = 0; i < source.CellCount; i++)
        {
            FormulaCell item = new FormulaCell(this);
            item.CopyFrom(source[i], null);
            this.cells.Add(item);
        }
    }
    internal void CopyWithRanges(CellCollection2 source, ArrayList sourceRanges)
    {
        this.RecordFlag = source.RecordFlag;
        this.ranges = new ArrayList(source.ranges.Count);
        this.cells = new ArrayList(source.CellCount);
        this.IsFiltered = source.IsFiltered;
        // The passed list is stored by reference, so later changes to it or to this collection's
        // ranges show up in both.
        this.ranges = sourceRanges;
        for (int i = 0; i < source.CellCount; i++)
        {
            FormulaCell item = new FormulaCell(this);
            item.CopyFrom(source[i], null);
            this.cells.Add(item);
        }
    }
    /// <summary>
    /// Replaces an existing cell with a new one.
    /// </summary>
    /// <param name="cell">Cell to set.</param>
    /// <param name="index">Index of the existing cell to replace.</param>
    internal void SetCell(FormulaCell cell, int index)
    {
        // On an empty collection the call does nothing; otherwise an out-of-range index throws
        // from the ArrayList setter.
        if (CellCount > 0)
        {
            CellList[index] = cell;
        }
    }
    internal void SplitCells()
    {
        // A single cell is never split, and the next two checks skip the split when every cell, or
        // no cell, has the special category, since one group would then be empty.
        if (CellCount == 1)
        {
            return;
        }
        if (this.HasFlaggedCell())
        {
            return;
        }
        if (!HasLockedCell())
        {
            return;
        }
        CellCollection2 split = new CellCollection2(this.Sheet);
        // The new collection shares this range list, so both keep covering the same cells on the
        // sheet.
        split.ranges = this.ranges;
        for (int i = 0; i < CellCount; i++)
        {
            FormulaCell cell = new FormulaCell(split);
            if (this[i].HasSpecialCategory())
            {
                cell = this[i];
                split.cells.Add(cell);
                // After removal the next cell slides into slot i, so i is stepped back to test it
                // on the next pass.
                cells.RemoveAt(i);
                i--;
            }
        }
        // The split-off collection is registered with the context so that it is handled alongside
        // this one.
        Context.CollectionRegistry.Register(split);
    }
    internal bool HasFlaggedCell()
    {
        // Returns false at the first cell without the special category; an empty collection gives
        // true.
        foreach (FormulaCell cell in this.cells)
        {
            if (!cell.HasSpecialCategory())
            {
                return false;
            }
        }
        return true;
    }
    internal bool HasValuedCell()
    {
        if (CellCount > 0)
        {
            foreach (FormulaCell cell in this.cells)
            {
                // True as soon as any cell's shared formula has a value.
                if (cell.SharedFormula().HasValue)
                {
                    return true;
                }
            }
        }
        return false;
    }
    internal bool HasLockedCell()
    {
        if (CellCount > 0)
        {
            foreach (FormulaCell cell in this.cells)
            {
                if (cell.HasSpecialCategory())
                {
                    return true;
                }
            }
        }
        return false;
    }
    internal bool HasCellWithX()
    {
        if (CellCount > 0)
        {
            foreach (FormulaCell cell in this.cells)
            {
                if (cell.IsSpecialMode())
                {
                    return true;
                }
            }
        }
        return false;
    }
    internal bool HasFormulaCells(bool includeExpressions)
    {
        if (CellCount <= 0)
        {
            return false;
        }
        foreach (FormulaCell cell in cells)
        {
            // Cells are checked in order, and the first one that settles the answer returns it.
            switch (cell.Category())
            {
                case ValueKind3.Expression:
                    // The first Expression cell decides the whole result, even if a later cell
                    // would have matched another case.
                    return includeExpressions;
                case ValueKind3.CellValue:
                    if (cell.HasSpecialCategory || cell.SharedFormula().HasValue)
                    {
                        return true;
                    }
                    break;
                case ValueKind3.ContainsText:
                case ValueKind3.NotContainsText:
                case ValueKind3.BeginsWith:
                case ValueKind3.EndsWith:
                    string text = cell.UnwrappedText();
                    // Text counts as a formula only if it starts with '=' and has more characters,
                    // so "=A1" matches but "=" alone does not.
                    if (text != null && text.Length > 1 && text[0] == '=')
                    {
                        return true;
                    }
                    break;
            }
        }
        return false;
    }
    /// <summary>
    /// Copies one collection to another.
    /// </summary>
    /// <param name="source">Collection to copy.</param>
    /// <param name="options">Copy options.</param>
    internal void CopyWithStyle(CellCollection2 source, CopyOptions options)
    {
        this.RecordFlag = source.RecordFlag;
        this.ranges = new ArrayList(source.ranges.Count);
        this.cells = new ArrayList(source.CellCount);
        this.IsFiltered = source.IsFiltered;
        // Each range is copied field by field into a new value, so the two collections hold
        // separate range lists.
        foreach (CellRange5 range in source.ranges)
        {
            CellRange5 copy = default(CellRange5);
            copy.firstColumn = range.firstColumn;
            copy.firstRow = range.firstRow;
            copy.lastColumn = range.lastColumn;
            copy.lastRow = range.lastRow;
            this.ranges.Add(copy);
        }
        for (int i = 0; i < source.CellCount; i++)
        {
            FormulaCell item = new FormulaCell(this);
            item.CopyFrom(source[i], options);
            this.cells.Add(item);
        }
    }
    /// <summary>
    /// Returns a pair: element 0 is the new cell's index in the cell list, element 1 is the new
    /// range's index in the range list.
    /// </summary>
    public int[] AddRangeWithMetadata(CellRange5 range, ValueKind3 category, ValueKind8 kind, string formula, string sharedFormula)
    {
        int[] result = new int[2];
        result[0] = this.AddCell(category, kind, formula, sharedFormula);
        result[1] = ranges.Add(range);
        return result;
    }
    public int AddRange(CellRange5 range)
    {
        int index = ranges.Add(range);
        // ArrayList.Add returns 0 only when the list was empty, so tokens are rebuilt for all
        // cells only when the first range is added.
        if (index != 0)
        {
            return index;
        }
        for (int i = 0; i < CellList.Count; i++)
        {
            ((FormulaCell)CellList[i]).EnsureTokens();
        }
        return index;
    }
    public int AddCell(ValueKind3 category, ValueKind8 kind, string formula, string sharedFormula)
    {
        FormulaCell cell = new FormulaCell(this);
        cell.Category(category);
        cell.Kind(kind);
        cell.FormulaText(formula);
        cell.SharedFormulaText(sharedFormula);
        cells.Add(cell);
        // The cell takes the context's current offset before the counter moves on; for example,
        // with CellOffset at 7 the cell gets 7 and the counter becomes 8.
        cell.Offset(Context.CellOffset);
        Context.CellOffset++;
        return cells.Count - 1;
    }
    public int AddCellValue(ValueKind3 category)
    {
        FormulaCell cell = new FormulaCell(this);
        cell.Category(category);
        cell.Offset(Context.CellOffset);
        Context.CellOffset++;
        return cells.Add(cell);
    }
    internal int AddItem(FormulaCell cell)
    {
        // Unlike AddCell, this adds the cell as it is, with no offset assigned and no change to
        // the context counter.
        return cells.Add(cell);
    }
    ///<summary>
    ///Gets the number of elements actually contained in the collection.
    ///</summary>
    public int CellCount
    {
        get
        {
            return cells.Count;
        }
    }
    ///<summary>
    ///Gets the number of ranges contained in the collection.
    ///</summary>
    public int RangeCount
    {
        get
        {
            return this.ranges.Count;
        }
    }
    ///<summary>
    ///Gets the entry at the specified index. 
    ///</summary>
    public FormulaCell this[int index]
    {
        get
        {
            // An out-of-range index throws ArgumentException, with the index added to the end of
            // the message.
            if (index >= 0 && index < CellCount)
            {
                return (FormulaCell)cells[index];
            }
            throw new ArgumentException(CellsColor.b(spr396.auep, 1) + index);
        }
    }
    public CellRange5 GetRange(int index)
    {
        this.CheckRangeIndex(index);
        return (CellRange5)this.ranges[index];
    }
    public void RemoveRange(int index)
    {
        this.CheckRangeIndex(index);
        ranges.RemoveAt(index);
    }
    /// <summary>
    /// Removes the block starting at (column, row) with the given width and height from every
    /// range, and returns true when no ranges remain.
    /// </summary>
    public bool SubtractRange(int column, int row, int width, int height)
    {
        if (ranges == null || ranges.Count == 0)
        {
            return true;
        }
        CellRange5 removed = default(CellRange5);
        removed.firstColumn = column;
        removed.firstRow = row;
        // Inclusive bounds: column 3 with width 2 covers columns 3 and 4.
        removed.lastColumn = column + width - 1;
        removed.lastRow = row + height - 1;
        // The loop runs backwards from the original last index, so pieces appended during the pass
        // are never examined again and removing slot i does not shift ranges still to be visited.
        for (int i = ranges.Count - 1; i >= 0; i--)
        {
            CellRange5 current = (CellRange5)ranges[i];
            bool isEmpty = false;
            CellRange5 overlap = Intersect(removed, current, out isEmpty);
            if (isEmpty)
            {
                continue;
            }
            // Example: range columns 1-10, rows 1-10, minus columns 3-4, rows 4-6, gives columns
            // 1-2 and columns 5-10 at full height here, then columns 3-4, rows 1-3 and columns
            // 3-4, rows 7-10 below.
            if (overlap.firstColumn > current.firstColumn)
            {
                CellRange5 before = default(CellRange5);
                before.firstColumn = current.firstColumn;
                before.lastColumn = overlap.firstColumn - 1;
                before.firstRow = current.firstRow;
                before.lastRow = current.lastRow;
                ranges.Add(before);
            }
            if (overlap.lastColumn < current.lastColumn)
            {
                CellRange5 after = default(CellRange5);
                after.firstColumn = overlap.lastColumn + 1;
                after.lastColumn = current.lastColumn;
                after.firstRow = current.firstRow;
                after.lastRow = current.lastRow;
                ranges.Add(after);
            }
            // Narrowing to the overlap's columns keeps the strips above and below from overlapping
            // the left and right pieces already added.
            current.firstColumn = overlap.firstColumn;
            current.lastColumn = overlap.lastColumn;
            if (overlap.firstRow > current.firstRow)
            {
                CellRange5 above = default(CellRange5);
                above.firstColumn = current.firstColumn;
                above.lastColumn = current.lastColumn;
                above.firstRow = current.firstRow;
                above.lastRow = overlap.firstRow - 1;
                ranges.Add(above);
            }
            if (overlap.lastRow < current.lastRow)
            {
                CellRange5 below = default(CellRange5);
                below.firstColumn = current.firstColumn;
                below.lastColumn = current.lastColumn;
                below.firstRow = overlap.lastRow + 1;
                below.lastRow = current.lastRow;
                ranges.Add(below);
            }
            // The original range is always dropped; what remains of it is the pieces added above.
            ranges.RemoveAt(i);
        }
        return ranges.Count == 0;
    }
    internal static CellRange5 Intersect(CellRange5 first, CellRange5 second, out bool isEmpty)
    {
        CellRange5 result = default(CellRange5);
        // The result takes the larger first column and row and the smaller last ones; for example,
        // columns 2-6 and 4-9 give columns 4-6.
        result.firstColumn = ((first.firstColumn < second.firstColumn) ? second.firstColumn : first.firstColumn);
        result.firstRow = ((first.firstRow < second.firstRow) ? second.firstRow : first.firstRow);
        result.lastColumn = ((first.lastColumn < second.lastColumn) ? first.lastColumn : second.lastColumn);
        result.lastRow = ((first.lastRow < second.lastRow) ? first.lastRow : second.lastRow);
        // When the bounds cross, the ranges do not meet; for example, columns 1-3 and 5-8 give
        // first 5, last 3.
        isEmpty = (result.firstColumn > result.lastColumn || result.firstRow > result.lastRow);
        return result;
    }
    public void RemoveCell(int index)
    {
        this.cells.RemoveAt(index);
    }
    internal bool HasMarkedCells
    {
        get
        {
            // True when any cell has one of the four text, error or time-period categories.
            foreach (FormulaCell cell in cells)
            {
                switch (cell.Category())
                {
                    case ValueKind3.ContainsText:
                    case ValueKind3.NotContainsText:
                    case ValueKind3.ContainsErrors:
                    case ValueKind3.TimePeriod:
                        return true;
                }
            }
            return false;
        }
    }
    internal bool HasNamedCells()
    {
        foreach (FormulaCell cell in cells)
        {
            byte[] tokens = cell.TokenBytes();
            if (tokens != null && ArrayUtil.ContainsSequence(Sheet.Context.SheetNameTokens, tokens, -1, tokens.Length - 1))
            {
                return true;
            }
            // Shared token bytes are searched only for cells of kind None or Custom.
            if (cell.Kind() == ValueKind8.None || cell.Kind() == ValueKind8.Custom)
            {
                tokens = cell.SharedTokenBytes();
                if (tokens != null && ArrayUtil.ContainsSequence(Sheet.Context.SheetNameTokens, tokens, -1, tokens.Length - 1))
                {
                    return true;
                }
            }
        }
        return false;
    }
    internal int[] GetBoundingOrigin()
    {
        // With no ranges there is no origin, and null is returned.
        if (ranges.Count == 0)
        {
            return null;
        }
        int column = 0;
        int row = 0;
        // Finds the smallest first column and the smallest first row over all ranges, taken
        // separately; for ranges starting at (5,2) and (3,8) the result is (3,2), which need not
        // be the corner of any one range.
        for (int i = 0; i < ranges.Count; i++)
        {
            CellRange5 range = (CellRange5)this.ranges[i];
            if (i == 0)
            {
                column = range.firstColumn;
                row = range.firstRow;
                continue;
            }
            if (column > range.firstColumn)
            {
                column = range.firstColumn;
            }
            if (row > range.firstRow)
            {
                row = range.firstRow;
            }
        }
        return new int[2]
        {
            column,
            row
        };
    }
    internal void ReadRanges(byte[] data, int length)
    {
        // Range records start at byte 14 and are 8 bytes each: first column, last column, first
        // row and last row, as 16-bit values read in machine byte order.
        this.RecordFlag = ((data[2] & 1) != 0);
        BitConverter.ToInt16(data, 12);
        for (int offset = 14; offset < length; offset += 8)
        {
            CellRange5 range = default(CellRange5);
            range.firstColumn = BitConverter.ToUInt16(data, offset);
            range.firstRow = BitConverter.ToUInt16(data, offset + 4);
            range.lastColumn = BitConverter.ToUInt16(data, offset + 2);
            range.lastRow = BitConverter.ToUInt16(data, offset + 6);
            ranges.Add(range);
        }
    }
    /// <summary>
    /// Uses the same 8-byte layout that ReadRanges reads; each value is cast to ushort, so only its
    /// low 16 bits are written, and the returned 8 is the number of bytes used.
    /// </summary>
    internal static int WriteRange(byte[] data, int offset, CellRange5 range)
    {
        Array.Copy(BitConverter.GetBytes((ushort)range.firstColumn), 0, data, offset, 2);
        Array.Copy(BitConverter.GetBytes((ushort)range.lastColumn), 0, data, offset + 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)range.firstRow), 0, data, offset + 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)range.lastRow), 0, data, offset + 6, 2);
        return 8;
    }
    internal void RefreshCells()
    {
        // Rebuilds the tokens of every cell, the same step AddRange takes when the first range is
        // added.
        foreach (FormulaCell cell in cells)
        {
            cell.EnsureTokens();
        }
    }
    private void CheckRangeIndex(int index)
    {
        if (index >= 0 && index < ranges.Count)
        {
            return;
        }
        throw new ArgumentException(CellsColor.b(spr396.auep, 5) + index);
    }
    internal void ApplyBounds(bool flag)
    {
        // All cells are written relative to the top-left origin of the ranges; with no ranges
        // nothing is written.
        int[] origin = GetBoundingOrigin();
        if (origin == null)
        {
            return;
        }
        int column = origin[0];
        int row = origin[1];
        foreach (FormulaCell item in CellList)
        {
            // Null entries in the cell list are skipped.
            if (item != null)
            {
                item.WriteTo(flag, column, row);
            }
        }
    }
}
