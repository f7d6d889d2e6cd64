/*
 * Parses the paragraph-property element of a WordprocessingML-style XML stream into a
 * ParagraphFormat, with a forward-only XmlReader moving through the element's children. Each child
 * name is looked up in a shared name-to-index table, and the matching switch case either sets a
 * format property or hands off to a specialised reader. The frame and drop-cap readers take their
 * values from attributes on the current element. Child elements the table does not know are copied
 * whole into XmlProps2010, so they are kept rather than lost.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using Paragraph = WelriTec.Documents.Paragraph;
using Borders = WelriTec.Documents.Borders;
using Style = WelriTec.Documents.Style;

internal partial class WordXmlImporter : IDisposable
{
	/// <summary>
	/// Expects the reader on the opening property element and leaves it past the matching end node.
	/// It throws XmlException for any other element name and ArgumentException for a null format.
	/// An empty element sets nothing.
	/// </summary>
	private void ReadParagraphProperties(XmlReader reader, ParagraphFormat format)
	{
		int key = 13;
		if (reader.LocalName != "bullet" && reader.LocalName != BookmarkStart.b("", key))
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

		// The opening name is saved because the loop below stops only on a node with this same
		// local name, which is the closing tag, or at EOF.
		string elementName = reader.LocalName;
		bool isRead = false;
		reader.Read();
		SkipToElement(reader);
		// A leading child with this particular name is read by a recursive call into the same
		// format before the main loop starts, so its values are applied first and later siblings
		// can overwrite them.
		if (reader.LocalName == BookmarkStart.b("", key) && reader.NodeType == XmlNodeType.Element)
		{
			ReadParagraphProperties(reader, format);
			reader.Read();
			SkipToElement(reader);
		}

		while (reader.LocalName != elementName && !reader.EOF)
		{
			// isRead records whether the copy step below has already moved the reader past the
			// current element, so the loop does not call Read a second time and skip a sibling.
			isRead = false;
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				SkipToElement(reader);
				continue;
			}

			bool known = false;
			string name = reader.LocalName;
			if (name != null)
			{
				// The table is static and shared, built on first use only. Each of its 33 entries
				// maps a child element name to the switch case with the same index, 0 through 32.
				if (LookupTables.ahsc == null)
				{
					Dictionary<string, int> map = new Dictionary<string, int>(33);
					map.Add(BookmarkStart.b("", key), 0);
					map.Add(BookmarkStart.b("", key), 1);
					map.Add(BookmarkStart.b("", key), 2);
					map.Add(BookmarkStart.b("", key), 3);
					map.Add(BookmarkStart.b("", key), 4);
					map.Add(BookmarkStart.b("", key), 5);
					map.Add(BookmarkStart.b("", key), 6);
					map.Add(BookmarkStart.b("", key), 7);
					map.Add(BookmarkStart.b("", key), 8);
					map.Add(BookmarkStart.b("", key), 9);
					map.Add(BookmarkStart.b("", key), 10);
					map.Add(BookmarkStart.b("", key), 11);
					map.Add(BookmarkStart.b("", key), 12);
					map.Add(BookmarkStart.b("", key), 13);
					map.Add(BookmarkStart.b("", key), 14);
					map.Add(BookmarkStart.b("", key), 15);
					map.Add(BookmarkStart.b("", key), 16);
					map.Add(BookmarkStart.b("", key), 17);
					map.Add(BookmarkStart.b("", key), 18);
					map.Add(BookmarkStart.b("", key), 19);
					map.Add(BookmarkStart.b("", key), 20);
					map.Add(BookmarkStart.b("", key), 21);
					map.Add(BookmarkStart.b("", key), 22);
					map.Add(BookmarkStart.b("", key), 23);
					map.Add(BookmarkStart.b("", key), 24);
					map.Add(BookmarkStart.b("", key), 25);
					map.Add(BookmarkStart.b("", key), 26);
					map.Add(BookmarkStart.b("", key), 27);
					map.Add(BookmarkStart.b("", key), 28);
					map.Add(BookmarkStart.b("", key), 29);
					map.Add(BookmarkStart.b("", key), 30);
					map.Add(BookmarkStart.b("", key), 31);
					map.Add(BookmarkStart.b("", key), 32);
					LookupTables.ahsc = map;
				}

				int index;
				if (LookupTables.ahsc.TryGetValue(name, out index))
				{
					known = true;
					switch (index)
					{
						case 0:
							// A child at this index closes off the current section by reading it
							// into LastSection and then starts a new one, so any content after it
							// goes to the new section.
							ReadDocumentObject(reader, document.LastSection);
							document.AddSection();
							break;
						case 1:
						{
							string styleId = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
							if (!string.IsNullOrEmpty(styleId))
							{
								// The style id is trimmed before lookup, so " Heading1 " and
								// "Heading1" resolve to the same entry. Ids that are absent or not
								// in the map are ignored.
								styleId = styleId.Trim();
								if (GetStyleIdMap().ContainsKey(styleId))
								{
									IParagraphStyle style = document.Styles.cjg(GetStyleIdMap()[styleId], styleId, StyleType.ParagraphStyle) as IParagraphStyle;
									if (style != null)
									{
										Paragraph paragraph = format.OwnerBase as Paragraph;
										// The style is applied in full through the paragraph only
										// while its format has not been changed. Otherwise the
										// style's format becomes only the base, so properties
										// already set here are kept. Either way, attribute 1000
										// records the style's document id.
										if (paragraph != null && !paragraph.Format.IsChangedFormat)
										{
											paragraph.adly(style);
										}
										else
										{
											format.ApplyBase(style.ParagraphFormat);
										}
										format.SetAttr(1000, (style as Style).StyleDocId);
									}
								}
							}
							break;
						}
						case 2:
							ReadParagraphLayoutProperties(reader, format);
							break;
						case 3:
							if (format.OwnerBase is Paragraph)
							{
								// Run properties in this position describe the paragraph mark, so
								// they go to BreakCharacterFormat. For an owner that is not a
								// Paragraph they are skipped.
								CharacterFormat breakFormat = (format.OwnerBase as Paragraph).BreakCharacterFormat;
								ReadRunProperties(reader, breakFormat);
							}
							break;
						case 4:
							ReadTabs(reader, format);
							break;
						case 5:
							format.PageBreakBefore = ReadBooleanProperty(reader);
							break;
						case 6:
							format.KeepLines = ReadBooleanProperty(reader);
							break;
						case 7:
							format.OverflowPunc = ReadBooleanProperty(reader);
							break;
						case 8:
						{
							string level = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
							if (level != null)
							{
								int value = int.Parse(level, NumberStyles.Integer, CultureInfo.InvariantCulture);
								// Values 0 to 9 cast straight to OutlineLevel, for example "3"
								// becomes (OutlineLevel)3. Anything outside, such as "12" or "-1",
								// becomes Body. Non-numeric text makes int.Parse throw.
								format.OutlineLevel = (value < 0 || value > 9) ? OutlineLevel.Body : (OutlineLevel)value;
							}
							break;
						}
						case 9:
							format.KeepFollow = ReadBooleanProperty(reader);
							break;
						case 10:
							ReadParagraphAlignment(reader, format);
							break;
						case 11:
							ReadParagraphIndentation(reader, format);
							break;
						case 12:
						{
							string divId = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
							if (!string.IsNullOrEmpty(divId))
							{
								format.DivId = int.Parse(divId);
							}
							break;
						}
						case 13:
							ReadSpacing(reader, format);
							break;
						case 14:
							ReadParagraphShading(reader, format);
							break;
						case 15:
							format.IsBidi = ReadBooleanProperty(reader);
							break;
						case 16:
							format.IsWidowControl = ReadBooleanProperty(reader);
							break;
						case 17:
							format.AutoSpaceDE = ReadBooleanProperty(reader);
							break;
						case 18:
							format.AutoSpaceDN = ReadBooleanProperty(reader);
							break;
						case 19:
							format.AdjustRightIndent = ReadBooleanProperty(reader);
							break;
						case 20:
							format.SnapToGrid = ReadBooleanProperty(reader);
							break;
						case 21:
						{
							string alignment = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
							format.TextAlignment = ParseTextAlignment(alignment);
							break;
						}
						case 22:
							// On a style owner with content, borders go into the ParagraphStyle's
							// own border set. A style owner that is not a ParagraphStyle ends the
							// whole method here. All other owners go through ReadBorders.
							if (format.OwnerBase is IStyle && !reader.IsEmptyElement)
							{
								ParagraphStyle paragraphStyle = format.OwnerBase as ParagraphStyle;
								if (paragraphStyle == null)
								{
									return;
								}
								Borders borders = paragraphStyle.ParagraphFormat.Borders;
								if (borders != null)
								{
									ReadBorderSet(reader, borders);
								}
							}
							else
							{
								ReadBorders(reader, format.OwnerBase as IDocumentObject);
							}
							break;
						case 23:
							ReadParagraphListFormat(reader, format);
							break;
						case 24:
						{
							string contextual = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
							// A missing or empty attribute means the flag is on. Otherwise the
							// value is tested with IsKnownAttributeName.
							if (string.IsNullOrEmpty(contextual))
							{
								format.IsContextualSpacing = true;
							}
							else
							{
								format.IsContextualSpacing = IsKnownAttributeName(contextual);
							}
							break;
						}
						case 25:
							ReadParagraphFormat(reader, format);
							break;
						// This name is recognised but takes no action. Because known stays true,
						// the element is also kept out of XmlProps2010.
						case 26:
							break;
						case 27:
							format.MirrorIndents = ReadBooleanProperty(reader);
							break;
						case 28:
							format.SuppressAutoHyphens = ReadBooleanProperty(reader);
							break;
						case 29:
							format.WordWrap = ReadBooleanProperty(reader);
							break;
						case 30:
							format.TopLinePunctuation = ReadBooleanProperty(reader);
							break;
						case 31:
							format.SuppressLineNumbers = ReadBooleanProperty(reader);
							break;
						case 32:
							format.FrameSuppressOverlap = ReadBooleanProperty(reader);
							break;
						default:
							known = false;
							break;
					}
				}
			}

			// Unrecognised elements, other than those with an empty name or this one excluded
			// name, are copied out whole, so their content survives even though nothing here reads
			// it.
			if (!known && reader.LocalName != string.Empty && reader.LocalName != BookmarkStart.b("", key))
			{
				format.XmlProps2010.Add(CopyNodeToStream(reader));
				isRead = true;
			}

			if (!isRead)
			{
				reader.Read();
			}
			SkipToElement(reader);
		}
	}

	/// <summary>
	/// All four readers take attributes from the same current element and do not move the reader,
	/// so the order only matters where two of them set the same property.
	/// </summary>
	private void ReadParagraphLayoutProperties(XmlReader reader, ParagraphFormat format)
	{
		ReadFrameProperties2(reader, format);
		ReadFramePosition(reader, format);
		ReadFrameProperties(reader, format);
		ReadDropCapProperties(reader, format);
	}

	private void ReadDropCapProperties(XmlReader reader, ParagraphFormat format)
	{
		int key = 10;
		string position = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
		if (!string.IsNullOrEmpty(position))
		{
			// Two recognised values map to Drop and Margin, and any other non-empty value maps to
			// None. A missing attribute leaves DropCapPosition unchanged.
			if (position == BookmarkStart.b("", key))
			{
				format.DropCapPosition = AttributeValue2.Drop;
			}
			else if (position == BookmarkStart.b("", key))
			{
				format.DropCapPosition = AttributeValue2.Margin;
			}
			else
			{
				format.DropCapPosition = AttributeValue2.None;
			}
		}

		string lines = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
		if (!string.IsNullOrEmpty(lines))
		{
			// NumberStyles.Integer with no culture argument parses with the current culture.
			// Invalid text throws.
			format.DropCapLinesToDrop = int.Parse(lines, NumberStyles.Integer);
		}
	}

	private void ReadFrameProperties(XmlReader reader, ParagraphFormat format)
	{
		int key = 14;
		string width = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
		if (width != null && width != string.Empty)
		{
			// The twips value is narrowed to short. In an unchecked context, a value above 32767
			// wraps to a negative number.
			format.FrameWidth = (short)ParseTwips(width);
		}

		string height = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
		short heightValue = 0;
		if (height != null && height != string.Empty)
		{
			heightValue = (short)ParseTwips(height);
		}

		string heightRule = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
		// With this one rule value and a height present, the height is stored unchanged. Any other
		// nonzero height gets bit 15 set. For example, 720 | 32768 = 33488, which is stored as the
		// short -32048. A zero or missing height leaves FrameHeight unset in that case.
		if (heightRule != null && heightRule == BookmarkStart.b("", key) && !string.IsNullOrEmpty(height))
		{
			format.FrameHeight = heightValue;
		}
		else if (heightValue != 0)
		{
			format.FrameHeight = (short)(heightValue | 32768);
		}

		// Auto is only the fallback inside this method. FrameHeightRule is written only when the
		// rule attribute is non-empty, so an unrecognised non-empty value becomes Auto, while a
		// missing one leaves the property unchanged.
		FrameHeightRule2 rule = FrameHeightRule2.Auto;
		if (heightRule != null)
		{
			if (heightRule == BookmarkStart.b("", key))
			{
				rule = FrameHeightRule2.Exact;
			}
			else if (heightRule == BookmarkStart.b("", key))
			{
				rule = FrameHeightRule2.AtLeast;
			}
		}
		if (!string.IsNullOrEmpty(heightRule))
		{
			format.FrameHeightRule = rule;
		}

		string anchorLock = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
		if (!string.IsNullOrEmpty(anchorLock))
		{
			format.FrameAnchorLock = IsKnownAttributeName(anchorLock);
		}
	}
}
