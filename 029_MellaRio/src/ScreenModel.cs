/*
 * Reorders the rows of a sheet region, or its columns when IsLocked is set, by a priority list of
 * key entries, each holding a Position (the column or row whose cells give the key) and an Area
 * (default or not picks the comparer direction and the category order). Render classifies the key
 * cells into numbers, texts, booleans and blanks, reorders a list of row or column indices in
 * place through Order's recursive tie-breaking, then writes cells to their new places and shifts
 * link bounds and formula references to follow them. The sheet being worked on comes from a
 * CellRangeState source or from DisplayRegion, which sets it only while Render runs.
 */
using System.Collections;

internal class ScreenModel
{
    internal Workbook2 currentScreen;
    private object source;
    /// <summary>
    /// Sheet read and written by Render; set by Source for a CellRangeState or by DisplayRegion for
    /// a single render, and it must be non-null when Render runs.
    /// </summary>
    private Allocator sheet;
    /// <summary>
    /// Rows run FirstX..LastX and columns FirstY..LastY, as Render and RenderColumns read them.
    /// </summary>
    private RangeBounds region;
    /// <summary>
    /// Key entries in priority order, each a FormulaCell2; index 0 is the primary key.
    /// </summary>
    private ArrayList entries;
    internal string label;
    /// <summary>
    /// suspended keeps the first row (or column) of the region out of sorting, locked sorts columns
    /// instead of rows, and enabled uppercases text keys.
    /// </summary>
    private bool suspended, locked, enabled;

    internal ScreenModel(object s)
    {
        entries = new ArrayList();
        Source = s;
    }

    internal ArrayList Entries
    {
        get
        {
            return entries;
        }
    }

    internal RangeBounds CurrentRegion
    {
        get
        {
            // A CellRangeState source's BuildRange takes precedence over the stored region.
            if (source is CellRangeState)
                return ((CellRangeState)source).BuildRange;
            return region;
        }
        set
        {
            region = value;
            // Changing the region discards every key entry.
            entries.Clear();
        }
    }

    internal object Source
    {
        get
        {
            return source;
        }
        set
        {
            source = value;
            // Sources of any other type leave both currentScreen and sheet unchanged.
            if (source is Workbook2)
            {
                currentScreen = (Workbook2)source;
                return;
            }
            if (source is CellRangeState)
            {
                CellRangeState state = (CellRangeState)source;
                sheet = state.Sheet.jvi();
                currentScreen = state.Sheet.jvg();
            }
        }
    }

    /// <summary>
    /// Leaves locked, label and region as they are.
    /// </summary>
    public void Reset()
    {
        enabled = false;
        suspended = false;
        entries = new ArrayList();
    }

    public bool IsSuspended
    {
        get
        {
            return suspended;
        }
        set
        {
            suspended = value;
        }
    }

    public void AddEntry(int position, CellArea area)
    {
        FormulaCell2 entry = new FormulaCell2(this);
        entry.Position = position;
        entry.Area = area;
        entries.Add(entry);
    }

    internal void AddEntry(FormulaCell2 entry)
    {
        entries.Add(entry);
    }

    /// <summary>
    /// Returns the existing entry at index, or else appends a single new entry at the end of the
    /// list and returns that one.
    /// </summary>
    private FormulaCell2 EntryFor(int index)
    {
        if (entries.Count > index)
            return (FormulaCell2)entries[index];
        FormulaCell2 entry = new FormulaCell2(this);
        entries.Add(entry);
        return entry;
    }

    public int FirstCode
    {
        get
        {
            // -1 with no entries, the same value Render treats as an unused key and drops.
            return entries.Count > 0 ? GetCode(0) : -1;
        }
        set
        {
            EntryFor(0).Position = value;
        }
    }

    public CellArea FirstData
    {
        get
        {
            return entries.Count > 0 ? GetData(0) : default(CellArea);
        }
        set
        {
            EntryFor(0).Area = value;
        }
    }

    public int SecondCode
    {
        get
        {
            return entries.Count > 1 ? GetCode(1) : -1;
        }
        set
        {
            EntryFor(1).Position = value;
        }
    }

    public CellArea SecondData
    {
        get
        {
            return entries.Count > 1 ? GetData(1) : default(CellArea);
        }
        set
        {
            EntryFor(1).Area = value;
        }
    }

    public int ThirdCode
    {
        get
        {
            return entries.Count > 2 ? GetCode(2) : -1;
        }
        set
        {
            EntryFor(2).Position = value;
        }
    }

    public CellArea ThirdData
    {
        get
        {
            return entries.Count > 2 ? GetData(2) : default(CellArea);
        }
        set
        {
            EntryFor(2).Area = value;
        }
    }

    public bool IsLocked
    {
        get
        {
            return locked;
        }
        set
        {
            locked = value;
        }
    }

    public bool IsEnabled
    {
        get
        {
            return enabled;
        }
        set
        {
            enabled = value;
        }
    }

    /// <summary>
    /// X bounds are rows and Y bounds are columns.
    /// </summary>
    public void Display(Allocator target, int firstX, int firstY, int lastX, int lastY)
    {
        RangeBounds bounds = default(RangeBounds);
        bounds.FirstX = firstX;
        bounds.FirstY = firstY;
        bounds.LastX = lastX;
        bounds.LastY = lastY;
        DisplayRegion(target, bounds);
    }

    public void DisplayRegion(Allocator target, RangeBounds bounds)
    {
        // The target sheet is used only for this render and cleared afterwards, so a direct call
        // to Render relies on Source having set sheet.
        sheet = target;
        region = bounds;
        Render();
        sheet = null;
    }

    public void Render()
    {
        if (source is CellRangeState)
            region = ((CellRangeState)source).BuildRange;
        sheet.Context().rgl().WriteCells();
        // Entries with a negative Position are dropped; k-- stops the loop from skipping the entry
        // that shifts into the removed slot.
        for (int k = 0; k < entries.Count; k++)
        {
            if (((FormulaCell2)entries[k]).Position < 0)
                entries.RemoveAt(k--);
        }
        if (entries.Count == 0)
            return;
        if (locked)
        {
            RenderColumns();
            return;
        }

        ArrayList rows = new ArrayList();
        int start = suspended ? region.FirstX + 1 : region.FirstX;
        int gapRow = -1;
        int fixedFirst = -1;
        int fixedLast = -1;
        // Finds one run of consecutive rows with nonzero pitch whose first track has channel start
        // or start+1; those rows stay out of rows, and the first later row with a null or
        // zero-pitch track becomes gapRow. Example: start 1, rows 2–3 with pitch and channel 2 at
        // row 2, row 4 without: fixed 2..3, gapRow 4, rows gets 1, 4, 5 and onward.
        int row = start;
        while (row <= region.LastX)
        {
            Track track = sheet.Cells().FindOrInsertBlock(row, true, false);
            if (track != null && track.Pitch() != 0 && (track.channel == start || track.channel == start + 1))
            {
                fixedFirst = fixedLast = track.channel;
                row++;
                while (row <= region.LastX)
                {
                    track = sheet.Cells().FindOrInsertBlock(row, true, false);
                    if (track == null || track.Pitch() == 0)
                    {
                        gapRow = row;
                        break;
                    }
                    fixedLast = row;
                    row++;
                }
                // A run reaching the last row counts as no fixed block: rows is rebuilt as
                // start..LastX-1, and the add below appends LastX.
                if (fixedLast == region.LastX)
                {
                    fixedFirst = fixedLast = -1;
                    rows.Clear();
                    row = start;
                    while (row < region.LastX)
                    {
                        rows.Add(row);
                        row++;
                    }
                }
            }
            rows.Add(row);
            row++;
        }

        // Collect reorders rows in place by the key entries.
        Collect(0, FirstCode, FirstData, rows);
        int targetRow = start;
        sheet.Cells().ResetCursor();
        RangeCollection links = sheet.Document().Workbook();
        // Snapshot of each link's bounds. CopyBlock updates this array while matching against the
        // links' unchanged positions, and everything is written back at the end, so a link already
        // moved is never matched again at its new row.
        RangeBounds[] linkBounds = new RangeBounds[links.Count];
        for (int k = 0; k < linkBounds.Length; k++)
            linkBounds[k] = links.aqyr(k).Position();

        // sorted keeps a copy of each row's in-range cells keyed by the original row, so rows can
        // be written back in any order without reading cells already overwritten.
        CellRunList sorted = new CellRunList(sheet, sheet.Zoom, region.LastX - region.FirstX + 1);
        for (int blockRow = start; blockRow <= region.LastX; blockRow++)
        {
            Track original = sheet.Cells().FindOrInsertBlock(blockRow, true, false);
            if (original == null)
                continue;
            Track copy = sorted.AppendNewBlock(blockRow, region.LastY - region.FirstY + 1);
            copy.ahnc(original);
            // Fixed rows lose their pitch in place; CopyBlock sets pitch again on the rows they
            // are written to. With no fixed block both bounds are -1, so only channel -1 would
            // match.
            if (original.channel >= fixedFirst && original.channel <= fixedLast)
                original.SetPitch(0);
            int first = -1;
            int last = -1;
            // Cells are taken as ordered by column: those left of the range are skipped and the
            // first one right of it ends the scan, so the copied cells form one span that
            // RemoveSpan takes out of the original.
            for (int k = 0; k < original.Count(); k++)
            {
                Cell cell = original.GetEvent(k);
                if (cell.Column() < region.FirstY)
                    continue;
                if (cell.Column() > region.LastY)
                    break;
                if (first == -1)
                    first = k;
                last = k;
                copy.AddEvent(cell);
            }
            if (first != -1)
                original.RemoveSpan(first, last - first + 1);
        }

        for (int k = 0; k < rows.Count; k++)
        {
            int sourceRow = (int)rows[k];
            // The fixed rows are written as a group just before wherever gapRow lands in the
            // sorted order.
            if (sourceRow == gapRow)
            {
                for (int fixedRow = fixedFirst; fixedRow <= fixedLast; fixedRow++)
                {
                    CopyBlock(sorted.FindOrInsertBlock(fixedRow, true, false), targetRow, region.FirstY, region.LastY, true, linkBounds);
                    targetRow++;
                }
            }
            CopyBlock(sorted.FindOrInsertBlock(sourceRow, true, false), targetRow, region.FirstY, region.LastY, false, linkBounds);
            targetRow++;
        }

        for (int k = 0; k < linkBounds.Length; k++)
            links.aqyr(k).Position(linkBounds[k]);
    }

    /// <summary>
    /// Writes a saved row block into targetRow over the column range, first retargeting in
    /// linkBounds each single-row link on that block that lies fully inside the columns.
    /// </summary>
    private void CopyBlock(Track block, int targetRow, int firstColumn, int lastColumn, bool keepPitch, RangeBounds[] linkBounds)
    {
        if (block == null)
            return;
        RangeCollection links = sheet.Document().Workbook();
        for (int k = 0; k < links.Count; k++)
        {
            RangeBounds bounds = links.aqyr(k).Position();
            if (bounds.LastX != bounds.FirstX || bounds.FirstX != block.Id() || bounds.FirstY < firstColumn || bounds.LastY > lastColumn)
                continue;
            bounds.FirstX = bounds.LastX = targetRow;
            linkBounds[k] = bounds;
        }

        Track target = null;
        // Pitch is set even when the block holds no cells, which is why this comes before the
        // early return.
        if (keepPitch)
        {
            target = sheet.Cells().FindOrInsertBlock(targetRow, false, true);
            target.SetPitch(block.Pitch());
        }
        if (!block.HasSelection() && block.Count() == 0)
            return;
        if (target == null)
            target = sheet.Cells().FindOrInsertBlock(targetRow, false, true);

        // With a selection every column is written, and columns with no source cell get the
        // block's Velocity as state; without one, such columns are left untouched.
        if (block.HasSelection())
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                Cell targetCell = target.FindEvent(column);
                Cell sourceCell = block.FindEventAtOrAfter(column);
                if (sourceCell != null)
                    CopyRowCell(sourceCell, targetCell);
                else
                    targetCell.SetState(block.Velocity());
            }
        }
        else
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                Cell sourceCell = block.FindEventAtOrAfter(column);
                if (sourceCell != null)
                    CopyRowCell(sourceCell, target.FindEvent(column));
            }
        }
    }

    /// <summary>
    /// Linear search giving the first index holding value, or -1.
    /// </summary>
    private int IndexOfValue(ArrayList values, int value)
    {
        for (int k = 0; k < values.Count; k++)
        {
            if ((int)values[k] == value)
                return k;
        }
        return -1;
    }

    /// <summary>
    /// Computed values are copied directly; records get their raw data copied and, when the row
    /// changes, WriteRef receives the row offset (moving row 7 to row 3 gives -4) to shift the
    /// references in it.
    /// </summary>
    private void CopyRowCell(Cell from, Cell to)
    {
        to.SetState(from.GetState());
        if (!from.IsRecord())
        {
            to.SetObject(from.ComputedValue);
            return;
        }
        to.ParseAndSetText(null);
        to.RawData(from.RawData());
        if (from.Row() == to.Row())
            return;
        SerializerDispatch.WriteRef(sheet.Document(), true, 0, to.Row() - from.Row(), 0, 0, -1, -1, to.RawData());
    }

    /// <summary>
    /// -1 when there are no entries.
    /// </summary>
    private int LastIndex
    {
        get
        {
            return entries.Count - 1;
        }
    }

    /// <summary>
    /// Only classifies: reads the cell in column for each listed row and files that row index into
    /// the category lists.
    /// </summary>
    internal void Sort(int column, CellArea area, ArrayList rows, SortedList texts, SortedList numbers, ArrayList blanks, ArrayList trues, ArrayList falses)
    {
        foreach (int row in rows)
            ClassifyCell(sheet.GetCellOrCreate(row, column), row, texts, numbers, blanks, trues, falses);
    }

    /// <summary>
    /// Same as Sort but across the listed columns of a single row, filing column indices.
    /// </summary>
    internal void Classify(int row, CellArea area, ArrayList columns, SortedList texts, SortedList numbers, ArrayList blanks, ArrayList trues, ArrayList falses)
    {
        foreach (int column in columns)
            ClassifyCell(sheet.GetCellOrCreate(row, column), column, texts, numbers, blanks, trues, falses);
    }

    /// <summary>
    /// A null cell counts as blank. Numbers and dates share one group keyed by double, and every
    /// other kind is keyed by its display text, uppercased when IsEnabled so that text differing
    /// only in case lands in one group.
    /// </summary>
    private void ClassifyCell(Cell cell, int index, SortedList texts, SortedList numbers, ArrayList blanks, ArrayList trues, ArrayList falses)
    {
        if (cell == null)
        {
            blanks.Add(index);
            return;
        }
        switch (cell.ValueKind())
        {
            case ValueKind8.Boolean:
                if (cell.ToBoolean())
                    trues.Add(index);
                else
                    falses.Add(index);
                break;
            case ValueKind8.Number:
            case ValueKind8.DateTime:
                AddToGroup(numbers, cell.ToDouble(), index);
                break;
            case ValueKind8.Blank:
                blanks.Add(index);
                break;
            case ValueKind8.Text:
            default:
                string text = cell.DisplayText();
                if (IsEnabled)
                    text = text.ToUpper();
                AddToGroup(texts, text, index);
                break;
        }
    }

    /// <summary>
    /// Equal keys gather their indices in arrival order, so ties keep their incoming order unless a
    /// later key reorders them.
    /// </summary>
    private static void AddToGroup(SortedList groups, object key, int index)
    {
        ArrayList group = (ArrayList)groups[key];
        if (group == null)
        {
            group = new ArrayList();
            groups[key] = group;
        }
        group.Add(index);
    }

    internal int GetCode(int index)
    {
        return ((FormulaCell2)entries[index]).Position;
    }

    internal CellArea GetData(int index)
    {
        return ((FormulaCell2)entries[index]).Area;
    }

    internal void Collect(int level, int code, CellArea area, ArrayList items)
    {
        Order(level, code, area, items, false);
    }

    internal void Partition(int level, int code, CellArea area, ArrayList items)
    {
        Order(level, code, area, items, true);
    }

    /// <summary>
    /// Orders items in place by the key at level, then breaks ties in each group with the next key
    /// by recursion. byColumn chooses Classify over Sort, and an empty list comes back empty.
    /// </summary>
    private void Order(int level, int code, CellArea area, ArrayList items, bool byColumn)
    {
        bool isDefaultArea = area == default(CellArea);
        // A default Area picks one comparer direction and a non-default Area the other, for both
        // texts and numbers.
        SortedList texts = new SortedList(new SortComparer(isDefaultArea, false));
        SortedList numbers = new SortedList(new SortComparer(isDefaultArea, true));
        ArrayList trues = new ArrayList();
        ArrayList falses = new ArrayList();
        ArrayList blanks = new ArrayList();
        if (byColumn)
            Classify(code, area, items, texts, numbers, blanks, trues, falses);
        else
            Sort(code, area, items, texts, numbers, blanks, trues, falses);

        bool hasNext = false;
        CellArea nextArea = default(CellArea);
        // With two entries, LastIndex is 1: level 0 moves on to key 1 for tie-breaking, and at
        // level 1 the check gives code -1, so groups stay in arrival order.
        if (level >= LastIndex)
        {
            code = -1;
        }
        else
        {
            level++;
            code = GetCode(level);
            nextArea = GetData(level);
            hasNext = true;
        }

        // items is refilled rather than replaced; recursive calls depend on this to reorder group
        // and boolean lists before they are appended.
        items.Clear();
        // Default area gives numbers, texts, FALSE, TRUE; otherwise TRUE, FALSE, texts, numbers.
        // Blanks come last either way.
        if (isDefaultArea)
        {
            AppendGroups(numbers, level, code, nextArea, items, byColumn);
            AppendGroups(texts, level, code, nextArea, items, byColumn);
            if (hasNext)
            {
                Order(level, code, nextArea, falses, byColumn);
                Order(level, code, nextArea, trues, byColumn);
            }
            items.AddRange(falses);
            items.AddRange(trues);
        }
        else
        {
            if (hasNext)
            {
                Order(level, code, nextArea, falses, byColumn);
                Order(level, code, nextArea, trues, byColumn);
            }
            items.AddRange(trues);
            items.AddRange(falses);
            AppendGroups(texts, level, code, nextArea, items, byColumn);
            AppendGroups(numbers, level, code, nextArea, items, byColumn);
        }
        if (hasNext)
            Order(level, code, nextArea, blanks, byColumn);
        items.AddRange(blanks);
    }

    /// <summary>
    /// Without a further key the groups are appended as they are; otherwise each group of two or
    /// more is reordered by the next key first.
    /// </summary>
    private void AppendGroups(SortedList groups, int level, int code, CellArea area, ArrayList items, bool byColumn)
    {
        if (code == -1)
        {
            foreach (ArrayList group in groups.Values)
                items.AddRange(group);
            return;
        }
        foreach (ArrayList group in groups.Values)
        {
            if (group.Count == 1)
            {
                items.Add(group[0]);
            }
            else
            {
                Order(level, code, area, group, byColumn);
                items.AddRange(group);
            }
        }
    }

    /// <summary>
    /// Sorts columns by a key row, then moves whole columns by following permutation cycles.
    /// Example: start 1 and sorted [3,1,2]: column 3 goes to 1, the saved column 1 goes to 2, the
    /// saved column 2 goes to 3, and the loop ends when no position still wants column 3.
    /// </summary>
    private void RenderColumns()
    {
        sheet.Cells().ResetCursor();
        ArrayList columns = new ArrayList();
        int start = suspended ? region.FirstY + 1 : region.FirstY;
        for (int column = start; column <= region.LastY; column++)
            columns.Add(column);
        Partition(0, FirstCode, FirstData, columns);

        for (int k = 0; k < columns.Count; k++)
        {
            int sourceColumn = (int)columns[k];
            // A column already in place or already moved is marked -1 and skipped.
            if (sourceColumn == -1 || sourceColumn == start + k)
            {
                columns[k] = -1;
                continue;
            }
            int target = start + k;
            int position = k;
            ArrayList moved = new ArrayList();
            for (int row = region.FirstX; row <= region.LastX; row++)
            {
                Cell cell = sheet.GetCellOrCreate(row, sourceColumn);
                if (cell != null)
                {
                    moved.Add(cell);
                    sheet.Cells().MoveCursorBy(row, sourceColumn);
                }
            }
            // Each step saves the target's cells before overwriting it, then finds the position
            // that wanted the target column and carries the saved cells there; IndexOfValue gives
            // -1 once the cycle closes on a position already marked.
            while (position != -1)
            {
                moved = MoveColumn(target, moved, region.FirstX, region.LastX);
                columns[position] = -1;
                position = IndexOfValue(columns, target);
                target = start + position;
            }
        }
    }

    /// <summary>
    /// Captures the column's current cells before writing the incoming ones to the same rows, and
    /// returns the captured cells for the next step.
    /// </summary>
    private ArrayList MoveColumn(int column, ArrayList cells, int firstRow, int lastRow)
    {
        ArrayList replaced = new ArrayList();
        for (int row = firstRow; row <= lastRow; row++)
        {
            Cell cell = sheet.GetCellOrCreate(row, column);
            if (cell != null)
            {
                replaced.Add(cell);
                sheet.Cells().MoveCursorBy(row, column);
            }
        }
        foreach (Cell cell in cells)
            CopyColumnCell(cell, sheet.GetCellFlagged(cell.Row(), column, false));
        return replaced;
    }

    /// <summary>
    /// Like CopyRowCell, but WriteBody receives the column offset (column 5 to column 2 gives -3)
    /// to shift references in the raw data.
    /// </summary>
    private void CopyColumnCell(Cell from, Cell to)
    {
        to.SetState(from.GetState());
        if (!from.IsRecord())
        {
            to.SetObject(from.ComputedValue);
            return;
        }
        to.ParseAndSetText(null);
        to.RawData(from.RawData());
        if (from.Column() == to.Column())
            return;
        SerializerDispatch.WriteBody(sheet.Document(), true, 0, to.Column() - from.Column(), 0, 0, -1, -1, to.RawData());
    }
}
