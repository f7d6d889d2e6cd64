/*
 * Reads and writes a binary document's list tables (list definitions, list overrides and list
 * names) and maps them to and from ListStyle, ListLevel and ListOverride objects. Read handles the
 * three sections in stream order and then attaches list formatting to paragraph styles; Write
 * emits the same three sections and records each section's offset and length in the file info
 * block. Definition reading fills listIdToIndex, and override reading looks list ids up in it, so
 * definitions must be read first. In both tables every fixed-size header record comes first,
 * followed by the level records in the same order as the headers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class ListStyleSerializer
{
    private const int ListIndexKey = 1120;
    private const int ListLevelKey = 1110;
    private const int BidiKey = 1560;
    private const int PictureBulletIndexKey = 480;
    private const int PictureBulletFlagsKey = 490;
    /// <summary>
    /// Written for a level slot that has no paragraph style, and substituted on read when all nine
    /// stored style indexes are zero, so that no level maps to style index 0.
    /// </summary>
    private const int NoStyleIndex = 4095;
    /// <summary>
    /// Every definition record stores exactly nine level style slots, whatever its level count.
    /// </summary>
    private const int MaxLevels = 9;

    internal static bool IsDefaultsLoaded;

    /// <summary>
    /// Maps the 1-based position of an override in the file to its generated name; supplied by the
    /// caller of Read and consulted by ApplyListFormat.
    /// </summary>
    private Dictionary<int, string> overrideNames;
    /// <summary>
    /// Maps a list definition id, as a string, to its 1-based position among the definitions read
    /// in this call.
    /// </summary>
    private Dictionary<string, int> listIdToIndex;
    private readonly ListStyleCollection listStyles;
    private readonly NumberingInstanceCollection numberingInstances;
    private FileInfoBlock fileInfo;
    private BinaryReader reader;
    private BinaryWriter writer;
    /// <summary>
    /// Number of list styles in the collection before reading; new definitions are appended after
    /// them, so entry existingCount + i is the i-th definition read.
    /// </summary>
    private int existingCount = 2;
    private Dictionary<string, int> styleIndexes;

    internal ListStyleSerializer(FontInfoSet fonts, WriterContext context, ListStyleCollection listStyles, NumberingInstanceCollection numberingInstances)
    {
        this.listStyles = listStyles;
        existingCount = this.listStyles.Count;
        this.numberingInstances = numberingInstances;
        paragraphWriter = new ParagraphPropertyWriter(null, context);
        characterWriter = new CharacterPropertyWriter(fonts, context);
    }

    /// <summary>
    /// The order is required: overrides need listIdToIndex from the definitions, and
    /// ApplyStyleListFormats needs the ListStyleNames entries the overrides add.
    /// </summary>
    internal void Read(FileInfoBlock fileInfo, BinaryReader reader, Dictionary<string, int> styleIndexes, Dictionary<int, string> overrideNames)
    {
        this.styleIndexes = styleIndexes;
        this.overrideNames = overrideNames;
        this.fileInfo = fileInfo;
        this.reader = reader;
        ReadListDefinitions();
        ReadListOverrides();
        ReadListNames();
        ApplyStyleListFormats();
    }

    /// <summary>
    /// Every paragraph style whose paragraph properties carry a list index gets its ListFormat
    /// filled in; a tracked format revision that carries its own list index gets a separate
    /// ListFormat, wrapped in a FormatRevision2 with the revision's author and time.
    /// </summary>
    private void ApplyStyleListFormats()
    {
        foreach (Style style in listStyles.Document.Styles)
        {
            ParagraphStyle paragraphStyle = style as ParagraphStyle;
            if (paragraphStyle == null)
                continue;

            if (style.ParaPr.HasKey(ListIndexKey))
            {
                int listIndex = (int)style.ParaPr.GetPropertyValue(ListIndexKey);
                // When the style has a list index but no level key, level 0 is used.
                int levelNumber = 0;
                if (style.ParaPr.HasKey(ListLevelKey))
                    levelNumber = (int)style.ParaPr.GetPropertyValue(ListLevelKey);
                ApplyListFormat(paragraphStyle.ListFormat, listIndex, levelNumber, style.StyleId);
            }

            if (style.ParaPr.IsChangedFormat && style.ParaPr.FormatRevision.GetAttributes().HasKey(ListIndexKey))
            {
                ParagraphFormat revisedFormat = style.ParaPr.FormatRevision.GetAttributes() as ParagraphFormat;
                int revisedListIndex = (int)revisedFormat.GetPropertyValue(ListIndexKey);
                int revisedLevelNumber = 0;
                if (revisedFormat.HasKey(ListLevelKey))
                    revisedLevelNumber = (int)revisedFormat.GetPropertyValue(ListLevelKey);

                // A new ListFormat is built for the revised state so the current ListFormat keeps
                // the unrevised values.
                ListFormat revisedListFormat = new ListFormat(style.Document, paragraphStyle);
                paragraphStyle.ListFormat.FormatRevision = new FormatRevision2(revisedListFormat, style.ParaPr.FormatRevision.GetAuthor(), style.ParaPr.FormatRevision.GetDateTime());
                revisedListFormat.IsChangedFormat = true;
                ApplyListFormat(revisedListFormat, revisedListIndex, revisedLevelNumber, style.StyleId);
            }
        }
    }

    /// <summary>
    /// List index 0 means the paragraph explicitly has no list, so the format is only marked empty.
    /// Otherwise the index string is looked up in ListStyleNames; an unknown index leaves the name
    /// empty, and a style is applied only when a list style of that name exists.
    /// </summary>
    private void ApplyListFormat(ListFormat format, int listIndex, int levelNumber, string styleId)
    {
        if (listIndex == 0)
        {
            format.IsEmptyList = true;
            return;
        }

        string styleName = string.Empty;
        if (listStyles.ListStyleNames.ContainsKey(listIndex.ToString()))
            styleName = listStyles.ListStyleNames[listIndex.ToString()];

        if (listStyles.FindByName(styleName) != null)
            format.ApplyStyle(styleName);

        if (overrideNames != null && overrideNames.ContainsKey(listIndex))
            format.LFOStyleName = overrideNames[listIndex];

        // The level number is assigned before CurrentListLevel is consulted on the next line.
        format.ListLevelNumber = levelNumber;

        if (format.CurrentListLevel != null)
            format.CurrentListLevel.ParaStyleName = styleId.Replace(BookmarkStart.DecodeText("", 1), string.Empty);
    }

    /// <summary>
    /// Each section's offset is the writer position just before it is written, and its length is
    /// whatever the section writer returns.
    /// </summary>
    internal void Write(FileInfoBlock fileInfo, BinaryWriter writer)
    {
        this.fileInfo = fileInfo;
        this.writer = writer;
        this.fileInfo.ObjectIndex.ListDefinitions.Offset = (int)this.writer.BaseStream.Position;
        this.fileInfo.ObjectIndex.ListDefinitions.Length = WriteListDefinitions();
        this.fileInfo.ObjectIndex.ListOverrides.Offset = (int)this.writer.BaseStream.Position;
        this.fileInfo.ObjectIndex.ListOverrides.Length = WriteListOverrides();
        this.fileInfo.ObjectIndex.ListNames.Offset = (int)this.writer.BaseStream.Position;
        this.fileInfo.ObjectIndex.ListNames.Length = WriteListNames();
    }

    private void ReadListDefinitions()
    {
        // A zero length means the file has no list definitions.
        if (fileInfo.ObjectIndex.ListDefinitions.Length == 0)
            return;

        reader.BaseStream.Position = fileInfo.ObjectIndex.ListDefinitions.Offset;
        // The definition count is a 16-bit value, unlike the 32-bit count of the override table.
        int count = reader.ReadInt16();

        // All headers come first in the stream, so every definition is created and appended before
        // any level record is read.
        for (int i = 0; i < count; i++)
            listStyles.Add(ReadListDefinition());

        if (listIdToIndex == null)
            listIdToIndex = new Dictionary<string, int>();

        for (int i = 0; i < count; i++)
        {
            ListStyle style = listStyles[existingCount + i];
            // A level without level text ends reading; that definition and any after it keep
            // unread levels, get no list type or name, and get no listIdToIndex entry.
            if (!ReadListLevels(style))
                return;

            UpdateListType(style);
            // Dictionary.Add throws if two definitions share a list id.
            listIdToIndex.Add(style.ListDefId.ToString(), i + 1);
        }
    }

    private int WriteListDefinitions()
    {
        // Nothing is written and a length of 0 is recorded when there are no list styles or no
        // definitions.
        if (listStyles.Count == 0)
            return 0;
        if (listStyles.DefinitionList == null)
            return 0;
        if (listStyles.DefinitionList.Count == 0)
            return 0;

        int start = (int)writer.BaseStream.Position;
        writer.Write((short)listStyles.DefinitionList.Count);

        for (int i = 0; i < listStyles.DefinitionList.Count; i++)
        {
            // Definitions are written with sequential 1-based ids (1, 2, 3, ...) rather than their
            // stored ListDefId.
            writer.Write(i + 1);
            WriteListDefinition(listStyles.DefinitionList[i]);
        }

        // The recorded length covers only the count and the header records; the level records
        // written below follow it in the stream.
        int length = (int)writer.BaseStream.Position - start;

        for (int i = 0; i < listStyles.DefinitionList.Count; i++)
            WriteListLevels(listStyles.DefinitionList[i]);

        return length;
    }

    /// <summary>
    /// Header layout: int32 list id, int32 template code, nine int16 style indexes, one flags byte
    /// and one skipped byte.
    /// </summary>
    private ListStyle ReadListDefinition()
    {
        int listId = reader.ReadInt32();
        int templateCode = reader.ReadInt32();
        int[] levelStyles = new int[MaxLevels];
        bool allEmpty = true;

        for (int i = 0; i < MaxLevels; i++)
        {
            levelStyles[i] = reader.ReadInt16();
            if (levelStyles[i] != 0)
                allEmpty = false;
        }

        if (allEmpty)
        {
            for (int i = 0; i < MaxLevels; i++)
                levelStyles[i] = NoStyleIndex;
        }

        int flags = reader.ReadByte();
        reader.ReadByte();

        // Bit 0 is tested first, so flags 0x11 gives Simple; only when bit 0 is clear does bit 4
        // (16) give Hybrid, and with neither bit set the list is Multilevel.
        EntryKind kind;
        if ((flags & 1) != 0)
            kind = EntryKind.Simple;
        else if ((flags & 16) != 0)
            kind = EntryKind.Hybrid;
        else
            kind = EntryKind.Multilevel;

        ListStyle style = new ListStyle(listStyles.Document, listId, kind, templateCode);
        int levelCount = GetLevelCount(kind);
        for (int i = 0; i < levelCount; i++)
            style.Levels.AddLevel(new ListLevel(listStyles.Document));

        // Each level's style index is matched against styleIndexes by value, and the first key
        // found becomes its paragraph style name; when no entry matches, the name is left as it
        // was. A Simple list uses only slot 0 of the nine.
        for (int i = 0; i < style.Levels.Count; i++)
        {
            foreach (KeyValuePair<string, int> entry in styleIndexes)
            {
                if (entry.Value == levelStyles[i])
                {
                    style.Levels[i].ParaStyleName = entry.Key;
                    break;
                }
            }
        }

        return style;
    }

    /// <summary>
    /// The list counts as bulleted only if every level has the Bullet pattern; one other level
    /// makes it numbered. Each read gets a new name built from a fixed prefix and a fresh GUID, so
    /// names differ between loads.
    /// </summary>
    private void UpdateListType(ListStyle style)
    {
        if (style.Levels != null)
        {
            style.ListType = ListType.Bulleted;
            foreach (ListLevel level in style.Levels)
            {
                if (level.PatternType != ListPatternType.Bullet)
                {
                    style.ListType = ListType.Numbered;
                    break;
                }
            }
        }

        style.Name = string.Concat(BookmarkStart.DecodeText("", 7), Guid.NewGuid().ToString());
        style.IsSimple = style.Levels != null && style.Levels.Count == 1;
    }

    /// <summary>
    /// Simple lists have one level; Multilevel and Hybrid lists always get nine. Any other kind
    /// throws.
    /// </summary>
    private int GetLevelCount(EntryKind kind)
    {
        switch (kind)
        {
            case EntryKind.Simple:
                return 1;
            case EntryKind.Multilevel:
            case EntryKind.Hybrid:
                return 9;
            default:
                throw new InvalidOperationException(BookmarkStart.DecodeText("", 19));
        }
    }

    /// <summary>
    /// Writes the header after the list id, which the caller writes: template code, nine int16
    /// style indexes, and a 16-bit flags value that fills the flags byte and the skipped byte
    /// ReadListDefinition expects.
    /// </summary>
    private void WriteListDefinition(ListStyle style)
    {
        writer.Write(style.TemplateCode);

        for (int i = 0; i < MaxLevels; i++)
        {
            // Slots past the level count, or for levels with no paragraph style name, get
            // NoStyleIndex.
            int styleIndex = NoStyleIndex;
            string styleName = i < style.Levels.Count ? style.Levels[i].ParaStyleName : string.Empty;
            if (!string.IsNullOrEmpty(styleName))
                styleIndex = style.Document.Styles.GetStyleIndex(styleName);
            writer.Write((short)styleIndex);
        }

        int flags = 0;
        switch (style.ListLevelsType)
        {
            case EntryKind.Simple:
                flags |= 1;
                break;
            // A Multilevel style is written as simple (bit 0) when it is marked simple or has one
            // level, as hybrid (bit 4) when marked hybrid, and otherwise with no bit, which reads
            // back as Multilevel.
            case EntryKind.Multilevel:
                if (style.IsSimple)
                    flags |= 1;
                else if (style.IsHybrid)
                    flags |= 16;
                else if (style.Levels.Count == 1)
                    flags |= 1;
                break;
            case EntryKind.Hybrid:
                flags |= 16;
                break;
            default:
                throw new InvalidOperationException(BookmarkStart.DecodeText("", 11));
        }

        writer.Write((ushort)flags);
    }

    /// <summary>
    /// Stops at the first level that has no readable level text and reports false, leaving the
    /// remaining levels unread.
    /// </summary>
    private bool ReadListLevels(ListStyle style)
    {
        for (int i = 0; i < style.Levels.Count; i++)
        {
            if (!ReadListLevel(style.Levels[i]))
                return false;
        }
        return true;
    }

    private void WriteListLevels(ListStyle style)
    {
        for (int i = 0; i < style.Levels.Count; i++)
            WriteListLevel(style.Levels[i], i);
    }

    /// <summary>
    /// Level layout: int32 start value, pattern byte, flags byte, nine placeholder offset bytes
    /// (skipped), follow character byte, int32 legacy space, int32 legacy indent, character and
    /// paragraph property lengths (one byte each), restart byte, skipped byte, then the paragraph
    /// properties, character properties and a length-prefixed string.
    /// </summary>
    private bool ReadListLevel(ListLevel level)
    {
        level.InitStartAt(reader.ReadInt32());
        level.PatternType = (ListPatternType)reader.ReadByte();
        int flags = reader.ReadByte();
        // Bits 0-1 hold the alignment, and bits 2 to 7 the six flags below, in that order.
        level.NumberAlignment = (ListNumberAlignment)(flags & 3);
        level.IsLegalStyleNumbering = (flags & 4) != 0;
        bool noRestart = (flags & 8) != 0;
        level.IsIndentSaved = (flags & 16) != 0;
        level.IsConverted = (flags & 32) != 0;
        level.Word6Legacy = (flags & 64) != 0;
        level.IsTentative = (flags & 128) != 0;
        reader.ReadBytes(MaxLevels);
        level.FollowCharacter = (FollowCharacterType)reader.ReadByte();
        level.LegacySpace = reader.ReadInt32();
        level.LegacyIndent = reader.ReadInt32();
        int characterPropertyLength = reader.ReadByte();
        int paragraphPropertyLength = reader.ReadByte();
        // The restart byte is stored one higher, so a raw value of 1 gives 0.
        int restartLimit = reader.ReadByte() - 1;
        reader.ReadByte();

        // No-restart is set only when bit 3 is set and the raw restart byte is 1.
        if (noRestart && restartLimit == 0)
            level.NoRestartByHigher = true;

        ByteBlock paragraphProperties = new ByteBlock(reader, paragraphPropertyLength);
        paragraphWriter.ApplyProperties(paragraphProperties.Data, level.ParagraphFormat, null);

        // For Word97 files whose level paragraph properties lack the bidi key, defaults are
        // applied while IsBidi is set, and the bidi key is then removed so it does not remain on
        // the format.
        if (fileInfo.Version == ProtocolVersion.Word97 && !level.ParagraphFormat.HasKey(BidiKey))
        {
            level.ParagraphFormat.IsBidi = true;
            ParagraphFormatter.ApplyParagraphDefaults(level.ParagraphFormat);
            level.ParagraphFormat.Remove(BidiKey);
        }
        else
        {
            ParagraphFormatter.ApplyParagraphDefaults(level.ParagraphFormat);
        }

        ByteBlock characterProperties = new ByteBlock(reader, characterPropertyLength);
        characterWriter.SetFormatting(characterProperties.Data, level.CharacterFormat, null, styleIndexes);

        // The 16-bit length prefix is peeked and the stream moved back two bytes, so ReadString
        // reads the prefix itself; HasRemainingBytes decides whether that much text is actually
        // present.
        uint textLength = reader.ReadUInt16();
        reader.BaseStream.Position -= 2L;
        bool hasText = SupportUtils.HasRemainingBytes(reader, (int)textLength);

        if (hasText)
        {
            string text = StringCodec.ReadString(reader, true, false);
            // Text is used only if it is valid level text of at most 30 characters with no U+FFFF;
            // otherwise the level keeps no text but reading still counts as successful.
            if (ListLevel.IsValidLevelText(text) && text != null && text.Length <= 30 && text.IndexOf('\uFFFF') < 0)
            {
                // Characters with codes 0 to 8 stand for levels 1 to 9; each is replaced by the
                // formatted placeholder built from i + 1, so U+0000 becomes the placeholder for
                // level 1.
                for (int i = 0; i < MaxLevels; i++)
                {
                    char placeholderChar = (char)i;
                    text = text.Replace(placeholderChar.ToString(), string.Format(BookmarkStart.DecodeText("", 19), i + 1));
                }

                if (level.PatternType == ListPatternType.Bullet)
                {
                    level.BulletCharacter = text;
                }
                else
                {
                    level.LevelText = text;
                    // Only this level's own placeholder (LevelNumber + 1) splits the text into
                    // prefix and suffix.
                    int levelNumber = level.LevelNumber + 1;
                    string placeholder = string.Concat(BookmarkStart.DecodeText("", 19), levelNumber.ToString());
                    int placeholderIndex = text.IndexOf(placeholder);

                    // Without its own placeholder, the whole non-empty text becomes the prefix and
                    // the level is marked as having no level text.
                    if (placeholderIndex == -1)
                    {
                        level.NoPlaceholder = true;
                        if (string.IsNullOrEmpty(text))
                        {
                            level.NumberSufix = null;
                            level.NumberPrefix = null;
                        }
                        else
                        {
                            level.NumberPrefix = text;
                        }
                        level.NoLevelText = true;
                    }
                    else
                    {
                        level.NumberPrefix = text.Substring(0, placeholderIndex);
                        level.NumberPrefix = RestoreSpecialChars(level.NumberPrefix);
                        // The suffix starts two characters after the placeholder's start; a
                        // placeholder found at index 3 gives a suffix from index 5. Only the
                        // prefix goes through RestoreSpecialChars.
                        int suffixStart = placeholderIndex + 2;
                        level.NumberSufix = text.Substring(suffixStart, text.Length - suffixStart);
                    }
                }
            }
        }

        // Runs whether or not text was read, so the temporary picture bullet keys are always
        // removed.
        ReadPictureBullet(level);
        return hasText;
    }

    /// <summary>
    /// Null and empty strings are returned as they are; otherwise the fixed replacements are
    /// applied in order, each to the output of the one before.
    /// </summary>
    private string RestoreSpecialChars(string text)
    {
        if (text == null || text == string.Empty)
            return text;

        string result = text;
        result = result.Replace(BookmarkStart.DecodeText("", 10), BookmarkStart.DecodeText("", 10));
        result = result.Replace(BookmarkStart.DecodeText("", 10), BookmarkStart.DecodeText("", 10));
        result = result.Replace(BookmarkStart.DecodeText("", 10), BookmarkStart.DecodeText("", 10));
        result = result.Replace(BookmarkStart.DecodeText("", 10), BookmarkStart.DecodeText("", 10));
        result = result.Replace(BookmarkStart.DecodeText("", 10), BookmarkStart.DecodeText("", 10));
        result = result.Replace(BookmarkStart.DecodeText("", 10), BookmarkStart.DecodeText("", 10));
        result = result.Replace(BookmarkStart.DecodeText("", 10), BookmarkStart.DecodeText("", 10));
        result = result.Replace(BookmarkStart.DecodeText("", 10), BookmarkStart.DecodeText("", 10));
        result = result.Replace(BookmarkStart.DecodeText("", 10), BookmarkStart.DecodeText("", 10));
        return result;
    }

    /// <summary>
    /// The character properties carry two temporary keys for picture bullets. If the flags contain
    /// PictureBullet, the stored index becomes PicBulletId; both keys are then removed whatever
    /// their values.
    /// </summary>
    private static void ReadPictureBullet(ListLevel level)
    {
        object flagsValue = level.CharacterFormat.GetPropertyValue(PictureBulletFlagsKey);
        object indexValue = level.CharacterFormat.GetPropertyValue(PictureBulletIndexKey);

        if (flagsValue != null && indexValue != null)
        {
            LoadOptions options = (LoadOptions)flagsValue;
            if ((options & LoadOptions.PictureBullet) != 0)
                level.PicBulletId = (short)(int)indexValue;
        }

        level.CharacterFormat.Remove(PictureBulletFlagsKey);
        level.CharacterFormat.Remove(PictureBulletIndexKey);
    }

    /// <summary>
    /// Writes a level in the layout ReadListLevel expects; levelIndex chooses the placeholder
    /// character (0 to 8) written into number text.
    /// </summary>
    private void WriteListLevel(ListLevel level, int levelIndex)
    {
        writer.Write(level.StartAt);
        writer.Write((byte)level.PatternType);

        int flags = 0;
        flags |= (byte)level.NumberAlignment;
        flags |= level.IsLegalStyleNumbering ? 4 : 0;
        // NoRestartByHigher goes into bit 3, the bit ReadListLevel reads as no-restart.
        flags |= level.NoRestartByHigher ? 8 : 0;
        flags |= level.IsIndentSaved ? 16 : 0;
        flags |= level.IsConverted ? 32 : 0;
        flags |= level.Word6Legacy ? 64 : 0;
        flags |= level.IsTentative ? 128 : 0;
        writer.Write((byte)flags);

        string text;
        if (level.PatternType == ListPatternType.Bullet)
        {
            text = level.BulletCharacter;
        }
        else
        {
            // Number text is the escaped prefix, then the raw placeholder character for
            // levelIndex, then the suffix; prefix "(", levelIndex 2 and suffix ")" give "(",
            // U+0002, ")". When there is no level text or no suffix, a None pattern uses LevelText
            // and other patterns write only the prefix.
            string prefix = string.Empty;
            if (level.NumberPrefix != null && level.NumberPrefix.Length > 0)
                prefix = EscapeSpecialChars(level.NumberPrefix);

            text = prefix;
            if (!level.NoLevelText && level.NumberSufix != null)
                text = string.Concat(text, Convert.ToChar(levelIndex).ToString(), level.NumberSufix);
            else if (level.PatternType == ListPatternType.None)
                text = level.LevelText;
        }

        text = RestoreSpecialChars(text);
        // The nine placeholder offset bytes come from the final text, so they match the string
        // written at the end.
        byte[] placeholderOffsets = GetPlaceholderOffsets(text);
        writer.Write(placeholderOffsets);
        writer.Write((byte)level.FollowCharacter);
        writer.Write(level.LegacySpace);
        writer.Write(level.LegacyIndent);

        // Must run before the character blob is built so the two picture bullet keys go into it.
        StorePictureBullet(level);
        SerializedBlob characterProperties = characterWriter.BuildPropertyBlob(level.CharacterFormat, null, false);
        writer.Write((byte)characterProperties.Data.Length);
        ParagraphPropertyBlob paragraphProperties = paragraphWriter.BuildPropertyBlob(level.ParagraphFormat, null);
        writer.Write((byte)paragraphProperties.Data.Length);
        // Fills the restart byte and the skipped byte with zeros.
        writer.Write((short)0);
        // The paragraph properties are written before the character properties, even though their
        // lengths were written in the opposite order, matching the read order.
        writer.Write(paragraphProperties.Data);
        writer.Write(characterProperties.Data);
        StringCodec.WriteString(text, int.MaxValue, writer, true, false);
    }

    /// <summary>
    /// Applies the fixed replacements in order, each to the output of the one before.
    /// </summary>
    private string EscapeSpecialChars(string text)
    {
        string result = text;
        result = result.Replace(BookmarkStart.DecodeText("", 0), BookmarkStart.DecodeText("", 0));
        result = result.Replace(BookmarkStart.DecodeText("", 0), BookmarkStart.DecodeText("", 0));
        result = result.Replace(BookmarkStart.DecodeText("", 0), BookmarkStart.DecodeText("", 0));
        result = result.Replace(BookmarkStart.DecodeText("", 0), BookmarkStart.DecodeText("", 0));
        result = result.Replace(BookmarkStart.DecodeText("", 0), BookmarkStart.DecodeText("", 0));
        result = result.Replace(BookmarkStart.DecodeText("", 0), BookmarkStart.DecodeText("", 0));
        result = result.Replace(BookmarkStart.DecodeText("", 0), BookmarkStart.DecodeText("", 0));
        result = result.Replace(BookmarkStart.DecodeText("", 0), BookmarkStart.DecodeText("", 0));
        result = result.Replace(BookmarkStart.DecodeText("", 0), BookmarkStart.DecodeText("", 0));
        return result;
    }

    /// <summary>
    /// Puts the picture bullet index and flag into the character format for writing; a level
    /// without a picture bullet gets index 0 and LoadOptions.None, so ReadPictureBullet sets no
    /// PicBulletId.
    /// </summary>
    private static void StorePictureBullet(ListLevel level)
    {
        CharacterFormat format = level.CharacterFormat;
        if (level.HasPictureBullet)
        {
            format.SetAttr(PictureBulletIndexKey, level.CharacterFormat.ListPictureIndex);
            format.SetAttr(PictureBulletFlagsKey, LoadOptions.PictureBullet);
            return;
        }

        format.SetAttr(PictureBulletIndexKey, 0);
        format.SetAttr(PictureBulletFlagsKey, LoadOptions.None);
    }

    /// <summary>
    /// Returns nine bytes holding the 1-based positions of the first nine placeholder characters,
    /// with unused slots left at 0; a placeholder at index 1 gives offset 2. Null text gives nine
    /// zeros.
    /// </summary>
    private static byte[] GetPlaceholderOffsets(string text)
    {
        byte[] offsets = new byte[9];
        int count = 0;

        if (text == null)
            return offsets;

        for (int i = 0; i < text.Length; i++)
        {
            if (!ListLevel.IsPlaceholder((int)text[i]))
                continue;

            offsets[count] = (byte)(i + 1);
            count++;
            if (count >= offsets.Length)
                break;
        }

        return offsets;
    }

    /// <summary>
    /// Headers come first and the level records of all overrides follow, so every header is read
    /// before any level.
    /// </summary>
    private void ReadListOverrides()
    {
        if (fileInfo.ObjectIndex.ListOverrides.Length == 0)
            return;

        reader.BaseStream.Seek(fileInfo.ObjectIndex.ListOverrides.Offset, SeekOrigin.Begin);
        int count = reader.ReadInt32();
        List<ListOverride> overrides = new List<ListOverride>();

        for (int i = 0; i < count; i++)
        {
            ListOverride listOverride = ReadListOverride();
            overrides.Add(listOverride);
            // The key is computed from the name count before any entry is added for this override.
            string key = (listStyles.ListStyleNames.Count - 1).ToString();

            // An override with levels becomes a numbering instance, is named in overrideNames at
            // its 1-based position, and maps to the name of the list style found through
            // listIdToIndex, offset by one. An override without levels gets only the name mapping,
            // and only when its list id is known.
            if (listOverride.GetLevelCount() > 0)
            {
                numberingInstances.Add(listOverride);
                overrideNames.Add(i + 1, listOverride.Name);
                listStyles.ListStyleNames.Add(key, listStyles[listIdToIndex[listOverride.GetListId().ToString()] + 1].Name);
                listOverride.SetStyleIndex(listStyles.ListStyleNames.Count);
            }
            else if (listIdToIndex != null && listIdToIndex.ContainsKey(listOverride.GetListId().ToString()))
            {
                listStyles.ListStyleNames.Add(key, listStyles[listIdToIndex[listOverride.GetListId().ToString()] + 1].Name);
            }
        }

        // Every override, including those not registered, has its level block read here, which
        // keeps the stream in step.
        for (int i = 0; i < overrides.Count; i++)
            ReadOverrideLevels(overrides[i]);
    }

    private int WriteListOverrides()
    {
        // The start is taken before the null check; when there is no override list nothing is
        // written and 0 is returned.
        int start = (int)writer.BaseStream.Position;

        if (listStyles.OverrideList == null)
            return 0;

        writer.Write(listStyles.OverrideList.Count);

        int index = 0;
        // The ids come from OverrideIds in enumeration order and are paired by position with
        // OverrideList, so the two must have the same order and count.
        foreach (KeyValuePair<int, int> entry in listStyles.OverrideIds)
        {
            writer.Write(entry.Value + 1);
            WriteListOverride(listStyles.OverrideList[index]);
            index++;
        }

        for (int i = 0; i < listStyles.OverrideList.Count; i++)
            WriteOverrideLevels(listStyles.OverrideList[i]);

        return (int)writer.BaseStream.Position - start;
    }

    /// <summary>
    /// Header layout: int32 list id, two skipped int32 values, a level count byte (capped at 9) and
    /// three skipped bytes, 16 bytes in all.
    /// </summary>
    private ListOverride ReadListOverride()
    {
        int listId = reader.ReadInt32();
        ListOverride listOverride = new ListOverride(listStyles.Document, listId);
        // Each read gets a new name from a fixed prefix and a fresh GUID.
        listOverride.Name = string.Concat(BookmarkStart.DecodeText("", 0), Guid.NewGuid().ToString());
        reader.ReadInt32();
        reader.ReadInt32();
        int levelCount = Math.Min((int)reader.ReadByte(), 9);
        listOverride.SetLevelCount(levelCount);
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        return listOverride;
    }

    /// <summary>
    /// Writes the 12 header bytes after the id, which the caller writes: two zero int32 values, the
    /// level count as a byte, a zero byte and a zero short.
    /// </summary>
    private void WriteListOverride(ListOverride listOverride)
    {
        writer.Write(0);
        writer.Write(0);
        writer.Write((byte)listOverride.GetLevels().Count);
        writer.Write((byte)0);
        writer.Write((short)0);
    }

    /// <summary>
    /// The int32 before the level records is skipped; WriteOverrideLevels writes uint.MaxValue
    /// there.
    /// </summary>
    private void ReadOverrideLevels(ListOverride listOverride)
    {
        reader.ReadInt32();
        for (int i = 0; i < listOverride.GetLevelCount(); i++)
            ReadOverrideLevel(listOverride);
    }

    private void WriteOverrideLevels(ListOverride listOverride)
    {
        writer.Write(uint.MaxValue);
        foreach (OverrideLevelFormat levelFormat in listOverride.GetLevels())
            WriteOverrideLevel(levelFormat);
    }

    /// <summary>
    /// Layout: int32 start value, flags byte (bits 0-3 level number, bit 4 override start, bit 5
    /// override formatting), int16 and byte kept as they are, then a full level record only when
    /// bit 5 is set.
    /// </summary>
    private void ReadOverrideLevel(ListOverride listOverride)
    {
        int startAt = reader.ReadInt32();
        int flags = reader.ReadByte();
        int levelNumber = flags & 15;

        OverrideLevelFormat levelFormat = new OverrideLevelFormat(listStyles.Document);
        // The level number from the flags, 0 to 15, picks the slot this format fills.
        listOverride.GetLevels().SetLevel(levelNumber, levelFormat);
        levelFormat.OverrideListLevel = new ListLevel(listStyles.Document);
        levelFormat.OverrideListLevel.SetOwnerOverride(levelFormat);
        levelFormat.StartAt = startAt;
        levelFormat.OverrideStartAtValue = (flags & 16) != 0;
        levelFormat.OverrideFormatting = (flags & 32) != 0;
        levelFormat.ReservedFlags = reader.ReadInt16();
        levelFormat.ReservedByte = reader.ReadByte();

        // The result of ReadListLevel is not checked here.
        if (levelFormat.OverrideFormatting)
            ReadListLevel(levelFormat.OverrideListLevel);
    }

    private void WriteOverrideLevel(OverrideLevelFormat levelFormat)
    {
        writer.Write(levelFormat.StartAt);

        int flags = 0;
        // The level number shares the flags byte with bits 4 and 5, so only values below 16
        // survive the round trip.
        flags |= levelFormat.OverrideListLevel.LevelNumber;
        flags |= levelFormat.OverrideStartAtValue ? 16 : 0;
        flags |= levelFormat.OverrideFormatting ? 32 : 0;
        writer.Write((byte)flags);
        writer.Write((short)levelFormat.ReservedFlags);
        writer.Write((byte)levelFormat.ReservedByte);

        if (levelFormat.OverrideFormatting)
            WriteListLevel(levelFormat.OverrideListLevel, levelFormat.OverrideListLevel.LevelNumber);
    }

    /// <summary>
    /// The names are read into a local collection that is not kept; list style names are generated
    /// during reading instead.
    /// </summary>
    private void ReadListNames()
    {
        StringCollection names = new StringCollection();
        StringListCodec.Read(reader, fileInfo.ObjectIndex.ListNames, names);
    }

    /// <summary>
    /// Writes the name of each list style, in collection order, and returns the value from
    /// StringListCodec.Write as the section length.
    /// </summary>
    private int WriteListNames()
    {
        StringCollection names = new StringCollection();
        for (int i = 0; i < listStyles.Count; i++)
            names.Add(listStyles[i].Name);

        return StringListCodec.Write(writer, names);
    }
}
