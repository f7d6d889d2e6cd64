internal partial class SheetXmlWriter3 {
    /// <summary>
    /// Writes one cell collection as an element, with two layouts. When not nested, the ranges text
    /// is an attribute written before the cells. When nested, it is a child element written after
    /// them. Both layouts pass the shared field cellEntryCount to each cell and then decrement it,
    /// so a caller must set it before the first collection. For example, if the count starts at 3,
    /// two cells receive 3 and 2, and the next collection starts at 1.
    /// </summary>
    private void WriteRows(System.Xml.XmlTextWriter writer, CellCollection2 cells, bool isNested) {
        // Every element and attribute name in this method is looked up with this same key.
        int stringKey = 15;
        if (!isNested) {
            writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey));
            if (cells.IsFiltered) {
                writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey));
            }
            // aizn is assigned only when at least one range exists. Otherwise it keeps the value
            // from an earlier call.
            if (cells.ranges != null && cells.ranges.Count > 0) {
                aizn = ValueConverter4.adru(cells.ranges, 0, cells.ranges.Count);
                writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), aizn);
            }
            // The reference is computed once per collection and shared by all of its cells.
            string reference = this.GetRangeReference(cells);
            for (int index = 0; index < cells.CellCount; index++) {
                FormulaCell cell = cells.awhn(index);
                this.WriteSheetElement(writer, cell, reference, cellEntryCount, isNested);
                // The count goes down after each cell, so cells within a collection and across
                // later collections get strictly decreasing values.
                cellEntryCount--;
            }
            writer.WriteEndElement();
            return;
        }
        // In the nested layout, the child element written after the cells still outputs aizn when
        // there are no ranges, so it carries the previous collection's text.
        if (cells.ranges != null && cells.ranges.Count > 0) {
            aizn = ValueConverter4.adru(cells.ranges, 0, cells.ranges.Count);
        }
        writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey));
        if (cells.IsFiltered) {
            writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey));
        }
        string rangeReference = this.GetRangeReference(cells);
        for (int index = 0; index < cells.CellCount; index++) {
            FormulaCell cell = cells.awhn(index);
            this.WriteSheetElement(writer, cell, rangeReference, cellEntryCount, isNested);
            cellEntryCount--;
        }
        // The ranges text comes last, after every cell element, and is followed by the close of
        // the outer element.
        writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey));
        writer.WriteString(aizn);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes, for each chunk whose group list is non-null and non-empty, a wrapper element with
    /// two attributes and an inner element holding its collections. Chunks with no groups produce
    /// no output at all.
    /// </summary>
    internal void WriteSheets(System.Xml.XmlTextWriter writer) {
        for (int chunkIndex = 0; chunkIndex < aizg.ardw().Count; chunkIndex++) {
            ChunkInfo chunk = aizg.ardw().nda(chunkIndex);
            CellGroupList groups = chunk.zpk;
            if (groups == null || groups.Count == 0) {
                continue;
            }
            writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11));
            writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11));
            writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11));
            writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11));
            // Resetting the count here makes numbering restart for every chunk rather than
            // continue across chunks.
            cellEntryCount = this.CountCellEntries();
            for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++) {
                CellCollection2 cells = groups.zth(groupIndex).syy;
                // A collection without formula cells writes nothing and leaves cellEntryCount
                // untouched.
                if (cells.HasFormulaCells(true)) {
                    this.WriteRows(writer, cells, true);
                }
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
    /// <summary>
    /// Does the same job as WriteSheets for the single list from aizg.argw(). It writes nothing
    /// when that list is empty, but still writes the wrapper if the list has items that all lack
    /// formula cells.
    /// </summary>
    internal void WriteSheetEntries(System.Xml.XmlTextWriter writer) {
        if (aizg.argw().Count == 0) {
            return;
        }
        writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10));
        writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10));
        cellEntryCount = this.CountCellEntries();
        for (int index = 0; index < aizg.argw().Count; index++) {
            CellCollection2 cells = aizg.argw().aalk(index);
            if (cells.HasFormulaCells(true)) {
                this.WriteRows(writer, cells, true);
            }
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    /// <summary>
    /// Category 0 with a token kind other than 6 is converted from the token kind. Categories 8 to
    /// 11 get a fixed string from key 16. Any other category, including 0 with kind 6, returns
    /// null.
    /// </summary>
    private string GetCellText(FormulaCell cell) {
        string text = null;
        if (cell.Category() == 0 && cell.TokenKind != (ValueKind8)6) {
            text = ValueConverter4.adru(cell.TokenKind);
            return text;
        }
        if (cell.Category() == (ValueKind3)8) {
            text = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16);
        } else if (cell.Category() == (ValueKind3)9) {
            text = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16);
        } else if (cell.Category() == (ValueKind3)10) {
            text = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16);
        } else if (cell.Category() == (ValueKind3)11) {
            text = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16);
        }
        return text;
    }
    /// <summary>
    /// Starts from the highest zero-based column and row of a worksheet and lowers them to the
    /// smallest values found in the ranges. With null or no ranges, the result is that bottom-right
    /// corner cell.
    /// </summary>
    private string GetRangeReference(CellCollection2 cells) {
        int minColumn = 16383;
        int minRow = 1048575;
        for (int index = 0; cells.ranges != null && index < cells.ranges.Count; index++) {
            CellRange5 range = (CellRange5)cells.ranges[index];
            if (range.afra < minRow) {
                minRow = range.afra;
            }
            if (range.lastColumn < minRow) {
                minRow = range.lastColumn;
            }
            if (range.afrd < minColumn) {
                minColumn = range.afrd;
            }
            if (range.afrc < minColumn) {
                minColumn = range.afrc;
            }
        }
        // The column index is turned into text by DateConverter.anff.
        string columnName = DateConverter.anff(minColumn);
        // Rows are zero-based here, so one is added. For example, minRow 4 gives the row text for
        // 5.
        string reference = columnName + ValueConverter4.adtj(minRow + 1);
        return reference;
    }
}
