/*
 * Reads one list-level XML element into a ListLevel object. ReadListLevel walks the element's
 * child elements and looks up each child's local name in a shared table that maps names to cases 0
 * to 11. Most cases read one attribute and store it directly, or pass it through a parse helper or
 * ApplyLevelText. Some cases hand the reader to ReadParagraph, ReadRunProperties or
 * ReadLegacyAttributes instead. Each GetAttribute call passes a value from attributeDefaults as
 * the namespace URI.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WelriTec.Documents;

partial class sprᵮ
{
	/// <summary>
	/// Expects the reader to be on the level's start tag. An empty element returns at once and
	/// leaves the level unchanged.
	/// </summary>
	private void ReadListLevel(XmlReader reader, ListLevel level)
	{
		if (level == null)
		{
			throw new ArgumentException(WelriTec.Collections.ColumnCollection.b("", 11));
		}
		if (reader.LocalName != WelriTec.Collections.ColumnCollection.b("", 11))
		{
			throw new XmlException(string.Concat(WelriTec.Collections.ColumnCollection.b("", 11), reader.LocalName));
		}
		// A self-closing element has no children and no end tag, so the scan loop below could not
		// find its end.
		if (reader.IsEmptyElement)
		{
			return;
		}
		// The element's own name is saved because the loop stops when it meets that name again,
		// which is normally the closing tag.
		string elementName = reader.LocalName;
		reader.Read();
		SkipToElement(reader);
		// The loop also stops at EOF, so a truncated document ends the scan without an exception.
		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				int index;
				if (name != null)
				{
					// The table is built lazily on first use and then cached in LookupTables, so
					// every later call reuses it. The case numbers added here must match the
					// switch below.
					if (LookupTables.AttributeIndexes == null)
					{
						Dictionary<string, int> indexes = new Dictionary<string, int>(12);
						indexes.Add(WelriTec.Collections.ColumnCollection.b("", 11), 0);
						indexes.Add(WelriTec.Collections.ColumnCollection.b("", 11), 1);
						indexes.Add(WelriTec.Collections.ColumnCollection.b("", 11), 2);
						indexes.Add(WelriTec.Collections.ColumnCollection.b("", 11), 3);
						indexes.Add(WelriTec.Collections.ColumnCollection.b("", 11), 4);
						indexes.Add(WelriTec.Collections.ColumnCollection.b("", 11), 5);
						indexes.Add(WelriTec.Collections.ColumnCollection.b("", 11), 6);
						indexes.Add(WelriTec.Collections.ColumnCollection.b("", 11), 7);
						indexes.Add(WelriTec.Collections.ColumnCollection.b("", 11), 8);
						indexes.Add(WelriTec.Collections.ColumnCollection.b("", 11), 9);
						indexes.Add(WelriTec.Collections.ColumnCollection.b("", 11), 10);
						indexes.Add(WelriTec.Collections.ColumnCollection.b("", 11), 11);
						LookupTables.AttributeIndexes = indexes;
					}
					// Child names that are not in the table are skipped without error.
					if (LookupTables.AttributeIndexes.TryGetValue(name, out index))
					{
						switch (index)
						{
							case 0:
								// int.Parse uses the current culture and throws if the attribute
								// is missing or not an integer.
								level.StartAt = int.Parse(reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 11), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 11)]));
								break;
							case 1:
								ReadParagraph(reader, level.ParagraphFormat);
								break;
							case 2:
								ReadRunProperties(reader, level.CharacterFormat);
								break;
							case 3:
								// Only the presence of this child matters; none of its attributes
								// are read.
								level.IsLegalStyleNumbering = true;
								break;
							case 4:
								{
									string restartValue = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 11), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 11)]);
									// Only one value sets the flag. Any other value leaves
									// NoRestartByHigher as it was rather than resetting it to
									// false.
									if (restartValue == WelriTec.Collections.ColumnCollection.b("", 11))
									{
										level.NoRestartByHigher = true;
									}
									break;
								}
							case 5:
								{
									string styleId = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 11), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 11)]);
									// Known style ids are translated through StyleNameIds(); an
									// unknown id is kept as the name unchanged.
									if (StyleNameIds().ContainsKey(styleId))
									{
										level.ParaStyleName = StyleNameIds()[styleId];
									}
									else
									{
										level.ParaStyleName = styleId;
									}
									break;
								}
							case 6:
								{
									string pictureId = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 11), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 11)]);
									// If the picture id is not found, PicBullet keeps its previous
									// value.
									if (Pictures().ContainsKey(pictureId))
									{
										level.PicBullet = Pictures()[pictureId];
									}
									break;
								}
							case 7:
								{
									string patternValue = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 11), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 11)]);
									level.PatternType = ToListPatternType(patternValue);
									break;
								}
							case 8:
								{
									string levelText = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 11), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 11)]);
									// ApplyLevelText checks PatternType. If this child comes
									// before the pattern child in the document, the check sees
									// whatever PatternType held before.
									ApplyLevelText(level, levelText);
									break;
								}
							case 9:
								{
									string alignmentValue = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 11), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 11)]);
									level.NumberAlignment = ParseNumberAlignment(alignmentValue);
									break;
								}
							case 10:
								{
									string followValue = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 11), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 11)]);
									level.FollowCharacter = ParseFollowCharacter(followValue);
									break;
								}
							case 11:
								ReadLegacyAttributes(reader, level);
								break;
						}
					}
				}
			}
			// Runs after every node, including after the cases that passed the reader to another
			// reader method.
			reader.Read();
			SkipToElement(reader);
		}
	}

	/// <summary>
	/// Sets Word6Legacy to false only for three specific values; any other value, or a missing
	/// attribute, makes it true. The two numbers are parsed as floats in the current culture and
	/// truncated toward zero, so "12.7" becomes 12 and "-3.5" becomes -3. A missing attribute makes
	/// float.Parse throw.
	/// </summary>
	private void ReadLegacyAttributes(XmlReader reader, ListLevel level)
	{
		string value = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 14), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 14)]);
		if (value == WelriTec.Collections.ColumnCollection.b("", 14)
			|| value == WelriTec.Collections.ColumnCollection.b("", 14)
			|| value == WelriTec.Collections.ColumnCollection.b("", 14))
		{
			level.Word6Legacy = false;
		}
		else
		{
			level.Word6Legacy = true;
		}
		value = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 14), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 14)]);
		level.LegacySpace = (int)float.Parse(value, NumberStyles.Number);
		value = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 14), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 14)]);
		level.LegacyIndent = (int)float.Parse(value, NumberStyles.Number);
	}

	/// <summary>
	/// Returns Nothing both for a null value and for any value that matches neither comparison.
	/// </summary>
	private FollowCharacterType ParseFollowCharacter(string value)
	{
		if (value == null)
		{
			return FollowCharacterType.Nothing;
		}
		if (value == WelriTec.Collections.ColumnCollection.b("", 19))
		{
			return FollowCharacterType.Tab;
		}
		if (value == WelriTec.Collections.ColumnCollection.b("", 19))
		{
			return FollowCharacterType.Space;
		}
		return FollowCharacterType.Nothing;
	}

	/// <summary>
	/// Returns Left both for a null value and for any value that matches neither comparison.
	/// </summary>
	private ListNumberAlignment ParseNumberAlignment(string value)
	{
		if (value == null)
		{
			return ListNumberAlignment.Left;
		}
		if (value == WelriTec.Collections.ColumnCollection.b("", 5))
		{
			return ListNumberAlignment.Center;
		}
		if (value == WelriTec.Collections.ColumnCollection.b("", 5))
		{
			return ListNumberAlignment.Right;
		}
		return ListNumberAlignment.Left;
	}

	/// <summary>
	/// For bullet patterns the whole text becomes the bullet character. Otherwise the text is split
	/// around the placeholder for this level into a prefix and a suffix.
	/// </summary>
	private void ApplyLevelText(ListLevel level, string text)
	{
		if (level.PatternType == ListPatternType.Bullet)
		{
			level.BulletCharacter = text;
			return;
		}
		level.LevelText = text;
		// LevelNumber is zero-based, so level 0 searches for the marker followed by "1".
		int levelNumber = level.LevelNumber + 1;
		string placeholder = WelriTec.Collections.ColumnCollection.b("", 6) + levelNumber.ToString();
		int placeholderIndex = text.IndexOf(placeholder);
		if (placeholderIndex != -1)
		{
			level.NumberPrefix = text.Substring(0, placeholderIndex);
			level.NumberPrefix = CleanNumberPrefix(level.NumberPrefix);
			// The suffix starts two characters after the placeholder's start. For example, if the
			// placeholder is found at index 1 of a five-character text, the prefix is text[0..1)
			// and the suffix is text[3..5).
			int suffixStart = placeholderIndex + 2;
			level.NumberSufix = text.Substring(suffixStart, text.Length - suffixStart);
			return;
		}
		// With no placeholder, the whole text is kept as the prefix and the suffix is left
		// untouched. Null or empty text clears both the prefix and the suffix.
		level.NoPlaceholder = true;
		if (string.IsNullOrEmpty(text))
		{
			level.NumberPrefix = null;
			level.NumberSufix = null;
		}
		else
		{
			level.NumberPrefix = text;
		}
		level.NoLevelText = true;
	}

	/// <summary>
	/// Null and empty input are returned as they are. Only prefixes taken from before a placeholder
	/// pass through this method.
	/// </summary>
	private string CleanNumberPrefix(string prefix)
	{
		if (prefix == null || prefix == string.Empty)
		{
			return prefix;
		}
		string result = prefix;
		// The replacements run in sequence, so each one sees the output of the ones before it;
		// reordering them can change the result.
		result = result.Replace(WelriTec.Collections.ColumnCollection.b("", 10), WelriTec.Collections.ColumnCollection.b("", 10));
		result = result.Replace(WelriTec.Collections.ColumnCollection.b("", 10), WelriTec.Collections.ColumnCollection.b("", 10));
		result = result.Replace(WelriTec.Collections.ColumnCollection.b("", 10), WelriTec.Collections.ColumnCollection.b("", 10));
		result = result.Replace(WelriTec.Collections.ColumnCollection.b("", 10), WelriTec.Collections.ColumnCollection.b("", 10));
		result = result.Replace(WelriTec.Collections.ColumnCollection.b("", 10), WelriTec.Collections.ColumnCollection.b("", 10));
		result = result.Replace(WelriTec.Collections.ColumnCollection.b("", 10), WelriTec.Collections.ColumnCollection.b("", 10));
		result = result.Replace(WelriTec.Collections.ColumnCollection.b("", 10), WelriTec.Collections.ColumnCollection.b("", 10));
		result = result.Replace(WelriTec.Collections.ColumnCollection.b("", 10), WelriTec.Collections.ColumnCollection.b("", 10));
		result = result.Replace(WelriTec.Collections.ColumnCollection.b("", 10), WelriTec.Collections.ColumnCollection.b("", 10));
		return result;
	}
}
