/*
 * Serializes border, locale and toggle formatting as XML elements through the shared xmlWriter
 * field. Each method opens one element, adds its attributes and closes it, so callers must already
 * be positioned inside the parent element. Locale ids from run formats and from locale sets pass
 * through GetLocaleName before they are written as attribute values.
 */
using System.Drawing;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter
{
    private void WriteBorder(Border border, string elementName, int widthScale)
    {
        BorderStyle style = border.BorderType;
        // The int cast truncates the scaled width toward zero, e.g. LineWidth 1.3 with widthScale
        // 8 gives 10.4, which is written as 10.
        int width = (int)(border.LineWidth * widthScale);
        float space = border.Space;
        // A cleared border gets the element with one fixed attribute and then returns, so width,
        // space, color and shadow are never emitted for it.
        if (style == BorderStyle.Cleared)
        {
            xmlWriter.WriteStartElement(elementName, ClipboardData.b("", 3));
            xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3));
            xmlWriter.WriteEndElement();
            return;
        }
        xmlWriter.WriteStartElement(elementName, ClipboardData.b("", 3));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3), BorderStyleToString(style));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), width.ToString());
        xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), space.ToString());
        Color color = border.Color;
        // An empty color and black both fall to the else branch, which writes a fixed value
        // instead of a hex string.
        if (!color.IsEmpty && border.Color != Color.Black)
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ColorToHex(border.Color));
        }
        else
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3));
        }
        // The shadow attribute is emitted only when Shadow is true; otherwise it is left out
        // entirely.
        if (border.Shadow)
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3));
        }
        xmlWriter.WriteEndElement();
    }

    private void WriteRunProperties(CharacterFormat format)
    {
        xmlWriter.WriteStartElement(ClipboardData.b("", 5), ClipboardData.b("", 5));
        // Each locale attribute has its own key check, so the element can be written with no
        // attributes when none of the keys has a value.
        if (format.HasValue(73))
        {
            string asciiLocale = GetLocaleName((int)format.LocaleIdASCII);
            xmlWriter.WriteAttributeString(ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), asciiLocale);
        }
        if (format.HasValue(74))
        {
            string farEastLocale = GetLocaleName((int)format.LocaleIdFarEast);
            xmlWriter.WriteAttributeString(ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), farEastLocale);
        }
        if (format.HasValue(78))
        {
            string bidiLocale = GetLocaleName((int)format.LocaleIdBi);
            xmlWriter.WriteAttributeString(ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), bidiLocale);
        }
        xmlWriter.WriteEndElement();
    }

    private void WriteLanguage(LocaleIds locales)
    {
        xmlWriter.WriteStartElement(ClipboardData.b("", 9), ClipboardData.b("", 9));
        // Unlike WriteRunProperties, all three locale attributes here are written with no checks.
        string fallback = GetLocaleName((int)locales.FallbackLocale());
        xmlWriter.WriteAttributeString(ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9), fallback);
        string alternate = GetLocaleName((int)locales.AlternateLocale());
        xmlWriter.WriteAttributeString(ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9), alternate);
        string defaultLocale = GetLocaleName((int)locales.DefaultLocale());
        xmlWriter.WriteAttributeString(ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9), defaultLocale);
        xmlWriter.WriteEndElement();
    }

    private string GetLocaleName(int localeId)
    {
        // Id 1034 maps to a fixed string. Other ids use the LocaleIDs member name with underscores
        // turned into hyphens, and an id with no matching member prints as its number, e.g. 9999
        // gives "9999".
        if (localeId == 1034)
        {
            return ClipboardData.b("", 4);
        }
        return ((LocaleIDs)localeId).ToString().Replace('_', '-');
    }

    private void WriteToggleProperty(short key, string elementName, CharacterFormat format)
    {
        // If the first check passes, an empty element is written and the second check is skipped;
        // if neither check passes, nothing is written.
        bool isSet = format.kv(key);
        if (isSet)
        {
            xmlWriter.WriteStartElement(elementName, ClipboardData.b("", 9));
            xmlWriter.WriteEndElement();
            return;
        }
        if (format.jz(key))
        {
            xmlWriter.WriteStartElement(elementName, ClipboardData.b("", 9));
            xmlWriter.WriteAttributeString(ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9));
            xmlWriter.WriteEndElement();
        }
    }
}
