/*
 * Fills a ListLevel from one list-level XML element by walking its children with an XmlReader and
 * sending each child, by local name, through a lazily built lookup table to a handler. Handlers
 * read attributes qualified through namespaceUris, resolve ids through StyleIds() and Pictures(),
 * and parse values into enum members or numbers. ParseLevelText splits the level text around the
 * current level's placeholder, and ConvertNumberPrefix rewrites the prefix part. Every loop moves
 * on with Read then SkipToElement and stops at the next node whose local name equals the parent's,
 * or at end of input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using System.Xml;

internal partial class sprἱ : IDisposable
{
	/// <summary>
	/// The reader must sit on the level's start element: a null level raises ArgumentException, and
	/// any other element name raises XmlException carrying the name found. An empty element leaves
	/// the level unchanged.
	/// </summary>
	void ReadListLevel(XmlReader reader, ListLevel level)
	{
		if (level == null)
		{
			throw new ArgumentException(BookmarkStart.b("", 10));
		}
		if (reader.LocalName != BookmarkStart.b("", 10))
		{
			throw new XmlException(BookmarkStart.b("", 10) + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string localName = reader.LocalName;
		reader.Read();
		SkipToElement(reader);
		// The loop stops at the first node sharing the parent's local name, normally its end tag.
		while (reader.LocalName != localName && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				int index;
				if (name != null)
				{
					// The table is built on first use, kept in a shared static field and reused.
					// Its 13 entries map names to case indices 0 through 12. Names not in it are
					// skipped.
					if (KeywordTables.TokenTable085 == null)
					{
						Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
						dictionary.Add(BookmarkStart.b("", 10), 0);
						dictionary.Add(BookmarkStart.b("", 10), 1);
						dictionary.Add(BookmarkStart.b("", 10), 2);
						dictionary.Add(BookmarkStart.b("", 10), 3);
						dictionary.Add(BookmarkStart.b("", 10), 4);
						dictionary.Add(BookmarkStart.b("", 10), 5);
						dictionary.Add(BookmarkStart.b("", 10), 6);
						dictionary.Add(BookmarkStart.b("", 10), 7);
						dictionary.Add(BookmarkStart.b("", 10), 8);
						dictionary.Add(BookmarkStart.b("", 10), 9);
						dictionary.Add(BookmarkStart.b("", 10), 10);
						dictionary.Add(BookmarkStart.b("", 10), 11);
						dictionary.Add(BookmarkStart.b("", 10), 12);
						KeywordTables.TokenTable085 = dictionary;
					}
					if (KeywordTables.TokenTable085.TryGetValue(name, out index))
					{
						switch (index)
						{
						case 0:
							// int.Parse throws ArgumentNullException if the attribute is absent
							// and FormatException if it is not an integer.
							level.StartAt = int.Parse(reader.GetAttribute(BookmarkStart.b("", 10), namespaceUris[BookmarkStart.b("", 10)]));
							break;
						case 1:
							ReadParagraphProperties(reader, level.ParagraphFormat);
							break;
						case 2:
							ReadCharacterFormat(reader, level.CharacterFormat);
							break;
						case 3:
							// The element's presence alone sets the flag; none of its attributes
							// are read.
							level.IsLegalStyleNumbering = true;
							break;
						case 4:
						{
							string value = reader.GetAttribute(BookmarkStart.b("", 10), namespaceUris[BookmarkStart.b("", 10)]);
							if (value == BookmarkStart.b("", 10))
							{
								level.NoRestartByHigher = true;
							}
							break;
						}
						case 5:
						{
							string text2 = reader.GetAttribute(BookmarkStart.b("", 10), namespaceUris[BookmarkStart.b("", 10)]);
							// A known id is replaced by its mapped value from StyleIds(); an
							// unknown id is stored as read.
							if (!StyleIds().ContainsKey(text2))
							{
								level.ParaStyleName = text2;
							}
							else
							{
								level.ParaStyleName = StyleIds()[text2];
							}
							break;
						}
						case 6:
						{
							string pictureId = reader.GetAttribute(BookmarkStart.b("", 10), namespaceUris[BookmarkStart.b("", 10)]);
							// An unknown picture id leaves PicBullet as it was.
							if (Pictures().ContainsKey(pictureId))
							{
								level.PicBullet = Pictures()[pictureId];
							}
							break;
						}
						case 7:
						{
							string pattern = reader.GetAttribute(BookmarkStart.b("", 10), namespaceUris[BookmarkStart.b("", 10)]);
							level.PatternType = GetListPattern(pattern);
							break;
						}
						case 8:
							ReadCustomNumberFormat(reader, level);
							break;
						case 9:
						{
							string text = reader.GetAttribute(BookmarkStart.b("", 10), namespaceUris[BookmarkStart.b("", 10)]);
							// ParseLevelText branches on PatternType, so the result depends on
							// whether the pattern child came before this one.
							ParseLevelText(level, text);
							break;
						}
						case 10:
						{
							string alignment = reader.GetAttribute(BookmarkStart.b("", 10), namespaceUris[BookmarkStart.b("", 10)]);
							level.NumberAlignment = ParseNumberAlignment(alignment);
							break;
						}
						case 11:
						{
							string followCharacter = reader.GetAttribute(BookmarkStart.b("", 10), namespaceUris[BookmarkStart.b("", 10)]);
							level.FollowCharacter = ParseFollowCharacter(followCharacter);
							break;
						}
						case 12:
							ReadLegacySettings(reader, level);
							break;
						}
					}
				}
			}
			reader.Read();
			SkipToElement(reader);
		}
	}

	/// <summary>
	/// Child names are lowercased before comparison. One attribute value switches the level to a
	/// custom pattern with a fresh builder, and a second attribute then picks a leading-zero
	/// format. Any other value only extends a level that is already custom.
	/// </summary>
	void ReadCustomNumberFormat(XmlReader reader, ListLevel level)
	{
		if (reader.IsEmptyElement)
		{
			return;
		}
		string localName = reader.LocalName;
		reader.Read();
		SkipToElement(reader);
		while (reader.LocalName != localName && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string elementName = reader.LocalName.ToLower();
				if (elementName == BookmarkStart.b("", 7))
				{
					string text = reader.GetAttribute(BookmarkStart.b("", 7), namespaceUris[BookmarkStart.b("", 7)]);
					if (text == BookmarkStart.b("", 7))
					{
						level.PatternType = ListPatternType.CustomType;
						level.CustomPattern = new CustomPatternBuilder();
						string text2 = reader.GetAttribute(BookmarkStart.b("", 7), namespaceUris[BookmarkStart.b("", 7)]);
						if (text2 == BookmarkStart.b("", 7))
						{
							level.CustomPattern.ᜀ(ListPatternFormat.LeadingTwoZero);
						}
						else if (text2 == BookmarkStart.b("", 7))
						{
							level.CustomPattern.ᜀ(ListPatternFormat.LeadingThreedZero);
						}
						else if (text2 == BookmarkStart.b("", 7))
						{
							level.CustomPattern.ᜀ(ListPatternFormat.LeadingFourZero);
						}
					}
					else if (text != BookmarkStart.b("", 7) && level.PatternType == ListPatternType.CustomType)
					{
						// Runs only after an earlier child set CustomType, so CustomPattern
						// already holds a builder.
						level.CustomPattern.ᜀ(GetListPattern(text));
					}
				}
			}
			reader.Read();
			SkipToElement(reader);
		}
	}

	void ReadLegacySettings(XmlReader reader, ListLevel level)
	{
		// Word6Legacy is false when the attribute equals one of three values, and true otherwise,
		// including when it is absent.
		string number = reader.GetAttribute(BookmarkStart.b("", 17), namespaceUris[BookmarkStart.b("", 17)]);
		if (number == BookmarkStart.b("", 17) || number == BookmarkStart.b("", 17) || number == BookmarkStart.b("", 17))
		{
			level.Word6Legacy = false;
		}
		else
		{
			level.Word6Legacy = true;
		}
		number = reader.GetAttribute(BookmarkStart.b("", 17), namespaceUris[BookmarkStart.b("", 17)]);
		// The value is parsed as a float in the current culture and truncated toward zero, so 12.7
		// becomes 12. A missing attribute throws.
		level.LegacySpace = (int)float.Parse(number, NumberStyles.Number);
		number = reader.GetAttribute(BookmarkStart.b("", 17), namespaceUris[BookmarkStart.b("", 17)]);
		level.LegacyIndent = (int)float.Parse(number, NumberStyles.Number);
	}

	FollowCharacterType ParseFollowCharacter(string value)
	{
		// A null or unrecognized value falls back to Nothing.
		if (value == null)
		{
			return FollowCharacterType.Nothing;
		}
		if (value == BookmarkStart.b("", 3))
		{
			return FollowCharacterType.Tab;
		}
		if (value == BookmarkStart.b("", 3))
		{
			return FollowCharacterType.Space;
		}
		return FollowCharacterType.Nothing;
	}

	ListNumberAlignment ParseNumberAlignment(string value)
	{
		// A null or unrecognized value falls back to Left.
		if (value == null)
		{
			return ListNumberAlignment.Left;
		}
		if (value == BookmarkStart.b("", 14))
		{
			return ListNumberAlignment.Center;
		}
		if (value == BookmarkStart.b("", 14))
		{
			return ListNumberAlignment.Right;
		}
		return ListNumberAlignment.Left;
	}

	void ParseLevelText(ListLevel level, string text)
	{
		// Bullet levels keep the text only as the bullet character, and prefix and suffix stay
		// untouched.
		if (level.PatternType == ListPatternType.Bullet)
		{
			level.BulletCharacter = text;
			return;
		}
		level.LevelText = text;
		// The placeholder is a fixed marker followed by the one-based level number, so LevelNumber
		// 0 looks for the marker followed by 1.
		int levelNumber = level.LevelNumber + 1;
		string placeholder = BookmarkStart.b("", 17) + levelNumber.ToString();
		int num = (text == null) ? -1 : text.IndexOf(placeholder);
		if (num == -1)
		{
			// Without a placeholder, the whole text becomes the prefix, or both prefix and suffix
			// become null when the text is null or empty.
			level.NoPlaceholder = true;
			if (string.IsNullOrEmpty(text))
			{
				ListLevel listLevel = level;
				ListLevel listLevel2 = level;
				string numberSufix = null;
				listLevel2.NumberSufix = null;
				listLevel.NumberPrefix = numberSufix;
			}
			else
			{
				level.NumberPrefix = text;
			}
			level.NoLevelText = true;
			return;
		}
		level.NumberPrefix = text.Substring(0, num);
		level.NumberPrefix = ConvertNumberPrefix(level.NumberPrefix);
		// The suffix starts two characters past the match. For example, a placeholder found at
		// index 1 gives a prefix of one character and a suffix from index 3 on.
		int num2 = num + 2;
		level.NumberSufix = text.Substring(num2, text.Length - num2);
	}

	string ConvertNumberPrefix(string value)
	{
		// Null and empty input are returned unchanged.
		if (value == null || value == string.Empty)
		{
			return value;
		}
		string text = value;
		// The nine replacements run in this order, each on the previous result, so reordering
		// changes the output whenever one replacement produces text another one searches for.
		text = text.Replace(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
		text = text.Replace(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
		text = text.Replace(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
		text = text.Replace(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
		text = text.Replace(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
		text = text.Replace(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
		text = text.Replace(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
		text = text.Replace(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
		text = text.Replace(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
		return text;
	}
}
