/*
 * Reads cell elements and one container element from an XmlTextReader and turns each cell element
 * into a cell on a Row2, with a style, formula, value or entry. ReadSheetRows handles one cell: it
 * reads the single-letter reference, style and type attributes, then resolves the column and style
 * index. It then creates the cell and walks the child elements, passing value text to
 * WriteCellValue, which picks a setter by the type attribute. ReadWorksheet walks a container's
 * children and passes each matching one to ReadStyleIndex, feeding each result into the next call.
 * Shared formula bytes persist in attributeCache, so a later cell can reuse bytes parsed for an
 * earlier one.
 */
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet;

internal partial class StyleSheetReader4
{
    /// <summary>
    /// Returns the column given to this cell so the caller can pass it back as previousColumn for
    /// the next cell, e.g. previousColumn 3 with no reference yields 4.
    /// </summary>
    private int ReadSheetRows(XmlTextReader reader, Row2 row, int rowIndex, int previousColumn)
    {
        // -1 marks a missing style attribute, so the codes lookup below is skipped.
        int styleCode = -1;
        string cellType = ExcelStyle.CellsColor.b("", 5);
        bool hasStyle = false;
        string reference = null;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // Only attributes with no namespace and a one-character name are considered; all
                // others are ignored.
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
                        styleCode = ValueConverter4.ParseInt(reader.Value);
                        hasStyle = true;
                        break;

                    case 't':
                        cellType = reader.Value;
                        break;
                }
            }
            // Returns from the last attribute to the element node so IsEmptyElement, Skip and Read
            // act on the element itself.
            reader.MoveToElement();
        }

        int column = previousColumn + 1;
        if (reference != null)
        {
            column = this.ColumnNameToNumber(reference);
            // Columns must increase strictly: with previousColumn 5, a reference resolving to 5 or
            // less throws.
            if (column < previousColumn + 1)
            {
                throw new FormulaException3(ErrorCode.InvalidCellReference, ExcelStyle.CellsColor.b("", 5));
            }
        }
        previousColumn = column;

        // 15 stays in effect when there is no style attribute or codes holds null for it.
        int styleIndex = 15;
        if (styleCode != -1)
        {
            object code = this.StyleSheet.codes[styleCode];
            if (code != null)
            {
                // codes maps the style number from the file to a boxed internal style index.
                styleIndex = (int)code;
            }
        }

        EvaluationContext2 cell = null;
        // An empty element has no children, so Skip consumes it whole; a cell is created only
        // inside a table and when none of the checks below return early.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            if (!this.isInTable)
            {
                return previousColumn;
            }
            if (this.hasExtendedStyles && this.StyleSheet.labels[styleCode] != null)
            {
                return previousColumn;
            }
            // A cell whose explicit style still resolves to 15 creates nothing.
            if (hasStyle && styleIndex == 15)
            {
                return previousColumn;
            }
            cell = row.CreateCell(this.workbook.GetSettings().GetCellOptions(), column, false, false, false, 0);
            cell.SetStyle(styleIndex);
            return previousColumn;
        }

        cell = row.CreateCell(this.workbook.GetSettings().GetCellOptions(), column, false, false, false, 0);
        cell.SetStyle(styleIndex);
        // Moves past the start tag to the first child node.
        reader.Read();

        // Each branch must consume its element with ReadElementString, ReadEntry or Skip, or this
        // loop would make no progress.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // The namespace is compared by reference, so only the very string instance held in
            // mainNamespace matches; other nodes are skipped.
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace))
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == ExcelStyle.CellsColor.b("", 5))
            {
                // The formula type attribute chooses among the branches below; when it is absent
                // the element text is taken as a plain formula.
                string formulaType = reader.GetAttribute(ExcelStyle.CellsColor.b("", 5));
                if (formulaType == null)
                {
                    // Empty formula text leaves the cell without a formula.
                    string text = reader.ReadElementString();
                    if (text.Length != 0)
                    {
                        cell.SetFormulaText(text);
                    }
                }
                else if (formulaType == ExcelStyle.CellsColor.b("", 5))
                {
                    string rangeText = reader.GetAttribute(ExcelStyle.CellsColor.b("", 5));
                    string text = reader.ReadElementString();
                    if (rangeText != null && text != null)
                    {
                        int first = 0;
                        int last = 0;
                        // ParseIndexRange fills first and last from the range attribute, and these
                        // bound the array formula.
                        this.ParseIndexRange(rangeText, out first, out last);
                        cell.SetArrayFormula(ExcelStyle.CellsColor.b("", 5) + text, first, last);
                    }
                }
                else if (formulaType == ExcelStyle.CellsColor.b("", 5))
                {
                    string rangeText = reader.GetAttribute(ExcelStyle.CellsColor.b("", 5));
                    string sharedIndex = reader.GetAttribute(ExcelStyle.CellsColor.b("", 5));
                    string text = reader.ReadElementString();
                    if (rangeText != null && text != null)
                    {
                        CellRange5 range = ValueConverter4.ParseRange(rangeText);
                        // Bytes parsed from the range and text are cached under the shared index
                        // so that later cells carrying only that index receive the same bytes.
                        byte[] data = cell.ParseFormula(ExcelStyle.CellsColor.b("", 5) + text, range);
                        if (sharedIndex != null)
                        {
                            this.attributeCache[sharedIndex] = data;
                        }
                    }
                    else if (sharedIndex != null)
                    {
                        // A cache miss leaves the cell with no formula.
                        object cached = this.attributeCache[sharedIndex];
                        if (cached != null)
                        {
                            cell.SetFormula((byte[])cached);
                        }
                    }
                }
                else if (formulaType == ExcelStyle.CellsColor.b("", 5))
                {
                    string rangeText = reader.GetAttribute(ExcelStyle.CellsColor.b("", 5));
                    // The range size gives the table dimensions: columns 2 to 4 and rows 1 to 3
                    // give 3 by 3.
                    CellRange5 range = ValueConverter4.ParseRange(rangeText);

                    bool isTwoDimensional = false;
                    // Each flag below defaults to false when its attribute is absent.
                    string flag = reader.GetAttribute(ExcelStyle.CellsColor.b("", 5));
                    if (flag != null)
                    {
                        isTwoDimensional = ValueConverter4.ParseBool(flag);
                    }

                    bool isRowInput = false;
                    flag = reader.GetAttribute(ExcelStyle.CellsColor.b("", 5));
                    if (flag != null)
                    {
                        isRowInput = ValueConverter4.ParseBool(flag);
                    }

                    bool firstDeleted = false;
                    flag = reader.GetAttribute(ExcelStyle.CellsColor.b("", 5));
                    if (flag != null)
                    {
                        firstDeleted = ValueConverter4.ParseBool(flag);
                    }

                    bool secondDeleted = false;
                    flag = reader.GetAttribute(ExcelStyle.CellsColor.b("", 5));
                    if (flag != null)
                    {
                        secondDeleted = ValueConverter4.ParseBool(flag);
                    }

                    bool alwaysCalculate = false;
                    flag = reader.GetAttribute(ExcelStyle.CellsColor.b("", 5));
                    if (flag != null)
                    {
                        alwaysCalculate = ValueConverter4.ParseBool(flag);
                    }

                    string firstInput = reader.GetAttribute(ExcelStyle.CellsColor.b("", 5));
                    string secondInput = reader.GetAttribute(ExcelStyle.CellsColor.b("", 5));
                    cell.SetDataTable(range.lastColumn - range.firstColumn + 1, range.lastRow - range.firstRow + 1, firstDeleted, secondDeleted, firstInput, secondInput, isTwoDimensional, isRowInput);
                    cell.GetFormulaOptions().SetAlwaysCalculate(alwaysCalculate);
                    // Only attributes are read here, so Skip consumes the element and any content.
                    reader.Skip();
                }
                else
                {
                    string text = reader.ReadElementString();
                    if (text.Length != 0)
                    {
                        cell.SetFormulaText(text);
                    }
                }
            }
            else if (reader.LocalName == ExcelStyle.CellsColor.b("", 5))
            {
                // Significant whitespace is kept so a value made only of spaces is not lost; the
                // setting is restored to None after reading.
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                string value = reader.ReadElementString();
                if (value != null && value.Length != 0)
                {
                    this.WriteCellValue(cell, value, cellType);
                }
                reader.WhitespaceHandling = WhitespaceHandling.None;
                // After switching back, a pending significant-whitespace node is skipped so the
                // loop does not stop on it.
                if (reader.NodeType == XmlNodeType.SignificantWhitespace)
                {
                    reader.Skip();
                }
            }
            else if (reader.LocalName == ExcelStyle.CellsColor.b("", 5))
            {
                // The entry is read only when the cell type matches and a context exists;
                // ReadEntry consumes the element and its returned index is applied through
                // defaultSettings.
                if (cellType == ExcelStyle.CellsColor.b("", 5) && this.context != null)
                {
                    int index = this.context.ReadEntry(reader);
                    this.defaultSettings.Apply(cell, index);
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
        return previousColumn;
    }

    /// <summary>
    /// A null type or a type matching none of the branches writes nothing to the cell.
    /// </summary>
    private void WriteCellValue(EvaluationContext2 cell, string value, string cellType)
    {
        if (cellType == null)
        {
            return;
        }
        if (cellType == ExcelStyle.CellsColor.b("", 6))
        {
            double number = ValueConverter4.ParseDouble(value);
            // Infinite results are not stored as numbers; a fixed string value is stored instead.
            if (!double.IsInfinity(number))
            {
                cell.SetValue(number);
            }
            else
            {
                cell.SetValue(ExcelStyle.CellsColor.b("", 6));
            }
        }
        else if (cellType == ExcelStyle.CellsColor.b("", 6))
        {
            int index = ValueConverter4.ParseInt(value);
            // Negative indices are ignored; otherwise the shared string table applies its entry to
            // the cell.
            if (index >= 0)
            {
                this.StyleSheet.Owner.GetDocument().SharedStrings.Apply(cell, index);
            }
        }
        else if (cellType == ExcelStyle.CellsColor.b("", 6))
        {
            // Formula cells take the text through SetValue, and other cells take it through
            // SetText.
            if (cell.IsFormula())
            {
                cell.SetValue(value);
            }
            else
            {
                cell.SetText(value);
            }
        }
        else if (cellType == ExcelStyle.CellsColor.b("", 6))
        {
            cell.SetValue(value);
        }
        else if (cellType == ExcelStyle.CellsColor.b("", 6))
        {
            // True only when the text equals the looked-up string exactly; any other text gives
            // false.
            bool flag = value == ExcelStyle.CellsColor.b("", 6);
            cell.SetValue(flag);
        }
    }

    private void ReadWorksheet(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // -1 seeds the chain; each ReadStyleIndex call receives the previous call's result.
        int index = -1;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace)
                && reader.LocalName == ExcelStyle.CellsColor.b("", 7))
            {
                index = this.ReadStyleIndex(reader, index);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the container's end tag so the caller resumes after it.
        reader.ReadEndElement();
    }
}
