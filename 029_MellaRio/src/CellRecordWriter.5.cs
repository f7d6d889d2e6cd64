/*
 * Writes workbook content into the writer's overlay, scroller, page, chart and group entry lists,
 * and turns a cell's raw value into display text. WriteCells copies canvas entries into overlay
 * elements. WriteShapes sets the scroller's flags and font and passes the cursor's shapes to
 * WriteSheetParts. WriteRangeBounds places chart shapes by scaling bounds from a 4000-unit space
 * into the chart area. WriteAllSheets picks at most one formula object per kind (text and
 * non-text) and hands it to CollectGroups, which builds either a flat entry list or a parent/child
 * tree. GetCellText and CollectGroups both read `_workbook`, `_includeHidden` and the formats in
 * `palette`.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial class CellRecordWriter : IDisposable
{
    /// <summary>
    /// Adds one overlay element per canvas entry, named by the entry, then sets its font, optional
    /// color and text. An empty font color leaves the element's color unset. A color with alpha 0
    /// keeps its RGB bytes and gets alpha 0xff, so ARGB 0x00FF0000 becomes 0xFFFF0000, an opaque
    /// red.
    /// </summary>
    private void WriteCells()
    {
        Canvas2 canvas;
        IOverlay overlay;
        CellEntry5 entry;
        ElementWriter2 writer;
        int index;
        Color color;

        canvas = _workbook.GetCanvas();
        overlay = _writer.Overlay();
        index = 0;
        // The entry count is read again on every pass rather than cached once.
        while (index < canvas.Entries().Count)
        {
            entry = canvas.Entries().GetAt(index);
            writer = overlay.Elements().Add(entry.GetName());
            writer.SetFont(CreateFont(entry.GetFont()));

            color = entry.GetFont().GetColor();
            if (!color.IsEmpty)
            {
                color = entry.GetFont().GetColor();
                if (color.A != 0)
                {
                    writer.SetColor(entry.GetFont().GetColor());
                }
                else
                {
                    color = entry.GetFont().GetColor();
                    writer.SetColor(Color.FromArgb(color.ToArgb() | unchecked((int)0xff000000)));
                }
            }

            writer.SetText(entry.GetText());

            ++index;
        }
    }

    /// <summary>
    /// The scroller's visibility is written before the early return, so a workbook with no scroller
    /// still sets the writer's scroller to not visible.
    /// </summary>
    private void WriteShapes()
    {
        Cursor2 cursor;
        IScroller scroller;
        Color color;

        _writer.SetScrollerVisible(_workbook.HasScroller());

        if (!_workbook.HasScroller())
        {
            return;
        }

        cursor = _workbook.GetCursor();
        scroller = _writer.Scroller();
        WriteSheetParts(cursor.GetShapes(), scroller.Page());

        // Font and color are applied only when the cursor has a layer or an index other than -1.
        // The four flags below are copied in every case.
        if (cursor.FindLayer() != null || cursor.GetIndex() != -1)
        {
            scroller.SetFont(CreateFont(cursor.GetLayer()));

            color = cursor.GetLayer().GetColor();
            if (!color.IsEmpty)
            {
                scroller.SetColor(ToOpaque(cursor.GetLayer().GetColor()));
            }
        }

        scroller.SetLocked(cursor.IsLocked());
        scroller.SetProtected(cursor.IsProtected());
        scroller.SetPrintable(cursor.IsPrintable());
        scroller.SetHidden(cursor.IsHidden());
    }

    /// <summary>
    /// Creates one page item for each picture on the sheet. The guard checks Drawings, but the loop
    /// walks Pictures. Wrapped styles and Group records are skipped. The item type comes from
    /// GeometryHelper.ToNativeType, and GeometryHelper copies the style's properties onto the item.
    /// </summary>
    private void WriteSheetParts(Worksheet2 sheet, PageRenderer2 page)
    {
        LayoutItem item;

        if (sheet.Drawings() == null)
        {
            return;
        }

        if (sheet.Drawings().Count == 0)
        {
            return;
        }

        foreach (CellStyle9 style in sheet.Pictures)
        {
            if (style.get_Wrapped())
            {
                continue;
            }

            if (style.Source() == RecordKind.Group)
            {
                continue;
            }

            item = page.EventRouterAccess().CreateItem(GeometryHelper.ToNativeType(style.Source()));
            GeometryHelper.ApplyElementProperties(style, item);
        }
    }

    /// <summary>
    /// Uses the same filter as WriteSheetParts, but creates chart shapes and sets their position
    /// and size. Bounds are first expressed in a 4000-unit space and then scaled into the chart
    /// size minus `margin` on every side.
    /// </summary>
    private void WriteRangeBounds(Worksheet2 sheet, ChartData chart)
    {
        int margin;
        DiagramShape shape;
        Units units;
        Rectangle bounds, target;
        int width, height;

        if (sheet.Drawings() == null)
        {
            return;
        }

        if (sheet.Drawings().Count == 0)
        {
            return;
        }

        margin = ListHelper.Padding;

        foreach (CellStyle9 style in sheet.Pictures)
        {
            if (style.get_Wrapped())
            {
                continue;
            }

            if (style.Source() == RecordKind.Group)
            {
                continue;
            }

            shape = chart.GetRenderSettings().CreateShape(ShapeRenderer4.ToNativeType(style.Source()));
            ShapeRenderer4.ApplyElementProperties(style, shape);

            units = style.GetView().GetBounds();
            bounds = Rectangle.Empty;

            switch (units.Kind())
            {
                case Alignment5.Absolute:
                    // Absolute bounds treat Right and Bottom as edges, so width is Right minus
                    // Left. For example, Left 1000 and Right 3000 give a width of 2000.
                    bounds = new Rectangle(units.Left(), units.Top(),
                        units.Right() - units.Left(), units.Bottom() - units.Top());
                    break;

                case Alignment5.Relative:
                    // Relative Right and Bottom are sizes in chart pixels scaled to 4000 units.
                    // For example, Right 200 on an 800-wide chart gives 4000*200/800 = 1000.
                    bounds = new Rectangle(units.Left(),
                        units.Top(),
                        (int)(4000f * units.Right() / chart.GetWidth()),
                        (int)(4000f * units.Bottom() / chart.GetHeight()));
                    break;

                default:
                    bounds = new Rectangle(units.Left(), units.Top(), 0, 0);
                    break;
            }

            target = Rectangle.Empty;
            // A chart smaller than twice the margin is clamped to 0, which puts every shape at the
            // margin with zero size.
            width = chart.GetWidth() - 2 * margin;
            height = chart.GetHeight() - 2 * margin;

            if (width < 0)
            {
                width = 0;
            }

            if (height < 0)
            {
                height = 0;
            }

            // For example, with chart width 1000 and a margin of 10, the usable width is 980, so
            // bounds.Left 2000 maps to 2000*980/4000 + 10 = 500, and a width of 1000 maps to 245.
            target.X = (int)(bounds.Left * width / 4000f) + margin;
            target.Y = (int)(bounds.Top * height / 4000f) + margin;
            target.Width = (int)(bounds.Width * width / 4000f);
            target.Height = (int)(bounds.Height * height / 4000f);

            shape.SetX((float)target.X);
            shape.SetY((float)target.Y);
            shape.SetWidth((float)target.Width);
            shape.SetHeight((float)target.Height);
        }
    }

    /// <summary>
    /// Expands a formula object into entries. ExpandValues may change `layout` through the ref
    /// parameter. With layout 1 the records are added flat to `entries`. Otherwise each record is a
    /// list for one level, and entries are nested under the previous level. A tree is returned only
    /// in the nested case. `hasEntries` stays true unless the flat case adds nothing.
    /// </summary>
    private ArrayList[] CollectGroups(bool hasText, IRecordProperties properties,
        IEntryList entries, ref bool hasEntries)
    {
        int layout;
        bool readOnly;
        int index;
        IRecordProperties cellProperties;
        ArrayList records;
        ArrayList[] levels, result;
        ArrayList parentEntries;
        FormulaRecord3 record;
        IEntry entry, parent;
        int columnCount, column, level;
        bool started;

        layout = 1;
        readOnly = false;
        hasEntries = true;

        // `readOnly` becomes true if any cell whose HasText matches `hasText` has a read-only
        // formula object. The scan stops at the first such cell.
        for (index = 0; index < _workbook.Cells().Count; index++)
        {
            cellProperties = _workbook.Cells()[index].FormulaObject();

            if (_workbook.Cells()[index].HasText() != hasText)
            {
                continue;
            }

            if (cellProperties == null)
            {
                continue;
            }

            if (cellProperties.IsReadOnly())
            {
                readOnly = true;
                break;
            }
        }

        records = properties.ExpandValues(readOnly, _includeHidden, ref layout);

        // On null or empty records nothing is added and `hasEntries` keeps the true value set
        // above.
        if (records == null)
        {
            return null;
        }

        if (records.Count == 0)
        {
            return null;
        }

        if (layout == 1)
        {
            for (index = 0; index < records.Count; index++)
            {
                record = (FormulaRecord3)records[index];

                // Invisible records are dropped only when the workbook itself is hidden. Otherwise
                // they are added like any other record.
                if (_workbook.IsHidden() && !record.IsVisible)
                {
                    continue;
                }

                entry = entries.Add(record.Value);
                entry.SetBlank(record.IsBlank);
                entry.SetFormat(record.FormatCode);

                if (record.Kind == CellType2.Formula)
                {
                    entry.SetData(record.Data);
                }

                // A nonzero StyleIndex replaces the format code set just above with the book's
                // format at that index.
                if (record.StyleIndex != 0)
                {
                    entry.SetFormat(palette.BookModel().Formats().GetFormat(record.StyleIndex));
                }
            }

            hasEntries = !(entries.Count == 0);

            // An empty result still leaves one blank "" entry, so the list is never empty. The
            // caller can tell this case apart by `hasEntries` being false.
            if (!hasEntries)
            {
                entry = entries.Add((object)"");
                entry.SetBlank(true);
            }

            return null;
        }

        levels = new ArrayList[records.Count];
        result = new ArrayList[records.Count];

        for (index = 0; index < result.Length; index++)
        {
            levels[index] = (ArrayList)records[index];
            result[index] = new ArrayList();
        }

        // The column count is taken from level 0. Each other level is read at the same column
        // indexes.
        columnCount = levels[0].Count;

        for (column = 0; column < columnCount; column++)
        {
            started = false;

            for (level = 0; level < levels.Length; level++)
            {
                record = (FormulaRecord3)levels[level][column];

                if (!record.IsVisible)
                {
                    continue;
                }

                // Within a column after the first, leading levels whose value is null or "" are
                // skipped until one level has a value. The last level is never skipped this way.
                // For example, with columns ("North","A") and ("","B"), the "" at level 0 is
                // skipped, and "B" becomes a child of "North".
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
                    entry = entries.Add(record.Value);
                }
                else
                {
                    // A child attaches to the most recently added entry of the level above, which
                    // may come from an earlier column.
                    parentEntries = result[level - 1];
                    parent = (IEntry)parentEntries[parentEntries.Count - 1];
                    entry = parent.Children().Add(record.Value);
                }

                entry.SetBlank(record.IsBlank);
                entry.SetFormat(record.FormatCode);

                if (record.Kind == CellType2.Formula)
                {
                    entry.SetData(record.Data);
                }

                if (record.StyleIndex != 0)
                {
                    entry.SetFormat(palette.BookModel().Formats().GetFormat(record.StyleIndex));
                }

                result[level].Add(entry);
            }
        }

        return result;
    }

    /// <summary>
    /// Fills the value entries from a non-text cell and the text entries from a text cell, each at
    /// most once. A cell whose value token is a style kind is passed over, so a later cell can
    /// still supply that kind.
    /// </summary>
    private void WriteAllSheets()
    {
        bool valuesDone, textDone, valuesHaveEntries, textHasEntries;

        if (_workbook.Cells().Count == 0)
        {
            return;
        }

        valuesDone = false;
        textDone = false;
        valuesHaveEntries = true;
        textHasEntries = true;

        foreach (SheetCell cell in _workbook.Cells())
        {
            if (cell.DisplayFormulaObject() != null)
            {
                if (!cell.HasText())
                {
                    if (!valuesDone && !SegmentCollection2.IsStyleKind(cell.ValueToken()))
                    {
                        CollectGroups(false, cell.DisplayFormulaObject(),
                            _writer.Groups().ValueEntries(), ref valuesHaveEntries);

                        valuesDone = true;
                    }
                }
                else
                {
                    if (!textDone && !SegmentCollection2.IsStyleKind(cell.ValueToken()))
                    {
                        CollectGroups(true, cell.DisplayFormulaObject(),
                            _writer.Groups().TextEntries(), ref textHasEntries);

                        textDone = true;
                    }
                }

                if (textDone && valuesDone)
                {
                    return;
                }
            }
            else if (!cell.HasText())
            {
                valuesDone = true;
            }
            else
            {
                textDone = true;
            }
        }
    }

    /// <summary>
    /// Returns null for a null raw value and the cell's TextValue for a string. Otherwise the raw
    /// value is treated as token bytes, parsed into records with new properties, and formatted
    /// record by record.
    /// </summary>
    private string GetCellText(SheetCell cell)
    {
        IRecordProperties properties;
        ArrayList records;
        string text;
        int index;

        bool cached;
        FormulaRecord3 record;
        MarkedTextBuffer buffer;

        if (cell.RawValue() == null)
        {
            return null;
        }

        if (cell.RawValue() is string)
        {
            return cell.TextValue();
        }

        cached = false;
        properties = CellFactory.CreateProperties(cell.Workbook(), cell.Sheet());
        properties.SetTokenBytes((byte[])cell.RawValue());

        records = properties.GetRecords(false, _includeHidden, ref cached);

        // When GetRecords reports a cached result, the cell's stored CachedText is returned and
        // the records are ignored.
        if (cached)
        {
            return cell.CachedText;
        }

        if (records == null)
        {
            return null;
        }

        if (records.Count == 0)
            return null;

        text = "";

        for (index = 0; index < records.Count; index++)
        {
            record = (FormulaRecord3)records[index];

            // An empty format code is passed as a null format string, leaving the choice of format
            // to Format.
            if (record.FormatCode == "")
            {
                buffer = palette.BookModel().Formats().Format((string)null, record.Value, false);
            }
            else
            {
                buffer = palette.BookModel().Formats().Format(record.FormatCode, record.Value, false);
            }

            // The records' formatted texts are appended in record order to build the result.
            text += buffer.Text();

            if (index != records.Count - 1)
            {
                text += "";
            }
        }

        return text;
    }
}
