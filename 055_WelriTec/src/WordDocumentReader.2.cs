/*
 * Reads style definitions and document-wide defaults from an XmlReader into the document's style
 * collection, and later resolves references between styles. ReadStyle builds a style from its type
 * attribute, fills it through ReadStyleProperties, and adds it unless a style with the same id
 * exists. While reading, each style id is mapped to its name in StyleNameIds; base and link
 * references that cannot be resolved yet are stored through Attributes() and Values(). The Apply
 * methods look up the pending entries in attributeMap, linkedStyleNames and ListStyleNames against
 * StyleNameIds, so they give full results only once all styles have been read.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class WordDocumentReader : IDisposable
{
	/// <summary>
	/// For each style name key in attributeMap, finds that style and applies as its base the name
	/// StyleNameIds gives for the stored id; an entry is skipped when the style is not found or the
	/// id is unknown, and nothing happens when attributeMap is null.
	/// </summary>
	private void ApplyBaseStyles()
	{
		if (this.attributeMap != null)
		{
			using (Dictionary<string, string>.KeyCollection.Enumerator enumerator = this.attributeMap.Keys.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string text = enumerator.Current;
					Style style = this.document.Styles.FindByName(text);
					if (style != null && this.StyleNameIds().ContainsKey(this.attributeMap[text]))
					{
						style.ApplyBaseStyle(this.StyleNameIds()[this.attributeMap[text]]);
					}
				}
			}
		}
	}

	/// <summary>
	/// Follows ListStyleNames twice from each paragraph style's base list style name: if the base
	/// name maps to B and B maps to C, list style C is applied; if either lookup misses, the list
	/// format is left unchanged.
	/// </summary>
	private void ApplyListStyles()
	{
		foreach (IStyle style in this.document.Styles)
		{
			if (style is ParagraphStyle)
			{
				ListStyle currentListStyle = (style as ParagraphStyle).ListFormat.CurrentListStyle;
				if (currentListStyle != null && currentListStyle.BaseListStyleName != null)
				{
					if (this.ListStyleNames().ContainsKey(currentListStyle.BaseListStyleName))
					{
						string name = this.ListStyleNames()[currentListStyle.BaseListStyleName];
						if (this.ListStyleNames().ContainsKey(name))
						{
							string name2 = this.ListStyleNames()[name];
							(style as ParagraphStyle).ListFormat.ApplyStyle(name2);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets LinkStyle on each style named in linkedStyleNames to the name StyleNameIds gives for
	/// the stored id; entries with unknown ids are left alone.
	/// </summary>
	private void ApplyLinkedStyles()
	{
		if (this.linkedStyleNames != null)
		{
			using (Dictionary<string, string>.KeyCollection.Enumerator enumerator = this.linkedStyleNames.Keys.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string text = enumerator.Current;
					Style style = this.document.Styles.FindByName(text);
					string name = this.linkedStyleNames[text];
					if (this.StyleNameIds().ContainsKey(name))
					{
						style.LinkStyle = this.StyleNameIds()[name];
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns true only for the one type that is copied raw through CopyNodeToStream instead of
	/// being built as a style; every other path returns false.
	/// </summary>
	private bool ReadStyle(XmlReader reader)
	{
		int key = 17;
		if (reader == null)
		{
			throw new ArgumentNullException(ColumnCollection.DecryptString("", key));
		}
		// Skips whitespace and other non-element nodes so the name check sees the first element.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != ColumnCollection.DecryptString("", key))
		{
			throw new XmlException(ColumnCollection.DecryptString("", key) + reader.LocalName);
		}
		// An empty element yields no style and leaves the reader where it is.
		if (reader.IsEmptyElement)
		{
			return false;
		}
		if (!reader.HasAttributes)
		{
			reader.Read();
			return false;
		}
		// The second GetAttribute argument is the namespace URI taken from attributeDefaults;
		// lowercasing makes the type comparisons below case-insensitive.
		string type = reader.GetAttribute(ColumnCollection.DecryptString("", key), this.attributeDefaults[ColumnCollection.DecryptString("", key)]).ToLower();
		if (type == ColumnCollection.DecryptString("", key))
		{
			this.CopyNodeToStream(reader);
			return true;
		}
		Style style = this.CreateStyle(type);
		style.StyleId = reader.GetAttribute(ColumnCollection.DecryptString("", key), this.attributeDefaults[ColumnCollection.DecryptString("", key)]);
		// IsCustomStyle is set before the properties are read, because the name handling in
		// ReadStyleProperties depends on it.
		string customStyle = reader.GetAttribute(ColumnCollection.DecryptString("", key), this.attributeDefaults[ColumnCollection.DecryptString("", key)]);
		if (customStyle != null)
		{
			style.IsCustomStyle = XmlConvert.ToBoolean(customStyle);
		}
		// Returns the reader to the element node, which ReadStyleProperties needs for its own name
		// check.
		reader.MoveToElement();
		this.ReadStyleProperties(reader, style);
		// With duplicate ids the style read first is kept; the later one is dropped, but anything
		// it already recorded in StyleNameIds or the deferred maps stays.
		if (this.document.Styles.FindByStyleId(style.StyleId) == null)
		{
			this.document.Styles.Add(style);
		}
		return false;
	}

	/// <summary>
	/// Walks the nodes after the start element until it reaches a node with the same local name,
	/// dispatching each recognised child element by its index; the Read at the end of each pass
	/// moves past the node a handler finished on.
	/// </summary>
	private void ReadStyleProperties(XmlReader reader, Style style)
	{
		int key = 11;
		if (reader == null)
		{
			throw new ArgumentNullException(ColumnCollection.DecryptString("", key));
		}
		if (style == null)
		{
			throw new ArgumentException(ColumnCollection.DecryptString("", key));
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != ColumnCollection.DecryptString("", key))
		{
			throw new XmlException(ColumnCollection.DecryptString("", key) + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		bool hasBaseStyle = false;
		reader.Read();
		this.SkipToElement(reader);
		while (reader.LocalName != elementName)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				this.SkipToElement(reader);
				continue;
			}
			string localName = reader.LocalName;
			// The name-to-index table is built on first use and kept in a static field, so every
			// reader instance shares it.
			if (LookupTables.attributeIndexes == null)
			{
				LookupTables.attributeIndexes = new Dictionary<string, int>(14)
				{
					{
						ColumnCollection.DecryptString("", key),
						0
					},
					{
						ColumnCollection.DecryptString("", key),
						1
					},
					{
						ColumnCollection.DecryptString("", key),
						2
					},
					{
						ColumnCollection.DecryptString("", key),
						3
					},
					{
						ColumnCollection.DecryptString("", key),
						4
					},
					{
						ColumnCollection.DecryptString("", key),
						5
					},
					{
						ColumnCollection.DecryptString("", key),
						6
					},
					{
						ColumnCollection.DecryptString("", key),
						7
					},
					{
						ColumnCollection.DecryptString("", key),
						8
					},
					{
						ColumnCollection.DecryptString("", key),
						9
					},
					{
						ColumnCollection.DecryptString("", key),
						10
					},
					{
						ColumnCollection.DecryptString("", key),
						11
					},
					{
						ColumnCollection.DecryptString("", key),
						12
					},
					{
						ColumnCollection.DecryptString("", key),
						13
					}
				};
			}
			int index;
			// For an unrecognised name the trailing Read steps into that element's children, which
			// the same loop then visits.
			if (localName != null && LookupTables.attributeIndexes.TryGetValue(localName, out index))
			{
				switch (index)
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
					this.ReadParagraph(reader, paragraphFormat);
					break;
				}
				case 2:
					this.ReadTableProperties(reader, (style as CharacterStyle2).GetTableFormat());
					break;
				case 3:
					this.ReadCellProperties(reader, (style as CharacterStyle2).GetCellFormat());
					break;
				case 4:
					this.ReadToggleProperties(reader, (style as CharacterStyle2).GetRowFormat());
					break;
				case 5:
					this.ReadStyle(reader, style);
					break;
				case 6:
					style.IsSemiHidden = this.ReadFlagElement(reader);
					break;
				case 7:
					style.UnhideWhenUsed = this.ReadFlagElement(reader);
					break;
				case 8:
					style.IsPrimaryStyle = this.ReadFlagElement(reader);
					break;
				case 9:
				{
					// A link whose target id is already known is set at once; otherwise the target
					// is kept in Values() under the style name, replacing any earlier entry, to be
					// resolved later.
					string linkName = reader.GetAttribute(ColumnCollection.DecryptString("", key), this.attributeDefaults[ColumnCollection.DecryptString("", key)]);
					if (this.StyleNameIds().ContainsKey(linkName))
					{
						style.LinkStyle = this.StyleNameIds()[linkName];
					}
					else if (this.Values().ContainsKey(style.Name))
					{
						this.Values()[style.Name] = linkName;
					}
					else
					{
						this.Values().Add(style.Name, linkName);
					}
					break;
				}
				case 10:
				{
					string nextStyle = reader.GetAttribute(ColumnCollection.DecryptString("", key), this.attributeDefaults[ColumnCollection.DecryptString("", key)]);
					style.NextStyle = nextStyle;
					break;
				}
				case 11:
				{
					string name = reader.GetAttribute(ColumnCollection.DecryptString("", key), this.attributeDefaults[ColumnCollection.DecryptString("", key)]);
					// For built-in styles the lowercased name is replaced by its entry in
					// BuiltinStyles.
					if (!style.IsCustomStyle && style.BuiltinStyles.ContainsKey(name.ToLower()))
					{
						name = style.BuiltinStyles[name.ToLower()];
					}
					// Only the first name seen for an id is kept, so a later duplicate id does not
					// overwrite it.
					if (!string.IsNullOrEmpty(style.StyleId) && !this.StyleNameIds().ContainsKey(style.StyleId))
					{
						this.StyleNameIds().Add(style.StyleId, name);
					}
					style.Name = name;
					break;
				}
				case 12:
					// Reads style.Name, so this case relies on the name child having come earlier
					// in the element.
					if (style.Name.ToLower() != ColumnCollection.DecryptString("", key))
					{
						string baseName = reader.GetAttribute(ColumnCollection.DecryptString("", key), this.attributeDefaults[ColumnCollection.DecryptString("", key)]);
						// Set even when the base is deferred, which suppresses the
						// UpdateBaseFormatting call after the loop.
						hasBaseStyle = true;
						if (this.StyleNameIds().ContainsKey(baseName))
						{
							// The base is applied now only if a style with the mapped name already
							// exists; otherwise the reference is deferred in Attributes() keyed by
							// style id.
							IStyle baseStyle = this.document.Styles.FindByName(this.StyleNameIds()[baseName]);
							if (baseStyle != null)
							{
								style.ApplyBaseStyle(this.StyleNameIds()[baseName]);
							}
							else
							{
								this.Attributes().Add(style.StyleId, baseName);
							}
						}
						else if (!this.Attributes().ContainsKey(style.StyleId))
						{
							this.Attributes().Add(style.StyleId, baseName);
						}
					}
					break;
				case 13:
					style.AutomaticallyUpdate = this.ReadFlagElement(reader);
					break;
				}
			}
			reader.Read();
			this.SkipToElement(reader);
		}
		// Refreshes formatting only for paragraph styles that already have a base style but had no
		// base element in this definition.
		if (!hasBaseStyle && style.BaseStyle != null && style is ParagraphStyle)
		{
			style.UpdateBaseFormatting();
		}
	}

	/// <summary>
	/// Maps three type strings to three style classes; a null or unmatched type returns null.
	/// </summary>
	private Style CreateStyle(string type)
	{
		Style result = null;
		int key = 2;
		if (type != null)
		{
			if (type == ColumnCollection.DecryptString("", key))
			{
				result = new CharacterStyleModel(this.document);
			}
			else if (type == ColumnCollection.DecryptString("", key))
			{
				result = new ParagraphStyle(this.document, false);
			}
			else if (type == ColumnCollection.DecryptString("", key))
			{
				result = new CharacterStyle2(this.document);
			}
		}
		return result;
	}

	private void ReadLatentStyles(XmlReader reader)
	{
		// Latent styles are not parsed; the copied node is kept on the document as is.
		this.document.LatentStyles2010 = this.CopyNodeToStream(reader);
	}

	/// <summary>
	/// Expects the reader on the defaults element and throws XmlException otherwise; reads children
	/// until a node with the same name is reached.
	/// </summary>
	private void ReadDocDefaults(XmlReader reader)
	{
		int key = 16;
		if (reader.LocalName != ColumnCollection.DecryptString("", key))
		{
			throw new XmlException(ColumnCollection.DecryptString("", key));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		this.SkipToElement(reader);
		while (reader.LocalName != ColumnCollection.DecryptString("", key))
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				this.SkipToElement(reader);
				continue;
			}
			string localName = reader.LocalName;
			if (localName == ColumnCollection.DecryptString("", key))
			{
				if (!reader.IsEmptyElement)
				{
					reader.Read();
					this.SkipToElement(reader);
					// The default character format is replaced only when its element has content,
					// and ApplyDefaultFonts runs after the run properties so it sees their values.
					this.document.DefCharFormat = new CharacterFormat(this.document);
					this.ReadRunProperties(reader, this.document.DefCharFormat);
					this.ApplyDefaultFonts(this.document, this.document.DefCharFormat);
					// Steps past the inner element's end tag before the loop's own Read moves on.
					reader.Read();
				}
			}
			else if (localName == ColumnCollection.DecryptString("", key))
			{
				// Created even for an empty element, so an empty paragraph-defaults element still
				// resets the default paragraph format.
				this.document.DefParaFormat = new ParagraphFormat(this.document);
				if (!reader.IsEmptyElement)
				{
					reader.Read();
					this.SkipToElement(reader);
					// ReadParagraph runs only when the first child has the expected name and is a
					// start element; any other child leaves the new format at its defaults.
					if (reader.LocalName == ColumnCollection.DecryptString("", key) && reader.IsStartElement())
					{
						this.ReadParagraph(reader, this.document.DefParaFormat);
						reader.Read();
					}
				}
			}
			reader.Read();
			this.SkipToElement(reader);
		}
	}
}
