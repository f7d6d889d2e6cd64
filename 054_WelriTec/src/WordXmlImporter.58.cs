/*
 * Helpers for the Word XML importer that turn attribute strings into float point values and move
 * an XmlReader past whitespace and nested elements of one name. The three attribute readers share
 * one lookup and return float.MaxValue when the attribute is absent, so callers must test for that
 * value. Values ending in the suffix from BookmarkStart.b are read as they are, while bare numbers
 * are scaled from twips, hundredths or half-points.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Utilities;
using System.Text;
using System.IO;
using WelriTec.Tables.CellProperties.RowProperties;
using System.Globalization;
using WelriTec.Tables.TableProperties;
using WelriTec.Tables.CellProperties;
using WelriTec.Tables;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;
using OpenXmlLib;
using WelriTec.Fields.Shapes.LineFormatParts;
using WelriTec.Collections;
using WelriTec.Fields.TextBox;
using WelriTec.Fields.Shapes;
using System.Collections;
using WelriTec.Interface;
using WelriTec.Fields.DropDown;
using WelriTec.Fields.OMath;

internal partial class WordXmlImporter : IDisposable
{
    /// <summary>
    /// A string ending in the BookmarkStart.b suffix loses the suffix and is returned unscaled; any
    /// other string counts as twips, so "240" yields 12. Empty or null input throws instead of
    /// returning a sentinel.
    /// </summary>
    private float ParseMeasure(string lenString)
    {
        if (string.IsNullOrEmpty(lenString))
            throw new ArgumentException(BookmarkStart.b("", 10));
        else if (lenString.EndsWith(BookmarkStart.b("", 10)))
        {
            return float.Parse(lenString.Replace(BookmarkStart.b("", 10), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        else
        {
            //default len unit is TWIPS, 1 TWIPS = 1/20 point
            return ((float)float.Parse(lenString, NumberStyles.Float, CultureInfo.InvariantCulture)) / 20;
        }
    }

    private float ReadFloatAttribute(XmlReader reader, string localName, string ns)
    {
        string lenAttr;
        if (!string.IsNullOrEmpty(localName))
        {
            if (ns != null)
                lenAttr = reader.GetAttribute(localName, ns);
            else
                lenAttr = reader.GetAttribute(localName);
        }
        else
        {
            throw new ArgumentException(BookmarkStart.b("", 2));
        }
        // If the namespaced lookup found nothing but the element has attributes, the name is tried
        // again without a namespace.
        if (string.IsNullOrEmpty(lenAttr) && reader.AttributeCount > 0)
            lenAttr = reader.GetAttribute(localName);
        // A missing attribute gives float.MaxValue, but a value that is not a number still makes
        // float.Parse throw.
        if (string.IsNullOrEmpty(lenAttr))
            return float.MaxValue;
        else if (lenAttr.EndsWith(BookmarkStart.b("", 2)))
        {
            return float.Parse(lenAttr.Replace(BookmarkStart.b("", 2), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        else
        {
            //default len unit is TWIPS, 1 TWIPS = 1/20 point
            return ((float)float.Parse(lenAttr, NumberStyles.Float, CultureInfo.InvariantCulture)) / 20;
        }
    }

    /// <summary>
    /// Dividing by 100 turns a stored value of "5000" into 50.
    /// </summary>
    internal float ReadPercentAttribute(XmlReader reader, string localName, string ns)
    {
        string lenAttr;
        if (!string.IsNullOrEmpty(localName))
        {
            if (ns != null)
                lenAttr = reader.GetAttribute(localName, ns);
            else
                lenAttr = reader.GetAttribute(localName);
        }
        else
        {
            throw new ArgumentException(BookmarkStart.b("", 19));
        }
        if (string.IsNullOrEmpty(lenAttr))
            return float.MaxValue;
        else
            return ((float)float.Parse(lenAttr, NumberStyles.Float, CultureInfo.InvariantCulture)) / 100;
    }

    /// <summary>
    /// Half-points become points, so "24" yields 12.
    /// </summary>
    private float ReadHalfAttribute(XmlReader reader, string localName, string ns)
    {
        string lenAttr;
        if (!string.IsNullOrEmpty(localName))
        {
            if (ns != null)
                lenAttr = reader.GetAttribute(localName, ns);
            else
                lenAttr = reader.GetAttribute(localName);
        }
        else
        {
            throw new ArgumentException(BookmarkStart.b("", 17));
        }
        if (string.IsNullOrEmpty(lenAttr))
            return float.MaxValue;
        else //default size unit is half-point
            return ((float)float.Parse(lenAttr, NumberStyles.Float, CultureInfo.InvariantCulture)) / 2;
    }

    /// <summary>
    /// WriteNode copies the current node and its children as UTF-8 and moves the reader past them.
    /// Flushing puts every byte into the stream before it is returned.
    /// </summary>
    internal MemoryStream CopyNodeToStream(XmlReader reader)
    {
        MemoryStream stream = new MemoryStream();
        XmlWriter writer = XmlReaderFactory.cmi(stream, Encoding.UTF8);
        writer.WriteNode(reader, false);
        writer.Flush();
        return stream;
    }

    private void SkipToElement(XmlReader reader)
    {
        while (reader.NodeType == XmlNodeType.Whitespace)
            reader.Read();
    }

    private void ReadAndSkipWhitespace(XmlReader reader)
    {
        reader.Read();
        SkipToElement(reader);
    }

    /// <summary>
    /// Pushes each start tag and pops each end tag of nested same-named elements, and returns once
    /// the outermost one closes. The loop also stops when the reader reaches a node with another
    /// name.
    /// </summary>
    private void ReadToNamedElement(XmlReader reader, string localName, Stack<string> stack)
    {
        if (reader == null || string.IsNullOrEmpty(localName) || stack == null)
            return;
        while (reader.LocalName == localName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                stack.Push(reader.LocalName);
                ReadAndSkipWhitespace(reader);
            }
            else if (reader.NodeType == XmlNodeType.EndElement && stack.Count > 0)
            {
                stack.Pop();
                // An empty stack means the first pushed element has closed, so the reader stays on
                // its end tag.
                if (stack.Count == 0)
                    return;
                ReadAndSkipWhitespace(reader);
            }
        }
    }
}
