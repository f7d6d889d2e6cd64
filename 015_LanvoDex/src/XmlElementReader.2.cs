/*
 * Wraps an XmlTextReader from XmlDocumentFactory and adds forward-only navigation helpers:
 * advancing to the next element or selected text node, skipping an element, typed attribute
 * lookups with defaults, walking attributes, and reading content or outer XML. Every helper works
 * on the reader's single shared position, so each one starts where the previous call stopped.
 * Attribute lookups by name return the reader to the owning element, while HasMoreAttributes and
 * MoveToNextNamespace leave it on an attribute.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal class XmlElementReader
{
	private readonly XmlTextReader reader;

	public XmlElementReader(Stream stream)
	{
		// The stream is rewound so parsing always starts at its beginning, and MoveToContent skips
		// the prolog to the first content node.
		stream.Position = 0L;
		reader = XmlDocumentFactory.lxm(stream);
		reader.MoveToContent();
	}

	public XmlElementReader(string xml, Hashtable namespaces)
	{
		reader = XmlDocumentFactory.lxm(xml, namespaces);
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

	public string TextValue
	{
		get { return reader.Value; }
	}

	public int IntValue
	{
		get { return FormattingHelper.ParseRoundedInt(TextValue); }
	}

	public double DoubleValue
	{
		get { return FormattingHelper.ParseDoubleOrZero(TextValue); }
	}

	internal virtual bool IsNamedValue
	{
		get { return IsTrueString(TextValue); }
	}

	/// <summary>
	/// The long value is masked to its low 32 bits before the cast, so the text 4294967295 gives
	/// -1.
	/// </summary>
	public int UnsignedValue
	{
		get { return (int)(FormattingHelper.ParseLongInvariant(reader.Value) & 4294967295L); }
	}

	public string NamespaceUri
	{
		get { return reader.NamespaceURI; }
	}

	internal XmlReader Reader
	{
		get { return reader; }
	}

	/// <summary>
	/// Calls AdvanceToContent with no flags, so the reader moves to the next element and passes
	/// over all text and whitespace; it does not move to an attribute.
	/// </summary>
	public bool TryMoveToAttribute(string name)
	{
		return AdvanceToContent(name, XmlDocumentTextHandling.None);
	}

	/// <summary>
	/// Returns true when the reader stops on an element, or on text, CDATA or whitespace that the
	/// handling flags select. It returns false for an empty element named name, at any end tag with
	/// that local name, nested or not, and at the end of input.
	/// </summary>
	public bool AdvanceToContent(string name, XmlDocumentTextHandling handling)
	{
		// Returns from an attribute to its element first, so the empty-element check applies to
		// the element.
		reader.MoveToElement();
		if (IsEmptyElement && LocalName == name)
		{
			return false;
		}
		while (reader.Read())
		{
			XmlNodeType nodeType = reader.NodeType;
			switch (nodeType)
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
				if (IsEndElementNamed(name))
				{
					return false;
				}
				break;
			}
		}
		return false;
	}

	/// <summary>
	/// Does nothing for an empty element; otherwise it reads until the end tag carrying the current
	/// local name, passing over each child element with Skip.
	/// </summary>
	public virtual void SkipElement()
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
				reader.Skip();
			}
		}
	}

	public bool IsEndElementNamed(string name)
	{
		if (reader.NodeType == XmlNodeType.EndElement)
		{
			return LocalName == name;
		}
		return false;
	}

	/// <summary>
	/// Scans the attributes in order and takes the first one whose local name matches, whatever its
	/// prefix.
	/// </summary>
	public string GetAttribute(string name, string defaultValue)
	{
		string result = defaultValue;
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

	/// <summary>
	/// The default applies only when the attribute is absent; any present text, even empty text,
	/// goes to the parser. The same holds for the double, bool and Guid lookups.
	/// </summary>
	public int GetAttributeInt(string name, int defaultValue)
	{
		string text = GetAttribute(name, (string)null);
		if (text == null)
		{
			return defaultValue;
		}
		return FormattingHelper.ParseRoundedInt(text);
	}

	public double GetAttributeDouble(string name, double defaultValue)
	{
		string text = GetAttribute(name, (string)null);
		if (text == null)
		{
			return defaultValue;
		}
		return FormattingHelper.ParseDoubleOrZero(text);
	}

	public bool GetAttributeBool(string name, bool defaultValue)
	{
		string text = GetAttribute(name, (string)null);
		if (text == null)
		{
			return defaultValue;
		}
		return IsTrueString(text);
	}

	private bool IsTrueString(string value)
	{
		return value == PdfNamedAction.b("", 2);
	}

	public Guid GetAttributeGuid(string name, Guid defaultValue)
	{
		string text = GetAttribute(name, (string)null);
		if (text == null)
		{
			return defaultValue;
		}
		// The Guid constructor throws a FormatException when the text is not a valid Guid.
		return new Guid(text);
	}

	public bool MoveToOwningElement()
	{
		return reader.MoveToElement();
	}

	public bool HasMoreAttributes()
	{
		return MoveToNextNamespace(true);
	}

	/// <summary>
	/// Moves to the next attribute; when skipNamespaceDeclarations is true, attributes whose prefix
	/// equals the string from PdfNamedAction.b are passed over.
	/// </summary>
	public bool MoveToNextNamespace(bool skipNamespaceDeclarations)
	{
		while (reader.MoveToNextAttribute())
		{
			if (reader.Prefix != PdfNamedAction.b("", 19) || !skipNamespaceDeclarations)
			{
				return true;
			}
		}
		return false;
	}

	public string ReadContentString()
	{
		return reader.ReadString();
	}

	public int ReadContentInt()
	{
		return FormattingHelper.ParseRoundedInt(ReadContentString());
	}

	public bool ReadContentBool()
	{
		return FormattingHelper.ParseBool(ReadContentString());
	}

	public string ReadNodeXml()
	{
		// ReadOuterXml leaves the reader just after the node. The loop then reads past any
		// following whitespace, text and comment nodes, so the reader stops on the next element,
		// end tag or other node.
		string result = reader.ReadOuterXml();
		while (reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.Comment)
		{
			reader.Read();
		}
		return result;
	}

	public string LookupNamespacePrefix(string prefix)
	{
		return reader.LookupNamespace(prefix);
	}
}
