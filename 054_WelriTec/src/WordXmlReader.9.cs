/*
 * Reads the positioning of floating text boxes and pictures from an XmlReader and turns the string
 * values found there into layout enum values. Each Read method checks that the reader is on the
 * expected element and returns at once if that element is empty. It then takes the origin from an
 * attribute and walks the child elements, using one child's text as an alignment and another's as
 * a numeric offset. The Parse helpers map those strings to enums, and MatchesAttributeValue checks
 * one attribute against a namespace URI stored in namespaceUris.
 */
using System;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Fills the horizontal origin, alignment and position of a text box; on return the reader has
    /// passed the children it walked, and an empty element changes nothing.
    /// </summary>
    private void ReadTextBoxShape(XmlReader reader, WelriTec.Fields.TextBox textBox)
    {
        string alignment = null;
        string origin = null;
        // float.MaxValue marks "no offset read"; an offset is assigned only when the parsed value
        // differs from it.
        float position = float.MaxValue;
        string name = null;

        // Starting on any other element is treated as malformed input, not skipped.
        if (reader.LocalName != BookmarkStart.b("", 10))
        {
            throw new XmlException(BookmarkStart.b("", 10));
        }

        if (reader.IsEmptyElement)
            return;

        origin = reader.GetAttribute(BookmarkStart.b("", 10));

        // The origin is assigned only when the attribute is present, so an existing
        // HorizontalOrigin is kept otherwise.
        if (origin != null)
            textBox.Format.HorizontalOrigin = ParseHorizontalOrigin(origin);

        reader.Read();
        SkipToElement(reader);

        // The loop ends at the first end tag or at an element with the stop name, whichever comes
        // first.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == BookmarkStart.b("", 10))
                break;

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                name = reader.LocalName;

                if (name == BookmarkStart.b("", 10))
                {
                    // ReadString collects the element's text and leaves the reader on its end tag,
                    // which the Read below steps past.
                    alignment = reader.ReadString();

                    if (alignment != null)
                        textBox.Format.HorizontalAlignment = ParseHorizontalAlignment(alignment);
                }
                else if (name == BookmarkStart.b("", 10))
                {
                    // Parsed with the current culture's number format, unlike the vertical
                    // readers, which use the invariant culture.
                    position = float.Parse(reader.ReadString());

                    if (position != float.MaxValue)
                        textBox.Format.HorizontalPosition = (int)Math.Round(position / 12700);
                }

                reader.Read();
            }

            // Called after every step, so the loop test always sees the node that SkipToElement
            // leaves.
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Vertical counterpart of ReadTextBoxShape, writing VerticalOrigin, VerticalAlignment and
    /// VerticalPosition of the text box's Format.
    /// </summary>
    private void ReadTextBoxVerticalLayout(XmlReader reader, WelriTec.Fields.TextBox textBox)
    {
        string alignment = null;
        string origin = null;
        float position = float.MaxValue;
        string name = null;

        if (reader.LocalName != BookmarkStart.b("", 12))
        {
            throw new XmlException(BookmarkStart.b("", 12));
        }

        if (reader.IsEmptyElement)
            return;

        origin = reader.GetAttribute(BookmarkStart.b("", 12));
        // Unlike the horizontal reader, the origin is assigned even when the attribute is missing
        // and origin is null.
        textBox.Format.VerticalOrigin = ParseVerticalOrigin(origin);

        reader.Read();
        SkipToElement(reader);

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == BookmarkStart.b("", 12))
                break;

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                name = reader.LocalName;

                if (name == BookmarkStart.b("", 12))
                {
                    alignment = reader.ReadString();

                    if (alignment != null)
                        textBox.Format.VerticalAlignment = ParseVerticalAlignment(alignment);
                }
                else if (name == BookmarkStart.b("", 12))
                {
                    // The invariant culture makes the decimal separator '.' whatever the thread
                    // culture, so "19050.5" parses the same everywhere.
                    position = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);

                    if (position != float.MaxValue)
                        textBox.Format.VerticalPosition = (int)Math.Round(position / 12700);
                }

                reader.Read();
            }

            SkipToElement(reader);
        }
    }

    private ShapeHorizontalAlignment ParseHorizontalAlignment(string value)
    {
        if (value == BookmarkStart.b("", 8))
            return ShapeHorizontalAlignment.Center;
        if (value == BookmarkStart.b("", 8))
            return ShapeHorizontalAlignment.Left;
        if (value == BookmarkStart.b("", 8))
            return ShapeHorizontalAlignment.Right;
        if (value == BookmarkStart.b("", 8))
            return ShapeHorizontalAlignment.Inside;
        if (value == BookmarkStart.b("", 8))
            return ShapeHorizontalAlignment.Outside;

        return ShapeHorizontalAlignment.None;
    }

    /// <summary>
    /// Page accepts one string and each other origin two; a value matching none of them gives
    /// Margin.
    /// </summary>
    private HorizontalOrigin ParseHorizontalOrigin(string value)
    {
        if (value == BookmarkStart.b("", 16))
            return HorizontalOrigin.Page;
        if (value == BookmarkStart.b("", 16) || value == BookmarkStart.b("", 16))
            return HorizontalOrigin.Column;
        if (value == BookmarkStart.b("", 16) || value == BookmarkStart.b("", 16))
            return HorizontalOrigin.Character;
        if (value == BookmarkStart.b("", 16) || value == BookmarkStart.b("", 16))
            return HorizontalOrigin.LeftMarginArea;
        if (value == BookmarkStart.b("", 16) || value == BookmarkStart.b("", 16))
            return HorizontalOrigin.RightMarginArea;
        if (value == BookmarkStart.b("", 16) || value == BookmarkStart.b("", 16))
            return HorizontalOrigin.InnerMarginArea;
        if (value == BookmarkStart.b("", 16) || value == BookmarkStart.b("", 16))
            return HorizontalOrigin.OuterMarginArea;

        return HorizontalOrigin.Margin;
    }

    /// <summary>
    /// Maps a break's clear value to Left, Right or All; any other string gives None.
    /// </summary>
    private LineBreakClear ParseLineBreakClear(string value)
    {
        if (value == BookmarkStart.b("", 18))
            return LineBreakClear.Left;
        if (value == BookmarkStart.b("", 18))
            return LineBreakClear.Right;
        if (value == BookmarkStart.b("", 18))
            return LineBreakClear.All;

        return LineBreakClear.None;
    }

    /// <summary>
    /// Reads a picture's vertical origin, alignment and position; the loop ends differently from
    /// the text box readers.
    /// </summary>
    private void ReadPictureVerticalLayout(XmlReader reader, WelriTec.Fields.DocPicture picture)
    {
        string elementName = null;
        string alignment = null;
        string origin = null;
        float position = float.MaxValue;
        string name = null;

        if (reader.LocalName != BookmarkStart.b("", 9))
        {
            throw new XmlException(BookmarkStart.b("", 9));
        }

        if (reader.IsEmptyElement)
            return;

        // Saved so that the loop can stop when the reader comes back to this element's own end
        // tag.
        elementName = reader.LocalName;
        origin = reader.GetAttribute(BookmarkStart.b("", 9));
        picture.VerticalOrigin = ParseVerticalOrigin(origin);

        reader.Read();
        SkipToElement(reader);

        // EOF guards against a truncated document, where the closing tag would never be reached.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                name = reader.LocalName;

                if (name == BookmarkStart.b("", 9))
                {
                    alignment = reader.ReadString();

                    if (alignment != null)
                        picture.VerticalAlignment = ParseVerticalAlignment(alignment);
                }
                else if (name == BookmarkStart.b("", 9))
                {
                    position = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);

                    if (position != float.MaxValue)
                        picture.VerticalPosition = position / 12700;
                }

                reader.Read();
            }

            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Checks the fixed values in order; the first match wins, and any unmatched string gives None.
    /// </summary>
    private ShapeVerticalAlignment ParseVerticalAlignment(string value)
    {
        if (value == BookmarkStart.b("", 12))
            return ShapeVerticalAlignment.Top;
        if (value == BookmarkStart.b("", 12))
            return ShapeVerticalAlignment.Bottom;
        if (value == BookmarkStart.b("", 12))
            return ShapeVerticalAlignment.Center;
        if (value == BookmarkStart.b("", 12))
            return ShapeVerticalAlignment.Inside;
        if (value == BookmarkStart.b("", 12))
            return ShapeVerticalAlignment.Inline;
        if (value == BookmarkStart.b("", 12))
            return ShapeVerticalAlignment.Outside;

        return ShapeVerticalAlignment.None;
    }

    /// <summary>
    /// Some origins accept either of two strings; any value that matches none of them gives Margin.
    /// </summary>
    private VerticalOrigin ParseVerticalOrigin(string value)
    {
        if (value == BookmarkStart.b("", 0))
            return VerticalOrigin.Page;
        if (value == BookmarkStart.b("", 0))
            return VerticalOrigin.Paragraph;
        if (value == BookmarkStart.b("", 0) || value == BookmarkStart.b("", 0))
            return VerticalOrigin.Line;
        if (value == BookmarkStart.b("", 0) || value == BookmarkStart.b("", 0))
            return VerticalOrigin.TopMarginArea;
        if (value == BookmarkStart.b("", 0) || value == BookmarkStart.b("", 0))
            return VerticalOrigin.BottomMarginArea;
        if (value == BookmarkStart.b("", 0) || value == BookmarkStart.b("", 0))
            return VerticalOrigin.InnerMarginArea;
        if (value == BookmarkStart.b("", 0) || value == BookmarkStart.b("", 0))
            return VerticalOrigin.OuterMarginArea;

        return VerticalOrigin.Margin;
    }

    /// <summary>
    /// Returns true only when the reader reaches the expected element and its attribute equals the
    /// URI stored in namespaceUris under the given key.
    /// </summary>
    private bool MatchesAttributeValue(XmlReader reader)
    {
        string value = null;

        // FindElement moves the reader; if it does not stop on the expected element, the method
        // returns false without reading any attribute.
        FindElement(reader, BookmarkStart.b("", 14), BookmarkStart.b("", 14));

        if (reader.LocalName != BookmarkStart.b("", 14))
            return false;

        value = reader.GetAttribute(BookmarkStart.b("", 14));
        // The reader is moved on again before the comparison, so it has advanced past the checked
        // element whether the result is true or false.
        FindElement(reader, BookmarkStart.b("", 14), BookmarkStart.b("", 14));

        // A missing attribute counts as no match.
        if (value == null)
            return false;

        if (value == namespaceUris[BookmarkStart.b("", 14)])
            return true;

        return false;
    }
}
