/*
 * Wraps one XmlReader, built by XmlReaderFactory from a stream or a string plus table, and
 * positioned on its first content node. Typed accessors parse the current node's value through
 * NumberParser or ParseBool. Attribute getters return a default when the attribute is missing and
 * leave the reader on the element. Navigation helpers step forward to the next element, or to
 * chosen text kinds, or skip to an element's end tag. All members share the single reader
 * position, so the order of calls decides what each one sees.
 */
using WelriTec.Collections;
using WelriTec.Documents.Converters;
using WelriTec.Documents.Convertors;
using System;
using System.Collections;
using System.IO;
using System.Xml;

internal partial class XmlReaderAdapter
{
	private readonly XmlReader reader;

	public XmlReaderAdapter()
	{
	}

	public XmlReaderAdapter(Stream A_0)
	{
		// The stream is rewound so reading starts at its beginning wherever the caller left it.
		// This requires a seekable stream.
		A_0.Position = 0L;
		this.reader = XmlReaderFactory.vao(A_0);
		this.reader.MoveToContent();
	}

	public XmlReaderAdapter(string A_0, Hashtable A_1)
	{
		this.reader = XmlReaderFactory.vao(A_0, A_1);
		this.reader.MoveToContent();
	}

	public string Prefix()
	{
		return this.reader.Prefix;
	}

	public string LocalName()
	{
		return this.reader.LocalName;
	}

	private bool IsEmptyElement()
	{
		return this.reader.IsEmptyElement;
	}

	public string Value()
	{
		return this.reader.Value;
	}

	public int IntValue()
	{
		return NumberParser.wah(this.Value());
	}

	public double DoubleValue()
	{
		return NumberParser.waj(this.Value());
	}

	internal virtual bool BoolValue()
	{
		return this.ParseBool(this.Value());
	}

	public int UnsignedValue()
	{
		// The mask keeps the low 32 bits before the cast. For example, 4294967295 stays 4294967295
		// and then becomes -1 as an int.
		return (int)(NumberParser.war(this.reader.Value) & 4294967295L);
	}

	public string NamespaceUri()
	{
		return this.reader.NamespaceURI;
	}

	internal XmlReader Reader()
	{
		return this.reader;
	}

	public bool MoveToNextContent(string A_0)
	{
		return this.MoveToNextContent(A_0, XmlDocumentTextHandling.None);
	}

	public bool MoveToNextContent(string A_0, XmlDocumentTextHandling A_1)
	{
		// The reader returns from any attribute first, so the empty-element check applies to the
		// element itself. An empty element named A_0 has no end tag to wait for, so the method
		// returns false at once.
		this.reader.MoveToElement();
		if (this.IsEmptyElement() && this.LocalName() == A_0)
		{
			return false;
		}
		while (this.reader.Read())
		{
			switch (this.reader.NodeType)
			{
			case XmlNodeType.Element:
				return true;
			case XmlNodeType.Text:
			case XmlNodeType.CDATA:
				if ((A_1 & XmlDocumentTextHandling.Text) != XmlDocumentTextHandling.None)
				{
					return true;
				}
				break;
			case XmlNodeType.Whitespace:
				if ((A_1 & XmlDocumentTextHandling.Whitespace) != XmlDocumentTextHandling.None)
				{
					return true;
				}
				break;
			case XmlNodeType.SignificantWhitespace:
				if ((A_1 & XmlDocumentTextHandling.SignificantWhitespace) != XmlDocumentTextHandling.None)
				{
					return true;
				}
				break;
			// Only the end tag named A_0 stops the search. End tags of nested elements are passed
			// over.
			case XmlNodeType.EndElement:
				if (this.IsEndElementNamed(A_0))
				{
					return false;
				}
				break;
			}
		}
		return false;
	}

	public virtual void SkipToEndOfElement()
	{
		this.reader.MoveToElement();
		if (this.IsEmptyElement())
		{
			return;
		}
		string a = this.LocalName();
		// Each child element is consumed whole with Skip. The loop ends only at an end tag with
		// the starting element's local name.
		while (!this.IsEndElementNamed(a))
		{
			this.reader.Read();
			if (this.reader.NodeType == XmlNodeType.Element)
			{
				this.reader.Skip();
			}
		}
	}

	public bool IsEndElementNamed(string A_0)
	{
		if (this.reader.NodeType == XmlNodeType.EndElement)
		{
			return this.LocalName() == A_0;
		}
		return false;
	}

	public string GetAttribute(string A_0, string A_1)
	{
		string a = A_1;
		// MoveToNextAttribute continues from the reader's current attribute. If the reader already
		// sits on an attribute, the attributes before it are not searched.
		while (this.reader.MoveToNextAttribute())
		{
			if (this.LocalName() == A_0)
			{
				a = this.reader.Value;
				break;
			}
		}
		// This puts the reader back on the element, so the next lookup starts from its first
		// attribute.
		this.reader.MoveToElement();
		return a;
	}

	public int GetIntAttribute(string A_0, int A_1)
	{
		// Null marks a missing attribute, so an attribute that is present but empty is still
		// parsed.
		string text = this.GetAttribute(A_0, null);
		if (text == null)
		{
			return A_1;
		}
		return NumberParser.wah(text);
	}

	public double GetDoubleAttribute(string A_0, double A_1)
	{
		string text = this.GetAttribute(A_0, null);
		if (text != null)
		{
			return NumberParser.waj(text);
		}
		return A_1;
	}

	public bool GetBoolAttribute(string A_0, bool A_1)
	{
		string text = this.GetAttribute(A_0, null);
		if (text == null)
		{
			return A_1;
		}
		return this.ParseBool(text);
	}

	private bool ParseBool(string A_0)
	{
		if (A_0 == ColumnCollection.b("", 15))
		{
			return true;
		}
		if (A_0 == ColumnCollection.b("", 15))
		{
			return true;
		}
		return A_0 == ColumnCollection.b("", 15);
	}

	public Guid GetGuidAttribute(string A_0, Guid A_1)
	{
		string text = this.GetAttribute(A_0, null);
		if (text == null)
		{
			return A_1;
		}
		// A malformed string makes the Guid constructor throw a FormatException.
		return new Guid(text);
	}

	public bool MoveToElement()
	{
		return this.reader.MoveToElement();
	}

	public bool MoveToFirstNamespaceDeclaration()
	{
		return this.MoveToNamespaceDeclaration(true);
	}

	public bool MoveToNamespaceDeclaration(bool A_0)
	{
		// When A_0 is true, attributes whose prefix equals the given string are skipped. When it
		// is false, the first attribute is returned. The reader stays on the attribute found.
		while (this.reader.MoveToNextAttribute())
		{
			if (this.reader.Prefix != ColumnCollection.b("", 4))
			{
				return true;
			}
			if (!A_0)
			{
				return true;
			}
		}
		return false;
	}

	public string ReadString()
	{
		return this.reader.ReadString();
	}

	public int ReadInt()
	{
		return NumberParser.wah(this.ReadString());
	}

	public bool ReadBool()
	{
		return NumberParser.waa(this.ReadString());
	}

	public string ReadOuterXml()
	{
		string result = this.reader.ReadOuterXml();
		// After the outer XML is read, trailing whitespace, text and comment nodes are consumed,
		// so the reader rests on the next other node.
		while (this.reader.NodeType == XmlNodeType.Whitespace || this.reader.NodeType == XmlNodeType.Text || this.reader.NodeType == XmlNodeType.Comment)
		{
			this.reader.Read();
		}
		return result;
	}

	public string LookupNamespace(string A_0)
	{
		return this.reader.LookupNamespace(A_0);
	}
}
