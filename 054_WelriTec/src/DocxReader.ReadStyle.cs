/*
 * Reads the style part of a word-processing package from an XmlReader and fills the shared
 * Document and Style objects with what it finds. ReadDocumentDefaults builds the document's
 * default character and paragraph formats, and ReadStyle handles one conditional block of a table
 * style. Both follow the same pattern: check the current element's name, return early on an empty
 * element, then step through the children until the reader is back on an element with the starting
 * name. Each child is handed to a reader method that fills one format object. ParseConditionalCode
 * and ReadTableFormat map names to numbers through lookup tables that are built once in
 * ElementIndexTable and then reused.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Expects the reader to be on the defaults element and throws XmlException if it is not. On
    /// return the reader is left on that element's closing tag, or on the element itself when it is
    /// empty.
    /// </summary>
    private void ReadDocumentDefaults(XmlReader reader)
    {
        int num = 1;
        if (reader.LocalName != BookmarkStart.b("", num))
        {
            throw new XmlException(BookmarkStart.b("", num));
        }
        // A self-closing element has no children, so the document's existing defaults are left as
        // they are.
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        SkipWhitespace(reader);
        // The loop ends on the first node whose local name matches the opening element, which is
        // its end tag. Text, whitespace and other non-element nodes are passed over one Read at a
        // time.
        while (reader.LocalName != BookmarkStart.b("", num))
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                string text = reader.LocalName;
                if (text != null)
                {
                    // The character defaults only change when this child has content. An empty
                    // child keeps whatever DefCharFormat was before.
                    if (text == BookmarkStart.b("", num))
                    {
                        if (!reader.IsEmptyElement)
                        {
                            reader.Read();
                            SkipWhitespace(reader);
                            // A fresh CharacterFormat replaces the old default, so nothing from an
                            // earlier read carries over into the new one.
                            document.DefCharFormat = new CharacterFormat(document);
                            ReadCharacterFormat(reader, document.DefCharFormat);
                            // Runs after ReadCharacterFormat so that the font names copied into
                            // the default font table are the ones just read.
                            ApplyDefaultFonts(document, document.DefCharFormat);
                            // Moves past the inner node ReadCharacterFormat stopped on, so the
                            // shared Read below then lands after this child.
                            reader.Read();
                        }
                    }
                    else if (text == BookmarkStart.b("", num))
                    {
                        // The paragraph defaults are reset even when the child is empty. In that
                        // case DefParaFormat becomes a blank ParagraphFormat.
                        document.DefParaFormat = new ParagraphFormat(document);
                        if (!reader.IsEmptyElement)
                        {
                            reader.Read();
                            SkipWhitespace(reader);
                            // The inner properties are read only when the first real node is a
                            // start tag with the expected name. Anything else leaves the blank
                            // format in place.
                            if (reader.LocalName == BookmarkStart.b("", num) && reader.IsStartElement())
                            {
                                ReadParagraphFormat(reader, document.DefParaFormat);
                                reader.Read();
                            }
                        }
                    }
                }
                // Every element branch, matched or not, ends with this Read, so an unknown child
                // costs only one step forward.
                reader.Read();
            }
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Copies the four script-specific font names from the given format into the document's default
    /// font table. It does not read the format's other properties.
    /// </summary>
    private void ApplyDefaultFonts(Document doc, CharacterFormat format)
    {
        doc.DefaultFontNameTable.SetAsciiFont(format.FontNameAscii);
        doc.DefaultFontNameTable.SetFarEastFont(format.FontNameFarEast);
        doc.DefaultFontNameTable.SetBidiFont(format.FontNameBidi);
        doc.DefaultFontNameTable.SetNonFarEastFont(format.FontNameNonFarEast);
    }

    /// <summary>
    /// Picks the character format by style type: table styles and character styles each have their
    /// own property. Every other type is cast to ParagraphStyle.
    /// </summary>
    private CharacterFormat GetCharacterFormat(Style style)
    {
        if (style.StyleType == StyleType.TableStyle)
        {
            return (style as TableStyle2).CharacterFormat;
        }
        if (style.StyleType == StyleType.CharacterStyle)
        {
            return (style as CharacterStyle2).CharacterFormat;
        }
        return (style as ParagraphStyle).CharacterFormat;
    }

    /// <summary>
    /// Only table styles get their paragraph format through a method call. Every other type is cast
    /// to ParagraphStyle and its property is used.
    /// </summary>
    private ParagraphFormat GetParagraphFormat(Style style)
    {
        if (style.StyleType != StyleType.TableStyle)
        {
            return (style as ParagraphStyle).ParagraphFormat;
        }
        return (style as TableStyle2).GetParagraphFormat();
    }

    /// <summary>
    /// Reads one conditional formatting block into the matching part of a table style. It throws
    /// ArgumentNullException for a null reader and ArgumentException for a null style. The style is
    /// used as a TableStyle2, so it must be one.
    /// </summary>
    private void ReadStyle(XmlReader reader, Style style)
    {
        int num = 11;
        if (reader == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", num));
        }
        if (style == null)
        {
            throw new ArgumentException(BookmarkStart.b("", num));
        }
        // Skips any leading whitespace or other non-element nodes so that the name check below
        // sees the block's own element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != BookmarkStart.b("", num))
        {
            // The message includes the name that was actually found, which helps when the reader
            // is out of position.
            throw new XmlException(BookmarkStart.b("", num) + reader.LocalName);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string localName = reader.LocalName;
        // A missing type attribute gives null here. ParseConditionalCode then returns FirstRow, so
        // an untyped block is stored as first-row formatting.
        string text = reader.GetAttribute(BookmarkStart.b("", num), attributeNames[BookmarkStart.b("", num)]);
        ConditionalFormattingCode value = ParseConditionalCode(text);
        // The properties read below go into the part of the style selected by the conditional
        // code, not into the style's own base formats.
        TableStyle2 formats = (style as TableStyle2).GetConditionalFormat(value);
        reader.Read();
        SkipWhitespace(reader);
        // Stops at the block's end tag or at end of input. EOF guards against truncated XML that
        // never closes the block.
        while (reader.LocalName != localName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string text2 = reader.LocalName;
                if (text2 != null)
                {
                    if (text2 == BookmarkStart.b("", num))
                    {
                        ReadCharacterFormat(reader, formats.CharacterFormat);
                    }
                    else if (text2 == BookmarkStart.b("", num))
                    {
                        ReadParagraphFormat(reader, formats.GetParagraphFormat());
                    }
                    else if (text2 == BookmarkStart.b("", num))
                    {
                        ReadTableFormat(reader, formats.GetTableFormat());
                    }
                    else if (text2 == BookmarkStart.b("", num))
                    {
                        // The row-level reader is given the conditional part's RowFormat, the same
                        // kind of object ReadTableFormat fills for table-wide settings.
                        ReadTextProperties(reader, formats.GetRowFormat());
                    }
                    else if (text2 == BookmarkStart.b("", num))
                    {
                        ReadCellFormat(reader, formats.GetCellFormat());
                    }
                }
            }
            // Each child reader returns with the reader still inside or at the end of that child,
            // and this Read moves on to the next sibling.
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Turns a conditional-type attribute value into a ConditionalFormattingCode. For example, a
    /// name stored at index 3 leads to EvenRowBanding through the switch below. A null code or a
    /// name not in the table gives FirstRow.
    /// </summary>
    private ConditionalFormattingCode ParseConditionalCode(string code)
    {
        int num2 = 16;
        ConditionalFormattingCode result = ConditionalFormattingCode.FirstRow;
        if (code != null)
        {
            // The 13-entry lookup is created on first use and kept in ElementIndexTable, so later
            // calls only do a dictionary lookup.
            if (ElementIndexTable.ConditionalCodeIndex == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
                dictionary.Add(BookmarkStart.b("", num2), 0);
                dictionary.Add(BookmarkStart.b("", num2), 1);
                dictionary.Add(BookmarkStart.b("", num2), 2);
                dictionary.Add(BookmarkStart.b("", num2), 3);
                dictionary.Add(BookmarkStart.b("", num2), 4);
                dictionary.Add(BookmarkStart.b("", num2), 5);
                dictionary.Add(BookmarkStart.b("", num2), 6);
                dictionary.Add(BookmarkStart.b("", num2), 7);
                dictionary.Add(BookmarkStart.b("", num2), 8);
                dictionary.Add(BookmarkStart.b("", num2), 9);
                dictionary.Add(BookmarkStart.b("", num2), 10);
                dictionary.Add(BookmarkStart.b("", num2), 11);
                dictionary.Add(BookmarkStart.b("", num2), 12);
                ElementIndexTable.ConditionalCodeIndex = dictionary;
            }
            int value;
            if (ElementIndexTable.ConditionalCodeIndex.TryGetValue(code, out value))
            {
                // The indexes 0 to 12 run in the same order as the dictionary entries above.
                // Changing either side means changing both.
                switch (value)
                {
                    case 0:
                        result = ConditionalFormattingCode.FirstRow;
                        break;
                    case 1:
                        result = ConditionalFormattingCode.LastRow;
                        break;
                    case 2:
                        result = ConditionalFormattingCode.OddRowBanding;
                        break;
                    case 3:
                        result = ConditionalFormattingCode.EvenRowBanding;
                        break;
                    case 4:
                        result = ConditionalFormattingCode.FirstColumn;
                        break;
                    case 5:
                        result = ConditionalFormattingCode.LastColumn;
                        break;
                    case 6:
                        result = ConditionalFormattingCode.OddColumnBanding;
                        break;
                    case 7:
                        result = ConditionalFormattingCode.EvenColumnBanding;
                        break;
                    case 8:
                        result = ConditionalFormattingCode.FirstRowLastCell;
                        break;
                    case 9:
                        result = ConditionalFormattingCode.FirstRowFirstCell;
                        break;
                    case 10:
                        result = ConditionalFormattingCode.LastRowLastCell;
                        break;
                    case 11:
                        result = ConditionalFormattingCode.LastRowFirstCell;
                        break;
                    case 12:
                        result = ConditionalFormattingCode.WholeTable;
                        break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Reads table-wide properties into a RowFormat. It uses the same empty-element check and
    /// end-tag loop as ReadStyle, and children whose names are not in the lookup table are skipped.
    /// </summary>
    private void ReadTableFormat(XmlReader reader, RowFormat format)
    {
        int num3 = 19;
        if (reader.IsEmptyElement)
        {
            return;
        }
        string localName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != localName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string text = reader.LocalName;
                if (text != null)
                {
                    // Built once, like ConditionalCodeIndex, and shared by every later call.
                    if (ElementIndexTable.TableFormatIndex == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
                        dictionary.Add(BookmarkStart.b("", num3), 0);
                        dictionary.Add(BookmarkStart.b("", num3), 1);
                        dictionary.Add(BookmarkStart.b("", num3), 2);
                        dictionary.Add(BookmarkStart.b("", num3), 3);
                        dictionary.Add(BookmarkStart.b("", num3), 4);
                        dictionary.Add(BookmarkStart.b("", num3), 5);
                        dictionary.Add(BookmarkStart.b("", num3), 6);
                        dictionary.Add(BookmarkStart.b("", num3), 7);
                        dictionary.Add(BookmarkStart.b("", num3), 8);
                        ElementIndexTable.TableFormatIndex = dictionary;
                    }
                    int value;
                    if (ElementIndexTable.TableFormatIndex.TryGetValue(text, out value))
                    {
                        string attribute;
                        float num;
                        switch (value)
                        {
                            case 0:
                                attribute = reader.GetAttribute(BookmarkStart.b("", num3), attributeNames[BookmarkStart.b("", num3)]);
                                // long.Parse throws on a missing attribute (a null string) or on
                                // text that is not an integer in invariant culture, and that
                                // exception stops the whole read.
                                format.SetRowBandSize(long.Parse(attribute, NumberStyles.Integer, CultureInfo.InvariantCulture));
                                break;
                            case 1:
                                attribute = reader.GetAttribute(BookmarkStart.b("", num3), attributeNames[BookmarkStart.b("", num3)]);
                                format.SetColumnBandSize(long.Parse(attribute, NumberStyles.Integer, CultureInfo.InvariantCulture));
                                break;
                            case 2:
                                num = GetTwipsAttribute(reader, BookmarkStart.b("", num3), attributeNames[BookmarkStart.b("", num3)]);
                                // float.MaxValue from GetTwipsAttribute is taken to mean there is
                                // no usable value, so the cell spacing already set is kept.
                                if (num != float.MaxValue)
                                {
                                    format.SetCellSpacing(num);
                                }
                                break;
                            case 3:
                                num = GetTwipsAttribute(reader, BookmarkStart.b("", num3), attributeNames[BookmarkStart.b("", num3)]);
                                if (num != float.MaxValue)
                                {
                                    format.SetLeftIndent(num);
                                }
                                break;
                            case 4:
                                format.SetAlignment(ReadRowAlignment(reader));
                                break;
                            case 5:
                                // Borders and paddings are filled in place through the objects the
                                // format returns, not through setter calls.
                                ReadBorderElements(reader, format.GetBorders());
                                break;
                            case 6:
                                ReadCellPaddings(reader, format.GetPaddings());
                                break;
                            case 7:
                                // The whole RowFormat is passed, so the color reader chooses which
                                // of its properties to set.
                                ReadColorAttributes(reader, format);
                                break;
                        }
                    }
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Reads row-level settings into a RowFormat: three on/off flags, a twips cell spacing and an
    /// alignment. Children with other names are skipped.
    /// </summary>
    private void ReadTextProperties(XmlReader reader, RowFormat properties)
    {
        int num2 = 0;
        if (reader.IsEmptyElement)
        {
            return;
        }
        string localName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != localName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string stringValue = reader.LocalName;
                if (stringValue != null)
                {
                    if (stringValue == BookmarkStart.b("", num2))
                    {
                        properties.SetCantSplit(ReadBoolValue(reader));
                    }
                    else if (stringValue == BookmarkStart.b("", num2))
                    {
                        properties.IsHeader = ReadBoolValue(reader);
                    }
                    else if (stringValue == BookmarkStart.b("", num2))
                    {
                        properties.SetHidden(ReadBoolValue(reader));
                    }
                    else if (stringValue == BookmarkStart.b("", num2))
                    {
                        // As in ReadTableFormat, a float.MaxValue result leaves the existing
                        // spacing unchanged.
                        float num = GetTwipsAttribute(reader, BookmarkStart.b("", num2), attributeNames[BookmarkStart.b("", num2)]);
                        if (num != float.MaxValue)
                        {
                            properties.SetCellSpacing(num);
                        }
                    }
                    else if (stringValue == BookmarkStart.b("", num2))
                    {
                        properties.SetAlignment(ReadRowAlignment(reader));
                    }
                }
            }
            // This Read runs for every node, matched or not, so each loop pass moves the reader
            // forward by at least one node.
            reader.Read();
            SkipWhitespace(reader);
        }
    }
}
