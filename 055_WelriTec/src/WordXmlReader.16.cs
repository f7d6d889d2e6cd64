/*
 * Part of the XML document reader that turns run and paragraph property elements into formatting
 * objects. The locale and highlight helpers read attributes of the current element and change a
 * CharacterFormat or LanguageSettings only when an attribute is present and recognized.
 * ReadParagraph walks the children of a paragraph property element with the forward-only
 * XmlReader. It maps each child's local name through a lazily built table to a number from 0 to
 * 32, then either calls a helper reader or sets a ParagraphFormat property directly. Children not
 * in the table are kept as raw XML in XmlProps2010. The caller must leave the reader on the
 * property element, and the loop moves it forward until it reaches a node with that element's
 * local name.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
#endregion

/// <summary>
/// Reads documents stored as XML.
/// </summary>
internal partial class WordXmlReader
    : IDisposable
{
    /// <summary>
    /// Reads the locale ids of a run.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="format">The character format.</param>
    private void ReadLocaleIds(XmlReader reader, CharacterFormat format)
    {
        // The two-argument XmlReader.GetAttribute takes a local name and a namespace URI, so the
        // attributeDefaults entry supplies the namespace. The call returns null when the attribute
        // is absent, and then the format is left unchanged.
        string locale = reader.GetAttribute(ColumnCollection.b("", 4), attributeDefaults[ColumnCollection.b("", 4)]);
        // Hyphens are turned into underscores so the text can match a LocaleIDs member name; for
        // example "ab-CD" becomes "ab_CD". Enum.IsDefined is case-sensitive and guards Enum.Parse,
        // which would otherwise throw on an unknown name.
        if (!string.IsNullOrEmpty(locale) && Enum.IsDefined(typeof(LocaleIDs), locale.Replace('-', '_')))
        {
            // The enum value is cast to short because the format stores locale ids as 16-bit
            // numbers.
            format.LocaleIdASCII = (short)(LocaleIDs)Enum.Parse(typeof(LocaleIDs), locale.Replace('-', '_'));
        }

        // The same lookup and conversion is repeated for the far-east slot. The variable is
        // reused, and each slot is set independently of the others.
        locale = reader.GetAttribute(ColumnCollection.b("", 4), attributeDefaults[ColumnCollection.b("", 4)]);
        if (!string.IsNullOrEmpty(locale) && Enum.IsDefined(typeof(LocaleIDs), locale.Replace('-', '_')))
        {
            format.LocaleIdFarEast = (short)(LocaleIDs)Enum.Parse(typeof(LocaleIDs), locale.Replace('-', '_'));
        }

        // This is the third slot, set with LocaleIdBi. An unmatched value leaves that slot as it
        // was.
        string bidiLocale = reader.GetAttribute(ColumnCollection.b("", 4), attributeDefaults[ColumnCollection.b("", 4)]);
        if (!string.IsNullOrEmpty(bidiLocale) && Enum.IsDefined(typeof(LocaleIDs), bidiLocale.Replace('-', '_')))
        {
            format.LocaleIdBi = (short)(LocaleIDs)Enum.Parse(typeof(LocaleIDs), bidiLocale.Replace('-', '_'));
        }
    }

    /// <summary>
    /// Reads the locale ids into the language settings.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="settings">The language settings.</param>
    private void ReadLocaleTarget(XmlReader reader, LanguageSettings settings)
    {
        // This mirrors ReadLocaleIds, but the result goes through LanguageSettings setters instead
        // of CharacterFormat properties.
        string locale = reader.GetAttribute(ColumnCollection.b("", 8), attributeDefaults[ColumnCollection.b("", 8)]);
        if (!string.IsNullOrEmpty(locale) && Enum.IsDefined(typeof(LocaleIDs), locale.Replace('-', '_')))
        {
            // A setter is called only when the text names a LocaleIDs member, so an empty, missing
            // or unknown value never reaches the settings.
            settings.SetAsciiLocale((short)(LocaleIDs)Enum.Parse(typeof(LocaleIDs), locale.Replace('-', '_')));
        }

        locale = reader.GetAttribute(ColumnCollection.b("", 8), attributeDefaults[ColumnCollection.b("", 8)]);
        if (!string.IsNullOrEmpty(locale) && Enum.IsDefined(typeof(LocaleIDs), locale.Replace('-', '_')))
        {
            settings.SetFarEastLocale((short)(LocaleIDs)Enum.Parse(typeof(LocaleIDs), locale.Replace('-', '_')));
        }

        string bidiLocale = reader.GetAttribute(ColumnCollection.b("", 8), attributeDefaults[ColumnCollection.b("", 8)]);
        if (!string.IsNullOrEmpty(bidiLocale) && Enum.IsDefined(typeof(LocaleIDs), bidiLocale.Replace('-', '_')))
        {
            settings.SetBidiLocale((short)(LocaleIDs)Enum.Parse(typeof(LocaleIDs), bidiLocale.Replace('-', '_')));
        }
    }

    /// <summary>
    /// Reads the highlight color of a run.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="format">The character format.</param>
    private void ReadHighlightColor(XmlReader reader, CharacterFormat format)
    {
        // A missing attribute gives null and the method returns at once. An empty string still
        // goes on to ParseColor2.
        string color = reader.GetAttribute(ColumnCollection.b("", 8), attributeDefaults[ColumnCollection.b("", 8)]);
        if (color == null)
        {
            return;
        }
        // ToLower uses the current culture. One fixed value is mapped straight to Color.Gold;
        // every other value is handed to ParseColor2.
        if (color.ToLower() == ColumnCollection.b("", 8))
        {
            format.HighlightColor = Color.Gold;
        }
        else
        {
            format.HighlightColor = ParseColor2(color);
        }
    }

    /// <summary>
    /// Reads the paragraph properties.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="format">The paragraph format.</param>
    private void ReadParagraph(XmlReader reader, ParagraphFormat format)
    {
        // The reader must already be on the property element; any other element name is rejected
        // with an XmlException before anything is read.
        if (reader.LocalName != ColumnCollection.b("", 9) && reader.LocalName != ColumnCollection.b("", 9))
        {
            throw new XmlException(ColumnCollection.b("", 9));
        }
        if (format == null)
        {
            throw new ArgumentException(ColumnCollection.b("", 9));
        }
        // A self-closing property element has no children, so the format is left as it is and the
        // reader stays on that element.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // The element's own name is saved before moving on, because the loop ends when the reader
        // returns to a node with this name, normally the end tag.
        string elementName = reader.LocalName;
        bool isRead = false;
        reader.Read();
        // SkipToElement follows every Read in this method, so each check sees the node it stops on
        // and not whitespace.
        SkipToElement(reader);

        // If the first child has the nesting name, it is read recursively into the same format.
        // The reader is then moved past that child before the main loop starts.
        if (reader.LocalName == ColumnCollection.b("", 9) && reader.NodeType == XmlNodeType.Element)
        {
            ReadParagraph(reader, format);
            reader.Read();
            SkipToElement(reader);
        }

        while (reader.LocalName != elementName && !reader.EOF)
        {
            // isRead is reset on each pass; only the raw-copy branch sets it to show that the
            // reader has already moved.
            isRead = false;
            // Text, comments and end tags of inner elements are stepped over without being
            // dispatched.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }

            string name = reader.LocalName;
            int propertyId = -1;
            bool known = false;
            if (name != null)
            {
                // The name-to-number table is built once and cached in LookupTables.
                // Dictionary.Add throws on a repeated key, so the 33 names must all be distinct.
                if (LookupTables.ParagraphPropertyIds == null)
                {
                    Dictionary<string, int> ids = new Dictionary<string, int>(33);
                    ids.Add(ColumnCollection.b("", 9), 0);
                    ids.Add(ColumnCollection.b("", 9), 1);
                    ids.Add(ColumnCollection.b("", 9), 2);
                    ids.Add(ColumnCollection.b("", 9), 3);
                    ids.Add(ColumnCollection.b("", 9), 4);
                    ids.Add(ColumnCollection.b("", 9), 5);
                    ids.Add(ColumnCollection.b("", 9), 6);
                    ids.Add(ColumnCollection.b("", 9), 7);
                    ids.Add(ColumnCollection.b("", 9), 8);
                    ids.Add(ColumnCollection.b("", 9), 9);
                    ids.Add(ColumnCollection.b("", 9), 10);
                    ids.Add(ColumnCollection.b("", 9), 11);
                    ids.Add(ColumnCollection.b("", 9), 12);
                    ids.Add(ColumnCollection.b("", 9), 13);
                    ids.Add(ColumnCollection.b("", 9), 14);
                    ids.Add(ColumnCollection.b("", 9), 15);
                    ids.Add(ColumnCollection.b("", 9), 16);
                    ids.Add(ColumnCollection.b("", 9), 17);
                    ids.Add(ColumnCollection.b("", 9), 18);
                    ids.Add(ColumnCollection.b("", 9), 19);
                    ids.Add(ColumnCollection.b("", 9), 20);
                    ids.Add(ColumnCollection.b("", 9), 21);
                    ids.Add(ColumnCollection.b("", 9), 22);
                    ids.Add(ColumnCollection.b("", 9), 23);
                    ids.Add(ColumnCollection.b("", 9), 24);
                    ids.Add(ColumnCollection.b("", 9), 25);
                    ids.Add(ColumnCollection.b("", 9), 26);
                    ids.Add(ColumnCollection.b("", 9), 27);
                    ids.Add(ColumnCollection.b("", 9), 28);
                    ids.Add(ColumnCollection.b("", 9), 29);
                    ids.Add(ColumnCollection.b("", 9), 30);
                    ids.Add(ColumnCollection.b("", 9), 31);
                    ids.Add(ColumnCollection.b("", 9), 32);
                    LookupTables.ParagraphPropertyIds = ids;
                }
                // A name counts as known only if it is in the table and its number lies from 0 to
                // 32, the range the switch below handles.
                known = LookupTables.ParagraphPropertyIds.TryGetValue(name, out propertyId)
                    && propertyId >= 0 && propertyId <= 32;
            }

            if (known)
            {
                switch (propertyId)
                {
                    case 0:
                        // The section properties fill the last existing section, and a fresh
                        // section is appended right after, so each section element completes one
                        // section and opens the next.
                        ReadSectionElement(reader, document.LastSection);
                        document.AddSection();
                        break;
                    case 1:
                        {
                            // The style name is trimmed and must appear in StyleNameIds().
                            // FindOrCreate then returns the existing style or creates one with
                            // that id and name.
                            string styleName = reader.GetAttribute(ColumnCollection.b("", 9), attributeDefaults[ColumnCollection.b("", 9)]);
                            if (!string.IsNullOrEmpty(styleName))
                            {
                                styleName = styleName.Trim();
                                if (StyleNameIds().ContainsKey(styleName))
                                {
                                    IParagraphStyle style = document.Styles.FindOrCreate(StyleNameIds()[styleName], styleName, StyleType.ParagraphStyle) as IParagraphStyle;
                                    if (style != null)
                                    {
                                        // A paragraph owner gets the style through
                                        // ApplyParagraphStyle. Any other owner only takes the
                                        // style's paragraph format as its base.
                                        if (format.OwnerBase is Paragraph)
                                        {
                                            (format.OwnerBase as Paragraph).ApplyParagraphStyle(style);
                                        }
                                        else
                                        {
                                            format.ApplyBase(style.ParagraphFormat);
                                        }
                                        // The style's document id is stored under attribute key
                                        // 1000 in either case, but only when the cast to
                                        // IParagraphStyle succeeded.
                                        format.SetAttr(1000, (style as Style).StyleDocId);
                                    }
                                }
                            }
                        }
                        break;
                    case 2:
                        ReadParagraphFlags(reader, format);
                        break;
                    case 3:
                        if (format.OwnerBase is Paragraph)
                        {
                            // Run properties found here go into the paragraph's break character
                            // format. If the owner is not a Paragraph, the element is skipped.
                            CharacterFormat breakFormat = (format.OwnerBase as Paragraph).BreakCharacterFormat;
                            ReadRunProperties(reader, breakFormat);
                        }
                        break;
                    case 4:
                        ReadTabs(reader, format);
                        break;
                    case 5:
                        format.PageBreakBefore = ReadFlagElement(reader);
                        break;
                    case 6:
                        format.KeepLines = ReadFlagElement(reader);
                        break;
                    case 7:
                        format.OverflowPunc = ReadFlagElement(reader);
                        break;
                    case 8:
                        {
                            string level = reader.GetAttribute(ColumnCollection.b("", 9), attributeDefaults[ColumnCollection.b("", 9)]);
                            if (level != null)
                            {
                                // int.Parse with the invariant culture throws FormatException on
                                // text that is not an integer. Values from 0 to 9 are cast to
                                // OutlineLevel and anything else becomes Body; for example "3"
                                // gives level 3, while "12" or "-1" gives Body.
                                int outline = int.Parse(level, NumberStyles.Integer, CultureInfo.InvariantCulture);
                                format.OutlineLevel = outline >= 0 && outline <= 9 ? (OutlineLevel)outline : OutlineLevel.Body;
                            }
                        }
                        break;
                    case 9:
                        format.KeepFollow = ReadFlagElement(reader);
                        break;
                    case 10:
                        ReadAlignment(reader, format);
                        break;
                    case 11:
                        ReadIndentation(reader, format);
                        break;
                    case 12:
                        {
                            string divId = reader.GetAttribute(ColumnCollection.b("", 9), attributeDefaults[ColumnCollection.b("", 9)]);
                            if (!string.IsNullOrEmpty(divId))
                            {
                                // This int.Parse passes no culture, so the current culture
                                // applies, and text that is not an integer throws.
                                format.DivId = int.Parse(divId);
                            }
                        }
                        break;
                    case 13:
                        ReadSpacing(reader, format);
                        break;
                    case 14:
                        ReadShading(reader, format);
                        break;
                    case 15:
                        format.IsBidi = ReadFlagElement(reader);
                        break;
                    case 16:
                        format.IsWidowControl = ReadFlagElement(reader);
                        break;
                    case 17:
                        format.AutoSpaceDE = ReadFlagElement(reader);
                        break;
                    case 18:
                        format.AutoSpaceDN = ReadFlagElement(reader);
                        break;
                    case 19:
                        format.AdjustRightIndent = ReadFlagElement(reader);
                        break;
                    case 20:
                        format.SnapToGrid = ReadFlagElement(reader);
                        break;
                    case 21:
                        {
                            string alignment = reader.GetAttribute(ColumnCollection.b("", 9), attributeDefaults[ColumnCollection.b("", 9)]);
                            format.TextAlignment = ParseTextAlignment(alignment);
                        }
                        break;
                    case 22:
                        // Style owners with child elements go to ReadBorderSides on the style's
                        // paragraph borders. Paragraphs and self-closing elements go to
                        // ReadBorders instead.
                        if (format.OwnerBase is IStyle && !reader.IsEmptyElement)
                        {
                            ParagraphStyle paragraphStyle = format.OwnerBase as ParagraphStyle;
                            if (paragraphStyle == null)
                            {
                                // This returns from ReadParagraph itself, not just from the case,
                                // so none of the remaining children are read by this call and the
                                // reader stays where it is.
                                return;
                            }
                            Borders borders = paragraphStyle.ParagraphFormat.Borders;
                            if (borders != null)
                            {
                                ReadBorderSides(reader, borders);
                            }
                        }
                        else
                        {
                            ReadBorders(reader, format.OwnerBase as IDocumentObject);
                        }
                        break;
                    case 23:
                        ReadParagraphListFormat(reader, format);
                        break;
                    case 24:
                        {
                            string contextualSpacing = reader.GetAttribute(ColumnCollection.b("", 9), attributeDefaults[ColumnCollection.b("", 9)]);
                            // A missing or empty attribute means the flag is on. Otherwise
                            // IsKnownAttribute decides whether the text turns it on.
                            if (string.IsNullOrEmpty(contextualSpacing))
                            {
                                format.IsContextualSpacing = true;
                            }
                            else
                            {
                                format.IsContextualSpacing = IsKnownAttribute(contextualSpacing);
                            }
                        }
                        break;
                    case 25:
                        ReadParagraphRevision(reader, format);
                        break;
                    // This element is recognized but ignored; the common Read below steps past it.
                    case 26:
                        break;
                    case 27:
                        format.MirrorIndents = ReadFlagElement(reader);
                        break;
                    case 28:
                        format.SuppressAutoHyphens = ReadFlagElement(reader);
                        break;
                    case 29:
                        format.WordWrap = ReadFlagElement(reader);
                        break;
                    case 30:
                        format.TopLinePunctuation = ReadFlagElement(reader);
                        break;
                    case 31:
                        format.SuppressLineNumbers = ReadFlagElement(reader);
                        break;
                    case 32:
                        format.FrameSuppressOverlap = ReadFlagElement(reader);
                        break;
                }
            }
            else if (reader.LocalName != string.Empty && reader.LocalName != ColumnCollection.b("", 9))
            {
                format.XmlProps2010.Add(CopyNodeToStream(reader));
                // The copy call is expected to move the reader itself, so isRead stops the extra
                // Read below from skipping the next sibling.
                isRead = true;
            }

            // Every other branch leaves the reader on or inside the element it handled, so one
            // Read is needed to move on before the next check.
            if (!isRead)
            {
                reader.Read();
            }
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Reads the frame and drop cap settings of a paragraph.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="format">The paragraph format.</param>
    private void ReadParagraphFlags(XmlReader reader, ParagraphFormat format)
    {
        // All four parsers read from the same reader in this order: wrap and offsets, position,
        // size, then drop cap. None of them advances the reader here; ReadParagraph does that
        // after this call.
        ParseFrameWrapAndOffsets(reader, format);
        ParseFramePosition(reader, format);
        ParseFrameSize(reader, format);
        ParseDropCap(reader, format);
    }
}
