/*
 * Writes XML to a stream through one XmlTextWriter and makes text and names fit for XML 1.0.
 * Callers open with StartDocument, nest StartElement/EndElement pairs or the Write* helpers, and
 * finish with EndDocument, which closes the root and flushes. Text and attribute values pass
 * through EscapeText, which drops code points XML 1.0 does not allow rather than encoding them.
 * The static ToDictionary maps element names that are not valid XML names to unique sanitized
 * replacements.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;

internal class ActionWriter2
{
	private readonly System.Xml.XmlTextWriter xmlWriter;

	/// <summary>
	/// Reused scratch space for EscapeText; it is cleared on each call, so one instance should not
	/// escape text from two threads at once.
	/// </summary>
	private readonly System.Text.StringBuilder buffer;

	public ActionWriter2(System.IO.Stream stream, System.Text.Encoding encoding, bool indent)
	{
		// Code page 65000 is UTF-7; when the encoding supplies no preamble, the stream gets one
		// written here before any XML.
		if (encoding.CodePage == 65000 && encoding.GetPreamble().Length == 0)
		{
			byte[] preamble = CodePageMap.Utf7Preamble;
			stream.Write(preamble, 0, preamble.Length);
		}
		xmlWriter = XmlHelper.CreateWriter(stream, encoding);
		buffer = new StringBuilder(2048);
		// With namespace support off, prefixed names are written as plain names.
		xmlWriter.Namespaces = false;
		if (indent)
		{
			xmlWriter.Formatting = Formatting.Indented;
			xmlWriter.Indentation = 1;
			xmlWriter.IndentChar = "\t"[0];
		}
	}

	public ActionWriter2(System.IO.Stream stream, bool indent)
		: this(stream, System.Text.Encoding.UTF8, indent)
	{
	}

	public XmlTextWriter Writer()
	{
		return xmlWriter;
	}

	public void StartDocument(string rootName)
	{
		// Writes a standalone="yes" declaration, then opens the root, which EndDocument's first
		// WriteEndElement closes.
		xmlWriter.WriteStartDocument(standalone: true);
		StartElement(rootName);
	}

	public void EndDocument()
	{
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndDocument();
		xmlWriter.Flush();
	}

	public void StartElement(string name)
	{
		xmlWriter.WriteStartElement(name);
	}

	public void EndElement()
	{
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// The name is ignored; this closes whichever element is innermost.
	/// </summary>
	public void EndNamedElement(string name)
	{
		xmlWriter.WriteEndElement();
	}

	public void FullEndElement()
	{
		xmlWriter.WriteFullEndElement();
	}

	/// <summary>
	/// Writes an explicit closing tag even when the element has no content; the name is ignored.
	/// </summary>
	public void FullEndNamedElement(string name)
	{
		xmlWriter.WriteFullEndElement();
	}

	public void WriteRaw(string data)
	{
		xmlWriter.WriteRaw(data);
	}

	public void WriteEmptyElement(string name)
	{
		WriteElement(name, null);
	}

	public void WriteElement(string name, string value)
	{
		StartElement(name);
		WriteText(value);
		EndElement();
	}

	public void WriteElementIfNotEmpty(string name, string value)
	{
		if (Utilities.IsNotEmpty(value))
		{
			this.WriteElement(name, value);
		}
	}

	public void WriteDateElement(string name, DateTime value)
	{
		// Skips any date in year 1, which includes default(DateTime), so unset dates produce no
		// element.
		if (value.Year > 1)
		{
			this.WriteElement(name, NumberFormatter.FormatDateDefault(value));
		}
	}

	public void WriteIntElement(string name, int value)
	{
		this.WriteElement(name, NumberFormatter.FormatIntegerCurrent(value));
	}

	public void WriteText(string text)
	{
		xmlWriter.WriteString(EscapeText(text));
	}

	public void WriteAttributeIfChanged(string name, string value, string defaultValue)
	{
		// Ordinal string equality: two nulls count as equal, so no attribute is written.
		if (!(value == defaultValue))
		{
			this.WriteAttribute(name, value);
		}
	}

	public void WriteAttribute(string name, string value)
	{
		xmlWriter.WriteAttributeString(name, EscapeText(value));
	}

	public void WriteAttributeWithEscape(string name, string value, bool escape)
	{
		if (escape)
		{
			xmlWriter.WriteAttributeString(name, EscapeText(value));
		}
		else
		{
			xmlWriter.WriteAttributeString(name, value);
		}
	}

	public void WriteBase64Stream(System.IO.Stream stream)
	{
		if (stream is System.IO.MemoryStream)
		{
			// GetBuffer can be longer than the data, so only Length bytes are encoded.
			this.WriteBase64(((System.IO.MemoryStream)stream).GetBuffer(), 0, (int)stream.Length);
		}
		else
		{
			this.WriteBase64(Utilities.ReadAllBytes(stream), 0, (int)stream.Length);
		}
	}

	public void WriteBase64(byte[] data, int offset, int count)
	{
		Base64LineEnumerator lines = new Base64LineEnumerator(data, offset, count);
		// Only these enumerator calls can move it forward; each line is written as text followed
		// by eight spaces of whitespace.
		while (!lines.IsAtEnd())
		{
			WriteText(lines.GetCurrent());
			xmlWriter.WriteWhitespace(string.Empty.PadLeft(8));
		}
	}

	public string EscapeText(string text)
	{
		if (NeedsEscaping(text))
		{
			buffer.Length = 0;
			foreach (int codePoint in new CharSequence(text))
			{
				if (IsValidXmlChar(codePoint))
				{
					buffer.Append(CharCodec.FromCodePoint(codePoint));
				}
			}
			return buffer.ToString();
		}
		return text;
	}

	private static bool NeedsEscaping(string text)
	{
		if (Utilities.IsNotEmpty(text))
		{
			foreach (int codePoint in new CharSequence(text))
			{
				if (!IsValidXmlChar(codePoint))
				{
					return true;
				}
			}
		}
		return false;
	}

	private static bool IsValidXmlChar(int codePoint)
	{
		// Ranges match the XML 1.0 Char production; surrogate code points 55296–57343, 65534 and
		// 65535 are rejected.
		if (codePoint == 9 || codePoint == 10 || codePoint == 13 || (codePoint >= 32 && codePoint <= 55295) || (codePoint >= 57344 && codePoint <= 65533))
		{
			return true;
		}
		if (codePoint >= 65536)
		{
			return codePoint <= 1114111;
		}
		return false;
	}

	/// <summary>
	/// Returns null when every name is valid, since the dictionary is created only at the first
	/// invalid name. A replacement must collide with neither an original name nor an earlier
	/// replacement; e.g. names "1a" and "_a": "1a" sanitizes to "_a", which exists, so "_a1" is
	/// used. Tried suffixes run from none through 998; if all collide the name is left unmapped.
	/// </summary>
	public static IDictionary ToDictionary(IFilterList names)
	{
		IDictionary dictionary = null;
		StringBuilder stringBuilder = new StringBuilder(1024);
		foreach (string item in names)
		{
			if (IsValidName(item))
			{
				continue;
			}
			if (dictionary == null)
			{
				dictionary = DictionaryFactory.Create();
			}
			SanitizeName(item, stringBuilder);
			string text2 = stringBuilder.ToString();
			string text = text2;
			int num = 1;
			while (num < 1000)
			{
				if (!names.Contains(text) && !dictionary.Contains(text))
				{
					dictionary.Add(item, text);
					break;
				}
				text = $"{text2}{num}";
				num++;
			}
		}
		return dictionary;
	}

	private static bool IsValidName(string name)
	{
		if (!Utilities.IsNotEmpty(name))
		{
			return false;
		}
		bool flag = true;
		foreach (int codePoint in new CharSequence(name))
		{
			if (!IsNameCharAt(codePoint, flag))
			{
				return false;
			}
			flag = false;
		}
		return true;
	}

	private static void SanitizeName(string name, StringBuilder result)
	{
		// Replaces each code point that is not allowed at its position with one "_", e.g. "1a b"
		// becomes "_a_b"; an empty name leaves the result empty.
		result.Length = 0;
		if (!Utilities.IsNotEmpty(name))
		{
			return;
		}
		string text = "_";
		bool flag = true;
		foreach (int codePoint in new CharSequence(name))
		{
			StringBuilder stringBuilder = result;
			string value = (IsNameCharAt(codePoint, flag) ? CharCodec.FromCodePoint(codePoint) : text);
			stringBuilder.Append(value);
			flag = false;
		}
	}

	private static bool IsNameCharAt(int codePoint, bool isFirst)
	{
		if (isFirst)
		{
			return IsNameStartChar(codePoint);
		}
		return IsNameChar(codePoint);
	}

	private static bool IsNameStartChar(int codePoint)
	{
		// Matches the XML 1.0 NameStartChar ranges except that ":" is not accepted.
		return (codePoint >= 65 && codePoint <= 90)
			|| codePoint == 95
			|| (codePoint >= 97 && codePoint <= 122)
			|| (codePoint >= 192 && codePoint <= 214)
			|| (codePoint >= 216 && codePoint <= 246)
			|| (codePoint >= 248 && codePoint <= 767)
			|| (codePoint >= 880 && codePoint <= 893)
			|| (codePoint >= 895 && codePoint <= 8191)
			|| (codePoint >= 8204 && codePoint <= 8205)
			|| (codePoint >= 8304 && codePoint <= 8591)
			|| (codePoint >= 11264 && codePoint <= 12271)
			|| (codePoint >= 12289 && codePoint <= 55295)
			|| (codePoint >= 63744 && codePoint <= 64975)
			|| (codePoint >= 65008 && codePoint <= 65533)
			|| (codePoint >= 65536 && codePoint <= 983039);
	}

	private static bool IsNameChar(int codePoint)
	{
		if (IsNameStartChar(codePoint))
		{
			return true;
		}
		// Adds the XML 1.0 NameChar extras: "-", ".", digits, middle dot and combining marks.
		return codePoint == 45
			|| codePoint == 46
			|| (codePoint >= 48 && codePoint <= 57)
			|| codePoint == 183
			|| (codePoint >= 768 && codePoint <= 879)
			|| (codePoint >= 8255 && codePoint <= 8256);
	}
}
