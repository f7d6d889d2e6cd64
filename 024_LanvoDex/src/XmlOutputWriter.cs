/*
 * Wraps an XmlTextWriter that writes XML to a stream, and drops characters outside the XML
 * character ranges from text and attribute values before writing them. The constructor sets up the
 * encoding, indentation and namespace handling. Callers open the root with WriteDocumentStart and
 * finish with WriteDocumentEnd. Every element helper goes through WriteStartElement, WriteText and
 * WriteEndElement, and all text and attribute cleaning goes through EscapeXmlText, which reuses
 * one shared StringBuilder. The static CollectKeyValues maps names that are not valid XML names to
 * unique valid names built from them.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

internal class XmlOutputWriter
{
    private readonly XmlTextWriter xmlWriter;

    /// <summary>
    /// Scratch space cleared and reused by every EscapeXmlText call that needs it, so one instance
    /// must not be used from two threads at once.
    /// </summary>
    private readonly StringBuilder buffer;

    public XmlOutputWriter(Stream stream, Encoding encoding, bool indent)
    {
        // For code page 65000, when the encoding has no preamble, the bytes of
        // CodePageResolver.aaxi go straight to the stream before the writer is made, so they come
        // first in the output.
        if (encoding.CodePage == 65000)
        {
            byte[] preamble = encoding.GetPreamble();
            if (preamble.Length == 0)
            {
                byte[] array = CodePageResolver.aaxi;
                stream.Write(array, 0, array.Length);
            }
        }
        xmlWriter = NodeNameFormatter.uhp(stream, encoding);
        buffer = new StringBuilder(2048);
        // With namespace support off, XmlTextWriter does not treat prefixes or colons in names as
        // namespaces.
        xmlWriter.Namespaces = false;
        // Each nesting level is indented by one tab.
        if (indent)
        {
            xmlWriter.Formatting = Formatting.Indented;
            xmlWriter.Indentation = 1;
            xmlWriter.IndentChar = '\t';
        }
    }

    public XmlOutputWriter(Stream stream, bool indent)
        : this(stream, Encoding.UTF8, indent)
    {
    }

    public XmlTextWriter Writer
    {
        get
        {
            return xmlWriter;
        }
    }

    public void WriteDocumentStart(string rootName)
    {
        // The XML declaration is written with standalone="yes".
        xmlWriter.WriteStartDocument(standalone: true);
        WriteStartElement(rootName);
    }

    public void WriteDocumentEnd()
    {
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndDocument();
        // Flush pushes buffered output to the stream, so the document is complete only after this
        // call.
        xmlWriter.Flush();
    }

    public void WriteStartElement(string name)
    {
        xmlWriter.WriteStartElement(name);
    }

    public void WriteEndElement()
    {
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// The name argument is ignored. Whichever element is open gets closed.
    /// </summary>
    public void CloseElement(string name)
    {
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Always writes an explicit end tag, even for an empty element, where WriteEndElement would
    /// write a self-closing tag.
    /// </summary>
    public void CloseFullElement()
    {
        xmlWriter.WriteFullEndElement();
    }

    public void CloseFullElementNamed(string name)
    {
        xmlWriter.WriteFullEndElement();
    }

    public void WriteRawText(string text)
    {
        xmlWriter.WriteRaw(text);
    }

    public void WriteNullElement(string name)
    {
        WriteElementString(name, null);
    }

    public void WriteElementString(string name, string value)
    {
        WriteStartElement(name);
        WriteText(value);
        WriteEndElement();
    }

    public void WriteOptionalElement(string name, string value)
    {
        if (BitFlags.aawg(value))
        {
            WriteElementString(name, value);
        }
    }

    public void WriteDateElement(string name, DateTime value)
    {
        // Dates in year 1, such as default(DateTime), write no element at all.
        if (value.Year > 1)
        {
            WriteElementString(name, StringFormatter.asmr(value));
        }
    }

    public void WriteIntElement(string name, int value)
    {
        WriteElementString(name, StringFormatter.asmy(value));
    }

    public void WriteText(string text)
    {
        // EscapeXmlText only removes invalid characters. Entity escaping of markup characters such
        // as '<' and '&' is left to WriteString.
        xmlWriter.WriteString(EscapeXmlText(text));
    }

    public void WriteAttributeIfDifferent(string name, string value, string defaultValue)
    {
        // The comparison is ordinal, and null is not equal to "", so a null value is written when
        // the default is "".
        if (value != defaultValue)
        {
            WriteAttribute(name, value);
        }
    }

    public void WriteAttribute(string name, string value)
    {
        xmlWriter.WriteAttributeString(name, EscapeXmlText(value));
    }

    public void WriteAttributeMaybeEscaped(string name, string value, bool escape)
    {
        // Without escaping, invalid characters reach the writer unfiltered. WriteAttributeString
        // still entity-escapes the value.
        if (escape)
        {
            xmlWriter.WriteAttributeString(name, EscapeXmlText(value));
        }
        else
        {
            xmlWriter.WriteAttributeString(name, value);
        }
    }

    public void WriteBinary(Stream stream)
    {
        // A MemoryStream's internal buffer is read directly from offset 0, limited to Length,
        // because GetBuffer can return spare capacity beyond the data.
        if (stream is MemoryStream)
        {
            WriteBase64Lines(((MemoryStream)stream).GetBuffer(), 0, (int)stream.Length);
            return;
        }
        byte[] buf = BitFlags.aawb(stream);
        WriteBase64Lines(buf, 0, (int)stream.Length);
    }

    public void WriteBase64Lines(byte[] data, int offset, int count)
    {
        ByteSegmentReader reader = new ByteSegmentReader(data, offset, count);
        // Each segment the reader yields is written as one line followed by a '\n' whitespace
        // node.
        while (reader.adeb())
        {
            string line = reader.adec();
            WriteText(line);
            xmlWriter.WriteWhitespace(((char)10).ToString());
        }
    }

    public string EscapeXmlText(string text)
    {
        // Text with nothing to drop is returned as it is, without touching the shared buffer.
        if (!NeedsEscaping(text))
        {
            return text;
        }
        buffer.Length = 0;
        foreach (int item in new CharEnumerable(text))
        {
            if (IsValidXmlChar(item))
            {
                buffer.Append(CharacterUtils.aeqa(item));
            }
        }
        return buffer.ToString();
    }

    private static bool NeedsEscaping(string text)
    {
        // Text that BitFlags.aawg rejects is never treated as needing changes.
        if (!BitFlags.aawg(text))
        {
            return false;
        }
        foreach (int item in new CharEnumerable(text))
        {
            if (IsValidXmlChar(item))
            {
                continue;
            }
            return true;
        }
        return false;
    }

    private static bool IsValidXmlChar(int ch)
    {
        // Tab, LF and CR are accepted, along with 0x20–0xD7FF, 0xE000–0xFFFD and 0x10000–0x10FFFF.
        // Other control characters, surrogates and 0xFFFE/0xFFFF fail. For example, 0 gives false
        // and 0x41 gives true.
        switch (ch)
        {
        case 9:
        case 10:
        case 13:
            return true;
        default:
            if (ch >= 32)
            {
                if (ch <= 55295)
                {
                    return true;
                }
                if (ch >= 57344 && (ch <= 65533 || (ch >= 65536 && ch <= 1114111)))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Returns null when every name from source is valid. Otherwise it returns a dictionary from
    /// each invalid name to its replacement.
    /// </summary>
    public static System.Collections.IDictionary CollectKeyValues(KeyValueSource source)
    {
        System.Collections.IDictionary result = null;
        StringBuilder stringBuilder = new StringBuilder(1024);
        foreach (string item in source)
        {
            if (IsValidName(item))
            {
                continue;
            }
            if (result == null)
            {
                result = DictionaryFactory.apvp();
            }
            BuildValidName(item, stringBuilder);
            string text = stringBuilder.ToString();
            string text2 = text;
            int num = 1;
            // The candidates tried are the cleaned name, then name1 up to name999. For example,
            // "1abc" becomes "_abc", then "_abc1" if that is taken. If all 1000 candidates are
            // taken, the item gets no entry.
            while (num < 1000)
            {
                // A candidate is taken when source.__n6b86b273ff34fce19d6b804e accepts it or
                // result already holds it as a key.
                if (!source.__n6b86b273ff34fce19d6b804e(text2) && !result.Contains(text2))
                {
                    result.Add(item, text2);
                    break;
                }
                text2 = string.Format("{0}{1}", text, num);
                num++;
            }
        }
        return result;
    }

    private static bool IsValidName(string name)
    {
        if (!BitFlags.aawg(name))
        {
            return false;
        }
        bool flag = true;
        foreach (int item in new CharEnumerable(name))
        {
            // Only the first character is checked against the start rules. "9a" fails, but "a9"
            // passes.
            if (IsNameChar(item, flag))
            {
                flag = false;
                continue;
            }
            return false;
        }
        return true;
    }

    private static void BuildValidName(string name, StringBuilder result)
    {
        result.Length = 0;
        if (!BitFlags.aawg(name))
        {
            return;
        }
        string replacement = new string('_', 1);
        bool flag = true;
        foreach (int item2 in new CharEnumerable(name))
        {
            // Each failing character becomes one '_'. The first character is judged by the start
            // rules, so "9a-b" becomes "_a-b".
            result.Append((!IsNameChar(item2, flag)) ? replacement : CharacterUtils.aeqa(item2));
            flag = false;
        }
    }

    private static bool IsNameChar(int ch, bool first)
    {
        if (first)
        {
            return IsNameStartChar(ch);
        }
        return IsNameCharacter(ch);
    }

    private static bool IsNameStartChar(int ch)
    {
        // These ranges are the XML 1.0 NameStartChar ranges without ':', so a colon in a name
        // always counts as invalid.
        if (ch == 95)
        {
            return true;
        }
        if (ch >= 65 && ch <= 90)
        {
            return true;
        }
        if (ch >= 97 && ch <= 122)
        {
            return true;
        }
        if (ch >= 192 && ch <= 214)
        {
            return true;
        }
        if (ch >= 216 && ch <= 246)
        {
            return true;
        }
        if (ch >= 248 && ch <= 767)
        {
            return true;
        }
        if (ch >= 880 && ch <= 893)
        {
            return true;
        }
        if (ch >= 895 && ch <= 8191)
        {
            return true;
        }
        if (ch >= 8204 && ch <= 8205)
        {
            return true;
        }
        if (ch >= 8304 && ch <= 8591)
        {
            return true;
        }
        if (ch >= 11264 && ch <= 12271)
        {
            return true;
        }
        if (ch >= 12289 && ch <= 55295)
        {
            return true;
        }
        if (ch >= 63744 && ch <= 64975)
        {
            return true;
        }
        if (ch >= 65008 && ch <= 65533)
        {
            return true;
        }
        if (ch >= 65536 && ch <= 983039)
        {
            return true;
        }
        return false;
    }

    private static bool IsNameCharacter(int ch)
    {
        if (IsNameStartChar(ch))
        {
            return true;
        }
        // On top of the start characters, names may contain '-', '.', digits, the middle dot 0xB7,
        // 0x300–0x36F and 0x203F–0x2040.
        if (ch != 45 && ch != 46)
        {
            if (ch >= 48 && ch <= 57)
            {
                return true;
            }
            if (ch != 183)
            {
                if (ch >= 768 && ch <= 879)
                {
                    return true;
                }
                if (ch >= 8255 && ch <= 8256)
                {
                    return true;
                }
                return false;
            }
        }
        return true;
    }
}
