/*
 * Reorders the lines of a cell range on a worksheet using a list of sort keys. Each key is a
 * CellValue5 entry: its Row() gives the position to read and its Sheet() gives a FlagKind that
 * chooses the ordering. BuildLayout, called directly or through ApplyLayout, first drops keys with
 * a negative offset and then takes one of two paths. When isLocked is false, CollectOrdered
 * computes the new order, every line's in-range cells are lifted into a temporary RowCollection5,
 * and CopyLine writes them back in order. When isLocked is true, BuildLockedLayout sorts along the
 * other axis and moves cells in place, one permutation cycle at a time. Both paths group equal
 * values, recurse into the next key to break ties, shift formula tokens by the distance moved, and
 * need sheet, range and the isFlagged, isDirty and isLocked flags set first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class RangeSelection
{
    /// <summary>
    /// Set by AttachSource, either to the EvaluationContext passed in or to the context of an
    /// ElementNode's owner; other source types leave it unchanged.
    /// </summary>
    internal EvaluationContext Source;
    /// <summary>
    /// Whatever was passed to AttachSource; when it is an ElementNode, Bounds() and BuildLayout
    /// take the range from it instead of from the range field.
    /// </summary>
    private Object owner;
    /// <summary>
    /// Worksheet read and written by BuildLayout and every helper it calls; ApplyLayout sets it
    /// only for one layout and then resets it to null, so a direct call to BuildLayout needs it set
    /// already, for instance by attaching an ElementNode.
    /// </summary>
    private Worksheet2 sheet;
    private CellRange5 range;
    /// <summary>
    /// Sort keys in priority order, with index 0 as the primary key; each is a CellValue5 whose
    /// Row() is the cell position compared and whose Sheet() is its FlagKind.
    /// </summary>
    private ArrayList entries;
    internal string Caption;
    /// <summary>
    /// When true, the first line of the range is neither sorted nor moved.
    /// </summary>
    private bool isFlagged;
    /// <summary>
    /// Chooses BuildLockedLayout instead of the copy-and-write-back path in BuildLayout.
    /// </summary>
    private bool isLocked;
    /// <summary>
    /// When true, texts are uppercased before grouping, so values that differ only in letter case
    /// land in one group.
    /// </summary>
    private bool isDirty;

    #region region_internal_ctor
    /// <summary>
    /// Starts with no sort keys; the source decides where bounds, sheet and Source come from.
    /// </summary>
    internal RangeSelection(Object source)
    {
        entries = new ArrayList();
        AttachSource(source);
    }
    #endregion

    #region region_internal_methods
    /// <summary>
    /// Returns the live list, not a copy; adding or removing items through it changes the keys
    /// BuildLayout uses.
    /// </summary>
    internal ArrayList Entries()
    {
        return entries;
    }

    internal CellRange5 Bounds()
    {
        // An ElementNode owner always supplies its own bounds, so a range set through
        // Bounds(CellRange5) is not returned for it.
        if (owner is ElementNode) { return ((ElementNode)owner).GetBounds(); }
        return range;
    }

    internal void Bounds(CellRange5 bounds)
    {
        range = bounds;
        // New bounds discard every sort key, so keys have to be added again afterwards.
        entries.Clear();
    }

    internal Object RawSource()
    {
        return owner;
    }

    internal void AttachSource(Object source)
    {
        owner = source;
        // For an EvaluationContext only Source changes; for an ElementNode both the worksheet and
        // the context come from the node's owner; any other object is only stored in owner.
        if (source is EvaluationContext)
        {
            Source = ((EvaluationContext)source);
        }
        else if (source is ElementNode)
        {
            ElementNode loc_Node = ((ElementNode)source);
            sheet = loc_Node.GetOwner().GetWorksheet();
            Source = loc_Node.GetOwner().GetContext();
        }
    }

    public void Reset()
    {
        // isLocked keeps its value. A fresh list replaces entries, so a list obtained earlier from
        // Entries() keeps its old items.
        isDirty = false;
        isFlagged = false;
        entries = new ArrayList();
    }

    public bool IsFlagged()
    {
        return isFlagged;
    }

    public void IsFlagged(bool value)
    {
        isFlagged = value;
    }

    public void AddEntry(int offset, FlagKind kind)
    {
        // Appends the key after any existing ones, giving it the lowest priority so far.
        CellValue5 loc_Entry = new CellValue5(this);
        loc_Entry.Row(offset);
        loc_Entry.Sheet(kind);
        entries.Add(loc_Entry);
    }

    internal void AddEntry(CellValue5 entry)
    {
        entries.Add(entry);
    }

    public int FirstOffset()
    {
        // -1 here is the same value BuildLayout treats as an unusable key.
        if (entries.Count > 0) { return ((CellValue5)entries[0]).Row(); }
        return -1;
    }

    public void FirstOffset(int offset)
    {
        // Updates the first key in place, or on an empty list appends a key carrying only the
        // offset; its FlagKind is whatever a new CellValue5 starts with.
        if (entries.Count > 0)
        {
            CellValue5 loc_Entry = ((CellValue5)entries[0]);
            loc_Entry.Row(offset);
        }
        else
        {
            CellValue5 loc_NewEntry = new CellValue5(this);
            loc_NewEntry.Row(offset);
            entries.Add(loc_NewEntry);
        }
    }

    public FlagKind FirstValue()
    {
        if (entries.Count > 0) { return ((CellValue5)entries[0]).Sheet(); }
        // The default kind is also the one that selects the default ordering in CollectOrdered.
        return default(FlagKind);
    }

    public void FirstValue(FlagKind kind)
    {
        if (entries.Count > 0)
        {
            CellValue5 loc_Entry = ((CellValue5)entries[0]);
            loc_Entry.Sheet(kind);
        }
        else
        {
            CellValue5 loc_NewEntry = new CellValue5(this);
            loc_NewEntry.Sheet(kind);
            entries.Add(loc_NewEntry);
        }
    }

    public int SecondOffset()
    {
        if (entries.Count > 1) { return ((CellValue5)entries[1]).Row(); }
        return -1;
    }

    public void SecondOffset(int offset)
    {
        // With fewer than two keys a new entry is appended at the end, so it becomes the second
        // key only when exactly one key exists; on an empty list it becomes the first.
        if (entries.Count > 1)
        {
            CellValue5 loc_Entry = ((CellValue5)entries[1]);
            loc_Entry.Row(offset);
        }
        else
        {
            CellValue5 loc_NewEntry = new CellValue5(this);
            loc_NewEntry.Row(offset);
            entries.Add(loc_NewEntry);
        }
    }

    public FlagKind SecondValue()
    {
        if (entries.Count > 1) { return ((CellValue5)entries[1]).Sheet(); }
        return default(FlagKind);
    }

    public void SecondValue(FlagKind kind)
    {
        if (entries.Count > 1)
        {
            CellValue5 loc_Entry = ((CellValue5)entries[1]);
            loc_Entry.Sheet(kind);
        }
        else
        {
            CellValue5 loc_NewEntry = new CellValue5(this);
            loc_NewEntry.Sheet(kind);
            entries.Add(loc_NewEntry);
        }
    }

    public int ThirdOffset()
    {
        if (entries.Count > 2) { return ((CellValue5)entries[2]).Row(); }
        return -1;
    }

    public void ThirdOffset(int offset)
    {
        // Same append rule as the second-key setters: the new entry is index 2 only when exactly
        // two keys exist.
        if (entries.Count > 2)
        {
            CellValue5 loc_Entry = ((CellValue5)entries[2]);
            loc_Entry.Row(offset);
        }
        else
        {
            CellValue5 loc_NewEntry = new CellValue5(this);
            loc_NewEntry.Row(offset);
            entries.Add(loc_NewEntry);
        }
    }

    public FlagKind ThirdValue()
    {
        if (entries.Count > 2) { return ((CellValue5)entries[2]).Sheet(); }
        return default(FlagKind);
    }

    public void ThirdValue(FlagKind kind)
    {
        if (entries.Count > 2)
        {
            CellValue5 loc_Entry = ((CellValue5)entries[2]);
            loc_Entry.Sheet(kind);
        }
        else
        {
            CellValue5 loc_NewEntry = new CellValue5(this);
            loc_NewEntry.Sheet(kind);
            entries.Add(loc_NewEntry);
        }
    }

    public bool IsLocked()
    {
        return isLocked;
    }

    public void IsLocked(bool value)
    {
        isLocked = value;
    }

    /// <summary>
    /// Read by PartitionValues and CollectBuckets to decide whether texts are grouped without
    /// regard to case.
    /// </summary>
    public bool IsDirty()
    {
        return isDirty;
    }

    public void IsDirty(bool value)
    {
        isDirty = value;
    }

    public void ApplyLayout(Worksheet2 worksheet, int firstColumn, int firstRow, int lastColumn, int lastRow)
    {
        CellRange5 loc_Range = default(CellRange5);
        loc_Range.firstColumn = firstColumn;
        loc_Range.firstRow = firstRow;
        loc_Range.lastColumn = lastColumn;
        loc_Range.lastRow = lastRow;
        ApplyLayout(worksheet, loc_Range);
    }

    public void ApplyLayout(Worksheet2 worksheet, CellRange5 bounds)
    {
        sheet = worksheet;
        range = bounds;
        // For an ElementNode owner, BuildLayout replaces the bounds passed here with the node's
        // own.
        BuildLayout();
        // The worksheet is held only while this call runs; if BuildLayout throws, sheet stays set.
        sheet = null;
    }

    public void BuildLayout()
    {
        // An ElementNode owner overrides range with its current bounds on every layout.
        if (owner is ElementNode)
        {
            ElementNode loc_Node = ((ElementNode)owner);
            range = loc_Node.GetBounds();
        }

        sheet.GetApplication().GetCalculator().Clear();
        // Keys with a negative offset are dropped first, so -1 can later mean no further key in
        // CollectOrdered and PartitionRange; i-- makes the loop re-check the item that moved into
        // the removed slot.
        for (int i = 0; i < entries.Count; i++)
        {
            CellValue5 loc_Entry = ((CellValue5)entries[i]);
            if (loc_Entry.Row() < 0)
                entries.RemoveAt(i--);
        }
        if (entries.Count == 0)
            return;
        if (isLocked)
        {
            BuildLockedLayout();
            return;
        }

        // Collects the line indexes to be sorted; lines of an outline group are kept out of it and
        // later follow their end line.
        ArrayList loc_Order = new ArrayList();
        int loc_Start = isFlagged ? range.firstColumn + 1 : range.firstColumn;
        // Bounds of the one outline group that may start at the first or second sortable line; -1
        // means no group.
        int loc_GroupEnd = -1;
        int loc_GroupFirst = -1;
        int loc_GroupLast = -1;
        int loc_Line = loc_Start;

        while (loc_Line <= range.lastColumn)
        {
            Row2 loc_Row = sheet.GetRows().GetRow(loc_Line, true, false);
            // A line goes straight into the order unless it exists, has a non-zero level and sits
            // at loc_Start or loc_Start + 1, the only places a group can start.
            if (loc_Row == null || loc_Row.GetLevel() == 0 || (loc_Row.index != loc_Start && loc_Row.index != loc_Start + 1))
            {
                loc_Order.Add(loc_Line);
                loc_Line++;
                continue;
            }
            // The group runs while lines keep a non-zero level; the first missing or level-0 line
            // ends it and is recorded in loc_GroupEnd.
            loc_GroupFirst = loc_GroupLast = loc_Row.index;
            loc_Line++;
            while (loc_Line <= range.lastColumn)
            {
                loc_Row = sheet.GetRows().GetRow(loc_Line, true, false);
                if (loc_Row == null || loc_Row.GetLevel() == 0)
                {
                    loc_GroupEnd = loc_Row != null ? loc_Row.index : loc_Line;
                    break;
                }
                loc_GroupLast = loc_Line;
                loc_Line++;
            }
            // A group that reaches the last line has no end line to travel with, so it is dropped
            // and every line from loc_Start to range.lastColumn is sorted on its own; the loop
            // refills up to lastColumn - 1 and the Add below supplies lastColumn.
            if (loc_GroupLast == range.lastColumn)
            {
                loc_GroupFirst = loc_GroupLast = -1;
                loc_Order.Clear();
                loc_Line = loc_Start;
                while (loc_Line < range.lastColumn)
                {
                    loc_Order.Add(loc_Line);
                    loc_Line++;
                }
            }
            // Here loc_Line is either the group's end line, sorted like any other line, or
            // range.lastColumn after the rebuild above.
            loc_Order.Add(loc_Line);
            loc_Line++;
        }

        // Sorts loc_Order in place by all keys, starting with the primary one.
        CollectOrdered(0, FirstOffset(), FirstValue(), loc_Order);
        int loc_Target = loc_Start;
        sheet.GetRows().Prepare();
        RangeCollection loc_Ranges = sheet.GetWorkbook().GetRanges();
        // Positions of every workbook range are snapshotted; CopyLine updates only this snapshot
        // and the live ranges are rewritten at the end, so a range already moved onto a line is
        // not matched again when that line's own content is placed later.
        CellRange5[] loc_SavedRanges = new CellRange5[loc_Ranges.Count];
        for (int i = 0; i < loc_SavedRanges.Length; i++)
        {
            loc_SavedRanges[i] = loc_Ranges.GetItem(i).Position();
        }

        // Each existing line's in-range cells are moved into these holding rows before anything is
        // written back, so writing a line never overwrites content still waiting to move.
        RowCollection5 loc_Copies = new RowCollection5(sheet, sheet.GetDefaults(), range.lastColumn - range.firstColumn + 1);
        Row2 loc_Copy = null;
        for (int loc_Index = loc_Start; loc_Index <= range.lastColumn; loc_Index++)
        {
            Row2 loc_Row = sheet.GetRows().GetRow(loc_Index, true, false);
            if (loc_Row == null)
                continue;
            // The copy takes the line's own properties through CopyFrom; group lines then lose
            // their level on the sheet, and CopyLine restores it at the new place.
            loc_Copy = loc_Copies.CreateRow(loc_Index, range.lastRow - range.firstRow + 1);
            loc_Copy.CopyFrom(loc_Row);
            if (loc_Row.index >= loc_GroupFirst && loc_Row.index <= loc_GroupLast)
                loc_Row.SetLevel((byte)0);

            int loc_FirstCell = -1;
            int loc_LastCell = -1;
            // The break at the first cell past range.lastRow relies on cells being stored in
            // ascending GetRow() order.
            for (int j = 0; j < loc_Row.CellCount(); j++)
            {
                EvaluationContext2 loc_Cell = loc_Row.GetCellAt(j);
                if (loc_Cell.GetRow() < range.firstRow)
                    continue;
                if (loc_Cell.GetRow() > range.lastRow)
                    break;
                if (loc_FirstCell == -1)
                    loc_FirstCell = j;
                loc_LastCell = j;
                loc_Copy.AddCell(loc_Cell);
            }
            // The taken cells are removed as one contiguous span, so cells outside the range stay
            // on the sheet.
            if (loc_FirstCell != -1)
                loc_Row.RemoveCells(loc_FirstCell, loc_LastCell - loc_FirstCell + 1);
        }

        // loc_Target advances one line per placed line, lines without a row included, so each
        // sorted position maps to exactly one target line.
        for (int i = 0; i < loc_Order.Count; i++)
        {
            int loc_Source = (int)loc_Order[i];
            if (loc_Source == loc_GroupEnd)
            {
                for (int j = loc_GroupFirst; j <= loc_GroupLast; j++)
                {
                    loc_Copy = loc_Copies.GetRow(j, true, false);
                    CopyLine(loc_Copy, loc_Target, range.firstRow, range.lastRow, true, loc_SavedRanges);
                    loc_Target++;
                }
            }
            loc_Copy = loc_Copies.GetRow(loc_Source, true, false);
            CopyLine(loc_Copy, loc_Target, range.firstRow, range.lastRow, false, loc_SavedRanges);
            loc_Target++;
        }

        // Applies the snapshot, so each single-line range that travelled with its line ends up at
        // the new place.
        for (int i = 0; i < loc_SavedRanges.Length; i++)
        {
            loc_Ranges.GetItem(i).Position(loc_SavedRanges[i]);
        }
    }

    private void CopyLine(Row2 source, int target, int first, int last, bool copyLevel, CellRange5[] savedRanges)
    {
        // A null source writes nothing, but the caller still counts its target line as used.
        if (source == null)
        {
            return;
        }
        RangeCollection loc_Ranges = sheet.GetWorkbook().GetRanges();
        for (int i = 0; i < loc_Ranges.Count; i++)
        {
            CellRange5 loc_Range = loc_Ranges.GetItem(i).Position();
            // Only a range confined to this one line and lying inside first..last moves with it,
            // and its new position goes into savedRanges rather than the live range.
            if (loc_Range.lastColumn == loc_Range.firstColumn && loc_Range.firstColumn == source.GetIndex() && loc_Range.firstRow >= first && loc_Range.lastRow <= last)
            {
                loc_Range.lastColumn = loc_Range.firstColumn = target;
                savedRanges[i] = loc_Range;
            }
        }

        Row2 loc_TargetRow = null;
        // copyLevel is true only for outline-group lines, whose level BuildLayout cleared at the
        // old place.
        if (copyLevel)
        {
            loc_TargetRow = sheet.GetRows().GetRow(target, false, true);
            loc_TargetRow.SetLevel(source.GetLevel());
        }
        // A line with no style and no cells writes nothing; the target row is created here only
        // when a level has to be set.
        if (!source.HasStyle() && source.CellCount() == 0)
            return;
        if (loc_TargetRow == null)
            loc_TargetRow = sheet.GetRows().GetRow(target, false, true);

        // With a row style every position in first..last gets a cell, copied from the source where
        // one exists and otherwise given the row's style, so the style covers the whole span at
        // the new place.
        if (source.HasStyle())
        {
            for (int i = first; i <= last; i++)
            {
                EvaluationContext2 loc_TargetCell = loc_TargetRow.GetOrCreateCell(i);
                EvaluationContext2 loc_SourceCell = source.GetCell(i);
                if (loc_SourceCell != null)
                    CopyCell(loc_SourceCell, loc_TargetCell);
                else
                    loc_TargetCell.SetStyle(source.GetStyle());
            }
            return;
        }

        // Without a row style only existing cells are copied, and empty positions on the target
        // stay as they were.
        for (int i = first; i <= last; i++)
        {
            EvaluationContext2 loc_SourceCell = source.GetCell(i);
            if (loc_SourceCell != null)
                CopyCell(loc_SourceCell, loc_TargetRow.GetOrCreateCell(i));
        }
    }

    /// <summary>
    /// Linear search through boxed ints that returns the first matching position or -1;
    /// BuildLockedLayout uses it to find which position wants a given index next.
    /// </summary>
    private int IndexOf(System.Collections.ArrayList items, int value)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if ((int)items[i] == value)
            {
                return i;
            }
        }
        return -1;
    }

    private void CopyCell(EvaluationContext2 source, EvaluationContext2 target)
    {
        byte[] loc_Tokens;
        // Formula text is cleared and the tokens copied; when the cell lands on another line the
        // tokens are shifted by the distance, e.g. from GetColumn() 5 to 2 the shift is -3.
        target.SetStyle(source.GetStyle());
        if (source.HasFormula())
        {
            target.SetFormulaText((string)null);
            target.SetFormulaTokens(source.GetFormulaTokens());
            if (source.GetColumn() != target.GetColumn())
            {
                loc_Tokens = target.GetFormulaTokens();
                ArrayUtil.ShiftColumns(sheet.GetWorkbook(), true, 0, target.GetColumn() - source.GetColumn(), 0, 0, -1, -1, loc_Tokens);
            }
        }
        else
        {
            target.SetValue(source.GetValue());
        }
    }
    #endregion

    #region region_private_properties
    private int LastEntryIndex()
    {
        // Index of the lowest-priority key; -1 when there are none.
        return entries.Count - 1;
    }
    #endregion

    #region region_private_methods

    /// <summary>
    /// Splits the given line indexes into buckets by the cell at position column: booleans into the
    /// true and false lists, numbers and date-times into numbers keyed by their double, missing and
    /// blank cells into blanks, and every other kind into texts keyed by GetText(). Each SortedList
    /// value is an ArrayList of the indexes that share one key, in input order.
    /// </summary>
    internal void PartitionValues(int column, FlagKind kind, ArrayList indexes, SortedList texts, SortedList numbers, ArrayList blanks, ArrayList trueValues, ArrayList falseValues)
    {
        double loc_Number;
        String loc_Text;
        EvaluationContext2 loc_Cell = null;
        ArrayList loc_Group = null;
        foreach (int loc_Index in indexes)
        {
            loc_Cell = sheet.GetCell(loc_Index, column);
            if (loc_Cell == null)
            {
                blanks.Add(loc_Index);
                continue;
            }

            switch (loc_Cell.GetKind())
            {
                case CellKind6.Boolean:
                    if (!loc_Cell.GetBoolean())
                        falseValues.Add(loc_Index);
                    else
                        trueValues.Add(loc_Index);
                    break;
                case CellKind6.Number:
                case CellKind6.DateTime:
                    loc_Number = loc_Cell.GetNumber();
                    // The SortedList indexer returns null for a missing key, so the first index
                    // with a given value starts a new group.
                    if (numbers[loc_Number] != null)
                    {
                        loc_Group = (ArrayList)numbers[loc_Number];
                        loc_Group.Add(loc_Index);
                    }
                    else
                    {
                        loc_Group = new ArrayList();
                        loc_Group.Add(loc_Index);
                        numbers[loc_Number] = loc_Group;
                    }
                    break;
                case CellKind6.Blank:
                    blanks.Add(loc_Index);
                    break;
                default:
                    loc_Text = loc_Cell.GetText();
                    if (IsDirty())
                        loc_Text = loc_Text.ToUpper();
                    if (texts[loc_Text] != null)
                    {
                        loc_Group = (ArrayList)texts[loc_Text];
                        loc_Group.Add(loc_Index);
                    }
                    else
                    {
                        loc_Group = new ArrayList();
                        loc_Group.Add(loc_Index);
                        texts[loc_Text] = loc_Group;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// index must be below entries.Count.
    /// </summary>
    internal int GetOffset(int index)
    {
        return ((CellValue5)entries[index]).Row();
    }

    internal FlagKind GetValue(int index)
    {
        return ((CellValue5)entries[index]).Sheet();
    }

    /// <summary>
    /// Recursive multi-key sort done in place: indexes is emptied and refilled in the new order.
    /// level is the current key's index, and offset and kind are that key's values.
    /// </summary>
    internal void CollectOrdered(int level, int offset, FlagKind kind, ArrayList indexes)
    {
        // Each comparer is told whether the kind is the default, so the order of the value groups
        // follows the key's kind.
        SortedList loc_Texts = new SortedList(new MixedOrderComparer(kind == default(FlagKind), false));
        SortedList loc_Numbers = new SortedList(new MixedOrderComparer(kind == default(FlagKind), true));
        ArrayList loc_TrueValues = new ArrayList();
        ArrayList loc_FalseValues = new ArrayList();
        ArrayList loc_Blanks = new ArrayList();

        PartitionValues(offset, kind, indexes, loc_Texts, loc_Numbers, loc_Blanks, loc_TrueValues, loc_FalseValues);

        bool loc_HasNext = false;
        FlagKind loc_NextKind = default(FlagKind);
        // At the last key no tie-break remains, marked by offset -1; otherwise the next key is
        // loaded. E.g. with three keys, calls at levels 0 and 1 pass on keys 1 and 2, and level 2
        // stops.
        if (level >= LastEntryIndex())
        {
            offset = -1;
        }
        else
        {
            level++;
            offset = GetOffset(level);
            loc_NextKind = GetValue(level);
            loc_HasNext = true;
        }
        indexes.Clear();

        // A non-default kind orders true, false, texts, numbers, then blanks; the default kind
        // orders numbers, texts, false, true, then blanks. In both cases each boolean list is
        // sorted by the next key before it is appended.
        if (kind != default(FlagKind))
        {
            if (loc_HasNext)
            {
                CollectOrdered(level, offset, loc_NextKind, loc_FalseValues);
                CollectOrdered(level, offset, loc_NextKind, loc_TrueValues);
            }
            indexes.AddRange(loc_TrueValues);
            indexes.AddRange(loc_FalseValues);
            AppendOrdered(loc_Texts, level, offset, loc_NextKind, indexes);
            AppendOrdered(loc_Numbers, level, offset, loc_NextKind, indexes);
        }
        else
        {
            AppendOrdered(loc_Numbers, level, offset, loc_NextKind, indexes);
            AppendOrdered(loc_Texts, level, offset, loc_NextKind, indexes);
            if (loc_HasNext)
            {
                CollectOrdered(level, offset, loc_NextKind, loc_FalseValues);
                CollectOrdered(level, offset, loc_NextKind, loc_TrueValues);
            }
            indexes.AddRange(loc_FalseValues);
            indexes.AddRange(loc_TrueValues);
        }

        if (loc_HasNext)
        {
            // Blanks are tie-broken by the next key as well and always come last.
            CollectOrdered(level, offset, loc_NextKind, loc_Blanks);
        }
        indexes.AddRange(loc_Blanks);
    }

    /// <summary>
    /// Appends groups in the SortedList's order. With no next key, the indexes within a group keep
    /// their input order; otherwise a group of two or more is sorted by the next key first, and a
    /// single index is appended as is.
    /// </summary>
    private void AppendOrdered(SortedList groups, int level, int offset, FlagKind kind, ArrayList result)
    {
        if (offset == -1)
        {
            foreach (ArrayList loc_Group in groups.Values)
            {
                result.AddRange(loc_Group);
            }
            return;
        }

        foreach (ArrayList loc_Group in groups.Values)
        {
            if (loc_Group.Count == 1)
            {
                result.Add(loc_Group[0]);
                continue;
            }
            CollectOrdered(level, offset, kind, loc_Group);
            result.AddRange(loc_Group);
        }
    }

    /// <summary>
    /// Sorts indexes firstRow..lastRow, moving their cells across columns firstColumn..lastColumn
    /// in place. PartitionRange turns loc_Order into source indexes, where position i receives the
    /// content of loc_Order[i], and the moves follow each permutation cycle so each cell is taken
    /// off the sheet once.
    /// </summary>
    private void BuildLockedLayout()
    {
        ArrayList loc_Order;
        int loc_Start;
        int loc_Target;
        int loc_Position;
        int loc_Current;
        ArrayList loc_Cells;

        sheet.GetRows().Prepare();
        loc_Order = new ArrayList();
        // When isFlagged, the first index is a header and stays where it is.
        if (isFlagged)
        {
            loc_Start = range.firstRow + 1;
        }
        else
        {
            loc_Start = range.firstRow;
        }
        for (int i = loc_Start; i <= range.lastRow; i++)
            loc_Order.Add(i);

        PartitionRange(0, FirstOffset(), FirstValue(), loc_Order);

        for (int i = 0; i < loc_Order.Count; i++)
        {
            loc_Current = (int)loc_Order[i];
            // -1 marks positions already filled, and an index already in its place needs no move.
            if (loc_Current == -1 || loc_Current == loc_Start + i)
            {
                loc_Order[i] = -1;
                continue;
            }

            // The cells of loc_Current are taken off the sheet first, which empties that index so
            // the cycle can close there.
            loc_Cells = new ArrayList();
            loc_Target = loc_Start + i;
            loc_Position = i;
            for (int j = range.firstColumn; j <= range.lastColumn; j++)
            {
                EvaluationContext2 loc_Cell = sheet.GetCell(j, loc_Current);
                if (loc_Cell == null)
                    continue;
                loc_Cells.Add(loc_Cell);
                sheet.GetRows().RemoveCell(j, loc_Current);
            }

            while (loc_Position != -1)
            {
                // MoveLine places the held cells at loc_Target and returns what was there; IndexOf
                // then finds the position that wants that former content.
                loc_Cells = MoveLine(loc_Target, loc_Cells, range.firstColumn, range.lastColumn);
                loc_Order[loc_Position] = -1;
                loc_Position = IndexOf(loc_Order, loc_Target);
                loc_Target = loc_Start + loc_Position;
            }
        }
    }

    /// <summary>
    /// Same recursive multi-key ordering as CollectOrdered, bucketing through CollectBuckets along
    /// the axis used by the locked layout.
    /// </summary>
    internal void PartitionRange(int level, int offset, FlagKind kind, ArrayList indexes)
    {
        SortedList loc_Texts = new SortedList(new MixedOrderComparer(kind == default(FlagKind), false));
        SortedList loc_Numbers = new SortedList(new MixedOrderComparer(kind == default(FlagKind), true));
        ArrayList loc_TrueValues = new ArrayList();
        ArrayList loc_FalseValues = new ArrayList();
        ArrayList loc_Blanks = new ArrayList();

        CollectBuckets(offset, kind, indexes, loc_Texts, loc_Numbers, loc_Blanks, loc_TrueValues, loc_FalseValues);

        bool loc_HasNext = false;
        FlagKind loc_NextKind = default(FlagKind);
        if (level >= LastEntryIndex())
        {
            offset = -1;
        }
        else
        {
            level++;
            offset = GetOffset(level);
            loc_NextKind = GetValue(level);
            loc_HasNext = true;
        }
        indexes.Clear();

        if (kind != default(FlagKind))
        {
            if (loc_HasNext)
            {
                PartitionRange(level, offset, loc_NextKind, loc_FalseValues);
                PartitionRange(level, offset, loc_NextKind, loc_TrueValues);
            }
            indexes.AddRange(loc_TrueValues);
            indexes.AddRange(loc_FalseValues);
            AppendPartitioned(loc_Texts, level, offset, loc_NextKind, indexes);
            AppendPartitioned(loc_Numbers, level, offset, loc_NextKind, indexes);
        }
        else
        {
            AppendPartitioned(loc_Numbers, level, offset, loc_NextKind, indexes);
            AppendPartitioned(loc_Texts, level, offset, loc_NextKind, indexes);
            if (loc_HasNext)
            {
                PartitionRange(level, offset, loc_NextKind, loc_FalseValues);
                PartitionRange(level, offset, loc_NextKind, loc_TrueValues);
            }
            indexes.AddRange(loc_FalseValues);
            indexes.AddRange(loc_TrueValues);
        }

        if (loc_HasNext)
        {
            PartitionRange(level, offset, loc_NextKind, loc_Blanks);
        }
        indexes.AddRange(loc_Blanks);
    }

    /// <summary>
    /// Same as AppendOrdered, recursing through PartitionRange for groups of two or more.
    /// </summary>
    private void AppendPartitioned(SortedList groups, int level, int offset, FlagKind kind, ArrayList result)
    {
        if (offset == -1)
        {
            foreach (ArrayList loc_Group in groups.Values)
            {
                result.AddRange(loc_Group);
            }
            return;
        }

        foreach (ArrayList loc_Group in groups.Values)
        {
            if (loc_Group.Count == 1)
            {
                result.Add(loc_Group[0]);
                continue;
            }
            PartitionRange(level, offset, kind, loc_Group);
            result.AddRange(loc_Group);
        }
    }

    /// <summary>
    /// Same bucketing as PartitionValues, but reads sheet.GetCell(line, index) with the arguments
    /// the other way round.
    /// </summary>
    internal void CollectBuckets(int line, FlagKind kind, ArrayList indexes, SortedList texts, SortedList numbers, ArrayList blanks, ArrayList trueValues, ArrayList falseValues)
    {
        double loc_Number;
        String loc_Text;
        EvaluationContext2 loc_Cell = null;
        ArrayList loc_Group = null;
        foreach (int loc_Index in indexes)
        {
            loc_Cell = sheet.GetCell(line, loc_Index);
            if (loc_Cell == null)
            {
                blanks.Add(loc_Index);
                continue;
            }

            switch (loc_Cell.GetKind())
            {
                case CellKind6.Boolean:
                    if (!loc_Cell.GetBoolean())
                        falseValues.Add(loc_Index);
                    else
                        trueValues.Add(loc_Index);
                    break;
                case CellKind6.Number:
                case CellKind6.DateTime:
                    loc_Number = loc_Cell.GetNumber();
                    if (numbers[loc_Number] != null)
                    {
                        loc_Group = (ArrayList)numbers[loc_Number];
                        loc_Group.Add(loc_Index);
                    }
                    else
                    {
                        loc_Group = new ArrayList();
                        loc_Group.Add(loc_Index);
                        numbers[loc_Number] = loc_Group;
                    }
                    break;
                case CellKind6.Blank:
                    blanks.Add(loc_Index);
                    break;
                default:
                    loc_Text = loc_Cell.GetText();
                    if (IsDirty())
                        loc_Text = loc_Text.ToUpper();
                    if (texts[loc_Text] != null)
                    {
                        loc_Group = (ArrayList)texts[loc_Text];
                        loc_Group.Add(loc_Index);
                    }
                    else
                    {
                        loc_Group = new ArrayList();
                        loc_Group.Add(loc_Index);
                        texts[loc_Text] = loc_Group;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Takes the cells now at line within first..last off the sheet, then writes each held cell at
    /// its own GetColumn() on that line, and returns the taken cells so the caller can place them
    /// next.
    /// </summary>
    private ArrayList MoveLine(int line, ArrayList cells, int first, int last)
    {
        EvaluationContext2 loc_Cell = null;
        ArrayList loc_Removed = new ArrayList();
        for (int loc_Column = first; loc_Column <= last; loc_Column++)
        {
            loc_Cell = sheet.GetCell(loc_Column, line);
            if (loc_Cell == null)
                continue;

            loc_Removed.Add(loc_Cell);
            sheet.GetRows().RemoveCell(loc_Column, line);
        }
        foreach (EvaluationContext2 loc_Moved in cells)
        {
            MoveCell(loc_Moved, sheet.GetCell(loc_Moved.GetColumn(), line, false));
        }
        return loc_Removed;
    }

    /// <summary>
    /// Copies style and either formula tokens or value; references are shifted by the line distance
    /// only when the line check finds a difference.
    /// </summary>
    private void MoveCell(EvaluationContext2 source, EvaluationContext2 target)
    {
        byte[] loc_Tokens;
        target.SetStyle(source.GetStyle());
        if (source.HasFormula())
        {
            target.SetFormulaText((string)null);
            target.SetFormulaTokens(source.GetFormulaTokens());
            // The held cell still reports its old GetRow(), so the difference is the distance
            // moved; e.g. from 7 to 3 the tokens shift by -4.
            if (source.GetRow() != target.GetRow())
            {
                loc_Tokens = target.GetFormulaTokens();
                ArrayUtil.ShiftRows(sheet.GetWorkbook(), true, 0, target.GetRow() - source.GetRow(), 0, 0, -1, -1, loc_Tokens);
            }
        }
        else
        {
            target.SetValue(source.GetValue());
        }
    }
    #endregion
}
