using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc;
using WelriTec.Collections;

namespace WelriTec.Documents.Binary.Advanced.Styles
{
    internal class ListStyleHelper
    {
        #region Fields
        /// <summary>
        /// Supplied by Convert: maps a one-based override position to that override's generated
        /// name. Filled by ReadListFormatOverrideStyles and read by AssignList.
        /// </summary>
        private Dictionary<int, string> listStyleNamesByListId;
        /// <summary>
        /// Maps a list's ListDefId, as a string, to its one-based position among the lists read by
        /// ReadListStyleInformation. It is created on first use.
        /// </summary>
        private Dictionary<string, int> listDefIdToIndex;
        private readonly ListStyleCollection listStyleCollection;
        private readonly ListOverrideManager mgr;
        private readonly ParagraphFormattingConverter parConverter;
        private readonly CharacterFormattingConverter charConverter;

        private FibHandler fib;
        private BinaryReader tableReader;
        private BinaryWriter tableWriter;
        /// <summary>
        /// Style name to style index, as supplied by Convert. It is used in reverse to turn stored
        /// style indexes back into names, and it is passed on to the character converter.
        /// </summary>
        private Dictionary<string, int> styleIndexByName;
        /// <summary>
        /// Replaced in the constructor by the collection's Count at that moment. It is the index
        /// where newly read list styles begin in the collection.
        /// </summary>
        private int nCrossRefs = 2;
        #endregion

        /// <summary>
        /// The mgr field receives formatManager, the override manager. The FormattingManager
        /// parameter only feeds the two converters, and only the character converter is given the
        /// parent part.
        /// </summary>
        internal ListStyleHelper(IDocPart parent, FormattingManager mgr, ListStyleCollection listStyles, ListOverrideManager formatManager)
        {
            this.listStyleCollection = listStyles;
            this.nCrossRefs = listStyleCollection.Count;
            this.mgr = formatManager;
            this.parConverter = new ParagraphFormattingConverter(null, mgr);
            this.charConverter = new CharacterFormattingConverter(parent, mgr);
        }

        /// <summary>
        /// The order of the calls matters. Reading the lists fills listDefIdToIndex, which the
        /// override reader looks up. The overrides fill ListStyleNames and listStyleNamesByListId,
        /// which AssignListToStyle reads afterwards.
        /// </summary>
        internal void Convert(FibHandler fib, BinaryReader tableReader, Dictionary<string, int> styleIndexByName, Dictionary<int, string> listStyleNamesByListId)
        {
            this.styleIndexByName = styleIndexByName;
            this.listStyleNamesByListId = listStyleNamesByListId;
            this.fib = fib;
            this.tableReader = tableReader;
            ReadListStyleInformation();
            ReadListFormatOverrideStyles();
            ReadListNames();
            AssignListToStyle();
        }

        /// <summary>
        /// Non-paragraph styles are skipped. A style with property key 1120 gets its list applied,
        /// using key 1110 as the level, or 0 if that key is absent.
        /// </summary>
        private void AssignListToStyle()
        {
            foreach (Style style in this.listStyleCollection.Document.Styles)
            {
                if (!(style is ParagraphStyle))
                    continue;

                if (style.ParaPr.HasKey(1120))
                {
                    int id = (int)style.ParaPr.GetPropertyValue(1120);
                    int lfoId = 0;
                    if (style.ParaPr.HasKey(1110))
                        lfoId = (int)style.ParaPr.GetPropertyValue(1110);
                    AssignList((style as ParagraphStyle).ListFormat, id, lfoId, style.StyleId);
                }

                // For a tracked format change, a separate ListFormat is built for the revised
                // properties. It is wrapped in a ListFormatRevision on the style's own ListFormat
                // and marked as changed, then given the list from the revision's key 1120.
                if (style.ParaPr.IsChangedFormat && style.ParaPr.FormatRevision.GetFormat().HasKey(1120))
                {
                    ParagraphFormat par = style.ParaPr.FormatRevision.GetFormat() as ParagraphFormat;
                    int id = (int)par.GetPropertyValue(1120);
                    int lfoId = 0;
                    if (par.HasKey(1110))
                        lfoId = (int)par.GetPropertyValue(1110);
                    ListFormat listFormat = new ListFormat(style.Document, style as ParagraphStyle);
                    (style as ParagraphStyle).ListFormat.FormatRevision = new ListFormatRevision(listFormat, style.ParaPr.FormatRevision.GetPreviousSprms(), style.ParaPr.FormatRevision.GetSprms());
                    listFormat.IsChangedFormat = true;
                    AssignList(listFormat, id, lfoId, style.StyleId);
                }
            }
        }

        private void AssignList(ListFormat listFormat, int id, int lfoId, string paraStyleId)
        {
            // An id of 0 means the style explicitly has no list, so nothing else is looked up.
            if (id == 0)
            {
                listFormat.IsEmptyList = true;
                return;
            }

            // When the id has no entry in ListStyleNames, templateCode stays empty. The style is
            // then applied only if FindByName finds a list style with that name.
            string templateCode = string.Empty;
            if (this.listStyleCollection.ListStyleNames.ContainsKey(id.ToString()))
            {
                templateCode = this.listStyleCollection.ListStyleNames[id.ToString()];
            }
            if (this.listStyleCollection.FindByName(templateCode) != null)
            {
                listFormat.ApplyStyle(templateCode);
            }
            if (this.listStyleNamesByListId != null && this.listStyleNamesByListId.ContainsKey(id))
            {
                listFormat.LFOStyleName = this.listStyleNamesByListId[id];
            }
            // The value taken from key 1110 is stored as the level number. CurrentListLevel
            // depends on it, so it is set before the level's paragraph style name.
            listFormat.ListLevelNumber = lfoId;
            // Every U+0001 character is stripped from the style id before it is stored.
            if (listFormat.CurrentListLevel != null)
                listFormat.CurrentListLevel.ParaStyleName = paraStyleId.Replace("\u0001", string.Empty);
        }

        internal void ToDoc(FibHandler fib, BinaryWriter tableWriter)
        {
            this.fib = fib;
            this.tableWriter = tableWriter;

            // Write ListDescriptors Table
            fib.FcLcb.LSTTbl.FcText = (int)tableWriter.BaseStream.Position;
            // Each table starts at the current stream position, which is where the previous table
            // ended. A writer that returns 0 has written nothing, so the next table starts at the
            // same offset.
            fib.FcLcb.LSTTbl.LcbText = WriteListStyleInformation();

            // Write ListinfoData Table
            fib.FcLcb.CLFO.FcText = (int)tableWriter.BaseStream.Position;
            fib.FcLcb.CLFO.LcbText = WriteListFormatOverrideStyles();

            // Write Names Table
            fib.FcLcb.STTBFListNames.FcText = (int)tableWriter.BaseStream.Position;
            // Writes the names of all list styles, in collection order, as a string table.
            fib.FcLcb.STTBFListNames.LcbText = WriteXBitArray(); //ListStyleNames Table
        }

        #region Reader_Methods

        private void ReadListStyleInformation()
        {
            // A zero length in the FIB means the document has no list table, and the collection is
            // left untouched.
            if (fib.FcLcb.LSTTbl.LcbText == 0)
                return;

            this.tableReader.BaseStream.Position = this.fib.FcLcb.LSTTbl.FcText;
            // The count is a 16-bit value. All list headers come first, and every header's level
            // records follow after the last header, so the headers are read in one pass and the
            // levels in a second.
            int nList = this.tableReader.ReadInt16();
            for (int i = 0; i < nList; i++)
            {
                listStyleCollection.Add(ReadListStyle());
            }

            if (listDefIdToIndex == null)
                listDefIdToIndex = new Dictionary<string, int>();

            for (int i = 0; i < nList; i++)
            {
                // Lists read here were appended after the nCrossRefs entries that were already in
                // the collection, so list i sits at nCrossRefs + i.
                ListStyle style = listStyleCollection[nCrossRefs + i];
                // ReadListLevels reports false when a level has no level text. Reading then stops:
                // this list and all later lists get no type, no generated name and no entry in
                // listDefIdToIndex.
                if (!ReadListLevels(style))
                    return;
                InitListStyleType(style);
                // Stored one-based, so the first list maps to 1. Dictionary.Add throws if two
                // lists share a ListDefId.
                listDefIdToIndex.Add(style.ListDefId.ToString(), i + 1);
            }
        }

        private ListStyle ReadListStyle()
        {
            // Each header is 28 bytes: id, template code, nine 16-bit style indexes, a flags byte
            // and one skipped byte.
            int listDefId = tableReader.ReadInt32();
            int templateCode = tableReader.ReadInt32();
            int[] styleIndexes = new int[9];
            bool allEmpty = true;
            for (int i = 0; i < 9; i++)
            {
                styleIndexes[i] = tableReader.ReadInt16();
                if (styleIndexes[i] != 0)
                    allEmpty = false;
            }
            // When all nine indexes are 0, they are replaced with 4095, the same value WriteList
            // writes for a level with no paragraph style. The levels then no longer match whatever
            // style has index 0.
            if (allEmpty)
            {
                for (int i = 0; i < 9; i++)
                {
                    styleIndexes[i] = 4095;
                }
            }

            int flags = tableReader.ReadByte();
            // The second byte of the two-byte flags field is not used.
            tableReader.ReadByte();
            ListLevelsType levelsType;
            // Bit 1 selects a single level and bit 16 a hybrid list. When both bits are clear the
            // list is multi-level, so a flags byte of 0 yields MultiLevel.
            if ((flags & 1) != 0)
                levelsType = ListLevelsType.SingleLevel;
            else if ((flags & 16) != 0)
                levelsType = ListLevelsType.HybridMultiLevel;
            else
                levelsType = ListLevelsType.MultiLevel;

            ListStyle style = new ListStyle(listStyleCollection.Document, listDefId, levelsType, templateCode);
            int levelCount = GetLevelCount(levelsType);
            for (int i = 0; i < levelCount; i++)
            {
                style.Levels.Add(new ListLevel(listStyleCollection.Document));
            }

            // For each level, the first style in the dictionary whose index equals the stored
            // value names that level's paragraph style. A level with no match keeps its default
            // name.
            for (int i = 0; i < style.Levels.Count; i++)
            {
                foreach (KeyValuePair<string, int> entry in styleIndexByName)
                {
                    if (entry.Value == styleIndexes[i])
                    {
                        style.Levels[i].ParaStyleName = entry.Key;
                        break;
                    }
                }
            }
            return style;
        }

        private void InitListStyleType(ListStyle style)
        {
            // A list is Bulleted only if every level uses the Bullet pattern; one other pattern
            // makes it Numbered. With null Levels, ListType is left unchanged.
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
            // The name is built from a new GUID, so every list read gets a distinct name, and the
            // names are not kept between loads.
            style.Name = "List" + Guid.NewGuid().ToString();
            style.IsSimple = style.Levels != null && style.Levels.Count == 1;
        }

        private int GetLevelCount(ListLevelsType levelsType)
        {
            switch (levelsType)
            {
                case ListLevelsType.SingleLevel:
                    return 1;
                case ListLevelsType.MultiLevel:
                case ListLevelsType.HybridMultiLevel:
                    return 9;
                default:
                    throw new InvalidOperationException("Unexpected list levels type.");
            }
        }

        /// <summary>
        /// Stops at the first level that has no level text, so later levels of that list keep their
        /// defaults.
        /// </summary>
        private bool ReadListLevels(ListStyle style)
        {
            for (int i = 0; i < style.Levels.Count; i++)
            {
                if (!this.ReadListLevel(style.Levels[i]))
                    return false;
            }
            return true;
        }

        private bool ReadListLevel(ListLevel level)
        {
            bool hasLevelText = false;
            // Fixed part of a level: start value, pattern byte, flags byte, nine skipped bytes,
            // follow character, two 32-bit legacy values, the two grpprl lengths (character
            // first), the restart limit and a reserved byte.
            level.SetStartAt(tableReader.ReadInt32());
            level.PatternType = (ListPatternType)tableReader.ReadByte();
            int flags = tableReader.ReadByte();
            // The low two bits hold the alignment, and bits 4 to 128 are individual booleans.
            level.NumberAlignment = (ListNumberAlignment)(flags & 3);
            level.IsLegalStyleNumbering = (flags & 0x4) != 0;
            bool noRestart = (flags & 0x8) != 0;
            level.IndentSaved = (flags & 0x10) != 0;
            level.Converted = (flags & 0x20) != 0;
            level.Word6Legacy = (flags & 0x40) != 0;
            level.Tentative = (flags & 0x80) != 0;
            // These nine bytes hold the placeholder positions that ConvertArrayToByte writes. The
            // positions are recomputed from the text, so the stored bytes are skipped.
            tableReader.ReadBytes(9);
            level.FollowCharacter = (FollowCharacterType)tableReader.ReadByte();
            level.LegacySpace = tableReader.ReadInt32();
            level.LegacyIndent = tableReader.ReadInt32();
            int cbGrpprlChpx = tableReader.ReadByte();
            int cbGrpprlPapx = tableReader.ReadByte();
            // One is subtracted from the stored byte, so the check below is true only when the raw
            // byte is 1.
            int ilvlRestartLim = tableReader.ReadByte() - 1;
            tableReader.ReadByte();

            if (noRestart && ilvlRestartLim == 0)
                level.NoRestartByHigher = true;

            // The paragraph grpprl is stored before the character grpprl, even though the
            // character length was read first.
            GrpprlReader papxReader = new GrpprlReader(tableReader, cbGrpprlPapx);
            parConverter.Convert(papxReader.GetBytes(), level.ParagraphFormat, null);
            // For files whose nFib is Word97BiDi and whose level has no key 1560, the paragraph is
            // marked as right-to-left before it is adjusted.
            if (fib.nFibNew == NFibEnum.Word97BiDi && !level.ParagraphFormat.HasKey(1560))
            {
                level.ParagraphFormat.IsBidi = true;
                ParagraphFormatHelper.Adjust(level.ParagraphFormat);
                level.ParagraphFormat.Remove(1560);
            }
            else
            {
                ParagraphFormatHelper.Adjust(level.ParagraphFormat);
            }

            GrpprlReader chpxReader = new GrpprlReader(tableReader, cbGrpprlChpx);
            charConverter.Convert(chpxReader.GetBytes(), level.CharacterFormat, null, styleIndexByName);
            // Peeks at the next 16-bit value, then moves back two bytes, so the string read below
            // starts at the same position.
            uint sprm = tableReader.ReadUInt16();
            this.tableReader.BaseStream.Position -= 2L;
            hasLevelText = LevelTextHelper.IsPresent(tableReader, (int)sprm);
            if (hasLevelText)
            {
                string levelText = XstHelper.Read(tableReader, true, false);
                // Only text that passes IsValidLevelText, is at most 30 characters long and
                // contains no U+FFFF is used. Otherwise the level keeps no text, although the
                // string has still been consumed.
                if (ListLevel.IsValidLevelText(levelText) && levelText != null && levelText.Length <= 30 && levelText.IndexOf('\uFFFF') < 0)
                {
                    for (int i = 0; i < 9; i++)
                    {
                        char chr = (char)i;
                        levelText = levelText.Replace(chr.ToString(), string.Format("%{0}", i + 1));
                    }

                    // For a bullet level, the converted text is the bullet itself.
                    if (level.PatternType == ListPatternType.Bullet)
                    {
                        level.BulletCharacter = levelText;
                    }
                    else
                    {
                        level.LevelText = levelText;
                        // Searches for this level's own placeholder. LevelNumber 0 looks for "%1".
                        int listLevelNumber = level.LevelNumber + 1;
                        string oldValue = "%" + listLevelNumber.ToString();
                        int numberLocation = levelText.IndexOf(oldValue);
                        // Text without the level's own placeholder is kept whole as the prefix,
                        // and NoLevelText is set. Empty text clears both prefix and suffix.
                        if (numberLocation == -1)
                        {
                            level.NoPlaceholder = true;
                            if (string.IsNullOrEmpty(levelText))
                            {
                                level.NumberPrefix = null;
                                level.NumberSufix = null;
                            }
                            else
                            {
                                level.NumberPrefix = levelText;
                            }
                            level.NoLevelText = true;
                        }
                        else
                        {
                            level.NumberPrefix = levelText.Substring(0, numberLocation);
                            level.NumberPrefix = DeleteSpace(level.NumberPrefix);
                            // Every placeholder is two characters long, so the suffix starts two
                            // characters after it. For example, "(%1)" gives prefix "(" and suffix
                            // ")".
                            int suffixLocation = numberLocation + 2;
                            level.NumberSufix = levelText.Substring(suffixLocation, levelText.Length - suffixLocation);
                        }
                    }
                }
            }

            ReadPictureBullet(level);
            return hasLevelText;
        }

        /// <summary>
        /// Replaces characters 1 to 8 with spaces. Null and empty input are returned unchanged.
        /// </summary>
        private string DeleteSpace(string numberPrefix)
        {
            string processed = numberPrefix;
            if (numberPrefix == string.Empty)
            {
                return numberPrefix;
            }
            if (numberPrefix != null)
            {
                processed = processed.Replace((char)0x8, ' ');
                processed = processed.Replace((char)0x1, ' ');
                processed = processed.Replace((char)0x2, ' ');
                processed = processed.Replace((char)0x3, ' ');
                processed = processed.Replace((char)0x4, ' ');
                processed = processed.Replace((char)0x5, ' ');
                processed = processed.Replace((char)0x6, ' ');
                processed = processed.Replace((char)0x7, ' ');
                return processed;
            }
            return numberPrefix;
        }

        private static void ReadPictureBullet(ListLevel level)
        {
            // The level gets a picture bullet only when both keys 490 and 480 are present and the
            // flags include Active.
            object bulletFlags = level.CharacterFormat.GetPropertyValue(490);
            object pictureId = level.CharacterFormat.GetPropertyValue(480);
            if (bulletFlags != null && pictureId != null)
            {
                PictureBulletFlags flags = (PictureBulletFlags)bulletFlags;
                if ((flags & PictureBulletFlags.Active) != 0)
                {
                    level.PicBulletId = (short)(int)pictureId;
                }
            }
            // Both keys are removed in every case. WritePictureBullet sets them again just before
            // the level is written.
            level.CharacterFormat.Remove(490);
            level.CharacterFormat.Remove(480);
        }

        private void ReadListFormatOverrideStyles()
        {
            if (fib.FcLcb.CLFO.LcbText == 0)
                return;
            // The table starts with a 32-bit count, then every 16-byte override header. All
            // override level data follows after the last header, so the levels are read in a
            // second loop.
            this.tableReader.BaseStream.Seek(this.fib.FcLcb.CLFO.FcText, SeekOrigin.Begin);
            int nLfo = this.tableReader.ReadInt32();
            List<LfoData> lfoList = new List<LfoData>();
            for (int i = 0; i < nLfo; i++)
            {
                LfoData lfoData = ReadListFormatOverride();
                lfoList.Add(lfoData);
                // Computed before anything is added, the key is ListStyleNames.Count - 1. For
                // example, with 3 names the key is "2".
                string strNumberOfLFO = (listStyleCollection.ListStyleNames.Count - 2 + 1).ToString();
                // An override with levels is registered with the manager and recorded as position
                // i + 1. Its LFO id becomes the new name count. Listdict.Add throws if position i
                // + 1 is already a key.
                if (lfoData.GetLevelCount() > 0)
                {
                    mgr.RegisterOverride(lfoData);
                    listStyleNamesByListId.Add(i + 1, lfoData.Name);
                    listStyleCollection.ListStyleNames.Add(strNumberOfLFO, listStyleCollection[listDefIdToIndex[lfoData.GetListDefId().ToString()] + 1].Name);
                    lfoData.SetLfoId(listStyleCollection.ListStyleNames.Count);
                }
                else if (listDefIdToIndex != null && listDefIdToIndex.ContainsKey(lfoData.GetListDefId().ToString()))
                {
                    // An override without levels only maps its key to the list's name, and only if
                    // its ListDefId was read. An override whose ListDefId is unknown adds nothing.
                    listStyleCollection.ListStyleNames.Add(strNumberOfLFO, listStyleCollection[listDefIdToIndex[lfoData.GetListDefId().ToString()] + 1].Name);
                }
            }

            for (int i = 0; i < lfoList.Count; i++)
            {
                ReadOverrideLevels(lfoList[i]);
            }
        }

        /// <summary>
        /// Reads a 16-byte header: ListDefId, two skipped 32-bit values, the level count, flags and
        /// two more bytes. None of the bytes after the level count are kept.
        /// </summary>
        private LfoData ReadListFormatOverride()
        {
            int listDefId = this.tableReader.ReadInt32();
            LfoData data = new LfoData(this.listStyleCollection.Document, listDefId);
            data.Name = "ListStyle" + Guid.NewGuid().ToString();
            int unused1 = this.tableReader.ReadInt32();
            int unused2 = this.tableReader.ReadInt32();
            // The count is capped at 9, so a larger stored value still creates at most nine
            // override levels.
            int levelCount = Math.Min((int)this.tableReader.ReadByte(), 9);
            data.InitLevels(levelCount);
            byte flags = this.tableReader.ReadByte();
            byte unused3 = this.tableReader.ReadByte();
            byte unused4 = this.tableReader.ReadByte();

            return data;
        }

        private void ReadOverrideLevels(LfoData data)
        {
            // A 32-bit value comes before each override's levels. WriteOverrideLevels writes
            // uint.MaxValue there.
            tableReader.ReadInt32();
            for (int i = 0; i < data.GetLevelCount(); i++)
            {
                ReadOverrideLevel(data);
            }
        }

        private void ReadOverrideLevel(LfoData data)
        {
            int startAt = tableReader.ReadInt32();
            int flags = tableReader.ReadByte();
            // The low four bits give the level index, bit 16 means the start value is overridden
            // and bit 32 means the formatting is overridden.
            int levelIndex = flags & 15;
            OverrideLevelFormat levelFormat = new OverrideLevelFormat(listStyleCollection.Document);
            data.GetLevels().Add(levelIndex, levelFormat);
            levelFormat.OverrideListLevel = new ListLevel(listStyleCollection.Document);
            levelFormat.OverrideListLevel.SetOwner(levelFormat);
            levelFormat.StartAt = startAt;
            levelFormat.OverrideStartAtValue = (flags & 16) != 0;
            levelFormat.OverrideFormatting = (flags & 32) != 0;
            // Each override level has 8 fixed bytes: start, flags, a 16-bit reserved value and a
            // reserved byte.
            levelFormat.Reserved1 = tableReader.ReadInt16();
            levelFormat.Reserved2 = tableReader.ReadByte();
            // A full level record follows only when the formatting is overridden. Its return value
            // is ignored.
            if (levelFormat.OverrideFormatting)
            {
                ReadListLevel(levelFormat.OverrideListLevel);
            }
        }

        private void ReadListNames()
        {
            StringCollection names = new StringCollection();
            StringTableHelper.Read(tableReader, fib.FcLcb.STTBFListNames, names);
        }

        #endregion

        #region Writer_Methods
        /// <summary>
        /// Writes a 32-bit count, then one header per entry of OverrideListIds, then all override
        /// levels. The returned length covers the whole table.
        /// </summary>
        private int WriteListFormatOverrideStyles()
        {
            if (listStyleCollection.ListFormatOverrides == null)
                return 0;
            int begin = 0;
            begin = (int)tableWriter.BaseStream.Position;

            tableWriter.Write(listStyleCollection.ListFormatOverrides.Count);
            int index = 0;
            // Entries are paired with ListFormatOverrides by position. The written list id is the
            // entry's Value plus 1, which matches the one-based ids WriteListStyleInformation
            // gives to lists.
            foreach (KeyValuePair<int, int> indexByID in listStyleCollection.OverrideListIds)
            {
                tableWriter.Write(indexByID.Value + 1);
                WriteListFormatOverride(listStyleCollection.ListFormatOverrides[index]);
                index++;
            }

            for (int i = 0; i < listStyleCollection.ListFormatOverrides.Count; i++)
            {
                WriteOverrideLevels(listStyleCollection.ListFormatOverrides[i]);
            }
            return (int)tableWriter.BaseStream.Position - begin;
        }

        /// <summary>
        /// Nothing is written when the collection or its ListStyles is null or empty, and the
        /// length is then 0.
        /// </summary>
        private int WriteListStyleInformation()
        {
            if (listStyleCollection.Count == 0)
                return 0;
            if (listStyleCollection.ListStyles == null)
                return 0;
            if (listStyleCollection.ListStyles.Count == 0)
                return 0;
            int begin = 0;
            begin = (int)tableWriter.BaseStream.Position;

            tableWriter.Write((short)listStyleCollection.ListStyles.Count);
            for (int i = 0; i < listStyleCollection.ListStyles.Count; i++)
            {
                // The list's position plus 1 is written as its ListDefId, so written lists are
                // numbered 1, 2, 3 and so on.
                tableWriter.Write(i + 1);
                WriteList(listStyleCollection.ListStyles[i]);
            }
            // The length is taken before the level records are written, so it covers only the
            // count and the headers. The levels follow right after.
            int length = (int)tableWriter.BaseStream.Position - begin;

            for (int i = 0; i < listStyleCollection.ListStyles.Count; i++)
            {
                WriteListLevels(listStyleCollection.ListStyles[i]);
            }
            return length;
        }

        private void WriteList(ListStyle style)
        {
            // With the id already written by the caller, this completes the 28-byte header that
            // ReadListStyle reads.
            tableWriter.Write(style.TemplateCode);
            for (int i = 0; i < 9; i++)
            {
                int styleIndex = 4095;
                // Levels beyond the list's count, or levels without a style name, get 4095.
                string paraStyleName = i < style.Levels.Count ? style.Levels[i].ParaStyleName : string.Empty;
                if (!string.IsNullOrEmpty(paraStyleName))
                {
                    styleIndex = style.Document.Styles.GetIndexByName(paraStyleName);
                }
                tableWriter.Write((short)styleIndex);
            }

            int flags = 0;
            switch (style.ListLevelsType)
            {
                case ListLevelsType.SingleLevel:
                    flags |= 1;
                    break;
                case ListLevelsType.MultiLevel:
                    // A multi-level list is written as single-level when IsSimple is set or it has
                    // exactly one level. IsHybrid gives flag 16. Otherwise the flags stay 0, which
                    // the reader treats as MultiLevel.
                    if (style.IsSimple)
                        flags |= 1;
                    else if (style.IsHybrid)
                        flags |= 16;
                    else if (style.Levels.Count == 1)
                        flags |= 1;
                    break;
                case ListLevelsType.HybridMultiLevel:
                    flags |= 16;
                    break;
                default:
                    throw new InvalidOperationException("Unexpected list levels type.");
            }
            // A 16-bit write supplies both the flags byte and the byte the reader skips.
            tableWriter.Write((ushort)flags);
        }

        private void WriteListLevels(ListStyle style)
        {
            for (int i = 0; i < style.Levels.Count; i++)
            {
                this.WriteListLevel(style.Levels[i], i);
            }
        }

        /// <summary>
        /// Mirrors ReadListLevel's field order, and writes the level-text positions and character
        /// formatting in the places the reader expects.
        /// </summary>
        private void WriteListLevel(ListLevel level, int levelIndex)
        {
            tableWriter.Write(level.StartAt);
            tableWriter.Write((byte)level.PatternType);
            int flags = 0;
            flags |= (byte)level.NumberAlignment;
            flags |= level.IsLegalStyleNumbering ? 4 : 0;
            flags |= level.NoRestartByHigher ? 8 : 0;
            flags |= level.IndentSaved ? 16 : 0;
            flags |= level.Converted ? 32 : 0;
            flags |= level.Word6Legacy ? 64 : 0;
            flags |= level.Tentative ? 128 : 0;
            tableWriter.Write((byte)flags);

            string levelText = null;
            if (level.PatternType == ListPatternType.Bullet)
            {
                levelText = level.BulletCharacter;
            }
            else
            {
                string prefix = string.Empty;
                if (level.NumberPrefix != null && level.NumberPrefix.Length > 0)
                {
                    prefix = ModifyKeyCharacters(level.NumberPrefix);
                }
                levelText = prefix;
                if (!level.NoLevelText && level.NumberSufix != null)
                {
                    levelText = levelText + System.Convert.ToChar(levelIndex).ToString() + level.NumberSufix;
                }
                else if (level.PatternType == ListPatternType.None)
                {
                    levelText = level.LevelText;
                }
            }

            levelText = DeleteSpace(levelText);
            // The positions are computed after DeleteSpace, so they describe the text exactly as
            // it is stored.
            byte[] placeholders = ConvertArrayToByte(levelText);
            tableWriter.Write(placeholders);
            tableWriter.Write((byte)level.FollowCharacter);
            tableWriter.Write(level.LegacySpace);
            tableWriter.Write(level.LegacyIndent);
            // Must run before ToGrpprl, so that the picture bullet keys 480 and 490 end up in the
            // character grpprl.
            WritePictureBullet(level);
            CharacterGrpprl chpx = charConverter.ToGrpprl(level.CharacterFormat, null, false);
            tableWriter.Write((byte)chpx.GetBytes().Length);
            ParagraphGrpprl papx = parConverter.ToGrpprl(level.ParagraphFormat, null);
            tableWriter.Write((byte)papx.GetBytes().Length);
            // Writes the restart-limit and reserved bytes as 0. The paragraph grpprl is then
            // written before the character grpprl, matching the reader.
            tableWriter.Write((short)0);
            tableWriter.Write(papx.GetBytes());
            tableWriter.Write(chpx.GetBytes());
            XstHelper.Write(levelText, int.MaxValue, tableWriter, true, false);
        }

        string ModifyKeyCharacters(string s)
        {
            s = s.Replace((char)0xFFFF, (char)0xFFFF);
            s = s.Replace((char)0xFFFF, (char)0xFFFF);
            s = s.Replace((char)0xFFFF, (char)0xFFFF);
            s = s.Replace((char)0xFFFF, (char)0xFFFF);
            s = s.Replace((char)0xFFFF, (char)0xFFFF);
            s = s.Replace((char)0xFFFF, (char)0xFFFF);
            s = s.Replace((char)0xFFFF, (char)0xFFFF);
            s = s.Replace((char)0xFFFF, (char)0xFFFF);
            s = s.Replace((char)0xFFFF, (char)0xFFFF);

            return s;
        }

        private static void WritePictureBullet(ListLevel level)
        {
            CharacterFormat format = level.CharacterFormat;
            // A level without a picture bullet still gets both keys, with 0 and None.
            if (level.HasPictureBullet)
            {
                format.SetAttr(480, level.CharacterFormat.ListPictureIndex);
                format.SetAttr(490, PictureBulletFlags.Active);
                return;
            }
            format.SetAttr(480, 0);
            format.SetAttr(490, PictureBulletFlags.None);
        }

        /// <summary>
        /// Returns nine bytes holding the one-based positions of the first nine placeholder
        /// characters; unused entries stay 0. For example, placeholders at indexes 0 and 2 give {1,
        /// 3, 0, 0, 0, 0, 0, 0, 0}.
        /// </summary>
        private static byte[] ConvertArrayToByte(string text)
        {
            byte[] arr = new byte[9];
            int count = 0;
            if (text != null)
            {
                for (int index = 0; index < text.Length; index++)
                {
                    if (!ListLevel.IsPlaceholder(text[index]))
                        continue;

                    arr[count] = (byte)(index + 1);
                    count++;

                    if (count >= arr.Length)
                        break;
                }
            }

            return arr;
        }

        /// <summary>
        /// Writes the last 12 bytes of a 16-byte override header; the caller has already written
        /// the id. The count byte is the number of override levels.
        /// </summary>
        private void WriteListFormatOverride(LfoData data)
        {
            tableWriter.Write(0);
            tableWriter.Write(0);
            tableWriter.Write((byte)data.GetLevels().Count);
            tableWriter.Write((byte)0);
            tableWriter.Write((short)0);
        }

        private void WriteOverrideLevels(LfoData data)
        {
            // The 32-bit value that ReadOverrideLevels skips before the levels.
            tableWriter.Write(uint.MaxValue);
            foreach (OverrideLevelFormat levelFormat in data.GetLevels())
            {
                WriteOverrideLevel(levelFormat);
            }
        }

        private void WriteOverrideLevel(OverrideLevelFormat levelFormat)
        {
            tableWriter.Write(levelFormat.StartAt);
            int flags = 0;
            // The level number fills the low bits, as the reader expects in the low four bits,
            // next to flags 16 and 32.
            flags |= levelFormat.OverrideListLevel.LevelNumber;
            flags |= levelFormat.OverrideStartAtValue ? 16 : 0;
            flags |= levelFormat.OverrideFormatting ? 32 : 0;
            tableWriter.Write((byte)flags);
            tableWriter.Write((short)levelFormat.Reserved1);
            tableWriter.Write((byte)levelFormat.Reserved2);
            // A full level record is written only with overridden formatting, matching
            // ReadOverrideLevel.
            if (levelFormat.OverrideFormatting)
            {
                WriteListLevel(levelFormat.OverrideListLevel, levelFormat.OverrideListLevel.LevelNumber);
            }
        }

        private int WriteXBitArray()
        {
            StringCollection names = new StringCollection();
            for (int i = 0; i < listStyleCollection.Count; i++)
            {
                names.Add(listStyleCollection[i].Name);
            }
            return StringTableHelper.Write(tableWriter, names);
        }
        #endregion
    }
}
