/*
 * Reads style definitions and document defaults from XML into a document's style objects.
 * ReadStyle walks the children of one style element and sends each to a handler through a
 * name-to-index table: character, paragraph and table formatting readers, ReadStyleProperties for
 * conditional table formatting, flags, link, next-style, name and base-style handling. The name
 * handler registers StyleId-to-name pairs in the map from GetStyleNameIds, which the link and base
 * handlers consult later. References they cannot resolve yet are stored in GetStyleNames or
 * GetNumberingIds. CreateStyle picks the style class for a type string, and ReadDocDefaults
 * replaces the document's default character and paragraph formats.
 */
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class ShapeXmlReader : IDisposable
{
	/// <summary>
	/// Reads one style element into an existing style. The reader may sit before the element, and
	/// the loop ends at the first end element.
	/// </summary>
	private void ReadStyle(XmlReader reader, Style style)
	{
		// Set only by the base-style handler, and checked after the loop.
		bool hasBaseStyle = false;
		if (reader == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 8));
		}
		if (style == null)
		{
			throw new ArgumentException(ClipboardData.b("", 8));
		}
		// Skips declarations, whitespace and other non-element nodes so the name check applies to
		// the first element.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != ClipboardData.b("", 8))
		{
			throw new XmlException(ClipboardData.b("", 8) + reader.LocalName);
		}
		// An empty style element carries no properties, so the style is left unchanged.
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		this.SkipWhitespace(reader);
		while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != ClipboardData.b("", 8))
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName != null)
				{
					// The 13-entry table is built on the first call and kept in a static field, so
					// later calls reuse it.
					if (AlignmentLookup.vzf == null)
					{
						AlignmentLookup.vzf = new Dictionary<string, int>(13)
						{
							{ ClipboardData.b("", 8), 0 },
							{ ClipboardData.b("", 8), 1 },
							{ ClipboardData.b("", 8), 2 },
							{ ClipboardData.b("", 8), 3 },
							{ ClipboardData.b("", 8), 4 },
							{ ClipboardData.b("", 8), 5 },
							{ ClipboardData.b("", 8), 6 },
							{ ClipboardData.b("", 8), 7 },
							{ ClipboardData.b("", 8), 8 },
							{ ClipboardData.b("", 8), 9 },
							{ ClipboardData.b("", 8), 10 },
							{ ClipboardData.b("", 8), 11 },
							{ ClipboardData.b("", 8), 12 }
						};
					}
					int propertyIndex;
					// Names missing from the table are ignored. The loop then steps to the next
					// node, which may be a child of the ignored element.
					if (AlignmentLookup.vzf.TryGetValue(localName, out propertyIndex))
					{
						switch (propertyIndex)
						{
						case 0:
						{
							CharacterFormat characterFormat = this.GetCharacterFormat(style);
							this.ReadCharacterFormat2(reader, characterFormat);
							break;
						}
						case 1:
						{
							ParagraphFormat paragraphFormat = this.GetParagraphFormat(style);
							this.ReadParagraphProperties(reader, paragraphFormat);
							break;
						}
						case 2:
							// Cases 2 to 5 treat the style as CharacterStyle2, the class
							// GetCharacterFormat uses for StyleType.TableStyle.
							this.ReadRowShading(reader, (style as CharacterStyle2).__n4e07408562bedb8b60ce05c1());
							break;
						case 3:
							this.ReadTextDirection(reader, (style as CharacterStyle2).__nd4735e3a265e16eee03f5971());
							break;
						case 4:
							this.ReadRowShading(reader, (style as CharacterStyle2).__n6b86b273ff34fce19d6b804e());
							break;
						case 5:
							this.ReadStyleProperties(reader, style);
							break;
						case 6:
							style.IsSemiHidden = this.ReadBoolAttribute(reader);
							break;
						case 7:
							style.UnhideWhenUsed = this.ReadBoolAttribute(reader);
							break;
						case 8:
							style.IsPrimaryStyle = this.ReadBoolAttribute(reader);
							break;
						case 9:
						{
							// If the linked id is already mapped, the link is set by name.
							// Otherwise the id is stored under this style's name for later
							// resolution, overwriting an earlier entry for the same name.
							string linkStyleId = reader.GetAttribute(ClipboardData.b("", 8), ClipboardData.b("", 8));
							if (this.GetStyleNameIds().ContainsKey(linkStyleId))
							{
								style.LinkStyle = this.GetStyleNameIds()[linkStyleId];
							}
							else if (this.GetStyleNames().ContainsKey(style.Name))
							{
								this.GetStyleNames()[style.Name] = linkStyleId;
							}
							else
							{
								this.GetStyleNames().Add(style.Name, linkStyleId);
							}
							break;
						}
						case 10:
						{
							string nextStyle = reader.GetAttribute(ClipboardData.b("", 8), ClipboardData.b("", 8));
							style.NextStyle = nextStyle;
							break;
						}
						case 11:
						{
							string styleName = reader.GetAttribute(ClipboardData.b("", 8), ClipboardData.b("", 8));
							// For non-custom styles, a case-insensitive match in BuiltinStyles
							// replaces the raw name with the mapped name.
							if (!style.IsCustomStyle && style.BuiltinStyles.ContainsKey(styleName.ToLower()))
							{
								styleName = style.BuiltinStyles[styleName.ToLower()];
							}
							// Only the first name seen for a StyleId is registered, and an empty
							// StyleId registers nothing.
							if (!string.IsNullOrEmpty(style.StyleId) && !this.GetStyleNameIds().ContainsKey(style.StyleId))
							{
								this.GetStyleNameIds().Add(style.StyleId, styleName);
							}
							style.Name = styleName;
							break;
						}
						case 12:
						{
							// One specific lower-cased name skips base-style handling entirely.
							if (style.Name.ToLower() != ClipboardData.b("", 8))
							{
								string baseStyleId = reader.GetAttribute(ClipboardData.b("", 8), ClipboardData.b("", 8));
								hasBaseStyle = true;
								if (this.GetStyleNameIds().ContainsKey(baseStyleId))
								{
									// The base is applied only when its id is mapped and a style
									// of that name already exists. Otherwise the reference is
									// deferred under this style's id, and Dictionary.Add throws if
									// that id is already present.
									IStyle baseStyle = this.document.Styles.FindByName(this.GetStyleNameIds()[baseStyleId]);
									if (baseStyle != null)
									{
										style.ApplyBaseStyle(this.GetStyleNameIds()[baseStyleId]);
									}
									else
									{
										this.GetNumberingIds().Add(style.StyleId, baseStyleId);
									}
								}
								else
								{
									this.GetNumberingIds().Add(style.StyleId, baseStyleId);
								}
							}
							break;
						}
						}
					}
				}
			}
			reader.Read();
			this.SkipWhitespace(reader);
		}
		// A paragraph style that had no base element but still holds a BaseStyle has brr called on
		// it.
		if (!hasBaseStyle && style.BaseStyle != null && style is ParagraphStyle)
		{
			style.brr();
		}
	}

	/// <summary>
	/// Compares against three type strings in order. A null or unmatched type yields null, so
	/// callers must check the result.
	/// </summary>
	private Style CreateStyle(string styleType)
	{
		Style result;
		if (styleType != null)
		{
			if (styleType == ClipboardData.b("", 9))
			{
				result = new DocCharacterStyle(this.document);
			}
			else if (styleType == ClipboardData.b("", 9))
			{
				result = new ParagraphStyle(this.document);
			}
			else if (styleType == ClipboardData.b("", 9))
			{
				result = new CharacterStyle2(this.document);
			}
			else
			{
				result = null;
			}
		}
		else
		{
			result = null;
		}
		return result;
	}

	private void ReadLatentStyles(XmlReader reader)
	{
		// The whole latent-styles node is kept as a stream on the document instead of being
		// parsed.
		this.document.LatentStyles2010 = this.CopyNodeToStream(reader);
	}

	/// <summary>
	/// Unlike ReadStyle, this expects the reader to be on the defaults element already. It loops
	/// until it reaches a node with the closing name.
	/// </summary>
	private void ReadDocDefaults(XmlReader reader)
	{
		if (reader.LocalName != ClipboardData.b("", 17))
		{
			throw new XmlException(ClipboardData.b("", 17));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		this.SkipWhitespace(reader);
		while (reader.LocalName != ClipboardData.b("", 17))
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == ClipboardData.b("", 17))
				{
					if (!reader.IsEmptyElement)
					{
						reader.Read();
						this.SkipWhitespace(reader);
						// Any earlier default character format is replaced, and its font names are
						// then pushed into the default font table.
						this.document.DefCharFormat = new CharacterFormat((IDocument)this.document);
						this.ReadCharacterFormat2(reader, this.document.DefCharFormat);
						this.ApplyDefaultFonts(this.document, this.document.DefCharFormat);
						reader.Read();
					}
				}
				else if (localName == ClipboardData.b("", 17))
				{
					// Assigned before the emptiness check, so even an empty element resets the
					// default paragraph format.
					this.document.ate = new ParagraphFormat((IDocument)this.document);
					if (!reader.IsEmptyElement)
					{
						reader.Read();
						this.SkipWhitespace(reader);
						// Paragraph properties are read only when the first child has the expected
						// name and is a start element.
						if (reader.LocalName == ClipboardData.b("", 17) && reader.IsStartElement())
						{
							this.ReadParagraphProperties(reader, this.document.ate);
							reader.Read();
						}
					}
				}
			}
			reader.Read();
			this.SkipWhitespace(reader);
		}
	}

	private void ApplyDefaultFonts(Document doc, CharacterFormat format)
	{
		// Copies the four font names in the order ASCII, far-east, bidi, non-far-east.
		doc.DefaultFontNameTable.lxr(format.FontNameAscii);
		doc.DefaultFontNameTable.lxs(format.FontNameFarEast);
		doc.DefaultFontNameTable.lxt(format.FontNameBidi);
		doc.DefaultFontNameTable.lxq(format.FontNameNonFarEast);
	}

	private CharacterFormat GetCharacterFormat(Style style)
	{
		// Any style type other than table or character is read as a ParagraphStyle.
		if (style.StyleType == StyleType.TableStyle)
		{
			return (style as CharacterStyle2).CharacterFormat;
		}
		if (style.StyleType == StyleType.CharacterStyle)
		{
			return (style as DocCharacterStyle).CharacterFormat;
		}
		return (style as ParagraphStyle).CharacterFormat;
	}

	private ParagraphFormat GetParagraphFormat(Style style)
	{
		if (style.StyleType == StyleType.TableStyle)
		{
			// Table styles supply their paragraph format through CharacterStyle2, and all other
			// types are read as ParagraphStyle.
			return (style as CharacterStyle2).__n5feceb66ffc86f38d952786c();
		}
		return (style as ParagraphStyle).ParagraphFormat;
	}

	/// <summary>
	/// Reads a conditional formatting block of a table style and fills its five kinds of child
	/// formatting.
	/// </summary>
	private void ReadStyleProperties(XmlReader reader, Style style)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 11));
		}
		if (style == null)
		{
			throw new ArgumentException(ClipboardData.b("", 11));
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		// An empty element returns before the type attribute is read, so no conditional entry is
		// fetched.
		if (reader.IsEmptyElement)
		{
			return;
		}
		string type = reader.GetAttribute(ClipboardData.b("", 11), ClipboardData.b("", 11));
		// The type attribute becomes a ConditionalFormattingCode, which selects the TableStyle2
		// that receives this block's formatting.
		ConditionalFormattingCode conditionalFormattingCode = this.ParseFormattingCode(type);
		TableStyle2 tableStyle = (style as CharacterStyle2).__n5feceb66ffc86f38d952786c(conditionalFormattingCode);
		reader.Read();
		this.SkipWhitespace(reader);
		while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != ClipboardData.b("", 11))
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName != null)
				{
					if (localName == ClipboardData.b("", 11))
					{
						this.ReadCharacterFormat2(reader, tableStyle.CharacterFormat);
					}
					else if (localName == ClipboardData.b("", 11))
					{
						this.ReadParagraphProperties(reader, tableStyle.ParagraphFormatData());
					}
					else if (localName == ClipboardData.b("", 11))
					{
						this.ReadRowShading(reader, tableStyle.TableFormatData());
					}
					else if (localName == ClipboardData.b("", 11))
					{
						this.ReadTextDirection(reader, tableStyle.BorderFormatData());
					}
					else if (localName == ClipboardData.b("", 11))
					{
						this.ReadRowShading(reader, tableStyle.ShadingFormatData());
					}
				}
			}
			reader.Read();
			this.SkipWhitespace(reader);
		}
	}
}
