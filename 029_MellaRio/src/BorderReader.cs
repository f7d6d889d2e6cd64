/*
 * Reads a worksheet from an XML spreadsheet into an XlsWorkbook with a forward-only XmlReader.
 * ReadWorkbook creates the named sheet and applies its right-to-left flag. It then walks the
 * sheet's child elements and hands sheet format, names, sheet view and page break elements to
 * their own readers. ReadSheetFormat sets the default row height and column width, then reads Row
 * and Column elements in order, carrying a running row and column index from one call to the next.
 * Static lookup tables are filled once per type and map alignment and string keys to their values.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;

internal partial class BorderReader : XlsObject
{
    /// <summary>
    /// Namespace URIs and processing-instruction pieces of the XML spreadsheet format, followed by
    /// the tag names of rich text runs (bold, italic, underline, strike, span, sub, sup, font) and
    /// the default font values.
    /// </summary>
    private const string XmlDeclarationVersion = "version=\"1.0\"";
    private const string XmlDeclarationTarget = "xml";
    private const string ProgIdValue = "progid=\"Excel.Sheet\"";
    private const string MsoApplicationTarget = "mso-application";
    private const string OfficeNamespace = "urn:schemas-microsoft-com:office:office";
    private const string ExcelNamespace = "urn:schemas-microsoft-com:office:excel";
    private const string SpreadsheetNamespace = "urn:schemas-microsoft-com:office:spreadsheet";
    private const string HtmlNamespace = "http://www.w3.org/TR/REC-html40";
    private const string SubscriptStyle = "Subscript";
    private const string SuperscriptStyle = "Superscript";
    private const string BoldTag = "B";
    private const string ItalicTag = "I";
    private const string UnderlineTag = "U";
    private const string StrikeTag = "S";
    private const string SpanTag = "Span";
    private const string SubTag = "Sub";
    private const string SupTag = "Sup";
    private const string FontTag = "Font";
    private const int DefaultFontSize = 10;
    private const string NoneValue = "None";
    private const string DefaultFontName = "Arial";
    private const string VersionAttribute = "version";
    private const string VersionValue = "1.0";

    private XlsWorkbook workbook;
    private FormulaUtil formulaUtil;
    private static Dictionary<string, HorizontalAlignType> HorizontalAlignLookup;
    private static Dictionary<string, VerticalAlignType> VerticalAlignLookup;
    private static Dictionary<string, string> StringValueLookup;

    /// <summary>
    /// The capacities 9, 7 and 10 equal the number of entries added below. Dictionary.Add throws on
    /// a repeated key, so every key within a table must differ, or the type initializer fails and
    /// the class cannot be used at all.
    /// </summary>
    static BorderReader()
    {
        HorizontalAlignLookup = new Dictionary<string, HorizontalAlignType>(9);
        VerticalAlignLookup = new Dictionary<string, VerticalAlignType>(7);
        StringValueLookup = new Dictionary<string, string>(10);

        HorizontalAlignLookup.Add(HorizontalGeneralKey, HorizontalAlignType.General);
        HorizontalAlignLookup.Add(HorizontalLeftKey, HorizontalAlignType.Left);
        HorizontalAlignLookup.Add(HorizontalCenterKey, HorizontalAlignType.Center);
        HorizontalAlignLookup.Add(HorizontalRightKey, HorizontalAlignType.Right);
        HorizontalAlignLookup.Add(HorizontalFillKey, HorizontalAlignType.Fill);
        HorizontalAlignLookup.Add(HorizontalJustifyKey, HorizontalAlignType.Justify);
        HorizontalAlignLookup.Add(HorizontalCenterAcrossSelectionKey, HorizontalAlignType.CenterAcrossSelection);
        HorizontalAlignLookup.Add(HorizontalDistributedKey, HorizontalAlignType.Distributed);
        // A second key also maps to General, so two different strings resolve to the same
        // horizontal alignment.
        HorizontalAlignLookup.Add(HorizontalGeneralAlternateKey, HorizontalAlignType.General);

        VerticalAlignLookup.Add(VerticalBottomKey, VerticalAlignType.Bottom);
        VerticalAlignLookup.Add(VerticalTopKey, VerticalAlignType.Top);
        // This key, the first key and the last key all map to Bottom, so three strings give the
        // same vertical alignment.
        VerticalAlignLookup.Add(VerticalBottomAlternateKey, VerticalAlignType.Bottom);
        VerticalAlignLookup.Add(VerticalCenterKey, VerticalAlignType.Center);
        VerticalAlignLookup.Add(VerticalJustifyKey, VerticalAlignType.Justify);
        VerticalAlignLookup.Add(VerticalDistributedKey, VerticalAlignType.Distributed);
        VerticalAlignLookup.Add(VerticalBottomFallbackKey, VerticalAlignType.Bottom);

        StringValueLookup.Add(StringValueKey1, StringValue1);
        StringValueLookup.Add(StringValueKey2, StringValue2);
        StringValueLookup.Add(StringValueKey3, StringValue3);
        StringValueLookup.Add(StringValueKey4, StringValue4);
        StringValueLookup.Add(StringValueKey5, StringValue5);
        StringValueLookup.Add(StringValueKey6, StringValue6);
        StringValueLookup.Add(StringValueKey7, StringValue7);
        StringValueLookup.Add(StringValueKey8, StringValue8);
        StringValueLookup.Add(StringValueKey9, StringValue9);
        StringValueLookup.Add(StringValueKey10, StringValue10);
    }

    private Dictionary<string, int> columnIndexByName = new Dictionary<string, int>();
    private List < string > nameList = new List < string > ();
    private Dictionary < long, CellRecord > pendingFormulas = new Dictionary < long, CellRecord > ();

    public BorderReader(IApplicationContext application, object parent) : base(application, parent)
    {

    }

    /// <summary>
    /// Expects the reader to be positioned on the worksheet element. A null reader or workbook
    /// throws ArgumentNullException before anything is read.
    /// </summary>
    private void ReadWorkbook(XmlReader reader, XlsWorkbook workbook)
    {
        XlsWorksheet sheet = default;

        if (reader == null)
            throw new ArgumentNullException(NullArgumentName);
        if (workbook == null)
            throw new ArgumentNullException(NullArgumentName);

        // A missing or empty name attribute throws XmlFormatException, so no sheet is ever created
        // for an unnamed element.
        if (!reader.MoveToAttribute(WorksheetNameAttribute, XmlDeclarationVersion) || reader.Value == null || reader.Value.Length <= 0)
        {
            throw new XmlFormatException(WorksheetElement, WorksheetElement);
        }

        // The attribute value becomes the new sheet's name. The cast assumes that the collection
        // returns an XlsWorksheet.
        sheet = (XlsWorksheet) workbook.Worksheets.Create(reader.Value);

        if (reader.MoveToAttribute(RightToLeftAttribute, XmlDeclarationVersion))
            sheet.IsRightToLeft = XmlConvert.ToBoolean(reader.Value);

        // Attribute lookups leave the reader on an attribute node. It must return to the element
        // before IsEmptyElement and Read refer to the element itself.
        reader.MoveToElement();

        // A self-closing element has no children. Returning here leaves the reader on that
        // element, whereas calling Read would step past it and the loop would go on to consume
        // sibling nodes.
        if (reader.IsEmptyElement)
            return;

        reader.Read();

        // Each pass ends with Skip, which moves past the current child and its subtree to the next
        // node. The loop therefore stops on the parent's end tag.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == SheetFormatElement && reader.NamespaceURI == XmlDeclarationVersion)
            {
                ReadSheetFormat(reader, sheet);
            }

            if (reader.LocalName == NamesElement && reader.NamespaceURI == XmlDeclarationVersion)
            {
                // The names reader gets the sheet's index plus one; for example, a sheet at Index
                // 0 passes 1.
                ReadAutoFilter(reader, sheet.Names, sheet.Index + 1);
            }

            if (reader.LocalName == SheetViewElement && reader.NamespaceURI == XmlDeclarationVersion)
            {
                ReadSheetView(reader, sheet);
            }

            if (reader.LocalName == PageBreaksElement && reader.NamespaceURI == XmlDeclarationVersion)
            {
                ReadPageBreaks(reader, sheet);
            }

            reader.Skip();
        }
    }

    private void ReadSheetFormat(XmlReader reader, XlsWorksheet sheet)
    {
        int rowIndex = default, columnIndex = default;

        if (reader == null)
            throw new ArgumentNullException(NullArgumentName);
        if (sheet == null)
            throw new ArgumentNullException(NullArgumentName);

        // An explicit default row height also marks the sheet as having a custom height, which is
        // left untouched when the attribute is absent.
        if (reader.MoveToAttribute(DefaultRowHeightAttribute, DefaultRowHeightAttribute))
        {
            sheet.DefaultRowHeight = XmlConvert.ToDouble(reader.Value);
            sheet.CustomHeight = true;
        }

        if (reader.MoveToAttribute(DefaultColumnWidthAttribute, XmlDeclarationVersion))
        {
            double width = XmlConvert.ToDouble(reader.Value);
            // The width is given in points, converted to pixels and truncated by the int cast
            // (64.9 becomes 64), and then turned into column-width units by the sheet.
            width = XlsConvert.ConvertUnits((float) width, MeasureUnits.Point, MeasureUnits.Pixel);
            width = sheet.PixelsToColumnWidth((int) width);
            sheet.DefaultColumnWidth = width;
        }

        reader.MoveToElement();

        if (reader.IsEmptyElement)
            return;

        reader.Read();

        // rowIndex and columnIndex start at zero. Each Row or Column call returns the position
        // from which the next call continues, so elements share a running index in document order.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RowElement && reader.NamespaceURI == XmlDeclarationVersion)
            {
                rowIndex = ReadRow(reader, sheet, rowIndex);
            }

            if (reader.LocalName == ColumnElement && reader.NamespaceURI == XmlDeclarationVersion)
            {
                columnIndex = ReadColumns(reader, sheet, columnIndex);
            }

            reader.Skip();
        }
    }
}
