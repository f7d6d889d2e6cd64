/*
 * Reads a paragraph-properties XML element into a ParagraphFormat by walking its child elements
 * with an XmlReader. ReadParagraphProperties maps each child's local name to an index through a
 * lazily built dictionary and dispatches on it. Some indices set a flag directly, and others hand
 * off to readers for sections, tabs, borders, spacing, lists or frames. Frame children go through
 * ReadFrameProperties, which marks the format as a frame and then reads position, alignment, size
 * and drop-cap attributes from the same current element. Unrecognised children are copied into the
 * format's XmlProps2010 list, and the document field receives style lookups and new sections.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

internal partial class ShapeXmlReader : System.IDisposable
{
    /// <summary>
    /// Precondition: the reader is positioned on the start tag of one of the two accepted element
    /// names, and format is not null. On return the reader is left on the node that ended the loop,
    /// or on the original element if it was empty.
    /// </summary>
    private void ReadParagraphProperties(System.Xml.XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        int key = 5;
        // A wrong element name raises XmlException before any property is touched, so the caller's
        // reader position is not disturbed.
        if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", key)
            && reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", key))
        {
            throw new System.Xml.XmlException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }
        if (format == null)
        {
            throw new System.ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }
        // A self-closing element has no children, so the format is left unchanged and the reader
        // is not advanced.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // Set to true when a handler has already moved the reader past the current child, so the
        // loop does not call Read a second time and skip a sibling.
        bool consumed = false;
        reader.Read();
        SkipWhitespace(reader);
        // The loop ends when the reader lands on a node whose local name matches the terminating
        // name. Each pass handles exactly one child element, or steps over one non-element node.
        while (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", key))
        {
            consumed = false;
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string elementName = reader.LocalName;
                int propertyIndex = -1;
                if (elementName != null)
                {
                    // The name-to-index table is built once and cached in AlignmentLookup.vzp,
                    // then reused by later calls. Its 28 entries map to indices 0 to 27, which
                    // must match the switch cases below. Dictionary.Add throws if two names are
                    // equal.
                    if (AlignmentLookup.vzp == null)
                    {
                        Dictionary<string, int> indices = new Dictionary<string, int>(28);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 0);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 1);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 2);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 3);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 4);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 5);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 6);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 7);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 8);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 9);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 10);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 11);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 12);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 13);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 14);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 15);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 16);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 17);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 18);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 19);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 20);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 21);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 22);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 23);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 24);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 25);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 26);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 27);
                        AlignmentLookup.vzp = indices;
                    }
                    // A name not in the table falls back to -1, which reaches the default branch
                    // and is preserved as raw XML.
                    if (!AlignmentLookup.vzp.TryGetValue(elementName, out propertyIndex))
                    {
                        propertyIndex = -1;
                    }
                }

                switch (propertyIndex)
                {
                    case 0:
                        // The section properties apply to the document's current last section, and
                        // only then is a new section appended. Swapping these two calls would
                        // attach the properties to the new, empty section.
                        ReadSectionProperties(reader, document.LastSection);
                        document.AddSection();
                        break;
                    case 1:
                        // The style attribute is trimmed and applied only when the format belongs
                        // to a Paragraph and the name is registered in GetStyleNameIds. Otherwise
                        // the element is ignored.
                        string styleName = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
                        if (!string.IsNullOrEmpty(styleName))
                        {
                            styleName = styleName.Trim();
                            if (format.OwnerBase is WelriTec.Documents.Paragraph && GetStyleNameIds().ContainsKey(styleName))
                            {
                                // The style is resolved through document.Styles.jpz with the
                                // registered id, the name and the ParagraphStyle type. It is
                                // applied via cad only if the result is an IParagraphStyle.
                                WelriTec.Interface.IParagraphStyle style = document.Styles.jpz(GetStyleNameIds()[styleName], styleName, WelriTec.Documents.StyleType.ParagraphStyle) as WelriTec.Interface.IParagraphStyle;
                                if (style != null)
                                {
                                    (format.OwnerBase as WelriTec.Documents.Paragraph).cad(style);
                                }
                            }
                        }
                        break;
                    case 2:
                        ReadFrameProperties(reader, format);
                        break;
                    case 3:
                        // Only a Paragraph owner has a BreakCharacterFormat to fill. For other
                        // owners this child is skipped by the Read after the switch.
                        if (format.OwnerBase is WelriTec.Documents.Paragraph)
                        {
                            WelriTec.Formatting.CharacterFormat breakFormat = (format.OwnerBase as WelriTec.Documents.Paragraph).BreakCharacterFormat;
                            ReadCharacterFormat2(reader, breakFormat);
                        }
                        break;
                    case 4:
                        ReadTabs(reader, format);
                        break;
                    case 5:
                        format.PageBreakBefore = ReadBoolAttribute(reader);
                        break;
                    case 6:
                        format.KeepLines = ReadBoolAttribute(reader);
                        break;
                    case 7:
                        format.OverflowPunc = ReadBoolAttribute(reader);
                        break;
                    case 8:
                        // A missing attribute leaves OutlineLevel unchanged. A non-numeric value
                        // makes int.Parse throw FormatException.
                        string levelValue = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
                        if (levelValue != null)
                        {
                            int level = int.Parse(levelValue, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                            // Values 0 to 9 are cast straight to OutlineLevel, and anything
                            // outside that range becomes Body. For example, "3" gives
                            // (OutlineLevel)3, while "12" or "-1" gives Body.
                            format.OutlineLevel = (level < 0 || level > 9)
                                ? WelriTec.OutlineLevel.Body
                                : (WelriTec.OutlineLevel)level;
                        }
                        break;
                    case 9:
                        format.KeepFollow = ReadBoolAttribute(reader);
                        break;
                    case 10:
                        ReadSectionProperties(reader, format);
                        break;
                    case 11:
                        ReadObjectBorders(reader, format);
                        break;
                    case 12:
                        ReadParagraphSpacing(reader, format);
                        break;
                    case 13:
                        ReadTextDirection(reader, format);
                        break;
                    case 14:
                        format.IsBidi = ReadBoolAttribute(reader);
                        break;
                    case 15:
                        format.IsWidowControl = ReadBoolAttribute(reader);
                        break;
                    case 16:
                        format.AutoSpaceDE = ReadBoolAttribute(reader);
                        break;
                    case 17:
                        format.AutoSpaceDN = ReadBoolAttribute(reader);
                        break;
                    case 18:
                        format.AdjustRightIndent = ReadBoolAttribute(reader);
                        break;
                    case 19:
                        format.SnapToGrid = ReadBoolAttribute(reader);
                        break;
                    case 20:
                        string alignment = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
                        format.TextAlignment = ParseTextAlignment(alignment);
                        break;
                    case 21:
                        // Borders for a style owner go into the style's own
                        // ParagraphFormat.Borders. An IStyle owner that is not a ParagraphStyle
                        // returns from the whole method, so no later children are read.
                        if (format.OwnerBase is WelriTec.Interface.IStyle && !reader.IsEmptyElement)
                        {
                            WelriTec.Documents.ParagraphStyle paragraphStyle = format.OwnerBase as WelriTec.Documents.ParagraphStyle;
                            if (paragraphStyle == null)
                            {
                                return;
                            }
                            WelriTec.Documents.Borders borders = paragraphStyle.ParagraphFormat.Borders;
                            if (borders != null)
                            {
                                ReadBorders(reader, borders);
                            }
                        }
                        else
                        {
                            // This branch handles non-style owners and empty elements. A
                            // non-IDocumentObject owner is passed as null.
                            ReadObjectBorders(reader, format.OwnerBase as WelriTec.Interface.IDocumentObject);
                        }
                        break;
                    case 22:
                        ApplyParagraphListFormat(reader, format);
                        break;
                    case 23:
                        string contextualSpacing = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
                        // An empty or missing value counts as on, so the bare element alone turns
                        // contextual spacing on. An explicit value goes through ParseOnOffValue.
                        if (string.IsNullOrEmpty(contextualSpacing))
                        {
                            format.IsContextualSpacing = true;
                        }
                        else
                        {
                            format.IsContextualSpacing = ParseOnOffValue(contextualSpacing);
                        }
                        break;
                    case 24:
                        ReadParagraphProperties2(reader, format);
                        break;
                    case 25:
                        // Index 25 is recognised but deliberately ignored. It is not copied into
                        // XmlProps2010, unlike unknown names.
                        break;
                    case 26:
                        format.MirrorIndents = ReadBoolAttribute(reader);
                        break;
                    case 27:
                        format.SuppressAutoHyphens = ReadBoolAttribute(reader);
                        break;
                    default:
                        // An unknown element with a non-empty name, other than the one excluded
                        // name, is stored through CopyNodeToStream. That copy moves the reader
                        // past the node, so consumed is set to skip the extra Read.
                        if (reader.LocalName != string.Empty
                            && reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", key))
                        {
                            format.XmlProps2010.Add(CopyNodeToStream(reader));
                            consumed = true;
                        }
                        break;
                }

                if (!consumed)
                {
                    reader.Read();
                }
            }
            else
            {
                reader.Read();
            }
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// IsFrame is set before any attribute is read, so the format counts as a frame even if every
    /// frame attribute is absent. The four readers only query attributes of the same current
    /// element, and none of them advances the reader.
    /// </summary>
    private void ReadFrameProperties(System.Xml.XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        format.IsFrame = true;
        ReadFrameProperties2(reader, format);
        ReadFrameAlignment(reader, format);
        ReadFrameSize(reader, format);
        ReadDropCapProperties(reader, format);
    }

    /// <summary>
    /// A missing or empty drop-cap attribute leaves DropCapPosition unchanged. A value matching
    /// neither recognised string sets None.
    /// </summary>
    private void ReadDropCapProperties(System.Xml.XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        int key = 8;
        string dropCap = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        if (!string.IsNullOrEmpty(dropCap))
        {
            if (dropCap == Spire.CompoundFile.Doc.ClipboardData.b("", key))
            {
                format.DropCapPosition = WelriTec.DropCapPosition.Normal;
            }
            else if (dropCap == Spire.CompoundFile.Doc.ClipboardData.b("", key))
            {
                format.DropCapPosition = WelriTec.DropCapPosition.Margin;
            }
            else
            {
                format.DropCapPosition = WelriTec.DropCapPosition.None;
            }
        }

        string lines = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        if (!string.IsNullOrEmpty(lines))
        {
            // The line count is parsed with NumberStyles.Integer. A non-numeric value makes
            // int.Parse throw FormatException.
            format.DropCapLinesToDrop = int.Parse(lines, System.Globalization.NumberStyles.Integer);
        }
    }

    private void ReadFrameSize(System.Xml.XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        int key = 18;
        string width = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        if (!string.IsNullOrEmpty(width))
        {
            // The parsed int is truncated to short, so values above 32767 wrap. For example,
            // "40000" becomes -25536.
            format.FrameWidth = (short)int.Parse(width);
        }

        string height = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        short frameHeight = 0;
        if (!string.IsNullOrEmpty(height))
        {
            frameHeight = (short)int.Parse(height);
        }

        string heightRule = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        // When the height rule matches the given value, the height is stored as parsed, including
        // 0.
        if (heightRule != null && heightRule == Spire.CompoundFile.Doc.ClipboardData.b("", key))
        {
            format.FrameHeight = frameHeight;
        }
        else if (frameHeight != 0)
        {
            // For any other rule, a non-zero height is stored with bit 0x8000 set to mark the
            // alternative rule. For example, 240 becomes 240 | 0x8000 = 33008, which as a short is
            // -32528. A zero height with a non-matching rule leaves FrameHeight unchanged.
            format.FrameHeight = (short)(frameHeight | 0x8000);
        }

        string anchorLock = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        // A missing or empty anchor-lock attribute leaves FrameAnchorLock unchanged. Otherwise it
        // is set from ParseOnOffValue.
        if (!string.IsNullOrEmpty(anchorLock))
        {
            format.FrameAnchorLock = ParseOnOffValue(anchorLock);
        }
    }
}
