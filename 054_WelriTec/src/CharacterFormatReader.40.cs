/*
 * Reads formatting properties from an XmlReader into the document's character, paragraph, border
 * and row format objects. Each reader method notes the local name of the element it starts on,
 * steps inside, then loops over child nodes until it meets a node with that same local name (the
 * closing tag) or, in most loops, the end of the stream. Recognised child names are sent to
 * setters or to nested reader methods, and whitespace between nodes is skipped. Two name-to-index
 * tables are built on first use and kept in LookupTables, so later calls reuse them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class CharacterFormatReader : IDisposable
{
    /// <summary>
    /// The reader must sit on the expected element, or an XmlException is thrown. An empty element
    /// returns at once and leaves both document defaults as they were. Unlike the other loops, this
    /// one has no EOF check, so it ends only on a matching local name.
    /// </summary>
    private void ReadDocumentDefaults(System.Xml.XmlReader reader)
    {
        if (reader.LocalName != WelriTec.BookmarkStart.b("", 15))
            throw new XmlException(WelriTec.BookmarkStart.b("", 15));

        if (reader.IsEmptyElement)
            return;

        // Steps off the start tag onto the first non-whitespace child.
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != WelriTec.BookmarkStart.b("", 15))
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string localName = reader.LocalName;

                if (localName == WelriTec.BookmarkStart.b("", 15))
                {
                    if (!reader.IsEmptyElement)
                    {
                        reader.Read();
                        SkipWhitespace(reader);
                        // A new CharacterFormat replaces any earlier default before it is filled.
                        // ApplyDefaultFonts has to run after ReadRunProperties so that it sees the
                        // font names just read.
                        document.DefCharFormat = new CharacterFormat(document);
                        ReadRunProperties(reader, document.DefCharFormat);
                        ApplyDefaultFonts(document, document.DefCharFormat);
                        // Moves off the node the nested reader stops on, before the loop's own
                        // Read advances again.
                        reader.Read();
                    }
                }
                else if (localName == WelriTec.BookmarkStart.b("", 15))
                {
                    // The default paragraph format is replaced even when this element is empty.
                    // The character branch above replaces its default only when the element has
                    // content.
                    document.DefParaFormat = new ParagraphFormat(document);
                    if (!reader.IsEmptyElement)
                    {
                        reader.Read();
                        SkipWhitespace(reader);
                        // Paragraph properties are read only when the first non-whitespace child
                        // has the expected name and is a start tag. Otherwise the default stays
                        // freshly constructed.
                        if (reader.LocalName == WelriTec.BookmarkStart.b("", 15) && reader.IsStartElement())
                        {
                            ReadParagraphFormat(reader, document.DefParaFormat);
                            reader.Read();
                        }
                    }
                }
            }

            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Sends the four font-name slots of the format (ASCII, far-east, bidi and non-far-east) to the
    /// document's default font table, one call per slot.
    /// </summary>
    void ApplyDefaultFonts(Document doc, CharacterFormat cf)
    {
        doc.DefaultFontNameTable.ParserXarAsciiFontName(cf.FontNameAscii);
        doc.DefaultFontNameTable.ParserXarFarEastFontName(cf.FontNameFarEast);
        doc.DefaultFontNameTable.ParserXarBidiFontName(cf.FontNameBidi);
        doc.DefaultFontNameTable.ParserXarNonFarEastFontName(cf.FontNameNonFarEast);
    }

    /// <summary>
    /// Chooses by StyleType, and every type that is not a character or table style is treated as a
    /// ParagraphStyle. If the runtime type does not match, the `as` cast yields null and the
    /// property access throws NullReferenceException.
    /// </summary>
    CharacterFormat GetCharacterFormat(Style style)
    {
        if (style.StyleType == StyleType.CharacterStyle)
        {
            return (style as CharacterStyle2).CharacterFormat;
        }

        if (style.StyleType == StyleType.TableStyle)
        {
            return (style as TableStyle3).CharacterFormat;
        }

        return (style as ParagraphStyle).CharacterFormat;
    }

    /// <summary>
    /// Only table styles are handled apart, so a character style here goes through the
    /// ParagraphStyle cast.
    /// </summary>
    ParagraphFormat GetParagraphFormat(Style style)
    {
        if (style.StyleType == StyleType.TableStyle)
        {
            return (style as TableStyle3).GetParagraphFormat();
        }

        return (style as ParagraphStyle).ParagraphFormat;
    }

    /// <summary>
    /// Reads one conditional-format element of a table style into the FormatBundle2 selected by its
    /// attribute. A null reader throws ArgumentNullException and a null style throws
    /// ArgumentException.
    /// </summary>
    void ReadStyle(System.Xml.XmlReader reader, Style style)
    {
        if (reader == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 7));
        if (style == null)
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 7));

        // Skips leading non-element nodes, such as whitespace or comments, so the name check runs
        // on the first element.
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
            reader.Read();

        // The exception message includes the local name actually found.
        if (reader.LocalName != WelriTec.BookmarkStart.b("", 7))
            throw new XmlException(WelriTec.BookmarkStart.b("", 7) + reader.LocalName);

        if (reader.IsEmptyElement)
            return;

        string p = reader.LocalName;

        // The attribute is looked up in a namespace taken from namespaceUris. A missing attribute
        // gives null, which ParseAlignment turns into WholeTable.
        string str = reader.GetAttribute(WelriTec.BookmarkStart.b("", 7), namespaceUris[WelriTec.BookmarkStart.b("", 7)]);

        FormatKind kind = ParseAlignment(str);

        // The style must be a TableStyle3. Child properties are written into the bundle returned
        // for the parsed kind, not into the style's own formats.
        FormatBundle2 format = (style as TableStyle3).GetConditionalFormat(kind);
        reader.Read();

        SkipWhitespace(reader);

        // Checking the end tag of the element.
        while (reader.LocalName != p && !reader.EOF)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string localName = reader.LocalName;

                // Each recognised child goes to its own reader. Run properties go to the character
                // format, and the inner and outer border specs go through the BorderSpec3
                // overload. The row format goes to the spacing reader.
                if (localName == WelriTec.BookmarkStart.b("", 7))
                {
                    ReadRunProperties(reader, format.CharacterFormat);
                }
                else if (localName == WelriTec.BookmarkStart.b("", 7))
                {
                    ReadParagraphFormat(reader, format.GetParagraphFormat());
                }
                else if (localName == WelriTec.BookmarkStart.b("", 7))
                {
                    ReadRunProperties(reader, format.GetInnerBorder());
                }
                else if (localName == WelriTec.BookmarkStart.b("", 7))
                {
                    ReadSpacingProperties(reader, format.GetRowFormat());
                }
                else if (localName == WelriTec.BookmarkStart.b("", 7))
                {
                    ReadRunProperties(reader, format.GetOuterBorder());
                }
            }

            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Maps the attribute string to a FormatKind through a 13-entry table. A null or unrecognised
    /// string yields WholeTable. For example, a string stored with index 6 gives LastRow and one
    /// stored with index 9 gives TopLeftCell.
    /// </summary>
    FormatKind ParseAlignment(string xar)
    {
        FormatKind result = FormatKind.WholeTable;

        if (xar == null)
            return result;

        // The table is built only once and shared through LookupTables. Dictionary.Add throws
        // ArgumentException if two keys are equal, so the keys must be distinct.
        if (LookupTables.FormatKindMap == null)
        {
            System.Collections.Generic.Dictionary<string, int> targetDic = new System.Collections.Generic.Dictionary<string, int>(13);
            targetDic.Add(WelriTec.BookmarkStart.b("", 13), 0);targetDic.Add(WelriTec.BookmarkStart.b("", 13), 1);targetDic.Add(WelriTec.BookmarkStart.b("", 13), 2);targetDic.Add(WelriTec.BookmarkStart.b("", 13), 3);targetDic.Add(WelriTec.BookmarkStart.b("", 13), 4);targetDic.Add(WelriTec.BookmarkStart.b("", 13), 5);targetDic.Add(WelriTec.BookmarkStart.b("", 13), 6);targetDic.Add(WelriTec.BookmarkStart.b("", 13), 7);targetDic.Add(WelriTec.BookmarkStart.b("", 13), 8);targetDic.Add(WelriTec.BookmarkStart.b("", 13), 9);targetDic.Add(WelriTec.BookmarkStart.b("", 13), 10);targetDic.Add(WelriTec.BookmarkStart.b("", 13), 11);targetDic.Add(WelriTec.BookmarkStart.b("", 13), 12);
            LookupTables.FormatKindMap = targetDic;
        }

        int match;

        if (LookupTables.FormatKindMap.TryGetValue(xar, out match))
        {
            switch (match)
            {
                case 0:
                    result = FormatKind.WholeTable;
                    break;
                case 1:
                    result = FormatKind.OddColumnBanding;
                    break;
                case 2:
                    result = FormatKind.FirstRow;
                    break;
                case 3:
                    result = FormatKind.FirstColumn;
                    break;
                case 4:
                    result = FormatKind.OddRowBanding;
                    break;
                case 5:
                    result = FormatKind.EvenRowBanding;
                    break;
                case 6:
                    result = FormatKind.LastRow;
                    break;
                case 7:
                    result = FormatKind.LastColumn;
                    break;
                case 8:
                    result = FormatKind.EvenColumnBanding;
                    break;
                case 9:
                    result = FormatKind.TopLeftCell;
                    break;
                case 10:
                    result = FormatKind.TopRightCell;
                    break;
                case 11:
                    result = FormatKind.BottomLeftCell;
                    break;
                case 12:
                    result = FormatKind.BottomRightCell;
                    break;
            }
        }

        return result;
    }

    /// <summary>
    /// Fills a BorderSpec3 from the children of the current element. Each child name is turned into
    /// an index through a nine-entry table and handled by the switch below.
    /// </summary>
    void ReadRunProperties(System.Xml.XmlReader reader, BorderSpec3 format)
    {
        if (reader.IsEmptyElement)
            return;

        string localName = reader.LocalName;
        reader.Read();

        SkipWhitespace(reader);

        // Checking the end tag of the element.
        while (reader.LocalName != localName && !reader.EOF)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                // The index is reset for each element, so a failed TryGetValue never reuses the
                // previous child's index.
                int v = 0;

                string n = reader.LocalName;

                if (n != null)
                {
                    // Built once on first use and then shared through LookupTables, like the table
                    // in ParseAlignment.
                    if (LookupTables.RunElementMap == null)
                    {
                        System.Collections.Generic.Dictionary<string, int> targetDic = new System.Collections.Generic.Dictionary<string, int>(9);
                        targetDic.Add(WelriTec.BookmarkStart.b("", 9), 0);targetDic.Add(WelriTec.BookmarkStart.b("", 9), 1);targetDic.Add(WelriTec.BookmarkStart.b("", 9), 2);targetDic.Add(WelriTec.BookmarkStart.b("", 9), 3);targetDic.Add(WelriTec.BookmarkStart.b("", 9), 4);targetDic.Add(WelriTec.BookmarkStart.b("", 9), 5);targetDic.Add(WelriTec.BookmarkStart.b("", 9), 6);targetDic.Add(WelriTec.BookmarkStart.b("", 9), 7);targetDic.Add(WelriTec.BookmarkStart.b("", 9), 8);
                        LookupTables.RunElementMap = targetDic;
                    }

                    if (LookupTables.RunElementMap.TryGetValue(n, out v))
                    {
                        switch (v)
                        {
                            case 0:
                            {
                                string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 9), namespaceUris[WelriTec.BookmarkStart.b("", 9)]);
                                // long.Parse with NumberStyles.Integer and the invariant culture
                                // accepts an optional sign and surrounding whitespace. A missing
                                // attribute throws ArgumentNullException, text that is not a
                                // number throws FormatException, and a value outside the long
                                // range throws OverflowException.
                                format.ApplyValue(long.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture));
                                break;
                            }
                            case 1:
                            {
                                string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 9), namespaceUris[WelriTec.BookmarkStart.b("", 9)]);
                                // Calls the long overload of ApplyWidth, while the twips branch
                                // below calls it with a float.
                                format.ApplyWidth(long.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture));
                                break;
                            }
                            case 2:
                            {
                                float width = ReadTwipsAttribute(reader, WelriTec.BookmarkStart.b("", 9), namespaceUris[WelriTec.BookmarkStart.b("", 9)]);
                                // The code treats float.MaxValue from ReadTwipsAttribute as no
                                // usable value and leaves the width unchanged.
                                if (width != float.MaxValue)
                                {
                                    format.ApplyWidth(width);
                                }
                                break;
                            }
                            case 3:
                            {
                                float size = ReadTwipsAttribute(reader, WelriTec.BookmarkStart.b("", 9), namespaceUris[WelriTec.BookmarkStart.b("", 9)]);
                                if (size != float.MaxValue)
                                {
                                    // As with the width, a float.MaxValue result is skipped, so
                                    // the existing value stays.
                                    format.ApplyValue(size);
                                }
                                break;
                            }
                            case 4:
                            {
                                format.ApplyValue(ReadRowAlignment(reader));
                                break;
                            }
                            case 5:
                            {
                                // Nested elements are read with the spacing reader into the
                                // RowFormat2 objects that the spec returns for outer and inner
                                // spacing.
                                ReadSpacingProperties(reader, format.GetOuterSpacing());
                                break;
                            }
                            case 6:
                            {
                                ReadSpacingProperties(reader, format.GetInnerSpacing());
                                break;
                            }
                            case 7:
                            {
                                ReadThemeColors(reader, format);
                                break;
                            }
                        }
                    }
                }
            }

            // Runs after every node, including nodes that a nested reader stopped on, so each pass
            // moves forward.
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Same loop shape as the run reader, but the children are matched by a chain of string
    /// comparisons instead of a lookup table.
    /// </summary>
    void ReadSpacingProperties(System.Xml.XmlReader reader, RowFormat2 paraFormat)
    {
        if (reader.IsEmptyElement)
            return;

        string para = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != para && !reader.EOF)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string localName = reader.LocalName;

                if (localName == WelriTec.BookmarkStart.b("", 18))
                {
                    // The value given to ApplySpacingBefore, ApplySpacing and ApplySpacingAfter
                    // comes from ShouldSkipElement for this child.
                    paraFormat.ApplySpacingBefore(ShouldSkipElement(reader));
                }
                else if (localName == WelriTec.BookmarkStart.b("", 18))
                {
                    paraFormat.ApplySpacing(ShouldSkipElement(reader));
                }
                else if (localName == WelriTec.BookmarkStart.b("", 18))
                {
                    paraFormat.ApplySpacingAfter(ShouldSkipElement(reader));
                }
                else if (localName == WelriTec.BookmarkStart.b("", 18))
                {
                    // As in the run reader, float.MaxValue means no usable value, and the spacing
                    // is then left unchanged.
                    float v = ReadTwipsAttribute(reader, WelriTec.BookmarkStart.b("", 18), namespaceUris[WelriTec.BookmarkStart.b("", 18)]);
                    if (v != float.MaxValue)
                    {
                        paraFormat.ApplySpacing(v);
                    }
                }
                else if (localName == WelriTec.BookmarkStart.b("", 18))
                {
                    // ApplySpacing is called from three branches with results from different
                    // readers. Which overload runs depends on the return type of each reader.
                    paraFormat.ApplySpacing(ReadRowAlignment(reader));
                }
            }

            reader.Read();
            SkipWhitespace(reader);
        }
    }
}
