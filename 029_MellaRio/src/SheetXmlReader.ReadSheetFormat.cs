/*
 * Parses sections of sheet XML with XmlTextReader into the shared Context: field lists for the
 * column and row axes, and integer arrays describing column and row lines. Every reader method
 * follows one pattern: skip and return on a self-closing element, step inside, visit children
 * until the closing tag while skipping ones it doesn't handle, then consume the closing tag.
 * ReadCellRecord and ReadSheetView append to Context.Columns() and Context.Rows(), whose counts
 * set the width of the arrays built by ReadColumns and ReadRowEntries. Those two hand each array
 * to ReadColumnAttributes to fill its trailing values. Element and attribute names come from
 * RecordTableEnumerator.b with each method's local key.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
    /// <summary>
    /// Passes each child element whose name matches the key-9 lookup to ReadSheetElement2; that
    /// call must move the reader past the element, or the loop would meet the same node again.
    /// </summary>
    private void ReadSheetFormat(XmlTextReader reader)
    {
        int key = 9;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Read moves from the start tag to its first child; MoveToContent inside the loop then
        // passes over whitespace and comments before the name test.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
            {
                ReadSheetElement2(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        // ReadEndElement consumes the closing tag so the caller resumes at the next sibling.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Builds the column-axis field list: each matching child either creates a new anchor field or
    /// takes an existing field from Context.Cells() by its parsed index.
    /// </summary>
    private void ReadCellRecord(XmlTextReader reader)
    {
        int key = 0;
        RecordList2 columns = Context.Columns();
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
            {
                // The index is parsed before the branch, so it is read even in the anchor case,
                // where it goes unused.
                int index = EnumTextConverter2.ParseInt(reader.GetAttribute(RecordTableEnumerator.b("", key)));
                if (reader.GetAttribute(RecordTableEnumerator.b("", key)) == RecordTableEnumerator.b("", key))
                {
                    // The anchor gets index -2 and the Column kind; ReadColumns tests
                    // CurrentAnchor().kind for that kind to set bit 4096 on each column line.
                    Context.Anchor = new PivotField2(Context, Context.Values());
                    Context.Anchor.index = -2;
                    Context.Anchor.kind = MellaRio.AxisTypes.Column;
                    columns.Append(Context.CurrentAnchor());
                }
                else
                {
                    // The existing field's index is overwritten with its position in Cells(), and
                    // the field is also stored in CurrentItem.
                    PivotField2 field = Context.Cells().ItemAt(index);
                    field.index = index;
                    columns.Append(field);
                    CurrentItem = field;
                }
            }
            // Skip runs after every child, handled or not, because the branch above reads only
            // attributes and leaves the reader on the element.
            reader.Skip();
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Builds Context.Lines with one int array per matching child: slot 0 holds the count
    /// attribute, slot 1 the parsed type, slot 2 the total set by ReadColumnAttributes, slot 3 a
    /// flag word, and slots 4 onward one value per entry of Context.Columns().
    /// </summary>
    private void ReadColumns(XmlTextReader reader)
    {
        int key = 4;
        ArrayList lines = new ArrayList();
        // The list is stored before the empty-element check, so a self-closing element still
        // leaves Context.Lines as an empty list.
        Context.Lines = lines;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (!(reader.LocalName == RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element))
            {
                reader.Skip();
                continue;
            }

            // The width follows Context.Columns().Count() when each child is read; for example, 3
            // column fields give length 7, with slots 4 to 6 starting at 32767.
            int length = 4 + Context.Columns().Count();
            int[] line = new int[length];
            for (int index = 4; index < length; index++)
            {
                line[index] = 32767;
            }
            lines.Add(line);

            if (Context.CurrentAnchor() != null && Context.CurrentAnchor().kind == MellaRio.AxisTypes.Column)
            {
                line[3] |= 4096;
            }

            string flagText = reader.GetAttribute(RecordTableEnumerator.b("", key));
            if (flagText != null)
            {
                // The attribute value is shifted left one bit so it stays clear of bit 0, which is
                // set separately when Cells() has more than one visible entry.
                line[3] |= EnumTextConverter2.ParseInt(flagText) << 1;
            }

            string typeText = reader.GetAttribute(RecordTableEnumerator.b("", key));
            if (typeText != null)
            {
                line[1] = (int)EnumTextConverter2.ParseType(typeText);
                if (typeText == RecordTableEnumerator.b("", key))
                {
                    // 2560 sets bits 2048 and 512 together.
                    line[3] |= 2560;
                    if (Context.Cells().CountVisible() > 1)
                    {
                        line[3] |= 1;
                    }
                }
                else if (typeText == RecordTableEnumerator.b("", key))
                {
                    // Plain assignment here replaces the whole flag word, dropping bit 4096 and
                    // the shifted value set above.
                    line[3] = 8192;
                }
                else if (typeText == RecordTableEnumerator.b("", key))
                {
                    line[3] |= 512;
                }

                // Only lines of the one matching type keep the 32767 fill; a line with any other
                // type attribute has slots 4 onward reset to 0, and a line with no type attribute
                // keeps the fill.
                if (typeText != RecordTableEnumerator.b("", key))
                {
                    for (int index = 4; index < length; index++)
                    {
                        line[index] = 0;
                    }
                }
            }

            string countText = reader.GetAttribute(RecordTableEnumerator.b("", key));
            int count = 0;
            if (countText != null)
            {
                count = EnumTextConverter2.ParseInt(countText);
            }
            line[0] = count;

            // A positive count copies that many leading values from an earlier line; the current
            // line is already in the list, so that is the second to last, and on the first line
            // the current line itself is used, leaving it unchanged.
            if (count > 0)
            {
                ArrayList previousLines = Context.Lines;
                int lineCount = previousLines.Count;
                int[] previous = lineCount <= 1
                    ? (int[])previousLines[lineCount - 1]
                    : (int[])previousLines[lineCount - 2];
                // The loop stops at the shorter array, so a count larger than the field count
                // copies only what fits.
                for (int index = 0; index < count && 4 + index < line.Length && 4 + index < previous.Length; index++)
                {
                    line[4 + index] = previous[4 + index];
                }
            }

            // Values from the child elements are written after the copied prefix.
            ReadColumnAttributes(reader, line, count);
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Fills the array from its children: each matching child in the main namespace writes one
    /// value at slot 4 plus line[0], moving right by one per child, and targets outside the array
    /// are dropped.
    /// </summary>
    private void ReadColumnAttributes(XmlTextReader reader, int[] line, int count)
    {
        int key = 1;
        int position = 4;
        int itemCount = 0;
        int offset = line[0];
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // ReferenceEquals matches only if MainNamespaceUri is the same atomized string
            // instance held in the reader's NameTable.
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, MainNamespaceUri)
                && reader.LocalName == RecordTableEnumerator.b("", key))
            {
                itemCount++;
                string value = reader.GetAttribute(RecordTableEnumerator.b("", key));
                int target = position + offset;
                if (target >= 0 && target < line.Length)
                {
                    // A matching child without the attribute stores 0 rather than being passed
                    // over, so positions stay aligned with children.
                    if (value == null)
                    {
                        line[target] = 0;
                    }
                    else
                    {
                        line[target] = EnumTextConverter2.ParseInt(reader.GetAttribute(RecordTableEnumerator.b("", key)));
                    }
                }
                position++;
            }
            reader.Skip();
        }
        reader.ReadEndElement();
        // Example: with line[0] at 2 and three matching children, slots 6, 7 and 8 are written and
        // line[2] becomes 5.
        line[2] = itemCount + offset;
    }

    /// <summary>
    /// Mirrors ReadColumns for the row axis, storing arrays in Context.ColumnFields and sizing them
    /// from Context.Rows(); unlike ReadColumns, slots 4 onward start at 0 instead of 32767.
    /// </summary>
    private void ReadRowEntries(XmlTextReader reader)
    {
        int key = 9;
        ArrayList fields = new ArrayList();
        Context.ColumnFields = fields;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (!(reader.LocalName == RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element))
            {
                reader.Skip();
                continue;
            }

            int length = 4 + Context.Rows().Count();
            int[] line = new int[length];
            fields.Add(line);

            // Bit 4096 marks lines read while the current anchor has the Row kind that
            // ReadSheetView assigns.
            if (Context.CurrentAnchor() != null && Context.CurrentAnchor().kind == MellaRio.AxisTypes.Row)
            {
                line[3] |= 4096;
            }

            string flagText = reader.GetAttribute(RecordTableEnumerator.b("", key));
            if (flagText != null)
            {
                line[3] = EnumTextConverter2.ParseInt(flagText) << 1 | line[3];
            }

            string typeText = reader.GetAttribute(RecordTableEnumerator.b("", key));
            if (typeText != null)
            {
                line[1] = (int)EnumTextConverter2.ParseType(typeText);
                if (typeText == RecordTableEnumerator.b("", key))
                {
                    line[3] |= 2560;
                    if (Context.Cells().CountVisible() > 1)
                    {
                        line[3] |= 1;
                    }
                }
                else if (typeText == RecordTableEnumerator.b("", key))
                {
                    line[3] = 8192;
                }
                else if (typeText == RecordTableEnumerator.b("", key))
                {
                    line[3] |= 512;
                }

                if (typeText != RecordTableEnumerator.b("", key))
                {
                    for (int index = 4; index < length; index++)
                    {
                        line[index] = 0;
                    }
                }
            }

            string countText = reader.GetAttribute(RecordTableEnumerator.b("", key));
            int count = 0;
            if (countText != null)
            {
                count = EnumTextConverter2.ParseInt(countText);
            }
            line[0] = count;

            if (count > 0)
            {
                // The earlier line is looked up in Context.ColumnFields, the list this method
                // fills.
                ArrayList previousLines = Context.ColumnFields;
                int lineCount = previousLines.Count;
                int[] previous = lineCount <= 1
                    ? (int[])previousLines[lineCount - 1]
                    : (int[])previousLines[lineCount - 2];
                for (int index = 0; index < count && 4 + index < line.Length && 4 + index < previous.Length; index++)
                {
                    line[4 + index] = previous[4 + index];
                }
            }

            ReadColumnAttributes(reader, line, count);
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Writes one value per matching child that carries the attribute, starting at slot 4; children
    /// without it don't advance the position, so values pack together, and positions past the array
    /// end advance without storing.
    /// </summary>
    private void ReadColumnFlags(XmlTextReader reader, int[] values)
    {
        int key = 19;
        int position = 4;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, MainNamespaceUri)
                && reader.LocalName == RecordTableEnumerator.b("", key))
            {
                if (reader.GetAttribute(RecordTableEnumerator.b("", key)) != null)
                {
                    if (position < values.Length)
                    {
                        values[position] = EnumTextConverter2.ParseInt(reader.GetAttribute(RecordTableEnumerator.b("", key)));
                    }
                    position++;
                }
            }
            reader.Skip();
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Row-axis counterpart of ReadCellRecord: appends to Context.Rows() and gives a new anchor the
    /// Row kind instead of Column.
    /// </summary>
    private void ReadSheetView(XmlTextReader reader)
    {
        int key = 1;
        RecordList2 rows = Context.Rows();
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
            {
                int index = EnumTextConverter2.ParseInt(reader.GetAttribute(RecordTableEnumerator.b("", key)));
                if (reader.GetAttribute(RecordTableEnumerator.b("", key)) == RecordTableEnumerator.b("", key))
                {
                    Context.Anchor = new PivotField2(Context, Context.Values());
                    Context.Anchor.index = -2;
                    Context.Anchor.kind = MellaRio.AxisTypes.Row;
                    rows.Append(Context.CurrentAnchor());
                }
                else
                {
                    PivotField2 field = Context.Cells().ItemAt(index);
                    field.index = index;
                    rows.Append(field);
                    CurrentItem = field;
                }
            }
            reader.Skip();
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Hands each matching child to ReadCellElement and skips the rest; as in ReadSheetFormat, the
    /// callee must move past the element it is given.
    /// </summary>
    private void ReadPageMargins(XmlTextReader reader)
    {
        int key = 13;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
            {
                ReadCellElement(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }
}
