/*
 * Wraps an XmlTextWriter to write an XML document to a stream, with tab indentation as an option
 * and a UTF-7 preamble written when the encoding has none of its own. Every text and attribute
 * value passes through EscapeText, which drops code points outside the XML 1.0 Char range before
 * the writer sees them. Callers open the root with StartDocument, write nested elements, and must
 * close them in balance before EndDocument closes the root and flushes. The static
 * CreateUniqueNameMap maps names that are not valid XML names to sanitized replacements that do
 * not clash with the other names.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

internal class XmlStreamWriter
{
        /// <summary>
        /// Holds the stream from construction onward; every write method goes through it.
        /// </summary>
        private readonly XmlTextWriter writer;
        /// <summary>
        /// Scratch buffer reused by each EscapeText call, so its contents are only valid until the
        /// next call.
        /// </summary>
        private readonly StringBuilder buffer;

        public XmlStreamWriter(Stream stream, Encoding encoding, bool indent)
        {
            // Code page 65000 is UTF-7. When its encoding has no preamble, these bytes go straight
            // to the stream before the XML writer exists, so they come ahead of any XML output.
            if (encoding.CodePage == 65000)
            {
                byte[] preamble = encoding.GetPreamble();
                if (preamble.Length == 0)
                {
                    preamble = CodePages.Utf7Characters;
                    stream.Write(preamble, 0, preamble.Length);
                }
            }
            this.writer = XmlHelper.CreateXmlWriter(stream, encoding);
            this.buffer = new StringBuilder(2048);
            // With namespaces off, a colon in a name is written as it stands rather than taken as
            // a prefix.
            this.writer.Namespaces = false;
            if (!indent)
                return;
            // Each nesting level is indented by one tab character.
            this.writer.Formatting = Formatting.Indented;
            this.writer.Indentation = 1;
            this.writer.IndentChar = '\t';
        }

        public XmlStreamWriter(Stream stream, bool indent)
          : this(stream, Encoding.UTF8, indent)
        {
        }

        /// <summary>
        /// Exposes the underlying writer. Anything written through it directly bypasses EscapeText.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public XmlTextWriter Writer()
        {
            return writer;
        }

        public void StartDocument(string rootName)
        {
            // Writes the XML declaration with standalone set to yes, then opens the root element
            // that EndDocument later closes.
            writer.WriteStartDocument(true);
            this.StartElement(rootName);
        }

        public void EndDocument()
        {
            // Closes the innermost open element, which is the root only if the caller closed every
            // element they opened.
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

        public void EndElement(string name)
        {
            writer.WriteEndElement();
        }

        /// <summary>
        /// Unlike EndElement, this always writes a separate closing tag, even when the element has
        /// no content.
        /// </summary>
        public void FullEndElement()
        {
            writer.WriteFullEndElement();
        }

        public void FullEndElement(string name)
        {
            writer.WriteFullEndElement();
        }

        public void WriteRaw(string data)
        {
            writer.WriteRaw(data);
        }

        public void WriteElement(string name)
        {
            this.WriteElement(name, null);
        }

        public void WriteElement(string name, string value)
        {
            this.StartElement(name);
            this.WriteText(value);
            this.EndElement();
        }

        /// <summary>
        /// Null and empty values write no element at all, not an empty one.
        /// </summary>
        public void WriteOptionalElement(string name, string value)
        {
            if (!CommonUtils.IsNotNullOrEmpty(value))
                return;
            this.WriteElement(name, value);
        }

        public void WriteElement(string name, DateTime value)
        {
            // Dates in year 1 or earlier are skipped, so a default DateTime such as
            // DateTime.MinValue writes no element.
            if (value.Year <= 1)
                return;
            this.WriteElement(name, InvariantConvert.FormatDateTimeLong(value));
        }

        public void WriteElement(string name, int value)
        {
            this.WriteElement(name, InvariantConvert.FormatIntCurrent(value));
        }

        public void WriteText(string text)
        {
            writer.WriteString(this.EscapeText(text));
        }

        /// <summary>
        /// Plain string equality: if both are null or both are equal, no attribute is written.
        /// </summary>
        public void WriteAttributeIfChanged(string name, string value, string defaultValue)
        {
            if (value == defaultValue)
                return;
            this.WriteAttribute(name, value);
        }

        public void WriteAttribute(string name, string value)
        {
            writer.WriteAttributeString(name, this.EscapeText(value));
        }

        public void WriteStream(Stream stream)
        {
            // A MemoryStream's internal buffer is passed directly, with stream.Length as the count
            // so unused capacity is not encoded. Other streams are read fully into a new array
            // first.
            if (stream is MemoryStream)
                this.WriteBase64(((MemoryStream)stream).GetBuffer(), 0, (int)stream.Length);
            else
                this.WriteBase64(CommonUtils.ReadAllStreamBytes(stream), 0, (int)stream.Length);
        }

        public void WriteBase64(byte[] data, int offset, int count)
        {
            int lineBreakKey = 0;
            Base64LineEncoder encoder = new Base64LineEncoder(data, offset, count);
            // Each line from the encoder is written as escaped text, followed by the whitespace
            // string decoded from key 0.
            while (!encoder.IsFinished())
            {
                this.WriteText(encoder.NextLine());
                writer.WriteWhitespace(LanvoDex.Actions.PdfNamedAction.DecryptString("", lineBreakKey));
            }
        }

        public string EscapeText(string text)
        {
            // Fast path: text without invalid code points, including null and empty, is returned
            // as the same instance.
            if (!ContainsInvalidChars(text))
                return text;
            buffer.Length = 0;
            foreach (int codePoint in new CodePointEnumerator(text))
            {
                if (IsValidXmlChar(codePoint))
                    buffer.Append(CodePoints.FromCodePoint(codePoint));
            }
            return buffer.ToString();
        }

        private static bool ContainsInvalidChars(string text)
        {
            if (!CommonUtils.IsNotNullOrEmpty(text))
                return false;
            foreach (int codePoint in new CodePointEnumerator(text))
            {
                if (!IsValidXmlChar(codePoint))
                    return true;
            }
            return false;
        }

        private static bool IsValidXmlChar(int codePoint)
        {
            // Tab, line feed and carriage return are the only control characters allowed. The
            // ranges that follow leave out the surrogate block D800–DFFF and the code points FFFE
            // and FFFF.
            if (codePoint == 9 || codePoint == 10 || codePoint == 13)
                return true;
            if (codePoint >= 32 && codePoint <= 55295)
                return true;
            if (codePoint >= 57344 && codePoint <= 65533)
                return true;
            return codePoint >= 65536 && codePoint <= 1114111;
        }

        public static IDictionary CreateUniqueNameMap(IEnumerableWrapper names)
        {
            // Stays null when every name is already valid, so callers receive null rather than an
            // empty map.
            IDictionary map = null;
            StringBuilder nameBuilder = new StringBuilder(1024);
            foreach (string name in names)
            {
                if (IsValidName(name))
                    continue;
                if (map == null)
                    map = HashtableFactory.CreateCaseInsensitiveTable();
                SanitizeName(name, nameBuilder);
                string baseName = nameBuilder.ToString();
                string candidate = baseName;
                int suffix = 1;
                // First the sanitized name is tried as it stands, then strings formatted from it
                // and suffixes 1 through 999. A candidate is rejected if it is in the input names
                // or already a key in the map.
                while (suffix < 1000 && (names.Contains((object)candidate) || map.Contains((object)candidate)))
                {
                    candidate = string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4), (object)baseName, (object)suffix);
                    ++suffix;
                }
                // If all 999 suffixes clash, the name is left out of the map.
                if (suffix < 1000)
                    map.Add((object)name, (object)candidate);
            }
            return map;
        }

        private static bool IsValidName(string name)
        {
            if (!CommonUtils.IsNotNullOrEmpty(name))
                return false;
            bool isFirst = true;
            foreach (int codePoint in new CodePointEnumerator(name))
            {
                if (!IsValidNameChar(codePoint, isFirst))
                    return false;
                isFirst = false;
            }
            return true;
        }

        private static void SanitizeName(string name, StringBuilder result)
        {
            result.Length = 0;
            // Null or empty input leaves the builder empty.
            if (CommonUtils.IsNotNullOrEmpty(name))
            {
                string replacement = "_";
                bool isFirst = true;
                foreach (int codePoint in new CodePointEnumerator(name))
                {
                    StringBuilder target = result;
                    string part;
                    // Each invalid code point becomes one underscore, which is always a valid
                    // first character. For example, "1 a" becomes "__a".
                    if (!IsValidNameChar(codePoint, isFirst))
                        part = replacement;
                    else
                        part = CodePoints.FromCodePoint(codePoint);
                    target.Append(part);
                    isFirst = false;
                }
            }
        }

        private static bool IsValidNameChar(int codePoint, bool isFirst)
        {
            if (!isFirst)
                return IsNamePartChar(codePoint);
            return IsNameStartChar(codePoint);
        }

        /// <summary>
        /// These are the XML 1.0 name-start ranges without the colon (58), so sanitizing also
        /// replaces colons with underscores.
        /// </summary>
        private static bool IsNameStartChar(int codePoint)
        {
            if (codePoint >= 65 && codePoint <= 90)
                return true;
            if (codePoint == 95)
                return true;
            if (codePoint >= 97 && codePoint <= 122)
                return true;
            if (codePoint >= 192 && codePoint <= 214)
                return true;
            if (codePoint >= 216 && codePoint <= 246)
                return true;
            if (codePoint >= 248 && codePoint <= 767)
                return true;
            if (codePoint >= 880 && codePoint <= 893)
                return true;
            if (codePoint >= 895 && codePoint <= 8191)
                return true;
            if (codePoint >= 8204 && codePoint <= 8205)
                return true;
            if (codePoint >= 8304 && codePoint <= 8591)
                return true;
            if (codePoint >= 11264 && codePoint <= 12271)
                return true;
            if (codePoint >= 12289 && codePoint <= 55295)
                return true;
            if (codePoint >= 63744 && codePoint <= 64975)
                return true;
            if (codePoint >= 65008 && codePoint <= 65533)
                return true;
            return codePoint >= 65536 && codePoint <= 983039;
        }

        private static bool IsNamePartChar(int codePoint)
        {
            // Name characters after the first also allow the hyphen, the period, digits 0–9, the
            // middle dot (183), combining marks 768–879 and 8255–8256.
            if (IsNameStartChar(codePoint))
                return true;
            if (codePoint == 45 || codePoint == 46)
                return true;
            if (codePoint >= 48 && codePoint <= 57)
                return true;
            if (codePoint == 183)
                return true;
            if (codePoint >= 768 && codePoint <= 879)
                return true;
            return codePoint >= 8255 && codePoint <= 8256;
        }
    }
