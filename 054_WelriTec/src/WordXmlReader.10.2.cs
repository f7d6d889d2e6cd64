/*
 * Parses a run-properties XML element into a CharacterFormat, and maps emphasis-mark strings to
 * Emphasis values. ReadRunProperties checks the element and the target format, then walks each
 * child element in turn. It looks up the child's local name in a name-to-index table that is built
 * on first use, and switches on that index: boolean toggles go through ReadBoolValue, measurements
 * are parsed from attributes, compound properties go to helper readers, and unrecognised children
 * are captured as raw nodes. ApplyFontStyle runs after the closing element is reached.
 * ParseEmphasis serves the emphasis case.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Formatting;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Reads the children of the current element into A_1, leaving A_0 positioned at the element's
    /// end. Each child is either consumed by a helper, skipped by one Read, or captured whole.
    /// </summary>
    private void ReadRunProperties(XmlReader A_0, CharacterFormat A_1)
    {
        int num = 12;
        // The reader must be positioned on the expected start element; any other element is
        // rejected with an XmlException before A_1 is touched.
        if (A_0.LocalName != BookmarkStart.b("", num))
        {
            throw new XmlException(BookmarkStart.b("", num));
        }
        if (A_1 == null)
        {
            throw new ArgumentException(BookmarkStart.b("", num));
        }
        // An empty element has no children, so the method returns without changing A_1 and without
        // calling ApplyFontStyle.
        if (A_0.IsEmptyElement)
        {
            return;
        }
        // The opening name is saved because the loop stops when the reader reaches a node with
        // this same local name, which is the closing tag, or reaches end of file.
        string localName = A_0.LocalName;
        bool flag = false;
        A_0.Read();
        SkipWhitespace(A_0);
        while (A_0.LocalName != localName && !A_0.EOF)
        {
            // The flag is reset for each child. Only cases that hand the node to CaptureNode set
            // it, and for those the loop skips its own Read call below.
            flag = false;
            // Text, comment and end-tag nodes between children carry no properties, so they are
            // stepped over.
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
                SkipWhitespace(A_0);
                continue;
            }
            string elementName = A_0.LocalName;
            int index = -1;
            if (elementName != null)
            {
                // The table is filled only when it is still null, so later calls reuse the same 44
                // entries. Their indices 0 to 43 match the switch cases one for one.
                if (ElementIndexTable.RunPropertyIndices == null)
                {
                    ElementIndexTable.RunPropertyIndices = new Dictionary<string, int>(44)
                    {
                        { BookmarkStart.b("", num), 0 },
                        { BookmarkStart.b("", num), 1 },
                        { BookmarkStart.b("", num), 2 },
                        { BookmarkStart.b("", num), 3 },
                        { BookmarkStart.b("", num), 4 },
                        { BookmarkStart.b("", num), 5 },
                        { BookmarkStart.b("", num), 6 },
                        { BookmarkStart.b("", num), 7 },
                        { BookmarkStart.b("", num), 8 },
                        { BookmarkStart.b("", num), 9 },
                        { BookmarkStart.b("", num), 10 },
                        { BookmarkStart.b("", num), 11 },
                        { BookmarkStart.b("", num), 12 },
                        { BookmarkStart.b("", num), 13 },
                        { BookmarkStart.b("", num), 14 },
                        { BookmarkStart.b("", num), 15 },
                        { BookmarkStart.b("", num), 16 },
                        { BookmarkStart.b("", num), 17 },
                        { BookmarkStart.b("", num), 18 },
                        { BookmarkStart.b("", num), 19 },
                        { BookmarkStart.b("", num), 20 },
                        { BookmarkStart.b("", num), 21 },
                        { BookmarkStart.b("", num), 22 },
                        { BookmarkStart.b("", num), 23 },
                        { BookmarkStart.b("", num), 24 },
                        { BookmarkStart.b("", num), 25 },
                        { BookmarkStart.b("", num), 26 },
                        { BookmarkStart.b("", num), 27 },
                        { BookmarkStart.b("", num), 28 },
                        { BookmarkStart.b("", num), 29 },
                        { BookmarkStart.b("", num), 30 },
                        { BookmarkStart.b("", num), 31 },
                        { BookmarkStart.b("", num), 32 },
                        { BookmarkStart.b("", num), 33 },
                        { BookmarkStart.b("", num), 34 },
                        { BookmarkStart.b("", num), 35 },
                        { BookmarkStart.b("", num), 36 },
                        { BookmarkStart.b("", num), 37 },
                        { BookmarkStart.b("", num), 38 },
                        { BookmarkStart.b("", num), 39 },
                        { BookmarkStart.b("", num), 40 },
                        { BookmarkStart.b("", num), 41 },
                        { BookmarkStart.b("", num), 42 },
                        { BookmarkStart.b("", num), 43 }
                    };
                }
                // A name not in the table, or a null name, leaves index at -1 and falls through to
                // the default branch.
                if (!ElementIndexTable.RunPropertyIndices.TryGetValue(elementName, out index))
                {
                    index = -1;
                }
            }
            switch (index)
            {
                case 0:
                    ReadRunLanguage(A_0, A_1);
                    break;
                case 1:
                    if (A_0.NodeType == XmlNodeType.Element)
                    {
                        A_1.ComplexScript = ReadBoolValue(A_0);
                        ApplyFormatBase(A_1, 268, A_1.ComplexScript);
                    }
                    break;
                case 2:
                    {
                        // The size attribute is stored in half-points, so it is halved; for
                        // example, "24" becomes a FontSize of 12. A missing attribute leaves
                        // FontSize unchanged.
                        string str = A_0.GetAttribute(BookmarkStart.b("", num), attributeNames[BookmarkStart.b("", num)]);
                        if (str != null)
                        {
                            A_1.FontSize = float.Parse(str, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f;
                        }
                        break;
                    }
                case 3:
                    {
                        string str = A_0.GetAttribute(BookmarkStart.b("", num), attributeNames[BookmarkStart.b("", num)]);
                        if (str != null)
                        {
                            A_1.FontSizeBidi = float.Parse(str, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f;
                        }
                        break;
                    }
                case 4:
                    ReadUnderline(A_0, A_1);
                    break;
                case 5:
                    ReadVerticalTextPosition(A_0, A_1);
                    break;
                case 6:
                    ReadHighlightColor(A_0, A_1);
                    break;
                case 7:
                    {
                        // The four colour attributes are read together because a theme colour,
                        // when present, takes precedence over the explicit value.
                        string colorValue = A_0.GetAttribute(BookmarkStart.b("", num), attributeNames[BookmarkStart.b("", num)]);
                        string themeColor = A_0.GetAttribute(BookmarkStart.b("", num), attributeNames[BookmarkStart.b("", num)]);
                        string themeTint = A_0.GetAttribute(BookmarkStart.b("", num), attributeNames[BookmarkStart.b("", num)]);
                        string themeShade = A_0.GetAttribute(BookmarkStart.b("", num), attributeNames[BookmarkStart.b("", num)]);
                        if (!string.IsNullOrEmpty(themeColor))
                        {
                            A_1.TextThemeColor.SetThemeColor(themeColor);
                            if (!string.IsNullOrEmpty(themeTint))
                            {
                                A_1.TextThemeColor.SetTint(themeTint);
                            }
                            if (!string.IsNullOrEmpty(themeShade))
                            {
                                A_1.TextThemeColor.SetShade(themeShade);
                            }
                            // If the theme colour resolves to an empty Color, the explicit
                            // attribute value is parsed and used instead.
                            Color color = A_1.TextThemeColor.GetColor();
                            A_1.SetColor(color.IsEmpty ? ParseColor(colorValue) : color);
                        }
                        else if (colorValue != null)
                        {
                            // One particular value also marks the format as automatic colour. The
                            // value is still passed through ParseColor afterwards.
                            if (colorValue == BookmarkStart.b("", num))
                            {
                                A_1.IsSetAsAutoColor = true;
                            }
                            A_1.SetColor(ParseColor(colorValue));
                        }
                        break;
                    }
                case 8:
                    ReadRunFonts(A_0, A_1);
                    break;
                case 9:
                    A_1.IsOutLine = ReadBoolValue(A_0);
                    ApplyFormatBase(A_1, 90, A_1.IsOutLine);
                    break;
                case 10:
                    {
                        // float.MaxValue is the helper's sign that no usable value was found, and
                        // in that case Position keeps its previous value. Case 11 uses the same
                        // rule for CharacterSpacing.
                        float value = GetHalfPointsAttribute(A_0, BookmarkStart.b("", num), attributeNames[BookmarkStart.b("", num)]);
                        if (value != float.MaxValue)
                        {
                            A_1.Position = value;
                        }
                        break;
                    }
                case 11:
                    {
                        float value = GetTwipsAttribute(A_0, BookmarkStart.b("", num), attributeNames[BookmarkStart.b("", num)]);
                        if (value != float.MaxValue)
                        {
                            A_1.CharacterSpacing = value;
                        }
                        break;
                    }
                case 12:
                    {
                        // The attribute holds a style id rather than a name. Only ids present in
                        // the style-id map set CharStyleName, so an unknown id leaves the current
                        // style name in place.
                        string styleId = A_0.GetAttribute(BookmarkStart.b("", num), attributeNames[BookmarkStart.b("", num)]);
                        if (GetStyleIdMap().ContainsKey(styleId))
                        {
                            A_1.CharStyleName = GetStyleIdMap()[styleId];
                        }
                        break;
                    }
                case 13:
                    ReadShadingFormat(A_0, A_1);
                    break;
                case 14:
                    // Borders are written into the format's own Border object rather than into A_1
                    // itself.
                    ReadBorder(A_0, A_1.Border);
                    break;
                case 15:
                    ReadFormatRevision(A_0, A_1);
                    break;
                case 16:
                    A_1.Bold = ReadBoolValue(A_0);
                    break;
                case 17:
                    A_1.BoldBidi = ReadBoolValue(A_0);
                    break;
                case 18:
                    A_1.AllCaps = ReadBoolValue(A_0);
                    break;
                case 19:
                    A_1.DoubleStrike = ReadBoolValue(A_0);
                    break;
                case 20:
                    A_1.Hidden = ReadBoolValue(A_0);
                    break;
                case 21:
                    A_1.IsSmallCaps = ReadBoolValue(A_0);
                    break;
                case 22:
                    A_1.Engrave = ReadBoolValue(A_0);
                    break;
                case 23:
                    A_1.Emboss = ReadBoolValue(A_0);
                    break;
                case 24:
                    A_1.Italic = ReadBoolValue(A_0);
                    break;
                case 25:
                    A_1.ItalicBidi = ReadBoolValue(A_0);
                    break;
                case 26:
                    A_1.IsStrikeout = ReadBoolValue(A_0);
                    break;
                case 27:
                    A_1.IsShadow = ReadBoolValue(A_0);
                    break;
                case 28:
                    A_1.IsNoProof = ReadBoolValue(A_0);
                    break;
                case 29:
                    A_1.IsWebHidden = ReadBoolValue(A_0);
                    break;
                case 30:
                    A_1.SnapToGrid = ReadBoolValue(A_0);
                    break;
                case 31:
                    A_1.Bidi = ReadBoolValue(A_0);
                    break;
                case 32:
                    {
                        // A deletion mark is stored as a flag plus an EditRevision carrying the
                        // author and the parsed date. Case 33 does the same for insertions.
                        A_1.IsDeleteRevision = true;
                        string author = A_0.GetAttribute(BookmarkStart.b("", num), attributeNames[BookmarkStart.b("", num)]);
                        DateTime date = DateTimeHelper.ParseDateTime(A_0.GetAttribute(BookmarkStart.b("", num), attributeNames[BookmarkStart.b("", num)]));
                        A_1.DeleteRevision = new EditRevision(EditRevisionType.Deletion, author, date);
                        break;
                    }
                case 33:
                    {
                        A_1.IsInsertRevision = true;
                        string author = A_0.GetAttribute(BookmarkStart.b("", num), attributeNames[BookmarkStart.b("", num)]);
                        DateTime date = DateTimeHelper.ParseDateTime(A_0.GetAttribute(BookmarkStart.b("", num), attributeNames[BookmarkStart.b("", num)]));
                        A_1.InsertRevision = new EditRevision(EditRevisionType.Insertion, author, date);
                        break;
                    }
                case 34:
                    // This is true only when the named attribute is present with the value
                    // HasAttributeValue tests for.
                    A_1.AllowContextualAlternates = HasAttributeValue(A_0, attributeNames[BookmarkStart.b("", num)]);
                    break;
                case 35:
                    ReadLigatures(A_0, A_1);
                    break;
                case 36:
                    ReadNumberForm(A_0, A_1);
                    break;
                case 37:
                    ReadNumberSpacing(A_0, A_1);
                    break;
                case 38:
                    ReadStylisticSet(A_0, A_1);
                    break;
                case 39:
                    {
                        string str = A_0.GetAttribute(BookmarkStart.b("", num), attributeNames[BookmarkStart.b("", num)]);
                        if (!string.IsNullOrEmpty(str))
                        {
                            // A fixed substring is removed before parsing, and the integer is then
                            // narrowed to short; for example, "150" gives a TextScale of 150.
                            A_1.TextScale = (short)int.Parse(str.Replace(BookmarkStart.b("", num), string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture);
                        }
                        break;
                    }
                case 40:
                    // The kerning value is halved like the font size, so "28" gives 14.
                    A_1.Kerning = float.Parse(A_0.GetAttribute(BookmarkStart.b("", num), attributeNames[BookmarkStart.b("", num)])) / 2f;
                    break;
                case 41:
                    {
                        string str = A_0.GetAttribute(BookmarkStart.b("", num), attributeNames[BookmarkStart.b("", num)]);
                        if (!string.IsNullOrEmpty(str))
                        {
                            A_1.TextEffect = ParseTextEffect(str);
                        }
                        break;
                    }
                case 42:
                    {
                        string str = A_0.GetAttribute(BookmarkStart.b("", num), attributeNames[BookmarkStart.b("", num)]);
                        if (!string.IsNullOrEmpty(str))
                        {
                            A_1.EmphasisVal = ParseEmphasis(str);
                        }
                        break;
                    }
                case 43:
                    {
                        // The whole child is copied out and re-read by a fresh reader as paragraph
                        // properties. These apply to the owning paragraph style's format or to the
                        // paragraph's own format. For any other owner the copy is read by neither
                        // branch.
                        Stream stream = CaptureNode(A_0);
                        XmlReader reader = XmlReaderFactory.Create(stream);
                        if (A_1.OwnerBase is ParagraphStyle)
                        {
                            ReadParagraphProperties(reader, GetParagraphFormat(A_1.OwnerBase as Style));
                        }
                        else if (A_1.OwnerBase is Paragraph)
                        {
                            ReadParagraphProperties(reader, (A_1.OwnerBase as Paragraph).Format);
                        }
                        // Setting the flag tells the loop not to call Read again after the node
                        // has been captured.
                        flag = true;
                        break;
                    }
                default:
                    // Unrecognised children with a non-empty name, other than one excluded name,
                    // are kept verbatim in XmlProps2010. This preserves them instead of losing
                    // them.
                    if (A_0.LocalName != string.Empty && A_0.LocalName != BookmarkStart.b("", num))
                    {
                        A_1.XmlProps2010.Add(CaptureNode(A_0));
                        flag = true;
                    }
                    break;
            }
            if (!flag)
            {
                A_0.Read();
            }
            SkipWhitespace(A_0);
        }
        // The collected bold, italic and other settings are combined once, after all children have
        // been read.
        ApplyFontStyle(A_1);
    }

    /// <summary>
    /// Maps an emphasis attribute string to an Emphasis value by comparing it against fixed strings
    /// in order.
    /// </summary>
    private Emphasis ParseEmphasis(string A_0)
    {
        int num = 10;
        // A null input and any string matching none of the comparisons both give Emphasis.None.
        if (A_0 == null)
        {
            return Emphasis.None;
        }
        if (A_0 == BookmarkStart.b("", num))
        {
            return Emphasis.CircleAbove;
        }
        if (A_0 == BookmarkStart.b("", num))
        {
            return Emphasis.CommaAbove;
        }
        if (A_0 == BookmarkStart.b("", num))
        {
            return Emphasis.Dot;
        }
        if (A_0 == BookmarkStart.b("", num))
        {
            return Emphasis.DotBelow;
        }
        if (A_0 == BookmarkStart.b("", num))
        {
            return Emphasis.DotBelow;
        }
        return Emphasis.None;
    }
}
