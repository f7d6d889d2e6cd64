internal partial class SheetReader3
{
    private System.Xml.XmlTextReader reader;
    private WorkbookContext2 context;
    private Worksheet2 sheet;
    private SegmentTable table;
    private int headerRowStart;
    private int headerRowEnd;
    private int headerColumnStart;
    private int headerColumnEnd;
    private int currentRow;
    private int currentColumn;
    private System.Collections.Hashtable rowStyleCounts;
    private System.Collections.Hashtable columnStyleCounts;
    private int defaultColumnCount;
    private int defaultRowCount;
    private int lastColumn;
    private int maxColumn = 255;

    internal SheetReader3(WorkbookContext2 context)
    {
        this.context = context;
    }

    /// <summary>
    /// Called only from ReadSheet, so the position, header bounds and per-style counts start over
    /// for each sheet that is read.
    /// </summary>
    private void ResetState()
    {
        // A value of -1 means no row or column has been consumed yet, so the first element read
        // gets index 0.
        this.currentRow = this.currentColumn = -1;
        // A header bound of -1 means no header rows or columns were seen, and ApplySheetSettings
        // then sets no print titles.
        this.headerRowStart = this.headerRowEnd = -1;
        this.headerColumnStart = this.headerColumnEnd = -1;
        // Both tables map a style name to the number of columns or rows using it. Only styles
        // whose size differs from the default are counted here.
        this.columnStyleCounts = new System.Collections.Hashtable();
        this.rowStyleCounts = new System.Collections.Hashtable();
    }

    /// <summary>
    /// Runs once, after every child of the sheet has been read, because it needs the final header
    /// bounds, the style counts and the last row index.
    /// </summary>
    private void ApplySheetSettings()
    {
        if (this.sheet == null)
        {
            return;
        }
        if (this.headerRowEnd != -1)
        {
            // The zero-based header rows become a one-based range. For example, headerRowStart 0
            // and headerRowEnd 1 give "1:2".
            this.sheet.ActiveCell().PrintTitleRows("" + (this.headerRowStart + 1) + ":" + (this.headerRowEnd + 1));
        }
        if (this.headerColumnEnd != -1)
        {
            this.sheet.ActiveCell().PrintTitleColumns("" + FormatDetector.ColumnNumberToLetters(this.headerColumnStart) + "" + FormatDetector.ColumnNumberToLetters(this.headerColumnEnd));
        }
        // A non-default column style replaces the 64.8 width only if its column count exceeds this
        // threshold.
        int threshold = this.defaultRowCount + 255 - this.lastColumn;
        double columnWidth = 64.8;
        System.Collections.IEnumerator enumerator = this.columnStyleCounts.Keys.GetEnumerator();
        while (enumerator.MoveNext())
        {
            string styleName = (string) enumerator.Current;
            int count = (int) this.columnStyleCounts[styleName];
            if (count > threshold)
            {
                // The winning style's width is read from the border table entry's NumericValue,
                // and a missing entry leaves the width unchanged.
                CellRecord2 style = (CellRecord2) this.context.BorderTable[styleName];
                if (style != null)
                {
                    columnWidth = style.NumericValue;
                }
            }
        }
        this.table.Extent = columnWidth;
        // The scale ratio is the chosen width over 72. The default 64.8 gives 0.9.
        this.table.Layout.Context().SetScaleRatio(columnWidth / 72.0);
        // The chosen width is handed to every segment, with currentRow as the last row index read.
        this.table.ApplyToSegments(this.currentRow);
        double rowHeight = 13.68;
        // Here the threshold starts at the default-row count and rises to each winner's count. A
        // row style therefore wins only when more rows use it than use the default height or any
        // style checked before it.
        threshold = this.defaultRowCount;
        System.Collections.IEnumerator enumerator2 = this.rowStyleCounts.Keys.GetEnumerator();
        while (enumerator2.MoveNext())
        {
            string styleName = (string) enumerator2.Current;
            int count = (int) this.rowStyleCounts[styleName];
            if (count > threshold)
            {
                ColumnSettings settings = (ColumnSettings) this.context.avwe[styleName];
                if (settings != null)
                {
                    rowHeight = settings.Width();
                    threshold = count;
                }
            }
        }
        // The height is stored in twentieths of a point, rounded. For example, 13.68 × 20 = 273.6,
        // plus 0.5, truncates to 274.
        this.table.Layout.Context().RowHeight = (ushort) ((rowHeight * 20.0) + 0.5);
    }

    private void SetPrintArea(string range)
    {
        // Removes the sheet-name prefix from each reference and turns space separators into
        // commas. For example, "S!A1:B2 S!D1:E2" for sheet S becomes "A1:B2,D1:E2".
        range = range.Replace(this.sheet.SheetName() + "!", "");
        range = range.Replace(' ', ',');
        range = range.Replace("$", "$");
        this.sheet.ActiveCell().PrintArea = range;
    }

    /// <summary>
    /// Expects the reader on the sheet's start element. It picks the target sheet from the name
    /// attribute, or through the index returned by rgv when no name is given. It then creates and
    /// registers the SegmentTable, dispatches each child element, and finishes with
    /// ApplySheetSettings.
    /// </summary>
    internal void ReadSheet(System.Xml.XmlTextReader reader)
    {
        this.reader = reader;
        this.ResetState();
        string styleName = null;
        string printRange = null;
        if (reader.HasAttributes)
        {
            string tableName = null;
            while (reader.MoveToNextAttribute())
            {
                // Attribute and element names are lower-cased before matching throughout this
                // class, so the matching ignores case.
                string attributeName = reader.LocalName.ToLower();
                if (attributeName == "name")
                {
                    tableName = reader.Value;
                }
                else if (attributeName == "style-name")
                {
                    styleName = reader.Value;
                }
                else if (attributeName == "page-area")
                {
                    printRange = reader.Value;
                }
            }
            if (tableName == null)
            {
                int index = this.context.Owner.adbc().rgv();
                this.sheet = this.context.Owner.adbc().rgm(index);
            }
            else
            {
                int index = this.context.Owner.adbc().rgm(tableName);
                this.sheet = this.context.Owner.adbc().rgm(index);
            }
            // Returns from the last attribute to the element, so that IsEmptyElement and Read
            // below act on the element itself.
            reader.MoveToElement();
        }
        // The table is created after the sheet is chosen and is added to the context's sheet list
        // before any children are read.
        this.table = new SegmentTable(this.context, this.sheet);
        this.context.SheetList.Add(this.table);
        DefinedNameInfo info = (DefinedNameInfo) this.context.avwn[styleName];
        if (!info.IsEnabled)
        {
            this.sheet.jvd(false, false);
        }
        if (info.Description != null)
        {
            RecordWriter2 writer = (RecordWriter2) this.context.RelationTable[info.Description];
            if (writer != null)
            {
                writer.WriteContents(this.sheet.ActiveCell(), this.context);
            }
        }
        if (printRange != null)
        {
            this.SetPrintArea(printRange);
        }
        // An empty sheet element has no children: Skip moves past it and the method returns before
        // ApplySheetSettings runs.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Read moves onto the first child. The loop relies on ValidateXmlReader to decide when the
        // children end.
        reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(reader))
        {
            switch (reader.LocalName.ToLower())
            {
                case "millimeter":
                    this.ReadColumn();
                    break;

                case "centimeter":
                    this.ReadRow();
                    break;

                case "point":
                    this.ReadHeaderRows();
                    break;

                case "inch":
                    this.ReadHeaderColumns();
                    break;

                case "pica":
                    this.ReadColumnGroup();
                    break;

                case "cicero":
                    this.ReadRowGroup();
                    break;

                // Any unrecognised child is skipped as a whole, which keeps the loop at sibling
                // level.
                default:
                    reader.Skip();
                    break;
            }
        }
        this.ApplySheetSettings();
    }

    /// <summary>
    /// Records the header column range. The start is set only the first time, to the next column
    /// index, so nested or repeated header groups keep the earliest start. The end is the last
    /// column read inside. For example, with two columns already read and a header holding one
    /// column repeated three times, the start is 2 and the end is 4.
    /// </summary>
    private void ReadHeaderColumns()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        // Because the start is never reset, a second header group later in the same sheet extends
        // the range from the first group's start.
        if (this.headerColumnStart == -1)
        {
            this.headerColumnStart = this.currentColumn + 1;
        }
        this.reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name == "table-column")
            {
                this.ReadColumn();
            }
            else if (name == "column")
            {
                this.ReadHeaderColumns();
            }
            else if (name == "table-column-group")
            {
                this.ReadColumnGroup();
            }
            else
            {
                this.reader.Skip();
            }
        }
        this.headerColumnEnd = this.currentColumn;
    }

    /// <summary>
    /// Walks the same kinds of children as ReadHeaderColumns and recurses for nested groups, but
    /// records no header bounds. Its columns still advance currentColumn.
    /// </summary>
    private void ReadColumnGroup()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name == "table-column")
            {
                this.ReadColumn();
            }
            else if (name == "column")
            {
                this.ReadHeaderColumns();
            }
            else if (name == "table-column-group")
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
    /// Converts points to pixels with DefaultRowHeight / 72, truncating the result. Wide values
    /// subtract a rounded padding of charWidth × padding / 256 and divide by charWidth, rounded to
    /// two decimals. Narrow values are a plain fraction of charWidth + gap. For example, pixels 70,
    /// charWidth 7, padding 256 and gap 5 give a padding of 7, then (63 × 100 / 7 + 0.5) truncated
    /// to 900, which is 9.0.
    /// </summary>
    private double ConvertWidth(double points)
    {
        int pixels = (int) ((points * this.context.DefaultRowHeight) / 72.0);
        WorkbookContext workbook = this.context.Owner.adbc();
        int charWidth = workbook.rif();
        int padding = workbook.rie();
        int gap = workbook.rig();
        if (pixels >= charWidth + gap)
        {
            return (int) (((pixels - (int) ((charWidth * padding / 256.0) + 0.5)) * 100.0 / charWidth) + 0.5) / 100.0;
        }
        return 1.0 * pixels / (charWidth + gap);
    }

    /// <summary>
    /// Reads one column definition: its style, its repeat count and its default cell style. The
    /// repeat count is added to the default or per-style column counts, and a segment describing
    /// the columns is appended to the table.
    /// </summary>
    private void ReadColumn()
    {
        string styleName = null;
        int repeat = 1;
        string cellStyleName = null;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                if (name == "style-name")
                {
                    styleName = this.reader.Value;
                }
                else if (name == "number-columns-repeated")
                {
                    // int.Parse throws on a value that is not an integer, which aborts reading the
                    // sheet.
                    repeat = int.Parse(this.reader.Value);
                }
                else if (name == "default-cell-style-name")
                {
                    cellStyleName = this.reader.Value;
                }
            }
        }
        // Skip moves past the column element, so any children of a column are ignored.
        this.reader.Skip();
        if (styleName != null)
        {
            CellRecord2 style = (CellRecord2) this.context.BorderTable[styleName];
            // A style that is missing from the border table, or whose width matches 64.8 within
            // 0.0001, counts as a default column.
            if ((style == null) || (System.Math.Abs(style.NumericValue - 64.8) < 0.0001))
            {
                this.defaultColumnCount += repeat;
            }
            else if (this.columnStyleCounts[styleName] != null)
            {
                int count = (int) this.columnStyleCounts[styleName];
                this.columnStyleCounts[styleName] = count + repeat;
            }
            else
            {
                this.columnStyleCounts.Add(styleName, repeat);
            }
        }
        else
        {
            this.defaultColumnCount += repeat;
        }
        RangeNameLookup segment = new RangeNameLookup();
        if (cellStyleName != null)
        {
            segment.label = cellStyleName;
            object formatIndex = this.context.IndexTable[cellStyleName];
            if (formatIndex != null)
            {
                CellFormat7 format = this.context.Owner.adbc().rhv().yqz((int) formatIndex);
                // A format with non-empty Text has its position computed by yqz from the format
                // and index. Otherwise the stored index is used directly.
                if ((format.Text() != null) && (format.Text() != ""))
                {
                    segment.position = this.context.Owner.adbc().rhv().yqz(format, (int) formatIndex);
                }
                else
                {
                    segment.position = (int) formatIndex;
                }
            }
        }
        else
        {
            segment.label = this.context.Label;
            // Columns without a default cell style take the context's Label and the fixed position
            // 15.
            segment.position = 15;
        }
        // The segment records its first column and its width. For example, currentColumn 4 and
        // repeat 3 give count 5 and ordinal 3, covering columns 5 to 7, and currentColumn becomes
        // 7.
        segment.count = this.currentColumn + 1;
        segment.ordinal = repeat;
        this.currentColumn += repeat;
        this.table.Segments.Add(segment);
    }

    /// <summary>
    /// The row counterpart of ReadHeaderColumns. The start is set once, to the next row index, and
    /// the end to the last row read inside the element.
    /// </summary>
    private void ReadHeaderRows()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        if (this.headerRowStart == -1)
        {
            this.headerRowStart = this.currentRow + 1;
        }
        this.reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name == "table-row")
            {
                this.ReadRow();
            }
            else if (name == "")
            {
                this.ReadHeaderRows();
            }
            else if (name == "table-row-group")
            {
                this.ReadRowGroup();
            }
            else
            {
                this.reader.Skip();
            }
        }
        this.headerRowEnd = this.currentRow;
    }

    /// <summary>
    /// The row counterpart of ReadColumnGroup. It recurses for nested groups and records no header
    /// bounds.
    /// </summary>
    private void ReadRowGroup()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name == "table-row")
            {
                this.ReadRow();
            }
            else if (name == "")
            {
                this.ReadHeaderRows();
            }
            else if (name == "table-row-group")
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
    /// ReadRowAttributes counts the row's height style and returns its repeat count before the
    /// element is inspected.
    /// </summary>
    private void ReadRow()
    {
        int repeat = this.ReadRowAttributes();
        // An empty row has no cells. Each existing segment adds the repeat count under the
        // context's Label, as if every column held default cells.
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            string label = this.context.Label;
            for (int i = 0; i < this.table.Segments.Count; i++)
            {
                RangeNameLookup segment = (RangeNameLookup) this.table.Segments[i];
                System.Collections.Hashtable counts = segment.nameIndex;
                if (counts[label] == null)
                {
                    counts.Add(label, repeat);
                }
                else
                {
                    int count = (int) counts[label];
                    counts[label] = count + repeat;
                }
            }
            this.currentRow += repeat;
            return;
        }
        // Cells are numbered from the first column again for each row that has content.
        this.currentColumn = -1;
        System.Collections.Hashtable cellStyles = new System.Collections.Hashtable();
        this.reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if ((name == "table-cell") || (name == "covered-table-cell"))
            {
                this.ReadCell(cellStyles, repeat);
            }
            else
            {
                this.reader.Skip();
            }
        }
        // Once any row extends past column 255, the limit becomes 1023 for the rest of the sheet.
        if (this.currentColumn > this.maxColumn)
        {
            this.maxColumn = 1023;
        }
        if (cellStyles.Count != 0)
        {
            string bestStyle = null;
            int bestCount = 0;
            bool reachesEnd = false;
            // Columns after the last written cell, up to maxColumn, are counted under the key
            // "15". For example, currentColumn 9 with maxColumn 255 adds 246.
            if (this.currentColumn < this.maxColumn)
            {
                if (cellStyles["15"] == null)
                {
                    cellStyles.Add("15", this.maxColumn - this.currentColumn);
                }
                else
                {
                    int remaining = (int) cellStyles["15"];
                    remaining += this.maxColumn - this.currentColumn;
                    cellStyles["15"] = remaining;
                }
            }
            // Picks the style with the highest cell count. On a tie, the key the Hashtable
            // enumerates first is kept.
            System.Collections.IEnumerator enumerator = cellStyles.Keys.GetEnumerator();
            while (enumerator.MoveNext())
            {
                string style = (string) enumerator.Current;
                int count = (int) cellStyles[style];
                if (style.ToLower() == "")
                {
                    if (this.currentColumn < this.lastColumn)
                    {
                        count += this.lastColumn - this.currentColumn + 1;
                    }
                    reachesEnd = true;
                }
                if (count > bestCount)
                {
                    bestCount = count;
                    bestStyle = style;
                }
            }
            // The winner is kept only if its count exceeds maxColumn - currentColumn + 1. For
            // example, with currentColumn 9 and maxColumn 255, it needs more than 247 cells.
            if (!reachesEnd && (this.currentColumn <= this.maxColumn) && (bestCount <= this.maxColumn - this.currentColumn + 1))
            {
                bestStyle = null;
            }
            if ((bestStyle != null) && (bestStyle.ToLower() != ""))
            {
                // The block starts at the row being read and holds the repeat count as LastIndex,
                // so it covers every repeated copy of the row.
                IndexedName block = new IndexedName();
                block.FirstIndex = this.currentRow + 1;
                block.LastIndex = repeat;
                block.Title = bestStyle;
                this.table.Blocks.Add(block);
            }
        }
        // Both the empty and non-empty paths advance currentRow by the repeat count.
        this.currentRow += repeat;
    }

    private int ReadRowAttributes()
    {
        // On the first row, currentColumn still holds the last column set by the column
        // definitions, and this is kept as lastColumn.
        if (this.currentRow == -1)
        {
            this.lastColumn = this.currentColumn;
        }
        string styleName = null;
        int repeat = 1;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                if (name == "style-name")
                {
                    styleName = this.reader.Value;
                }
                else if (name == "number-rows-repeated")
                {
                    // As with columns, a non-integer repeat value makes int.Parse throw.
                    repeat = int.Parse(this.reader.Value);
                }
            }
            this.reader.MoveToElement();
        }
        if (styleName != null)
        {
            ColumnSettings settings = (ColumnSettings) this.context.avwe[styleName];
            // A row style that is missing from avwe, or whose Width() matches 13.68 within 0.0001,
            // counts toward the default rows.
            if ((settings == null) || (System.Math.Abs(settings.Width() - 13.68) < 0.0001))
            {
                this.defaultRowCount += repeat;
            }
            else if (this.rowStyleCounts[styleName] != null)
            {
                int count = (int) this.rowStyleCounts[styleName];
                this.rowStyleCounts[styleName] = count + repeat;
            }
            else
            {
                this.rowStyleCounts.Add(styleName, repeat);
            }
        }
        else
        {
            this.defaultRowCount += repeat;
        }
        return repeat;
    }

    /// <summary>
    /// Reads one cell, counting its style into the row's table by its column repeat count. It then
    /// adds rowRepeat to the per-style counts of each segment covering the cell's columns.
    /// </summary>
    private void ReadCell(System.Collections.Hashtable cellStyles, int rowRepeat)
    {
        int repeat = 1;
        string styleName = null;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                if (name == "number-columns-repeated")
                {
                    repeat = int.Parse(this.reader.Value);
                }
                else if (name == "style-name")
                {
                    styleName = this.reader.Value;
                }
            }
            this.reader.MoveToElement();
        }
        // Cell content is skipped entirely, since only the attributes are used.
        this.reader.Skip();
        string key = styleName;
        if ((styleName == null) || (string.Compare(styleName, "", true) == 0))
        {
            // Cells with no style name are counted under the key "TotalsRow" in the row's style
            // table.
            key = "TotalsRow";
        }
        if (cellStyles[key] == null)
        {
            cellStyles.Add(key, repeat);
        }
        else
        {
            int count = (int) cellStyles[key];
            cellStyles[key] = count + repeat;
        }
        for (int offset = 0; offset < repeat; offset++)
        {
            int column = this.currentColumn + offset + 1;
            string segmentStyle = styleName;
            // An unstyled cell inherits its column segment's label, or the context's Label when no
            // segment or label is found.
            if (styleName == null)
            {
                RangeNameLookup existing = this.table.FindSegment(column);
                if ((existing == null) || (existing.label == null))
                {
                    segmentStyle = this.context.Label;
                }
                else
                {
                    segmentStyle = existing.label;
                }
            }
            // SplitSegment returns the segment starting at this column, given the columns still
            // left in the run. Its ordinal tells how many columns it covers.
            RangeNameLookup segment = this.table.SplitSegment(column, repeat - offset);
            System.Collections.Hashtable counts = segment.nameIndex;
            if (counts[segmentStyle] == null)
            {
                // Each covered cell counts once per repeated row, so a row repeated 4 times adds
                // 4.
                counts.Add(segmentStyle, rowRepeat);
            }
            else
            {
                int count = (int) counts[segmentStyle];
                counts[segmentStyle] = count + rowRepeat;
            }
            // Jumps past the rest of the returned segment, so each segment is counted once per run
            // of cells instead of once per column.
            offset += segment.ordinal - 1;
        }
        // The cell's repeat count moves the column position forward after all of its segments have
        // been updated.
        this.currentColumn += repeat;
    }
}
