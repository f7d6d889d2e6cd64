/*
 * Reads a numbering XML part into the document's list model by walking its root element and
 * passing recognized child elements to dedicated readers. One reader builds ListStyle objects and
 * maps each abstractId to the style's name. Another links each numId to a style name through that
 * map, so a definition must be read before any numId that refers to it. A third creates a
 * ListOverrideItem for a numId and adds per-level OverrideLevelFormat entries. Each reader follows
 * one loop pattern: it notes its element name and steps inside, then processes children until it
 * reaches that name again or EOF; isRead skips the extra Read when a child handler has already
 * advanced the reader.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordXmlImporter : IDisposable
{
	private void ReadNumbering(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		// Skips leading non-element nodes, such as whitespace or a declaration, so the name check
		// tests the first real element.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != BookmarkStart.b("", 17))
		{
			throw new XmlException("XmlDocument format wrong in CT_Numbering" + reader.LocalName);
		}
		string elementName = reader.LocalName;
		// Paired with PopNamespace at the end, so this namespace scope brackets the whole child
		// loop.
		EnterNamespace(reader, BookmarkStart.b("", 17));
		bool isRead = false;
		reader.Read();
		SkipToElement(reader);
		// Stops on the root's closing node, which has the same local name, or at end of input.
		while (reader.LocalName != elementName && !reader.EOF)
		{
			// Reset on each pass so that one handler's result never suppresses the Read for a
			// later sibling.
			isRead = false;
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
			}
			else
			{
				string localName = reader.LocalName;
				if (localName != null)
				{
					if (localName == BookmarkStart.b("", 17))
					{
						// The child is passed on as an independent reader over a copied stream,
						// and isRead marks that the main reader is not stepped again here.
						ReadPictureElement(ReadSubtreeAsReader(reader));
						isRead = true;
					}
					else if (localName == BookmarkStart.b("", 17))
					{
						// This handler returns nothing, so the loop always follows it with its own
						// Read.
						ReadAbstractListStyle(reader);
					}
					else if (localName == BookmarkStart.b("", 17))
					{
						// True means the override reader stopped on a start element that the loop
						// must not skip.
						isRead = ReadNumberingOverride(reader);
					}
				}
				if (!isRead)
				{
					reader.Read();
				}
			}
			SkipToElement(reader);
		}
		PopNamespace();
	}

	private XmlReader ReadSubtreeAsReader(XmlReader reader)
	{
		// Writing leaves the stream at its end, so it is rewound before the new reader is created
		// over the copy.
		MemoryStream stream = CopyNodeToStream(reader);
		stream.Position = 0L;
		return XmlReaderFactory.Create(stream);
	}

	private bool ReadNumberingOverride(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentException("w:id");
		}
		if (reader.LocalName != BookmarkStart.b("", 14))
		{
			throw new XmlException(BookmarkStart.b("", 14) + reader.LocalName);
		}
		// An empty element yields false so that the caller advances past it.
		if (reader.IsEmptyElement)
		{
			return false;
		}
		string elementName = reader.LocalName;
		string numId = reader.GetAttribute(BookmarkStart.b("", 14), attributeNames[BookmarkStart.b("", 14)]);
		bool isRead = false;
		reader.Read();
		SkipToElement(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			isRead = false;
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string localName = reader.LocalName;
			if (localName != null)
			{
				if (localName == BookmarkStart.b("", 14))
				{
					string abstractId = reader.GetAttribute(BookmarkStart.b("", 14), attributeNames[BookmarkStart.b("", 14)]);
					// Maps numId only if its abstractId was already registered and numId is not
					// mapped yet. A duplicate numId keeps its first mapping, and an unknown
					// abstractId leaves numId unmapped.
					if (GetStyleNameMap().ContainsKey(abstractId) && !GetListStyleNames().ContainsKey(numId))
					{
						GetListStyleNames().Add(numId, GetStyleNameMap()[abstractId]);
					}
				}
				else if (localName == BookmarkStart.b("", 14))
				{
					isRead = ReadListOverride(reader, numId);
				}
			}
			if (!isRead)
			{
				reader.Read();
			}
		}
		// Reports true only when the loop ended on a start element with the checked name rather
		// than on an end node, so the caller must not Read past it.
		if (reader.LocalName == BookmarkStart.b("", 14) && reader.NodeType == XmlNodeType.Element)
		{
			return true;
		}
		return false;
	}

	private bool ReadListOverride(XmlReader reader, string numId)
	{
		if (reader == null)
		{
			throw new ArgumentException(BookmarkStart.b("", 3));
		}
		if (reader.LocalName != BookmarkStart.b("", 3))
		{
			throw new XmlException(BookmarkStart.b("", 3) + reader.LocalName);
		}
		// Only an empty element without attributes is skipped; an empty element carrying
		// attributes is still processed.
		if (reader.IsEmptyElement && reader.AttributeCount == 0)
		{
			return false;
		}
		bool result = false;
		ListOverrideItem listOverride = null;
		// Reuses the override already created for this numId. Otherwise it creates one with a
		// Guid-suffixed unique name and sets its list index to the current count of mapped numIds,
		// for example 3 when three are mapped. int.Parse throws for a non-numeric numId.
		if (GetStyleNameIds().ContainsKey(numId))
		{
			listOverride = document.ListOverrides.FindByName(GetStyleNameIds()[numId]);
		}
		else
		{
			listOverride = new ListOverrideItem(document, int.Parse(numId));
			listOverride.Name = BookmarkStart.b("", 3) + Guid.NewGuid();
			GetStyleNameIds().Add(numId, listOverride.Name);
			document.ListOverrides.Add(listOverride);
			listOverride.SetListIndex(GetListStyleNames().Count);
		}
		string levelText = reader.GetAttribute(BookmarkStart.b("", 3), attributeNames[BookmarkStart.b("", 3)]);
		// With no level attribute the method returns false, but an override created above stays
		// registered.
		if (levelText == null)
		{
			return result;
		}
		int level = int.Parse(levelText);
		OverrideLevelFormat overrideLevelFormat = new OverrideLevelFormat(document);
		listOverride.GetOverrideLevels().Add(level, overrideLevelFormat);
		MemoryStream stream = CopyNodeToStream(reader);
		// Level details are parsed only when the copy holds a root that has child nodes.
		if (IsSingleElementStream(stream))
		{
			stream.Position = 0L;
			XmlReader levelReader = XmlReaderFactory.Create(stream);
			if (levelReader.LocalName == BookmarkStart.b("", 3))
			{
				ReadOverrideLevel(levelReader, overrideLevelFormat);
			}
		}
		// Reported as true once the level entry exists, even if its details were not parsed.
		result = true;
		return result;
	}

	private bool IsSingleElementStream(MemoryStream stream)
	{
		int count = 0;
		stream.Position = 0L;
		XmlReader reader = XmlReaderFactory.Create(stream);
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.Load(reader);
		// "<a><b/></a>" gives true, while "<a/>" gives false. A leading XML declaration adds a
		// second document child, which also gives false. The stream is left at its end, so callers
		// rewind it.
		if (xmlDocument.ChildNodes.Count == 1 && xmlDocument.ChildNodes[0].ChildNodes.Count > 0)
		{
			count = xmlDocument.ChildNodes[0].ChildNodes.Count;
		}
		return count > 0;
	}

	private void ReadOverrideLevel(XmlReader reader, OverrideLevelFormat levelFormat)
	{
		if (reader.LocalName != BookmarkStart.b("", 11))
		{
			throw new XmlException(BookmarkStart.b("", 11) + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		bool isRead = false;
		reader.Read();
		SkipToElement(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			isRead = false;
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
			}
			else
			{
				string localName = reader.LocalName;
				if (localName != null)
				{
					if (localName == BookmarkStart.b("", 11))
					{
						string startText = reader.GetAttribute(BookmarkStart.b("", 11), attributeNames[BookmarkStart.b("", 11)]);
						// A value of "3" sets StartAt to 3 and flags the start override; an empty
						// or absent value changes nothing.
						if (!string.IsNullOrEmpty(startText))
						{
							int startAt = int.Parse(startText);
							levelFormat.StartAt = startAt;
							levelFormat.OverrideStartAtValue = true;
						}
					}
					else if (localName == BookmarkStart.b("", 11))
					{
						// The formatting flag is set before the nested level is read into
						// OverrideListLevel.
						levelFormat.OverrideFormatting = true;
						ReadListLevel(reader, levelFormat.OverrideListLevel);
					}
				}
				if (!isRead)
				{
					reader.Read();
				}
			}
			SkipToElement(reader);
		}
	}

	private void ReadAbstractListStyle(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 2));
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != BookmarkStart.b("", 2))
		{
			throw new XmlException(BookmarkStart.b("", 2) + reader.LocalName);
		}
		string abstractId = reader.GetAttribute(BookmarkStart.b("", 2), attributeNames[BookmarkStart.b("", 2)]);
		ListStyle listStyle = new ListStyle(document);
		// Properties and levels are read first, because naming and the IsSimple check depend on
		// them. Mapping comes last because it uses the assigned name. IsSimple is true only for
		// exactly one level; nine levels, for example, give false.
		ReadListStyleProperties(reader, listStyle);
		document.ListStyles.Add(listStyle);
		ApplyListStyleType(listStyle);
		NameListStyle(listStyle);
		listStyle.IsSimple = listStyle.Levels != null && listStyle.Levels.Count == 1;
		GetStyleNameMap().Add(abstractId, listStyle.Name);
	}

	private void ReadListStyleProperties(XmlReader reader, ListStyle listStyle)
	{
		if (listStyle == null)
		{
			throw new ArgumentException(BookmarkStart.b("", 8));
		}
		if (reader.LocalName != BookmarkStart.b("", 8))
		{
			throw new XmlException("XmlDocument format wrong in CT_Listlde.b_Ac " + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		bool isRead = false;
		reader.Read();
		SkipToElement(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			isRead = false;
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
			}
			else
			{
				string localName = reader.LocalName;
				if (localName != null)
				{
					if (localName == BookmarkStart.b("", 8))
					{
						// IsHybrid is set only for one specific attribute value and is otherwise
						// left unchanged.
						if (reader.GetAttribute(BookmarkStart.b("", 8), attributeNames[BookmarkStart.b("", 8)]) == BookmarkStart.b("", 8))
						{
							listStyle.IsHybrid = true;
						}
					}
					else if (localName == BookmarkStart.b("", 8))
					{
						listStyle.BaseListStyleName = reader.GetAttribute(BookmarkStart.b("", 8), attributeNames[BookmarkStart.b("", 8)]);
					}
					else if (localName == BookmarkStart.b("", 8))
					{
						listStyle.StyleLink = reader.GetAttribute(BookmarkStart.b("", 8), attributeNames[BookmarkStart.b("", 8)]);
					}
					else if (localName == BookmarkStart.b("", 8))
					{
						// Each level is added before it is read, so Levels keeps document order.
						ListLevel listLevel = new ListLevel(listStyle);
						listStyle.Levels.Add(listLevel);
						ReadListLevel(reader, listLevel);
					}
				}
				if (!isRead)
				{
					reader.Read();
				}
			}
			SkipToElement(reader);
		}
	}
}
