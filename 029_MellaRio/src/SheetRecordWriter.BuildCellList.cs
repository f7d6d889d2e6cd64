/*
 * Fills pivot-style output cells through allocator and builds the row and column lists that feed
 * them. InitializeLists runs first: it points the shared fields pendingAnnotations, completedItems
 * and errorList at fresh column lists and then at fresh row lists, calling WriteEntries for each
 * axis, so AddRow and AddRowWithCells append to whichever axis is current. BuildCellList and
 * WriteCellRow then walk cellObjects and write one cell per entry at column plus its index. Both
 * pass each value through NormalizeValue before storing it.
 */
using System;
using System.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordWriter
{
    /// <summary>
    /// Writes one output row: a cell per entry of cellObjects, or a single cell when there are
    /// none. Locked and active entries become subtotals built from cells already written to their
    /// left, so entries are handled strictly left to right.
    /// </summary>
    private void BuildCellList(int row, int column, BiffRecord2 group, ArrayList items)
    {
        if (group != null && IsRangeEmpty(group, context.Columns()))
        {
            return;
        }

        RecordList2 rows = context.Rows();

        if (group != null)
        {
            if (group.Kind == NumberFormatKind.Blank)
            {
                return;
            }

            // A Data group is skipped only when its Column is below the Payload length and its Row
            // is not the last Payload index.
            if (group.Kind == NumberFormatKind.Data && group.Column < group.Payload.Length && group.Row != group.Payload.Length - 1)
            {
                return;
            }

            // From here on, items holds only the entries kept by FilterItems for this group.
            items = FilterItems(items, group, mode == MellaRio.AxisTypes.Row, context.Columns());
        }

        // With no cell objects, the whole row collapses to one value at (row, column).
        if (cellObjects == null || cellObjects.Count == 0)
        {
            object value = ResolveNode(null, null, items, true, FindMatchingCell(group, null), 0, null);
            value = NormalizeValue(value);
            allocator.GetCellFlagged(row, column, false).SetObject(value);
            return;
        }

        for (int index = 0; index < cellObjects.Count; index++)
        {
            BiffRecord2 current = (BiffRecord2)cellObjects[index];

            if (current.IsLocked())
            {
                ArrayList lockedValues = new ArrayList();
                string lockedText = null;
                int lockedCount = 0;

                // The scan direction depends on whether the first row field is visible. Each scan
                // moves leftward from index - 1, collecting values until a cell cannot be
                // appended.
                if (rows.Count() > 0 && rows.GetItem(0).IsVisible())
                {
                    for (int previous = index - 1; previous >= 0; previous--)
                    {
                        BiffRecord2 candidate = (BiffRecord2)cellObjects[index];

                        if (!candidate.IsActive() || candidate.Row != 0)
                            continue;

                        Cell cell = allocator.GetCellOrCreate(row, column + previous);

                        if (cell == null || cell.IsEmptyString())
                            continue;

                        // If AppendCellValue returns true, the value was taken and the scan goes
                        // on. If it returns false, the cell's display text is used instead and the
                        // scan ends.
                        if (ValueChecks.AppendCellValue(lockedValues, cell, ref lockedCount))
                            continue;

                        lockedText = cell.DisplayText();
                        break;
                    }
                }
                else
                {
                    for (int previous = index - 1; previous >= 0; previous--)
                    {
                        BiffRecord2 candidate = (BiffRecord2)cellObjects[index];

                        if (candidate.IsActive())
                            continue;

                        Cell cell = allocator.GetCellOrCreate(row, column + previous);

                        if (cell == null || cell.IsEmptyString())
                            continue;

                        if (ValueChecks.AppendCellValue(lockedValues, cell, ref lockedCount))
                            continue;

                        lockedText = cell.DisplayText();
                        break;
                    }
                }

                // No text cell was hit, so the cell holds a statistic over the collected values,
                // using the style of the matching field.
                if (lockedText == null)
                {
                    allocator.GetCellFlagged(row, column + index, false).SetObject(Statistics.ComputeStatistic(FindMatchingCell(group, current).GetStyle(), lockedCount, lockedValues, false));
                }
                else
                {
                    allocator.GetCellFlagged(row, column + index, false).ParseAndSetText(lockedText);
                }
                continue;
            }

            // An inactive entry is a plain data cell. An empty row range gets ResolveEmpty's
            // result, and any other range gets a resolved node value.
            if (!current.IsActive())
            {
                if (!IsRangeEmpty(current, context.Rows()))
                {
                    ArrayList filtered = FilterItems(items, current, mode == MellaRio.AxisTypes.Column, context.Rows());
                    object value = ResolveNode(null, null, filtered, true, FindMatchingCell(group, current), 0, null);
                    value = NormalizeValue(value);
                    allocator.GetCellFlagged(row, column + index, false).SetObject(value);
                }
                else
                {
                    ArrayList filtered = FilterItems(items, current, mode == MellaRio.AxisTypes.Column, context.Rows());
                    allocator.GetCellFlagged(row, column + index, false).SetObject(ResolveEmpty(filtered, true, group, current));
                }
                continue;
            }

            ArrayList values = new ArrayList();
            string text = null;
            int count = 0;
            // Level is this entry's depth among the row fields. Candidates count only if their
            // Payload matches on positions 0 through level, so Payload must hold at least level +
            // 1 items.
            int level = current.Row;

            // The first test short-circuits, so level + 1 is only read when it is a valid row
            // index. For example, with 3 row fields and level 1, the test reads rows.GetItem(2).
            if (level != rows.Count() - 1 && rows.GetItem(level + 1).IsVisible())
            {
                // When the next row level is shown, every earlier active entry with the same
                // prefix is summed, even if other entries lie between them.
                for (int previous = index - 1; previous >= 0; previous--)
                {
                    BiffRecord2 candidate = (BiffRecord2)cellObjects[previous];

                    if (!candidate.IsActive())
                        continue;

                    bool matches = true;

                    for (int position = 0; position <= level; position++)
                    {
                        if (current.Payload[position] != candidate.Payload[position])
                        {
                            matches = false;
                            break;
                        }
                    }

                    if (!matches)
                        continue;

                    Cell cell = allocator.GetCellOrCreate(row, column + previous);

                    if (cell == null || cell.IsEmptyString())
                        continue;

                    if (ValueChecks.AppendCellValue(values, cell, ref count))
                        continue;

                    text = cell.DisplayText();
                    break;
                }
            }
            else
            {
                // Otherwise only the run of inactive entries directly to the left is used. The
                // first active entry ends the scan, so the subtotal covers only its own detail
                // cells.
                for (int previous = index - 1; previous >= 0; previous--)
                {
                    BiffRecord2 candidate = (BiffRecord2)cellObjects[previous];

                    if (candidate.IsActive())
                        break;

                    bool matches = true;

                    for (int position = 0; position <= level; position++)
                    {
                        if (current.Payload[position] != candidate.Payload[position])
                        {
                            matches = false;
                            break;
                        }
                    }

                    if (!matches)
                        continue;

                    Cell cell = allocator.GetCellOrCreate(row, column + previous);

                    if (cell == null || cell.IsEmptyString())
                        continue;

                    if (ValueChecks.AppendCellValue(values, cell, ref count))
                        continue;

                    text = cell.DisplayText();
                    break;
                }
            }

            if (text == null)
            {
                allocator.GetCellFlagged(row, column + index, false).SetObject(Statistics.ComputeStatistic(FindMatchingCell(group, current).GetStyle(), count, values, false));
            }
            else
            {
                allocator.GetCellFlagged(row, column + index, false).ParseAndSetText(text);
            }
        }
    }
    /// <summary>
    /// When the value equals the string from RecordTableEnumerator.b("", 11) and flag 32 is set,
    /// the value is replaced by the context label. If the label is that same string, the value
    /// becomes 0 instead. Null and other values pass through unchanged.
    /// </summary>
    private object NormalizeValue(object value)
    {
        if (value != null && value.Equals(RecordTableEnumerator.b("", 11)) && context.IsFlag32Set())
        {
            if (context.GetLabel().Equals(RecordTableEnumerator.b("", 11)))
            {
                value = 0;
            }
            else
            {
                value = context.GetLabel();
            }
        }

        return value;
    }
    /// <summary>
    /// Like BuildCellList, but each cell is resolved directly with its index and entry. Entries
    /// with no matching field are skipped instead of written.
    /// </summary>
    private void WriteCellRow(int row, int column, BiffRecord2 group, ArrayList items)
    {
        // Records the row position relative to context.AnchorRight before any cell is resolved.
        CurrentIndex = row - context.AnchorRight;

        PivotField2 field = null;
        ArrayList filtered = null;

        if (group != null)
        {
            if (group.Kind == NumberFormatKind.Blank)
            {
                return;
            }

            // Without items, a group is expanded from entries only if it is inactive, its outline
            // level is a valid column index, and that column has option 128 set. Otherwise nothing
            // is written.
            if (items == null)
            {
                if (group.IsActive())
                    return;

                if (group.OutlineLevel() >= context.Columns().Count())
                    return;

                if (!context.Columns().GetItem(group.OutlineLevel()).IsOption128Set())
                    return;

                items = FilterItems(entries, group, mode == MellaRio.AxisTypes.Row, context.Columns());
            }
        }

        if (cellObjects == null || cellObjects.Count == 0)
        {
            field = FindMatchingCell(group, null);

            // With no cell objects and no matching field, the row is left untouched.
            if (field == null)
                return;

            object value = ResolveNode(null, null, items, true, field, 0, null);
            value = NormalizeValue(value);
            allocator.GetCellFlagged(row, column, false).SetObject(value);
            return;
        }

        for (int index = 0; index < cellObjects.Count; index++)
        {
            BiffRecord2 current = (BiffRecord2)cellObjects[index];
            field = FindMatchingCell(group, current);

            if (field == null)
                continue;

            // Caller-supplied items take precedence over the shared entries list as the source for
            // filtering.
            if (items != null)
            {
                filtered = FilterItems(items, current, mode == MellaRio.AxisTypes.Column, context.Rows());
            }
            else
            {
                filtered = FilterItems(entries, current, mode == MellaRio.AxisTypes.Column, context.Rows());
            }

            object value = ResolveNode(null, null, filtered, true, field, index, current);
            value = NormalizeValue(value);
            allocator.GetCellFlagged(row, column + index, false).SetObject(value);
        }
    }
    /// <summary>
    /// Adds one entry to each of the three current lists. The annotation gets a clone of indexes,
    /// so later changes to the caller's array do not reach it.
    /// </summary>
    private void AddRow(int[] indexes)
    {
        pendingAnnotations.Add(indexes.Clone());
        completedItems.Add(new BiffRecord2(indexes));
        errorList.Add(new BiffRecord2(indexes, errorList));
    }

    /// <summary>
    /// Same as AddRow, except the completed item also carries the given cells and the flag true.
    /// </summary>
    private void AddRowWithCells(int[] indexes, ArrayList cells)
    {
        pendingAnnotations.Add(indexes.Clone());
        completedItems.Add(new BiffRecord2(indexes, cells, true));
        errorList.Add(new BiffRecord2(indexes, errorList));
    }
    /// <summary>
    /// Each mask has four header slots followed by one slot per field, and every field slot starts
    /// at 32767. The axis that matches mode gets bit 4096 in slot 3.
    /// </summary>
    private void InitializeLists()
    {
        bool hasPlaceholder = false;

        if (context.Columns().Count() > 0)
        {
            int[] columnMask = new int[4 + context.Columns().Count()];

            for (int index = 0; index < context.Columns().Count(); index++)
            {
                PivotField2 field = context.Columns().GetItem(index);

                // hasPlaceholder is not reset between axes, so a placeholder among the column
                // fields also marks the row pass.
                if (field.IsPlaceholder())
                    hasPlaceholder = true;

                columnMask[4 + index] = 32767;
            }

            if (mode == MellaRio.AxisTypes.Row)
            {
                columnMask[3] |= 4096;
            }

            // The chained assignments make the context and writer fields share the same list
            // objects, so anything appended later shows up through both names.
            context.Lines = (pendingAnnotations = new ArrayList());
            bindings = (completedItems = new ArrayList());
            columnViews = (errorList = new ArrayList());
            WriteEntries(primaryState, context.Columns(), columnMask, 0, hasPlaceholder);
        }
        else
        {
            // With no column fields, only Lines and columnViews get fresh lists. bindings,
            // completedItems and errorList keep their current values.
            context.Lines = (pendingAnnotations = new ArrayList());
            columnViews = new ArrayList();
        }

        if (context.Rows().Count() > 0)
        {
            int[] rowMask = new int[4 + context.Rows().Count()];

            for (int index = 0; index < context.Rows().Count(); index++)
            {
                PivotField2 field = context.Rows().GetItem(index);

                if (field.IsPlaceholder())
                    hasPlaceholder = true;

                rowMask[4 + index] = 32767;
            }

            if (mode == MellaRio.AxisTypes.Column)
            {
                rowMask[3] |= 4096;
            }

            // The row pass re-points the shared fields, so column data added earlier stays in
            // bindings and columnViews, while row data goes to cellObjects and cellViews.
            context.ColumnFields = (pendingAnnotations = new ArrayList());
            cellObjects = (completedItems = new ArrayList());
            cellViews = (errorList = new ArrayList());
            WriteEntries(secondaryState, context.Rows(), rowMask, 0, hasPlaceholder);
        }
        else
        {
            context.ColumnFields = (pendingAnnotations = new ArrayList());
            cellViews = new ArrayList();
        }
    }
    /// <summary>
    /// Returns 0 for the ten aggregate kinds listed below and 1 for any other kind.
    /// </summary>
    private int ResolveKindCode()
    {

        switch (context.GetKind())
        {
            case NumberFormatId.Sum:
            case NumberFormatId.CountA:
            case NumberFormatId.Average:
            case NumberFormatId.Max:
            case NumberFormatId.Min:
            case NumberFormatId.Product:
            case NumberFormatId.Count:
            case NumberFormatId.StdDev:
            case NumberFormatId.StdDevP:
            case NumberFormatId.Var:
                return 0;
            default:
                return 1;
        }
    }
}
