/*
 * Reads spreadsheet XML content into workbook objects: it resolves named styles to format indices,
 * maps border line-style names to LineStyleType, parses the formulas of defined names, builds
 * rich-text runs with their fonts, and writes formula cells. A formula without '!' is written at
 * once through WriteFormulaCell. A formula with '!' is stored in pendingFormulas under a key built
 * from the sheet index and cell position. ResolvePendingFormulas later writes those stored
 * formulas, so every QueuePendingFormula call has to come before it. The reader works on the
 * shared fields workbook, columnIndexByName, aaly and pendingFormulas.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class BorderReader : XlsObject
{
    private int GetStyleIndex(XlsWorksheet sheet, string styleName)
    {
        if (styleName == null || styleName.Length == 0 || sheet == null)
        {
            throw new ArgumentNullException("");
        }
        // columnIndexByName maps a style name to an extended-format index. The format found there
        // is reduced to its own format, and the entry is overwritten with that format's index, so
        // later lookups of the same name start from the resolved index.
        XfRecordCollection xfRecords       = sheet.ParentWorkbook.InnerExtFormats;
        ExtendedFormat2    format          = xfRecords.GetAt(columnIndexByName[styleName]);
        format                             = format.GetOwnFormat();
        int                num             = format.GetIndex();
        columnIndexByName[styleName] = num;
        return num;
    }

    private LineStyleType ParseLineStyle(string lineStyle, string prefix)
    {
        if (lineStyle == null || lineStyle.Length == 0)
        {
            throw new ArgumentNullException("");
        }
        if (prefix == null || prefix.Length == 0)
        {
            throw new ArgumentNullException("");
        }
        // The prefix "None" means the name is used bare. Otherwise prefix and name are joined with
        // a colon, for example "Dash" and "Thin" give "Dash:Thin".
        if (prefix != "None")
        {
            lineStyle = prefix + ":" + lineStyle;
        }
        // The position in BorderLineNames.awqa is cast to the enum. A name that is not found (-1)
        // and a name at position 0 both give None.
        int num = Array.IndexOf(BorderLineNames.awqa, lineStyle);
        if (num > 0)
        {
            return (LineStyleType)num;
        }
        return LineStyleType.None;
    }

    private void LoadDefinedNames(XlsWorkbook book)
    {
        if (book == null)
        {
            throw new ArgumentNullException("");
        }
        // The i-th string in aaly becomes the formula of the i-th name record, so the names
        // collection must hold at least aaly.Count records. Each entry must be non-empty, because
        // text[0] is read.
        NameRangeCollection2 names      = book.InnerNamesColection;
        int                  i          = 0;
        int                  count      = aaly.Count;
        while (i < count)
        {
            NameRecord nameRecord = names.GetRecord(i);
            string     text       = aaly[i];
            if (text[0] == '=')
            {
                text = text.Substring(1);
            }
            nameRecord.Formula = aama.ParseFormula(text, null, null, 0, 0, true);
            i++;
        }
    }

    private string ReadRichText(XmlReader reader, int formatIndex, RichTextString2 richText)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("");
        }
        // The starting font is the one used by the cell format at formatIndex. It is cloned, so
        // changes made while reading runs are applied to the copy.
        XlsFontsCollection innerFonts     = workbook.InnerFonts;
        int                index         = workbook.InnerExtFormats.GetAt(formatIndex).GetFormatIndex();
        XlsFont            result        = (XlsFont)innerFonts[index];
        StringBuilder      stringBuilder = new StringBuilder();
        result = result.Clone(workbook.InnerFonts);
        reader.Read();
        // The loop ends only at the closing rPr element. Each start or end tag in between switches
        // a font property on or off through ReadFontProperty.
        while (true)
        {
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "rPr")
            {
                string result2 = stringBuilder.ToString();
                richText.SetText(result2);
                if (stringBuilder.Length > 0)
                {
                    return result2;
                }
                // Empty text is still passed to SetText, but the caller gets null.
                return null;
            }
            // Each text node adds the current font to the collection and starts a run at the
            // current text length. For example, "ab" followed by a bold "cd" gives runs at offsets
            // 0 and 2.
            if (reader.NodeType == XmlNodeType.Text)
            {
                result = (XlsFont)innerFonts.Add(result);
                richText.GetRuns().Add(stringBuilder.Length, result.Index);
                stringBuilder.Append(reader.Value);
            }
            if (reader.NodeType == XmlNodeType.Element)
            {
                result = ReadFontProperty(reader, result.Clone(innerFonts), reader.LocalName, false);
            }
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                result = ReadFontProperty(reader, result.Clone(innerFonts), reader.LocalName, true);
            }
            reader.Read();
        }
    }

    private XlsFont ReadFontProperty(XmlReader reader, XlsFont font, string propertyName, bool isEnd)
    {
        if (font == null)
        {
            throw new ArgumentNullException("");
        }
        if (reader == null)
        {
            throw new ArgumentNullException("");
        }
        // The name-to-case table is built once on first use and then kept in the shared
        // LookupTables field.
        if (LookupTables.LookupTable113 == null)
        {
            LookupTables.LookupTable113 = new Dictionary<string, int>(7)
            {
                { "rFont", 0 },
                { "b", 1 },
                { "i", 2 },
                { "vertAlign", 3 },
                { "strike", 4 },
                { "sz", 5 },
                { "u", 6 }
            };
        }
        int value;
        // An unknown or null property name returns the font unchanged.
        if (propertyName == null || !LookupTables.LookupTable113.TryGetValue(propertyName, out value))
        {
            return font;
        }
        switch (value)
        {
            // A start tag sets the flag and the matching end tag clears it, because isEnd is
            // inverted.
            case 0:
                font.IsBold = !isEnd;
                break;
            case 1:
                font.IsItalic = !isEnd;
                break;
            case 2:
                font.Underline = isEnd ? FontUnderlineType.None : FontUnderlineType.Single;
                break;
            case 3:
                font.IsSubscript = !isEnd;
                break;
            case 4:
                font.IsSuperscript = !isEnd;
                break;
            case 5:
                font.IsStrikethrough = !isEnd;
                break;
            case 6:
                font = ReadFontAttributes(reader, font);
                break;
        }
        return font;
    }

    private XlsFont ReadFontAttributes(XmlReader reader, XlsFont font)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("");
        }
        if (font == null)
        {
            throw new ArgumentNullException("");
        }
        // Colour and size are reset to black and 10 before the attributes are read, so any
        // attribute that is absent leaves these values in place.
        font.Color = PresetColors.Black;
        font.Size = 10d;
        int attributeCount = reader.AttributeCount;
        int i = 0;
        while (i < attributeCount)
        {
            reader.MoveToAttribute(i);
            if (reader.LocalName == "")
            {
                font.Color = ParseColor(reader.Value);
            }
            if (reader.LocalName == "val")
            {
                // The "val" attribute is parsed as an integer and stored as the font size.
                font.Size = XmlConvert.ToInt32(reader.Value);
            }
            if (reader.LocalName == "")
            {
                font.FontName = reader.Value;
            }
            i++;
        }
        // Moving back to the element leaves the reader where the caller's next Read expects it.
        reader.MoveToElement();
        return font;
    }

    private void QueuePendingFormula(XlsWorksheet sheet, int column, int row, string formula, int styleIndex, string cachedValue, XmlSerializationCellType cellType)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException("");
        }
        if (formula == null || formula.Length == 0)
        {
            throw new ArgumentNullException("");
        }
        // Only formulas that contain '!' are deferred. All other formulas are written straight
        // away.
        if (formula.IndexOf('!') == -1)
        {
            WriteFormulaCell(sheet, column, row, formula, cachedValue, cellType, styleIndex);
            return;
        }
        // The key combines the sheet index with a cell key built from row and column.
        // ResolvePendingFormulas splits it back into a worksheet index, a column and a row.
        long key = BorderLineNames.awqj(sheet.Index, CellKeyHelper.ix(row, column));
        pendingFormulas.Add(key, new CellRecord(formula, cachedValue, cellType, styleIndex));
    }

    private void WriteFormulaCell(XlsWorksheet sheet, int column, int row, string formula, string cachedValue, XmlSerializationCellType cellType, int styleIndex)
    {
        XlsCellRecordCollection cellRecords      = sheet.CellRecords;
        FormulaRecord           formulaRecord    = (FormulaRecord)RecordFactory.CreateRecord(TBIFFRecord.Formula);
        // Column and row arrive 1-based, and the record stores them 0-based. For example, column
        // 3, row 5 is stored as Priority 2 and FirstValue 4.
        formula        = UtilityMethods.RemoveEqualSign(formula);
        formulaRecord.Tokens(aama.ParseFormula(formula, sheet, null, column - 1, row - 1, true));
        formulaRecord.Priority = column - 1;
        formulaRecord.FirstValue = row - 1;
        // The style index is truncated to 16 bits.
        formulaRecord.ShortValue = (ushort)styleIndex;
        cellRecords.SetCellRecord(column, row, formulaRecord);
        // The cached result and cell type are handed to aamh after the formula record has been
        // placed.
        aamh(sheet, column, row, cachedValue, cellType);
    }

    private void ResolvePendingFormulas(XlsWorkbook book)
    {
        if (book == null)
        {
            throw new ArgumentNullException("");
        }
        FormulaUtil             formulaUtil        = book.FormulaUtil;
        MellaRio.Collections.WorksheetsCollection innerWorksheets    = book.InnerWorksheets;
        // The invariant number format is set for the duration of formula parsing and cleared to
        // null afterwards.
        formulaUtil.NumberFormat = NumberFormatInfo.InvariantInfo;
        foreach (KeyValuePair<long, CellRecord> item in pendingFormulas)
        {
            long       key          = item.Key;
            int        nAt          = BorderLineNames.awqk(key);
            long       nTmp         = BorderLineNames.awqj(key);
            int        nCol         = CellKeyHelper.iw(nTmp);
            int        nRow         = CellKeyHelper.ix(nTmp);
            CellRecord record       = item.Value;
            string     formula      = record.Formula;
            // The formula cannot be empty here, because QueuePendingFormula rejects empty formulas
            // before storing them.
            if (formula[0] == '=')
            {
                formula = UtilityMethods.RemoveEqualSign(formula);
            }
            XlsWorksheet xlsWorksheet      = (XlsWorksheet)innerWorksheets[nAt];
            WriteFormulaCell(xlsWorksheet, nCol, nRow, formula, record.CachedValue, record.CellType, record.StyleIndex);
        }
        formulaUtil.NumberFormat = null;
    }

    /// <summary>
    /// Holds everything WriteFormulaCell needs, apart from the sheet and position, so that a
    /// deferred formula can be written later.
    /// </summary>
    private class CellRecord
    {
        public string Formula;

        public string CachedValue;

        public XmlSerializationCellType CellType;

        public int StyleIndex;

        public CellRecord(string formula, string cachedValue, XmlSerializationCellType cellType, int styleIndex)
        {
            Formula = formula;
            CachedValue = cachedValue;
            CellType = cellType;
            StyleIndex = styleIndex;
        }
    }
}
