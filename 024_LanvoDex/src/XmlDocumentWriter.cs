/*
 * Writes an XML document to a stream through an XmlTextWriter and removes characters that XML
 * cannot hold from text and attribute values before writing them. The constructor sets the
 * encoding, optional tab indentation and namespace-free output. Callers then call StartDocument,
 * write elements and attributes, and finish with EndDocument, which closes the root element and
 * flushes. Text and attribute writes pass through EscapeText, which reuses one StringBuilder per
 * instance. A static part turns strings that are not valid XML names into unique, name-safe forms.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Text;

internal class XmlDocumentWriter
{
	private readonly XmlTextWriter	xtw;
	private readonly StringBuilder	builder;

	public XmlDocumentWriter(Stream stream, Encoding encoding, bool indentInstruction)
	{
		// Code page 65000 is UTF-7. When that encoding gives no preamble, the bytes of
		// EncodingPreambles.ymn are written straight to the stream first, ahead of anything the
		// XmlTextWriter emits.
		if (encoding.CodePage == 65000)
		{
			byte[] preamble = encoding.GetPreamble();
			if (preamble.Length == 0)
			{
				preamble = EncodingPreambles.ymn;
				stream.Write(preamble, 0, preamble.Length);
			}
		}

		this.xtw = XmlWriterFactory.sre(stream, encoding);
		this.builder = new StringBuilder(2048);

		// With namespace support off, element and attribute names are written as given, without
		// namespace checks.
		xtw.Namespaces = false;

		// Indented output uses one tab per nesting level.
		if (indentInstruction)
		{
			xtw.Formatting = Formatting.Indented;
			xtw.Indentation = 1;
			xtw.IndentChar = '\t';
		}
	}

	public XmlDocumentWriter(Stream stream, bool indentInstruction)
		: this(stream, Encoding.UTF8, indentInstruction)
	{
	}

	public XmlTextWriter Writer
	{
		get { return this.xtw; }
	}

	/// <summary>
	/// Writes a standalone XML declaration and opens the root element, which stays open until
	/// EndDocument closes it; call this before any other element.
	/// </summary>
	public void StartDocument(string root)
	{
		xtw.WriteStartDocument(true);
		StartElement(root);
	}

	public void EndDocument()
	{
		xtw.WriteEndElement();		// </root>
		xtw.WriteEndDocument();
		// Flushing pushes buffered output to the stream; the stream itself stays open.
		xtw.Flush();
	}

	public void StartElement(string el)
	{
		xtw.WriteStartElement(el);
	}

	public void CloseElement()
	{
		xtw.WriteEndElement();
	}

	public void CloseElementNamed(string el)
	{
		xtw.WriteEndElement();
	}

	/// <summary>
	/// Unlike CloseElement, this always writes a separate end tag, even when the element has no
	/// content, instead of a self-closing tag.
	/// </summary>
	public void EndFullElement()
	{
		xtw.WriteFullEndElement();
	}

	public void EndFullElementNamed(string el)
	{
		xtw.WriteFullEndElement();
	}

	public void WriteRaw(string data)
	{
		xtw.WriteRaw(data);
	}

	public void WriteElement(string el)
	{
		this.WriteElementString(el, null);
	}

	public void WriteElementString(string el, string value)
	{
		this.StartElement(el);
		this.WriteText(value);
		this.CloseElement();
	}
	public void WriteElementIfNotEmpty(string el, string value)
	{
		// The element is written only when NumericHelper.yll accepts the value; otherwise nothing
		// is written.
		if (NumericHelper.yll(value))
			this.WriteElementString(el, value);
	}

	public void WriteDateElement(string el, DateTime value)
	{
		// Year 1 or earlier covers DateTime.MinValue and default(DateTime), so such unset dates
		// produce no element.
		if (value.Year <= 1) return;
		this.WriteElementString(el, XmlValueFormatter.aoad(value));
	}

	public void WriteIntElement(string el, int value)
	{
		this.WriteElementString(el, XmlValueFormatter.aoaj(value));
	}

	public void WriteText(string value)
	{
		xtw.WriteString(EscapeText(value));
	}

	public void WriteAttributeIfChanged(string attr, string value, string defaultValue)
	{
		// Uses ordinal string equality, so a value equal to its default, or a null value against a
		// null default, is left out.
		if (value == defaultValue) return;
		this.WriteAttribute(attr, value);
	}
	public void WriteAttribute(string attr, string value)
	{
		xtw.WriteAttributeString(attr, EscapeText(value));
	}
	public void WriteStream(Stream stream){
		// GetBuffer returns the whole internal array, which can be longer than the data, so Length
		// limits how many bytes are written.
		if( stream is MemoryStream)
            this.WriteBytes(((MemoryStream)stream).GetBuffer(), 0, (int)stream.Length);
		else
            this.WriteBytes(NumericHelper.ylg(stream), 0, (int)stream.Length);
	}
	public void WriteBytes(byte [] bytes, int start, int length){
		ByteChunkReader enc = new ByteChunkReader(bytes, start, length);
		// While enc.aaqg reports more, each string from enc.aaqh is escaped as text and followed
		// by a newline whitespace node.
		while(enc.aaqg()){
			this.WriteText( enc.aaqh());
			xtw.WriteWhitespace ("\n");
		}
	}

    public string EscapeText(string s)
	{
		if (s == null)
		{
			return s;
		}

		// First check to see if anything needs encoding.
		if (NeedsEncode(s))
		{
			builder.Length = 0;

			foreach (int codepoint in new CodeUnitSequence(s))
			{
				if (CodepointIsXmlChar(codepoint))
				{
					builder.Append(CodePointFormatter.abxj(codepoint));
				}
			}

			return builder.ToString();
		}

		// When nothing needs removing, the same string instance is returned without copying.
		return s;
	}

	/// <summary>Return true if the given string needs to be encoded.</summary>
	private static bool NeedsEncode(string s)
	{
		foreach (int codepoint in new CodeUnitSequence(s))
		{
			if (!CodepointIsXmlChar(codepoint))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>Return true if the given codepoint is a valid XML character.</summary>
	/// <remarks>
	/// http://www.w3.org/TR/REC-xml/#NT-Char
	/// 
	/// <code>
    /// Char	   ::=   	#x9 | #xA | #xD | [#x20-#xD7FF] | [#xE000-#xFFFD] | [#x10000-#x10FFFF] /* any Unicode character, excluding the surrogate blocks, FFFE, and FFFF. */
	/// </code>
	/// </remarks>
	private static bool CodepointIsXmlChar(int codepoint)
	{
		return

			(codepoint == '\x9') ||
			(codepoint == '\xA') ||
			(codepoint == '\xD') ||
			(codepoint >= '\x20' && codepoint <= '\xD7FF') ||		// excludes surrogates
			(codepoint >= '\xE000' && codepoint <= '\xFFFD') ||
			(codepoint >= 0x10000 && codepoint <= 0x10FFFF) ;
	}

	#region Dictionary of strings

	/// <summary>Return a dictionary of strings keyed by the string content.</summary>
	public static IDictionary ToStringDictionary(StringKeyCollection strings)
	{
		// Used to append the digits in a string.
		StringBuilder description = new StringBuilder(1024);

		string baseName;
		string entityName;

		int unicountr;

		// Where we keep the result.
		IDictionary lookup = null;

		foreach (string s in strings)
		{
			if (IsValidName(s))
				continue;

			// lookup is created only when the first string that needs a new name appears, so the
			// result is null when the collection is empty or every string is already a valid name.
			if (lookup == null)
			{
				lookup = DictionaryFactory.alpn();
			}

			EncodeStringAsName(s, description);

			// What we claim to call this string.
			baseName = description.ToString();

			entityName = baseName;	// assume no conflict

			// Limit the number of names we try.
			for (unicountr = 1; unicountr < 1000; unicountr++)
			{
				// A candidate is taken when strings.__n6b86b273ff34fce19d6b804e does not report it
				// and it is not a key of lookup; the keys are the original strings, not names
				// already given. For example, "my name" encodes to "my_name"; if strings reports
				// that, the next try is "my_name_1". After 999 failed tries the string gets no
				// entry.
				if (!strings.__n6b86b273ff34fce19d6b804e(entityName) && !lookup.Contains(entityName))
				{
					lookup.Add(s, entityName);
					break;
				}

				entityName = String.Format("{0}_{1}", baseName, unicountr);
			}
		}

		return lookup;
	}

	/// <summary>Return true if the given string is already a valid name.</summary>
	private static bool IsValidName(string s)
	{
		// A string that NumericHelper.yll rejects never counts as a valid name, so
		// ToStringDictionary tries to rename it.
		if (!NumericHelper.yll(s))
			return false;

		bool firstChar = true;

        foreach (int codepoint in new CodeUnitSequence(s))
		{
			if (!IsValidNameChar(codepoint, firstChar))
				return false;

			firstChar = false;
		}

		return true;
	}

    private static void EncodeStringAsName(string s, StringBuilder dest)
	{
		dest.Length = 0;

		if (!NumericHelper.yll(s))
			return;

		string underscore = new String('_', 1);
		bool firstChar = true;

        // Each code point that cannot appear at its position becomes one underscore; for example,
        // "1a b" becomes "_a_b", because a digit cannot start a name.
        foreach (int codepoint in new CodeUnitSequence(s))
		{
			if (IsValidNameChar(codepoint, firstChar))
			{
                dest.Append(CodePointFormatter.abxj(codepoint));
			}
			else
			{
				dest.Append(underscore);
			}

			firstChar = false;
		}
	}

	private static bool IsValidNameChar(int codepoint, bool firstChar)
	{
		if (!firstChar)
			return IsValidNameChar(codepoint);

		return IsValidNameStart(codepoint);
	}

	/// <summary>Return true if the given codepoint may start an XML name.</summary>
	private static bool IsValidNameStart(int codepoint)
	{
		// These are the XML NameStartChar ranges without ':', so names built here never contain a
		// colon.
		return

			(codepoint >= 'A' && codepoint <= 'Z') ||
			(codepoint == '_') ||
			(codepoint >= 'a' && codepoint <= 'z') ||
			(codepoint >= 0xC0 && codepoint <= 0xD6) ||
			(codepoint >= 0xD8 && codepoint <= 0xF6) ||
			(codepoint >= 0xF8 && codepoint <= 0x2FF) ||
			(codepoint >= 0x370 && codepoint <= 0x37D) ||
			(codepoint >= 0x37F && codepoint <= 0x1FFF) ||
			(codepoint >= 0x200C && codepoint <= 0x200D) ||
			(codepoint >= 0x2070 && codepoint <= 0x218F) ||
			(codepoint >= 0x2C00 && codepoint <= 0x2FEF) ||
			(codepoint >= 0x3001 && codepoint <= 0xD7FF) ||
			(codepoint >= 0xF900 && codepoint <= 0xFDCF) ||
			(codepoint >= 0xFDF0 && codepoint <= 0xFFFD) ||
			(codepoint >= 0x10000 && codepoint <= 0xEFFFF);
	}

	/// <summary>Return true if the given codepoint may appear inside an XML name.</summary>
	private static bool IsValidNameChar(int codepoint)
	{
		// Adds the characters allowed after the first: '-', '.', digits, middle dot 0xB7, and the
		// ranges 0x300 to 0x36F and 0x203F to 0x2040.
		return

			IsValidNameStart(codepoint) ||
			(codepoint == '-') ||
			(codepoint == '.') ||
			(codepoint >= '0' && codepoint <= '9') ||
			(codepoint == 0xB7) ||
			(codepoint >= 0x300 && codepoint <= 0x36F) ||
			(codepoint >= 0x203F && codepoint <= 0x2040);
	}
	#endregion
}
