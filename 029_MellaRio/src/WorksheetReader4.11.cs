/*
 * Loads cell values, styles, rich text and formulas from an XML spreadsheet into workbook and
 * worksheet records. Typed cell text becomes number, boolean, error or rich text values, and style
 * ids resolve to extended-format indexes through NameIndexMap. Rich text is split into runs whose
 * fonts are switched by nested tag elements. Formulas without '!' are written at once; those with
 * '!' go into RecordsById, keyed by sheet and cell, and ApplyDeferredCells later writes them
 * through the same SetFormulaCell path, looking each sheet up by its stored index.
 * LoadDefinedNames pairs PendingNames entries with name records by position.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;

internal partial class WorksheetReader4 : XlsObject {
    /// <summary>
    /// A null or empty value returns before the cells check, so it never throws even when cells is
    /// null. The String and unknown types ignore value and store richText instead. XmlConvert
    /// parses invariant XML schema text, so "1.5" is read but "1,5" throws FormatException.
    /// </summary>
    void ApplyCellValue(XmlSerializationCellType cellType, string value, XlsCellRecordCollection cells, int row, int column, int extFormatIndex, RichTextString2 richText) {
        if (value == null || value.Length == 0)
            return;
        if (cells == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 17));
        switch (cellType) {
            case XmlSerializationCellType.Number:
                cells.SetNumberValue(row, column, XmlConvert.ToDouble(value), extFormatIndex);
                break;
            case XmlSerializationCellType.DateTime:
                // Unspecified mode keeps the written clock time with no time-zone shift;
                // DateToDouble turns it into a serial number that is stored as a plain number
                // cell.
                var date = XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Unspecified);
                var serial = UtilityMethods.DateToDouble(date);
                cells.SetNumberValue(row, column, serial, extFormatIndex);
                break;
            case XmlSerializationCellType.Boolean:
                cells.SetBooleanValue(row, column, XmlConvert.ToBoolean(value), extFormatIndex);
                break;
            case XmlSerializationCellType.Error:
                cells.SetErrorValue(row, column, value, extFormatIndex);
                break;
            case XmlSerializationCellType.String:
            default:
                cells.SetRichTextValue(row, column, extFormatIndex, richText);
                break;
        }
    }

    /// <summary>
    /// Reads the current index for styleId, resolves that format's own format, and writes the
    /// resolved index back. Later calls with the same id therefore start from the resolved entry.
    /// </summary>
    int GetOrAddExtFormatIndex(XlsWorksheet sheet, string styleId) {
        if (styleId == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 2));
        if (styleId.Length == 0)
            throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 2));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 2));
        XfRecordCollection formats = sheet.ParentWorkbook.InnerExtFormats;
        ExtendedFormat2 format = formats[NameIndexMap[styleId]];
        format = format.GetOwnFormat();

        int index = format.GetIndex();
        NameIndexMap[styleId] = index;
        return index;
    }

    /// <summary>
    /// When weight differs from the fixed string, it is joined in front of lineStyle before the
    /// lookup. The position of the combined name in BorderStyleNames.awns becomes the enum value.
    /// </summary>
    LineStyleType ParseLineStyle(string lineStyle, string weight) {
        if (lineStyle == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 16));
        if (lineStyle.Length == 0)
            throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 16));
        if (weight == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 16));
        if (weight.Length == 0)
            throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 16));
        if (weight != RecordTableEnumerator.b(string.Empty, 16))
            lineStyle = weight + RecordTableEnumerator.b(string.Empty, 16) + lineStyle;
        int i = Array.IndexOf(BorderStyleNames.awns, lineStyle);
        // A match at position 0 and no match at all (-1) both fall through to None.
        if (i > 0)
            return (LineStyleType)i;
        return LineStyleType.None;
    }

    void LoadDefinedNames(XlsWorkbook book) {
        if (book == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 12));

        // Names are matched to formulas by position: PendingNames[i] goes to record i, so the
        // collection must hold at least PendingNames.Count records.
        NameRangeCollection2 names = book.InnerNamesColection;
        int index = 0;
        int count = PendingNames.Count;
        while (index < count) {
            var name = names.GetRecord(index);
            var formula = PendingNames[index];
            if (formula[0] == '=')
                formula = formula.Substring(1);
            // The formula is parsed with no sheet and row and column 0, so it has no cell context.
            name.Formula = formulaUtil.ParseFormula(formula, null, null, 0, 0, true);
            index++;
        }
    }

    /// <summary>
    /// Builds one rich text value from a run of XML content and returns its text, or null when no
    /// text node was seen. The base font comes from the cell's extended format and is cloned, so
    /// the stored font is never changed.
    /// </summary>
    string ReadRichTextRun(XmlReader reader, int extFormatIndex, RichTextString2 richText) {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 10));
        XlsFontsCollection fonts = workbook.InnerFonts;
        int fontIndex = workbook.InnerExtFormats[extFormatIndex].GetFormatIndex();
        XlsFont font = (XlsFont)fonts[fontIndex];
        var builder = new StringBuilder();
        font = font.Clone(workbook.InnerFonts);
        reader.Read();
        // The loop stops only at an end element with the fixed name; every other end element
        // closes a style tag.
        while (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != RecordTableEnumerator.b(string.Empty, 10)) {
            if (reader.NodeType == XmlNodeType.Text) {
                // The current font is added to the collection before each text node. The run
                // starts at the builder's current length, so text "ab" followed by bold "cd" gives
                // runs at 0 and 2 and the text "abcd".
                font = (XlsFont)fonts.Add(font);
                richText.GetRuns().Add(builder.Length, font.Index);
                builder.Append(reader.Value);
            }
            if (reader.NodeType == XmlNodeType.Element) {
                // Each style change works on a fresh clone, so a font already added for an earlier
                // run stays unchanged.
                font = ApplyFontStyle(reader, font.Clone(fonts), reader.LocalName, false);
            }
            if (reader.NodeType == XmlNodeType.EndElement) {
                font = ApplyFontStyle(reader, font.Clone(fonts), reader.LocalName, true);
            }
            reader.Read();
        }
        string text = builder.ToString();
        richText.SetText(text);
        if (builder.Length > 0) {
            return text;
        }
        return null;
    }

    /// <summary>
    /// Maps a style tag name to a font change: an opening tag turns the flag on and a closing tag
    /// turns it off. Names not in the table return the font unchanged.
    /// </summary>
    XlsFont ApplyFontStyle(XmlReader reader, XlsFont font, string styleName, bool isClosing) {
        if (font == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 1));
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 1));
        int index;
        var name = styleName;
        if (name != null && FunctionTable.azjy == null) {
            // The shared seven-entry table is built only once, on the first call that passes a
            // name.
            FunctionTable.azjy = new Dictionary<string, int>(7) { { RecordTableEnumerator.b(string.Empty, 1), 0 }, { RecordTableEnumerator.b(string.Empty, 1), 1 }, { RecordTableEnumerator.b(string.Empty, 1), 2 }, { RecordTableEnumerator.b(string.Empty, 1), 3 }, { RecordTableEnumerator.b(string.Empty, 1), 4 }, { RecordTableEnumerator.b(string.Empty, 1), 5 }, { RecordTableEnumerator.b(string.Empty, 1), 6 } };
        }
        if (name != null && FunctionTable.azjy.TryGetValue(name, out index)) {
            switch (index) {
                case 0:
                    font.IsBold = !isClosing;
                    break;
                case 1:
                    font.IsItalic = !isClosing;
                    break;
                case 2:
                    font.Underline = isClosing ? FontUnderlineType.None : FontUnderlineType.Single;
                    break;
                case 3:
                    font.IsSubscript = !isClosing;
                    break;
                case 4:
                    font.IsSuperscript = !isClosing;
                    break;
                case 5:
                    font.IsStrikethrough = !isClosing;
                    break;
                case 6:
                    // On a closing tag the reader is at an end element with no attributes, so this
                    // only resets color to black and size to 10 and keeps the font name.
                    font = ReadFontProperties(reader, font);
                    break;
            }
        }
        return font;
    }

    XlsFont ReadFontProperties(XmlReader reader, XlsFont font) {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 5));
        if (font == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 5));
        int index, count;
        // Color and size are reset first, so attributes that are left out fall back to black and
        // 10.
        font.Color = PresetColors.Black;
        font.Size = 10;
        for (index = 0, count = reader.AttributeCount; index < count; index++) {
            reader.MoveToAttribute(index);
            if (reader.LocalName == RecordTableEnumerator.b(string.Empty, 5)) {
                font.Color = ParseColor(reader.Value);
            }
            if (reader.LocalName == RecordTableEnumerator.b(string.Empty, 5)) {
                // Size must be a whole number; "10.5" throws FormatException.
                font.Size = XmlConvert.ToInt32(reader.Value);
            }
            if (reader.LocalName == RecordTableEnumerator.b(string.Empty, 5)) {
                font.FontName = reader.Value;
            }
        }
        // Moves the reader back to the element so the caller's NodeType and LocalName checks still
        // see it.
        reader.MoveToElement();
        return font;
    }

    void QueueCellValue(XlsWorksheet sheet, int row, int column, string formula, int extFormatIndex, string value, XmlSerializationCellType cellType) {
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 12));
        if (formula == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 12));
        if (formula.Length == 0)
            throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 12));
        _ = sheet.CellRecords;
        if (formula.IndexOf('!') == -1) {
            SetFormulaCell(sheet, row, column, formula, value, cellType, extFormatIndex);
        }
        else
        {
            // The key combines sheet.Index with a value built from column and row;
            // ApplyDeferredCells splits it again with awoc and awob.
            long key = BorderStyleNames.awob(sheet.Index, ColumnLetterConverter.ix(column, row));
            RecordsById.Add(key, new DeferredCell(formula, value, cellType, extFormatIndex));
        }
    }

    /// <summary>
    /// Row and column are 1-based here and stored zero-based: row 3, column 2 gives FirstValue 2
    /// and Priority 1. The cast to ushort keeps only the low 16 bits of extFormatIndex.
    /// </summary>
    void SetFormulaCell(XlsWorksheet sheet, int row, int column, string formula, string value, XmlSerializationCellType cellType, int extFormatIndex) {
        XlsCellRecordCollection cells = sheet.CellRecords;
        var record = (FormulaRecord)RecordFactory2.ltt(TBIFFRecord.Formula);
        formula = UtilityMethods.RemoveEqualSign(formula);
        record.Tokens(formulaUtil.ParseFormula(formula, sheet, null, row - 1, column - 1, true));
        record.FirstValue = row - 1;
        record.Priority = column - 1;
        record.ShortValue = (ushort)extFormatIndex;

        // The record is placed before SetCellValue applies the cached value for it.
        cells.SetCellRecord(row, column, record);
        SetCellValue(sheet, row, column, value, cellType);
    }

    void ApplyDeferredCells(XlsWorkbook book) {
        if (book == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 3));
        var util = book.FormulaUtil;
        var sheets = book.InnerWorksheets;
        // Number parsing uses invariant culture for the whole deferred pass, and the setting is
        // cleared afterwards.
        util.NumberFormat = NumberFormatInfo.InvariantInfo;
        foreach (var entry in RecordsById) {
            var key = entry.Key;
            var sheetIndex = BorderStyleNames.awoc(key);
            var cellIndex = BorderStyleNames.awob(key);
            var row = ColumnLetterConverter.iw(cellIndex);
            var column = ColumnLetterConverter.ix(cellIndex);
            var cell = entry.Value;
            var formula = cell.Formula;
            if (formula[0] == '=')
                formula = UtilityMethods.RemoveEqualSign(formula);
            var sheet = (XlsWorksheet)sheets[sheetIndex];
            SetFormulaCell(sheet, row, column, formula, cell.Value, cell.CellType, cell.ExtFormatIndex);
        }
        util.NumberFormat = null;
    }

    /// <summary>
    /// Holds the arguments of a queued formula cell until ApplyDeferredCells writes it.
    /// </summary>
    class DeferredCell {
        public string Formula;

        public string Value;

        public XmlSerializationCellType CellType;

        public int ExtFormatIndex;

        public DeferredCell(string formula, string value, XmlSerializationCellType cellType, int extFormatIndex) {
            Formula = formula;
            Value = value;
            CellType = cellType;
            ExtFormatIndex = extFormatIndex;
        }
    }
}
