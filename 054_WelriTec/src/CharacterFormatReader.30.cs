/*
 * Reads picture settings from XML markup into a DocPicture: fill and lock flags, relative width
 * and height, text wrapping, and a list of path points. Most parsers require the reader to be on a
 * named start element and throw XmlException otherwise. They return at once on an empty element,
 * then walk the children with Read and SkipWhitespace until a node has the starting local name or
 * input ends. Each method writes only what it finds, so other properties keep their values.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;

internal partial class CharacterFormatReader : IDisposable
{
    /// <summary>
    /// The picture changes only when an imagedata child's opacity attribute is exactly "relid",
    /// which sets PreferRelative to false. Any other value, or no attribute, leaves it untouched.
    /// </summary>
    private void ParsePreferRelative(XmlReader reader, WelriTec.Fields.DocPicture picture)
    {
        if (reader.LocalName != "Fill")
        {
            throw new XmlException("Unexpected Element.");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string endName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        // endName is saved before Read moves on, so the loop ends at the matching close tag; the
        // EOF check stops it on truncated input.
        while (reader.LocalName != endName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "imagedata")
            {
                string attribute = reader.GetAttribute("opacity");
                if (!string.IsNullOrEmpty(attribute) && attribute == "relid")
                {
                    picture.PreferRelative = false;
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// A lock-aspect-ratio child sets LockAspectRatio to true when aspectratio is missing or "t".
    /// Other values leave it unchanged and never reset it to false.
    /// </summary>
    private void ParseLockAspectRatio(XmlReader reader, WelriTec.Fields.DocPicture picture)
    {
        if (reader.LocalName != "Lock")
        {
            throw new XmlException("Unexpected Element.");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string endName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != endName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "lock-aspect-ratio")
            {
                string attribute = reader.GetAttribute("aspectratio");
                if (attribute == null || attribute == "t")
                {
                    picture.LockAspectRatio = true;
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// For pictures under text, OrderIndex becomes -(index - 6): 10 becomes -4 and 2 becomes 4, so
    /// applying it twice restores the value. Null or above-text pictures are left alone.
    /// </summary>
    private void InvertOrderIndex(WelriTec.Fields.DocPicture picture)
    {
        if (picture == null)
        {
            return;
        }
        bool isUnderText = picture.IsUnderText;
        if (isUnderText)
        {
            picture.OrderIndex = -(picture.OrderIndex - 6L);
        }
    }

    private void ParseRelativeWidth(XmlReader reader, WelriTec.Fields.DocPicture picture)
    {
        if (reader.LocalName != "imagedata")
        {
            throw new XmlException("Unexpected Element.");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The width attribute is read while still on imagedata. If it is missing or empty, the
        // method returns before reading children, so WidthPercent is set only when an origin is
        // present too.
        string attribute = reader.GetAttribute("width");
        if (string.IsNullOrEmpty(attribute))
        {
            return;
        }
        picture.RelationWidth = ParseHorizontalOrigin(attribute);
        string endName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != endName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "Fill")
            {
                // The Fill text is parsed in invariant culture and divided by 1000, so "50000"
                // gives a WidthPercent of 50.
                string text = reader.ReadString();
                if (!string.IsNullOrEmpty(text))
                {
                    float num = float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                    picture.WidthPercent = num;
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Mirrors ParseRelativeWidth for height, using ParseVerticalOrigin and HeightPercent.
    /// </summary>
    private void ParseRelativeHeight(XmlReader reader, WelriTec.Fields.DocPicture picture)
    {
        if (reader.LocalName != "imagedata")
        {
            throw new XmlException("Unexpected Element.");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string attribute = reader.GetAttribute("height");
        if (string.IsNullOrEmpty(attribute))
        {
            return;
        }
        picture.RelationHeight = ParseVerticalOrigin(attribute);
        string endName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != endName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "Fill")
            {
                string text = reader.ReadString();
                if (!string.IsNullOrEmpty(text))
                {
                    float num = float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                    picture.HeightPercent = num;
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// The attribute name and every compared value come from BookmarkStart.b calls. The first
    /// matching branch wins, and an absent, empty or unmatched value leaves TextWrappingType as it
    /// was.
    /// </summary>
    private void ParseTextWrapping(XmlReader reader, WelriTec.Fields.DocPicture picture)
    {
        string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 5));
        if (string.IsNullOrEmpty(value))
        {
            return;
        }
        if (value == WelriTec.BookmarkStart.b("", 5))
        {
            picture.TextWrappingType = WelriTec.Documents.TextWrappingType.Both;
        }
        else if (value == WelriTec.BookmarkStart.b("", 5))
        {
            picture.TextWrappingType = WelriTec.Documents.TextWrappingType.Left;
        }
        else if (value == WelriTec.BookmarkStart.b("", 5))
        {
            picture.TextWrappingType = WelriTec.Documents.TextWrappingType.Right;
        }
        else if (value == WelriTec.BookmarkStart.b("", 5))
        {
            picture.TextWrappingType = WelriTec.Documents.TextWrappingType.Largest;
        }
    }

    /// <summary>
    /// Returns a value instead of writing to the picture; a missing attribute or one matching no
    /// branch yields Both.
    /// </summary>
    private WelriTec.Documents.TextWrappingType GetTextWrappingType(XmlReader reader)
    {
        string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 14));
        if (value == null)
        {
            return WelriTec.Documents.TextWrappingType.Both;
        }
        if (value == WelriTec.BookmarkStart.b("", 14))
        {
            return WelriTec.Documents.TextWrappingType.Left;
        }
        if (value == WelriTec.BookmarkStart.b("", 14))
        {
            return WelriTec.Documents.TextWrappingType.Right;
        }
        if (value == WelriTec.BookmarkStart.b("", 14))
        {
            return WelriTec.Documents.TextWrappingType.Largest;
        }
        return WelriTec.Documents.TextWrappingType.Both;
    }

    /// <summary>
    /// Reads IsEmptyElement and LocalName on the new reader at once, so it expects the stream to
    /// begin with the root element. Returns null when the root or its first child is empty, or when
    /// no point is found.
    /// </summary>
    private PathPoint2[] ReadAnchorPairs(MemoryStream stream, ref bool enabled)
    {
        XmlReader reader = XmlReaderFactory.cnm(stream);
        if (reader.IsEmptyElement)
        {
            return null;
        }
        string endName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        if (reader.IsEmptyElement)
        {
            return null;
        }
        // enabled is written only when the first child is path: false for arrowok "limo" or
        // "strok", and true otherwise, including a missing attribute. With any other first child,
        // the caller's value is kept.
        if (reader.LocalName == "path")
        {
            string value = reader.GetAttribute("arrowok");
            if (string.IsNullOrEmpty(value))
            {
                enabled = true;
            }
            else if (value == "limo" || value == "strok")
            {
                enabled = false;
            }
            else
            {
                enabled = true;
            }
        }
        PathPoint2[] points = new PathPoint2[50];
        int count = 0;
        // The walk stops at the first end element or at a node named like the root.
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != endName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                // Only m and r elements with both x and y add a point. Coordinates are parsed as
                // integers in invariant culture.
                if (localName == "m" || localName == "r")
                {
                    string x = reader.GetAttribute("x");
                    string y = reader.GetAttribute("y");
                    if (!string.IsNullOrEmpty(x) && !string.IsNullOrEmpty(y))
                    {
                        // The buffer starts at 50 slots and doubles when full, so the 51st point
                        // grows it to 100.
                        if (count == points.Length)
                        {
                            Array.Resize(ref points, points.Length * 2);
                        }
                        points[count] = new PathPoint2(new TitledValue(int.Parse(x, NumberStyles.Float, CultureInfo.InvariantCulture), false), new TitledValue(int.Parse(y, NumberStyles.Float, CultureInfo.InvariantCulture), false));
                        count++;
                    }
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
        if (count <= 0)
        {
            return null;
        }
        // Copies only the filled slots, so the array length equals the number of points read.
        PathPoint2[] result = new PathPoint2[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = points[i];
        }
        return result;
    }
}
