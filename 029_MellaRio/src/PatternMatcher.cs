/*
 * Builds one virtual result block from a set of sparse input ranges, with the subclass's Evaluate
 * overloads computing each cell, and supports both a sequential walk and random access. The
 * constructor sorts each element into a single cell, a single-row vector, a single-column vector
 * or a full block. It records a bit mask of those shapes and the populated extent, and may size a
 * per-row or per-column cache of bindings. RowCount primes the elements, then each Rank call moves
 * a row-major cursor and sets currentBlock through TryFetch, the vector shortcuts or a shared
 * default value. Resolve answers one cell directly and uses the same caches, and cells beyond the
 * valid spans yield NAError.
 */
using System;

/// <summary>
/// Uses the base members blockRows, blockCols, rowIndex, colIndex and currentBlock as the result
/// shape, the walk cursor and the value of the latest step.
/// </summary>
internal abstract class PatternMatcher : SparseRangeBase
{
    #region Fields

    protected readonly FormulaEvaluationCell Context;
    /// <summary>
    /// Null slots are skipped everywhere. The position of an element here is also its slot in every
    /// values array passed to Evaluate.
    /// </summary>
    protected readonly IRowCollection[] Elements;
    /// <summary>
    /// Populated extent gathered by the constructor. All four are -1 when no multi-row element
    /// reported an entry, and firstRow and firstColumn are subtracted to index bindings.
    /// </summary>
    private readonly int firstRow;
    private readonly int lastRow;
    private readonly int firstColumn;
    private readonly int lastColumn;
    /// <summary>
    /// Smallest row and column spans seen, capped to the block size. Rank and Resolve give NAError
    /// for any cell at or past them, because some input does not reach that far.
    /// </summary>
    private readonly int validRows;
    private readonly int validColumns;
    /// <summary>
    /// Bit mask of element shapes: 1 for a single cell, 2 for a single row over several columns, 4
    /// for a single column over several rows. Full blocks add no bit, and the switches test the
    /// values 2 to 7.
    /// </summary>
    private readonly byte kinds;
    /// <summary>
    /// Per-column cache for a one-row result and per-row cache for a one-column result. In a partly
    /// populated two-dimensional block it is per column for kinds 2 or 3 and per row for kinds 4 or
    /// 5; otherwise it stays null.
    /// </summary>
    private HandlerBinding[] bindings;
    /// <summary>
    /// Binding for the value of a cell that no element supplies; created by the first
    /// EvaluateShared call and reused after that.
    /// </summary>
    private HandlerBinding sharedBinding;
    /// <summary>
    /// Set by RowCount once every vector binding is filled; after that, RowCount only resets the
    /// base cursor.
    /// </summary>
    private bool bindingsReady;
    /// <summary>
    /// Nearest pending element entry in row-major order. Storing blockRows and blockCols here means
    /// no entry is pending.
    /// </summary>
    private int nextRow = -1;
    private int nextColumn = -1;
    /// <summary>
    /// Parallel to Elements: true when that element has no entry left from its current position.
    /// </summary>
    private bool[] exhausted;
    #endregion

    /// <summary>
    /// Computes one cell for Resolve. The binding is null for two-dimensional results; otherwise
    /// Resolve stores the returned value in it with SetHandler.
    /// </summary>
    protected abstract IRangeFormatter Evaluate(int row, int column, HandlerBinding binding);

    /// <summary>
    /// Computes a cell from the values gathered per element, with null slots for elements that have
    /// no entry there. The array itself is null only when EvaluateShared runs without any
    /// single-cell element.
    /// </summary>
    protected abstract IRangeFormatter Evaluate(IRangeFormatter[] values, HandlerBinding binding);

    #region Constructors

    /// <summary>
    /// Makes one pass over the elements to derive the shape, the kind mask, the valid spans and the
    /// extent, then allocates bindings for vector or partly populated results. blockRows and
    /// blockCols start at 1, so inputs that are all single cells give a 1 by 1 block.
    /// </summary>
    public PatternMatcher(FormulaEvaluationCell context, IRowCollection[] elements)
    {
        Context = context;
        Elements = elements;
        blockRows = 1;
        blockCols = 1;

        // Minimums start at Int32.MaxValue and maximums at -1, so the first element with entries
        // sets them. If rmax is still -1 afterwards, no multi-row element had entries.
        int rmin = Int32.MaxValue;
        int rmax = -1;
        int cmin = Int32.MaxValue;
        int cmax = -1;
        int rowSpan = Int32.MaxValue;
        int colSpan = Int32.MaxValue;
        byte resType = 0;
        for (int i = 0; i < elements.Length; ++i)
        {
            IRowCollection part = elements[i];
            if (part == null)
            {
                continue;
            }

            // A row span of 1 leads to the single-row checks. If the column span is also 1, the
            // element is a single cell: it sets bit 1 and adds nothing to the extent.
            int span = part.RowSpan();
            if (span == 1)
            {
                span = part.ColumnSpan();
                if (span == 1)
                {
                    resType |= 1;
                    continue;
                }

                // A single row over several columns sets bit 2 but changes neither blockCols nor
                // colSpan. A FirstIndex of -1 or below means it holds no entries, so the column
                // extent is left as it is.
                resType |= 2;
                if (part.FirstIndex() <= -1)
                {
                    continue;
                }

                // The lookup is skipped once cmin is 0, since Math.Min cannot lower it further.
                // LastIndex is likewise queried only when the span exceeds cmax + 1.
                if (cmin > 0)
                {
                    cmin = Math.Min(part.NextIndex(), cmin);
                }

                if (cmax + 1 < span)
                {
                    cmax = Math.Max(part.LastIndex(), cmax);
                }

                continue;
            }

            // For a multi-row element, blockRows becomes the largest row span and rowSpan the
            // smallest. With spans 5 and 3, the block has 5 rows and only 3 of them are valid.
            if (span > blockRows)
            {
                blockRows = span;
            }

            if (span < rowSpan)
            {
                rowSpan = span;
            }

            // FirstIndex is fetched at most once per element and reused by the checks below;
            // pending records whether it has been fetched. A result of -1 leaves rmin, rmax, cmin
            // and cmax unchanged.
            int first = -1;
            bool pending = true;
            if (rmin > 0)
            {
                first = part.FirstIndex();
                pending = false;
                if (first > -1)
                {
                    rmin = Math.Min(part.PreviousIndex(), rmin);
                }
            }

            if (span > rmax + 1)
            {
                if (pending)
                {
                    first = part.FirstIndex();
                    pending = false;
                }

                if (first > -1)
                {
                    rmax = Math.Max(first, rmax);
                }
            }

            // A single column over several rows sets bit 4 and stops before the column bounds. A
            // full block goes on to widen blockCols and the column extent.
            span = part.ColumnSpan();
            if (span == 1)
            {
                resType |= 4;
                continue;
            }

            if (span > blockCols)
            {
                blockCols = span;
            }
            else if (span < colSpan)
            {
                colSpan = span;
            }

            if (cmin > 0)
            {
                if (pending)
                {
                    first = part.FirstIndex();
                    pending = false;
                }

                if (first > -1)
                {
                    cmin = Math.Min(part.NextIndex(), cmin);
                }
            }

            if (span > cmax + 1)
            {
                if (pending)
                {
                    first = part.FirstIndex();
                }

                if (first > -1)
                {
                    cmax = Math.Max(part.LastIndex(), cmax);
                }
            }
        }

        // Caps the valid spans. If no multi-row element was seen, rowSpan is still Int32.MaxValue
        // and becomes blockRows, so every row is valid.
        if (rowSpan > blockRows)
        {
            rowSpan = blockRows;
        }

        if (colSpan > blockCols)
        {
            colSpan = blockCols;
        }

        validRows = rowSpan;
        validColumns = colSpan;
        kinds = resType;

        // No multi-row element has entries, so the extent becomes -1 and no bindings are made.
        // Resolve then returns EvaluateShared for every valid cell.
        if (rmax < 0)
        {
            firstRow = -1;
            lastRow = -1;
            firstColumn = -1;
            lastColumn = -1;
            return;
        }

        firstRow = rmin;
        lastRow = rmax;
        firstColumn = cmin;
        lastColumn = cmax;

        // A one-row result over several columns gets one slot per column from min(cmin,
        // validColumns - 1) to cmax. For example, cmin 2, cmax 5 and validColumns 10 give 5 - 2 +
        // 1 = 4 slots; a 1 by 1 block gets none.
        if (blockRows == 1)
        {
            if (blockCols > 1)
            {
                bindings = new HandlerBinding[cmax - Math.Min(cmin, validColumns - 1) + 1];
            }

            return;
        }

        // A one-column result gets one slot per row, sized the same way from the row extent.
        if (blockCols == 1)
        {
            bindings = new HandlerBinding[rmax - Math.Min(rmin, validRows - 1) + 1];
            return;
        }

        // A two-dimensional result gets bindings only when the extent leaves part of the block
        // uncovered and the vectors present are all row vectors or all column vectors.
        if (rmin > 0 || cmin > 0 || rmax < blockRows - 1 || cmax < blockCols - 1)
        {
            switch (kinds)
            {
                case 2:
                case 3:
                    bindings = new HandlerBinding[cmax - Math.Min(cmin, validColumns - 1) + 1];
                    break;
                case 4:
                case 5:
                    bindings = new HandlerBinding[rmax - Math.Min(rmin, validRows - 1) + 1];
                    break;
            }
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Prepares a walk over the block. If every vector binding is already filled, it returns after
    /// the base reset and Rank replays the cached values. Otherwise it clears the exhausted flags
    /// and moves each element to its first entry.
    /// </summary>
    public override void RowCount()
    {
        base.Reset();

        if (bindingsReady)
        {
            return;
        }

        // One null slot means some cells still need TryFetch, so the elements must be primed
        // again.
        if ((blockRows == 1 || blockCols == 1) && bindings != null)
        {
            bindingsReady = true;

            for (int i = 0; i < bindings.Length; ++i)
            {
                if (bindings[i] == null)
                {
                    bindingsReady = false;
                    break;
                }
            }

            if (bindingsReady)
            {
                return;
            }
        }

        ClearExhausted();

        // nextRow starts past the last row so that any element with an entry lowers it. An element
        // with no first entry is marked exhausted.
        nextRow = blockRows;

        for (int u = 0; u < Elements.Length; ++u)
        {
            IRowCollection union = Elements[u];

            if (union == null)
            {
                continue;
            }

            union.Reset();

            if (!union.Advance())
            {
                exhausted[u] = true;
                continue;
            }

            exhausted[u] = false;

            int fRow = union.Start();
            int lRow = union.End();

            // Keeps the smallest position in row-major order: Start is compared first and End
            // breaks ties. Entries at (2,5) and (2,3) give nextRow 2 and nextColumn 3.
            if (fRow < nextRow)
            {
                nextRow = fRow;
                nextColumn = lRow;
            }
            else if (fRow == nextRow && lRow < nextColumn)
            {
                nextColumn = lRow;
            }
        }
    }

    /// <summary>
    /// Sets the pending position to -1 and every exhausted flag to false. The flag array is
    /// allocated on first use, with one slot per element.
    /// </summary>
    private void ClearExhausted()
    {
        nextRow = -1;
        nextColumn = -1;

        if (exhausted == null)
        {
            exhausted = new bool[Elements.Length];
        }

        for (int i = 0; i < exhausted.Length; ++i)
        {
            exhausted[i] = false;
        }
    }

    /// <summary>
    /// Moves the cursor one cell in row-major order, sets currentBlock, and returns false once the
    /// cursor leaves the block. Cells past the valid spans give NAError and vector results go
    /// through NextInVector. Otherwise it tries the current cell, then the rest of the row, then
    /// the following rows, until some cell yields a non-null value.
    /// </summary>
    public override bool Rank()
    {
        IRowCollection union;
        bool flag;

        // Once rowIndex reaches blockRows the walk has ended, and every later call returns false.
        if (rowIndex >= blockRows)
        {
            return false;
        }

        colIndex++;
        if (colIndex >= blockCols)
        {
            rowIndex++;
            colIndex = 0;
            if (rowIndex >= blockRows)
            {
                return false;
            }
        }

        if (rowIndex >= validRows || colIndex >= validColumns)
        {
            currentBlock = ErrorToken.NAError;
            return true;
        }

        // True means NextInVector handled the step. It may have pushed rowIndex to the end, in
        // which case the step reports false.
        if (NextInVector())
        {
            return rowIndex < blockRows;
        }

        if (TryFetch())
        {
            return true;
        }

        // A null value at the current cell continues the scan along the same row.
        if (AdvanceColumn())
        {
            return true;
        }

        // Before each new row is scanned, elements are repositioned by kind. Single-row inputs are
        // reset to their first entry, and nextColumn is lowered to the column of that entry;
        // single cells are skipped when bit 1 is set.
        rowIndex++;
        while (rowIndex < blockRows)
        {
            switch (kinds)
            {
                case 2:
                case 3:
                    flag = kinds == 3;

                    for (int j = 0; j < Elements.Length; ++j)
                    {
                        union = Elements[j];
                        if (union == null || union.RowSpan() != 1)
                        {
                            continue;
                        }

                        if (flag && union.ColumnSpan() <= 1)
                        {
                            continue;
                        }

                        union.Reset();
                        if (union.Advance())
                        {
                            exhausted[j] = false;
                            nextColumn = Math.Min(union.End(), nextColumn);
                        }
                        else
                        {
                            exhausted[j] = true;
                        }
                    }

                    break;

                // Single-column inputs whose current entry is on an earlier row are advanced one
                // entry, and nextRow is lowered to the row they reach. Those already on or after
                // this row are left alone.
                case 4:
                case 5:
                    flag = kinds == 5;

                    for (int j = 0; j < Elements.Length; ++j)
                    {
                        union = Elements[j];
                        if (union == null || union.ColumnSpan() != 1 || union.Start() >= rowIndex)
                        {
                            continue;
                        }

                        if (flag && union.RowSpan() <= 1)
                        {
                            continue;
                        }

                        if (union.Advance())
                        {
                            exhausted[j] = false;
                            nextRow = Math.Min(union.Start(), nextRow);
                        }
                        else
                        {
                            exhausted[j] = true;
                        }
                    }

                    break;

                // When both vector kinds are present, the two rules above are applied element by
                // element.
                case 6:
                case 7:
                    flag = kinds == 7;

                    for (int j = 0; j < Elements.Length; ++j)
                    {
                        union = Elements[j];
                        if (union == null)
                        {
                            continue;
                        }

                        if (union.RowSpan() == 1)
                        {
                            if (flag && union.ColumnSpan() <= 1)
                            {
                                continue;
                            }

                            union.Reset();
                            if (union.Advance())
                            {
                                exhausted[j] = false;
                                nextColumn = Math.Min(union.End(), nextColumn);
                            }
                            else
                            {
                                exhausted[j] = true;
                            }
                        }
                        else if (union.ColumnSpan() == 1 && union.Start() < rowIndex)
                        {
                            if (union.Advance())
                            {
                                exhausted[j] = false;
                                nextRow = Math.Min(union.Start(), nextRow);
                            }
                            else
                            {
                                exhausted[j] = true;
                            }
                        }
                    }

                    break;
            }

            // colIndex is set to -1 because AdvanceColumn increments before its first try, so the
            // scan starts at column 0.
            colIndex = -1;
            if (AdvanceColumn())
            {
                return true;
            }

            rowIndex++;
        }

        return false;
    }

    /// <summary>
    /// Calls TryFetch on each remaining column of the row, starting after colIndex, and stops at
    /// the first non-null value. Returns false when the row runs out.
    /// </summary>
    private bool AdvanceColumn()
    {
        colIndex++;
        if (colIndex >= blockCols)
        {
            return false;
        }

        do
        {
            if (TryFetch())
            {
                return true;
            }

            colIndex++;
        }
        while (colIndex < blockCols);

        return false;
    }

    /// <summary>
    /// Produces the value at (rowIndex, colIndex). On the pending position, it collects each
    /// element's entry there and advances the elements that matched. Elsewhere, it reuses or builds
    /// a value from the vector inputs that cover this cell, or falls back to the shared value.
    /// Returns whether currentBlock is non-null.
    /// </summary>
    private bool TryFetch()
    {
        IRowCollection union;

        // The cursor has passed the pending position, so elements are moved forward with MoveTo,
        // and the pending position is recomputed with the method that matches the block shape.
        if (rowIndex > nextRow || (rowIndex == nextRow && colIndex > nextColumn))
        {
            if (blockRows == 1)
            {
                RefreshColumnLimit(colIndex);
            }
            else if (blockCols == 1)
            {
                RefreshRowLimit(rowIndex);
            }
            else
            {
                RefreshLimits(rowIndex, colIndex);
            }
        }

        IRangeFormatter[] atomIts = null;
        HandlerBinding calc = null;

        // The pending position is cleared to the block end first, so that each advanced element
        // can lower it to its next entry.
        if (rowIndex == nextRow && colIndex == nextColumn)
        {
            atomIts = new IRangeFormatter[Elements.Length];
            nextRow = blockRows;
            nextColumn = blockCols;

            for (int i = 0; i < Elements.Length; ++i)
            {
                if (exhausted[i] || Elements[i] == null)
                {
                    continue;
                }

                union = Elements[i];
                int fRow = union.Start();
                int fCol = union.End();
                bool advance = false;

                // An element on or before this row is treated as being on this row, and its column
                // is raised to the cursor column if it lags. It advances only when its column
                // equals the cursor column and it is not a one-column element at column 0.
                if (fRow <= rowIndex)
                {
                    fRow = rowIndex;
                    if (fCol < colIndex)
                    {
                        fCol = colIndex;
                    }
                    else if (fCol == colIndex && (fCol > 0 || union.ColumnSpan() > 1))
                    {
                        advance = true;
                    }
                }

                if (advance)
                {
                    atomIts[i] = union.Current();

                    if (!union.Advance())
                    {
                        exhausted[i] = true;
                        continue;
                    }

                    fRow = union.Start();
                    fCol = union.End();

                    // After advancing, an element that is multi-row, or whose next entry is on a
                    // row after 0, competes in full row-major order. A single-row element still on
                    // row 0 only lowers nextColumn.
                    if (fRow > 0 || union.RowSpan() > 1)
                    {
                        if (fRow < nextRow)
                        {
                            nextRow = fRow;
                            nextColumn = fCol;
                        }
                        else if (fRow == nextRow && fCol < nextColumn)
                        {
                            nextColumn = fCol;
                        }
                    }
                    else if (fCol < nextColumn)
                    {
                        nextColumn = fCol;
                    }
                }
                else if (fRow == rowIndex && fCol == colIndex)
                {
                    // This case also covers an element whose column was raised to the cursor
                    // above. Its current value is used without moving it.
                    atomIts[i] = union.Current();
                }
            }

            // For vector results, a new binding is stored in this column's or row's cache slot
            // before evaluation, where NextInRow, NextInColumn and Resolve later look for it.
            if (blockRows == 1)
            {
                calc = new HandlerBinding();
                bindings[colIndex - firstColumn] = calc;
            }
            else if (blockCols == 1)
            {
                calc = new HandlerBinding();
                bindings[rowIndex - firstRow] = calc;
            }

            currentBlock = Evaluate(atomIts, calc);
            return currentBlock != null;
        }

        // Off any pending entry, only vector inputs that span this cell can contribute, so the
        // switch collects them by kind.
        switch (kinds)
        {
            case 2:
            case 3:
                // A column whose binding is already stored returns the value cached there.
                if (bindings != null && colIndex >= firstColumn && colIndex <= lastColumn && bindings[colIndex - firstColumn] != null)
                {
                    currentBlock = bindings[colIndex - firstColumn].Handler();
                    return currentBlock != null;
                }

                // Collects the current value of each live single-row element that sits on this
                // column.
                for (int i = 0; i < Elements.Length; ++i)
                {
                    if (exhausted[i] || Elements[i] == null)
                    {
                        continue;
                    }

                    union = Elements[i];
                    if (union.RowSpan() != 1 || union.End() != colIndex)
                    {
                        continue;
                    }

                    if (atomIts == null)
                    {
                        atomIts = new IRangeFormatter[Elements.Length];
                    }

                    atomIts[i] = union.Current();
                }

                // For kind 3, FillCompleted adds the value at (0,0) of each element that reports
                // IsComplete.
                if (atomIts != null && kinds == 3)
                {
                    FillCompleted(atomIts);
                }

                // A binding is stored only when the column lies inside the extent that the cache
                // covers.
                if (bindings != null && colIndex >= firstColumn && colIndex <= lastColumn)
                {
                    calc = new HandlerBinding();
                    bindings[colIndex - firstColumn] = calc;
                }

                break;

            case 4:
            case 5:
                // For column vectors the cache is indexed by row, mirroring the column case above.
                if (bindings[rowIndex - firstRow] != null)
                {
                    currentBlock = bindings[rowIndex - firstRow].Handler();
                    return currentBlock != null;
                }

                for (int i = 0; i < Elements.Length; ++i)
                {
                    if (exhausted[i] || Elements[i] == null)
                    {
                        continue;
                    }

                    union = Elements[i];
                    if (union.ColumnSpan() != 1 || union.Start() != rowIndex)
                    {
                        continue;
                    }

                    if (atomIts == null)
                    {
                        atomIts = new IRangeFormatter[Elements.Length];
                    }

                    atomIts[i] = union.Current();
                }

                if (atomIts != null && kinds == 5)
                {
                    FillCompleted(atomIts);
                }

                calc = new HandlerBinding();
                bindings[rowIndex - firstRow] = calc;
                break;

            case 6:
            case 7:
                // Collects single-row elements on this column and single-column elements on this
                // row. calc stays null here, so nothing is cached.
                for (int i = 0; i < Elements.Length; ++i)
                {
                    if (exhausted[i] || Elements[i] == null)
                    {
                        continue;
                    }

                    union = Elements[i];
                    if (union.RowSpan() == 1)
                    {
                        if (union.End() != colIndex)
                        {
                            continue;
                        }

                        // Single cells are skipped; with bit 1 set, FillCompleted supplies them
                        // below.
                        if (colIndex <= 0 && union.ColumnSpan() <= 1)
                        {
                            continue;
                        }

                        if (atomIts == null)
                        {
                            atomIts = new IRangeFormatter[Elements.Length];
                        }

                        atomIts[i] = union.Current();
                    }
                    else if (union.ColumnSpan() == 1 && union.Start() == rowIndex)
                    {
                        if (atomIts == null)
                        {
                            atomIts = new IRangeFormatter[Elements.Length];
                        }

                        atomIts[i] = union.Current();
                    }
                }

                if (atomIts != null && kinds == 7)
                {
                    FillCompleted(atomIts);
                }

                break;
        }

        // No input covers this cell, so the shared value applies.
        if (atomIts == null)
        {
            currentBlock = EvaluateShared();
            return currentBlock != null;
        }

        currentBlock = Evaluate(atomIts, calc);
        return currentBlock != null;
    }

    /// <summary>
    /// For a one-row result, moves each live multi-column element to (0, column) and sets
    /// nextColumn to the smallest column reached. An element that cannot move there is marked
    /// exhausted.
    /// </summary>
    private void RefreshColumnLimit(int column)
    {
        nextColumn = blockCols;
        IRowCollection union;

        for (int i = 0; i < Elements.Length; ++i)
        {
            if (exhausted[i] || Elements[i] == null)
            {
                continue;
            }

            union = Elements[i];

            if (union.ColumnSpan() <= 1)
            {
                continue;
            }

            if (!union.MoveTo(0, column))
            {
                exhausted[i] = true;
                continue;
            }

            int y = union.End();
            if (y < nextColumn)
            {
                nextColumn = y;
            }
        }
    }

    /// <summary>
    /// For a one-column result, moves each live multi-row element to (row, 0) and sets nextRow to
    /// the smallest row reached. A failed move marks the element exhausted.
    /// </summary>
    private void RefreshRowLimit(int row)
    {
        nextRow = blockRows;
        IRowCollection union;

        for (int i = 0; i < Elements.Length; ++i)
        {
            if (exhausted[i] || Elements[i] == null)
            {
                continue;
            }

            union = Elements[i];

            if (union.RowSpan() <= 1)
            {
                continue;
            }

            if (!union.MoveTo(row, 0))
            {
                exhausted[i] = true;
                continue;
            }

            exhausted[i] = false;
            int x = union.Start();
            if (x < nextRow)
            {
                nextRow = x;
            }
        }
    }

    /// <summary>
    /// Two-dimensional move: row vectors go to the cursor column and can only lower nextColumn, and
    /// column vectors go to the cursor row and can only lower nextRow. Full blocks go to (row,
    /// column) and compete in row-major order; single cells are skipped.
    /// </summary>
    private void RefreshLimits(int row, int column)
    {
        nextRow = blockRows;
        nextColumn = blockCols;
        IRowCollection union;

        for (int i = 0; i < Elements.Length; ++i)
        {
            if (exhausted[i] || Elements[i] == null)
            {
                continue;
            }

            union = Elements[i];

            if (union.RowSpan() == 1)
            {
                if (union.ColumnSpan() <= 1)
                {
                    continue;
                }

                if (union.MoveTo(0, column))
                {
                    nextColumn = Math.Min(nextColumn, union.End());
                }
                else
                {
                    exhausted[i] = true;
                }
            }
            else if (union.ColumnSpan() == 1)
            {
                if (union.MoveTo(row, 0))
                {
                    nextRow = Math.Min(nextRow, union.Start());
                }
                else
                {
                    exhausted[i] = true;
                }
            }
            else if (union.MoveTo(row, column))
            {
                int x = union.Start();
                int y = union.End();

                if (x < nextRow)
                {
                    nextRow = x;
                    nextColumn = y;
                }
                else if (x == nextRow && y < nextColumn)
                {
                    nextColumn = y;
                }
            }
            else
            {
                exhausted[i] = true;
            }
        }
    }

    /// <summary>
    /// Steps a one-row result. Before firstColumn the shared value is used; then cached values are
    /// replayed, skipping nulls, and a missing binding returns false so Rank calls TryFetch. Past
    /// the cache, it gives NAError beyond validColumns or else the shared value, and it ends the
    /// walk by setting rowIndex to 1.
    /// </summary>
    private bool NextInRow()
    {
        if (colIndex < firstColumn)
        {
            currentBlock = EvaluateShared();
            if (currentBlock != null)
            {
                return true;
            }
        }

        // colIndex is turned into a cache index and turned back before every return. For example,
        // firstColumn 3 and column 5 read bindings[2].
        colIndex -= firstColumn;
        while (colIndex < bindings.Length)
        {
            HandlerBinding calc = bindings[colIndex];
            if (calc == null)
            {
                colIndex += firstColumn;
                return false;
            }

            currentBlock = calc.Handler();
            if (currentBlock != null)
            {
                colIndex += firstColumn;
                return true;
            }

            colIndex++;
        }

        colIndex += firstColumn;

        if (colIndex >= blockCols)
        {
            rowIndex = 1;
            return true;
        }

        if (colIndex >= validColumns)
        {
            currentBlock = ErrorToken.NAError;
            return true;
        }

        currentBlock = EvaluateShared();
        if (currentBlock == null)
        {
            rowIndex = 1;
        }

        return true;
    }

    /// <summary>
    /// Column counterpart of NextInRow for a one-column result; the walk ends with rowIndex set to
    /// blockRows.
    /// </summary>
    private bool NextInColumn()
    {
        if (rowIndex < firstRow)
        {
            currentBlock = EvaluateShared();
            if (currentBlock != null)
            {
                return true;
            }
        }

        rowIndex -= firstRow;
        while (rowIndex < bindings.Length)
        {
            HandlerBinding calc = bindings[rowIndex];
            if (calc == null)
            {
                rowIndex += firstRow;
                return false;
            }

            currentBlock = calc.Handler();
            if (currentBlock != null)
            {
                rowIndex += firstRow;
                return true;
            }

            rowIndex++;
        }

        rowIndex += firstRow;

        // Returning true with rowIndex at blockRows makes Rank report false.
        if (rowIndex >= blockRows)
        {
            return true;
        }

        if (rowIndex >= validRows)
        {
            currentBlock = ErrorToken.NAError;
            return true;
        }

        currentBlock = EvaluateShared();
        if (currentBlock == null)
        {
            rowIndex = blockRows;
        }

        return true;
    }

    /// <summary>
    /// Routes the step by shape. A two-dimensional result returns false so that Rank uses TryFetch.
    /// A 1 by 1 result holds only the shared value, and the walk ends if that value is null or the
    /// column has passed 0.
    /// </summary>
    private bool NextInVector()
    {
        if (blockRows >= 2)
        {
            if (blockCols >= 2)
            {
                return false;
            }

            return NextInColumn();
        }

        if (blockCols >= 2)
        {
            return NextInRow();
        }

        if (colIndex > 0)
        {
            currentBlock = null;
            rowIndex = 1;
            return true;
        }

        currentBlock = EvaluateShared();
        if (currentBlock == null)
        {
            rowIndex = 1;
        }

        return true;
    }

    /// <summary>
    /// Overwrites the slot of each element reporting IsComplete with its value at (0,0); other
    /// slots are kept.
    /// </summary>
    private void FillCompleted(IRangeFormatter[] atomIts)
    {
        IRowCollection union;

        for (int i = 0; i < atomIts.Length; ++i)
        {
            union = Elements[i];
            if (union == null)
            {
                continue;
            }

            if (union.IsComplete())
            {
                atomIts[i] = union.Locate(0, 0);
            }
        }
    }

    /// <summary>
    /// Value for a cell that no element supplies. The first call builds sharedBinding and evaluates
    /// once, passing single-cell values when bit 1 is set or a null array otherwise. Later calls
    /// return the stored Handler result.
    /// </summary>
    private IRangeFormatter EvaluateShared()
    {
        if (sharedBinding != null)
        {
            return sharedBinding.Handler();
        }

        IRangeFormatter[] atomIts = null;
        sharedBinding = new HandlerBinding();

        if (HasScalar())
        {
            atomIts = new IRangeFormatter[Elements.Length];
            FillCompleted(atomIts);
        }

        return Evaluate(atomIts, sharedBinding);
    }

    /// <summary>
    /// Value of a column outside the populated rows when row vectors are present. It uses or fills
    /// the column cache, then reads each single-row element at (0, column), or at (0,0) for single
    /// cells when bit 1 is set.
    /// </summary>
    private IRangeFormatter EvaluateColumn(int column)
    {
        HandlerBinding expr = null;

        if (bindings != null)
        {
            expr = bindings[column - firstColumn];
            if (expr != null)
            {
                return expr.Handler();
            }

            expr = new HandlerBinding();
            bindings[column - firstColumn] = expr;
        }

        IRangeFormatter[] atomIts = new IRangeFormatter[Elements.Length];
        bool flag = HasScalar();

        IRowCollection union;

        for (int i = 0; i < Elements.Length; ++i)
        {
            union = Elements[i];

            if (union == null || union.RowSpan() != 1)
            {
                continue;
            }

            if (flag && union.ColumnSpan() == 1)
            {
                atomIts[i] = union.Locate(0, 0);
            }
            else
            {
                atomIts[i] = union.Locate(0, column);
            }
        }

        return Evaluate(atomIts, expr);
    }

    /// <summary>
    /// Row counterpart of EvaluateColumn for column vectors, reading each single-column element at
    /// (row, 0).
    /// </summary>
    private IRangeFormatter EvaluateRow(int row)
    {
        HandlerBinding expr = null;

        if (bindings != null)
        {
            expr = bindings[row - firstRow];
            if (expr != null)
            {
                return expr.Handler();
            }

            expr = new HandlerBinding();
            bindings[row - firstRow] = expr;
        }

        IRangeFormatter[] atomIts = new IRangeFormatter[Elements.Length];
        bool flag = HasScalar();

        IRowCollection union;

        for (int i = 0; i < Elements.Length; ++i)
        {
            union = Elements[i];

            if (union == null || union.ColumnSpan() != 1)
            {
                continue;
            }

            if (flag && union.RowSpan() == 1)
            {
                atomIts[i] = union.Locate(0, 0);
            }
            else
            {
                atomIts[i] = union.Locate(row, 0);
            }
        }

        return Evaluate(atomIts, expr);
    }

    /// <summary>
    /// Random access to one cell. Cells past the valid spans give NAError, and cells outside the
    /// extent come from the shared value or from one vector column or row. Cells inside use the
    /// cache for vector results, or an uncached Evaluate for two-dimensional ones.
    /// </summary>
    public override IRangeFormatter Resolve(int row, int column)
    {
        // Any row of a one-row result maps to 0, so Resolve(4, 2) on a 1 by 6 block reads column
        // 2.
        if (blockRows == 1)
        {
            row = 0;
        }

        if (blockCols == 1)
        {
            column = 0;
        }

        if (row >= validRows || column >= validColumns)
        {
            return ErrorToken.NAError;
        }

        // Outside the populated rows, only row vectors can still vary by column, so kinds 2 and 3
        // evaluate that column.
        if (row < firstRow || row > lastRow)
        {
            if (column < firstColumn || column > lastColumn)
            {
                return EvaluateShared();
            }

            if (kinds == 2 || kinds == 3)
            {
                return EvaluateColumn(column);
            }

            return EvaluateShared();
        }

        // Inside the rows but outside the columns, kinds 4 and 5 evaluate that row from the column
        // vectors.
        if (column < firstColumn || column > lastColumn)
        {
            if (kinds == 4 || kinds == 5)
            {
                return EvaluateRow(row);
            }

            return EvaluateShared();
        }

        HandlerBinding calc;
        IRangeFormatter result;

        // Vector results store the value with SetHandler, so a repeated Resolve of the same column
        // or row returns it from the cache.
        if (blockRows == 1)
        {
            calc = bindings[column - firstColumn];
            if (calc != null)
            {
                return calc.Handler();
            }

            calc = new HandlerBinding();
            bindings[column - firstColumn] = calc;
            result = Evaluate(row, column, calc);
            calc.SetHandler(result);
            return result;
        }

        if (blockCols == 1)
        {
            calc = bindings[row - firstRow];
            if (calc != null)
            {
                return calc.Handler();
            }

            calc = new HandlerBinding();
            bindings[row - firstRow] = calc;
            result = Evaluate(row, column, calc);
            calc.SetHandler(result);
            return result;
        }

        // Two-dimensional cells inside the extent are evaluated on every call, with no binding.
        return Evaluate(row, column, null);
    }

    /// <summary>
    /// Bit 1 of kinds: at least one single-cell element is present.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private bool HasScalar()
    {
        return (kinds & 1) != 0;
    }

    /// <summary>
    /// Bit 2 of kinds: at least one single-row element spans several columns.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private bool HasRowVector()
    {
        return (kinds & 2) != 0;
    }

    /// <summary>
    /// Bit 4 of kinds: at least one single-column element spans several rows.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private bool HasColumnVector()
    {
        return (kinds & 4) != 0;
    }

    /// <summary>
    /// Row offset of the block, always 0.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override int BaseOffset()
    {
        return 0;
    }

    /// <summary>
    /// Last row index, blockRows - 1; for example, 3 for a 4-row block.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override int Start()
    {
        return blockRows - 1;
    }

    /// <summary>
    /// Column offset of the block, always 0.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override int ColumnOffset()
    {
        return 0;
    }

    /// <summary>
    /// Last column index, blockCols - 1.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override int MoveNext()
    {
        return blockCols - 1;
    }
    #endregion
}
