/*
 * Reads one worksheet element from an XmlTextReader and writes its contents into the layout,
 * allocator and sheet reached through a SegmentTable. Those contents are column entries with
 * widths, styles and outline levels, row tracks with heights and styles, cell styles and values,
 * formulas, merges, rich-text runs and hyperlinks. ReadWorksheet must run first: it binds the
 * reader, segment table, sheet and allocator and resets the cursor that every other reader method
 * then shares. The row and column cursors and the outline depth are instance fields advanced as
 * elements are consumed, so the grouping methods and ReadRow/ReadCell depend on running in
 * document order. Formula text passes through ExpandSheetReference, which with its static helpers
 * rewrites bracketed, semicolon-separated references into '='-prefixed text with sheet!cell
 * references and commas.
 */
using System.Runtime.CompilerServices;
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// One instance can be reused for several worksheets in turn, because ReadWorksheet rebinds every
/// per-sheet field and resets the cursor, while the FormulaReader and SheetXmlReader4 built in the
/// constructor are kept.
/// </summary>
internal class WorksheetReader8
{
    private XmlTextReader reader;
    private WorkbookContext2 context;
    /// <summary>
    /// Source of the sheet layout, the per-column style lookups (FindSegment, GetSegmentValue,
    /// GetSegmentOffset), the row block lookup and the default column extent that ReadColumn
    /// compares against.
    /// </summary>
    private SegmentTable segments;
    /// <summary>
    /// Current nesting depth of column or row groups; ReadColumnGroup and ReadRowGroup raise it
    /// around their children, and it is stamped on every column entry and row track written
    /// meanwhile.
    /// </summary>
    private int outlineLevel;
    /// <summary>
    /// Zero-based index of the current row, -1 before the first one; ReadRow moves it forward by
    /// each row's span, and ReadCell, ReadCellValue and the sheet-element readers use it as the
    /// cell's row.
    /// </summary>
    private int rowIndex;
    /// <summary>
    /// Zero-based index of the last column consumed, -1 at the start of a worksheet and of every
    /// row; ReadColumn adds each column's span, and ReadCell increments it before handling a cell
    /// and adds span - 1 afterwards.
    /// </summary>
    private int columnIndex;
    private Worksheet2 sheet;
    /// <summary>
    /// Obtained from the layout in ReadWorksheet; it receives column format entries, row tracks,
    /// cells and merge notifications, and it records the deepest outline levels.
    /// </summary>
    private Allocator allocator;
    private FormulaReader formulaReader;
    private SheetXmlReader4 sheetReader;

    internal WorksheetReader8(WorkbookContext2 context)
    {
        this.context = context;
        this.formulaReader = new FormulaReader(context);
        this.sheetReader = new SheetXmlReader4(context);
    }

    private void Reset()
    {
        // Both cursors start at -1 because the first column, row and cell add one before use,
        // which places them at index 0.
        this.rowIndex = this.columnIndex = -1;
        this.outlineLevel = 0;
    }

    /// <summary>
    /// Binds the per-sheet state, then dispatches each child element by its lowercased local name.
    /// </summary>
    internal void ReadWorksheet(XmlTextReader reader, SegmentTable segments)
    {
        this.reader = reader;
        this.segments = segments;
        this.sheet = segments.Layout;
        this.allocator = segments.Layout.Context();
        this.Reset();
        // An empty worksheet element has no children, so Skip moves past it and the caller
        // continues with the next node.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(reader))
        {
            string str = reader.LocalName.ToLower();
            // The name-to-case table is static: it is built on the first call and reused by every
            // later call on any instance.
            if (LookupTables.LookupTable134 == null)
            {
                Dictionary<string, int> dictionary1 = new Dictionary<string, int>(6);
                dictionary1.Add("columnwidth", 0);
                dictionary1.Add("rowheight", 1);
                dictionary1.Add("columncount", 2);
                dictionary1.Add("rowcount", 3);
                dictionary1.Add("showoutline", 4);
                dictionary1.Add("showsummarycolumnsafter", 5);
                LookupTables.LookupTable134 = dictionary1;
            }
            int num2;
            // Elements whose lowercased name is not in the table are skipped together with their
            // subtrees.
            if (!LookupTables.LookupTable134.TryGetValue(str, out num2))
            {
                reader.Skip();
                continue;
            }
            // Dispatch as coded: 'columnwidth' and 'rowheight' are single entries, 'columncount'
            // goes to ReadRows and 'rowcount' goes to ReadColumns. 'showoutline' opens a column
            // group and 'showsummarycolumnsafter' opens a row group.
            switch (num2)
            {
                case 0:
                    this.ReadColumn();
                    break;

                case 1:
                    this.ReadRow();
                    break;

                case 2:
                    this.ReadRows();
                    break;

                case 3:
                    this.ReadColumns();
                    break;

                case 4:
                    this.ReadColumnGroup();
                    break;

                case 5:
                    this.ReadRowGroup();
                    break;

                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Handles a container of column entries. A nested container recurses into this method, and a
    /// nested group raises the outline level for its contents. The container's own attributes are
    /// not read.
    /// </summary>
    private void ReadColumns()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(this.reader))
        {
            string str = this.reader.LocalName.ToLower();
            if (str == "columnwidth")
            {
                this.ReadColumn();
            }
            else if (str == "rowcount")
            {
                this.ReadColumns();
            }
            else if (str == "showoutline")
            {
                this.ReadColumnGroup();
            }
            else
            {
                this.reader.Skip();
            }
        }
    }

    /// <summary>
    /// Uses the same child handling as ReadColumns, but outlineLevel is one deeper while the
    /// children are read, so each nested group adds one level. An empty group is skipped without
    /// touching the level.
    /// </summary>
    private void ReadColumnGroup()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.outlineLevel++;
        this.reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(this.reader))
        {
            string str = this.reader.LocalName.ToLower();
            if (str == "columnwidth")
            {
                this.ReadColumn();
            }
            else if (str == "rowcount")
            {
                this.ReadColumns();
            }
            else if (str == "showoutline")
            {
                this.ReadColumnGroup();
            }
            else
            {
                this.reader.Skip();
            }
        }
        // Restoring the level after the children keeps any siblings that follow the group at the
        // outer depth.
        this.outlineLevel--;
    }

    /// <summary>
    /// Converts a width in points to the character-based width stored on column entries. Points are
    /// scaled by context.DefaultRowHeight / 72 and truncated to whole pixels, with charWidth = rif,
    /// padding = rie and margin = rig. Example with scale 96, charWidth 7, padding 256 and margin
    /// 5: 64.8 points gives 86 pixels, so (86 - 7) / 7 = 11.2857, returned as 11.29. 7.5 points
    /// gives 10 pixels, below 12, so the result is 10 / 12 = 0.833.
    /// </summary>
    private double ToColumnWidth(double points)
    {
        int pixels = (int) ((points * this.context.DefaultRowHeight) / 72.0);
        WorkbookContext workbook = this.context.Owner.adbc();
        int charWidth = workbook.rif();
        int padding = workbook.rie();
        int margin = workbook.rig();
        if (pixels >= charWidth + margin)
        {
            // Wide columns subtract round(charWidth * padding / 256), divide by charWidth and
            // round to two decimals through the *100, +0.5 and /100 steps.
            return ((int) ((((pixels - ((int) (((charWidth * padding) / 256.0) + 0.5))) * 100.0) / charWidth) + 0.5)) / 100.0;
        }
        return (1.0 * pixels) / (charWidth + margin);
    }

    /// <summary>
    /// Writes one column entry per spanned column, starting at columnIndex + 1. The 'hidden'
    /// attribute is three-way: '0' keeps the column default, '1' marks it non-default and locked,
    /// and 'false' marks it non-default but unlocked. Any other value leaves the defaults.
    /// </summary>
    private void ReadColumn()
    {
        double width;
        string styleName = null;
        int span = 1;
        bool isDefault = true;
        bool isLocked = false;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                if (name == "style")
                {
                    // Column style names are lowercased before the BorderTable lookup; row style
                    // names in ReadRowAttributes are not.
                    styleName = this.reader.Value.ToLower();
                }
                else if (name == "spans")
                {
                    // int.Parse throws on a non-numeric span, and nothing on the path up through
                    // ReadWorksheet catches the exception.
                    span = int.Parse(this.reader.Value);
                }
                else if (name == "hidden")
                {
                    string value = this.reader.Value;
                    if (value == "0")
                    {
                        isDefault = true;
                    }
                    else if (value == "1")
                    {
                        isDefault = false;
                        isLocked = true;
                    }
                    else if (value == "false")
                    {
                        isDefault = false;
                        isLocked = false;
                    }
                }
            }
        }
        // All attributes are read first; Skip then passes over the whole column element, so any
        // child content it has is ignored.
        this.reader.Skip();
        // This width applies when no style is given; a style replaces it with the NumericValue of
        // its BorderTable record.
        width = 64.8;
        if (styleName != null)
        {
            CellRecord2 record = (CellRecord2) this.context.BorderTable[styleName];
            width = record.NumericValue;
        }
        int xfIndex = 15;
        // The allocator keeps the deepest column outline level seen, and this code only ever
        // raises it.
        if (this.outlineLevel > this.allocator.LevelFlags())
        {
            this.allocator.LevelFlags((byte) this.outlineLevel);
        }
        for (int i = 0; i < span; i++)
        {
            // FindSegment supplies the style index already in effect for each spanned column,
            // replacing the initial 15 for that column.
            RangeNameLookup lookup = this.segments.FindSegment(this.columnIndex + i + 1);
            xfIndex = lookup.matchIndex;
            // A column with no non-default hidden flag, no grouping, the default extent (within
            // 0.0001) and style 15 gets no entry, so only columns that differ from the defaults
            // are stored.
            if (isDefault && (this.outlineLevel == 0) && (Math.Abs((double) (width - this.segments.Extent)) <= 0.0001) && (xfIndex == 15))
            {
                continue;
            }
            AttributeValue column = this.allocator.FormatTable().GetOrAddEntry(this.columnIndex + i + 1);
            column.SetAmount(this.ToColumnWidth(width));
            column.SetHandle(xfIndex);
            column.SetFlagNibble((byte) this.outlineLevel);
            column.SetEnabled(!isDefault);
            column.SetLocked(isLocked);
        }
        // Example: columnIndex -1 and span 3 fill columns 0, 1 and 2 and leave columnIndex at 2,
        // so the next column entry starts at 3.
        this.columnIndex += span;
    }

    /// <summary>
    /// Row counterpart of ReadColumns: it handles row entries, nested row containers and row
    /// groups, and it does not read the container's own attributes.
    /// </summary>
    private void ReadRows()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(this.reader))
        {
            string str = this.reader.LocalName.ToLower();
            if (str == "rowheight")
            {
                this.ReadRow();
            }
            else if (str == "columncount")
            {
                this.ReadRows();
            }
            else if (str == "outlinepr")
            {
                this.ReadRowGroup();
            }
            else
            {
                this.reader.Skip();
            }
        }
    }

    /// <summary>
    /// Increases outlineLevel for the rows inside, so nested groups stack their depth. An empty
    /// group is skipped without a level change.
    /// </summary>
    private void ReadRowGroup()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.outlineLevel++;
        this.reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(this.reader))
        {
            string str = this.reader.LocalName.ToLower();
            if (str == "rowheight")
            {
                this.ReadRow();
            }
            else if (str == "columncount")
            {
                this.ReadRows();
            }
            else if (str == "outlinepr")
            {
                this.ReadRowGroup();
            }
            else
            {
                this.reader.Skip();
            }
        }
        this.outlineLevel--;
    }

    /// <summary>
    /// Handles one row entry: attributes first, which may write row tracks, then its cell children.
    /// Both paths move rowIndex forward by the span. An empty element adds count at once; a filled
    /// one adds 1 before the cells and count - 1 after them. Example: rowIndex 4 with spans 3 reads
    /// its cells at row 5 and finishes at 7, covering rows 5 to 7.
    /// </summary>
    private void ReadRow()
    {
        int count = 1;
        int style = 15;
        this.ReadRowAttributes(out count, out style);
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            this.rowIndex += count;
            return;
        }
        // Each row starts its cells from column -1, so ReadCell's pre-increment puts the first
        // cell in column 0.
        this.columnIndex = -1;
        this.rowIndex++;
        this.reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(this.reader))
        {
            string str = this.reader.LocalName.ToLower();
            // 'col' cells may receive explicit styles from the row-style comparison in ReadCell.
            // 'c' cells skip that branch and get a cell only when they carry a value, a formula or
            // text runs.
            if (str == "col")
            {
                this.ReadCell(count, style, false);
            }
            else if (str == "c")
            {
                this.ReadCell(count, style, true);
            }
            else
            {
                this.reader.Skip();
            }
        }
        this.rowIndex += count - 1;
    }

    /// <summary>
    /// Reads the row's style, spans and hidden attributes. Unless the row matches every default, it
    /// writes one row track per spanned row from rowIndex + 1 onward. count and style go back to
    /// ReadRow whether or not tracks were written. The hidden values follow the same three-way rule
    /// as columns.
    /// </summary>
    private void ReadRowAttributes(out int count, out int style)
    {
        string styleName = null;
        style = 15;
        count = 1;
        bool isDefault = true;
        bool isLocked = false;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                if (name == "style")
                {
                    styleName = this.reader.Value;
                }
                else if (name == "spans")
                {
                    count = int.Parse(this.reader.Value);
                }
                else if (name == "hidden")
                {
                    string value = this.reader.Value;
                    if (value == "0")
                    {
                        isDefault = true;
                    }
                    else if (value == "1")
                    {
                        isDefault = false;
                        isLocked = true;
                    }
                    else if (value == "false")
                    {
                        isDefault = false;
                        isLocked = false;
                    }
                }
            }
            // Returning to the element is needed because ReadRow next checks IsEmptyElement and
            // then reads or skips from the reader's current node.
            this.reader.MoveToElement();
        }
        // This is the default height. A row style found in context.avwe replaces it and also sets
        // enabled from that entry's IsHidden.
        double height = 13.68;
        bool enabled = true;
        if ((styleName != null) && (styleName != ""))
        {
            ColumnSettings settings = (ColumnSettings) this.context.avwe[styleName];
            if (settings != null)
            {
                height = settings.Width();
                enabled = settings.IsHidden();
            }
        }
        // The style index comes from the Title of the block that FindBlock returns for this row,
        // looked up in IndexTable, not from the row's own style attribute. It stays 15 when either
        // lookup gives nothing.
        IndexedName block = this.segments.FindBlock(this.rowIndex + 1);
        if ((block != null) && (block.Title != null))
        {
            object index = this.context.IndexTable[block.Title];
            if (index != null)
            {
                style = (int) index;
            }
        }
        // Tracks the deepest row outline level, separately from the column level kept in
        // LevelFlags.
        if (this.outlineLevel > this.allocator.OtherFlags())
        {
            this.allocator.OtherFlags((byte) this.outlineLevel);
        }
        // Height times 20 is compared with allocator.Zoom within 1. A level-0 row with a matching
        // height, style 15 and isDefault still true gets no track.
        if ((this.outlineLevel == 0) && (Math.Abs((double) ((height * 20.0) - this.allocator.Zoom)) <= 1.0) && (style == 15) && isDefault)
        {
            return;
        }
        for (int i = 0; i < count; i++)
        {
            Track row = this.allocator.Cells().FindOrInsertBlock(this.rowIndex + i + 1, false, false);
            row.SetPitch((byte) this.outlineLevel);
            row.SetVelocity(style);
            // Example: 13.68 * 20 = 273.6, which becomes 274 after adding 0.5 and truncating.
            row.SetWidth((ushort) ((height * 20.0) + 0.5));
            row.SetEnabled(enabled);
            row.SetSelected(!isDefault);
            row.SetLocked(isLocked);
        }
    }

    /// <summary>
    /// Handles one cell element, first advancing columnIndex to the cell's column. Attributes map
    /// through a static table: 'cr' and 'index' give array columns and rows, 'p' the data type, and
    /// 'si', 'max', 'hidden' or 'bestfit' the raw value. 'customwidth' and 'level' give the merge
    /// size, and 'f' the formula; unknown attributes are ignored. The cell then gets a value,
    /// formula or style, any merge and child content, and is copied across its span.
    /// </summary>
    private void ReadCell(int rowCount, int rowStyle, bool skipRowStyle)
    {
        int span = 1;
        string styleName = null;
        string dataType = null;
        string data = null;
        string formula = null;
        int mergeRows = 1;
        int mergeColumns = 1;
        // -1 means no array size was given; FillRange is used only when both sizes are present.
        int arrayRows = -1;
        int arrayColumns = -1;
        this.columnIndex++;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                if (LookupTables.LookupTable135 == null)
                {
                    Dictionary<string, int> dictionary1 = new Dictionary<string, int>(12);
                    dictionary1.Add("cr", 0);
                    dictionary1.Add("index", 1);
                    dictionary1.Add("spans", 2);
                    dictionary1.Add("style", 3);
                    dictionary1.Add("p", 4);
                    dictionary1.Add("si", 5);
                    dictionary1.Add("max", 6);
                    dictionary1.Add("hidden", 7);
                    dictionary1.Add("bestfit", 8);
                    dictionary1.Add("customwidth", 9);
                    dictionary1.Add("level", 10);
                    dictionary1.Add("f", 11);
                    LookupTables.LookupTable135 = dictionary1;
                }
                int key;
                if (!LookupTables.LookupTable135.TryGetValue(name, out key))
                {
                    continue;
                }
                switch (key)
                {
                    case 0:
                        arrayColumns = int.Parse(this.reader.Value);
                        break;

                    case 1:
                        arrayRows = int.Parse(this.reader.Value);
                        break;

                    case 2:
                        span = int.Parse(this.reader.Value);
                        break;

                    case 3:
                        if ((this.reader.Value != null) && (this.reader.Value != ""))
                        {
                            styleName = this.reader.Value;
                        }
                        break;

                    case 4:
                        dataType = this.reader.Value;
                        break;

                    case 5:
                    case 6:
                    case 7:
                    case 8:
                        data = this.reader.Value;
                        break;

                    case 9:
                        mergeColumns = int.Parse(this.reader.Value);
                        break;

                    case 10:
                        mergeRows = int.Parse(this.reader.Value);
                        break;

                    case 11:
                        formula = this.reader.Value;
                        break;
                }
            }
            this.reader.MoveToElement();
        }
        Cell cell = null;
        // A cell takes the value path when it has a data type or a formula. Its style comes from
        // the named style, or, when no name is given, from the segment offset for this column.
        if ((dataType != null) || (formula != null))
        {
            int cellStyle = 15;
            if (styleName != null)
            {
                object index = this.context.IndexTable[styleName];
                if (index != null)
                {
                    cellStyle = (int) index;
                }
            }
            else
            {
                cellStyle = this.segments.GetSegmentOffset(this.columnIndex);
            }
            cell = this.allocator.GetCellFlagged(this.rowIndex, this.columnIndex, false);
            cell.SetState(cellStyle);
            // useBind chooses between Bind and the direct setters below. It is true after a
            // formula was accepted and otherwise takes whatever IsRecord reports for the cell.
            bool useBind = false;
            // Errors while converting or storing the formula are swallowed. If one occurs before
            // useBind is set, a formula cell's value is stored with the direct setters instead of
            // Bind.
            try
            {
                if (formula == null)
                {
                    useBind = cell.IsRecord();
                }
                else
                {
                    if ((arrayRows != -1) && (arrayColumns != -1))
                    {
                        cell.FillRange(ExpandSheetReference(formula, this.sheet.SheetName()), arrayRows, arrayColumns);
                    }
                    else
                    {
                        string text = ExpandSheetReference(formula, this.sheet.SheetName());
                        // ExpandSheetReference returns null for a bare prefix, and a one-character
                        // result such as '=' is not stored.
                        if ((text != null) && (text.Length > 1))
                        {
                            cell.Text(text);
                        }
                    }
                    useBind = true;
                }
            }
            catch
            {
            }
            // The data type letters map as follows: b boolean, d date, t time, n/i/e number, s
            // string. Other letters store no value.
            if (dataType != null)
            {
                if (LookupTables.LookupTable136 == null)
                {
                    Dictionary<string, int> dictionary2 = new Dictionary<string, int>(7);
                    dictionary2.Add("b", 0);
                    dictionary2.Add("d", 1);
                    dictionary2.Add("t", 2);
                    dictionary2.Add("n", 3);
                    dictionary2.Add("i", 4);
                    dictionary2.Add("e", 5);
                    dictionary2.Add("s", 6);
                    LookupTables.LookupTable136 = dictionary2;
                }
                int typeKey;
                if (LookupTables.LookupTable136.TryGetValue(dataType, out typeKey))
                {
                    switch (typeKey)
                    {
                        case 0:
                            if (useBind)
                            {
                                // Only the text '1' counts as true; anything else, including
                                // 'true', is stored as false.
                                cell.Bind((data.ToLower() == "1"));
                            }
                            else
                            {
                                cell.SetBoolean(data.ToLower() == "1");
                            }
                            break;

                        case 1:
                            try
                            {
                                if (useBind)
                                {
                                    cell.Bind(DateTime.Parse(data));
                                }
                                else
                                {
                                    // The direct path replaces every 'T' with a space before
                                    // parsing, while the bound path parses the raw text. A parse
                                    // failure is swallowed and no value is set.
                                    data = data.Replace('T', ' ');
                                    cell.SetDateTime(DateTime.Parse(data));
                                }
                            }
                            catch
                            {
                            }
                            break;

                        case 2:
                            try
                            {
                                if (useBind)
                                {
                                    cell.Bind(SpreadsheetHelpers.ParseTimeOfDay(data));
                                }
                                else
                                {
                                    cell.SetNumber(SpreadsheetHelpers.ParseTimeOfDay(data));
                                }
                            }
                            catch
                            {
                            }
                            break;

                        case 3:
                        case 4:
                        case 5:
                            try
                            {
                                if (useBind)
                                {
                                    cell.Bind(SpreadsheetHelpers.ParseDouble(data));
                                }
                                else
                                {
                                    cell.SetNumber(SpreadsheetHelpers.ParseDouble(data));
                                }
                            }
                            catch
                            {
                            }
                            break;

                        case 6:
                            // A string cell without a value attribute is handled after the
                            // children are read, where an empty string may be stored.
                            if (data != null)
                            {
                                if (useBind)
                                {
                                    cell.Bind(data);
                                }
                                else
                                {
                                    cell.ParseAndSetText(data);
                                }
                            }
                            break;
                    }
                }
            }
        }
        else if (!skipRowStyle)
        {
            // With no value or formula, and only for 'col' cells, explicit styles are written
            // where they differ from what the row or column already implies. The named style index
            // defaults to 15 when the name is absent or unknown.
            int cellStyle = ((styleName != null) && (this.context.IndexTable[styleName] != null)) ? ((int) this.context.IndexTable[styleName]) : 15;
            // styles[i] is -1 for columns left alone and holds the cell style for columns that
            // need an explicit cell.
            int[] styles = new int[span];
            bool changed = false;
            for (int i = 0; i < span; i++)
            {
                styles[i] = -1;
                if (styleName != null)
                {
                    // In a row with style 15, the named style is compared with the column's
                    // segment value; in a styled row, it is compared with the row style.
                    if (rowStyle == 15)
                    {
                        if (this.segments.GetSegmentValue(this.columnIndex + i) != cellStyle)
                        {
                            styles[i] = cellStyle;
                            changed = true;
                        }
                    }
                    else if (rowStyle != cellStyle)
                    {
                        styles[i] = cellStyle;
                        changed = true;
                    }
                }
                else if (rowStyle != 15)
                {
                    // An unstyled cell inside a styled row is written with style 15 explicitly.
                    // Example: rowStyle 20 and no style name give cellStyle 15 on every spanned
                    // column.
                    styles[i] = cellStyle;
                    changed = true;
                }
            }
            if (changed)
            {
                // Styles are written over every spanned row and column, so rowCount 2 and span 3
                // touch up to 6 cells. Only the cell at the first row and column becomes 'cell',
                // so 'cell' stays null when that column needed no style.
                for (int row = 0; row < rowCount; row++)
                {
                    for (int column = 0; column < span; column++)
                    {
                        if (styles[column] == -1)
                        {
                            continue;
                        }
                        Cell styled = this.allocator.GetCellFlagged(this.rowIndex + row, this.columnIndex + column, false);
                        styled.SetState(cellStyle);
                        if ((column == 0) && (row == 0))
                        {
                            cell = styled;
                        }
                    }
                }
            }
        }
        bool merged = false;
        // A merge of mergeRows by mergeColumns anchored at the current cell is reported to the
        // allocator. When the anchor has a style other than -1 or 15 and its record HasAnnotation,
        // that style is copied to every other cell of the area.
        if ((mergeColumns != 1) || (mergeRows != 1))
        {
            merged = true;
            this.allocator.NotifyRange(this.rowIndex, this.columnIndex, mergeRows, mergeColumns);
            if ((cell != null) && (cell.GetState() != -1) && (cell.GetState() != 15) && cell.GetRecord2().HasAnnotation())
            {
                for (int row = 0; row < mergeRows; row++)
                {
                    for (int column = 0; column < mergeColumns; column++)
                    {
                        if ((row + column) != 0)
                        {
                            this.allocator.GetCellFlagged(this.rowIndex + row, this.columnIndex + column, false).SetState(cell.GetState());
                        }
                    }
                }
            }
        }
        // An empty cell element ends here. There is no text-run handling, no empty-string handling
        // and no copying across the span; only the column cursor moves to the span's last column.
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            this.columnIndex += span - 1;
            return;
        }
        // Collects text runs from 'is' and 'v' children; they are applied to the cell only after
        // all children are read.
        ArrayList runs = new ArrayList();
        this.reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (LookupTables.LookupTable137 == null)
            {
                Dictionary<string, int> dictionary3 = new Dictionary<string, int>(7);
                dictionary3.Add("is", 0);
                dictionary3.Add("f3d", 1);
                dictionary3.Add("cols", 2);
                dictionary3.Add("rows", 3);
                dictionary3.Add("mergecell", 4);
                dictionary3.Add("v", 5);
                dictionary3.Add("f", 6);
                LookupTables.LookupTable137 = dictionary3;
            }
            int element;
            if (!LookupTables.LookupTable137.TryGetValue(name, out element))
            {
                this.reader.Skip();
                continue;
            }
            switch (element)
            {
                case 0:
                    // 'is' runs use the merge size for any hyperlink range, whereas 'v' below uses
                    // the row count and the span.
                    this.ReadTextRuns(runs, null, cell, mergeRows, mergeColumns);
                    break;

                case 1:
                    this.sheetReader.ReadSheetElement(this.sheet, "f3d", this.rowIndex, this.columnIndex, this.reader);
                    break;

                case 2:
                    this.sheetReader.ReadSheetElement(this.sheet, "cols", this.rowIndex, this.columnIndex, this.reader);
                    break;

                case 3:
                    this.sheetReader.ReadSheetElement(this.sheet, "rows", this.rowIndex, this.columnIndex, this.reader);
                    break;

                case 4:
                    this.sheetReader.ReadSheetElement(this.sheet, null, this.rowIndex, this.columnIndex, this.reader);
                    break;

                case 5:
                    // A 'v' child is read as text only for untyped or string cells. For other
                    // types the value came from the attributes, so the child is skipped.
                    if ((dataType == null) || (dataType == "s"))
                    {
                        this.ReadRichText(cell, runs, rowCount, span);
                    }
                    else
                    {
                        this.reader.Skip();
                    }
                    break;

                case 6:
                {
                    // An 'f' child adds an entry for this cell position to the sheet's row list,
                    // and FormulaReader fills that entry's body from the element.
                    int index = this.sheet.Rows().AppendCell(this.rowIndex, this.columnIndex);
                    this.formulaReader.ReadSheet(this.sheet.Rows().EntryAt(index).Body, this.reader);
                    break;
                }
                default:
                    this.reader.Skip();
                    break;
            }
        }
        if (runs.Count != 0)
        {
            // Runs can exist without a cell, for example a 'c' element with no type or formula, so
            // a cell is created at the current position first.
            if (cell == null)
            {
                cell = this.allocator.GetCellFlagged(this.rowIndex, this.columnIndex, false);
            }
            this.ApplyTextRuns(cell, runs);
        }
        else if ((dataType == "s") && (data == null))
        {
            // A string cell with no value attribute and no runs gets an empty string. Record cells
            // get it through ApplyValue; other cells get it through ParseAndSetText when
            // IsEmptyString reports true.
            if (cell.IsRecord())
            {
                cell.ApplyValue((object) "", (byte) 0);
            }
            else if (cell.IsEmptyString())
            {
                cell.ParseAndSetText("");
            }
        }
        // Unmerged cells spanning several columns copy the finished cell into the rest of the
        // current row only; the extra rows of a multi-row span are not filled here.
        if ((cell != null) && (span > 1) && !merged)
        {
            Cell source = cell;
            for (int column = 1; column < span; column++)
            {
                cell = this.allocator.Cells().GetOrCreateCell(this.rowIndex, this.columnIndex + column, false, false, false);
                cell.Assign(source);
            }
        }
        // Example: after the pre-increment columnIndex is 2; with span 3 it ends at 4, so the next
        // cell lands in column 5.
        this.columnIndex += span - 1;
    }

    /// <summary>
    /// Turns stored formula text into '='-prefixed formula text. A 'formula' prefix returns the
    /// rest unchanged, and 'fx:==' or 'fx=' prefixes are dropped. Semicolons outside double quotes
    /// become commas, quoted strings are copied verbatim, and each bracketed reference becomes
    /// sheet!cell form. Example: '=SUM([.A1:.B2];1)' gives '=SUM(A1:B2,1)'.
    /// </summary>
    internal static string ExpandSheetReference(string formula, string sheetName)
    {
        if (formula.StartsWith("formula"))
        {
            return formula.Substring("formula".Length);
        }
        StringBuilder builder = new StringBuilder();
        int index = 0;
        if (formula.StartsWith("fx:=="))
        {
            index = 5;
        }
        else if (formula.StartsWith("fx="))
        {
            index = 3;
        }
        // A prefix with nothing after it returns null.
        if (formula.Length <= index)
        {
            return null;
        }
        // Example: for 'fx:==A1' the index stops at 'A', so an '=' is added, giving '=A1'.
        if (formula[index] != '=')
        {
            builder.Append('=');
        }
        for (; index < formula.Length; index++)
        {
            char ch = formula[index];
            // A double-quoted string is copied up to and including its closing quote, so
            // semicolons and brackets inside it are left as they are. An unclosed quote copies the
            // rest of the formula.
            if (ch == '"')
            {
                builder.Append(ch);
                index++;
                while (index < formula.Length)
                {
                    ch = formula[index];
                    builder.Append(ch);
                    if (ch == '"')
                    {
                        break;
                    }
                    index++;
                }
            }
            else if (ch == ';')
            {
                builder.Append(',');
            }
            else if (ch != '[')
            {
                builder.Append(ch);
            }
            else
            {
                // The closing bracket is searched for with quotes respected, so a ']' inside a
                // quoted sheet name does not end the reference. With no closing bracket, the '['
                // is kept as text.
                int end = FindUnquoted(']', formula, index + 1);
                if (end == -1)
                {
                    builder.Append(ch);
                }
                else
                {
                    string reference = formula.Substring(index + 1, end - (index + 1));
                    // A reference containing '!R' is reduced to the single letter R.
                    if (reference.IndexOf("!R") != -1)
                    {
                        builder.Append("R");
                    }
                    else
                    {
                        // An unquoted colon makes a range, so '.A1:.B2' becomes 'A1:B2'; otherwise
                        // the text is handled as a single reference.
                        int colon = FindUnquoted(':', reference, 0);
                        if (colon != -1)
                        {
                            AppendRange(builder, sheetName, reference.Substring(0, colon), reference.Substring(colon + 1));
                        }
                        else
                        {
                            AppendReference(builder, reference);
                        }
                    }
                    // Setting index to the ']' lets the loop's increment continue right after the
                    // reference.
                    index = end;
                }
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Splits at the first unquoted separator into at most two parts. With no separator the whole
    /// text is the single part, and a leading separator yields an empty first part, so '.A1' gives
    /// '' and 'A1'.
    /// </summary>
    private static string[] SplitUnquoted(char separator, string text)
    {
        int num = FindUnquoted(separator, text, 0);
        if (num == -1)
        {
            return new string[] { text };
        }
        if (num == 0)
        {
            return new string[] { "", text.Substring(1) };
        }
        return new string[] { text.Substring(0, num), text.Substring(num + 1) };
    }

    /// <summary>
    /// Returns the index of the first separator at or after start that lies outside double- or
    /// single-quoted spans, or -1 when there is none. An unclosed quote runs to the end, so it also
    /// gives -1. Example: searching "'a.b'.C1" for '.' skips the quoted 'a.b' and returns 5.
    /// </summary>
    private static int FindUnquoted(char separator, string text, int start)
    {
        while (start < text.Length)
        {
            char ch = text[start];
            if (ch == '"')
            {
                start++;
                while ((start < text.Length) && (text[start] != '"'))
                {
                    start++;
                }
            }
            else if (ch == '\'')
            {
                start++;
                while ((start < text.Length) && (text[start] != '\''))
                {
                    start++;
                }
            }
            else if (ch == separator)
            {
                return start;
            }
            start++;
        }
        return -1;
    }

    /// <summary>
    /// Writes 'sheet!first:second' for a range whose ends may each carry a sheet before a '.'. A
    /// leading '$' and surrounding single quotes are removed from each sheet, and the sheet part is
    /// quoted when IsValidNamedRange returns true for either sheet. Two different sheets give
    /// 'S1:S2'; only a second sheet different from sheetName gives 'sheetName:S2'; no sheet gives
    /// just the cells. Example, with the check false: 'Sheet1.A1:Sheet2.B2' yields
    /// 'Sheet1:Sheet2!A1:B2'.
    /// </summary>
    private static void AppendRange(StringBuilder builder, string sheetName, string first, string second)
    {
        string[] parts = SplitUnquoted('.', first);
        string firstSheet = ((parts.Length == 1) || (parts[0] == "")) ? null : parts[0];
        bool quote = false;
        if (firstSheet != null)
        {
            if (firstSheet[0] == '$')
            {
                firstSheet = firstSheet.Substring(1);
            }
            if (firstSheet[0] == '\'')
            {
                // Quote stripping drops the first and last characters, so it expects the closing
                // quote to be the final character.
                firstSheet = firstSheet.Substring(1, firstSheet.Length - 2);
            }
            quote = SpreadsheetUtilities.IsValidNamedRange(firstSheet);
        }
        string firstCell = (parts.Length == 1) ? first : parts[1];
        // The second end is split on every '.', not only unquoted ones, and only the first two
        // pieces are used.
        parts = second.Split(new char[] { '.' });
        string secondSheet = ((parts.Length == 1) || (parts[0] == "")) ? null : parts[0];
        if (secondSheet != null)
        {
            if (secondSheet[0] == '$')
            {
                secondSheet = secondSheet.Substring(1);
            }
            if (secondSheet[0] == '\'')
            {
                secondSheet = secondSheet.Substring(1, secondSheet.Length - 2);
            }
            if (!quote)
            {
                quote = SpreadsheetUtilities.IsValidNamedRange(secondSheet);
            }
        }
        string secondCell = (parts.Length == 1) ? second : parts[1];
        if ((firstSheet != null) || (secondSheet != null))
        {
            if (quote)
            {
                builder.Append('\'');
            }
            if (firstSheet != null)
            {
                if ((secondSheet != null) && (firstSheet != secondSheet))
                {
                    builder.Append(firstSheet);
                    builder.Append(':');
                    builder.Append(secondSheet);
                }
                else
                {
                    builder.Append(firstSheet);
                }
            }
            else if (secondSheet != sheetName)
            {
                builder.Append(sheetName);
                builder.Append(':');
                builder.Append(secondSheet);
            }
            else
            {
                builder.Append(secondSheet);
            }
            if (quote)
            {
                builder.Append('\'');
            }
            builder.Append('!');
        }
        builder.Append(firstCell);
        builder.Append(':');
        builder.Append(secondCell);
    }

    /// <summary>
    /// Writes a single reference as sheet!cell. Without an unquoted '.' the text is copied as is,
    /// and a leading '.' is dropped, so '.A1' gives 'A1'. A sheet fully wrapped in quotes is kept
    /// unchanged. A quoted prefix followed by more text is rewritten with brackets, so
    /// "'Book1'#$Data.A1" gives "'[Book1]Data'!A1". Other sheets are quoted when IsValidNamedRange
    /// returns true.
    /// </summary>
    private static void AppendReference(StringBuilder builder, string reference)
    {
        if (reference.IndexOf("!R") != -1)
        {
            builder.Append("R");
            return;
        }
        int num = FindUnquoted('.', reference, 0);
        if (num == -1)
        {
            builder.Append(reference);
            return;
        }
        if (num == 0)
        {
            builder.Append(reference.Substring(1));
            return;
        }
        string[] parts = new string[] { reference.Substring(0, num), reference.Substring(num + 1) };
        if (parts[0][0] == '$')
        {
            parts[0] = parts[0].Substring(1);
        }
        if (parts[0][0] == '\'')
        {
            if (parts[0][parts[0].Length - 1] == '\'')
            {
                builder.Append(parts[0]);
            }
            else
            {
                num = parts[0].LastIndexOf('\'');
                builder.Append('\'');
                builder.Append('[');
                builder.Append(parts[0].Substring(1, num - 1));
                builder.Append(']');
                // After the last quote one character is skipped, plus a following '$' if there is
                // one, so "'B'$S" and "'B'#$S" both leave S.
                if (parts[0][num + 1] != '$')
                {
                    builder.Append(parts[0].Substring(num + 3));
                }
                else
                {
                    builder.Append(parts[0].Substring(num + 2));
                }
                builder.Append('\'');
            }
        }
        else if (!SpreadsheetUtilities.IsValidNamedRange(parts[0]))
        {
            builder.Append(parts[0]);
        }
        else
        {
            builder.Append('\'');
            builder.Append(parts[0]);
            builder.Append('\'');
        }
        builder.Append('!');
        builder.Append(parts[1]);
    }

    /// <summary>
    /// Stores the collected runs on the cell. A single run becomes plain text, or a bound value on
    /// record cells. Several runs are joined, and each gets a CellReference over its offset and
    /// length carrying the run's font, or the cell record's rules when it has none. Example: runs
    /// 'ab' and 'c' give 'abc' with spans (0, 2) and (2, 1).
    /// </summary>
    private void ApplyTextRuns(Cell cell, ArrayList runs)
    {
        if (runs.Count == 1)
        {
            if (!cell.IsRecord())
            {
                cell.ParseAndSetText(((EntryHolder) runs[0]).Label);
                return;
            }
            cell.Bind((object) ((EntryHolder) runs[0]).Label);
            return;
        }
        StringBuilder s = new StringBuilder();
        ArrayList items = new ArrayList();
        for (int num = 0; num < runs.Count; num++)
        {
            EntryHolder run = (EntryHolder) runs[num];
            CellReference item = new CellReference(s.Length, run.Label.Length, this.context.Owner.adbc(), false);
            items.Add(item);
            s.Append(run.Label);
            if (run.Details != null)
            {
                item.Target().CopyFrom(run.Details);
            }
            else
            {
                item.Target().CopyFrom(cell.GetRecord2().Rules());
            }
        }
        cell.SetFormula(s.ToString(), items);
    }

    /// <summary>
    /// Reads a 'v' value element into runs. Text nodes become runs and whitespace nodes a single
    /// space; nested 'r' elements go through ReadTextRuns, and 't' elements set the cell text
    /// directly through ReadCellValue. rows and columns size any hyperlink range.
    /// </summary>
    internal void ReadRichText(Cell cell, ArrayList runs, int rows, int columns)
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        // When runs already hold text, the last run gets a trailing space so it stays separated
        // from this element's text.
        if (runs.Count != 0)
        {
            EntryHolder last = (EntryHolder) runs[runs.Count - 1];
            last.Label = last.Label + " ";
            // The changed entry is written back to its slot in the list.
            runs[runs.Count - 1] = last;
        }
        this.reader.Read();
        while (this.reader.NodeType != XmlNodeType.EndElement)
        {
            if (this.reader.NodeType == XmlNodeType.Whitespace)
            {
                EntryHolder space = new EntryHolder();
                space.Label = " ";
                runs.Add(space);
                this.reader.Skip();
                continue;
            }
            this.reader.MoveToContent();
            if (this.reader.NodeType == XmlNodeType.Element)
            {
                string str = this.reader.LocalName.ToLower();
                if (str == "r")
                {
                    this.ReadTextRuns(runs, null, cell, rows, columns);
                }
                else if (str == "t")
                {
                    this.ReadCellValue(cell, null, rows, columns);
                }
                else
                {
                    this.reader.Skip();
                }
            }
            else
            {
                if (this.reader.NodeType == XmlNodeType.Text)
                {
                    EntryHolder text = new EntryHolder();
                    text.Label = this.reader.Value;
                    runs.Add(text);
                }
                this.reader.Skip();
            }
        }
        // Consumes the closing tag, leaving the reader on the node after the value element.
        this.reader.ReadEndElement();
    }

    /// <summary>
    /// Reads one run element; an 'rpr' attribute, matched case-sensitively, picks the run's font
    /// from FillTable. The same entry is added for each text or whitespace child, with the label
    /// set at that point. Nested runs recurse, and 't' children go through ReadCellValue with this
    /// run's font. An empty run adds nothing.
    /// </summary>
    internal void ReadTextRuns(ArrayList runs, FontInfo2 font, Cell cell, int rows, int columns)
    {
        EntryHolder local = new EntryHolder();
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                if (this.reader.LocalName == "rpr")
                {
                    local.Details = (FontInfo2) this.context.FillTable[this.reader.Value];
                }
            }
            this.reader.MoveToElement();
        }
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (this.reader.NodeType != XmlNodeType.EndElement)
        {
            if (this.reader.NodeType == XmlNodeType.Whitespace)
            {
                local.Label = " ";
                runs.Add(local);
                this.reader.Skip();
                continue;
            }
            this.reader.MoveToContent();
            if (this.reader.NodeType == XmlNodeType.Element)
            {
                string str = this.reader.LocalName.ToLower();
                if (str == "r")
                {
                    this.ReadTextRuns(runs, local.Details, cell, rows, columns);
                }
                else if (str == "t")
                {
                    this.ReadCellValue(cell, local.Details, rows, columns);
                }
                else
                {
                    this.reader.Skip();
                }
            }
            else
            {
                if (this.reader.NodeType == XmlNodeType.Text)
                {
                    local.Label = this.reader.Value;
                    runs.Add(local);
                }
                this.reader.Skip();
            }
        }
        this.reader.ReadEndElement();
    }

    /// <summary>
    /// Reads a text element's content into the cell and registers a hyperlink when a non-empty
    /// 'link' attribute is present. Links starting with '#' are rewritten: '#Sheet2.A1' becomes
    /// 'Sheet2!A1', and a bare name found by FindByName gets '!' plus its Filter() appended. Other
    /// links are stored unchanged.
    /// </summary>
    internal void ReadCellValue(Cell cell, FontInfo2 font, int rows, int columns)
    {
        string link = null;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                if (this.reader.LocalName == "link")
                {
                    link = this.reader.Value;
                }
            }
            this.reader.MoveToElement();
        }
        // ReadElementString returns the text and moves the reader past the end tag, so callers
        // continue with the next sibling.
        string text = this.reader.ReadElementString();
        if ((link != null) && (link != ""))
        {
            RangeCollection ranges = this.segments.Layout.Workbook();
            if (link[0] == '#')
            {
                link = link.Substring(1);
                if (link.IndexOf('.') != -1)
                {
                    link = link.Replace('.', '!');
                }
                else if (this.context.Owner.adbc().FindByName(link) != null)
                {
                    link = link + "!" + this.context.Owner.adbc().FindByName(link).Filter();
                }
            }
            // The range spans rows by columns from the current cell, and the element's text
            // becomes its display text.
            int rangeIndex = ranges.AddOrFindRange(this.rowIndex, this.columnIndex, rows, columns, link);
            ranges.aqyr(rangeIndex).AssignDisplayText(text);
        }
        cell.ParseAndSetText(text);
        // A run font is copied into a new range format, which is then passed to CompareKey on the
        // cell.
        if (font != null)
        {
            CellFormat7 format = cell.CreateCellRange();
            format.Rules().CopyFrom(font);
            cell.CompareKey(format);
        }
    }
}
