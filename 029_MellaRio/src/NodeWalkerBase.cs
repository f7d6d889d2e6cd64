/// <summary>
/// Walks a grid built from several child ranges and, for each cell in row-major order, yields a
/// value that the subclass builds through Combine from the children's values at that cell; Resolve
/// answers random lookups into the same grid. The constructor sizes the grid from the children (fjy
/// rows, fjz columns), records in shape which kinds of children occur, and where it pays off
/// allocates lineCache so that whole rows or columns sharing one value are built once. Visit must
/// run before MoveNext: it restarts every child, allocates the exhausted flags and finds the
/// earliest pending child entry in nextRow and nextColumn. MoveNext then steps fka and fkb,
/// combining children at cells that match a pending entry and seeking children forward when the
/// cursor passes them. It skips cells whose value is null, and fills cells with no child entry from
/// line caches or from one shared value built once.
/// </summary>
internal abstract class NodeWalkerBase : TileBase
{
    protected readonly ParseContext Source;
    /// <summary>
    /// Entries may be null and every loop skips them; a child's index here is also its index into
    /// exhausted and into the values arrays passed to Combine.
    /// </summary>
    protected readonly ArrayRange[] Children;
    /// <summary>
    /// Bounds of the populated area gathered in the constructor; all four are -1 when no multi-row
    /// child reports an entry. firstRow and firstColumn also serve as the offset from a row or
    /// column to its lineCache slot.
    /// </summary>
    private readonly int firstRow;
    private readonly int lastRow;
    private readonly int firstColumn;
    private readonly int lastColumn;
    /// <summary>
    /// Smallest row count among multi-row children, clamped to fjy; cells at or past it yield
    /// ErrorPtg.NotAvailable. Example: children of 5 and 3 rows give fjy 5 and rowLimit 3, so rows
    /// 3 and 4 get that error.
    /// </summary>
    private readonly int rowLimit;
    /// <summary>
    /// Counted only from children with more than one row and more than one column, then clamped to
    /// fjz.
    /// </summary>
    private readonly int columnLimit;
    /// <summary>
    /// Bit 1 is set by a single-cell child, bit 2 by a one-row child with several columns, bit 4 by
    /// a multi-row child with one column; the switches treat 3, 5 and 7 as 2, 4 and 6 plus a
    /// single-cell child. Example: children sized 1x1, 1x5 and 7x1 give 7.
    /// </summary>
    private readonly byte shape;

    /// <summary>
    /// One slot per populated row or column; a non-null slot holds the link of a line already
    /// built, so later visits and Resolve reuse its value instead of combining again.
    /// </summary>
    private OwnershipLink[] lineCache;

    /// <summary>
    /// Created on the first SharedValue call and never cleared here, so the value for uncovered
    /// cells is combined once per walker.
    /// </summary>
    private OwnershipLink sharedLink;

    /// <summary>
    /// Set by Visit once every lineCache slot of a single-line grid is filled; later visits then
    /// skip restarting the children.
    /// </summary>
    private bool cacheComplete;
    /// <summary>
    /// Row-major position of the earliest pending child entry; -1 after ResetCursor, and fjy or fjz
    /// when nothing is pending.
    /// </summary>
    private int nextRow;
    private int nextColumn;
    /// <summary>
    /// Per child, true once that child has no more entries; allocated by ResetCursor, so Visit must
    /// run before MoveNext.
    /// </summary>
    private bool[] exhausted;

    /// <summary>
    /// Called by Resolve for a cell inside the populated bounds; link is non-null only for a
    /// single-row or single-column grid, and Resolve records the result in it.
    /// </summary>
    protected abstract Expression CreateValue(int row, int column, OwnershipLink link);

    /// <summary>
    /// Receives one slot per child, null where that child gives nothing, or a null array when no
    /// child contributes, plus the link to cache under; a null result makes MoveNext skip the cell.
    /// </summary>
    protected abstract Expression Combine(Expression[] values, OwnershipLink link);

    /// <summary>
    /// Single-cell children only set a shape bit; one-row children mark shape and may widen the
    /// column bounds but never change fjy, fjz or the count minima; every other child grows fjy and
    /// fjz to its size and narrows rowLimit and columnLimit.
    /// </summary>
    public NodeWalkerBase(ParseContext source, ArrayRange[] children)
    {
        nextRow = -1;
        nextColumn = -1;
        Source = source;
        Children = children;
        // The grid is at least one cell each way; the loop only raises these.
        fjy = 1;
        fjz = 1;
        // Sentinels: a minimum left at int.MaxValue or a maximum left at -1 means no child set it.
        int minRow = int.MaxValue;
        int maxRow = -1;
        int minColumn = int.MaxValue;
        int maxColumn = -1;
        int minRowCount = int.MaxValue;
        int minColumnCount = int.MaxValue;
        byte shapeFlags = 0;
        for (int n = 0; n < children.Length; n++)
        {
            ArrayRange child = children[n];
            if (child == null)
            {
                continue;
            }
            int rows = child.RowCount;
            if (rows == 1)
            {
                int width = child.ColumnCount;
                if (width == 1)
                {
                    shapeFlags |= 1;
                    continue;
                }
                shapeFlags |= 2;
                // MaxIndex of -1 marks a child with no entries, which adds no bounds.
                if (child.MaxIndex <= -1)
                {
                    continue;
                }
                // Once minColumn has reached 0 it cannot drop further, so the child's FirstLevel
                // is not read.
                if (minColumn > 0)
                {
                    minColumn = System.Math.Min(child.FirstLevel, minColumn);
                }
                // Only a child wider than maxColumn+1 can raise maxColumn.
                if (maxColumn + 1 < width)
                {
                    maxColumn = System.Math.Max(child.MaxLevel, maxColumn);
                }
                continue;
            }
            if (rows > fjy)
            {
                fjy = rows;
            }
            if (rows < minRowCount)
            {
                minRowCount = rows;
            }
            // first caches child.MaxIndex so it is read at most once per child; pending stays true
            // until it has been read.
            int first = -1;
            bool pending = true;
            // maxRow grows only from a child whose MaxIndex is not -1.
            if (minRow > 0)
            {
                first = child.MaxIndex;
                pending = false;
                if (first > -1)
                {
                    maxRow = System.Math.Max(first, maxRow);
                }
            }
            // Only a child taller than maxRow+1 is consulted for minRow.
            if (rows > maxRow + 1)
            {
                if (pending)
                {
                    first = child.MaxIndex;
                    pending = false;
                }
                if (first > -1)
                {
                    minRow = System.Math.Min(child.FirstIndex, minRow);
                }
            }
            int columns = child.ColumnCount;
            // Single-column multi-row children stop here, so their width never affects fjz,
            // columnLimit or the column bounds.
            if (columns == 1)
            {
                shapeFlags |= 4;
                continue;
            }
            if (columns > fjz)
            {
                fjz = columns;
            }
            if (columns < minColumnCount)
            {
                minColumnCount = columns;
            }
            // Column bounds follow the same pattern as the row bounds and reuse first.
            if (minColumn > 0)
            {
                if (pending)
                {
                    first = child.MaxIndex;
                    pending = false;
                }
                if (first > -1)
                {
                    minColumn = System.Math.Min(child.FirstLevel, minColumn);
                }
            }
            if (columns > maxColumn + 1)
            {
                if (pending)
                {
                    first = child.MaxIndex;
                    pending = false;
                }
                if (first > -1)
                {
                    maxColumn = System.Math.Max(child.MaxLevel, maxColumn);
                }
            }
        }
        // With no multi-row child the minima stay int.MaxValue and clamp down to 1 here.
        if (minRowCount > fjy)
        {
            minRowCount = fjy;
        }
        if (minColumnCount > fjz)
        {
            minColumnCount = fjz;
        }
        rowLimit = minRowCount;
        columnLimit = minColumnCount;
        shape = shapeFlags;
        // maxRow stays -1 when no multi-row child has entries; all bounds become -1 and lineCache
        // stays null.
        if (maxRow < 0)
        {
            firstRow = -1;
            lastRow = -1;
            firstColumn = -1;
            lastColumn = -1;
            return;
        }
        firstRow = minRow;
        lastRow = maxRow;
        firstColumn = minColumn;
        lastColumn = maxColumn;
        if (fjy == 1)
        {
            if (fjz > 1)
            {
                // Size example: maxColumn 7, minColumn 3 and columnLimit 10 give 7 - 3 + 1 = 5
                // slots; a columnLimit of minColumn or less lowers the start to columnLimit-1 and
                // adds slots.
                lineCache = new OwnershipLink[maxColumn - System.Math.Min(minColumn, columnLimit - 1) + 1];
            }
            return;
        }
        // A single-column grid caches per row the same way.
        if (fjz == 1)
        {
            lineCache = new OwnershipLink[maxRow - System.Math.Min(minRow, rowLimit - 1) + 1];
            return;
        }
        // When the populated bounds span the whole grid, no cell lies outside them, so no line
        // cache is made.
        if (minRow <= 0 && minColumn <= 0 && maxRow >= fjy - 1 && maxColumn >= fjz - 1)
        {
            return;
        }
        // Only one-row children (2, 3) make whole columns repeat, and only one-column children (4,
        // 5) whole rows; shapes 6 and 7 get no cache.
        switch (shape)
        {
            case 2:
            case 3:
                lineCache = new OwnershipLink[maxColumn - System.Math.Min(minColumn, columnLimit - 1) + 1];
                break;
            case 4:
            case 5:
                lineCache = new OwnershipLink[maxRow - System.Math.Min(minRow, rowLimit - 1) + 1];
                break;
        }
    }

    /// <summary>
    /// For a single-line grid whose cache is full, each later value comes from lineCache, so the
    /// children are not restarted.
    /// </summary>
    public override void Visit()
    {
        base.Visit();
        if (cacheComplete)
        {
            return;
        }
        if ((fjy == 1 || fjz == 1) && lineCache != null)
        {
            cacheComplete = true;
            for (int i = 0; i < lineCache.Length; i++)
            {
                if (lineCache[i] == null)
                {
                    cacheComplete = false;
                    break;
                }
            }
            if (cacheComplete)
            {
                return;
            }
        }
        // nextRow starts at fjy, past the last row, so any child entry lowers it; nextColumn is
        // set together with nextRow.
        ResetCursor();
        nextRow = fjy;
        for (int j = 0; j < Children.Length; j++)
        {
            ArrayRange child = Children[j];
            if (child == null)
            {
                continue;
            }
            child.Visit();
            if (!child.MoveNext())
            {
                exhausted[j] = true;
                continue;
            }
            exhausted[j] = false;
            int row = child.CurrentRow;
            int column = child.CurrentColumn;
            // Row-major minimum: an earlier row wins, and a tie on row goes to the smaller column.
            if (row < nextRow)
            {
                nextRow = row;
                nextColumn = column;
            }
            else if (row == nextRow && column < nextColumn)
            {
                nextColumn = column;
            }
        }
    }

    /// <summary>
    /// Allocates exhausted on first use, sized to Children, clears it and clears the pending
    /// position; Visit refills both afterwards.
    /// </summary>
    private void ResetCursor()
    {
        if (exhausted == null)
        {
            exhausted = new bool[Children.Length];
        }
        for (int i = 0; i < exhausted.Length; i++)
        {
            exhausted[i] = false;
        }
        nextRow = -1;
        nextColumn = -1;
    }

    /// <summary>
    /// Steps fka and fkb in row-major order and sets fkc, skipping cells whose value is null.
    /// Example with fjz 3: from fka 0, fkb 2 the increment wraps to fka 1, fkb 0.
    /// </summary>
    public override bool MoveNext()
    {
        if (fka >= fjy)
        {
            return false;
        }
        fkb++;
        if (fkb >= fjz)
        {
            fka++;
            fkb = 0;
            if (fka >= fjy)
            {
                return false;
            }
        }
        // Cells past rowLimit or columnLimit lie outside the smallest multi-row child, so they
        // yield ErrorPtg.NotAvailable without touching any child.
        if (fka >= rowLimit || fkb >= columnLimit)
        {
            fkc = ErrorPtg.NotAvailable;
            return true;
        }
        // Single-line and 1x1 grids are handled by AdvanceVector, which signals the end by pushing
        // fka to fjy or beyond; the fka < fjy check turns that into false.
        if (AdvanceVector())
        {
            return fka < fjy;
        }
        if (TryEvaluateCell())
        {
            return true;
        }
        if (AdvanceColumn())
        {
            return true;
        }
        // Each pass moves to the next row: one-row children are restarted because their single row
        // repeats on every grid row, one-column children still behind the row are advanced, and
        // the row is rescanned from its start.
        while (true)
        {
            fka++;
            if (fka >= fjy)
            {
                return false;
            }
            switch (shape)
            {
                case 2:
                case 3:
                    {
                        bool wideOnly = shape == 3;
                        for (int i = 0; i < Children.Length; i++)
                        {
                            ArrayRange child = Children[i];
                            if (child == null || child.RowCount != 1)
                            {
                                continue;
                            }
                            if (wideOnly && child.ColumnCount <= 1)
                            {
                                continue;
                            }
                            child.Visit();
                            if (child.MoveNext())
                            {
                                exhausted[i] = false;
                                nextColumn = System.Math.Min(child.CurrentColumn, nextColumn);
                            }
                            else
                            {
                                exhausted[i] = true;
                            }
                        }
                        break;
                    }
                case 4:
                case 5:
                    {
                        bool tallOnly = shape == 5;
                        for (int i = 0; i < Children.Length; i++)
                        {
                            ArrayRange child = Children[i];
                            if (child == null || child.ColumnCount != 1)
                            {
                                continue;
                            }
                            // Children already at or past this row keep their position.
                            if (child.CurrentRow >= fka)
                            {
                                continue;
                            }
                            if (tallOnly && child.RowCount <= 1)
                            {
                                continue;
                            }
                            if (child.MoveNext())
                            {
                                exhausted[i] = false;
                                nextRow = System.Math.Min(child.CurrentRow, nextRow);
                            }
                            else
                            {
                                exhausted[i] = true;
                            }
                        }
                        break;
                    }
                case 6:
                case 7:
                    {
                        bool wideOnly = shape == 7;
                        for (int i = 0; i < Children.Length; i++)
                        {
                            ArrayRange child = Children[i];
                            if (child == null)
                            {
                                continue;
                            }
                            if (child.RowCount == 1)
                            {
                                if (wideOnly && child.ColumnCount <= 1)
                                {
                                    continue;
                                }
                                child.Visit();
                                if (child.MoveNext())
                                {
                                    exhausted[i] = false;
                                    nextColumn = System.Math.Min(child.CurrentColumn, nextColumn);
                                }
                                else
                                {
                                    exhausted[i] = true;
                                }
                            }
                            else if (child.ColumnCount == 1 && child.CurrentRow < fka)
                            {
                                if (child.MoveNext())
                                {
                                    exhausted[i] = false;
                                    nextRow = System.Math.Min(child.CurrentRow, nextRow);
                                }
                                else
                                {
                                    exhausted[i] = true;
                                }
                            }
                        }
                        break;
                    }
            }
            // -1 so that AdvanceColumn's increment starts the row at column 0.
            fkb = -1;
            if (AdvanceColumn())
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Moves right along the current row until a cell gives a non-null value; returns false when
    /// the row ends, leaving fkb at fjz.
    /// </summary>
    private bool AdvanceColumn()
    {
        fkb++;
        if (fkb >= fjz)
        {
            return false;
        }
        while (!TryEvaluateCell())
        {
            fkb++;
            if (fkb >= fjz)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Sets fkc for the cell at fka, fkb and returns whether it is non-null. A cell matching the
    /// pending entry combines the children sitting there and advances them; any other cell is
    /// filled from line caches, vector children on that line, or the shared value.
    /// </summary>
    private bool TryEvaluateCell()
    {
        // Once the cursor has passed the pending entry, children are moved forward; a single-row
        // grid can only move along columns and a single-column grid only along rows.
        if (fka > nextRow || (fka == nextRow && fkb > nextColumn))
        {
            if (fjy == 1)
            {
                SeekColumn(fkb);
            }
            else if (fjz == 1)
            {
                SeekRow(fka);
            }
            else
            {
                SeekCell(fka, fkb);
            }
        }
        Expression[] values = null;
        OwnershipLink link = null;
        if (fka == nextRow && fkb == nextColumn)
        {
            // nextRow and nextColumn are reset past the end and lowered again as each advanced
            // child reports its next entry.
            values = new Expression[Children.Length];
            nextRow = fjy;
            nextColumn = fjz;
            for (int i = 0; i < Children.Length; i++)
            {
                if (exhausted[i])
                {
                    continue;
                }
                ArrayRange child = Children[i];
                if (child == null)
                {
                    continue;
                }
                int row = child.CurrentRow;
                int column = child.CurrentColumn;
                bool advance = false;
                // A child whose current row is at or before the cursor row counts as on it, and a
                // column before the cursor counts as at it; such a child gives its current value
                // without advancing.
                if (row <= fka)
                {
                    row = fka;
                    if (column < fkb)
                    {
                        column = fkb;
                    }
                    else if (column == fkb && (column > 0 || child.ColumnCount > 1))
                    {
                        // Advancing happens only when the child sits exactly at the cursor column
                        // and is not a single-column child at column 0, which keeps supplying the
                        // same value.
                        advance = true;
                    }
                }
                if (advance)
                {
                    values[i] = child.Current;
                    // A child with no further entry is marked exhausted and stops counting toward
                    // the pending position.
                    if (!child.MoveNext())
                    {
                        exhausted[i] = true;
                        continue;
                    }
                    row = child.CurrentRow;
                    column = child.CurrentColumn;
                    // A single-row child at row 0 only offers a column, which is compared on its
                    // own; other children compete in row-major order.
                    if (row > 0 || child.RowCount > 1)
                    {
                        if (row < nextRow)
                        {
                            nextRow = row;
                            nextColumn = column;
                        }
                        else if (row == nextRow && column < nextColumn)
                        {
                            nextColumn = column;
                        }
                    }
                    else if (column < nextColumn)
                    {
                        nextColumn = column;
                    }
                }
                else if (row == fka && column == fkb)
                {
                    values[i] = child.Current;
                }
            }
            // The link is stored so the cached-line walkers and Resolve reuse this value.
            if (fjy == 1)
            {
                link = new OwnershipLink();
                lineCache[fkb - firstColumn] = link;
            }
            else if (fjz == 1)
            {
                link = new OwnershipLink();
                lineCache[fka - firstRow] = link;
            }
            fkc = Combine(values, link);
            return fkc != null;
        }
        // The cell has no pending child entry, so its value depends only on which line it is in,
        // as chosen by shape.
        switch (shape)
        {
            case 2:
            case 3:
                {
                    // Example: firstColumn 2 and fkb 5 read slot 3; a filled slot returns its
                    // stored value without looking at the children.
                    int slot = fkb - firstColumn;
                    if (lineCache[slot] != null)
                    {
                        fkc = lineCache[slot].Owner();
                        return fkc != null;
                    }
                    for (int i = 0; i < Children.Length; i++)
                    {
                        if (exhausted[i])
                        {
                            continue;
                        }
                        ArrayRange child = Children[i];
                        if (child == null || child.RowCount != 1)
                        {
                            continue;
                        }
                        if (child.CurrentColumn != fkb)
                        {
                            continue;
                        }
                        if (values == null)
                        {
                            values = new Expression[Children.Length];
                        }
                        values[i] = child.Current;
                    }
                    // With a single-cell child present, FillDefaults gives that child's slot its
                    // only value.
                    if (values != null && shape == 3)
                    {
                        FillDefaults(values);
                    }
                    link = new OwnershipLink();
                    lineCache[slot] = link;
                    break;
                }
            case 4:
            case 5:
                {
                    int slot = fka - firstRow;
                    if (lineCache[slot] != null)
                    {
                        fkc = lineCache[slot].Owner();
                        return fkc != null;
                    }
                    for (int i = 0; i < Children.Length; i++)
                    {
                        if (exhausted[i])
                        {
                            continue;
                        }
                        ArrayRange child = Children[i];
                        if (child == null || child.ColumnCount != 1)
                        {
                            continue;
                        }
                        if (child.CurrentRow != fka)
                        {
                            continue;
                        }
                        if (values == null)
                        {
                            values = new Expression[Children.Length];
                        }
                        values[i] = child.Current;
                    }
                    if (values != null && shape == 5)
                    {
                        FillDefaults(values);
                    }
                    link = new OwnershipLink();
                    lineCache[slot] = link;
                    break;
                }
            case 6:
            case 7:
                {
                    for (int i = 0; i < Children.Length; i++)
                    {
                        if (exhausted[i])
                        {
                            continue;
                        }
                        ArrayRange child = Children[i];
                        if (child == null)
                        {
                            continue;
                        }
                        if (child.RowCount == 1)
                        {
                            if (child.CurrentColumn != fkb)
                            {
                                continue;
                            }
                            // A one-row, one-column child at column 0 is not taken here;
                            // FillDefaults supplies it for shape 7 when other children gave
                            // values.
                            if (fkb > 0 || child.ColumnCount > 1)
                            {
                                if (values == null)
                                {
                                    values = new Expression[Children.Length];
                                }
                                values[i] = child.Current;
                            }
                        }
                        else if (child.ColumnCount == 1 && child.CurrentRow == fka)
                        {
                            if (values == null)
                            {
                                values = new Expression[Children.Length];
                            }
                            values[i] = child.Current;
                        }
                    }
                    if (values != null && shape == 7)
                    {
                        FillDefaults(values);
                    }
                    break;
                }
        }
        // No child contributes, so the cell shares the value used for every uncovered cell.
        if (values == null)
        {
            fkc = SharedValue();
            return fkc != null;
        }
        fkc = Combine(values, link);
        return fkc != null;
    }

    /// <summary>
    /// Calls Seek(0, column) on each non-exhausted multi-column child, marks children whose seek
    /// fails as exhausted, and lowers nextColumn to the smallest column found.
    /// </summary>
    private void SeekColumn(int column)
    {
        nextColumn = fjz;
        for (int i = 0; i < Children.Length; i++)
        {
            if (exhausted[i])
            {
                continue;
            }
            ArrayRange child = Children[i];
            if (child == null || child.ColumnCount <= 1)
            {
                continue;
            }
            if (!child.Seek(0, column))
            {
                exhausted[i] = true;
                continue;
            }
            int found = child.CurrentColumn;
            if (found < nextColumn)
            {
                nextColumn = found;
            }
        }
    }

    /// <summary>
    /// Same as SeekColumn but along rows, calling Seek(row, 0) on multi-row children and lowering
    /// nextRow.
    /// </summary>
    private void SeekRow(int row)
    {
        nextRow = fjy;
        for (int i = 0; i < Children.Length; i++)
        {
            if (exhausted[i])
            {
                continue;
            }
            ArrayRange child = Children[i];
            if (child == null || child.RowCount <= 1)
            {
                continue;
            }
            if (!child.Seek(row, 0))
            {
                exhausted[i] = true;
                continue;
            }
            exhausted[i] = false;
            int found = child.CurrentRow;
            if (found < nextRow)
            {
                nextRow = found;
            }
        }
    }

    /// <summary>
    /// One-row children lower only nextColumn, one-column children only nextRow, and
    /// two-dimensional children compete in row-major order.
    /// </summary>
    private void SeekCell(int row, int column)
    {
        nextRow = fjy;
        nextColumn = fjz;
        for (int i = 0; i < Children.Length; i++)
        {
            if (exhausted[i])
            {
                continue;
            }
            ArrayRange child = Children[i];
            if (child == null)
            {
                continue;
            }
            if (child.RowCount == 1)
            {
                if (child.ColumnCount <= 1)
                {
                    continue;
                }
                if (!child.Seek(0, column))
                {
                    exhausted[i] = true;
                    continue;
                }
                nextColumn = System.Math.Min(nextColumn, child.CurrentColumn);
            }
            else if (child.ColumnCount == 1)
            {
                if (!child.Seek(row, 0))
                {
                    exhausted[i] = true;
                    continue;
                }
                nextRow = System.Math.Min(nextRow, child.CurrentRow);
            }
            else
            {
                if (!child.Seek(row, column))
                {
                    exhausted[i] = true;
                    continue;
                }
                int foundRow = child.CurrentRow;
                int foundColumn = child.CurrentColumn;
                if (foundRow < nextRow)
                {
                    nextRow = foundRow;
                    nextColumn = foundColumn;
                }
                else if (foundRow == nextRow && foundColumn < nextColumn)
                {
                    nextColumn = foundColumn;
                }
            }
        }
    }

    /// <summary>
    /// Walks a single-row grid through lineCache: it returns false at the first unfilled slot so
    /// MoveNext evaluates that cell normally, otherwise true with fkc set, and cached null values
    /// are skipped. Setting fka to 1 ends the walk, because MoveNext then sees fka equal to fjy.
    /// </summary>
    private bool NextCachedColumn()
    {
        // Columns before the cached range take the shared value.
        if (fkb < firstColumn)
        {
            fkc = SharedValue();
            if (fkc != null)
            {
                return true;
            }
        }
        // fkb is shifted into slot space for the scan and shifted back before each later return.
        // Example: firstColumn 2 and fkb 4 scan from slot 2.
        fkb -= firstColumn;
        while (fkb < lineCache.Length)
        {
            OwnershipLink link = lineCache[fkb];
            if (link == null)
            {
                fkb += firstColumn;
                return false;
            }
            fkc = link.Owner();
            if (fkc != null)
            {
                fkb += firstColumn;
                return true;
            }
            fkb++;
        }
        fkb += firstColumn;
        if (fkb >= fjz)
        {
            fka = 1;
            return true;
        }
        // Beyond columnLimit but still inside the grid the value is ErrorPtg.NotAvailable.
        if (fkb >= columnLimit)
        {
            fkc = ErrorPtg.NotAvailable;
            return true;
        }
        // A column after the cached range but within the limits takes the shared value; if that
        // value is null the walk ends.
        fkc = SharedValue();
        if (fkc == null)
        {
            fka = 1;
        }
        return true;
    }

    /// <summary>
    /// Mirror of NextCachedColumn for a single-column grid; here the end is marked by setting fka
    /// to fjy.
    /// </summary>
    private bool NextCachedRow()
    {
        if (fka < firstRow)
        {
            fkc = SharedValue();
            if (fkc != null)
            {
                return true;
            }
        }
        fka -= firstRow;
        while (fka < lineCache.Length)
        {
            OwnershipLink link = lineCache[fka];
            if (link == null)
            {
                fka += firstRow;
                return false;
            }
            fkc = link.Owner();
            if (fkc != null)
            {
                fka += firstRow;
                return true;
            }
            fka++;
        }
        fka += firstRow;
        if (fka >= fjy)
        {
            return true;
        }
        if (fka >= rowLimit)
        {
            fkc = ErrorPtg.NotAvailable;
            return true;
        }
        fkc = SharedValue();
        if (fkc == null)
        {
            fka = fjy;
        }
        return true;
    }

    /// <summary>
    /// Two-dimensional grids return false and leave the step to TryEvaluateCell; a single column or
    /// single row goes to the cache walkers, and a 1x1 grid yields only the shared value.
    /// </summary>
    private bool AdvanceVector()
    {
        if (fjy >= 2)
        {
            if (fjz >= 2)
            {
                return false;
            }
            return NextCachedRow();
        }
        if (fjz >= 2)
        {
            return NextCachedColumn();
        }
        // Once fkb is past 0 the single cell is done; fka 1 equals fjy, so MoveNext returns false.
        fkb++;
        if (fkb > 0)
        {
            fkc = null;
            fka = 1;
            return true;
        }
        fkc = SharedValue();
        if (fkc == null)
        {
            fka = 1;
        }
        return true;
    }

    /// <summary>
    /// Overwrites the slot of each child whose IsSingle is true with its value at (0, 0), so
    /// single-cell children apply to every cell.
    /// </summary>
    private void FillDefaults(Expression[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            ArrayRange child = Children[i];
            if (child == null || !child.IsSingle)
            {
                continue;
            }
            values[i] = child.Resolve(0, 0);
        }
    }

    /// <summary>
    /// Value for cells that no vector or block child covers. It is built from the single-cell
    /// defaults, or from a null array when there is no single-cell child, and is kept through
    /// sharedLink.
    /// </summary>
    private Expression SharedValue()
    {
        if (sharedLink != null)
        {
            return sharedLink.Owner();
        }
        Expression[] values = null;
        sharedLink = new OwnershipLink();
        if (HasScalar)
        {
            values = new Expression[Children.Length];
            FillDefaults(values);
        }
        return Combine(values, sharedLink);
    }

    /// <summary>
    /// Random-access value for a column outside the populated rows. It reuses or fills that
    /// column's lineCache slot when a cache exists, then resolves each one-row child at that column
    /// and any single-cell child at (0, 0).
    /// </summary>
    private Expression ColumnValue(int column)
    {
        OwnershipLink link = null;
        if (lineCache != null)
        {
            link = lineCache[column - firstColumn];
            if (link != null)
            {
                return link.Owner();
            }
            link = new OwnershipLink();
            lineCache[column - firstColumn] = link;
        }
        Expression[] values = new Expression[Children.Length];
        bool hasScalar = HasScalar;
        for (int i = 0; i < Children.Length; i++)
        {
            ArrayRange child = Children[i];
            if (child == null || child.RowCount != 1)
            {
                continue;
            }
            if (hasScalar && child.ColumnCount == 1)
            {
                values[i] = child.Resolve(0, 0);
            }
            else
            {
                values[i] = child.Resolve(0, column);
            }
        }
        return Combine(values, link);
    }

    /// <summary>
    /// Mirror of ColumnValue by row, resolving one-column children at that row.
    /// </summary>
    private Expression RowValue(int row)
    {
        OwnershipLink link = null;
        if (lineCache != null)
        {
            link = lineCache[row - firstRow];
            if (link != null)
            {
                return link.Owner();
            }
            link = new OwnershipLink();
            lineCache[row - firstRow] = link;
        }
        Expression[] values = new Expression[Children.Length];
        bool hasScalar = HasScalar;
        for (int i = 0; i < Children.Length; i++)
        {
            ArrayRange child = Children[i];
            if (child == null || child.ColumnCount != 1)
            {
                continue;
            }
            if (hasScalar && child.RowCount == 1)
            {
                values[i] = child.Resolve(0, 0);
            }
            else
            {
                values[i] = child.Resolve(row, 0);
            }
        }
        return Combine(values, link);
    }

    /// <summary>
    /// A single-row or single-column grid broadcasts along its single line: any row, or any column,
    /// maps to 0. Example: in a 1x4 grid Resolve(3, 2) reads column 2 of row 0.
    /// </summary>
    public override Expression Resolve(int row, int column)
    {
        if (fjy == 1)
        {
            row = 0;
        }
        if (fjz == 1)
        {
            column = 0;
        }
        // Example: with fjy 5 and rowLimit 3, Resolve(4, 0) yields ErrorPtg.NotAvailable.
        if (row >= rowLimit || column >= columnLimit)
        {
            return ErrorPtg.NotAvailable;
        }
        bool rowInside = row >= firstRow && row <= lastRow;
        bool columnInside = column >= firstColumn && column <= lastColumn;
        // Outside the populated rows only one-row children can still vary, and only by column;
        // otherwise the shared value applies.
        if (!rowInside)
        {
            if (columnInside && (shape == 2 || shape == 3))
            {
                return ColumnValue(column);
            }
            return SharedValue();
        }
        if (!columnInside)
        {
            if (shape == 4 || shape == 5)
            {
                return RowValue(row);
            }
            return SharedValue();
        }
        // A single-line grid builds each line once through CreateValue and stores its link in
        // lineCache, where MoveNext's cache walkers also read it.
        if (fjy == 1)
        {
            OwnershipLink link = lineCache[column - firstColumn];
            if (link != null)
            {
                return link.Owner();
            }
            link = new OwnershipLink();
            lineCache[column - firstColumn] = link;
            Expression value = CreateValue(row, column, link);
            link.Owner(value);
            return value;
        }
        if (fjz == 1)
        {
            OwnershipLink link = lineCache[row - firstRow];
            if (link != null)
            {
                return link.Owner();
            }
            link = new OwnershipLink();
            lineCache[row - firstRow] = link;
            Expression value = CreateValue(row, column, link);
            link.Owner(value);
            return value;
        }
        // A cell of a two-dimensional grid is built on each call and not cached.
        return CreateValue(row, column, null);
    }

    /// <summary>
    /// True when a single-cell child exists (shape bit 1).
    /// </summary>
    private bool HasScalar
    {
        get { return (shape & 1) != 0; }
    }

    /// <summary>
    /// The walker reports its whole grid as populated: rows 0 to fjy-1 and columns 0 to fjz-1.
    /// </summary>
    public override int FirstIndex
    {
        get { return 0; }
    }

    public override int MaxIndex
    {
        get { return fjy - 1; }
    }

    public override int FirstLevel
    {
        get { return 0; }
    }

    public override int MaxLevel
    {
        get { return fjz - 1; }
    }
}
