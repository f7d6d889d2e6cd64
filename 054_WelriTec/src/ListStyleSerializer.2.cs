/*
 * Converts list definitions between the in-memory list collection and a binary document stream.
 * Load reads the list table, the list override table and the list name table at the offsets held
 * in the FIB, then links paragraph styles to the loaded lists. Save writes the same three tables
 * in that order and records each table's offset and length back into the FIB. The list and
 * override tables each hold all their fixed-size headers first and the variable-length level
 * records after them, so both reading and writing run in two passes. The reader, writer and
 * document state are kept in fields for one Load or Save call, and the id map built by ReadLists
 * is what ReadListOverrides uses to find the list style behind each override.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Documents.Converters.BinaryDoc;

/// <summary>
/// Reads and writes list styles and list overrides of binary documents.
/// </summary>
internal class ListStyleSerializer
{
    #region Fields
    /// <summary>
    /// Filled during loading and keyed by the 1-based position of an override in the override
    /// table; it holds the definition's generated name and is read by UpdateParaStyles to set
    /// LFOStyleName.
    /// </summary>
    Dictionary<int, string> mapCountToName = null;
    /// <summary>
    /// Maps a list's ListDefId, as a string, to the 1-based position of that list in the list
    /// table. It stays null when the list table is empty, and ReadListOverrides checks for that.
    /// </summary>
    Dictionary<string, int> map = null;

    /// <summary>
    /// The target collection; loaded list styles are appended to it, and saving reads from its
    /// StyleList, Definitions and DefinitionIds.
    /// </summary>
    readonly ListStyleCollection lists;
    readonly ListStyleNamesCachedStorage cachedNames;
    readonly ParagraphEncoder paragraphEncoder;
    readonly CharacterEncoder characterEncoder;

    //docstates
    ListDocumentContext documentState;
    /// <summary>
    /// Only valid during Load; every Read method uses it and relies on its stream position being
    /// where the previous read stopped.
    /// </summary>
    BinaryReader reader;
    /// <summary>
    /// Only valid during Save; the Write methods append to it in the exact order the Read methods
    /// expect.
    /// </summary>
    BinaryWriter writer;
    /// <summary>
    /// Style name to style index table supplied to Load; it is used to turn stored style indices
    /// back into paragraph style names and is passed to the character decoder.
    /// </summary>
    Dictionary<string, int> styleNameMapping;

    internal static bool isDocumentLoaded;
    int indexOffset = 2;
    #endregion

    #region Constructors
    internal ListStyleSerializer(DocumentModel document, FormattingContext context, ListStyleCollection lists, ListStyleNamesCachedStorage cachedNames)
    {
        this.lists = lists;
        // The number of lists already in the collection before loading, so ReadLists can find the
        // first newly appended list at this index. For example, with 3 existing lists the first
        // loaded list is lists[3].
        this.indexOffset = lists.Count;
        this.cachedNames = cachedNames;
        this.paragraphEncoder = new ParagraphEncoder(null, context);
        this.characterEncoder = new CharacterEncoder(document, context);
    }
    #endregion

    #region Methods

    /// <summary>
    /// Reads the lists, the list overrides and the list names
    /// </summary>
    internal void Load(ListDocumentContext documentState, BinaryReader reader, Dictionary<string, int> styleNameMapping, Dictionary<int, string> mapCountToName)
    {
        // The two maps must be set before the reads, since ReadListStyle searches styleNameMapping
        // and ReadListOverrides adds to mapCountToName without a null check, so a non-null map is
        // needed whenever the override table has data.
        this.styleNameMapping = styleNameMapping;
        this.mapCountToName = mapCountToName;

        this.documentState = documentState;
        this.reader = reader;

        // The order is required: ReadLists fills map, ReadListOverrides uses map to add entries to
        // ListStyleNames, and UpdateParaStyles depends on both ListStyleNames and mapCountToName.
        ReadLists();
        ReadListOverrides();
        ReadListNames();

        this.UpdateParaStyles();
    }

    /// <summary>
    /// Writes the lists, the list overrides and the list names
    /// </summary>
    internal void Save(ListDocumentContext documentState, BinaryWriter writer)
    {
        this.documentState = documentState;
        this.writer = writer;

        // Each table's offset is taken from the stream position just before it is written, so the
        // tables end up back to back in this order.
        documentState.FIB.ListTable.Offset = (int)writer.BaseStream.Position;
        // The length returned by WriteLists covers only the count and the list headers; the level
        // records written after them are not included in it.
        documentState.FIB.ListTable.Length = WriteLists();
        documentState.FIB.ListOverrideTable.Offset = (int)writer.BaseStream.Position;
        documentState.FIB.ListOverrideTable.Length = WriteListOverrides();
        documentState.FIB.ListNames.Offset = (int)writer.BaseStream.Position;
        documentState.FIB.ListNames.Length = WriteListNames();
    }

    /// <summary>
    /// Updates paragraphs style and adds current list style and list level to list paragraph
    /// </summary>
    private void UpdateParaStyles()
    {
        // Only paragraph styles that carry key 1120 are handled; its value is used as a list
        // identifier, and key 1110, when present, gives the level.
        foreach (Style style in lists.Document.Styles)
        {
            ParagraphStyle paraStyle = style as ParagraphStyle;
            if (paraStyle == null || !style.ParaPr.HasKey(1120))
                continue;

            int lsid = (int)style.ParaPr.GetValue(1120);

            //empty list
            if (lsid == 0)
            {
                paraStyle.ListFormat.IsEmptyList = true;
                continue;
            }

            byte ilvl = 0;
            if (style.ParaPr.HasKey(1110))
                ilvl = (byte)style.ParaPr.GetValue(1110);

            // The identifier is looked up as a string key in ListStyleNames; if it is not found,
            // the empty name makes FindByName fail and no list style is applied, but the level
            // number is still set below.
            string listStyleName = string.Empty;
            if (lists.ListStyleNames.ContainsKey(lsid.ToString()))
                listStyleName = lists.ListStyleNames[lsid.ToString()];
            if (lists.FindByName(listStyleName) != null)
                paraStyle.ListFormat.ApplyStyle(listStyleName);

            // The identifier is also tried as a 1-based override position, so a style that points
            // at an override gets that override's generated name.
            if (mapCountToName != null && mapCountToName.ContainsKey(lsid))
            {
                paraStyle.ListFormat.LFOStyleName = mapCountToName[lsid];
            }

            paraStyle.ListFormat.ListLevelNumber = ilvl;
            if (paraStyle.ListFormat.CurrentListLevel != null)
                paraStyle.ListFormat.CurrentListLevel.ParaStyleName = style.StyleId.Replace(BookmarkStart.b("[_5??</&%#)``",17), string.Empty);
        }
    }

    private void ReadLists()
    {
        if (documentState.FIB.ListTable.Length == 0)
            return;

        // The list table starts with a 16-bit count, then that many fixed-size headers read by
        // ReadListStyle, then the level records of every list in the same order.
        reader.BaseStream.Position = (long)documentState.FIB.ListTable.Offset;
        int count = reader.ReadInt16();
        for (int i = 0; i < count; i++)
        {
            // The first pass only creates the list styles with empty levels, because all headers
            // come before any level data in the stream.
            lists.Add(ReadListStyle());
        }

        if (map == null)
            map = new Dictionary<string, int>();

        for (int i = 0; i < count; i++)
        {
            // Lists were appended after the ones already present, so list i of this table sits at
            // indexOffset + i.
            ListStyle listStyle = lists[indexOffset + i];
            // Reading stops at the first level whose text fails validation; that list and the ones
            // after it get no list type, name or entry in map.
            if (!ReadLevels(listStyle))
                return;

            UpdateListType(listStyle);
            // The position stored is 1-based; for example, the third list in the table is stored
            // as 3.
            map.Add(listStyle.ListDefId.ToString(), i + 1);
        }
    }

    private int WriteLists()
    {
        // An empty collection or an empty StyleList writes nothing and reports a length of zero,
        // so the FIB entry shows no list table.
        if (lists.Count == 0)
            return 0;
        if (lists.StyleList == null || lists.StyleList.Count == 0)
            return 0;

        int start = (int)writer.BaseStream.Position;
        writer.Write((short)lists.StyleList.Count);
        for (int i = 0; i < lists.StyleList.Count; i++)
        {
            // The 1-based position is written as the list id, so ids written here are 1, 2, 3 and
            // so on rather than each list's own ListDefId.
            writer.Write(i + 1);
            WriteListStyle(lists.StyleList[i]);
        }
        // The length is measured before the level records are written, matching the two-pass
        // layout that ReadLists reads back.
        int length = (int)writer.BaseStream.Position - start;

        for (int i = 0; i < lists.StyleList.Count; i++)
        {
            WriteLevels(lists.StyleList[i]);
        }
        return length;
    }

    private ListStyle ReadListStyle()
    {
        // A header is 28 bytes: a 32-bit id, a 32-bit template code, nine 16-bit style indices, a
        // flag byte and one unused byte.
        int listDefId = reader.ReadInt32();
        int templateCode = reader.ReadInt32();

        int[] istd = new int[9];
        bool allEmpty = true;
        for (int j = 0; j < 9; j++)
        {
            istd[j] = reader.ReadInt16();
            if (istd[j] != 0)
                allEmpty = false;
        }

        // When every stored style index is zero, all nine are treated as 4095, the value
        // WriteListStyle writes for a level with no paragraph style.
        if (allEmpty)
        {
            for (int j = 0; j < 9; j++)
                istd[j] = 4095;
        }

        int flags = reader.ReadByte();
        reader.ReadByte();

        ListLevelsType templateType;
        // Bit 1 marks a single-level list and bit 16 a hybrid one; when bit 1 is set it wins even
        // if bit 16 is also set.
        if ((flags & 1) != 0)
            templateType = ListLevelsType.SingleLevel;
        else if ((flags & 16) != 0)
            templateType = ListLevelsType.HybridMultiLevel;
        else
            templateType = ListLevelsType.MultiLevel;

        ListStyle listStyle = new ListStyle(lists.Document, listDefId, templateType, templateCode);
        // A single-level list gets one empty level and the other types get nine; the levels are
        // filled later by ReadLevels.
        int levelCount = GetLevelCount(templateType);
        for (int j = 0; j < levelCount; j++)
        {
            listStyle.Levels.Add(new ListLevel(lists.Document));
        }

        for (int ilvl = 0; ilvl < listStyle.Levels.Count; ilvl++)
        {
            // The style name is found by searching the mapping for an entry whose index equals the
            // stored one; the first match wins, and a level is left without a style name if
            // nothing matches.
            foreach (KeyValuePair<string, int> keyValue in styleNameMapping)
            {
                if (keyValue.Value == istd[ilvl])
                {
                    listStyle.Levels[ilvl].ParaStyleName = keyValue.Key;
                    break;
                }
            }
        }
        return listStyle;
    }

    private void UpdateListType(ListStyle listStyle)
    {
        if (listStyle.Levels != null)
        {
            // The list counts as bulleted only if every level uses the bullet pattern; a single
            // non-bullet level makes it numbered.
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

        // A fresh Guid is appended so that every loaded list gets a distinct name, even when
        // loading the same document twice.
        listStyle.Name = BookmarkStart.b("", 13) + Guid.NewGuid().ToString();

        // A list is simple exactly when it has one level; a null Levels collection counts as not
        // simple.
        if (listStyle.Levels != null && listStyle.Levels.Count == 1)
            listStyle.IsSimple = true;
        else
            listStyle.IsSimple = false;
    }

    private int GetLevelCount(ListLevelsType templateType)
    {
        switch (templateType)
        {
            case ListLevelsType.SingleLevel:
                return 1;
            case ListLevelsType.MultiLevel:
            case ListLevelsType.HybridMultiLevel:
                return 9;
            default:
                // No other template type is expected; reaching this case stops the read or write
                // with an exception.
                throw new InvalidOperationException(BookmarkStart.b("[_5??</&%#)``", 15));
        }
    }

    private void WriteListStyle(ListStyle listStyle)
    {
        // The list id is not written here; WriteLists writes it just before this call, so together
        // they form the same 28-byte header that ReadListStyle reads.
        writer.Write(listStyle.TemplateCode);
        for (int ilvl = 0; ilvl < 9; ilvl++)
        {
            int styleIndex = 4095;
            // All nine style slots are always written, so a single-level list writes 4095 for the
            // eight slots it does not have.
            string styleName = ilvl < listStyle.Levels.Count ? listStyle.Levels[ilvl].ParaStyleName : string.Empty;
            if (!string.IsNullOrEmpty(styleName))
                styleIndex = listStyle.Document.Styles.GetStyleIndex(styleName);
            writer.Write((short)styleIndex);
        }

        int flags = 0;
        switch (listStyle.ListLevelsType)
        {
            case ListLevelsType.SingleLevel:
                flags |= 1;
                break;
            case ListLevelsType.MultiLevel:
                // A multi-level list is saved with the single-level flag when it is marked simple
                // or has exactly one level, and with the hybrid flag when it is marked hybrid.
                if (listStyle.IsSimple)
                    flags |= 1;
                else if (listStyle.IsHybrid)
                    flags |= 16;
                else if (listStyle.Levels.Count == 1)
                    flags |= 1;
                break;
            case ListLevelsType.HybridMultiLevel:
                flags |= 16;
                break;
            default:
                throw new InvalidOperationException(BookmarkStart.b("", 12));
        }
        // The flags are written as a 16-bit value, which covers both the flag byte and the unused
        // byte that ReadListStyle reads separately.
        writer.Write((ushort)flags);
    }

    private bool ReadLevels(ListStyle listStyle)
    {
        for (int i = 0; i < listStyle.Levels.Count; i++)
        {
            // Returns false as soon as one level fails, leaving the later levels of this list
            // unread.
            if (!ReadLevel(listStyle.Levels[i]))
                return false;
        }
        return true;
    }

    private void WriteLevels(ListStyle listStyle)
    {
        for (int i = 0; i < listStyle.Levels.Count; i++)
        {
            WriteLevel(listStyle.Levels[i], i);
        }
    }

    private bool ReadLevel(ListLevel level)
    {
        // The fixed part of a level record is 28 bytes: start value, pattern, flags, nine number
        // positions, follow character, two legacy values, the two property sizes, a restart limit
        // and one unused byte.
        level.SetStartAt(reader.ReadInt32());
        level.PatternType = (ListPatternType)reader.ReadByte();
        int flags = reader.ReadByte();
        level.NumberAlignment = (ListNumberAlignment)(flags & 3);
        level.IsLegalStyleNumbering = (flags & 4) != 0;
        bool noRestart = (flags & 8) != 0;
        level.KeepIndent = (flags & 16) != 0;
        level.IsConverted = (flags & 32) != 0;
        level.Word6Legacy = (flags & 64) != 0;
        level.IsTentative = (flags & 128) != 0;
        // The nine number positions are skipped, because they are derived from the level text and
        // rebuilt by GetLevelNumberPositions when saving.
        reader.ReadBytes(9);
        level.FollowCharacter = (FollowCharacterType)reader.ReadByte();
        level.LegacySpace = reader.ReadInt32();
        level.LegacyIndent = reader.ReadInt32();
        int charPropSize = reader.ReadByte();
        int paraPropSize = reader.ReadByte();
        // The stored byte is one more than the restart limit, so a stored 1 gives a limit of 0
        // here.
        int restartLimit = reader.ReadByte() - 1;
        reader.ReadByte();

        // NoRestartByHigher is set only when both the flag bit is set and the stored restart byte
        // is 1.
        if (noRestart && restartLimit == 0)
            level.NoRestartByHigher = true;

        // Paragraph properties come before character properties in the stream, even though their
        // sizes are stored in the opposite order.
        SprmBuffer paraProps = new SprmBuffer(reader, paraPropSize);
        paragraphEncoder.Decode(paraProps.GetBytes(), level.ParagraphFormat, (ParagraphOverride)null);
        // For bidirectional documents, a level whose paragraph format lacks key 1560 is marked
        // right-to-left, normalized, and then key 1560 is removed.
        if (documentState.NFib == NFibEnum.Word97BiDi && !level.ParagraphFormat.HasKey(1560))
        {
            level.ParagraphFormat.IsBidi = true;
            ListParagraphFormatHelper.Normalize(level.ParagraphFormat);
            level.ParagraphFormat.Remove(1560);
        }
        else
        {
            ListParagraphFormatHelper.Normalize(level.ParagraphFormat);
        }

        SprmBuffer charProps = new SprmBuffer(reader, charPropSize);
        characterEncoder.Decode(charProps.GetBytes(), level.CharacterFormat, (CharacterOverride)null, styleNameMapping);

        // The text length is peeked and the stream is moved back two bytes so that ReadString can
        // read the same length prefix again.
        uint textLength = reader.ReadUInt16();
        reader.BaseStream.Position -= 2L;
        bool isValid = NameValidator.IsValid(reader, (int)textLength);
        if (isValid)
        {
            string text = ExtendedStringIO.ReadString(reader, true, false);
            // Text is only used if it is valid level text, at most 30 characters and free of
            // U+FFFF; otherwise the level keeps its default text while reading goes on.
            if (ListLevel.IsValidLevelText(text) && text != null && text.Length <= 30 && text.IndexOf('\uFFFF') < 0)
            {
                // Characters with codes 0 to 8 in the stored text stand for level numbers, and
                // each is replaced by the formatted placeholder for level i + 1.
                for (int i = 0; i < 9; i++)
                {
                    text = text.Replace(((char)i).ToString(), string.Format(BookmarkStart.b("", 11), (object)(i + 1)));
                }

                if (level.PatternType == ListPatternType.Bullet)
                {
                    level.BulletCharacter = text;
                }
                else
                {
                    level.LevelText = text;
                    // Only the placeholder for this level's own number is searched for; if it is
                    // missing, the whole text becomes the prefix and the level is marked as having
                    // no placeholder.
                    string placeholder = BookmarkStart.b("", 11) + (level.LevelNumber + 1).ToString();
                    int index = text.IndexOf(placeholder);
                    if (index == -1)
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
                        level.NumberPrefix = text.Substring(0, index);
                        level.NumberPrefix = ReplaceSpecialCharacters(level.NumberPrefix);
                        // The suffix starts two characters after the start of the placeholder, so
                        // this split assumes the placeholder for this level is two characters
                        // long.
                        int suffixStart = index + 2;
                        level.NumberSufix = text.Substring(suffixStart, text.Length - suffixStart);
                    }
                }
            }
        }

        ReadPictureBullet(level);
        // The picture bullet is read even when the text was invalid, and the result tells
        // ReadLevels whether to go on.
        return isValid;
    }

    private string ReplaceSpecialCharacters(string text)
    {
        // Null and empty input are returned unchanged.
        if (text == null || text == string.Empty)
            return text;

        string result = text;
        result = result.Replace(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
        result = result.Replace(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
        result = result.Replace(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
        result = result.Replace(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
        result = result.Replace(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
        result = result.Replace(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
        result = result.Replace(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
        result = result.Replace(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
        result = result.Replace(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
        return result;
    }

    private static void ReadPictureBullet(ListLevel level)
    {
        // Keys 490 and 480 are decoded from the character properties along with the others; a
        // picture bullet id is set only when both are present and the Active flag is on.
        object flags = level.CharacterFormat.GetValue(490);
        object pictureId = level.CharacterFormat.GetValue(480);
        if (flags != null && pictureId != null)
        {
            PictureBulletFlags bulletFlags = (PictureBulletFlags)flags;
            if ((bulletFlags & PictureBulletFlags.Active) != 0)
                level.PicBulletId = (short)(int)pictureId;
        }
        // Both keys are removed whether or not a picture bullet was found, so they do not stay in
        // the level's character format.
        level.CharacterFormat.Remove(490);
        level.CharacterFormat.Remove(480);
    }

    private void WriteLevel(ListLevel level, int levelIndex)
    {
        writer.Write(level.StartAt);
        writer.Write((byte)(int)level.PatternType);

        // The flag byte uses the same bits that ReadLevel reads: the low two bits for alignment,
        // then 4, 8, 16, 32, 64 and 128.
        int flags = 0;
        flags |= (byte)(int)level.NumberAlignment;
        flags |= level.IsLegalStyleNumbering ? 4 : 0;
        flags |= level.NoRestartByHigher ? 8 : 0;
        flags |= level.KeepIndent ? 16 : 0;
        flags |= level.IsConverted ? 32 : 0;
        flags |= level.Word6Legacy ? 64 : 0;
        flags |= level.IsTentative ? 128 : 0;
        writer.Write((byte)flags);

        string levelText = null;
        if (level.PatternType == ListPatternType.Bullet)
        {
            levelText = level.BulletCharacter;
        }
        else
        {
            string prefix = string.Empty;
            if (level.NumberPrefix != null && level.NumberPrefix.Length > 0)
                prefix = ReplacePrefixCharacters(level.NumberPrefix);
            levelText = prefix;

            // The placeholder is written as the character whose code is the level index, the same
            // form that ReadLevel turns back into a formatted placeholder. For example, prefix
            // "(", suffix ")" and level index 1 give "(", U+0001, ")".
            if (!level.NoLevelText && level.NumberSufix != null)
                levelText = string.Concat(levelText, Convert.ToChar(levelIndex).ToString(), level.NumberSufix);
            else if (level.PatternType == ListPatternType.None)
                levelText = level.LevelText;
        }

        levelText = ReplaceSpecialCharacters(levelText);
        // The positions are 1-based indices of placeholder characters in the final text, written
        // in the nine bytes that ReadLevel skips.
        byte[] numberPositions = GetLevelNumberPositions(levelText);
        writer.Write(numberPositions);
        writer.Write((byte)(int)level.FollowCharacter);
        writer.Write(level.LegacySpace);
        writer.Write(level.LegacyIndent);

        // The picture bullet keys must be set before encoding so that they are part of the encoded
        // character properties.
        WritePictureBullet(level);
        CharacterPropertyBlock charProps = characterEncoder.Encode(level.CharacterFormat, (CharacterOverride)null, false);
        // The sizes are written as single bytes, character size first and then paragraph size,
        // matching the order ReadLevel reads them.
        writer.Write((byte)charProps.GetBytes().Length);
        ParagraphPropertyBlock paraProps = paragraphEncoder.Encode(level.ParagraphFormat, (ParagraphOverride)null);
        writer.Write((byte)paraProps.GetBytes().Length);
        // The restart limit and the unused byte are both written as zero.
        writer.Write((short)0);
        // Paragraph properties are written before character properties, matching the order in
        // which ReadLevel decodes them.
        writer.Write(paraProps.GetBytes());
        writer.Write(charProps.GetBytes());
        ExtendedStringIO.WriteString(levelText, int.MaxValue, writer, true, false);
    }

    private string ReplacePrefixCharacters(string text)
    {
        string result = text;
        result = result.Replace(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        result = result.Replace(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        result = result.Replace(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        result = result.Replace(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        result = result.Replace(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        result = result.Replace(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        result = result.Replace(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        result = result.Replace(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        result = result.Replace(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        return result;
    }

    private static void WritePictureBullet(ListLevel level)
    {
        CharacterFormat format = level.CharacterFormat;
        if (level.HasPictureBullet)
        {
            // A picture bullet is stored as its picture index under key 480 with the Active flag
            // under key 490; without one, a zero index and no flags are written.
            format.SetAttr(480, (object)level.CharacterFormat.ListPictureIndex);
            format.SetAttr(490, (object)PictureBulletFlags.Active);
            return;
        }
        format.SetAttr(480, (object)0);
        format.SetAttr(490, (object)PictureBulletFlags.None);
    }

    private static byte[] GetLevelNumberPositions(string text)
    {
        // Unused slots stay zero. For example, placeholders at characters 0 and 2 give 1, 3 and
        // then seven zeros; a null text gives all zeros.
        byte[] positions = new byte[9];
        int i = 0;

        if (text == null)
        {
            return positions;
        }

        for (int j = 0; j < text.Length; j++)
        {
            if (ListLevel.IsLevelPlaceholder((int)text[j]))
            {
                positions[i] = (byte)(j + 1);
                i++;
                // At most nine positions are recorded, and any further placeholders are ignored.
                if (i >= positions.Length)
                    break;
            }
        }
        return positions;
    }

    private void ReadListOverrides()
    {
        if (documentState.FIB.ListOverrideTable.Length == 0)
            return;

        // The override table starts with a 32-bit count, then that many 16-byte headers, then the
        // level data of every override in the same order.
        reader.BaseStream.Seek((long)documentState.FIB.ListOverrideTable.Offset, SeekOrigin.Begin);
        int count = reader.ReadInt32();
        List<ListDefinition> definitions = new List<ListDefinition>();
        for (int i = 0; i < count; i++)
        {
            ListDefinition definition = ReadListDefinition();
            definitions.Add(definition);
            // The key is one less than the current number of names, computed before any name is
            // added in this pass.
            string key = (lists.ListStyleNames.Count - 2 + 1).ToString();

            if (definition.GetLevelCount() > 0)
            {
                // Only overrides with at least one level are cached and recorded in
                // mapCountToName, keyed by their 1-based position in the table.
                cachedNames.Add(definition);
                mapCountToName.Add(i + 1, definition.Name);
                // When the override's list id matches a loaded list, the name of the list style at
                // the mapped position plus one is stored under the key, tying the override to that
                // list style.
                if (map != null && map.ContainsKey(definition.GetListId().ToString()))
                {
                    lists.ListStyleNames.Add(key, lists[map[definition.GetListId().ToString()] + 1].Name);
                    definition.SetStyleIndex(lists.ListStyleNames.Count);
                }
            }
            else if (map != null && map.ContainsKey(definition.GetListId().ToString()))
            {
                lists.ListStyleNames.Add(key, lists[map[definition.GetListId().ToString()] + 1].Name);
            }
        }

        // Level data is read in a second pass because it follows all the headers in the stream.
        for (int i = 0; i < definitions.Count; i++)
        {
            ReadOverrideLevels(definitions[i]);
        }
    }

    private int WriteListOverrides()
    {
        int start = (int)writer.BaseStream.Position;
        // A null Definitions collection writes nothing and reports zero length.
        if (lists.Definitions == null)
            return 0;

        writer.Write(lists.Definitions.Count);
        int i = 0;
        // Each DefinitionIds entry is matched by position with Definitions[i], so both must be in
        // the same order and DefinitionIds must not have more entries than Definitions.
        foreach (KeyValuePair<int, int> pair in lists.DefinitionIds)
        {
            // The stored value plus one is written as the override's list id, ahead of the rest of
            // the header.
            writer.Write(pair.Value + 1);
            WriteListDefinitionHeader(lists.Definitions[i]);
            i++;
        }

        for (int j = 0; j < lists.Definitions.Count; j++)
        {
            WriteOverrideLevels(lists.Definitions[j]);
        }
        return (int)writer.BaseStream.Position - start;
    }

    private ListDefinition ReadListDefinition()
    {
        // The header is 16 bytes: the list id, two skipped 32-bit values, the level count and
        // three skipped bytes.
        int listId = this.reader.ReadInt32();
        ListDefinition definition = new ListDefinition(this.lists.Document, listId);
        string str = BookmarkStart.b("[_5??</&%#)``", 12);
        Guid guid = Guid.NewGuid();
        // Each override gets a unique generated name, which is what mapCountToName and the cache
        // store.
        definition.Name = str + guid.ToString();
        this.reader.ReadInt32();
        this.reader.ReadInt32();
        // The level count is capped at 9, so a larger stored count still reads at most nine
        // override levels.
        int levels = Math.Min((int)this.reader.ReadByte(), 9);
        definition.SetLevelCount(levels);
        this.reader.ReadByte();
        this.reader.ReadByte();
        this.reader.ReadByte();
        return definition;
    }

    private void WriteListDefinitionHeader(ListDefinition definition)
    {
        // Along with the id written by WriteListOverrides, this makes 16 bytes, matching
        // ReadListDefinition; the level count is the number of override levels actually present.
        writer.Write(0);
        writer.Write(0);
        writer.Write((byte)definition.GetOverrideLevels().Count);
        writer.Write((byte)0);
        writer.Write((short)0);
    }

    private void ReadOverrideLevels(ListDefinition definition)
    {
        // Each override's level data starts with a 32-bit value that is skipped;
        // WriteOverrideLevels writes all bits set there.
        reader.ReadInt32();
        // The number of levels read comes from the header count, so it must match the number of
        // override level records in the stream.
        for (int i = 0; i < definition.GetLevelCount(); i++)
        {
            ReadOverrideLevel(definition);
        }
    }

    private void WriteOverrideLevels(ListDefinition definition)
    {
        writer.Write(uint.MaxValue);
        foreach (OverrideLevelFormat format in definition.GetOverrideLevels())
        {
            WriteOverrideLevel(format);
        }
    }

    private void ReadOverrideLevel(ListDefinition definition)
    {
        int startAt = reader.ReadInt32();
        int flags = reader.ReadByte();
        // The low four bits give the level the override applies to; bit 16 marks an overriding
        // start value and bit 32 marks that a full level record follows.
        int levelIndex = flags & 15;

        OverrideLevelFormat format = new OverrideLevelFormat(lists.Document);
        definition.GetOverrideLevels().Add(levelIndex, format);
        format.OverrideListLevel = new ListLevel(lists.Document);
        ((OwnerHolder)format.OverrideListLevel).SetOwner(format);
        format.StartAt = startAt;
        format.OverrideStartAtValue = (flags & 16) != 0;
        format.OverrideFormatting = (flags & 32) != 0;
        format.ReservedWord = reader.ReadInt16();
        format.ReservedByte = reader.ReadByte();

        // Only overrides that replace formatting carry a full level record, read with the same
        // ReadLevel used for list levels.
        if (format.OverrideFormatting)
            ReadLevel(format.OverrideListLevel);
    }

    private void WriteOverrideLevel(OverrideLevelFormat format)
    {
        writer.Write(format.StartAt);
        int flags = 0;
        // The level number fills the low bits, so it is expected to fit in four bits, the same
        // range ReadOverrideLevel reads.
        flags |= format.OverrideListLevel.LevelNumber;
        flags |= format.OverrideStartAtValue ? 16 : 0;
        flags |= format.OverrideFormatting ? 32 : 0;
        writer.Write((byte)flags);
        writer.Write((short)format.ReservedWord);
        writer.Write((byte)format.ReservedByte);

        if (format.OverrideFormatting)
            WriteLevel(format.OverrideListLevel, format.OverrideListLevel.LevelNumber);
    }

    private void ReadListNames()
    {
        StringCollection names = new StringCollection();
        StringTableSerializer.Read(reader, documentState.FIB.ListNames, names);
    }

    private int WriteListNames()
    {
        StringCollection names = new StringCollection();
        for (int i = 0; i < lists.Count; i++)
        {
            // The names of every list in the collection are written in collection order.
            names.Add(lists[i].Name);
        }
        // The returned value is the table's length as reported by the string table writer, and
        // Save stores it in the FIB.
        return StringTableSerializer.Write(writer, names);
    }
    #endregion
}
