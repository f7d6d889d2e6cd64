/*
 * Reads list definitions and list references from WordprocessingML into the document model.
 * ReadLists walks a list container and hands each child element to a handler. ReadListInstance
 * maps each instance id to a list style name in the property map. ReadListOverrideLevel creates or
 * reuses an OverrideEntry and stores its name in the value map under the same instance id.
 * ReadParagraphListFormat later resolves a paragraph's or style's list reference through these
 * maps, so a reference read before its instance is found in neither map.
 */
using System;
using System.IO;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlReader : IDisposable
{
	/// <summary>
	/// Finds the ListFormat from the owner, which may be a paragraph, paragraph style or table
	/// style, and fills it from the XML. It then adds a sprm carrying the level number; the value
	/// is left unset when the level is -1. For styles only, it then links a list level back to the
	/// style name.
	/// </summary>
	private void ReadParagraphListFormat(XmlReader reader, FormatBase format)
	{
		ParagraphFormat paragraphFormat = format as ParagraphFormat;
		// A format with no owner has no ListFormat to fill, so the element is left unread.
		if (paragraphFormat.OwnerBase == null)
		{
			return;
		}
		bool isStyle = false;
		ListFormat listFormat = null;
		if (paragraphFormat.OwnerBase is Paragraph)
		{
			listFormat = (paragraphFormat.OwnerBase as Paragraph).ListFormat;
		}
		else if (paragraphFormat.OwnerBase is ParagraphStyle)
		{
			listFormat = (paragraphFormat.OwnerBase as ParagraphStyle).ListFormat;
			isStyle = true;
		}
		else if (paragraphFormat.OwnerBase is TableStyle2)
		{
			listFormat = (paragraphFormat.OwnerBase as TableStyle2).GetListFormat();
		}
		ReadListFormatProperties(reader, listFormat);
		WordSprm sprm = new WordSprm(9738);
		if (listFormat.ListLevelNumber != -1)
		{
			sprm.SetInt(listFormat.ListLevelNumber);
		}
		if (paragraphFormat.Sprms == null)
		{
			paragraphFormat.Sprms = new PropertyCollection();
		}
		paragraphFormat.Sprms.Add(sprm);
		if (!isStyle)
		{
			return;
		}
		string styleName = null;
		if (listFormat.CurrentListLevel != null)
		{
			string styleId = (paragraphFormat.OwnerBase as ParagraphStyle).StyleId;
			// The name is set only when the style id is a key of the style-name map; otherwise
			// null is assigned.
			foreach (string key in GetStyleNames().Keys)
			{
				if (key.Equals(styleId))
				{
					styleName = styleId;
					break;
				}
			}
			listFormat.CurrentListLevel.ParaStyleName = styleName;
			return;
		}
		if (paragraphFormat.OwnerBase is ParagraphStyle && listFormat.ListLevelNumber > 0)
		{
			ListStyle listStyle = FindBaseListStyle(paragraphFormat.OwnerBase as ParagraphStyle);
			// A level number must index an existing level: level 2 needs at least three levels.
			if (listStyle != null && listStyle.Levels.Count > listFormat.ListLevelNumber)
			{
				styleName = (paragraphFormat.OwnerBase as ParagraphStyle).StyleId.Replace(ClipboardData.DecodeString("", 17), string.Empty);
				listStyle.Levels[listFormat.ListLevelNumber].ParaStyleName = styleName;
			}
		}
	}

	/// <summary>
	/// Walks up the base-style chain and returns the list style of the nearest ancestor that has
	/// one, or null once the chain ends.
	/// </summary>
	private ListStyle FindBaseListStyle(ParagraphStyle style)
	{
		ParagraphStyle baseStyle = style.BaseStyle;
		while (baseStyle != null)
		{
			if (baseStyle.ListFormat.CurrentListStyle != null)
			{
				return baseStyle.ListFormat.CurrentListStyle;
			}
			baseStyle = baseStyle.BaseStyle;
		}
		return null;
	}

	/// <summary>
	/// Consumes nodes until a node with the starting element's local name appears again, which is
	/// its end tag.
	/// </summary>
	private void ReadListFormatProperties(XmlReader reader, ListFormat listFormat)
	{
		string elementName = reader.LocalName;
		reader.Read();
		while (reader.LocalName != elementName)
		{
			string localName = reader.LocalName;
			if (localName == "ilvl")
			{
				int levelNumber = int.Parse(reader.GetAttribute(ClipboardData.DecodeString("", 16), ClipboardData.DecodeString("", 16)));
				// Levels are clamped to 8, so a level of 12 is stored as 8.
				if (levelNumber > 8)
				{
					levelNumber = 8;
				}
				listFormat.ListLevelNumber = levelNumber;
			}
			else if (localName == "ilfo")
			{
				string listId = reader.GetAttribute(ClipboardData.DecodeString("", 16), ClipboardData.DecodeString("", 16));
				if (listId == ClipboardData.DecodeString("", 16))
				{
					listFormat.IsEmptyList = true;
				}
				else if (GetPropertyMap().ContainsKey(listId))
				{
					string styleName = GetPropertyMap()[listId];
					ListStyle listStyle = document.ListStyles.FindByName(styleName);
					// When the list style names a base list style that has its own mapped id, the
					// style name mapped from that id replaces the one applied.
					if (propertyMap != null && listStyle.BaseListStyleName != null && listStyle.BaseListStyleName != string.Empty && propertyMap.ContainsKey(listStyle.BaseListStyleName))
					{
						string baseListId = propertyMap[listStyle.BaseListStyleName];
						if (GetPropertyMap().ContainsKey(baseListId))
						{
							styleName = GetPropertyMap()[baseListId];
						}
					}
					if (styleName != null)
					{
						listFormat.ApplyStyle(styleName);
					}
					// The value map holds override entry names that ReadListOverrideLevel created
					// for this instance id.
					if (GetValueMap().ContainsKey(listId))
					{
						listFormat.LFOStyleName = GetValueMap()[listId];
					}
				}
			}
			reader.Read();
		}
	}

	/// <summary>
	/// Reads the container element's children until its end element or the end of input. skipRead
	/// is set when a handler has already moved the reader past its element, so the loop does not
	/// skip the next node.
	/// </summary>
	private void ReadLists(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(ClipboardData.DecodeString("", 12));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != ClipboardData.DecodeString("", 12))
		{
			throw new XmlException(ClipboardData.DecodeString("", 12) + reader.LocalName);
		}
		bool skipRead = false;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != ClipboardData.DecodeString("", 12) && !reader.EOF)
		{
			skipRead = false;
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
			}
			else
			{
				string localName = reader.LocalName;
				if (localName == ClipboardData.DecodeString("", 12))
				{
					// ReadElementToStream advances the main reader past the element, so no further
					// Read is needed here.
					ReadListElement(CreateSubtreeReader(reader));
					skipRead = true;
				}
				else if (localName == ClipboardData.DecodeString("", 12))
				{
					ReadListStyle(reader);
				}
				else if (localName == ClipboardData.DecodeString("", 12))
				{
					skipRead = ReadListInstance(reader);
				}
				if (!skipRead)
				{
					reader.Read();
				}
			}
			SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Copies the current element into memory and returns a separate reader over it, starting at
	/// the beginning of the stream.
	/// </summary>
	private XmlReader CreateSubtreeReader(XmlReader reader)
	{
		MemoryStream memoryStream = ReadElementToStream(reader);
		memoryStream.Position = 0L;
		return XmlReaderFactory.Create(memoryStream);
	}

	/// <summary>
	/// Returns true when it stops on a start element of its own name, telling the caller not to
	/// read past it. The instance id read from the start tag keys all later map entries.
	/// </summary>
	private bool ReadListInstance(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentException(ClipboardData.DecodeString("", 6));
		}
		if (reader.LocalName != ClipboardData.DecodeString("", 6))
		{
			throw new XmlException(ClipboardData.DecodeString("", 6) + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return false;
		}
		bool skipRead = false;
		string listId = reader.GetAttribute(ClipboardData.DecodeString("", 6), ClipboardData.DecodeString("", 6));
		reader.Read();
		SkipWhitespace(reader);
		while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != ClipboardData.DecodeString("", 6))
		{
			skipRead = false;
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == "ilst")
			{
				string listStyleId = reader.GetAttribute(ClipboardData.DecodeString("", 6), ClipboardData.DecodeString("", 6));
				// Only list styles already recorded in the attribute map can be linked to this
				// instance id.
				if (GetAttributeMap().ContainsKey(listStyleId))
				{
					GetPropertyMap().Add(listId, GetAttributeMap()[listStyleId]);
				}
			}
			else if (localName == "lvlOverride")
			{
				skipRead = ReadListOverrideLevel(reader, listId);
			}
			if (!skipRead)
			{
				reader.Read();
			}
		}
		return reader.LocalName == ClipboardData.DecodeString("", 6) && reader.NodeType == XmlNodeType.Element;
	}

	/// <summary>
	/// Gets the override entry for the instance id, or creates one whose name is made unique with a
	/// new GUID and registers it. It then adds a level format under the level attribute's number.
	/// Returns true once the element has been copied out, because the reader has then moved past
	/// it.
	/// </summary>
	private bool ReadListOverrideLevel(XmlReader reader, string listId)
	{
		if (reader == null)
		{
			throw new ArgumentException(ClipboardData.DecodeString("", 12));
		}
		if (reader.LocalName != ClipboardData.DecodeString("", 12))
		{
			throw new XmlException(ClipboardData.DecodeString("", 12) + reader.LocalName);
		}
		// An empty element with no attributes carries nothing to record.
		if (reader.IsEmptyElement && reader.AttributeCount == 0)
		{
			return false;
		}
		bool result = false;
		OverrideEntry listOverride = null;
		if (GetValueMap().ContainsKey(listId))
		{
			listOverride = document.ListOverrides.FindByName(GetValueMap()[listId]);
		}
		else
		{
			listOverride = new OverrideEntry(document);
			listOverride.Name = string.Concat(ClipboardData.DecodeString("", 12), Guid.NewGuid());
			GetValueMap().Add(listId, listOverride.Name);
			document.ListOverrides.Add(listOverride);
		}
		string levelValue = reader.GetAttribute(ClipboardData.DecodeString("", 12), ClipboardData.DecodeString("", 12));
		// Without a level number nothing is consumed, so false lets the caller advance.
		if (levelValue == null)
		{
			return result;
		}
		int levelNumber = int.Parse(levelValue);
		OverrideLevelFormat levelFormat = new OverrideLevelFormat(document);
		listOverride.GetOverrideLevels().Add(levelNumber, levelFormat);
		MemoryStream memoryStream = ReadElementToStream(reader);
		if (HasChildContent(memoryStream))
		{
			// HasChildContent read the stream to its end, so it must be rewound before parsing
			// again.
			memoryStream.Position = 0L;
			XmlReader levelReader = XmlReaderFactory.Create(memoryStream);
			if (levelReader.LocalName == ClipboardData.DecodeString("", 12))
			{
				ReadLevelOverride(levelReader, levelFormat);
			}
		}
		result = true;
		return result;
	}

	/// <summary>
	/// Loads the copied element into an XmlDocument and reports true only when a single top-level
	/// node has at least one child node.
	/// </summary>
	private bool HasChildContent(MemoryStream stream)
	{
		int childCount = 0;
		stream.Position = 0L;
		XmlReader xmlReader = XmlReaderFactory.Create(stream);
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.Load(xmlReader);
		if (xmlDocument.ChildNodes.Count == 1 && xmlDocument.ChildNodes[0].ChildNodes.Count > 0)
		{
			childCount = xmlDocument.ChildNodes[0].ChildNodes.Count;
		}
		return childCount > 0;
	}
}
