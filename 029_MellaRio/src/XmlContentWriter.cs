using System;
using System.IO;
using System.Xml;
using System.Text;

/// <summary>
/// A specialized XML text writer that wraps a normal XmlTextWriter.
/// </summary>
internal class XmlContentWriter
{
	/// <summary>
	/// The XML stream.
	/// </summary>
	private readonly XmlTextWriter xmlWriter;

	/// <summary>
	/// The String buffer.
	/// </summary>
	private readonly StringBuilder textBuffer;

	/// <summary>
	/// Initializes a new instance of the <see cref="XmlContentWriter"/> class.
	/// </summary>
	/// <param name="underlyingStream">The underlying stream.</param>
	/// <param name="encoding">The encoding that is used for the stream.</param>
	/// <param name="indent">if set to <c>true</c>, the output is indented with tabs.</param>
	public XmlContentWriter(Stream underlyingStream, Encoding encoding, bool indent)
	{
		// A UTF-7 encoding without a preamble gets its leading bytes written here.
		if (encoding.CodePage == 65000)
		{
			byte[] a = encoding.GetPreamble();
			if (a.Length == 0)
			{
				a = CodePageDetector.Utf7Base64Chars();
				underlyingStream.Write(a, 0, a.Length);
			}
		}

		xmlWriter = XmlHelper.CreateXmlWriter(underlyingStream, encoding);
		textBuffer = new StringBuilder(2048);
		xmlWriter.Namespaces = false;

		if (indent)
		{
			xmlWriter.Formatting = Formatting.Indented;
			xmlWriter.Indentation = 1;
			xmlWriter.IndentChar = '\t';
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="XmlContentWriter"/> class.
	/// </summary>
	/// <param name="underlyingStream">The underlying stream.</param>
	/// <param name="indent">if set to <c>true</c>, the output is indented with tabs.</param>
	public XmlContentWriter(Stream underlyingStream, bool indent)
	  : this(underlyingStream, Encoding.UTF8, indent)
	{
	}

	/// <summary>
	/// Gets the underlying writer.
	/// </summary>
	/// <returns>The underlying writer.</returns>
	public XmlTextWriter Writer()
	{
		return xmlWriter;
	}

	/// <summary>
	/// Writes the XML document head and the root element.
	/// </summary>
	/// <param name="rootNodeName">Name of the root node.</param>
	public void StartDocument(string rootNodeName)
	{
		xmlWriter.WriteStartDocument(true);
		StartElement(rootNodeName);
	}

	/// <summary>
	/// Writes the ending of the XML document.
	/// </summary>
	public void EndDocument()
	{
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndDocument();
		xmlWriter.Flush();
	}

	/// <summary>
	/// Initiates a new node.
	/// </summary>
	/// <param name="name">The new node's name.</param>
	public void StartElement(string name)
	{
		xmlWriter.WriteStartElement(name);
	}

	/// <summary>
	/// Closes the current node.
	/// </summary>
	public void EndElement()
	{
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Closes the current node.
	/// </summary>
	/// <param name="name">The node's name.</param>
	public void EndNamedElement(string name)
	{
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Closes the current node with a full end tag.
	/// </summary>
	public void FullEndElement()
	{
		xmlWriter.WriteFullEndElement();
	}

	/// <summary>
	/// Closes the current node with a full end tag.
	/// </summary>
	/// <param name="name">The node's name.</param>
	public void FullEndNamedElement(string name)
	{
		xmlWriter.WriteFullEndElement();
	}

	/// <summary>
	/// Writes raw character data - strings that do not need to be escaped.
	/// </summary>
	/// <param name="name"></param>
	public void WriteRaw(string name)
	{
		xmlWriter.WriteRaw(name);
	}

	/// <summary>
	/// Initiates a new node without content and closes it.
	/// </summary>
	/// <param name="name">The node's name.</param>
	public void WriteEmptyElement(string name)
	{
		WriteElement(name, null);
	}

	/// <summary>
	/// Initiates a new node, write its content, and closes it.
	/// </summary>
	/// <param name="name">The node's name.</param>
	/// <param name="value">The content of the element.</param>
	/// <remarks>The {name} element must not have any attributes or child elements.</remarks>
	public void WriteElement(string name, string value)
	{
		StartElement(name);
		WriteText(value);
		EndElement();
	}

	/// <summary>
	/// Initiates a new node, write its content, and closes it, if the content is not empty.
	/// </summary>
	/// <param name="name">The node's name.</param>
	/// <param name="value">The content of the element.</param>
	/// <remarks>The {name} element must not have any attributes or child elements.</remarks>
	public void WriteElementIfNotEmpty(string name, string value)
	{
		if (ByteUtil.IsNotNullOrEmpty(value))
		{
			WriteElement(name, value);
		}
	}

	/// <summary>
	/// Initiates a new node, write its content, and closes it, if the date is after year 1.
	/// </summary>
	/// <param name="name">The node's name.</param>
	/// <param name="value">The content of the element.</param>
	/// <remarks>The {name} element must not have any attributes or child elements.</remarks>
	public void WriteDateElement(string name, DateTime value)
	{
		if (value.Year > 1)
		{
			WriteElement(name, ValueConverter2.DateTimeToFullString(value));
		}
	}

	/// <summary>
	/// Initiates a new node, write its content, and closes it.
	/// </summary>
	/// <param name="name">The node's name.</param>
	/// <param name="value">The content of the element.</param>
	/// <remarks>The {name} element must not have any attributes or child elements.</remarks>
	public void WriteIntElement(string name, int value)
	{
		WriteElement(name, ValueConverter2.IntegerToPlainString(value));
	}

	/// <summary>
	/// Writes element content character data.
	/// </summary>
	/// <param name="value"></param>
	public void WriteText(string value)
	{
		xmlWriter.WriteString(EscapeInvalidChars(value));
	}

	/// <summary>
	///  Writes an attribute.
	/// </summary>
	/// <param name="attr">Name of the attr.</param>
	/// <param name="content">The content.</param>
	public void WriteAttribute(string attr, string content)
	{
		xmlWriter.WriteAttributeString(attr, EscapeInvalidChars(content));
	}

	/// <summary>
	/// Writes the contents of a memory stream to the XML stream as Base64.
	/// </summary>
	/// <param name="memstream"></param>
	public void WriteBytesFromStream(MemoryStream memstream)
	{
		WriteBase64(memstream.GetBuffer(), 0, (int)memstream.Length);
	}

	/// <summary>
	/// Writes a byte array to the XML stream as Base64, line by line.
	/// </summary>
	/// <param name="buffer"></param>
	/// <param name="index"></param>
	/// <param name="count"></param>
	public void WriteBase64(byte[] buffer, int index, int count)
	{
		Base64LineReader b64Text = new Base64LineReader(buffer, index, count);
		while (!b64Text.IsAtEnd)
		{
			WriteText(b64Text.NextLine());
			xmlWriter.WriteWhitespace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		}
	}

	/// <summary>
	/// Converts a string to something that can be used as XML attribute or 
	/// element content by dropping characters that XML does not allow.
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public string EscapeInvalidChars(string value)
	{
		if (!ContainsInvalidChars(value))
		{
			return value;
		}

		textBuffer.Length = 0;
		for (int a = 0; a < value.Length; a++)
		{
			char ch = value[a];
			if (IsValidXmlChar(ch))
			{
				textBuffer.Append(ch);
			}
		}
		return textBuffer.ToString();
	}

	private static bool ContainsInvalidChars(string value)
	{
		if (!ByteUtil.IsNotNullOrEmpty(value))
		{
			return false;
		}

		for (int a = 0; a < value.Length; a++)
		{
			if (!IsValidXmlChar(value[a]))
			{
				return true;
			}
		}
		return false;
	}

	private static bool IsValidXmlChar(char ch)
	{
		if (ch == '\t' || ch == '\n' || ch == '\r')
		{
			return true;
		}
		if (ch >= ' ' && ch <= '\uD7FF')
		{
			return true;
		}
		if (ch < '\uE000')
		{
			return false;
		}
		return ch <= '\uFFFD';
	}
}
