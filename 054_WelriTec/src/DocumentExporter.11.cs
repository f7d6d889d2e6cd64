/*
 * Serializes structured-document-tag controls (check boxes, drop-down lists, combo boxes and
 * dates), the document body and tables through the shared writer. For each element, it looks up
 * the namespace in namespaceMap using the same key that is passed as the name. Tables flow from
 * WriteTable to WriteRows, then to WriteSdtRow or WriteRow, then to WriteCells, which routes each
 * cell to WriteSdtCell or WriteTableCell. Each writer.ᜃ call is balanced by a later argumentless
 * writer.ᜁ() call, so nesting stays matched. After every row, pending BookmarkIds are closed and
 * cleared and ShapeIds is emptied, and WriteBody sets hasComment when the body starts with a
 * permission start.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class DocumentExporter : IDisposable
{
    #region sdt

    /// <summary>
    /// Writes three balanced groups in a fixed order: the checked flag, then the checked state,
    /// then the unchecked state. It returns before writing anything when checkBox is null.
    /// </summary>
    private void WriteCheckBox(SdtCheckBox checkBox)
    {
        string name = "生d";
        if (checkBox == null)
            return;

        writer.ᜃ(name, namespaceMap[name]);
        if (checkBox.Checked)
            writer.ᜁ(name, namespaceMap[name], name);
        else
            writer.ᜁ(name, namespaceMap[name], name);
        writer.ᜁ();

        writer.ᜃ(name, namespaceMap[name]);
        checkBox.CheckedState.ᜀ();
        writer.ᜁ(name, namespaceMap[name], string.Format(name, checkBox.CheckedState.ᜀ()));
        // The optional second value of the checked state is written only when it is neither null
        // nor empty.
        if (!string.IsNullOrEmpty(checkBox.CheckedState.ᜂ()))
            writer.ᜁ(name, namespaceMap[name], checkBox.CheckedState.ᜂ());
        writer.ᜁ();

        writer.ᜃ(name, namespaceMap[name]);
        checkBox.UncheckedState.ᜀ();
        writer.ᜁ(name, namespaceMap[name], string.Format(name, checkBox.UncheckedState.ᜀ()));
        // The unchecked state's optional value is tested only against null, so an empty string is
        // still written here.
        if (checkBox.UncheckedState.ᜂ() != null)
            writer.ᜁ(name, namespaceMap[name], checkBox.UncheckedState.ᜂ());
        writer.ᜁ();
    }

    /// <summary>
    /// Writes LastValue only when it is non-empty, then one balanced group per item in ListItems
    /// order. dropDownList is dereferenced at once, so it must not be null.
    /// </summary>
    private void WriteDropDownList(SdtDropDownList dropDownList)
    {
        string name = "生13";

        if (!string.IsNullOrEmpty(dropDownList.LastValue))
            writer.ᜀ(name, name, namespaceMap[name], dropDownList.LastValue);

        foreach (SdtListItem i in dropDownList.ListItems)
        {
            writer.ᜃ(name, namespaceMap[name]);
            // An item's DisplayText is skipped when null or empty, while its Value is always
            // written.
            if (i.DisplayText != null && i.DisplayText != string.Empty)
                writer.ᜀ(name, name, namespaceMap[name], i.DisplayText);
            writer.ᜀ(name, name, namespaceMap[name], i.Value);
            writer.ᜁ();
        }
    }

    /// <summary>
    /// Uses the same layout as WriteDropDownList, applied to a combo box's LastValue and items.
    /// </summary>
    private void WriteComboBox(SdtComboBox comboBox)
    {
        string name = "生15";

        if (comboBox.LastValue != null && comboBox.LastValue != string.Empty)
            writer.ᜀ(name, name, namespaceMap[name], comboBox.LastValue);

        foreach (SdtListItem i in comboBox.ListItems)
        {
            writer.ᜃ(name, namespaceMap[name]);
            if (i.DisplayText != null && i.DisplayText != string.Empty)
                writer.ᜀ(name, name, namespaceMap[name], i.DisplayText);
            writer.ᜀ(name, name, namespaceMap[name], i.Value);
            writer.ᜁ();
        }
    }

    /// <summary>
    /// Writes one outer group whose children are each optional, so a date with every default value
    /// yields an empty group.
    /// </summary>
    private void WriteDate(SdtDate date)
    {
        string name = "生10";

        writer.ᜃ(name, namespaceMap[name]);
        // DateTime.MinValue is treated as "no date" and suppresses the full-date value.
        if (date.FullDate != DateTime.MinValue)
            writer.ᜀ(name, name, namespaceMap[name], SdtDate.ᜀ(date.FullDate));

        if (date.CalendarType != CalendarType.None)
        {
            writer.ᜃ(name, namespaceMap[name]);
            writer.ᜀ(name, name, namespaceMap[name], GetCalendarName(date.CalendarType));
            writer.ᜁ();
        }

        if (!string.IsNullOrEmpty(date.DateFormat))
        {
            writer.ᜃ(name, namespaceMap[name]);
            writer.ᜀ(name, name, namespaceMap[name], date.DateFormat);
            writer.ᜁ();
        }

        // A Lid of -1 means no locale, so the locale group is skipped.
        if (date.Lid != -1)
        {
            writer.ᜃ(name, namespaceMap[name]);
            writer.ᜀ(name, name, namespaceMap[name], LocaleName(date.Lid));
            writer.ᜁ();
        }

        writer.ᜁ();
    }

    /// <summary>
    /// Maps each listed calendar type to its name. None and any unlisted value return null, and
    /// WriteDate never passes None here.
    /// </summary>
    private string GetCalendarName(CalendarType calendarType)
    {
        switch (calendarType)
        {
            case CalendarType.Default:
                return "生12";
            case CalendarType.GregorianArabic:
                return "生12";
            case CalendarType.GregorianMiddleEastFrench:
                return "生12";
            case CalendarType.GregorianEnglish:
                return "生12";
            case CalendarType.GregorianTransliteratedEnglish:
                return "生12";
            case CalendarType.GregorianTransliteratedFrench:
                return "生12";
            case CalendarType.Hebrew:
                return "生12";
            case CalendarType.Hijri:
                return "生12";
            case CalendarType.Japan:
                return "生12";
            case CalendarType.Korean:
                return "生12";
            case CalendarType.None:
                return null;
            case CalendarType.Saka:
                return "生12";
            case CalendarType.Taiwan:
                return "生12";
            case CalendarType.Thai:
                return "生12";
            default:
                return null;
        }
    }

    #endregion

    /// <summary>
    /// Opens the body group and writes a permission start first when body.ᜉ() returns one, setting
    /// hasComment to true. It then writes every region, then a permission end from body.ᜊ(), and
    /// resets hasComment before closing the group.
    /// </summary>
    void WriteBody(Body body)
    {
        int i = 0;
        PermissionStart permStart = null;
        PermissionEnd permEnd = null;
        BodyRegion region;

        writer.ᜃ("生10", namespaceMap["生10"]);
        region = null;
        if (body != null)
        {
            permStart = body.ᜉ() as PermissionStart;
            if (permStart != null)
            {
                this.hasComment = true;
                WritePermissionStart(permStart);
            }
        }

        // Regions are written by index in Items order with false as the second argument; for three
        // items, indices 0, 1 and 2 are written.
        while (i < body.Items.Count)
        {
            region = body.Items[i];
            WriteBodyRegion(region, false);
            i++;
        }

        if (body != null)
        {
            permEnd = body.ᜊ() as PermissionEnd;
            if (permEnd != null)
                WritePermissionEnd(permEnd);
        }
        this.hasComment = false;
        writer.ᜁ();
    }

    /// <summary>
    /// Writes nothing for a null table or one with no rows. Otherwise it calls table.bfl() first
    /// and applies the style only when cell widths have not been calculated. It then writes format,
    /// layout and rows, in that order, inside one group.
    /// </summary>
    private void WriteTable(Table table)
    {
        if (table != null)
        {
            if (table.Rows.Count > 0)
            {
                table.bfl();

                writer.ᜃ("生8", namespaceMap["生8"]);
                if (!table.IsHasCaculatedCellWidth)
                    table.ApplyStyle();
                WriteRowFormat(table.TableFormat, table);
                WriteTableLayout(table);
                WriteRows(table.Rows);
                writer.ᜁ();
            }
        }
    }

    void WriteRows(RowCollection rows)
    {
        if (rows.Count > 0)
        {
            // Revision flags are read from the first row's owning table and passed to every row. A
            // row without an owner table yields false for both flags.
            bool isInsertRevision = rows[0].OwnerTable != null ? rows[0].OwnerTable.IsInsertRevision : false;
            bool isDeleteRevision = rows[0].OwnerTable != null ? rows[0].OwnerTable.IsDeleteRevision : false;
            foreach (TableRow tableRow in rows)
            {
                bool flag = tableRow is StructureDocumentTagRow;
                if (flag)
                    WriteSdtRow(tableRow as StructureDocumentTagRow, isInsertRevision, isDeleteRevision);
                else
                    WriteRow(tableRow, isInsertRevision, isDeleteRevision);
                // After each row, pending bookmark ids are closed and ShapeIds is emptied, so
                // neither set carries into the next row.
                this.FlushRowIds();
                ShapeIds.Clear();
            }
        }
    }

    /// <summary>
    /// Writes an outer group holding the SDT properties, an optional group for a non-default break
    /// character format, and an inner group holding one row. The two final ᜁ() calls close the
    /// inner group and then the outer one.
    /// </summary>
    private void WriteSdtRow(StructureDocumentTagRow sdtRow, bool isInsertRevision, bool isDeleteRevision)
    {
        string name = "生18";

        if (sdtRow == null)
            return;

        writer.ᜃ(name, namespaceMap[name]);
        WriteSdtProperties(sdtRow.SDTProperties);
        if (sdtRow.BreakCharacterFormat != null && !sdtRow.BreakCharacterFormat.IsDefault)
        {
            writer.ᜃ(name, namespaceMap[name]);
            WriteCharacterFormat2(sdtRow.BreakCharacterFormat);
            writer.ᜁ();
        }

        writer.ᜃ(name, namespaceMap[name]);
        // Only the first entry of SdtRows is written when any exist; otherwise the tag row itself
        // is written as an ordinary row.
        if (sdtRow.SdtRows.Count > 0)
            WriteRow(sdtRow.SdtRows.ᜀ(0), isInsertRevision, isDeleteRevision);
        else
            WriteRow(sdtRow, isInsertRevision, isDeleteRevision);
        writer.ᜁ();
        writer.ᜁ();
    }

    private void WriteRow(TableRow row, bool isInsertRevision, bool isDeleteRevision)
    {
        string name = "生7";
        // Wraps the output of the single-argument WriteRow overload and the row's cells in one
        // group.
        writer.ᜃ(name, namespaceMap[name]);
        WriteRow(row);
        WriteCells(row.Cells);
        writer.ᜁ();
    }

    /// <summary>
    /// Closes each id in BookmarkIds in list order, then clears the list. With two pending ids, it
    /// closes the first, then the second, and leaves the list empty.
    /// </summary>
    private void FlushRowIds()
    {
        if (this.BookmarkIds.Count > 0)
        {
            int count = this.BookmarkIds.Count;
            for (int i = 0; i < count; i++)
                this.WriteBookmarkClose(this.BookmarkIds[i]);
            this.BookmarkIds.Clear();
        }
    }

    /// <summary>
    /// Writes cells in collection order, routing StructureDocumentTagCell instances to WriteSdtCell
    /// and every other cell to WriteTableCell.
    /// </summary>
    void WriteCells(CellCollection cells)
    {
        foreach (TableCell tableCell in cells)
        {
            bool flag = tableCell is StructureDocumentTagCell;
            if (flag)
                WriteSdtCell(tableCell as StructureDocumentTagCell);
            else
                WriteTableCell(tableCell);
        }
    }
}
