/*
 * Writes an XML document to a stream through an XmlTextWriter. Its helpers drop characters that
 * XML 1.0 forbids, skip empty or default values, and write binary data as lines of Base64 text.
 * Callers open with StartDocument, nest StartElement/EndElement or the Write*Element helpers, and
 * finish with EndDocument, which closes the root and flushes. String values and escaped attributes
 * pass through EscapeXmlString, which reuses one buffer on the instance. The static
 * BuildAttributeMap pairs each name that fails the XML name rules with a sanitized replacement.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using LanvoDex.Actions;

internal class PdfCanvas3
{
    private readonly XmlTextWriter writer;
    private readonly StringBuilder escapeBuffer;

    public PdfCanvas3(Stream stream, Encoding encoding, bool indent)
    {
        // For code page 65000 encodings that report no preamble, the bytes of CodePageMapper.abqk
        // are written straight to the stream before the XML writer is created, so they come first
        // in the output.
        if (encoding.CodePage == 65000)
        {
            if (encoding.GetPreamble().Length == 0)
            {
                byte[] preamble = CodePageMapper.abqk;
                stream.Write(preamble, 0, preamble.Length);
            }
        }

        writer = XmlHelper.CreateWriter(stream, encoding);
        escapeBuffer = new StringBuilder(2048);
        // Namespace support is off, so names are written as given and are never treated as
        // prefixed names.
        writer.Namespaces = false;

        if (indent)
        {
            // Indented output uses one tab per nesting level.
            writer.Formatting = Formatting.Indented;
            writer.Indentation = 1;
            writer.IndentChar = '\t';
        }
    }

    public PdfCanvas3(Stream stream, bool indent) :
        this(stream, Encoding.UTF8, indent)
    {
    }

    public XmlTextWriter Writer
    {
        get { return writer; }
    }

    public void StartDocument(string rootName)
    {
        // The true argument marks the declaration standalone. The root element opened next stays
        // open until EndDocument closes it.
        writer.WriteStartDocument(true);
        StartElement(rootName);
    }

    public void EndDocument()
    {
        writer.WriteEndElement();
        writer.WriteEndDocument();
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

    /// <summary>
    /// The name is not checked; whatever element is innermost gets closed.
    /// </summary>
    public void EndNamedElement(string name)
    {
        writer.WriteEndElement();
    }

    public void FullEndElement()
    {
        // Unlike EndElement, this always writes a separate closing tag, even when the element has
        // no content.
        writer.WriteFullEndElement();
    }

    public void FullEndNamedElement(string name)
    {
        writer.WriteFullEndElement();
    }

    public void WriteRaw(string data)
    {
        writer.WriteRaw(data);
    }

    public void WriteEmptyElement(string name)
    {
        WriteElementString(name, null);
    }

    public void WriteElementString(string name, string value)
    {
        StartElement(name);
        WriteStringValue(value);
        EndElement();
    }

    public void WriteOptionalElement(string name, string value)
    {
        if (GeneralUtils.HasText(value))
        {
            WriteElementString(name, value);
        }
    }

    public void WriteDateElement(string name, DateTime value)
    {
        // Year 1 includes DateTime.MinValue, the default value, so an unset date writes no element
        // at all.
        if (value.Year > 1)
        {
            WriteElementString(name, NumberFormatter2.atfp(value));
        }
    }

    public void WriteIntElement(string name, int value)
    {
        WriteElementString(name, NumberFormatter2.atfw(value));
    }

    public void WriteStringValue(string value)
    {
        writer.WriteString(EscapeXmlString(value));
    }

    public void WriteAttributeIfDifferent(string name, string value, string defaultValue)
    {
        // String == is ordinal equality, so two nulls also match and no attribute is written.
        if (value == defaultValue)
        {
            return;
        }
        WriteAttribute(name, value);
    }

    public void WriteAttribute(string name, string value)
    {
        writer.WriteAttributeString(name, EscapeXmlString(value));
    }

    public void WriteAttributeOptional(string name, string value, bool escape)
    {
        if (escape)
        {
            writer.WriteAttributeString(name, EscapeXmlString(value));
            return;
        }
        // With escape false the value is passed on unfiltered, so forbidden characters are not
        // removed.
        writer.WriteAttributeString(name, value);
    }

    public void WriteStream(Stream stream)
    {
        // GetBuffer can return an array longer than the data, so the count comes from Length. Both
        // branches start at offset 0 and need a stream whose Length can be read.
        if (stream is MemoryStream)
        {
            WriteBase64(((MemoryStream)stream).GetBuffer(), 0, (int)stream.Length);
            return;
        }
        WriteBase64(GeneralUtils.ReadStreamToBytes(stream), 0, (int)stream.Length);
    }

    public void WriteBase64(byte[] buffer, int offset, int count)
    {
        Base64LineReader reader = new Base64LineReader(buffer, offset, count);
        // Each line is written as text, followed by the whitespace string from PdfNamedAction.b,
        // until the reader reports its end.
        while (!reader.IsEnd())
        {
            WriteStringValue(reader.NextLine());
            writer.WriteWhitespace(PdfNamedAction.b("", 3));
        }
    }

    public string EscapeXmlString(string value)
    {
        if (!ContainsInvalidXmlChar(value))
        {
            return value;
        }

        // The buffer still holds the previous call's result, so it is cleared first.
        escapeBuffer.Length = 0;
        foreach (int ch in new CharEnumerable(value))
        {
            if (IsValidXmlChar(ch))
            {
                escapeBuffer.Append(CharFormatter.afiz(ch));
            }
        }
        return escapeBuffer.ToString();
    }

    private static bool ContainsInvalidXmlChar(string value)
    {
        // Null or textless values count as clean and are returned unchanged.
        if (!GeneralUtils.HasText(value))
        {
            return false;
        }

        foreach (int ch in new CharEnumerable(value))
        {
            if (!IsValidXmlChar(ch))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// These are the XML 1.0 Char ranges: tab, LF, CR, 0x20–0xD7FF, 0xE000–0xFFFD and
    /// 0x10000–0x10FFFF. Surrogates and 0xFFFE/0xFFFF reach the ch &lt; 65536 test and return
    /// false.
    /// </summary>
    private static bool IsValidXmlChar(int ch)
    {
        if (ch == 9 || ch == 10 || ch == 13)
            return true;
        if (ch >= 32 && ch <= 55295)
            return true;
        if (ch >= 57344 && ch <= 65533)
            return true;
        if (ch < 65536)
            return false;
        return ch <= 1114111;
    }

    public static IDictionary BuildAttributeMap(IItemList names)
    {
        // Stays null, and null is returned, when every name is valid. Valid names never get an
        // entry.
        IDictionary map = null;
        StringBuilder builder = new StringBuilder(1024);

        foreach (string name in names)
        {
            if (IsValidName(name))
            {
                continue;
            }

            if (map == null)
            {
                map = HashtableFactory.CreateCaseInsensitiveTable();
            }

            MakeValidName(name, builder);
            string baseName = builder.ToString();
            string candidate = baseName;
            // Up to 999 candidates are tried: the base, then the base formatted with suffixes 1 to
            // 998. A candidate is taken when TryAddItem returns false and the map has no such key.
            // If none passes, the name gets no entry.
            for (int suffix = 1; suffix < 1000; suffix++)
            {
                if (!names.TryAddItem(candidate) && !map.Contains(candidate))
                {
                    map.Add(name, candidate);
                    break;
                }
                candidate = string.Format(PdfNamedAction.b("", 6), baseName, suffix);
            }
        }
        return map;
    }

    private static bool IsValidName(string name)
    {
        if (!GeneralUtils.HasText(name))
        {
            return false;
        }

        bool first = true;
        foreach (int ch in new CharEnumerable(name))
        {
            if (!IsNameChar(ch, first))
            {
                return false;
            }
            first = false;
        }
        return true;
    }

    private static void MakeValidName(string name, StringBuilder builder)
    {
        // Each character that can't stand at its position becomes '_'. For "1a b", '1' can't start
        // a name and a space is never allowed, which gives "_a_b".
        builder.Length = 0;
        if (!GeneralUtils.HasText(name))
        {
            return;
        }

        string replacement = new string('_', 1);
        bool first = true;
        foreach (int ch in new CharEnumerable(name))
        {
            builder.Append(IsNameChar(ch, first) ? CharFormatter.afiz(ch) : replacement);
            first = false;
        }
    }

    private static bool IsNameChar(int ch, bool first)
    {
        // Only the first character is held to the stricter start rule.
        if (!first)
        {
            return IsNameChar(ch);
        }
        return IsNameStartChar(ch);
    }

    private static bool IsNameStartChar(int ch)
    {
        // These are the XML NameStartChar ranges up to 0xEFFFF, except that ':' is left out.
        if (ch >= 65 && ch <= 90) return true;
        if (ch == 95) return true;
        if (ch >= 97 && ch <= 122) return true;
        if (ch >= 192 && ch <= 214) return true;
        if (ch >= 216 && ch <= 246) return true;
        if (ch >= 248 && ch <= 767) return true;
        if (ch >= 880 && ch <= 893) return true;
        if (ch >= 895 && ch <= 8191) return true;
        if (ch >= 8204 && ch <= 8205) return true;
        if (ch >= 8304 && ch <= 8591) return true;
        if (ch >= 11264 && ch <= 12271) return true;
        if (ch >= 12289 && ch <= 55295) return true;
        if (ch >= 63744 && ch <= 64975) return true;
        if (ch >= 65008 && ch <= 65533) return true;
        if (ch < 65536) return false;
        return ch <= 983039;
    }

    private static bool IsNameChar(int ch)
    {
        // Adds '-', '.', digits, U+00B7, U+0300–U+036F and U+203F–U+2040 to the start characters.
        if (IsNameStartChar(ch)) return true;
        if (ch == 45 || ch == 46) return true;
        if (ch >= 48 && ch <= 57) return true;
        if (ch == 183) return true;
        if (ch >= 768 && ch <= 879) return true;
        if (ch < 8255) return false;
        return ch <= 8256;
    }
}
