/*
 * Reads conditional table-style formatting from an XmlReader into the document model. ReadStyle
 * checks the opening element and turns its type attribute into a BorderStyle5 via ParseEnumValue.
 * It then adds an entry to the table style and hands each matching child element to a reader for
 * character, paragraph, cell, row or table formatting. Those readers share one loop shape:
 * remember the opening element's local name, step forward with Read and SkipToElement, and stop at
 * the next node with that same name or at end of input. Name lookup tables are built on first use,
 * stored in static LookupTables fields and reused afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordXmlImporter : System.IDisposable
{
    /// <summary>
    /// Picks the ParagraphFormat from the concrete style class. Any style whose StyleType is not
    /// TableStyle is cast to ParagraphStyle, and table styles are cast to TableStyle2.
    /// </summary>
    private ParagraphFormat GetParagraphFormat(Style style)
    {
        if (style.StyleType != StyleType.TableStyle)
        {
            return (style as ParagraphStyle).ParagraphFormat;
        }
        return (style as TableStyle2).ParagraphFormat;
    }

    /// <summary>
    /// Requires a non-null reader and style. The style is cast to TableStyle2 when the entry is
    /// added, so callers pass table styles here. An empty element returns before AddEntry, so no
    /// entry is created for it.
    /// </summary>
    private void ReadStyle(System.Xml.XmlReader reader, Style style)
    {
        string elementName = null;
        FormatRule rule = null;
        string name = null;
        if (null == reader)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 17));
        if (style == null)
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 17));
        // Moves past non-element nodes such as whitespace or declarations, so the name check below
        // sees the first element.
        while (System.Xml.XmlNodeType.Element != reader.NodeType)
            reader.Read();
        if (reader.LocalName != WelriTec.BookmarkStart.b("", 17))
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", 17) + reader.LocalName);
        if (reader.IsEmptyElement)
            return;
        elementName = reader.LocalName;
        // A missing attribute yields null, which ParseEnumValue maps to WholeTable, so the new
        // entry then covers the whole table.
        string typeName = reader.GetAttribute(WelriTec.BookmarkStart.b("", 17), attributeNames[WelriTec.BookmarkStart.b("", 17)]);
        BorderStyle5 type = ParseEnumValue(typeName);
        rule = (style as TableStyle2).AddEntry(type);
        // Steps off the start tag and onto the first child element before scanning the children.
        reader.Read();
        SkipToElement(reader);
        // Scanning ends at the first node whose local name equals the opening element's name,
        // normally its end tag, or when the input runs out.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            // Only element nodes are dispatched, and the assignment captures the name for the
            // comparisons below. Each handler receives the reader positioned on its child and
            // reads up to that child's own end.
            if (System.Xml.XmlNodeType.Element == reader.NodeType && (name = reader.LocalName) != null)
            {
                if (name == WelriTec.BookmarkStart.b("", 17))
                {
                    ReadRunProperties(reader, rule.CharacterFormat);
                }
                else if (name == WelriTec.BookmarkStart.b("", 17))
                {
                    ReadParagraphProperties(reader, rule.ParagraphFormat);
                }
                else if (name == WelriTec.BookmarkStart.b("", 17))
                {
                    ReadBorderProperties(reader, rule.CellFormat);
                }
                else if (name == WelriTec.BookmarkStart.b("", 17))
                {
                    ReadShapeProperties(reader, rule.RowFormat);
                }
                else if (name == WelriTec.BookmarkStart.b("", 17))
                {
                    ReadCharacterProperties(reader, rule.TableFormat);
                }
            }
            // After a child is handled, this advances to the next element or closing tag so the
            // loop condition can be checked again.
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Converts the type attribute text to a BorderStyle5 by way of an integer index. Null text, a
    /// name absent from the table, or an index without a case all give WholeTable. For example,
    /// "Percent25" finds index 4 and returns LastColumn.
    /// </summary>
    private BorderStyle5 ParseEnumValue(string value)
    {
        int index = 0;
        if (value == null)
            return BorderStyle5.WholeTable;
        // The first call builds the 13-entry table and publishes it. Later calls reuse it, and its
        // lookups use the default case-sensitive string comparison.
        if (LookupTables.StyleOverrideTypes == null)
        {
            System.Collections.Generic.Dictionary<string, int> table = new Dictionary<string, int>(13);
            table.Add("None", 0);
            table.Add("Auto", 1);
            table.Add("Percent10", 2);
            table.Add("Percent20", 3);
            table.Add("Percent25", 4);
            table.Add("Percent30", 5);
            table.Add("Percent40", 6);
            table.Add("Percent50", 7);
            table.Add("Percent60", 8);
            table.Add("Percent70", 9);
            table.Add("Percent75", 10);
            table.Add("Percent80", 11);
            table.Add("Percent90", 12);
            LookupTables.StyleOverrideTypes = table;
        }
        if (!LookupTables.StyleOverrideTypes.TryGetValue(value, out index))
            return BorderStyle5.WholeTable;
        switch (index)
        {
            case 0:
                return BorderStyle5.WholeTable;
            case 1:
                return BorderStyle5.FirstRow;
            case 2:
                return BorderStyle5.LastRow;
            case 3:
                return BorderStyle5.FirstColumn;
            case 4:
                return BorderStyle5.LastColumn;
            case 5:
                return BorderStyle5.OddColumnBanding;
            case 6:
                return BorderStyle5.EvenColumnBanding;
            case 7:
                return BorderStyle5.OddRowBanding;
            case 8:
                return BorderStyle5.EvenRowBanding;
            case 9:
                return BorderStyle5.TopRightCell;
            case 10:
                return BorderStyle5.TopLeftCell;
            case 11:
                return BorderStyle5.BottomRightCell;
            case 12:
                return BorderStyle5.BottomLeftCell;
        }
        // Fallback for any index that has no case above.
        return BorderStyle5.WholeTable;
    }

    /// <summary>
    /// Fills a CellBorders from the children of the current element. Recognised child names are
    /// turned into indexes 0 to 7, and each index writes one property or fills one nested
    /// collection.
    /// </summary>
    private void ReadCharacterProperties(System.Xml.XmlReader reader, CellBorders format)
    {
        string elementName = null;
        float spacing = 0f, indent = 0f;
        string name = null;
        int index = 0;
        if (reader.IsEmptyElement)
            return;
        elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (System.Xml.XmlNodeType.Element == reader.NodeType && (name = reader.LocalName) != null)
            {
                // Built once on first use and shared through LookupTables by every later call.
                if (LookupTables.TablePropertyIndex == null)
                {
                    var table = new System.Collections.Generic.Dictionary<string, int>(9);
                    table.Add("size", 0);
                    table.Add("sizeComplexScript", 1);
                    table.Add("spacing", 2);
                    table.Add("scaling", 3);
                    table.Add("kerning", 4);
                    table.Add("highlight", 5);
                    table.Add("position", 6);
                    table.Add("boldBidi", 7);
                    table.Add("italicBidi", 8);
                    LookupTables.TablePropertyIndex = table;
                }
                // Child names missing from the table are skipped. "italicBidi" maps to 8, which
                // has no case, so it is found but sets nothing.
                if (LookupTables.TablePropertyIndex.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        case 0:
                            string rowBandValue = reader.GetAttribute(WelriTec.BookmarkStart.b("", 16), attributeNames[WelriTec.BookmarkStart.b("", 16)]);
                            // long.Parse with NumberStyles.Integer and the invariant culture
                            // accepts an optional sign and surrounding whitespace. A missing
                            // attribute (null) or non-integer text throws, ending the whole style
                            // read. Text "3" gives 3.
                            format.RowBandSize = long.Parse(rowBandValue, NumberStyles.Integer, CultureInfo.InvariantCulture);
                            break;
                        case 1:
                            string columnBandValue = reader.GetAttribute(WelriTec.BookmarkStart.b("", 16), attributeNames[WelriTec.BookmarkStart.b("", 16)]);
                            format.ColumnBandSize = long.Parse(columnBandValue, NumberStyles.Integer, CultureInfo.InvariantCulture);
                            break;
                        case 2:
                            spacing = ReadFloatAttribute(reader, WelriTec.BookmarkStart.b("", 16), attributeNames[WelriTec.BookmarkStart.b("", 16)]);
                            // ReadFloatAttribute's float.MaxValue result is treated as no value,
                            // so the existing spacing is kept.
                            if (spacing != float.MaxValue)
                                format.CellSpacing = spacing;
                            break;
                        case 3:
                            indent = ReadFloatAttribute(reader, WelriTec.BookmarkStart.b("", 16), attributeNames[WelriTec.BookmarkStart.b("", 16)]);
                            // The same float.MaxValue test applies to the indent, which stays
                            // unchanged when no value was read.
                            if (indent != float.MaxValue)
                                format.LeftIndent = indent;
                            break;
                        case 4:
                            format.HorizontalAlignment = ReadRowAlignment(reader);
                            break;
                        case 5:
                            ReadBorderSet(reader, format.Borders);
                            break;
                        case 6:
                            ReadCellPaddings(reader, format.Paddings);
                            break;
                        case 7:
                            ReadCharacterColors(reader, format);
                            break;
                    }
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Fills a FrameFormat2 from the current element's children: three boolean flags, cell spacing
    /// and horizontal alignment. A child that matches none of the branches is passed over without
    /// being read.
    /// </summary>
    private void ReadShapeProperties(System.Xml.XmlReader reader, FrameFormat2 format)
    {
        string elementName = null;
        float spacing = 0f;
        string name = null;
        if (reader.IsEmptyElement)
            return;
        elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (System.Xml.XmlNodeType.Element == reader.NodeType && (name = reader.LocalName) != null)
            {
                if (name == WelriTec.BookmarkStart.b("", 3))
                {
                    format.CantSplit = ReadBooleanProperty(reader);
                }
                else if (name == WelriTec.BookmarkStart.b("", 3))
                {
                    format.IsHeader = ReadBooleanProperty(reader);
                }
                else if (name == WelriTec.BookmarkStart.b("", 3))
                {
                    format.Hidden = ReadBooleanProperty(reader);
                }
                else if (name == WelriTec.BookmarkStart.b("", 3))
                {
                    // The spacing value is written only when ReadFloatAttribute returns something
                    // other than float.MaxValue.
                    spacing = ReadFloatAttribute(reader, WelriTec.BookmarkStart.b("", 3), attributeNames[WelriTec.BookmarkStart.b("", 3)]);
                    if (spacing != float.MaxValue)
                        format.CellSpacing = spacing;
                }
                else if (name == WelriTec.BookmarkStart.b("", 3))
                {
                    format.HorizontalAlignment = ReadRowAlignment(reader);
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Fills a CellFormatSettings from the children of the current element: wrapping, vertical
    /// alignment, paddings, borders and colours.
    /// </summary>
    private void ReadBorderProperties(System.Xml.XmlReader reader, CellFormatSettings format)
    {
        string elementName = null;
        string name = null;
        if (reader.IsEmptyElement)
            return;
        elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (System.Xml.XmlNodeType.Element == reader.NodeType && (name = reader.LocalName) != null)
            {
                if (name == WelriTec.BookmarkStart.b("", 6))
                {
                    // The flag is stored inverted: a true property value sets IsNoWrap to false,
                    // and false sets it to true.
                    format.IsNoWrap = !ReadBooleanProperty(reader);
                }
                else if (name == WelriTec.BookmarkStart.b("", 6))
                {
                    format.VerticalAlignment = ReadVerticalAlignment(reader);
                }
                else if (name == WelriTec.BookmarkStart.b("", 6))
                {
                    ReadCellPaddings(reader, format.Paddings);
                }
                else if (name == WelriTec.BookmarkStart.b("", 6))
                {
                    ReadBorderSet(reader, format.Borders);
                }
                else if (name == WelriTec.BookmarkStart.b("", 6))
                {
                    ReadBorderColors(reader, format);
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Reads three attributes from the current element without moving the reader, so the caller's
    /// loop keeps its position. A missing attribute leaves its property as it was. A value equal to
    /// the compared marker clears the colour to Color.Empty, and any other value goes through
    /// ParseColor.
    /// </summary>
    private void ReadCharacterColors(System.Xml.XmlReader reader, CellBorders format)
    {
        string value;
        value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 0), attributeNames[WelriTec.BookmarkStart.b("", 0)]);
        if (value != null)
        {
            if (value == WelriTec.BookmarkStart.b("", 0))
            {
                format.BackgroundColor = System.Drawing.Color.Empty;
            }
            else
            {
                format.BackgroundColor = ParseColor(value);
            }
        }
        value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 0), attributeNames[WelriTec.BookmarkStart.b("", 0)]);
        if (value != null)
        {
            if (value == WelriTec.BookmarkStart.b("", 0))
            {
                format.ForegroundColor = System.Drawing.Color.Empty;
            }
            else
            {
                format.ForegroundColor = ParseColor(value);
            }
        }
        value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 0), attributeNames[WelriTec.BookmarkStart.b("", 0)]);
        if (value != null)
        {
            // The texture is set only when its attribute is present and is parsed by
            // ParseTextureStyle.
            format.Texture = ParseTextureStyle(value);
        }
    }

    /// <summary>
    /// Same three-attribute colour and texture handling as ReadCharacterColors, applied to a
    /// CellFormatSettings instead of a CellBorders.
    /// </summary>
    private void ReadBorderColors(System.Xml.XmlReader reader, CellFormatSettings format)
    {
        string value;
        value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 15), attributeNames[WelriTec.BookmarkStart.b("", 15)]);
        if (value != null)
        {
            if (value == WelriTec.BookmarkStart.b("", 15))
            {
                format.BackgroundColor = System.Drawing.Color.Empty;
            }
            else
            {
                format.BackgroundColor = ParseColor(value);
            }
        }
        value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 15), attributeNames[WelriTec.BookmarkStart.b("", 15)]);
        if (value != null)
        {
            if (value == WelriTec.BookmarkStart.b("", 15))
            {
                format.ForegroundColor = System.Drawing.Color.Empty;
            }
            else
            {
                format.ForegroundColor = ParseColor(value);
            }
        }
        value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 15), attributeNames[WelriTec.BookmarkStart.b("", 15)]);
        if (value != null)
        {
            format.Texture = ParseTextureStyle(value);
        }
    }
}
