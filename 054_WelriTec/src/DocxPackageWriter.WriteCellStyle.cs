/*
 * Writes a table row's formatting and a table cell's conditional-style flags to the writer, along
 * with the row's title, description, revision markers and paddings. WriteCellStyle finds the
 * paragraph's cell, row, table and table style. It uses IsStyleConditionApplied to decide whether
 * anything is written, then works out the row-based flags. WriteRowFormat writes the row
 * properties; when it is given a table it also writes the table-level parts, and it can call
 * itself once more to write a format revision. The instance fields isWritingRevision and
 * IncludeTableStyle are shared across those nested calls. Each writer.aezt call here is later
 * closed by a no-argument writer.aezq call.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// The paragraph must sit in a table cell, because OwnerTextBody is cast to TableCell and then
    /// dereferenced. Nothing is written if the table style is not found, if it has no conditional
    /// styles, or if IsStyleConditionApplied returns false.
    /// </summary>
    void WriteCellStyle(Paragraph paragraph)
    {
        int rowIndex;
        Table table;
        // Every string in this method comes from BookmarkStart.b with this same key.
        int key = 8;
        string firstRow;
        string lastRow;
        string firstColumn;
        string lastColumn;
        string oddVBand;
        string evenVBand;
        string oddHBand;
        string evenHBand;
        string firstRowFirstColumn;
        string firstRowLastColumn;
        string lastRowFirstColumn;
        string lastRowLastColumn;
        Dictionary<WelriTec.Documents.ConditionalFormattingCode, TableStyle2>.KeyCollection.Enumerator enumerator;
        string conditionalStyle;
        TableCell ownerTextBody = paragraph.OwnerTextBody as TableCell;
        IStyle style = document.Styles.FindByName(ownerTextBody.OwnerRow.OwnerTable.TableStyleName, StyleType.TableStyle);
        if ((style != null) && ((style as TableStyle2).GetConditionalStyles().Count > 0))
        {
            ownerTextBody.GetCellIndex();
            rowIndex = ownerTextBody.OwnerRow.GetRowIndex();
            table = ownerTextBody.OwnerRow.OwnerTable;
            // This test only checks column conditions and first-cell corner conditions, so a style
            // that has only row conditions writes nothing for the cell.
            if (IsStyleConditionApplied(style, rowIndex, table))
            {
                // Each flag starts as the default string from BookmarkStart.b. Only the four row
                // cases in the switch below replace a flag; the column and corner flags keep their
                // defaults.
                firstRow = BookmarkStart.b("", key);
                lastRow = BookmarkStart.b("", key);
                firstColumn = BookmarkStart.b("", key);
                lastColumn = BookmarkStart.b("", key);
                oddVBand = BookmarkStart.b("", key);
                evenVBand = BookmarkStart.b("", key);
                oddHBand = BookmarkStart.b("", key);
                evenHBand = BookmarkStart.b("", key);
                firstRowFirstColumn = BookmarkStart.b("", key);
                firstRowLastColumn = BookmarkStart.b("", key);
                lastRowFirstColumn = BookmarkStart.b("", key);
                lastRowLastColumn = BookmarkStart.b("", key);
                enumerator = (style as TableStyle2).GetConditionalStyles().Keys.GetEnumerator();
                try
                {
                    // The loop goes over every conditional-style key of the table style. Keys not
                    // handled in the switch, such as the column codes, are skipped.
                    while (enumerator.MoveNext())
                    {
                        switch (enumerator.Current)
                        {
                            case WelriTec.Documents.ConditionalFormattingCode.OddRowBanding:
                            {
                                // The band uses zero-based row indexes. In a five-row table with
                                // banding on, rows 1 and 3 match here; row 4 is left out because
                                // it is the last row.
                                if ((rowIndex != (table.Rows.Count - 1)) && ((rowIndex % 2) == 1) && table.ApplyStyleForBandedRows)
                                {
                                    oddHBand = BookmarkStart.b("", key);
                                }
                                break;
                            }
                            case WelriTec.Documents.ConditionalFormattingCode.EvenRowBanding:
                            {
                                // In the same five-row table only row 2 matches. Row 0 is the
                                // header row and row 4 is the last row, so neither counts as an
                                // even band.
                                if ((rowIndex != 0) && (rowIndex != (table.Rows.Count - 1)) && ((rowIndex % 2) == 0) && table.ApplyStyleForBandedRows)
                                {
                                    evenHBand = BookmarkStart.b("", key);
                                }
                                break;
                            }
                            case WelriTec.Documents.ConditionalFormattingCode.FirstRow:
                            {
                                if ((rowIndex == 0) && table.ApplyStyleForHeaderRow)
                                {
                                    firstRow = BookmarkStart.b("", key);
                                }
                                break;
                            }
                            case WelriTec.Documents.ConditionalFormattingCode.LastRow:
                            {
                                // The rowIndex != 0 check means a one-row table is never treated
                                // as having a last row, so only the first-row case can apply to
                                // it.
                                if ((rowIndex != 0) && (rowIndex == (table.Rows.Count - 1)) && table.ApplyStyleForLastRow)
                                {
                                    lastRow = BookmarkStart.b("", key);
                                }
                                break;
                            }
                        }
                    }
                }
                finally
                {
                    enumerator.Dispose();
                }
                // The combined string is written first, followed by each of the twelve flags
                // separately in a fixed order.
                conditionalStyle = firstRow + lastRow + firstColumn + lastColumn + oddVBand + evenVBand + oddHBand + evenHBand + firstRowLastColumn + firstRowFirstColumn + lastRowLastColumn + lastRowFirstColumn;
                writer.aezt(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
                writer.aezq(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], conditionalStyle);
                writer.aezq(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], firstRow);
                writer.aezq(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], lastRow);
                writer.aezq(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], firstColumn);
                writer.aezq(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], lastColumn);
                writer.aezq(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], oddVBand);
                writer.aezq(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], evenVBand);
                writer.aezq(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], oddHBand);
                writer.aezq(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], evenHBand);
                writer.aezq(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], firstRowFirstColumn);
                writer.aezq(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], firstRowLastColumn);
                writer.aezq(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], lastRowFirstColumn);
                writer.aezq(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], lastRowLastColumn);
                // Closes the element opened by the aezt call above the flag writes.
                writer.aezq();
            }
        }
    }

    /// <summary>
    /// Returns true as soon as one applicable condition is found. The four column conditions only
    /// need the style key plus the matching table switch; both column-banding codes depend on
    /// ApplyStyleForBandedColumns.
    /// </summary>
    bool IsStyleConditionApplied(IStyle style, int rowIndex, Table table)
    {
        if ((style as TableStyle2).GetConditionalStyles().ContainsKey(WelriTec.Documents.ConditionalFormattingCode.FirstColumn) && table.ApplyStyleForFirstColumn)
        {
            return true;
        }
        if ((style as TableStyle2).GetConditionalStyles().ContainsKey(WelriTec.Documents.ConditionalFormattingCode.LastColumn) && table.ApplyStyleForLastColumn)
        {
            return true;
        }
        if ((style as TableStyle2).GetConditionalStyles().ContainsKey(WelriTec.Documents.ConditionalFormattingCode.OddColumnBanding) && table.ApplyStyleForBandedColumns)
        {
            return true;
        }
        if ((style as TableStyle2).GetConditionalStyles().ContainsKey(WelriTec.Documents.ConditionalFormattingCode.EvenColumnBanding) && table.ApplyStyleForBandedColumns)
        {
            return true;
        }
        // The first-cell corner applies only on row 0, and only when the header-row and
        // first-column switches are both on.
        if ((rowIndex == 0) && (style as TableStyle2).GetConditionalStyles().ContainsKey(WelriTec.Documents.ConditionalFormattingCode.FirstRowFirstCell) && table.ApplyStyleForHeaderRow && table.ApplyStyleForFirstColumn)
        {
            return true;
        }
        // The last-row corner follows the same rule as the LastRow case, so a one-row table
        // returns false here.
        return (rowIndex != 0) && (rowIndex == (table.Rows.Count - 1)) && (style as TableStyle2).GetConditionalStyles().ContainsKey(WelriTec.Documents.ConditionalFormattingCode.LastRowFirstCell) && table.ApplyStyleForLastRow && table.ApplyStyleForFirstColumn;
    }

    /// <summary>
    /// Passing a null table writes only the row-level properties. The revision branches below use
    /// this to write the earlier format without the table-level parts.
    /// </summary>
    void WriteRowFormat(RowFormat rowFormat, Table table)
    {
        int index;
        int count;
        int key = 19;
        // The table-level parts are written only with a table: the opening element, table options,
        // title, description, positioning and alignment. The matching close is at the end of the
        // method.
        if (table != null)
        {
            writer.aezt(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
            WriteRowFormat(rowFormat);
            WriteTableOptions(table);
            WriteTitle(table);
            WriteDescription(table);
            // Positioning is written only for rows whose text wraps around the table.
            if (rowFormat.WrapTextAround)
            {
                WriteTablePositioning(rowFormat.Positioning);
            }
            WriteRowAlignment(rowFormat);
        }
        WriteCellWidth(rowFormat.PreferredWidth);
        WriteCellSpacing(rowFormat);
        WriteRowIndent(rowFormat);
        // Borders are also written when NoBorder is set, so an explicit no-border setting is kept
        // even when the border object otherwise counts as default.
        if (!rowFormat.Borders.IsDefault || rowFormat.Borders.NoBorder)
        {
            WriteRowBorders(rowFormat);
        }
        WriteRowShading(rowFormat);
        WriteRowLayout(rowFormat, table);
        WritePaddings(rowFormat);
        if (table != null)
        {
            // When NodeArray has entries, each one is written through WriteTo. Otherwise the
            // NodeArray2010 entries are written through WriteStreamContent.
            if (table.DocxTableFormat.NodeArray.Count > 0)
            {
                for (index = 0; index < table.DocxTableFormat.NodeArray.Count; index++)
                {
                    table.DocxTableFormat.NodeArray[index].WriteTo(writer.aezo());
                }
            }
            else
            {
                index = 0;
                count = table.DocxTableFormat.NodeArray2010.Count;
                while (index < count)
                {
                    WriteStreamContent(table.DocxTableFormat.NodeArray2010[index]);
                    index++;
                }
            }
            index = 0;
            count = table.DocxTableFormat.NodeArray2010.Count;
            while (index < count)
            {
                WriteStreamContent(table.DocxTableFormat.NodeArray2010[index]);
                index++;
            }
        }
        WriteXmlProps(rowFormat);
        // isWritingRevision stops the nested call from writing a revision again, so at most one
        // level of recursion happens. The flag is cleared after the close call.
        if ((rowFormat.OwnerRow != null) && rowFormat.IsChangedFormat && rowFormat.HasFormatRevision && !this.isWritingRevision)
        {
            this.isWritingRevision = true;
            WriteRevisionInfo(BookmarkStart.b("", key), rowFormat.FormatRevision);
            // The revision's row format is passed with a null table, so the nested output holds
            // only row-level properties.
            WriteRowFormat(rowFormat.FormatRevision.abwg() as RowFormat, null);
            this.writer.aezq();
            this.isWritingRevision = false;
        }
        // This branch covers formats owned by a table. IncludeTableStyle guards the recursion in
        // the same way, but here the table is passed on, so the table-level parts are written
        // inside the revision too.
        if ((rowFormat.OwnerBase is Table) && rowFormat.IsChangedFormat && rowFormat.HasFormatRevision && !this.IncludeTableStyle)
        {
            this.IncludeTableStyle = true;
            WriteRevisionInfo(BookmarkStart.b("", key), rowFormat.FormatRevision);
            WriteRowFormat(rowFormat.FormatRevision.abwg() as RowFormat, table);
            this.writer.aezq();
            this.IncludeTableStyle = false;
        }
        // Closes the element opened at the start of the method, after the row revision markers.
        if (table != null)
        {
            WriteRowRevision(rowFormat);
            writer.aezq();
        }
    }

    /// <summary>
    /// Nothing is written when the title is null or empty.
    /// </summary>
    void WriteTitle(Table table)
    {
        int key = 18;
        if (!string.IsNullOrEmpty(table.Title))
        {
            writer.aezt(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
            writer.aezq(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], table.Title);
            writer.aezq();
        }
    }

    /// <summary>
    /// Nothing is written when the description is null or empty, in the same way as WriteTitle.
    /// </summary>
    void WriteDescription(Table table)
    {
        int key = 0x11;
        if (!string.IsNullOrEmpty(table.TableDescription))
        {
            writer.aezt(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
            writer.aezq(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], table.TableDescription);
            writer.aezq();
        }
    }

    /// <summary>
    /// The owning table is checked first and the row itself second, so one call can write up to two
    /// markers. At each level a delete revision is checked before an insert revision, so only one
    /// of the two is written per level.
    /// </summary>
    void WriteRowRevision(RowFormat rowFormat)
    {
        Table ownerTable;
        int key = 14;
        if ((rowFormat.OwnerRow != null) && (rowFormat.OwnerRow.OwnerTable != null))
        {
            ownerTable = rowFormat.OwnerRow.OwnerTable;
            if (ownerTable.IsDeleteRevision)
            {
                WriteEmptyRevision(BookmarkStart.b("", key));
                writer.aezq();
            }
            else if (ownerTable.IsInsertRevision)
            {
                WriteEmptyRevision(BookmarkStart.b("", key));
                writer.aezq();
            }
        }
        if (rowFormat.OwnerBase is TableRow)
        {
            if (rowFormat.IsDeleteRevision)
            {
                WriteEmptyRevision(BookmarkStart.b("", key));
                writer.aezq();
            }
            else if (rowFormat.IsInsertRevision)
            {
                WriteEmptyRevision(BookmarkStart.b("", key));
                writer.aezq();
            }
        }
    }

    /// <summary>
    /// The padding element is written when the paddings differ from the default or when HasValue(3)
    /// is true. The element is opened around the Paddings overload of WritePaddings and closed
    /// after it.
    /// </summary>
    void WritePaddings(RowFormat rowFormat)
    {
        int key = 6;
        if (!rowFormat.Paddings.IsDefault || rowFormat.HasValue(3))
        {
            writer.aezt(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
            WritePaddings(rowFormat.Paddings);
            writer.aezq();
        }
    }
}
