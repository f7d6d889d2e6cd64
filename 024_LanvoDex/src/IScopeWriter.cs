/*
 * Writes an XML document through an XmlTextWriter with namespaces off and optional tab
 * indentation, passing every text and attribute value through EscapeText so that characters
 * outside the XML Char ranges are dropped. Callers open with StartDocument, nest StartElement and
 * WriteElement calls, and finish with EndDocument, which closes the root and flushes. EscapeText
 * builds its result in a StringBuilder kept on the instance and reused on every call. The static
 * ToDictionary is separate: it maps names that are not valid XML names to unique sanitized
 * replacements.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

internal class IScopeWriter
{
    private readonly XmlTextWriter wrapped;

    private readonly StringBuilder strbuf;

    public IScopeWriter(Stream stream, Encoding encoding, bool indent)
    {
        // Code page 65000 is UTF-7; when that encoding reports no preamble, the bytes in
        // Preambles.Utf7 are written to the stream before the XmlTextWriter is created, so they
        // come first.
        if (encoding.CodePage == 65000)
        {
            byte[] preamble = encoding.GetPreamble();
            if (preamble.Length == 0)
            {
                byte[] array = Preambles.Utf7;
                stream.Write(array, 0, array.Length);
            }
        }
        wrapped = XmlWriterFactory.CreateTextWriter(stream, encoding);
        strbuf = new StringBuilder(2048);
        // With namespace support off, element and attribute names are written without namespace
        // checks.
        wrapped.Namespaces = false;
        if (!indent)
        {
            return;
        }
        wrapped.Formatting = Formatting.Indented;
        // One tab per nesting level.
        wrapped.Indentation = 1;
        wrapped.IndentChar = '\t';
    }

    public IScopeWriter(Stream stream, bool indent)
        : this(stream, Encoding.UTF8, indent)
    {
    }

    public XmlTextWriter Writer()
    {
        return wrapped;
    }

    public void StartDocument(string rootName)
    {
        // Passing true writes standalone="yes" in the XML declaration.
        wrapped.WriteStartDocument(true);
        StartElement(rootName);
    }

    public void EndDocument()
    {
        // Closes the root element that StartDocument opened.
        wrapped.WriteEndElement();
        wrapped.WriteEndDocument();
        wrapped.Flush();
    }

    public void StartElement(string name)
    {
        wrapped.WriteStartElement(name);
    }

    public void CloseElement()
    {
        wrapped.WriteEndElement();
    }

    /// <summary>
    /// The name is ignored; whichever element is innermost gets closed.
    /// </summary>
    public void EndElement(string name)
    {
        wrapped.WriteEndElement();
    }

    public void EndFullElement()
    {
        // A separate closing tag is written even when the element has no content.
        wrapped.WriteFullEndElement();
    }

    public void EndFullElement(string name)
    {
        wrapped.WriteFullEndElement();
    }

    public void WriteRaw(string data)
    {
        wrapped.WriteRaw(data);
    }

    public void WriteNullElement(string name)
    {
        // EscapeText returns null unchanged, so the element is written with no content.
        WriteElement(name, null);
    }

    public void WriteElement(string name, string value)
    {
        StartElement(name);
        WriteText(value);
        CloseElement();
    }

    public void WriteElementIfNotEmpty(string name, string value)
    {
        if (FileHelper.IsNotEmpty(value))
        {
            WriteElement(name, value);
        }
    }

    public void WriteDateElement(string name, DateTime value)
    {
        // The default DateTime has Year 1, so unset dates produce no element.
        if (value.Year > 1)
        {
            WriteElement(name, HexFormatter.FormatDate(value));
        }
    }

    public void WriteIntElement(string name, int value)
    {
        WriteElement(name, HexFormatter.FormatInt(value));
    }

    public void WriteText(string text)
    {
        wrapped.WriteString(EscapeText(text));
    }

    public void WriteAttributeIfDifferent(string name, string value, string defaultValue)
    {
        if (!(value == defaultValue))
        {
            WriteAttribute(name, value);
        }
    }

    public void WriteAttribute(string name, string value)
    {
        wrapped.WriteAttributeString(name, EscapeText(value));
    }

    public void WriteBase64Stream(Stream stream)
    {
        if ((object)stream is MemoryStream)
        {
            // GetBuffer avoids a copy, but the array may be longer than the data, so Length bounds
            // the count; output always starts at index 0, whatever the stream position.
            WriteBase64(((MemoryStream)(object)stream).GetBuffer(), 0, (int)stream.Length);
            return;
        }
        // The count comes from stream.Length, so the stream must report a length.
        WriteBase64(FileHelper.ReadAllBytes(stream), 0, (int)stream.Length);
    }

    public void WriteBase64(byte[] buffer, int offset, int count)
    {
        Base64Encoder encoder = new Base64Encoder(buffer, offset, count);
        while (!encoder.IsDone())
        {
            WriteText(encoder.NextLine());
            // A single space after each encoded line keeps the lines apart in the text content.
            wrapped.WriteWhitespace(" ");
        }
    }

    public string EscapeText(string text)
    {
        if (!ContainsInvalidChars(text))
        {
            return text;
        }
        strbuf.Length = 0;
        // IsXmlChar accepts values up to 1114111, so each int here is treated as a code point.
        foreach (int value in new StringCharEnumerator(text))
        {
            if (IsXmlChar(value))
            {
                strbuf.Append(CharText.FromCodePoint(value));
            }
        }
        return strbuf.ToString();
    }

    private static bool ContainsInvalidChars(string text)
    {
        if (!FileHelper.IsNotEmpty(text))
        {
            return false;
        }
        foreach (int value in new StringCharEnumerator(text))
        {
            if (!IsXmlChar(value))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tab, LF, CR, U+0020–U+D7FF, U+E000–U+FFFD and U+10000–U+10FFFF, matching the XML 1.0 Char
    /// production.
    /// </summary>
    private static bool IsXmlChar(int code)
    {
        return code == 9
            || code == 10
            || code == 13
            || (code >= 32 && code <= 55295)
            || (code >= 57344 && code <= 65533)
            || (code >= 65536 && code <= 1114111);
    }

    /// <summary>
    /// Returns null when every name is valid; otherwise maps each invalid name to a sanitized one
    /// that collides neither with any item nor with an earlier replacement. Example: items "1a" and
    /// "_a" give "1a" → "_a", which is taken, so "_a_1".
    /// </summary>
    public static IDictionary ToDictionary(ItemSetBase items)
    {
        IDictionary iDictionary = null;
        StringBuilder stringBuilder = new StringBuilder(1024);
        foreach (string item in items)
        {
            if (IsValidName(item))
            {
                continue;
            }
            if (iDictionary == null)
            {
                iDictionary = CollectionFactory.CreateDictionary();
            }
            MakeValidName(item, stringBuilder);
            string text = stringBuilder.ToString();
            string text2 = text;
            int num = 1;
            // Tries the bare name and then suffixes _1 to _999; if all are taken, the item gets no
            // entry.
            while (num < 1000)
            {
                if (!items.Contains(text2) && !iDictionary.Contains(text2))
                {
                    iDictionary.Add(item, text2);
                    break;
                }
                text2 = string.Format("{0}_{1}", text, num);
                num++;
            }
        }
        return iDictionary;
    }

    private static bool IsValidName(string name)
    {
        if (!FileHelper.IsNotEmpty(name))
        {
            return false;
        }
        bool first = true;
        foreach (int value in new StringCharEnumerator(name))
        {
            // The first code point must be a name-start character; later ones may be any name
            // character.
            if (!IsValidNameChar(value, first))
            {
                return false;
            }
            first = false;
        }
        return true;
    }

    private static void MakeValidName(string name, StringBuilder builder)
    {
        builder.Length = 0;
        if (!FileHelper.IsNotEmpty(name))
        {
            return;
        }
        // Each invalid code point becomes one underscore, so the number of code points is
        // unchanged.
        string replacement = new string('_', 1);
        bool first = true;
        foreach (int value in new StringCharEnumerator(name))
        {
            builder.Append(IsValidNameChar(value, first) ? CharText.FromCodePoint(value) : replacement);
            first = false;
        }
    }

    private static bool IsValidNameChar(int code, bool first)
    {
        if (!first)
        {
            return IsNameChar(code);
        }
        return IsNameStartChar(code);
    }

    private static bool IsNameStartChar(int code)
    {
        // Ranges of the XML NameStartChar production without ':', with the supplementary range
        // ending at 983039.
        return (code >= 65 && code <= 90)
            || code == 95
            || (code >= 97 && code <= 122)
            || (code >= 192 && code <= 214)
            || (code >= 216 && code <= 246)
            || (code >= 248 && code <= 767)
            || (code >= 880 && code <= 893)
            || (code >= 895 && code <= 8191)
            || (code >= 8204 && code <= 8205)
            || (code >= 8304 && code <= 8591)
            || (code >= 11264 && code <= 12271)
            || (code >= 12289 && code <= 55295)
            || (code >= 63744 && code <= 64975)
            || (code >= 65008 && code <= 65533)
            || (code >= 65536 && code <= 983039);
    }

    private static bool IsNameChar(int code)
    {
        // Adds '-', '.', the digits, middle dot, combining marks U+0300–U+036F and U+203F–U+2040
        // to the start characters.
        return IsNameStartChar(code)
            || code == 45
            || code == 46
            || (code >= 48 && code <= 57)
            || code == 183
            || (code >= 768 && code <= 879)
            || (code >= 8255 && code <= 8256);
    }
}
