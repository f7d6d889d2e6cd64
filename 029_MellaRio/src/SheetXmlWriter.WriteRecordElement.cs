using System;
using System.Collections;
using System.Xml;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// Writes one record as XML. If the record has reference text, it writes a wrapper element
    /// holding the normalized reference, then either grouped rows (when multiLevel is set) or a
    /// flat item list. Otherwise it writes only the item list, choosing the element suffix from the
    /// result kind and, for arrays, from whether every token reads as a number.
    /// </summary>
    private void WriteRecordElement(XmlTextWriter writer, FormulaBase record, bool detectNumeric, bool multiLevel)
    {
        string reference = null;
        bool numeric = false;
        string prefix = null;
        string itemName = null;

        string referenceText = record.Text;
        if (referenceText != null && referenceText.Length > 0)
        {
            // A null result returns before any element is started, so a reference that cannot be
            // normalized produces no output and leaves the writer balanced.
            reference = this.NormalizeReference(record);
            if (reference == null)
            {
                return;
            }
            // numeric starts true and is recomputed only on the detectNumeric path without
            // multiLevel. With multiLevel it stays true, but nothing reads it on that branch.
            numeric = true;
            prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
            if (multiLevel)
            {
                prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
            }
            else if (detectNumeric)
            {
                // HasVisibleRecords returns true for a Number result or when no collected value is
                // a string, and that answer picks one of the two prefix calls.
                numeric = this.HasVisibleRecords(record);
                if (numeric)
                {
                    prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                }
                else
                {
                    prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                }
            }

            // The outer name is a fixed part plus the chosen prefix. This element stays open until
            // the WriteEndElement after the groups or items, so both child writers nest inside it.
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + prefix, (string)null);
            // The normalized reference goes into its own child element, which is closed at once so
            // the data children follow it as siblings.
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), (string)null);
            writer.WriteString(reference);
            writer.WriteEndElement();

            if (multiLevel)
            {
                this.WriteRecordGroups(writer, record);
            }
            else
            {
                // The suffix for the flat item list is chosen again from numeric, separately from
                // the prefix chosen above.
                if (numeric)
                {
                    prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                }
                else
                {
                    prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                }
                this.WriteRecordItems(writer, record, prefix);
            }
            writer.WriteEndElement();
            return;
        }

        // Without reference text, the suffix follows the result kind: Number gets one value and
        // every other kind gets another.
        if (record.ResultKind == ValueKind4.Number)
        {
            itemName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        }
        else
        {
            itemName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        }

        // An array result whose tokens are all numeric or empty gets a third suffix, but only when
        // detectNumeric is false; with detectNumeric true the choice above stands.
        if (record.ResultKind == ValueKind4.Array && !detectNumeric && this.AllItemsValid(record.Tokens))
        {
            itemName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        }
        this.WriteRecordItems(writer, record, itemName);
    }

    /// <summary>
    /// Returns true when each item's text is empty or a numeric literal, so an empty list yields
    /// true. An exception from ToString, for example on a null item, counts as invalid instead of
    /// propagating.
    /// </summary>
    private bool AllItemsValid(ArrayList items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            try
            {
                string text = items[i].ToString();
                if (text != "" && !SpreadsheetUtilities.IsNumericLiteral(text))
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Collects the record's values and returns false as soon as any value is a string. A Number
    /// result returns true without collecting anything, and a null or empty collection returns
    /// false.
    /// </summary>
    private bool HasVisibleRecords(FormulaBase record)
    {
        if (record.ResultKind == ValueKind4.Number)
        {
            return true;
        }

        int dimensions = 0;
        // CollectValues reports through dimensions whether the list is flat (1) or a list of row
        // lists, and the two layouts are walked differently below.
        ArrayList values = record.CollectValues(record.IsVolatile, false, ref dimensions);
        if (values == null || values.Count == 0)
        {
            return false;
        }

        if (dimensions == 1)
        {
            for (int i = 0; i < values.Count; i++)
            {
                CellValue2 value = (CellValue2)values[i];
                if (value.ValueKind == ValueKind8.String)
                {
                    return false;
                }
            }
            return true;
        }

        // Any dimensions value other than 1 is treated as nested, so each entry is cast to an
        // ArrayList of CellValue2 values.
        int rowCount = values.Count;
        for (int row = 0; row < rowCount; row++)
        {
            ArrayList rowValues = (ArrayList)values[row];
            for (int column = 0; column < rowValues.Count; column++)
            {
                CellValue2 value = (CellValue2)rowValues[column];
                if (value.ValueKind == ValueKind8.String)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Checks a single row or column strip for string cells. When firstRow &lt; lastRow it walks
    /// the rows of firstColumn; otherwise it walks the columns of firstRow, and the do-while checks
    /// firstColumn even if lastColumn is smaller. Each position is fetched with GetCellOrCreate.
    /// </summary>
    private bool ContainsRange(Allocator sheet, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        if (firstRow < lastRow)
        {
            for (int row = firstRow; row <= lastRow; row++)
            {
                if (!this.HasValidValueType(sheet.GetCellOrCreate(row, firstColumn)))
                {
                    return false;
                }
            }
            return true;
        }

        int column = firstColumn;
        do
        {
            if (!this.HasValidValueType(sheet.GetCellOrCreate(firstRow, column)))
            {
                return false;
            }
            column++;
        }
        while (column <= lastColumn);
        return true;
    }

    /// <summary>
    /// A null cell counts as valid, so only a cell holding a string value fails the range check.
    /// </summary>
    private bool HasValidValueType(Cell cell)
    {
        if (cell == null)
        {
            return true;
        }
        if (cell.ValueKind() == ValueKind8.String)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Turns multi-line texts into rows: line k of item i goes into row k, and items with fewer
    /// lines are padded with empty strings. For example, items "a\nb" and "c" give lineCount 2 and
    /// rows ["a","c"] and ["b",""]. Each item is cast to string.
    /// </summary>
    private void SplitLinesIntoRows(ArrayList rows, ArrayList items)
    {
        int lineCount = 0;
        ArrayList splitItems = new ArrayList();
        for (int i = 0; i < items.Count; i++)
        {
            string text = (string)items[i];
            // Only '\n' splits the text, so a '\r' before it stays at the end of the line.
            string[] lines = text.Split(new char[] { '\n' });
            if (lines.Length > lineCount)
            {
                // lineCount tracks the longest item, which makes every row hold one entry per
                // item.
                lineCount = lines.Length;
            }
            splitItems.Add(lines);
        }

        for (int line = 0; line < lineCount; line++)
        {
            ArrayList row = new ArrayList(items.Count);
            for (int j = 0; j < splitItems.Count; j++)
            {
                string[] lines = (string[])splitItems[j];
                if (line < lines.Length)
                {
                    row.Add(lines[line]);
                }
                else
                {
                    row.Add("");
                }
            }
            rows.Add(row);
        }
    }

    /// <summary>
    /// Writes the grouped form: a count element, then one element per split row, each holding an
    /// indexed child for every non-empty cell. With no tokens it writes an empty list element when
    /// the chart model has reference text, or when the record is shared with a positive column;
    /// otherwise it writes nothing.
    /// </summary>
    private void WriteRecordGroups(XmlTextWriter writer, FormulaBase record)
    {
        string suffix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);

        if (record.Tokens != null && record.Tokens.Count > 0)
        {
            ArrayList items = record.Tokens;
            int count = items.Count;

            writer.WriteStartElement(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), suffix), (string)null);
            // The count written is the number of tokens, not the number of rows produced by the
            // split.
            WriteWrappedValueElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), EnumTextConverter2.ToInvariantString(count));

            ArrayList rows = new ArrayList();
            this.SplitLinesIntoRows(rows, items);
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                ArrayList row = (ArrayList)rows[rowIndex];
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), (string)null);
                for (int i = 0; i < row.Count; i++)
                {
                    string text = (string)row[i];
                    if (text != null && text.Length > 0)
                    {
                        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), (string)null);
                        // The attribute holds the cell's position i within its row, so skipping an
                        // empty cell leaves a gap in the indices instead of renumbering the cells
                        // after it.
                        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), EnumTextConverter2.ToInvariantString(i));
                        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), (string)null);
                        writer.WriteString(text);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            return;
        }

        // Tokens reaching here are non-null but empty, because the first branch took every
        // non-empty list.
        if (record.Tokens != null && this.chartModel.ReferenceText != null)
        {
            writer.WriteStartElement(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), suffix), (string)null);
            writer.WriteEndElement();
            return;
        }

        if (record.Column > 0 && record.IsShared)
        {
            writer.WriteStartElement(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), suffix), (string)null);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// The flat counterpart of WriteRecordGroups: the caller's suffix is appended to the list
    /// element name, and each non-null item with non-empty text becomes an indexed child. The two
    /// fallbacks for an empty or missing token list match WriteRecordGroups.
    /// </summary>
    private void WriteRecordItems(XmlTextWriter writer, FormulaBase record, string suffix)
    {
        if (record.Tokens != null && record.Tokens.Count > 0)
        {
            ArrayList items = record.Tokens;
            int count = items.Count;

            writer.WriteStartElement(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), suffix), (string)null);
            WriteWrappedValueElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), EnumTextConverter2.ToInvariantString(count));
            for (int i = 0; i < count; i++)
            {
                object item = items[i];
                if (item != null && item.ToString().Length > 0)
                {
                    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), (string)null);
                    // The index is the token's position in the full list, so null or empty tokens
                    // are skipped without renumbering the ones after them.
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), EnumTextConverter2.ToInvariantString(i));
                    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), (string)null);
                    writer.WriteString(item.ToString());
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            return;
        }

        if (record.Tokens != null && this.chartModel.ReferenceText != null)
        {
            writer.WriteStartElement(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), suffix), (string)null);
            writer.WriteEndElement();
            return;
        }

        if (record.Column > 0 && record.IsShared)
        {
            writer.WriteStartElement(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), suffix), (string)null);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes the section only when the entry has a formula. Both flags are passed as false, so a
    /// record without reference text takes the flat item path with no numeric check.
    /// </summary>
    private void WriteOptionalSection(XmlTextWriter writer, CellEntry entry)
    {
        if (entry.Formula() == null)
        {
            return;
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), (string)null);
        this.WriteRecordElement(writer, entry.Formula(), false, false);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a style element. Kind None writes a single value child and returns; Auto writes no
    /// kind; any other kind is written unless the owner is a TabState whose context resolves to a
    /// format with the same kind. The size is written when isValid is false, and the shadow gets a
    /// default fill before its extension link is written.
    /// </summary>
    private void WriteShapeElement(XmlTextWriter writer, ShapeStyle7 style, bool useDefaults, object owner)
    {
        FontWeight kind = style.Kind;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), (string)null);

        if (kind == FontWeight.None)
        {
            WriteValueElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
            writer.WriteEndElement();
            return;
        }

        if (kind != FontWeight.Auto)
        {
            bool writeKind = true;
            // A kind equal to the one resolved from the owner's context is omitted, so only kinds
            // that differ from it appear in the output.
            if (owner is TabState)
            {
                CellEntry entry = ((TabState)owner).Context();
                ShapeStyle7 inherited = entry.ResolveFormatProperties();
                if (inherited != null && inherited.Kind == kind)
                {
                    writeKind = false;
                }
            }
            if (writeKind)
            {
                string kindText = EnumTextConverter2.DescribeTokenKind(kind);
                WriteValueElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), kindText);
            }
        }

        if (!style.isValid)
        {
            WriteValueElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), EnumTextConverter2.ToInvariantString(style.FontSize));
        }

        // ApplyDefaultFill is called on the style's own Shadow, and only when it has no fill,
        // before WriteExtensionLink reads it.
        if (!style.Shadow.HasFill)
        {
            style.Shadow.ApplyDefaultFill(useDefaults);
        }
        this.WriteExtensionLink(writer, style.Shadow);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns true if the entry has a merge region, or if any text run has a current adapter.
    /// PeekTextRun is checked first, so TextRun() is called only when it is non-null; an empty run
    /// list gives false.
    /// </summary>
    private bool HasNestedEntries(CellEntry entry)
    {
        CellFormat3 mergeRegion = entry.PeekMergeRegion();
        if (mergeRegion != null)
        {
            return true;
        }
        if (entry.PeekTextRun() == null)
        {
            return false;
        }

        ItemList4 runs = entry.TextRun();
        for (int i = 0; i < runs.Count; i++)
        {
            TabState state = runs.GetAt(i);
            if (state.CurrentAdapter() != null)
            {
                return true;
            }
        }
        return false;
    }
}
