/*
 * Reads list numbering from XML into the document model: list definitions, the references that
 * point at them with per-level overrides, and the list format of a paragraph or style.
 * ReadListDefinitions walks the container and sends each abstractNum element to ReadListStyle,
 * which adds a ListStyle to the document and records its id in LinkTargets. ReadListStyleReference
 * maps a reference id to that style name in ListStyleNameMap and passes overrides to
 * ReadListOverride, which records the created ListOverride in ResolvedStyles. ReadListFormat
 * resolves ids through both maps, so definitions must be read before the list formats that use
 * them.
 */
using System;

using System.IO;

using System.Xml;

using WelriTec;

using WelriTec.Documents;

using WelriTec.Formatting;



internal partial class CharacterFormatReader : IDisposable

{
	#region Lists
	/// <summary>
	/// Fills listFormat from the children of the current element, reading until a node with the
	/// element's own local name. A level value is parsed and capped at 8, so 12 becomes 8. A
	/// reference id is turned into a style name through ListStyleNameMap, possibly redirected
	/// through linkAliases, and applied. The ListOverride name stored in ResolvedStyles for that id
	/// becomes LFOStyleName.
	/// </summary>
	private void ReadListFormat(XmlReader xmlReader, ListFormat listFormat)
	{
		#region var
		string strReference = null;
		int level = 0;
		string listStyleNameP = null;
		string listStyleId = null;
		string style = null;
		ListStyle listStyleB = null;
		string localName;
		string name = xmlReader.LocalName;
		#endregion
		// Step past the start element so the loop does not stop on its own name at once.
		xmlReader.Read();
		while (xmlReader.LocalName != name)
		{
			if (xmlReader.NodeType == XmlNodeType.Element && (localName = xmlReader.LocalName) != null)
			{
				if (localName == BookmarkStart.b("", 17))
				{
					strReference = xmlReader.GetAttribute(BookmarkStart.b("", 17), namespaceUris[BookmarkStart.b("", 17)]);
					if (!string.IsNullOrEmpty(strReference))
					{
						level = int.Parse(strReference);
						// Only the upper bound is clamped; negative values pass through, and
						// int.Parse throws on text that is not a number.
						if (level > 8)
						{
							level = 8;
						}
						listFormat.ListLevelNumber = level;
					}
				}
				else if (localName == BookmarkStart.b("", 17))
				{
					listStyleId = xmlReader.GetAttribute(BookmarkStart.b("", 17), namespaceUris[BookmarkStart.b("", 17)]);
					if (!string.IsNullOrEmpty(listStyleId))
					{
						if (listStyleId == BookmarkStart.b("", 17))
						{
							listFormat.IsEmptyList = true;
						}
						else if (ListStyleNameMap().ContainsKey(listStyleId))
						{
							style = ListStyleNameMap()[listStyleId];
							// BaseListStyleName is read from the result directly, so the name must
							// belong to a style already in document.ListStyles.
							listStyleB = document.ListStyles.FindByName(style);
							if (linkAliases != null
								&& listStyleB.BaseListStyleName != null
								&& listStyleB.BaseListStyleName != string.Empty
								&& linkAliases.ContainsKey(listStyleB.BaseListStyleName))
							{
								// The alias replaces the style name only when the alias is itself
								// a known reference id; otherwise the first name is kept.
								listStyleNameP = linkAliases[listStyleB.BaseListStyleName];
								if (ListStyleNameMap().ContainsKey(listStyleNameP))
								{
									style = ListStyleNameMap()[listStyleNameP];
								}
							}
							if (style != null)
							{
								listFormat.ApplyStyle(style);
							}
							if (ResolvedStyles().ContainsKey(listStyleId))
							{
								listFormat.LFOStyleName = ResolvedStyles()[listStyleId];
							}
						}
					}
				}
			}
			xmlReader.Read();
		}
	}
	/// <summary>
	/// An empty element returns at once. Non-element nodes are skipped up to the first element,
	/// which must have the expected name or an XmlException is thrown. The namespace is entered
	/// before the loop and exited after it.
	/// </summary>
	private void ReadListDefinitions(XmlReader xmlReader)
	{
		#region var
		bool readerAdvanced;
		string localName;
		#endregion
		if (xmlReader == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 8));
		}
		if (xmlReader.IsEmptyElement)
		{
			return;
		}
		while (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Read();
		}
		if (xmlReader.LocalName != BookmarkStart.b("", 8))
		{
			throw new XmlException(BookmarkStart.b("", 8) + xmlReader.LocalName);
		}
		string name = xmlReader.LocalName;
		EnterNamespace(xmlReader, BookmarkStart.b("", 8));
		// Children that have already moved the reader past their element report it through this
		// flag, so the loop does not call Read again and skip the next sibling.
		readerAdvanced = false;
		xmlReader.Read();
		SkipWhitespace(xmlReader);
		while (xmlReader.LocalName != name && !xmlReader.EOF)
		{
			readerAdvanced = false;
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				localName = xmlReader.LocalName;
				if (localName == BookmarkStart.b("", 8))
				{
					// ReadPicture works on its own reader over a buffered copy of the element, and
					// the flag stops a second Read after the buffering.
					ReadPicture(BufferReader(xmlReader));
					readerAdvanced = true;
				}
				else if (localName == "abstractNum")
				{
					// The result of ReadListStyle is not used, so the loop always reads past it
					// afterwards.
					ReadListStyle(xmlReader);
				}
				else if (localName == BookmarkStart.b("", 8))
				{
					readerAdvanced = ReadListStyleReference(xmlReader);
				}
				if (!readerAdvanced)
				{
					xmlReader.Read();
				}
			}
			else
			{
				xmlReader.Read();
			}
			SkipWhitespace(xmlReader);
		}
		ExitNamespace();
	}
	/// <summary>
	/// Copies the current node into a MemoryStream and rewinds it to 0 so the returned reader
	/// starts at the copied element.
	/// </summary>
	private XmlReader BufferReader(XmlReader xmlReader)
	{
		MemoryStream memoryStreamB = ReadNodeToStream(xmlReader);
		memoryStreamB.Position = 0;
		return XmlReaderFactory.Create(memoryStreamB);
	}
	/// <summary>
	/// The id attribute of the reference element becomes referenceId for all of its children.
	/// Returns true when the loop ends on a start element with the expected name, so the caller
	/// does not read past it. An empty element returns false.
	/// </summary>
	private bool ReadListStyleReference(XmlReader xmlReader)
	{
		#region var
		bool readerAdvanced;
		string referenceId;
		string abstractId;
		string localName;
		#endregion
		if (xmlReader == null)
		{
			throw new ArgumentException(BookmarkStart.b("", 12));
		}
		if (xmlReader.LocalName != BookmarkStart.b("", 12))
		{
			throw new XmlException(BookmarkStart.b("", 12) + xmlReader.LocalName);
		}
		if (xmlReader.IsEmptyElement)
		{
			return false;
		}
		string name = xmlReader.LocalName;
		referenceId = xmlReader.GetAttribute(BookmarkStart.b("", 12), namespaceUris[BookmarkStart.b("", 12)]);
		readerAdvanced = false;
		xmlReader.Read();
		SkipWhitespace(xmlReader);
		while (xmlReader.LocalName != name && !xmlReader.EOF)
		{
			readerAdvanced = false;
			if (xmlReader.NodeType != XmlNodeType.Element)
			{
				xmlReader.Read();
				continue;
			}
			localName = xmlReader.LocalName;
			if (localName == BookmarkStart.b("", 12))
			{
				abstractId = xmlReader.GetAttribute(BookmarkStart.b("", 12), namespaceUris[BookmarkStart.b("", 12)]);
				// The mapping is added only when ReadListStyle registered the abstract id and
				// referenceId is not yet mapped, so the first mapping for a reference id wins.
				if (LinkTargets().ContainsKey(abstractId) && !ListStyleNameMap().ContainsKey(referenceId))
				{
					ListStyleNameMap().Add(referenceId, LinkTargets()[abstractId]);
				}
			}
			else if (localName == BookmarkStart.b("", 12))
			{
				readerAdvanced = ReadListOverride(xmlReader, referenceId);
			}
			if (!readerAdvanced)
			{
				xmlReader.Read();
			}
		}
		return xmlReader.LocalName == BookmarkStart.b("", 12) && xmlReader.NodeType == XmlNodeType.Element;
	}
	/// <summary>
	/// Returns false for an empty element without attributes. Reuses the ListOverride named in
	/// ResolvedStyles for listId. Otherwise it creates one numbered from listId, names it "List"
	/// plus a new GUID, and registers it in ResolvedStyles and document.ListOverrides. Returns
	/// false when the level attribute is missing. Otherwise it adds an OverrideLevelFormat under
	/// that level and returns true, because the element has been buffered.
	/// </summary>
	private bool ReadListOverride(XmlReader xmlReader, string listId)
	{
		#region var
		bool listLevelReadOnOnce;
		ListOverride listOverride;
		string overrideLevel;
		int overrideListKey;
		OverrideLevelFormat overrideLevelFormat;
		MemoryStream memoryStreamB;
		XmlReader xmlReaderB;
		#endregion
		if (xmlReader == null)
		{
			throw new ArgumentException(BookmarkStart.b("", 0));
		}
		if (xmlReader.LocalName != BookmarkStart.b("", 0))
		{
			throw new XmlException(BookmarkStart.b("", 0) + xmlReader.LocalName);
		}
		if (xmlReader.IsEmptyElement && xmlReader.AttributeCount == 0)
		{
			return false;
		}
		listLevelReadOnOnce = false;
		if (ResolvedStyles().ContainsKey(listId))
		{
			listOverride = document.ListOverrides.FindByName(ResolvedStyles()[listId]);
		}
		else
		{
			listOverride = new ListOverride(document, int.Parse(listId));
			listOverride.Name = "List" + Guid.NewGuid();
			ResolvedStyles().Add(listId, listOverride.Name);
			document.ListOverrides.Add(listOverride);
			listOverride.ApplyOverrideLevelFormat(ListStyleNameMap().Count);
		}
		overrideLevel = xmlReader.GetAttribute(BookmarkStart.b("", 0), namespaceUris[BookmarkStart.b("", 0)]);
		if (overrideLevel == null)
		{
			return listLevelReadOnOnce;
		}
		overrideListKey = int.Parse(overrideLevel);
		overrideLevelFormat = new OverrideLevelFormat(document);
		listOverride.GetOverrideLevels().Add(overrideListKey, overrideLevelFormat);
		memoryStreamB = ReadNodeToStream(xmlReader);
		// Level details are read only when the buffered element has child nodes; otherwise the new
		// OverrideLevelFormat keeps its defaults.
		if (ContainsListLevels(memoryStreamB))
		{
			memoryStreamB.Position = 0;
			xmlReaderB = XmlReaderFactory.Create(memoryStreamB);
			if (xmlReaderB.LocalName == BookmarkStart.b("", 0))
			{
				ReadLevelOverride(xmlReaderB, overrideLevelFormat);
			}
		}
		listLevelReadOnOnce = true;
		return listLevelReadOnOnce;
	}
	/// <summary>
	/// Loads the whole stream into an XmlDocument. Returns true only for exactly one top-level node
	/// with at least one child node of any type. The stream is left at its end, so callers reset
	/// Position before reading it again.
	/// </summary>
	private bool ContainsListLevels(MemoryStream stream)
	{
		int count = 0;
		stream.Position = 0;
		XmlReader xmlReaderB = XmlReaderFactory.Create(stream);
		XmlDocument doc = new XmlDocument();
		doc.Load(xmlReaderB);
		if (doc.ChildNodes.Count == 1 && doc.ChildNodes[0].ChildNodes.Count > 0)
		{
			count = doc.ChildNodes[0].ChildNodes.Count;
		}
		return count > 0;
	}
	/// <summary>
	/// A start value sets StartAt and OverrideStartAtValue. A level child sets OverrideFormatting
	/// and is read into OverrideListLevel. The loop ends on the element's end tag.
	/// </summary>
	private void ReadLevelOverride(XmlReader xmlReader, OverrideLevelFormat overrideLevelFormat)
	{
		#region var
		string stringValue;
		string localName;
		#endregion
		if (xmlReader.LocalName != BookmarkStart.b("", 15))
		{
			throw new XmlException(BookmarkStart.b("", 15) + xmlReader.LocalName);
		}
		if (xmlReader.IsEmptyElement)
		{
			return;
		}
		string name = xmlReader.LocalName;
		xmlReader.Read();
		SkipWhitespace(xmlReader);
		while (xmlReader.LocalName != name && !xmlReader.EOF)
		{
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				localName = xmlReader.LocalName;
				if (localName == BookmarkStart.b("", 15))
				{
					stringValue = xmlReader.GetAttribute(BookmarkStart.b("", 15), namespaceUris[BookmarkStart.b("", 15)]);
					if (!string.IsNullOrEmpty(stringValue))
					{
						overrideLevelFormat.StartAt = int.Parse(stringValue);
						overrideLevelFormat.OverrideStartAtValue = true;
					}
				}
				else if (localName == BookmarkStart.b("", 15))
				{
					overrideLevelFormat.OverrideFormatting = true;
					ReadListLevel(xmlReader, overrideLevelFormat.OverrideListLevel);
				}
			}
			xmlReader.Read();
			SkipWhitespace(xmlReader);
		}
	}
	/// <summary>
	/// Builds one definition: it reads the id attribute and fills a new ListStyle. It then adds the
	/// style to the document, normalizes it and assigns its name. IsSimple is set true exactly when
	/// there is one level. Finally the id is mapped to the assigned name in LinkTargets, so
	/// AssignListStyleName must run before that entry is added.
	/// </summary>
	private void ReadListStyle(XmlReader xmlReader)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 10));
		}
		while (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Read();
		}
		if (xmlReader.LocalName != BookmarkStart.b("", 10))
		{
			throw new XmlException(BookmarkStart.b("", 10) + xmlReader.LocalName);
		}
		string stringValue = xmlReader.GetAttribute(BookmarkStart.b("", 10), namespaceUris[BookmarkStart.b("", 10)]);
		ListStyle listStyle = new ListStyle(document);
		ReadListStyle(xmlReader, listStyle);


		document.ListStyles.Add(listStyle);

		NormalizeListStyle(listStyle);

		AssignListStyleName(listStyle);


		ListStyle listStyleLocalD;
		listStyleLocalD = listStyle;
		listStyleLocalD.IsSimple = listStyle.Levels != null && listStyle.Levels.Count == 1 ? true : false;

		LinkTargets().Add(stringValue, listStyle.Name);
	}
	#endregion
}
