/*
 * Reads list definitions from a DocumentStreamReader into ListTemplate objects and registers them
 * with the document. ApplyCharacterFormats and CreateListStyle are the two entry points: each
 * builds a ListTemplate, reads its attributes and level elements, and then hands it to
 * A_0.wwg().dgi. Level readers share the same reader obtained from A_0.wwf(), so each one must
 * finish its element before control returns to the caller's loop. ReadLevelProperties, ReadBullet
 * and ReadPictureBullet each append the level they fill to the template's ListStyle, which makes
 * list position depend on the order elements appear in the stream.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;
using System.Resources;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Tables;

namespace WelriTec
{
    internal class ListStyleApplier2
    {
        /// <summary>
        /// Every member is static, so a private constructor keeps the class from being
        /// instantiated.
        /// </summary>
        private ListStyleApplier2()
        {
        }
        /// <summary>
        /// Reads a full list template, then copies character formatting from up to nine named
        /// character styles onto the matching levels, and finally registers the template with A_1
        /// passed through to dgi.
        /// </summary>
        internal static void ApplyCharacterFormats(DocumentContext4 A_0, bool A_1)
        {
            ListTemplate styleCommonData;
            styleCommonData = new ListTemplate();
            styleCommonData.Style = new ListStyle(A_0.wwd());
            ReadProperties(A_0, styleCommonData);
            // ReadLevels assigns a fresh ListStyle to styleCommonData, so the one created just
            // above is replaced before any level is read.
            ReadLevels(A_0, styleCommonData);
            int i = 0;
            // The indexers below assume both styleCommonData.Levels and Style.Levels hold at least
            // nine entries by this point.
            for (; i < 9; i++)
            {
                ContainerNode tempStyle;
                // Levels[i] holds a value stored while reading level attributes; it is looked up
                // here by name, and a null result means no style was found.
                tempStyle = A_0.wwg().dgi((string)styleCommonData.Levels[i], null, A_0.wwm());
                if (tempStyle != null)
                {
                    if (tempStyle is CharacterStyleRef)
                    {
                        CharacterFormat charaFormat;
                        charaFormat = ((CharacterStyleRef)tempStyle).nqq();
                        // Null and empty formats are skipped, so a level keeps its own
                        // CharacterFormat unless the referenced style actually carries properties.
                        if (charaFormat != null && charaFormat.Count > 0)
                            charaFormat.dbw(styleCommonData.Style.Levels[i].CharacterFormat);
                    }
                }
            }
            A_0.wwg().dgi(styleCommonData, A_0.wwm(), A_1);
        }
        /// <summary>
        /// Builds a named list style whose levels come straight from the stream. It adds the
        /// template through A_0.wwa before reading, then registers it with dgi and appends it to
        /// the document's ListStyles.
        /// </summary>
        internal static void CreateListStyle(DocumentContext4 A_0)
        {
            ListTemplate styleCommonData;
            styleCommonData = new ListTemplate();
            styleCommonData.Style = new ListStyle(A_0.wwd());
            styleCommonData.Style.Name = BookmarkStart.b("徟", 10);
            A_0.wwa(styleCommonData);
            DocumentStreamReader reader;
            reader = A_0.wwf();
            reader.jha();

            string word;
            // Loops over child elements until the closing element is reached. Unrecognised
            // children are skipped with reader.jgy() so the loop keeps moving forward.
            while (reader.jgy(BookmarkStart.b("徟", 10)))
            {
                reader = A_0.wwf();
                if ((word = reader.jgq()) != null && word == BookmarkStart.b("徟", 10))
                {
                    ListStyle liststyle;
                    liststyle = styleCommonData.Style;
                    ListLevel level;
                    level = new ListLevel(liststyle);
                    // ReadLevelProperties itself appends the new level to liststyle, so nothing
                    // more is needed here.
                    ReadLevelProperties(A_0, styleCommonData, level, BookmarkStart.b("徟", 10));
                }
                else
                    reader.jgy();
            }
            A_0.wwg().dgi(styleCommonData, A_0.wwm(), false);
            A_0.wwd().ListStyles.Add(styleCommonData.Style);
        }
        /// <summary>
        /// Passes each attribute of the current element to DocumentContext4.wwa, which stores it on
        /// the template.
        /// </summary>
        private static void ReadProperties(DocumentContext4 A_0, ListTemplate A_1)
        {
            DocumentStreamReader reader;
            reader = A_0.wwf();
            reader.jha();
            while (reader.jhb())
                DocumentContext4.wwa(reader, A_1);
        }
        /// <summary>
        /// Starts a new ListStyle and dispatches each level child element to ReadLevel. Any other
        /// child is skipped.
        /// </summary>
        private static void ReadLevels(DocumentContext4 A_0, ListTemplate A_1)
        {
            DocumentStreamReader reader;
            reader = A_0.wwf();
            reader.jha();
            A_1.Style = new ListStyle(A_0.wwd());
            string word;
            int id = 1;
            while (reader.jgy(BookmarkStart.b("徟", id)))
            {
                if ((word = reader.jgq()) != null
                    && (word == BookmarkStart.b("徟", id)
                        || word == BookmarkStart.b("徟", id)
                        || word == BookmarkStart.b("徟", id)))
                {
                    ReadLevel(A_0, A_1);
                }
                else
                    reader.jgy();
            }
        }
        /// <summary>
        /// Reads one level element. Its one-based level attribute is converted to zero-based, so a
        /// value of 1 gives 0, and a number that ListLevel.airs rejects drops the element with no
        /// level added. The first child element then picks ReadLevelProperties, ReadBullet or
        /// ReadPictureBullet to fill the level.
        /// </summary>
        private static void ReadLevel(DocumentContext4 A_0, ListTemplate A_1)
        {
            DocumentStreamReader reader;
            reader = A_0.wwf();
            int id = 6;
            int levelNumber;
            levelNumber = ValueConverter.adet(reader.jgr(BookmarkStart.b("徟", id), BookmarkStart.b("徟", id))) - 1;
            ListStyle liststyle;
            liststyle = A_1.Style;
            ListLevel listlevel;
            listlevel = new ListLevel(liststyle);
            reader.jha();
            if (!ListLevel.airs(levelNumber))
                return;
            string word;
            if ((word = reader.jgq()) != null)
            {
                if (word == BookmarkStart.b("徟", id))
                    ReadLevelProperties(A_0, A_1, listlevel, BookmarkStart.b("徟", id));
                else if (word == BookmarkStart.b("徟", id))
                    ReadBullet(A_0, A_1, listlevel);
                else if (word == BookmarkStart.b("徟", id))
                    ReadPictureBullet(A_0, A_1, listlevel);
            }
            // When the template provides a format through nqq, it is applied to the level after
            // the sub-reader has run.
            if (A_1.nqq() != null)
                A_1.nqq().dbw(listlevel.CharacterFormat);
        }
        /// <summary>
        /// Fills a numbered level. It pads the style's Levels with blank ListLevel entries so A_2
        /// lands at the index given by the level attribute. For example, with 0 existing levels and
        /// liststart 2, blanks go in at 0 and 1 and A_2 goes in at 2. If Levels already has more
        /// entries than liststart, A_2 is simply appended. A_3 is the element name that ends the
        /// child loop.
        /// </summary>
        private static void ReadLevelProperties(DocumentContext4 A_0, ListTemplate A_1, ListLevel A_2, string A_3)
        {

            DocumentStreamReader reader;
            reader = A_0.wwf();
            string prefix, suffix;
            bool linktostyle;
            int startat;
            int patternCode;
            CharacterFormat charaFormat;
            ListStyle liststyle;
            liststyle = A_1.Style;
            int liststart;
            liststart = ValueConverter.adet(reader.jgr(BookmarkStart.b("徟", 11), BookmarkStart.b("徟", 11))) - 1;
            int levels;
            levels = liststyle.Levels.Count;
            for (; levels < liststart; levels++)
            {
                ListLevel newLevel;
                newLevel = new ListLevel(liststyle);
                liststyle.Levels.chf(newLevel);
            }
            liststyle.Levels.chf(A_2);
            // These defaults apply when the matching attribute is absent: no pattern, start at 1,
            // and an empty prefix and suffix.
            A_2.PatternType = WelriTec.Documents.ListPatternType.None;
            suffix = "";
            prefix = "";
            patternCode = 0;
            startat = 1;
            string word;
            int id = 11;
            while (reader.jhb())
            {
                if ((word = reader.jgq()) == null)
                    continue;
                if (word == BookmarkStart.b("徟", id))
                    A_2.PatternType = CharacterCodes.ParseListPattern(reader.jgs());
                else if (word == BookmarkStart.b("徟", id))
                    patternCode = reader.jgt();
                else if (word == BookmarkStart.b("徟", id))
                    A_1.Levels[A_2.LevelNumber] = UnitConverter4.nui(reader.jgs());
                else if (word == BookmarkStart.b("徟", id))
                    startat = reader.jgt();
                else if (word == BookmarkStart.b("徟", id))
                    suffix = reader.jgs();
                else if (word == BookmarkStart.b("徟", id))
                    prefix = reader.jgs();
            }
            A_2.StartAt = startat;
            int levelNumber;
            levelNumber = A_2.LevelNumber + 1;
            // A non-zero pattern code lets ApplyPattern set the prefix and text, so any prefix and
            // suffix attributes read above are ignored.
            if (patternCode != 0)
            {
                ApplyPattern(patternCode, A_2);
            }
            else
            {
                A_2.NumberPrefix = prefix;
                A_2.NumberSufix = suffix;
                // LevelText is the prefix, a marker string, the one-based level number and the
                // suffix; for LevelNumber 0 the number part is "1".
                A_2.LevelText = prefix + BookmarkStart.b("徟", id) + levelNumber.ToString() + suffix;
            }
            linktostyle = false;
            while (reader.jgy(A_3))
            {
                word = reader.jgq();
                if (word != null && word == BookmarkStart.b("徟", id))
                {
                    ListLevelHelper.qso(A_0, A_2);
                    // Records that the level was linked through ListLevelHelper.qso; the value is
                    // stored below in Lookup.
                    linktostyle = true;
                }
                else if (word != null && word == BookmarkStart.b("徟", id))
                {
                    charaFormat = FormatFactory.ahfm(A_0, (CharacterStyleRef)A_1);
                    if (charaFormat.Count > 0)
                        charaFormat.dbw(A_2.CharacterFormat);
                }
                else
                    reader.jgy();
            }
            // The key is liststart + 1, which is the one-based level number from the stream.
            A_1.Lookup.Add(liststart + 1, linktostyle);
        }
        /// <summary>
        /// Maps pattern codes 1 to 9 to a fixed prefix and level text, and always clears the
        /// suffix. Any other code leaves NumberPrefix and LevelText as they were. Only case 1 uses
        /// its prefix without passing it through ReplaceSymbols.
        /// </summary>
        private static void ApplyPattern(int A_0, ListLevel A_1)
        {
            int id = 15;
            A_1.NumberSufix = "";
            switch (A_0)
            {
                case 6:
                    A_1.NumberPrefix = ReplaceSymbols(BookmarkStart.b("徟", id));
                    A_1.LevelText = BookmarkStart.b("徟", id);
                    break;
                case 4:
                    A_1.NumberPrefix = ReplaceSymbols(BookmarkStart.b("徟", id));
                    A_1.LevelText = BookmarkStart.b("徟", id);
                    break;
                case 1:
                    A_1.NumberPrefix = BookmarkStart.b("徟", id);
                    A_1.LevelText = BookmarkStart.b("徟", id);
                    break;
                case 7:
                    A_1.NumberPrefix = ReplaceSymbols(BookmarkStart.b("徟", id));
                    A_1.LevelText = BookmarkStart.b("徟", id);
                    break;
                case 5:
                    A_1.NumberPrefix = ReplaceSymbols(BookmarkStart.b("徟", id));
                    A_1.LevelText = BookmarkStart.b("徟", id);
                    break;
                case 8:
                    A_1.NumberPrefix = ReplaceSymbols(BookmarkStart.b("徟", id));
                    A_1.LevelText = BookmarkStart.b("徟", id);
                    break;
                case 3:
                    A_1.NumberPrefix = ReplaceSymbols(BookmarkStart.b("徟", id));
                    A_1.LevelText = BookmarkStart.b("徟", id);
                    break;
                case 2:
                    A_1.NumberPrefix = ReplaceSymbols(BookmarkStart.b("徟", id));
                    A_1.LevelText = BookmarkStart.b("徟", id);
                    break;
                case 9:
                    A_1.NumberPrefix = ReplaceSymbols(BookmarkStart.b("徟", id));
                    A_1.LevelText = BookmarkStart.b("徟", id);
                    break;
            }
        }
        /// <summary>
        /// Null or empty input comes back unchanged. Otherwise the nine replacements run in
        /// sequence, and each one works on the output of the one before, so their order matters.
        /// </summary>
        private static string ReplaceSymbols(string A_0)
        {
            if (A_0 == null || A_0 == string.Empty)
                return A_0;
            string value;
            value = A_0;
            int id = 10;
            value = value.Replace(BookmarkStart.b("徟", id), BookmarkStart.b("徟", id));
            value = value.Replace(BookmarkStart.b("徟", id), BookmarkStart.b("徟", id));
            value = value.Replace(BookmarkStart.b("徟", id), BookmarkStart.b("徟", id));
            value = value.Replace(BookmarkStart.b("徟", id), BookmarkStart.b("徟", id));
            value = value.Replace(BookmarkStart.b("徟", id), BookmarkStart.b("徟", id));
            value = value.Replace(BookmarkStart.b("徟", id), BookmarkStart.b("徟", id));
            value = value.Replace(BookmarkStart.b("徟", id), BookmarkStart.b("徟", id));
            value = value.Replace(BookmarkStart.b("徟", id), BookmarkStart.b("徟", id));
            value = value.Replace(BookmarkStart.b("徟", id), BookmarkStart.b("徟", id));
            return value;
        }
        /// <summary>
        /// Fills a bullet level. It appends the level to the style first, then reads the bullet
        /// text, which stays empty if the attribute is missing. Child elements are handled as in
        /// ReadLevelProperties, except that no link flag is recorded.
        /// </summary>
        private static void ReadBullet(DocumentContext4 A_0, ListTemplate A_1, ListLevel A_2)
        {
            A_1.Style.Levels.chf(A_2);
            DocumentStreamReader reader;
            reader = A_0.wwf();
            CharacterFormat chaFormat;
            string word, bullet;
            int id = 15;
            A_2.PatternType = WelriTec.Documents.ListPatternType.Bullet;
            bullet = "";
            while (reader.jhb())
            {
                if ((word = reader.jgq()) == null)
                    continue;
                if (word == BookmarkStart.b("徟", id))
                    A_1.Levels[A_2.LevelNumber] = UnitConverter4.nui(reader.jgs());
                else if (word == BookmarkStart.b("徟", id))
                    bullet = reader.jgs();
            }
            A_2.BulletCharacter = bullet;
            while (reader.jgy(BookmarkStart.b("徟", id)))
            {
                word = reader.jgq();
                if (word != null && word == BookmarkStart.b("徟", id))
                {
                    ListLevelHelper.qso(A_0, A_2);
                }
                else if (word != null && word == BookmarkStart.b("徟", id))
                {
                    chaFormat = FormatFactory.ahfm(A_0, (CharacterStyleRef)A_1);
                    if (chaFormat.Count > 0)
                        chaFormat.dbw(A_2.CharacterFormat);
                }
                else
                    reader.jgy();
            }
        }
        /// <summary>
        /// Fills a picture-bullet level. A temporary inline image shape is populated by
        /// ShapeWriter2.WriteShapeImage, and its ImageData becomes the level's PicBullet. The shape
        /// itself is not attached to the document here.
        /// </summary>
        private static void ReadPictureBullet(DocumentContext4 A_0, ListTemplate A_1, ListLevel A_2)
        {
            A_1.Style.Levels.chf(A_2);
            DocumentStreamReader reader;
            reader = A_0.wwf();
            string word;
            int id = 13;
            A_2.PatternType = WelriTec.Documents.ListPatternType.Bullet;
            A_2.BulletCharacter = BookmarkStart.b("徟", id);
            ShapeObject shape;
            shape = new ShapeObject(A_0.wwd(), WelriTec.Documents.ShapeType.Image);
            shape.__n5feceb66ffc86f38d952786c(4097, TextWrappingStyle.Inline);
            ShapeWriter2.WriteShapeImage(A_0, shape, BookmarkStart.b("徟", id));
            A_2.PicBullet = shape.ImageData;
            // Only matching child elements are passed to ListLevelHelper.qso; the rest are skipped
            // until the closing element.
            while (reader.jgy(BookmarkStart.b("徟", id)))
            {
                if ((word = reader.jgq()) != null && word == BookmarkStart.b("徟", id))
                    ListLevelHelper.qso(A_0, A_2);
                else
                    reader.jgy();
            }
        }
    }
}
