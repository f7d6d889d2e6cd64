/*
 * Reads and writes the list-definition, list-override and list-name blocks of a binary document
 * stream, turning them into ListStyle, ListLevel and OverrideLevelFormat objects and back. For
 * reading, adqk stores the caller's fib, reader and lookup tables in fields, reads definitions,
 * overrides and names in that order, and then applies the resulting list links to paragraph
 * styles. For writing, ᜀ writes the same three blocks and records on fib.ᝃ each block's start
 * position in leb and its length in ᜁ. Definitions must be read before overrides, because
 * overrides find their list through listDefIndexes, and ApplyStyleListFormats uses the
 * ListStyleNames and lfoStyleNames entries that both passes add.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;

    internal class spr5270
    {
        /// <summary>
        /// Maps the 1-based position of an override in the override block to that override's Name.
        /// ReadListOverrides fills it and ApplyListFormat reads it using the style's list index as
        /// the key. It comes from the caller, and ReadListOverrides adds to it without a null
        /// check, so the caller must pass a dictionary whenever overrides with levels are present.
        /// </summary>
        private Dictionary<int, string> lfoStyleNames;

        /// <summary>
        /// Maps a ListDefId, as a string, to the 1-based order in which that definition was read.
        /// ReadListDefinitions creates it on first use, and ReadListOverrides uses it to find the
        /// list style an override points to.
        /// </summary>
        private Dictionary<string, int> listDefIndexes;

        private readonly WelriTec.Collections.ListStyleCollection listStyles;

        private readonly WelriTec.Collections.ListOverrideCollection listOverrideCollection;

        private readonly sprᢨ paragraphConverter;

        private readonly hz characterConverter;

        private sprᷧ fib;

        private System.IO.BinaryReader reader;

        private System.IO.BinaryWriter writer;
        
        /// <summary>
        /// Maps style names to style indexes. ReadListStyle searches its values to find a name for
        /// each level's stored style index, and the character-property converter also receives it.
        /// </summary>
        private Dictionary<string, int> styleIndexes;

        internal static bool ᜋ;

        /// <summary>
        /// Index in listStyles of the first list style added by ReadListDefinitions. The
        /// constructor replaces the initial value with the collection's count before any reading,
        /// so styles already in the collection are skipped.
        /// </summary>
        private int firstReadListIndex = 2;

        /// <summary>
        /// Only keeps the collections and builds the two property converters; nothing is read until
        /// adqk runs.
        /// </summary>
        internal spr5270(ConversionContext A_0, StringTable A_1, WelriTec.Collections.ListStyleCollection A_2, WelriTec.Collections.ListOverrideCollection A_3){
            listStyles = A_2;
            firstReadListIndex = listStyles.Count;

            listOverrideCollection = A_3;

            paragraphConverter = new sprᢨ(null, A_1);

            characterConverter = new hz(A_0, A_1);
        }

        /// <summary>
        /// Entry point for reading. The four steps depend on each other in this order: overrides
        /// look up the definitions just read, and style formats need the name tables both earlier
        /// passes fill.
        /// </summary>
        internal void adqk(sprᷧ A_0, System.IO.BinaryReader A_1, Dictionary<string, int> A_2, Dictionary<int, string> A_3)
        {
            styleIndexes = A_2;
            lfoStyleNames = A_3;
            fib = A_0;
            reader = A_1;
            ReadListDefinitions();
            ReadListOverrides();
            this.ReadListNames();
            ApplyStyleListFormats();
        }

        private void ApplyStyleListFormats()
        {
            // Only ParagraphStyle instances are handled; every other style kind is skipped.
            foreach (WelriTec.Documents.Style style in listStyles.Document.Styles)
            {
                if (!(style is WelriTec.Documents.ParagraphStyle))
                {
                    continue;
                }
                // When key 1120 passes the dwo check, its value becomes the list index and key
                // 1110 gives the level, with level 0 used when 1110 is absent.
                if (style.ParaPr.dwo(1120))
                {
                    int num = (int)style.ParaPr.ᜐ(1120);
                    int num1 = 0;
                    if (style.ParaPr.dwo(1110))
                    {
                        num1 = (int)style.ParaPr.ᜐ(1110);
                    }
                    this.ApplyListFormat((style as WelriTec.Documents.ParagraphStyle).ListFormat, num, num1, style.StyleId);
                }
                // A style with a format revision gets a second ListFormat built from the revised
                // paragraph format's 1120 and 1110 values. That ListFormat is attached through zj
                // as the revision of the style's list format and marked as changed before it is
                // filled.
                if (style.ParaPr.IsChangedFormat)
                {
                    if (style.ParaPr.FormatRevision.ᜀ().dwo(1120))
                    {
                        WelriTec.Formatting.ParagraphFormat paraPr = style.ParaPr.FormatRevision.ᜀ() as WelriTec.Formatting.ParagraphFormat;
                        int num3 = (int)paraPr.ᜐ(1120);
                        int num4 = 0;
                        if (paraPr.dwo(1110))
                        {
                            num4 = (int)paraPr.ᜐ(1110);
                        }
                        WelriTec.Formatting.ListFormat listFormat = new WelriTec.Formatting.ListFormat(style.Document, style as WelriTec.Documents.ParagraphStyle);
                        (style as WelriTec.Documents.ParagraphStyle).ListFormat.FormatRevision = new zj(listFormat, style.ParaPr.FormatRevision.ᜊ(), style.ParaPr.FormatRevision.ᜋ());
                        listFormat.IsChangedFormat = true;
                        this.ApplyListFormat(listFormat, num3, num4, style.StyleId);
                    }
                }
            }
        }

        /// <summary>
        /// Links a ListFormat to list index A_1 at level A_2. Index 0 only marks the format as an
        /// empty list and sets nothing else.
        /// </summary>
        private void ApplyListFormat(WelriTec.Formatting.ListFormat A_0, int A_1, int A_2, string A_3)
        {
            if (A_1 == 0)
            {
                A_0.IsEmptyList = true;
                return;
            }
            string str = string.Empty;
            // The index is looked up as a string key, so index 3 uses key "3". When the key is
            // missing or names no list style, ApplyStyle is skipped, but the override name and
            // level are still set.
            if (listStyles.ListStyleNames.ContainsKey(A_1.ToString()))
            {
                str = listStyles.ListStyleNames[A_1.ToString()];
            }
            if (listStyles.FindByName(str) != null)
            {
                A_0.ApplyStyle(str);
            }
            if (lfoStyleNames != null && lfoStyleNames.ContainsKey(A_1))
            {
                A_0.LFOStyleName = lfoStyleNames[A_1];
            }

            A_0.ListLevelNumber = A_2;
            if (A_0.CurrentListLevel != null)
            {
                // Carriage returns are removed from the style id before it is stored as the
                // level's paragraph style name.
                A_0.CurrentListLevel.ParaStyleName = A_3.Replace("\r", string.Empty);
            }
        }

        /// <summary>
        /// Entry point for writing. Each block's start is taken from the stream position just
        /// before it is written, and its returned length is stored beside it, so the three blocks
        /// lie back to back in the order definitions, overrides, names.
        /// </summary>
        internal void ᜀ(sprᷧ A_0, System.IO.BinaryWriter A_1)
        {
            fib = A_0;
            writer = A_1;
            fib.ᝃ.ᝉ.leb = (int)writer.BaseStream.Position;
            fib.ᝃ.ᝉ.ᜁ = WriteListDefinitions();
            fib.ᝃ.ᝊ.leb = (int)writer.BaseStream.Position;
            fib.ᝃ.ᝊ.ᜁ = WriteListOverrides();
            fib.ᝃ.ftr.leb = (int)writer.BaseStream.Position;
            fib.ᝃ.ftr.ᜁ = this.WriteListNames();
        }

        /// <summary>
        /// Skips the block when its recorded length is zero. Otherwise it seeks to the start and
        /// reads an Int16 count, then reads in two passes: first every fixed-size header, then the
        /// level data for each list in the same order, as the block stores them.
        /// </summary>
        private void ReadListDefinitions()
        {
            int num;
            int num1;
            int num2;
            WelriTec.Documents.ListStyle listStyle;
            if (fib.ᝃ.ᝉ.ᜁ == 0)
            {
                return;
            }
            reader.BaseStream.Position = (long)fib.ᝃ.ᝉ.leb;
            num = reader.ReadInt16();
            num1 = 0;
            while (num1 < num)
            {
                listStyles.Add(this.ReadListStyle());
                num1++;
            }
            if (listDefIndexes == null)
            {
                listDefIndexes = new Dictionary<string, int>();
            }
            num2 = 0;
            while (num2 < num)
            {
                // Lists read in this call start at firstReadListIndex, so num2 counts from the
                // first new entry and not from the start of the collection.
                listStyle = listStyles[firstReadListIndex + num2];
                if (!this.ReadListLevels(listStyle))
                {
                    // A failed level read stops the whole pass. That list and every later one are
                    // not normalized and get no listDefIndexes entry.
                    return;
                }
                this.NormalizeListStyle(listStyle);
                // Stored 1-based, so the first definition read maps to 1.
                listDefIndexes.Add(listStyle.ListDefId.ToString(), num2 + 1);
                num2++;
            }
        }

        /// <summary>
        /// Writes only the lists in listStyles.ᜃ and returns 0 when there are none. The returned
        /// length is measured before the level data is written, so it covers the count and headers
        /// only, while the level records follow directly after.
        /// </summary>
        private int WriteListDefinitions()
        {
            if (listStyles.Count == 0 || listStyles.ᜃ == null || listStyles.ᜃ.Count == 0)
            {
                return 0;
            }
            int position = (int)writer.BaseStream.Position;
            writer.Write((short)listStyles.ᜃ.Count);
            for (int i = 0; i < listStyles.ᜃ.Count; i++)
            {
                // The 1-based position is written as the header's first Int32, which ReadListStyle
                // reads back as the list id.
                writer.Write(i + 1);
                this.WriteListStyle(listStyles.ᜃ[i]);
            }
            int length = (int)writer.BaseStream.Position - position;
            for (int i = 0; i < listStyles.ᜃ.Count; i++)
            {
                this.WriteListLevels(listStyles.ᜃ[i]);
            }
            return length;
        }

        /// <summary>
        /// Reads one list header: two Int32 values, nine Int16 level style indexes, a flags byte
        /// and a skipped byte. It creates the list's levels but does not read their data.
        /// </summary>
        private WelriTec.Documents.ListStyle ReadListStyle()
        {
            int leb = reader.ReadInt32();
            int num = reader.ReadInt32();
            int[] numArray = new int[9];
            bool empty = true;
            for (int i = 0; i < 9; i++)
            {
                numArray[i] = reader.ReadInt16();
                if (numArray[i] != 0)
                {
                    empty = false;
                }
            }
            // When all nine indexes are zero, every entry is replaced with 4095.
            if (empty)
            {
                for (int i = 0; i < 9; i++)
                {
                    numArray[i] = 4095;
                }
            }
            WelriTec.Documents.ListLevelsType listLevelsType = WelriTec.Documents.ListLevelsType.MultiLevel;
            int num1 = reader.ReadByte();
            // Bit 16 selects HybridMultiLevel and bit 1 selects SingleLevel. Because bit 1 is
            // tested last, a byte with both bits set gives SingleLevel.
            if ((num1 & 16) != 0)
            {
                listLevelsType = WelriTec.Documents.ListLevelsType.HybridMultiLevel;
            }
            if ((num1 & 1) != 0)
            {
                listLevelsType = WelriTec.Documents.ListLevelsType.SingleLevel;
            }
            reader.ReadByte();
            WelriTec.Documents.ListStyle listStyle = new WelriTec.Documents.ListStyle(listStyles.Document, leb, listLevelsType, num);
            // GetLevelCount decides how many empty levels are created: nine for multi-level and
            // hybrid lists, one for single-level lists. ReadListLevels later fills exactly these
            // levels.
            int num2 = this.GetLevelCount(listLevelsType);
            int num3 = 0;
            while (num3 < num2)
            {
                listStyle.Levels.ᜁ(new WelriTec.Documents.ListLevel(listStyles.Document));
                num3++;
            }
            int num4 = 0;
            while (num4 < listStyle.Levels.Count)
            {
                // A linear search finds the style whose index equals the level's stored value, and
                // the first match wins. Without a match the level's ParaStyleName is left unset.
                foreach (var pair in styleIndexes)
                {
                    if (pair.Value == numArray[num4])
                    {
                        listStyle.Levels[num4].ParaStyleName = pair.Key;
                        break;
                    }
                }
                num4++;
            }
            return listStyle;
        }

        /// <summary>
        /// A non-null level list makes the list Bulleted unless some level has a non-bullet
        /// pattern, so an empty level list also ends up Bulleted. Null levels leave ListType
        /// unchanged.
        /// </summary>
        private void NormalizeListStyle(WelriTec.Documents.ListStyle A_0)
        {
            if (A_0.Levels != null)
            {
                A_0.ListType = WelriTec.Documents.ListType.Bulleted;
                foreach (WelriTec.Documents.ListLevel level in A_0.Levels)
                {
                    if (level.PatternType == WelriTec.Documents.ListPatternType.Bullet)
                    {
                        continue;
                    }
                    A_0.ListType = WelriTec.Documents.ListType.Numbered;
                    break;
                }
            }
            // Every list read gets a new GUID-based name, so two reads of the same definition
            // never share a name.
            A_0.Name = "DirectFormat" + Guid.NewGuid().ToString();
            A_0.IsSimple = (A_0.Levels != null && A_0.Levels.Count == 1);
        }

        /// <summary>
        /// Gives 9 for MultiLevel and HybridMultiLevel and 1 for SingleLevel, and throws for any
        /// other value.
        /// </summary>
        private int GetLevelCount(WelriTec.Documents.ListLevelsType A_0){
            if (A_0 != WelriTec.Documents.ListLevelsType.MultiLevel && A_0 != WelriTec.Documents.ListLevelsType.HybridMultiLevel){
                if (A_0 != WelriTec.Documents.ListLevelsType.SingleLevel)
                {
                    throw new InvalidOperationException("undefined enum type");
                }
                return 1;
            } else { 
                return 9;
            }
        }

        /// <summary>
        /// Writes the header fields after the id written by WriteListDefinitions, in the order
        /// ReadListStyle reads them.
        /// </summary>
        private void WriteListStyle(WelriTec.Documents.ListStyle A_0)
        {
            writer.Write(A_0.TemplateCode);
            for (int i = 0; i < 9; i++)
            {
                // A slot beyond the level count, or a level without a paragraph style name, is
                // written as 4095; otherwise the style's index from Styles.ᜁ is written.
                int num = 4095;
                string paraStyleName = i < A_0.Levels.Count ? A_0.Levels[i].ParaStyleName : string.Empty;
                if (!string.IsNullOrEmpty(paraStyleName))
                {
                    num = A_0.Document.Styles.ᜁ(paraStyleName);
                }
                writer.Write((short)num);
            }
            ushort num1 = 0;
            // For MultiLevel, IsSimple is tested before IsHybrid, so a list with both set is
            // written with bit 1 as single-level. A MultiLevel list with a single level and
            // neither property set also gets bit 1.
            switch (A_0.ListLevelsType)
            {
                case WelriTec.Documents.ListLevelsType.SingleLevel:
                    num1 = (ushort)(num1 | 1);
                    break;
                case WelriTec.Documents.ListLevelsType.MultiLevel:
                    if (A_0.IsSimple)
                    {
                        num1 = (ushort)(num1 | 1);
                    }
                    else if (A_0.IsHybrid)
                    {
                        num1 = (ushort)(num1 | 16);
                    }
                    else if (A_0.Levels.Count == 1)
                    {
                        num1 = (ushort)(num1 | 1);
                    }
                    break;
                case WelriTec.Documents.ListLevelsType.HybridMultiLevel:
                    num1 = (ushort)(num1 | 16);
                    break;
                default:
                    throw new InvalidOperationException("Number of Override level is not 9");
            }
            // Written as a ushort: the low byte is the flags byte ReadListStyle tests and the high
            // byte is the byte it skips, since BinaryWriter writes little-endian.
            writer.Write(num1);
        }

        /// <summary>
        /// Returns false at the first level that fails to read; the levels after it keep their
        /// defaults.
        /// </summary>
        private bool ReadListLevels(WelriTec.Documents.ListStyle A_0)
        {
            for (int i = 0; i < A_0.Levels.Count; i++)
            {
                if (!this.ReadListLevel(A_0.Levels[i]))
                {
                    return false;
                }
            }
            return true;
        }

        private void WriteListLevels(WelriTec.Documents.ListStyle A_0)
        {
            for (int i = 0; i < A_0.Levels.Count; i++)
            {
                // The level's position is passed on so that WriteListLevel can use it as the
                // placeholder character in the level text.
                this.WriteListLevel(A_0.Levels[i], i);
            }
        }

        /// <summary>
        /// Reads one level record: start value, pattern byte, flags byte, nine skipped
        /// placeholder-offset bytes, follow character, two legacy Int32 values, two property
        /// lengths and two more bytes. Paragraph properties, character properties and the level
        /// text follow. Returns the result of the sprᯠ.ᜀ check on the text.
        /// </summary>
        private bool ReadListLevel(WelriTec.Documents.ListLevel A_0)
        {
            A_0.ᜉ(reader.ReadInt32());
            A_0.PatternType = (WelriTec.Documents.ListPatternType)reader.ReadByte();
            int num = reader.ReadByte();
            // The low two bits give the alignment, and bits 4, 16, 32, 64 and 128 each set one
            // boolean. Bit 8 is kept aside because it only counts together with a later byte.
            A_0.NumberAlignment = (WelriTec.Documents.ListNumberAlignment)(num & 3);
            A_0.IsLegalStyleNumbering = (num & 4) != 0;
            bool flag = (num & 8) != 0;
            A_0.mus = (num & 16) != 0;
            A_0.muu = (num & 32) != 0;
            A_0.Word6Legacy = (num & 64) != 0;
            A_0.mur = (num & 128) != 0;
            reader.ReadBytes(9);
            A_0.FollowCharacter = (WelriTec.Documents.FollowCharacterType)reader.ReadByte();
            A_0.LegacySpace = reader.ReadInt32();
            A_0.LegacyIndent = reader.ReadInt32();
            int num1 = reader.ReadByte();
            // The character-property length is read before the paragraph-property length, but the
            // paragraph property bytes come first in the stream.
            int paragraphPropertyLength = reader.ReadByte();
            int num2 = reader.ReadByte() - 1;
            reader.ReadByte();
            // NoRestartByHigher is set only when bit 8 is on and the byte read just before was 1,
            // since one is subtracted from that byte.
            if (flag && num2 == 0)
            {
                A_0.NoRestartByHigher = true;
            }
            hy paragraphProperties = new hy(reader, paragraphPropertyLength);
            paragraphConverter.ᜀ(paragraphProperties.ᜃ(), A_0.ParagraphFormat, null);
            // For a Word97BiDi file where key 1560 fails the dwo check, IsBidi is set before om.ᜀ
            // runs, and key 1560 is removed afterwards. Every other file only runs om.ᜀ.
            if (fib.ᜈ == WelriTec.Documents.Converters.BinaryDoc.NFibEnum.Word97BiDi && !A_0.ParagraphFormat.dwo(1560))
            {
                A_0.ParagraphFormat.IsBidi = true;
                om.ᜀ(A_0.ParagraphFormat);
                A_0.ParagraphFormat.Remove(1560);
            }
            else
            {
                om.ᜀ(A_0.ParagraphFormat);
            }
            hy characterProperties = new hy(reader, num1);
            characterConverter.ᜀ(characterProperties.ᜃ(), A_0.CharacterFormat, null, styleIndexes);
            // Reads a UInt16 and steps back two bytes, so sprᯠ.ᜀ receives that value and the
            // stream is still at the start of the text.
            uint num7 = reader.ReadUInt16();
            reader.BaseStream.Position -= (long)2;
            bool result = sprᯠ.ᜀ(reader, (int)num7);
            if (result)
            {
                string str = sprᢊ.ᜀ(reader, true, false);
                if (WelriTec.Documents.ListLevel.ᜀ(str) && str != null && str.Length <= 30 && str.IndexOf('\uffff') < 0)
                {
                    int num3 = 0;
                    while (num3 < 9)
                    {
                        string newValue = str;
                        char chr = (char)num3;
                        str = newValue.Replace(chr.ToString(), string.Format("{0}", num3 + 1));
                        num3++;
                    }
                    if (A_0.PatternType == WelriTec.Documents.ListPatternType.Bullet)
                    {
                        A_0.BulletCharacter = str;
                    }
                    else
                    {
                        A_0.LevelText = str;
                        int num4 = A_0.LevelNumber + 1;
                        string str1 = "\uffff" + num4.ToString();
                        int num5 = str.IndexOf(str1);
                        if (num5 == -1)
                        {
                            A_0.NoPlaceholder = true;
                            if (string.IsNullOrEmpty(str))
                            {
                                A_0.NumberSufix = null;
                                A_0.NumberPrefix = null;
                            }
                            else
                            {
                                A_0.NumberPrefix = str;
                            }
                            A_0.NoLevelText = true;
                        } else{
                            A_0.NumberPrefix = str.Substring(0, num5);
                            A_0.NumberPrefix = this.EncodeFieldTokens(A_0.NumberPrefix);
                            int num6 = num5 + 2;
                            A_0.NumberSufix = str.Substring(num6, str.Length - num6);
                        }
                    }
                }
            }
            // Runs whether or not the text was accepted, so picture-bullet keys are always removed
            // from the level's character format.
            ReadPictureBullet(A_0);
            return result;
        }

        /// <summary>
        /// Swaps each angle-bracket field name for its @@@ token, and DecodeFieldTokens reverses
        /// this. No token contains another one, so the order of the replacements does not change
        /// the result. Null or empty input is returned unchanged.
        /// </summary>
        private string EncodeFieldTokens(string A_0)
        {
            if (string.Empty == A_0 || A_0 == null)
            {
                return A_0;
            }
            string str = A_0;
            str = str.Replace("<DateField>", "@@@DATEFIELD");
            str = str.Replace("<TimeField>", "@@@TIMEFIELD");
            str = str.Replace("<PageField>", "@@@PAGEFIELD");
            str = str.Replace("<NumPagesField>", "@@@NUMPAGESFIELD");
            str = str.Replace("<SectionField>", "@@@SECTIONFIELD");
            str = str.Replace("<SectionPageField>", "@@@SECTIONPAGEFIELD");
            str = str.Replace("<AutoNumField>", "@@@AUTONUMFIELD");
            str = str.Replace("<AutoNumLGalField>", "@@@AUTONUMLGFIELD");
            str = str.Replace("<AutoNumOutField>", "@@@AUTONUMOUTFIELD");
            return str;
        }

        private static void ReadPictureBullet(WelriTec.Documents.ListLevel A_0)
        {
            // Keys 490 and 480 are both read before either is removed.
            object attr = A_0.CharacterFormat.ᜐ(490);
            object obj = A_0.CharacterFormat.ᜐ(480);
            if (attr != null && obj != null)
            {
                WelriTec.Documents.Converters.BinaryDoc.PictureBulletFlags flags = (WelriTec.Documents.Converters.BinaryDoc.PictureBulletFlags)attr;
                // PicBulletId is set only when both keys are present and the flags include Active.
                if ((flags & WelriTec.Documents.Converters.BinaryDoc.PictureBulletFlags.Active) != 0)
                {
                    A_0.PicBulletId = (short)(int)obj;
                }
            }
            // Both keys are always removed, so the picture-bullet data does not remain in the
            // character format as ordinary formatting.
            A_0.CharacterFormat.Remove(490);
            A_0.CharacterFormat.Remove(480);
        }

        /// <summary>
        /// Writes one level record in the exact layout ReadListLevel parses. A_1 is the character
        /// value used as the placeholder for the level number in the text.
        /// </summary>
        private void WriteListLevel(WelriTec.Documents.ListLevel A_0, int A_1)
        {
            string iD = null;
            writer.Write(A_0.StartAt);
            writer.Write((byte)(int)A_0.PatternType);
            int num = 0;
            // NumberAlignment fills the low bits and the other flags use the same bit values
            // ReadListLevel tests.
            num = num | (byte)(int)A_0.NumberAlignment;
            num = num | (A_0.IsLegalStyleNumbering ? 4 : 0);
            num = num | (A_0.NoRestartByHigher ? 8 : 0);
            num = num | (A_0.mus ? 16 : 0);
            num = num | (A_0.muu ? 32 : 0);
            num = num | (A_0.Word6Legacy ? 64 : 0);
            num = num | (A_0.mur ? 128 : 0);
            writer.Write((byte)num);
            if (A_0.PatternType == WelriTec.Documents.ListPatternType.Bullet)
            {
                iD = A_0.BulletCharacter;
            }
            else
            {
                string prefix = string.Empty;
                if (A_0.NumberPrefix != null && A_0.NumberPrefix.Length > 0)
                {
                    prefix = this.DecodeFieldTokens(A_0.NumberPrefix);
                }
                iD = prefix;
                if (!A_0.NoLevelText && A_0.NumberSufix != null)
                {
                    iD = iD + Convert.ToChar(A_1) + A_0.NumberSufix;
                }
                else if (A_0.PatternType == WelriTec.Documents.ListPatternType.None)
                {
                    iD = A_0.LevelText;
                }
            }
            iD = EncodeFieldTokens(iD);
            // The offsets are computed from the final text, so they match the characters actually
            // written.
            byte[] numArray = GetPlaceholderOffsets(iD);
            writer.Write(numArray);
            writer.Write((byte)(int)A_0.FollowCharacter);
            writer.Write(A_0.LegacySpace);
            writer.Write(A_0.LegacyIndent);
            // Must run before the character properties are serialized, because it places the
            // picture-bullet state in keys 480 and 490 of that format, the reverse of what
            // ReadPictureBullet does.
            WritePictureBullet(A_0);
            mr characterProperties = characterConverter.ᜀ(A_0.CharacterFormat, null, false);
            // The lengths are written character first and paragraph second, while the data is
            // written paragraph first. This matches the order ReadListLevel uses.
            writer.Write((byte)characterProperties.ᜃ().Length);
            kx paragraphProperties = paragraphConverter.ᜁ(A_0.ParagraphFormat, null);
            writer.Write((byte)paragraphProperties.ᜃ().Length);
            // Fills the two bytes ReadListLevel reads after the lengths.
            writer.Write((short)0);
            writer.Write(paragraphProperties.ᜃ());
            writer.Write(characterProperties.ᜃ());
            sprᢊ.ᜀ(iD, 2147483647, writer, true, false);
        }

        /// <summary>
        /// Callers pass only a non-empty prefix. A_0 is used without a null check.
        /// </summary>
        private string DecodeFieldTokens(string A_0)
        {
            string str = A_0;
            str = str.Replace("@@@DATEFIELD", "<DateField>");
            str = str.Replace("@@@TIMEFIELD", "<TimeField>");
            str = str.Replace("@@@PAGEFIELD", "<PageField>");
            str = str.Replace("@@@NUMPAGESFIELD", "<NumPagesField>");
            str = str.Replace("@@@SECTIONFIELD", "<SectionField>");
            str = str.Replace("@@@SECTIONPAGEFIELD", "<SectionPageField>");
            str = str.Replace("@@@AUTONUMFIELD", "<AutoNumField>");
            str = str.Replace("@@@AUTONUMLGFIELD", "<AutoNumLGalField>");
            str = str.Replace("@@@AUTONUMOUTFIELD", "<AutoNumOutField>");
            return str;
        }

        /// <summary>
        /// Changes the level's own CharacterFormat: a level without a picture bullet gets 0 and
        /// None, and a level with one gets its ListPictureIndex and Active.
        /// </summary>
        private static void WritePictureBullet(WelriTec.Documents.ListLevel A_0)
        {
            WelriTec.Formatting.CharacterFormat characterFormat = A_0.CharacterFormat;
            if (!A_0.HasPictureBullet)
            {
                characterFormat.SetAttr(480, 0);
                characterFormat.SetAttr(490, WelriTec.Documents.Converters.BinaryDoc.PictureBulletFlags.None);
                return;
            }
            characterFormat.SetAttr(480, A_0.CharacterFormat.ListPictureIndex);
            characterFormat.SetAttr(490, WelriTec.Documents.Converters.BinaryDoc.PictureBulletFlags.Active);
        }

        private static byte[] GetPlaceholderOffsets(string A_0)
        {
            byte[] numArray = new byte[9];
            int num = 0;
            if (A_0 != null)
            {
                for (int i = 0; i < A_0.Length; i++)
                {
                    if (WelriTec.Documents.ListLevel.ᜆ(A_0[i]))
                    {
                        numArray[num] = (byte)(i + 1);
                        num++;
                        if (num >= (int)numArray.Length)
                        {
                            break;
                        }
                    }
                }
                return numArray;
            }
            return numArray;
        }

        /// <summary>
        /// Reads an Int32 count, then all override headers, then every override's level data in a
        /// second pass. Both passes use the same order.
        /// </summary>
        private void ReadListOverrides()
        {
            if (fib.ᝃ.ᝊ.ᜁ == 0)
            {
                return;
            }
            reader.BaseStream.Seek((long)fib.ᝃ.ᝊ.leb, System.IO.SeekOrigin.Begin);
            int num = reader.ReadInt32();
            List<sprី> overrides = new List<sprី>();
            for (int i = 0; i < num; i++)
            {
                sprី listOverride = ReadListOverride();
                overrides.Add(listOverride);
                // The key equals the current ListStyleNames count minus one, taken before this
                // override adds an entry, so a count of 3 gives key "2".
                int num1 = listStyles.ListStyleNames.Count - 2 + 1;
                string str = num1.ToString();
                // Overrides whose ᜃ() is above zero are stored, named in lfoStyleNames, mapped and
                // passed the new count. This path needs the override's ᜇ() id in listDefIndexes,
                // or the lookup throws. Other overrides only get a name mapping, and only when
                // their definition was read.
                if (listOverride.ᜃ() > 0)
                {
                    listOverrideCollection.Add(listOverride);
                    lfoStyleNames.Add(i + 1, listOverride.Name);
                    listStyles.ListStyleNames.Add(str, listStyles[listDefIndexes[listOverride.ᜇ().ToString()] + 1].Name);
                    listOverride.ᜁ(listStyles.ListStyleNames.Count);
                }
                else if (listDefIndexes != null && listDefIndexes.ContainsKey(listOverride.ᜇ().ToString()))
                {
                    listStyles.ListStyleNames.Add(str, listStyles[listDefIndexes[listOverride.ᜇ().ToString()] + 1].Name);
                }
            }
            // ᜃ() decides how many override levels each record reads in this pass.
            for (int i = 0; i < overrides.Count; i++)
            {
                ReadOverrideLevels(overrides[i]);
            }
        }

        /// <summary>
        /// Returns 0 without writing when ᜄ is null. Unlike WriteListDefinitions, the length
        /// returned covers the headers and all level data.
        /// </summary>
        private int WriteListOverrides()
        {
            int position = (int)writer.BaseStream.Position;
            if (listStyles.ᜄ == null)
            {
                return 0;
            }
            writer.Write(listStyles.ᜄ.Count);
            int num = 0;
            // Headers pair each entry of ᜆ with the entry of ᜄ at the same position, so ᜆ must not
            // have more entries than ᜄ.
            foreach (KeyValuePair<int, int> keyValuePair in listStyles.ᜆ)
            {
                writer.Write(keyValuePair.Value + 1);
                this.WriteListOverrideHeader(listStyles.ᜄ[num]);
                num++;
            }
            for (int i = 0; i < listStyles.ᜄ.Count; i++)
            {
                this.WriteOverrideLevels(listStyles.ᜄ[i]);
            }
            return (int)writer.BaseStream.Position - position;
        }

        /// <summary>
        /// Reads a 16-byte header: an id, two skipped Int32 values, a level count capped at 9, and
        /// three skipped bytes. The same 16 bytes are produced by the id written in
        /// WriteListOverrides together with WriteListOverrideHeader.
        /// </summary>
        private sprី ReadListOverride(){
            int leb = reader.ReadInt32();
            sprី listOverride = new sprី(listStyles.Document, leb);
            // A GUID is appended so every override read gets a unique name.
            listOverride.Name = listOverride.Name + Guid.NewGuid().ToString();
            reader.ReadInt32();
            reader.ReadInt32();
            int num = Math.Min((int)reader.ReadByte(), 9);
            listOverride.ᜀ(num);
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();
            return listOverride;
        }

        private void WriteListOverrideHeader(sprី A_0)
        {
            writer.Write(0);
            writer.Write(0);
            writer.Write((byte)A_0.ᜅ().Count);
            writer.Write((byte)0);
            writer.Write((short)0);
        }

        private void ReadOverrideLevels(sprី A_0)
        {
            // Skips the leading Int32 that WriteOverrideLevels writes as -1.
            reader.ReadInt32();
            for (int i = 0; i < A_0.ᜃ(); i++)
            {
                this.ReadOverrideLevel(A_0);
            }
        }

        private void WriteOverrideLevels(sprី A_0)
        {
            writer.Write(-1);
            foreach (WelriTec.Formatting.OverrideLevelFormat overrideLevelFormat in A_0.ᜅ())
            {
                this.WriteOverrideLevel(overrideLevelFormat);
            }
        }

        /// <summary>
        /// The byte's low four bits give the level slot, bit 16 marks an overridden start value and
        /// bit 32 marks overridden formatting. The nested level record is read only when bit 32 is
        /// set, and its result is ignored.
        /// </summary>
        private void ReadOverrideLevel(sprី A_0)
        {
            int num = reader.ReadInt32();
            int num1 = reader.ReadByte();
            int num2 = num1 & 15;
            WelriTec.Formatting.OverrideLevelFormat overrideLevel = new WelriTec.Formatting.OverrideLevelFormat(listStyles.Document);
            A_0.ᜅ().ᜀ(num2, overrideLevel);
            overrideLevel.OverrideListLevel = new WelriTec.Documents.ListLevel(listStyles.Document);
            ((WelriTec.OwnerHolder)overrideLevel.OverrideListLevel).ᜀ(overrideLevel);
            overrideLevel.StartAt = num;
            overrideLevel.OverrideStartAtValue = (num1 & 16) != 0;
            overrideLevel.OverrideFormatting = (num1 & 32) != 0;
            overrideLevel.ᜇ = reader.ReadInt16();
            overrideLevel.ᜈ = reader.ReadByte();
            if (overrideLevel.OverrideFormatting)
            {
                this.ReadListLevel(overrideLevel.OverrideListLevel);
            }
        }

        /// <summary>
        /// LevelNumber is combined without a mask into the low four bits that ReadOverrideLevel
        /// masks with 15, and it is also used as the placeholder character of the nested level.
        /// </summary>
        private void WriteOverrideLevel(WelriTec.Formatting.OverrideLevelFormat A_0)
        {
            writer.Write(A_0.StartAt);
            int num = 0;
            num = num | A_0.OverrideListLevel.LevelNumber;
            num = num | (A_0.OverrideStartAtValue ? 16 : 0);
            num = num | (A_0.OverrideFormatting ? 32 : 0);
            writer.Write((byte)num);
            writer.Write((short)A_0.ᜇ);
            writer.Write((byte)A_0.ᜈ);
            if (!A_0.OverrideFormatting)
            {
                return;
            }
            this.WriteListLevel(A_0.OverrideListLevel, A_0.OverrideListLevel.LevelNumber);
        }

        private void ReadListNames()
        {
            StringCollection names = new StringCollection();
            sprΰ.ᜀ(reader, fib.ᝃ.ftr, names);
        }

        /// <summary>
        /// Collects the names of every list style in collection order. The length returned by
        /// sprΰ.ᜀ is stored by ᜀ as the length of the names block.
        /// </summary>
        private int WriteListNames()
        {
            StringCollection names = new StringCollection();
            for (int i = 0; i < listStyles.Count; i++)
            {
                names.Add(listStyles[i].Name);
            }
            return sprΰ.ᜀ(writer, names);
        }
    }
