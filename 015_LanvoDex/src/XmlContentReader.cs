/*
 * Wraps one XmlTextReader that starts on the document's first content node and gives cursor-style
 * navigation over it. Callers can step to the next element or text node, skip or copy elements,
 * and read attributes and node values as typed values. Every method shares the one reader, so each
 * call moves the position that later calls see. GetAttribute and its typed variants put the reader
 * back on the element when they finish.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal class XmlContentReader
{
	private readonly XmlTextReader reader;

	public XmlContentReader(Stream stream)
	{
		// The stream is rewound before parsing, so it must be seekable, or setting Position
		// throws.
		stream.Position = 0L;
		reader = XmlUtilities.CreateReader(stream);
		reader.MoveToContent();
	}

	public XmlContentReader(string xml, Hashtable namespaces)
	{
		reader = XmlUtilities.CreateReaderWithNamespaces(xml, namespaces);
		reader.MoveToContent();
	}

	public string Prefix()
	{
		return reader.Prefix;
	}

	public string LocalName()
	{
		return reader.LocalName;
	}

	private bool IsEmptyElement()
	{
		return reader.IsEmptyElement;
	}

	public string Value()
	{
		return reader.Value;
	}

	public int ValueAsInt()
	{
		return InvariantConvert.ParseIntLenient(Value());
	}

	public double ValueAsDouble()
	{
		return InvariantConvert.ParseDoubleOrZero(Value());
	}

	internal virtual bool HasXmlnsValue()
	{
		return IsTrueValue(Value());
	}

	/// <summary>
	/// Only the low 32 bits are kept and then reinterpreted as signed. For example, "4294967295"
	/// becomes -1.
	/// </summary>
	public int ValueAsUnsigned()
	{
		return (int)(InvariantConvert.ParseLongInvariant(reader.Value) & 0xFFFFFFFFu);
	}

	public string NamespaceUri()
	{
		return reader.NamespaceURI;
	}

	/// <summary>
	/// The returned reader is the same instance this class uses, so moving it also moves this
	/// wrapper.
	/// </summary>
	internal XmlReader Reader()
	{
		return reader;
	}

	public bool IsStartElement(string name)
	{
		return MoveToContentNode(name, XmlDocumentTextHandling.None);
	}

	public bool MoveToContentNode(string name, XmlDocumentTextHandling handling)
	{
		// An empty element with the given name has no content, so the search ends at once.
		// Otherwise reading stops at the first start tag of any name, at text or whitespace only
		// when handling includes that kind, or at the given name's end tag.
		reader.MoveToElement();
		if (IsEmptyElement() && LocalName() == name)
		{
			return false;
		}
		while (reader.Read())
		{
			switch (reader.NodeType)
			{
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
				if (IsEndElement(name))
				{
					return false;
				}
				break;
			}
		}
		return false;
	}

	public virtual void SkipElement()
	{
		reader.MoveToElement();
		if (IsEmptyElement())
		{
			return;
		}
		// Child elements are consumed whole by Skip. The loop stops with the reader on the end
		// tag, not past it.
		string name = LocalName();
		while (!IsEndElement(name))
		{
			reader.Read();
			if (reader.NodeType == XmlNodeType.Element)
			{
				reader.Skip();
			}
		}
	}

	public bool IsEndElement(string name)
	{
		// Matching is by local name only, so the prefix is ignored.
		if (reader.NodeType == XmlNodeType.EndElement)
		{
			return LocalName() == name;
		}
		return false;
	}

	public string GetAttribute(string name, string defaultValue)
	{
		string result = defaultValue;
		// Attributes are matched by local name only, and the first match wins. The search starts
		// from the reader's current attribute when it is on one.
		while (reader.MoveToNextAttribute())
		{
			if (LocalName() == name)
			{
				result = reader.Value;
				break;
			}
		}
		// Returning to the element lets the next lookup begin from the first attribute again.
		reader.MoveToElement();
		return result;
	}

	public int GetAttributeInt(string name, int defaultValue)
	{
		string text = GetAttribute(name, null);
		// The default is used only when the attribute is absent. Text that is present but
		// malformed still goes to the parser.
		if (text == null)
		{
			return defaultValue;
		}
		return InvariantConvert.ParseIntLenient(text);
	}

	public double GetAttributeDouble(string name, double defaultValue)
	{
		string text = GetAttribute(name, null);
		if (text == null)
		{
			return defaultValue;
		}
		return InvariantConvert.ParseDoubleOrZero(text);
	}

	public bool GetAttributeBool(string name, bool defaultValue)
	{
		string text = GetAttribute(name, null);
		if (text != null)
		{
			return IsTrueValue(text);
		}
		return defaultValue;
	}

	private bool IsTrueValue(string value)
	{
		const int key = 13;
		if (value == PdfNamedAction.b("", key))
		{
			return true;
		}
		if (value == PdfNamedAction.b("", key))
		{
			return true;
		}
		return value == PdfNamedAction.b("", key);
	}

	public Guid GetAttributeGuid(string name, Guid defaultValue)
	{
		string text = GetAttribute(name, null);
		if (text == null)
		{
			return defaultValue;
		}
		// Text that is not a valid GUID makes the Guid constructor throw FormatException.
		return new Guid(text);
	}

	public bool MoveToElement()
	{
		return reader.MoveToElement();
	}

	public bool MoveToFirstNamespaceDeclaration()
	{
		return MoveToNextNamespaceDeclaration(true);
	}

	public bool MoveToNextNamespaceDeclaration(bool skipMatchingPrefix)
	{
		const int key = 15;
		while (reader.MoveToNextAttribute())
		{
			// When skipMatchingPrefix is false, the next attribute of any kind is accepted. This
			// method leaves the reader on that attribute rather than on the element.
			if (reader.Prefix != PdfNamedAction.b("", key) || !skipMatchingPrefix)
			{
				return true;
			}
		}
		return false;
	}

	public string ReadString()
	{
		return reader.ReadString();
	}

	public int ReadStringAsInt()
	{
		return InvariantConvert.ParseIntLenient(ReadString());
	}

	public bool ReadStringAsBool()
	{
		return InvariantConvert.ParseBool(ReadString());
	}

	public string ReadOuterXmlContent()
	{
		// ReadOuterXml moves past the element. The loop then throws away the whitespace, text and
		// comments that follow, so the reader stops on the next element, end tag or other node.
		string result = reader.ReadOuterXml();
		while (reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.Comment)
		{
			reader.Read();
		}
		return result;
	}

	public string LookupNamespace(string prefix)
	{
		return reader.LookupNamespace(prefix);
	}
}
