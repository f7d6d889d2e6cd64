/*
 * Reads character-formatting XML into the document model through an XmlReader. ReadCharacterFormat
 * walks the children of one run-properties element and dispatches each child by local name. Some
 * children set a CharacterFormat property directly, while others go to helper readers for fonts,
 * locale, underline, shading, border, revisions and typographic features. ApplyFont runs once all
 * children are read. ReadBorder fills a BorderProperties from three attributes, and ParseEmphasis
 * maps an emphasis-mark string to the Emphasis enumeration. Every attribute lookup passes a local
 * name plus the namespace URI that attributeNames holds for that name.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Formatting;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using System.IO;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Reads the fill color, the pattern color and the texture of a shading.
    /// </summary>
    /// <param name="reader">Current node.</param>
    /// <param name="border">The border properties to fill.</param>
    private void ReadBorder(XmlReader reader, BorderProperties border)
    {
        // If this first attribute is present, a value equal to one marker string clears the color
        // to Color.Empty, and any other value is parsed by ParseColor and passed to ᜁ. If the
        // attribute is missing, the border keeps whatever it already had.
        string value = reader.GetAttribute(BookmarkStart.b("", 16), attributeNames[BookmarkStart.b("", 16)]);
        if (value != null)
        {
            if (value == BookmarkStart.b("", 16))
                border.ᜁ(Color.Empty);
            else
                border.ᜁ(ParseColor(value));
        }

        // The second attribute follows the same present, marker or parse pattern, but stores its
        // color through ᜀ instead of ᜁ.
        value = reader.GetAttribute(BookmarkStart.b("", 16), attributeNames[BookmarkStart.b("", 16)]);
        if (value != null)
        {
            if (value == BookmarkStart.b("", 16))
                border.ᜀ(Color.Empty);
            else
                border.ᜀ(ParseColor(value));
        }

        // The third attribute has no marker case: any value present is handed straight to
        // ParseTextureStyle.
        value = reader.GetAttribute(BookmarkStart.b("", 16), attributeNames[BookmarkStart.b("", 16)]);
        if (value != null)
        {
            border.ᜀ(ParseTextureStyle(value));
        }
    }

    /// <summary>
    /// Reads the run properties into the character format.
    /// </summary>
    /// <param name="reader">Current node.</param>
    /// <param name="format">The character format</param>
    private void ReadCharacterFormat(XmlReader reader, CharacterFormat format)
    {
        // Precondition: the reader must be on the expected start element and format must not be
        // null; otherwise the method throws before reading anything.
        if (reader.LocalName != BookmarkStart.b("", 12))
            throw new XmlException(BookmarkStart.b("", 12));
        if (format == null)
            throw new ArgumentException(BookmarkStart.b("", 12));
        // An empty element has no children, so the method returns with the reader still on that
        // element and leaves advancing to the caller.
        if (reader.IsEmptyElement)
            return;

        // The loop below stops when it meets a node with this same local name, normally the
        // closing tag, or when the reader hits EOF.
        string parentName = reader.LocalName;
        //communicate that the current node was already consumed
        bool nodeConsumed = false;
        // Moves off the start tag onto the first child node.
        reader.Read();
        SkipWhitespaceNodes(reader);

        while (reader.LocalName != parentName && !reader.EOF)
        {
            // Reset on each pass. Branches that copy a whole element through CaptureNodeToStream
            // set it to true, which suppresses the single Read at the bottom of the loop.
            nodeConsumed = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                // Text, comments and nested end tags are skipped one node at a time.
                reader.Read();
            }
            else
            {
                string name = reader.LocalName;
                if (name == BookmarkStart.b("", 12))
                {
                    ReadFonts(reader, format);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // The value is stored on the format and also passed to ApplyFlag under key
                        // 268.
                        format.ComplexScript = ParseBoolValue(reader);
                        ApplyFlag(format, 268, format.ComplexScript);
                    }
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    // The attribute value is halved, so "24" becomes 12f. Parsing uses the
                    // invariant culture with NumberStyles.Number, so a decimal point is read the
                    // same way on every machine.
                    string size = reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
                    if (size != null)
                        format.FontSize = float.Parse(size, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture) / 2f;
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    // This works the same as the plain size branch and stores the halved value in
                    // FontSizeBidi, so "28" becomes 14f.
                    string sizeBidi = reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
                    if (sizeBidi != null)
                        format.FontSizeBidi = float.Parse(sizeBidi, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture) / 2f;
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    ReadLocale(reader, format);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    ReadUnderline(reader, format);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    ReadSubSuperScript(reader, format);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    string color = reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
                    string themeColor = reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
                    string themeTint = reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
                    string themeShade = reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
                    // A theme color takes precedence. The theme name, plus any tint and shade, are
                    // stored first, and the color is resolved through ᜂ(). Only if that gives
                    // Color.Empty is the plain color attribute parsed instead.
                    if (!string.IsNullOrEmpty(themeColor))
                    {
                        format.TextThemeColor.ᜃ(themeColor);
                        if (!string.IsNullOrEmpty(themeTint))
                            format.TextThemeColor.ᜄ(themeTint);
                        if (!string.IsNullOrEmpty(themeShade))
                            format.TextThemeColor.ᜂ(themeShade);
                        Color c = format.TextThemeColor.ᜂ();
                        if (c.IsEmpty)
                            c = ParseColor(color);
                        format.ᜂ(c);
                    }
                    else if (color != null)
                    {
                        // A value equal to the marker string sets IsSetAsAutoColor, yet it is
                        // still passed to ParseColor and stored.
                        if (color == BookmarkStart.b("", 12))
                            format.IsSetAsAutoColor = true;
                        format.ᜂ(ParseColor(color));
                    }
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    ReadHighlight(reader, format);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    format.IsOutLine = ParseBoolValue(reader);
                    ApplyFlag(format, 90, format.IsOutLine);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    // float.MaxValue from the helper means no usable value, and in that case
                    // Position is left unchanged.
                    float position = ReadHalfScaledAttribute(reader, BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
                    if (position != float.MaxValue)
                        format.Position = position;
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    // The same float.MaxValue check applies here, so CharacterSpacing changes only
                    // when the twips helper returns a real value.
                    float spacing = ReadTwipsAttribute(reader, BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
                    if (spacing != float.MaxValue)
                        format.CharacterSpacing = spacing;
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    string id = reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
                    // The style id is mapped to a style name through StyleNameIds(). An id not in
                    // that map leaves CharStyleName as it was.
                    if (StyleNameIds().ContainsKey(id))
                        format.CharStyleName = StyleNameIds()[id];
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    ReadCharacterShading(reader, format);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    ReadBorder(reader, format.Border);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    ReadRevision(reader, format);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    // From here on, each toggle property is set from ParseBoolValue on its own
                    // element. Unlike the complex-script and outline branches, these do not call
                    // ApplyFlag.
                    format.Bold = ParseBoolValue(reader);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    format.BoldBidi = ParseBoolValue(reader);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    format.AllCaps = ParseBoolValue(reader);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    format.DoubleStrike = ParseBoolValue(reader);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    format.Hidden = ParseBoolValue(reader);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    format.IsSmallCaps = ParseBoolValue(reader);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    format.Engrave = ParseBoolValue(reader);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    format.Emboss = ParseBoolValue(reader);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    format.Italic = ParseBoolValue(reader);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    format.ItalicBidi = ParseBoolValue(reader);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    format.IsStrikeout = ParseBoolValue(reader);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    format.IsShadow = ParseBoolValue(reader);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    format.IsNoProof = ParseBoolValue(reader);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    format.IsWebHidden = ParseBoolValue(reader);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    format.SnapToGrid = ParseBoolValue(reader);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    format.Bidi = ParseBoolValue(reader);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    // The deletion flag is set first. Then an author and a date, converted by
                    // sprẩ.koo, are read and recorded as a Deletion revision.
                    format.IsDeleteRevision = true;
                    string author = reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
                    DateTime date = sprẩ.koo(reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]));
                    format.DeleteRevision = new ParagraphFrame(EditRevisionType.Deletion, author, date);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    // This mirrors the deletion branch but records an Insertion revision in
                    // InsertRevision.
                    format.IsInsertRevision = true;
                    string author = reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
                    DateTime date = sprẩ.koo(reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]));
                    format.InsertRevision = new ParagraphFrame(EditRevisionType.Insertion, author, date);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    // This is true only when the attribute exists; its value is never read.
                    format.AllowContextualAlternates = HasAttribute(reader, attributeNames[BookmarkStart.b("", 12)]);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    ReadLigatureType(reader, format);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    ReadNumberForm(reader, format);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    ReadNumberSpacing(reader, format);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    ReadStylisticSet(reader, format);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    string zoomVal = reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
                    if (!string.IsNullOrEmpty(zoomVal))
                    {
                        // A marker substring is stripped before the integer parse. The result is
                        // cast to short, so a value such as 70000 wraps to 4464 in an unchecked
                        // context.
                        int zoomIntVal = Int32.Parse(zoomVal.Replace(BookmarkStart.b("", 12), string.Empty), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                        format.TextScale = (short)zoomIntVal;
                    }
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    // The parsed value is halved, so "32" gives a Kerning of 16f.
                    float kerning = float.Parse(reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]));
                    format.Kerning = kerning / 2f;
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    string effect = reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
                    if (!string.IsNullOrEmpty(effect))
                        format.TextEffect = ParseTextEffect(effect);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    string emphasis = reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
                    if (!string.IsNullOrEmpty(emphasis))
                        format.EmphasisVal = ParseEmphasis(emphasis);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    // The nested paragraph-properties element is copied into a stream and read
                    // again by a fresh reader. It is applied to the paragraph format of an owning
                    // ParagraphStyle, obtained through GetParagraphFormat, or to the owning
                    // Paragraph's Format. For any other owner, the copy is not applied.
                    Stream paragraphXml = CaptureNodeToStream(reader);
                    XmlReader paragraphReader = XmlReaderFactory.ᜀ(paragraphXml);
                    if (format.OwnerBase is ParagraphStyle)
                    {
                        ParagraphFormat paragraphFormat = GetParagraphFormat(format.OwnerBase as Style);
                        ᜌ(paragraphReader, paragraphFormat);
                    }
                    else if (format.OwnerBase is Paragraph)
                    {
                        ᜌ(paragraphReader, (format.OwnerBase as Paragraph).Format);
                    }
                    // The element was already consumed by the capture, so the extra Read at the
                    // bottom of the loop must be skipped.
                    nodeConsumed = true;
                }
                else if (reader.LocalName != string.Empty && reader.LocalName != BookmarkStart.b("", 12))
                {
                    // Unrecognised elements are copied whole into XmlProps2010 rather than
                    // dropped. The one excluded name falls through to a single Read instead, which
                    // skips only its start tag, so its children then pass through this same loop.
                    format.XmlProps2010.Add(CaptureNodeToStream(reader));
                    nodeConsumed = true;
                }

                if (!nodeConsumed)
                {
                    reader.Read();
                }
            }
            // Skipping whitespace here means both the loop test and the next dispatch see a
            // meaningful node.
            SkipWhitespaceNodes(reader);
        }

        // ApplyFont runs only after every child has been read. It therefore sees the final font
        // and related values whatever order the child elements came in.
        ApplyFont(format);
    }

    /// <summary>
    /// Gets the <see cref="T:WelriTec.Documents.Emphasis"/> from the specified value.
    /// </summary>
    /// <param name="value">The val.</param>
    /// <returns></returns>
    private Emphasis ParseEmphasis(string value)
    {
        // The match is case-sensitive. "comma" and "circle" map to the above-text variants, while
        // "underDot" and one further marker value both map to DotBelow. Any other value, including
        // an unknown one, yields Emphasis.None.
        switch (value)
        {
            case "comma":
                return Emphasis.CommaAbove;
            case "dot":
                return Emphasis.Dot;
            case "circle":
                return Emphasis.CircleAbove;
            case "underDot":
                return Emphasis.DotBelow;
            default:
                if (value == BookmarkStart.b("", 4))
                    return Emphasis.DotBelow;
                return Emphasis.None;
        }
    }
}
