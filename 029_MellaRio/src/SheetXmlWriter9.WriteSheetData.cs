/*
 * Writes a worksheet's per-index attribute entries and its grouped record tables as XML through an
 * XmlTextWriter. WriteSheetData merges runs of consecutive identical entries into single Cell
 * elements with Idx and Next bounds, and fills gaps from a refreshed head entry up to the last
 * index, 16383. WriteRowCells and MeasureCellWidth supply each Cell's attributes. WriteColumns,
 * WriteRowGroups and WriteSheetXml emit Group elements through WriteRecordAttributes, and the
 * shared afew field counts down across them: WriteColumns and WriteSheetXml reset it from
 * CountOutlineRows, and each written record decrements it. The pendingText field likewise carries
 * range text from one WriteRecordAttributes call into the next.
 */
using System.Xml;

internal partial class SheetXmlWriter9
{
    //Methods

    private void WriteSheetData(XmlTextWriter writer)
    {
        EntryList3 entries = this.worksheet.Context().aeed();
        // No Cells element is written at all when there are no entries and no head entry that
        // needs refresh. A refreshing head with no entries still produces one fill run, from its
        // own code through 16383.
        if (entries.Count == 0 && (entries.HeadEntry == null || !entries.HeadEntry.NeedsRefresh()))
            return;
        writer.WriteStartElement("Cells");
        AttributeValue fillValue = entries.HeadEntry;
        // 16383 is the highest index written. When a fill exists, this is replaced by the head's
        // own code, and no filling happens below that code.
        int fillStart = 16383;
        if (fillValue != null)
        {
            if (fillValue.NeedsRefresh())
            {
                // The fill is a new AttributeValue built from the head, and SetCode reassigns its
                // code before each gap it covers.
                AttributeValue created = new AttributeValue(fillValue.GetCode(), this.worksheet, entries.Scale, fillValue);
                fillValue = created;
                fillStart = created.GetCode();
            }
            else
            {
                // A head that does not need refresh gives no fill, so gaps between entries are
                // left unwritten.
                fillValue = null;
            }
        }
        int nextCode = 0;
        int index = 0;
        while (index < entries.Count)
        {
            AttributeValue current = entries.ReadEntry(index);
            // A gap exists when this entry's code is past nextCode, and it is filled only if a
            // fill exists and the entry lies beyond fillStart. The fill starts at the later of
            // nextCode and fillStart and repeats up to the code just before this entry. For
            // example, nextCode 3 and code 7 give a fill at 3 with repeat 3, covering 3 to 6.
            if (current.GetCode() - nextCode != 0 && fillValue != null && current.GetCode() > fillStart)
            {
                if (nextCode < fillStart)
                    nextCode = fillStart;
                fillValue.SetCode(nextCode);
                this.WriteRowCells(writer, fillValue, current.GetCode() - nextCode - 1);
            }
            current.GetHandle();
            int repeatCount = 0;
            ++index;
            // The run grows while the next entry has the following code and IsSameAs the run's
            // first entry. For example, codes 2, 3 and 4 with equal values give repeatCount 2 and
            // nextCode 5.
            while (index < entries.Count)
            {
                AttributeValue following = entries.ReadEntry(index);
                if (following.GetCode() != current.GetCode() + repeatCount + 1 || !current.IsSameAs(following))
                {
                    // Stepping back means the ++index below lands on the mismatching entry, so
                    // that entry starts the next run instead of being skipped.
                    --index;
                    break;
                }
                ++repeatCount;
                ++index;
            }
            this.WriteRowCells(writer, current, repeatCount);
            nextCode = current.GetCode() + repeatCount + 1;
            ++index;
        }
        // After the last entry, any fill runs from the later of nextCode and fillStart through
        // 16383. A nextCode above 16383 means the entries already reached the end.
        if (fillValue != null && nextCode <= 16383)
        {
            if (nextCode < fillStart)
                nextCode = fillStart;
            fillValue.SetCode(nextCode);
            this.WriteRowCells(writer, fillValue, 16383 - nextCode);
        }
        writer.WriteEndElement();
    }

    private void WriteRowCells(XmlTextWriter writer, AttributeValue value, int repeatCount)
    {
        writer.WriteStartElement("Cell");
        // Idx and Next are the one-based first and last indexes of the run, so code 2 with
        // repeatCount 2 is written as Idx 3, Next 5.
        writer.WriteAttributeString("Idx", EnumTextConverter2.ToInvariantString(value.GetCode() + 1));
        string str = null;
        int handle = value.GetHandle();
        // Handles 0, 15 and 4095 never get a Sty attribute, and other handles get one only when
        // the string table contains them.
        if (handle != 15 && handle != 4095 && handle != 0 && this.afep.stringTable.ContainsKey(handle))
            str = (string)this.afep.stringTable[handle];
        int num = value.GetCode() + 1 + repeatCount;
        writer.WriteAttributeString("Next", EnumTextConverter2.ToInvariantString(num));
        // The integer width from MeasureCellWidth is divided back by rif(), so Width can be
        // fractional.
        double d = (double)this.MeasureCellWidth(value) / (double)this.afem.Sheets().rif();
        writer.WriteAttributeString("Width", EnumTextConverter2.ToInvariantString(d));
        if (str != null)
            writer.WriteAttributeString("Sty", str);
        // Fit and Hid are exclusive: an enabled value gets Fit even when it is also hidden.
        if (value.IsEnabled())
            writer.WriteAttributeString("Fit", "1");
        else if (value.IsHidden())
            writer.WriteAttributeString("Hid", "1");
        // Cust is written on every Cell element, whatever the value holds.
        writer.WriteAttributeString("Cust", "1");
        if (value.GetFlagNibble() != 0)
            writer.WriteAttributeString("Val", EnumTextConverter2.ToInvariantString(value.GetFlagNibble()));
        if (value.IsLocked())
            writer.WriteAttributeString("Col", "1");
        writer.WriteEndElement();
    }

    private int MeasureCellWidth(AttributeValue value)
    {
        WorkbookContext context = this.afem.Sheets();
        // Amounts above 1 round amount times rif() and the rie()-scaled padding separately, then
        // add them. Other amounts multiply by rif() plus the rounded padding. Rounding is done by
        // adding 0.5 and truncating. With rif() 8 and rie() 64 the padding is 2, so amount 2 gives
        // 16 + 2 = 18 and amount 0.5 gives 0.5 × 10 = 5.
        double num1 = value.GetAmount();
        if (num1 > 1.0)
        {
            int num3 = (int)(num1 * context.rif() + 0.5);
            int num2 = (int)(context.rif() * context.rie() / 256.0 + 0.5);
            return num3 + num2;
        }
        return (int)(num1 * ((double)context.rif() + (int)(context.rif() * context.rie() / 256.0 + 0.5)) + 0.5);
    }

    private void WriteDefinedNames(XmlTextWriter writer)
    {
        // No Rules element is emitted when there are no format entries.
        if (this.definedNames.FormatEntries == null || this.definedNames.FormatEntries.Count == 0)
            return;
        writer.WriteStartElement("Rules");
        int index = 0;
        while (index < this.definedNames.FormatEntries.Count)
        {
            CellLink link = (CellLink)this.definedNames.FormatEntries[index];
            writer.WriteStartElement("Rule");
            writer.WriteAttributeString("src", EnumTextConverter2.FormatRangeAddress(link.Target.Position()));
            if (link.Reference != null && link.Reference.Length > 0)
                writer.WriteAttributeString("f", null, link.Reference);
            // src is written for every entry and comp only when Index is 2. The remaining
            // attributes appear only when their text is non-empty.
            if (link.Index == 2)
                writer.WriteAttributeString("comp", link.Target.Address());
            if (link.Target.ScreenTip() != null && link.Target.ScreenTip().Length > 0)
                writer.WriteAttributeString("idx", link.Target.ScreenTip());
            string str = link.Target.DisplayText();
            if (str != null && str.Length > 0)
                writer.WriteAttributeString("disp", str);
            writer.WriteEndElement();
            ++index;
        }
        writer.WriteEndElement();
    }

    private int CountOutlineRows()
    {
        // Starts at 1 and adds every record of each Subtotals2 table and every option of each
        // Colors scanner, skipping the scanners when Colors is null. Two tables of 3 and 4 records
        // plus one scanner with 2 options give 10.
        int num1 = 1;
        for (int index = 0; index < this.worksheet.Subtotals2().Count; ++index)
        {
            RecordTable table = this.worksheet.Subtotals2().amnw(index);
            for (int record = 0; record < table.RecordCount(); ++record)
                ++num1;
        }
        if (this.worksheet.Colors != null)
        {
            for (int index = 0; index < this.worksheet.Colors.Count; ++index)
            {
                CellRangeScanner scanner = this.worksheet.Colors.roc(index);
                if (scanner.Options != null)
                {
                    for (int option = 0; option < scanner.Options.Count; ++option)
                        ++num1;
                }
            }
        }
        return num1;
    }

    private void WriteRowGroups(XmlTextWriter writer)
    {
        // Unlike WriteColumns, this does not reset afew, so its records continue the countdown
        // from the field's current value.
        PivotTableList colors = this.worksheet.Colors;
        if (colors == null || colors.Count <= 0)
            return;
        for (int index1 = 0; index1 < colors.Count; ++index1)
        {
            CellRangeScanner scanner = colors.roc(index1);
            EntryCollection8 options = scanner.Options;
            if (options == null || options.Count == 0)
                continue;
            for (int index2 = 0; index2 < options.Count; ++index2)
            {
                RecordTable table = options[index2].Serializer;
                // Tables are split first. Those left empty, or containing a record matched by
                // ContainsMatchingRecord(false), produce no Group.
                table.SplitRecords();
                if (table.RecordCount() != 0 && !table.ContainsMatchingRecord(false))
                    this.WriteRecordAttributes(writer, table, false);
            }
        }
    }

    private void WriteColumns(XmlTextWriter writer)
    {
        if (this.worksheet.Subtotals2().Count == 0)
            return;
        // The countdown is reset once for all tables here, so each later record gets a smaller
        // afew than the one before it.
        this.afew = this.CountOutlineRows();
        for (int index = 0; index < this.worksheet.Subtotals2().Count; ++index)
        {
            RecordTable table = this.worksheet.Subtotals2().amnw(index);
            table.SplitRecords();
            if (table.RecordCount() != 0 && !table.ContainsMatchingRecord(false))
                this.WriteRecordAttributes(writer, table, false);
        }
    }

    private void WriteRecordAttributes(
      XmlTextWriter writer,
      RecordTable table,
      bool asChild)
    {
        // For child groups the joined range text is stored before the element starts, then written
        // as a Txt child instead of an m attribute. pendingText is a field, so a table with no
        // ranges reuses the text stored by an earlier call.
        if (asChild && table.Ranges != null && table.Ranges.Count > 0)
            this.pendingText = EnumTextConverter2.JoinRangeWithSeparator(table.Ranges, 0, table.Ranges.Count);
        writer.WriteStartElement("Group");
        if (asChild)
            writer.WriteAttributeString("child", "1");
        if (table.IsFiltered)
            writer.WriteAttributeString("flt", "1");
        if (!asChild && table.Ranges != null && table.Ranges.Count > 0)
        {
            this.pendingText = EnumTextConverter2.JoinRangeWithSeparator(table.Ranges, 0, table.Ranges.Count);
            writer.WriteAttributeString("m", this.pendingText);
        }
        string str = this.GetRangeAddress(table);
        for (int index = 0; index < table.RecordCount(); ++index)
        {
            FormulaCell3 cell = table.aygd(index);
            // Every record is written with the same range address and the current countdown, which
            // then drops by one.
            this.WriteCell(writer, cell, str, this.afew, asChild);
            --this.afew;
        }
        if (asChild)
        {
            writer.WriteStartElement("Txt");
            writer.WriteString(this.pendingText);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    internal void WriteSheetXml(XmlTextWriter writer)
    {
        // Each Colors2 scanner with options becomes its own Auto element, with empty idx and t
        // attributes, wrapping a Colc element.
        if (this.worksheet.Colors2().Count == 0)
            return;
        for (int index1 = 0; index1 < this.worksheet.Colors2().Count; ++index1)
        {
            CellRangeScanner scanner = this.worksheet.Colors2().roc(index1);
            EntryCollection8 options = scanner.Options;
            if (options == null || options.Count == 0)
                continue;
            writer.WriteStartElement("Auto");
            writer.WriteAttributeString("idx", "");
            writer.WriteAttributeString("t", "");
            writer.WriteStartElement("Colc");
            // The countdown restarts for each scanner. Tables are not split here, and only those
            // containing a record matched by ContainsMatchingRecord(true) are written, as child
            // groups.
            this.afew = this.CountOutlineRows();
            for (int index2 = 0; index2 < options.Count; ++index2)
            {
                RecordTable table = options[index2].Serializer;
                if (table.ContainsMatchingRecord(true))
                    this.WriteRecordAttributes(writer, table, true);
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
