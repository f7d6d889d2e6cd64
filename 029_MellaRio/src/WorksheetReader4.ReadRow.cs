/*
 * Parses worksheet row, column and cell XML elements into an XlsWorksheet. ReadRow writes row
 * records for the row and any rows it spans, then passes each child c element to ReadCell.
 * ReadCell works out the cell's format, hands merges, attributes, values and comments to helpers,
 * and stores a blank, a value or a queued formula. ReadColumn builds one ColumnInfoRecord per
 * column it covers. Each method takes the previous index and returns the last index it used, so an
 * element without an r attribute is numbered one past the previous result.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetReader4 : XlsObject
{
    #region private methods

    /// <summary>
    /// Returns the last row index covered, rowIndex plus span, for the caller to pass back as the
    /// previous index of the next row.
    /// </summary>
    private int ReadRow(XmlReader reader, XlsWorksheet sheet, int rowIndex)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (sheet == null)
            throw new ArgumentNullException("sheet");

        bool autoFit = false;
        int count = 0;
        double height = sheet.DefaultRowHeight;
        int style = sheet.ParentWorkbook.DefaultXFIndex;
        int cellIndex = 0;
        bool isHidden;

        // Without an r attribute the row follows the previous one: a previous index of 4 gives row
        // 5.
        if (reader.MoveToAttribute("r", _workbookNamespaceURI))
            rowIndex = XmlConvert.ToInt32(reader.Value);
        else
            rowIndex = rowIndex + 1;

        if (reader.MoveToAttribute("ht", _workbookNamespaceURI))
            height = XmlConvert.ToDouble(reader.Value);

        if (reader.MoveToAttribute("hidden", _workbookNamespaceURI))
            isHidden = XmlConvert.ToBoolean(reader.Value);
        else
            isHidden = false;

        if (reader.MoveToAttribute("s", _workbookNamespaceURI))
            style = NameIndexMap[reader.Value];

        if (reader.MoveToAttribute("customHeight", _workbookNamespaceURI))
            autoFit = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute("span", _workbookNamespaceURI))
            count = XmlConvert.ToInt32(reader.Value);

        // The loop bounds are inclusive, so span counts extra rows: r=5 with span=2 writes rows 5,
        // 6 and 7.
        int start = rowIndex;
        int end = rowIndex + count;
        while (start <= end)
        {
            // Row records are addressed zero-based, hence start - 1, while FirstRow and LastRow
            // below keep the one-based index.
            RecordTableWriter row = WorksheetHelper.FindCell(sheet, start - 1, true);
            height = Math.Min(height, 409.5);
            // Height is stored in twentieths of a point: 15 becomes 300, and the 409.5 cap gives
            // 8190, which fits the ushort.
            row.RowHeight = (ushort)(height * 20d);
            row.HasBadFontHeight = true;
            row.SetFormatIndex((ushort)style);
            row.HasZeroHeight = isHidden;

            // A negative FirstRow means no row has been recorded yet.
            if (sheet.FirstRow < 0 || sheet.FirstRow > start)
                sheet.FirstRow = start;

            if (sheet.LastRow < start)
                sheet.LastRow = start;

            start++;
        }

        // The earlier MoveToAttribute calls leave the reader on an attribute, and IsEmptyElement
        // is only meaningful on the element itself.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
            return rowIndex + count;

        reader.Read();
        // Children are consumed until the row's end element. Only c elements in the workbook
        // namespace are parsed, and anything else is skipped.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "c" && reader.NamespaceURI == _workbookNamespaceURI)
                cellIndex = ReadCell(reader, sheet, rowIndex, cellIndex);

            reader.Skip();
        }

        // Auto-fit runs only when customHeight is set and the height still equals the sheet
        // default.
        if (autoFit && height == sheet.DefaultRowHeight)
            sheet.AutoFitRow(rowIndex);

        return rowIndex + count;
    }

    private int ReadColumn(XmlReader reader, XlsWorksheet sheet, int count)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (sheet == null)
            throw new ArgumentNullException("sheet");

        // Column widths are kept in 1/256 units of the sheet's column width, so the default is
        // scaled by 256.
        double width = sheet.DefaultColumnWidth * 256d;
        bool isHidden = false;
        bool autoFit = false;
        int span = 0;
        int style = sheet.ParentWorkbook.DefaultXFIndex;
        int first, last;

        if (reader.MoveToAttribute("r", _workbookNamespaceURI))
            count = XmlConvert.ToInt32(reader.Value);
        else
            count = count + 1;

        if (reader.MoveToAttribute("width", _workbookNamespaceURI))
        {
            width = XmlConvert.ToDouble(reader.Value);
            // The width attribute is read as points, converted to pixels, then to the sheet's
            // column width units and scaled by 256.
            width = ReservedHandle.ConvertUnits((float)width, MeasureUnits.Point, MeasureUnits.Pixel);
            width = sheet.PixelsToColumnWidth((int)width) * 256d;
        }

        if (reader.MoveToAttribute("bestFit", _workbookNamespaceURI))
            autoFit = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute("hidden", _workbookNamespaceURI))
            isHidden = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute("s", _workbookNamespaceURI))
            style = NameIndexMap[reader.Value];

        if (reader.MoveToAttribute("span", _workbookNamespaceURI))
            span = XmlConvert.ToInt32(reader.Value);

        first = count;
        last = count + span;

        // One record is created for each column from count to count + span inclusive, each
        // covering a single column.
        while (first <= last)
        {
            ColumnInfoRecord col = (ColumnInfoRecord)RecordFactory2.GetRecord(TBIFFRecord.ColumnInfo);
            col.SetFirstColumn((ushort)(first - 1));
            col.SetLastColumn((ushort)(first - 1));
            col.SetHidden(isHidden);
            col.SetFormatIndex((ushort)style);
            // The cast drops any fraction of the scaled width.
            col.SetWidth((ushort)width);
            // The map is keyed by the one-based column, the same key ReadCell uses for its lookup.
            sheet.ColumnInformation[first] = col;
            first++;
        }

        if (autoFit && width == sheet.DefaultColumnWidth * 256d)
            sheet.AutoFitColumn(count);

        reader.MoveToElement();
        return count + span;
    }

    private int ReadCell(XmlReader reader, XlsWorksheet sheet, int row, int index)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (sheet == null)
            throw new ArgumentNullException("sheet");

        // Without an r attribute the cell takes the column after the previous cell's returned
        // index.
        if (reader.MoveToAttribute("r", _workbookNamespaceURI))
            index = XmlConvert.ToInt32(reader.Value);
        else
            index = index + 1;

        int extFormatIndex = sheet.ParentWorkbook.DefaultXFIndex;
        XlsCellRecordCollection records = sheet.CellRecords;

        if (reader.MoveToAttribute("s", _workbookNamespaceURI))
        {
            extFormatIndex = GetOrAddExtFormatIndex(sheet, reader.Value);
        }
        else
        {
            // Without an s attribute the format falls back first to the row's default style when
            // it differs from the workbook default, then to the column's format if a column record
            // exists, else it stays the workbook default.
            ColumnInfoRecord colInfo = sheet.ColumnInformation[index];
            int rowFormatIndex = (sheet.GetDefaultRowStyle(row) as AddtionalFormatWrapper).ExtendedFormatIndex;
            if (rowFormatIndex != extFormatIndex)
                extFormatIndex = (sheet.GetDefaultRowStyle(row) as AddtionalFormatWrapper).ExtendedFormatIndex;
            else if (colInfo != null)
                extFormatIndex = colInfo.GetFormatIndex();
        }

        // The merge helper gets zero-based coordinates, and its count widens the returned index.
        int mergedCount = ReadMergedCells(reader, sheet, row - 1, index - 1, extFormatIndex);

        string formula = null;
        if (reader.MoveToAttribute("f", _workbookNamespaceURI))
            formula = reader.Value;

        ReadCellAttributes(reader, sheet, row, index);
        // Returns the reader to the element so the IsEmptyElement check and the child loop start
        // from the c node.
        reader.MoveToElement();

        XmlSerializationCellType cellType = XmlSerializationCellType.Number;
        RichTextString2 richText = null;
        string value = null;

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == "v" && reader.NamespaceURI == _workbookNamespaceURI)
                    value = ReadCellData(reader, records, extFormatIndex, out cellType, out richText);

                if (reader.LocalName == "comment" && reader.NamespaceURI == _workbookNamespaceURI)
                {
                    XlsComment comment = (XlsComment)sheet.InnerComments.AddComment(row, index);
                    ReadComment(reader, comment, extFormatIndex);
                }

                reader.Skip();
            }
        }

        // A formula is queued along with any cached value. A cell without a v child becomes a
        // blank that still carries its format.
        if (formula != null)
            QueueCellValue(sheet, row, index, formula, extFormatIndex, value, cellType);
        else if (value == null)
            records.SetBlank(row, index, extFormatIndex);
        else
            ApplyCellValue(cellType, value, records, row, index, extFormatIndex, richText);

        // Returning index plus the merged count makes an unnumbered next cell skip the merged
        // columns: index 3 with 2 merged returns 5, so the next cell is 6.
        return index + mergedCount;
    }

    #endregion
}
