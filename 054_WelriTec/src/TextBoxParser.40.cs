/*
 * Parses a numbering section from an XmlReader into the document's list styles and list overrides.
 * Each reader method checks that it sits on the element it expects, then walks the child nodes
 * until the reader comes back to a node with the same local name or reaches EOF. A bool result or
 * flag means the reader has already been moved on, so the caller skips its own Read. The lookups
 * from ColorMap(), ListStyleNames() and StyleLookup() carry ids between methods. A list override
 * can only link to a list style that ReadListStyle has already stored in ColorMap().
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.IO;
using System.Xml;

internal partial class TextBoxParser : IDisposable
{
	/// <summary>
	/// Sends each child element to its reader; b stays true only after a branch has moved the
	/// reader itself, so the loop does not Read past a sibling.
	/// </summary>
	private void ReadNumbering(XmlReader A_0)
	{
		string a;
		bool b;
		string c;
		if (A_0 == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 15));
		}
		if (A_0.IsEmptyElement)
		{
			return;
		}
		while (A_0.NodeType != XmlNodeType.Element)
		{
			A_0.Read();
		}
		if (A_0.LocalName != BookmarkStart.b("", 15))
		{
			throw new XmlException(string.Concat(BookmarkStart.b("", 15), A_0.LocalName));
		}
		a = A_0.LocalName;
		// Paired with ExitNamespace at the end; an exception thrown in between skips
		// ExitNamespace.
		EnterNamespace(A_0, BookmarkStart.b("", 15));
		b = false;
		A_0.Read();
		SkipWhitespace(A_0);
		while (A_0.LocalName != a && !A_0.EOF)
		{
			b = false;
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Read();
				SkipWhitespace(A_0);
				continue;
			}
			c = A_0.LocalName;
			if (c == BookmarkStart.b("", 15))
			{
				// ReadPicture gets its own reader over a copy of this element; b then skips the
				// extra Read that the other branches need.
				ReadPicture(ReadBufferedSubtree(A_0));
				b = true;
			}
			else if (c == BookmarkStart.b("", 15))
			{
				ReadListStyle(A_0);
			}
			else if (c == BookmarkStart.b("", 15))
			{
				b = ReadListOverride(A_0);
			}
			if (!b)
			{
				A_0.Read();
			}
			SkipWhitespace(A_0);
		}
		ExitNamespace();
	}

	private XmlReader ReadBufferedSubtree(XmlReader A_0)
	{
		// Writing the copy leaves the stream position at its end, so it is rewound before a reader
		// is built over it.
		MemoryStream memoryStream = CopyNodeToStream(A_0);
		memoryStream.Position = 0L;
		return DocumentIoHelpers.CreateXmlReader(memoryStream);
	}

	/// <summary>
	/// Reads the id attribute into b and links it in ListStyleNames() to the name that ColorMap()
	/// holds for a child's referenced id. The link is added only if that id is known and b is not
	/// linked yet, so the first link wins. Returns true when the reader stops on an element with
	/// the checked name, which tells ReadNumbering not to Read again.
	/// </summary>
	private bool ReadListOverride(XmlReader A_0)
	{
		string a;
		string b;
		bool c;
		string d;
		string e;
		if (A_0 == null)
		{
			throw new ArgumentException(BookmarkStart.b("", 8));
		}
		if (A_0.LocalName != BookmarkStart.b("", 8))
		{
			throw new XmlException(BookmarkStart.b("", 8) + A_0.LocalName);
		}
		if (A_0.IsEmptyElement)
		{
			return false;
		}
		a = A_0.LocalName;
		b = A_0.GetAttribute(BookmarkStart.b("", 8), namespaceUris[BookmarkStart.b("", 8)]);
		c = false;
		A_0.Read();
		SkipWhitespace(A_0);
		while (A_0.LocalName != a && !A_0.EOF)
		{
			c = false;
			// Non-element nodes are passed without SkipWhitespace here.
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Read();
				continue;
			}
			e = A_0.LocalName;
			if (e == BookmarkStart.b("", 8))
			{
				d = A_0.GetAttribute(BookmarkStart.b("", 8), namespaceUris[BookmarkStart.b("", 8)]);
				if (ColorMap().ContainsKey(d) && !ListStyleNames().ContainsKey(b))
				{
					ListStyleNames().Add(b, ColorMap()[d]);
				}
			}
			else if (e == BookmarkStart.b("", 8))
			{
				c = ReadNumberingOverride(A_0, b);
			}
			if (!c)
			{
				A_0.Read();
			}
		}
		return A_0.LocalName == BookmarkStart.b("", 8) && A_0.NodeType == XmlNodeType.Element;
	}

	/// <summary>
	/// A_1 is the override id. The ListOverride is reused when StyleLookup() already holds a name
	/// for A_1. Otherwise a new one is made and given a Guid-suffixed name, so repeated ids cannot
	/// clash. int.Parse throws FormatException on a non-numeric id.
	/// </summary>
	private bool ReadNumberingOverride(XmlReader A_0, string A_1)
	{
		bool result;
		ListOverride source;
		string text;
		OverrideLevelFormat overrideLevelFormat;
		MemoryStream memoryStream;
		XmlReader xmlReader;
		if (A_0 == null)
		{
			throw new ArgumentException(BookmarkStart.b("", 10));
		}
		if (A_0.LocalName != BookmarkStart.b("", 10))
		{
			throw new XmlException(BookmarkStart.b("", 10) + A_0.LocalName);
		}
		// An empty element that has attributes is still read, because the level index comes from
		// an attribute.
		if (A_0.IsEmptyElement && A_0.AttributeCount == 0)
		{
			return false;
		}
		result = false;
		source = null;
		if (StyleLookup().ContainsKey(A_1))
		{
			source = document.ListOverrides.affh(StyleLookup()[A_1]);
		}
		else
		{
			source = new ListOverride(document, int.Parse(A_1));
			source.Name = BookmarkStart.b("", 10) + Guid.NewGuid();
			StyleLookup().Add(A_1, source.Name);
			document.ListOverrides.affh(source);
			source.nal(ListStyleNames().Count);
		}
		text = A_0.GetAttribute(BookmarkStart.b("", 10), namespaceUris[BookmarkStart.b("", 10)]);
		// Without that attribute nothing is stored and the result stays false.
		if (text != null)
		{
			int index = int.Parse(text);
			overrideLevelFormat = new OverrideLevelFormat(document);
			source.naj().aage(index, overrideLevelFormat);
			memoryStream = CopyNodeToStream(A_0);
			// The copy is parsed again only when it has child nodes; for example, an element with
			// one child gives a count of 1, so it is parsed.
			if (HasNumberingContent(memoryStream))
			{
				memoryStream.Position = 0L;
				xmlReader = DocumentIoHelpers.CreateXmlReader(memoryStream);
				if (xmlReader.LocalName == BookmarkStart.b("", 10))
				{
					ReadLevelOverride(xmlReader, overrideLevelFormat);
				}
			}
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Loads the copy into an XmlDocument and counts the children of its single top node. If the
	/// document has more than one top-level node, such as a declaration before the element, the
	/// result is false. The stream is left at its end, so the caller rewinds it.
	/// </summary>
	private bool HasNumberingContent(MemoryStream A_0)
	{
		int num = 0;
		A_0.Position = 0L;
		XmlReader xmlReader = DocumentIoHelpers.CreateXmlReader(A_0);
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.Load(xmlReader);
		if (xmlDocument.ChildNodes.Count == 1 && xmlDocument.ChildNodes[0].ChildNodes.Count > 0)
		{
			num = xmlDocument.ChildNodes[0].ChildNodes.Count;
		}
		return num > 0;
	}

	/// <summary>
	/// A start value sets StartAt and OverrideStartAtValue. A missing or empty value leaves both
	/// unchanged, and a non-numeric one throws. The other child element sets OverrideFormatting and
	/// fills OverrideListLevel.
	/// </summary>
	private void ReadLevelOverride(XmlReader A_0, OverrideLevelFormat A_1)
	{
		string text;
		bool result;
		string text2;
		string text3;
		int startAt;
		if (A_0.LocalName != BookmarkStart.b("", 18))
		{
			throw new XmlException(BookmarkStart.b("", 18) + A_0.LocalName);
		}
		if (A_0.IsEmptyElement)
		{
			return;
		}
		text = A_0.LocalName;
		result = false;
		A_0.Read();
		SkipWhitespace(A_0);
		while (A_0.LocalName != text && !A_0.EOF)
		{
			result = false;
			if (A_0.NodeType == XmlNodeType.Element)
			{
				text2 = A_0.LocalName;
				if (text2 == BookmarkStart.b("", 18))
				{
					text3 = A_0.GetAttribute(BookmarkStart.b("", 18), namespaceUris[BookmarkStart.b("", 18)]);
					if (!string.IsNullOrEmpty(text3))
					{
						startAt = int.Parse(text3);
						A_1.StartAt = startAt;
						A_1.OverrideStartAtValue = true;
					}
				}
				else if (text2 == BookmarkStart.b("", 18))
				{
					A_1.OverrideFormatting = true;
					ReadListLevel(A_0, A_1.OverrideListLevel);
				}
				if (!result)
				{
					A_0.Read();
				}
			}
			else
			{
				A_0.Read();
			}
			SkipWhitespace(A_0);
		}
	}

	private void ReadListStyle(XmlReader A_0)
	{
		string text;
		ListStyle listStyle;
		if (A_0 == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 8));
		}
		while (A_0.NodeType != XmlNodeType.Element)
		{
			A_0.Read();
		}
		if (A_0.LocalName != BookmarkStart.b("", 8))
		{
			throw new XmlException(BookmarkStart.b("", 8) + A_0.LocalName);
		}
		// GetAttribute returns null when the attribute is absent.
		text = A_0.GetAttribute(BookmarkStart.b("", 8), namespaceUris[BookmarkStart.b("", 8)]);
		listStyle = new ListStyle(document);
		ReadListStyleProperties(A_0, listStyle);
		document.ListStyles.Add(listStyle);
		ApplyListType(listStyle);
		// ColorMap() stores listStyle.Name after AssignStyleName runs, so the name linked to the
		// id is the assigned one.
		AssignStyleName(listStyle);
		// A null Levels list counts as not simple.
		listStyle.IsSimple = listStyle.Levels != null && listStyle.Levels.Count == 1;
		ColorMap().Add(text, listStyle.Name);
	}

	private void ReadListStyleProperties(XmlReader A_0, ListStyle A_1)
	{
		string text;
		bool result;
		string text2;
		ListLevel listLevel;
		if (A_1 == null)
		{
			throw new ArgumentException(BookmarkStart.b("", 1));
		}
		if (A_0.LocalName != BookmarkStart.b("", 1))
		{
			throw new XmlException(BookmarkStart.b("", 1) + A_0.LocalName);
		}
		if (A_0.IsEmptyElement)
		{
			return;
		}
		text = A_0.LocalName;
		result = false;
		A_0.Read();
		SkipWhitespace(A_0);
		while (A_0.LocalName != text && !A_0.EOF)
		{
			result = false;
			if (A_0.NodeType == XmlNodeType.Element)
			{
				text2 = A_0.LocalName;
				if (text2 == BookmarkStart.b("", 1))
				{
					if (A_0.GetAttribute(BookmarkStart.b("", 1), namespaceUris[BookmarkStart.b("", 1)]) == BookmarkStart.b("", 1))
					{
						A_1.IsHybrid = true;
					}
				}
				else if (text2 == BookmarkStart.b("", 1))
				{
					A_1.BaseListStyleName = A_0.GetAttribute(BookmarkStart.b("", 1), namespaceUris[BookmarkStart.b("", 1)]);
				}
				else if (text2 == BookmarkStart.b("", 1))
				{
					A_1.StyleLink = A_0.GetAttribute(BookmarkStart.b("", 1), namespaceUris[BookmarkStart.b("", 1)]);
				}
				else if (text2 == BookmarkStart.b("", 1))
				{
					// Each level element appends a new ListLevel before ReadListLevel fills it, so
					// the levels keep their document order.
					listLevel = new ListLevel(A_1);
					A_1.Levels.chf(listLevel);
					ReadListLevel(A_0, listLevel);
				}
				if (!result)
				{
					A_0.Read();
				}
			}
			else
			{
				A_0.Read();
			}
			SkipWhitespace(A_0);
		}
	}
}
