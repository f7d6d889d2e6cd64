/*
 * Reads picture and shape settings from XML into a DocPicture, and reads a list of coordinate
 * pairs from a separate stream. Most Read methods expect the caller to have placed the XmlReader
 * on a particular start element and throw XmlException if it is on any other. They return at once
 * on a self-closing element. Otherwise they step through the children until they reach a node with
 * the same local name as the start element, or the end of the input. Each matching child writes
 * one property. ReadGridColumns makes its own reader over a MemoryStream and returns the parsed
 * pairs, or null.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class WordDocumentReader : IDisposable
{
    /// <summary>
    /// Clears PreferRelative on the picture when a matching child has the expected attribute value.
    /// A missing or empty attribute leaves the property unchanged.
    /// </summary>
    private void ReadPictureShapeFlags(XmlReader reader, DocPicture picture)
    {
        if (reader.LocalName != ColumnCollection.GetString("", 3))
        {
            throw new XmlException(ColumnCollection.GetString("", 3));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        // The loop ends at the first node whose local name matches the start element, which is
        // normally its end tag, or at EOF if no such node comes.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ColumnCollection.GetString("", 3))
            {
                string value = reader.GetAttribute(ColumnCollection.GetString("", 3));
                if (!string.IsNullOrEmpty(value) && value == ColumnCollection.GetString("", 3))
                {
                    ((ShapeObject)picture).PreferRelative = false;
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Sets LockAspectRatio when a matching child is found. The property is only ever set to true
    /// here and is never cleared.
    /// </summary>
    private void ReadLockedPicture(XmlReader reader, DocPicture picture)
    {
        if (reader.LocalName != ColumnCollection.GetString("", 13))
        {
            throw new XmlException(ColumnCollection.GetString("", 13));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ColumnCollection.GetString("", 13))
            {
                string value = reader.GetAttribute(ColumnCollection.GetString("", 13));
                // An absent attribute (null) counts the same as the expected value, so a bare
                // child element still locks the aspect ratio.
                if (value == null || value == ColumnCollection.GetString("", 13))
                {
                    picture.LockAspectRatio = true;
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// For pictures placed under text, OrderIndex becomes 6 minus its old value: 10 becomes -4 and
    /// 2 becomes 4. Running this twice gives back the original index, so it must be applied exactly
    /// once per picture.
    /// </summary>
    private void InvertOrderIndex(DocPicture picture)
    {
        if (picture != null && picture.IsUnderText)
        {
            picture.OrderIndex = -(picture.OrderIndex - 6L);
        }
    }

    /// <summary>
    /// Sets RelationWidth from an attribute, then WidthPercent from the text of a matching child.
    /// </summary>
    private void ReadPictureWidth(XmlReader reader, DocPicture picture)
    {
        if (reader.LocalName != ColumnCollection.GetString("", 5))
        {
            throw new XmlException(ColumnCollection.GetString("", 5));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string relativeFrom = reader.GetAttribute(ColumnCollection.GetString("", 5));
        // Without the attribute the method returns before the child loop. The reader is then left
        // on the start element rather than past its children.
        if (string.IsNullOrEmpty(relativeFrom))
        {
            return;
        }
        picture.RelationWidth = ParseHorizontalOrigin(relativeFrom);
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ColumnCollection.GetString("", 5))
            {
                string text = reader.ReadString();
                if (!string.IsNullOrEmpty(text))
                {
                    // The stored text is divided by 1000, so "50000" becomes 50. Text that is not
                    // a number makes float.Parse throw.
                    float percent = float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                    picture.WidthPercent = percent;
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Mirrors ReadPictureWidth for height, using ParseVerticalOrigin and HeightPercent.
    /// </summary>
    private void ReadPictureHeight(XmlReader reader, DocPicture picture)
    {
        if (reader.LocalName != ColumnCollection.GetString("", 10))
        {
            throw new XmlException(ColumnCollection.GetString("", 10));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string relativeFrom = reader.GetAttribute(ColumnCollection.GetString("", 10));
        if (string.IsNullOrEmpty(relativeFrom))
        {
            return;
        }
        picture.RelationHeight = ParseVerticalOrigin(relativeFrom);
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ColumnCollection.GetString("", 10))
            {
                string text = reader.ReadString();
                if (!string.IsNullOrEmpty(text))
                {
                    float percent = float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                    picture.HeightPercent = percent;
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Reads only an attribute of the current node and does not move the reader. A missing or empty
    /// value, or one that matches no comparison, leaves TextWrappingType unchanged. The comparisons
    /// run in order and the first match wins.
    /// </summary>
    private void ReadTextWrapping(XmlReader reader, DocPicture picture)
    {
        string wrapText = reader.GetAttribute(ColumnCollection.GetString("", 8));
        if (string.IsNullOrEmpty(wrapText))
        {
            return;
        }
        if (wrapText == ColumnCollection.GetString("", 8))
        {
            picture.TextWrappingType = TextWrappingType.Both;
        }
        else if (wrapText == ColumnCollection.GetString("", 8))
        {
            picture.TextWrappingType = TextWrappingType.Left;
        }
        else if (wrapText == ColumnCollection.GetString("", 8))
        {
            picture.TextWrappingType = TextWrappingType.Right;
        }
        else if (wrapText == ColumnCollection.GetString("", 8))
        {
            picture.TextWrappingType = TextWrappingType.Largest;
        }
    }

    /// <summary>
    /// Unlike ReadTextWrapping, this always returns a value. It gives Both both when the attribute
    /// is missing and when no comparison matches.
    /// </summary>
    private TextWrappingType ParseTextWrappingType(XmlReader reader)
    {
        string wrapText = reader.GetAttribute(ColumnCollection.GetString("", 16));
        if (wrapText == null)
        {
            return TextWrappingType.Both;
        }
        if (wrapText == ColumnCollection.GetString("", 16))
        {
            return TextWrappingType.Left;
        }
        if (wrapText == ColumnCollection.GetString("", 16))
        {
            return TextWrappingType.Right;
        }
        if (wrapText == ColumnCollection.GetString("", 16))
        {
            return TextWrappingType.Largest;
        }
        return TextWrappingType.Both;
    }

    /// <summary>
    /// Parses pairs of integer attributes into AdjustmentItems. It returns null when the root or
    /// its first child is empty, or when no complete pair is found.
    /// </summary>
    private AdjustmentItem[] ReadGridColumns(MemoryStream stream, ref bool flag)
    {
        XmlReader reader = XmlReaderFactory.Create(stream);
        if (reader.IsEmptyElement)
        {
            return null;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        if (reader.IsEmptyElement)
        {
            return null;
        }
        // When the first child has the matching name, its attribute decides whether the caller's
        // flag is set to false or true. If it does not match, the flag keeps whatever value the
        // caller passed in.
        if (reader.LocalName == ColumnCollection.GetString("", 13))
        {
            string value = reader.GetAttribute(ColumnCollection.GetString("", 13));
            if (!string.IsNullOrEmpty(value) && (value == ColumnCollection.GetString("", 13) || value == ColumnCollection.GetString("", 13)))
            {
                flag = false;
            }
            else
            {
                flag = true;
            }
        }
        // This is a working buffer that starts with room for 50 items and doubles when it is full,
        // so a 51st item grows it to 100. Only the first count entries are valid.
        AdjustmentItem[] items = new AdjustmentItem[50];
        int count = 0;
        // This parses as (LocalName == elementName) == false. The loop stops at any end element or
        // at a node named like the root, whichever comes first.
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName == elementName == false)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name != null && (name == ColumnCollection.GetString("", 13) || name == ColumnCollection.GetString("", 13)))
                {
                    string first = reader.GetAttribute(ColumnCollection.GetString("", 13));
                    string second = reader.GetAttribute(ColumnCollection.GetString("", 13));
                    // A child missing either attribute, or with either one empty, is skipped
                    // rather than stored as a partial item.
                    if (!string.IsNullOrEmpty(first) && !string.IsNullOrEmpty(second))
                    {
                        if (count == items.Length)
                        {
                            Array.Resize(ref items, items.Length * 2);
                        }
                        // NumberStyles.Float lets int.Parse accept forms such as "1e3", which
                        // gives 1000.
                        items[count] = new AdjustmentItem(new CoordinateValue(int.Parse(first, NumberStyles.Float, CultureInfo.InvariantCulture), false), new CoordinateValue(int.Parse(second, NumberStyles.Float, CultureInfo.InvariantCulture), false));
                        count++;
                    }
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
        if (count <= 0)
        {
            return null;
        }
        // Copies the filled part of the buffer into an array of exactly count items, so callers
        // never see the unused slots.
        AdjustmentItem[] result = new AdjustmentItem[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = items[i];
        }
        return result;
    }
}
