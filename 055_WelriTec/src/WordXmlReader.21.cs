/*
 * Converts attribute text into values: hex or HTML colour strings into Color, point or plain
 * numbers into integers, and float attributes scaled by 20, 100 or 2. Each float reader returns
 * float.MaxValue when the attribute is missing or empty. Other helpers copy the current node into
 * a UTF-8 memory stream and step over whitespace and runs of same-named tags, using a stack the
 * caller owns.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Xml;
using System.Drawing;

internal partial class WordXmlReader : IDisposable {

    #region Private Methods
    /// <summary>
    /// Converts a hex color string to a color.
    /// </summary>
    private Color ParseColor(string colorString) {
        // Every '#' is removed, not only a leading one, before the pattern check.
        colorString = colorString.Replace("#", string.Empty);
        if (!MatchesNumericPattern(colorString)) {
            return Color.Empty;
        }
        // Longer strings keep only the first six digits, so "11223344" gives red 0x11, green 0x22
        // and blue 0x33.
        if (colorString.Length > 6) {
            colorString = colorString.Substring(0, 6);
        } else if (colorString.Length == 3) {
            // Three-digit shorthand doubles each digit: "abc" becomes "aabc", then "aabbc", then
            // "aabbcc". Indices 2 and 4 work because each insert shifts the later digits right.
            colorString = colorString.Insert(0, colorString[0].ToString());
            colorString = colorString.Insert(2, colorString[2].ToString());
            colorString = colorString.Insert(4, colorString[4].ToString());
        } else if (colorString.Length < 6) {
            int padding = 6 - colorString.Length;
            int i = 0;
            while (i < padding) {
                colorString = colorString.Insert(0, "#");
                i++;
            }
        }
        // Each pair is parsed as hex with the invariant culture, and any parse failure yields
        // Color.Empty rather than an exception.
        try  {
            string red = colorString.Substring(0, 2);
            string green = colorString.Substring(2, 2);
            string blue = colorString.Substring(4, 2);
            NumberStyles style = NumberStyles.HexNumber;
            IFormatProvider provider = CultureInfo.InvariantCulture;
            return Color.FromArgb(int.Parse(red, style, provider), int.Parse(green, style, provider), int.Parse(blue, style, provider));
        } catch (Exception) {
            return Color.Empty;
        }
    }

    private Color TryParseHtmlColor(string colorString) {
        // Text from the first "rgb" onward is cut and the rest trimmed, so "#ff0000 rgb(255,0,0)"
        // leaves "#ff0000" for FromHtml.
        int num = colorString.IndexOf("rgb");
        if (num != -1) {
            colorString = colorString.Remove(num, colorString.Length - num);
            colorString = colorString.Trim();
        }

        try  {
            // FromHtml also accepts named colours, and any error it raises becomes Color.Empty.
            return System.Drawing.ColorTranslator.FromHtml(colorString);
        } catch (Exception) {
            return Color.Empty;
        }
    }

    /// <summary>
    /// Converts a unit string to its integer equivalent; point values are returned in twips.
    /// </summary>
    private int ParseTwips(string integerString) {
        if (string.IsNullOrEmpty(integerString)) {
            // int.MinValue is returned for null or empty input, which keeps it apart from a parsed
            // zero.
            return int.MinValue;
        }
        if (integerString.EndsWith("pt")) {
            // Points are multiplied by 20 and rounded, so "12.5pt" gives 250 twips.
            return (int)Math.Round(float.Parse(integerString.Replace("pt", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture) * 20);
        }
        // Any other text must be a plain integer, and int.Parse throws on decimals or other unit
        // suffixes.
        return int.Parse(integerString, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Reads an attribute as a float; percentages are returned as written, other values are divided by 20.
    /// </summary>
    private float ReadFloatAttribute(XmlReader reader, string name, string nameSpace) {
        string value;
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException("name");
        if (nameSpace == null) {
            value = reader.GetAttribute(name);
        } else {
            value = reader.GetAttribute(name, nameSpace);
        }
        // If the first lookup finds nothing but the element has attributes, the name is retried
        // without a namespace.
        if (string.IsNullOrEmpty(value) && reader.AttributeCount > 0) {
            value = reader.GetAttribute(name);
        }
        if (string.IsNullOrEmpty(value))
            return float.MaxValue;

        // "50%" returns 50 and "240" returns 12, and parse errors are not caught.
        if (value.EndsWith("%")) {
            return float.Parse(value.Replace("%", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
        } else {
            return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 20;
        }
    }

    internal float ReadPercentAttribute(XmlReader reader, string name, string nameSpace) {
        string value;
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException("name");
        if (nameSpace == null) {
            value = reader.GetAttribute(name);
        } else {
            value = reader.GetAttribute(name, nameSpace);
        }
        if (string.IsNullOrEmpty(value))
            return float.MaxValue;
        // "25" gives 0.25, and there is no retry without the namespace here.
        return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 100;
    }

    private float ReadHalfAttribute(XmlReader reader, string name, string nameSpace) {
        string value;
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException("name");
        if (nameSpace == null) {
            value = reader.GetAttribute(name);
        } else {
            value = reader.GetAttribute(name, nameSpace);
        }
        if (string.IsNullOrEmpty(value))
            return float.MaxValue;
        // The value is halved, so "7" gives 3.5.
        return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 2;
    }

    internal MemoryStream CopyNodeToStream(XmlReader r) {
        MemoryStream ms = new MemoryStream();
        XmlWriter w = XmlReaderFactory.ᜀ(ms, Encoding.UTF8);
        // WriteNode copies the current node with its subtree and moves the reader past it.
        w.WriteNode(r, false);
        // Flush makes the writer's pending output reach the stream. The stream is returned
        // positioned at its end, so the caller must rewind it before reading.
        w.Flush();
        return ms;
    }


    private void SkipToElement(XmlReader reader) {
        // Only Whitespace nodes are skipped, and the loop stops on any other node type, including
        // the end of input.
        while (reader.NodeType == XmlNodeType.Whitespace) {
            reader.Read();
        }
    }

    private void AdvanceToElement(XmlReader reader) {
        reader.Read();
        SkipToElement(reader);
    }

    /// <summary>
    /// Moves through consecutive nodes with the given name, tracking nesting on the stack.
    /// </summary>
    private void ReadUntilEndElement(XmlReader reader, string tagName, Stack<string> tagStack) {
        // A null reader, an empty name or a null stack returns at once without moving the reader.
        if (reader == null || string.IsNullOrEmpty(tagName) || tagStack == null) {
            return;
        }
        // Start tags of the name are pushed and each end tag pops; the method returns on the end
        // tag that empties the stack, without advancing. For <a><a></a></a> it pushes twice,
        // advances after the first pop and stops on the last </a>. Another name, another node
        // type, or an end tag with an empty stack also ends the loop.
        while (reader.LocalName == tagName) {
            if (reader.NodeType == XmlNodeType.Element) {
                tagStack.Push(reader.LocalName);
                AdvanceToElement(reader);
            } else if (reader.NodeType == XmlNodeType.EndElement && tagStack.Count > 0) {
                tagStack.Pop();
                if (tagStack.Count == 0) {
                    return;
                }
                AdvanceToElement(reader);
            } else {
                break;
            }
        }
    }

#endregion
}
