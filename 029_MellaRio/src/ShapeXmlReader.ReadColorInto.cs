/*
 * Parses color elements from an XmlReader into System.Drawing.Color values. ReadColorInto walks a
 * container's children and passes each recognized child to one of the element readers, handing the
 * resulting color to OColor.ApplyDrawingColor. Each element reader checks the start tag's name,
 * builds a base color from its "val" or "scheme" attribute (a hex ARGB value or a color looked up
 * through the WorksheetXmlReader), then passes each child element to ApplyColorTransform, which
 * adjusts the color in HSL space or reports an alpha. Every reader expects to start on the
 * element's start tag and finishes by reading past its end tag, so callers can chain them inside a
 * loop.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Requires the reader on a "shade" start tag; alpha comes from the last child color read, or
    /// stays 100000 when there is none.
    /// </summary>
    public static void ReadColorInto(XmlReader reader, WorksheetXmlReader worksheetReader, OColor color, out int alpha)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (reader.LocalName != "shade")
        {
            throw new XmlException("alpha");
        }
        // Default alpha used by every reader here, on the same scale as the transform factors that
        // are divided by 100000.
        alpha = 100000;
        if (!reader.IsEmptyElement)
        {
            // Steps from the start tag onto the first child node.
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }
                string name = reader.LocalName;
                if (name == null)
                {
                    reader.Skip();
                }
                else if (name == "lumMod")
                {
                    int firstValue;
                    int secondValue;
                    // The two extra values from the RGB reader are not used here.
                    color.ApplyDrawingColor(ReadRgbColor(reader, out alpha, out firstValue, out secondValue, worksheetReader));
                }
                else if (name == RecordTableEnumerator.b("", 8))
                {
                    color.ApplyDrawingColor(ReadSchemeColor(reader, out alpha, worksheetReader));
                }
                else if (name == "tint")
                {
                    color.ApplyDrawingColor(ReadColorElement(reader, out alpha, worksheetReader));
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        // Reads past the end tag, or past the element itself when it was empty.
        reader.Read();
    }

    public static Color ReadColor(XmlReader reader, WorksheetXmlReader worksheetReader)
    {
        int alpha;
        int firstValue;
        int secondValue;
        return ReadRgbColor(reader, out alpha, out firstValue, out secondValue, worksheetReader);
    }

    /// <summary>
    /// firstValue and secondValue stay -1 unless matching children are found; a missing "val"
    /// attribute throws.
    /// </summary>
    public static Color ReadRgbColor(XmlReader reader, out int alpha, out int firstValue, out int secondValue, WorksheetXmlReader worksheetReader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (reader.LocalName != "srgbClr")
        {
            throw new XmlException(RecordTableEnumerator.b("", 3));
        }
        // Captured before MoveToAttribute, because IsEmptyElement is false while the reader sits
        // on an attribute.
        bool isEmpty = reader.IsEmptyElement;
        Color result = PresetColors.Transparent;
        alpha = 100000;
        firstValue = -1;
        secondValue = -1;
        if (!reader.MoveToAttribute("val"))
        {
            throw new XmlException();
        }
        string value = reader.Value;
        if (value == RecordTableEnumerator.b("", 3))
        {
            result = PresetColors.Black;
        }
        else
        {
            // The value is parsed as hex, so "FF0000" gives 16711680; text that is not hex throws
            // FormatException.
            int argb = int.Parse(value, NumberStyles.HexNumber, null);
            result = PresetColors.ColorFromArgb(argb);
        }
        // Returns from the attribute to the element so the following Read moves to its first child
        // rather than along the attributes.
        reader.MoveToElement();
        reader.Read();
        if (isEmpty)
        {
            return result;
        }
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                // Text, whitespace and comment nodes are skipped one at a time.
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                result = ApplyColorTransform(reader, result, worksheetReader, out alpha);
            }
            else if (name == RecordTableEnumerator.b("", 3))
            {
                alpha = ReadIntValue(reader);
            }
            else if (name == "scrgbClr")
            {
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 3))
            {
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 3))
            {
                firstValue = ReadIntValue(reader);
            }
            else if (name == "sysClr")
            {
                secondValue = ReadIntValue(reader);
            }
            else
            {
                // Unrecognized children go to ApplyColorTransform, which resets alpha to 100000
                // unless the child is an alpha element, so a later child can overwrite an alpha
                // read earlier.
                result = ApplyColorTransform(reader, result, worksheetReader, out alpha);
            }
        }
        // Consumes the end tag so the caller's loop sees the next sibling.
        reader.Read();
        return result;
    }

    public static Color ReadColorOrDefault(XmlReader reader, WorksheetXmlReader worksheetReader)
    {
        int alpha;
        return ReadSchemeColor(reader, out alpha, worksheetReader);
    }

    /// <summary>
    /// With no "val" attribute, GetNamedColor receives null.
    /// </summary>
    public static Color ReadSchemeColor(XmlReader reader, out int alpha, WorksheetXmlReader worksheetReader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException();
        }
        if (reader.LocalName != "schemeClr")
        {
            throw new XmlException("schemeClr");
        }
        bool isEmpty = reader.IsEmptyElement;
        alpha = 100000;
        string schemeName = null;
        if (reader.MoveToAttribute("val"))
        {
            schemeName = reader.Value;
        }
        Color result = worksheetReader.GetNamedColor(schemeName);
        // Returns to the element before reading its children; emptiness was already recorded while
        // on the element.
        reader.MoveToElement();
        if (!isEmpty)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                }
                else
                {
                    result = ApplyColorTransform(reader, result, worksheetReader, out alpha);
                }
            }
        }
        reader.Read();
        return result;
    }

    /// <summary>
    /// With no "scheme" attribute the base color is Transparent.
    /// </summary>
    internal static Color ReadColorElement(XmlReader reader, out int alpha, WorksheetXmlReader worksheetReader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException();
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 6))
        {
            throw new XmlException("schemeClrColor");
        }
        alpha = 100000;
        Color result;
        if (!reader.MoveToAttribute("scheme"))
        {
            result = PresetColors.Transparent;
        }
        else
        {
            string value = reader.Value;
            if (value == "system")
            {
                value = RecordTableEnumerator.b("", 6);
            }
            // The attribute value, or its replacement for "system", must be valid hex or int.Parse
            // throws.
            int argb = int.Parse(value, NumberStyles.HexNumber, null);
            result = PresetColors.ColorFromArgb(argb);
        }
        reader.MoveToElement();
        // Checked after MoveToElement, so the result reflects the element and not the attribute.
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                }
                else
                {
                    result = ApplyColorTransform(reader, result, worksheetReader, out alpha);
                }
            }
        }
        reader.Read();
        return result;
    }

    /// <summary>
    /// Applies one child transform to the color and returns the result. Recognized children are
    /// read through ReadIntValue or ReadDoubleValue, and others are skipped. Alpha is reported only
    /// for the alpha branch.
    /// </summary>
    private static Color ApplyColorTransform(XmlReader reader, Color color, WorksheetXmlReader worksheetReader, out int alpha)
    {
        double hue;
        double saturation;
        double lightness;
        alpha = 100000;
        string name = reader.LocalName;
        if (name == null)
        {
            reader.Skip();
        }
        else if (name == RecordTableEnumerator.b("", 5))
        {
            int factor = ReadIntValue(reader);
            WorksheetXmlReader.ToHsl(color, out hue, out saturation, out lightness);
            // Multiplies saturation by a fraction, so a factor of 50000 halves it.
            saturation *= factor / 100000d;
            color = WorksheetXmlReader.FromHsl(hue, saturation, lightness);
        }
        else if (name == RecordTableEnumerator.b("", 5))
        {
            int offset = ReadIntValue(reader);
            WorksheetXmlReader.ToHsl(color, out hue, out saturation, out lightness);
            // Adds a scaled offset, so 10000 adds 255 * 10000 / 100000 = 25.5 to saturation.
            saturation += 255 * offset / 100000d;
            color = WorksheetXmlReader.FromHsl(hue, saturation, lightness);
        }
        else if (name == RecordTableEnumerator.b("", 5))
        {
            int factor = ReadIntValue(reader);
            WorksheetXmlReader.ToHsl(color, out hue, out saturation, out lightness);
            // Multiplies lightness, so a factor of 75000 leaves 0.75 of it.
            lightness *= factor / 100000d;
            color = WorksheetXmlReader.FromHsl(hue, saturation, lightness);
        }
        else if (name == RecordTableEnumerator.b("", 5))
        {
            double tint = ReadDoubleValue(reader);
            // Values of 1000 or more are taken as hundred-thousandths, so 40000 becomes 0.4;
            // smaller values pass through unchanged.
            if (tint >= 1000d)
            {
                tint /= 100000d;
            }
            color = WorksheetXmlReader.ApplyTint(color, tint);
        }
        else if (name == RecordTableEnumerator.b("", 5))
        {
            int percent = ReadIntValue(reader);
            // A percent of 120000 gives a scale of 1.2.
            double scale = percent / 100000d;
            color = worksheetReader.ScaleColor(color, scale);
        }
        else if (name == RecordTableEnumerator.b("", 5))
        {
            // The only branch that changes alpha from its reset value.
            alpha = ReadIntValue(reader);
        }
        else
        {
            reader.Skip();
        }
        return color;
    }
}
