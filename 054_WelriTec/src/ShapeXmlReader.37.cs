/*
 * Fills a ListLevel from one "lvl" XML element by walking its child elements in document order.
 * Each child's local name is mapped to an index through a static dictionary, built on first use,
 * and a switch applies it to the level. Some cases read attributes directly, some hand off to
 * format readers, and some resolve ids against style and picture tables. The level text is split
 * into number prefix and suffix, and how it is applied depends on the pattern type already set on
 * the level.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WelriTec.Documents;

internal partial class ShapeXmlReader : IDisposable
{
	private void ReadListLevel(XmlReader reader, ListLevel listLevel)
	{
		if (listLevel == null)
		{
			throw new ArgumentException("schema error");
		}
		if (reader.LocalName != "lvl")
		{
			throw new XmlException("SanityError: Unexpected element inside lvl element: " + reader.LocalName);
		}
		// An empty lvl element leaves the level unchanged.
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		SkipWhitespace(reader);
		// The loop ends at the first end element, or at any node whose local name is "lvl".
		while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != "lvl")
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName != null)
				{
					// The name table is built once and cached in a static field, so later calls
					// only look it up; names not in the table are skipped.
					if (AlignmentLookup.vzd == null)
					{
						Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
						dictionary.Add("startat", 0);
						dictionary.Add("parastyle", 1);
						dictionary.Add("charstyle", 2);
						dictionary.Add("listnumberstyle", 3);
						dictionary.Add("defaultformatting", 4);
						dictionary.Add("pict", 5);
						dictionary.Add("legacy", 6);
						dictionary.Add("trailingcharacter", 7);
						dictionary.Add("numberalignment", 8);
						dictionary.Add("listnumberfieldname", 9);
						dictionary.Add("isLegalNumberingStyle", 10);
						dictionary.Add("legacyspace", 11);
						AlignmentLookup.vzd = dictionary;
					}
					int value;
					if (AlignmentLookup.vzd.TryGetValue(localName, out value))
					{
						switch (value)
						{
						case 0:
							// int.Parse throws if the val attribute is missing or not an integer.
							listLevel.StartAt = int.Parse(reader.GetAttribute("val", ""));
							break;
						case 1:
							ReadParagraphProperties(reader, listLevel.ParagraphFormat);
							break;
						case 2:
							ReadCharacterFormat2(reader, listLevel.CharacterFormat);
							break;
						case 3:
							listLevel.IsLegalStyleNumbering = true;
							break;
						case 4:
						{
							string restart = reader.GetAttribute("val", "");
							// Only "0" sets NoRestartByHigher; any other value leaves it as it
							// was.
							if (restart == "0")
							{
								listLevel.NoRestartByHigher = true;
							}
							break;
						}
						case 5:
						{
							string styleId = reader.GetAttribute("val", "");
							// An id not found in the table leaves the property unchanged.
							if (GetStyleNameIds().ContainsKey(styleId))
							{
								listLevel.ParaStyleName = GetStyleNameIds()[styleId];
							}
							break;
						}
						case 6:
						{
							string pictureId = reader.GetAttribute("id", "");
							if (GetPictures().ContainsKey(pictureId))
							{
								listLevel.PicBullet = GetPictures()[pictureId];
							}
							break;
						}
						case 7:
						{
							string text = reader.GetAttribute("val", "");
							listLevel.PatternType = ParseListPatternType(text);
							break;
						}
						case 8:
						{
							string levelText = reader.GetAttribute("val", "");
							// This uses the PatternType already on the level, so the result
							// depends on whether the element that sets the pattern came earlier.
							ApplyLevelText(listLevel, levelText);
							break;
						}
						case 9:
						{
							string alignment = reader.GetAttribute("val", "");
							listLevel.NumberAlignment = ParseNumberAlignment(alignment);
							break;
						}
						case 10:
						{
							string attribute = reader.GetAttribute("w", "");
							listLevel.FollowCharacter = ParseFollowCharacter(attribute);
							break;
						}
						case 11:
							ReadLegacyAttributes(reader, listLevel);
							break;
						}
					}
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	private void ReadLegacyAttributes(XmlReader reader, ListLevel listLevel)
	{
		string attribute = reader.GetAttribute("is_legal", "");
		// A missing attribute (null) matches none of these, so Word6Legacy becomes true.
		if (attribute == "off" || attribute == "false" || attribute == "0")
		{
			listLevel.Word6Legacy = false;
		}
		else
		{
			listLevel.Word6Legacy = true;
		}
		attribute = reader.GetAttribute("spaces", "");
		// The value is parsed with the current culture and truncated, so "12.7" gives 12; a
		// missing attribute makes float.Parse throw.
		listLevel.LegacySpace = (int)float.Parse(attribute, NumberStyles.Number);
		attribute = reader.GetAttribute("indent", "");
		listLevel.LegacyIndent = (int)float.Parse(attribute, NumberStyles.Number);
	}

	private FollowCharacterType ParseFollowCharacter(string value)
	{
		// Any value but "0" or "1", null included, gives Nothing.
		switch (value)
		{
		case "0":
			return FollowCharacterType.Tab;
		case "1":
			return FollowCharacterType.Space;
		default:
			return FollowCharacterType.Nothing;
		}
	}

	private ListNumberAlignment ParseNumberAlignment(string value)
	{
		// Any value but "1" or "2", null included, gives Left.
		switch (value)
		{
		case "2":
			return ListNumberAlignment.Center;
		case "1":
			return ListNumberAlignment.Right;
		default:
			return ListNumberAlignment.Left;
		}
	}

	private void ApplyLevelText(ListLevel listLevel, string levelText)
	{
		if (listLevel.PatternType != ListPatternType.Bullet)
		{
			listLevel.LevelText = levelText;
			// LevelNumber is zero-based, so for level 0 the marker searched for is ".1"; for
			// "(.1)" the prefix is "(" and the suffix, taken two characters after the marker, is
			// ")".
			int levelNumber = listLevel.LevelNumber + 1;
			string text = "." + levelNumber.ToString();
			int num = levelText.IndexOf(text);
			// With no marker, only LevelText is set and the prefix and suffix keep their previous
			// values.
			if (num == -1)
			{
				return;
			}
			listLevel.NumberPrefix = levelText.Substring(0, num);
			listLevel.NumberPrefix = NormalizeNumberPrefix(listLevel.NumberPrefix);
			// Skipping two characters assumes a one-digit level number.
			int num2 = num + 2;
			listLevel.NumberSufix = levelText.Substring(num2, levelText.Length - num2);
		}
		else
		{
			listLevel.BulletCharacter = levelText;
		}
	}

	private string NormalizeNumberPrefix(string prefix)
	{
		if (prefix == null || prefix == string.Empty)
		{
			return prefix;
		}
		string text = prefix;
		string[] array = new string[9] { "%", "|", "\\", "/", "<", ">", ":", "*", "\"" };
		string[] array2 = new string[9] { "?%?", "?|?", "?\\?", "?/?", "?<?", "?>?", "?:?", "?*?", "?\"?" };
		// Each of the nine characters is wrapped in question marks, so "a/b" becomes "a?/?b"; the
		// inserted "?" is not in the list, so nothing is wrapped twice.
		for (int i = 0; i < array.Length; i++)
		{
			text = text.Replace(array[i], array2[i]);
		}
		return text;
	}
}
