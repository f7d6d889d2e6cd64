/// <summary>
/// Wraps one forward-only XML text reader that opens on the document's first content node, and lets
/// callers walk elements and read typed values from it. TryReadElementContent and SkipElement move
/// the shared cursor through child nodes and stop at the end tag with the given local name. The
/// attribute helpers scan the current element's attributes and then move the cursor back to the
/// element, so calls that check element state still work afterwards. The typed getters parse the
/// current value, attribute or element text through NumberFormatter, or through a local boolean
/// check.
/// </summary>
internal class ActionSource {
	private readonly System.Xml.XmlTextReader reader;

	public ActionSource(System.IO.Stream A_0)
	{
		// The stream is rewound so that reading starts at its beginning, whatever its position
		// was; the stream must support seeking.
		A_0.Position = 0L;
		reader = XmlHelper.CreateReader(A_0);
		// Skips the declaration, comments and whitespace, so GetLocalName reports the root element
		// right after construction.
		reader.MoveToContent();
	}

	public ActionSource(string A_0, System.Collections.Hashtable A_1)
	{
		reader = XmlHelper.CreateReader(A_0, A_1);
		reader.MoveToContent();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetPrefix()
	{
		return reader.Prefix;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetLocalName()
	{
		return reader.LocalName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool IsEmptyElement()
	{
		return reader.IsEmptyElement;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetValue()
	{
		return reader.Value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetValueAsInt()
	{
		return NumberFormatter.ParseInt32Loose(GetValue());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetValueAsDouble()
	{
		return NumberFormatter.ParseDoubleOrZero(GetValue());
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual bool GetValueAsBool()
	{
		return ParseBoolValue(GetValue());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetValueAsUInt()
	{
		// The parsed long is cut to its low 32 bits, so unsigned text maps onto int: "4294967295"
		// gives -1, and "4294967296" wraps to 0.
		return (int)(NumberFormatter.ParseLong(reader.Value) & 4294967295L);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetNamespaceUri()
	{
		return reader.NamespaceURI;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Xml.XmlReader GetUnderlyingReader()
	{
		return reader;
	}

	public bool TryReadElement(string A_0)
	{
		return TryReadElementContent(A_0, LanvoDex.General.Paper.Base.XmlDocumentTextHandling.None);
	}

	public bool TryReadElementContent(string A_0, LanvoDex.General.Paper.Base.XmlDocumentTextHandling A_1)
	{
		// If the cursor is on an attribute, this returns it to the owning element, so the
		// empty-element test is made on the element itself.
		reader.MoveToElement();
		// An empty element with the requested name has no content, so the method returns false
		// without reading and the cursor does not move.
		if (IsEmptyElement() && GetLocalName() == A_0)
		{
			return false;
		}
		// Returns true on the next start tag of any name, or on a text kind chosen by the flags.
		// Returns false at the end tag named A_0 or at the end of input. For example, with the
		// cursor on "a" in <a><b/></a>, the first call returns true on "b", and a second call
		// reads to </a> and returns false.
		while (reader.Read())
		{
			System.Xml.XmlNodeType xmlNodeType = reader.NodeType;
			switch (xmlNodeType)
			{
			case System.Xml.XmlNodeType.Element:
				return true;
			case System.Xml.XmlNodeType.Text:
			case System.Xml.XmlNodeType.CDATA:
				if ((A_1 & LanvoDex.General.Paper.Base.XmlDocumentTextHandling.Text) != 0)
				{
					return true;
				}
				break;
			case System.Xml.XmlNodeType.Whitespace:
				if ((A_1 & LanvoDex.General.Paper.Base.XmlDocumentTextHandling.Whitespace) != 0)
				{
					return true;
				}
				break;
			case System.Xml.XmlNodeType.SignificantWhitespace:
				if ((A_1 & LanvoDex.General.Paper.Base.XmlDocumentTextHandling.SignificantWhitespace) != 0)
				{
					return true;
				}
				break;
			case System.Xml.XmlNodeType.EndElement:
				if (IsEndElement(A_0))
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
		// An empty element has no end tag to look for, so the cursor stays on it.
		if (IsEmptyElement())
		{
			return;
		}
		string a = GetLocalName();
		while (!IsEndElement(a))
		{
			reader.Read();
			if (reader.NodeType == System.Xml.XmlNodeType.Element)
			{
				// Each nested child is skipped whole, so an end tag inside a child with the same
				// name cannot stop the loop early.
				reader.Skip();
			}
		}
	}

	public bool IsEndElement(string A_0)
	{
		if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
		{
			return GetLocalName() == A_0;
		}
		return false;
	}

	public string GetAttribute(string A_0, string A_1)
	{
		// The lookup matches on local name only and ignores the prefix. The first match wins, and
		// A_1 is returned when no attribute matches.
		string result = A_1;
		while (reader.MoveToNextAttribute())
		{
			if (GetLocalName() == A_0)
			{
				result = reader.Value;
				break;
			}
		}
		reader.MoveToElement();
		return result;
	}

	public int GetAttributeInt(string A_0, int A_1)
	{
		// A null default separates a missing attribute, which returns A_1, from one that is
		// present but fails to parse, which returns the parser's result.
		string text = GetAttribute(A_0, null);
		if (text == null)
		{
			return A_1;
		}
		return NumberFormatter.ParseInt32Loose(text);
	}

	public double GetAttributeDouble(string A_0, double A_1)
	{
		string text = GetAttribute(A_0, null);
		if (text == null)
		{
			return A_1;
		}
		return NumberFormatter.ParseDoubleOrZero(text);
	}

	public bool GetAttributeBool(string A_0, bool A_1)
	{
		string text = GetAttribute(A_0, null);
		if (text == null)
		{
			return A_1;
		}
		return ParseBoolValue(text);
	}

	private bool ParseBoolValue(string A_0)
	{
		return A_0 == LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)
			|| A_0 == LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)
			|| A_0 == LanvoDex.Actions.PdfNamedAction.DecodeString("", 5);
	}

	public System.Guid GetAttributeGuid(string A_0, System.Guid A_1)
	{
		string text = GetAttribute(A_0, null);
		if (text == null)
		{
			return A_1;
		}
		// Malformed text makes the Guid constructor throw a FormatException; the default is used
		// only when the attribute is missing.
		return new System.Guid(text);
	}

	public bool MoveToOwnerElement()
	{
		return reader.MoveToElement();
	}

	public bool MoveToNextAttribute()
	{
		return MoveToNextAttributeOrNamespace(true);
	}

	public bool MoveToNextAttributeOrNamespace(bool A_0)
	{
		while (reader.MoveToNextAttribute())
		{
			// When A_0 is true, attributes whose prefix matches the decoded prefix are passed
			// over. When A_0 is false, every attribute is returned.
			if (reader.Prefix != LanvoDex.Actions.PdfNamedAction.DecodeString("", 9) || !A_0)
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

	public int ReadStringAsInt()
	{
		return NumberFormatter.ParseInt32Loose(ReadStringValue());
	}

	public bool ReadStringAsBool()
	{
		// This parses with NumberFormatter.ParseBool, which is a different parser from
		// ParseBoolValue, the one used for attributes and node values.
		return NumberFormatter.ParseBool(ReadStringValue());
	}

	public string ReadOuterXmlContent()
	{
		// ReadOuterXml returns the current node's markup and moves past it. The loop then drops
		// any trailing whitespace, text and comments, so the cursor stops on the next element or
		// end tag.
		string result = reader.ReadOuterXml();
		while (reader.NodeType == System.Xml.XmlNodeType.Whitespace
			|| reader.NodeType == System.Xml.XmlNodeType.Text
			|| reader.NodeType == System.Xml.XmlNodeType.Comment)
		{
			reader.Read();
		}
		return result;
	}

	public string LookupNamespaceUri(string A_0)
	{
		return reader.LookupNamespace(A_0);
	}
}
