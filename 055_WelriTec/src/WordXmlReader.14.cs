/*
 * Reads an XML element of character (run) properties into a CharacterFormat. ReadRunProperties
 * first checks that the reader is on the expected element. It then walks that element's children
 * until it meets a node with the same local name. Each child's local name is mapped through a
 * lazily built, shared lookup table to an index from 0 to 43, and a switch on that index either
 * calls a dedicated helper or parses the child's attributes inline. Children with no table entry
 * are kept as raw streams. ApplyFontStyle runs once after the loop, and ParseEmphasis turns an
 * emphasis attribute string into an Emphasis value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Formatting;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Expects the reader to be on the run-properties element; otherwise it throws XmlException,
    /// and a null format throws ArgumentException. An empty element returns before ApplyFontStyle
    /// runs, leaving format untouched. A non-empty element returns with the reader at the node that
    /// matched the starting local name, or at EOF.
    /// </summary>
    private void ReadRunProperties(XmlReader reader, CharacterFormat format)
    {
        // Every ColumnCollection.GetString call in this method uses this same key.
        int stringKey = 3;
        if (reader.LocalName != ColumnCollection.GetString("", stringKey))
        {
            throw new XmlException(ColumnCollection.GetString("", stringKey));
        }
        if (format == null)
        {
            throw new ArgumentException(ColumnCollection.GetString("", stringKey));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        // The loop stops on this name, so it must be captured before the reader moves off the
        // start tag.
        string elementName = reader.LocalName;
        // Tells the loop whether a handler has already moved the reader past the current child.
        // When it is false, the loop calls Read itself.
        bool consumed = false;
        // Steps past the start tag, then lets SkipToElement reposition the reader before the first
        // loop test.
        reader.Read();
        SkipToElement(reader);
        // The EOF check ends the loop on truncated input instead of reading forever.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            consumed = false;
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                int index = -1;
                if (name != null)
                {
                    // Built on first use and cached in LookupTables.RunPropertyIndex for all later
                    // calls. The 44 entries map to the indices 0 to 43 used by the case labels
                    // below. Dictionary.Add throws if any two keys are equal.
                    if (LookupTables.RunPropertyIndex == null)
                    {
                        Dictionary<string, int> table = new Dictionary<string, int>(44);
                        table.Add(ColumnCollection.GetString("", stringKey), 0);
                        table.Add(ColumnCollection.GetString("", stringKey), 1);
                        table.Add(ColumnCollection.GetString("", stringKey), 2);
                        table.Add(ColumnCollection.GetString("", stringKey), 3);
                        table.Add(ColumnCollection.GetString("", stringKey), 4);
                        table.Add(ColumnCollection.GetString("", stringKey), 5);
                        table.Add(ColumnCollection.GetString("", stringKey), 6);
                        table.Add(ColumnCollection.GetString("", stringKey), 7);
                        table.Add(ColumnCollection.GetString("", stringKey), 8);
                        table.Add(ColumnCollection.GetString("", stringKey), 9);
                        table.Add(ColumnCollection.GetString("", stringKey), 10);
                        table.Add(ColumnCollection.GetString("", stringKey), 11);
                        table.Add(ColumnCollection.GetString("", stringKey), 12);
                        table.Add(ColumnCollection.GetString("", stringKey), 13);
                        table.Add(ColumnCollection.GetString("", stringKey), 14);
                        table.Add(ColumnCollection.GetString("", stringKey), 15);
                        table.Add(ColumnCollection.GetString("", stringKey), 16);
                        table.Add(ColumnCollection.GetString("", stringKey), 17);
                        table.Add(ColumnCollection.GetString("", stringKey), 18);
                        table.Add(ColumnCollection.GetString("", stringKey), 19);
                        table.Add(ColumnCollection.GetString("", stringKey), 20);
                        table.Add(ColumnCollection.GetString("", stringKey), 21);
                        table.Add(ColumnCollection.GetString("", stringKey), 22);
                        table.Add(ColumnCollection.GetString("", stringKey), 23);
                        table.Add(ColumnCollection.GetString("", stringKey), 24);
                        table.Add(ColumnCollection.GetString("", stringKey), 25);
                        table.Add(ColumnCollection.GetString("", stringKey), 26);
                        table.Add(ColumnCollection.GetString("", stringKey), 27);
                        table.Add(ColumnCollection.GetString("", stringKey), 28);
                        table.Add(ColumnCollection.GetString("", stringKey), 29);
                        table.Add(ColumnCollection.GetString("", stringKey), 30);
                        table.Add(ColumnCollection.GetString("", stringKey), 31);
                        table.Add(ColumnCollection.GetString("", stringKey), 32);
                        table.Add(ColumnCollection.GetString("", stringKey), 33);
                        table.Add(ColumnCollection.GetString("", stringKey), 34);
                        table.Add(ColumnCollection.GetString("", stringKey), 35);
                        table.Add(ColumnCollection.GetString("", stringKey), 36);
                        table.Add(ColumnCollection.GetString("", stringKey), 37);
                        table.Add(ColumnCollection.GetString("", stringKey), 38);
                        table.Add(ColumnCollection.GetString("", stringKey), 39);
                        table.Add(ColumnCollection.GetString("", stringKey), 40);
                        table.Add(ColumnCollection.GetString("", stringKey), 41);
                        table.Add(ColumnCollection.GetString("", stringKey), 42);
                        table.Add(ColumnCollection.GetString("", stringKey), 43);
                        LookupTables.RunPropertyIndex = table;
                    }
                    // A name with no table entry gets -1, which the switch sends to the default
                    // branch.
                    if (!LookupTables.RunPropertyIndex.TryGetValue(name, out index))
                    {
                        index = -1;
                    }
                }

                switch (index)
                {
                    case 0:
                        ReadFonts(reader, format);
                        break;
                    case 1:
                        // The flag is stored on the format and also passed to ApplyFormatFlag
                        // under key 268.
                        format.ComplexScript = ReadFlagElement(reader);
                        ApplyFormatFlag(format, 268, format.ComplexScript);
                        break;
                    case 2:
                        {
                            // The second GetAttribute argument, taken from attributeDefaults, is
                            // the attribute's namespace URI, as in
                            // XmlReader.GetAttribute(localName, namespaceURI). The same pattern
                            // holds for every attribute read below.
                            string fontSize = reader.GetAttribute(ColumnCollection.GetString("", stringKey), attributeDefaults[ColumnCollection.GetString("", stringKey)]);
                            if (fontSize != null)
                            {
                                // The stored value is half the attribute's number: "24" gives 12f.
                                // Parsing uses the invariant culture, and a missing attribute
                                // leaves FontSize as it was.
                                format.FontSize = float.Parse(fontSize, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f;
                            }
                            break;
                        }
                    case 3:
                        {
                            string fontSizeBidi = reader.GetAttribute(ColumnCollection.GetString("", stringKey), attributeDefaults[ColumnCollection.GetString("", stringKey)]);
                            if (fontSizeBidi != null)
                            {
                                // Same halving as the font size above, so "21" gives 10.5f for
                                // FontSizeBidi.
                                format.FontSizeBidi = float.Parse(fontSizeBidi, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f;
                            }
                            break;
                        }
                    case 4:
                        ReadLocaleIds(reader, format);
                        break;
                    case 5:
                        ReadUnderline(reader, format);
                        break;
                    case 6:
                        ReadSubSuperScript(reader, format);
                        break;
                    case 7:
                        {
                            // Reads the explicit color and the theme color, shade and tint at
                            // once. Any of them may be null when absent.
                            string colorValue = reader.GetAttribute(ColumnCollection.GetString("", stringKey), attributeDefaults[ColumnCollection.GetString("", stringKey)]);
                            string themeColor = reader.GetAttribute(ColumnCollection.GetString("", stringKey), attributeDefaults[ColumnCollection.GetString("", stringKey)]);
                            string themeShade = reader.GetAttribute(ColumnCollection.GetString("", stringKey), attributeDefaults[ColumnCollection.GetString("", stringKey)]);
                            string themeTint = reader.GetAttribute(ColumnCollection.GetString("", stringKey), attributeDefaults[ColumnCollection.GetString("", stringKey)]);
                            // A color value equal to this particular string first clears TextColor
                            // to Color.Empty.
                            if (colorValue == ColumnCollection.GetString("", stringKey))
                            {
                                format.TextColor = Color.Empty;
                            }
                            // With no theme color, an explicit color value, when present, is
                            // parsed by ParseColor2.
                            if (string.IsNullOrEmpty(themeColor))
                            {
                                if (colorValue != null)
                                {
                                    format.TextColor = ParseColor2(colorValue);
                                }
                            }
                            else
                            {
                                // Shade and tint are applied only when present, after the theme
                                // color is set. GetColor then resolves the result, and an empty
                                // result falls back to parsing the explicit color value.
                                format.TextThemeColor.SetThemeColor(themeColor);
                                if (!string.IsNullOrEmpty(themeShade))
                                {
                                    format.TextThemeColor.SetThemeShade(themeShade);
                                }
                                if (!string.IsNullOrEmpty(themeTint))
                                {
                                    format.TextThemeColor.SetThemeTint(themeTint);
                                }
                                Color resolvedColor = format.TextThemeColor.GetColor();
                                format.TextColor = resolvedColor.IsEmpty ? ParseColor2(colorValue) : resolvedColor;
                            }
                            break;
                        }
                    case 8:
                        ReadHighlightColor(reader, format);
                        break;
                    case 9:
                        // The outline flag is mirrored into ApplyFormatFlag under key 90, as the
                        // complex-script flag is under 268.
                        format.IsOutLine = ReadFlagElement(reader);
                        ApplyFormatFlag(format, 90, format.IsOutLine);
                        break;
                    case 10:
                        {
                            // The check below treats float.MaxValue as "no value", so Position
                            // keeps its previous value when that is returned.
                            float position = ReadHalfAttribute(reader, ColumnCollection.GetString("", stringKey), attributeDefaults[ColumnCollection.GetString("", stringKey)]);
                            if (position != float.MaxValue)
                            {
                                format.Position = position;
                            }
                            break;
                        }
                    case 11:
                        {
                            // The same float.MaxValue test applies, so CharacterSpacing is
                            // assigned only when a value was read.
                            float spacing = ReadFloatAttribute(reader, ColumnCollection.GetString("", stringKey), attributeDefaults[ColumnCollection.GetString("", stringKey)]);
                            if (spacing != float.MaxValue)
                            {
                                format.CharacterSpacing = spacing;
                            }
                            break;
                        }
                    case 12:
                        {
                            // CharStyleName is set only when StyleNameIds() holds the style id.
                            // Unknown ids leave it unchanged.
                            string styleId = reader.GetAttribute(ColumnCollection.GetString("", stringKey), attributeDefaults[ColumnCollection.GetString("", stringKey)]);
                            if (StyleNameIds().ContainsKey(styleId))
                            {
                                format.CharStyleName = StyleNameIds()[styleId];
                            }
                            break;
                        }
                    case 13:
                        ReadTextBackground(reader, format);
                        break;
                    case 14:
                        // Border data goes into the format's own Border object, not into format
                        // itself.
                        ReadBorder(reader, format.Border);
                        break;
                    case 15:
                        ReadRevisionFormat(reader, format);
                        break;
                    case 16:
                        // Cases 16 to 31 only store the ReadFlagElement result. Unlike cases 1 and
                        // 9, they do not call ApplyFormatFlag.
                        format.Bold = ReadFlagElement(reader);
                        break;
                    case 17:
                        format.BoldBidi = ReadFlagElement(reader);
                        break;
                    case 18:
                        format.AllCaps = ReadFlagElement(reader);
                        break;
                    case 19:
                        format.DoubleStrike = ReadFlagElement(reader);
                        break;
                    case 20:
                        format.Hidden = ReadFlagElement(reader);
                        break;
                    case 21:
                        format.IsSmallCaps = ReadFlagElement(reader);
                        break;
                    case 22:
                        format.Engrave = ReadFlagElement(reader);
                        break;
                    case 23:
                        format.Emboss = ReadFlagElement(reader);
                        break;
                    case 24:
                        format.Italic = ReadFlagElement(reader);
                        break;
                    case 25:
                        format.ItalicBidi = ReadFlagElement(reader);
                        break;
                    case 26:
                        format.IsStrikeout = ReadFlagElement(reader);
                        break;
                    case 27:
                        format.IsShadow = ReadFlagElement(reader);
                        break;
                    case 28:
                        format.IsNoProof = ReadFlagElement(reader);
                        break;
                    case 29:
                        format.IsWebHidden = ReadFlagElement(reader);
                        break;
                    case 30:
                        format.SnapToGrid = ReadFlagElement(reader);
                        break;
                    case 31:
                        format.Bidi = ReadFlagElement(reader);
                        break;
                    case 32:
                        {
                            // Marks the run as deleted and records an EditRevision of type
                            // Deletion, built from an author attribute and a date that
                            // DateFormatter.ParseDate parses.
                            format.IsDeleteRevision = true;
                            string author = reader.GetAttribute(ColumnCollection.GetString("", stringKey), attributeDefaults[ColumnCollection.GetString("", stringKey)]);
                            DateTime date = DateFormatter.ParseDate(reader.GetAttribute(ColumnCollection.GetString("", stringKey), attributeDefaults[ColumnCollection.GetString("", stringKey)]));
                            format.DeleteRevision = new EditRevision(EditRevisionType.Deletion, author, date);
                            break;
                        }
                    case 33:
                        {
                            // Mirrors the deletion case, but the Insertion revision is assigned
                            // through a cast of format to WordAttrCollection.
                            format.IsInsertRevision = true;
                            string author = reader.GetAttribute(ColumnCollection.GetString("", stringKey), attributeDefaults[ColumnCollection.GetString("", stringKey)]);
                            DateTime date = DateFormatter.ParseDate(reader.GetAttribute(ColumnCollection.GetString("", stringKey), attributeDefaults[ColumnCollection.GetString("", stringKey)]));
                            ((WordAttrCollection)format).InsertRevision = new EditRevision(EditRevisionType.Insertion, author, date);
                            break;
                        }
                    case 34:
                        // TryReadAttribute receives only the namespace URI from attributeDefaults;
                        // its result becomes AllowContextualAlternates.
                        format.AllowContextualAlternates = TryReadAttribute(reader, attributeDefaults[ColumnCollection.GetString("", stringKey)]);
                        break;
                    case 35:
                        ReadLigatures(reader, format);
                        break;
                    case 36:
                        ReadNumberForm(reader, format);
                        break;
                    case 37:
                        ReadNumberSpacing(reader, format);
                        break;
                    case 38:
                        ReadStylisticSet(reader, format);
                        break;
                    case 39:
                        {
                            string scale = reader.GetAttribute(ColumnCollection.GetString("", stringKey), attributeDefaults[ColumnCollection.GetString("", stringKey)]);
                            if (!string.IsNullOrEmpty(scale))
                            {
                                // Removes every occurrence of one GetString substring, parses the
                                // remainder as an invariant-culture integer, and stores it as a
                                // short. For example, "150" gives a TextScale of 150. An empty or
                                // missing attribute leaves TextScale unchanged.
                                int percent = int.Parse(scale.Replace(ColumnCollection.GetString("", stringKey), string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture);
                                format.TextScale = (short)percent;
                            }
                            break;
                        }
                    case 40:
                        {
                            // Kerning is halved like the font sizes, so "48" stores 24f.
                            float kerning = float.Parse(reader.GetAttribute(ColumnCollection.GetString("", stringKey), attributeDefaults[ColumnCollection.GetString("", stringKey)]));
                            format.Kerning = kerning / 2f;
                            break;
                        }
                    case 41:
                        {
                            string effect = reader.GetAttribute(ColumnCollection.GetString("", stringKey), attributeDefaults[ColumnCollection.GetString("", stringKey)]);
                            if (!string.IsNullOrEmpty(effect))
                            {
                                // Only a non-empty attribute reaches ParseTextEffect, so a missing
                                // one keeps the current TextEffect.
                                format.TextEffect = ParseTextEffect(effect);
                            }
                            break;
                        }
                    case 42:
                        {
                            string emphasis = reader.GetAttribute(ColumnCollection.GetString("", stringKey), attributeDefaults[ColumnCollection.GetString("", stringKey)]);
                            if (!string.IsNullOrEmpty(emphasis))
                            {
                                // Empty and missing values are skipped here, so ParseEmphasis only
                                // sees non-empty strings from this call.
                                format.EmphasisVal = ParseEmphasis(emphasis);
                            }
                            break;
                        }
                    case 43:
                        {
                            // Copies the whole child node into a stream and reads it with a
                            // separate XmlReader as paragraph properties. A ParagraphStyle owner
                            // supplies its format through GetParagraphFormat, and a Paragraph
                            // owner supplies its own Format. For any other owner, the copied
                            // stream is not read.
                            Stream stream = CopyNodeToStream(reader);
                            XmlReader paragraphReader = XmlReaderFactory.Create(stream);
                            if (format.OwnerBase is ParagraphStyle)
                            {
                                ParagraphFormat paragraphFormat = GetParagraphFormat(format.OwnerBase as Style);
                                ReadParagraph(paragraphReader, paragraphFormat);
                            }
                            else if (format.OwnerBase is Paragraph)
                            {
                                ReadParagraph(paragraphReader, (format.OwnerBase as Paragraph).Format);
                            }
                            // Set so the loop does not call Read again, because copying the node
                            // has already moved the reader on.
                            consumed = true;
                            break;
                        }
                    default:
                        // Unknown elements, other than empty names and one excluded name, are kept
                        // intact as streams in XmlProps2010. The excluded ones are simply stepped
                        // over by the Read below.
                        if (reader.LocalName != string.Empty && reader.LocalName != ColumnCollection.GetString("", stringKey))
                        {
                            format.XmlProps2010.Add(CopyNodeToStream(reader));
                            consumed = true;
                        }
                        break;
                }

                // Handlers that do not set consumed leave the reader on the child, so one Read is
                // needed to make progress.
                if (!consumed)
                {
                    reader.Read();
                }
            }
            else
            {
                // Text, whitespace and other non-element nodes are stepped over without
                // inspection.
                reader.Read();
            }
            SkipToElement(reader);
        }
        // Runs after every child has been read, so it sees the final values of all flags and fonts
        // set above.
        ApplyFontStyle(format);
    }

    /// <summary>
    /// Returns Emphasis.None for null, and for any string that matches none of the comparisons.
    /// </summary>
    private Emphasis ParseEmphasis(string value)
    {
        // Every comparison below gets its string from ColumnCollection.GetString with this key.
        int stringKey = 8;
        if (value == null)
        {
            return Emphasis.None;
        }
        if (value == ColumnCollection.GetString("", stringKey))
        {
            return Emphasis.CircleAbove;
        }
        if (value == ColumnCollection.GetString("", stringKey))
        {
            return Emphasis.CommaAbove;
        }
        if (value == ColumnCollection.GetString("", stringKey))
        {
            return Emphasis.Dot;
        }
        // Two different strings both map to DotBelow, so either spelling yields the same value.
        if (value == ColumnCollection.GetString("", stringKey) || value == ColumnCollection.GetString("", stringKey))
        {
            return Emphasis.DotBelow;
        }
        return Emphasis.None;
    }
}
