/*
 * Wraps an XmlTextReader positioned on the first content node and offers forward-only navigation
 * helpers plus typed reads of values and attributes. Attribute lookups scan from the current
 * position and then return to the owning element, so element navigation can follow them. Numbers
 * are parsed through NumberFormatter, and booleans are matched against one fixed set of accepted
 * strings.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using LanvoDex.General.Paper.Base;
using LanvoDex.Actions;

internal class XmlElementReader
{
	private readonly XmlTextReader reader;

	public XmlElementReader(Stream stream)
	{
		// Rewinds first, so the stream must be seekable and any earlier reads are replayed.
		stream.Position = 0L;
		reader = XmlHelper.CreateXmlReader(stream);
		reader.MoveToContent();
	}

	public XmlElementReader(string xml, Hashtable namespaces)
	{
		reader = XmlHelper.CreateXmlReaderWithNamespaces(xml, namespaces);
		reader.MoveToContent();
	}

	public string Prefix
	{
		get { return reader.Prefix; }
	}

	public string LocalName
	{
		get { return reader.LocalName; }
	}

	private bool IsEmptyElement
	{
		get { return reader.IsEmptyElement; }
	}

	public string Value
	{
		get { return reader.Value; }
	}

	public int IntValue
	{
		get { return NumberFormatter.ParseInt(Value); }
	}

	public double DoubleValue
	{
		get { return NumberFormatter.ParseDouble(Value); }
	}

	internal virtual bool IsEmptyValue
	{
		get { return ParseBoolean(Value); }
	}

	public int ValueFlags
	{
		// Keeps only the low 32 bits of the parsed long, so 4294967295 becomes -1.
		get { return (int)(NumberFormatter.ParseLong(reader.Value) & 0xFFFFFFFFL); }
	}

	public string NamespaceUri
	{
		get { return reader.NamespaceURI; }
	}

	internal XmlReader InnerReader
	{
		get { return reader; }
	}

	public bool MoveToNamedElement(string name)
	{
		return AdvanceToElement(name, XmlDocumentTextHandling.None);
	}

	public bool AdvanceToElement(string name, XmlDocumentTextHandling handling)
	{
		// An empty element called name has no children, so there is nothing to advance into.
		reader.MoveToElement();
		if (IsEmptyElement && LocalName == name)
		{
			return false;
		}
		while (reader.Read())
		{
			switch (reader.NodeType)
			{
			// Stops on any start element, including one nested deeper, not only one called name.
			case XmlNodeType.Element:
				return true;
			case XmlNodeType.Text:
			case XmlNodeType.CDATA:
				if ((handling & XmlDocumentTextHandling.Text) != 0)
				{
					return true;
				}
				break;
			case XmlNodeType.Whitespace:
				if ((handling & XmlDocumentTextHandling.Whitespace) != 0)
				{
					return true;
				}
				break;
			case XmlNodeType.SignificantWhitespace:
				if ((handling & XmlDocumentTextHandling.SignificantWhitespace) != 0)
				{
					return true;
				}
				break;
			case XmlNodeType.EndElement:
				// Reaching the closing tag of name means its content is used up; end of input also
				// returns false.
				if (IsEndElementNamed(name))
				{
					return false;
				}
				break;
			}
		}
		return false;
	}

	public virtual void SkipElements()
	{
		reader.MoveToElement();
		if (IsEmptyElement)
		{
			return;
		}
		string name = LocalName;
		while (!IsEndElementNamed(name))
		{
			reader.Read();
			if (reader.NodeType == XmlNodeType.Element)
			{
				// Skip consumes a whole child subtree, so a nested element with the same local
				// name cannot end the loop early.
				reader.Skip();
			}
		}
	}

	public bool IsEndElementNamed(string name)
	{
		return reader.NodeType == XmlNodeType.EndElement && LocalName == name;
	}

	public string GetAttribute(string name, string defaultValue)
	{
		string result = defaultValue;
		// The scan starts from the current position, so if the reader is already on an attribute,
		// earlier attributes are not checked. The match is by local name only and ignores the
		// prefix.
		while (reader.MoveToNextAttribute())
		{
			if (LocalName == name)
			{
				result = reader.Value;
				break;
			}
		}
		reader.MoveToElement();
		return result;
	}

	public int GetAttributeInt(string name, int defaultValue)
	{
		// A null result means the attribute is absent, which selects the default; a value that is
		// present but malformed is still handed to the parser.
		string text = GetAttribute(name, (string)null);
		if (text == null)
		{
			return defaultValue;
		}
		return NumberFormatter.ParseInt(text);
	}

	public double GetAttributeDouble(string name, double defaultValue)
	{
		string text = GetAttribute(name, (string)null);
		if (text == null)
		{
			return defaultValue;
		}
		return NumberFormatter.ParseDouble(text);
	}

	public bool GetAttributeBool(string name, bool defaultValue)
	{
		string text = GetAttribute(name, (string)null);
		if (text == null)
		{
			return defaultValue;
		}
		return ParseBoolean(text);
	}

	private bool ParseBoolean(string text)
	{
		return text == PdfNamedAction.b("", 3) || text == PdfNamedAction.b("", 3) || text == PdfNamedAction.b("", 3);
	}

	public Guid GetAttributeGuid(string name, Guid defaultValue)
	{
		string text = GetAttribute(name, (string)null);
		if (text == null)
		{
			return defaultValue;
		}
		// The Guid constructor throws FormatException on text it cannot parse.
		return new Guid(text);
	}

	public bool MoveToElement()
	{
		return reader.MoveToElement();
	}

	public bool MoveToFirstAttribute()
	{
		return FindNamespaceAttribute(true);
	}

	public bool FindNamespaceAttribute(bool skipNamespaceDeclarations)
	{
		while (reader.MoveToNextAttribute())
		{
			// When skipNamespaceDeclarations is set, attributes with one fixed prefix are passed
			// over.
			if (reader.Prefix != PdfNamedAction.b("", 7) || !skipNamespaceDeclarations)
			{
				return true;
			}
		}
		return false;
	}

	public string ReadStringValue()
	{
		return reader.ReadString();
	}

	public int ReadIntValue()
	{
		return NumberFormatter.ParseInt(ReadStringValue());
	}

	public bool ReadBoolValue()
	{
		// Uses NumberFormatter.ParseBool, not the ParseBoolean string set used for attributes.
		return NumberFormatter.ParseBool(ReadStringValue());
	}

	public string ReadOuterXmlContent()
	{
		string result = reader.ReadOuterXml();
		// Steps past trailing whitespace, text and comments so the reader rests on the next
		// element, end tag or end of input.
		while (reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.Comment)
		{
			reader.Read();
		}
		return result;
	}

	public string LookupNamespaceUri(string prefix)
	{
		return reader.LookupNamespace(prefix);
	}
}
