/*
 * Reads position settings for pictures and text boxes from XML and copies them onto the target
 * object's origin, alignment and offset properties. Each Read method expects the reader on the
 * start tag of its element and throws XmlException otherwise. It takes the origin from an
 * attribute, then walks the child elements, sending alignment text to a Parse helper and dividing
 * offset text by 12700. Picture offsets are stored as fractional floats, while text box offsets
 * are rounded to whole numbers. The Parse helpers compare strings ordinally and return a fixed
 * default for null or unmatched input.
 */
using System;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class CharacterFormatReader
{
    /// <summary>
    /// Precondition: the reader is on this element's start tag. The loop stops when the current
    /// node's local name equals the saved element name, which is normally this element's own end
    /// tag, or at end of input.
    /// </summary>
    private void ReadPictureHorizontalPosition(XmlReader reader, DocPicture picture)
    {
        if (reader.LocalName != BookmarkStart.b("", 4))
        {
            throw new XmlException(BookmarkStart.b("", 4));
        }
        // An empty element returns before the origin attribute is read and without advancing the
        // reader, so the caller still sees the reader on this element.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // Saved so the loop below can recognise the closing tag after the reader has moved onto
        // child nodes with other names.
        string elementName = reader.LocalName;
        string origin = reader.GetAttribute(BookmarkStart.b("", 4));
        // The origin is changed only when the attribute is present; otherwise the picture keeps
        // its current HorizontalOrigin.
        if (origin != null)
        {
            picture.HorizontalOrigin = ParseHorizontalOrigin(origin);
        }
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == BookmarkStart.b("", 4))
                {
                    // ReadString gathers the child's text and leaves the reader on that child's
                    // end tag, which the Read after this branch then steps past.
                    string alignment = reader.ReadString();
                    if (alignment != null)
                    {
                        picture.HorizontalAlignment = ParseHorizontalAlignment(alignment);
                    }
                }
                else if (name == BookmarkStart.b("", 4))
                {
                    float offset = float.MaxValue;
                    // The invariant culture makes "1.5" parse the same way under any thread
                    // culture. Text that cannot be parsed throws out of this method.
                    offset = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    if (offset != float.MaxValue)
                    {
                        // Example: an offset of 19050 gives 19050 / 12700 = 1.5, which is stored
                        // without rounding.
                        picture.HorizontalPosition = offset / 12700f;
                    }
                }
                reader.Read();
            }
            else
            {
                // Non-element nodes, such as text or comments between children, are skipped one
                // node at a time.
                reader.Read();
            }
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Has the same precondition and empty-element behaviour as the picture reader, but writes
    /// through textBox.Format and ends its loop on a different condition.
    /// </summary>
    private void ReadTextBoxHorizontalPosition(XmlReader reader, TextBox textBox)
    {
        if (reader.LocalName != BookmarkStart.b("", 15))
        {
            throw new XmlException(BookmarkStart.b("", 15));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        string origin = reader.GetAttribute(BookmarkStart.b("", 15));
        if (origin != null)
        {
            textBox.Format.HorizontalOrigin = ParseHorizontalOrigin(origin);
        }
        reader.Read();
        SkipWhitespace(reader);

        // The loop ends at the first EndElement node it reaches. This is normally the text box
        // element's own end tag, because each recognised child's end tag is consumed by ReadString
        // and the following Read.
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != BookmarkStart.b("", 15))
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == BookmarkStart.b("", 15))
                {
                    string alignment = reader.ReadString();
                    if (alignment != null)
                    {
                        textBox.Format.HorizontalAlignment = ParseHorizontalAlignment(alignment);
                    }
                }
                else if (name == BookmarkStart.b("", 15))
                {
                    float offset = float.MaxValue;
                    offset = float.Parse(reader.ReadString());
                    if (offset != float.MaxValue)
                    {
                        // Example: 19050 gives 1.5, which rounds to 2. 31750 gives 2.5, which also
                        // rounds to 2, because Math.Round defaults to rounding halves to the
                        // nearest even number.
                        textBox.Format.HorizontalPosition = (int)Math.Round((double)(offset / 12700f));
                    }
                }
                reader.Read();
            }
            else
            {
                reader.Read();
            }
            SkipWhitespace(reader);
        }
    }

    private void ReadTextBoxVerticalPosition(XmlReader reader, TextBox textBox)
    {
        if (reader.LocalName != BookmarkStart.b("", 11))
        {
            throw new XmlException(BookmarkStart.b("", 11));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        string origin = reader.GetAttribute(BookmarkStart.b("", 11));
        // Unlike the horizontal reader, the origin is assigned even when the attribute is missing.
        // In that case null is passed to ParseVerticalOrigin, and its result replaces any earlier
        // VerticalOrigin.
        textBox.Format.VerticalOrigin = ParseVerticalOrigin(origin);
        reader.Read();
        SkipWhitespace(reader);

        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != BookmarkStart.b("", 11))
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == BookmarkStart.b("", 11))
                {
                    string alignment = reader.ReadString();
                    if (alignment != null)
                    {
                        textBox.Format.VerticalAlignment = ParseVerticalAlignment(alignment);
                    }
                }
                else if (name == BookmarkStart.b("", 11))
                {
                    float offset = float.MaxValue;
                    offset = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    if (offset != float.MaxValue)
                    {
                        // Uses the same rounding as the horizontal case. For example, 6350 gives
                        // 0.5, which rounds to 0.
                        textBox.Format.VerticalPosition = (int)Math.Round((double)(offset / 12700f));
                    }
                }
                reader.Read();
            }
            else
            {
                reader.Read();
            }
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// The comparisons are ordinal and case-sensitive, and the first match wins. Both null and
    /// unrecognised text return None, so a caller cannot tell them apart.
    /// </summary>
    private ShapeHorizontalAlignment ParseHorizontalAlignment(string value)
    {
        if (value == null)
        {
            return ShapeHorizontalAlignment.None;
        }
        if (value == BookmarkStart.b("", 8))
        {
            return ShapeHorizontalAlignment.Center;
        }
        if (value == BookmarkStart.b("", 8))
        {
            return ShapeHorizontalAlignment.Left;
        }
        if (value == BookmarkStart.b("", 8))
        {
            return ShapeHorizontalAlignment.Right;
        }
        if (value == BookmarkStart.b("", 8))
        {
            return ShapeHorizontalAlignment.Inside;
        }
        if (value == BookmarkStart.b("", 8))
        {
            return ShapeHorizontalAlignment.Outside;
        }
        return ShapeHorizontalAlignment.None;
    }

    /// <summary>
    /// Several results accept either of two spellings. Null or any unmatched value falls back to
    /// Margin.
    /// </summary>
    private HorizontalOrigin ParseHorizontalOrigin(string value)
    {
        if (value == null)
        {
            return HorizontalOrigin.Margin;
        }
        if (value == BookmarkStart.b("", 16))
        {
            return HorizontalOrigin.Page;
        }
        if (value == BookmarkStart.b("", 16) || value == BookmarkStart.b("", 16))
        {
            return HorizontalOrigin.Column;
        }
        if (value == BookmarkStart.b("", 16) || value == BookmarkStart.b("", 16))
        {
            return HorizontalOrigin.Character;
        }
        if (value == BookmarkStart.b("", 16) || value == BookmarkStart.b("", 16))
        {
            return HorizontalOrigin.LeftMarginArea;
        }
        if (value == BookmarkStart.b("", 16) || value == BookmarkStart.b("", 16))
        {
            return HorizontalOrigin.RightMarginArea;
        }
        if (value == BookmarkStart.b("", 16) || value == BookmarkStart.b("", 16))
        {
            return HorizontalOrigin.InnerMarginArea;
        }
        if (value == BookmarkStart.b("", 16) || value == BookmarkStart.b("", 16))
        {
            return HorizontalOrigin.OuterMarginArea;
        }
        return HorizontalOrigin.Margin;
    }

    /// <summary>
    /// Maps text to one of three anchor kinds. Null or unmatched text yields None.
    /// </summary>
    private AnchorKind ParsePositionKind(string value)
    {
        if (value == null)
        {
            return AnchorKind.None;
        }
        if (value == BookmarkStart.b("", 19))
        {
            return AnchorKind.Margin;
        }
        if (value == BookmarkStart.b("", 19))
        {
            return AnchorKind.Page;
        }
        if (value == BookmarkStart.b("", 19))
        {
            return AnchorKind.Column;
        }
        return AnchorKind.None;
    }

    /// <summary>
    /// Follows the same steps as the horizontal picture reader: it checks the start tag, returns
    /// early on an empty element and loops until it reaches a node with the saved name or end of
    /// input.
    /// </summary>
    private void ReadPictureVerticalPosition(XmlReader reader, DocPicture picture)
    {
        if (reader.LocalName != BookmarkStart.b("", 13))
        {
            throw new XmlException(BookmarkStart.b("", 13));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        string elementName = reader.LocalName;
        string origin = reader.GetAttribute(BookmarkStart.b("", 13));
        // Assigned even when the attribute is missing, so ParseVerticalOrigin may receive null,
        // and its result overwrites the picture's existing vertical origin.
        picture.VerticalOrigin = ParseVerticalOrigin(origin);
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == BookmarkStart.b("", 13))
                {
                    string alignment = reader.ReadString();
                    if (alignment != null)
                    {
                        picture.VerticalAlignment = ParseVerticalAlignment(alignment);
                    }
                }
                else if (name == BookmarkStart.b("", 13))
                {
                    float offset = float.MaxValue;
                    offset = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    if (offset != float.MaxValue)
                    {
                        // Stored as a float without rounding. For example, 6350 / 12700 gives 0.5.
                        picture.VerticalPosition = offset / 12700f;
                    }
                }
                reader.Read();
            }
            else
            {
                reader.Read();
            }
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Recognises six alignment values with ordinal, case-sensitive comparison. Null or anything
    /// else returns None.
    /// </summary>
    private ShapeVerticalAlignment ParseVerticalAlignment(string value)
    {
        if (value == null)
        {
            return ShapeVerticalAlignment.None;
        }
        if (value == BookmarkStart.b("", 14))
        {
            return ShapeVerticalAlignment.Top;
        }
        if (value == BookmarkStart.b("", 14))
        {
            return ShapeVerticalAlignment.Bottom;
        }
        if (value == BookmarkStart.b("", 14))
        {
            return ShapeVerticalAlignment.Center;
        }
        if (value == BookmarkStart.b("", 14))
        {
            return ShapeVerticalAlignment.Inside;
        }
        if (value == BookmarkStart.b("", 14))
        {
            return ShapeVerticalAlignment.Inline;
        }
        if (value == BookmarkStart.b("", 14))
        {
            return ShapeVerticalAlignment.Outside;
        }
        return ShapeVerticalAlignment.None;
    }
}
