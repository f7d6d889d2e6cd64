/*
 * Writes WordprocessingML markup for date content-control settings, the document body, and tables
 * down to rows and cells. WriteTable picks a row format, writes it, then hands the rows to
 * WriteRows. Each row goes to WriteRow, or to WriteSdtRow when it is a tag row; WriteCells splits
 * cells the same way. Each vcr call that opens an element is matched by a vcq call at the same
 * nesting level, so the order of the calls shapes the output tree. Bookmark state in
 * pendingBookmarkIds, cellGroupBookmarkIds and inBookmark is flushed or reset per row and per tag
 * cell.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter
{
    /// <summary>
    /// Writes the date settings inside w:date, emitting each child only when its value differs from
    /// the value that marks it unset.
    /// </summary>
    private void WriteSdtDate(SdtDate date)
    {
        writer.vcr("date", namespaceMap["w"]);
        {
            // DateTime.MinValue means no full date, so the fullDate attribute is left out; other
            // values are formatted by SdtDate.ahme.
            if (date.FullDate != DateTime.MinValue)
            {
                writer.vcp("w", "fullDate", namespaceMap["w"], SdtDate.ahme(date.FullDate));
            }
            // CalendarType.None skips the calendar element entirely.
            if (date.CalendarType != CalendarType.None)
            {
                writer.vcr("calendar", namespaceMap["w"]);
                writer.vcp("w", "val", namespaceMap["w"], GetCalendarName(date.CalendarType));
                writer.vcq();
            }
            if (!string.IsNullOrEmpty(date.DateFormat))
            {
                writer.vcr("dateFormat", namespaceMap["w"]);
                writer.vcp("w", "val", namespaceMap["w"], date.DateFormat);
                writer.vcq();
            }
            // A Lid of -1 marks an unset locale, so the lid element is omitted.
            if (date.Lid != -1)
            {
                writer.vcr("lid", namespaceMap["w"]);
                writer.vcp("w", "val", namespaceMap["w"], GetLocaleName(date.Lid));
                writer.vcq();
            }
        }
        writer.vcq();
    }

    /// <summary>
    /// Maps a calendar type to its markup name, e.g. Hijri gives "hijri" and GregorianEnglish gives
    /// "gregorianUs"; None and any unlisted value yield null.
    /// </summary>
    private string GetCalendarName(CalendarType calendarType)
    {
        switch (calendarType)
        {
            case CalendarType.Default: return "default";
            case CalendarType.GregorianArabic: return "gregorianArabic";
            case CalendarType.GregorianMiddleEastFrench: return "gregorianMeFrench";
            case CalendarType.GregorianEnglish: return "gregorianUs";
            case CalendarType.GregorianTransliteratedEnglish: return "gregorianXlitEnglish";
            case CalendarType.GregorianTransliteratedFrench: return "gregorianXlitFrench";
            case CalendarType.Hebrew: return "hebrew";
            case CalendarType.Hijri: return "hijri";
            case CalendarType.Japan: return "japan";
            case CalendarType.Korean: return "korean";
            case CalendarType.Saka: return "saka";
            case CalendarType.Taiwan: return "taiwan";
            case CalendarType.Thai: return "thai";
            default: return null;
        }
    }

    /// <summary>
    /// Writes every body region in order, passing false as the second argument, the same way cell
    /// contents are written.
    /// </summary>
    private void WriteBody(Body body)
    {
        writer.vcr("body", namespaceMap["w"]);
        BodyRegion item = null;
        for (int i = 0; i < body.Items.Count; i++)
        {
            item = body.Items[i];
            WriteBodyRegion(item, false);
        }
        writer.vcq();
    }

    /// <summary>
    /// Writes a table as w:tbl, with the table-level properties before the rows.
    /// </summary>
    private void WriteTable(Table table)
    {
        table.bjc();
        writer.vcr("tbl", namespaceMap["w"]);
        if (table.Rows.Count <= 0)
            return;
        // ApplyStyle runs only while cell widths have not been calculated, so repeated writes do
        // not reapply the style.
        if (!table.IsHasCaculatedCellWidth)
        {
            table.ApplyStyle();
        }
        RowFormat format = null;
        // The format comes from DocxTableFormat when it has one, otherwise from the first row.
        if (table.DocxTableFormat.HasFormat)
        {
            format = table.DocxTableFormat.Format;
        }
        else
        {
            format = table.Rows[0].RowFormat;
        }
        // A table format with any border overrides both choices; for example, a bordered
        // TableFormat wins even when DocxTableFormat has a format.
        if (!table.TableFormat.Borders.NoBorder)
        {
            format = table.TableFormat;
        }
        WriteRowFormat(format, table);
        WriteTable2(table);
        WriteRows(table.Rows);
        writer.vcq();
    }

    /// <summary>
    /// Writes each row, treating tag rows and plain rows separately.
    /// </summary>
    private void WriteRows(RowCollection rows)
    {
        if (rows.Count <= 0)
            return;
        // Revision flags are read once from the first row's owner table and passed to every row;
        // they are false when there is no owner.
        bool isInsert = rows[0].OwnerTable != null && rows[0].OwnerTable.IsInsertRevision;
        bool isDelete = rows[0].OwnerTable != null && rows[0].OwnerTable.IsDeleteRevision;
        foreach (TableRow row in rows)
        {
            if (row is StructureDocumentTagRow)
                WriteSdtRow(row as StructureDocumentTagRow, isInsert, isDelete);
            else
                WriteRow(row, isInsert, isDelete);
            // Flushing after each row places bookmark references right after the row that queued
            // them, and clearing the cell-group ids keeps them from carrying into the next row.
            WritePendingIds();
            cellGroupBookmarkIds.Clear();
        }
    }

    /// <summary>
    /// Wraps a tag row in sdt: properties first, then an optional end-run format, then the content.
    /// </summary>
    private void WriteSdtRow(StructureDocumentTagRow sdtRow, bool isInsert, bool isDelete)
    {
        if (sdtRow == null)
            return;
        writer.vcr("sdt", namespaceMap["w"]);
        {
            WriteSdtProperties2(sdtRow.SDTProperties);
            if (sdtRow.BreakCharacterFormat != null)
            {
                // sdtEndPr is written only for a non-default break format; tag cells write it
                // whenever the format exists.
                if (!sdtRow.BreakCharacterFormat.IsDefault)
                {
                    writer.vcr("sdtEndPr", namespaceMap["w"]);
                    WriteCharacterFormat(sdtRow.BreakCharacterFormat);
                    writer.vcq();
                }
            }
            writer.vcr("sdtContent", namespaceMap["w"]);
            // When inner rows exist, only the row from rql(0) is written; otherwise the tag row
            // itself is written as a plain row.
            if (sdtRow.SdtRows.Count > 0)
            {
                WriteRow(sdtRow.SdtRows.rql(0), isInsert, isDelete);
            }
            else
            {
                WriteRow(sdtRow, isInsert, isDelete);
            }
            writer.vcq();
        }
        writer.vcq();
    }

    /// <summary>
    /// Writes a reference for each queued id in list order, then empties the list.
    /// </summary>
    private void WritePendingIds()
    {
        if (pendingBookmarkIds.Count <= 0)
            return;
        int count = pendingBookmarkIds.Count;
        for (int i = 0; i < count; i++)
        {
            WriteBookmarkReference(pendingBookmarkIds[i]);
        }
        pendingBookmarkIds.Clear();
    }

    private void WriteRow(TableRow row, bool isInsert, bool isDelete)
    {
        writer.vcr("tr", namespaceMap["w"]);
        {
            // GetOwnerContainer is called before the cells, and its result is not used.
            GetOwnerContainer(row);
            WriteCells(row.Cells);
        }
        writer.vcq();
    }

    private void WriteCells(CellCollection cells)
    {
        foreach (TableCell cell in cells)
        {
            if (cell is StructureDocumentTagCell)
                WriteSdtCell(cell as StructureDocumentTagCell);
            else
                WriteCell(cell);
        }
    }

    /// <summary>
    /// For tag types other than None and RichText, a bookmark start is written before the sdt
    /// element and the matching end after it, so the bookmark encloses the whole control.
    /// </summary>
    private void WriteSdtCell(StructureDocumentTagCell sdtCell)
    {
        if (sdtCell == null)
            return;
        if (sdtCell.SDTProperties.SDTType != SdtType.None && sdtCell.SDTProperties.SDTType != SdtType.RichText)
        {
            BookmarkStart start = sdtCell.bmn() as BookmarkStart;
            if (start != null)
            {
                inBookmark = true;
                WriteBookmarkStart(start);
            }
        }
        writer.vcr("sdt", namespaceMap["w"]);
        {
            WriteSdtProperties2(sdtCell.SDTProperties);
            if (sdtCell.BreakCharacterFormat != null)
            {
                writer.vcr("sdtEndPr", namespaceMap["w"]);
                WriteCharacterFormat(sdtCell.BreakCharacterFormat);
                writer.vcq();
            }
            writer.vcr("sdtContent", namespaceMap["w"]);
            WriteCell(sdtCell);
            writer.vcq();
        }
        writer.vcq();
        if (sdtCell.SDTProperties.SDTType != SdtType.None && sdtCell.SDTProperties.SDTType != SdtType.RichText)
        {
            BookmarkEnd end = sdtCell.bnh() as BookmarkEnd;
            if (end != null)
            {
                WriteBookmarkEnd(end);
            }
        }
        // inBookmark is reset even when no start was written.
        inBookmark = false;
    }

    private void WriteCell(TableCell cell)
    {
        writer.vcr("tc", namespaceMap["w"]);
        WriteCellFormat(cell.CellFormat);
        if (cell.Items.Count > 0)
        {
            BodyRegion item = null;
            for (int i = 0; i < cell.Items.Count; i++)
            {
                item = cell.Items[i];
                // For a final paragraph, the cell's character format entries missing from its
                // break format are merged in before writing.
                if (item is Paragraph && i == cell.Items.Count - 1)
                {
                    Paragraph paragraph = item as Paragraph;
                    if (paragraph.BreakCharacterFormat.Sprms != null)
                    {
                        WriteCharacterFormatDiff(paragraph.BreakCharacterFormat, cell.CharacterFormat);
                    }
                }
                WriteBodyRegion(item, false);
            }
            // A cell that ends with a table gets an empty trailing paragraph after it.
            if (cell.Items.LastItem.DocumentObjectType == DocumentObjectType.Table)
            {
                writer.vcr("p", namespaceMap["w"]);
                writer.vcq();
            }
        }
        else
        {
            // An empty cell still gets one paragraph, styled Normal and carrying the cell's
            // character format.
            writer.vcr("p", namespaceMap["w"]);
            {
                writer.vcr("pPr", namespaceMap["w"]);
                {
                    writer.vcr("pStyle", namespaceMap["w"]);
                    writer.vcp("w", "val", namespaceMap["w"], "Normal");
                    writer.vcq();
                    WriteCharacterFormat(cell.CharacterFormat);
                }
                writer.vcq();
            }
            writer.vcq();
        }
        writer.vcq();
    }

    /// <summary>
    /// Merges in place: each entry of oldFormat whose raw flags are not found in newFormat is added
    /// to newFormat's store, so entries already in newFormat win. For example, if oldFormat has
    /// bold and italic and newFormat has bold, only italic is added. Nothing happens when either
    /// store is null.
    /// </summary>
    private void WriteCharacterFormatDiff(CharacterFormat newFormat, CharacterFormat oldFormat)
    {
        PropertyStore sprms = newFormat.Sprms;
        PropertyStore secondSprms = oldFormat.Sprms;
        WordSprm sprm = null;
        if (secondSprms == null || sprms == null)
            return;
        int count = secondSprms.aeqr();
        for (int i = 0; i < count; i++)
        {
            sprm = secondSprms.aeqw(i);
            if (sprms.aeqx(sprm.GetRawFlags()) == null)
            {
                sprms.aeqv().Add(sprm);
            }
        }
    }
}
