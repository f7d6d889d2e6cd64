/*
 * Reads one run-properties XML element into a CharacterFormat by walking its child elements in
 * order and sending each one, by local name, through a cached name-to-index table to a setter or a
 * helper reader. On/off properties take the result of ShouldSkipElement, and numeric attributes
 * are parsed with the invariant culture and some are halved. Color combines theme attributes with
 * an explicit value. Nested paragraph properties are re-read through a second reader into the
 * owner's paragraph format, and unknown children are kept as raw streams in XmlProps2010.
 * ApplyFontStyle runs once the loop ends, and ParseEmphasis turns emphasis attribute text into a
 * ColorKind.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Fields.OMath;
using WelriTec.Collections;
using System.Globalization;
using System.IO;

internal partial class CharacterFormatReader : IDisposable
{
	/// <summary>
	/// The reader must sit on the expected start element, or an XmlException is thrown, and a null
	/// format throws ArgumentException. An empty element returns at once without advancing the
	/// reader or calling ApplyFontStyle.
	/// </summary>
	private void ReadRunProperties(XmlReader reader, CharacterFormat format)
	{
		int key = 11;
		if (reader.LocalName != BookmarkStart.b("", key))
		{
			throw new XmlException(BookmarkStart.b("", key));
		}
		if (format == null)
		{
			throw new ArgumentException(BookmarkStart.b("", key));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		// The loop ends on the first node whose local name matches this saved name, which is
		// normally the closing tag, or at EOF.
		string elementName = reader.LocalName;
		// Set when a branch has already moved the reader past the whole child. The shared Read at
		// the bottom is then skipped so that the next sibling is not passed over.
		bool consumed = false;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			consumed = false;
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				int index = -1;
				if (name != null)
				{
					// The table is built on the first call and kept in a static field, so later
					// calls reuse it. Its capacity of 44 matches the indices 0 to 43 used by the
					// switch below.
					if (LookupTables.ahtt == null)
					{
						Dictionary<string, int> table = new Dictionary<string, int>(44);
						table.Add(BookmarkStart.b("", key), 0);
						table.Add(BookmarkStart.b("", key), 1);
						table.Add(BookmarkStart.b("", key), 2);
						table.Add(BookmarkStart.b("", key), 3);
						table.Add(BookmarkStart.b("", key), 4);
						table.Add(BookmarkStart.b("", key), 5);
						table.Add(BookmarkStart.b("", key), 6);
						table.Add(BookmarkStart.b("", key), 7);
						table.Add(BookmarkStart.b("", key), 8);
						table.Add(BookmarkStart.b("", key), 9);
						table.Add(BookmarkStart.b("", key), 10);
						table.Add(BookmarkStart.b("", key), 11);
						table.Add(BookmarkStart.b("", key), 12);
						table.Add(BookmarkStart.b("", key), 13);
						table.Add(BookmarkStart.b("", key), 14);
						table.Add(BookmarkStart.b("", key), 15);
						table.Add(BookmarkStart.b("", key), 16);
						table.Add(BookmarkStart.b("", key), 17);
						table.Add(BookmarkStart.b("", key), 18);
						table.Add(BookmarkStart.b("", key), 19);
						table.Add(BookmarkStart.b("", key), 20);
						table.Add(BookmarkStart.b("", key), 21);
						table.Add(BookmarkStart.b("", key), 22);
						table.Add(BookmarkStart.b("", key), 23);
						table.Add(BookmarkStart.b("", key), 24);
						table.Add(BookmarkStart.b("", key), 25);
						table.Add(BookmarkStart.b("", key), 26);
						table.Add(BookmarkStart.b("", key), 27);
						table.Add(BookmarkStart.b("", key), 28);
						table.Add(BookmarkStart.b("", key), 29);
						table.Add(BookmarkStart.b("", key), 30);
						table.Add(BookmarkStart.b("", key), 31);
						table.Add(BookmarkStart.b("", key), 32);
						table.Add(BookmarkStart.b("", key), 33);
						table.Add(BookmarkStart.b("", key), 34);
						table.Add(BookmarkStart.b("", key), 35);
						table.Add(BookmarkStart.b("", key), 36);
						table.Add(BookmarkStart.b("", key), 37);
						table.Add(BookmarkStart.b("", key), 38);
						table.Add(BookmarkStart.b("", key), 39);
						table.Add(BookmarkStart.b("", key), 40);
						table.Add(BookmarkStart.b("", key), 41);
						table.Add(BookmarkStart.b("", key), 42);
						table.Add(BookmarkStart.b("", key), 43);
						LookupTables.ahtt = table;
					}
					// Names that are not in the table fall to -1 and take the default branch.
					if (!LookupTables.ahtt.TryGetValue(name, out index))
					{
						index = -1;
					}
				}
				switch (index)
				{
				case 0:
					ReadFonts(reader, format);
					break;
				case 1:
					if (reader.NodeType == XmlNodeType.Element)
					{
						// The flag is set and then passed with the property key to ClearState, so
						// the same value goes to both.
						format.ComplexScript = ShouldSkipElement(reader);
						ClearState(format, 268, format.ComplexScript);
					}
					break;
				case 2:
				{
					string size = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
					if (size != null)
					{
						// The attribute is parsed with the invariant culture, so a decimal point
						// reads the same under any thread culture, and the result is halved. For
						// example, "24" becomes FontSize 12. A missing attribute leaves FontSize
						// unchanged.
						format.FontSize = float.Parse(size, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f;
					}
					break;
				}
				case 3:
				{
					string sizeBidi = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
					if (sizeBidi != null)
					{
						format.FontSizeBidi = float.Parse(sizeBidi, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f;
					}
					break;
				}
				case 4:
					ReadCharacterLocale(reader, format);
					break;
				case 5:
					ReadUnderline(reader, format);
					break;
				case 6:
					ReadVerticalAlignment(reader, format);
					break;
				case 7:
				{
					string color = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
					string themeColor = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
					string themeTint = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
					string themeShade = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
					// A theme color wins over the explicit color. Tint and shade are applied only
					// when a theme color is present. If the resolved theme color is empty, the
					// explicit attribute is parsed instead.
					if (!string.IsNullOrEmpty(themeColor))
					{
						format.TextThemeColor.hrb(themeColor);
						if (!string.IsNullOrEmpty(themeTint))
						{
							format.TextThemeColor.hrc(themeTint);
						}
						if (!string.IsNullOrEmpty(themeShade))
						{
							format.TextThemeColor.hre(themeShade);
						}
						Color themed = format.TextThemeColor.hre();
						format.ajpv(themed.IsEmpty ? ParseColor(color) : themed);
					}
					else if (color != null)
					{
						// A matching auto marker sets IsSetAsAutoColor, and the value is still
						// passed through ParseColor.
						if (color == BookmarkStart.b("", key))
						{
							format.IsSetAsAutoColor = true;
						}
						format.ajpv(ParseColor(color));
					}
					break;
				}
				case 8:
					ReadHighlightColor(reader, format);
					break;
				case 9:
					format.IsOutLine = ShouldSkipElement(reader);
					ClearState(format, 90, format.IsOutLine);
					break;
				case 10:
				{
					float position = ReadHalfValueAttribute(reader, BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
					// Both helpers return float.MaxValue when there is no usable value, and in
					// that case the current Position or CharacterSpacing is left as it is.
					if (position != float.MaxValue)
					{
						format.Position = position;
					}
					break;
				}
				case 11:
				{
					float spacing = ReadTwipsAttribute(reader, BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
					if (spacing != float.MaxValue)
					{
						format.CharacterSpacing = spacing;
					}
					break;
				}
				case 12:
				{
					string styleId = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
					// The style id is turned into a style name through DocumentStyleIds. An id
					// that is not found leaves CharStyleName unchanged.
					if (DocumentStyleIds().ContainsKey(styleId))
					{
						format.CharStyleName = DocumentStyleIds()[styleId];
					}
					break;
				}
				case 13:
					ReadTextBackground(reader, format);
					break;
				case 14:
					ReadBorder(reader, format.Border);
					break;
				case 15:
					ReadRevisionFormat(reader, format);
					break;
				case 16:
					// Each of cases 16 to 31 assigns the ShouldSkipElement result straight to one
					// boolean property, with no further processing.
					format.Bold = ShouldSkipElement(reader);
					break;
				case 17:
					format.BoldBidi = ShouldSkipElement(reader);
					break;
				case 18:
					format.AllCaps = ShouldSkipElement(reader);
					break;
				case 19:
					format.DoubleStrike = ShouldSkipElement(reader);
					break;
				case 20:
					format.Hidden = ShouldSkipElement(reader);
					break;
				case 21:
					format.IsSmallCaps = ShouldSkipElement(reader);
					break;
				case 22:
					format.Engrave = ShouldSkipElement(reader);
					break;
				case 23:
					format.Emboss = ShouldSkipElement(reader);
					break;
				case 24:
					format.Italic = ShouldSkipElement(reader);
					break;
				case 25:
					format.ItalicBidi = ShouldSkipElement(reader);
					break;
				case 26:
					format.IsStrikeout = ShouldSkipElement(reader);
					break;
				case 27:
					format.IsShadow = ShouldSkipElement(reader);
					break;
				case 28:
					format.IsNoProof = ShouldSkipElement(reader);
					break;
				case 29:
					format.IsWebHidden = ShouldSkipElement(reader);
					break;
				case 30:
					format.SnapToGrid = ShouldSkipElement(reader);
					break;
				case 31:
					format.Bidi = ShouldSkipElement(reader);
					break;
				case 32:
				{
					// The revision flag is set before the attributes are read. The author and the
					// date, parsed by NumberParser.adfh, go into a new RevisionInfo that replaces
					// any earlier one.
					format.IsDeleteRevision = true;
					string author = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
					DateTime date = NumberParser.adfh(reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]));
					format.DeleteRevision = new RevisionInfo(RevisionType.Deletion, author, date);
					break;
				}
				case 33:
				{
					format.IsInsertRevision = true;
					string author = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
					DateTime date = NumberParser.adfh(reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]));
					format.InsertRevision = new RevisionInfo(RevisionType.Insertion, author, date);
					break;
				}
				case 34:
					format.AllowContextualAlternates = HasAttribute(reader, namespaceUris[BookmarkStart.b("", key)]);
					break;
				case 35:
					ReadLigatures(reader, format);
					break;
				case 36:
					ReadNumberForm(reader, format);
					break;
				case 37:
					ReadNumberSpacing(reader, format);
					break;
				case 38:
					ReadStylisticSet(reader, format);
					break;
				case 39:
				{
					string scale = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
					if (!string.IsNullOrEmpty(scale))
					{
						// A marker substring is removed before the integer parse. For example, a
						// value that reduces to "150" gives TextScale 150, narrowed to short.
						int scaleValue = int.Parse(scale.Replace(BookmarkStart.b("", key), string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture);
						format.TextScale = (short)scaleValue;
					}
					break;
				}
				case 40:
				{
					float kerning = float.Parse(reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]));
					// The parsed value is halved, so "28" gives Kerning 14.
					format.Kerning = kerning / 2f;
					break;
				}
				case 41:
				{
					string effect = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
					if (!string.IsNullOrEmpty(effect))
					{
						format.TextEffect = ToTextEffect(effect);
					}
					break;
				}
				case 42:
				{
					string emphasis = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
					if (!string.IsNullOrEmpty(emphasis))
					{
						format.EmphasisVal = ParseEmphasis(emphasis);
					}
					break;
				}
				case 43:
				{
					// Copying the element into a stream moves the reader past it, which is why
					// consumed is set. The copy is applied to a paragraph style's paragraph format
					// or to the owning paragraph's Format. For any other owner it is read but not
					// applied.
					Stream propertiesStream = ReadNodeToStream(reader);
					XmlReader propertiesReader = XmlReaderFactory.cnm(propertiesStream);
					if ((object)format.OwnerBase is ParagraphStyle)
					{
						ParagraphFormat paragraphFormat = GetParagraphFormat((object)format.OwnerBase as Style);
						ReadParagraphFormat(propertiesReader, paragraphFormat);
					}
					else if ((object)format.OwnerBase is Paragraph)
					{
						ReadParagraphFormat(propertiesReader, ((object)format.OwnerBase as Paragraph).Format);
					}
					consumed = true;
					break;
				}
				default:
					// Children with a non-empty name that is not the one excluded name are stored
					// whole in XmlProps2010, so their content is kept even though it is not
					// interpreted. Any other child is passed over by the ordinary Read.
					if (reader.LocalName != string.Empty && reader.LocalName != BookmarkStart.b("", key))
					{
						format.XmlProps2010.Add(ReadNodeToStream(reader));
						consumed = true;
					}
					break;
				}
				if (!consumed)
				{
					reader.Read();
				}
			}
			else
			{
				// Non-element nodes such as text or comments are stepped over one at a time.
				reader.Read();
			}
			SkipWhitespace(reader);
		}
		// This runs after every child has been applied, so it sees the final state of format.
		ApplyFontStyle(format);
	}

	/// <summary>
	/// A null value gives None. Otherwise the text is compared against the known values in order,
	/// the first match decides the result, and text with no match also gives None.
	/// </summary>
	private ColorKind ParseEmphasis(string value)
	{
		int key = 14;
		if (value == null)
		{
			return ColorKind.None;
		}
		if (value == BookmarkStart.b("", key))
		{
			return ColorKind.Circle;
		}
		if (value == BookmarkStart.b("", key))
		{
			return ColorKind.Comma;
		}
		if (value == BookmarkStart.b("", key))
		{
			return ColorKind.Dot;
		}
		if (value == BookmarkStart.b("", key))
		{
			return ColorKind.UnderDot;
		}
		if (value == BookmarkStart.b("", key))
		{
			return ColorKind.UnderDot;
		}
		return ColorKind.None;
	}
}
