/*
 * Reads a list style definition through the document's TextCursor and registers it with the
 * document's style collection. ApplyListFormat and CreateListStyle each build a ListEntry around a
 * ListStyle, read its attributes and child elements, and pass the entry to document.ᜇ().ᜀ once all
 * its levels exist. The per-level readers for numbered, bullet and picture bullet levels add a
 * ListLevel to the style's Levels, fill it from attributes while cursor.ᜧ() is true, then go
 * through child elements while cursor.ᜃ(name) is true. ReadNumberedLevel and ReadBulletLevel pass
 * other child elements to cursor.ᜂ(), and ReadPictureBulletLevel does the same with its own.
 */
using System;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// Holds only static helpers, and the private constructor keeps it from being created.
/// </summary>
internal class ListStyleReader
{
    private ListStyleReader()
    {
    }

    /// <summary>
    /// Style properties are read before the levels. A paragraph style named for a level then passes
    /// its character format to ᜀ together with that level's CharacterFormat. The flag goes
    /// unchanged to the registration call.
    /// </summary>
    internal static void ApplyListFormat(ListDocument document, bool flag)
    {
        ListEntry entry = new ListEntry();
        entry.ᜀ(new ListStyle(document.imj()));
        ReadStyleProperties(document, entry);
        ReadLevelElements(document, entry);
        // Index i addresses both entry.ᜃ() and Levels, so both must hold at least nine items when
        // this loop runs.
        for (int i = 0; i < 9; i++)
        {
            StyleBase style = document.ᜇ().ᜀ((string)entry.ᜃ()[i], (string)null, document.ᜌ());
            // A missing name, or a style that is not a ParagraphStyle2, leaves that level as it
            // is.
            if (style == null || !(style is ParagraphStyle2))
                continue;
            CharacterFormat levelCharFormat = (style as ParagraphStyle2).fkw();
            if (levelCharFormat == null || levelCharFormat.Count <= 0)
                continue;
            ((AttrCollection)levelCharFormat).ᜀ((AttrCollection)entry.ᜂ().Levels[i].CharacterFormat);
        }
        document.ᜇ().ᜀ((StyleBase)entry, document.ᜌ(), flag);
    }

    /// <summary>
    /// Unlike ApplyListFormat, the entry is attached to the document before any level is read. It
    /// is registered with flag false and then added to the document's ListStyles.
    /// </summary>
    internal static void CreateListStyle(ListDocument document)
    {
        ListEntry entry = new ListEntry();
        entry.ᜀ(new ListStyle(document.imj()));
        entry.ᜂ().Name = BookmarkStart.b("", 17);
        document.ᜀ(entry);
        TextCursor cursor = document.imk();
        cursor.ᜨ();
        while (cursor.ᜃ(BookmarkStart.b("", 17)))
        {
            // The cursor is fetched again from the document on each pass, so the name test uses
            // the cursor the document returns after the previous nested read.
            cursor = document.imk();
            string name = cursor.ᜭ();
            if (name != null && name == BookmarkStart.b("", 17))
            {
                ListStyle listStyle = entry.ᜂ();
                ListLevel nextLevel = new ListLevel(listStyle);
                // ReadNumberedLevel appends nextLevel to the style itself, so nothing is added
                // here.
                ReadNumberedLevel(document, entry, nextLevel, BookmarkStart.b("", 17));
            }
            else
            {
                cursor.ᜂ();
            }
        }
        document.ᜇ().ᜀ((StyleBase)entry, document.ᜌ(), false);
        document.imj().ListStyles.Add(entry.ᜂ());
    }

    /// <summary>
    /// Each step where cursor.ᜧ() is true hands the cursor and the entry to ListDocument.ᜀ.
    /// </summary>
    private static void ReadStyleProperties(ListDocument document, ListEntry entry)
    {
        TextCursor cursor = document.imk();
        cursor.ᜨ();
        while (cursor.ᜧ())
        {
            ListDocument.ᜀ(cursor, (StyleBase)entry);
        }
    }

    private static void ReadLevelElements(ListDocument document, ListEntry entry)
    {
        TextCursor cursor = document.imk();
        cursor.ᜨ();
        // Levels read below attach to this ListStyle, which replaces any ListStyle set on the
        // entry earlier.
        entry.ᜀ(new ListStyle(document.imj()));
        while (cursor.ᜃ(BookmarkStart.b("", 18)))
        {
            string name = cursor.ᜭ();
            if (name != null
                && (name == BookmarkStart.b("", 18)
                    || name == BookmarkStart.b("", 18)
                    || name == BookmarkStart.b("", 18)))
            {
                ReadLevelElement(document, entry);
            }
            else
            {
                cursor.ᜂ();
            }
        }
    }

    private static void ReadLevelElement(ListDocument document, ListEntry entry)
    {
        TextCursor cursor = document.imk();
        // The value from sprẨ.ᜑ is lowered by one. If it returns 3, levelIndex is 2.
        int levelIndex = sprẨ.ᜑ(cursor.ᜀ(BookmarkStart.b("", 16), BookmarkStart.b("", 16))) - 1;
        ListStyle listStyle = entry.ᜂ();
        ListLevel nextLevel = new ListLevel(listStyle);
        cursor.ᜨ();
        // A rejected index returns before nextLevel is read or added, and the entry's character
        // format is not applied.
        if (!ListLevel.ᜆ(levelIndex))
            return;

        string name = cursor.ᜭ();
        if (name != null)
        {
            if (name == BookmarkStart.b("", 16))
                ReadNumberedLevel(document, entry, nextLevel, BookmarkStart.b("", 16));
            else if (name == BookmarkStart.b("", 16))
                ReadBulletLevel(document, entry, nextLevel);
            else if (name == BookmarkStart.b("", 16))
                ReadPictureBulletLevel(document, entry, nextLevel);
        }

        // The entry's own character format is applied after the level-specific reader has
        // finished.
        if (entry.fkw() != null)
            ((AttrCollection)entry.fkw()).ᜀ((AttrCollection)nextLevel.CharacterFormat);
    }

    private static void ReadNumberedLevel(ListDocument document, ListEntry entry, ListLevel nextLevel, string elementName)
    {
        TextCursor cursor = document.imk();
        ListStyle listStyle = entry.ᜂ();
        int levelIndex = sprẨ.ᜑ(cursor.ᜀ(BookmarkStart.b("", 19), BookmarkStart.b("", 19))) - 1;
        int count = listStyle.Levels.Count;
        // Padding with empty levels puts the new level at position levelIndex. With Count 1 and
        // levelIndex 3, two empty levels are added and nextLevel lands at index 3. If levelIndex
        // is not above Count, nextLevel is simply appended.
        while (count < levelIndex)
        {
            ListLevel emptyLevel = new ListLevel(listStyle);
            listStyle.Levels.ᜁ(emptyLevel);
            count++;
        }

        listStyle.Levels.ᜁ(nextLevel);
        // PatternType stays None unless a matching attribute is read.
        nextLevel.PatternType = ListPatternType.None;
        string suffix = "";
        string prefix = "";
        // With prefixKind 0, the literal prefix and suffix are used. startAt is 1 when no
        // attribute sets it.
        int prefixKind = 0;
        int startAt = 1;

        // If an attribute occurs more than once, the last value read wins.
        while (cursor.ᜧ())
        {
            string name = cursor.ᜭ();
            if (name == null)
                continue;
            if (name == BookmarkStart.b("", 19))
                nextLevel.PatternType = PatternTypeParser.ᜉ(cursor.ᜪ());
            else if (name == BookmarkStart.b("", 19))
                prefixKind = cursor.ᜩ();
            else if (name == BookmarkStart.b("", 19))
                entry.ᜃ()[nextLevel.LevelNumber] = NumberFormatMapper.ᜄ(cursor.ᜪ());
            else if (name == BookmarkStart.b("", 19))
                startAt = cursor.ᜩ();
            else if (name == BookmarkStart.b("", 19))
                suffix = cursor.ᜪ();
            else if (name == BookmarkStart.b("", 19))
                prefix = cursor.ᜪ();
        }

        nextLevel.StartAt = startAt;
        // The number in LevelText is one above LevelNumber, so LevelNumber 0 puts 1 between the
        // prefix and the suffix.
        int num = nextLevel.LevelNumber + 1;
        if (prefixKind == 0)
        {
            nextLevel.NumberPrefix = prefix;
            nextLevel.NumberSufix = suffix;
            nextLevel.LevelText = prefix + BookmarkStart.b("", 19) + num.ToString() + suffix;
        }
        else
        {
            // A nonzero prefixKind replaces the prefix and suffix read from the attributes.
            InheritPrefix(prefixKind, nextLevel);
        }

        // This records whether the child element handled by ListLevelWriter appeared. It is stored
        // in entry.ᜄ under the one-higher key levelIndex + 1.
        bool levelWritten = false;
        while (cursor.ᜃ(elementName))
        {
            string name = cursor.ᜭ();
            if (name != null && name == BookmarkStart.b("", 19))
            {
                ListLevelWriter.ᜃ(document, nextLevel);
                levelWritten = true;
            }
            else if (name != null && name == BookmarkStart.b("", 19))
            {
                CharacterFormat levelCharFormat = CharacterFormatReader.ᜀ(document, (ParagraphStyle2)entry);
                if (levelCharFormat.Count > 0)
                    ((AttrCollection)levelCharFormat).ᜀ((AttrCollection)nextLevel.CharacterFormat);
            }
            else
            {
                cursor.ᜂ();
            }
        }
        entry.ᜄ.Add(levelIndex + 1, levelWritten);
    }

    /// <summary>
    /// The suffix is always cleared. Values 1 to 9 set both the prefix and LevelText: case 1 uses
    /// its string directly, and cases 2 to 9 pass theirs through GetLevelText. Any other value
    /// leaves the prefix and LevelText as they were.
    /// </summary>
    private static void InheritPrefix(int level, ListLevel nextLevel)
    {
        nextLevel.NumberSufix = "";
        switch (level)
        {
            case 1:
                nextLevel.NumberPrefix = BookmarkStart.b("", 18);
                nextLevel.LevelText = BookmarkStart.b("", 18);
                break;
            case 2:
                nextLevel.NumberPrefix = GetLevelText(BookmarkStart.b("", 18));
                nextLevel.LevelText = BookmarkStart.b("", 18);
                break;
            case 3:
                nextLevel.NumberPrefix = GetLevelText(BookmarkStart.b("", 18));
                nextLevel.LevelText = BookmarkStart.b("", 18);
                break;
            case 4:
                nextLevel.NumberPrefix = GetLevelText(BookmarkStart.b("", 18));
                nextLevel.LevelText = BookmarkStart.b("", 18);
                break;
            case 5:
                nextLevel.NumberPrefix = GetLevelText(BookmarkStart.b("", 18));
                nextLevel.LevelText = BookmarkStart.b("", 18);
                break;
            case 6:
                nextLevel.NumberPrefix = GetLevelText(BookmarkStart.b("", 18));
                nextLevel.LevelText = BookmarkStart.b("", 18);
                break;
            case 7:
                nextLevel.NumberPrefix = GetLevelText(BookmarkStart.b("", 18));
                nextLevel.LevelText = BookmarkStart.b("", 18);
                break;
            case 8:
                nextLevel.NumberPrefix = GetLevelText(BookmarkStart.b("", 18));
                nextLevel.LevelText = BookmarkStart.b("", 18);
                break;
            case 9:
                nextLevel.NumberPrefix = GetLevelText(BookmarkStart.b("", 18));
                nextLevel.LevelText = BookmarkStart.b("", 18);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Null or empty input is returned unchanged. Otherwise nine replacements run in order, each on
    /// the output of the one before.
    /// </summary>
    private static string GetLevelText(string text)
    {
        if (text == null || text == string.Empty)
            return text;
        text = text.Replace(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        text = text.Replace(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        text = text.Replace(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        text = text.Replace(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        text = text.Replace(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        text = text.Replace(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        text = text.Replace(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        text = text.Replace(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        text = text.Replace(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        return text;
    }

    /// <summary>
    /// The level is appended at the end of Levels with no padding by index, unlike in
    /// ReadNumberedLevel.
    /// </summary>
    private static void ReadBulletLevel(ListDocument document, ListEntry entry, ListLevel nextLevel)
    {
        entry.ᜂ().Levels.ᜁ(nextLevel);
        TextCursor cursor = document.imk();
        nextLevel.PatternType = ListPatternType.Bullet;
        string text = "";

        while (cursor.ᜧ())
        {
            string name = cursor.ᜭ();
            if (name == null)
                continue;
            if (name == BookmarkStart.b("", 17))
                entry.ᜃ()[nextLevel.LevelNumber] = NumberFormatMapper.ᜄ(cursor.ᜪ());
            else if (name == BookmarkStart.b("", 17))
                text = cursor.ᜪ();
        }
        // BulletCharacter becomes the empty string when no bullet text attribute was read.
        nextLevel.BulletCharacter = text;

        // Unlike ReadNumberedLevel, this loop records nothing in entry.ᜄ.
        while (cursor.ᜃ(BookmarkStart.b("", 17)))
        {
            string name = cursor.ᜭ();
            if (name != null && name == BookmarkStart.b("", 17))
            {
                ListLevelWriter.ᜃ(document, nextLevel);
            }
            else if (name != null && name == BookmarkStart.b("", 17))
            {
                CharacterFormat levelCharFormat = CharacterFormatReader.ᜀ(document, (ParagraphStyle2)entry);
                if (levelCharFormat.Count > 0)
                    ((AttrCollection)levelCharFormat).ᜀ((AttrCollection)nextLevel.CharacterFormat);
            }
            else
            {
                cursor.ᜂ();
            }
        }
    }

    /// <summary>
    /// The bullet character is a fixed string, and the picture comes from BulletPictureLoader
    /// through a new image shape.
    /// </summary>
    private static void ReadPictureBulletLevel(ListDocument document, ListEntry entry, ListLevel nextLevel)
    {
        entry.ᜂ().Levels.ᜁ(nextLevel);
        TextCursor cursor = document.imk();
        nextLevel.PatternType = ListPatternType.Bullet;
        nextLevel.BulletCharacter = BookmarkStart.b("", 15);
        ShapeObject o = new ShapeObject(document.imj(), ShapeType.Image);
        // The shape is set to inline wrapping before the picture is loaded into it.
        o.SetShapeAttribute(4097, TextWrappingStyle.Inline);
        BulletPictureLoader.ᜁ(document, o, BookmarkStart.b("", 15));
        // Only the shape's ImageData is kept on the level, and the shape itself is not stored.
        nextLevel.PicBullet = o.ImageData;

        while (cursor.ᜃ(BookmarkStart.b("", 15)))
        {
            string name = cursor.ᜭ();
            if (name != null && name == BookmarkStart.b("", 15))
                ListLevelWriter.ᜃ(document, nextLevel);
            else
                cursor.ᜂ();
        }
    }
}
