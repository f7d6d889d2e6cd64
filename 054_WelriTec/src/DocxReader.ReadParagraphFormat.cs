/*
 * Reads paragraph-level properties from an Office Open XML reader into a ParagraphFormat, plus the
 * locale and highlight attributes that feed character formats and locale settings.
 * ReadParagraphFormat walks the child elements of a paragraph-properties element with a single
 * forward-only XmlReader and sends each known child to a setter or to a helper on the same partial
 * class, all of which share that reader's position. Unknown children are kept as raw copies in
 * XmlProps2010. A section-properties child also changes the document itself: it finishes the last
 * section and starts a new one.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
    #region Paragraph

    /// <summary>
    /// Reads up to three locale attributes and copies each onto the matching CharacterFormat locale
    /// field. An attribute that is missing, empty or maps to LocaleIDs.x_none leaves its field as
    /// it was, so earlier or inherited values survive.
    /// </summary>
    private void ReadCharacterLocale(XmlReader reader, CharacterFormat charFormat)
    {
        string value = reader.GetAttribute(BookmarkStart.b("", 3), this.namespaceUris[BookmarkStart.b("", 3)]);
        if (!string.IsNullOrEmpty(value))
        {
            LocaleIDs asciiId = EnumStringMaps.LocaleIdFromName(value);
            if (asciiId != LocaleIDs.x_none)
            {
                charFormat.LocaleIdASCII = (short)asciiId;
            }
        }
        // The same lookup is repeated for the far-east slot; a result of x_none is skipped rather
        // than stored.
        value = reader.GetAttribute(BookmarkStart.b("", 3), this.namespaceUris[BookmarkStart.b("", 3)]);
        if (!string.IsNullOrEmpty(value))
        {
            LocaleIDs farEastId = EnumStringMaps.LocaleIdFromName(value);
            if (farEastId != LocaleIDs.x_none)
            {
                charFormat.LocaleIdFarEast = (short)farEastId;
            }
        }
        // The third slot feeds LocaleIdBi; each slot is converted independently, so one bad value
        // does not block the others.
        string bidiValue = reader.GetAttribute(BookmarkStart.b("", 3), this.namespaceUris[BookmarkStart.b("", 3)]);
        if (!string.IsNullOrEmpty(bidiValue))
        {
            LocaleIDs bidiId = EnumStringMaps.LocaleIdFromName(bidiValue);
            if (bidiId != LocaleIDs.x_none)
            {
                charFormat.LocaleIdBi = (short)bidiId;
            }
        }
    }

    /// <summary>
    /// Works like ReadCharacterLocale, but the three converted ids go to the fallback, alternate
    /// and default locale of a LocaleIds settings object instead of a character format.
    /// </summary>
    private void ReadLocaleSettings(XmlReader reader, LocaleIds settings)
    {
        string value = reader.GetAttribute(BookmarkStart.b("", 8), this.namespaceUris[BookmarkStart.b("", 8)]);
        if (!string.IsNullOrEmpty(value))
        {
            LocaleIDs asciiId = EnumStringMaps.LocaleIdFromName(value);
            if (asciiId != LocaleIDs.x_none)
            {
                settings.SetFallbackLocale((short)asciiId);
            }
        }
        value = reader.GetAttribute(BookmarkStart.b("", 8), this.namespaceUris[BookmarkStart.b("", 8)]);
        if (!string.IsNullOrEmpty(value))
        {
            LocaleIDs farEastId = EnumStringMaps.LocaleIdFromName(value);
            if (farEastId != LocaleIDs.x_none)
            {
                settings.SetAlternateLocale((short)farEastId);
            }
        }
        string bidiValue = reader.GetAttribute(BookmarkStart.b("", 8), this.namespaceUris[BookmarkStart.b("", 8)]);
        if (!string.IsNullOrEmpty(bidiValue))
        {
            LocaleIDs bidiId = EnumStringMaps.LocaleIdFromName(bidiValue);
            if (bidiId != LocaleIDs.x_none)
            {
                settings.SetDefaultLocale((short)bidiId);
            }
        }
    }

    /// <summary>
    /// A missing attribute leaves HighlightColor untouched. The comparison lowercases the value
    /// first, so the match is case-insensitive. A matching value maps to Color.Gold, and any other
    /// value is handed to ParseColor.
    /// </summary>
    private void ReadHighlightColor(XmlReader reader, CharacterFormat charFormat)
    {
        string value = reader.GetAttribute(BookmarkStart.b("", 19), this.namespaceUris[BookmarkStart.b("", 19)]);
        if (value == null)
        {
            return;
        }
        if (value.ToLower() == BookmarkStart.b("", 19))
        {
            charFormat.HighlightColor = Color.Gold;
        }
        else
        {
            charFormat.HighlightColor = ParseColor(value);
        }
    }

    /// <summary>
    /// Expects the reader to sit on the start of a properties element and leaves it on that
    /// element's closing node or at EOF. An empty element returns at once with the reader unmoved.
    /// </summary>
    private void ReadParagraphFormat(XmlReader reader, ParagraphFormat paraFormat)
    {
        if (reader.LocalName != "pPr" && reader.LocalName != BookmarkStart.b("", 16))
        {
            throw new XmlException(BookmarkStart.b("", 16));
        }
        if (paraFormat == null)
        {
            throw new ArgumentException(BookmarkStart.b("", 16));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The starting local name is kept so the loop can stop when a node with the same name,
        // normally the end tag, comes up again.
        string elementName = reader.LocalName;
        bool skipRead = false;
        reader.Read();
        SkipWhitespace(reader);
        // A nested properties element as the first child is read recursively into the same
        // ParagraphFormat before the siblings that follow it.
        if (reader.LocalName == BookmarkStart.b("", 16) && reader.NodeType == XmlNodeType.Element)
        {
            ReadParagraphFormat(reader, paraFormat);
            reader.Read();
            SkipWhitespace(reader);
        }
        // The loop stops on any node whose local name equals elementName, not only on an end tag,
        // and also stops at EOF so truncated input cannot loop forever.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            // skipRead is reset on each pass; only the default branch sets it, and only after
            // CopyNodeToStream has taken the node.
            skipRead = false;
            XmlNodeType nodeType = reader.NodeType;
            if ((nodeType == System.Xml.XmlNodeType.Element))
            {
                switch (reader.LocalName)
                {
                    case "pStyle":
                        {
                            // Surrounding blanks are trimmed first, so " Heading1 " is looked up
                            // as "Heading1". A value not found in StyleNameIds, or not resolving
                            // to a paragraph style, is ignored.
                            string value = reader.GetAttribute("val", this.namespaceUris["val"]);
                            if (string.IsNullOrEmpty(value))
                            {
                                break;
                            }
                            value = value.Trim();
                            if (!StyleNameIds.ContainsKey(value))
                            {
                                break;
                            }
                            IParagraphStyle pstyle = this.document.Styles.FindStyle(StyleNameIds[value], value, WelriTec.Documents.StyleType.ParagraphStyle) as IParagraphStyle;
                            if (pstyle == null)
                            {
                                break;
                            }
                            // A paragraph whose format has no changes yet gets the style attached
                            // directly. Otherwise the style's paragraph format is applied as a
                            // base, so properties already set on this format are not replaced by
                            // the style.
                            Paragraph ownerParagraph = paraFormat.OwnerBase as Paragraph;
                            if (ownerParagraph != null && !ownerParagraph.Format.IsChangedFormat)
                            {
                                ownerParagraph.SetStyle(pstyle);
                            }
                            else
                            {
                                paraFormat.ApplyBase(pstyle.ParagraphFormat);
                            }
                            // Attribute 1000 records the style's Istd in both branches, so the
                            // format keeps track of which style it came from.
                            paraFormat.SetAttr(1000, (pstyle as Style).Istd);
                            break;
                        }
                    case "keepNext":
                        paraFormat.KeepFollow = ReadToggleValue(reader);
                        break;
                    case "keepLines":
                        paraFormat.KeepLines = ReadToggleValue(reader);
                        break;
                    case "pageBreakBefore":
                        paraFormat.PageBreakBefore = ReadToggleValue(reader);
                        break;
                    case "framePr":
                        ReadParagraphProperties(reader, paraFormat);
                        break;
                    case "suppressOverlap":
                        paraFormat.FrameSuppressOverlap = ReadToggleValue(reader);
                        break;
                    case "ind":
                        ReadIndentation(reader, paraFormat);
                        break;
                    case "spacing":
                        ReadSpacing(reader, paraFormat);
                        break;
                    case "textAlignment":
                        ReadAlignment(reader, paraFormat);
                        break;
                    case "suppressLineNumbers":
                        paraFormat.SuppressLineNumbers = ReadToggleValue(reader);
                        break;
                    case "contextualSpacing":
                        // A bare contextualSpacing element with no val turns the option on. An
                        // explicit value is judged by IsKnownTableElement.
                        string contextValue = reader.GetAttribute("val", this.namespaceUris["val"]);
                        if (string.IsNullOrEmpty(contextValue))
                        {
                            paraFormat.IsContextualSpacing = true;
                        }
                        else
                        {
                            paraFormat.IsContextualSpacing = IsKnownTableElement(contextValue);
                        }
                        break;
                    case "jc":
                        string jc = reader.GetAttribute("val", this.namespaceUris["val"]);
                        paraFormat.TextAlignment = ParseTextAlignment(jc);
                        break;
                    case "kinsoku":
                        paraFormat.TopLinePunctuation = ReadToggleValue(reader);
                        break;
                    case "autoSpaceDE":
                        paraFormat.AutoSpaceDE = ReadToggleValue(reader);
                        break;
                    case "autoSpaceDN":
                        paraFormat.AutoSpaceDN = ReadToggleValue(reader);
                        break;
                    case "wordWrap":
                        paraFormat.WordWrap = ReadToggleValue(reader);
                        break;
                    case "overflowPunct":
                        paraFormat.OverflowPunc = ReadToggleValue(reader);
                        break;
                    case "snapToGrid":
                        paraFormat.SnapToGrid = ReadToggleValue(reader);
                        break;
                    case "bidi":
                        paraFormat.IsBidi = ReadToggleValue(reader);
                        break;
                    case "mirrorIndents":
                        paraFormat.MirrorIndents = ReadToggleValue(reader);
                        break;
                    case "suppressAutoHyphens":
                        paraFormat.SuppressAutoHyphens = ReadToggleValue(reader);
                        break;
                    case "widowControl":
                        paraFormat.IsWidowControl = ReadToggleValue(reader);
                        break;
                    case "adjustRightInd":
                        paraFormat.AdjustRightIndent = ReadToggleValue(reader);
                        break;
                    case "outlineLvl":
                        // The value is parsed with the invariant culture. For example, "3" becomes
                        // outline level 3, while "12" or "-1" fall outside 0..9 and become Body. A
                        // missing attribute leaves the level unchanged, and non-numeric text makes
                        // int.Parse throw.
                        string outlineValue = reader.GetAttribute("val", this.namespaceUris["val"]);
                        if (outlineValue != null)
                        {
                            int out_value = int.Parse(outlineValue, NumberStyles.Integer, CultureInfo.InvariantCulture);
                            if (out_value >= 0 && out_value <= 9)
                            {
                                paraFormat.OutlineLevel = (WelriTec.OutlineLevel)Enum.ToObject(typeof(WelriTec.OutlineLevel), out_value);
                            }
                            else
                            {
                                paraFormat.OutlineLevel = OutlineLevel.Body;
                            }
                        }
                        break;
                    case "pBdr":
                        // Borders inside a style definition go into the style's own Borders.
                        // Borders on anything else go through ReadBorders with the owner object.
                        if (paraFormat.OwnerBase is IStyle && !reader.IsEmptyElement)
                        {
                            ParagraphStyle paraStyle = paraFormat.OwnerBase as ParagraphStyle;
                            if (paraStyle == null)
                            {
                                // This returns from the whole method, not just the switch, so when
                                // the owner is a style but not a ParagraphStyle, the remaining
                                // children are left unread.
                                return;
                            }
                            Borders borders = paraStyle.ParagraphFormat.Borders;
                            if (borders != null)
                            {
                                ReadBorderSides(reader, borders);
                            }
                        }
                        else
                        {
                            ReadBorders(reader, paraFormat.OwnerBase as IDocumentObject);
                        }
                        break;
                    case "shd":
                        ReadShading(reader, paraFormat);
                        break;
                    case "tabs":
                        ReadTabs(reader, paraFormat);
                        break;
                    case "numPr":
                        ReadParagraphListFormat(reader, paraFormat);
                        break;
                    case "rPr":
                        // Run properties found inside paragraph properties describe the paragraph
                        // mark. They are read into BreakCharacterFormat only when the owner is a
                        // Paragraph; otherwise the element is passed over.
                        Paragraph breakParagraph = paraFormat.OwnerBase as Paragraph;
                        if (breakParagraph != null)
                        {
                            CharacterFormat breakCharacterFormat = breakParagraph.BreakCharacterFormat;
                            ReadCharacterFormat(reader, breakCharacterFormat);
                        }
                        break;
                    case "sectPr":
                        // Order matters: the section content is read into the current last section
                        // first, and only then is a new section added, so later paragraphs land in
                        // the new one.
                        this.ReadContent(reader, this.document.LastSection);
                        this.document.AddSection();
                        break;
                    case "divId":
                        // divId is parsed with the current culture, and an empty or missing value
                        // leaves DivId unchanged.
                        string divValue = reader.GetAttribute("val", this.namespaceUris["val"]);
                        if (!string.IsNullOrEmpty(divValue))
                        {
                            paraFormat.DivId = int.Parse(divValue);
                        }
                        break;
                    // Conditional table-style info is accepted and dropped without being stored.
                    case "cnfStyle":
                        break;
                    case "pPrChange":
                        ReadParagraphRevision(reader, paraFormat);
                        break;
                    default:
                        // Any other named child is saved whole in XmlProps2010, so it is not lost
                        // from the properties. An empty local name and a stray properties element
                        // are not saved.
                        if (reader.LocalName != string.Empty && reader.LocalName != "pPr")
                        {
                            paraFormat.XmlProps2010.Add(CopyNodeToStream(reader));
                            skipRead = true;
                        }
                        break;
                }
                // The reader moves on by one node unless the default branch already handed the
                // node to CopyNodeToStream.
                if (!skipRead)
                {
                    reader.Read();
                }
            }
            else
            {
                // Text, comment and end nodes between children are stepped over one at a time.
                reader.Read();
            }
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// All four helpers read attributes of the same frame element in turn, so the reader must still
    /// be on that element for each call. The helpers set layout, position, size and drop cap on the
    /// ParagraphFormat.
    /// </summary>
    private void ReadParagraphProperties(XmlReader reader, ParagraphFormat paraFormat)
    {
        ReadFrameLayout(reader, paraFormat);
        ReadFramePosition(reader, paraFormat);
        ReadFrameSize(reader, paraFormat);
        ReadDropCap(reader, paraFormat);
    }
    #endregion
}
