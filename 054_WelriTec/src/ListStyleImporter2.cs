/*
 * Imports list-style definitions from a stream reader into the document's list styles.
 * ImportListStyle and ApplyLevelCharacterFormats each build a ListStyleHolder and hand it to
 * context.wxb().dgz when done, and only ImportListStyle also adds the list style to the document's
 * ListStyles. ReadLevels sends each level element to ReadLevel, which dispatches by element name
 * to the numbered, bullet or picture-bullet reader. Each of these three readers appends its level
 * to the holder's current ListStyle. The holder also carries per-level values, character formats
 * and flags between the readers and the final registration.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class ListStyleImporter2
{
	/// <summary>
	/// The private constructor leaves only the static entry points.
	/// </summary>
	private ListStyleImporter2()
	{
	}

	/// <summary>
	/// Reads the style's own properties first, then its levels, and only then merges formats per
	/// level. The order matters because the level readers fill holder.ulw()[i], which the loop
	/// below reads.
	/// </summary>
	internal static void ApplyLevelCharacterFormats(DocumentContext8 context, bool flag)
	{
		ListStyleHolder holder = new ListStyleHolder();
		holder.ulw(new ListStyle(context.wwy()));
		ReadListStyleProperties(context, holder);
		ReadLevels(context, holder);
		// Each index from 0 to 8 is visited, so whenever a format is found, Levels[i] must exist
		// for that index.
		for (int i = 0; i < 9; i++)
		{
			CaptionInfo info = context.wxb().dgz((string)holder.ulw()[i], null, context.wxh());
			FormattedText formattedText = info as FormattedText;
			if (formattedText != null)
			{
				CharacterFormat format = formattedText.CharFormat();
				// A null or empty format is skipped, so the level keeps the format it was given
				// while its level element was read.
				if (format != null && format.Count > 0)
				{
					format.dcn(holder.ulv().Levels[i].CharacterFormat);
				}
			}
		}
		// The holder is registered only after every level has its merged character format.
		context.wxb().dgz(holder, context.wxh(), flag);
	}

	/// <summary>
	/// The holder is passed to context.wwv before any level is read, while the style is still
	/// empty.
	/// </summary>
	internal static void ImportListStyle(DocumentContext8 context)
	{
		ListStyleHolder holder = new ListStyleHolder();
		holder.ulw(new ListStyle(context.wwy()));
		holder.ulv().Name = BookmarkStart.b("", 9);
		context.wwv(holder);
		StreamDocumentReader reader = context.wxa();
		reader.jhv();
		while (reader.jht(BookmarkStart.b("", 9)))
		{
			reader = context.wxa();
			string name = reader.jhl();
			// Only child elements with the matching name become levels; any other name goes to the
			// parameterless jht instead.
			if (name != null && name == BookmarkStart.b("", 9))
			{
				ListStyle listStyle = holder.ulv();
				ListLevel level = new ListLevel(listStyle);
				ReadNumberedLevel(context, holder, level, BookmarkStart.b("", 9));
			}
			else
			{
				reader.jht();
			}
		}
		// Registration uses flag false, unlike ApplyLevelCharacterFormats, which passes its
		// caller's flag.
		context.wxb().dgz(holder, context.wxh(), false);
		context.wwy().ListStyles.Add(holder.ulv());
	}

	private static void ReadListStyleProperties(DocumentContext8 context, ListStyleHolder holder)
	{
		StreamDocumentReader reader = context.wxa();
		reader.jhv();
		while (reader.jhw())
		{
			DocumentContext8.wwv(reader, holder);
		}
	}

	private static void ReadLevels(DocumentContext8 context, ListStyleHolder holder)
	{
		StreamDocumentReader reader = context.wxa();
		reader.jhv();
		// The ListStyle is set again here, so levels read below go into this new instance.
		holder.ulw(new ListStyle(context.wwy()));
		while (reader.jht(BookmarkStart.b("", 9)))
		{
			string name = reader.jhl();
			if (name != null && (name == BookmarkStart.b("", 9) || name == BookmarkStart.b("", 9) || name == BookmarkStart.b("", 9)))
			{
				ReadLevel(context, holder);
			}
			else
			{
				reader.jht();
			}
		}
	}

	private static void ReadLevel(DocumentContext8 context, ListStyleHolder holder)
	{
		StreamDocumentReader reader = context.wxa();
		// The attribute is one-based; an attribute of 1 gives index 0.
		int levelIndex = NumberParser.adfn(reader.jhm(BookmarkStart.b("", 15), BookmarkStart.b("", 15))) - 1;
		ListStyle listStyle = holder.ulv();
		ListLevel level = new ListLevel(listStyle);
		reader.jhv();
		// A rejected index returns early, so the new level is never added to the style.
		if (!ListLevel.aitd(levelIndex))
		{
			return;
		}
		string name = reader.jhl();
		if (name != null)
		{
			if (name == BookmarkStart.b("", 15))
			{
				ReadNumberedLevel(context, holder, level, BookmarkStart.b("", 15));
			}
			else if (name == BookmarkStart.b("", 15))
			{
				ReadBulletLevel(context, holder, level);
			}
			else if (name == BookmarkStart.b("", 15))
			{
				ReadPictureBulletLevel(context, holder, level);
			}
		}
		// The holder's character format is applied after the kind-specific reader has run.
		if (holder.CharFormat() != null)
		{
			holder.CharFormat().dcn(level.CharacterFormat);
		}
	}

	private static void ReadNumberedLevel(DocumentContext8 context, ListStyleHolder holder, ListLevel level,
		string formatElementName)
	{
		StreamDocumentReader reader = context.wxa();
		ListStyle listStyle = holder.ulv();
		// Worked example: an attribute of "3" gives index 2. With no levels yet, the loop below
		// adds two filler levels before this one, so it lands at position 2.
		int levelIndex = NumberParser.adfn(reader.jhm(BookmarkStart.b("", 14), BookmarkStart.b("", 14))) - 1;
		int count = listStyle.Levels.Count;
		// When aitd rejects the index, no fillers are added, but the level is still added on the
		// next line.
		if (ListLevel.aitd(levelIndex))
		{
			while (count < levelIndex)
			{
				ListLevel filler = new ListLevel(listStyle);
				listStyle.Levels.chh(filler);
				count++;
			}
		}
		listStyle.Levels.chh(level);
		// These defaults stand when no matching value is read: no pattern, numberStyle 0 and
		// StartAt 1.
		level.PatternType = ListPatternType.None;
		string suffix = "";
		string prefix = "";
		int numberStyle = 0;
		int startAt = 1;
		while (reader.jhw())
		{
			string name = reader.jhl();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("", 14))
			{
				level.PatternType = DocEnumConverter2.ParseListPatternType(reader.jhn());
			}
			else if (name == BookmarkStart.b("", 14))
			{
				numberStyle = reader.jho();
			}
			else if (name == BookmarkStart.b("", 14))
			{
				// The converted value is stored per level and read back by
				// ApplyLevelCharacterFormats.
				holder.ulw()[level.LevelNumber] = UnitConverter3.nvd(reader.jhn());
			}
			else if (name == BookmarkStart.b("", 14))
			{
				startAt = reader.jho();
			}
			else if (name == BookmarkStart.b("", 14))
			{
				suffix = reader.jhn();
			}
			else if (name == BookmarkStart.b("", 14))
			{
				prefix = reader.jhn();
			}
		}
		level.StartAt = startAt;
		int levelNumber = level.LevelNumber + 1;
		// With numberStyle 0, LevelText is built from the prefix, a fixed part, the one-based
		// number and the suffix. For example, LevelNumber 0 puts "1" in the middle.
		if (numberStyle == 0)
		{
			level.NumberPrefix = prefix;
			level.NumberSufix = suffix;
			level.LevelText = prefix + BookmarkStart.b("", 14) + levelNumber.ToString() + suffix;
		}
		else
		{
			ApplyNumberStyle(numberStyle, level);
		}
		// Records whether ListLevelFormatter ran for this level.
		bool applied = false;
		while (reader.jht(formatElementName))
		{
			string name = reader.jhl();
			if (name == BookmarkStart.b("", 14))
			{
				ListLevelFormatter.ApplyListLevel(context, level);
				applied = true;
			}
			else if (name == BookmarkStart.b("", 14))
			{
				CharacterFormat characterFormat = CharacterFormatBuilder.BuildCharacterFormat(context, holder);
				if (characterFormat.Count > 0)
				{
					characterFormat.dcn(level.CharacterFormat);
				}
			}
			else
			{
				reader.jht();
			}
		}
		// The flag is keyed by the one-based level number, the same value that was parsed from the
		// attribute.
		holder.ulu.Add(levelIndex + 1, applied);
	}

	/// <summary>
	/// The suffix is always cleared. Style 1 sets the prefix without escaping, while styles 2 to 9
	/// pass it through EscapeLevelText. Any other value leaves the prefix and LevelText as they
	/// were.
	/// </summary>
	private static void ApplyNumberStyle(int numberStyle, ListLevel level)
	{
		int num = 1;
		level.NumberSufix = "";
		switch (numberStyle)
		{
			case 6:
				level.NumberPrefix = EscapeLevelText(BookmarkStart.b("", num));
				level.LevelText = BookmarkStart.b("", num);
				break;
			case 4:
				level.NumberPrefix = EscapeLevelText(BookmarkStart.b("", num));
				level.LevelText = BookmarkStart.b("", num);
				break;
			case 1:
				level.NumberPrefix = BookmarkStart.b("", num);
				level.LevelText = BookmarkStart.b("", num);
				break;
			default:
				break;
			case 7:
				level.NumberPrefix = EscapeLevelText(BookmarkStart.b("", num));
				level.LevelText = BookmarkStart.b("", num);
				break;
			case 5:
				level.NumberPrefix = EscapeLevelText(BookmarkStart.b("", num));
				level.LevelText = BookmarkStart.b("", num);
				break;
			case 8:
				level.NumberPrefix = EscapeLevelText(BookmarkStart.b("", num));
				level.LevelText = BookmarkStart.b("", num);
				break;
			case 3:
				level.NumberPrefix = EscapeLevelText(BookmarkStart.b("", num));
				level.LevelText = BookmarkStart.b("", num);
				break;
			case 2:
				level.NumberPrefix = EscapeLevelText(BookmarkStart.b("", num));
				level.LevelText = BookmarkStart.b("", num);
				break;
			case 9:
				level.NumberPrefix = EscapeLevelText(BookmarkStart.b("", num));
				level.LevelText = BookmarkStart.b("", num);
				break;
		}
	}

	/// <summary>
	/// Null and empty input are returned unchanged.
	/// </summary>
	private static string EscapeLevelText(string value)
	{
		if (value != null)
		{
			if (value == string.Empty)
			{
				return value;
			}
			// The nine replacements run in sequence, so each one acts on the output of the
			// previous one and reordering them could change the result.
			string text = value;
			int num = 19;
			text = text.Replace(BookmarkStart.b("", num), BookmarkStart.b(
				"", num));
			text = text.Replace(BookmarkStart.b("", num), BookmarkStart.b(
				"", num));
			text = text.Replace(BookmarkStart.b("", num), BookmarkStart.b(
				"", num));
			text = text.Replace(BookmarkStart.b("", num), BookmarkStart.b(
				"", num));
			text = text.Replace(BookmarkStart.b("", num), BookmarkStart.b(
				"", num));
			text = text.Replace(BookmarkStart.b("", num), BookmarkStart.b(
				"", num));
			text = text.Replace(BookmarkStart.b("", num), BookmarkStart.b(
				"", num));
			text = text.Replace(BookmarkStart.b("", num), BookmarkStart.b(
				"", num));
			text = text.Replace(BookmarkStart.b("", num), BookmarkStart.b(
				"", num));
			return text;
		}
		return value;
	}

	private static void ReadBulletLevel(DocumentContext8 context, ListStyleHolder holder,
		ListLevel level)
	{
		// The level is added at once, without the index check or filler levels that
		// ReadNumberedLevel uses.
		holder.ulv().Levels.chh(level);
		StreamDocumentReader reader = context.wxa();
		level.PatternType = ListPatternType.Bullet;
		// If no matching value is read, the bullet character ends up as the empty string.
		string text = "";
		int num = 8;
		while (reader.jhw())
		{
			string name = reader.jhl();
			if (name == BookmarkStart.b("", num))
			{
				holder.ulw()[level.LevelNumber] = UnitConverter3.nvd(reader.jhn());
			}
			else if (name == BookmarkStart.b("", num))
			{
				text = reader.jhn();
			}
		}
		level.BulletCharacter = text;
		// Unlike ReadNumberedLevel, this records no applied flag in holder.ulu.
		while (reader.jht(BookmarkStart.b("", num)))
		{
			string name = reader.jhl();
			if (name == BookmarkStart.b("", num))
			{
				ListLevelFormatter.ApplyListLevel(context, level);
			}
			else if (name == BookmarkStart.b("", num))
			{
				CharacterFormat characterFormat = CharacterFormatBuilder.BuildCharacterFormat(context, holder);
				if (characterFormat.Count > 0)
				{
					characterFormat.dcn(level.CharacterFormat);
				}
			}
			else
			{
				reader.jht();
			}
		}
	}

	private static void ReadPictureBulletLevel(DocumentContext8 context, ListStyleHolder holder,
		ListLevel level)
	{
		holder.ulv().Levels.chh(level);
		StreamDocumentReader reader = context.wxa();
		level.PatternType = ListPatternType.Bullet;
		// Picture bullets still get a fixed bullet character alongside the image.
		level.BulletCharacter = BookmarkStart.b("", 11);
		// The image shape is set inline before loading, and its ImageData becomes the level's
		// picture bullet.
		ShapeObject shape = new ShapeObject(context.wwy(), ShapeType.Image);
		shape.__n5feceb66ffc86f38d952786c(
			4097, TextWrappingStyle.Inline);
		OleShapeLoader.ump(context, shape, BookmarkStart.b("", 11));
		level.PicBullet = shape.ImageData;
		int num = 11;
		// Only ListLevelFormatter children are handled here; character formats in this element are
		// not read.
		while (reader.jht(BookmarkStart.b("", num)))
		{
			string name = reader.jhl();
			if (name != null && name == BookmarkStart.b("", num))
			{
				ListLevelFormatter.ApplyListLevel(context, level);
			}
			else
			{
				reader.jht();
			}
		}
	}
}
