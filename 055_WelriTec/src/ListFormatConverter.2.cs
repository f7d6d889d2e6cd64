/*
 * Converts list formatting between a paragraph's list tables (list definitions and override
 * entries holding per-level settings) and the document's list styles and override styles.
 * ApplyListLevel reads the override index and level number from the paragraph properties, finds
 * the override entry and its list definition, reuses or creates the matching styles, and applies
 * them to a ListFormat. Revision data goes through the same path but fills the New* fields
 * instead. ListRegistry.Current() caches the generated style names between calls: list styles by
 * list id, and override styles by zero-based override index. CopyStyleLevels, ExtractLevelSettings
 * and ApplyOverrideLevels run the reverse direction, turning ListLevel objects back into
 * LevelSettings, with each level's number text built around a placeholder character whose code
 * equals the level index.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class ListFormatConverter
{
    public static void ApplyListLevel(ListFormat listFormat, ParagraphProperties properties)
    {
        int listOverrideIndex = properties.ListProperties().ListOverrideIndex();
        int levelNumber = properties.ListProperties().ListLevelNumber();
        ApplyListLevels(listOverrideIndex, levelNumber, listFormat, properties);
    }

    /// <summary>
    /// listOverrideIndex is one-based. Zero marks the format as an empty list and then exits at the
    /// next check. An index above the override count, such as 3 with only 2 overrides, also exits
    /// before any style is touched.
    /// </summary>
    public static void ApplyListLevels(int listOverrideIndex, int levelNumber, ListFormat listFormat, ParagraphProperties properties)
    {
        if (listOverrideIndex == 0)
        {
            listFormat.IsEmptyList = true;
        }

        ListTables tables = properties.GetListTables();
        if (listOverrideIndex <= 0 || tables == null || tables.ListOverrides().Count <= 0)
        {
            return;
        }

        if (tables.ListOverrides().Count < listOverrideIndex)
        {
            return;
        }

        int listId = tables.ListOverrides().GetAt(listOverrideIndex - 1).ListId();
        ListDefinition definition = tables.ListDefinitions().Find(listId);
        ListOverrideEntry overrideEntry = tables.ListOverrides().GetAt(listOverrideIndex - 1);

        // An override style is created only when the entry carries its own levels; otherwise
        // LFOStyleName keeps its current value.
        if (overrideEntry.Levels().Count > 0)
        {
            listFormat.LFOStyleName = GetOrCreateOverrideStyle(listOverrideIndex, properties, overrideEntry, listFormat);
        }

        ApplyListStyle(listFormat, properties, listId, definition, levelNumber);

        if (properties.ListProperties().HasListChange())
        {
            ApplyRevisedListFormat(listFormat, properties);
        }
    }

    /// <summary>
    /// This runs opposite to ApplyLevels: each level of an existing list style is extracted into a
    /// new LevelSettings and appended to the definition, in level order.
    /// </summary>
    public static void CopyStyleLevels(ListStyle listStyle, ListDefinition definition, ListApplyContext context)
    {
        int count = listStyle.Levels.Count;
        for (int i = 0; i < count; i++)
        {
            ListLevel level = listStyle.Levels[i];
            LevelSettings settings = new LevelSettings();
            ExtractLevelSettings(level, settings, context, i);
            definition.Levels().Add(settings);
        }
    }

    /// <summary>
    /// Only a level number greater than the definition's level count falls back to 0.
    /// RemoveStaleStyle must run first, so that a cached name whose style has left the document is
    /// dropped and then rebuilt by GetOrCreateListStyle.
    /// </summary>
    private static void ApplyListStyle(ListFormat listFormat, ParagraphProperties properties, int listId, ListDefinition definition, int levelNumber)
    {
        if (levelNumber > definition.Levels().Count)
        {
            levelNumber = 0;
        }

        RemoveStaleStyle(listId, listFormat);
        string styleName = GetOrCreateListStyle(listFormat, properties, listId, definition);
        listFormat.ListLevelNumber = levelNumber;
        listFormat.ApplyStyle(styleName);
    }

    /// <summary>
    /// Reads the old override index and level number recorded for a list change, and stores the
    /// result in NewLfoStyleName, NewStyleName and NewListLevelNumber. The current style fields are
    /// left as they are. The index is used only when it is positive and not 32767, and the level
    /// only when it is not 255.
    /// </summary>
    private static void ApplyRevisedListFormat(ListFormat listFormat, ParagraphProperties properties)
    {
        int listOverrideIndex = properties.ListProperties().OldListOverrideIndex();
        if (listOverrideIndex != 32767 && listOverrideIndex > 0)
        {
            ListTables tables = properties.GetListTables();
            int listId = tables.ListOverrides().GetAt(listOverrideIndex - 1).ListId();
            ListDefinition definition = tables.ListDefinitions().Find(listId);
            ListOverrideEntry overrideEntry = tables.ListOverrides().GetAt(listOverrideIndex - 1);

            if (overrideEntry.Levels().Count > 0)
            {
                listFormat.NewLfoStyleName = GetOrCreateOverrideStyle(listOverrideIndex, properties, overrideEntry, listFormat);
            }

            listFormat.NewStyleName = GetOrCreateListStyle(listFormat, properties, listId, definition);
        }

        int levelNumber = properties.ListProperties().OldListLevelNumber();
        if (levelNumber != 255)
        {
            listFormat.NewListLevelNumber = levelNumber;
        }
    }

    /// <summary>
    /// Each list id maps to one style per registry. A cached name is returned as is, so
    /// IsRestartNumbering is set only on the call that creates the style. A definition with no
    /// levels counts as all bullets, so it produces a bulleted style.
    /// </summary>
    private static string GetOrCreateListStyle(ListFormat listFormat, ParagraphProperties properties, int listId, ListDefinition definition)
    {
        if (ListRegistry.Current().StyleNames().ContainsKey(listId))
        {
            return ListRegistry.Current().StyleNames()[listId];
        }

        bool allBullets = AreAllBullets(definition.Levels());
        ListType listType = allBullets ? ListType.Bulleted : ListType.Numbered;
        ListStyle style = ListStyle.CreateEmptyListStyle(listFormat.Document, listType, definition.IsSimple());
        ApplyLevels(definition.Levels(), style.Levels, properties);

        string name;
        if (!allBullets)
        {
            string prefix = "";
            name = prefix + Guid.NewGuid().ToString();
        }
        else
        {
            string prefix = "";
            name = prefix + Guid.NewGuid().ToString();
        }
        style.Name = name;

        listFormat.IsRestartNumbering = true;
        // The name is registered before the style is added to the document, so later paragraphs of
        // the same list id reuse this style.
        ListRegistry.Current().StyleNames().Add(listId, style.Name);
        listFormat.Document.ListStyles.Add(style);
        style.IsHybrid = definition.IsHybrid();
        if (definition.IsSimple())
        {
            style.IsSimple = true;
        }

        return style.Name;
    }

    /// <summary>
    /// Target levels are taken by the same index, so the style must have at least as many levels as
    /// the settings list.
    /// </summary>
    private static void ApplyLevels(LevelSettingsList levels, ListLevelCollection targetLevels, ParagraphProperties properties)
    {
        int count = levels.Count;
        for (int i = 0; i < count; i++)
        {
            LevelSettings settings = levels.GetAt(i);
            ApplyLevelSettings(settings, targetLevels[i], properties, i);
        }
    }

    /// <summary>
    /// Copies scalar fields one to one, then rebuilds the number text. Take levelIndex 1 and the
    /// text "Chapter " + (char)1 + ".": splitting on backslash and on (char)1 gives the prefix
    /// "Chapter " and the suffix ".". Any parts after the second are ignored.
    /// </summary>
    private static void ApplyLevelSettings(LevelSettings settings, ListLevel level, ParagraphProperties properties, int levelIndex)
    {
        level.PatternType = settings.PatternType;
        level.UsePrevLevelPattern = settings.UsePrevLevelPattern;
        level.StartAt = settings.StartAt;
        level.NumberAlignment = settings.NumberAlignment;
        level.FollowCharacter = settings.FollowCharacter;
        level.IsLegalStyleNumbering = settings.IsLegalStyleNumbering;
        level.NoRestartByHigher = settings.NoRestartByHigher;
        level.Word6Legacy = settings.Word6Legacy;
        level.LegacySpace = settings.LegacySpace;
        level.LegacyIndent = settings.LegacyIndent;

        if (level.PatternType == ListPatternType.Bullet)
        {
            level.BulletCharacter = settings.NumberText;
        }
        else
        {
            char[] separators = new char[] { '\\', Convert.ToChar(levelIndex) };
            string[] parts = settings.NumberText.Split(separators);
            if (parts.Length > 1)
            {
                level.NumberPrefix = parts[0];
                level.NumberSufix = parts[1];
            }
            else
            {
                level.NoPlaceholder = true;
                if (parts[0] != string.Empty)
                {
                    level.NumberPrefix = parts[0];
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

        // The font table from the paragraph properties is attached to the character settings
        // before they are copied onto the level.
        settings.CharacterProps.SetFontTable(properties.GetFontTable());
        CharacterFormatCopier.Copy(settings.CharacterProps, level.CharacterFormat);
        ParagraphFormatCopier.Copy(settings.ParagraphProps, level.ParagraphFormat);
    }

    /// <summary>
    /// Mirrors ApplyLevelSettings in reverse. The prefix, then the placeholder character, then the
    /// suffix are joined, unless NoLevelText is set, in which case only the prefix is kept. If both
    /// prefix and suffix are null, the text is empty.
    /// </summary>
    internal static void ExtractLevelSettings(ListLevel level, LevelSettings settings, ListApplyContext context, int levelIndex)
    {
        settings.PatternType = level.PatternType;
        settings.UsePrevLevelPattern = level.UsePrevLevelPattern;
        settings.StartAt = level.StartAt;
        settings.NumberAlignment = level.NumberAlignment;
        settings.FollowCharacter = level.FollowCharacter;
        settings.IsLegalStyleNumbering = level.IsLegalStyleNumbering;
        settings.NoRestartByHigher = level.NoRestartByHigher;
        settings.Word6Legacy = level.Word6Legacy;
        settings.LegacySpace = level.LegacySpace;
        settings.LegacyIndent = level.LegacyIndent;

        if (level.PatternType == ListPatternType.Bullet)
        {
            settings.NumberText = level.BulletCharacter;
        }
        else
        {
            char placeholder = Convert.ToChar(levelIndex);
            if (level.NumberPrefix != null || level.NumberSufix != null)
            {
                settings.NumberText = level.NumberPrefix;
                if (!level.NoLevelText)
                {
                    settings.NumberText = string.Concat(settings.NumberText, placeholder.ToString(), level.NumberSufix);
                }
            }
            else
            {
                settings.NumberText = string.Empty;
            }

            // settings.NumberOffsets must already be an array long enough for the placeholders
            // found. An empty text leaves it untouched.
            ComputeNumberOffsets(settings.NumberText, ref settings.NumberOffsets);
        }

        // An existing character builder is reused and only overwritten by the copy; a new one is
        // created only when none exists.
        if (settings.CharacterProps == null)
        {
            settings.CharacterProps = new NumberTextBuilder(context);
        }

        CharacterFormatCopier.Copy(level.CharacterFormat, settings.CharacterProps);
        // When the character format has key 2, its font name is resolved to an index in the
        // builder's font table, and that index is set as both the ASCII font and the far-east
        // font.
        if (level.CharacterFormat.HasKey(2))
        {
            ushort fontIndex = (ushort)settings.CharacterProps.GetFontTable().GetFontIndex(level.CharacterFormat.FontName);
            settings.CharacterProps.SetAsciiFont(fontIndex);
            settings.CharacterProps.SetFarEastFont(fontIndex);
        }

        if (settings.ParagraphProps == null)
        {
            settings.ParagraphProps = new ParagraphSettings();
        }

        ParagraphFormatCopier.Copy(settings.ParagraphProps, level.ParagraphFormat, null);
    }

    /// <summary>
    /// Records, for each placeholder characters 0 to 8 found in the text, the one-based position
    /// just after the text before it. For example, "(" + (char)0 + ")" splits into "(" and ")", so
    /// offsets[0] becomes 2. A backslash in the text also splits, which shortens parts[0].
    /// </summary>
    private static void ComputeNumberOffsets(string numberText, ref byte[] offsets)
    {
        if (numberText == string.Empty)
        {
            return;
        }

        offsets[0] = 1;
        int offsetIndex = 0;
        for (int level = 0; level < 9; level++)
        {
            char[] separators = new char[] { '\\', Convert.ToChar(level) };
            string[] parts = numberText.Split(separators);
            if (parts.Length > 1)
            {
                offsets[offsetIndex] = (byte)(parts[0].Length + 1);
                offsetIndex++;
            }
        }
    }

    private static bool AreAllBullets(LevelSettingsList levels)
    {
        int count = levels.Count;
        for (int i = 0; i < count; i++)
        {
            if (levels.GetAt(i).PatternType != ListPatternType.Bullet)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Only drops the cached entry. The next GetOrCreateListStyle call then builds a new style for
    /// this list id.
    /// </summary>
    private static void RemoveStaleStyle(int listId, ListFormat listFormat)
    {
        if (!ListRegistry.Current().StyleNames().ContainsKey(listId))
        {
            return;
        }

        string styleName = ListRegistry.Current().StyleNames()[listId];
        ListStyle style = listFormat.Document.ListStyles.FindByName(styleName);
        if (style == null)
        {
            ListRegistry.Current().StyleNames().Remove(listId);
        }
    }

    /// <summary>
    /// The cache key is listOverrideIndex - 1, not a list id, so each override entry yields at most
    /// one override style per registry.
    /// </summary>
    private static string GetOrCreateOverrideStyle(int listOverrideIndex, ParagraphProperties properties, ListOverrideEntry overrideEntry, ListFormat listFormat)
    {
        if (!ListRegistry.Current().OverrideNames().ContainsKey(listOverrideIndex - 1))
        {
            OverrideStyle list = new OverrideStyle(listFormat.Document);
            FillOverrideLevels(overrideEntry, list, properties, listFormat.Document);
            string prefix = "";
            list.Name = string.Concat(prefix, Guid.NewGuid().ToString());
            listFormat.Document.ListOverrides.Add(list);
            ListRegistry.Current().OverrideNames().Add(listOverrideIndex - 1, list.Name);
            return list.Name;
        }

        return ListRegistry.Current().OverrideNames()[listOverrideIndex - 1];
    }

    /// <summary>
    /// Each record is stored at the slot given by its own LevelNumber, not by its position in the
    /// entry. That number is also passed as the placeholder index when the level text is split.
    /// </summary>
    internal static void FillOverrideLevels(ListOverrideEntry overrideEntry, OverrideStyle overrideStyle, ParagraphProperties properties, IDocument document)
    {
        overrideStyle.Reserved = overrideEntry.Reserved;
        overrideStyle.Flags = overrideEntry.Flags;

        for (int i = 0; i < overrideEntry.Levels().Count; i++)
        {
            EntryRecord record = overrideEntry.Levels()[i] as EntryRecord;
            OverrideLevelFormat levelFormat = new OverrideLevelFormat((Document)document);
            levelFormat.OverrideFormatting = record.OverrideFormatting;
            levelFormat.OverrideStartAtValue = record.OverrideStartAt;
            levelFormat.StartAt = record.StartAt;
            levelFormat.Reserved1 = record.Reserved1;
            levelFormat.Reserved2 = record.Reserved2;
            levelFormat.Reserved3 = record.Reserved3;

            // A level's formatting is applied only when the record both has settings and is
            // flagged to override formatting; otherwise only the start-at values are carried over.
            if (record.LevelSettings != null && record.OverrideFormatting)
            {
                ApplyLevelSettings(record.LevelSettings, levelFormat.OverrideListLevel, properties, record.LevelNumber);
            }

            overrideStyle.OverrideLevels().SetLevel(record.LevelNumber, levelFormat);
        }
    }

    /// <summary>
    /// Reverse of FillOverrideLevels. Levels are read by position i, and i is used as the
    /// placeholder index. Records are appended, so an entry that already holds levels gains
    /// duplicates.
    /// </summary>
    internal static void ApplyOverrideLevels(OverrideStyle overrideStyle, ListOverrideEntry overrideEntry, ListApplyContext context)
    {
        overrideEntry.Reserved = overrideStyle.Reserved;
        overrideEntry.Flags = overrideStyle.Flags;

        int count = overrideStyle.OverrideLevels().Entries().Count;
        for (int i = 0; i < count; i++)
        {
            OverrideLevelFormat levelFormat = overrideStyle.OverrideLevels().GetLevel(i);
            EntryRecord record = new EntryRecord(levelFormat.OverrideFormatting);
            record.OverrideFormatting = levelFormat.OverrideFormatting;
            record.OverrideStartAt = levelFormat.OverrideStartAtValue;
            record.StartAt = levelFormat.StartAt;
            record.Reserved1 = levelFormat.Reserved1;
            record.Reserved2 = levelFormat.Reserved2;
            record.Reserved3 = levelFormat.Reserved3;

            if (levelFormat.OverrideListLevel != null && levelFormat.OverrideFormatting)
            {
                ExtractLevelSettings(levelFormat.OverrideListLevel, record.LevelSettings, context, i);
            }

            overrideEntry.Levels().Add(record);
        }
    }
}
