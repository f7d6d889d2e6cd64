/*
 * Wraps an XmlTextReader from PartNameFactory.vaw and offers cursor-style helpers. They walk
 * elements, read attributes with defaults, and turn node text into numbers, booleans and GUIDs.
 * Both constructors call MoveToContent, so reading starts on the first content node rather than on
 * a declaration or comment. All helpers share and move the one reader, so the order of calls
 * decides which node the getters report.
 */
using System;
using System.IO;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal class XmlReaderBase
{
	private readonly XmlTextReader reader;

	public XmlReaderBase(Stream stream)
	{
		// The stream is rewound so that one already read from is parsed from its start, which
		// requires a seekable stream.
		stream.Position = 0L;
		reader = PartNameFactory.vaw(stream);
		reader.MoveToContent();
	}

	public XmlReaderBase(string path, System.Collections.Hashtable table)
	{
		reader = PartNameFactory.vaw(path, table);
		reader.MoveToContent();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string CurrentPrefix()
	{
		return reader.Prefix;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string CurrentLocalName()
	{
		return reader.LocalName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool IsEmptyElement()
	{
		return reader.IsEmptyElement;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string CurrentValue()
	{
		return reader.Value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int CurrentInt()
	{
		return NumberFormatter3.atgl(CurrentValue());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double CurrentDouble()
	{
		return NumberFormatter3.atgm(CurrentValue());
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual bool CurrentBool()
	{
		return ParseBool(CurrentValue());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int CurrentUInt()
	{
		// Only the low 32 bits of the parsed value are kept before the cast to int.
		return (int)(NumberFormatter3.atgv(reader.Value) & 0xFFFFFFFFu);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string CurrentNamespaceUri()
	{
		return reader.NamespaceURI;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal XmlReader UnderlyingReader()
	{
		return reader;
	}

	public bool ReadToElement(string elementName)
	{
		return ReadNextContent(elementName, XmlDocumentTextHandling.None);
	}

	/// <summary>
	/// Returns true on the next element, or on the text or whitespace kinds chosen by the handling
	/// flags. Returns false at the end tag named elementName or at end of input, and at once for an
	/// empty element with that name, which has no end tag.
	/// </summary>
	public bool ReadNextContent(string elementName, XmlDocumentTextHandling handling)
	{
		reader.MoveToElement();
		if (IsEmptyElement() && CurrentLocalName() == elementName)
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
				if (IsEndElementNamed(elementName))
				{
					return false;
				}
				break;
			}
		}
		return false;
	}

	public virtual void SkipToEnd()
	{
		reader.MoveToElement();
		// An empty element has neither content nor an end tag, so the loop would run past it.
		if (IsEmptyElement())
		{
			return;
		}
		string name = CurrentLocalName();
		while (!IsEndElementNamed(name))
		{
			reader.Read();
			if (reader.NodeType == XmlNodeType.Element)
			{
				reader.Skip();
			}
		}
	}

	public bool IsEndElementNamed(string elementName)
	{
		if (reader.NodeType != XmlNodeType.EndElement)
		{
			return false;
		}
		return CurrentLocalName() == elementName;
	}

	/// <summary>
	/// Takes the first attribute whose local name matches, then moves back to the element so the
	/// next read starts from it.
	/// </summary>
	public string GetAttributeOrDefault(string attributeName, string defaultValue)
	{
		string result = defaultValue;
		while (reader.MoveToNextAttribute())
		{
			if (CurrentLocalName() == attributeName)
			{
				result = reader.Value;
				break;
			}
		}
		reader.MoveToElement();
		return result;
	}

	public int GetAttributeIntOrDefault(string attributeName, int defaultValue)
	{
		string text = GetAttributeOrDefault(attributeName, null);
		if (text != null)
		{
			return NumberFormatter3.atgl(text);
		}
		return defaultValue;
	}

	public double GetAttributeDoubleOrDefault(string attributeName, double defaultValue)
	{
		string text = GetAttributeOrDefault(attributeName, null);
		if (text != null)
		{
			return NumberFormatter3.atgm(text);
		}
		return defaultValue;
	}

	public bool GetAttributeBoolOrDefault(string attributeName, bool defaultValue)
	{
		string text = GetAttributeOrDefault(attributeName, null);
		if (text != null)
		{
			return ParseBool(text);
		}
		return defaultValue;
	}

	private bool ParseBool(string value)
	{
		// Only the exact strings "1" and "true" count as true; "True", "yes" or any other text
		// gives false.
		return value == "1" || value == "true";
	}

	public Guid GetAttributeGuidOrDefault(string attributeName, Guid defaultValue)
	{
		string text = GetAttributeOrDefault(attributeName, null);
		if (text != null)
		{
			// Text that the Guid constructor rejects throws instead of falling back to
			// defaultValue.
			return new Guid(text);
		}
		return defaultValue;
	}

	public bool MoveToElement()
	{
		return reader.MoveToElement();
	}

	public bool MoveToNextSibling()
	{
		return MoveToNextSiblingMatching(true);
	}

	/// <summary>
	/// Stops on the first attribute whose prefix differs from the value returned by
	/// PdfNamedAction.b, or on any attribute when the flag is false. Returns false once the
	/// attributes run out.
	/// </summary>
	public bool MoveToNextSiblingMatching(bool skipNamespaceDeclarations)
	{
		while (reader.MoveToNextAttribute())
		{
			if (reader.Prefix != PdfNamedAction.b("哰湬杳晣畴湣潩癮㿲瑨祰㵥摢㻡戢.", 18) || !skipNamespaceDeclarations)
			{
				return true;
			}
		}
		return false;
	}

	public string ReadStringContent()
	{
		return reader.ReadString();
	}

	public int ReadIntContent()
	{
		return NumberFormatter3.atgl(ReadStringContent());
	}

	public bool ReadBoolContent()
	{
		return NumberFormatter3.atgg(ReadStringContent());
	}

	public string ReadOuterXmlElement()
	{
		string text = reader.ReadOuterXml();
		// ReadOuterXml leaves the reader on the node after the element. Whitespace, text and
		// comment nodes there are read past, so the reader rests on the next node of any other
		// kind.
		while (reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.Comment)
		{
			reader.Read();
		}
		return text;
	}

	public string LookupNamespaceUri(string prefix)
	{
		return reader.LookupNamespace(prefix);
	}
}
