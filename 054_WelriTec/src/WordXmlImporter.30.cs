/*
 * Reads picture layout settings from XML into DocPicture objects: relative sizing, aspect-ratio
 * locking, text wrapping, horizontal placement and lists of point pairs. Most readers share one
 * pattern. They check that the reader sits on the expected element and return early if it is
 * empty. They then walk forward through child nodes until the reader again reaches a node with the
 * starting element's local name, or hits end of file. Non-element nodes are stepped over, and
 * matching children update single picture properties, with ParseHorizontalOrigin,
 * ParseVerticalOrigin and ParseHorizontalAlignment converting raw values, while ReadPointPairs
 * opens its own reader over a memory stream.
 */
using System;
using System.IO;
using System.Xml;
using System.Globalization;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class WordXmlImporter : IDisposable
{
    /// <summary>
    /// Throws XmlException unless the reader is on the expected element, and an empty element
    /// leaves PreferRelative untouched. Inside, PreferRelative is only ever set to false, when a
    /// matching child carries a non-empty attribute equal to the compared value, so any other
    /// content keeps the picture's existing setting.
    /// </summary>
    private void ReadPreferRelative(XmlReader reader, DocPicture picture)
    {
        if (reader.LocalName != BookmarkStart.b("", 7))
            throw new XmlException(BookmarkStart.b("", 7));
        if (reader.IsEmptyElement)
            return;

        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        // The loop stops when the reader is back on a node with the opening element's local name,
        // normally its end tag, or at end of file, so truncated input cannot loop forever.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }

            if (reader.LocalName == BookmarkStart.b("", 7))
            {
                string value = reader.GetAttribute(BookmarkStart.b("", 7));
                if (!string.IsNullOrEmpty(value) && value == BookmarkStart.b("", 7))
                    picture.PreferRelative = false;
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Follows the same walk as ReadPreferRelative but can only set LockAspectRatio to true; an
    /// empty element leaves it unchanged.
    /// </summary>
    private void ReadLockAspectRatio(XmlReader reader, DocPicture picture)
    {
        if (reader.LocalName != BookmarkStart.b("", 1))
            throw new XmlException(BookmarkStart.b("", 1));
        if (reader.IsEmptyElement)
            return;

        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }

            if (reader.LocalName == BookmarkStart.b("", 1))
            {
                string value = reader.GetAttribute(BookmarkStart.b("", 1));
                // A missing attribute counts as a match too, so a bare matching child locks the
                // aspect ratio, while any other attribute value leaves the property as it was.
                if (value == null || value == BookmarkStart.b("", 1))
                    picture.LockAspectRatio = true;
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Only pictures under text change: the index becomes six minus the old index, so 10 becomes -4
    /// and 2 becomes 4. Null and other pictures are left alone.
    /// </summary>
    private void AdjustOrderIndex(DocPicture picture)
    {
        if (picture == null)
            return;
        if (picture.IsUnderText)
            picture.OrderIndex = -(picture.OrderIndex - 6);
    }

    /// <summary>
    /// The relation attribute is read from the outer element before its children; when it is
    /// missing or empty the method returns without reading any children, so WidthPercent is only
    /// set alongside RelationWidth.
    /// </summary>
    private void ReadWidthRelation(XmlReader reader, DocPicture picture)
    {
        if (reader.LocalName != BookmarkStart.b("", 2))
            throw new XmlException(BookmarkStart.b("", 2));
        if (reader.IsEmptyElement)
            return;

        string relation = reader.GetAttribute(BookmarkStart.b("", 2));
        if (string.IsNullOrEmpty(relation))
            return;
        picture.RelationWidth = ParseHorizontalOrigin(relation);

        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }

            if (reader.LocalName == BookmarkStart.b("", 2))
            {
                string percent = reader.ReadString();
                if (!string.IsNullOrEmpty(percent))
                    picture.WidthPercent = float.Parse(percent, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Same flow as ReadWidthRelation for the vertical side, using ParseVerticalOrigin for
    /// RelationHeight and the same division by 1000 for HeightPercent.
    /// </summary>
    private void ReadHeightRelation(XmlReader reader, DocPicture picture)
    {
        if (reader.LocalName != BookmarkStart.b("", 8))
            throw new XmlException(BookmarkStart.b("", 8));
        if (reader.IsEmptyElement)
            return;

        string relation = reader.GetAttribute(BookmarkStart.b("", 8));
        if (string.IsNullOrEmpty(relation))
            return;
        picture.RelationHeight = ParseVerticalOrigin(relation);

        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }

            if (reader.LocalName == BookmarkStart.b("", 8))
            {
                string percent = reader.ReadString();
                if (!string.IsNullOrEmpty(percent))
                    picture.HeightPercent = float.Parse(percent, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Reads one attribute of the current element without moving the reader; a missing or empty
    /// value, or one matching none of the compared strings, leaves TextWrappingType unchanged, and
    /// the first match in the chain wins.
    /// </summary>
    private void ReadTextWrapping(XmlReader reader, DocPicture picture)
    {
        string wrapping = reader.GetAttribute(BookmarkStart.b("", 0));
        if (string.IsNullOrEmpty(wrapping))
            return;

        if (wrapping == BookmarkStart.b("", 0))
            picture.TextWrappingType = TextWrappingType.Both;
        else if (wrapping == BookmarkStart.b("", 0))
            picture.TextWrappingType = TextWrappingType.Left;
        else if (wrapping == BookmarkStart.b("", 0))
            picture.TextWrappingType = TextWrappingType.Right;
        else if (wrapping == BookmarkStart.b("", 0))
            picture.TextWrappingType = TextWrappingType.Largest;
    }

    /// <summary>
    /// Returns a value instead of setting a picture, and anything unmatched, including a missing
    /// attribute, yields Both.
    /// </summary>
    private TextWrappingType ParseTextWrapping(XmlReader reader)
    {
        string wrapping = reader.GetAttribute(BookmarkStart.b("", 5));
        if (wrapping == BookmarkStart.b("", 5))
            return TextWrappingType.Left;
        if (wrapping == BookmarkStart.b("", 5))
            return TextWrappingType.Right;
        if (wrapping == BookmarkStart.b("", 5))
            return TextWrappingType.Largest;
        return TextWrappingType.Both;
    }

    /// <summary>
    /// Returns null when the root or its first child is empty or when no child supplies both
    /// coordinates; otherwise the array holds exactly the pairs found, in document order. flag is
    /// only assigned when the first child matches the checked name: false for either of two
    /// non-empty attribute values, true for anything else, including no attribute.
    /// </summary>
    private CoordinatePair[] ReadPointPairs(MemoryStream stream, ref bool flag)
    {
        XmlReader reader = XmlReaderFactory.cmi(stream);
        if (reader.IsEmptyElement)
            return null;

        string rootName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        if (reader.IsEmptyElement)
            return null;

        if (reader.LocalName == BookmarkStart.b("", 10))
        {
            string mode = reader.GetAttribute(BookmarkStart.b("", 10));
            if (!string.IsNullOrEmpty(mode) && (mode == BookmarkStart.b("", 10) || mode == BookmarkStart.b("", 10)))
                flag = false;
            else
                flag = true;
        }

        // Room for 50 pairs at first, doubled whenever full, so the 51st pair grows the buffer to
        // 100; the copy at the end trims it to count.
        CoordinatePair[] points = new CoordinatePair[50];
        int count = 0;
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != rootName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }

            string localName = reader.LocalName;
            if (localName == BookmarkStart.b("", 10) || localName == BookmarkStart.b("", 10))
            {
                string x = reader.GetAttribute(BookmarkStart.b("", 10));
                string y = reader.GetAttribute(BookmarkStart.b("", 10));
                // Elements missing either coordinate are skipped entirely rather than recorded
                // with a zero.
                if (!string.IsNullOrEmpty(x) && !string.IsNullOrEmpty(y))
                {
                    if (count == points.Length)
                        Array.Resize(ref points, points.Length * 2);
                    points[count] = new CoordinatePair(
                        new EdgeStyle(int.Parse(x, NumberStyles.Float, CultureInfo.InvariantCulture), false),
                        new EdgeStyle(int.Parse(y, NumberStyles.Float, CultureInfo.InvariantCulture), false));
                    count++;
                }
            }
            reader.Read();
            SkipToElement(reader);
        }

        if (count <= 0)
            return null;

        CoordinatePair[] result = new CoordinatePair[count];
        for (int i = 0; i < count; i++)
            result[i] = points[i];
        return result;
    }

    /// <summary>
    /// The origin attribute is applied before any child is read, so it stays set even if a later
    /// child makes parsing throw. Children then supply alignment text, converted through
    /// ParseHorizontalAlignment, or a numeric offset.
    /// </summary>
    private void ReadHorizontalPosition(XmlReader reader, DocPicture picture)
    {
        if (reader.LocalName != BookmarkStart.b("", 18))
            throw new XmlException(BookmarkStart.b("", 18));
        if (reader.IsEmptyElement)
            return;

        string elementName = reader.LocalName;
        string origin = reader.GetAttribute(BookmarkStart.b("", 18));
        if (origin != null)
            picture.HorizontalOrigin = ParseHorizontalOrigin(origin);

        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }

            string localName = reader.LocalName;
            if (localName == BookmarkStart.b("", 18))
            {
                string alignment = reader.ReadString();
                if (alignment != null)
                    picture.HorizontalAlignment = ParseHorizontalAlignment(alignment);
            }
            else if (localName == BookmarkStart.b("", 18))
            {
                float position = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                // A parsed value equal to float.MaxValue leaves HorizontalPosition unchanged;
                // anything else is divided by 12700, so 254000 becomes 20.
                if (position != float.MaxValue)
                    picture.HorizontalPosition = position / 12700f;
            }
            reader.Read();
            SkipToElement(reader);
        }
    }
}
