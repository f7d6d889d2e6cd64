/*
 * Reads style definitions from XML into the document's style collection and resolves references
 * between styles. ReadStyle handles one style element: it creates a style from its type attribute
 * and reads its flags. ReadStyleProperties then walks the child elements, dispatching on a shared
 * name-to-id table. Style ids are turned into names through DocumentStyleIds, which is filled as
 * each name element is read. Base or link references that can't be resolved yet are stored in id
 * maps, so ApplyBaseStyles, LinkStyles and ApplyListStyles fix up what was deferred once the
 * styles are loaded.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Fields;
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Formatting;

internal partial class CharacterFormatReader : IDisposable
{
	/// <summary>
	/// Each key of baseStyleNames is a style name found in the document, and its value is a style
	/// id translated through DocumentStyleIds into the base style's name. Entries whose style or id
	/// can't be found are skipped, and a null map means nothing was deferred.
	/// </summary>
	private void ApplyBaseStyles()
	{
		if (this.baseStyleNames == null)
		{
			return;
		}
		foreach (string item in this.baseStyleNames.Keys)
		{
			Style style = this.document.Styles.FindByName(item);
			if (style != null && this.DocumentStyleIds().ContainsKey(this.baseStyleNames[item]))
			{
				style.ApplyBaseStyle(this.DocumentStyleIds()[this.baseStyleNames[item]]);
			}
		}
	}

	/// <summary>
	/// Works like ApplyBaseStyles, but sets LinkStyle to the name mapped from the stored id instead
	/// of applying a base style.
	/// </summary>
	private void LinkStyles()
	{
		if (this.linkedStyleNames == null)
		{
			return;
		}
		foreach (string item in this.linkedStyleNames.Keys)
		{
			Style style = this.document.Styles.FindByName(item);
			string link = this.linkedStyleNames[item];
			if (this.DocumentStyleIds().ContainsKey(link))
			{
				style.LinkStyle = this.DocumentStyleIds()[link];
			}
		}
	}

	/// <summary>
	/// Follows ListStyleNameMap two hops from a list style's BaseListStyleName. For example, with
	/// entries A→B and B→C, a list style based on A gets C applied. If either hop is missing,
	/// nothing changes.
	/// </summary>
	private void ApplyListStyles()
	{
		foreach (IStyle current in this.document.Styles)
		{
			if (current is ParagraphStyle)
			{
				ListStyle listStyle = (current as ParagraphStyle).ListFormat.CurrentListStyle;
				if (listStyle != null && listStyle.BaseListStyleName != null && this.ListStyleNameMap().ContainsKey(listStyle.BaseListStyleName))
				{
					string baseStyleName = this.ListStyleNameMap()[listStyle.BaseListStyleName];
					if (this.ListStyleNameMap().ContainsKey(baseStyleName))
					{
						string link = this.ListStyleNameMap()[baseStyleName];
						(current as ParagraphStyle).ListFormat.ApplyStyle(link);
					}
				}
			}
		}
	}

	private bool ReadStyle(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 17017));
		}
		// Skips non-element nodes so the name checks below look at the first element.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != "w:styleList")
		{
			throw new XmlException(BookmarkStart.b("", 17017) + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return false;
		}
		// An element without attributes is stepped over by one Read so the caller moves on.
		if (!reader.HasAttributes)
		{
			reader.Read();
			return false;
		}
		// The type is lowercased so differently cased values still match. One type value copies
		// the whole node to a stream, and that is the only path that returns true.
		string type = reader.GetAttribute(BookmarkStart.b("", 17790), this.namespaceUris[BookmarkStart.b("", 17790)]).ToLower();
		if (type == BookmarkStart.b("", 17797))
		{
			this.ReadNodeToStream(reader);
			return true;
		}
		// An unrecognized type gives a null style and returns without consuming the element.
		Style style = this.CreateStyle(type);
		if (style == null)
		{
			return false;
		}
		style.StyleId = reader.GetAttribute(BookmarkStart.b("", 17806), this.namespaceUris[BookmarkStart.b("", 17806)]);
		string value = reader.GetAttribute(BookmarkStart.b("", 17811), this.namespaceUris[BookmarkStart.b("", 17811)]);
		bool isDefault = false;
		// IsCustomStyle keeps its default unless the attribute is present and non-empty.
		if (!string.IsNullOrEmpty(value))
		{
			style.IsCustomStyle = this.HasAttributeValue(reader, this.namespaceUris[BookmarkStart.b("", 17811)], BookmarkStart.b("", 17811));
		}
		value = reader.GetAttribute(BookmarkStart.b("", 17837));
		if (!string.IsNullOrEmpty(value))
		{
			isDefault = this.HasAttributeValue(reader, this.namespaceUris[BookmarkStart.b("", 17837)], BookmarkStart.b("", 17837));
		}
		// Returns the reader from attribute position to the element, because ReadStyleProperties
		// checks the element's LocalName.
		reader.MoveToElement();
		this.ReadStyleProperties(reader, style);
		// Properties are read before the duplicate check, so a repeated StyleId still advances the
		// reader past its element, and the first definition is kept.
		IStyle existing = this.document.Styles.FindByStyleId(style.StyleId);
		if (existing != null)
		{
			return false;
		}
		this.document.Styles.Add(style);
		// The default flag only has an effect for paragraph styles.
		if (isDefault && style.StyleType == StyleType.ParagraphStyle)
		{
			this.document.Styles.DefaultParaStyle = style as ParagraphStyle;
		}
		return false;
	}

	/// <summary>
	/// Loops until the reader comes back to a node with the starting element's local name. Each
	/// child element in between is handled once, followed by one Read.
	/// </summary>
	private void ReadStyleProperties(XmlReader reader, Style style)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 46040));
		}
		if (style == null)
		{
			throw new ArgumentException(BookmarkStart.b("", 46044));
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != BookmarkStart.b("", 46048))
		{
			throw new XmlException(string.Concat(BookmarkStart.b("", 46051), reader.LocalName));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string localName = reader.LocalName;
		bool baseStyleRead = false;
		reader.Read();
		this.SkipWhitespace(reader);
		while (reader.LocalName != localName)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
			}
			else
			{
				string name = reader.LocalName;
				int id;
				if (name != null)
				{
					// Built on the first call and kept in the static LookupTables. Its 14 entries
					// map to ids 0–13, matching the switch cases.
					if (LookupTables.StylePropertyIds == null)
					{
						Dictionary<string, int> ids = new Dictionary<string, int>(14);
						ids.Add(BookmarkStart.b("", 46056), 0);
						ids.Add(BookmarkStart.b("", 46061), 1);
						ids.Add(BookmarkStart.b("", 46073), 2);
						ids.Add(BookmarkStart.b("", 46100), 3);
						ids.Add(BookmarkStart.b("", 46107), 4);
						ids.Add(BookmarkStart.b("", 46114), 5);
						ids.Add(BookmarkStart.b("", 46142), 6);
						ids.Add(BookmarkStart.b("", 46157), 7);
						ids.Add(BookmarkStart.b("", 46176), 8);
						ids.Add(BookmarkStart.b("", 46193), 9);
						ids.Add(BookmarkStart.b("", 46200), 10);
						ids.Add(BookmarkStart.b("", 46207), 11);
						ids.Add(BookmarkStart.b("", 46212), 12);
						ids.Add(BookmarkStart.b("", 46221), 13);
						LookupTables.StylePropertyIds = ids;
					}
					// Element names missing from the table fall through to the Read below and are
					// ignored.
					if (LookupTables.StylePropertyIds.TryGetValue(name, out id))
					{
						switch (id)
						{
						case 0:
						{
							CharacterFormat characterFormat = this.GetCharacterFormat(style);
							this.ReadRunProperties(reader, characterFormat);
							break;
						}
						case 1:
						{
							ParagraphFormat paragraphFormat = this.GetParagraphFormat(style);
							this.ReadParagraphFormat(reader, paragraphFormat);
							break;
						}
						// Cases 2–4 cast the style to TableStyle3 to reach its table, row and cell
						// formats.
						case 2:
							this.ReadRowShading(reader, (style as TableStyle3).GetTableFormat());
							break;
						case 3:
							this.ReadRowLayout(reader, (style as TableStyle3).GetRowFormat());
							break;
						case 4:
							this.ReadHorizontalMerge(reader, (style as TableStyle3).GetCellFormat());
							break;
						case 5:
							this.ReadStyle(reader, style);
							break;
						case 6:
							style.IsSemiHidden = this.ShouldSkipElement(reader);
							break;
						case 7:
							style.UnhideWhenUsed = this.ShouldSkipElement(reader);
							break;
						case 8:
							style.IsPrimaryStyle = this.ShouldSkipElement(reader);
							break;
						// The attribute holds a style id. When the id is already known it resolves
						// at once; otherwise it is stored under this style's name, replacing any
						// earlier entry, for later resolution.
						case 9:
						{
							string link = reader.GetAttribute(BookmarkStart.b("", 16945), this.namespaceUris[BookmarkStart.b("", 16945)]);
							if (this.DocumentStyleIds().ContainsKey(link))
							{
								style.LinkStyle = this.DocumentStyleIds()[link];
							}
							else if (this.StyleNames().ContainsKey(style.Name))
							{
								this.StyleNames()[style.Name] = link;
							}
							else
							{
								this.StyleNames().Add(style.Name, link);
							}
							break;
						}
						case 10:
						{
							string nextStyle = reader.GetAttribute(BookmarkStart.b("", 16945), this.namespaceUris[BookmarkStart.b("", 16945)]);
							style.NextStyle = nextStyle;
							break;
						}
						case 11:
						{
							string styleName = reader.GetAttribute(BookmarkStart.b("", 16945), this.namespaceUris[BookmarkStart.b("", 16945)]);
							// Names of non-custom styles are normalized through BuiltinStyles
							// using a lowercase key.
							if (!style.IsCustomStyle && style.BuiltinStyles.ContainsKey(styleName.ToLower()))
							{
								styleName = style.BuiltinStyles[styleName.ToLower()];
							}
							// Only the first registration of a StyleId is kept, so a later element
							// with the same id can't rename it.
							if (!string.IsNullOrEmpty(style.StyleId) && !this.DocumentStyleIds().ContainsKey(style.StyleId))
							{
								this.DocumentStyleIds().Add(style.StyleId, styleName);
							}
							style.Name = styleName;
							break;
						}
						case 12:
						{
							// One specific style name never takes a base style.
							if (style.Name.ToLower() != BookmarkStart.b("", 46014))
							{
								string baseStyleId = reader.GetAttribute(BookmarkStart.b("", 16945), this.namespaceUris[BookmarkStart.b("", 16945)]);
								baseStyleRead = true;
								// The base is applied now only if its name is known and that style
								// already exists. Otherwise the id pair goes into StyleIds for
								// deferred handling.
								if (this.DocumentStyleIds().ContainsKey(baseStyleId))
								{
									IStyle baseStyle = this.document.Styles.FindByName(this.DocumentStyleIds()[baseStyleId]);
									if (baseStyle != null)
									{
										style.ApplyBaseStyle(this.DocumentStyleIds()[baseStyleId]);
									}
									else
									{
										this.StyleIds().Add(style.StyleId, baseStyleId);
									}
								}
								else if (!this.StyleIds().ContainsKey(style.StyleId))
								{
									this.StyleIds().Add(style.StyleId, baseStyleId);
								}
							}
							break;
						}
						case 13:
							style.AutomaticallyUpdate = this.ShouldSkipElement(reader);
							break;
						}
					}
				}
				reader.Read();
			}
			this.SkipWhitespace(reader);
		}
		// When no base element was read but a base style is already set, a paragraph style still
		// inherits its base formatting.
		if (!baseStyleRead && style.BaseStyle != null && style is ParagraphStyle)
		{
			style.InheritBaseFormat();
		}
	}

	/// <summary>
	/// Three type strings map to CharacterStyle2, ParagraphStyle and TableStyle3. Any other value,
	/// including null, returns null.
	/// </summary>
	private Style CreateStyle(string A_0)
	{
		Style style = null;
		if (A_0 != null)
		{
			if (A_0 == BookmarkStart.b("", 46125))
			{
				style = new CharacterStyle2(this.document);
			}
			else if (A_0 == BookmarkStart.b("", 46065))
			{
				style = new ParagraphStyle(this.document, false);
			}
			else if (A_0 == BookmarkStart.b("", 46086))
			{
				style = new TableStyle3(this.document);
			}
		}
		return style;
	}

	private void ReadLatentStyles(XmlReader reader)
	{
		// Latent styles are kept as the raw node content captured by ReadNodeToStream rather than
		// being parsed.
		this.document.LatentStyles2010 = this.ReadNodeToStream(reader);
	}
}
