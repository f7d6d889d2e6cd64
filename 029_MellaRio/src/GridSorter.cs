/*
 * Sorts a block of sheet cells by one or more sort levels, each held in a FormulaReference whose
 * value (SortOrder) names the key column or row and whose key (Target) picks the output sequence
 * by being zero or not. LoadRange or LoadDocument sets the sheet and bounds and calls
 * RebuildLayout, which drops levels whose value is negative, then sorts rows, or sorts columns
 * when the filtered flag is set. For rows, SortSegment builds the new order of row numbers. Cells
 * in the sorted columns are then moved into a temporary row collection and written back in that
 * order by CopyRow, which also shifts formula data and single-row merged ranges. For columns,
 * SortRange builds the order and SortColumns moves whole columns through ReplaceColumn, one
 * permutation cycle at a time.
 */
using System;
using System.Collections;
internal   partial class  GridSorter
{
    internal Workbook3 Workbook;
    private object  source;
    /// <summary>
    /// Set by AttachSource for a CellRangeStyle source, or by LoadDocument only for the length of
    /// that call; RebuildLayout and every sort helper read cells through it and need it set.
    /// </summary>
    private SheetDataWriter sheet;
    /// <summary>
    /// The sort code reads StartRow to StartColumn as the first and last row, and EndRow to
    /// EndColumn as the first and last column.
    /// </summary>
    private CellRange7  range;
    /// <summary>
    /// FormulaReference items in priority order: index 0 is the primary level, and each later one
    /// breaks ties left by the one before it.
    /// </summary>
    private System.Collections.ArrayList entries;
    internal
    string          Label;
    /// <summary>
    /// grouped makes the first row (or first column) of the range stay in place, filtered switches
    /// RebuildLayout to column sorting, and locked makes text keys compare in upper case.
    /// </summary>
    private bool    grouped, filtered, locked;
    internal
    GridSorter(
    object value)
    {
        entries    =   new  System.Collections.ArrayList();
        this.AttachSource(value);
    }
    internal  System.Collections.ArrayList  Entries()
    {
    {
    return  entries;
    }
    }
    /// <summary>
    /// A CellRangeStyle source overrides the stored range, so SetRange has no effect on the result
    /// while such a source is attached.
    /// </summary>
    internal  CellRange7  Range()
    {
        if(source  is CellRangeStyle)
        {
    {
    return ((CellRangeStyle)source).ResolvedBounds;
    }
        }
    {
    return range;
    }
    }
    internal  void  SetRange(
    CellRange7          value)
    {
    {
    range    =   value;
    // Changing the range discards every sort level.
    entries.Clear();
    }
    }
    internal  object  Source()
    {
    {
    return  source;
    }
    }
    internal  void  AttachSource(
    object          value)
    {
        // A CellRangeStyle supplies both sheet and Workbook; a Workbook3 sets only Workbook and
        // leaves sheet as it was; any other object is only stored.
        source    =   value;
        if(value  is  CellRangeStyle)
        {
    CellRangeStyle         style = (CellRangeStyle)value;
            sheet    =   style.Sheet.jsq();
            Workbook    =   style.Sheet.jso();
            return;
        }
        if(value  is  Workbook3)
        {
            Workbook    =   (Workbook3) value;
        }
    }
    public  void  Reset()
    {
    {
    // filtered and range are left unchanged; only locked, grouped and the sort levels are reset.
    locked    =
    grouped    =   false;
    entries    =   new  System.Collections.ArrayList();
    }
    }
    public  bool  Grouped()
    {
    {
    return  grouped;
    }
    }
    public  void  SetGrouped(
    bool            value)
    {
    {
    grouped    =   value;
    }
    }
    public  void  AddEntry(
    int             order, 
    CellTarget         target)
    {
    // Appends a new level after the existing ones, so the call order of AddEntry is the priority
    // order.
    FormulaReference         entry =

            new  FormulaReference(this);

        entry.SetSortOrder(order);
        entry.SetTarget(target);

        entries.Add(   entry  );
    }
    internal  void  AppendEntry(
    FormulaReference         entry)
    {
    {
    entries.Add(  entry  );
    }
    }
    public  int  FirstValue()
    {
        // -1 with no levels matches the negative value that RebuildLayout treats as "no level" and
        // removes.
        if(entries.Count   <=  0)
        {
    {
    return   -   1;
    }
        }
    FormulaReference         entry =

            ((FormulaReference)(entries[0]));
    {
    return  entry.SortOrder();
    }
    }
    public  void  SetFirstValue(
    int             value)
    {
        // Updates the first level in place, or appends one whose key is left at its default when
        // the list is empty.
        if(entries.Count   >   0)
        {
    FormulaReference         entry =

                ((FormulaReference)(entries[0]));
            entry.SetSortOrder(value);
            return;
        }
    FormulaReference         added =

            new  FormulaReference(this);

        added.SetSortOrder(value);
        entries.Add(   added  );
    }
    public  CellTarget  FirstKey()
    {
        if(entries.Count   <=  0)
        {
    {
    // With no levels the key reads as 0, which the sort treats as the first of its two sequences.
    return   0;
    }
        }
    FormulaReference         entry =

            ((FormulaReference)(entries[0]));
    {
    return  entry.Target();
    }
    }
    public  void  SetFirstKey(
    CellTarget         value)
    {
        if(entries.Count   >   0)
        {
    FormulaReference         entry =

                ((FormulaReference)(entries[0]));

            entry.SetTarget(value);
            return;
        }
    FormulaReference         added =

            new  FormulaReference(this);

        added.SetTarget(value);
        entries.Add(   added  );
    }
    public  int  SecondValue()
    {
        if(entries.Count   <=  1)
        {
    {
    return   -   1;
    }
        }
    FormulaReference         entry =

            ((FormulaReference)(entries[1]));
    {
    return  entry.SortOrder();
    }
    }
    public  void  SetSecondValue(
    int             value)
    {
        // With fewer than two levels the new one is appended at the end, so on an empty list it
        // becomes level 0 and SecondValue still returns -1 afterwards.
        if(entries.Count   >   1)
        {
    FormulaReference         entry =

                ((FormulaReference)(entries[1]));
            entry.SetSortOrder(value);
            return;
        }
    FormulaReference         added =

            new  FormulaReference(this);

        added.SetSortOrder(value);
        entries.Add(   added  );
    }
    public  CellTarget  SecondKey()
    {
        if(entries.Count   <=  1)
        {
    {
    return   0;
    }
        }
    FormulaReference         entry =

            ((FormulaReference)(entries[1]));
    {
    return  entry.Target();
    }
    }
    public  void  SetSecondKey(
    CellTarget         value)
    {
        if(entries.Count   >   1)
        {
    FormulaReference         entry =

                ((FormulaReference)(entries[1]));

            entry.SetTarget(value);
            return;
        }
    FormulaReference         added =

            new  FormulaReference(this);

        added.SetTarget(value);
        entries.Add(   added  );
    }
    public  int  ThirdValue()
    {
        if(entries.Count   <=  2)
        {
    {
    return   -   1;
    }
        }
    FormulaReference         entry =

            ((FormulaReference)(entries[2]));
    {
    return  entry.SortOrder();
    }
    }
    public  void  SetThirdValue(
    int             value)
    {
        // As with the second level, a missing third level is appended at the end rather than at
        // index 2.
        if(entries.Count   >   2)
        {
    FormulaReference         entry =

                ((FormulaReference)(entries[2]));
            entry.SetSortOrder(value);
            return;
        }
    FormulaReference         added =

            new  FormulaReference(this);

        added.SetSortOrder(value);
        entries.Add(   added  );
    }
    public  CellTarget  ThirdKey()
    {
        if(entries.Count   <=  2)
        {
    {
    return   0;
    }
        }
    FormulaReference         entry =

            ((FormulaReference)(entries[2]));
    {
    return  entry.Target();
    }
    }
    public  void  SetThirdKey(
    CellTarget         value)
    {
        if(entries.Count   >   2)
        {
    FormulaReference         entry =

                ((FormulaReference)(entries[2]));

            entry.SetTarget(value);
            return;
        }
    FormulaReference         added =

            new  FormulaReference(this);

        added.SetTarget(value);
        entries.Add(   added  );
    }
    public  bool  Filtered()
    {
    {
    return  filtered;
    }
    }
    public  void  SetFiltered(bool value)
    {
    {
    filtered    =   value;
    }
    }
    public  bool  Locked()
    {
    {
    return  locked;
    }
    }
    public  void  SetLocked(bool value)
    {
    {
    locked    =   value;
    }
    }
    public  void  LoadRange(
    SheetDataWriter         writer, 
    int             startRow, 
    int             endRow, 
    int             startColumn, 
    int             endColumn)
    {
    // Each argument goes to the field of the same name; note that the sort code reads StartColumn
    // as the last row and EndRow as the first column.
    CellRange7          bounds =
            default(CellRange7);
        bounds.EndColumn    =   endColumn;
        bounds.StartColumn    =   startColumn;
        bounds.EndRow    =   endRow;
        bounds.StartRow    =   startRow;
        LoadDocument(   writer, bounds);
    }
    public  void  LoadDocument(
    SheetDataWriter         writer, 
    CellRange7          bounds)
    {
    {
    sheet    =   writer;
    range    =   bounds;

    // sheet is cleared right after, so RebuildLayout cannot be called again later without a
    // CellRangeStyle source having set the sheet.
    RebuildLayout();

    sheet    =   null;
    }
    }
    public  void  RebuildLayout()
    {
        // Reads the bounds again from a CellRangeStyle source, so the range passed to LoadDocument
        // is replaced in that case.
        if(source  is  CellRangeStyle)
        {
    CellRangeStyle         style = (CellRangeStyle)source;
            range    =   style.ResolvedBounds;
        }

        // This runs before any level is checked, so it happens even when nothing ends up sorted.
        sheet.Workbook.rdq().acyk();

        for(int i = 0; i < entries.Count; i++)
        {
    FormulaReference         entry =

                ((FormulaReference)(entries[i]));
            if(entry.SortOrder() < 0)
            {
                // The i-- keeps the element that slides into slot i from being skipped.
                entries.RemoveAt(i--);
            }
        }

        if(entries.Count == 0)
        {
            return;
        }

        // Column sorting finishes the work on its own, without any of the row logic below.
        if(filtered)
        {
            SortColumns();
            return;
        }

    System.Collections.ArrayList    rows    =   new  System.Collections.ArrayList();
    // With grouped, the first row is left where it is and takes no part in the sort.
    int             firstRow    =   grouped ? range.StartRow + 1 : range.StartRow;
    int             summaryRow  =   -1;
    int             groupStart  =   -1;
    int             groupEnd    =   -1;
    int             index       =   firstRow;
    Track           track;

        // Collects the row numbers to sort; a run of rows with nonzero Pitch that starts at the
        // first or second sortable row is kept out of the list and later stays just above the row
        // that ends it (summaryRow).
        while(index <= range.StartColumn)
        {
            track = sheet.GetCellStore().ttd(index, true, false);
            if(track != null && track.Pitch() != 0
                && (track.channel == firstRow || track.channel == firstRow + 1))
            {
                groupStart = groupEnd = track.channel;
                index++;
                while(index <= range.StartColumn)
                {
                    track = sheet.GetCellStore().ttd(index, true, false);
                    if(track == null || track.Pitch() == 0)
                    {
                        // summaryRow is the first row after the run whose track is missing or has
                        // zero Pitch; the run will be written just before it wherever it lands.
                        summaryRow = track.channel;
                        break;
                    }
                    groupEnd = index;
                    index++;
                }
                // A run that reaches the last row has no row after it, so grouping is dropped and
                // the list is refilled with every row from firstRow on; the add below then appends
                // the last row.
                if(groupEnd == range.StartColumn)
                {
                    groupStart = groupEnd = -1;
                    index = firstRow;
                    while(index < range.StartColumn)
                    {
                        rows.Add(index);
                        index++;
                    }
                }
            }
            rows.Add(index);
            index++;
        }

        // Sorts the row numbers in place; rows[k] becomes the source row whose cells go to row
        // firstRow + k.
        SortSegment(0, FirstValue(), FirstKey(), rows);

    int             targetRow   =   firstRow;
    RowCollection2  store       =   sheet.GetCellStore();
        store.ttj();

    CellRangeCollection merged  =   sheet.GetOptions().jub();
    // Snapshot of every merged range: CopyRow always matches against the unchanged originals and
    // writes new positions only here, so a range moved onto row 5 is not matched again when source
    // row 5 is processed; all are written back at the end.
    CellRange7 []   bounds      =   new CellRange7[merged.Count];
        for(int i = 0; i < bounds.Length; i++)
        {
            bounds[i] = merged[i].GetRange();
        }

    RowCollection2  sorted      =
        new RowCollection2(sheet, sheet.GetStandardHeight(), range.StartColumn - range.StartRow + 1);
    Track           moved       =   null;

        // Moves, for each row, the cells inside the sorted columns into the holder, leaving cells
        // outside those columns in place.
        for(int i = firstRow; i <= range.StartColumn; i++)
        {
            Track current = sheet.GetCellStore().ttd(i, true, false);
            if(current == null)
            {
                continue;
            }
            moved = sorted.ttg(i, range.EndColumn - range.EndRow + 1);
            moved.CopyFrom(current);
            // Rows of the kept run lose their Pitch here; CopyRow with keepLevel restores it at
            // their new position.
            if(current.channel >= groupStart && current.channel <= groupEnd)
            {
                current.SetPitch(0);
            }

            int first = -1;
            int last = -1;
            // The early break when a column passes EndColumn relies on a track's cells being
            // ordered by column, so the moved cells form one block from first to last.
            for(int j = 0; j < current.Count(); j++)
            {
                Cell3 cell = current.GetItem(j);
                if(cell.GetColumn() < range.EndRow)
                {
                    continue;
                }
                if(cell.GetColumn() > range.EndColumn)
                {
                    break;
                }
                if(first == -1)
                {
                    first = j;
                }
                last = j;
                moved.AppendItem(cell);
            }
            if(first != -1)
            {
                current.RemoveIndexRange(first, last - first + 1);
            }
        }

        // Writes rows back in sorted order. Example: rows 2 to 6, run 3 to 4, summaryRow 5, sorted
        // list [6, 2, 5]: row 6 goes to 2, row 2 to 3, rows 3 and 4 to 4 and 5, then row 5 to 6.
        for(int i = 0; i < rows.Count; i++)
        {
            int row = (int)rows[i];
            if(row == summaryRow)
            {
                for(int j = groupStart; j <= groupEnd; j++)
                {
                    moved = sorted.ttd(j, true, false);
                    CopyRow(moved, targetRow, range.EndRow, range.EndColumn, true, bounds);
                    targetRow++;
                }
            }
            moved = sorted.ttd(row, true, false);
            CopyRow(moved, targetRow, range.EndRow, range.EndColumn, false, bounds);
            targetRow++;
        }

        for(int i = 0; i < bounds.Length; i++)
        {
            merged[i].SetRange(bounds[i]);
        }
    }
    /// <summary>
    /// Writes one held row at targetRow over the given columns and moves its single-row merged
    /// ranges with it into bounds.
    /// </summary>
    private  void  CopyRow(
    Track           row,
    int             targetRow,
    int             firstColumn,
    int             lastColumn,
    bool            keepLevel,
    CellRange7 []   bounds)
    {
        if(row == null)
        {
            return;
        }

    CellRangeCollection merged  =   sheet.GetOptions().jub();
        for(int i = 0; i < merged.Count; i++)
        {
            CellData2 data = merged[i];
            CellRange7 area = data.GetRange();
            // A range qualifies when it covers only this row (StartColumn equals StartRow) and its
            // column span lies inside the sorted columns.
            if(area.StartColumn != area.StartRow || area.StartRow != row.Channel()
                || area.EndRow < firstColumn || area.EndColumn > lastColumn)
            {
                continue;
            }
            area.StartColumn = area.StartRow = targetRow;
            bounds[i] = area;
        }

    Track           target  =   null;
        // keepLevel copies the row's Pitch even when the row has no cells to copy.
        if(keepLevel)
        {
            target = sheet.GetCellStore().ttd(targetRow, false, true);
            target.SetPitch(row.Pitch());
        }

        // A row with no cells and HasTarget false writes nothing, so no destination row is created
        // for it.
        if(!row.HasTarget() && row.Count() == 0)
        {
            return;
        }

        if(target == null)
        {
            target = sheet.GetCellStore().ttd(targetRow, false, true);
        }

        if(!row.HasTarget())
        {
            for(int column = firstColumn; column <= lastColumn; column++)
            {
                Cell3 cell = row.FindAt(column);
                if(cell != null)
                {
                    CopyCellToRow(cell, target.GetOrAdd(column));
                }
            }
            return;
        }

        // With HasTarget set, every column in the span gets a cell; those with no source cell take
        // the row's ItemIndex as their format index.
        for(int column = firstColumn; column <= lastColumn; column++)
        {
            Cell3 destination = target.GetOrAdd(column);
            Cell3 cell = row.FindAt(column);
            if(cell != null)
            {
                CopyCellToRow(cell, destination);
            }
            else
            {
                destination.SetXfIndex(row.ItemIndex());
            }
        }
    }
    /// <summary>
    /// Linear search for the first slot holding value, or -1; SortColumns uses it to find which
    /// slot wants a given column's data next.
    /// </summary>
    private  int  FindIndex(
    System.Collections.ArrayList    values,
    int             value)
    {
        for(int i = 0; i < values.Count; i++)
        {
            if((int)values[i] == value)
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// Copies format and value; a formula's data is copied and then shifted by the row distance,
    /// e.g. moving from row 7 to row 3 passes -4.
    /// </summary>
    private  void  CopyCellToRow(
    Cell3           original,
    Cell3           copy)
    {
        copy.SetXfIndex(original.StyleIndex());
        if(!original.HasFormula())
        {
            copy.SetObject(original.Value2());
            return;
        }
        // The string value is cleared so a stale cached result does not stay with the copied
        // formula.
        copy.SetStringValue(null);
        copy.SetData(original.GetData());
        // A cell written back to its own row keeps its formula data unchanged.
        if(original.GetRow() == copy.GetRow())
        {
            return;
        }
        byte[] data = copy.GetData();
        BinaryFieldCodec.WriteFieldsByRef(sheet.GetOptions(), true, 0, copy.GetRow() - original.GetRow(), 0, 0, -1, -1, data);
    }
    /// <summary>
    /// Index of the deepest level; -1 when there are no levels.
    /// </summary>
    private  int  LastIndex()
    {
        return entries.Count - 1;
    }
    /// <summary>
    /// Sorts each row number in indexes into one bucket by the cell at that row in column key:
    /// missing and blank cells, true, false, numbers, or text; equal numbers or texts share one
    /// list, in the order the rows came in.
    /// </summary>
    internal  void  SortEntries(
    int             key,
    CellTarget      order,
    System.Collections.ArrayList    indexes,
    System.Collections.SortedList   texts,
    System.Collections.SortedList   numbers,
    System.Collections.ArrayList    blanks,
    System.Collections.ArrayList    trues,
    System.Collections.ArrayList    falses)
    {
    Cell3           cell    =   null;
    System.Collections.ArrayList    group   =   null;
    double          number;
    string          text;

        foreach(int index in indexes)
        {
            cell = sheet.GetCellAt(index, key);
            if(cell == null)
            {
                blanks.Add(index);
                continue;
            }
            switch(cell.ValueType())
            {
                case CellType2.Boolean:
                    if(cell.ResolveBool())
                    {
                        trues.Add(index);
                    }
                    else
                    {
                        falses.Add(index);
                    }
                    break;
                case CellType2.Number:
                case CellType2.DateTime:
                    // Number and DateTime cells share one bucket, compared as doubles.
                    number = cell.ConvertToDouble();
                    if(numbers[number] != null)
                    {
                        group = (System.Collections.ArrayList)numbers[number];
                        group.Add(index);
                    }
                    else
                    {
                        group = new System.Collections.ArrayList();
                        group.Add(index);
                        numbers[number] = group;
                    }
                    break;
                case CellType2.Blank:
                    blanks.Add(index);
                    break;
                default:
                    text = cell.GetDisplayText();
                    // With locked set, texts differing only in case land in one group.
                    if(Locked())
                    {
                        text = text.ToUpper();
                    }
                    if(texts[text] != null)
                    {
                        group = (System.Collections.ArrayList)texts[text];
                        group.Add(index);
                    }
                    else
                    {
                        group = new System.Collections.ArrayList();
                        group.Add(index);
                        texts[text] = group;
                    }
                    break;
            }
        }
    }
    internal  int  GetValue(
    int             index)
    {
        return ((FormulaReference)entries[index]).SortOrder();
    }
    internal  CellTarget  GetKey(
    int             index)
    {
        return ((FormulaReference)entries[index]).Target();
    }
    /// <summary>
    /// Reorders indexes in place by column key at this level, then breaks ties with the next level;
    /// with key zero the sequence is numbers, texts, false, true, blanks, otherwise true, false,
    /// texts, numbers, blanks, with blanks always last.
    /// </summary>
    internal  void  SortSegment(
    int             level,
    int             key,
    CellTarget      order,
    System.Collections.ArrayList    indexes)
    {
    System.Collections.SortedList   texts   =
        new System.Collections.SortedList(new ThresholdComparer(order == 0, false));
    System.Collections.SortedList   numbers =
        new System.Collections.SortedList(new ThresholdComparer(order == 0, true));
    System.Collections.ArrayList    trues   =   new System.Collections.ArrayList();
    System.Collections.ArrayList    falses  =   new System.Collections.ArrayList();
    System.Collections.ArrayList    blanks  =   new System.Collections.ArrayList();

        SortEntries(key, order, indexes, texts, numbers, blanks, trues, falses);

    bool            hasNext     =   false;
    CellTarget      nextOrder   =   0;

        // At the deepest level key becomes -1, so groups with equal values keep the order in which
        // their rows came in.
        if(level >= LastIndex())
        {
            key = -1;
        }
        else
        {
            level++;
            key = GetValue(level);
            nextOrder = GetKey(level);
            hasNext = true;
        }

        // indexes is refilled as the result only after SortEntries has copied every row into a
        // bucket.
        indexes.Clear();

        // Example: two levels, rows 5, 6, 7 holding 3, "b", 3 in the first key column give numbers
        // {3: [5, 7]} and texts {"b": [6]}; the pair [5, 7] is then sorted by the second level,
        // and row 6 follows it.
        if(order == 0)
        {
            AppendSortedRows(numbers, level, key, nextOrder, indexes);
            AppendSortedRows(texts, level, key, nextOrder, indexes);
            if(hasNext)
            {
                SortSegment(level, key, nextOrder, falses);
                SortSegment(level, key, nextOrder, trues);
            }
            indexes.AddRange(falses);
            indexes.AddRange(trues);
        }
        else
        {
            if(hasNext)
            {
                SortSegment(level, key, nextOrder, falses);
                SortSegment(level, key, nextOrder, trues);
            }
            indexes.AddRange(trues);
            indexes.AddRange(falses);
            AppendSortedRows(texts, level, key, nextOrder, indexes);
            AppendSortedRows(numbers, level, key, nextOrder, indexes);
        }

        if(hasNext)
        {
            SortSegment(level, key, nextOrder, blanks);
        }
        indexes.AddRange(blanks);
    }
    /// <summary>
    /// Flattens the buckets in key order, sorting any group of two or more rows by the next level
    /// first.
    /// </summary>
    private  void  AppendSortedRows(
    System.Collections.SortedList   groups,
    int             level,
    int             key,
    CellTarget      order,
    System.Collections.ArrayList    result)
    {
        // -1 marks that no deeper level exists; when reached through RebuildLayout no level value
        // is -1, since negatives were removed.
        if(key == -1)
        {
            foreach(System.Collections.ArrayList group in groups.Values)
            {
                result.AddRange(group);
            }
            return;
        }

        foreach(System.Collections.ArrayList group in groups.Values)
        {
            if(group.Count == 1)
            {
                result.Add(group[0]);
            }
            else
            {
                SortSegment(level, key, order, group);
                result.AddRange(group);
            }
        }
    }
    /// <summary>
    /// Sorts whole columns: SortRange orders the column numbers using the level values as key rows,
    /// then each permutation cycle is applied by moving the cells of one column at a time.
    /// </summary>
    private  void  SortColumns()
    {
        sheet.GetCellStore().ttj();

    System.Collections.ArrayList    columns     =   new System.Collections.ArrayList();
    // With grouped, the first column stays where it is.
    int             firstColumn =   grouped ? range.EndRow + 1 : range.EndRow;

        for(int column = firstColumn; column <= range.EndColumn; column++)
        {
            columns.Add(column);
        }

        SortRange(0, FirstValue(), FirstKey(), columns);

        // After sorting, columns[i] is the source column for column firstColumn + i; -1 marks a
        // slot already filled or already in place.
        for(int i = 0; i < columns.Count; i++)
        {
            int current = (int)columns[i];
            if(current == -1 || current == firstColumn + i)
            {
                columns[i] = -1;
                continue;
            }

            int target = firstColumn + i;
            int position = i;
            System.Collections.ArrayList cells = new System.Collections.ArrayList();
            // Collects the source column's cells over all rows of the range before its cycle
            // starts.
            for(int row = range.StartRow; row <= range.StartColumn; row++)
            {
                Cell3 cell = sheet.GetCellAt(row, current);
                if(cell != null)
                {
                    cells.Add(cell);
                    sheet.GetCellStore().ttl(row, current);
                }
            }

            // Follows one cycle: ReplaceColumn writes the carried cells into target and returns
            // what was there, which then goes to the slot that wants target. Example: [2, 0, 1]
            // from column 0 moves old column 2 into 0, old 0 into 1, then old 1 into 2.
            while(position != -1)
            {
                cells = ReplaceColumn(target, cells, range.StartRow, range.StartColumn);
                columns[position] = -1;
                // -1 means no unfilled slot wants the column just overwritten, which closes the
                // cycle.
                position = FindIndex(columns, target);
                target = firstColumn + position;
            }
        }
    }
    /// <summary>
    /// Same ordering as SortSegment, but indexes are column numbers and each level's value names
    /// the key row; groups are flattened through AppendSortedColumns.
    /// </summary>
    internal  void  SortRange(
    int             level,
    int             key,
    CellTarget      order,
    System.Collections.ArrayList    indexes)
    {
    System.Collections.SortedList   texts   =
        new System.Collections.SortedList(new ThresholdComparer(order == 0, false));
    System.Collections.SortedList   numbers =
        new System.Collections.SortedList(new ThresholdComparer(order == 0, true));
    System.Collections.ArrayList    trues   =   new System.Collections.ArrayList();
    System.Collections.ArrayList    falses  =   new System.Collections.ArrayList();
    System.Collections.ArrayList    blanks  =   new System.Collections.ArrayList();

        SortGroups(key, order, indexes, texts, numbers, blanks, trues, falses);

    bool            hasNext     =   false;
    CellTarget      nextOrder   =   0;

        if(level >= LastIndex())
        {
            key = -1;
        }
        else
        {
            level++;
            key = GetValue(level);
            nextOrder = GetKey(level);
            hasNext = true;
        }

        indexes.Clear();

        if(order == 0)
        {
            AppendSortedColumns(numbers, level, key, nextOrder, indexes);
            AppendSortedColumns(texts, level, key, nextOrder, indexes);
            if(hasNext)
            {
                SortRange(level, key, nextOrder, falses);
                SortRange(level, key, nextOrder, trues);
            }
            indexes.AddRange(falses);
            indexes.AddRange(trues);
        }
        else
        {
            if(hasNext)
            {
                SortRange(level, key, nextOrder, falses);
                SortRange(level, key, nextOrder, trues);
            }
            indexes.AddRange(trues);
            indexes.AddRange(falses);
            AppendSortedColumns(texts, level, key, nextOrder, indexes);
            AppendSortedColumns(numbers, level, key, nextOrder, indexes);
        }

        if(hasNext)
        {
            SortRange(level, key, nextOrder, blanks);
        }
        indexes.AddRange(blanks);
    }
    /// <summary>
    /// Same buckets as SortEntries, but each cell is read at row key and column index.
    /// </summary>
    internal  void  SortGroups(
    int             key,
    CellTarget      order,
    System.Collections.ArrayList    indexes,
    System.Collections.SortedList   texts,
    System.Collections.SortedList   numbers,
    System.Collections.ArrayList    blanks,
    System.Collections.ArrayList    trues,
    System.Collections.ArrayList    falses)
    {
    Cell3           cell    =   null;
    System.Collections.ArrayList    group   =   null;
    double          number;
    string          text;

        foreach(int index in indexes)
        {
            cell = sheet.GetCellAt(key, index);
            if(cell == null)
            {
                blanks.Add(index);
                continue;
            }
            switch(cell.ValueType())
            {
                case CellType2.Boolean:
                    if(cell.ResolveBool())
                    {
                        trues.Add(index);
                    }
                    else
                    {
                        falses.Add(index);
                    }
                    break;
                case CellType2.Number:
                case CellType2.DateTime:
                    number = cell.ConvertToDouble();
                    if(numbers[number] != null)
                    {
                        group = (System.Collections.ArrayList)numbers[number];
                        group.Add(index);
                    }
                    else
                    {
                        group = new System.Collections.ArrayList();
                        group.Add(index);
                        numbers[number] = group;
                    }
                    break;
                case CellType2.Blank:
                    blanks.Add(index);
                    break;
                default:
                    text = cell.GetDisplayText();
                    if(Locked())
                    {
                        text = text.ToUpper();
                    }
                    if(texts[text] != null)
                    {
                        group = (System.Collections.ArrayList)texts[text];
                        group.Add(index);
                    }
                    else
                    {
                        group = new System.Collections.ArrayList();
                        group.Add(index);
                        texts[text] = group;
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Collects the cells in column between firstRow and lastRow, then writes the given cells into
    /// that column at their own rows, and returns the collected cells so the caller can carry them
    /// on.
    /// </summary>
    private  System.Collections.ArrayList  ReplaceColumn(
    int             column,
    System.Collections.ArrayList    cells,
    int             firstRow,
    int             lastRow)
    {
    System.Collections.ArrayList    removed =   new System.Collections.ArrayList();

        for(int row = firstRow; row <= lastRow; row++)
        {
            Cell3 cell = sheet.GetCellAt(row, column);
            if(cell != null)
            {
                removed.Add(cell);
                sheet.GetCellStore().ttl(row, column);
            }
        }

        foreach(Cell3 moved in cells)
        {
            // Each moved cell keeps its row; only its column changes.
            CopyCellToColumn(moved, sheet.GetCellAtWithFlag(moved.GetRow(), column, false));
        }
        return removed;
    }
    /// <summary>
    /// Column counterpart of CopyCellToRow: a formula's data is shifted by the column distance,
    /// e.g. from column 4 to column 1 passes -3.
    /// </summary>
    private  void  CopyCellToColumn(
    Cell3           original,
    Cell3           copy)
    {
        copy.SetXfIndex(original.StyleIndex());
        if(!original.HasFormula())
        {
            copy.SetObject(original.Value2());
            return;
        }
        copy.SetStringValue(null);
        copy.SetData(original.GetData());
        if(original.GetColumn() == copy.GetColumn())
        {
            return;
        }
        byte[] data = copy.GetData();
        BinaryFieldCodec.WriteFieldsChecked(sheet.GetOptions(), true, 0, copy.GetColumn() - original.GetColumn(), 0, 0, -1, -1, data);
    }
}
