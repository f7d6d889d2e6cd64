/*
 * Reads worksheet XML with a forward-only XmlTextReader. ReadSheetData2 walks the row elements.
 * For each cell element, ReadSheetElement takes the reference, style and type attributes, works
 * out the column and format, and fills the cell from its child elements. WriteCellValue turns the
 * value text into a number, text, boolean or entry, depending on the cell type. These methods
 * share fields across calls: binaryParts caches bytes between cells, and namespaceUri, the
 * extension flags and the readers steer which branches run.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader6
{
    /// <summary>
    /// Returns the column it used, so the caller can pass it back as lastColumn for the next cell
    /// in the row. On return, the reader sits after the cell element.
    /// </summary>
    private int ReadSheetElement(XmlTextReader reader, Track track, int index, int lastColumn)
    {
        int styleIndex = -1;
        string cellType = RecordTableEnumerator.b("", 11);
        bool hasStyle = false;
        string reference = null;

        if (reader.HasAttributes)
        {
            // Only attributes with no namespace and a one-letter name count. All others are
            // skipped.
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "" || reader.LocalName.Length != 1)
                {
                    continue;
                }
                switch (reader.LocalName[0])
                {
                    case 'r':
                        reference = reader.Value;
                        break;
                    case 's':
                        styleIndex = EnumTextConverter2.ParseInt(reader.Value);
                        hasStyle = true;
                        break;
                    case 't':
                        cellType = reader.Value;
                        break;
                }
            }
            // Moves back from the attributes to the element, so that IsEmptyElement and Read act
            // on the cell itself.
            reader.MoveToElement();
        }

        // With no reference the cell goes in the next column. A reference may jump ahead but never
        // back. For example, with lastColumn 3 a reference giving 6 leaves columns 4 and 5 empty,
        // and one giving 2 throws.
        int column = lastColumn + 1;
        if (reference != null)
        {
            column = ColumnNameToIndex(reference);
            if (column < lastColumn + 1)
            {
                throw new CriteriaException(StatusCode.InvalidCellReference, RecordTableEnumerator.b("", 11));
            }
        }
        lastColumn = column;

        // Stays 15 when there is no style attribute or the style lookup yields null. Otherwise it
        // takes the int stored for that style index.
        int formatIndex = 15;
        if (styleIndex != -1)
        {
            object format = WorkbookContext.Sheets[styleIndex];
            if (format != null)
            {
                formatIndex = (int)format;
            }
        }

        Cell cell;
        // An empty element has no content, so after Skip the method only decides whether a bare
        // formatted cell is needed. It returns without creating a cell when the extension-list
        // flag is off or when the style resolves to 15.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            if (hasExtensionList)
            {
                if (hasSharedStrings && WorkbookContext.Names[styleIndex] != null)
                {
                    return lastColumn;
                }
                if (!hasStyle || formatIndex != 15)
                {
                    cell = track.GetOrCreateEvent(Context.Context().aecs(), column, false, false, false, 0);
                    cell.SetState(formatIndex);
                }
            }
            return lastColumn;
        }

        // A non-empty element always gets a cell with its format before any children are read.
        // Read then moves into the first child node.
        cell = track.GetOrCreateEvent(Context.Context().aecs(), column, false, false, false, 0);
        cell.SetState(formatIndex);
        reader.Read();

        // Each branch must move past the current child, by ReadElementString or Skip. Otherwise
        // the loop would never reach the end tag.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // ReferenceEquals only matches if namespaceUri is the same atomized string from the
            // reader's NameTable. Children from other namespaces, and non-element nodes, are
            // skipped.
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                // This attribute picks how the child is handled. A missing value, or one not
                // matched below, stores the element text as a plain formula when it is non-empty.
                string kind = reader.GetAttribute(RecordTableEnumerator.b("", 11));
                if (kind == null)
                {
                    string formula = reader.ReadElementString();
                    if (formula.Length != 0)
                    {
                        cell.SetFormula(formula);
                    }
                }
                else if (kind == RecordTableEnumerator.b("", 11))
                {
                    string range = reader.GetAttribute(RecordTableEnumerator.b("", 11));
                    string text = reader.ReadElementString();
                    if (range != null && text != null)
                    {
                        int first = 0;
                        int last = 0;
                        // The range attribute is split into first and last bounds. The element
                        // text, with a prefix, is then spread over that span.
                        ParseRangeBounds(range, out first, out last);
                        cell.FillRange(RecordTableEnumerator.b("", 11) + text, first, last);
                    }
                }
                else if (kind == RecordTableEnumerator.b("", 11))
                {
                    string rangeText = reader.GetAttribute(RecordTableEnumerator.b("", 11));
                    string key = reader.GetAttribute(RecordTableEnumerator.b("", 11));
                    string data = reader.ReadElementString();
                    if (rangeText != null && data != null)
                    {
                        RangeBounds bounds = EnumTextConverter2.ParseRange(rangeText);
                        byte[] bytes = cell.ReadRangeBytes(RecordTableEnumerator.b("", 11) + data, bounds);
                        // Bytes read for a range are kept in binaryParts under the key attribute.
                        // A later cell that gives only the key reuses them. So the cell that
                        // defines the range must come earlier in the stream than the cells that
                        // refer to it.
                        if (key != null)
                        {
                            binaryParts[key] = bytes;
                        }
                    }
                    else if (key != null)
                    {
                        object stored = binaryParts[key];
                        if (stored != null)
                        {
                            cell.SetData((byte[])stored);
                        }
                    }
                }
                else if (kind == RecordTableEnumerator.b("", 11))
                {
                    string rangeText = reader.GetAttribute(RecordTableEnumerator.b("", 11));
                    RangeBounds bounds = EnumTextConverter2.ParseRange(rangeText);

                    string attribute = reader.GetAttribute(RecordTableEnumerator.b("", 11));
                    // Each of these five flags is false when its attribute is missing. Otherwise
                    // IsBooleanText decides it.
                    bool first = attribute != null && EnumTextConverter2.IsBooleanText(attribute);

                    attribute = reader.GetAttribute(RecordTableEnumerator.b("", 11));
                    bool second = attribute != null && EnumTextConverter2.IsBooleanText(attribute);

                    attribute = reader.GetAttribute(RecordTableEnumerator.b("", 11));
                    bool third = attribute != null && EnumTextConverter2.IsBooleanText(attribute);

                    attribute = reader.GetAttribute(RecordTableEnumerator.b("", 11));
                    bool fourth = attribute != null && EnumTextConverter2.IsBooleanText(attribute);

                    attribute = reader.GetAttribute(RecordTableEnumerator.b("", 11));
                    bool linked = attribute != null && EnumTextConverter2.IsBooleanText(attribute);

                    string firstText = reader.GetAttribute(RecordTableEnumerator.b("", 11));
                    string secondText = reader.GetAttribute(RecordTableEnumerator.b("", 11));
                    // Width and height count both ends of the range. For example, FirstX 2 and
                    // LastX 4 give a width of 3. The flags are passed in the order third, fourth,
                    // then first, second.
                    cell.ApplyValidation(bounds.LastX - bounds.FirstX + 1, bounds.LastY - bounds.FirstY + 1, third, fourth, firstText, secondText, first, second);
                    cell.Link.SetHasDescription(linked);
                    // GetAttribute does not move the reader, and the element's content is never
                    // read. Skip is what moves past this child.
                    reader.Skip();
                }
                else
                {
                    string formula = reader.ReadElementString();
                    if (formula.Length != 0)
                    {
                        cell.SetFormula(formula);
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                // Significant whitespace handling keeps a value made only of spaces from being
                // dropped. Empty values are not written.
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                string value = reader.ReadElementString();
                if (value != null && value.Length != 0)
                {
                    WriteCellValue(cell, value, cellType);
                }
                // The node after the value was read while whitespace was still significant, so it
                // may be a whitespace node. It is skipped after the setting is switched back.
                reader.WhitespaceHandling = WhitespaceHandling.None;
                if (reader.NodeType == XmlNodeType.SignificantWhitespace)
                {
                    reader.Skip();
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                // Entries are read through extensionReader only for one cell type and only when
                // that reader exists. In every other case the child is skipped.
                if (cellType == RecordTableEnumerator.b("", 11) && extensionReader != null)
                {
                    int entryIndex = extensionReader.ReadSharedStrings(reader);
                    cellWriter.ReportEntry(cell, entryIndex);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
        return lastColumn;
    }

    private void WriteCellValue(Cell cell, string value, string cellType)
    {
        // A null type writes nothing, so the value text is dropped.
        if (cellType == null)
        {
            return;
        }

        if (cellType == RecordTableEnumerator.b("", 14))
        {
            double number = EnumTextConverter2.ParseDouble(value);
            // An infinite parse result is not stored as a number. A fixed text constant is bound
            // in its place.
            if (!double.IsInfinity(number))
            {
                cell.Bind(number);
            }
            else
            {
                cell.Bind(RecordTableEnumerator.b("", 14));
            }
        }
        else if (cellType == RecordTableEnumerator.b("", 14))
        {
            int entry = EnumTextConverter2.ParseInt(value);
            // Negative entry indexes are ignored and leave the cell without a value.
            if (entry >= 0)
            {
                WorkbookContext.Context.adbc().rdt.ReportEntry(cell, entry);
            }
        }
        else if (cellType == RecordTableEnumerator.b("", 14))
        {
            // Whether the text is bound as it stands or parsed first depends on cell.IsRecord().
            if (cell.IsRecord())
            {
                cell.Bind(value);
            }
            else
            {
                cell.ParseAndSetText(value);
            }
        }
        else if (cellType == RecordTableEnumerator.b("", 14))
        {
            cell.Bind(value);
        }
        else if (cellType == RecordTableEnumerator.b("", 14))
        {
            // The boolean is true only when the text equals this constant exactly. Any other text
            // binds false.
            bool flag = value == RecordTableEnumerator.b("", 14);
            cell.Bind(flag);
        }
    }

    private void ReadSheetData2(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // Starts at -1. Each row element passes the previous row to ReadColumns and takes back the
        // row it returns. An empty sheet data element is skipped whole.
        int row = -1;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 7))
            {
                row = this.ReadColumns(reader, row);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }
}
