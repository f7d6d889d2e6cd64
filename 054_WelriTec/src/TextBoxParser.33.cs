/*
 * Reads picture layout settings from XML into a DocPicture: relative sizing, aspect-ratio locking,
 * text wrapping and a wrap polygon's point list. The Read methods share one pattern: they throw
 * XmlException unless the reader sits on the expected element, return at once for an empty
 * element, then step through child nodes until the reader returns to an element with the starting
 * name or reaches EOF. Each read is followed by SkipWhitespace, so loop checks only see meaningful
 * nodes. AdjustZOrder and ParseTextWrapping change or return values without consuming any input.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class TextBoxParser : IDisposable
{
    /// <summary>
    /// The reader must be positioned on the options element; on return it rests on the node that
    /// ended the loop, so the caller continues from there.
    /// </summary>
    private void ReadPictureOptions(XmlReader reader, DocPicture pic)
    {
        if (reader.LocalName != BookmarkStart.b("", 4))
            throw new XmlException(BookmarkStart.b("", 4));
        // An empty element has no children to inspect, so PreferRelative keeps whatever value it
        // already had.
        if (reader.IsEmptyElement)
            return;
        // The start name is saved before Read moves the reader, because the loop stops when that
        // name comes up again.
        string endName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        // The EOF check keeps malformed input without a closing element from looping forever.
        while (reader.LocalName != endName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == BookmarkStart.b("", 4))
            {
                string value = reader.GetAttribute(BookmarkStart.b("", 4));
                if (!string.IsNullOrEmpty(value) && value == BookmarkStart.b("", 4))
                    pic.PreferRelative = false;
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// LockAspectRatio is only ever set to true here, never cleared, so a prior true value
    /// survives.
    /// </summary>
    private void ReadLockAspectRatio(XmlReader reader, DocPicture pic)
    {
        if (reader.LocalName != BookmarkStart.b("", 18))
            throw new XmlException(BookmarkStart.b("", 18));
        if (reader.IsEmptyElement)
            return;
        string endName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != endName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == BookmarkStart.b("", 18))
            {
                string value = reader.GetAttribute(BookmarkStart.b("", 18));
                // A missing attribute counts the same as the matching value, so a bare child
                // element is enough to lock the ratio.
                if (value == null || value == BookmarkStart.b("", 18))
                    pic.LockAspectRatio = true;
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Only pictures placed under text are changed, and the formula flips the sign after the
    /// offset. For example, an OrderIndex of 10 becomes -(10 - 6) = -4, and 2 becomes 4.
    /// </summary>
    private void AdjustZOrder(DocPicture pic)
    {
        if (pic == null)
            return;
        if (pic.IsUnderText)
            pic.OrderIndex = -(pic.OrderIndex - 6L);
    }

    /// <summary>
    /// When the relative-from attribute is missing, the method returns before reading any children,
    /// so the reader stays on the start element.
    /// </summary>
    private void ReadWidth(XmlReader reader, DocPicture pic)
    {
        if (reader.LocalName != BookmarkStart.b("", 1))
            throw new XmlException(BookmarkStart.b("", 1));
        if (reader.IsEmptyElement)
            return;
        // The attribute is read before Read, while the reader still sits on the start element.
        string relativeFrom = reader.GetAttribute(BookmarkStart.b("", 1));
        if (string.IsNullOrEmpty(relativeFrom))
            return;
        pic.RelationWidth = ParseHorizontalOrigin(relativeFrom);
        string endName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != endName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == BookmarkStart.b("", 1))
            {
                // ReadString consumes the text content, and the value is divided by 1000. For
                // example, the text "50000" gives a WidthPercent of 50.
                string value = reader.ReadString();
                if (!string.IsNullOrEmpty(value))
                    pic.WidthPercent = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// ReadHeight mirrors ReadWidth but uses ParseVerticalOrigin and sets RelationHeight and
    /// HeightPercent.
    /// </summary>
    private void ReadHeight(XmlReader reader, DocPicture pic)
    {
        if (reader.LocalName != BookmarkStart.b("", 5))
            throw new XmlException(BookmarkStart.b("", 5));
        if (reader.IsEmptyElement)
            return;
        string relativeFrom = reader.GetAttribute(BookmarkStart.b("", 5));
        if (string.IsNullOrEmpty(relativeFrom))
            return;
        pic.RelationHeight = ParseVerticalOrigin(relativeFrom);
        string endName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != endName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == BookmarkStart.b("", 5))
            {
                // Parsing uses the invariant culture, so a decimal point is read the same way on
                // every system locale; text that is not a number throws FormatException.
                string value = reader.ReadString();
                if (!string.IsNullOrEmpty(value))
                    pic.HeightPercent = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Reads the attribute from the reader's current element without moving the reader; any
    /// unmatched value leaves TextWrappingType unchanged.
    /// </summary>
    private void ReadTextWrapping(XmlReader reader, DocPicture pic)
    {
        string wrapText = reader.GetAttribute(BookmarkStart.b("", 19));
        if (string.IsNullOrEmpty(wrapText))
            return;
        if (wrapText == BookmarkStart.b("", 19))
            pic.TextWrappingType = TextWrappingType.Both;
        else if (wrapText == BookmarkStart.b("", 19))
            pic.TextWrappingType = TextWrappingType.Left;
        else if (wrapText == BookmarkStart.b("", 19))
            pic.TextWrappingType = TextWrappingType.Right;
        else if (wrapText == BookmarkStart.b("", 19))
            pic.TextWrappingType = TextWrappingType.Largest;
    }

    private TextWrappingType ParseTextWrapping(XmlReader reader)
    {
        string wrapText = reader.GetAttribute(BookmarkStart.b("", 15));
        if (wrapText == BookmarkStart.b("", 15))
            return TextWrappingType.Left;
        if (wrapText == BookmarkStart.b("", 15))
            return TextWrappingType.Right;
        if (wrapText == BookmarkStart.b("", 15))
            return TextWrappingType.Largest;
        // Unlike ReadTextWrapping, any unmatched or missing value falls back to Both instead of
        // leaving the old value in place.
        return TextWrappingType.Both;
    }

    /// <summary>
    /// The flag is written only when the first child has the tested name, so otherwise the caller's
    /// value passes through untouched.
    /// </summary>
    private AttributePair[] ReadPointList(MemoryStream stream, ref bool flag)
    {
        // A new reader is created over the stream, so the stream's current position decides which
        // element is parsed.
        XmlReader reader = DocumentIoHelpers.CreateXmlReader(stream);
        if (reader.IsEmptyElement)
            return null;
        string endName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        if (reader.IsEmptyElement)
            return null;
        if (reader.LocalName == BookmarkStart.b("", 6))
        {
            string value = reader.GetAttribute(BookmarkStart.b("", 6));
            if (!string.IsNullOrEmpty(value)
                && (value == BookmarkStart.b("", 6) || value == BookmarkStart.b("", 6)))
                flag = false;
            else
                flag = true;
        }
        // The buffer starts with 50 slots and doubles when full, so 51 points grow it to 100.
        AttributePair[] points = new AttributePair[50];
        int count = 0;
        // The loop ends at the first end element of any name, not just the matching close tag.
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != endName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == BookmarkStart.b("", 6) || name == BookmarkStart.b("", 6))
                {
                    string x = reader.GetAttribute(BookmarkStart.b("", 6));
                    string y = reader.GetAttribute(BookmarkStart.b("", 6));
                    // A point that lacks either coordinate is skipped rather than failing the
                    // whole list.
                    if (!string.IsNullOrEmpty(x) && !string.IsNullOrEmpty(y))
                    {
                        if (count == points.Length)
                            Array.Resize(ref points, points.Length * 2);
                        points[count] = new AttributePair(
                            new CoordinateValue(int.Parse(x, NumberStyles.Float, CultureInfo.InvariantCulture), false),
                            new CoordinateValue(int.Parse(y, NumberStyles.Float, CultureInfo.InvariantCulture), false));
                        count++;
                    }
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
        // An empty list returns null rather than a zero-length array.
        if (count <= 0)
            return null;
        // The result is trimmed to the exact count, so callers never see unused null slots from
        // the buffer.
        AttributePair[] result = new AttributePair[count];
        for (int i = 0; i < count; i++)
            result[i] = points[i];
        return result;
    }
}
