/*
 * Reads list definitions from a forward-only XmlReader into the document's list model.
 * ReadListStyle finds the first element, builds a ListStyle, fills it through ReadListStyleBody,
 * registers it with the document, and records a mapping from the source identifier to the style's
 * final name. ReadListStyleBody creates a ListLevel for each level child, and ReadLevelOverride
 * fills an override's replacement level; both hand off to ReadListLevel. ReadListLevel looks up
 * each child's name in a shared, lazily built table to pick a switch branch. Every loop follows
 * the same pattern: Read, SkipWhitespace, and stop at an EndElement or at one specific name.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class DocumentXmlReader : System.IDisposable
{
	/// <summary>
	/// Expects the reader on the override element. It walks the children and stops at the first
	/// EndElement, or on a child with one particular name, leaving the reader there for the caller.
	/// </summary>
	private void ReadLevelOverride(System.Xml.XmlReader reader, WelriTec.Formatting.OverrideLevelFormat levelOverride)
	{
		reader.Read();
		this.SkipWhitespace(reader);
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			// Returns without consuming this node, so the caller's next Read starts from it.
			if (reader.LocalName == Spire.CompoundFile.Doc.ClipboardData.b("\u05ab", 14))
			{
				return;
			}
			if (reader.NodeType == System.Xml.XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == Spire.CompoundFile.Doc.ClipboardData.b("\u05ad", 14))
				{
					string text = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("\u05abط", 14), Spire.CompoundFile.Doc.ClipboardData.b("ׯط", 14));
					if (text != null)
					{
						levelOverride.StartAt = int.Parse(text);
					}
					// The flag is set even when the attribute is absent, so StartAt then keeps
					// whatever value it had before.
					levelOverride.OverrideStartAtValue = true;
				}
				else if (localName == Spire.CompoundFile.Doc.ClipboardData.b("\u05ac", 14))
				{
					levelOverride.OverrideFormatting = true;
					// ReadListLevel checks the current element's name itself and throws an
					// XmlException on a mismatch.
					this.ReadListLevel(reader, levelOverride.OverrideListLevel);
				}
			}
			// Read moves off the node just handled, and SkipWhitespace lands on the next
			// significant node before the loop tests it.
			reader.Read();
			this.SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Parses one list style element and records it under its source identifier.
	/// </summary>
	private void ReadListStyle(System.Xml.XmlReader reader)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("\u05e4ؽ", 14));
		}
		// Skips any leading non-element nodes, such as a declaration or whitespace, so the name
		// check below sees the first element.
		while (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("\u05e1ؽ", 14))
		{
			throw new System.Xml.XmlException(Spire.CompoundFile.Doc.ClipboardData.b("\u05e2ؽ", 14) + reader.LocalName);
		}
		// The identifier is taken while the reader is still on the start element, because reading
		// the body moves the reader away from it.
		string text = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("\u05e3ؽ", 14), Spire.CompoundFile.Doc.ClipboardData.b("ןؽ", 14));
		WelriTec.Documents.ListStyle listStyle = new WelriTec.Documents.ListStyle(this.document);
		this.ReadListStyleBody(reader, listStyle);
		this.document.ListStyles.Add(listStyle);
		// The list type, unique name and IsSimple are all derived only after the body has filled
		// Levels.
		this.SetListTypeFromLevels(listStyle);
		this.AssignUniqueStyleName(listStyle);
		// IsSimple is true only for exactly one level. For example, a style with one level gives
		// true, and one with nine levels gives false.
		listStyle.IsSimple = listStyle.Levels != null && listStyle.Levels.Count == 1;
		// The map stores the name after AssignUniqueStyleName, so a lookup by source identifier
		// gets any renamed name.
		this.GetAttributeMap().Add(text, listStyle.Name);
	}

	private void ReadListStyleBody(System.Xml.XmlReader reader, WelriTec.Documents.ListStyle listStyle)
	{
		if (listStyle == null)
		{
			throw new System.ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("\u05c6ع", 10));
		}
		if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("\u05c2ع", 10))
		{
			throw new System.Xml.XmlException(Spire.CompoundFile.Doc.ClipboardData.b("\u05c6ع", 10) + reader.LocalName);
		}
		// A self-closing element has no children, so the method returns with the reader still on
		// it.
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		this.SkipWhitespace(reader);
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.LocalName == Spire.CompoundFile.Doc.ClipboardData.b("\u05c5ع", 10))
			{
				return;
			}
			if (reader.NodeType == System.Xml.XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == Spire.CompoundFile.Doc.ClipboardData.b("أع", 10))
				{
					// IsHybrid is only ever switched on here. Any other attribute value leaves it
					// unchanged.
					if (reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("\u05c3ع", 10), Spire.CompoundFile.Doc.ClipboardData.b("\u05c3ع", 10)) == Spire.CompoundFile.Doc.ClipboardData.b("؃ع", 10))
					{
						listStyle.IsHybrid = true;
					}
				}
				else if (localName == Spire.CompoundFile.Doc.ClipboardData.b("\u05ce؉", 10))
				{
					listStyle.BaseListStyleName = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("\u05c7ع", 10), Spire.CompoundFile.Doc.ClipboardData.b("ժع", 10));
				}
				else if (localName == Spire.CompoundFile.Doc.ClipboardData.b("\u05c1ع", 10))
				{
					listStyle.StyleLink = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("\u05c7ع", 10), Spire.CompoundFile.Doc.ClipboardData.b("ժع", 10));
				}
				else if (localName == Spire.CompoundFile.Doc.ClipboardData.b("\u05c0ع", 10))
				{
					// Each level is appended before it is filled, so level order in Levels follows
					// the order of the level elements.
					WelriTec.Documents.ListLevel listLevel = new WelriTec.Documents.ListLevel(listStyle);
					listStyle.Levels.AddLevel(listLevel);
					this.ReadListLevel(reader, listLevel);
				}
			}
			reader.Read();
			this.SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Fills one level from its child elements. Names that are not in the lookup table are ignored.
	/// </summary>
	private void ReadListLevel(System.Xml.XmlReader reader, WelriTec.Documents.ListLevel listLevel)
	{
		if (listLevel == null)
		{
			throw new System.ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("\u05e9؟", 11));
		}
		if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("\u05e5؟", 11))
		{
			throw new System.Xml.XmlException(Spire.CompoundFile.Doc.ClipboardData.b("\u05e6؟", 11) + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		this.SkipWhitespace(reader);
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.LocalName == Spire.CompoundFile.Doc.ClipboardData.b("\u05e8؟", 11))
			{
				return;
			}
			if (reader.NodeType == System.Xml.XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName != null)
				{
					// The name-to-index table lives in the static LookupTables.patternIndexes and
					// is built on the first call, then reused by every later call. It maps twelve
					// names to the cases 0 to 11 of the switch below.
					if (LookupTables.patternIndexes == null)
					{
						System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(12);
						dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("\u05ab؟", 11), 0);
						dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("\u05ac؟", 11), 1);
						dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("\u05ad؟", 11), 2);
						dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("\u05ae؟", 11), 3);
						dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("\u05af؟", 11), 4);
						dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("ذ؟", 11), 5);
						dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("ر؟", 11), 6);
						dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("ز؟", 11), 7);
						dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("س؟", 11), 8);
						dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("ش؟", 11), 9);
						dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("ص؟", 11), 10);
						dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("ض؟", 11), 11);
						LookupTables.patternIndexes = dictionary;
					}
					int index;
					if (LookupTables.patternIndexes.TryGetValue(localName, out index))
					{
						switch (index)
						{
						case 0:
							// int.Parse throws if the attribute is missing or is not an integer,
							// and this aborts reading the level.
							listLevel.StartAt = int.Parse(reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("\u05a7ؽ", 11), Spire.CompoundFile.Doc.ClipboardData.b("\u05a7ؽ", 11)));
							break;
						case 1:
							this.ReadParagraphFormat(reader, listLevel.ParagraphFormat);
							break;
						case 2:
							this.ReadRunProperties(reader, listLevel.CharacterFormat);
							break;
						case 3:
							listLevel.IsLegalStyleNumbering = true;
							break;
						case 4:
						{
							string restart = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("\u05a6ؿ", 11), Spire.CompoundFile.Doc.ClipboardData.b("\u05aaؿ", 11));
							// NoRestartByHigher is only set for one specific attribute value. Any
							// other value leaves it as it was.
							if (restart == Spire.CompoundFile.Doc.ClipboardData.b("\u05b1ؿ", 11))
							{
								listLevel.NoRestartByHigher = true;
							}
							break;
						}
						case 5:
						{
							string styleId = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("\u05a6ؿ", 11), Spire.CompoundFile.Doc.ClipboardData.b("\u05aaؿ", 11));
							// The style reference is resolved through the map from GetStyleNames.
							// An identifier that is not in the map leaves ParaStyleName unset.
							if (this.GetStyleNames().ContainsKey(styleId))
							{
								listLevel.ParaStyleName = this.GetStyleNames()[styleId];
							}
							break;
						}
						case 6:
						{
							string pictureId = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("\u05a6ؿ", 11), Spire.CompoundFile.Doc.ClipboardData.b("\u05aaؿ", 11));
							// A picture bullet is attached only when its identifier is already
							// present in the GetPictures collection.
							if (this.GetPictures().ContainsKey(pictureId))
							{
								listLevel.PicBullet = this.GetPictures()[pictureId];
							}
							break;
						}
						case 7:
						{
							string text = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("\u05e5ؽ", 11), Spire.CompoundFile.Doc.ClipboardData.b("\u05e5ؽ", 11));
							// Text attributes are converted to enum values by helper parsers, and
							// this pattern repeats for the alignment and follow-character cases.
							listLevel.PatternType = this.ParsePatternType(text);
							break;
						}
						case 8:
						{
							string levelText = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("\u05f4غ", 11), Spire.CompoundFile.Doc.ClipboardData.b("؉غ", 11));
							// ApplyLevelText stores the raw level text on the level, and any
							// interpretation of it is left to that helper.
							this.ApplyLevelText(listLevel, levelText);
							break;
						}
						case 9:
						{
							string s = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("\u05c1ع", 11), Spire.CompoundFile.Doc.ClipboardData.b("\u05c1ع", 11));
							listLevel.NumberAlignment = this.ParseNumberAlignment(s);
							break;
						}
						case 10:
						{
							string followCharacter = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("\u05d0ؼ", 11), Spire.CompoundFile.Doc.ClipboardData.b("ׂؼ", 11));
							listLevel.FollowCharacter = this.ParseFollowCharacter(followCharacter);
							break;
						}
						case 11:
							// The legacy child is handed to a dedicated reader together with the
							// level, instead of a single attribute being read here.
							this.ReadLegacyLevel(reader, listLevel);
							break;
						}
					}
				}
			}
			reader.Read();
			this.SkipWhitespace(reader);
		}
	}
}
