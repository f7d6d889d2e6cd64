/*
 * Turns content-control properties, date settings, a body and a table into ordered sequences of
 * calls on nzz, using keys built by ColumnCollection.b and values looked up in odc.
 * WriteSdtProperties picks a branch by control type and hands the typed control properties to
 * WriteComboBox, WriteDropDownList, WriteCheckBox, WriteDate or ᜀ, and WriteDate consults
 * GetCalendarName. Emitted groups open with nzz.ᜃ and are closed by a parameterless nzz.ᜁ().
 * Optional pieces are skipped when their value is empty, null or a sentinel. WriteBody passes each
 * body region to ᜀ, and WriteTable chooses a row format before passing the table and its rows on.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;

internal partial class spr
{
    /// <summary>
    /// Each listed type opens one nzz.ᜃ group, adds its control-specific content and then closes it
    /// with nzz.ᜁ() before returning. A type missing from the switch produces no calls at all.
    /// Citation, Picture, Equation and Group carry no extra content. The control properties are
    /// cast with as, so an object of another type reaches the helper as null.
    /// </summary>
    private void WriteSdtProperties(SDTProperties properties)
    {
        switch (properties.SDTType)
        {
            case SdtType.Citation:
                nzz.ᜃ(ColumnCollection.b("", 4), odc[ColumnCollection.b("", 4)]);
                nzz.ᜁ();
                return;
            case SdtType.ComboBox:
                nzz.ᜃ(ColumnCollection.b("", 4), odc[ColumnCollection.b("", 4)]);
                WriteComboBox(properties.ControlProperties as SdtComboBox);
                nzz.ᜁ();
                return;
            case SdtType.DropDownList:
                nzz.ᜃ(ColumnCollection.b("", 4), odc[ColumnCollection.b("", 4)]);
                WriteDropDownList(properties.ControlProperties as SdtDropDownList);
                nzz.ᜁ();
                return;
            case SdtType.Picture:
                nzz.ᜃ(ColumnCollection.b("", 4), odc[ColumnCollection.b("", 4)]);
                nzz.ᜁ();
                return;
            case SdtType.RichText:
                nzz.ᜃ(ColumnCollection.b("", 4), odc[ColumnCollection.b("", 4)]);
                // The is test guards the IsMultiline read: if ControlProperties is not an SdtText,
                // the extra call is skipped and only the empty group is produced.
                if (properties.ControlProperties is SdtText && (properties.ControlProperties as SdtText).IsMultiline)
                {
                    nzz.ᜀ(ColumnCollection.b("", 4), ColumnCollection.b("", 4), odc[ColumnCollection.b("", 4)], ColumnCollection.b("", 4));
                }
                nzz.ᜁ();
                return;
            case SdtType.Text:
                nzz.ᜃ(ColumnCollection.b("", 4), odc[ColumnCollection.b("", 4)]);
                // Same rule as the rich-text branch: a plain text control adds the extra call only
                // when it is a multiline SdtText.
                if (properties.ControlProperties is SdtText && (properties.ControlProperties as SdtText).IsMultiline)
                {
                    nzz.ᜀ(ColumnCollection.b("", 4), ColumnCollection.b("", 4), odc[ColumnCollection.b("", 4)], ColumnCollection.b("", 4));
                }
                nzz.ᜁ();
                return;
            case SdtType.Equation:
                nzz.ᜃ(ColumnCollection.b("", 4), odc[ColumnCollection.b("", 4)]);
                nzz.ᜁ();
                return;
            // The date branch has no enclosing group here because WriteDate opens and closes its
            // own.
            case SdtType.DatePicker:
                WriteDate(properties.ControlProperties as SdtDate);
                return;
            // Building-block galleries and document-part objects take the same path, each handing
            // an SdtDocPart to ᜀ inside the group.
            case SdtType.BuildingBlockGallery:
                nzz.ᜃ(ColumnCollection.b("", 4), odc[ColumnCollection.b("", 4)]);
                ᜀ(properties.ControlProperties as SdtDocPart);
                nzz.ᜁ();
                return;
            case SdtType.DocPartObj:
                nzz.ᜃ(ColumnCollection.b("", 4), odc[ColumnCollection.b("", 4)]);
                ᜀ(properties.ControlProperties as SdtDocPart);
                nzz.ᜁ();
                return;
            case SdtType.Group:
                nzz.ᜃ(ColumnCollection.b("", 4), odc[ColumnCollection.b("", 4)]);
                nzz.ᜁ();
                return;
            case SdtType.CheckBox:
                nzz.ᜃ(ColumnCollection.b("", 4), odc[ColumnCollection.b("", 4)]);
                WriteCheckBox(properties.ControlProperties as SdtCheckBox);
                nzz.ᜁ();
                return;
        }
    }

    /// <summary>
    /// Produces three groups: the first holds a call whose arguments depend on Checked, the second
    /// describes the checked symbol and the third the unchecked symbol.
    /// </summary>
    private void WriteCheckBox(SdtCheckBox checkBox)
    {
        // A null here, for example from a failed as cast in the caller, leaves the caller's
        // enclosing group empty.
        if (checkBox == null)
        {
            return;
        }
        nzz.ᜃ(ColumnCollection.b("", 1), odc[ColumnCollection.b("", 1)]);
        if (checkBox.Checked)
        {
            nzz.ᜁ(ColumnCollection.b("", 1), odc[ColumnCollection.b("", 1)], ColumnCollection.b("", 1));
        }
        else
        {
            nzz.ᜁ(ColumnCollection.b("", 1), odc[ColumnCollection.b("", 1)], ColumnCollection.b("", 1));
        }
        nzz.ᜁ();
        nzz.ᜃ(ColumnCollection.b("", 1), odc[ColumnCollection.b("", 1)]);
        checkBox.CheckedState.GetCharacterCode();
        // The symbol's character code is passed through string.Format with a ColumnCollection.b
        // pattern before it is added.
        nzz.ᜁ(ColumnCollection.b("", 1), odc[ColumnCollection.b("", 1)], string.Format(ColumnCollection.b("", 1), checkBox.CheckedState.GetCharacterCode()));
        // The font name is added only when present, so a symbol with no font yields just the code
        // call inside its group.
        if (!string.IsNullOrEmpty(checkBox.CheckedState.GetFontName()))
        {
            nzz.ᜁ(ColumnCollection.b("", 1), odc[ColumnCollection.b("", 1)], checkBox.CheckedState.GetFontName());
        }
        nzz.ᜁ();
        nzz.ᜃ(ColumnCollection.b("", 1), odc[ColumnCollection.b("", 1)]);
        checkBox.UncheckedState.GetCharacterCode();
        nzz.ᜁ(ColumnCollection.b("", 1), odc[ColumnCollection.b("", 1)], string.Format(ColumnCollection.b("", 1), checkBox.UncheckedState.GetCharacterCode()));
        if (checkBox.UncheckedState.GetFontName() != null)
        {
            nzz.ᜁ(ColumnCollection.b("", 1), odc[ColumnCollection.b("", 1)], checkBox.UncheckedState.GetFontName());
        }
        nzz.ᜁ();
    }

    /// <summary>
    /// The last value is emitted before the items, and only when it is non-empty. Each list item
    /// then gets its own group, in ListItems order.
    /// </summary>
    private void WriteDropDownList(SdtDropDownList dropDownList)
    {
        if (!string.IsNullOrEmpty(dropDownList.LastValue))
        {
            nzz.ᜀ(ColumnCollection.b("", 13), ColumnCollection.b("", 13), odc[ColumnCollection.b("", 13)], dropDownList.LastValue);
        }
        foreach (SdtListItem item in dropDownList.ListItems)
        {
            nzz.ᜃ(ColumnCollection.b("", 13), odc[ColumnCollection.b("", 13)]);
            // Display text is optional, while Value is passed unconditionally: an item with
            // DisplayText "" and Value "A" produces a group holding only the value call.
            if (item.DisplayText != null && item.DisplayText != string.Empty)
            {
                nzz.ᜀ(ColumnCollection.b("", 13), ColumnCollection.b("", 13), odc[ColumnCollection.b("", 13)], item.DisplayText);
            }
            nzz.ᜀ(ColumnCollection.b("", 13), ColumnCollection.b("", 13), odc[ColumnCollection.b("", 13)], item.Value);
            nzz.ᜁ();
        }
    }

    /// <summary>
    /// Follows the same steps as WriteDropDownList with a different ColumnCollection.b index. The
    /// null-or-empty test on LastValue behaves like string.IsNullOrEmpty.
    /// </summary>
    private void WriteComboBox(SdtComboBox comboBox)
    {
        if (comboBox.LastValue != null && comboBox.LastValue != string.Empty)
        {
            nzz.ᜀ(ColumnCollection.b("", 0), ColumnCollection.b("", 0), odc[ColumnCollection.b("", 0)], comboBox.LastValue);
        }
        foreach (SdtListItem item in comboBox.ListItems)
        {
            nzz.ᜃ(ColumnCollection.b("", 0), odc[ColumnCollection.b("", 0)]);
            if (item.DisplayText != null && item.DisplayText != string.Empty)
            {
                nzz.ᜀ(ColumnCollection.b("", 0), ColumnCollection.b("", 0), odc[ColumnCollection.b("", 0)], item.DisplayText);
            }
            nzz.ᜀ(ColumnCollection.b("", 0), ColumnCollection.b("", 0), odc[ColumnCollection.b("", 0)], item.Value);
            nzz.ᜁ();
        }
    }

    /// <summary>
    /// Unlike the list and check-box helpers, this method opens its own outer group and closes it
    /// at the end. Each optional setting is skipped when it holds its unset value:
    /// DateTime.MinValue for the full date, CalendarType.None for the calendar, a null or empty
    /// format, and -1 for Lid.
    /// </summary>
    private void WriteDate(SdtDate date)
    {
        nzz.ᜃ(ColumnCollection.b("", 11), odc[ColumnCollection.b("", 11)]);
        // The full date is converted to a string by SdtDate.FormatFullDate and added directly,
        // without a nested group. The calendar, format and Lid below each sit in their own nested
        // group.
        if (date.FullDate != DateTime.MinValue)
        {
            nzz.ᜀ(ColumnCollection.b("", 11), ColumnCollection.b("", 11), odc[ColumnCollection.b("", 11)], SdtDate.FormatFullDate(date.FullDate));
        }
        if (date.CalendarType != CalendarType.None)
        {
            nzz.ᜃ(ColumnCollection.b("", 11), odc[ColumnCollection.b("", 11)]);
            nzz.ᜀ(ColumnCollection.b("", 11), ColumnCollection.b("", 11), odc[ColumnCollection.b("", 11)], GetCalendarName(date.CalendarType));
            nzz.ᜁ();
        }
        if (!string.IsNullOrEmpty(date.DateFormat))
        {
            nzz.ᜃ(ColumnCollection.b("", 11), odc[ColumnCollection.b("", 11)]);
            nzz.ᜀ(ColumnCollection.b("", 11), ColumnCollection.b("", 11), odc[ColumnCollection.b("", 11)], date.DateFormat);
            nzz.ᜁ();
        }
        if (date.Lid != -1)
        {
            nzz.ᜃ(ColumnCollection.b("", 11), odc[ColumnCollection.b("", 11)]);
            // Lid is passed through ᜁ, and that result is the value handed to nzz.ᜀ.
            nzz.ᜀ(ColumnCollection.b("", 11), ColumnCollection.b("", 11), odc[ColumnCollection.b("", 11)], ᜁ(date.Lid));
            nzz.ᜁ();
        }
        nzz.ᜁ();
    }

    /// <summary>
    /// Maps each listed calendar to a key from ColumnCollection.b. None and any value not listed
    /// return null. WriteDate never passes None here, because it filters that value out first.
    /// </summary>
    private string GetCalendarName(CalendarType calendarType)
    {
        switch (calendarType)
        {
            case CalendarType.Default:
                return ColumnCollection.b("", 0);
            case CalendarType.GregorianArabic:
                return ColumnCollection.b("", 0);
            case CalendarType.GregorianMiddleEastFrench:
                return ColumnCollection.b("", 0);
            case CalendarType.GregorianEnglish:
                return ColumnCollection.b("", 0);
            case CalendarType.GregorianTransliteratedEnglish:
                return ColumnCollection.b("", 0);
            case CalendarType.GregorianTransliteratedFrench:
                return ColumnCollection.b("", 0);
            case CalendarType.Hebrew:
                return ColumnCollection.b("", 0);
            case CalendarType.Hijri:
                return ColumnCollection.b("", 0);
            case CalendarType.Japan:
                return ColumnCollection.b("", 0);
            case CalendarType.Korean:
                return ColumnCollection.b("", 0);
            case CalendarType.None:
                return null;
            case CalendarType.Saka:
                return ColumnCollection.b("", 0);
            case CalendarType.Taiwan:
                return ColumnCollection.b("", 0);
            case CalendarType.Thai:
                return ColumnCollection.b("", 0);
            default:
                return null;
        }
    }

    /// <summary>
    /// Wraps all body regions in one group and hands each one to ᜀ with false, in index order. An
    /// empty Items list still produces the opening and closing calls.
    /// </summary>
    private void WriteBody(Body body)
    {
        nzz.ᜃ(ColumnCollection.b("", 13), odc[ColumnCollection.b("", 13)]);
        BodyRegion region = null;
        for (int i = 0; i < body.Items.Count; i++)
        {
            region = body.Items[i];
            ᜀ(region, false);
        }
        nzz.ᜁ();
    }

    private void WriteTable(Table table)
    {
        // table.brn() runs before any call on nzz, even for a table with no rows.
        table.brn();
        nzz.ᜃ(ColumnCollection.b("", 0), odc[ColumnCollection.b("", 0)]);
        // A table without rows returns right after the opening call, so no style, format or row
        // content is produced for it.
        if (table.Rows.Count <= 0)
        {
            return;
        }
        // ApplyStyle runs only when the table is not marked as having calculated cell widths, so a
        // table already marked that way is not restyled here.
        if (!table.IsHasCaculatedCellWidth)
        {
            table.ApplyStyle();
        }
        if (table.Rows.Count <= 0)
        {
            ᜁ(table.DocxTableFormat.Format, table);
        }
        else
        {
            // The row format starts as DocxTableFormat.Format when HasFormat is set, otherwise as
            // the first row's RowFormat.
            RowFormat format = table.DocxTableFormat.HasFormat ? table.DocxTableFormat.Format : table.Rows[0].RowFormat;
            // Unless TableFormat's borders are NoBorder, TableFormat replaces that choice. For
            // example, with HasFormat false and NoBorder false, TableFormat is used. With
            // HasFormat false and NoBorder true, the first row's RowFormat is kept.
            format = table.TableFormat.Borders.NoBorder ? format : table.TableFormat;
            ᜁ(format, table);
        }
        // The table itself goes to ᜀ before its rows, and the group opened at the start is closed
        // last.
        ᜀ(table);
        ᜀ(table.Rows);
        nzz.ᜁ();
    }
}
