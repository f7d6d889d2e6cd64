/*
 * Emits WordprocessingML for a date content control, a document body and tables, with element
 * names looked up in tagNames and each writer.aezt call matched by a later no-argument writer.aezq
 * call. Control runs WriteBody to WriteBodyRegion, and tables go WriteTable, WriteRows, WriteRow
 * or WriteSdtRow, WriteCells, then WriteCell or WriteSdtCell, which calls WriteBodyRegion again
 * for cell contents. The fields permissionOpen and inBookmark carry state across these calls.
 * After every row, pendingBookmarkIds is written out and cleared and cellGroupBookmarkIds is
 * emptied, so neither list carries into the next row.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Writes the date block and only the children whose values are set: DateTime.MinValue,
    /// CalendarType.None, a null or empty format and a Lid of -1 each mean the value is absent, so
    /// an SdtDate with all four unset gives an empty block.
    /// </summary>
    private void WriteDate(SdtDate sdtdate)
    {
        writer.aezt("w", tagNames["w-content"]);
        if (sdtdate.FullDate != DateTime.MinValue)
            writer.aezq("w", "fullDate", tagNames["w-namespace"], SdtDate.FormatFullDate(sdtdate.FullDate));
        if (sdtdate.CalendarType != CalendarType.None)
        {
            writer.aezt("w", tagNames["w-calendar"]);
            writer.aezq("w", "val", tagNames["w-namespace"], GetCalendarName(sdtdate.CalendarType));
            writer.aezq();
        }
        if (!string.IsNullOrEmpty(sdtdate.DateFormat))
        {
            writer.aezt("w", tagNames["w-dateFormat"]);
            writer.aezq("w", "val", tagNames["w-namespace"], sdtdate.DateFormat);
            writer.aezq();
        }
        if (sdtdate.Lid != -1)
        {
            writer.aezt("w", tagNames["w-lid"]);
            writer.aezq("w", "val", tagNames["w-namespace"], FormatLocaleId(sdtdate.Lid));
            writer.aezq();
        }
        writer.aezq();
    }

    /// <summary>
    /// Maps each listed calendar to a fixed lowercase name; None and any unlisted value give null,
    /// which WriteDate avoids by calling this only when the type is not None.
    /// </summary>
    private string GetCalendarName(CalendarType calendarType)
    {
        switch (calendarType)
        {
            case CalendarType.Default:
                return "gregorian";
            case CalendarType.GregorianArabic:
                return "arabic";
            case CalendarType.GregorianMiddleEastFrench:
                return "hebrew";
            case CalendarType.GregorianEnglish:
                return "taiwan";
            case CalendarType.GregorianTransliteratedEnglish:
                return "english";
            case CalendarType.GregorianTransliteratedFrench:
                return "xlitEnglish";
            case CalendarType.Hebrew:
                return "xlitFrench";
            case CalendarType.Hijri:
                return "saka";
            case CalendarType.Japan:
                return "japan";
            case CalendarType.Korean:
                return "korea";
            case CalendarType.Saka:
                return "thai";
            case CalendarType.Taiwan:
                return "hijri";
            case CalendarType.Thai:
                return "none";
            case CalendarType.None:
            default:
                return null;
        }
    }

    /// <summary>
    /// The permission start is written before any item only when the body's first paragraph item is
    /// a PermissionStart. The matching end is written after all items only when the last paragraph
    /// item is a PermissionEnd.
    /// </summary>
    private void WriteBody(Body body)
    {
        writer.aezt("w", tagNames["w-body"]);
        BodyRegion item = null;
        if (body != null)
        {
            PermissionStart permissionStart = body.FirstParagraphItem() as PermissionStart;
            if (permissionStart != null)
            {
                permissionOpen = true;
                WritePermissionStart(permissionStart);
            }
        }
        for (int i = 0; i < body.Items.Count; i++)
        {
            item = body.Items[i];
            WriteBodyRegion(item, false);
        }
        if (body != null)
        {
            PermissionEnd permissionEnd = body.LastParagraphItem() as PermissionEnd;
            if (permissionEnd != null)
                WritePermissionEnd(permissionEnd);
        }
        // Cleared unconditionally so a permission range opened here does not stay open for content
        // written after the body.
        permissionOpen = false;
        writer.aezq();
    }

    /// <summary>
    /// Returns without output for a null table or one with no rows, so no table element is ever
    /// written without at least one row.
    /// </summary>
    private void WriteTable(Table table)
    {
        if (table == null)
            return;
        if (table.Rows.Count <= 0)
            return;
        // The grid is updated before any markup is written, and styling runs only when cell widths
        // have not already been calculated.
        table.UpdateTableGrid();
        writer.aezt("w", tagNames["w-tbl"]);
        if (!table.IsHasCaculatedCellWidth)
            table.ApplyStyle();
        WriteRowFormat(table.TableFormat, table);
        WriteTable2(table);
        WriteRows(table.Rows);
        writer.aezq();
    }

    /// <summary>
    /// The revision flags come from the first row's owning table and are passed unchanged to every
    /// row. A row with no owning table gives false for both.
    /// </summary>
    private void WriteRows(RowCollection rows)
    {
        if (rows.Count <= 0)
            return;
        bool isCellInsertRevision = rows[0].OwnerTable == null ? false : rows[0].OwnerTable.IsInsertRevision;
        bool isCellDeleteRevision = rows[0].OwnerTable == null ? false : rows[0].OwnerTable.IsDeleteRevision;
        foreach (TableRow row in rows)
        {
            if (row is StructureDocumentTagRow)
                WriteSdtRow((StructureDocumentTagRow)row, isCellInsertRevision, isCellDeleteRevision);
            else
                WriteRow(row, isCellInsertRevision, isCellDeleteRevision);
            // With three rows, pending bookmark ids are flushed and the cell-group ids cleared
            // three times, once after each row's closing element.
            FlushPendingProperties();
            cellGroupBookmarkIds.Clear();
        }
    }

    /// <summary>
    /// Only the first entry of SdtRows is written. When SdtRows is empty, the structure row itself
    /// is written as an ordinary row.
    /// </summary>
    private void WriteSdtRow(StructureDocumentTagRow structureRow, bool IsRowInsertRevision, bool IsRowDeleteRevision)
    {
        if (structureRow == null)
            return;
        writer.aezt("w", tagNames["w-sdt"]);
        WriteSdtProperties(structureRow.SDTProperties);
        // End properties are written only when a break format exists and is not the default.
        if (structureRow.BreakCharacterFormat != null)
        {
            if (!structureRow.BreakCharacterFormat.IsDefault)
            {
                writer.aezt("w", tagNames["w-sdtEndPr"]);
                WriteRunProperties(structureRow.BreakCharacterFormat);
                writer.aezq();
            }
        }
        writer.aezt("w", tagNames["w-sdtContent"]);
        if (structureRow.SdtRows.Count <= 0)
            WriteRow(structureRow, IsRowInsertRevision, IsRowDeleteRevision);
        else
            WriteRow(structureRow.SdtRows[0], IsRowInsertRevision, IsRowDeleteRevision);
        // Closes the content element and then the outer sdt element opened above.
        writer.aezq();
        writer.aezq();
    }

    /// <summary>
    /// Writes ids in list order, then clears the list so each id is written once. For two pending
    /// ids, WriteIdElement runs twice and the list is left empty.
    /// </summary>
    private void FlushPendingProperties()
    {
        if (pendingBookmarkIds.Count > 0)
        {
            int begin = 0, end;
            end = pendingBookmarkIds.Count;
            for (int i = begin; i < end; i++)
            {
                WriteIdElement(pendingBookmarkIds[i]);
            }
            pendingBookmarkIds.Clear();
        }
    }

    private void WriteRow(TableRow row, bool IsRowInsertRevision, bool IsRowDeleteRevision)
    {
        writer.aezt("w", tagNames["w-tr"]);
        WriteTableRowProperties(row);
        WriteCells(row.Cells);
        writer.aezq();
    }

    private void WriteCells(CellCollection cells)
    {
        foreach (TableCell cell in cells)
        {
            if (cell is StructureDocumentTagCell)
                WriteSdtCell((StructureDocumentTagCell)cell);
            else
                WriteCell(cell);
        }
    }

    /// <summary>
    /// For types other than None and RichText, a leading BookmarkStart is written before the sdt
    /// element and a trailing BookmarkEnd after it, outside the control. inBookmark is reset at the
    /// end whatever the type.
    /// </summary>
    private void WriteSdtCell(StructureDocumentTagCell structureCell)
    {
        if (structureCell == null)
            return;
        if (structureCell.SDTProperties.SDTType != SdtType.None
            && structureCell.SDTProperties.SDTType != SdtType.RichText)
        {
            BookmarkStart bookmarkStart = structureCell.FirstParagraphItem() as BookmarkStart;
            if (bookmarkStart != null)
            {
                inBookmark = true;
                WriteBookmarkStart(bookmarkStart);
            }
        }
        writer.aezt("w", tagNames["w-sdt"]);
        WriteSdtProperties(structureCell.SDTProperties);
        // Unlike WriteSdtRow, end properties are written whenever the break format is not null,
        // default or not.
        if (structureCell.BreakCharacterFormat != null)
        {
            writer.aezt("w", tagNames["w-sdtEndPr"]);
            WriteRunProperties(structureCell.BreakCharacterFormat);
            writer.aezq();
        }
        writer.aezt("w", tagNames["w-sdtContent"]);
        WriteCell(structureCell);
        writer.aezq();
        writer.aezq();
        if (structureCell.SDTProperties.SDTType != SdtType.None
            && structureCell.SDTProperties.SDTType != SdtType.RichText)
        {
            BookmarkEnd bookmarkEnd = structureCell.LastParagraphItem() as BookmarkEnd;
            if (bookmarkEnd != null)
                WriteBookmarkEnd(bookmarkEnd);
        }
        inBookmark = false;
    }

    private void WriteCell(TableCell cell)
    {
        int itemCount;
        BodyRegion item = null;
        writer.aezt("w", tagNames["w-tc"]);
        WriteCellFormat(cell.CellFormat);
        // A cell with no items still gets a paragraph holding a run and text element, because
        // WordprocessingML needs at least one paragraph in each table cell.
        if (cell.Items.Count <= 0)
        {
            writer.aezt("w", tagNames["w-p"]);
            writer.aezt("w", tagNames["w-r"]);
            writer.aezt("w", tagNames["w-t"]);
            writer.aezq("xml", "space", tagNames["space_attr"], "preserve");
            writer.aezq();
            WriteRunProperties(cell.CharacterFormat);
            writer.aezq();
            writer.aezq();
        }
        else
        {
            itemCount = 0;
            item = null;
            while (itemCount < cell.Items.Count)
            {
                item = cell.Items[itemCount];
                WriteBodyRegion(item, false);
                itemCount++;
            }
            // The format requires a cell to end with a paragraph, so an empty one is added when
            // the last item is a table.
            if (cell.Items.LastItem.DocumentObjectType == DocumentObjectType.Table)
            {
                writer.aezt("w", tagNames["w-p"]);
                writer.aezq();
            }
        }
        writer.aezq();
    }

    private void CompareCharacterFormats(CharacterFormat format, CharacterFormat other)
    {
    }
}
