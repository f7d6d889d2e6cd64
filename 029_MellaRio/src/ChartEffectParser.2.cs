/*
 * Reads color definitions from an XML stream into Color values. Each reader method expects the
 * reader on its start element and leaves it just past that element's end. ReadColorsInto sends
 * each recognized child to one of three color readers and passes the result to color.apn. Those
 * readers take a base color from an attribute or from the context, then pass each child element to
 * ApplyColorModifiers, which changes saturation, luminance, shade or tint, or reports an alpha
 * value. Amounts use a 100000 scale, so 100000 means the full value; it is also the default alpha.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System.Drawing;

internal partial class ChartEffectParser
{
    /// <summary>
    /// The reader must be on the container element, or an XmlException is thrown; alpha ends as the
    /// value from the last recognized child, or 100000 when there is none.
    /// </summary>
    public static void ReadColorsInto(XmlReader reader, ChartColorContext context, OColor color, out int alpha)
    {
        int key = 11;
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        if (reader.LocalName != RecordTableEnumerator.b("", key))
            throw new XmlException(RecordTableEnumerator.b("", key));
        alpha = 100000;
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            // Every branch must move the reader forward: the child readers consume their whole
            // element and Skip consumes unknown ones, otherwise this loop would never reach the
            // end tag.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    // Non-element nodes such as whitespace or comments are stepped over one at a
                    // time.
                    reader.Read();
                    continue;
                }
                string name = reader.LocalName;
                if (name == null)
                {
                    reader.Skip();
                }
                else if (name == RecordTableEnumerator.b("", key))
                {
                    int firstIndex, secondIndex;
                    // The two palette indices are read but not used by this caller.
                    color.apn(ReadColorWithIndices(reader, out alpha, out firstIndex, out secondIndex, context));
                }
                else if (name == RecordTableEnumerator.b("", key))
                {
                    color.apn(ReadColorValue(reader, out alpha, context));
                }
                else if (name == RecordTableEnumerator.b("", key))
                {
                    color.apn(ReadColorChild(reader, out alpha, context));
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        // Moves past the end tag, or past the element itself when it was empty.
        reader.Read();
    }

    public static Color ReadColor(XmlReader reader, ChartColorContext context)
    {
        int alpha, firstIndex, secondIndex;
        return ReadColorWithIndices(reader, out alpha, out firstIndex, out secondIndex, context);
    }

    /// <summary>
    /// firstIndex and secondIndex stay -1 unless their child elements appear; alpha starts at
    /// 100000.
    /// </summary>
    public static Color ReadColorWithIndices(XmlReader reader, out int alpha, out int firstIndex, out int secondIndex, ChartColorContext context)
    {
        int key = 12;
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        if (reader.LocalName != RecordTableEnumerator.b("", key))
            throw new XmlException(RecordTableEnumerator.b("", key));

        // IsEmptyElement is captured before MoveToAttribute because on an attribute node it
        // reports false.
        bool isEmpty = reader.IsEmptyElement;
        Color result = PresetColors.Transparent;
        alpha = 100000;
        firstIndex = -1;
        secondIndex = -1;

        // The color attribute is required, and its absence throws an XmlException with no message.
        if (!reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
            throw new XmlException();
        string value = reader.Value;
        if (value == RecordTableEnumerator.b("", key))
        {
            result = PresetColors.Black;
        }
        else
        {
            // Parses hex text into an int, so "FF0000" gives 16711680 and eight digits with the
            // high bit set, such as "FFFFFFFF", give -1; non-hex text throws FormatException and
            // more than eight digits throw OverflowException.
            int argb = int.Parse(value, NumberStyles.HexNumber, (IFormatProvider)null);
            result = PresetColors.FromArgb(argb);
        }
        // Returning to the element first makes the following Read advance from the element and not
        // from the attribute.
        reader.MoveToElement();
        reader.Read();
        // For an empty element the Read above has already moved past it, so returning here keeps
        // the next sibling unconsumed.
        if (isEmpty)
            return result;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                result = ApplyColorModifiers(reader, result, context, out alpha);
            }
            else if (name == RecordTableEnumerator.b("", key))
            {
                // Any modifier processed after this child writes alpha again through
                // ApplyColorModifiers, so the last such child decides the reported alpha.
                alpha = ReadIntValue(reader);
            }
            else if (name == RecordTableEnumerator.b("", key))
            {
                // This child and the next are skipped whole and do not change the result.
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", key))
            {
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", key))
            {
                firstIndex = ReadIntValue(reader);
            }
            else if (name == RecordTableEnumerator.b("", key))
            {
                secondIndex = ReadIntValue(reader);
            }
            else
            {
                result = ApplyColorModifiers(reader, result, context, out alpha);
            }
        }
        reader.Read();
        return result;
    }

    public static Color ReadDefaultColor(XmlReader reader, ChartColorContext context)
    {
        int alpha;
        return ReadColorValue(reader, out alpha, context);
    }

    /// <summary>
    /// The base color comes from context.appv, given the attribute value or null when the attribute
    /// is absent.
    /// </summary>
    public static Color ReadColorValue(XmlReader reader, out int alpha, ChartColorContext context)
    {
        int key = 4;
        if (reader == null)
            throw new ArgumentNullException();
        if (reader.LocalName != RecordTableEnumerator.b("", key))
            throw new XmlException(RecordTableEnumerator.b("", key));

        bool isEmpty = reader.IsEmptyElement;
        alpha = 100000;
        string value = null;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
            value = reader.Value;
        Color result = context.appv(value);
        reader.MoveToElement();

        if (!isEmpty)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                result = ApplyColorModifiers(reader, result, context, out alpha);
            }
        }
        // One Read is enough in both cases: it steps past the empty element or past the end tag
        // reached by the loop.
        reader.Read();
        return result;
    }

    /// <summary>
    /// The base color is parsed from a hex attribute, with one attribute value replaced by another
    /// string before parsing, or is Transparent when the attribute is absent.
    /// </summary>
    internal static Color ReadColorChild(XmlReader reader, out int alpha, ChartColorContext context)
    {
        int key = 16;
        if (reader == null)
            throw new ArgumentNullException();
        if (reader.LocalName != RecordTableEnumerator.b("", key))
            throw new XmlException(RecordTableEnumerator.b("", key));

        alpha = 100000;
        Color result;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
        {
            string value = reader.Value;
            if (value == RecordTableEnumerator.b("", key))
                value = RecordTableEnumerator.b("", key);
            int argb = int.Parse(value, NumberStyles.HexNumber, (IFormatProvider)null);
            result = PresetColors.FromArgb(argb);
        }
        else
        {
            result = PresetColors.Transparent;
        }
        reader.MoveToElement();

        // IsEmptyElement is read only after MoveToElement, so it describes the element and not the
        // attribute.
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                result = ApplyColorModifiers(reader, result, context, out alpha);
            }
        }
        reader.Read();
        return result;
    }

    /// <summary>
    /// Consumes exactly one child element; unnamed or unrecognized elements are skipped and the
    /// color is returned unchanged, and alpha is 100000 unless the element is the alpha modifier.
    /// </summary>
    private static Color ApplyColorModifiers(XmlReader reader, Color color, ChartColorContext context, out int alpha)
    {
        int key = 16;
        alpha = 100000;
        string name = reader.LocalName;
        if (name == null)
        {
            reader.Skip();
            return color;
        }

        // The name-to-case table is built on the first call and reused afterwards, mapping six
        // element names to the switch cases below.
        if (FunctionTable.ayvq == null)
            FunctionTable.ayvq = new Dictionary<string, int>(6)
            {
                { RecordTableEnumerator.b("", key), 0 },
                { RecordTableEnumerator.b("", key), 1 },
                { RecordTableEnumerator.b("", key), 2 },
                { RecordTableEnumerator.b("", key), 3 },
                { RecordTableEnumerator.b("", key), 4 },
                { RecordTableEnumerator.b("", key), 5 }
            };

        int modifier;
        if (!FunctionTable.ayvq.TryGetValue(name, out modifier))
        {
            reader.Skip();
            return color;
        }

        double hue, saturation, luminance;
        switch (modifier)
        {
            case 0:
                int saturationFactor = ReadIntValue(reader);
                ChartColorContext.appw(color, out hue, out saturation, out luminance);
                // The factor is on the 100000 scale, so 50000 halves the saturation returned by
                // appw.
                saturation *= saturationFactor / 100000d;
                color = ChartColorContext.appt(hue, saturation, luminance);
                break;
            case 1:
                int saturationOffset = ReadIntValue(reader);
                ChartColorContext.appw(color, out hue, out saturation, out luminance);
                // The offset is scaled by 255, so an offset of 10000 adds 25.5 to the saturation.
                saturation += 255 * saturationOffset / 100000d;
                color = ChartColorContext.appt(hue, saturation, luminance);
                break;
            case 2:
                int luminanceFactor = ReadIntValue(reader);
                ChartColorContext.appw(color, out hue, out saturation, out luminance);
                // For example, a factor of 150000 multiplies luminance by 1.5 before the color is
                // rebuilt.
                luminance *= luminanceFactor / 100000d;
                color = ChartColorContext.appt(hue, saturation, luminance);
                break;
            case 3:
                double amount = ReadDoubleValue(reader);
                // Values of 1000 or more are treated as 100000-scale, so 50000 becomes 0.5, while
                // a value already below 1000, such as 0.5, passes unchanged.
                if (amount >= 1000d)
                    amount /= 100000d;
                color = ChartColorContext.appw(color, amount);
                break;
            case 4:
                int tintValue = ReadIntValue(reader);
                // The tint goes to the context as a fraction, so 25000 becomes 0.25.
                double tint = tintValue / 100000d;
                color = context.appt(color, tint);
                break;
            case 5:
                // Alpha is only reported to the caller and does not change the color.
                alpha = ReadIntValue(reader);
                break;
            default:
                reader.Skip();
                break;
        }
        return color;
    }
}
