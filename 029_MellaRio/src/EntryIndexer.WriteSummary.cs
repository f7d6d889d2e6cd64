// Written from its callers (the chart-to-image renderer EntryIndexer), as its second rendering
// CellRecordWriter (CellRecordWriter.5.cs, out of the build) does the same steps over the other chart model:
// WriteSummary (twin WriteShapes): the chart's data table (SheetContext.NodeState, shown when IsSelected) to the output's
//   data-table box (ControlBase: ChartView's CaptionLabel, PagePreview's CellStyle11); the shown flag is the one the
//   layouts test before they make room for that box (IsPrinting(), ArrayConstantReader.ExtraSpacing/.PaintLayout), the border line goes to the
//   box's Alignment, the font and colour only when the table has its own font, then its four flags in their order.
// Populate (twin WriteSheetParts for the ChartView page, WriteRangeBounds for the PagePreview page): the drawing objects
//   placed on the chart (text boxes, pictures, auto shapes; groups and nested shapes left out as there) to the output's own
//   shape list, which each output paints over the chart (ChartView.GetLayoutEngine().RenderAll,
//   PagePreview.LayoutEngineHost.ApplyToAll), each made and filled by the built converter of that shape model
//   (ShapeConverter for ChartView's Shape, ImageRecordFactory for PagePreview's ShapeStyle5), which also place it.
// Reset (twin WriteAllSheets, with CollectGroups): the category labels of the output, read once per axis group from the
//   category reference of the first series of that group that has one (primary: IsWrapped false, to the series list's
//   First(); secondary: to Last()), as the layouts read them back (SortColumns -> PrimaryList, AxisScaleSolver.ListLevelNodes);
//   kinds without categories (ShapeCollection2.IsSmartArt, the twin's IsStyleKind: the same seven kinds) are passed over.
//   Multi-level references come back as one list per level and are nested under the label of the level above. A series
//   whose values formula reads by rows (IsVolatile, the slot of the twin's IsReadOnly) makes the categories read by rows.
//   Each label takes the value's format text, or the workbook format its Position names, and its blank flag; the twin's
//   data copy for formula records has no counterpart, as CellValue2 carries the resolved value itself.
// WritePeekItems (twin WriteCells): the legend's own entries (BinaryPart.Items: one CellRef per series index with its font
//   and deleted flag) to the output legend's entry list, each added by its series index, with its font, its colour made
//   opaque when it has none, and its deleted flag.
internal partial class EntryIndexer
{
    private void WriteSummary()
    {
        Output.IsPrinting(Sheet.IsSelected);
        if (!Sheet.IsSelected)
        {
            return;
        }

        NodeState table = Sheet.NodeState;
        ControlBase target = Output.RendererView();
        WriteBorder(table.GetSorter(), target.Alignment);
        if (table.ResolveItem() != null || table.SelectedIndex() != -1)
        {
            target.Font = CreateFont(table.CurrentItem());
            if (!table.CurrentItem().GetColor().IsEmpty)
            {
                target.ForeColor = ToOpaque(table.CurrentItem().GetColor());
            }
        }

        target.Visible = table.IsEnabled();
        target.Locked = table.IsSelectable();
        target.Wrapped = table.IsCheckable();
        target.Underlined = table.IsEditable();
    }

    private void Populate(SheetContext sheet, ChartView view)
    {
        if (sheet.PeekShapes() == null)
        {
            return;
        }

        if (sheet.PeekShapes().Count == 0)
        {
            return;
        }

        foreach (DrawingObject shape in sheet.Shapes)
        {
            if (shape.IsNestedShape())
            {
                continue;
            }

            if (shape.Mode() == ShapeKind.Group)
            {
                continue;
            }

            Shape item = view.GetLayoutEngine().AddNew(ShapeConverter.MapShapeKind(shape.Mode()));
            ShapeConverter.ApplyShapeFormatting(shape, item);
        }
    }

    private void Populate(SheetContext sheet, PagePreview preview)
    {
        if (sheet.PeekShapes() == null)
        {
            return;
        }

        if (sheet.PeekShapes().Count == 0)
        {
            return;
        }

        foreach (DrawingObject shape in sheet.Shapes)
        {
            if (shape.IsNestedShape())
            {
                continue;
            }

            if (shape.Mode() == ShapeKind.Group)
            {
                continue;
            }

            ShapeStyle5 item = preview.LayoutEngineHost.AddNewItem(ImageRecordFactory.Map(shape.Mode()));
            ImageRecordFactory.FillStyle(shape, item);
        }
    }

    private void WritePeekItems()
    {
        BinaryPart table = Sheet.DataTable();
        IElementSet elements = Output.DataTableView().GetElements();
        for (int index = 0; index < table.Items.Count; index++)
        {
            CellRef entry = table.Items.GetAt(index);
            ElementBase element = elements.AddNew(entry.Level);
            element.Font = CreateFont(entry.Current);
            System.Drawing.Color color = entry.Current.GetColor();
            if (!color.IsEmpty)
            {
                if (color.A != 0)
                {
                    element.Color = color;
                }
                else
                {
                    element.Color = System.Drawing.Color.FromArgb(color.ToArgb() | -16777216);
                }
            }

            element.IsDeleted = entry.Finished;
        }
    }

    private void Reset()
    {
        bool primaryDone;
        bool secondaryDone;
        bool primaryHasEntries;
        bool secondaryHasEntries;

        if (Sheet.Records.Count == 0)
        {
            return;
        }

        primaryDone = false;
        secondaryDone = false;
        primaryHasEntries = true;
        secondaryHasEntries = true;

        for (int index = 0; index < Sheet.Records.Count; index++)
        {
            CellEntry entry = Sheet.Records.GetAt(index);
            if (entry.LowerBoundFormula() != null)
            {
                if (!entry.IsWrapped)
                {
                    if (!primaryDone && !ShapeCollection2.IsSmartArt(entry.ValueKind()))
                    {
                        CollectGroups(false, entry.LowerBoundFormula(), Output.PageListView().First(), ref primaryHasEntries);
                        primaryDone = true;
                    }
                }
                else
                {
                    if (!secondaryDone && !ShapeCollection2.IsSmartArt(entry.ValueKind()))
                    {
                        CollectGroups(true, entry.LowerBoundFormula(), Output.PageListView().Last(), ref secondaryHasEntries);
                        secondaryDone = true;
                    }
                }

                if (secondaryDone && primaryDone)
                {
                    return;
                }
            }
            else if (!entry.IsWrapped)
            {
                primaryDone = true;
            }
            else
            {
                secondaryDone = true;
            }
        }
    }

    private System.Collections.ArrayList[] CollectGroups(bool secondary, FormulaBase formula, ItemList2 entries, ref bool hasEntries)
    {
        int count = 1;
        bool byRows = false;
        hasEntries = true;

        for (int index = 0; index < Sheet.Records.Count; index++)
        {
            FormulaBase values = Sheet.Records.GetAt(index).Formula();
            if (Sheet.Records.GetAt(index).IsWrapped != secondary)
            {
                continue;
            }

            if (values == null)
            {
                continue;
            }

            if (values.IsVolatile)
            {
                byRows = true;
                break;
            }
        }

        System.Collections.ArrayList records = formula.CollectValues(byRows, HasContent, ref count);
        if (records == null)
        {
            return null;
        }

        if (records.Count == 0)
        {
            return null;
        }

        IValueHolder entry;
        if (count == 1)
        {
            for (int index = 0; index < records.Count; index++)
            {
                CellValue2 record = (CellValue2)records[index];
                if (Sheet.PlotVisibleOnly() && !record.IsVisible)
                {
                    continue;
                }

                entry = entries.Find(record.Value);
                WriteCategory(record, entry);
            }

            hasEntries = !(entries.Count == 0);
            if (!hasEntries)
            {
                entry = entries.Find("");
                entry.IsEmpty(true);
            }

            return null;
        }

        System.Collections.ArrayList[] levels = new System.Collections.ArrayList[records.Count];
        System.Collections.ArrayList[] result = new System.Collections.ArrayList[records.Count];
        for (int index = 0; index < result.Length; index++)
        {
            levels[index] = (System.Collections.ArrayList)records[index];
            result[index] = new System.Collections.ArrayList();
        }

        int columnCount = levels[0].Count;
        for (int column = 0; column < columnCount; column++)
        {
            bool started = false;
            for (int level = 0; level < levels.Length; level++)
            {
                CellValue2 record = (CellValue2)levels[level][column];
                if (!record.IsVisible)
                {
                    continue;
                }

                if (column != 0 && !started && level != levels.Length - 1)
                {
                    if (record.Value == null)
                    {
                        continue;
                    }

                    if (record.Value is string && (string)record.Value == "")
                    {
                        continue;
                    }
                }

                started = true;
                if (level == 0)
                {
                    entry = entries.Find(record.Value);
                }
                else
                {
                    System.Collections.ArrayList parents = result[level - 1];
                    IValueHolder parent = (IValueHolder)parents[parents.Count - 1];
                    entry = parent.GetItems().Find(record.Value);
                }

                WriteCategory(record, entry);
                result[level].Add(entry);
            }
        }

        return result;
    }

    private void WriteCategory(CellValue2 record, IValueHolder entry)
    {
        entry.IsEmpty(record.IsNull);
        entry.SetName(record.Text);
        if (record.Position != 0)
        {
            entry.SetName(RenderSettings.Document().Settings().GetFormat(record.Position));
        }
    }
}
