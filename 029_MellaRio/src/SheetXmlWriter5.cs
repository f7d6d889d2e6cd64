/*
 * Writes one worksheet as XML through an XmlTextWriter. The constructor reads the print-range
 * bounds and works out how far the used rows and columns reach. WriteWorksheetXml then writes the
 * sheet element, the column definitions (WriteColumns) and the rows with their cells (WriteRows),
 * in that order. Rows and cells are visited in ascending order, and two cursors (rowCursor over
 * the row tracks, cellCursor over the stored cells) only move forward, so the node builders must
 * be called in that same order. Runs of identical empty cells become one element with a repeat
 * count, merged ranges add covered-cell elements, and drawings, hyperlinks and comments are
 * written inside their cell's element.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Writes the columns, rows and cells of a single worksheet as XML.
/// </summary>
internal partial class SheetXmlWriter5
{
    /// <summary>
    /// Supplies the sheet, names, drawing records, merge fragments, comment entries and default row
    /// and column tables used throughout.
    /// </summary>
    private SheetCacheBuilder builder;
    private Worksheet2 sheet;
    /// <summary>
    /// Cell store taken from the sheet context; used for cell lookup by cellCursor, the column
    /// format table, and the ranges scanned in ComputeDimensions.
    /// </summary>
    private Allocator cells;
    /// <summary>
    /// Row tracks, read in order through rowCursor; each track's channel is the row it describes.
    /// </summary>
    private CellRunList rows;

    /// <summary>
    /// Set by WriteWorksheetXml, so every write method needs that call to have started first.
    /// </summary>
    private XmlTextWriter writer;

    /// <summary>
    /// Number of grouping elements opened for column or row outline levels and not yet ended;
    /// CloseOpenGroups ends exactly this many.
    /// </summary>
    private int openGroups;
    /// <summary>
    /// Print-area bounds from the page setup; the start values are compared with -1 to tell whether
    /// a print range applies at all.
    /// </summary>
    private int printRowStart;
    private int printColumnStart;
    private int printRowEnd;
    private int printColumnEnd;
    /// <summary>
    /// Index of the next row track not yet matched to a row; it advances only when that track's
    /// channel equals the row being written.
    /// </summary>
    private int rowCursor;
    /// <summary>
    /// Index of the next stored cell not yet consumed; it advances only when that cell sits at the
    /// position being visited, so positions must be visited in ascending order.
    /// </summary>
    private int cellCursor;
    /// <summary>
    /// Highest row index WriteRows visits: the larger of maxRow and the channel of the last row
    /// track.
    /// </summary>
    private int lastRow;
    /// <summary>
    /// Larger of maxColumn and the code of the last column format entry.
    /// </summary>
    private int lastColumn;
    /// <summary>
    /// Extent of content that needs a per-cell scan; WriteRows scans cells only in rows up to
    /// maxRow and columns up to maxColumn.
    /// </summary>
    private int maxRow;
    private int maxColumn;

    /// <summary>
    /// The field assignments must come before ComputeDimensions, which reads cells, rows and sheet.
    /// </summary>
    internal SheetXmlWriter5(SheetCacheBuilder builder)
    {
        this.builder = builder;
        sheet = builder.Sheet;
        cells = sheet.Context();
        rows = sheet.Context().Cells();
        // Both cursors start at the first track and the first cell because WriteRows begins at row
        // 0, column 0.
        rowCursor = cellCursor = 0;
        PageSetup2 pageSetup = builder.Sheet.ActiveCell();
        // Fills the row bounds of the print range, then the column bounds, from the same
        // page-setup object.
        SpreadsheetHelpers.ParseAddressIndices(pageSetup, out printRowStart, out printRowEnd);
        SpreadsheetHelpers.ParseRowColumn(pageSetup, out printColumnStart, out printColumnEnd);
        ComputeDimensions();
    }

    /// <summary>
    /// Widens the extents from the cell store's own values to cover every range in the Notifier
    /// list, the first cell of every hyperlink and, when sorting data exists, every drawing.
    /// lastRow and lastColumn are then pushed further out by row tracks and column entries that lie
    /// beyond any content. Example: maxRow 10 and a last row track on channel 40 give lastRow 40,
    /// so rows 11 to 40 are written from their tracks without a cell scan.
    /// </summary>
    private void ComputeDimensions()
    {
        maxRow = cells.GetOffset(0);
        maxColumn = cells.ResolveWidth(0);

        for (int i = 0; i < cells.Notifier().Count; i++)
        {
            // LastX is compared against rows and LastY against columns, the same axes
            // FindHyperlink uses.
            RangeBounds range = cells.Notifier()[i];
            if (range.LastY > maxColumn)
            {
                maxColumn = range.LastY;
            }
            if (range.LastX > maxRow)
            {
                maxRow = range.LastX;
            }
        }

        for (int i = 0; i < sheet.Workbook().Count; i++)
        {
            // Only the hyperlink's first cell widens the extent, not its last.
            Hyperlink hyperlink = sheet.Workbook().ItemAt(i);
            if (hyperlink.Position().FirstY > maxColumn)
            {
                maxColumn = hyperlink.Position().FirstY;
            }
            if (hyperlink.Position().FirstX > maxRow)
            {
                maxRow = hyperlink.Position().FirstX;
            }
        }

        // The drawing loop runs only when CurrentSorting() is non-null and Sorting() has at least
        // one entry.
        if (sheet.CurrentSorting() != null && sheet.Sorting().Count > 0)
        {
            for (int i = 0; i < sheet.Sorting().Count; i++)
            {
                DrawingObject drawing = sheet.Sorting()[i];
                if (drawing.Top() > maxColumn)
                {
                    maxColumn = drawing.Top();
                }
                if (drawing.Left() > maxRow)
                {
                    maxRow = drawing.Left();
                }
            }
        }

        lastColumn = maxColumn;
        if (cells.FormatTable().Count > 0)
        {
            // Only the final format entry is read, so the table is taken to end with its highest
            // column code.
            AttributeValue lastEntry = cells.FormatTable().ReadEntry(cells.FormatTable().Count - 1);
            if (lastEntry.GetCode() > lastColumn)
            {
                lastColumn = lastEntry.GetCode();
            }
        }

        lastRow = maxRow;
        if (rows.Count > 0)
        {
            // Only the last track is checked, which takes the track list to be ordered by channel.
            Track lastTrack = rows.BlockAt(rows.Count - 1);
            if (lastTrack.channel > lastRow)
            {
                lastRow = lastTrack.channel;
            }
        }
    }

    /// <summary>
    /// Stores the writer for every other method, then writes the sheet element with its name, a
    /// counter-based attribute and the default prefix. It adds the print area when one is set, then
    /// a fixed child element, the columns and the rows, and finally ends the sheet element.
    /// </summary>
    internal void WriteWorksheetXml(XmlTextWriter writer)
    {
        this.writer = writer;
        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, builder.SheetName);
        // The attribute value is a fixed prefix followed by the sheet's RowCount() plus one.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, RecordTableEnumerator.b("", 7) + (builder.Sheet.RowCount() + 1));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, builder.DefaultPrefix);

        string printArea = builder.Sheet.ActiveCell().PrintArea;
        // Both null and empty print areas skip the attribute; otherwise the area is rewritten
        // against this sheet's name by FormatFormulaArguments.
        if (printArea != null && printArea != "")
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, SpreadsheetHelpers.FormatFormulaArguments(printArea, builder.SheetName));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, RecordTableEnumerator.b("", 7));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, RecordTableEnumerator.b("", 7));
        writer.WriteEndElement();

        // Columns must come before rows: WriteColumns ends its open groups on return, so
        // openGroups is zero when row grouping starts.
        WriteColumns();
        WriteRows();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Ends every open grouping element and resets the count; with a count of zero it writes
    /// nothing.
    /// </summary>
    private void CloseOpenGroups()
    {
        if (openGroups != 0)
        {
            for (int i = 0; i < openGroups; i++)
            {
                writer.WriteEndElement();
            }
        }
        openGroups = 0;
    }

    /// <summary>
    /// Walks the column format table in order and joins neighbouring entries into runs when their
    /// codes are consecutive and IsSameAs holds. Gaps before a run, and the columns after the last
    /// run up to 255, are written as default columns through WriteCellRange. Example: entries 2, 3
    /// and 4 alike, then 7: columns 0 to 1 default, run 2 to 4 with count 3, columns 5 to 6
    /// default, run 7, then columns 8 to 255 default.
    /// </summary>
    private void WriteColumns()
    {
        builder.SheetAllocator.ResolveWidth(0);
        EntryList3 columns = builder.SheetAllocator.FormatTable();
        int lastWritten = -1;
        int start = 0;

        while (start < columns.Count)
        {
            AttributeValue first = columns.ReadEntry(start);
            // A gap of more than one code since the last written column means the columns in
            // between have no entry. Open groups are ended before these default columns are
            // written.
            if (first.GetCode() - lastWritten > 1)
            {
                CloseOpenGroups();
                WriteCellRange(lastWritten + 1, first.GetCode() - 1);
            }

            first.GetHandle();
            int end = start + 1;
            while (end < columns.Count)
            {
                AttributeValue next = columns.ReadEntry(end);
                // The run continues only while the code distance matches the index distance, which
                // rules out holes, and the entry formats alike. Example: codes 2, 3 and 5 stop the
                // run at 5, because 5 - 2 is 3 while the index distance is 2.
                if (next.GetCode() - first.GetCode() != end - start || !first.IsSameAs(next))
                {
                    break;
                }
                end++;
            }

            WriteRowSpan(start, first, end - start);
            // Code of the last column covered by the run, e.g. first code 2 with three entries
            // gives 4.
            lastWritten = first.GetCode() + end - start - 1;
            start = end;
        }

        CloseOpenGroups();
        // With no entries at all, one default range covers all 256 columns from 0 to 255.
        if (columns.Count == 0)
        {
            WriteCellRange(0, 255);
            return;
        }
        if (lastWritten < 255)
        {
            WriteCellRange(lastWritten + 1, 255);
        }
    }

    /// <summary>
    /// Writes default columns first..last as repeated elements. When the range overlaps the print
    /// columns, it is split into a part before, the overlap wrapped in an extra element, and a part
    /// after. Example: 0..255 with print columns 3..5 writes 3 columns, then a wrapper holding 3,
    /// then 250. When GetOverlapRange returns null, the whole range is one element.
    /// </summary>
    internal void WriteCellRange(int first, int last)
    {
        if (printColumnStart != -1)
        {
            int[] overlap = SpreadsheetHelpers.GetOverlapRange(first, last, printColumnStart, printColumnEnd);
            if (overlap != null)
            {
                if (overlap[0] != first)
                {
                    WriteColumnElement(overlap[0] - first);
                }
                writer.WriteStartElement(RecordTableEnumerator.b("", 11));
                WriteColumnElement(overlap[1] - overlap[0] + 1);
                writer.WriteEndElement();
                if (overlap[1] != last)
                {
                    WriteColumnElement(last - overlap[1]);
                }
                return;
            }
        }
        WriteColumnElement(last - first + 1);
    }

    /// <summary>
    /// Writes one default-styled column element; the repeat attribute is left out when count is 1.
    /// </summary>
    private void WriteColumnElement(int count)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), null, builder.DefaultColumnTable.Text);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), null, RecordTableEnumerator.b("", 2));
        if (count != 1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), null, SpreadsheetHelpers.FormatInt(count));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Handles a covered column inside a merged range. A stored cell at that position is consumed
    /// so cellCursor stays in step with the walk. A node is returned only when the builder has
    /// drawing records for the position, otherwise null.
    /// </summary>
    private LayoutNode2 CreateMergeChildNode(RectangleBounds bounds, int row, int column)
    {
        if (cellCursor < cells.CellCount)
        {
            Cell cell = cells.ColumnAt(cellCursor);
            if (cell.Column() == column && cell.Row() == row)
            {
                cellCursor++;
            }
        }

        ArrayList records = builder.TakeRecords(row, column);
        if (records == null)
        {
            return null;
        }

        LayoutNode2 node = new LayoutNode2();
        node.StartIndex = row;
        node.EndIndex = column;
        node.Entries = records;
        return node;
    }

    /// <summary>
    /// Decides whether the given column can be folded into the repeated run that node already
    /// covers. It can only when no non-empty cell is there, the column's resolved style equals
    /// node.Depth, and no merge fragment, drawing records, hyperlink or comment sits at the
    /// position. The cell is consumed only when the answer is true, so a rejected column is still
    /// built normally by BuildCellNode.
    /// </summary>
    private bool CanExtendRun(LayoutNode2 node, Track track, int row, int column)
    {
        Cell cell = null;
        if (cellCursor < cells.CellCount)
        {
            cell = cells.ColumnAt(cellCursor);
            if (cell.Column() != column || cell.Row() != row)
            {
                cell = null;
            }
        }

        // A cell whose content is more than an empty string ends the run.
        if (cell != null && !cell.IsEmptyString())
        {
            return false;
        }

        // Resolves the style in the same order BuildCellNode uses for Depth: the cell's own state,
        // then the row track's value when it has a selection, then the column's format entry, else
        // -1. Comparing the two values is meaningful only because the order matches.
        int style = cell == null ? -1 : cell.GetState();
        if (style == -1)
        {
            if (track != null && track.HasSelection())
            {
                style = track.Velocity();
            }
            else
            {
                int index = cells.FormatTable().BinarySearchIndex(column);
                if (index != -1)
                {
                    AttributeValue entry = cells.FormatTable().ReadEntry(index);
                    style = entry.GetHandle();
                }
            }
        }

        if (node.Depth != style)
        {
            return false;
        }
        if (builder.FindFragment(row, column) != null)
        {
            return false;
        }
        if (builder.TakeRecords(row, column) != null)
        {
            return false;
        }
        if (FindHyperlink(row, column) != null)
        {
            return false;
        }
        if (builder.FindEntry(row, column) != null)
        {
            return false;
        }

        if (cell != null)
        {
            cellCursor++;
        }
        return true;
    }

    /// <summary>
    /// Builds the layout node for one position, or returns null when it holds nothing: no cell,
    /// merge, drawing records, hyperlink or comment. A node is created even for an absent cell, so
    /// that merges and attachments still get a cell element.
    /// </summary>
    private LayoutNode2 BuildCellNode(Track track, int row, int column)
    {
        Cell cell = null;
        if (cellCursor < cells.CellCount)
        {
            cell = cells.ColumnAt(cellCursor);
            if (cell.Column() != column || cell.Row() != row)
            {
                cell = null;
            }
            else
            {
                cellCursor++;
            }
        }

        RectangleBounds bounds = builder.FindFragment(row, column);
        ArrayList records = builder.TakeRecords(row, column);
        Hyperlink hyperlink = null;
        CellEntry2 entry = null;
        // Hyperlinks and comments are looked up only outside any merge or at the merge's anchor,
        // where Top equals the column and Left the row. Covered positions never carry them.
        if (bounds == null || (bounds.Top == column && bounds.Left == row))
        {
            hyperlink = FindHyperlink(row, column);
            entry = builder.FindEntry(row, column);
        }

        if (cell == null && bounds == null && records == null && hyperlink == null && entry == null)
        {
            return null;
        }

        LayoutNode2 node = new LayoutNode2();
        node.StartIndex = row;
        node.EndIndex = column;
        node.Entries = records;
        node.Scanner = cell;
        node.Bounds = bounds;
        node.Sibling = hyperlink;
        node.Parent = entry;

        // For a merge anchor, each later column up to Bottom gets a child node when something is
        // anchored there. Children has Bottom - Top slots, indexed from the column after Top.
        // Example: Top 2 and Bottom 4 give two slots, with column 3 in slot 0 and column 4 in slot
        // 1.
        if (bounds != null)
        {
            for (int next = column + 1; next <= bounds.Bottom; next++)
            {
                LayoutNode2 child = CreateMergeChildNode(bounds, row, next);
                if (child != null)
                {
                    if (node.Children == null)
                    {
                        node.Children = new LayoutNode2[bounds.Bottom - bounds.Top];
                    }
                    node.Children[next - bounds.Top - 1] = child;
                }
            }
        }

        // Depth takes the cell's own state when it is not -1, else the row track's value when it
        // has a selection, else the column format entry's handle, and stays -1 when none applies.
        node.Depth = cell == null ? -1 : cell.GetState();
        if (node.Depth != -1)
        {
            return node;
        }

        if (track != null && track.HasSelection())
        {
            node.Depth = track.Velocity();
            return node;
        }

        int index = cells.FormatTable().BinarySearchIndex(column);
        if (index != -1)
        {
            AttributeValue columnEntry = cells.FormatTable().ReadEntry(index);
            node.Depth = columnEntry.GetHandle();
        }
        return node;
    }

    /// <summary>
    /// Writes rows 0 to lastRow. A row element starts early when the row is in the print range or
    /// has a track, and otherwise only when its first cell node appears. A row with neither is
    /// skipped, and the next WriteRowStart covers it with repeated empty rows. Cells are scanned
    /// only up to maxRow and maxColumn. Gaps between nodes become filler cells, collapsed nodes
    /// grow into runs, and the row is padded to column 255.
    /// </summary>
    private void WriteRows()
    {
        int previousRow = -1;
        Workbook2 workbook = cells.Context().GetWorkbook();

        for (int row = 0; row <= lastRow; row++)
        {
            // Called once per row, before anything for that row is written.
            workbook.CheckEncryption();
            bool rowStarted = false;
            bool inPrintRange = printRowStart != -1 && row >= printRowStart && row <= printRowEnd;

            Track track = null;
            if (rowCursor < rows.Count)
            {
                track = rows.BlockAt(rowCursor);
                if (track.channel == row)
                {
                    rowCursor++;
                }
                else
                {
                    track = null;
                }
            }

            if (inPrintRange)
            {
                WriteRowStart(previousRow, row, track, inPrintRange);
                rowStarted = true;
                previousRow = row;
            }
            else if (track != null)
            {
                // A track beyond the content extent with Octave() zero does not by itself make the
                // row be written.
                if (row > maxRow && track.Octave() == 0)
                {
                    continue;
                }
                WriteRowStart(previousRow, row, track, inPrintRange);
                rowStarted = true;
                previousRow = row;
            }

            LayoutNode2 previousNode = null;
            if (row <= maxRow)
            {
                for (int column = 0; column <= maxColumn; column++)
                {
                    LayoutNode2 node = BuildCellNode(track, row, column);
                    if (node == null)
                    {
                        continue;
                    }

                    if (!rowStarted)
                    {
                        WriteRowStart(previousRow, row, track, inPrintRange);
                        rowStarted = true;
                        previousRow = row;
                    }

                    // Example: a previous node ending at column 2 and a node at column 5 give a
                    // filler of 2 cells for columns 3 and 4. With no previous node, previousEnd is
                    // -1, so a node at column 3 gets 3 filler cells.
                    int previousEnd = previousNode == null ? -1 : previousNode.LastIndex();
                    if (column != previousEnd + 1)
                    {
                        WriteStyledFiller(track == null ? 15 : track.Velocity(), column - previousEnd - 1);
                    }

                    // A collapsed node absorbs following columns while CanExtendRun allows,
                    // raising Length. Each accepted column is consumed there, not built again.
                    if (node.IsCollapsed())
                    {
                        for (int next = column + 1; next <= maxColumn; next++)
                        {
                            if (!CanExtendRun(node, track, row, next))
                            {
                                break;
                            }
                            node.Length++;
                        }
                    }

                    WriteCell(track, node, row, column);
                    // Jumps to the node's last covered column; the loop's increment then moves to
                    // the first unwritten column.
                    column = node.LastIndex();
                    previousNode = node;
                }
            }

            // Rows with nothing to write produce no element. The gap is accounted for through
            // previousRow, which stays unchanged.
            if (!rowStarted)
            {
                continue;
            }

            // Pads the rest of the row to column 255 only when the track has a style other than 15
            // or the builder has a valid handle. Example: a last node ending at column 9 gives 246
            // filler cells.
            if (previousNode != null && 255 > previousNode.LastIndex())
            {
                if (track != null && track.Velocity() != 15)
                {
                    WriteStyledFiller(track.Velocity(), previousNode == null ? 256 : 255 - previousNode.LastIndex());
                }
                else if (builder.HasValidHandle)
                {
                    WriteStyledFiller(15, previousNode == null ? 256 : 255 - previousNode.LastIndex());
                }
            }

            // Ends the extra print-range element that WriteRowStart opened around the row, after
            // ending the row element itself.
            if (inPrintRange)
            {
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        // Row groups stay open across rows and are ended only here or when a later row breaks the
        // group.
        CloseOpenGroups();
        // Pads the sheet to row 65535. Example: lastRow 99 adds 65436 repeated empty rows, for
        // rows 100 through 65535.
        if (builder.HasValidHandle && lastRow != 65535)
        {
            WriteEmptyRows(65535 - lastRow);
        }
    }

    /// <summary>
    /// Starts a row element after writing any skipped rows as one repeated empty row; e.g.
    /// previousRow 3 and row 7 give 3 empty rows. With a track, outline groups are adjusted and the
    /// row gets its page name, plus a fixed attribute when the track is selected. Without one,
    /// groups are ended and the default row name is used when present. In both cases the print
    /// wrapper opens before the row. The return value always equals inPrintRange.
    /// </summary>
    private bool WriteRowStart(int previousRow, int row, Track track, bool inPrintRange)
    {
        if (row != previousRow + 1)
        {
            CloseOpenGroups();
            WriteEmptyRows(row - previousRow - 1);
        }

        if (track != null)
        {
            // rowCursor has already moved past this track, so OpenRowGroups receives the current
            // track's index plus one.
            OpenRowGroups(rowCursor, track);
            if (inPrintRange)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 0));
            }
            writer.WriteStartElement(RecordTableEnumerator.b("", 0));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), null, builder.GetPageName(row));
            if (track.IsSelected())
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), null, RecordTableEnumerator.b("", 0));
            }
            return inPrintRange;
        }

        CloseOpenGroups();
        if (inPrintRange)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 0));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 0));
        if (builder.DefaultRowTable != null && builder.DefaultRowTable.Name() != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), null, builder.DefaultRowTable.Name());
        }
        return inPrintRange;
    }

    /// <summary>
    /// Writes one cell element, or for a node with further runs only its run group. It writes the
    /// repeat count, merge spans and style, then any formula, and value attributes chosen by the
    /// value kind and the exporter's category for the cell's index. A data child holds the display
    /// text, wrapped in a link when a hyperlink applies. The comment and drawings go inside the
    /// element, and covered cells of a merge follow it as siblings.
    /// </summary>
    private void WriteCell(Track track, LayoutNode2 node, int row, int column)
    {
        if (node.HasMoreRuns())
        {
            WriteRunGroup(node);
            return;
        }

        Cell cell = node.Scanner;
        Hyperlink hyperlink = null;
        bool writeData = false;
        writer.WriteStartElement(RecordTableEnumerator.b("", 5));
        if (node.Length > 1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, SpreadsheetHelpers.FormatInt(node.Length));
        }

        // With no stored cell, only the merge spans and a style from MeasureHeight are written;
        // style values -1 and 15 are left out.
        if (cell == null)
        {
            if (node.Bounds != null)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, SpreadsheetHelpers.FormatInt(node.Bounds.Bottom - node.Bounds.Top + 1));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, SpreadsheetHelpers.FormatInt(node.Bounds.Right - node.Bounds.Left + 1));
            }
            int style = cells.MeasureHeight(null, row, column);
            if (style != -1 && style != 15)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5) + style);
            }
        }
        else
        {
            ValueKind8 kind = cell.ValueKind();
            // A Number below zero is reclassified so the switch below takes the NegativeNumber
            // branch.
            if (kind == ValueKind8.Number && cell.ToDouble() < 0d)
            {
                kind = ValueKind8.NegativeNumber;
            }

            // A single cell with state -1 or 15 gets a fixed attribute only when its state is 15
            // and the row track or the column entry carries a style. Any other state, and every
            // repeated run, writes the index from ComputeIndex.
            if (node.Length == 1)
            {
                if (cell.GetState() == -1 || cell.GetState() == 15)
                {
                    if (cell.GetState() == 15)
                    {
                        if (track != null && track.HasSelection())
                        {
                            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5));
                        }
                        else
                        {
                            int index = cells.FormatTable().BinarySearchIndex(column);
                            if (index != -1)
                            {
                                int columnStyle = cells.FormatTable().ReadEntry(index).GetHandle();
                                if (columnStyle != -1 && columnStyle != 15)
                                {
                                    writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5));
                                }
                            }
                        }
                    }
                }
                else
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5) + cell.ComputeIndex());
                }
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5) + cell.ComputeIndex());
            }

            // A formula cell writes its evaluated result. An array formula writes it only when
            // HasData() holds, adding the array's spans from its range: columns from the Y bounds,
            // rows from the X bounds. Example: X from 2 to 4 and Y from 1 to 1 give a column span
            // of 1 and a row span of 3.
            if (cell.IsRecord())
            {
                if (!cell.IsArray())
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5) + builder.Exporter.EvaluateCell(cell));
                }
                else if (cell.HasData())
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5) + builder.Exporter.EvaluateCell(cell));
                    ShapeRecord shape = cell.Handle();
                    int columnSpan = shape.Range.LastY - shape.Range.FirstY + 1;
                    int rowSpan = shape.Range.LastX - shape.Range.FirstX + 1;
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, SpreadsheetHelpers.FormatInt(columnSpan));
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, SpreadsheetHelpers.FormatInt(rowSpan));
                }
            }

            if (node.Bounds != null)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, SpreadsheetHelpers.FormatInt(node.Bounds.Bottom - node.Bounds.Top + 1));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, SpreadsheetHelpers.FormatInt(node.Bounds.Right - node.Bounds.Left + 1));
            }

            hyperlink = node.Sibling;
            // An Empty value kind writes no value attributes and no data child.
            if (cell.ValueKind() != ValueKind8.Empty)
            {
                writeData = true;
                // The exporter's category for this cell's index decides how a number is written:
                // as a number, date, duration or the default form.
                ErrorClass category = builder.Exporter.CellKinds[cell.ComputeIndex()];
                switch (kind)
                {
                    case ValueKind8.Boolean:
                        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5));
                        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, cell.ToBoolean() ? RecordTableEnumerator.b("", 5) : RecordTableEnumerator.b("", 5));
                        break;
                    case ValueKind8.Number:
                        switch (category)
                        {
                            case ErrorClass.Number:
                                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5));
                                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, SpreadsheetHelpers.FormatDoubleInvariant(cell.ToDouble()));
                                break;
                            case ErrorClass.Date:
                                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5));
                                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, cell.DateValue().ToString(RecordTableEnumerator.b("", 5)));
                                break;
                            case ErrorClass.Time:
                                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5));
                                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, SpreadsheetHelpers.FormatDuration(cell.ToDouble()));
                                break;
                            default:
                                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5));
                                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, cell.DateValue().ToString(RecordTableEnumerator.b("", 5)));
                                break;
                        }
                        break;
                    case ValueKind8.NegativeNumber:
                        if (category == ErrorClass.General)
                        {
                            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5));
                            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, SpreadsheetHelpers.FormatDoubleInvariant(cell.ToDouble()));
                        }
                        else if (category == ErrorClass.Percent)
                        {
                            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5));
                            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, SpreadsheetHelpers.FormatDoubleInvariant(cell.ToDouble()));
                        }
                        else
                        {
                            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5));
                            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, SpreadsheetHelpers.FormatDoubleInvariant(cell.ToDouble()));
                        }
                        break;
                    // Formula-flagged rich text is written as styled runs by WriteRichText, which
                    // replaces the plain data child. Other rich text gets its value attribute only
                    // when a hyperlink applies.
                    case ValueKind8.RichText:
                        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5));
                        if (cell.IsFormula())
                        {
                            WriteRichText(cell);
                            writeData = false;
                        }
                        else if (hyperlink != null)
                        {
                            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, cell.ComputedValue().ToString());
                        }
                        break;
                    default:
                        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5));
                        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, cell.ComputedValue().ToString());
                        break;
                }
            }
        }

        if (writeData)
        {
            // Indentation is switched off while the data child is written, so the writer adds no
            // whitespace into the text, and the previous setting is restored afterwards.
            Formatting formatting = writer.Formatting;
            writer.Formatting = Formatting.None;
            writer.WriteStartElement(RecordTableEnumerator.b("", 5));
            if (hyperlink != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 5));
                int status = hyperlink.ValidateAddress(builder.Sheet.Records());
                string address = hyperlink.Address();
                // When ValidateAddress returns 2, the address gets a fixed prefix and each '!'
                // becomes '.'. Example: Data!B2 becomes the prefix followed by Data.B2.
                if (status == 2)
                {
                    address = RecordTableEnumerator.b("", 5) + address.Replace('!', '.');
                }
                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, address);
                writer.WriteString(cell.DisplayText());
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteString(cell.DisplayText());
            }
            writer.WriteEndElement();
            writer.Formatting = formatting;
        }

        if (node.Parent != null)
        {
            WriteComment(node.Parent);
        }
        WriteDrawings(node);
        writer.WriteEndElement();
        // Covered cells are siblings that follow the cell, so they are written after its element
        // ends.
        WriteTrailingCells(node);
    }

    /// <summary>
    /// Writes the covered cells after a merged cell. There is nothing to write unless the merge
    /// spans more than one column. Without children, Bottom - Top empty covered cells are written;
    /// e.g. Top 2 and Bottom 5 give 3. With children, gaps are filled with empty covered cells,
    /// each child's element holds its drawings, and the columns after the last child up to Bottom
    /// are filled.
    /// </summary>
    private void WriteTrailingCells(LayoutNode2 node)
    {
        if (node.Bounds == null || node.Bounds.Top == node.Bounds.Bottom)
        {
            return;
        }

        if (node.Children == null)
        {
            WriteEmptyCells(node.Bounds.Bottom - node.Bounds.Top);
            return;
        }

        int last = node.EndIndex;
        for (int i = 0; i < node.Children.Length; i++)
        {
            LayoutNode2 child = node.Children[i];
            if (child == null)
            {
                continue;
            }
            if (child.EndIndex != last + 1)
            {
                WriteEmptyCells(child.EndIndex - last - 1);
                last = child.EndIndex;
            }
            WriteNodeElement(child);
        }

        if (last != node.Bounds.Bottom)
        {
            WriteEmptyCells(node.Bounds.Bottom - last - 1);
        }
    }

    /// <summary>
    /// Handles a node whose runs continue past it. When the node has drawing records, its own
    /// element is written first and counts as its column. Without children, the remaining columns
    /// become empty covered cells: Bottom - Top of them, plus one when the node's element was not
    /// written. Example: Top 2, Bottom 4 and no records give 3. With children, gaps are filled,
    /// then each child's element, then the tail up to Bottom.
    /// </summary>
    private void WriteRunGroup(LayoutNode2 node)
    {
        int last = node.EndIndex - 1;
        if (node.Entries != null && node.Entries.Count > 0)
        {
            WriteNodeElement(node);
            last++;
        }

        if (node.Children == null)
        {
            int count = node.Bounds.Bottom - node.Bounds.Top;
            if (last == node.EndIndex - 1)
            {
                count++;
            }
            WriteEmptyCells(count);
            return;
        }

        for (int i = 0; i < node.Children.Length; i++)
        {
            LayoutNode2 child = node.Children[i];
            if (child == null)
            {
                continue;
            }
            if (child.EndIndex != last + 1)
            {
                WriteEmptyCells(child.EndIndex - last - 1);
            }
            WriteNodeElement(child);
            last = child.EndIndex;
        }

        if (last != node.Bounds.Bottom)
        {
            WriteEmptyCells(node.Bounds.Bottom - last - 1);
        }
    }

    /// <summary>
    /// Brings the column outline depth to the entry's level, then writes its column definitions.
    /// Level zero ends every open group, and the first table entry opens one group per level. After
    /// a gap in codes, groups are reset and reopened. A lower level than the previous entry ends
    /// exactly one group, and a higher one opens the difference; e.g. previous level 1 and current
    /// 3 open 2. Print-column overlap is split out as in WriteCellRange.
    /// </summary>
    internal void WriteRowSpan(int index, AttributeValue column, int count)
    {
        if (column.GetFlagNibble() == 0)
        {
            for (int i = 0; i < openGroups; i++)
            {
                writer.WriteEndElement();
            }
            openGroups = 0;
        }
        else if (index == 0)
        {
            for (int level = 0; level < column.GetFlagNibble(); level++)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 8));
                openGroups++;
            }
        }
        else
        {
            AttributeValue previous = builder.Sheet.Context().FormatTable().ReadEntry(index - 1);
            if (previous.GetCode() + 1 != column.GetCode())
            {
                CloseOpenGroups();
                for (int level = 0; level < column.GetFlagNibble(); level++)
                {
                    writer.WriteStartElement(RecordTableEnumerator.b("", 8));
                    openGroups++;
                }
            }
            else if (previous.GetFlagNibble() > column.GetFlagNibble())
            {
                writer.WriteEndElement();
                openGroups--;
            }
            else
            {
                for (int level = previous.GetFlagNibble(); level < column.GetFlagNibble(); level++)
                {
                    writer.WriteStartElement(RecordTableEnumerator.b("", 8));
                    openGroups++;
                }
            }
        }

        if (printColumnStart != -1)
        {
            int first = column.GetCode();
            int[] overlap = SpreadsheetHelpers.GetOverlapRange(first, first + count - 1, printColumnStart, printColumnEnd);
            if (overlap != null)
            {
                if (overlap[0] != first)
                {
                    WriteColumnDefinition(column, overlap[0] - first);
                }
                writer.WriteStartElement(RecordTableEnumerator.b("", 8));
                WriteColumnDefinition(column, overlap[1] - overlap[0] + 1);
                writer.WriteEndElement();
                if (overlap[1] != first + count - 1)
                {
                    WriteColumnDefinition(column, first + count - 1 - overlap[1]);
                }
                return;
            }
        }
        WriteColumnDefinition(column, count);
    }

    /// <summary>
    /// Writes one column definition with the table name for its code and a repeat count when count
    /// is not 1. It adds the prefixed style handle, and a fixed attribute when IsEnabled() holds.
    /// </summary>
    private void WriteColumnDefinition(AttributeValue column, int count)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 12));
        string tableName = builder.GetTableName(column.GetCode());
        writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), null, tableName);
        if (count != 1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), null, SpreadsheetHelpers.FormatInt(count));
        }
        int handle = column.GetHandle();
        writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), null, RecordTableEnumerator.b("", 12) + SpreadsheetHelpers.FormatInt(handle));
        if (column.IsEnabled())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), null, RecordTableEnumerator.b("", 12));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes formatted text as styled runs. The payload is a list of 4-byte records, each a UInt16
    /// start offset followed by a UInt16 font index; each run reaches the next record's start or
    /// the end of the text. Text before the first run is written unstyled. Example: "Hello world"
    /// with runs (0, 1) and (6, 2) gives "Hello " in font 1 and "world" in font 2.
    /// </summary>
    private void WriteRichText(Cell cell)
    {
        PayloadResource payload = (PayloadResource)cell.Content();
        string text = payload.Name;
        byte[] runs = payload.GetPayload();
        Formatting formatting = writer.Formatting;
        writer.Formatting = Formatting.None;
        writer.WriteStartElement(RecordTableEnumerator.b("", 9));

        for (int offset = 0; offset < runs.Length; offset += 4)
        {
            int start = BitConverter.ToUInt16(runs, offset);
            int font = BitConverter.ToUInt16(runs, offset + 2);
            if (offset == 0 && start > 0)
            {
                writer.WriteString(text.Substring(0, start));
            }
            // A run starting at or past the text length ends the loop, so no empty or out-of-range
            // substring is taken.
            if (start >= text.Length)
            {
                break;
            }

            string part;
            if (offset + 4 < runs.Length)
            {
                int end = BitConverter.ToUInt16(runs, offset + 4);
                if (end < text.Length)
                {
                    part = text.Substring(start, end - start);
                }
                else
                {
                    part = text.Substring(start);
                    // When the next run would start at or beyond the end, this run takes the rest
                    // of the text and the offset jumps to the end, so the loop stops after this
                    // run.
                    offset = runs.Length;
                }
            }
            else
            {
                part = text.Substring(start);
            }

            writer.WriteStartElement(RecordTableEnumerator.b("", 9));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("", 9) + font);
            writer.WriteString(part);
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
        writer.Formatting = formatting;
    }

    /// <summary>
    /// Writes a repeated filler cell. The count is left out when it is 1, and the style when it is
    /// 15, the value callers pass when no track style applies.
    /// </summary>
    private void WriteStyledFiller(int style, int count)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 0));
        if (count != 1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), null, SpreadsheetHelpers.FormatInt(count));
        }
        if (style != 15)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), null, RecordTableEnumerator.b("", 0) + SpreadsheetHelpers.FormatInt(style));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a bare element for a merge child or run node, holding only that node's drawings.
    /// </summary>
    private void WriteNodeElement(LayoutNode2 node)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        WriteDrawings(node);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element for count empty covered cells; the repeat attribute is left out when
    /// count is 1.
    /// </summary>
    private void WriteEmptyCells(int count)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 13));
        if (count != 1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null, SpreadsheetHelpers.FormatInt(count));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes each drawing record attached to a node. Charts go to WriteChartShape, while text
    /// boxes, pictures and OLE objects go to WriteShape with a fixed suffix. Other kinds use a
    /// suffix taken from the drawing's options, which WriteShape writes without a body.
    /// </summary>
    private void WriteDrawings(LayoutNode2 node)
    {
        if (node.Entries == null || node.Entries.Count == 0)
        {
            return;
        }

        foreach (SheetMetrics2 metrics in node.Entries)
        {
            DrawingObject drawing = metrics.Source;
            ShapeKind kind = drawing.Mode();
            switch (kind)
            {
                case ShapeKind.Chart:
                    WriteChartShape((StyledCell)(object)drawing, RecordTableEnumerator.b("", 19));
                    break;
                case ShapeKind.TextBox:
                case ShapeKind.Picture:
                case ShapeKind.OleObject:
                    WriteShape(metrics, RecordTableEnumerator.b("", 19));
                    break;
                default:
                    WriteShape(metrics, LookupHelpers.ToText(metrics.Source.Options()));
                    break;
            }
        }
    }

    /// <summary>
    /// Writes a chart element whose name is a prefix plus the suffix. Its anchor is the layout's
    /// sheet name and the address of its cell, and it carries offsets and sizes in characters to
    /// two decimals, the chart index and key, and a numbered id. Style and anchor children are
    /// added only when the suffix matches the fixed value checked below.
    /// </summary>
    private void WriteChartShape(StyledCell chart, string suffix)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 18) + suffix);
        // The shape number is the sheet's RowCount() plus the chart's own index, and the id
        // attribute uses that number plus one.
        int index = sheet.RowCount() + chart.FindIndex();
        int id = index + 1;
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, chart.GetSheetLayout().SheetName() + RecordTableEnumerator.b("", 18) + FormatDetector.FormatCellAddress(chart.Extent(), chart.GetLeftEdge()));
        double columnOffset = chart.GetColumnOffsetCharacters();
        double rowOffset = chart.GetRowOffsetCharacters();
        chart.GetRightEdge();
        chart.GetBottomEdge();
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, SpreadsheetHelpers.FormatTwoDecimals(columnOffset) + RecordTableEnumerator.b("", 18));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, SpreadsheetHelpers.FormatTwoDecimals(rowOffset) + RecordTableEnumerator.b("", 18));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, SpreadsheetHelpers.FormatTwoDecimals(chart.GetWidthCharacters()) + RecordTableEnumerator.b("", 18));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, SpreadsheetHelpers.FormatTwoDecimals(chart.GetHeightCharacters()) + RecordTableEnumerator.b("", 18));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, SpreadsheetHelpers.FormatInt(chart.Index()));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, chart.Key());
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, RecordTableEnumerator.b("", 18) + SpreadsheetHelpers.FormatInt(id));
        if (suffix == RecordTableEnumerator.b("", 18))
        {
            WriteChartStyle(chart);
            WriteChartAnchor(chart);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the chart's style child. Its series references come from BuildFormulaReferences,
    /// followed by a version-based attribute and three fixed attributes.
    /// </summary>
    private void WriteChartStyle(StyledCell chart)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 6));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, BuildFormulaReferences(chart.StyleValue().GetSeries()));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, RecordTableEnumerator.b("", 6) + SpreadsheetHelpers.FormatVersionNumber(chart));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, RecordTableEnumerator.b("", 6));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, RecordTableEnumerator.b("", 6));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, RecordTableEnumerator.b("", 6));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the chart's anchor child with a version-based attribute and two fixed attributes.
    /// </summary>
    private void WriteChartAnchor(StyledCell chart)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 8));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8) + SpreadsheetHelpers.FormatVersionNumber(chart));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a shape element with its numbered id and index, the drawing index, a fixed attribute
    /// for text boxes, and its key. Height, width, left and top are converted through
    /// FormatLengthWithUnit with the drawing's unit size. Only the fixed suffix gets a body:
    /// properties for text boxes, the picture for pictures, and the object reference plus picture
    /// for OLE objects.
    /// </summary>
    private void WriteShape(SheetMetrics2 metrics, string suffix)
    {
        DrawingObject drawing = metrics.Source;
        writer.WriteStartElement(RecordTableEnumerator.b("", 4) + suffix);
        int index = sheet.RowCount() + drawing.FindIndex();
        int id = index + 1;
        writer.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, RecordTableEnumerator.b("", 4) + SpreadsheetHelpers.FormatInt(id));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, RecordTableEnumerator.b("", 4) + SpreadsheetHelpers.FormatInt(index));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, SpreadsheetHelpers.FormatInt(drawing.Index()));
        if (drawing.Mode() == ShapeKind.TextBox)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, RecordTableEnumerator.b("", 4));
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, drawing.Key());
        // Each metric is cast to int before formatting, so any fractional part is dropped.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, SpreadsheetHelpers.FormatLengthWithUnit((double)metrics.Source.GetColumnInfo().GetUnitSize(), (int)metrics.Height));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, SpreadsheetHelpers.FormatLengthWithUnit((double)metrics.Source.GetColumnInfo().GetUnitSize(), (int)metrics.Width));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, SpreadsheetHelpers.FormatLengthWithUnit((double)metrics.Source.GetColumnInfo().GetUnitSize(), (int)metrics.Left));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, SpreadsheetHelpers.FormatLengthWithUnit((double)metrics.Source.GetColumnInfo().GetUnitSize(), (int)metrics.Top));

        if (suffix == RecordTableEnumerator.b("", 4))
        {
            ShapeKind kind = drawing.Mode();
            switch (kind)
            {
                case ShapeKind.TextBox:
                    WriteShapeProperties(drawing);
                    break;
                case ShapeKind.Picture:
                    WritePicture(drawing, true);
                    break;
                case ShapeKind.OleObject:
                    WriteEmbeddedObject(drawing);
                    WritePicture(drawing, false);
                    break;
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Wraps the drawing's property record in an element; SheetXmlWriter8.WriteRecord writes it
    /// under a name built from a prefix and the record's Span().
    /// </summary>
    private void WriteShapeProperties(DrawingObject drawing)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 17));
        RangeSegmenter props = drawing.GetProps();
        SheetXmlWriter8.WriteRecord(writer, props, RecordTableEnumerator.b("", 17) + SpreadsheetHelpers.FormatInt(props.Span()));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the embedded-object reference: the class id as a Guid string, a name built from a
    /// prefix and the object id, and two fixed attributes.
    /// </summary>
    private void WriteEmbeddedObject(DrawingObject drawing)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 19));
        EmbeddedObject embedded = (EmbeddedObject)(object)drawing;
        Guid classId = embedded.GetClassId();
        writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, classId.ToString());
        string objectName = RecordTableEnumerator.b("", 19) + ValueConverter2.IntegerToWideString(embedded.GetObjectId());
        writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, objectName);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Joins the series formulas into one string. A formula containing the marker string loses its
    /// first character and every marker, then splits on '!' into sheet and address. The address
    /// splits on ':'. A single cell is written as a range from itself to itself. Example:
    /// Data!B2:B5 yields Data and B2, then Data and B5, joined by markers. Such formulas must
    /// contain a '!' for parts[1] to exist. Others are appended unchanged.
    /// </summary>
    private string BuildFormulaReferences(RecordList5 series)
    {
        string result = "";
        for (int i = 0; i < series.Count; i++)
        {
            string formula = series.ItemAt(i).FormulaText;
            if (formula.IndexOf(RecordTableEnumerator.b("", 11)) >= 0)
            {
                string reference = formula.Substring(1).Replace(RecordTableEnumerator.b("", 11), "");
                string[] parts = reference.Split('!');
                string sheetName = parts[0];
                string[] addresses = parts[1].Split(':');
                if (addresses.Length == 1)
                {
                    result = string.Concat(new string[]
                    {
                        result,
                        sheetName,
                        RecordTableEnumerator.b("", 11),
                        addresses[0],
                        RecordTableEnumerator.b("", 11),
                        sheetName,
                        RecordTableEnumerator.b("", 11),
                        addresses[0],
                        RecordTableEnumerator.b("", 11)
                    });
                }
                else
                {
                    result = string.Concat(new string[]
                    {
                        result,
                        sheetName,
                        RecordTableEnumerator.b("", 11),
                        addresses[0],
                        RecordTableEnumerator.b("", 11),
                        sheetName,
                        RecordTableEnumerator.b("", 11),
                        addresses[1],
                        RecordTableEnumerator.b("", 11)
                    });
                }
            }
            else
            {
                result += formula;
            }
        }
        return result;
    }

    /// <summary>
    /// Writes a picture element. A picture is referenced through its part count and image format,
    /// an embedded object through its entry index. Two fixed attributes and the drawing's property
    /// record follow.
    /// </summary>
    private void WritePicture(DrawingObject drawing, bool isPicture)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 6));
        if (isPicture)
        {
            PictureShape picture = (PictureShape)(object)drawing;
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, string.Concat(RecordTableEnumerator.b("", 6), picture.PartCount(), RecordTableEnumerator.b("", 6), picture.ImageFormat()));
        }
        else
        {
            EmbeddedObject embedded = (EmbeddedObject)(object)drawing;
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, RecordTableEnumerator.b("", 6) + embedded.GetEntryIndex());
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, RecordTableEnumerator.b("", 6));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, RecordTableEnumerator.b("", 6));
        RangeSegmenter props = drawing.GetProps();
        SheetXmlWriter8.WriteRecord(writer, props, RecordTableEnumerator.b("", 6) + SpreadsheetHelpers.FormatInt(props.Span()));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes count skipped rows as one repeated row with the default row name. The count attribute
    /// is written even when it is 1. When the builder has a valid handle, the row holds one filler
    /// of 256 unstyled cells.
    /// </summary>
    private void WriteEmptyRows(int count)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 12));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), null, SpreadsheetHelpers.FormatInt(count));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), null, builder.DefaultRowTable.Name());
        if (builder.HasValidHandle)
        {
            WriteStyledFiller(15, 256);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Brings the row outline depth, the track's Pitch(), in line with the previous track, in the
    /// same way WriteRowSpan does for columns. rowIndex is one past the current track, so rowIndex
    /// - 2 is the previous track and rowIndex &lt;= 1 means this is the first. Depth zero ends all
    /// groups. A previous track on a non-adjacent row resets the groups, a lower depth ends one
    /// group, and a higher one opens the difference.
    /// </summary>
    private void OpenRowGroups(int rowIndex, Track track)
    {
        if (track.Pitch() == 0)
        {
            CloseOpenGroups();
            return;
        }

        if (rowIndex <= 1)
        {
            for (int level = 0; level < track.Pitch(); level++)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 13));
                openGroups++;
            }
            return;
        }

        Track previous = builder.Sheet.Context().Cells().BlockAt(rowIndex - 2);
        if (previous.channel + 1 != track.channel)
        {
            CloseOpenGroups();
            for (int level = 0; level < track.Pitch(); level++)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 13));
                openGroups++;
            }
            return;
        }

        if (previous.Pitch() > track.Pitch())
        {
            writer.WriteEndElement();
            openGroups--;
            return;
        }

        for (int level = previous.Pitch(); level < track.Pitch(); level++)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 13));
            openGroups++;
        }
    }

    /// <summary>
    /// Writes a comment element with its visibility, an empty text attribute and four lengths from
    /// the body's row format. The body's state is set to None while the values are read and
    /// restored before the element ends. SheetXmlWriter8.WriteRecord writes the comment's format
    /// record.
    /// </summary>
    private void WriteComment(CellEntry2 entry)
    {
        string text = "";
        writer.WriteStartElement(RecordTableEnumerator.b("", 9));
        ShapeWrapper body = entry.Body;
        ScaleMode mode = body.State();
        body.State(ScaleMode.None);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), null, entry.IsVisible ? RecordTableEnumerator.b("", 9) : RecordTableEnumerator.b("", 9));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), null, text);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), null, SpreadsheetHelpers.FormatLengthWithUnit((double)body.GetColumnInfo().GetUnitSize(), body.get_Context().GetRowFormat().Count()));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), null, SpreadsheetHelpers.FormatLengthWithUnit((double)body.GetColumnInfo().GetUnitSize(), body.get_Context().GetRowFormat().Span()));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), null, SpreadsheetHelpers.FormatLengthWithUnit((double)body.GetColumnInfo().GetUnitSize(), body.get_Context().GetRowFormat().Index()));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), null, SpreadsheetHelpers.FormatLengthWithUnit((double)body.GetColumnInfo().GetUnitSize(), body.get_Context().GetRowFormat().Level()));
        SheetXmlWriter8.WriteRecord(writer, entry.Format, text);
        body.State(mode);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Scans every hyperlink in order and returns the first whose range contains the position, with
    /// X bounds for rows and Y bounds for columns, or null when none does. Each call is a full
    /// linear scan, and it is made for cells across the walk.
    /// </summary>
    private Hyperlink FindHyperlink(int row, int column)
    {
        RangeCollection hyperlinks = builder.Sheet.Workbook();
        for (int i = 0; i < hyperlinks.Count; i++)
        {
            Hyperlink hyperlink = hyperlinks.ItemAt(i);
            if (hyperlink.Position().FirstX > row)
            {
                continue;
            }
            if (hyperlink.Position().LastX < row)
            {
                continue;
            }
            if (hyperlink.Position().FirstY > column)
            {
                continue;
            }
            if (hyperlink.Position().LastY < column)
            {
                continue;
            }
            return hyperlink;
        }
        return null;
    }
}
