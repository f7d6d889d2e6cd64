/*
 * Wraps a System.Xml XmlWriter and resolves prefixed names through a prefix-to-URI dictionary. For
 * a qualified name, AttributeSink.pvl returns a leading part that ends in one separator character.
 * That character is dropped and the rest is looked up in NamespaceUris, so a prefix must be mapped
 * by a constructor or MapNamespace before any name uses it. Text content and encoded attribute
 * values pass through SanitizeText, which removes code points that XML 1.0 does not allow.
 */
using System.Xml;
using System.Text;
using System.Collections.Generic;

internal partial class XmlContentWriter
{
	private XmlWriter writer;

	/// <summary>
	/// The constructors that take a dictionary replace this field with the caller's instance, so
	/// later MapNamespace calls change that caller-owned dictionary.
	/// </summary>
	private Dictionary<string, string> namespaceUris = new Dictionary<string, string>();

	/// <summary>
	/// Every SanitizeText rebuild reuses this buffer and resets it to length 0 first.
	/// </summary>
	private readonly StringBuilder textBuffer = new StringBuilder();

	public XmlContentWriter(System.IO.Stream stream, Dictionary<string, string> namespaces)
	{
		writer = XmlWriter.Create(stream);
		NamespaceUris.Clear();
		namespaceUris = namespaces;
	}

	public XmlContentWriter(System.IO.Stream stream)
	{
		writer = XmlWriter.Create(stream);
		NamespaceUris.Clear();
	}

	public XmlContentWriter(System.IO.Stream stream, XmlWriterSettings settings, Dictionary<string, string> namespaces)
	{
		writer = XmlWriter.Create(stream, settings);
		NamespaceUris.Clear();
		namespaceUris = namespaces;
	}

	public XmlWriter Writer
	{
		get
		{
			return writer;
		}
	}

	public Dictionary<string, string> NamespaceUris
	{
		get
		{
			return namespaceUris;
		}
		set
		{
			namespaceUris = value;
		}
	}

	public void StartPrefixedElement(string qualifiedName)
	{
		// Only prefixed names produce an element; when the prefix is empty the method returns
		// without writing anything.
		string prefix = AttributeSink.pvl(qualifiedName);
		if (prefix.Length != 0)
		{
			// If pvl yields "w:" for "w:body", localName becomes "body" and prefix becomes "w". An
			// unmapped prefix makes the dictionary indexer throw KeyNotFoundException.
			string localName = qualifiedName.Substring(prefix.Length);
			prefix = prefix.Substring(0, prefix.Length - 1);
			string ns = NamespaceUris[prefix];
			writer.WriteStartElement(prefix, localName, ns);
		}
	}

	public void WriteQualifiedAttribute(string qualifiedName, string value)
	{
		string prefix = AttributeSink.pvl(qualifiedName);
		if (prefix.Length == 0)
		{
			writer.WriteAttributeString(qualifiedName, value);
			return;
		}
		string localName = qualifiedName.Substring(prefix.Length);
		prefix = prefix.Substring(0, prefix.Length - 1);
		if (prefix == WelriTec.BookmarkStart.b("", 12))
		{
			// A null namespace is passed here, so NamespaceUris is not consulted for this prefix.
			writer.WriteAttributeString(prefix, localName, null, value);
			return;
		}
		if (prefix == WelriTec.BookmarkStart.b("", 12))
		{
			writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12), NamespaceUris[prefix], WelriTec.BookmarkStart.b("", 12));
			return;
		}
		string ns = NamespaceUris[prefix];
		// This overload takes no prefix, so XmlWriter chooses or declares a prefix for ns itself.
		writer.WriteAttributeString(localName, ns, value);
	}

	public void WriteEncodedAttribute(string prefix, string localName, string value)
	{
		writer.WriteAttributeString(prefix, localName, SanitizeText(value));
	}

	private string SanitizeText(string text)
	{
		// When nothing is invalid, the same instance is returned and textBuffer is left untouched.
		if (!ContainsInvalidChars(text))
		{
			return text;
		}
		textBuffer.Length = 0;
		// Each enumerated value is tested as a code point. Only values that pass are converted
		// back with CodePointConverter and appended, so invalid ones are dropped rather than
		// replaced.
		foreach (int codePoint in new CodePointEnumerable(text))
		{
			if (IsValidXmlChar(codePoint))
			{
				textBuffer.Append(CodePointConverter.FromCodePoint(codePoint));
			}
		}
		return textBuffer.ToString();
	}

	private bool ContainsInvalidChars(string text)
	{
		// Text that HasText rejects is treated as having nothing invalid, so SanitizeText returns
		// it unchanged.
		if (!SupportUtils.HasText(text))
		{
			return false;
		}
		foreach (int codePoint in new CodePointEnumerable(text))
		{
			if (!IsValidXmlChar(codePoint))
			{
				return true;
			}
		}
		return false;
	}

	private bool IsValidXmlChar(int codePoint)
	{
		// The accepted set matches the XML 1.0 Char production: tab, LF, CR, U+0020–U+D7FF,
		// U+E000–U+FFFD and U+10000–U+10FFFF.
		if (codePoint == 9 || codePoint == 10 || codePoint == 13)
		{
			return true;
		}
		if (codePoint >= 32 && codePoint <= 55295)
		{
			return true;
		}
		if (codePoint >= 57344 && codePoint <= 65533)
		{
			return true;
		}
		// Values reaching this point and below 65536 are rejected: controls below 32 other than
		// the three above, surrogates 0xD800–0xDFFF, and 0xFFFE and 0xFFFF.
		if (codePoint < 65536)
		{
			return false;
		}
		return codePoint <= 1114111;
	}

	public void WriteFullAttribute(string prefix, string localName, string ns, string value)
	{
		writer.WriteAttributeString(prefix, localName, ns, value);
	}

	public void WriteElement(string localName, string value)
	{
		writer.WriteElementString(localName, value);
	}

	public void WriteFullElement(string localName, string ns, string value)
	{
		writer.WriteElementString(localName, ns, value);
	}

	public void StartElement(string qualifiedName)
	{
		string prefix = AttributeSink.pvl(qualifiedName);
		if (prefix.Length != 0)
		{
			string localName = qualifiedName.Substring(prefix.Length);
			prefix = prefix.Substring(0, prefix.Length - 1);
			string ns = NamespaceUris[prefix];
			writer.WriteStartElement(prefix, localName, ns);
			return;
		}
		writer.WriteStartElement(qualifiedName);
	}

	public void StartElementInNamespace(string localName, string ns)
	{
		writer.WriteStartElement(localName, ns);
	}

	public void StartFullElement(string prefix, string localName, string ns)
	{
		writer.WriteStartElement(prefix, localName, ns);
	}

	public void EndElement()
	{
		writer.WriteEndElement();
	}

	public void EndFullElement()
	{
		writer.WriteFullEndElement();
	}

	public void AddComment(string text)
	{
		writer.WriteComment(text);
	}

	public void Flush()
	{
		writer.Flush();
	}

	public void StartDocument()
	{
		writer.WriteStartDocument();
	}

	public void StartDocumentStandalone(bool standalone)
	{
		writer.WriteStartDocument(standalone);
	}

	public void EndDocument()
	{
		writer.WriteEndDocument();
	}

	public void AddProcessingInstruction(string name, string text)
	{
		writer.WriteProcessingInstruction(name, text);
	}

	public void AddRaw(string data)
	{
		writer.WriteRaw(data);
	}

	public void AddText(string text)
	{
		// Only text content and WriteEncodedAttribute values are filtered. AddRaw, AddComment and
		// the other attribute writers hand their data to XmlWriter as given.
		writer.WriteString(SanitizeText(text));
	}

	public void AddWhitespace(string whitespace)
	{
		writer.WriteWhitespace(whitespace);
	}

	public void CopyNode(XmlReader reader, bool defattr)
	{
		writer.WriteNode(reader, defattr);
	}

	public void MapNamespace(string prefix, string uri)
	{
		// New prefixes are added and existing ones are overwritten, so the last URI given for a
		// prefix wins.
		if (!namespaceUris.ContainsKey(prefix))
		{
			namespaceUris.Add(prefix, uri);
			return;
		}
		namespaceUris[prefix] = uri;
	}

	public void MapNamespaceOptional(string localName, string ns, bool write)
	{
		// A true flag writes an empty localName element in ns; false writes nothing.
		if (write)
		{
			WriteFullElement(localName, ns, null);
		}
	}
}
