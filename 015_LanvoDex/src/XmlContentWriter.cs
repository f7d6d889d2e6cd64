using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

/// <summary>
/// A higher-level API for creating XML.
/// </summary>
/// <remarks>
/// This class wraps a <see cref="System.Xml.XmlTextWriter"/>.
/// Namespaces are not supported.
/// </remarks>
internal class XmlContentWriter
{
	private readonly XmlTextWriter m_xmlWriter;
	private readonly StringBuilder m_stringBuilder;

	public XmlContentWriter(Stream outStream, Encoding encoding, bool useIndentation)
	{
		// A UTF-7 encoding without a preamble gets its byte-order mark written manually.
		if (encoding.CodePage == 65000 && encoding.GetPreamble().Length == 0)
		{
			byte[] byteOrderMark = CodePages.Utf7Characters;
			outStream.Write(byteOrderMark, 0, byteOrderMark.Length);
		}

		m_xmlWriter = XmlUtilities.CreateWriter(outStream, encoding);
		m_stringBuilder = new StringBuilder(capacity: 0x800);

		m_xmlWriter.Namespaces = false;

		if (useIndentation)
		{
			m_xmlWriter.Formatting = System.Xml.Formatting.Indented;
			m_xmlWriter.Indentation = 1;
			m_xmlWriter.IndentChar = '\t';
		}
	}

	public XmlContentWriter(Stream outStream, bool useIndentation)
		: this(outStream, Encoding.UTF8, useIndentation)
	{
	}

	/// <summary>
	/// Gets the underlying <see cref="System.Xml.XmlTextWriter"/> object.
	/// </summary>
	public XmlTextWriter Writer { get { return m_xmlWriter; } }

	/// <summary>
	/// Writes the XML declaration (<c>&lt;?xml version="1.0" encoding="UTF-8" standalone="yes"?&gt;</c>) with the
	/// opening root tag (e.g. <c>&lt;xmp&gt;</c>).
	/// </summary>
	/// <param name="rootTagName">The root tag name.</param>
	public void BeginDocument(string rootTagName)
	{
		m_xmlWriter.WriteStartDocument(standalone: true);
		StartElement(rootTagName);
	}

	/// <summary>
	/// Closes the root tag, ends the document and flushes the output.
	/// </summary>
	public void EndDocument()
	{
		m_xmlWriter.WriteEndElement();
		m_xmlWriter.WriteEndDocument();
		m_xmlWriter.Flush();
	}

	/// <summary>
	/// Writes the specified opening tag (e.g. <c>&lt;opener&gt;</c>).
	/// </summary>
	/// <param name="openTagName">The start tag name.</param>
	public void StartElement(string openTagName)
	{
		m_xmlWriter.WriteStartElement(openTagName);
	}

	/// <summary>
	/// Closes the most recently opened tag, without flushing the output.
	/// </summary>
	public void EndElement()
	{
		m_xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Closes the most recently opened tag, without flushing the output.
	/// </summary>
	/// <param name="closeTagName">The end tag name.</param>
	public void EndElementNamed(string closeTagName)
	{
		m_xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Closes the most recently opened element with a full end tag (e.g., <c>&lt;/closer&gt;</c>),
	/// without flushing the output.
	/// </summary>
	public void EndFullElement()
	{
		m_xmlWriter.WriteFullEndElement();
	}

	/// <summary>
	/// Closes the most recently opened element with a full end tag (e.g., <c>&lt;/closer&gt;</c>),
	/// without flushing the output.
	/// </summary>
	/// <param name="closeTagName">The end tag name.</param>
	public void EndFullElementNamed(string closeTagName)
	{
		m_xmlWriter.WriteFullEndElement();
	}

	/// <summary>
	/// Writes the specified verbatim XML content.
	/// </summary>
	/// <param name="contents">The contents to write verbatim.</param>
	public void WriteRaw(string contents)
	{
		m_xmlWriter.WriteRaw(contents);
	}

	/// <summary>
	/// Writes the specified tag without contents.
	/// </summary>
	/// <param name="tagName">The tag name.</param>
	public void WriteElementOnly(string tagName)
	{
		this.WriteElement(tagName, null);
	}

	/// <summary>
	/// Writes the specified tag with the specified contents
	/// (e.g. <c>&lt;element&gt;contents&lt;/element&gt;</c>).
	/// </summary>
	/// <param name="tagName">The tag name.</param>
	/// <param name="contents">The contents.</param>
	public void WriteElement(string tagName, string contents)
	{
		this.StartElement(tagName);
		this.WriteString(contents);
		this.EndElement();
	}

	/// <summary>
	/// Writes the specified tag with the specified contents if the contents are not empty.
	/// </summary>
	/// <param name="tagName">The tag name.</param>
	/// <param name="content">The content to write if it is not empty; otherwise, nothing is written.</param>
	public void WriteElementIfNotEmpty(string tagName, string content)
	{
		if (DataUtilities.IsNonEmpty(content))
		{
			this.WriteElement(tagName, content);
		}
	}

	/// <summary>
	/// Writes the specified tag with the invariant form of the specified date, if its year is greater than 1.
	/// </summary>
	/// <param name="tagName">The tag name.</param>
	/// <param name="value">The date.</param>
	public void WriteElementDate(string tagName, DateTime value)
	{
		if (value.Year > 1)
		{
			this.WriteElement(tagName, InvariantConvert.FormatDateInvariant(value));
		}
	}

	/// <summary>
	/// Writes the specified tag with the specified number as contents.
	/// </summary>
	/// <param name="tagName">The tag name.</param>
	/// <param name="value">The number.</param>
	public void WriteElementInt(string tagName, int value)
	{
		this.WriteElement(tagName, InvariantConvert.IntToCurrentString(value));
	}

	/// <summary>
	/// Writes the specified <see cref="string"/> as contents (without an element closing tag), leaving out any
	/// characters that are not allowed in XML.
	/// </summary>
	/// <param name="contents">The contents to write.</param>
	public void WriteString(string contents)
	{
		m_xmlWriter.WriteString(EscapeText(contents));
	}

	/// <summary>
	/// Writes an attribute with the specified name and value, unless the value equals the default value.
	/// </summary>
	/// <param name="attName">The attribute name.</param>
	/// <param name="attValue">The attribute's value.</param>
	/// <param name="defaultValue">The value for which no attribute is written.</param>
	public void WriteAttributeIfChanged(string attName, string attValue, string defaultValue)
	{
		if (attValue == defaultValue)
		{
			return;
		}

		this.WriteAttribute(attName, attValue);
	}

	/// <summary>
	/// Writes an attribute at the current position with the specified name and the escaped form of the specified value.
	/// </summary>
	/// <param name="attName">The attribute name.</param>
	/// <param name="attValue">The unescaped attribute value.</param>
	public void WriteAttribute(string attName, string attValue)
	{
		m_xmlWriter.WriteAttributeString(attName, EscapeText(attValue));
	}

	/// <summary>
	/// Writes the contents of the specified <paramref name="stream"/> as base64 lines to the current output.
	/// </summary>
	/// <param name="stream">The stream.</param>
	public void WriteStream(Stream stream)
	{
		if (stream is MemoryStream)
		{
			this.WriteBinaryData(((MemoryStream) (object) stream).GetBuffer(), 0, (int) stream.Length);
			return;
		}

		this.WriteBinaryData(DataUtilities.ReadAllBytes(stream), 0, (int) stream.Length);
	}

	/// <summary>
	/// Writes the specified part of <paramref name="buffer"/> as base64 lines to the current output.
	/// </summary>
	/// <param name="buffer">The buffer.</param>
	/// <param name="index">Index of the buffer from where the content should be copied to the output.</param>
	/// <param name="count">Number of bytes which should be copied to the output from the buffer.</param>
	public void WriteBinaryData(byte[] buffer, int index, int count)
	{
		Base64LineEncoder encoder = new Base64LineEncoder(buffer, index, count);

		while (!encoder.AtEnd())
		{
			this.WriteString(encoder.NextLine());
			m_xmlWriter.WriteWhitespace("");
		}
	}

	/// <summary>
	/// Removes the characters that are not allowed in XML, using this object's buffer for temporary storage.
	/// </summary>
	/// <param name="contents">The contents to be escaped.</param>
	/// <returns>The escaped string or <paramref name="contents"/> if no escaping is required.</returns>
	public string EscapeText(string contents)
	{
		if (!NeedsEscaping(contents))
		{
			return contents;
		}

		m_stringBuilder.Length = 0;

		foreach (int codePoint in new TextCodeEnumerator(contents))
		{
			if (IsValidXmlChar(codePoint))
			{
				m_stringBuilder.Append(CodePoints.FromCodePoint(codePoint));
			}
		}

		return m_stringBuilder.ToString();
	}

	private static bool NeedsEscaping(string s)
	{
		if (!DataUtilities.IsNonEmpty(s))
		{
			return false;
		}

		foreach (int codePoint in new TextCodeEnumerator(s))
		{
			if (!IsValidXmlChar(codePoint))
			{
				return true;
			}
		}

		return false;
	}

	private static bool IsValidXmlChar(int x)
	{
		if (x == '\t' || x == '\n' || x == '\r')
		{
			return true;
		}

		if (x >= ' ' && x <= 0xD7FF)
		{
			return true;
		}

		if (x >= 0xE000 && x <= 0xFFFD)
		{
			return true;
		}

		return x >= 0x10000 && x <= 0x10FFFF;
	}

	/// <summary>
	/// Maps each name of <paramref name="names"/> that is not a valid XML name to a valid and unique one.
	/// </summary>
	/// <param name="names">The names.</param>
	/// <returns>The map from the invalid names to the new names, or <see langword="null"/> if all names are valid.</returns>
	public static IDictionary ToDictionary(CollectionBase2 names)
	{
		IDictionary result = null;
		StringBuilder builder = new StringBuilder(1024);

		foreach (string name in names)
		{
			if (IsValidName(name))
			{
				continue;
			}

			if (result == null)
			{
				result = CaseInsensitiveTables.CreateCaseInsensitiveTable();
			}

			BuildValidName(name, builder);
			string baseName = builder.ToString();
			string candidate = baseName;
			int suffix = 1;

			while (suffix < 1000)
			{
				if (!names.Contains(candidate) && !result.Contains(candidate))
				{
					result.Add(name, candidate);
					break;
				}

				candidate = string.Format("", baseName, suffix);
				suffix++;
			}
		}

		return result;
	}

	private static bool IsValidName(string name)
	{
		if (!DataUtilities.IsNonEmpty(name))
		{
			return false;
		}

		bool isFirst = true;

		foreach (int codePoint in new TextCodeEnumerator(name))
		{
			if (!IsValidNameCodePoint(codePoint, isFirst))
			{
				return false;
			}

			isFirst = false;
		}

		return true;
	}

	private static void BuildValidName(string name, StringBuilder builder)
	{
		builder.Length = 0;

		if (!DataUtilities.IsNonEmpty(name))
		{
			return;
		}

		string replacement = new string('_', 1);
		bool isFirst = true;

		foreach (int codePoint in new TextCodeEnumerator(name))
		{
			builder.Append(IsValidNameCodePoint(codePoint, isFirst) ? CodePoints.FromCodePoint(codePoint) : replacement);
			isFirst = false;
		}
	}

	private static bool IsValidNameCodePoint(int codePoint, bool isFirst)
	{
		if (!isFirst)
		{
			return IsNameChar(codePoint);
		}

		return IsNameStartChar(codePoint);
	}

	/// <summary>
	/// Determines whether the specified <paramref name="codePoint"/> may start an XML element or attribute name.
	/// </summary>
	/// <param name="codePoint">The code point value.</param>
	/// <returns>
	/// <see langword="true"/> if the <paramref name="codePoint"/> may start an XML name;
	/// otherwise, <see langword="false"/>.
	/// </returns>
	private static bool IsNameStartChar(int codePoint)
	{
		return (codePoint >= 'A' && codePoint <= 'Z')
			|| codePoint == '_'
			|| (codePoint >= 'a' && codePoint <= 'z')
			|| (codePoint >= 0xC0 && codePoint <= 0xD6)
			|| (codePoint >= 0xD8 && codePoint <= 0xF6)
			|| (codePoint >= 0xF8 && codePoint <= 0x2FF)
			|| (codePoint >= 0x370 && codePoint <= 0x37D)
			|| (codePoint >= 0x37F && codePoint <= 0x1FFF)
			|| (codePoint >= 0x200C && codePoint <= 0x200D)
			|| (codePoint >= 0x2070 && codePoint <= 0x218F)
			|| (codePoint >= 0x2C00 && codePoint <= 0x2FEF)
			|| (codePoint >= 0x3001 && codePoint <= 0xD7FF)
			|| (codePoint >= 0xF900 && codePoint <= 0xFDCF)
			|| (codePoint >= 0xFDF0 && codePoint <= 0xFFFD)
			|| (codePoint >= 0x10000 && codePoint <= 0xEFFFF);
	}

	/// <summary>
	/// Determines whether the specified <paramref name="codePoint"/> forms a valid name character of XML.
	/// </summary>
	/// <param name="codePoint">The code point value.</param>
	/// <returns>
	/// <see langword="true"/> if the <paramref name="codePoint"/> forms a valid name character of XML;
	/// otherwise, <see langword="false"/>.
	/// </returns>
	private static bool IsNameChar(int codePoint)
	{
		return IsNameStartChar(codePoint)
			|| codePoint == '-'
			|| codePoint == '.'
			|| (codePoint >= '0' && codePoint <= '9')
			|| codePoint == 0xB7
			|| (codePoint >= 0x300 && codePoint <= 0x36F)
			|| (codePoint >= 0x203F && codePoint <= 0x2040);
	}
}
