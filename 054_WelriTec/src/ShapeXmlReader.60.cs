/*
 * Helpers for the shape XML reader that turn color text into Color values, read numeric attributes
 * scaled down by 20 or 2, copy the current node into a memory stream and step over whitespace
 * nodes. Each color parser returns Color.Empty instead of throwing, and each attribute reader
 * returns float.MaxValue when the attribute is absent or empty.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

internal partial class ShapeXmlReader : IDisposable
{
    private Color ParseColor(string color)
    {
        color = color.Replace("F", string.Empty);
        if (!MatchesNumberPattern(color))
        {
            return Color.Empty;
        }

        // Normalizes the hex text to exactly six digits: longer text keeps its first six, three
        // digits are doubled, and other short text is padded on the left.
        if (color.Length > 6)
        {
            color = color.Substring(0, 6);
        }
        else if (color.Length == 3)
        {
            // Each digit is doubled in place, so "abc" becomes "aabc", then "aabbc", then
            // "aabbcc".
            string code;
            string code1;
            string code2;
            code = Convert.ToString(color[0]);
            color = color.Insert(0, code);
            code1 = Convert.ToString(color[2]);
            color = color.Insert(2, code1);
            code2 = Convert.ToString(color[4]);
            color = color.Insert(4, code2);
        }
        else if (color.Length < 6)
        {
            // Pads on the left with F, so "1234" becomes "FF1234".
            int pad = 6 - color.Length;
            int length = 0;
            while (length < pad)
            {
                color = color.Insert(0, "F");
                length++;
            }
        }

        // Each two-digit pair is one channel, so "FF8000" gives red 255, green 128 and blue 0. A
        // pair that is not hex makes int.Parse throw, which yields Color.Empty.
        try
        {
            string code = color.Substring(0, 2);
            string code1 = color.Substring(2, 2);
            string code2 = color.Substring(4, 2);
            int red = int.Parse(code, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            int green = int.Parse(code1, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            int blue = int.Parse(code2, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return Color.FromArgb(red, green, blue);
        }
        catch (Exception)
        {
            return Color.Empty;
        }
    }

    private Color ParseHtmlColor(string color)
    {
        int index = color.IndexOf("#");

        if (index != -1)
        {
            color = color.Remove(index, (color.Length - index));
            color = color.Trim();
        }

        // ColorTranslator.FromHtml throws on text it cannot read, and that is mapped to
        // Color.Empty.
        try
        {
            return ColorTranslator.FromHtml(color);
        }
        catch
        {
            return Color.Empty;
        }
    }

    private float ReadTwentiethAttribute(XmlReader reader, string element, string namespaceURL)
    {
        if (element == null || element.Length == 0)
        {
            throw new ArgumentException("This match's muttation point 'element' was null");
        }

        string val = namespaceURL != null ? reader.GetAttribute(element, namespaceURL) : reader.GetAttribute(element);

        if (string.IsNullOrEmpty(val))
        {
            // float.MaxValue marks a missing attribute, so callers must test for it before using
            // the value.
            return float.MaxValue;
        }
        // Divides by 20, so "240" gives 12.
        return float.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
    }

    private float ReadHalfAttribute(XmlReader reader, string element, string namespaceURL)
    {
        if (element == null || element.Length == 0)
        {
            throw new ArgumentException("This match's muttation point 'element' was null");
        }

        string val = namespaceURL != null ? reader.GetAttribute(element, namespaceURL) : reader.GetAttribute(element);

        if (string.IsNullOrEmpty(val))
        {
            return float.MaxValue;
        }
        // Halves the value, so "9" gives 4.5.
        return float.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture) / 2f;
    }

    internal MemoryStream CopyNodeToStream(XmlReader reader)
    {
        var output = new MemoryStream();
        var xmlwrite = TextFormatHelpers.CreateXmlWriter(output, Encoding.UTF8);
        xmlwrite.WriteNode(reader, false);
        // The flush pushes buffered writer output into the stream before it is returned. The
        // stream's position is left at its end.
        xmlwrite.Flush();
        return output;
    }

    private void SkipWhitespace(XmlReader reader)
    {
        if (reader.NodeType == XmlNodeType.Element)
        {
            return;
        }

        // Only Whitespace nodes are skipped. Reading stops at the first other node, such as text,
        // a comment or SignificantWhitespace.
        while (reader.NodeType == XmlNodeType.Whitespace)
        {
            reader.Read();
        }
    }
}
