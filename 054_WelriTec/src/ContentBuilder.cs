/*
 * Builds a Table from content read through the context's StreamDocumentReader and appends it to a
 * target document object. CopyContentWith prepares the reader, resolves the section and target
 * through BodyWriter, picks format options, then lets ReadTableContent and its nested read loops
 * fill a RowCollection. CreateTable then turns each collected row into TableRow and TableCell
 * objects with widths, merge flags, grid spans and table-level format. Every read helper takes the
 * reader from context.wxa() and advances it, so all reading must finish before CreateTable runs.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;

internal class ContentBuilder
{
    /// <summary>
    /// The private constructor keeps the class from being instantiated; every member is static.
    /// </summary>
    private ContentBuilder()
    {
    }

    /// <summary>
    /// Passing null defaults means options fall back to a new FormatOptions when the context lookup
    /// finds none.
    /// </summary>
    internal static void CopyContent(DocumentContext8 context, DocumentObject target)
    {
        CopyContentWith(context, target, (FormatOptions)null);
    }

    internal static void CopyContentWith(DocumentContext8 context, DocumentObject target, FormatOptions defaultOptions)
    {
        int key = 12;
        // The wwx value is cleared first, so afterwards it holds the reader only if PrepareReader
        // finds reader.jhw() true.
        context.wwx((string)null);
        PrepareReader(context);
        context.wxa().jhs().MoveToElement();
        SectionInfo section = BodyWriter.ntb(context);
        // The target is replaced by the BodyWriter result only when UnitConverter3.ntx returns
        // false; otherwise the caller's target is kept.
        if (!UnitConverter3.ntx(context.wxa()))
            target = BodyWriter.ntb(context, section, target);
        FormatOptions options = (FormatOptions)context.wxb().dgz(context.wxe(), BookmarkStart.b("", key), context.wxh(), true);
        // Fallback order is looked-up options, then defaultOptions, then a fresh FormatOptions, so
        // options is never null past this point.
        if (options == null)
            options = defaultOptions;
        if (options == null)
            options = new FormatOptions();
        RowCollection rows = new RowCollection();
        ReadTableContent(context, options, rows);
        rows.abtw();
        Table table = CreateTable(context, options, rows);
        // When the target already ends with a table, a hidden paragraph is appended first so the
        // new table is not placed directly after it.
        if (target.LastChild is Table)
            target.apl(CreateHiddenParagraph(context.wwy()));
        target.apl(table);
    }

    private static Paragraph CreateHiddenParagraph(Document document) => new Paragraph(document) { BreakCharacterFormat = { Hidden = true } };

    /// <summary>
    /// Cells come from each row's CellInfo entries in order, and table-level settings are applied
    /// only after all rows exist.
    /// </summary>
    private static Table CreateTable(DocumentContext8 context, FormatOptions options, RowCollection rows)
    {
        int key = 16;
        CellSpec spec = null;
        Table table = new Table(context.wwy());
        // Computed once, this width is used for every column spec whose width is int.MinValue.
        int defaultWidth = GetDefaultColumnWidth(context, options, rows);
        int rowCount = rows.Count;
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            TableRow2 row = rows.abtv(rowIndex);
            table.apl(new TableRow(context.wwy(), row.nre()));
            int cellCount = row.Count;
            for (int column = 0; column < cellCount; column++)
            {
                CellInfo cellInfo = row.nrd(column);
                TableCell cell = cellInfo.ahfx() == null ? new TableCell(context.wwy()) : cellInfo.ahfx();
                // Horizontally continued cells get no TableCell of their own; the start cell
                // covers their columns through its span and width.
                if (cellInfo.ahfw() == CellMerge.Continue)
                    continue;
                int width = 0;
                // Width sums the specs of the columns the cell spans, e.g. ahft() of 2 with specs
                // 1440 and int.MinValue and defaultWidth 720 gives 2160.
                for (int offset = 0; offset < cellInfo.ahft(); offset++)
                {
                    // Offsets beyond the last column spec add nothing to the width.
                    if (options == null || column + offset >= options.ahge().Count)
                        continue;
                    spec = options.ahge().umi(column + offset);
                    if (spec != null)
                        width += spec.fij() == int.MinValue ? defaultWidth : spec.fij();
                    // Once any spanned spec matches, the layout stays Fixed for the rest of the
                    // table.
                    if (spec.fik() == BookmarkStart.b("", key))
                        table.TableFormat.LayoutType = LayoutType.Fixed;
                }
                // A vertically continued cell first copies the format of the nearest non-continued
                // cell above; width, span and merge values set below then override the copy.
                if (cellInfo.ahfu() == CellMerge.Continue)
                {
                    TableCell mergeStart = FindMergeStartCell(rows, rowIndex, column);
                    if (mergeStart != null)
                        mergeStart.CellFormat.CopyPropertiesTo(cell.CellFormat);
                }
                // Dividing by 20 turns the summed twips into points, so 2160 becomes 108.
                cell.Width = width / 20f;
                cell.WidthType = WidthType2.Point;
                if (cellInfo.ahfw() == CellMerge.Start)
                    cell.GridSpan = GetGridSpan(row, column);
                else
                    cell.GridSpan = (short)cellInfo.ahft();
                cell.CellFormat.HorizontalMerge = cellInfo.ahfw();
                cell.CellFormat.VerticalMerge = cellInfo.ahfu();
                table.LastRow.Cells.Add(cell);
            }
            // table.apl is called with the last row once for each count above 1 that row.nrd()
            // reports; a value of 1 or less adds nothing.
            for (int copy = 1; copy < row.nrd(); copy++)
                table.apl(table.LastRow);
        }
        if (options != null)
        {
            string direction = options.ahgd();
            if (direction != null)
            {
                if (direction == BookmarkStart.b("", key))
                    table.TableFormat.Bidi = true;
                else if (direction == BookmarkStart.b("", key))
                    table.TableFormat.Bidi = false;
            }
            table.TableFormat.HorizontalAlignment = (RowAlignment)options.ahgf();
            if (options.ahgg() != int.MinValue)
                table.PreferredWidth = new PreferredWidth(WidthType.Twip, (short)options.ahgg());
            if (options.ahgh().nsv().qth())
                table.TableFormat.RowIndent = (float)options.ahgh().nsv().qtf();
        }
        return table;
    }

    /// <summary>
    /// Counts the cell itself plus the unbroken run of Continue cells after it, e.g. merges Start,
    /// Continue, Continue, None from index 0 give 3.
    /// </summary>
    private static short GetGridSpan(TableRow2 row, int index)
    {
        short span = 1;
        index++;
        int count = row.Count;
        while (index < count && row.nrd(index).ahfw() == CellMerge.Continue)
        {
            span++;
            index++;
        }
        return span;
    }

    /// <summary>
    /// Walks upward from the row above and returns the first cell in that column that does not
    /// continue a vertical merge; a row too short for the column stops the search with null, and
    /// the returned ahfx() may itself be null.
    /// </summary>
    private static TableCell FindMergeStartCell(RowCollection rows, int rowIndex, int column)
    {
        if (rows == null)
            return null;
        for (int index = rowIndex - 1; index >= 0; index--)
        {
            TableRow2 row = rows.abtv(index);
            if (column >= row.Count)
                return null;
            CellInfo cellInfo = row.nrd(column);
            if (cellInfo.ahfu() != CellMerge.Continue)
                return cellInfo.ahfx();
        }
        return null;
    }

    /// <summary>
    /// Shares the width left after fixed specs among unsized columns, e.g. tableWidth 9000, specs
    /// 3000 and int.MinValue and rows.abtv() of 3 give (9000 - 3000) / 2 = 3000, truncated by
    /// integer division. It returns 0 when no section is found, options is null or no column is
    /// unsized.
    /// </summary>
    private static int GetDefaultColumnWidth(DocumentContext8 context, FormatOptions options, RowCollection rows)
    {
        int result = 0;
        SectionInfo section = BodyWriter.ntb(context, context.wxc(), context.wxl());
        if (section == null)
            return result;
        int clientWidth = UnitConverter2.abpl((double)section.Section().PageSetup.ClientWidth);
        int unsizedCount = 0;
        int fixedTotal = 0;
        if (options == null)
            return result;
        // Without an explicit table width, the section's client width converted by
        // UnitConverter2.abpl is used.
        int tableWidth = options.ahgg() == int.MinValue ? clientWidth : options.ahgg();
        foreach (CellSpec spec in options.ahge())
        {
            if (spec.fij() != int.MinValue)
                fixedTotal += spec.fij();
            else
                unsizedCount++;
        }
        // Columns past the spec list count as unsized.
        if (rows.abtv() > options.ahge().Count)
            unsizedCount += rows.abtv() - options.ahge().Count;
        if (unsizedCount > 0)
            result = (tableWidth - fixedTotal) / unsizedCount;
        return result;
    }

    private static void PrepareReader(DocumentContext8 context)
    {
        StreamDocumentReader reader = context.wxa();
        if (reader.jhw())
            context.wwx(reader);
    }

    /// <summary>
    /// Loops while reader.jht accepts the keyed name, dispatching each element name to
    /// ContentLinker.adih, ReadLinkedContent, TableRowBuilder.BuildTable, ReadRows or ReadBody. A
    /// null or unmatched name calls the parameterless reader.jht() instead.
    /// </summary>
    private static void ReadTableContent(DocumentContext8 context, FormatOptions options, RowCollection rows)
    {
        StreamDocumentReader reader = context.wxa();
        int key = 3;
        while (reader.jht(BookmarkStart.b("", key)))
        {
            string name = reader.jhl();
            if (name == null)
                reader.jht();
            else if (name == BookmarkStart.b("", key))
                ContentLinker.adih(context, options);
            else if (name == BookmarkStart.b("", key))
                ReadLinkedContent(context, options);
            else if (name == BookmarkStart.b("", key))
                TableRowBuilder.BuildTable(context, rows, options);
            else if (name == BookmarkStart.b("", key))
                ReadRows(context, rows, options);
            else if (name == BookmarkStart.b("", key))
                ReadBody(context, options, rows);
            else
                reader.jht();
        }
    }

    /// <summary>
    /// Hands only matching names to ContentLinker.adih and passes everything else to the
    /// parameterless reader.jht().
    /// </summary>
    private static void ReadLinkedContent(DocumentContext8 context, FormatOptions options)
    {
        StreamDocumentReader reader = context.wxa();
        int key = 1;
        while (reader.jht(BookmarkStart.b("", key)))
        {
            string name = reader.jhl();
            if (name != null && name == BookmarkStart.b("", key))
                ContentLinker.adih(context, options);
            else
                reader.jht();
        }
    }

    /// <summary>
    /// Same loop shape, with matching names building rows through TableRowBuilder.BuildTable.
    /// </summary>
    private static void ReadRows(DocumentContext8 context, RowCollection rows, FormatOptions options)
    {
        StreamDocumentReader reader = context.wxa();
        int key = 19;
        while (reader.jht(BookmarkStart.b("", key)))
        {
            string name = reader.jhl();
            if (name != null && name == BookmarkStart.b("", key))
                TableRowBuilder.BuildTable(context, rows, options);
            else
                reader.jht();
        }
    }

    /// <summary>
    /// Same loop shape, with matching names sent to TableRowBuilder.BuildRows with its flag set to
    /// true.
    /// </summary>
    private static void ReadBody(DocumentContext8 context, FormatOptions options, RowCollection rows)
    {
        StreamDocumentReader reader = context.wxa();
        int key = 4;
        while (reader.jht(BookmarkStart.b("", key)))
        {
            string name = reader.jhl();
            if (name != null && name == BookmarkStart.b("", key))
                TableRowBuilder.BuildRows(context, rows, options, true);
            else
                reader.jht();
        }
    }
}
