/*
 * Reads Office Open XML-style paragraph and run property elements from an XmlReader into the
 * library's formatting objects. ReadParagraphProperties walks the children of a pPr or pPrChange
 * element. It sends each child through a lazily built name-to-index table to readers such as
 * ReadTabs, ReadIndents, ReadSpacing and ReadParagraphExtras. Children it does not handle are kept
 * as captured nodes in XmlProps2010. The language and highlight readers take the w:val attribute
 * and convert it with LocaleIdParser.jwk or ParseColor. Every reader resolves w:val's namespace
 * through the shared attributeNames map, and the paragraph reader also uses the document field for
 * styles and sections.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class sprἭ : IDisposable
{
    #region methods
    /// <summary>
    /// Fills the three locale slots of a character format from the current element. Each slot is
    /// parsed with LocaleIdParser.jwk and set only when the result is not x_none, so a missing,
    /// empty or unrecognised value leaves the earlier setting in place. All three reads take the
    /// same w:val attribute, so one value lands in ASCII, FarEast and Bidi alike.
    /// </summary>
    private void ReadLanguage(XmlReader reader, WelriTec.Formatting.CharacterFormat format)
    {
        string text = reader.GetAttribute("w:val", attributeNames["w:val"]);
        if (!string.IsNullOrEmpty(text))
        {
            LocaleIDs ascii = LocaleIdParser.jwk(text);
            if (ascii != LocaleIDs.x_none)
            {
                // The cast to short matches the type of the LocaleId properties; the enum value is
                // stored as is.
                format.LocaleIdASCII = (short)ascii;
            }
        }
        text = reader.GetAttribute("w:val", attributeNames["w:val"]);
        if (!string.IsNullOrEmpty(text))
        {
            LocaleIDs farEast = LocaleIdParser.jwk(text);
            if (farEast != LocaleIDs.x_none)
            {
                format.LocaleIdFarEast = (short)farEast;
            }
        }
        string text2 = reader.GetAttribute("w:val", attributeNames["w:val"]);
        if (!string.IsNullOrEmpty(text2))
        {
            LocaleIDs bidi = LocaleIdParser.jwk(text2);
            if (bidi != LocaleIDs.x_none)
            {
                format.LocaleIdBi = (short)bidi;
            }
        }
    }

    /// <summary>
    /// Same parsing as the CharacterFormat overload, but the ids go into a ShortTriple through ᜁ, ᜂ
    /// and ᜀ, in that order. A slot whose parsed id is x_none is not touched.
    /// </summary>
    private void ReadLanguage(XmlReader reader, ShortTriple languages)
    {
        string text = reader.GetAttribute("w:val", attributeNames["w:val"]);
        if (!string.IsNullOrEmpty(text))
        {
            LocaleIDs ascii = LocaleIdParser.jwk(text);
            if (ascii != LocaleIDs.x_none)
            {
                languages.ᜁ((short)ascii);
            }
        }
        text = reader.GetAttribute("w:val", attributeNames["w:val"]);
        if (!string.IsNullOrEmpty(text))
        {
            LocaleIDs farEast = LocaleIdParser.jwk(text);
            if (farEast != LocaleIDs.x_none)
            {
                languages.ᜂ((short)farEast);
            }
        }
        string text2 = reader.GetAttribute("w:val", attributeNames["w:val"]);
        if (!string.IsNullOrEmpty(text2))
        {
            LocaleIDs bidi = LocaleIdParser.jwk(text2);
            if (bidi != LocaleIDs.x_none)
            {
                languages.ᜀ((short)bidi);
            }
        }
    }

    /// <summary>
    /// Sets the highlight colour from w:val. A missing attribute returns without changing the
    /// format. The text "none", in any letter case, sets Color.Gold. Any other text is handed to
    /// ParseColor.
    /// </summary>
    private void ReadHighlight(XmlReader reader, WelriTec.Formatting.CharacterFormat format)
    {
        string text = reader.GetAttribute("w:val", attributeNames["w:val"]);
        if (text == null)
        {
            return;
        }
        // ToLower makes the comparison case-insensitive, so "None" and "NONE" take this branch as
        // well.
        if (text.ToLower() == "none")
        {
            format.HighlightColor = Color.Gold;
            return;
        }
        format.HighlightColor = ParseColor(text);
    }

    /// <summary>
    /// Reads the children of a pPr or pPrChange element into format, and stops on the first later
    /// node whose local name equals the opening element's, or at end of input. It throws
    /// XmlException when positioned on any other element and ArgumentException when format is null.
    /// An empty element returns at once, with the reader still on it.
    /// </summary>
    private void ReadParagraphProperties(XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        if (reader.LocalName != "pPr" && reader.LocalName != "pPrChange")
        {
            throw new XmlException("Unexpected element");
        }
        if (format == null)
        {
            throw new ArgumentException("format");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The opening name is saved because the loop below compares against it to find the
        // matching end node once the reader has moved on.
        string elementName = reader.LocalName;
        bool captured = false;
        reader.Read();
        SkipWhitespace(reader);
        // A pPr directly inside, as under pPrChange, is read recursively into the same format
        // before the sibling loop starts.
        if (reader.LocalName == "pPr" && reader.NodeType == XmlNodeType.Element)
        {
            ReadParagraphProperties(reader, format);
            reader.Read();
            SkipWhitespace(reader);
        }
        while (reader.LocalName != elementName && !reader.EOF)
        {
            // Reset on each pass, so that only a capture made in this pass stops the reader from
            // advancing.
            captured = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                string localName = reader.LocalName;
                bool handled = false;
                int key;
                if (localName != null)
                {
                    // The lookup table lives in a static field and is built on the first call
                    // only; later calls, from any instance, reuse it.
                    if (ElementIndexTable.ឞ == null)
                    {
                        var dictionary = new Dictionary<string, int>(33);
                        dictionary.Add("w:val", 0);
                        dictionary.Add("w:type", 1);
                        dictionary.Add("w:verticalSpacing", 2);
                        dictionary.Add("w:horizontalSpacing", 3);
                        dictionary.Add("w:space", 4);
                        dictionary.Add("w:numId", 5);
                        dictionary.Add("w:pStyle", 6);
                        dictionary.Add("w:outlineLvl", 7);
                        dictionary.Add("w:basedOn", 8);
                        dictionary.Add("w:numPr", 9);
                        dictionary.Add("w:szRU", 10);
                        dictionary.Add("w:ind", 11);
                        dictionary.Add("w:rPr", 12);
                        dictionary.Add("w:textDirection", 13);
                        dictionary.Add("w:trHeight", 14);
                        dictionary.Add("w:hRule", 15);
                        dictionary.Add("w:noWrap", 16);
                        dictionary.Add("w:vAnchor", 17);
                        dictionary.Add("w:hAnchor", 18);
                        dictionary.Add("w:x", 19);
                        dictionary.Add("w:y", 20);
                        dictionary.Add("w:yAlign", 21);
                        dictionary.Add("w:xAlign", 22);
                        dictionary.Add("w:spacing", 23);
                        dictionary.Add("w:tabs", 24);
                        dictionary.Add("w:pBdr", 25);
                        dictionary.Add("w:tmpl", 26);
                        dictionary.Add("w:tc", 27);
                        dictionary.Add("w:t", 28);
                        dictionary.Add("w:del", 29);
                        dictionary.Add("w:sectPr", 30);
                        dictionary.Add("w:tblPr", 31);
                        dictionary.Add("w:shd", 32);
                        ElementIndexTable.ឞ = dictionary;
                    }
                    // A name found in the table picks a case below; a name not found leaves
                    // handled false, so the element is captured further down.
                    if (ElementIndexTable.ឞ.TryGetValue(localName, out key))
                    {
                        handled = true;
                        switch (key)
                        {
                            // Reads a section element into the document's last section and then
                            // appends a new section.
                            case 0:
                                ReadSectionElement(reader, (IDocumentObject)document.LastSection);
                                document.AddSection();
                                break;
                            case 1:
                                // The style id is trimmed and must exist in GetStyleIdMap. The
                                // style fetched through Styles.ᜀ is applied via paragraph.ᜀ when
                                // the owner is a Paragraph whose format is not a changed format.
                                // Otherwise its ParagraphFormat becomes the base of format. In
                                // both cases attribute 1000 records the style's StyleDocId.
                                string parentStyleId = reader.GetAttribute("w:val", attributeNames["w:val"]);
                                if (!string.IsNullOrEmpty(parentStyleId))
                                {
                                    parentStyleId = parentStyleId.Trim();
                                    if (GetStyleIdMap().ContainsKey(parentStyleId))
                                    {
                                        IParagraphStyle paragraphStyle = document.Styles.ᜀ(GetStyleIdMap()[parentStyleId], parentStyleId, StyleType.ParagraphStyle) as IParagraphStyle;
                                        if (paragraphStyle != null)
                                        {
                                            Paragraph paragraph = format.OwnerBase as Paragraph;
                                            if (paragraph != null && !paragraph.Format.IsChangedFormat)
                                            {
                                                paragraph.ᜀ(paragraphStyle);
                                            }
                                            else
                                            {
                                                format.ApplyBase(paragraphStyle.ParagraphFormat);
                                            }
                                            format.SetAttr(1000, (paragraphStyle as Style).StyleDocId);
                                        }
                                    }
                                }
                                break;
                            case 2:
                                ReadParagraphExtras(reader, format);
                                break;
                            case 3:
                                // Only a Paragraph owner has a break character format to fill; for
                                // any other owner, such as a style, the element is skipped.
                                Paragraph ownerParagraph = format.OwnerBase as Paragraph;
                                if (ownerParagraph != null)
                                {
                                    WelriTec.Formatting.CharacterFormat breakCharacterFormat = ownerParagraph.BreakCharacterFormat;
                                    ReadRunProperties(reader, breakCharacterFormat);
                                }
                                break;
                            case 4:
                                ReadTabs(reader, format);
                                break;
                            case 5:
                                format.PageBreakBefore = ReadBoolValue(reader);
                                break;
                            case 6:
                                format.KeepLines = ReadBoolValue(reader);
                                break;
                            case 7:
                                format.OverflowPunc = ReadBoolValue(reader);
                                break;
                            case 8:
                                string levelText = reader.GetAttribute("w:val", attributeNames["w:val"]);
                                if (levelText != null)
                                {
                                    // int.Parse throws on non-numeric text. Values 0 to 9 map
                                    // straight onto OutlineLevel, while anything outside that
                                    // range becomes Body: "3" gives level 3, and "12" or "-1"
                                    // gives Body.
                                    int level = int.Parse(levelText, NumberStyles.Integer, CultureInfo.InvariantCulture);
                                    format.OutlineLevel = (level < 0 || level > 9) ? OutlineLevel.Body : (OutlineLevel)level;
                                }
                                break;
                            case 9:
                                format.KeepFollow = ReadBoolValue(reader);
                                break;
                            case 10:
                                ReadAlignment(reader, format);
                                break;
                            case 11:
                                ReadIndents(reader, format);
                                break;
                            case 12:
                                string divId = reader.GetAttribute("w:val", attributeNames["w:val"]);
                                if (!string.IsNullOrEmpty(divId))
                                {
                                    // Parsed with int.Parse using the current culture, so
                                    // non-numeric text throws here.
                                    format.DivId = int.Parse(divId);
                                }
                                break;
                            case 13:
                                ReadSpacing(reader, format);
                                break;
                            case 14:
                                ReadShading(reader, format);
                                break;
                            case 15:
                                format.IsBidi = ReadBoolValue(reader);
                                break;
                            case 16:
                                format.IsWidowControl = ReadBoolValue(reader);
                                break;
                            case 17:
                                format.AutoSpaceDE = ReadBoolValue(reader);
                                break;
                            case 18:
                                format.AutoSpaceDN = ReadBoolValue(reader);
                                break;
                            case 19:
                                format.AdjustRightIndent = ReadBoolValue(reader);
                                break;
                            case 20:
                                format.SnapToGrid = ReadBoolValue(reader);
                                break;
                            case 21:
                                string text2 = reader.GetAttribute("w:val", attributeNames["w:val"]);
                                format.TextAlignment = ParseTextAlignment(text2);
                                break;
                            case 22:
                                // A non-empty element on a ParagraphStyle owner fills that style's
                                // Borders directly. Note that an IStyle owner that is not a
                                // ParagraphStyle returns from the whole method, ending the read of
                                // the remaining children. Every other owner goes through
                                // ReadObjectBorders.
                                if (format.OwnerBase is IStyle && !reader.IsEmptyElement)
                                {
                                    ParagraphStyle paragraphStyle2 = format.OwnerBase as ParagraphStyle;
                                    if (paragraphStyle2 == null)
                                    {
                                        return;
                                    }
                                    Borders borders = paragraphStyle2.ParagraphFormat.Borders;
                                    if (borders != null)
                                    {
                                        ReadBorderElements(reader, borders);
                                    }
                                }
                                else
                                {
                                    ReadObjectBorders(reader, format.OwnerBase as IDocumentObject);
                                }
                                break;
                            case 23:
                                ReadParagraphFormat(reader, format);
                                break;
                            case 24:
                                // An element with no value or an empty value counts as true; any
                                // other value is decided by IsKnownTableAttribute.
                                string text4 = reader.GetAttribute("w:val", attributeNames["w:val"]);
                                if (string.IsNullOrEmpty(text4))
                                {
                                    format.IsContextualSpacing = true;
                                }
                                else
                                {
                                    format.IsContextualSpacing = IsKnownTableAttribute(text4);
                                }
                                break;
                            case 25:
                                ReadParagraphRevision(reader, format);
                                break;
                            // Accepted and marked handled but left unread, so the element is
                            // neither applied nor captured; the reader simply advances past it.
                            case 26:
                                break;
                            case 27:
                                format.MirrorIndents = ReadBoolValue(reader);
                                break;
                            case 28:
                                format.SuppressAutoHyphens = ReadBoolValue(reader);
                                break;
                            case 29:
                                format.WordWrap = ReadBoolValue(reader);
                                break;
                            case 30:
                                format.TopLinePunctuation = ReadBoolValue(reader);
                                break;
                            case 31:
                                format.SuppressLineNumbers = ReadBoolValue(reader);
                                break;
                            case 32:
                                format.FrameSuppressOverlap = ReadBoolValue(reader);
                                break;
                            // Unreachable with the current table, whose indexes all have cases,
                            // but it sends any future unmatched index to the capture path below.
                            default:
                                handled = false;
                                break;
                        }
                    }
                }
                // Unhandled elements, other than nameless nodes and rPr, are stored as raw streams
                // in XmlProps2010 so they are kept rather than lost. rPr is excluded because it is
                // read through case 3 or simply stepped over.
                if (!handled && reader.LocalName != string.Empty && reader.LocalName != "rPr")
                {
                    format.XmlProps2010.Add((Stream)CaptureNode(reader));
                    captured = true;
                }
                // After CaptureNode the reader is not moved again here; the loop carries on from
                // wherever CaptureNode left it.
                if (!captured)
                {
                    reader.Read();
                }
            }
            // Skipping whitespace before the loop test makes the name comparison see the next real
            // node rather than formatting text.
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Applies four extra-property readers to the same element, in a fixed order, each with the
    /// same reader and format. Any reader position they leave is what the caller's loop continues
    /// from.
    /// </summary>
    private void ReadParagraphExtras(XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        ReadExtraGroup1(reader, format);
        ReadExtraGroup2(reader, format);
        ReadExtraGroup3(reader, format);
        ReadExtraGroup4(reader, format);
    }
    #endregion methods
}
