/*
 * Parses list definitions and list overrides from a tagged record stream into the document's list
 * styles. For each list-style record, ParseLists builds a ListStyle from its id, style link, base
 * name and at most nine levels. The style is named Numbered_ or Bulleted_ plus a GUID, and the
 * reader maps the list id to that name. Override records then map override ids to those names and
 * create ListOverrideStyle objects that hold per-level override formats. The nested handlers share
 * private fields as scratch state (list id, level count, level text, placeholder and override
 * values), so a handler's result depends on which sibling records were read before it.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;

internal class ListStyleParser : ContentParserBase
{
	private ContentState listContext;

	private CharacterPropertyReader levelContext;

	private ListLevel overrideLevel;

	/// <summary>
	/// Set by an OverrideListId record, then read and reset to -1 by the OverrideId record that
	/// follows; -1 means no list id is pending.
	/// </summary>
	private int overrideListId = -1;

	private int overrideStartAt = -1;

	/// <summary>
	/// The last override id read. It keys the reader's override-style map when an OverrideLevel
	/// record is handled and is not reset between entries.
	/// </summary>
	private int overrideId = -1;

	private int overrideLevelNumber = -1;

	private int listId;

	/// <summary>
	/// Counts every level record in the current list style, including records that are not added as
	/// levels; it is reset for each list style.
	/// </summary>
	private int levelCount;

	private string styleLink = string.Empty;

	private string levelTextValue = string.Empty;

	/// <summary>
	/// Set once an ExtendedNumberFormat record is read; while it is true, NumberFormat records
	/// leave PatternType unchanged.
	/// </summary>
	private bool patternFromExtended;

	/// <summary>
	/// Set by a NumberAlignment record; while it is true, Justification records are read but
	/// ignored.
	/// </summary>
	private bool alignmentSet;

	private int? levelNumber;

	/// <summary>
	/// Level digit for the %n placeholder in level text. When it is null, the level's own
	/// LevelNumber + 1 is used, and it is cleared after each LevelText record.
	/// </summary>
	private byte? placeholderLevel;

	internal ContentState ListContext
	{
		get
		{
			return listContext;
		}
		set
		{
			listContext = value;
		}
	}

	internal CharacterPropertyReader LevelContext
	{
		get
		{
			return levelContext;
		}
		set
		{
			levelContext = value;
		}
	}

	internal int ParseLists()
	{
		return RecordReader.ReadRoot(DispatchListRecord);
	}

	internal int DispatchListRecord(byte tag, long length)
	{
		int result = ResultCodes.Success;
		switch ((RecordType)tag)
		{
		case RecordType.ListOverrides:
			result = RecordReader.ReadChildren(length, ParseListOverride);
			break;
		default:
			result = ResultCodes.Unhandled;
			break;
		case RecordType.ListStyles:
			result = RecordReader.ReadChildren(length, ParseListStyle);
			break;
		}
		return result;
	}

	internal int ParseListOverride(byte tag, long length)
	{
		int result = ResultCodes.Success;
		if (tag == 18)
		{
			// Only tag 18 carries override entries, and they are read as an array; every other tag
			// is reported as Unhandled.
			result = RecordReader.ReadArray(length, ParseListOverrideEntry);
		}
		else
		{
			result = ResultCodes.Unhandled;
		}
		return result;
	}

	internal int ParseListOverrideEntry(byte tag, long length)
	{
		int result = ResultCodes.Success;
		switch ((RecordType)tag)
		{
		default:
			result = ResultCodes.Unhandled;
			break;
		case RecordType.OverrideListId:
			overrideListId = Reader.ReadInt32();
			break;
		case RecordType.OverrideLevel:
		{
			// Reset before the level's children are read so that values from an earlier
			// OverrideLevel record do not leak into this one; -1 marks a value as unset.
			overrideLevel = null;
			overrideLevelNumber = -1;
			overrideStartAt = -1;
			result = RecordReader.ReadChildren(length, ParseListLevelOverride);
			ListOverrideStyle overrideStyle = null;
			// An override style is created only once per override id and is looked up by its
			// stored name after that. Its index is overrideId + 2, so id 3 gives 5, and its list
			// index is the number of list style names at the moment it is created.
			if (!Reader.GetOverrideStyleNames().ContainsKey(overrideId))
			{
				overrideStyle = new ListOverrideStyle(Document, overrideId + 2);
				ListOverrideStyle namedStyle = overrideStyle;
				string prefix = "LfoStyle_";
				Guid guid = Guid.NewGuid();
				namedStyle.Name = prefix + guid.ToString();
				overrideStyle.SetListIndex(Document.ListStyles.ListStyleNames.Count);
				Reader.GetOverrideStyleNames().Add(overrideId, overrideStyle.Name);
				Document.ListOverrides.AddStyle(overrideStyle);
			}
			else
			{
				overrideStyle = Document.ListOverrides.FindByName((string)Reader.GetOverrideStyleNames()[overrideId]);
			}
			OverrideLevelFormat overrideLevelFormat = new OverrideLevelFormat(Document);
			overrideLevelFormat.OverrideFormatting = true;
			// overrideLevelNumber is still -1 here when no LevelNumber child was read.
			overrideStyle.GetOverrideLevels().SetLevel(overrideLevelNumber, overrideLevelFormat);
			// overrideStartAt is cleared per level, so only a start value read for this level
			// applies.
			if (overrideStartAt > -1)
			{
				overrideLevelFormat.StartAt = overrideStartAt;
				overrideLevelFormat.OverrideStartAtValue = true;
			}
			// OverrideFormatting stays true only when a full ListLevel child was read; otherwise
			// it is set back to false.
			if (overrideLevel != null)
			{
				overrideLevelFormat.OverrideListLevel = overrideLevel;
				break;
			}
			overrideLevelFormat.OverrideFormatting = false;
			break;
		}
		case RecordType.OverrideId:
		{
			overrideId = Reader.ReadInt32();
			string text = overrideId.ToString();
			// Maps the override id, as text, to the name of the list style whose ListId matched
			// the preceding OverrideListId. ParseListStyle fills that reader map, so styles parsed
			// after this record are not found. An existing entry for the same id is kept.
			if (Reader.GetListStyleNames().ContainsKey(overrideListId) && !Document.ListStyles.ListStyleNames.ContainsKey(text))
			{
				Document.ListStyles.ListStyleNames.Add(text, Reader.GetListStyleNames()[overrideListId].ToString());
			}
			// Cleared so that a later OverrideId without its own list id does not reuse this one.
			overrideListId = -1;
			break;
		}
		}
		return result;
	}

	internal int ParseListLevelOverride(byte tag, long length)
	{
		int result = ResultCodes.Success;
		switch ((RecordType)tag)
		{
		default:
			result = ResultCodes.Unhandled;
			break;
		case RecordType.ListLevel:
			overrideLevel = new ListLevel(Document);
			result = RecordReader.ReadProperties(length, ParseListLevelProperties, overrideLevel);
			break;
		case RecordType.OverrideStartAt:
			overrideStartAt = Reader.ReadInt32();
			break;
		case RecordType.LevelNumber:
			overrideLevelNumber = Reader.ReadInt32();
			break;
		}
		return result;
	}

	internal int ParseListStyle(byte tag, long length)
	{
		int result = ResultCodes.Success;
		if (tag == 1)
		{
			ListStyle listStyle = new ListStyle(Document);
			// Per-style scratch values are reset before the children fill them in.
			listId = 0;
			styleLink = string.Empty;
			levelCount = 0;
			result = RecordReader.ReadChildren(length, ParseListStyleProperties, listStyle);
			if (!string.IsNullOrEmpty(styleLink))
			{
				listStyle.ListStyleIstd = Reader.GetStyleIndex(styleLink, StyleType.ListStyle);
				listStyle.StyleLink = styleLink;
			}
			listStyle.SetListId(listId);
			// The list type is settled before naming, because the name prefix depends on it.
			UpdateListType(listStyle);
			AssignListStyleName(listStyle);
			Document.ListStyles.Add(listStyle);
			listStyle.IsSimple = (listStyle.Levels != null && listStyle.Levels.Count == 1);
			// The first style with a given ListId keeps the map entry; a later style with the same
			// id does not replace it.
			if (!Reader.GetListStyleNames().ContainsKey(listId))
			{
				Reader.GetListStyleNames().Add(listId, listStyle.Name);
			}
		}
		else
		{
			result = ResultCodes.Unhandled;
		}
		return result;
	}

	private void UpdateListType(ListStyle listStyle)
	{
		// A list is Bulleted only if every level is a bullet, and the first non-bullet level makes
		// it Numbered. An empty level collection gives Bulleted, and a null one leaves ListType
		// unchanged.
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

	private void AssignListStyleName(ListStyle listStyle)
	{
		if (listStyle.ListType == ListType.Numbered)
		{
			string text = "Numbered_";
			Guid guid = Guid.NewGuid();
			listStyle.Name = text + guid.ToString();
		}
		else
		{
			string text = "Bulleted_";
			Guid guid = Guid.NewGuid();
			listStyle.Name = text + guid.ToString();
		}
	}

	internal int ParseListStyleProperties(byte tag, long length, ListStyle listStyle)
	{
		int result = ResultCodes.Success;
		switch ((RecordType)tag)
		{
		default:
			result = ResultCodes.Unhandled;
			break;
		case RecordType.ListLevels:
			result = RecordReader.ReadChildren(length, ParseListLevels, listStyle);
			break;
		case RecordType.ListId:
			listId = Reader.ReadInt32();
			break;
		case RecordType.BaseListStyle:
			listStyle.BaseListStyleName = Reader.ReadString((int)length);
			break;
		case RecordType.StyleLink:
			styleLink = Reader.ReadString((int)length);
			break;
		}
		return result;
	}

	internal int ParseListLevels(byte tag, long length, ListStyle listStyle)
	{
		int result = ResultCodes.Success;
		if (tag == 5)
		{
			ListLevel level = new ListLevel(listStyle);
			level.StartAt = 0;
			result = RecordReader.ReadProperties(length, ParseListLevelProperties, level);
			int number = -1;
			if (levelNumber.HasValue)
			{
				number = levelNumber.Value;
			}
			// A level record without a level number, after the first level record, does not add a
			// level. Instead it resets level 0 to no pattern, empty text and cleared paragraph
			// formatting. For example, a second record with levelNumber null gives number -1 and
			// levelCount 1.
			if (number == -1 && levelCount > 0)
			{
				listStyle.Levels[0].PatternType = ListPatternType.None;
				listStyle.Levels[0].LevelText = string.Empty;
				listStyle.Levels[0].ParagraphFormat.ClearFormatting();
			}
			else
			{
				// At most nine levels are kept; further level records are still parsed and counted
				// but then dropped.
				if (listStyle.Levels.Count < 9)
				{
					listStyle.Levels.AddLevel(level);
				}
			}
			levelCount++;
		}
		else
		{
			result = ResultCodes.Unhandled;
		}
		return result;
	}

	internal int ParseListLevelProperties(byte tag, long length, ListLevel level)
	{
		int result = ResultCodes.Success;
		switch ((RecordType)tag)
		{
		default:
			result = ResultCodes.Unhandled;
			break;
		case RecordType.NumberFormat:
		{
			ListPatternType patternType = ListPatternType.Arabic;
			int formatCode = Reader.ReadInt32();
			if (!patternFromExtended)
			{
				// Codes 0, 4097 and 8194 to 8199 map directly. Other codes have 8200 subtracted,
				// and a result of zero or more is converted as a NumberFormatType, so 8203 gives
				// type 3. Anything below 8200 that is not listed stays Arabic.
				switch (formatCode)
				{
				case 0:
					patternType = ListPatternType.None;
					break;
				case 4097:
					patternType = ListPatternType.Bullet;
					break;
				case 8194:
					patternType = ListPatternType.Arabic;
					break;
				case 8195:
					patternType = ListPatternType.LowRoman;
					break;
				case 8196:
					patternType = ListPatternType.UpRoman;
					break;
				case 8197:
					patternType = ListPatternType.LowLetter;
					break;
				case 8198:
					patternType = ListPatternType.UpLetter;
					break;
				case 8199:
					patternType = ListPatternType.LeadingZero;
					break;
				default:
					formatCode -= 8200;
					if (formatCode >= 0)
					{
						patternType = UnitConverter.ToListPatternType((NumberFormatType)formatCode);
					}
					break;
				}
				level.PatternType = patternType;
			}
			break;
		}
		case RecordType.Justification:
		{
			byte alignment = Reader.ReadByte();
			if (!alignmentSet)
			{
				switch (alignment)
				{
				case 0:
					level.NumberAlignment = ListNumberAlignment.Right;
					break;
				case 2:
					level.NumberAlignment = ListNumberAlignment.Center;
					break;
				default:
					level.NumberAlignment = ListNumberAlignment.Left;
					break;
				}
			}
			break;
		}
		case RecordType.LevelNumber:
			levelNumber = Reader.ReadInt32();
			break;
		case RecordType.LevelText:
			result = RecordReader.ReadChildren(length, ParseListLevelText, level);
			if (string.IsNullOrEmpty(level.BulletCharacter))
			{
				level.BulletCharacter = "";
			}
			break;
		case RecordType.Tentative:
			// The value is read and discarded only to move the stream past the record.
			Reader.ReadBoolean();
			break;
		case RecordType.TemplateCode:
			Reader.ReadSingle();
			break;
		case RecordType.RestartAfterHigher:
			// A value of 0 marks the level as not restarted by higher levels; any other value
			// leaves the flag as it is.
			if (Reader.ReadInt32() == 0)
			{
				level.NoRestartByHigher = true;
			}
			break;
		case RecordType.RestartLevel:
			level.SetLevelRestart(Reader.ReadInt32());
			break;
		case RecordType.FollowCharacter:
			level.FollowCharacter = UnitConverter.ToFollowCharacterType(Reader.ReadByte());
			break;
		case RecordType.ParagraphProperties:
			// ListContext and LevelContext have to be assigned before parsing, because these
			// records call them directly.
			result = ListContext.ApplyFormats(length, level.CharacterFormat, level.ParagraphFormat);
			break;
		case RecordType.CharacterProperties:
			result = LevelContext.ApplyFormat(length, level.CharacterFormat, null);
			break;
		case RecordType.ParagraphStyle:
		{
			string text = Reader.ReadString((int)length);
			// Known style ids are translated to names through StyleNameIds; an unknown string is
			// used as is.
			if (Document.StyleNameIds.ContainsKey(text))
			{
				level.ParaStyleName = Document.StyleNameIds[text];
			}
			else
			{
				level.ParaStyleName = text;
			}
			break;
		}
		case RecordType.ExtendedNumberFormat:
		{
			result = ResultCodes.Success;
			long offset = 0L;
			// Walks the child records by hand, reading each tag and 32-bit length itself.
			// Unhandled children are skipped by their length, and any other failing result ends
			// the loop and is returned. For example, children of length 1 and 6 move the offset to
			// 6 and then to 17.
			while (offset < length)
			{
				byte childTag = Reader.ReadByte();
				long childLength = Reader.ReadInt32();
				ListPatternHolder patternHolder = new ListPatternHolder();
				result = ParseNumberFormat(childTag, childLength, patternHolder);
				level.PatternType = patternHolder.PatternType;
				patternFromExtended = true;
				if (result == ResultCodes.Unhandled)
				{
					Reader.Skip((int)childLength);
					result = ResultCodes.Success;
				}
				else if (result != ResultCodes.Success)
				{
					break;
				}
				// The step uses childLength plus five bytes for the tag and the 32-bit length.
				offset += childLength + 5L;
			}
			break;
		}
		case RecordType.IsLegal:
			level.IsLegalStyleNumbering = Reader.ReadBoolean();
			break;
		case RecordType.LegacyProperties:
			result = RecordReader.ReadChildren(length, ParseLegacyListLevel, level);
			break;
		case RecordType.NumberAlignment:
			// The flag is set first so that any later Justification record for a level is ignored.
			alignmentSet = true;
			level.NumberAlignment = UnitConverter.ToListNumberAlignment(Reader.ReadByte());
			break;
		}
		return result;
	}

	internal int ParseLegacyListLevel(byte tag, long length, ListLevel level)
	{
		int result = ResultCodes.Success;
		switch ((RecordType)tag)
		{
		default:
			result = ResultCodes.Unhandled;
			break;
		case RecordType.LegacyFlag:
			level.Word6Legacy = Reader.ReadBoolean();
			break;
		case RecordType.LegacyIndent:
			// The int cast drops the fractional part of the converted indent; LegacySpace below is
			// truncated the same way.
			level.LegacyIndent = (int)(Reader.ReadInt32() * UnitConverter.PointsPerTwip);
			break;
		case RecordType.LegacySpace:
			level.LegacySpace = (int)Reader.ReadSingle();
			break;
		}
		return result;
	}

	internal int ParseListLevelText(byte tag, long length, ListLevel level)
	{
		int result = ResultCodes.Success;
		if (tag == 9)
		{
			// The children fill levelTextValue and placeholderLevel, ApplyLevelText uses them, and
			// then both are cleared so the next LevelText record starts fresh.
			result = RecordReader.ReadChildren(length, ParseLevelNumber, level);
			ApplyLevelText(level);
			levelTextValue = string.Empty;
			placeholderLevel = null;
		}
		else
		{
			result = ResultCodes.Unhandled;
		}
		return result;
	}

	private void ApplyLevelText(ListLevel level)
	{
		string text = levelTextValue;
		// For bullets, the text is the bullet character. Otherwise the text is appended to
		// LevelText and searched for "%n". The prefix is the part before it and the suffix is the
		// part after its two characters. For example, with LevelNumber 0, no placeholder level and
		// an empty LevelText, the text "(%1)" gives prefix "(" and suffix ")".
		if (level.PatternType == ListPatternType.Bullet)
		{
			level.BulletCharacter = text;
			return;
		}
		if (!string.IsNullOrEmpty(levelTextValue))
		{
			level.LevelText += levelTextValue;
			int number = placeholderLevel.HasValue ? placeholderLevel.Value : (level.LevelNumber + 1);
			string placeholder = "%" + number;
			int index = level.LevelText.IndexOf(placeholder);
			if (index != -1)
			{
				level.NumberPrefix = level.LevelText.Substring(0, index);
				level.NumberPrefix = ReplacePlaceholders(level.NumberPrefix);
				int suffixStart = index + 2;
				level.NumberSufix = level.LevelText.Substring(suffixStart, level.LevelText.Length - suffixStart);
				return;
			}
			// No placeholder was found, so the whole text becomes the prefix.
			level.NoPlaceholder = true;
			if (!string.IsNullOrEmpty(text))
			{
				level.NumberPrefix = text;
				return;
			}
			level.NumberSufix = (level.NumberPrefix = null);
			return;
		}
		// Empty text adds only the placeholder; with LevelNumber 2 and no placeholder level, "%3"
		// is appended.
		int levelIndex = placeholderLevel.HasValue ? placeholderLevel.Value : (level.LevelNumber + 1);
		string levelPlaceholder = "%" + levelIndex;
		level.LevelText += levelPlaceholder;
	}

	private string ReplacePlaceholders(string text)
	{
		if (text != null && text != string.Empty)
		{
			return text.Replace("%1", "\0").Replace("%2", "\u0001").Replace("%3", "\u0002").Replace("%4", "\u0003").Replace("%5", "\u0004").Replace("%6", "\u0005").Replace("%7", "\u0006").Replace("%8", "\a").Replace("%9", "\b");
		}
		return text;
	}

	internal int ParseLevelNumber(byte tag, long length, ListLevel level)
	{
		int result = ResultCodes.Success;
		switch ((RecordType)tag)
		{
		default:
			result = ResultCodes.Unhandled;
			break;
		case RecordType.LevelTextValue:
			levelTextValue = Reader.ReadString((int)length);
			break;
		case RecordType.PlaceholderLevel:
			placeholderLevel = Reader.ReadByte();
			break;
		}
		return result;
	}

	/// <summary>
	/// Sets the holder's pattern from either a numeric code byte or a name string; an unhandled tag
	/// leaves the holder untouched.
	/// </summary>
	internal int ParseNumberFormat(byte tag, long length, ListPatternHolder patternHolder)
	{
		int result = ResultCodes.Success;
		switch ((RecordType)tag)
		{
		default:
			result = ResultCodes.Unhandled;
			break;
		case RecordType.NumberFormatCode:
			patternHolder.PatternType = UnitConverter.ToListPatternType((NumberFormatType)Reader.ReadByte());
			break;
		case RecordType.NumberFormatName:
			patternHolder.PatternType = UnitConverter.ParseListPatternType(Reader.ReadString((int)length));
			break;
		}
		return result;
	}
}
