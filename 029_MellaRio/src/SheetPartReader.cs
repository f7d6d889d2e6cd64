/*
 * Loads one worksheet XML part into the sheet model from the book's Schema, reading forward-only
 * with an XmlTextReader. ReadSheetElement is the entry point: it calls ReadRoot, which checks the
 * root element's namespace and stores it as a name-table atom. Later loops then match namespaces
 * by reference. Control goes down ReadColumns to ReadColumn, and down ReadRows to ReadRow,
 * ReadCell and SetCellValue. Each method consumes its whole element, so the caller's loop resumes
 * at the next sibling. Style indexes are mapped through workbook.Sheets, and rangeCache keeps byte
 * data for later cells read by the same instance.
 */
using System.Collections;
using System.Xml;

internal class SheetPartReader
{
    private RecordIndex workbook;
    /// <summary>
    /// Set by ReadRoot from the reader's NameTable, so it is the same string instance the reader
    /// returns for NamespaceURI. Until ReadRoot runs it is null and every ReferenceEquals check
    /// below fails.
    /// </summary>
    private string namespaceUri;
    private string localNameAtom;
    private Worksheet2 worksheet;
    private ItemIndex book;
    /// <summary>
    /// Maps a key attribute to the byte array read for one cell, so a later cell naming the same
    /// key without its own range reuses those bytes.
    /// </summary>
    private Hashtable rangeCache;
    /// <summary>
    /// When false, the extra branch in ReadCell is skipped and such child elements fall through to
    /// the other branches.
    /// </summary>
    private bool preserveDateType;

    /// <summary>
    /// When null, the shared-string branch in ReadCell never matches and its element is skipped
    /// instead.
    /// </summary>
    internal RowReader ValueConverter
    {
        get;
        set;
    }

    internal SheetPartReader(RecordIndex workbook, ItemIndex book, bool preserveDateType)
    {
        this.workbook = workbook;
        this.book = book;
        // All row, cell and column writes go to this worksheet, taken once from book.Schema.
        worksheet = book.Schema;
        rangeCache = new Hashtable();
        this.preserveDateType = preserveDateType;
    }

    internal void ReadSheetElement(XmlTextReader reader)
    {
        ReadRoot(reader);
        // A self-closing root has no children; returning here keeps Read from moving past the
        // root.
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        // The loop only ends correctly because every branch consumes exactly one node or element,
        // through Skip or the helper's ReadEndElement.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || !ReferenceEquals(reader.NamespaceURI, namespaceUri))
            {
                reader.Skip();
                continue;
            }

            string localName = reader.LocalName;
            if (localName == "")
            {
                ReadColumns(reader);
            }
            else if (localName == "")
            {
                ReadRows(reader);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private void ReadRows(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // Starts at -1 so a first row without an index attribute becomes row 0, and each later
        // unnumbered row becomes the previous index plus one.
        int lastRow = -1;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || !ReferenceEquals(reader.NamespaceURI, namespaceUri))
            {
                reader.Skip();
                continue;
            }

            // Any element in the sheet namespace other than the expected row element makes the
            // part invalid.
            if (reader.LocalName != "")
            {
                reader.Skip();
                throw new CriteriaException(StatusCode.FormatError, "" + reader.LocalName);
            }

            lastRow = ReadRow(reader, lastRow);
        }

        // Consumes the closing tag so ReadSheetElement continues at the next sibling.
        reader.ReadEndElement();
    }

    private int ReadRow(XmlTextReader reader, int previousRow)
    {
        // Defaults to the row after the previous one. An index attribute overrides it and is
        // turned from 1-based to 0-based, so "5" gives 4.
        int rowIndex = previousRow + 1;
        int styleIndex = -1;
        double height = -1.0;
        bool styled = false;
        bool customHeight = false;
        bool hidden = false;
        bool hasHeight = false;
        short outlineLevel = -1;
        bool collapsed = false;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // Attributes in any namespace are ignored; only unqualified ones are read.
                if (reader.NamespaceURI != "")
                {
                    continue;
                }

                if (reader.LocalName == "")
                {
                    rowIndex = EnumTextConverter2.ParseInt(reader.Value) - 1;
                }
                else if (reader.LocalName == "")
                {
                    styleIndex = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (reader.LocalName == "" && reader.Value == "")
                {
                    styled = true;
                }
                else if (reader.LocalName == "")
                {
                    height = EnumTextConverter2.ParseDouble(reader.Value);
                    // Heights above 409.5 are clamped to 409.5.
                    if (height > 409.5)
                    {
                        height = 409.5;
                    }

                    hasHeight = true;
                }
                else if (reader.LocalName == "" && reader.Value == "")
                {
                    customHeight = true;
                }
                else if (reader.LocalName == "" && reader.Value == "")
                {
                    hidden = true;
                }
                else if (reader.LocalName == "")
                {
                    outlineLevel = EnumTextConverter2.ParseShort(reader.Value);
                }
                else if (reader.LocalName == "" && reader.Value == "")
                {
                    collapsed = true;
                }
            }

            reader.MoveToElement();
        }

        // The row is created even when it has no attributes and no cells.
        Track row = worksheet.Context().Cells().AppendNewBlock(rowIndex, 16);
        // A style applies only when both the style index and its flag attribute are present. An
        // index with no mapping in workbook.Sheets throws, naming the row.
        if (styleIndex != -1 && styled)
        {
            object style = workbook.Sheets[styleIndex];
            if (style == null)
            {
                throw new CriteriaException(StatusCode.FormatError, "" + rowIndex);
            }

            row.SetVelocity((int)style);
            row.SetPitchFlag(true);
        }

        row.SetHighlighted(collapsed);
        if (outlineLevel != -1)
        {
            row.SetPitch((byte)outlineLevel);
        }

        // With the custom flag, the height goes to the sheet through SetRowHeight. Otherwise it is
        // stored on the row as height times 20, truncated to ushort, so 15.0 becomes 300.
        if (hasHeight)
        {
            if (customHeight)
            {
                worksheet.Context().SetRowHeight(rowIndex, height);
            }
            else
            {
                row.SetWidth((ushort)(height * 20.0));
                row.SetEnabled(true);
            }
        }

        row.SetSelected(hidden);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return rowIndex;
        }

        // Reset for each row, so a first cell without a reference lands in column 0.
        int lastColumn = -1;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Unlike the other loops, this one matches child elements by local name only, not by
            // namespace.
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "")
            {
                lastColumn = ReadCell(reader, row, rowIndex, lastColumn);
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
        return rowIndex;
    }

    private int ReadCell(XmlTextReader reader, Track row, int rowIndex, int lastColumn)
    {
        int styleIndex = -1;
        string valueType = "";
        string reference = null;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }

                if (reader.LocalName == "")
                {
                    reference = reader.Value;
                }
                else if (reader.LocalName == "")
                {
                    styleIndex = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (reader.LocalName == "")
                {
                    valueType = reader.Value;
                }
            }

            reader.MoveToElement();
        }

        // The column defaults to the one after the last cell. A reference attribute overrides it,
        // but it must name this row and must not go back, so cells must come in increasing order.
        // For example, after column 2, a reference parsing to column 2 or 1 is less than 3 and
        // throws.
        int column = lastColumn + 1;
        if (reference != null)
        {
            int referenceRow;
            FormatDetector.ParseCellAddress(reference, out referenceRow, out column);
            if (rowIndex != referenceRow || column < lastColumn + 1)
            {
                throw new CriteriaException(StatusCode.FormatError, "");
            }
        }

        Cell cell = row.GetOrCreateEvent(worksheet.Context().Cells(), column, false, false, false, 0);
        lastColumn = column;
        // Cells without a style index get handle 15; otherwise the index is mapped through
        // workbook.Sheets.
        if (styleIndex == -1)
        {
            cell.SetState(15);
        }
        else
        {
            cell.SetState((int)workbook.Sheets[styleIndex]);
        }

        // A self-closing cell carries no value, so a dirty cell is detached before the element is
        // skipped.
        if (reader.IsEmptyElement)
        {
            if (cell.IsDirty())
            {
                cell.DetachFromSheet();
            }

            reader.Skip();
            return lastColumn;
        }

        // Cleared once the preserveDateType branch runs, so a later value element in the same cell
        // does not detach it.
        bool firstValue = true;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || !ReferenceEquals(reader.NamespaceURI, namespaceUri))
            {
                reader.Skip();
                continue;
            }

            if (preserveDateType && reader.LocalName == "")
            {
                firstValue = false;
                string kind = reader.GetAttribute("");
                if (kind == "" || kind == "")
                {
                    string range = reader.GetAttribute("");
                    string key = reader.GetAttribute("");
                    string text = reader.ReadElementString();
                    // With both range and text, one kind fills a block sized by GetRangeSize, and
                    // the other reads bytes for the parsed bounds and caches them under the key if
                    // one is given. Without them, a keyed cell of the second kind reuses cached
                    // bytes if present.
                    if (range != null && text != null)
                    {
                        if (kind == "")
                        {
                            int rows = 0;
                            int columns = 0;
                            GetRangeSize(range, out rows, out columns);
                            cell.FillRange("" + text, rows, columns);
                        }
                        else if (kind == "")
                        {
                            RangeBounds bounds = EnumTextConverter2.ParseRange(range);
                            byte[] data = cell.ReadRangeBytes("" + text, bounds);
                            if (key != null)
                            {
                                rangeCache[key] = data;
                            }
                        }
                    }
                    else if (kind == "" && key != null)
                    {
                        object cached = rangeCache[key];
                        if (cached != null)
                        {
                            cell.SetData((byte[])cached);
                        }
                    }
                }
                else
                {
                    string text = reader.ReadElementString();
                    cell.Text("" + text);
                }
            }
            else if (reader.LocalName == "")
            {
                if (firstValue && cell.IsDirty())
                {
                    cell.DetachFromSheet();
                }

                string value = reader.ReadElementString();
                // A null or empty value leaves the cell as it is.
                if (value != null && value != "")
                {
                    SetCellValue(cell, value, valueType);
                }
            }
            else if (reader.LocalName == "" && valueType == "" && ValueConverter != null)
            {
                int index = ValueConverter.ReadSharedStrings(reader);
                workbook.Context.Sheets().StringTable.ReportEntry(cell, index);
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
        return lastColumn;
    }

    /// <summary>
    /// Picks the binding from the cell's type attribute. A null type returns at once, and a type
    /// matching no branch leaves the cell unbound.
    /// </summary>
    private void SetCellValue(Cell cell, string value, string valueType)
    {
        if (valueType == null)
        {
            return;
        }

        if (valueType == "")
        {
            double number = EnumTextConverter2.ParseDouble(value);
            cell.Bind(number);
        }
        else if (valueType == "")
        {
            // The value is an index reported to the string table, not text bound directly.
            int index = EnumTextConverter2.ParseInt(value);
            workbook.Context.Sheets().StringTable.ReportEntry(cell, index);
        }
        else if (valueType == "" || valueType == "")
        {
            cell.Bind(value);
        }
        else if (valueType == "")
        {
            // Binds true only when the text equals the one literal; any other text binds false.
            bool flag = value == "";
            cell.Bind(flag);
        }
    }

    private void ReadColumns(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || !ReferenceEquals(reader.NamespaceURI, namespaceUri))
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == "")
            {
                ReadColumn(reader);
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    private void ReadColumn(XmlTextReader reader)
    {
        // A column element with no attributes is skipped and changes nothing.
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }

        int firstColumn = -1;
        int lastColumn = -1;
        int styleIndex = -1;
        short outlineLevel = -1;
        double width = -1.0;
        bool hasWidth = false;
        bool hidden = false;
        bool customWidth = false;
        bool collapsed = false;
        while (reader.MoveToNextAttribute())
        {
            if (reader.NamespaceURI != "")
            {
                continue;
            }

            if (reader.LocalName == "")
            {
                // Setting both ends makes a lone first-column attribute describe a one-column
                // span; values are turned from 1-based to 0-based.
                firstColumn = EnumTextConverter2.ParseInt(reader.Value) - 1;
                lastColumn = firstColumn;
            }
            else if (reader.LocalName == "")
            {
                lastColumn = EnumTextConverter2.ParseInt(reader.Value) - 1;
            }
            else if (reader.LocalName == "")
            {
                width = EnumTextConverter2.ParseDouble(reader.Value);
                hasWidth = true;
            }
            else if (reader.LocalName == "")
            {
                styleIndex = EnumTextConverter2.ParseInt(reader.Value);
            }
            else if (reader.LocalName == "" && reader.Value == "")
            {
                hidden = true;
            }
            else if (reader.LocalName == "" && reader.Value == "")
            {
                customWidth = true;
            }
            else if (reader.LocalName == "")
            {
                outlineLevel = EnumTextConverter2.ParseShort(reader.Value);
            }
            else if (reader.LocalName == "" && reader.Value == "")
            {
                collapsed = true;
            }
        }

        reader.MoveToElement();
        // The whole element is consumed before the settings are applied, leaving the reader at the
        // next sibling.
        reader.Skip();
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            // Column indexes are cast to byte, so the loop stops past 255. A span from 250 to 300
            // updates only columns 250 through 255.
            if (column > 255)
            {
                return;
            }

            AttributeValue columnInfo = worksheet.Context().FormatTable().GetOrAddEntry((byte)column);
            if (hasWidth && customWidth)
            {
                // The pixel width is the parsed width times the workbook's rif() factor, truncated
                // to int, and is set only when both width and the custom flag are present.
                worksheet.Context().SetColumnWidthFromPixels(column, (int)(width * workbook.Context.Sheets().rif()));
            }

            if (styleIndex == -1)
            {
                columnInfo.SetHandle(15);
            }
            else
            {
                int style = (int)workbook.Sheets[styleIndex];
                columnInfo.SetHandle(style);
            }

            if (outlineLevel != -1)
            {
                columnInfo.SetFlagNibble((byte)outlineLevel);
            }

            // The hidden flag is passed to SetEnabled and the collapsed flag to SetLocked.
            columnInfo.SetEnabled(hidden);
            columnInfo.SetLocked(collapsed);
        }
    }

    private void ReadRoot(XmlTextReader reader)
    {
        // Significant handling drops insignificant whitespace nodes, and MoveToContent moves past
        // the declaration to the root element.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        reader.MoveToContent();
        string documentNamespace = reader.NamespaceURI;
        // The namespace is checked against CellTokenMapper before the node type and the local
        // name.
        if (!CellTokenMapper.IsPresent(documentNamespace))
        {
            throw new CriteriaException(StatusCode.FormatError, "" + documentNamespace);
        }

        if (reader.NodeType != XmlNodeType.Element)
        {
            throw new CriteriaException(StatusCode.FormatError, "");
        }

        if (reader.LocalName != "")
        {
            throw new CriteriaException(StatusCode.FormatError, "");
        }

        XmlNameTable nameTable = reader.NameTable;
        // Add returns the atomized instance that the reader reuses for equal strings, which is
        // what makes the ReferenceEquals namespace checks work.
        namespaceUri = nameTable.Add(documentNamespace);
        localNameAtom = nameTable.Add("");
    }

    /// <summary>
    /// A range without ':' is treated as one cell. Otherwise both ends are parsed and each size is
    /// last minus first plus one, so ends at rows 1 and 4 and columns 1 and 3 give 4 rows and 3
    /// columns.
    /// </summary>
    private static void GetRangeSize(string range, out int rows, out int columns)
    {
        int index = 0;
        while (index < range.Length && range[index] != ':')
        {
            index++;
        }

        if (index == range.Length)
        {
            rows = 1;
            columns = 1;
            return;
        }

        int firstRow;
        int firstColumn;
        int lastRow;
        int lastColumn;
        FormatDetector.ParseCellAddress(range.Substring(0, index), out firstRow, out firstColumn);
        FormatDetector.ParseCellAddress(range.Substring(index + 1), out lastRow, out lastColumn);
        rows = lastRow - firstRow + 1;
        columns = lastColumn - firstColumn + 1;
    }
}
