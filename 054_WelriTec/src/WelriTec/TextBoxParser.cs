/*
 * Reads sections of an XML document into the document model: a defaults section that sets the
 * document's default character and paragraph formats and default font names, and table style
 * entries with their character, paragraph, shading, border and run-level settings. Most readers
 * expect the reader to be on their start element and return at once if it is empty. Otherwise they
 * step through the children with Read plus SkipWhitespace, dispatch on each element's local name,
 * and stop on the matching end name. Name-to-index lookup tables are built on first use, stored in
 * static LookupTables fields and reused by later calls.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

using WelriTec.Formatting;
using WelriTec.Documents;

namespace WelriTec
{
    internal partial class TextBoxParser : IDisposable
    {
        /// <summary>
        /// Requires the reader to be on the defaults element and throws XmlException otherwise; an
        /// empty element leaves the document's existing defaults untouched. The loop runs until the
        /// reader reaches a node with the closing local name.
        /// </summary>
        private void ReadDefaults(XmlReader reader)
        {
            if (reader.LocalName != BookmarkStart.b("",18))
            {
                throw new XmlException(BookmarkStart.b("",18));
            }
            if (reader.IsEmptyElement)
            {
                return;
            }

            reader.Read();
            SkipWhitespace(reader);
            while (reader.LocalName != BookmarkStart.b("",18))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string name = reader.LocalName;
                    if (name == BookmarkStart.b("",18))
                    {
                        if (!reader.IsEmptyElement)
                        {
                            reader.Read();
                            SkipWhitespace(reader);
                            // A new CharacterFormat is assigned before reading, so no property
                            // from an earlier default carries over into the new one.
                            document.DefCharFormat = new CharacterFormat(document);
                            ReadCharacterFormat(reader, document.DefCharFormat);
                            // Runs after the whole character format has been read, so the font
                            // names copied into the default font table are the ones just parsed.
                            ApplyDefaultFonts(document, document.DefCharFormat);
                            reader.Read();
                        }
                    }
                    else if (name == BookmarkStart.b("",18))
                    {
                        // The paragraph default is replaced even when its element is empty,
                        // whereas the character default is replaced only for a non-empty element.
                        document.bfj = new ParagraphFormat(document);
                        if (!reader.IsEmptyElement)
                        {
                            reader.Read();
                            SkipWhitespace(reader);
                            // The nested format is read only when it is the first non-whitespace
                            // child and is a start element; otherwise the default stays a fresh,
                            // unread ParagraphFormat.
                            if (reader.LocalName == BookmarkStart.b("",18) && reader.IsStartElement())
                            {
                                ReadParagraphFormat(reader, document.bfj);
                                reader.Read();
                            }
                        }
                    }
                }

                // Advances past every node, including end tags and non-element nodes, so the loop
                // always makes progress until the closing name is reached.
                reader.Read();
                SkipWhitespace(reader);
            }
        }
        /// <summary>
        /// Copies four font name slots of the given format (ASCII, far east, bidi and non far east)
        /// into the document's default font name table.
        /// </summary>
        private void ApplyDefaultFonts(Document doc, CharacterFormat format)
        {
            doc.DefaultFontNameTable.lpf(format.FontNameAscii);
            doc.DefaultFontNameTable.lpg(format.FontNameFarEast);
            doc.DefaultFontNameTable.lph(format.FontNameBidi);
            doc.DefaultFontNameTable.lpe(format.FontNameNonFarEast);
        }
        /// <summary>
        /// Picks the concrete style type from StyleType; anything other than a table or character
        /// style is treated as a ParagraphStyle. If the runtime type does not match, the `as` cast
        /// yields null and reading CharacterFormat throws NullReferenceException.
        /// </summary>
        private CharacterFormat GetCharacterFormat(WelriTec.Documents.Style style)
        {
            if (style.StyleType == StyleType.TableStyle)
            {
                return (style as TableStyleDefinition).CharacterFormat;
            }
            if (style.StyleType == StyleType.CharacterStyle)
            {
                return (style as CharacterStyle2).CharacterFormat;
            }

            return (style as ParagraphStyle).CharacterFormat;
        }
        /// <summary>
        /// Only table styles take the TableStyleDefinition path; every other StyleType is cast to
        /// ParagraphStyle, with the same null-cast behaviour as GetCharacterFormat.
        /// </summary>
        private ParagraphFormat GetParagraphFormat(WelriTec.Documents.Style style)
        {
            if (style.StyleType != StyleType.TableStyle)
            {
                return (style as ParagraphStyle).ParagraphFormat;
            }
            return (style as TableStyleDefinition).__n5feceb66ffc86f38d952786c();
        }
        /// <summary>
        /// Reads one conditional entry of a table style: a null reader raises
        /// ArgumentNullException, and a null style raises ArgumentException.
        /// </summary>
        private void ReadStyle(XmlReader reader, WelriTec.Documents.Style style)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(BookmarkStart.b("",4));
            }
            if (style == null)
            {
                throw new ArgumentException(BookmarkStart.b("",4));
            }
            // Skips leading non-element nodes such as whitespace or declarations, so callers need
            // not position the reader exactly on the element.
            while (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            if (reader.LocalName != BookmarkStart.b("",4))
            {
                // The message ends with the unexpected local name the reader was found on.
                throw new XmlException(BookmarkStart.b("",4) + reader.LocalName);
            }
            // An empty element returns before AddEntry, so no entry is created for it.
            if (reader.IsEmptyElement)
            {
                return;
            }

            string elementName = reader.LocalName;
            // A missing attribute gives null, which ParseBorderStyle maps to WholeTable.
            string attribute = reader.GetAttribute(BookmarkStart.b("",4), namespaceUris[BookmarkStart.b("",4)]);
            BorderStyle3 entryType = ParseBorderStyle(attribute);
            // The style must be a TableStyleDefinition; the entry is created before its children
            // are read, and each child reader fills one of its sub-formats in place.
            TableStyleImpl entry = (style as TableStyleDefinition).AddEntry(entryType);
            reader.Read();
            SkipWhitespace(reader);
            // Stops at the first node whose local name equals the entry element's name, or at end
            // of input if it is never found.
            while (reader.LocalName != elementName && !reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string name = reader.LocalName;
                    if (name == BookmarkStart.b("",4))
                    {
                        ReadCharacterFormat(reader, entry.CharacterFormat);
                    }
                    else if (name == BookmarkStart.b("",4))
                    {
                        ReadParagraphFormat(reader, entry.ParagraphFormatAccessor());
                    }
                    else if (name == BookmarkStart.b("",4))
                    {
                        ReadHorizontalMerge(reader, entry.ShadingFormatAccessor());
                    }
                    else if (name == BookmarkStart.b("",4))
                    {
                        ReadParagraphProperties(reader, entry.BorderFormatAccessor());
                    }
                    else if (name == BookmarkStart.b("",4))
                    {
                        ReadRunProperties(reader, entry.CharacterFormatAccessor());
                    }
                }

                reader.Read();
                SkipWhitespace(reader);
            }
        }
        /// <summary>
        /// Maps an attribute value to a table region, returning WholeTable both for null and for
        /// any value not in the table.
        /// </summary>
        private BorderStyle3 ParseBorderStyle(string value)
        {
            if (value == null)
            {
                return BorderStyle3.WholeTable;
            }
            // The 13-entry table is built on the first call only and shared by all later calls
            // through LookupTables.ahsv.
            if (LookupTables.ahsv == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(13);
                table.Add(BookmarkStart.b("",7), 0);
                table.Add(BookmarkStart.b("",7), 1);
                table.Add(BookmarkStart.b("",7), 2);
                table.Add(BookmarkStart.b("",7), 3);
                table.Add(BookmarkStart.b("",7), 4);
                table.Add(BookmarkStart.b("",7), 5);
                table.Add(BookmarkStart.b("",7), 6);
                table.Add(BookmarkStart.b("",7), 7);
                table.Add(BookmarkStart.b("",7), 8);
                table.Add(BookmarkStart.b("",7), 9);
                table.Add(BookmarkStart.b("",7), 10);
                table.Add(BookmarkStart.b("",7), 11);
                table.Add(BookmarkStart.b("",7), 12);
                LookupTables.ahsv = table;
            }
            int index;
            // Example: a value stored with index 3 leads to case 3 and returns FirstColumn; a
            // value not in the table skips the switch and reaches the final WholeTable.
            if (LookupTables.ahsv.TryGetValue(value, out index))
            {
                switch (index)
                {
                    case 0:
                        return BorderStyle3.WholeTable;
                    case 1:
                        return BorderStyle3.FirstRow;
                    case 2:
                        return BorderStyle3.LastRow;
                    case 3:
                        return BorderStyle3.FirstColumn;
                    case 4:
                        return BorderStyle3.LastColumn;
                    case 5:
                        return BorderStyle3.OddColumnBanding;
                    case 6:
                        return BorderStyle3.EvenColumnBanding;
                    case 7:
                        return BorderStyle3.OddRowBanding;
                    case 8:
                        return BorderStyle3.EvenRowBanding;
                    case 9:
                        return BorderStyle3.TopRightCell;
                    case 10:
                        return BorderStyle3.TopLeftCell;
                    case 11:
                        return BorderStyle3.BottomRightCell;
                    case 12:
                        return BorderStyle3.BottomLeftCell;
                }
            }
            return BorderStyle3.WholeTable;
        }
        /// <summary>
        /// Reads table-level properties into the given format, using the same child loop as
        /// ReadStyle; an empty element changes nothing.
        /// </summary>
        private void ReadRunProperties(XmlReader reader, BorderFormat3 format)
        {
            if (reader.IsEmptyElement)
            {
                return;
            }

            string elementName = reader.LocalName;
            reader.Read();
            SkipWhitespace(reader);
            while (reader.LocalName != elementName && !reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string name = reader.LocalName;
                    if (name != null)
                    {
                        // Built once, with nine names, and kept in LookupTables.ahsw for later
                        // calls; names not in the table are skipped.
                        if (LookupTables.ahsw == null)
                        {
                            Dictionary<string, int> table = new Dictionary<string, int>(9);
                            table.Add(BookmarkStart.b("",3), 0);
                            table.Add(BookmarkStart.b("",3), 1);
                            table.Add(BookmarkStart.b("",3), 2);
                            table.Add(BookmarkStart.b("",3), 3);
                            table.Add(BookmarkStart.b("",3), 4);
                            table.Add(BookmarkStart.b("",3), 5);
                            table.Add(BookmarkStart.b("",3), 6);
                            table.Add(BookmarkStart.b("",3), 7);
                            table.Add(BookmarkStart.b("",3), 8);
                            LookupTables.ahsw = table;
                        }
                        int index;
                        if (LookupTables.ahsw.TryGetValue(name, out index))
                        {
                            switch (index)
                            {
                                case 0:
                                    // long.Parse with NumberStyles.Integer and invariant culture
                                    // accepts surrounding whitespace and a leading sign, so "-120"
                                    // gives -120. A missing attribute throws ArgumentNullException
                                    // and non-numeric text throws FormatException.
                                    string firstValue = reader.GetAttribute(BookmarkStart.b("",3), namespaceUris[BookmarkStart.b("",3)]);
                                    format.vou(long.Parse(firstValue, NumberStyles.Integer, CultureInfo.InvariantCulture));
                                    break;
                                case 1:
                                    string secondValue = reader.GetAttribute(BookmarkStart.b("",3), namespaceUris[BookmarkStart.b("",3)]);
                                    format.vos(long.Parse(secondValue, NumberStyles.Integer, CultureInfo.InvariantCulture));
                                    break;
                                case 2:
                                    // float.MaxValue is treated as "no value", so the format keeps
                                    // its current setting instead of receiving it.
                                    float spacing = ReadTwipsAttribute(reader, BookmarkStart.b("",3), namespaceUris[BookmarkStart.b("",3)]);
                                    if (spacing != float.MaxValue)
                                    {
                                        format.vos(spacing);
                                    }
                                    break;
                                case 3:
                                    // Uses the same float.MaxValue rule as the previous case,
                                    // passing the value to the float overload of vou.
                                    float indent = ReadTwipsAttribute(reader, BookmarkStart.b("",3), namespaceUris[BookmarkStart.b("",3)]);
                                    if (indent != float.MaxValue)
                                    {
                                        format.vou(indent);
                                    }
                                    break;
                                case 4:
                                    // Passes the parsed row alignment straight to another overload
                                    // of vou, with no sentinel check.
                                    format.vou(ReadRowAlignment(reader));
                                    break;
                                case 5:
                                    // Sub-readers fill objects returned by the format's accessor
                                    // methods, so their values land inside this format rather than
                                    // in copies held here.
                                    ReadBorderSides(reader, format.voy());
                                    break;
                                case 6:
                                    ReadCellMargins(reader, format.vox());
                                    break;
                                case 7:
                                    ReadTableShading(reader, format);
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
        /// Reads child elements into a BorderFormat, using the same loop and early return on an
        /// empty element as the other readers.
        /// </summary>
        private void ReadParagraphProperties(XmlReader reader, BorderFormat format)
        {
            if (reader.IsEmptyElement)
            {
                return;
            }

            string elementName = reader.LocalName;
            reader.Read();
            SkipWhitespace(reader);
            while (reader.LocalName != elementName && !reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string name = reader.LocalName;
                    if (name == BookmarkStart.b("",0))
                    {
                        // Each of the first three names stores a value from ReadFlagAttribute
                        // through a different setter.
                        format.ezx(ReadFlagAttribute(reader));
                    }
                    else if (name == BookmarkStart.b("",0))
                    {
                        format.ezw(ReadFlagAttribute(reader));
                    }
                    else if (name == BookmarkStart.b("",0))
                    {
                        format.ezz(ReadFlagAttribute(reader));
                    }
                    else if (name == BookmarkStart.b("",0))
                    {
                        // As in ReadRunProperties, a float.MaxValue result means the attribute
                        // gave no usable value and the setter is skipped.
                        float height = ReadTwipsAttribute(reader, BookmarkStart.b("",0), namespaceUris[BookmarkStart.b("",0)]);
                        if (height != float.MaxValue)
                        {
                            format.ezw(height);
                        }
                    }
                    else if (name == BookmarkStart.b("",0))
                    {
                        // ezw is called with a flag, a float and a row alignment in separate
                        // branches, so the overload chosen depends on the type of the value read.
                        format.ezw(ReadRowAlignment(reader));
                    }
                }

                // Moves on after each child node so the loop reaches the closing element or end of
                // input.
                reader.Read();
                SkipWhitespace(reader);
            }
        }
    }
}
