/*
 * Reads the child elements of one character-formatting XML element into a CharacterFormat2.
 * ReadElement walks the children and dispatches each recognised child by local name, either to its
 * own handlers or to ReadThemeColors and ReadColorValues. ReadThemeColors fills a BorderSpec3
 * taken from the format, while ReadColorValues writes to the format directly. Both read three
 * attributes qualified through namespaceUris. The reader must start on the parent's start tag and
 * ends on its closing node or at EOF.
 */
using System;
using System.Xml;
using System.Drawing;
using WelriTec;

internal partial class CharacterFormatReader : IDisposable
{
    private void ReadElement(XmlReader reader, CharacterFormat2 format)
    {
        // A self-closing element has no children and no end tag, so scanning on would run into the
        // sibling content that follows.
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        // The loop stops at the first node whose local name equals the parent's, normally its end
        // tag, or at end of input.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            // Only element nodes are dispatched; text, comments and end tags of children are
            // passed over by the advance below.
            if (reader.NodeType == XmlNodeType.Element)
            {
                string childName = reader.LocalName;
                if (childName != null)
                {
                    if (childName == BookmarkStart.b("", 15))
                    {
                        format.acxl(!ShouldSkipElement(reader));
                    }
                    else if (childName == BookmarkStart.b("", 15))
                    {
                        format.acxl(ReadVerticalAlignment(reader));
                    }
                    else if (childName == BookmarkStart.b("", 15))
                    {
                        ReadThemeColors(reader, format.acxj());
                    }
                    else if (childName == BookmarkStart.b("", 15))
                    {
                        ReadThemeColors(reader, format.acxl());
                    }
                    else if (childName == BookmarkStart.b("", 15))
                    {
                        ReadColorValues(reader, format);
                    }
                }
            }
            // Advancing after every node, whether handled or not, keeps the loop moving so an
            // unknown child cannot stall it.
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    private void ReadThemeColors(XmlReader reader, BorderSpec3 border)
    {
        // GetAttribute returns null for an absent attribute, and the property is then left
        // unchanged.
        string attribute = reader.GetAttribute(BookmarkStart.b("", 14), this.namespaceUris[BookmarkStart.b("", 14)]);
        if (attribute != null)
        {
            // One specific attribute value clears the colour to Color.Empty instead of being
            // parsed.
            if (attribute == BookmarkStart.b("", 14))
            {
                border.vpn(Color.Empty);
            }
            else
            {
                border.vpn(ParseColor(attribute));
            }
        }
        attribute = reader.GetAttribute(BookmarkStart.b("", 14), this.namespaceUris[BookmarkStart.b("", 14)]);
        if (attribute != null)
        {
            if (attribute == BookmarkStart.b("", 14))
            {
                border.vpp(Color.Empty);
            }
            else
            {
                border.vpp(ParseColor(attribute));
            }
        }
        attribute = reader.GetAttribute(BookmarkStart.b("", 14), this.namespaceUris[BookmarkStart.b("", 14)]);
        if (attribute != null)
        {
            // The third attribute is read as a texture style through ParseTextureStyle, not as a
            // colour.
            border.vpp(ParseTextureStyle(attribute));
        }
    }

    /// <summary>
    /// Reads the same three attributes in the same order as ReadThemeColors, but writes them to the
    /// format itself.
    /// </summary>
    private void ReadColorValues(XmlReader reader, CharacterFormat2 format)
    {
        string attribute = reader.GetAttribute(BookmarkStart.b("", 14), this.namespaceUris[BookmarkStart.b("", 14)]);
        if (attribute != null)
        {
            if (attribute == BookmarkStart.b("", 14))
            {
                format.acxj(Color.Empty);
            }
            else
            {
                format.acxj(ParseColor(attribute));
            }
        }
        attribute = reader.GetAttribute(BookmarkStart.b("", 14), this.namespaceUris[BookmarkStart.b("", 14)]);
        if (attribute != null)
        {
            if (attribute == BookmarkStart.b("", 14))
            {
                format.acxl(Color.Empty);
            }
            else
            {
                format.acxl(ParseColor(attribute));
            }
        }
        attribute = reader.GetAttribute(BookmarkStart.b("", 14), this.namespaceUris[BookmarkStart.b("", 14)]);
        if (attribute != null)
        {
            format.acxl(ParseTextureStyle(attribute));
        }
    }
}
