/*
 * Reads pieces of worksheet and style XML from a forward-only XmlReader and applies them to the
 * object model: sheet visibility, key/value attribute pairs, merged ranges, fonts, number formats
 * and colors. Each reader method expects the reader on the element it handles and, where it
 * consumes it, ends with Skip so the caller's loop lands on the next sibling. Fonts and formats
 * are registered through the shared aprt member (its CreateFont, InnerFonts and InnerFormats), and
 * apry, when set, supplies a theme for each font that ReadFontIndex builds.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.VMLDrawing;
using System.Drawing;
using System.IO;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts.Serialization;
using MellaRio.Core.Spreadsheet.Drawings;
using MellaRio.Core.Compatibility;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// A null value leaves the current visibility untouched; the match is case-sensitive, so
    /// "Hidden" or any other unlisted text throws ArgumentException, and "veryHidden" maps to
    /// StrongHidden.
    /// </summary>
    private void SetSheetVisibility(XlsWorksheetBase worksheet, string value)
    {
        if (value == null)
        {
            return;
        }

        switch (value)
        {
            case "hidden":
                worksheet.Visibility = WorksheetVisibility.Hidden;
                break;
            case "veryHidden":
                worksheet.Visibility = WorksheetVisibility.StrongHidden;
                break;
            case "visible":
                worksheet.Visibility = WorksheetVisibility.Visible;
                break;
            default:
                throw new ArgumentException("visibility");
        }
    }

    /// <summary>
    /// The key comes from the attribute named by rIdAttribute and the value from the one named by
    /// namespaceRId; both must be present or XmlFormatException is thrown. MoveToAttribute leaves
    /// the reader on an attribute, so callers must return to the element before reading on.
    /// </summary>
    private void ReadKeyValueAttributes(XmlReader reader, IDictionary<string, string> attributes, string rIdAttribute, string namespaceRId)
    {
        string attributeName = null;
        string value = null;
        if (reader.MoveToAttribute(rIdAttribute))
        {
            attributeName = reader.Value;
        }
        if (reader.MoveToAttribute(namespaceRId))
        {
            value = reader.Value;
        }

        if (attributeName == null || value == null)
        {
            throw new XmlFormatException("");
        }

        // Keys in this fixed set are stored lowercased; all other keys keep their case.
        if (attributeName.Equals("") || attributeName.Equals("") || attributeName.Equals("") || attributeName.Equals("")
            || attributeName.Equals("") || attributeName.Equals("") || attributeName.Equals(""))
        {
            attributeName = attributeName.ToLower();
        }

        // With a Dictionary, a key that is already present makes Add throw ArgumentException.
        attributes.Add(attributeName, value);
    }

    private void ReadMergedRange(XmlReader reader, XlsWorksheet worksheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (worksheet == null)
        {
            throw new ArgumentNullException("worksheet");
        }

        // An element with a different name is left unconsumed: the method returns without moving
        // the reader.
        if (reader.LocalName != "")
        {
            return;
        }

        if (!reader.MoveToAttribute("si"))
        {
            throw new System.IO.InvalidDataException();
        }

        // The "si" text is used directly as the range key of AllocatedRange, and that range is
        // merged before the element is skipped.
        string index = reader.Value;
        worksheet.AllocatedRange[index].Merge();
        reader.Skip();
    }

    /// <summary>
    /// Returns an empty list unless the reader is on a "font" element; otherwise each child element
    /// becomes one font, and its index is appended in document order.
    /// </summary>
    private List<int> ReadIndexList(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        List<int> list = new List<int>();
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "font")
        {
            return list;
        }

        reader.Read();
        // The loop relies on every child being consumed, either by ReadFontIndex plus Skip or by
        // Skip alone, so it stops at the parent's end tag.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                ReadFontIndex(reader, list);
            }
            reader.Skip();
        }
        return list;
    }

    /// <summary>
    /// For a non-empty element the reader steps into the children first, because ReadFontProperties
    /// reads siblings until it meets an end tag.
    /// </summary>
    private int ReadFontIndex(XmlReader reader, List<int> colorThemes)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        XlsFont font = (XlsFont)aprt.CreateFont(null, false);
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            if (apry.HasValue)
            {
                font.OColor.SetTheme(apry.Value, aprt);
            }
            ReadFontProperties(reader, font);
        }
        // The index is taken from the object Add returns, not from the font built above, so
        // callers get whatever entry the collection keeps.
        font = (XlsFont)aprt.InnerFonts.Add(font);
        if (colorThemes != null)
        {
            colorThemes.Add(font.Index);
        }
        return font.Index;
    }

    private XlsFont ReadFont(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        XlsFont font = new XlsFont(aprt.AppImplementation, aprt);
        reader.Read();
        ReadFontProperties(reader, font);
        return font;
    }

    private void ReadFontProperties(XmlReader reader, XlsFont font)
    {
        string val;
        FontUnderlineType underline;

        // Unknown child elements and non-element nodes are skipped, so only the names in the
        // switch change the font.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string elementName = reader.LocalName;
            switch (elementName)
            {
                case "b":
                    font.IsBold = ReadBoolAttribute(reader, "val", true);
                    break;//If true, the text displayed is bold.
                case "u":
                    val = ReadStringAttribute(reader, "val");
                    if (val != null)
                    {
                        // A missing val means a single underline; the parse ignores case, and text
                        // that names no FontUnderlineType member makes Enum.Parse throw
                        // ArgumentException.
                        underline = (FontUnderlineType)Enum.Parse(typeof(FontUnderlineType), val, true);
                    }
                    else
                    {
                        underline = FontUnderlineType.Single;
                    }
                    font.Underline = underline;
                    break;
                case "i":
                    font.IsItalic = ReadBoolAttribute(reader, "val", true);
                    break;
                case "strike":
                    font.IsStrikethrough = ReadBoolAttribute(reader, "val", true);
                    // The raw val text is stored as the strike type only when the flag reads true.
                    if (font.IsStrikethrough)
                    {
                        font.StrikethroughType = ReadStringAttribute(reader, "val");
                    }
                    break;
                case "sz":
                    val = ReadStringAttribute(reader, "val");
                    // Invariant culture makes "10.5" parse as ten and a half on any machine; a
                    // missing val passes null, which double.Parse rejects with
                    // ArgumentNullException.
                    font.Size = double.Parse(val, CultureInfo.InvariantCulture);
                    break;
                case "color":
                    font.OColor.CopyFrom(ReadColor(reader), true);
                    break;
                case "name":
                    font.FontName = ReadStringAttribute(reader, "val");
                    break;
                case "family":
                    font.Family = ReadFontFamily(reader);
                    break;
                case "charset":
                    font.CharSet = ReadFontCharSet(reader);
                    break;
                case "scheme":
                    font.Scheme = ReadStringAttribute(reader, "val");
                    break;
                case "vertAlign":
                    val = ReadStringAttribute(reader, "val");
                    // As with underline, the parse ignores case and an unknown or missing val
                    // throws.
                    font.VerticalAlignment = (FontVertialAlignmentType)Enum.Parse(typeof(FontVertialAlignmentType), val, true);
                    break;
                case "condense":
                    font.MacOSShadow = ReadBoolAttribute(reader, "val", true);
                    break;
            }
            reader.Skip();
        }
    }

    /// <summary>
    /// A missing val gives 0; byte.Parse accepts only 0 to 255, so "300" throws OverflowException.
    /// </summary>
    private byte ReadFontFamily(XmlReader reader)
    {
        byte valByte = 0;
        if (reader.MoveToAttribute("val"))
        {
            valByte = byte.Parse(reader.Value);
        }
        return valByte;
    }

    private byte ReadFontCharSet(XmlReader reader)
    {
        // Unlike the family, a missing charset val falls back to 1, not 0.
        byte valByte = 1;
        if (reader.MoveToAttribute("val"))
        {
            valByte = byte.Parse(reader.Value);
        }
        return valByte;
    }


    private void ReadNumberFormats(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        // Anything other than a "numFmt" element aborts with XmlException carrying the offending
        // local name after "DOC45: ".
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "numFmt")
        {
            throw new XmlException("DOC45: " + reader.LocalName);
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                int numFmtIndex = -1;
                string format = null;
                ReadNumberFormatEntry(reader, out numFmtIndex, out format);
                // Each entry's id and code go to RegisterNameIndex with true as its third
                // argument, before the child is skipped.
                aprt.InnerFormats.RegisterNameIndex(numFmtIndex, format, true);
            }
            reader.Skip();
        }
    }

    private void ReadNumberFormatEntry(XmlReader reader, out int numFmtIndex, out string format)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "numFmt")
        {
            throw new XmlException("DOC45: " + reader.LocalName);
        }

        if (!reader.MoveToAttribute("numFmtId"))
        {
            throw new XmlException("DOC96");
        }

        // Convert.ToInt32 uses the current culture and throws FormatException for non-integer text
        // such as "1.5".
        numFmtIndex = Convert.ToInt32(reader.Value);

        // Both attributes are required; if formatCode is absent the id already read is discarded
        // with the thrown XmlException.
        if (!reader.MoveToAttribute("formatCode"))
        {
            throw new XmlException("DOC96");
        }

        format = reader.Value;
    }

    private OColor ReadColor(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        // The color starts as ExcelColors.BlackCustom and is then handed to the two-argument
        // overload, which reads into it.
        OColor color = new OColor(ExcelColors.BlackCustom);
        ReadColor(reader, color);
        return color;
    }
}
