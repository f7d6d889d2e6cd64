/*
 * Builds a Table from the importer's token stream and appends it to a document container.
 * WriteTableBlock positions the shared AttributeReader, picks the target container and a
 * BookmarkRange, and then has the Read methods fill that range and a RowSet. BuildTable turns the
 * collected rows into rows and cells, converting twip widths to points. Every read loop advances
 * the same Tokenizer reader, so the order of the calls decides which elements each one consumes.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal class TableReader
{
    /// <summary>
    /// The private constructor means the class is only used through its static methods.
    /// </summary>
    private TableReader()
    {
    }

    internal static void WriteTable(DocumentImporter importer, DocumentObject container)
    {
        // Passing null as the fallback range means a fresh BookmarkRange is used when the element
        // factory yields none.
        WriteTableBlock(importer, container, null);
    }

    internal static void WriteTableBlock(DocumentImporter importer, DocumentObject container, BookmarkRange range)
    {
        importer.ᜀ((string)null);
        // Leading elements go through ReadAlignment before the reader moves to the element, so the
        // read loop later starts at the table content.
        SkipLeadingElements(importer);
        importer.Tokenizer().ᜮ().MoveToElement();
        Run source = sprᾌ.GetSourceSection(importer);
        // The caller's container is kept when this check matches; otherwise it is replaced by the
        // resolved one.
        if (!DocumentFormatHelper.MatchesBookmarkStart(importer.Tokenizer()))
        {
            container = sprᾌ.ResolveTargetContainer(importer, source, container);
        }

        BookmarkRange tableRange = (BookmarkRange)importer.ElementFactoryProperty().ᜀ(importer.CurrentTextProperty(), BookmarkStart.b("", 4), importer.IsHiddenProperty(), true);
        // The range falls back from the factory result to the caller's range and then to an empty
        // one, so tableRange is never null past this point.
        if (tableRange == null)
        {
            tableRange = range;
        }
        if (tableRange == null)
        {
            tableRange = new BookmarkRange();
        }

        RowSet rows = new RowSet();
        // The rows must be read and then passed to rows.ᜀ() before BuildTable, which only reads
        // the finished RowSet.
        ReadTableElements(importer, tableRange, rows);
        rows.ᜀ();
        Table table = BuildTable(importer, tableRange, rows);

        // A table that would directly follow another table gets a paragraph with a hidden break
        // character placed between them.
        if (container.LastChild is Table)
        {
            container.ᜀ((IDocumentObject)CreateHiddenParagraph(importer.Document()));
        }
        container.ᜀ((IDocumentObject)table);
    }

    private static Paragraph CreateHiddenParagraph(Document document)
    {
        return new Paragraph(document)
        {
            BreakCharacterFormat = 
            {
                Hidden = true
            }
        };
    }

    private static Table BuildTable(DocumentImporter importer, BookmarkRange range, RowSet rows)
    {
        Table table = new Table(importer.Document());
        // This value is computed once per table and used for every width entry that holds
        // int.MinValue.
        int defaultWidth = ComputeDefaultCellWidth(importer, range, rows);
        int rowCount = rows.Count;

        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            CellGrid grid = rows.ᜀ(rowIndex);
            ((DocumentObject)table).ᜀ((IDocumentObject)new TableRow(importer.Document(), grid.ᜂ()));
            int cellCount = grid.Count;

            for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
            {
                sprή source = grid.ᜀ(cellIndex);
                TableCell cell = source.ᜁ() == null ? new TableCell(importer.Document()) : source.ᜁ();
                // Cells that continue a horizontal merge are not added to the row; their columns
                // are covered by the GridSpan of the start cell.
                if (source.ᜃ() == CellMerge.Continue)
                {
                    continue;
                }

                // The width in twips is summed over the columns this cell spans; for example, a
                // span of 2 over entries 1440 and int.MinValue with a default of 2160 gives 3600
                // twips, which is 180 points. Columns past the range's entry count add nothing.
                int width = 0;
                for (int span = 0; span < source.ᜂ(); span++)
                {
                    if (range == null || cellIndex + span >= range.ᜀ().Count)
                    {
                        continue;
                    }
                    CellEntry entry = range.ᜀ().ᜀ(cellIndex + span);
                    if (entry != null)
                    {
                        width += entry.ᜁ() == int.MinValue ? defaultWidth : entry.ᜁ();
                    }
                    if (entry.ᜀ() == BookmarkStart.b("", 12))
                    {
                        table.TableFormat.LayoutType = LayoutType.Fixed;
                    }
                }

                // A cell that continues a vertical merge takes its format from the nearest cell
                // above it that does not continue the merge.
                if (source.ᜄ() == CellMerge.Continue)
                {
                    TableCell startCell = FindMergeStartCell(rows, rowIndex, cellIndex);
                    if (startCell != null)
                    {
                        startCell.CellFormat.CopyPropertiesTo(cell.CellFormat);
                    }
                }

                cell.Width = width / 20f;
                cell.WidthType = FtsWidth.Point;
                if (source.ᜃ() == CellMerge.Start)
                {
                    // For a Start cell, the span is counted from its row, so Start, Continue,
                    // Continue followed by a plain cell gives 3.
                    cell.GridSpan = CountMergedCells(grid, cellIndex);
                }
                else
                {
                    cell.GridSpan = (short)source.ᜂ();
                }
                cell.CellFormat.HorizontalMerge = source.ᜃ();
                cell.CellFormat.VerticalMerge = source.ᜄ();
                table.LastRow.Cells.Add(cell);
            }

            // table.LastRow is added again grid.ᜁ() minus one times, so a value of 1 or less adds
            // no further rows.
            for (int repeat = 1; repeat < grid.ᜁ(); repeat++)
            {
                ((DocumentObject)table).ᜀ((IDocumentObject)table.LastRow);
            }
        }

        if (range != null)
        {
            string direction = range.ᜃ();
            if (direction != null)
            {
                if (direction == BookmarkStart.b("", 12))
                {
                    table.TableFormat.Bidi = true;
                }
                else if (direction == BookmarkStart.b("", 12))
                {
                    table.TableFormat.Bidi = false;
                }
            }
            // The alignment is a direct cast of the range's numeric value to RowAlignment.
            table.TableFormat.HorizontalAlignment = (RowAlignment)range.ᜄ();
        }

        // The preferred width is set only when the range has an explicit width, and that width is
        // narrowed to short twips.
        if (range != null && range.ᜁ() != int.MinValue)
        {
            table.PreferredWidth = new PreferredWidth(WidthType.Twip, (short)range.ᜁ());
        }

        if (range != null && range.ᜂ().ᜀ().ᜃ())
        {
            table.TableFormat.RowIndent = (float)range.ᜂ().ᜀ().ᜂ();
        }

        return table;
    }

    /// <summary>
    /// Counting starts at 1 for the start cell and adds each consecutive Continue cell to its
    /// right, stopping at the first other cell or at the row's end.
    /// </summary>
    private static short CountMergedCells(CellGrid grid, int cellIndex)
    {
        short span = 1;
        int next = cellIndex + 1;
        int count = grid.Count;
        while (next < count && grid.ᜀ(next).ᜃ() == CellMerge.Continue)
        {
            span++;
            next++;
        }
        return span;
    }

    /// <summary>
    /// Walks upward from the row above, returning the stored cell of the first entry at this column
    /// that does not continue a vertical merge. It returns null for the first row, when a shorter
    /// row above lacks the column, or when no such entry exists.
    /// </summary>
    private static TableCell FindMergeStartCell(RowSet rows, int rowIndex, int cellIndex)
    {
        if (rows == null)
        {
            return null;
        }

        for (int index = rowIndex - 1; index >= 0; index--)
        {
            CellGrid grid = rows.ᜀ(index);
            if (cellIndex >= grid.Count)
            {
                return null;
            }
            sprή source = grid.ᜀ(cellIndex);
            if (source.ᜄ() != CellMerge.Continue)
            {
                return source.ᜁ();
            }
        }
        return null;
    }

    /// <summary>
    /// Splits the width that fixed entries leave free evenly among the automatic columns, using
    /// integer division. For example, a client width of 9360, entries 2000 and int.MinValue, and
    /// rows.ᜂ() of 4 give (9360 - 2000) / (1 + 2) = 2453. It returns 0 when no section or range
    /// exists or when no automatic column exists.
    /// </summary>
    private static int ComputeDefaultCellWidth(DocumentImporter importer, BookmarkRange range, RowSet rows)
    {
        int result = 0;
        Run section = sprᾌ.FindSection(importer, importer.SectionListProperty(), importer.PendingTextProperty());
        if (section == null)
        {
            return result;
        }

        // ClientWidth is in points and is rounded to twips so that it matches the range's entry
        // widths.
        int clientWidth = UnitConverter.PointsToTwipsRounded(section.ᜁ().PageSetup.ClientWidth);
        int autoCount = 0;
        int fixedWidth = 0;
        if (range == null)
        {
            return result;
        }

        int totalWidth = range.ᜁ() == int.MinValue ? clientWidth : range.ᜁ();
        foreach (CellEntry entry in range.ᜀ())
        {
            if (entry.ᜁ() != int.MinValue)
            {
                fixedWidth += entry.ᜁ();
            }
            else
            {
                autoCount++;
            }
        }

        // Columns counted by rows.ᜂ() beyond the range's entries have no width entry, so each one
        // is treated as automatic.
        if (rows.ᜂ() > range.ᜀ().Count)
        {
            autoCount += rows.ᜂ() - range.ᜀ().Count;
        }

        if (autoCount > 0)
        {
            result = (totalWidth - fixedWidth) / autoCount;
        }
        return result;
    }

    private static void SkipLeadingElements(DocumentImporter importer)
    {
        AttributeReader reader = importer.Tokenizer();
        // ReadAlignment is called repeatedly for as long as reader.ᜧ() holds.
        while (reader.ᜧ())
        {
            importer.ReadAlignment(reader);
        }
    }

    private static void ReadTableElements(DocumentImporter importer, BookmarkRange range, RowSet rows)
    {
        AttributeReader reader = importer.Tokenizer();
        // Each element is dispatched by its name, and a null or unmatched name is passed to
        // reader.ᜂ().
        while (reader.ᜃ(BookmarkStart.b("", 4)))
        {
            string name = reader.ᜭ();
            if (name == null)
            {
                reader.ᜂ();
            }
            else if (name == BookmarkStart.b("", 4))
            {
                BookmarkWriter.ᜀ(importer, range);
            }
            else if (name == BookmarkStart.b("", 4))
            {
                ReadBookmarks(importer, range);
            }
            else if (name == BookmarkStart.b("", 4))
            {
                CellWriter2.ᜀ(importer, rows, range);
            }
            else if (name == BookmarkStart.b("", 4))
            {
                ReadRowGroup(importer, rows, range);
            }
            else if (name == BookmarkStart.b("", 4))
            {
                ReadHeaderRowGroup(importer, range, rows);
            }
            else
            {
                reader.ᜂ();
            }
        }
    }

    /// <summary>
    /// This loop handles only one element name and passes every other element to reader.ᜂ().
    /// </summary>
    private static void ReadBookmarks(DocumentImporter importer, BookmarkRange range)
    {
        AttributeReader reader = importer.Tokenizer();
        while (reader.ᜃ(BookmarkStart.b("", 0)))
        {
            string name = reader.ᜭ();
            if (name != null && name == BookmarkStart.b("", 0))
            {
                BookmarkWriter.ᜀ(importer, range);
            }
            else
            {
                reader.ᜂ();
            }
        }
    }

    private static void ReadRowGroup(DocumentImporter importer, RowSet rows, BookmarkRange range)
    {
        AttributeReader reader = importer.Tokenizer();
        while (reader.ᜃ(BookmarkStart.b("", 10)))
        {
            string name = reader.ᜭ();
            if (name != null && name == BookmarkStart.b("", 10))
            {
                CellWriter2.ᜀ(importer, rows, range);
            }
            else
            {
                reader.ᜂ();
            }
        }
    }

    /// <summary>
    /// Apart from its loop string, this differs from ReadRowGroup only in passing true as the extra
    /// argument to CellWriter2.ᜀ.
    /// </summary>
    private static void ReadHeaderRowGroup(DocumentImporter importer, BookmarkRange range, RowSet rows)
    {
        AttributeReader reader = importer.Tokenizer();
        while (reader.ᜃ(BookmarkStart.b("", 0)))
        {
            string name = reader.ᜭ();
            if (name != null && name == BookmarkStart.b("", 0))
            {
                CellWriter2.ᜀ(importer, rows, range, true);
            }
            else
            {
                reader.ᜂ();
            }
        }
    }
}
