/*
 * Reads style definitions and document defaults from a WordprocessingML XML stream into the
 * document's style collection, then resolves the cross-references between styles. ReadStyle checks
 * the element, builds an empty style through CreateStyle, and fills it in ReadStyleProperties.
 * While reading, the code keeps shared lookup tables: StyleNameIds maps style ids to names,
 * StyleAliases holds links whose target was not known yet, and ReplacementMap holds based-on ids
 * that could not be resolved. LinkStyles and ApplyListStyles are meant to run after every style
 * has been read, because they depend on those tables being complete.
 */
using System;
using System.Xml;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class WordprocessingMLReader : System.IDisposable
{
	#region Methods
	/// <summary>
	/// Resolves each paragraph style's list style through two lookups in ListStyleNames. For
	/// example, with entries "A"→"B" and "B"→"C", a style whose base list name is "A" gets list
	/// style "C" applied. If either lookup fails, the style is left unchanged.
	/// </summary>
	private void ApplyListStyles()
	{
		foreach (WelriTec.Interface.IStyle style in document.Styles)
		{
			if (style is ParagraphStyle)
			{
				WelriTec.Documents.ListStyle liststyle = (style as ParagraphStyle).ListFormat.CurrentListStyle;
				if (liststyle != null)
				{
					if (liststyle.BaseListStyleName != null)
					{
						if (ListStyleNames().ContainsKey(liststyle.BaseListStyleName))
						{
							string baseName = ListStyleNames()[liststyle.BaseListStyleName];
							if (ListStyleNames().ContainsKey(baseName))
							{
								string listName = ListStyleNames()[baseName];
								(style as ParagraphStyle).ListFormat.ApplyStyle(listName);
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Completes the links that ReadStyleProperties could not resolve because the target id had not
	/// been registered yet. Keys in styleAliases are style names and values are target style ids,
	/// so a link is set only when StyleNameIds now holds that id.
	/// </summary>
	private void LinkStyles()
	{
		if (styleAliases != null)
		{
			foreach (string name in styleAliases.Keys)
			{
				Style editableStyle = document.Styles.FindByName(name);

				string parStyleName = styleAliases[name];

				if (StyleNameIds().ContainsKey(parStyleName))
				{
					editableStyle.LinkStyle = StyleNameIds()[parStyleName];
				}
			}
		}
	}
	/// <summary>
	/// Returns true only when the style type matches the one value that is stored as a raw captured
	/// node instead of being parsed. Every other path, including a successful add, returns false.
	/// </summary>
	private bool ReadStyle(XmlReader reader)
	{
		Style style = null;
		string value = null;
		bool isDefaultStyle = false;
		if (reader == null)
			throw new System.ArgumentNullException(BookmarkStart.b("", 17));

		// Skips declarations, whitespace and other non-element nodes until the reader is on the
		// style element itself.
		while (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			reader.Read();
		}

		if (reader.LocalName != BookmarkStart.b("", 17))
		{
			throw new System.Xml.XmlException(BookmarkStart.b("", 17) + reader.LocalName);
		}

		if (reader.IsEmptyElement)
		{
			return false;
		}

		// A style element with no attributes has no type, so it is stepped over by reading one
		// node.
		if (!reader.HasAttributes)
		{
			reader.Read();
			return false;
		}

		// The type is lowercased so that CreateStyle can compare it against its lowercase case
		// labels.
		string type = reader.GetAttribute(BookmarkStart.b("", 17), attributeNames[BookmarkStart.b("", 17)]).ToLower();
		if (type == BookmarkStart.b("", 17))
		{
			CaptureNodeToStream(reader);
			return true;
		}

		// An unknown type gives null, and the style is skipped without reading its children.
		style = CreateStyle(type);
		if (style == null)
		{
			return false;
		}

		style.StyleId = reader.GetAttribute(BookmarkStart.b("", 17), attributeNames[BookmarkStart.b("", 17)]);
		value = reader.GetAttribute(BookmarkStart.b("", 17), attributeNames[BookmarkStart.b("", 17)]);
		if (!string.IsNullOrEmpty(value))
		{
			style.IsCustomStyle = HasNamespacedAttribute(reader, attributeNames[BookmarkStart.b("", 17)], BookmarkStart.b("", 17));
		}

		value = reader.GetAttribute(BookmarkStart.b("", 17));
		if (!string.IsNullOrEmpty(value))
		{
			isDefaultStyle = HasNamespacedAttribute(reader, attributeNames[BookmarkStart.b("", 17)], BookmarkStart.b("", 17));
		}

		// Returns the reader from the attributes to the element, because ReadStyleProperties
		// expects to start on an element node.
		reader.MoveToElement();
		ReadStyleProperties(reader, style);
		// Properties are read before this check, so a duplicate style id is fully parsed and then
		// thrown away. The first style with a given id is the one that is kept.
		WelriTec.Interface.IStyle possibleStyle = document.Styles.FindByStyleId(style.StyleId);
		if (possibleStyle != null)
		{
			return false;
		}
		document.Styles.Add(style);

		// The default flag only has an effect on paragraph styles. On any other style type it is
		// ignored.
		if (isDefaultStyle && style.StyleType == StyleType.ParagraphStyle)
		{
			document.Styles.DefaultParaStyle = style as ParagraphStyle;
		}

		return false;
	}

	/// <summary>
	/// Walks the child elements of the style element until the reader returns to a node with the
	/// same local name, which is normally its end tag. Each recognised child updates the style, and
	/// unrecognised children are passed over.
	/// </summary>
	private void ReadStyleProperties(XmlReader reader, Style style)
	{
		string value;
		if (reader == null)
			throw new System.ArgumentNullException(BookmarkStart.b("", 0));
		if (style == null)
			throw new System.ArgumentException(BookmarkStart.b("", 0));

		while (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			reader.Read();
		}

		if (reader.LocalName != BookmarkStart.b("", 0))
			throw new System.Xml.XmlException(BookmarkStart.b("", 0) + reader.LocalName);

		if (reader.IsEmptyElement)
		{
			return;
		}

		string endLocalName = reader.LocalName;
		bool hasBaseStyle = false;
		reader.Read();
		SkipWhitespaceNodes(reader);

		while (reader.LocalName != endLocalName)
		{
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Read();
				SkipWhitespaceNodes(reader);
				continue;
			}

			switch (reader.LocalName)
			{
				case "normal":
					{
						CharacterFormat characterFormat = GetCharacterFormat(style);
						ReadCharacterFormat(reader, characterFormat);
						break;
					}
				case "heading1":
					{
						ParagraphFormat paragraphFormat = GetParagraphFormat(style);
						ReadParagraphProperties(reader, paragraphFormat);
						break;
					}
				case "heading2":
					// These three branches cast to TableStyle2, so they expect a style that
					// CreateStyle built as TableStyle2.
					ReadCellShading(reader, (style as TableStyle2).GetRowFormat());
					break;
				case "heading3":
					ReadLayoutType(reader, (style as TableStyle2).GetTableFormat());
					break;
				case "heading4":
					ReadHorizontalMerge(reader, (style as TableStyle2).GetCellFormat());
					break;
				case "heading5":
					ReadStyle(reader, style);
					break;
				case "heading6":
					style.IsSemiHidden = ParseBoolValue(reader);
					break;
				case "heading7":
					style.UnhideWhenUsed = ParseBoolValue(reader);
					break;
				case "heading8":
					style.IsPrimaryStyle = ParseBoolValue(reader);
					break;
				// When the link target id has already been seen, the link is set straight away.
				// Otherwise it is deferred to LinkStyles, keyed by the style's Name at this point
				// in the read.
				case "heading9":
					{
						string link = reader.GetAttribute(BookmarkStart.b("", 0), attributeNames[BookmarkStart.b("", 0)]);
						if (StyleNameIds().ContainsKey(link))
						{
							style.LinkStyle = StyleNameIds()[link];
						}
						else
						{
							StyleAliases()[style.Name] = link;
						}
						break;
					}
				case "title":
					{
						value = reader.GetAttribute(BookmarkStart.b("", 0), attributeNames[BookmarkStart.b("", 0)]);
						style.NextStyle = value;
						break;
					}
				// For styles that are not custom, a built-in name is replaced by the mapped entry
				// from BuiltinStyles using a lowercase lookup. The id-to-name pair is registered
				// only once per id, so the first name read for an id is the one kept.
				case "subtitle":
					{
						string realname = reader.GetAttribute(BookmarkStart.b("", 0), attributeNames[BookmarkStart.b("", 0)]);
						if (!style.IsCustomStyle && style.BuiltinStyles.ContainsKey(realname.ToLower()))
						{
							realname = style.BuiltinStyles[realname.ToLower()];
						}
						if (!string.IsNullOrEmpty(style.StyleId) && !StyleNameIds().ContainsKey(style.StyleId))
						{
							StyleNameIds().Add(style.StyleId, realname);
						}
						style.Name = realname;
						break;
					}
				// The base style is applied by name only when its id is known and a style with
				// that name already exists. Otherwise the based-on id is recorded in
				// ReplacementMap so it can be resolved later.
				case "subtleemphasis":
					{
						if (style.Name.ToLower() != BookmarkStart.b("", 0))
						{
							string basedon = reader.GetAttribute(BookmarkStart.b("", 0), attributeNames[BookmarkStart.b("", 0)]);
							hasBaseStyle = true;
							if (StyleNameIds().ContainsKey(basedon))
							{
								WelriTec.Interface.IStyle baseStyle = document.Styles.FindByName(StyleNameIds()[basedon]);
								if (baseStyle != null)
								{
									style.ApplyBaseStyle(StyleNameIds()[basedon]);
								}
								else
								{
									ReplacementMap().Add(style.StyleId, basedon);
								}
							}
							else if (!ReplacementMap().ContainsKey(style.StyleId))
							{
								ReplacementMap().Add(style.StyleId, basedon);
							}
						}
						break;
					}
				case "subtlereference":
					style.AutomaticallyUpdate = ParseBoolValue(reader);
					break;
			}

			reader.Read();
			SkipWhitespaceNodes(reader);
		}

		// A paragraph style that carries a BaseStyle but had no based-on child in the XML has that
		// base cleared, so it does not inherit a base that was not read from the file.
		if (!hasBaseStyle && style.BaseStyle != null && style is ParagraphStyle)
		{
			style.ResetBaseStyle();
		}
	}

	private Style CreateStyle(String type)
	{
		Style style = null;

		switch (type)
		{
			case "paragraph":
				style = new ParagraphStyle(document, false);
				break;
			case "character":
				style = new TableStyle2(document);
				break;
			case "numbering":
				style = new NumberingStyle(document);
				break;
			default:
				style = null;
				break;
		}
		return style;
	}

	/// <summary>
	/// Keeps the latent-styles element as raw captured content on the document instead of parsing
	/// it.
	/// </summary>
	private void ReadLatentStyles(XmlReader reader)
	{
		document.LatentStyles2010 = CaptureNodeToStream(reader);
	}

	/// <summary>
	/// Reads the document-defaults element. It fills the document-wide character format and
	/// paragraph format, then copies the default fonts into the document's default font table.
	/// </summary>
	private void ReadDocumentDefaults(XmlReader reader)
	{
		if (reader.LocalName != BookmarkStart.b("", 7))
			throw new System.Xml.XmlException(BookmarkStart.b("", 7));

		//If this is an empty doc defaults section
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		SkipWhitespaceNodes(reader);

		while (reader.LocalName != BookmarkStart.b("", 7))
		{
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Read();
				SkipWhitespaceNodes(reader);
				continue;
			}

			string localName = reader.LocalName;
			if (localName == BookmarkStart.b("", 7))
			{
				if (!reader.IsEmptyElement)
				{
					reader.Read();
					SkipWhitespaceNodes(reader);
					// A fresh character format replaces any existing default, and its font names
					// are then copied into the default font table by ReadDefaultFonts.
					document.DefCharFormat = new CharacterFormat(document);
					ReadCharacterFormat(reader, document.DefCharFormat);
					ReadDefaultFonts(document, document.DefCharFormat);
					reader.Read();
				}
			}
			else if (localName == BookmarkStart.b("", 7))
			{
				// The paragraph default is replaced even when its element is empty. As a result,
				// an empty element leaves a blank ParagraphFormat rather than the previous value.
				document.DefParaFormat = new ParagraphFormat(document);
				if (!reader.IsEmptyElement)
				{
					reader.Read();
					SkipWhitespaceNodes(reader);
					if (reader.LocalName == BookmarkStart.b("", 7) && reader.IsStartElement())
					{
						ReadParagraphProperties(reader, document.DefParaFormat);
						reader.Read();
					}
				}
			}

			reader.Read();
			SkipWhitespaceNodes(reader);
		}
	}
	/// <summary>
	/// Copies the four font slots (ASCII, far-east, bidi and non-far-east) from the given format
	/// into the default font table of the document that is passed in.
	/// </summary>
	private void ReadDefaultFonts(Document sections, CharacterFormat chFormat)
	{
		sections.DefaultFontNameTable.SetAsciiFont(chFormat.FontNameAscii);
		sections.DefaultFontNameTable.SetFarEastFont(chFormat.FontNameFarEast);
		sections.DefaultFontNameTable.SetBidiFont(chFormat.FontNameBidi);
		sections.DefaultFontNameTable.SetNonFarEastFont(chFormat.FontNameNonFarEast);
	}
	#endregion
}
