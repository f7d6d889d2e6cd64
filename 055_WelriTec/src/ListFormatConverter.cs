/*
 * Converts list numbering between the document model's list styles and overrides and the binary
 * list records held by a DocumentListContext or PropertyRecord2. Reading starts in
 * ApplyListFormat, which takes the paragraph's one-based list index and level, finds the matching
 * override and list record, and turns them into named ListStyle and ListOverride objects that are
 * added to the document and applied to the ListFormat. UnitNameCache.Instance() holds the shared
 * lookup tables from list id or override index to generated names, so each record is turned into a
 * style only once while its style still exists. The Write methods run the other way, copying level
 * and override fields back into records.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Layout;
using System;
using System.Collections.Generic;
internal class ListFormatConverter
{
	/// <summary>
	/// Reads the paragraph's current list index and level and passes them to ApplyList.
	/// </summary>
	public static void ApplyListFormat(WelriTec.Formatting.ListFormat format, DocumentListContext context)
	{
		int listIndex = context.ParagraphProperties().ListIndex();
		int levelNumber = context.ParagraphProperties().ListLevelNumber();
		ApplyList(listIndex, levelNumber, format, context);
	}

	/// <summary>
	/// The list index is one-based into the definition's override table, so an index of 0 marks an
	/// empty list and then stops at the guard below. Example: with 3 overrides, index 3 reads
	/// override 2, while index 4 returns without touching the format.
	/// </summary>
	public static void ApplyList(int listIndex, int levelNumber, WelriTec.Formatting.ListFormat format, DocumentListContext context)
	{
		if (listIndex == 0)
		{
			format.IsEmptyList = true;
		}
		ListDefinition definition = context.ListDefinition();
		if (listIndex <= 0 || definition == null || definition.Overrides().Count <= 0 || definition.Overrides().Count < listIndex)
		{
			return;
		}
		// The override supplies the list id, which selects the list record whose level entries
		// define the style.
		int listId = definition.Overrides().Get(listIndex - 1).ListId();
		PropertyRecord2 record = definition.Lists().Get(listId);
		ListOverrideRecord overrideRecord = definition.Overrides().Get(listIndex - 1);
		// An override name is resolved only when the override has levels of its own.
		if (overrideRecord.Levels().Count > 0)
		{
			format.LFOStyleName = GetListOverrideName(listIndex, context, overrideRecord, format);
		}
		ApplyListStyle(format, context, listId, record, levelNumber);
		// When the paragraph has a list revision, the old list values are added on top of the
		// current ones.
		if (context.ParagraphProperties().HasListRevision())
		{
			ApplyRevisedList(format, context);
		}
	}

	/// <summary>
	/// Appends one new level record per style level, in order, so the entry index matches the level
	/// index that WriteListLevel writes into the level text.
	/// </summary>
	public static void WriteListLevels(WelriTec.Documents.ListStyle style, PropertyRecord2 record, FontContext fontContext)
	{
		int count = style.Levels.Count;
		for (int i = 0; i < count; i++)
		{
			WelriTec.Documents.ListLevel level = style.Levels[i];
			EscherClientData levelRecord = new EscherClientData();
			WriteListLevel(level, levelRecord, fontContext, i);
			record.Entries().Add(levelRecord);
		}
	}

	/// <summary>
	/// A level number greater than the record's entry count falls back to 0; a number equal to the
	/// count is kept. Any stale cache entry is removed before the name lookup, so a style missing
	/// from the document is rebuilt rather than named.
	/// </summary>
	private static void ApplyListStyle(WelriTec.Formatting.ListFormat format, DocumentListContext context, int listId, PropertyRecord2 record, int levelNumber)
	{
		if (levelNumber > record.Entries().Count)
		{
			levelNumber = 0;
		}
		RemoveStaleStyle(listId, format);
		string styleName = GetListStyleName(format, context, listId, record);
		format.ListLevelNumber = levelNumber;
		format.ApplyStyle(styleName);
	}

	/// <summary>
	/// Repeats the style and override lookup for the old list index, storing the results in the New
	/// properties. The index step is skipped when it is 32767 or not positive, and the level step
	/// when the old level is 255.
	/// </summary>
	private static void ApplyRevisedList(WelriTec.Formatting.ListFormat format, DocumentListContext context)
	{
		int listIndex = context.ParagraphProperties().OldListIndex();
		if (listIndex != 32767 && listIndex > 0)
		{
			ListDefinition definition = context.ListDefinition();
			int listId = definition.Overrides().Get(listIndex - 1).ListId();
			PropertyRecord2 record = definition.Lists().Get(listId);
			ListOverrideRecord overrideRecord = definition.Overrides().Get(listIndex - 1);
			if (overrideRecord.Levels().Count > 0)
			{
				format.NewLfoStyleName = GetListOverrideName(listIndex, context, overrideRecord, format);
			}
			format.NewStyleName = GetListStyleName(format, context, listId, record);
		}
		int levelNumber = context.ParagraphProperties().OldListLevelNumber();
		if (levelNumber != 255)
		{
			format.NewListLevelNumber = levelNumber;
		}
	}

	/// <summary>
	/// Returns the cached name when the list id is already known; in that case no style is built
	/// and IsRestartNumbering is left unchanged. Otherwise it builds a bulleted style only if every
	/// level entry is a bullet, reads the levels into it and gives it a name ending in a new Guid
	/// so names don't collide. It then records the name in the cache and adds the style to the
	/// document.
	/// </summary>
	private static string GetListStyleName(WelriTec.Formatting.ListFormat format, DocumentListContext context, int listId, PropertyRecord2 record)
	{
		int num = 19;
		if (UnitNameCache.Instance().UnitNames().ContainsKey(listId))
		{
			return UnitNameCache.Instance().UnitNames()[listId];
		}
		bool isBulleted = AreAllBullets(record.Entries());
		WelriTec.Documents.ListStyle listStyle = WelriTec.Documents.ListStyle.CreateEmptyListStyle(format.Document, (isBulleted ? WelriTec.Documents.ListType.Bulleted : WelriTec.Documents.ListType.Numbered), record.IsLocked());
		ReadListLevels(record.Entries(), listStyle.Levels, context);
		if (!isBulleted)
		{
			string name = WelriTec.Collections.ColumnCollection.b("", num);
			Guid guid = Guid.NewGuid();
			listStyle.Name = name + guid.ToString();
		}
		else
		{
			string name = WelriTec.Collections.ColumnCollection.b("", num);
			Guid guid = Guid.NewGuid();
			listStyle.Name = name + guid.ToString();
		}
		format.IsRestartNumbering = true;
		UnitNameCache.Instance().UnitNames().Add(listId, listStyle.Name);
		format.Document.ListStyles.Add(listStyle);
		listStyle.IsHybrid = record.IsEncrypted();
		if (record.IsLocked())
		{
			listStyle.IsSimple = true;
		}
		return listStyle.Name;
	}

	/// <summary>
	/// Each record i fills levels[i], so the style must already hold at least as many levels as
	/// there are records.
	/// </summary>
	private static void ReadListLevels(ListLevelRecordCollection records, WelriTec.Collections.ListLevelCollection levels, DocumentListContext context)
	{
		int count = records.Count;
		for (int i = 0; i < count; i++)
		{
			EscherClientData levelRecord = records.Get(i);
			ReadListLevel(levelRecord, levels[i], context, i);
		}
	}

	/// <summary>
	/// Copies the level's flags and numbers one to one, the reverse of WriteListLevel.
	/// </summary>
	private static void ReadListLevel(EscherClientData levelRecord, WelriTec.Documents.ListLevel level, DocumentListContext context, int levelIndex)
	{
		level.PatternType = levelRecord.PatternType;
		level.UsePrevLevelPattern = levelRecord.UsePrevLevelPattern;
		level.StartAt = levelRecord.StartAt;
		level.NumberAlignment = levelRecord.NumberAlignment;
		level.FollowCharacter = levelRecord.FollowCharacter;
		level.IsLegalStyleNumbering = levelRecord.IsLegalStyleNumbering;
		level.NoRestartByHigher = levelRecord.NoRestartByHigher;
		level.Word6Legacy = levelRecord.Word6Legacy;
		level.LegacySpace = levelRecord.LegacySpace;
		level.LegacyIndent = levelRecord.LegacyIndent;
		if (level.PatternType == WelriTec.Documents.ListPatternType.Bullet)
		{
			level.BulletCharacter = levelRecord.LevelText;
		}
		else
		{
			char[] separator = new char[2]
			{
				'\\',
				Convert.ToChar(levelIndex)
			};
			string[] array = levelRecord.LevelText.Split(separator);
			if (array.Length > 1)
			{
				level.NumberPrefix = array[0];
				level.NumberSufix = array[1];
			}
			else
			{
				level.NoPlaceholder = true;
				if (array[0] != string.Empty)
				{
					level.NumberPrefix = array[0];
					level.NoLevelText = true;
				}
				else
				{
					level.NumberSufix = null;
					level.NumberPrefix = null;
					level.NoLevelText = true;
				}
			}
		}
		// The character properties need the context's fonts before their format can be read.
		levelRecord.CharacterProperties.SetFontContext(context.FontContext());
		CharacterFormatWriter.ReadCharacterFormat(levelRecord.CharacterProperties, level.CharacterFormat);
		DocumentPropertyWriter.ReadParagraphFormat(levelRecord.ParagraphProperties, level.ParagraphFormat);
	}

	internal static void WriteListLevel(WelriTec.Documents.ListLevel level, EscherClientData levelRecord, FontContext fontContext, int levelIndex)
	{
		levelRecord.PatternType = level.PatternType;
		levelRecord.UsePrevLevelPattern = level.UsePrevLevelPattern;
		levelRecord.StartAt = level.StartAt;
		levelRecord.NumberAlignment = level.NumberAlignment;
		levelRecord.FollowCharacter = level.FollowCharacter;
		levelRecord.IsLegalStyleNumbering = level.IsLegalStyleNumbering;
		levelRecord.NoRestartByHigher = level.NoRestartByHigher;
		levelRecord.Word6Legacy = level.Word6Legacy;
		levelRecord.LegacySpace = level.LegacySpace;
		levelRecord.LegacyIndent = level.LegacyIndent;
		if (level.PatternType == WelriTec.Documents.ListPatternType.Bullet)
		{
			levelRecord.LevelText = level.BulletCharacter;
		}
		else
		{
			char c = Convert.ToChar(levelIndex);
			if (level.NumberPrefix != null || level.NumberSufix != null)
			{
				levelRecord.LevelText = level.NumberPrefix;
				if (!level.NoLevelText)
				{
					levelRecord.LevelText = levelRecord.LevelText + c.ToString() + level.NumberSufix;
				}
			}
			else
			{
				levelRecord.LevelText = string.Empty;
			}
			// The offsets array is filled in place here.
			BuildNumberOffsets(levelRecord.LevelText, ref levelRecord.NumberOffsets);
		}
		if (levelRecord.CharacterProperties == null)
		{
			levelRecord.CharacterProperties = new FontNameHolder(fontContext);
		}
		CharacterFormatWriter.WriteCharacterFormat(level.CharacterFormat, levelRecord.CharacterProperties);
		// When the character format holds key 2, the font name's position in the holder's font
		// list becomes both the ASCII and the far-east font index.
		if (level.CharacterFormat.HasKey(2))
		{
			ushort num = (ushort)levelRecord.CharacterProperties.FontNames().IndexOf(level.CharacterFormat.FontName);
			levelRecord.CharacterProperties.SetAsciiFontIndex(num);
			levelRecord.CharacterProperties.SetFarEastFontIndex(num);
		}
		if (levelRecord.ParagraphProperties == null)
		{
			levelRecord.ParagraphProperties = new SprmSource();
		}
		DocumentPropertyWriter.ApplyParagraphProperties(levelRecord.ParagraphProperties, level.ParagraphFormat, null);
	}

	private static void BuildNumberOffsets(string levelText, ref byte[] offsets)
	{
		if (string.IsNullOrEmpty(levelText))
		{
			return;
		}
		offsets[0] = 1;
		int position = 0;
		for (int level = 0; level < 9; level++)
		{
			char[] separator = new char[2]
			{
				'\\',
				Convert.ToChar(level)
			};
			string[] array = levelText.Split(separator);
			if (array.Length > 1)
			{
				offsets[position] = (byte)(array[0].Length + 1);
				position++;
			}
		}
	}

	/// <summary>
	/// Stops at the first entry that is not a bullet; an empty collection counts as all bullets.
	/// </summary>
	private static bool AreAllBullets(ListLevelRecordCollection records)
	{
		bool result = true;
		int count = records.Count;
		for (int i = 0; i < count; i++)
		{
			if (records.Get(i).PatternType != WelriTec.Documents.ListPatternType.Bullet)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Drops the cached name for a list id when the document no longer has a style by that name.
	/// </summary>
	private static void RemoveStaleStyle(int listId, WelriTec.Formatting.ListFormat format)
	{
		if (!UnitNameCache.Instance().UnitNames().ContainsKey(listId))
		{
			return;
		}
		string key = UnitNameCache.Instance().UnitNames()[listId];
		WelriTec.Documents.ListStyle listStyle = format.Document.ListStyles.FindByName(key);
		if (listStyle == null)
		{
			UnitNameCache.Instance().UnitNames().Remove(listId);
		}
	}

	/// <summary>
	/// Cached by the zero-based override index in UnitCodes; unlike list styles, there is no check
	/// that the cached override still exists in the document.
	/// </summary>
	private static string GetListOverrideName(int listIndex, DocumentListContext context, ListOverrideRecord overrideRecord, WelriTec.Formatting.ListFormat format)
	{
		int num = 18;
		if (!UnitNameCache.Instance().UnitCodes().ContainsKey(listIndex - 1))
		{
			ListOverride listOverride = new ListOverride(format.Document);
			ReadListOverride(overrideRecord, listOverride, context, format.Document);
			string name = WelriTec.Collections.ColumnCollection.b("", num);
			Guid guid = Guid.NewGuid();
			listOverride.Name = name + guid.ToString();
			format.Document.ListOverrides.Add(listOverride);
			UnitNameCache.Instance().UnitCodes().Add(listIndex - 1, listOverride.Name);
			return listOverride.Name;
		}
		return UnitNameCache.Instance().UnitCodes()[listIndex - 1];
	}

	/// <summary>
	/// Each level header maps hasClientData to OverrideFormatting, hasExtra to OverrideStartAtValue
	/// and length to StartAt, and its version is both the level index and the key the level is
	/// stored under. Level formatting is read only when client data is present and flagged.
	/// </summary>
	internal static void ReadListOverride(ListOverrideRecord overrideRecord, ListOverride listOverride, DocumentListContext context, WelriTec.Interface.IDocument document)
	{
		listOverride.Identifier = overrideRecord.Identifier;
		listOverride.Flags = overrideRecord.Flags;
		for (int i = 0; i < overrideRecord.Levels().Count; i++)
		{
			EscherRecordHeader header = overrideRecord.Levels()[i] as EscherRecordHeader;
			WelriTec.Formatting.OverrideLevelFormat overrideLevelFormat = new WelriTec.Formatting.OverrideLevelFormat((WelriTec.Document)document);
			overrideLevelFormat.OverrideFormatting = header.hasClientData;
			overrideLevelFormat.OverrideStartAtValue = header.hasExtra;
			overrideLevelFormat.StartAt = header.length;
			overrideLevelFormat.Tag = header.tag;
			overrideLevelFormat.Reserved1 = header.reserved1;
			overrideLevelFormat.Reserved2 = header.reserved2;
			if (header.clientData != null && header.hasClientData)
			{
				ReadListLevel(header.clientData, overrideLevelFormat.OverrideListLevel, context, header.version);
			}
			listOverride.Levels().Add(header.version, overrideLevelFormat);
		}
	}

	/// <summary>
	/// Pairs the i-th dictionary key with GetByIndex(i), so both must list the levels in the same
	/// order. The key goes back into the header's version.
	/// </summary>
	internal static void WriteListOverride(ListOverride listOverride, ListOverrideRecord overrideRecord, FontContext fontContext)
	{
		overrideRecord.Identifier = listOverride.Identifier;
		overrideRecord.Flags = listOverride.Flags;
		int count = listOverride.Levels().InnerDictionary().Count;
		if (count <= 0)
		{
			return;
		}
		int[] array = new int[count];
		listOverride.Levels().InnerDictionary().Keys.CopyTo(array, 0);
		for (int i = 0; i < count; i++)
		{
			WelriTec.Formatting.OverrideLevelFormat overrideLevelFormat = listOverride.Levels().GetByIndex(i);
			EscherRecordHeader header = new EscherRecordHeader(overrideLevelFormat.OverrideFormatting);
			header.version = array[i];
			header.hasClientData = overrideLevelFormat.OverrideFormatting;
			header.hasExtra = overrideLevelFormat.OverrideStartAtValue;
			header.length = overrideLevelFormat.StartAt;
			header.tag = overrideLevelFormat.Tag;
			header.reserved1 = overrideLevelFormat.Reserved1;
			header.reserved2 = overrideLevelFormat.Reserved2;
			if (overrideLevelFormat.OverrideListLevel != null && overrideLevelFormat.OverrideFormatting)
			{
				WriteListLevel(overrideLevelFormat.OverrideListLevel, header.clientData, fontContext, i);
			}
			overrideRecord.Levels().Add(header);
		}
	}
}
