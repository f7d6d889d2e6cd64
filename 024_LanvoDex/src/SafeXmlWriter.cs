/*
 * Writes XML to a stream through an XmlTextWriter, dropping code points that XML 1.0 forbids from
 * text and attribute values, and builds substitute names for strings that are not valid XML names.
 * The constructor may write a byte-order preamble itself before the writer is created, then turns
 * namespaces off and optionally sets tab indentation. Callers open with StartDocument and close
 * with EndDocument, which ends the root element and flushes. Elements opened in between must be
 * balanced by the End methods. Text goes through EscapeXmlText, which reuses one StringBuilder
 * field, so each instance builds one escaped string at a time.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using LanvoDex.Actions;

internal class SafeXmlWriter
{
    private readonly XmlTextWriter writer;
    private readonly StringBuilder buffer;

    public SafeXmlWriter(Stream stream, Encoding encoding, bool indent)
    {
        // For code page 65000 with an encoding that reports no preamble, a fixed preamble is
        // written straight to the stream. This must happen before the writer exists so those bytes
        // come first in the output.
        if (encoding.CodePage == 65000)
        {
            byte[] preamble = encoding.GetPreamble();
            if (preamble.Length == 0)
            {
                preamble = Utf8Preamble.ᜌ;
                stream.Write(preamble, 0, preamble.Length);
            }
        }

        writer = XmlHelper.ᜀ(stream, encoding);
        buffer = new StringBuilder(2048);
        // With namespaces off, the writer does no namespace processing on the names it is given.
        writer.Namespaces = false;

        if (!indent)
            return;

        // Indented output uses one tab per nesting level.
        writer.Formatting = Formatting.Indented;
        writer.Indentation = 1;
        writer.IndentChar = '\t';
    }

    public SafeXmlWriter(Stream stream, bool indent)
        : this(stream, Encoding.UTF8, indent)
    {
    }

    public XmlTextWriter Writer
    {
        get { return writer; }
    }

    public void StartDocument(string rootName)
    {
        // Passing true makes the declaration carry standalone="yes". The root element is opened at
        // once, so EndDocument's first WriteEndElement closes it.
        writer.WriteStartDocument(true);
        StartElement(rootName);
    }

    public void EndDocument()
    {
        writer.WriteEndElement();
        writer.WriteEndDocument();
        // Flush pushes any output buffered in the writer to the underlying stream.
        writer.Flush();
    }

    public void StartElement(string name)
    {
        writer.WriteStartElement(name);
    }

    public void EndElement()
    {
        writer.WriteEndElement();
    }

    public void EndNamedElement(string name)
    {
        writer.WriteEndElement();
    }

    /// <summary>
    /// Unlike EndElement, this always writes a separate closing tag, so an element with no content
    /// gets a start and end tag pair instead of a self-closing tag.
    /// </summary>
    public void FullEndElement()
    {
        writer.WriteFullEndElement();
    }

    public void FullEndNamedElement(string name)
    {
        writer.WriteFullEndElement();
    }

    public void WriteRawText(string text)
    {
        writer.WriteRaw(text);
    }

    public void WriteEmptyElement(string name)
    {
        // A null value produces an element with no content, which EndElement may write as a
        // self-closing tag.
        this.WriteElementString(name, (string)null);
    }

    public void WriteElementString(string name, string value)
    {
        StartElement(name);
        WriteString(value);
        EndElement();
    }

    public void AddAttributeIfValid(string name, string value)
    {
        if (sprḪ.ᜋ(value))
            this.WriteElementString(name, value);
    }

    public void WriteAttributeDate(string name, DateTime value)
    {
        // Year 1 covers DateTime.MinValue, so a default date writes nothing.
        if (value.Year > 1)
            this.WriteElementString(name, ColorParser.ᜃ(value));
    }

    public void WriteAttributeInt(string name, int value)
    {
        this.WriteElementString(name, ColorParser.ᜍ(value));
    }

    public void WriteString(string text)
    {
        writer.WriteString(EscapeXmlText(text));
    }

    public void WriteAttributeIfChanged(string name, string value, string defaultValue)
    {
        if (value == defaultValue)
            return;
        this.WriteAttributeText(name, value);
    }

    public void WriteAttributeText(string name, string value)
    {
        writer.WriteAttributeString(name, EscapeXmlText(value));
    }

    public void WriteAttribute(string name, string value, bool escape)
    {
        if (escape)
            writer.WriteAttributeString(name, EscapeXmlText(value));
        else
            writer.WriteAttributeString(name, value);
    }

    public void WriteBinaryStream(Stream stream)
    {
        // For a MemoryStream the internal buffer is used directly. Length bounds the bytes read
        // because the buffer can be larger than the data written to it.
        if (stream is MemoryStream)
            this.WriteBase64Chunks(((MemoryStream)stream).GetBuffer(), 0, (int)stream.Length);
        else
            this.WriteBase64Chunks(sprḪ.ᜀ(stream), 0, (int)stream.Length);
    }

    public void WriteBase64Chunks(byte[] data, int offset, int count)
    {
        spr៍ encoder = new spr៍(data, offset, count);
        // Each chunk from the encoder is written as text followed by separator whitespace, until
        // the encoder reports it is done.
        while (!encoder.ᜁ())
        {
            WriteString(encoder.ᜀ());
            writer.WriteWhitespace(PdfNamedAction.b("I0UZNPMEKYHJNUAOMVC", 0));
        }
    }

    public string EscapeXmlText(string text)
    {
        // Text with no forbidden code points is returned as is, without touching the shared
        // buffer.
        if (!ContainsInvalidXmlChars(text))
            return text;
        buffer.Length = 0;
        foreach (int codePoint in new CodePointEnumerable(text))
        {
            if (IsValidXmlChar(codePoint))
                buffer.Append(CodePointConverter.ᜂ(codePoint));
        }
        return buffer.ToString();
    }

    private static bool ContainsInvalidXmlChars(string text)
    {
        // Text rejected by sprḪ.ᜋ is reported as clean, so EscapeXmlText returns it unchanged.
        if (!sprḪ.ᜋ(text))
            return false;
        foreach (int codePoint in new CodePointEnumerable(text))
        {
            if (!IsValidXmlChar(codePoint))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Accepts tab, line feed, carriage return, 32..55295, 57344..65533 and 65536..1114111. Other
    /// control characters, the surrogate range and 65534..65535 are left out, so 31 is rejected and
    /// 32 accepted.
    /// </summary>
    private static bool IsValidXmlChar(int codePoint)
    {
        switch (codePoint)
        {
            case 9:
            case 10:
            case 13:
                return true;
            default:
                if (codePoint >= 32 && codePoint <= 55295 || codePoint >= 57344 && codePoint <= 65533)
                    return true;
                if (codePoint >= 65536)
                    return codePoint <= 1114111;
                return false;
        }
    }

    /// <summary>
    /// Returns null when every name is already a valid XML name; otherwise each invalid name maps
    /// to a sanitized replacement. A candidate is checked against the original names, the keys
    /// already in the map and the replacements already issued, so two names that sanitize alike
    /// still get distinct results. The bare sanitized name is tried first, then suffixed forms
    /// built with counter 1 upward. If none is free before the counter reaches 1000, that name gets
    /// no entry.
    /// </summary>
    public static IDictionary CreateUniqueNameMap(NameCollection names)
    {
        IDictionary map = null;
        StringBuilder builder = new StringBuilder(1024);
        foreach (string name in names)
        {
            if (IsValidXmlName(name))
                continue;
            if (map == null)
                map = CaseInsensitiveTableFactory.Create();
            // For example, "1st" becomes "_st" because a digit cannot start a name.
            SanitizeName(name, builder);
            string baseName = builder.ToString();
            string uniqueName = baseName;
            int counter = 1;
            while (counter < 1000)
            {
                if (!names.ᜁ((object)uniqueName) && !map.Contains((object)uniqueName) && !ContainsValue(map, uniqueName))
                {
                    map.Add((object)name, (object)uniqueName);
                    break;
                }
                uniqueName = string.Format(PdfNamedAction.b("T@RXLTVL", 15), (object)baseName, (object)counter);
                ++counter;
            }
        }
        return map;
    }

    private static bool ContainsValue(IDictionary map, string value)
    {
        foreach (object existing in map.Values)
        {
            // Values are compared ordinally, whatever comparison the map uses for its keys.
            if (string.Equals(existing as string, value, StringComparison.Ordinal))
                return true;
        }
        return false;
    }

    private static bool IsValidXmlName(string name)
    {
        // A name rejected by sprḪ.ᜋ counts as invalid, so CreateUniqueNameMap still tries to give
        // it an entry.
        if (!sprḪ.ᜋ(name))
            return false;
        bool isFirst = true;
        foreach (int codePoint in new CodePointEnumerable(name))
        {
            if (!IsValidNameChar(codePoint, isFirst))
                return false;
            isFirst = false;
        }
        return true;
    }

    private static void SanitizeName(string name, StringBuilder result)
    {
        // Clearing first lets one builder be reused for every name in CreateUniqueNameMap.
        result.Length = 0;
        if (!sprḪ.ᜋ(name))
            return;
        string replacement = new string('_', 1);
        bool isFirst = true;
        foreach (int codePoint in new CodePointEnumerable(name))
        {
            // Each rejected code point becomes one underscore. The first position is tested
            // against the stricter start-character rules.
            if (IsValidNameChar(codePoint, isFirst))
                result.Append(CodePointConverter.ᜂ(codePoint));
            else
                result.Append(replacement);
            isFirst = false;
        }
    }

    private static bool IsValidNameChar(int codePoint, bool isFirst)
    {
        if (!isFirst)
            return IsNameChar(codePoint);
        return IsNameStartChar(codePoint);
    }

    private static bool IsNameStartChar(int codePoint)
    {
        // Start characters are ASCII letters, underscore and the listed Unicode ranges up to
        // 983039. Digits, hyphen, period and colon are not accepted here.
        if (codePoint >= 65 && codePoint <= 90 || codePoint == 95 || codePoint >= 97 && codePoint <= 122)
            return true;
        if (codePoint >= 192 && codePoint <= 214 || codePoint >= 216 && codePoint <= 246 || codePoint >= 248 && codePoint <= 767)
            return true;
        if (codePoint >= 880 && codePoint <= 893 || codePoint >= 895 && codePoint <= 8191 || codePoint >= 8204 && codePoint <= 8205)
            return true;
        if (codePoint >= 8304 && codePoint <= 8591 || codePoint >= 11264 && codePoint <= 12271 || codePoint >= 12289 && codePoint <= 55295)
            return true;
        if (codePoint >= 63744 && codePoint <= 64975 || codePoint >= 65008 && codePoint <= 65533)
            return true;
        if (codePoint >= 65536)
            return codePoint <= 983039;
        return false;
    }

    private static bool IsNameChar(int codePoint)
    {
        if (IsNameStartChar(codePoint))
            return true;
        // After the first position these are also allowed: hyphen (45), period (46), middle dot
        // (183), digits 48..57, combining marks 768..879, and 8255..8256.
        switch (codePoint)
        {
            case 45:
            case 46:
            case 183:
                return true;
            default:
                if (codePoint >= 48 && codePoint <= 57 || codePoint >= 768 && codePoint <= 879)
                    return true;
                if (codePoint >= 8255)
                    return codePoint <= 8256;
                return false;
        }
    }
}
