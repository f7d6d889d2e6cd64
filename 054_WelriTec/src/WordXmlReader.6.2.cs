/*
 * Reads drawing settings for a DocPicture from XML: relative sizing and aspect-ratio flags,
 * relative width and height with percentages, the wrapping side, and wrap polygon points from a
 * separate stream. The element readers share one pattern. Each checks the current element's local
 * name and returns at once on an empty element. It then steps through child nodes with Read and
 * SkipWhitespace until a node named like the parent, or end of input, and acts only on the child
 * it wants. Results go onto the picture, except for ParseWrapText and ReadWrapPolygon, which
 * return theirs.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// The reader must be on an AntiAlias element, or XmlException is thrown. This can only clear
    /// PreferRelative, when a PreferRelativeSize child has Width "1"; other values or a missing
    /// attribute keep the existing value.
    /// </summary>
    private void ReadPreferRelative(XmlReader reader, DocPicture picture)
    {
        if (reader.LocalName != "AntiAlias")
        {
            throw new XmlException("外部ＤＩＤが指定されています。");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string text = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        // The loop ends at the first node named like the parent, normally its end tag, or at end
        // of input.
        while (reader.LocalName != text && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            if (reader.LocalName == "PreferRelativeSize")
            {
                string attribute = reader.GetAttribute("Width");
                if (attribute == "1")
                {
                    ((ShapeObject)picture).PreferRelative = false;
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// This follows the same walk, but a LockAspectRatio child sets the flag to true when Width is
    /// absent or "1"; nothing here sets it to false.
    /// </summary>
    private void ReadLockAspectRatio(XmlReader reader, DocPicture picture)
    {
        if (reader.LocalName != "AntiAlias")
        {
            throw new XmlException("外部ＤＩＤが指定されています。");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string text = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != text && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            if (reader.LocalName == "LockAspectRatio")
            {
                string attribute = reader.GetAttribute("Width");
                if (attribute == null || attribute == "1")
                {
                    picture.LockAspectRatio = true;
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// For a picture under text, OrderIndex becomes 6 minus its old value: 10 becomes -4 and 2
    /// becomes 4. Other pictures, and a null picture, are left alone.
    /// </summary>
    private void AdjustOrderIndex(DocPicture picture)
    {
        if (picture == null)
        {
            return;
        }
        bool isUnderText = picture.IsUnderText;
        if (isUnderText)
        {
            picture.OrderIndex = -(picture.OrderIndex - 6);
        }
    }

    /// <summary>
    /// The reader must be on an Id element. An empty element, or a missing or empty Id attribute,
    /// returns before anything is read, so the picture and the reader position stay unchanged.
    /// </summary>
    private void ReadRelativeWidth(XmlReader reader, DocPicture picture)
    {
        if (reader.LocalName != "Id")
        {
            throw new XmlException("外部ＤＩＤが指定されています。");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string text = reader.GetAttribute("Id");
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        picture.RelationWidth = ParseHorizontalOrigin(text);
        string localName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != localName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            if (reader.LocalName == "PctWidth")
            {
                // ReadString leaves the reader on the PctWidth end tag, so the loop continues and
                // the following Read moves past it.
                string value = reader.ReadString();
                if (!string.IsNullOrEmpty(value))
                {
                    // The text is divided by 1000, so "50000" gives 50 and "12500" gives 12.5.
                    // Text that is not a number makes float.Parse throw, after RelationWidth has
                    // already been set.
                    float num = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                    picture.WidthPercent = num;
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// This mirrors ReadRelativeWidth for height, taking RelationHeight from the Id attribute and
    /// HeightPercent from a PctHeight child with the same division by 1000.
    /// </summary>
    private void ReadRelativeHeight(XmlReader reader, DocPicture picture)
    {
        if (reader.LocalName != "Id")
        {
            throw new XmlException("外部ＤＩＤが指定されています。");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string text = reader.GetAttribute("Id");
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        picture.RelationHeight = ParseVerticalOrigin(text);
        string localName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != localName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            if (reader.LocalName == "PctHeight")
            {
                string value = reader.ReadString();
                if (!string.IsNullOrEmpty(value))
                {
                    float num = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                    picture.HeightPercent = num;
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Only the four known Increment values change TextWrappingType; a missing, empty or unknown
    /// value keeps the current setting.
    /// </summary>
    private void ReadWrapText(XmlReader reader, DocPicture picture)
    {
        string attribute = reader.GetAttribute("Increment");
        if (string.IsNullOrEmpty(attribute))
        {
            return;
        }
        if (attribute == "both")
        {
            picture.TextWrappingType = TextWrappingType.Both;
            return;
        }
        if (attribute == "left")
        {
            picture.TextWrappingType = TextWrappingType.Left;
            return;
        }
        if (attribute == "right")
        {
            picture.TextWrappingType = TextWrappingType.Right;
            return;
        }
        if (attribute == "largest")
        {
            picture.TextWrappingType = TextWrappingType.Largest;
        }
    }

    /// <summary>
    /// Unlike ReadWrapText, this always returns a value, and a missing or unknown Increment gives
    /// Both.
    /// </summary>
    private TextWrappingType ParseWrapText(XmlReader reader)
    {
        string attribute = reader.GetAttribute("Increment");
        if (attribute == "left")
        {
            return TextWrappingType.Left;
        }
        if (attribute == "right")
        {
            return TextWrappingType.Right;
        }
        if (attribute == "largest")
        {
            return TextWrappingType.Largest;
        }
        return TextWrappingType.Both;
    }

    private ColumnBounds[] ReadWrapPolygon(MemoryStream stream, ref bool isEdited)
    {
        XmlReader reader = XmlReaderFactory.Create(stream);
        if (reader.IsEmptyElement)
        {
            return null;
        }
        string localName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        if (reader.IsEmptyElement)
        {
            return null;
        }
        if (reader.LocalName == "WrapPolygon")
        {
            string attribute = reader.GetAttribute("Edited");
            // A missing Edited attribute counts as edited, and only "0" or "false" give false. If
            // this child is not WrapPolygon, isEdited keeps the caller's value.
            isEdited = attribute != "0" && attribute != "false";
        }
        // The buffer starts at 50 and doubles when full, so a 51st point grows it to 100. The copy
        // below trims it to count items, and zero points return null.
        ColumnBounds[] points = new ColumnBounds[50];
        int count = 0;
        // The walk stops at the first end tag of any element, or at a node named like the root.
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != localName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            string name = reader.LocalName;
            if (name == "Start" || name == "LineTo")
            {
                string x = reader.GetAttribute("X");
                string y = reader.GetAttribute("Y");
                // A point missing either coordinate is skipped instead of failing the read.
                if (!string.IsNullOrEmpty(x) && !string.IsNullOrEmpty(y))
                {
                    if (count == points.Length)
                    {
                        Array.Resize(ref points, points.Length * 2);
                    }
                    points[count] = new ColumnBounds(
                        new BoundValue(int.Parse(x, NumberStyles.Float, CultureInfo.InvariantCulture), false),
                        new BoundValue(int.Parse(y, NumberStyles.Float, CultureInfo.InvariantCulture), false));
                    count++;
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
        if (count <= 0)
        {
            return null;
        }
        ColumnBounds[] result = new ColumnBounds[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = points[i];
        }
        return result;
    }
}
