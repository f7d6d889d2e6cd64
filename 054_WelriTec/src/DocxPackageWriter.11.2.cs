/*
 * Serializes check box, drop-down list, combo box and date settings, a body and tables through the
 * shared writer, looking up the second argument of each name-based call in namespaceMap. Control
 * for tables runs WriteTable to WriteRows, then WriteSdtRow or WriteRow, then WriteCells, then
 * WriteSdtCell or WriteCell. Most methods pair a writer.aexu call with a later parameterless
 * writer.aexs call, so any write done between them must itself leave those calls balanced. The
 * body and row writers also share state with the rest of the class: the permissionOpen flag,
 * closedBookmarkIds and openBookmarkIds.
 */
using System;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
    #region private method
    private void WriteCheckBox(SdtCheckBox sdtObject)
    {
        string flag = "¶";
        // A null check box writes nothing, so no aexu call is left without its aexs.
        if (sdtObject != null)
        {
            this.writer.aexu(BookmarkStart.b(flag, 11), namespaceMap[BookmarkStart.b(flag, 11)]);
            if (sdtObject.Checked)
            {
                this.writer.aexr(BookmarkStart.b(flag, 11), namespaceMap[BookmarkStart.b(flag, 11)], BookmarkStart.b(flag, 11));
            }
            else
            {
                this.writer.aexr(BookmarkStart.b(flag, 11), namespaceMap[BookmarkStart.b(flag, 11)], BookmarkStart.b(flag, 11));
            }
            // Ends the first aexu group; the checked-state and unchecked-state groups that follow
            // each have their own aexu and aexs pair.
            this.writer.aexs();
            this.writer.aexu(BookmarkStart.b(flag, 11), namespaceMap[BookmarkStart.b(flag, 11)]);
            sdtObject.CheckedState.cqx();
            this.writer.aexr(BookmarkStart.b(flag, 11), namespaceMap[BookmarkStart.b(flag, 11)], string.Format(BookmarkStart.b(flag, 11), sdtObject.CheckedState.cqx()));
            // The cqw value of the checked state is written only when it is neither null nor
            // empty.
            if (!string.IsNullOrEmpty(sdtObject.CheckedState.cqw()))
            {
                this.writer.aexr(BookmarkStart.b(flag, 11), namespaceMap[BookmarkStart.b(flag, 11)], sdtObject.CheckedState.cqw());
            }
            this.writer.aexs();
            this.writer.aexu(BookmarkStart.b(flag, 11), namespaceMap[BookmarkStart.b(flag, 11)]);
            sdtObject.UncheckedState.cqx();
            this.writer.aexr(BookmarkStart.b(flag, 11), namespaceMap[BookmarkStart.b(flag, 11)], string.Format(BookmarkStart.b(flag, 11), sdtObject.UncheckedState.cqx()));
            // Only null is tested here, so an empty cqw value from the unchecked state still
            // reaches aexr.
            if (sdtObject.UncheckedState.cqw() != null)
            {
                this.writer.aexr(BookmarkStart.b(flag, 11), namespaceMap[BookmarkStart.b(flag, 11)], sdtObject.UncheckedState.cqw());
            }
            this.writer.aexs();
        }
    }
    /// <summary>
    /// Write DropDownList content control
    /// </summary>
    /// <param name="sdtObject"></param>
    private void WriteDropDownList(SdtDropDownList sdtObject)
    {
        string flag = "º";
        // A null or empty LastValue is skipped, but sdtObject itself is not null-checked and must
        // not be null.
        if (!string.IsNullOrEmpty(sdtObject.LastValue))
        {
            this.writer.aexs(BookmarkStart.b(flag, 17), BookmarkStart.b(flag, 17), namespaceMap[BookmarkStart.b(flag, 17)], sdtObject.LastValue);
        }
        #region write SdtListItem object
        // Each list item gets its own aexu and aexs pair, so an empty ListItems collection writes
        // no item groups.
        foreach (SdtListItem sdtListItem in sdtObject.ListItems)
        {
            this.writer.aexu(BookmarkStart.b(flag, 17), namespaceMap[BookmarkStart.b(flag, 17)]);
            // DisplayText is optional and written only when non-empty, while Value on the next
            // write is always passed, even if null.
            if (sdtListItem.DisplayText != null && sdtListItem.DisplayText != string.Empty)
            {
                this.writer.aexs(BookmarkStart.b(flag, 17), BookmarkStart.b(flag, 17), namespaceMap[BookmarkStart.b(flag, 17)], sdtListItem.DisplayText);
            }
            this.writer.aexs(BookmarkStart.b(flag, 17), BookmarkStart.b(flag, 17), namespaceMap[BookmarkStart.b(flag, 17)], sdtListItem.Value);
            this.writer.aexs();
        }
        #endregion
    }
    /// <summary>
    /// Write ComboBox content control
    /// </summary>
    /// <param name="sdtObject"></param>
    private void WriteComboBox(SdtComboBox sdtObject)
    {
        string flag = "»";
        // Same rules as WriteDropDownList: LastValue is written only when non-empty, and ListItems
        // must be non-null.
        if (sdtObject.LastValue != null && sdtObject.LastValue != string.Empty)
        {
            this.writer.aexs(BookmarkStart.b(flag, 4), BookmarkStart.b(flag, 4), namespaceMap[BookmarkStart.b(flag, 4)], sdtObject.LastValue);
        }

        #region write SdtListItem object
        foreach (SdtListItem sdtListItem in sdtObject.ListItems)
        {
            this.writer.aexu(BookmarkStart.b(flag, 4), namespaceMap[BookmarkStart.b(flag, 4)]);
            if (sdtListItem.DisplayText != null && sdtListItem.DisplayText != string.Empty)
            {
                this.writer.aexs(BookmarkStart.b(flag, 4), BookmarkStart.b(flag, 4), namespaceMap[BookmarkStart.b(flag, 4)], sdtListItem.DisplayText);
            }
            this.writer.aexs(BookmarkStart.b(flag, 4), BookmarkStart.b(flag, 4), namespaceMap[BookmarkStart.b(flag, 4)], sdtListItem.Value);
            this.writer.aexs();
        }
        #endregion
    }
    private void WriteDate(SdtDate sdtObject)
    {
        string flag = "ǯ";
        this.writer.aexu(BookmarkStart.b(flag, 1), namespaceMap[BookmarkStart.b(flag, 1)]);
        // DateTime.MinValue counts as no date, so a default SdtDate writes no date value.
        if (sdtObject.FullDate != DateTime.MinValue)
        {
            this.writer.aexs(BookmarkStart.b(flag, 1), BookmarkStart.b(flag, 1), namespaceMap[BookmarkStart.b(flag, 1)], SdtDate.aixa(sdtObject.FullDate));
        }
        // None means no calendar entry, which also keeps GetCalendarTypeName's null result from
        // being written.
        if (sdtObject.CalendarType != CalendarType.None)
        {
            this.writer.aexu(BookmarkStart.b(flag, 1), namespaceMap[BookmarkStart.b(flag, 1)]);
            this.writer.aexs(BookmarkStart.b(flag, 1), BookmarkStart.b(flag, 1), namespaceMap[BookmarkStart.b(flag, 1)], this.GetCalendarTypeName(sdtObject.CalendarType));
            this.writer.aexs();
        }
        if (!string.IsNullOrEmpty(sdtObject.DateFormat))
        {
            this.writer.aexu(BookmarkStart.b(flag, 1), namespaceMap[BookmarkStart.b(flag, 1)]);
            this.writer.aexs(BookmarkStart.b(flag, 1), BookmarkStart.b(flag, 1), namespaceMap[BookmarkStart.b(flag, 1)], sdtObject.DateFormat);
            this.writer.aexs();
        }
        // A Lid of -1 means no locale, so LocaleIdToName is called only for other values.
        if (sdtObject.Lid != -1)
        {
            this.writer.aexu(BookmarkStart.b(flag, 1), namespaceMap[BookmarkStart.b(flag, 1)]);
            this.writer.aexs(BookmarkStart.b(flag, 1), BookmarkStart.b(flag, 1), namespaceMap[BookmarkStart.b(flag, 1)], this.LocaleIdToName(sdtObject.Lid));
            this.writer.aexs();
        }
        // Closes the aexu call at the top of the method, after all optional nested groups are
        // closed.
        this.writer.aexs();
    }
    /// <summary>
    /// Gets the name of a calendar type.
    /// </summary>
    /// <param name="type">CalendarType</param>
    /// <returns></returns>
    private string GetCalendarTypeName(CalendarType type)
    {
        string flag = "ƱӿƲַƱϱƯк";
        // CalendarType.None and any value not listed in the switch give null.
        switch (type)
        {
            case CalendarType.Default:
                return BookmarkStart.b(flag, 17);
            case CalendarType.GregorianArabic:
                return BookmarkStart.b(flag, 17);
            case CalendarType.GregorianMiddleEastFrench:
                return BookmarkStart.b(flag, 17);
            case CalendarType.GregorianEnglish:
                return BookmarkStart.b(flag, 17);
            case CalendarType.GregorianTransliteratedEnglish:
                return BookmarkStart.b(flag, 17);
            case CalendarType.GregorianTransliteratedFrench:
                return BookmarkStart.b(flag, 17);
            case CalendarType.Hebrew: 
                return BookmarkStart.b(flag, 17);
            case CalendarType.Hijri:
                return BookmarkStart.b(flag, 17);
            case CalendarType.Japan:
               return BookmarkStart.b(flag, 17);
            case CalendarType.Korean:
                return BookmarkStart.b(flag, 17);
            case CalendarType.Thai:
                return BookmarkStart.b(flag, 17);
            case CalendarType.Saka:
                return BookmarkStart.b(flag, 17);
            case CalendarType.Taiwan:
                return BookmarkStart.b(flag, 17);
            case CalendarType.None:
                return null;
        }
        return null;
    }
    /// <summary>
    /// Write body content enclosed by its permission start and end.
    /// </summary>
    private void WriteBody(Body body)
    {
        // The outer aexu and the final aexs run even when body is null, so a null body still
        // yields an empty balanced group.
        this.writer.aexu(BookmarkStart.b("«", 2), namespaceMap[BookmarkStart.b("«", 2)]);
        BodyRegion region = null;
        PermissionStart permissionStart = null;
        int index = 0;
        PermissionEnd permissionEnd = null;
        if(body != null)
        {
            // permissionOpen is set before WritePermissionStart runs, so that write and every
            // region write after it run with the flag true.
            permissionStart = body.att() as PermissionStart;
            if (permissionStart != null)
            {
                this.permissionOpen = true;
                this.WritePermissionStart(permissionStart);
            }
            index = 0;
            // Regions are written in collection order, each with false as the second argument of
            // WriteBodyRegion.
            while (index < body.Items.Count)
            {
                region = body.Items[index];
                this.WriteBodyRegion(region, false);
                index++;
            }
            // The permission end is written after all regions, so it closes the range opened by
            // the start above.
            permissionEnd = body.atu() as PermissionEnd;
            if (permissionEnd != null)
            {
                this.WritePermissionEnd(permissionEnd);
            }
        }
        // Cleared even when body is null or has no permission start, so the flag never stays set
        // after this method returns.
        this.permissionOpen = false;
        this.writer.aexs();
    }
    /// <summary>
    /// Write Table
    /// </summary>
    /// <param name="sdtObject"></param>
    private void WriteTable(Table sdtObject)
    {
        if (sdtObject != null)
        {
            // A null table or one with zero rows writes nothing at all.
            if (sdtObject.Rows.Count > 0)
            {

                // bzh runs on the table before any of its output is written.
                sdtObject.bzh();
                this.writer.aexu(BookmarkStart.b("Ǆȭ", 2), namespaceMap[BookmarkStart.b("Ǆȭ", 2)]);
                // ApplyStyle runs only when cell widths are not yet calculated, so a table already
                // prepared is not styled again.
                if (!sdtObject.IsHasCaculatedCellWidth)
                {
                    sdtObject.ApplyStyle();
                }
                // Table-level settings are written first, then WriteTable2, then the rows, all
                // inside the aexu opened just above.
                this.WriteTableContentControl(sdtObject.TableFormat, sdtObject);
                this.WriteTable2(sdtObject);
                this.WriteRows(sdtObject.Rows);
                this.writer.aexs();
            }
        }
    }
    /// <summary>
    /// Write Row
    /// </summary>
    /// <param name="rowCollection"></param>
    private void WriteRows(RowCollection rowCollection)
    {
        if (rowCollection.Count > 0)
        {
            bool isInsertRevision = false;
            bool isDeleteRevision = false;
            // The insert and delete revision flags come from the first row's OwnerTable and apply
            // to every row in the collection; without an owner table both stay false.
            if (rowCollection[0].OwnerTable != null)
            {
                isInsertRevision = rowCollection[0].OwnerTable.IsInsertRevision;
            }
            else
            {
                isInsertRevision = false;
            }
            if (rowCollection[0].OwnerTable != null)
            {
                isDeleteRevision = rowCollection[0].OwnerTable.IsDeleteRevision;
            }
            else
            {
                isDeleteRevision = false;
            }
            // A StructureDocumentTagRow takes the WriteSdtRow path, and every other row takes
            // WriteRow.
            foreach (TableRow rowObject in rowCollection)
            {
                if (rowObject is StructureDocumentTagRow)
                {
                    this.WriteSdtRow(rowObject as StructureDocumentTagRow, isInsertRevision, isDeleteRevision);
                }
                else
                {
                    this.WriteRow(rowObject, isInsertRevision, isDeleteRevision);
                }
                // After each row, the closed ids are written and both id lists are emptied, so ids
                // collected in one row are not carried into the next.
                this.FlushPendingSdtIds();
                this.openBookmarkIds.Clear();
            }
            return;
        }
    }
    private void WriteSdtRow(StructureDocumentTagRow rowObject, bool rowInsertFlag, bool rowDeleteFlag)
    {
        if (rowObject == null)
        {
            return;
        }
        // Two nested aexu groups are opened, at this line and before the row write below, and are
        // closed by the two aexs calls at the end.
        this.writer.aexu(BookmarkStart.b("Ǆȭ", 10), namespaceMap[BookmarkStart.b("Ǆȭ", 10)]);
        this.WriteSdtProperties(rowObject.SDTProperties);
        // The break character format is written only when it exists and is not the default.
        if (rowObject.BreakCharacterFormat != null && !rowObject.BreakCharacterFormat.IsDefault)
        {
            this.writer.aexu(BookmarkStart.b("Ǆȭ", 10), namespaceMap[BookmarkStart.b("Ǆȭ", 10)]);
            this.WriteCharacterProperties(rowObject.BreakCharacterFormat);
            this.writer.aexs();
        }
        this.writer.aexu(BookmarkStart.b("Ǆȭ", 10), namespaceMap[BookmarkStart.b("Ǆȭ", 10)]);
        // When SdtRows has items, only the row from dqw(0) is written; otherwise the tag row
        // itself is written as an ordinary row.
        if (rowObject.SdtRows.Count > 0)
        {
            this.WriteRow(rowObject.SdtRows.dqw(0), rowInsertFlag, rowDeleteFlag);
        }
        else
        {
            this.WriteRow(rowObject, rowInsertFlag, rowDeleteFlag);
        }
        this.writer.aexs();
        this.writer.aexs();
    }

    /// <summary>
    /// Writes one WriteIdElement per entry of closedBookmarkIds, in list order, then empties the
    /// list. An empty list writes nothing.
    /// </summary>
    private void FlushPendingSdtIds()
    {
        int count = this.closedBookmarkIds.Count;
        for (int i = 0; i < count; i++)
        {
            this.WriteIdElement(this.closedBookmarkIds[i]);
        }
        this.closedBookmarkIds.Clear();
        return;
    }
    private void WriteRow(TableRow rowObject, bool rowInsertFlag, bool rowDeleteFlag)
    {
        string flag = "ǰ";
        // Row style is written before the cells, inside one aexu and aexs pair for the row.
        this.writer.aexu(BookmarkStart.b(flag, 15), namespaceMap[BookmarkStart.b(flag, 15)]);
        this.WriteTableRowStyle(rowObject);
        this.WriteCells(rowObject.Cells);
        this.writer.aexs();
    }
    /// <summary>
    /// Write the cells of a row
    /// </summary>
    /// <param name="cellCollection"></param>
    private void WriteCells(CellCollection cellCollection)
    {
        foreach (TableCell cellObject in cellCollection)
        {
            // Tag cells go to WriteSdtCell and every other cell goes to WriteCell, in collection
            // order.
            if(cellObject is StructureDocumentTagCell)
            {
                this.WriteSdtCell(cellObject as StructureDocumentTagCell);
                continue;
            }
            else
            {
                this.WriteCell(cellObject);
                continue;
            }
        }
    }
    #endregion
}
