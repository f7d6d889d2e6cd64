/*
 * Reads document metadata from XML into the document's built-in properties, and reads list
 * formatting for paragraphs and paragraph styles. Both property readers follow one pattern: move
 * to the first element, check its name, enter a namespace scope, walk the child elements until the
 * root's name comes round again, send each known child to a property setter and skip the rest,
 * then pop the scope. The list reader picks a ListFormat from the owner of a ParagraphFormat,
 * fills it through ReadListFormat, and for styles links list levels back to the style id.
 * EnterNamespace and PopNamespace must stay paired.
 */
using System;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordXmlImporter : IDisposable
{
	/// <summary>
	/// Throws ArgumentNullException for a null reader, and XmlException, with the found name
	/// appended, when the first element is not the expected root.
	/// </summary>
	private void ReadCoreProperties(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 1));
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != BookmarkStart.b("", 1))
		{
			throw new XmlException(BookmarkStart.b("", 1) + reader.LocalName);
		}
		// An empty root returns before EnterNamespace, so no PopNamespace is owed.
		if (reader.IsEmptyElement)
		{
			return;
		}
		// The loop ends on the first node carrying this name, which is normally the root's end
		// tag.
		string rootName = reader.LocalName;
		EnterNamespace(reader, BookmarkStart.b("", 1));
		BuiltinDocumentProperties builtinDocumentProperties = document.BuiltinDocumentProperties;
		reader.Read();
		SkipToElement(reader);
		while (reader.LocalName != rootName && !reader.EOF)
		{
			// Whitespace, comments and end tags are skipped so that only elements reach the
			// dispatch.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			// Every branch must move the reader past the current element, or the loop would see
			// the same node again.
			string key = reader.LocalName;
			if (key == BookmarkStart.b("", 1))
			{
				builtinDocumentProperties.Category = ReadTextContent(reader);
			}
			else if (key == BookmarkStart.b("", 1))
			{
				// DateTime.Parse uses the current culture and throws FormatException on text it
				// cannot read.
				builtinDocumentProperties.CreateDate = DateTime.Parse(ReadTextContent(reader));
			}
			else if (key == BookmarkStart.b("", 1))
			{
				builtinDocumentProperties.Author = ReadTextContent(reader);
			}
			else if (key == BookmarkStart.b("", 1))
			{
				builtinDocumentProperties.Comments = ReadTextContent(reader);
			}
			else if (key == BookmarkStart.b("", 1))
			{
				builtinDocumentProperties.Keywords = ReadTextContent(reader);
			}
			else if (key == BookmarkStart.b("", 1))
			{
				builtinDocumentProperties.LastAuthor = ReadTextContent(reader);
			}
			else if (key == BookmarkStart.b("", 1))
			{
				builtinDocumentProperties.LastPrinted = DateTime.Parse(ReadTextContent(reader));
			}
			else if (key == BookmarkStart.b("", 1))
			{
				builtinDocumentProperties.LastSaveDate = DateTime.Parse(ReadTextContent(reader));
			}
			else if (key == BookmarkStart.b("", 1))
			{
				builtinDocumentProperties.Subject = ReadTextContent(reader);
			}
			else if (key == BookmarkStart.b("", 1))
			{
				builtinDocumentProperties.Title = ReadTextContent(reader);
			}
			else if (key == BookmarkStart.b("", 1))
			{
				builtinDocumentProperties.RevisionNumber = ReadTextContent(reader);
			}
			else
			{
				// Skip drops an unknown element together with its whole subtree.
				reader.Skip();
			}
		}
		PopNamespace();
	}

	/// <summary>
	/// Unlike the core reader, this one has no SkipToElement call after its first Read. Integer
	/// values are parsed with the invariant culture, and text that is not an Int32 throws.
	/// </summary>
	private void ReadExtendedProperties(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 6));
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != BookmarkStart.b("", 6))
		{
			throw new XmlException(BookmarkStart.b("", 6) + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string rootName = reader.LocalName;
		EnterNamespace(reader, BookmarkStart.b("", 6));
		BuiltinDocumentProperties builtinDocumentProperties = document.BuiltinDocumentProperties;
		reader.Read();
		while (reader.LocalName != rootName && !reader.EOF)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string text = null;
			string key = reader.LocalName;
			if (key == BookmarkStart.b("", 6))
			{
				builtinDocumentProperties.Template = ReadTextContent(reader);
			}
			else if (key == BookmarkStart.b("", 6))
			{
				// A substring is removed before the text is parsed as an XML float and rounded to
				// whole minutes. For example, "12.6" gives 13 minutes, and under Math.Round's
				// default to-even rule "12.5" gives 12.
				text = ReadTextContent(reader).Replace(BookmarkStart.b("", 6), string.Empty);
				builtinDocumentProperties.TotalEditingTime = TimeSpan.FromMinutes(Math.Round((double)XmlConvert.ToSingle(text)));
			}
			else if (key == BookmarkStart.b("", 6))
			{
				text = ReadTextContent(reader);
				// Page, word and character counts go through bcn with an IntPropertyKind, line and
				// paragraph counts go through btg with a BuiltinPropertyId, and the rest are plain
				// property sets.
				builtinDocumentProperties.bcn(IntPropertyKind.PageCount, int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture));
			}
			else if (key == BookmarkStart.b("", 6))
			{
				text = ReadTextContent(reader);
				builtinDocumentProperties.bcn(IntPropertyKind.WordCount, int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture));
			}
			else if (key == BookmarkStart.b("", 6))
			{
				text = ReadTextContent(reader);
				builtinDocumentProperties.bcn(IntPropertyKind.CharCount, int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture));
			}
			else if (key == BookmarkStart.b("", 6))
			{
				text = ReadTextContent(reader);
				builtinDocumentProperties.CharCountWithSpace = int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
			}
			else if (key == BookmarkStart.b("", 6))
			{
				builtinDocumentProperties.ApplicationName = ReadTextContent(reader);
			}
			else if (key == BookmarkStart.b("", 6))
			{
				text = ReadTextContent(reader);
				builtinDocumentProperties.DocSecurity = int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
			}
			else if (key == BookmarkStart.b("", 6))
			{
				text = ReadTextContent(reader);
				builtinDocumentProperties.btg(BuiltinPropertyId.LineCount, int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture));
			}
			else if (key == BookmarkStart.b("", 6))
			{
				text = ReadTextContent(reader);
				builtinDocumentProperties.btg(BuiltinPropertyId.ParagraphCount, int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture));
			}
			else if (key == BookmarkStart.b("", 6))
			{
				builtinDocumentProperties.Company = ReadTextContent(reader);
			}
			else if (key == BookmarkStart.b("", 6))
			{
				builtinDocumentProperties.Manager = ReadTextContent(reader);
			}
			else
			{
				reader.Skip();
			}
		}
		PopNamespace();
	}

	/// <summary>
	/// The format must be a ParagraphFormat, because the 'as' cast gives null otherwise and
	/// OwnerBase would then throw. When the owner is null, the method returns without advancing the
	/// reader.
	/// </summary>
	private void ReadParagraphListFormat(XmlReader reader, FormatBase format)
	{
		ParagraphFormat paragraphFormat = format as ParagraphFormat;
		if (paragraphFormat.OwnerBase == null)
		{
			return;
		}
		// Set only for a style owner; only styles get the style-id linking after the list is read.
		bool flag = false;
		ListFormat listFormat = null;
		if (paragraphFormat.OwnerBase is Paragraph)
		{
			// For a changed format, the values are written into the list format's FormatRevision
			// instead of the live list format.
			if ((paragraphFormat.OwnerBase as Paragraph).Format.IsChangedFormat)
			{
				listFormat = (paragraphFormat.OwnerBase as Paragraph).ListFormat.FormatRevision.abui() as ListFormat;
			}
			else
			{
				listFormat = (paragraphFormat.OwnerBase as Paragraph).ListFormat;
			}
		}
		else if (paragraphFormat.OwnerBase is ParagraphStyle)
		{
			if ((paragraphFormat.OwnerBase as ParagraphStyle).ParagraphFormat.IsChangedFormat)
			{
				listFormat = (paragraphFormat.OwnerBase as ParagraphStyle).ListFormat.FormatRevision.abui() as ListFormat;
			}
			else
			{
				listFormat = (paragraphFormat.OwnerBase as ParagraphStyle).ListFormat;
			}
			flag = true;
		}
		else if (paragraphFormat.OwnerBase is TableStyle2)
		{
			listFormat = (paragraphFormat.OwnerBase as TableStyle2).GetListFormat();
		}
		ReadListFormat(reader, listFormat);
		if (!flag)
		{
			return;
		}
		string text = null;
		// The style id is kept only if it is a key of the style-id map; otherwise the level's
		// ParaStyleName is set to null. The assignment happens only when the list format has an
		// owner paragraph.
		if (listFormat.CurrentListLevel != null)
		{
			string styleId = (paragraphFormat.OwnerBase as ParagraphStyle).StyleId;
			foreach (string key in GetStyleIdMap().Keys)
			{
				if (key.Equals(styleId))
				{
					text = styleId;
					break;
				}
			}
			if (listFormat.OwnerParagraph != null)
			{
				listFormat.CurrentListLevel.ParaStyleName = text;
			}
		}
		else if (paragraphFormat.OwnerBase is ParagraphStyle && listFormat.ListLevelNumber > 0)
		{
			ListStyle listStyle = FindInheritedListStyle(paragraphFormat.OwnerBase as ParagraphStyle);
			// The inherited style must have more levels than the level number. For example, level
			// 2 needs at least 3 levels.
			if (listStyle != null && listStyle.Levels.Count > listFormat.ListLevelNumber)
			{
				text = (paragraphFormat.OwnerBase as ParagraphStyle).StyleId.Replace(BookmarkStart.b("", 1), string.Empty);
				listStyle.Levels[listFormat.ListLevelNumber].ParaStyleName = text;
			}
		}
	}

	/// <summary>
	/// Walks the BaseStyle chain, starting at the parent and not the style itself, and returns the
	/// nearest ancestor's list style, or null if no ancestor has one.
	/// </summary>
	private ListStyle FindInheritedListStyle(ParagraphStyle style)
	{
		ParagraphStyle paragraphStyle = style.BaseStyle;
		while (paragraphStyle != null)
		{
			if (paragraphStyle.ListFormat.CurrentListStyle != null)
			{
				return paragraphStyle.ListFormat.CurrentListStyle;
			}
			paragraphStyle = paragraphStyle.BaseStyle;
		}
		return null;
	}

	/// <summary>
	/// Read advances one node at a time, so attributes are taken from elements at any depth. The
	/// loop ends at the first node whose local name equals the starting element's.
	/// </summary>
	private void ReadListFormat(XmlReader reader, ListFormat listFormat)
	{
		string text = null;
		int num = 0;
		string text2 = null;
		string text3 = null;
		ListStyle listStyle = null;
		string elementName = reader.LocalName;
		reader.Read();
		while (reader.LocalName != elementName)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == BookmarkStart.b("", 11))
				{
					text = reader.GetAttribute(BookmarkStart.b("", 11), attributeNames[BookmarkStart.b("", 11)]);
					if (!string.IsNullOrEmpty(text))
					{
						// int.Parse uses the current culture. Values above 8 are clamped, so "12"
						// becomes level 8.
						num = int.Parse(text);
						if (num > 8)
						{
							num = 8;
						}
						listFormat.ListLevelNumber = num;
					}
				}
				else if (localName == BookmarkStart.b("", 11))
				{
					text2 = reader.GetAttribute(BookmarkStart.b("", 11), attributeNames[BookmarkStart.b("", 11)]);
					if (!string.IsNullOrEmpty(text2))
					{
						// One reserved value marks the list as empty instead of looking up a
						// style.
						if (text2 == BookmarkStart.b("", 11))
						{
							listFormat.IsEmptyList = true;
						}
						else if (GetListStyleNames().ContainsKey(text2))
						{
							text3 = GetListStyleNames()[text2];
							listStyle = document.ListStyles.FindByName(text3);
							// If FontMap maps the style's base list style name to a key that is in
							// the list-style names, the name mapped from that key replaces the one
							// applied.
							if (FontMap != null && listStyle.BaseListStyleName != null && listStyle.BaseListStyleName != string.Empty && FontMap.ContainsKey(listStyle.BaseListStyleName))
							{
								string baseName = FontMap[listStyle.BaseListStyleName];
								if (GetListStyleNames().ContainsKey(baseName))
								{
									text3 = GetListStyleNames()[baseName];
								}
							}
							if (text3 != null)
							{
								listFormat.ApplyStyle(text3);
							}
							// The LFO style name is set only when the same id is also a key in the
							// style-name-id map.
							if (GetStyleNameIds().ContainsKey(text2))
							{
								listFormat.LFOStyleName = GetStyleNameIds()[text2];
							}
						}
					}
				}
			}
			reader.Read();
		}
	}
}
