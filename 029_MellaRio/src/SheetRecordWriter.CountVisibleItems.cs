/*
 * Rebuilds a pivot-style sheet from the context's row, column and value fields: it refreshes
 * internal caches, writes cell entries with their range references, labels and computed values,
 * and clears styling in the target area. The public entry points (UpdatePivotCache, RebuildAll,
 * RefreshCaches and TryRebuildSafely) each return early when the context has no ItemStoreData, and
 * otherwise run a fixed sequence of build steps on this instance. BuildPivotLayout reads the Lines
 * and bindings collections filled by those steps, and uses FormatRangeReference and
 * ConcatenateItems to produce the text it stores in each CellEntry.
 */
using System;
using System.Collections;
using System.Text;

internal partial class SheetRecordWriter
{
    /// <summary>
    /// Walks every column item except the last, skipping items that have both option 32 and frozen
    /// set, and returns the index of the first counted item that pushes the count past limit. For
    /// example, with limit 2 and nothing skipped, indices 0 and 1 give counts 1 and 2, and index 2
    /// gives count 3, so 2 is returned. If the limit is never passed it returns the last index,
    /// which is -1 when there are no columns.
    /// </summary>
    private int CountVisibleItems(int limit)
    {
        int count = 0;
        int index = 0;
        while (index < context.Columns().GetCount() - 1)
        {
            if (context.Columns().GetItem(index).IsOption32Set() && context.Columns().GetItem(index).GetIsFrozen())
            {
                index++;
                continue;
            }
            count++;
            if (count > limit)
            {
                return index;
            }
            index++;
        }
        return context.Columns().GetCount() - 1;
    }

    /// <summary>
    /// Maps each summary kind to its own single-bit flag, and any other kind to 1. For example, Max
    /// gives 16 (bit 4) and VarP gives 4096 (bit 12).
    /// </summary>
    private ushort GetStyleFlags(NumberFormatKind kind)
    {
        switch (kind)
        {
            case NumberFormatKind.Default:
                return 2;
            case NumberFormatKind.Sum:
                return 4;
            case NumberFormatKind.CountA:
                return 8;
            case NumberFormatKind.Average:
                return 256;
            case NumberFormatKind.Max:
                return 16;
            case NumberFormatKind.Min:
                return 32;
            case NumberFormatKind.Product:
                return 64;
            case NumberFormatKind.Count:
                return 128;
            case NumberFormatKind.StdDev:
                return 512;
            case NumberFormatKind.StdDevP:
                return 1024;
            case NumberFormatKind.Var:
                return 2048;
            case NumberFormatKind.VarP:
                return 4096;
            default:
                return 1;
        }
    }

    /// <summary>
    /// The assignment to cellRanges happens first, then the cache builders run in a fixed order,
    /// and finally the layout is written into sheet for sheetName.
    /// </summary>
    internal void UpdatePivotCache(SheetContext sheet, string sheetName)
    {
        if (this.context.Data.ItemStoreData == null)
        {
            return;
        }
        this.cellRanges = this.BuildIndexPaths(-1);
        this.BuildRecordIndex();
        this.BuildRootGroups();
        this.InitializeLists();
        this.ComputeLayout();
        this.BuildPivotLayout(sheet, sheetName);
    }

    /// <summary>
    /// This takes one of three paths. With no rows and no columns, it writes a single value entry.
    /// With no rows but some columns, it writes a single entry with column labels and values.
    /// Otherwise it writes one entry per qualifying column field, which also covers rows with no
    /// columns. When rows or columns are empty and there are no values, all entries are cleared.
    /// </summary>
    internal void BuildPivotLayout(SheetContext sheet, string sheetName)
    {
        int separatorKey = 5;
        if (context.Rows().GetCount() == 0 || context.Columns().GetCount() == 0)
        {
            if (context.Values().GetCount() == 0)
            {
                sheet.GetEntries().Clear();
                return;
            }
            if (context.Rows().GetCount() == 0)
            {
                if (context.Columns().GetCount() == 0)
                {
                    // Only the first entry is kept and reused; if none exists, ParseRows creates
                    // it from the reference.
                    if (sheet.GetEntries().Count > 1)
                    {
                        sheet.GetEntries().RemoveRange(1, sheet.GetEntries().Count - 1);
                    }
                    CellEntry valueEntry = null;
                    RangeBounds valueBounds = context.GetCombinedBounds();
                    string valueReference = this.FormatRangeReference(true, sheetName, valueBounds.FirstX, valueBounds.FirstY, valueBounds.LastX, valueBounds.LastY);
                    if (sheet.GetEntries().Count >= 1)
                    {
                        valueEntry = sheet.GetEntries().GetAt(0);
                        valueEntry.FormulaText = valueReference;
                    }
                    else
                    {
                        sheet.GetEntries().ParseRows(valueReference, true);
                        valueEntry = sheet.GetEntries().GetAt(0);
                    }
                    // The lower bound is the single column just left of the data block (FirstX -
                    // 1), across the same rows. Passing false makes ParseCellInput receive only
                    // the first cell of that column.
                    valueEntry.LowerBoundText = this.FormatRangeReference(true, sheetName, valueBounds.FirstX - 1, valueBounds.FirstY, valueBounds.FirstX - 1, valueBounds.LastY);
                    valueEntry.ParseCellInput(this.FormatRangeReference(false, sheetName, valueBounds.FirstX - 1, valueBounds.FirstY, valueBounds.FirstX - 1, valueBounds.LastY));
                    return;
                }

                if (sheet.GetEntries().Count > 1)
                {
                    sheet.GetEntries().RemoveRange(1, sheet.GetEntries().Count - 1);
                }
                RangeBounds columnBounds = context.GetCombinedBounds();
                RangeBounds labelBounds = context.GetTrimmedBounds();
                string columnReference = this.FormatRangeReference(true, sheetName, columnBounds.FirstX, columnBounds.FirstY, columnBounds.LastX, columnBounds.LastY);
                CellEntry columnEntry = null;
                if (sheet.GetEntries().Count >= 1)
                {
                    columnEntry = sheet.GetEntries().GetAt(0);
                    columnEntry.FormulaText = columnReference;
                }
                else
                {
                    sheet.GetEntries().ParseRows(columnReference, true);
                    columnEntry = sheet.GetEntries().GetAt(0);
                }
                // The label range keeps the data columns but takes its rows from the trimmed
                // bounds.
                columnEntry.LowerBoundText = this.FormatRangeReference(true, sheetName, columnBounds.FirstX, labelBounds.FirstY, columnBounds.LastX, labelBounds.LastY);
                columnEntry.ParseCellInput(this.FormatRangeReference(false, sheetName, columnBounds.FirstX - 1, columnBounds.FirstY, columnBounds.FirstX - 1, columnBounds.LastY));
                ArrayList parts = new ArrayList();
                ArrayList labels = new ArrayList();
                ArrayList values = new ArrayList();
                // Inactive, unlocked, non-Grand lines add their column item values to parts, each
                // followed by the separator text from Decode. A label is complete only when the
                // line's Row is the last column level: the parts are then joined in reverse and
                // parts starts over. Null-valued items add nothing.
                for (int lineIndex = 0; lineIndex < context.Lines.Count; lineIndex++)
                {
                    BiffRecord2 line = new BiffRecord2((int[])context.Lines[lineIndex]);
                    if (line.IsActive() || line.IsLocked() || line.Kind == NumberFormatKind.Grand)
                    {
                        continue;
                    }
                    for (int level = line.Row; level < line.Column; level++)
                    {
                        int itemIndex = line.Payload[level];
                        CellRecord4 record = context.Columns().GetItem(level).GetItems().GetRecord(itemIndex);
                        if (record.GetValue() == null)
                        {
                            continue;
                        }
                        if (line.Row + 1 != context.Columns().GetCount())
                        {
                            parts.Add(record.GetValue().ToString());
                            parts.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode(string.Empty, separatorKey));
                        }
                        else
                        {
                            parts.Add(record.GetValue().ToString());
                            labels.Add(this.ConcatenateItems(parts));
                            parts = new ArrayList();
                        }
                    }
                }
                columnEntry.LowerBoundFormula().Load(labels);
                // Only leaf bindings are used, meaning their Column equals the column count, and
                // Blank or Grand kinds are skipped. Each one yields a single resolved, normalized
                // value. FilterItems runs before the null check on field, so it is called even for
                // bindings that are then skipped.
                for (int bindingIndex = 0; bindingIndex < bindings.Count; bindingIndex++)
                {
                    BiffRecord2 binding = (BiffRecord2)bindings[bindingIndex];
                    if (binding.Kind == NumberFormatKind.Blank || binding.Column != context.Columns().GetCount() || binding.Kind == NumberFormatKind.Grand)
                    {
                        continue;
                    }
                    PivotField2 field = this.FindMatchingCell(binding, null);
                    ArrayList items = this.FilterItems(binding.Entries, binding, this.mode == MellaRio.AxisTypes.Row, context.Columns());
                    if (field == null)
                    {
                        continue;
                    }
                    object value = this.ResolveNode(null, null, items, true, field, 0, null);
                    value = this.NormalizeValue(value);
                    values.Add(value);
                }
                columnEntry.Formula().Load(values);
                return;
            }
        }

        // General path: each column field whose third element is positive and whose second element
        // is zero gets its own entry. Entries are reused in order through entryIndex, and any
        // entries past the last one written are left in place.
        RangeBounds trimmedBounds = context.GetTrimmedBounds();
        RangeBounds combinedBounds = context.GetCombinedBounds();
        RangeBounds baseBounds = context.GetBaseBounds();
        ArrayList columnFields = context.ColumnFields;
        int entryIndex = 0;
        for (int fieldIndex = 0; fieldIndex < columnFields.Count; fieldIndex++)
        {
            ArrayList results = new ArrayList();
            int[] fieldData = (int[])columnFields[fieldIndex];
            BiffRecord2 fieldRecord = new BiffRecord2(fieldData);
            if (fieldData[2] <= 0 || fieldData[1] != 0)
            {
                continue;
            }
            CellEntry entry = null;
            // The reference covers one sheet row, offset from the combined top by fieldIndex,
            // across the full combined width.
            string reference = this.FormatRangeReference(true, sheetName, combinedBounds.FirstX, combinedBounds.FirstY + fieldIndex, combinedBounds.LastX, combinedBounds.FirstY + fieldIndex);
            if (entryIndex < sheet.GetEntries().Count)
            {
                entry = sheet.GetEntries().GetAt(entryIndex);
                entry.FormulaText = reference;
            }
            else
            {
                sheet.GetEntries().ParseRows(reference, true);
                entry = sheet.GetEntries().GetAt(entryIndex);
            }
            // The label range starts one column right of the trimmed left edge. The exceptions are
            // when there are no columns, or when the only row item has index -2; then the full
            // trimmed width is used.
            if (context.Columns().GetCount() == 0 || (context.Rows().GetCount() == 1 && context.Rows().GetItem(0).index == -2))
            {
                entry.LowerBoundText = this.FormatRangeReference(true, sheetName, trimmedBounds.FirstX, trimmedBounds.FirstY, trimmedBounds.LastX, trimmedBounds.LastY);
            }
            else
            {
                entry.LowerBoundText = this.FormatRangeReference(true, sheetName, trimmedBounds.FirstX + 1, trimmedBounds.FirstY, trimmedBounds.LastX, trimmedBounds.LastY);
            }
            entry.ParseCellInput(this.FormatRangeReference(true, sheetName, baseBounds.FirstX, baseBounds.FirstY + fieldIndex, baseBounds.LastX, baseBounds.FirstY + fieldIndex));
            // The caption joins this field's row item values level by level, with the separator
            // between them but not after the last level. A null value adds the matching value
            // field's text instead, but only when its Record index is within the value count.
            StringBuilder caption = new StringBuilder();
            for (int level = 0; level < fieldRecord.Column; level++)
            {
                int itemIndex = fieldRecord.Payload[level];
                CellRecord4 rowRecord = context.Rows().GetItem(level).GetItems().GetRecord(itemIndex);
                if (rowRecord.GetValue() == null)
                {
                    if (rowRecord.Record != null && rowRecord.Record.index < context.Values().GetCount())
                    {
                        caption.Append(context.Values().GetItem(rowRecord.Record.index).GetText());
                    }
                }
                else
                {
                    caption.Append(rowRecord.GetValue().ToString());
                    if (fieldRecord.Column > 0 && level != fieldRecord.Column - 1)
                    {
                        caption.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode(string.Empty, separatorKey));
                    }
                }
            }
            entry.cellText = caption.ToString();
            ArrayList parts = new ArrayList();
            ArrayList rowLabels = new ArrayList();
            // Row labels are built exactly as in the no-rows path. They are rebuilt for every
            // field, so each entry gets the same label list.
            for (int lineIndex = 0; lineIndex < context.Lines.Count; lineIndex++)
            {
                BiffRecord2 line = new BiffRecord2((int[])context.Lines[lineIndex]);
                if (line.IsActive() || line.IsLocked() || line.Kind == NumberFormatKind.Grand)
                {
                    continue;
                }
                for (int column = line.Row; column < line.Column; column++)
                {
                    int itemIndex = line.Payload[column];
                    CellRecord4 columnRecord = context.Columns().GetItem(column).GetItems().GetRecord(itemIndex);
                    if (columnRecord.GetValue() == null)
                    {
                        continue;
                    }
                    if (line.Row + 1 != context.Columns().GetCount())
                    {
                        parts.Add(columnRecord.GetValue().ToString());
                        parts.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode(string.Empty, separatorKey));
                    }
                    else
                    {
                        parts.Add(columnRecord.GetValue().ToString());
                        rowLabels.Add(this.ConcatenateItems(parts));
                        parts = new ArrayList();
                    }
                }
            }
            entry.LowerBoundFormula().Load(rowLabels);
            for (int bindingIndex = 0; bindingIndex < bindings.Count; bindingIndex++)
            {
                BiffRecord2 binding = (BiffRecord2)bindings[bindingIndex];
                if (binding.Kind == NumberFormatKind.Blank || binding.Column != context.Columns().GetCount() || binding.Kind == NumberFormatKind.Grand)
                {
                    continue;
                }
                // Unlike the no-rows path, the key comes from cellObjects at this field's
                // position, and filtering is done against the row items with the Column mode test.
                BiffRecord2 key = (BiffRecord2)cellObjects[fieldIndex];
                PivotField2 field = this.FindMatchingCell(binding, key);
                ArrayList items = this.FilterItems(binding.Entries, key, this.mode == MellaRio.AxisTypes.Column, context.Rows());
                if (field == null)
                {
                    continue;
                }
                object value = this.ResolveNode(null, null, items, true, field, fieldIndex, key);
                value = this.NormalizeValue(value);
                results.Add(value);
            }
            entry.Formula().Load(results);
            entryIndex++;
        }
    }

    /// <summary>
    /// Joins the strings from the last element to the first, so ["A", sep, "B"] gives "B" + sep +
    /// "A". An empty list gives an empty string.
    /// </summary>
    private string ConcatenateItems(ArrayList items)
    {
        StringBuilder builder = new StringBuilder();
        for (int index = items.Count - 1; index >= 0; index--)
        {
            string item = (string)items[index];
            builder.Append(item);
        }
        return builder.ToString();
    }

    /// <summary>
    /// The text is "=" + sheetName + "!" + the first address, plus ":" and the last address only
    /// when isRange is true. The sheet name is inserted exactly as given.
    /// </summary>
    private string FormatRangeReference(bool isRange, string sheetName, int firstX, int firstY, int lastX, int lastY)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append('=');
        builder.Append(sheetName);
        builder.Append('!');
        builder.Append(FormatDetector.FormatCellAddress(firstX, firstY));
        if (isRange)
        {
            builder.Append(':');
            builder.Append(FormatDetector.FormatCellAddress(lastX, lastY));
        }
        return builder.ToString();
    }

    /// <summary>
    /// Full rebuild: clears styling, rebuilds the caches as UpdatePivotCache does, then writes
    /// records, plans passes and tiles, and writes every row. Only after all of these steps is
    /// IsEnabled2 set to true.
    /// </summary>
    internal void RebuildAll()
    {
        if (this.context.Data.ItemStoreData == null)
        {
            return;
        }
        this.LayoutRowSegments();
        this.ApplyRowStyles();
        this.cellRanges = this.BuildIndexPaths(-0x1);
        this.BuildRecordIndex();
        this.BuildRootGroups();
        this.InitializeLists();
        this.ComputeLayout();
        this.WriteSheetRecords();
        this.InitializeState();
        this.BuildPasses();
        this.PlaceTiles();
        this.WriteAllRows();
        this.context.IsEnabled2 = true;
    }

    /// <summary>
    /// Uses BuildCellRanges instead of BuildIndexPaths and stops after ComputeLayout, so nothing is
    /// written to the sheet.
    /// </summary>
    internal void RefreshCaches()
    {
        if (this.context.Data.ItemStoreData == null)
        {
            return;
        }
        this.cellRanges = this.BuildCellRanges();
        this.BuildRecordIndex();
        this.BuildRootGroups();
        this.InitializeLists();
        this.ComputeLayout();
    }

    /// <summary>
    /// Both grids are dropped, then CompareKey is called with a freshly built CellFormat7 on each
    /// cell returned across the block from BaseIndex to FirstRow and from BaseColumn to ColumnSpan,
    /// inclusive.
    /// </summary>
    private void ApplyRowStyles()
    {
        this.context.Grid = null;
        this.context.SecondaryGrid = null;
        for (int row = this.context.BaseIndex; row <= this.context.FirstRow; row++)
        {
            for (int column = this.context.BaseColumn; column <= this.context.ColumnSpan; column++)
            {
                Cell cell = this.context.Book.Sheet.GetCells().GetCell(row, column, false);
                if (cell != null)
                {
                    cell.CompareKey(new CellFormat7(this.context.Book.Sheet.GetWorkbookContext()));
                }
            }
        }
        if (this.context.Names().GetCount() <= 0)
        {
            return;
        }
        // The name area sits above the block, ending one row above BaseIndex - 1, with one row per
        // name. For example, BaseIndex 10 with 3 names gives rows 6 to 8, in the first two
        // columns.
        int firstRow = this.context.BaseIndex - this.context.Names().GetCount() - 1;
        int lastRow = this.context.BaseIndex - 2;
        int firstColumn = this.context.BaseColumn;
        int lastColumn = this.context.BaseColumn + 1;
        for (int row = firstRow; row <= lastRow; row++)
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                Cell nameCell = this.context.Book.Sheet.GetCells().GetCell(row, column, false);
                if (nameCell != null)
                {
                    nameCell.CompareKey(new CellFormat7(this.context.Book.Sheet.GetWorkbookContext()));
                }
            }
        }
    }

    /// <summary>
    /// Runs a shorter rebuild where InitializeState, BuildPasses and PlaceTiles run before
    /// InitializeLists, and ComputeLayout and WriteSheetRecords are not called. Any exception is
    /// swallowed: it clears both grids, leaves IsEnabled2 unchanged, and keeps whatever cellRanges
    /// and other state were already built.
    /// </summary>
    internal void TryRebuildSafely()
    {
        if (this.context.Data == null)
        {
            return;
        }
        if (this.context.Data.ItemStoreData == null)
        {
            return;
        }
        try
        {
            this.cellRanges = this.CollectRangeGroups();
            this.BuildRecordIndex();
            this.BuildRootGroups();
            this.InitializeState();
            this.BuildPasses();
            this.PlaceTiles();
            this.InitializeLists();
            this.WriteAllRows();
            this.context.IsEnabled2 = true;
        }
        catch (System.Exception)
        {
            this.context.SecondaryGrid = null;
            this.context.Grid = null;
        }
    }
}
