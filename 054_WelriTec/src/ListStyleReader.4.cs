/*
 * Reads list style definitions from the token stream that `context.imc()` returns and turns them
 * into a `ListStyleEntry` holding a `ListStyle` and its levels. `ApplyListStyle` reads the entry's
 * properties, then its levels, merges character formats from linked paragraphs into the nine
 * levels and registers the entry. `CreateListStyle` builds a named style from numbered levels only
 * and also adds it to the document's `ListStyles`. The level readers share state on the entry: the
 * `ListStyle` that levels are appended to, the per-level string array `entry.ᜃ()`, and the
 * `entry.ᜄ` map filled by `ReadNumberedLevel`.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class ListStyleReader
{
	private ListStyleReader()
	{
	}

	internal static void ApplyListStyle(DocumentContext context, bool overrideExisting)
	{
		// The `ListStyle` set here is replaced by `ReadListLevels`, which installs a new one
		// before any level is read.
		ListStyleEntry entry = new ListStyleEntry();
		entry.ᜀ(new ListStyle(context.imb()));
		ReadListProperties(context, entry);
		ReadListLevels(context, entry);
		// Exactly nine level slots are checked; a level whose slot in `entry.ᜃ()` names no
		// `ListParagraph`, or one with an empty character format, keeps its own format.
		for (int levelIndex = 0; levelIndex < 9; levelIndex++)
		{
			ContentItem item = context.ᜇ().ᜀ((string)entry.ᜃ()[levelIndex], (string)null, context.ᜌ());
			if (item == null || !(item is ListParagraph))
			{
				continue;
			}
			CharacterFormat characterFormat = (item as ListParagraph).fkr();
			if (characterFormat == null || characterFormat.Count <= 0)
			{
				continue;
			}
			((AttrCollection)characterFormat).ᜀ((AttrCollection)entry.ᜂ().Levels[levelIndex].CharacterFormat);
		}
		// The entry is registered only after every level has been merged, and `overrideExisting`
		// is passed through unchanged.
		context.ᜇ().ᜀ((ContentItem)entry, context.ᜌ(), overrideExisting);
	}

	/// <summary>
	/// Unlike `ApplyListStyle`, this path sends only the one matching token to `ReadNumberedLevel`;
	/// every other token goes to `range.ᜂ()`.
	/// </summary>
	internal static void CreateListStyle(DocumentContext context)
	{
		int key = 17;
		ListStyleEntry entry = new ListStyleEntry();
		entry.ᜀ(new ListStyle(context.imb()));
		entry.ᜂ().Name = BookmarkStart.b("", key);
		// The entry is handed to the context before reading, so the level readers called below
		// work on the same entry.
		context.ᜀ(entry);
		BookmarkRange range = context.imc();
		range.ᜨ();
		while (range.ᜃ(BookmarkStart.b("", key)))
		{
			range = context.imc();
			string token = range.ᜭ();
			if (token != null && token == BookmarkStart.b("", key))
			{
				ListStyle listStyle = entry.ᜂ();
				ListLevel listLevel = new ListLevel(listStyle);
				ReadNumberedLevel(context, entry, listLevel, BookmarkStart.b("", key));
			}
			else
			{
				range.ᜂ();
			}
		}
		context.ᜇ().ᜀ((ContentItem)entry, context.ᜌ(), false);
		// The style is added to the document's `ListStyles` only after the entry has been
		// registered with `overrideExisting` false.
		context.imb().ListStyles.Add(entry.ᜂ());
	}

	private static void ReadListProperties(DocumentContext context, ListStyleEntry entry)
	{
		BookmarkRange range = context.imc();
		range.ᜨ();
		// Each step of `range.ᜧ()` hands the current position to `DocumentContext.ᜀ` together with
		// the entry, which fills in the entry's properties.
		while (range.ᜧ())
		{
			DocumentContext.ᜀ(range, (ContentItem)entry);
		}
	}

	private static void ReadListLevels(DocumentContext context, ListStyleEntry entry)
	{
		int key = 18;
		BookmarkRange range = context.imc();
		range.ᜨ();
		entry.ᜀ(new ListStyle(context.imb()));
		while (range.ᜃ(BookmarkStart.b("", key)))
		{
			string token = range.ᜭ();
			// Three tokens lead to `ReadListLevel`, which then chooses numbered, bullet or picture
			// handling; anything else goes to `range.ᜂ()`.
			if (token != null && (token == BookmarkStart.b("", key) || token == BookmarkStart.b("", key) || token == BookmarkStart.b("", key)))
			{
				ReadListLevel(context, entry);
			}
			else
			{
				range.ᜂ();
			}
		}
	}

	private static void ReadListLevel(DocumentContext context, ListStyleEntry entry)
	{
		int key = 7;
		BookmarkRange range = context.imc();
		// The input number is 1-based, so a value of 3 gives index 2.
		int levelIndex = sprấ.ᜑ(range.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key))) - 1;
		ListStyle listStyle = entry.ᜂ();
		ListLevel listLevel = new ListLevel(listStyle);
		// The level object is created before the index check, so if `ListLevel.ᜆ` rejects the
		// index, the method returns without adding it anywhere.
		range.ᜨ();
		if (!ListLevel.ᜆ(levelIndex))
		{
			return;
		}
		string token = range.ᜭ();
		if (token != null)
		{
			if (token == BookmarkStart.b("", key))
			{
				ReadNumberedLevel(context, entry, listLevel, BookmarkStart.b("", key));
			}
			else if (token == BookmarkStart.b("", key))
			{
				ReadBulletLevel(context, entry, listLevel);
			}
			else if (token == BookmarkStart.b("", key))
			{
				ReadPictureBulletLevel(context, entry, listLevel);
			}
		}
		// The entry's own character format, when present, is merged into the new level after the
		// level has been read.
		if (entry.fkr() != null)
		{
			((AttrCollection)entry.fkr()).ᜀ((AttrCollection)listLevel.CharacterFormat);
		}
	}

	private static void ReadNumberedLevel(DocumentContext context, ListStyleEntry entry, ListLevel level, string endToken)
	{
		int key = 18;
		BookmarkRange range = context.imc();
		ListStyle listStyle = entry.ᜂ();
		// As in `ReadListLevel`, the number read from input is shifted to a 0-based index.
		int levelIndex = sprấ.ᜑ(range.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key))) - 1;
		int count = listStyle.Levels.Count;
		// Placeholder levels are added until the count reaches `levelIndex`. For example, with
		// `Count` 0 and `levelIndex` 2, two empty levels are added, then `level`.
		while (count < levelIndex)
		{
			ListLevel emptyLevel = new ListLevel(listStyle);
			listStyle.Levels.ᜁ(emptyLevel);
			count++;
		}
		listStyle.Levels.ᜁ(level);
		// The pattern stays `None` unless a pattern token below sets it.
		level.PatternType = ListPatternType.None;
		string suffix = "";
		string prefix = "";
		int numberFormat = 0;
		int startAt = 1;
		while (range.ᜧ())
		{
			string token = range.ᜭ();
			if (token == null)
			{
				continue;
			}
			if (token == BookmarkStart.b("", key))
			{
				level.PatternType = PatternParser.ᜉ(range.ᜪ());
			}
			else if (token == BookmarkStart.b("", key))
			{
				numberFormat = range.ᜩ();
			}
			else if (token == BookmarkStart.b("", key))
			{
				// The string stored at the level's slot is the one `ApplyListStyle` later looks up
				// to find a linked paragraph.
				entry.ᜃ()[level.LevelNumber] = BookmarkChecker.ᜄ(range.ᜪ());
			}
			else if (token == BookmarkStart.b("", key))
			{
				startAt = range.ᜩ();
			}
			else if (token == BookmarkStart.b("", key))
			{
				suffix = range.ᜪ();
			}
			else if (token == BookmarkStart.b("", key))
			{
				prefix = range.ᜪ();
			}
		}
		level.StartAt = startAt;
		// `LevelNumber` is 0-based, so the first level gets the number 1 in its level text.
		int levelNumber = level.LevelNumber + 1;
		// A format of 0 keeps the prefix and suffix read from input. Any other value lets
		// `ApplyNumberFormat` replace them, and the values read are dropped.
		if (numberFormat == 0)
		{
			level.NumberPrefix = prefix;
			level.NumberSufix = suffix;
			level.LevelText = prefix + BookmarkStart.b("", key) + levelNumber.ToString() + suffix;
		}
		else
		{
			ApplyNumberFormat(numberFormat, level);
		}
		bool hasPictureBullet = false;
		while (range.ᜃ(endToken))
		{
			string token = range.ᜭ();
			if (token != null && token == BookmarkStart.b("", key))
			{
				ListLevelFormatter.ᜃ(context, level);
				// This flag ends up in `entry.ᜄ`, recording whether the level's trailing section
				// held the token handled by `ListLevelFormatter.ᜃ`.
				hasPictureBullet = true;
			}
			else if (token != null && token == BookmarkStart.b("", key))
			{
				CharacterFormat characterFormat = ParagraphFormatter.ᜀ(context, (ListParagraph)entry);
				if (characterFormat.Count > 0)
				{
					((AttrCollection)characterFormat).ᜀ((AttrCollection)level.CharacterFormat);
				}
			}
			else
			{
				range.ᜂ();
			}
		}
		// The key is the 1-based level number read from input, not the position after padding.
		entry.ᜄ.Add(levelIndex + 1, hasPictureBullet);
	}

	/// <summary>
	/// The suffix is cleared for every value, including ones with no case. Such a value leaves the
	/// prefix and level text as they were before the call.
	/// </summary>
	private static void ApplyNumberFormat(int numberFormat, ListLevel level)
	{
		int key = 3;
		level.NumberSufix = "";
		switch (numberFormat)
		{
		case 6:
			level.NumberPrefix = EscapeLevelText(BookmarkStart.b("", key));
			level.LevelText = BookmarkStart.b("", key);
			return;
		case 4:
			level.NumberPrefix = EscapeLevelText(BookmarkStart.b("", key));
			level.LevelText = BookmarkStart.b("", key);
			return;
		case 1:
			// Case 1 is the only case whose prefix is not passed through `EscapeLevelText`.
			level.NumberPrefix = BookmarkStart.b("", key);
			level.LevelText = BookmarkStart.b("", key);
			return;
		case 7:
			level.NumberPrefix = EscapeLevelText(BookmarkStart.b("", key));
			level.LevelText = BookmarkStart.b("", key);
			return;
		case 5:
			level.NumberPrefix = EscapeLevelText(BookmarkStart.b("", key));
			level.LevelText = BookmarkStart.b("", key);
			return;
		case 8:
			level.NumberPrefix = EscapeLevelText(BookmarkStart.b("", key));
			level.LevelText = BookmarkStart.b("", key);
			return;
		case 3:
			level.NumberPrefix = EscapeLevelText(BookmarkStart.b("", key));
			level.LevelText = BookmarkStart.b("", key);
			return;
		case 2:
			level.NumberPrefix = EscapeLevelText(BookmarkStart.b("", key));
			level.LevelText = BookmarkStart.b("", key);
			return;
		case 9:
			level.NumberPrefix = EscapeLevelText(BookmarkStart.b("", key));
			level.LevelText = BookmarkStart.b("", key);
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Null and empty input are returned as they are.
	/// </summary>
	private static string EscapeLevelText(string value)
	{
		int key = 11;
		if (value == null || value == string.Empty)
		{
			return value;
		}
		string text = value;
		// The nine replacements run in this order on the running result, so each later one also
		// sees text produced by the earlier ones.
		text = text.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		text = text.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		text = text.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		text = text.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		text = text.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		text = text.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		text = text.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		text = text.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		text = text.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		return text;
	}

	private static void ReadBulletLevel(DocumentContext context, ListStyleEntry entry, ListLevel level)
	{
		int key = 10;
		// The level is appended at once, with no placeholder padding as in `ReadNumberedLevel`.
		entry.ᜂ().Levels.ᜁ(level);
		BookmarkRange range = context.imc();
		level.PatternType = ListPatternType.Bullet;
		string bullet = "";
		while (range.ᜧ())
		{
			string token = range.ᜭ();
			if (token == null)
			{
				continue;
			}
			if (token == BookmarkStart.b("", key))
			{
				entry.ᜃ()[level.LevelNumber] = BookmarkChecker.ᜄ(range.ᜪ());
			}
			else if (token == BookmarkStart.b("", key))
			{
				bullet = range.ᜪ();
			}
		}
		// If no bullet token appeared, the bullet character is set to the empty string.
		level.BulletCharacter = bullet;
		while (range.ᜃ(BookmarkStart.b("", key)))
		{
			string token = range.ᜭ();
			if (token != null && token == BookmarkStart.b("", key))
			{
				ListLevelFormatter.ᜃ(context, level);
			}
			else if (token != null && token == BookmarkStart.b("", key))
			{
				CharacterFormat characterFormat = ParagraphFormatter.ᜀ(context, (ListParagraph)entry);
				if (characterFormat.Count > 0)
				{
					((AttrCollection)characterFormat).ᜀ((AttrCollection)level.CharacterFormat);
				}
			}
			else
			{
				range.ᜂ();
			}
		}
	}

	private static void ReadPictureBulletLevel(DocumentContext context, ListStyleEntry entry, ListLevel level)
	{
		int key = 15;
		entry.ᜂ().Levels.ᜁ(level);
		BookmarkRange range = context.imc();
		level.PatternType = ListPatternType.Bullet;
		// A fixed bullet character is set, and the picture loaded below is attached as the level's
		// `PicBullet`.
		level.BulletCharacter = BookmarkStart.b("", key);
		ShapeObject shapeObject = new ShapeObject(context.imb(), ShapeType.Image);
		// The shape is set inline through attribute 4097 before the image is loaded into it.
		shapeObject.SetShapeAttribute(4097, TextWrappingStyle.Inline);
		BulletImageLoader.ᜁ(context, shapeObject, BookmarkStart.b("", key));
		level.PicBullet = shapeObject.ImageData;
		// Only one token is handled in this trailing section; picture bullets take no character
		// format from the entry here.
		while (range.ᜃ(BookmarkStart.b("", key)))
		{
			string token = range.ᜭ();
			if (token != null && token == BookmarkStart.b("", key))
			{
				ListLevelFormatter.ᜃ(context, level);
			}
			else
			{
				range.ᜂ();
			}
		}
	}
}
