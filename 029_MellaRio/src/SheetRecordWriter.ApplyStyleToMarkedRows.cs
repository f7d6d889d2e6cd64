using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordWriter
{
    #region Methods

    private void ApplyStyleToMarkedRows(CellFormat7 style)
    {
        if (context.Columns().anyp() <= 1)
        {
            return;
        }
        int firstColumn = context.AnchorBottom - 1 - context.BaseColumn;
        int lastColumn = columnCount2 - 1;
        int firstRow = context.AnchorRight - context.BaseIndex;
        bool marked = false;
        int lastIndex = context.Columns().anyp() - 2;
        for (int r = firstRow; r < columnCount; r++)
        {
            marked = false;
            string label = (string)rowLabels[r - firstRow];
            if (label != null
                && (label.StartsWith(RecordTableEnumerator.b("", 3)) || label.StartsWith(RecordTableEnumerator.b("", 3))))
            {
                continue;
            }
            if (r < columnCount - 1)
            {
                label = (string)rowLabels[r + 1 - firstRow];
                if (label != null)
                {
                    if (label.StartsWith(RecordTableEnumerator.b("", 3)))
                    {
                        marked = true;
                    }
                    else if (label.StartsWith(RecordTableEnumerator.b("", 3)))
                    {
                        marked = true;
                    }
                    else if (label.StartsWith(RecordTableEnumerator.b("", 3)))
                    {
                        string values = label.Substring(RecordTableEnumerator.b("", 3).Length);
                        int[] indexes = ParseIntegers(values.Split('+'));
                        if (indexes != null)
                        {
                            for (int i = 0; i < indexes.Length; i++)
                            {
                                if (indexes[i] <= lastIndex + 1)
                                {
                                    marked = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            if (!marked)
            {
                continue;
            }
            RecordFlags flags = new RecordFlags();
            flags.Option2 = true;
            for (int c = firstColumn; c <= lastColumn; c++)
            {
                RecordCopier.CopyWithIndex(context.Grid[r, c], style, flags, DefaultStyleIndex, cellTables[r, c]);
            }
        }
    }

    // called by nothing built; its compact-form test HasCompactColumns is held nowhere
#if MELLARIO_APPLYROWLABELSTYLES_UNUSED
    private void ApplyRowLabelStyles()
    {
        WorkbookContext workbook = context.Book.rob.jvg().adbc();
        int firstRow = context.AnchorRight - context.BaseIndex;
        int lastRow = columnCount - 1;
        CellFormat7 format = null;
        int column = 0;
        int level = 0;
        bool compact = HasCompactColumns(context.Columns());
        for (int r = firstRow; r <= lastRow; r++)
        {
            string label = (string)rowLabels[r - firstRow];
            if (label == null)
            {
                continue;
            }
            if (label.StartsWith(RecordTableEnumerator.b("", 14)))
            {
                string values = label.Substring(RecordTableEnumerator.b("", 14).Length);
                int[] indexes = ParseIntegers(values.Split('+'));
                for (int i = 0; i < indexes.Length; i++)
                {
                    column = FindSegmentEnd(indexes[i] - 1);
                    level = CountEmptyCells(indexes[i] - 1);
                    if (!compact || level != 0)
                    {
                        format = StyleFactory.CreateWithIndex(workbook, level);
                        RecordFlags flags = new RecordFlags();
                        RecordCopier.CopyWithIndex(context.Grid[r, column], format, flags, 25, cellTables[r, column]);
                    }
                }
            }
            else if (label.StartsWith(RecordTableEnumerator.b("", 14)))
            {
                int index = int.Parse(label.Substring(RecordTableEnumerator.b("", 14).Length));
                column = FindSegmentEnd(index - 1);
                level = CountEmptyCells(index - 1);
                if (!compact || level != 0)
                {
                    format = StyleFactory.CreateWithIndex(workbook, level);
                    RecordFlags flags = new RecordFlags();
                    RecordCopier.CopyWithIndex(context.Grid[r, column], format, flags, 25, cellTables[r, column]);
                }
            }
            else if (label == RecordTableEnumerator.b("", 14))
            {
                column = 0;
                if (!compact)
                {
                    format = StyleFactory.CreateWithIndex(workbook, 0);
                    RecordFlags flags = new RecordFlags();
                    RecordCopier.CopyWithIndex(context.Grid[r, column], format, flags, 29, cellTables[r, column]);
                }
            }
        }
    }
#endif

    private void ApplyFieldNames()
    {
        context.Book.rob.jvg().adbc();
        int firstRow = context.AnchorRight - context.BaseIndex;
        int lastRow = columnCount - 1;
        int column = 0;
        for (int r = firstRow; r <= lastRow; r++)
        {
            string label = (string)rowLabels[r - firstRow];
            if (label == null)
            {
                continue;
            }
            if (label.StartsWith(RecordTableEnumerator.b("", 16)))
            {
                string values = label.Substring(RecordTableEnumerator.b("", 16).Length);
                int[] indexes = ParseIntegers(values.Split('+'));
                for (int i = 0; i < indexes.Length; i++)
                {
                    PivotField2 field = context.Columns().anyq(indexes[i] - 1);
                    if (field.IsPlaceholder())
                    {
                        continue;
                    }
                    column = FindSegmentEnd(indexes[i] - 1);
                    context.Grid[r, column].Name2(field.GetLabelText());
                    context.Grid[r, column].OutlineLevel(field.GetSpan());
                }
            }
            else if (label.StartsWith(RecordTableEnumerator.b("", 16)))
            {
                int index = int.Parse(label.Substring(RecordTableEnumerator.b("", 16).Length));
                PivotField2 field = context.Columns().anyq(index - 1);
                if (!field.IsPlaceholder())
                {
                    column = FindSegmentEnd(index - 1);
                    context.Grid[r, column].Name2(field.GetLabelText());
                    context.Grid[r, column].OutlineLevel(field.GetSpan());
                }
            }
            else if (label == RecordTableEnumerator.b("", 16))
            {
                if (context.Columns().anyp() > 0)
                {
                    PivotField2 field = context.Columns().anyq(0);
                    column = 0;
                    context.Grid[r, column].Name2(field.GetLabelText());
                    context.Grid[r, column].OutlineLevel(field.GetSpan());
                }
            }
        }

        int firstColumn = context.AnchorBottom - context.BaseColumn;
        int lastColumn = columnCount2 - 1;
        int row = 0;
        for (int c = firstColumn; c <= lastColumn; c++)
        {
            string label = (string)columnLabels[c - firstColumn];
            if (label == null)
            {
                continue;
            }
            if (label.StartsWith(RecordTableEnumerator.b("", 16)))
            {
                string values = label.Substring(RecordTableEnumerator.b("", 16).Length);
                int[] indexes = ParseIntegers(values.Split('+'));
                for (int i = 0; i < indexes.Length; i++)
                {
                    PivotField2 field = context.Rows().anyq(indexes[i] - 1);
                    if (field.IsPlaceholder())
                    {
                        continue;
                    }
                    row = indexes[i];
                    context.Grid[row, c].Name2(field.GetLabelText());
                    context.Grid[row, c].OutlineLevel(field.GetSpan());
                }
            }
            else if (label.StartsWith(RecordTableEnumerator.b("", 16)))
            {
                int index = int.Parse(label.Substring(RecordTableEnumerator.b("", 16).Length));
                PivotField2 field = context.Rows().anyq(index - 1);
                if (!field.IsPlaceholder())
                {
                    row = index;
                    context.Grid[row, c].Name2(field.GetLabelText());
                    context.Grid[row, c].OutlineLevel(field.GetSpan());
                }
            }
            else if (label == RecordTableEnumerator.b("", 16))
            {
                if (context.Rows().anyp() > 0)
                {
                    PivotField2 field = context.Rows().anyq(0);
                    row = 1;
                    context.Grid[row, c].Name2(field.GetLabelText());
                    context.Grid[row, c].OutlineLevel(field.GetSpan());
                }
            }
        }

        if (context.Values().anyp() <= 0)
        {
            return;
        }
        int valueCount = context.Values().anyp();
        for (int c = firstColumn; c <= lastColumn; c++)
        {
            PivotField2 field = context.Values().anyq((c - firstColumn) % valueCount);
            for (int r = firstRow; r <= lastRow; r++)
            {
                context.Grid[r, c].Name2(field.GetLabelText());
                context.Grid[r, c].OutlineLevel(field.GetSpan());
            }
        }
    }

    #endregion
}
