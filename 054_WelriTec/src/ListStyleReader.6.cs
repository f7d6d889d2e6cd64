/*
 * Reads list definitions from a child-element stream into a Document. ReadLists walks the
 * top-level children and hands picture bullets, list styles and list instances to their own
 * readers, all of which pull from the one DocFieldReader that storage returns. Picture bullets are
 * cached in a static dictionary keyed by their numeric id. List styles are built level by level
 * and recorded in storage by style id, and list instances then turn those ids into style names and
 * attach level overrides. Input order matters: a picture bullet must come before any level that
 * cites it, and a style before any instance that refers to it.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class ListStyleReader
{
	/// <summary>
	/// Picture bullets read so far, keyed by the decimal string of their id, so that ReadListLevel
	/// can find them from a level's PicBulletId. The field is static, so it is shared by every call
	/// and emptied at the end of ReadLists.
	/// </summary>
	private static System.Collections.Generic.Dictionary<string, DocPicture> pictureBullets;

	private ListStyleReader()
	{
	}

	/// <summary>
	/// Dispatches each child name to one of three readers. Each reader takes the same reader object
	/// from storage and consumes its own subtree before this loop tests again.
	/// </summary>
	internal static void ReadLists(VbaStorageReader storage)
	{
		string text;
		DocFieldReader reader = storage.__nb17ef6d19c7a5b1ee83b907c();
		while (reader.jgl(BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 2)))
		{
			text = reader.jgd();
			if (text == BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 2))
			{
				ReadPictureBullet(storage);
			}
			else if (text == BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 2))
			{
				ReadListStyle(storage);
			}
			else if (text == BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 2))
			{
				ReadListInstance(storage);
			}
			else
			{
				// Names with no matching reader go to the no-argument jgl() before the loop
				// continues.
				reader.jgl();
			}
		}
		// Emptying the cache here keeps bullet ids from one run from resolving levels in the next.
		pictureBullets.Clear();
	}

	private static void ReadPictureBullet(VbaStorageReader storage)
	{
		DocFieldReader reader = storage.__nb17ef6d19c7a5b1ee83b907c();
		// The bullet id comes from jge with a default of 0, so a bullet with no id is stored under
		// "0".
		int num = reader.jge(BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 15), 0);
		while (reader.jgl(BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 15)))
		{
			string text = reader.jgd();
			if (text == BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 15))
			{
				ShapeObject shapeObject = ShapeAttributeMapper.abim(storage) as ShapeObject;
				if (shapeObject != null)
				{
					DocPicture imageData = shapeObject.ImageData;
					// Dictionary.Add throws ArgumentException if two bullets share an id. A child
					// that does not yield a ShapeObject adds nothing, so a later level citing that
					// id fails its lookup.
					pictureBullets.Add(num.ToString(), imageData);
				}
			}
			else
			{
				reader.jgl();
			}
		}
	}

	/// <summary>
	/// Collects the style's attributes, creates the ListStyle either at its first level or after
	/// the loop, then registers it with the document and with the storage maps.
	/// </summary>
	private static void ReadListStyle(VbaStorageReader storage)
	{
		DocFieldReader reader = storage.__nb17ef6d19c7a5b1ee83b907c();
		int styleId = 0;
		bool firstValueSet = false;
		int firstValue = 0;
		ListTemplateKind templateKind = ListTemplateKind.HybridMultilevel;
		int secondValue = 0;
		string styleName = null;
		string baseStyleName = null;
		string styleLink = string.Empty;
		ListStyle listStyle = null;
		string text;
		// The attribute pass runs before the child loop, so styleId is known before any level is
		// read.
		while (reader.jgo())
		{
			text = reader.jgd();
			if (text == BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 10))
			{
				styleId = reader.jgg();
			}
		}
		int levelIndex = 0;
		while (reader.jgl(BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 10)))
		{
			if ((text = reader.jgd()) == null)
			{
				continue;
			}
			// The name-to-case table is built once, on first use, and kept in the static
			// LookupTables.ahud for every later style.
			if (LookupTables.ahud == null)
			{
				LookupTables.ahud = new System.Collections.Generic.Dictionary<string, int>(7)
				{
					{
						BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 10),
						0
					},
					{
						BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 10),
						1
					},
					{
						BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 10),
						2
					},
					{
						BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 10),
						3
					},
					{
						BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 10),
						4
					},
					{
						BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 10),
						5
					},
					{
						BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 10),
						6
					}
				};
			}
			if (!LookupTables.ahud.TryGetValue(text, out var value))
			{
				continue;
			}
			switch (value)
			{
			case 0:
				firstValueSet = true;
				firstValue = HtmlColorCodec.ParseHexColorValue(reader.ReadValueText());
				break;
			case 1:
				templateKind = ListEnumParser.kgk(reader.ReadValueText());
				break;
			case 2:
				secondValue = HtmlColorCodec.ParseHexColorValue(reader.ReadValueText());
				break;
			case 3:
				styleName = reader.ReadValueText();
				break;
			case 4:
				// Case 4 sets both the link and the base name. A later case 5 replaces only the
				// base name and leaves styleLink as it was.
				styleLink = (baseStyleName = reader.ReadValueText());
				break;
			case 5:
				baseStyleName = reader.ReadValueText();
				break;
			case 6:
			{
				// The style is created at the first level with the values read so far. Attributes
				// for cases 0–2 that arrive after the first level therefore do not reach the
				// constructor.
				if (listStyle == null)
				{
					listStyle = new ListStyle(storage.__n5feceb66ffc86f38d952786c(), firstValue, templateKind, secondValue);
				}
				ListLevel level = new ListLevel(listStyle);
				listStyle.Levels.cgs(level);
				int levelNumber = reader.jge(BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 10), 0);
				// A level numbered -1 after the first one resets level 0's pattern, text and
				// paragraph formatting, then calls jgl() on the reader instead of reading the
				// level's content.
				if (levelNumber == -1 && levelIndex > 0)
				{
					listStyle.Levels[0].PatternType = ListPatternType.None;
					listStyle.Levels[0].LevelText = string.Empty;
					listStyle.Levels[0].ParagraphFormat.ClearFormatting();
					storage.__nb17ef6d19c7a5b1ee83b907c().jgl();
				}
				else
				{
					// On the first level, -1 is read as level 0. The content is read into
					// Levels[levelNumber], which may not be the level just appended.
					if (levelNumber == -1)
					{
						levelNumber = 0;
					}
					ReadListLevel(listStyle.Levels[levelNumber], storage, levelIndex);
				}
				levelIndex++;
				break;
			}
			}
		}
		// With no levels, the style takes styleName. When levels were read, styleName is never
		// applied.
		if (listStyle == null)
		{
			listStyle = new ListStyle(storage.__n5feceb66ffc86f38d952786c(), firstValue, templateKind, secondValue);
			if (!string.IsNullOrEmpty(styleName))
			{
				listStyle.Name = styleName;
			}
			if (!string.IsNullOrEmpty(baseStyleName))
			{
				listStyle.BaseListStyleName = baseStyleName;
			}
			if (!string.IsNullOrEmpty(styleLink))
			{
				listStyle.StyleLink = styleLink;
			}
		}
		else
		{
			// The bulleted check only picks which prefix goes in front of the GUID.
			// AssignUniqueName later replaces this name in either case.
			bool allBulleted = IsAllBulleted(listStyle);
			string text3;
			if (!allBulleted)
			{
				string text4 = BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 10);
				System.Guid guid = System.Guid.NewGuid();
				text3 = text4 + guid.ToString();
			}
			else
			{
				string text5 = BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 10);
				System.Guid guid = System.Guid.NewGuid();
				text3 = text5 + guid.ToString();
			}
			listStyle.Name = text3;
			listStyle.ListType = (allBulleted ? ListType.Bulleted : ListType.Numbered);
			if (!string.IsNullOrEmpty(baseStyleName))
			{
				listStyle.BaseListStyleName = baseStyleName;
			}
			if (!string.IsNullOrEmpty(styleLink))
			{
				listStyle.StyleLink = styleLink;
			}
		}
		// aiss(styleId) is called only when case 0 never appeared among the children.
		if (!firstValueSet)
		{
			listStyle.aiss(styleId);
		}
		// Recording the base name lets ApplyStyleIds set ListStyleIstd later.
		if (baseStyleName != null)
		{
			storage.GetListStyleNames()[listStyle] = baseStyleName;
		}
		storage.__n5feceb66ffc86f38d952786c().ListStyles.Add(listStyle);
		UpdateListType(listStyle);
		AssignUniqueName(listStyle);
		// Runs after AssignUniqueName, so nvn holds the final name. ReadListInstance relies on
		// this mapping.
		storage.nvn()[styleId] = listStyle.Name;
	}

	/// <summary>
	/// Marks the style Bulleted unless some level has a non-Bullet pattern. With no levels it stays
	/// Bulleted, and with null Levels ListType is left unchanged.
	/// </summary>
	private static void UpdateListType(ListStyle listStyle)
	{
		if (listStyle.Levels != null)
		{
			listStyle.ListType = ListType.Bulleted;
			foreach (ListLevel level in listStyle.Levels)
			{
				if (level.PatternType != ListPatternType.Bullet)
				{
					listStyle.ListType = ListType.Numbered;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Replaces Name with a prefix plus a new GUID, chosen by ListType. Each call gives a different
	/// name.
	/// </summary>
	private static void AssignUniqueName(ListStyle listStyle)
	{
		if (listStyle.ListType == ListType.Numbered)
		{
			ListStyle obj = listStyle;
			string text = BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 4);
			System.Guid guid = System.Guid.NewGuid();
			obj.Name = text + guid.ToString();
		}
		else
		{
			ListStyle obj2 = listStyle;
			string text = BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 4);
			System.Guid guid = System.Guid.NewGuid();
			obj2.Name = text + guid.ToString();
		}
	}

	/// <summary>
	/// Returns true when every level is a Bullet pattern, including when there are no levels at
	/// all.
	/// </summary>
	private static bool IsAllBulleted(ListStyle listStyle)
	{
		bool result = true;
		int count = listStyle.Levels.Count;
		for (int i = 0; i < count; i++)
		{
			if (listStyle.Levels[i].PatternType != ListPatternType.Bullet)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Fills one level from its attributes and children. Attribute values read in the first loop
	/// are parsed but not stored on the level.
	/// </summary>
	private static void ReadListLevel(ListLevel level, VbaStorageReader storage, int levelIndex)
	{
		string text;
		DocFieldReader reader = storage.__nb17ef6d19c7a5b1ee83b907c();
		while (reader.jgo())
		{
			if ((text = reader.jgd()) == null)
			{
				continue;
			}
			if (text == BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 1))
			{
				HtmlColorCodec.ParseHexColorValue(reader.jgf());
			}
			else if (text == BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 1))
			{
				reader.ReadNextFlag();
			}
		}
		// StartAt is reset to 0 first, so a level without a start child ends with 0.
		level.StartAt = 0;
		while (reader.jgl(BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 1)))
		{
			if ((text = reader.jgd()) == null)
			{
				continue;
			}
			if (LookupTables.ahue == null)
			{
				LookupTables.ahue = new System.Collections.Generic.Dictionary<string, int>(12)
				{
					{
						BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 1),
						0
					},
					{
						BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 1),
						1
					},
					{
						BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 1),
						2
					},
					{
						BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 1),
						3
					},
					{
						BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 1),
						4
					},
					{
						BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 1),
						5
					},
					{
						BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 1),
						6
					},
					{
						BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 1),
						7
					},
					{
						BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 1),
						8
					},
					{
						BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 1),
						9
					},
					{
						BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 1),
						10
					},
					{
						BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 1),
						11
					}
				};
			}
			if (!LookupTables.ahue.TryGetValue(text, out var value))
			{
				continue;
			}
			switch (value)
			{
			case 0:
				level.StartAt = reader.ReadInt();
				break;
			case 1:
				level.PatternType = (ListPatternType)reader.ReadInt();
				break;
			case 2:
				// Only a value of 0 sets NoRestartByHigher. Any other value leaves the flag
				// unchanged.
				if (reader.ReadInt() == 0)
				{
					level.NoRestartByHigher = true;
				}
				break;
			case 3:
				level.ParaStyleName = reader.ReadValueText();
				break;
			case 4:
				level.IsLegalStyleNumbering = reader.ReadFlag();
				break;
			case 5:
				level.FollowCharacter = ListEnumParser.kgl(reader.ReadValueText());
				break;
			case 6:
				while (reader.jgo())
				{
					if (reader.jgd() != BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 1))
					{
						continue;
					}
					if (level.PatternType != ListPatternType.Bullet)
					{
						// For numbered levels the token is the placeholder followed by
						// LevelNumber+1. For example, LevelNumber 0 searches for the placeholder
						// followed by "1". If the token is not found, the prefix and suffix keep
						// their earlier values.
						string levelText = reader.jgf();
						level.LevelText = levelText;
						string placeholder = BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 1);
						int levelNumber = level.LevelNumber + 1;
						string token = placeholder + levelNumber.ToString();
						int index = levelText.IndexOf(token);
						if (index != -1)
						{
							level.NumberPrefix = reader.jgf().Substring(0, index);
							level.NumberPrefix = EscapePrefix(level.NumberPrefix);
							// The suffix starts two characters after the token's start. For
							// example, if the token is found at index 1, the suffix is the text
							// from index 3 to the end.
							int suffixStart = index + 2;
							level.NumberSufix = levelText.Substring(suffixStart, levelText.Length - suffixStart);
						}
					}
					else
					{
						level.BulletCharacter = reader.jgf();
					}
				}
				break;
			case 7:
				level.PicBulletId = (short)reader.ReadInt();
				// The lookup uses the short id's decimal string, which matches the keys written by
				// ReadPictureBullet. An id with no cached bullet throws KeyNotFoundException.
				level.PicBullet = pictureBullets[level.PicBulletId.ToString()];
				break;
			case 8:
				while (reader.jgo())
				{
					text = reader.jgd();
					if (text == BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 1))
					{
						level.Word6Legacy = reader.ReadNextFlag();
					}
					else if (text == BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 1))
					{
						level.LegacySpace = reader.jgg();
					}
					else if (text == BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 1))
					{
						level.LegacyIndent = reader.jgg();
					}
				}
				break;
			case 9:
				level.NumberAlignment = ListEnumParser.kgj(reader.ReadValueText());
				break;
			case 10:
				// Paragraph attributes are applied to both the paragraph and the character format
				// of the level.
				ParagraphPropertyApplier.ApplyParagraphAttributes(storage, level.ParagraphFormat, level.CharacterFormat);
				break;
			case 11:
				CharacterFallbackApplier.ApplyProperties(storage, level.CharacterFormat);
				break;
			}
		}
	}

	/// <summary>
	/// Null and empty prefixes are returned unchanged. Otherwise nine replacements run in a fixed
	/// order, and each one sees the output of the ones before it.
	/// </summary>
	private static string EscapePrefix(string prefix)
	{
		if (prefix == null || prefix == string.Empty)
		{
			return prefix;
		}
		string text = prefix;
		text = text.Replace(BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 14), BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 14));
		text = text.Replace(BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 14), BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 14));
		text = text.Replace(BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 14), BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 14));
		text = text.Replace(BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 14), BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 14));
		text = text.Replace(BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 14), BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 14));
		text = text.Replace(BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 14), BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 14));
		text = text.Replace(BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 14), BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 14));
		text = text.Replace(BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 14), BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 14));
		text = text.Replace(BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 14), BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 14));
		return text;
	}

	/// <summary>
	/// The list id comes from jge with a default of 0, and each child either links a style or adds
	/// a level override.
	/// </summary>
	private static void ReadListInstance(VbaStorageReader storage)
	{
		string text = null;
		DocFieldReader reader = storage.__nb17ef6d19c7a5b1ee83b907c();
		int num = reader.jge(BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 17), 0);
		while (reader.jgl(BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 17)))
		{
			if ((text = reader.jgd()) == null)
			{
				continue;
			}
			if (text == BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 17))
			{
				int styleId = reader.ReadInt();
				// A style id not yet in nvn is ignored, so a style that appears after its instance
				// is never linked. Add throws ArgumentException if the same list id is linked
				// twice.
				if (storage.nvn().ContainsKey(styleId))
				{
					storage.__n9400f1b21cb527d7fa3d3eab().Add(num.ToString(), storage.nvn()[styleId].ToString());
				}
			}
			else if (text == BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 17))
			{
				ReadListOverride(storage, num);
			}
		}
	}

	/// <summary>
	/// Finds or creates the override item for listId, then adds one OverrideLevelFormat for the
	/// level number read from the reader.
	/// </summary>
	private static void ReadListOverride(VbaStorageReader storage, int listId)
	{
		Document document = storage.__n5feceb66ffc86f38d952786c();
		DocFieldReader reader = storage.__nb17ef6d19c7a5b1ee83b907c();
		ListOverrideItem listOverride = null;
		// nvo maps a list id to an override name, so later overrides for the same list reuse the
		// item created by the first.
		if (storage.nvo().ContainsKey(listId))
		{
			listOverride = document.ListOverrides.afef((string)storage.nvo()[listId]);
		}
		else
		{
			// A new item gets id listId+2 and a GUID-based name, and mzl receives the number of
			// lists linked so far.
			listOverride = new ListOverrideItem(document, listId + 2);
			listOverride.Name = BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 10) + System.Guid.NewGuid();
			storage.nvo().Add(listId, listOverride.Name);
			document.ListOverrides.afef(listOverride);
			listOverride.mzl(storage.__n9400f1b21cb527d7fa3d3eab().Count);
		}
		int num = reader.jge(BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 10), 0);
		OverrideLevelFormat value = new OverrideLevelFormat(document);
		// Both override flags start false and are set only when the matching child appears.
		listOverride.mzj().aafb(num, value);
		value.OverrideStartAtValue = false;
		value.OverrideFormatting = false;
		int num2 = 0;
		string text;
		while (reader.jgl(BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 10)))
		{
			if ((text = reader.jgd()) != null)
			{
				if (text == BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 10))
				{
					value.OverrideStartAtValue = true;
					value.StartAt = reader.ReadInt();
				}
				else if (text == BookmarkStart.b("䚡ᚢ⪤⮦絨稪꒬ꦮ떰カ㚲႔窶", 10))
				{
					value.OverrideFormatting = true;
					ReadListLevel(value.OverrideListLevel, storage, num2);
				}
			}
			// The counter advances on every iteration, including ones whose name is null.
			num2++;
		}
	}

	/// <summary>
	/// A separate pass after reading: it turns the names recorded for styles and levels into ids
	/// through nvg. Styles with no recorded base name are not in the map and are left untouched.
	/// </summary>
	internal static void ApplyStyleIds(VbaStorageReader storage)
	{
		foreach (System.Collections.Generic.KeyValuePair<ListStyle, string> item in storage.GetListStyleNames())
		{
			ListStyle key = item.Key;
			string value = item.Value;
			key.ListStyleIstd = storage.nvg(value, 12);
		}
		foreach (System.Collections.Generic.KeyValuePair<ListLevel, string> item2 in storage.GetListLevelNames())
		{
			ListLevel key2 = item2.Key;
			string value2 = item2.Value;
			key2.aiqi = storage.nvg(value2, 4095);
		}
	}

	static ListStyleReader()
	{
		pictureBullets = new System.Collections.Generic.Dictionary<string, DocPicture>();
	}
}
