/*
 * Reads spreadsheet XML into an existing workbook: cell elements, merged-cell spans and the
 * workbook part that holds extended formats. ReadWorkbookPart walks the children of its element
 * and hands matching ones to ReadExtendedFormats. ReadExtendedFormats gets or creates a format
 * with GetOrCreateFormat, fills it from child elements through the Read* helpers, then either
 * calls ApplyStyle or marks the format as a cell format. ReadCellElement and ReadMergeCells work
 * on single cells, and both rely on the format collection held by the workbook.
 */
using System;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class BorderReader : XlsObject
{
    #region Private Methods

    /// <summary>
    /// Returns the text produced by ReadRichText, or null when the element is empty; the rich text
    /// object is filled at the same time. A missing type attribute throws XmlFormatException, so
    /// type is only assigned when the method returns normally.
    /// </summary>
    private string ReadCellElement(XmlReader reader, XlsCellRecordCollection cells, int styleIndex,
        out XmlSerializationCellType type, out RichTextString2 richText)
    {
        string attributeValue = null;
        string value = null;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("༾ీຂീഎ൐ຒയൔൖഘയ൚പ൜", 6));
        }

        var fonts = workbook.InnerFonts;
        // The rich text starts with the number format index of the extended format found at
        // styleIndex, taken from the workbook field rather than a parameter.
        int formatIndex = workbook.InnerExtFormats.GetAt(styleIndex).GetFormatIndex();
        richText = new RichTextString2(formatIndex);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("ꏊ萜丞㑠肢腤耦", 6), RecordTableEnumerator.b("ꏊ萜丞㑠肢腤耦", 6)))
        {
            attributeValue = reader.Value;
            // The attribute is parsed with ignoreCase set to true; a value that names no
            // XmlSerializationCellType member makes Enum.Parse throw ArgumentException.
            type = (XmlSerializationCellType)Enum.Parse(typeof(XmlSerializationCellType), attributeValue, true);

            // On an attribute node IsEmptyElement is false, so the reader must return to the
            // element first, or an empty element would be passed to ReadRichText.
            reader.MoveToElement();
            if (!reader.IsEmptyElement)
            {
                value = ReadRichText(reader, styleIndex, richText);
            }
        }
        else
        {
            throw new XmlFormatException(RecordTableEnumerator.b("冾戀䫂約䅆嫈咊挌㑎卐䥒唔尖佘", 6), RecordTableEnumerator.b("", 6));
        }

        return value;
    }

    /// <summary>
    /// Spans count the extra columns and rows beyond the start cell, and the result is the column
    /// span. Example: start (2,3), column span 1, row span 2 merges rows 2..4 and columns 3..4,
    /// writes blanks at 1-based rows 3..5 and columns 4..5 (six cells), then removes (3,4).
    /// </summary>
    private int ReadMergeCells(XmlReader reader, XlsWorksheet worksheet, int startRow, int startColumn, int styleIndex)
    {
        int columnSpannedSize = 0;
        int rowSpannedSize = 0;
        int row = 0;
        int column = 0;
        XlsCellRecordCollection cells = null;

        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("ꏊ萜丞㑠肢腤耦", 4), RecordTableEnumerator.b("ꏊ萜丞㑠肢腤耦", 4)))
        {
            // XmlConvert.ToInt32 throws FormatException for text that is not an integer.
            columnSpannedSize = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ꏊ萜丞㑠肢腤耦", 4), RecordTableEnumerator.b("ꏊ萜丞㑠肢腤耦", 4)))
        {
            rowSpannedSize = XmlConvert.ToInt32(reader.Value);
        }

        // When both spans are zero nothing is merged or written, and 0 is returned.
        if (columnSpannedSize != 0 || rowSpannedSize != 0)
        {
            cells = worksheet.CellRecords;

            worksheet.MergeCells.ApplyAreaOperation(startRow, startRow + rowSpannedSize, startColumn, startColumn + columnSpannedSize, MergeOperationType.Leave);
            row = startRow;
            while (row <= startRow + rowSpannedSize)
            {
                column = startColumn;
                while (column <= startColumn + columnSpannedSize)
                {
                    // The cell collection is addressed 1-based, while startRow and startColumn are
                    // 0-based, hence the +1.
                    cells.SetBlank(row + 1, column + 1, styleIndex);
                    column++;
                }
                row++;
            }
            // Only the top-left cell loses its blank record again; the covered cells keep a blank
            // with styleIndex.
            cells.Remove(startRow + 1, startColumn + 1);
        }

        return columnSpannedSize;
    }

    private void ReadWorkbookPart(XmlReader reader, XlsWorkbook workbook)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (workbook == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }

        // An empty element has no children, so the reader is left where it is.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // Moves to the first child; the loop ends on this element's end tag and leaves the reader
        // there.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("栞柠", 9)
                && reader.NamespaceURI == RecordTableEnumerator.b("栞柠", 9))
            {
                ReadExtendedFormats(reader, workbook);
            }

            // Skip moves past whatever node the handler leaves the reader on: the start tag of an
            // empty element or the end tag of a non-empty one.
            reader.Skip();
        }
    }

    private void ReadExtendedFormats(XmlReader reader, XlsWorkbook workbook)
    {
        XfRecordCollection formats = null;
        string styleId = null;
        string parentStyle = null;
        string styleName = null;
        ExtendedFormat2 format = null;

        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        if (workbook == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }

        formats = workbook.InnerExtFormats;

        if (reader.MoveToAttribute(RecordTableEnumerator.b("栞柠", 13), RecordTableEnumerator.b("栞柠", 13)))
        {
            styleId = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("栞柠", 13), RecordTableEnumerator.b("栞柠", 13)))
        {
            styleName = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("栞柠", 13), RecordTableEnumerator.b("栞柠", 13)))
        {
            parentStyle = reader.Value;
        }

        format = GetOrCreateFormat(formats, styleId, parentStyle, styleName);
        // When the id equals the tested value, the format is typed XF_STYLE before its children
        // are read.
        if (styleId == RecordTableEnumerator.b("", 13))
        {
            format.SetXfType(ExtendedFormatRecord.TXFType.XF_STYLE);
        }

        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            // The empty-element path always calls ApplyStyle, whatever the id.
            ApplyStyle(workbook, formats, format, styleId, parentStyle);
            return;
        }

        reader.Read();
        // When a parent style is given, all six include flags are set before any child element can
        // change the format.
        if (parentStyle != null)
        {
            format.SetIncludeNumberFormat(true);
            format.SetIncludeFont(true);
            format.SetIncludeAlignment(true);
            format.SetIncludeBorder(true);
            format.SetIncludePatterns(true);
            format.SetIncludeProtection(true);
        }

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("栞柠", 13)
                && reader.NamespaceURI == RecordTableEnumerator.b("栞柠", 13))
            {
                ReadAlignment(reader, format);
            }
            if (reader.LocalName == RecordTableEnumerator.b("栞柠", 13)
                && reader.NamespaceURI == RecordTableEnumerator.b("栞柠", 13))
            {
                ReadFont(reader, format);
            }
            if (reader.LocalName == RecordTableEnumerator.b("栞柠", 13)
                && reader.NamespaceURI == RecordTableEnumerator.b("栞柠", 13))
            {
                ReadFill(reader, format);
            }
            if (reader.LocalName == RecordTableEnumerator.b("栞柠", 13)
                && reader.NamespaceURI == RecordTableEnumerator.b("栞柠", 13))
            {
                ReadStringValue(reader, format);
            }
            if (reader.LocalName == RecordTableEnumerator.b("栞柠", 13)
                && reader.NamespaceURI == RecordTableEnumerator.b("栞柠", 13))
            {
                ReadBorderAttributes(reader, format);
            }
            if (reader.LocalName == RecordTableEnumerator.b("栞柠", 13)
                && reader.NamespaceURI == RecordTableEnumerator.b("栞柠", 13))
            {
                ReadBorders(reader, format);
            }

            reader.Skip();
        }

        // For a non-empty element, an id equal to the value tested earlier skips ApplyStyle and
        // replaces the XF_STYLE type set before with XF_CELL; any other id applies the style.
        if (styleId != RecordTableEnumerator.b("", 13))
        {
            ApplyStyle(workbook, formats, format, styleId, parentStyle);
            return;
        }

        format.SetXfType(ExtendedFormatRecord.TXFType.XF_CELL);
    }
    #endregion Private Methods
}
