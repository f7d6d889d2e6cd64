/*
 * Loads row and cell elements from spreadsheet XML into a worksheet's row objects and cell record
 * collection. ReadRow applies row attributes such as height, style and outline level to a row
 * object and widens the sheet's FirstRow and LastRow bounds. It then hands each matching child
 * element to ReadCells, carrying a running column counter from cell to cell. ReadCells resolves
 * the cell's address, style and type, then handles a shared-string reference, a formula (through
 * ReadFormulaCell) or a value child, and writes a blank or default cell when none of these is
 * read. Throughout, xf_records maps style indices from the file to internal format indices, and
 * any index at or beyond its count keeps the default format.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Reads the row.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="sheet">The sheet.</param>
    /// <param name="xf_records">The xf_records.</param>
    /// <param name="cellTagName">Name of the cell element.</param>
    /// <param name="lastRowIndex">Index of the previously read row.</param>
    /// <returns>Index of the last row that had an explicit index.</returns>
    private int ReadRow(System.Xml.XmlReader reader, MellaRio.Core.IInternalWorksheet sheet, System.Collections.Generic.List<int> xf_records, string cellTagName, int lastRowIndex)
    {
        // A null reader or sheet throws before any row or sheet state is changed.
        if (reader == null)
        {
            throw new System.ArgumentNullException("");
        }

        if (sheet == null)
        {
            throw new System.ArgumentNullException("");
        }

        // The reader must already be on the expected row element, or an XmlException is thrown.
        if (reader.LocalName != "")
        {
            throw new System.Xml.XmlException("");
        }

        int rowIndex = 0;
        int xfIndex = aprt.DefaultXFIndex;
        int rowHeight = sheet.DefaultPrintRowHeight;
        bool isFormatted = false;

        // An explicit row number of 0 is treated as 1 and becomes the new lastRowIndex. Without
        // one, the row reuses the caller's lastRowIndex unchanged, so the caller has to advance it
        // between rows.
        if (reader.MoveToAttribute(""))
        {
            rowIndex = System.Xml.XmlConvert.ToInt32(reader.Value);

            if (rowIndex == 0)
            {
                rowIndex = 1;
            }

            lastRowIndex = rowIndex;
        }
        else
        {
            rowIndex = lastRowIndex;
        }

        // File row numbers are 1-based, while the row lookup takes a 0-based index. For example,
        // row 1 is looked up as 0.
        RecordTableWriter row = WorksheetHelper.FindCell(sheet, rowIndex - 1, true);

        if (reader.MoveToAttribute(""))
        {
            row.IsCollapsed(System.Xml.XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute(""))
        {
            isFormatted = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(""))
        {
            row.HasBadFontHeight = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(""))
        {
            row.OutlineLevel = System.Xml.XmlConvert.ToUInt16(reader.Value);
        }

        // The height is read in points, capped at 409.5 and stored in twentieths. For example, 15
        // becomes 300, and 500 is capped at 409.5 and becomes 8190.
        if (reader.MoveToAttribute(""))
        {
            double height = System.Xml.XmlConvert.ToDouble(reader.Value);

            if (height > 409.5D)
            {
                height = 409.5D;
            }

            rowHeight = (int)(height * 20);
            row.HasPendingData = true;
        }

        // If the style index is not covered by xf_records, the default format index is kept.
        if (reader.MoveToAttribute(""))
        {
            int index = System.Xml.XmlConvert.ToInt32(reader.Value);

            if (xf_records.Count > index)
            {
                xfIndex = xf_records[index];
            }
        }

        if (reader.MoveToAttribute(""))
        {
            row.HasZeroHeight = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(""))
        {
            row.HasSpaceBelow = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(""))
        {
            row.HasSpaceAbove = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }

        row.SetFormatIndex((ushort)xfIndex);
        row.RowHeight = (ushort)rowHeight;

        // A negative FirstRow means no row has been recorded yet, so the first row read always
        // sets it.
        if (sheet.FirstRow < 0 || sheet.FirstRow > rowIndex)
        {
            sheet.FirstRow = rowIndex;
        }

        if (sheet.LastRow < rowIndex)
        {
            sheet.LastRow = rowIndex;
        }

        // This returns the reader from the attributes to the element, so that IsEmptyElement
        // reports on the row element itself.
        reader.MoveToElement();
        // Cells without an address take this counter. Each ReadCells result plus one becomes the
        // next default, so a cell found at column 3 makes the next unaddressed cell column 4.
        int columnIndex = 1;

        if (!reader.IsEmptyElement)
        {
            reader.Read();

            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                if (reader.LocalName == cellTagName)
                {
                    columnIndex = this.ReadCells(reader, sheet, xf_records, rowIndex, columnIndex);
                    columnIndex++;
                }

                // After ReadCells the reader stands on the cell's end tag, so Skip moves past it.
                // For any other child, Skip passes over its whole subtree.
                reader.Skip();
            }
        }

        row.IsFormatted = isFormatted;

        // The method returns the explicit row number if the row had one, otherwise the value that
        // was passed in.
        return lastRowIndex;
    }

    /// <summary>
    /// Reads the cell.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="sheet">The sheet.</param>
    /// <param name="xf_records">The xf_records.</param>
    /// <param name="rowIndex">Index of the row.</param>
    /// <param name="columnIndex">Index of the column.</param>
    /// <returns>Index of the column of the cell.</returns>
    private int ReadCells(System.Xml.XmlReader reader, MellaRio.Core.IInternalWorksheet sheet, System.Collections.Generic.List<int> xf_records, int rowIndex, int columnIndex)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException("");
        }

        if (sheet == null)
        {
            throw new System.ArgumentNullException("");
        }

        // This stays false unless a string, formula or value child is processed, and that decides
        // whether a blank cell is written at the end.
        bool isRead = false;
        // Row and column default to the caller's values and are replaced only when an address
        // attribute is parsed.
        int row = rowIndex;
        int column = columnIndex;
        int xfIndex = aprt.DefaultXFIndex;
        WorksheetXmlWriter5.CellType cellType = WorksheetXmlWriter5.CellType.Number;
        MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection cells = sheet.CellRecords;

        if (reader.MoveToAttribute(""))
        {
            MellaRio.Core.Spreadsheet.CellKeyHelper.ParseAddress(reader.Value, null, out row, out column, out _, out _);
        }

        if (reader.MoveToAttribute(""))
        {
            int index = System.Xml.XmlConvert.ToInt32(reader.Value);

            if (xf_records.Count > index)
            {
                xfIndex = xf_records[index];
            }
        }

        // ParseCellType throws for any type code it does not list.
        if (reader.MoveToAttribute(""))
        {
            cellType = ParseCellType(reader.Value);
        }

        reader.MoveToElement();

        if (!reader.IsEmptyElement)
        {
            reader.Read();

            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                if (reader.LocalName == "")
                {
                    string text = string.Empty;
                    // The cell stores the shared-string index. When text comes back as well, that
                    // text is also recorded in the active worksheet's InlineStrings under the
                    // cell's name, and the workbook flag is raised.
                    int sstIndex = this.ReadSharedStringRef(reader, out text);
                    MellaRio.Core.Spreadsheet.SSTDictionary sst = aprt.InnerSST;
                    cells.SetSingleStringValue(row, column, xfIndex, sstIndex);

                    if (text != null)
                    {
                        string cellName = MellaRio.Core.Spreadsheet.CellKeyHelper.GetCellName(column, row);
                        this.GetActiveWorksheet().InlineStrings.Add(cellName, text);

                        if (!aprt.HasInlineStrings)
                        {
                            aprt.HasInlineStrings = true;
                        }
                    }

                    sst.RemoveDecrease(sstIndex);
                    isRead = true;
                }

                if (reader.LocalName == "")
                {
                    this.ReadFormulaCell(reader, sheet, row, column, xfIndex);
                    isRead = true;
                }

                // For a non-empty value element, Read moves onto its text, so reader.Value holds
                // the cell text. If HasCellAt reports an existing cell, for example one created by
                // a formula child read earlier, the value goes to SetFormulaValue. Otherwise a new
                // cell is written with the resolved style.
                if (reader.LocalName == "")
                {
                    bool isEmpty = reader.IsEmptyElement;

                    if (!isEmpty)
                    {
                        reader.Read();
                    }

                    if (WorksheetHelper.HasCellAt(sheet, row, column))
                    {
                        this.SetFormulaValue(sheet, cellType, reader.Value, row, column);
                    }
                    else
                    {
                        this.SetCellValue(cellType, reader.Value, cells, row, column, xfIndex);
                    }

                    isRead = true;

                    // If the reader already stands on the value element's end tag, that tag is
                    // skipped and the loop continues. Without this, the Skips that follow would
                    // also pass over the next sibling.
                    if (reader.LocalName == "" && reader.NodeType == System.Xml.XmlNodeType.EndElement)
                    {
                        reader.Skip();
                        continue;
                    }

                    // Here the reader is on the text node. This Skip reaches the end tag, and the
                    // Skip below then moves past it.
                    if (!isEmpty)
                    {
                        reader.Skip();
                    }
                }

                reader.Skip();
            }
        }

        // Cells with no content still get a record. Extern worksheets receive a Number value
        // through SetCellValue, and every other sheet receives a blank cell with the resolved
        // style.
        if (!isRead)
        {
            if (cells.owner is MellaRio.Core.Spreadsheet.XlsExternWorksheet)
            {
                this.SetCellValue(WorksheetXmlWriter5.CellType.Number, "", cells, row, column, xfIndex);
            }
            else
            {
                cells.SetBlank(row, column, xfIndex);
            }
        }

        // The parsed column is returned, so ReadRow continues counting from the cell's real
        // position.
        return column;
    }

    private static WorksheetXmlWriter5.CellType ParseCellType(string value)
    {
        // Maps the cell type code to a CellType. For example, "s" yields SharedString and "str"
        // yields FormulaString, and any other code throws ArgumentOutOfRangeException.
        switch (value)
        {
            case "b":
                return WorksheetXmlWriter5.CellType.Boolean;

            case "e":
                return WorksheetXmlWriter5.CellType.Error;

            case "inlineStr":
                return WorksheetXmlWriter5.CellType.inlineStr;

            case "n":
                return WorksheetXmlWriter5.CellType.Number;

            case "s":
                return WorksheetXmlWriter5.CellType.SharedString;

            case "str":
                return WorksheetXmlWriter5.CellType.FormulaString;

            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Reads the formula of the cell.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="sheet">The sheet.</param>
    /// <param name="rowIndex">Index of the row.</param>
    /// <param name="columnIndex">Index of the column.</param>
    /// <param name="xfIndex">Index of the extended format.</param>
    private void ReadFormulaCell(System.Xml.XmlReader reader, MellaRio.Core.IInternalWorksheet sheet, int rowIndex, int columnIndex, int xfIndex)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException("");
        }

        if (sheet == null)
        {
            throw new System.ArgumentNullException("");
        }

        if (reader.LocalName != "")
        {
            throw new System.Xml.XmlException("");
        }

        string reference = null;
        string formula = "";
        uint sharedIndex = 0;
        MellaRio.XLSXFormulaType formulaType = MellaRio.XLSXFormulaType.normal;
        MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection cells = sheet.CellRecords;
        bool bit1Flag = false;

        // Enum.Parse is case-sensitive here, so the attribute text must match a member name
        // exactly, or an ArgumentException is thrown.
        if (reader.MoveToAttribute(""))
        {
            formulaType = (MellaRio.XLSXFormulaType)(System.Enum.Parse(typeof(MellaRio.XLSXFormulaType), reader.Value, false));
        }

        if (reader.MoveToAttribute(""))
        {
            sharedIndex = System.Xml.XmlConvert.ToUInt32(reader.Value);
        }

        if (reader.MoveToAttribute(""))
        {
            reference = reader.Value;
        }

        if (reader.MoveToAttribute(""))
        {
            bit1Flag = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }

        reader.MoveToElement();

        // Only the first child node's value becomes the formula text. An element that is empty, or
        // that closes right away, leaves the formula empty.
        if (!reader.IsEmptyElement)
        {
            reader.Read();

            if (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                formula += reader.Value;

                // When the text starts with the two-character prefix, only its first character is
                // dropped.
                if (formula.Length >= 2 && formula.Substring(0, 2) == "")
                {
                    formula = formula.Substring(1, formula.Length - 1);
                }
            }
        }

        switch (formulaType)
        {
            case MellaRio.XLSXFormulaType.array:
                this.SetArrayFormula(sheet as MellaRio.Core.Spreadsheet.XlsWorksheet, formula, reference, xfIndex);
                break;

            // Data-table formulas produce no record.
            case MellaRio.XLSXFormulaType.dataTable:
                break;

            case MellaRio.XLSXFormulaType.normal:
                formula = MellaRio.Core.Spreadsheet.UtilityMethods.RemoveEqualSign(formula);

                // After the equal sign is removed, an empty formula writes no record.
                if (formula.Length > 0)
                {
                    FormulaRecord record = (FormulaRecord)(RecordFactory.CreateRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula));
                    record.Tokens(apru.ParseFormula(formula, (MellaRio.Core.IWorksheet)sheet, null));
                    // The record keeps 0-based coordinates while SetCellRecord takes 1-based ones.
                    // For example, row 5, column 2 is stored as 4 and 1.
                    record.FirstValue = rowIndex - 1;
                    record.Priority = columnIndex - 1;
                    record.ShortValue = (ushort)xfIndex;
                    record.Bit1Flag = bit1Flag;
                    cells.SetCellRecord(rowIndex, columnIndex, record);
                }

                break;

            case MellaRio.XLSXFormulaType.shared:
                // Shared formulas are passed on with their shared index and reference, which is
                // null when the attribute is absent.
                this.SetSharedFormula(sheet as MellaRio.Core.Spreadsheet.XlsWorksheet, formula, reference, sharedIndex, rowIndex, columnIndex, xfIndex, bit1Flag);
                break;
        }

        // The current node is skipped unless the reader already stands on the expected node, so
        // that ReadCells' following Skip continues from there.
        if (reader.LocalName != "")
        {
            reader.Skip();
        }
    }
}
