/*
 * Builds markup text for list levels, list overrides, list paragraph formats and watermarks of the
 * writer's document. Each piece is put together from the shared Separator and fixed fragments from
 * BookmarkStart.b in a TextBuilder. A list paragraph goes through BuildListFormatText, which picks
 * the effective level, adds style text and then a label from BuildLevelPrefix. Numbering state
 * lives in the per-style dictionaries from NestedCounts, so the order in which list paragraphs are
 * built decides the numbers they get. WriteLevelOverrides appends straight into the builder from
 * WatermarkBuilder(), while the other methods return strings for their callers.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfWriter : DocumentWriterBase
{
    /// <summary>
    /// After the opening fragment, a non-bullet level with a non-empty label gets one entry for
    /// each odd position from 1 up to the label's visible length: a visible length of 5 gives
    /// positions 1, 3 and 5, and a length of 0 gives none.
    /// </summary>
    private string BuildListLevelText(ListLevel level)
    {
        TextBuilder builder = new TextBuilder();
        string label = GetLevelLabel(level);
        builder.Append(BookmarkStart.b("", 8) + Separator + BookmarkStart.b("", 8));
        if (level.PatternType != ListPatternType.Bullet && label != string.Empty)
        {
            label = label.Trim();
            // The label is trimmed before it is measured, so leading and trailing white space
            // never adds positions.
            int visibleLength = GetVisibleLength(label);
            if (string.IsNullOrEmpty(level.NumberPrefix))
            {
                for (int position = 1; position <= visibleLength; position += 2)
                {
                    builder.Append(Separator + BookmarkStart.b("", 8) + position.ToString(BookmarkStart.b("", 8)));
                }
            }
            else
            {
                for (int position = 1; position <= visibleLength; position += 2)
                {
                    builder.Append(Separator + BookmarkStart.b("", 8) + position.ToString(BookmarkStart.b("", 8)));
                }
            }
        }
        builder.Append(BookmarkStart.b("", 8));
        return builder.ToString();
    }

    /// <summary>
    /// Every occurrence of Separator followed by the fixed fragment is removed before counting. A
    /// label holding that sequence once plus three other characters therefore has a length of 3.
    /// </summary>
    private int GetVisibleLength(string text)
    {
        text = text.Replace(Separator + BookmarkStart.b("", 13), string.Empty);
        return text.Length;
    }

    /// <summary>
    /// The label is the prefix, then Separator, a fragment, the level number and the suffix. With
    /// prefix "(", level number 2 and suffix ")" it reads "(" + Separator + fragment + "2" + ")".
    /// Indent tokens are replaced only when a prefix is present, and a null prefix adds nothing to
    /// the concatenation.
    /// </summary>
    private string GetLevelLabel(ListLevel level)
    {
        string prefix = level.NumberPrefix;
        if (!string.IsNullOrEmpty(prefix))
        {
            prefix = ReplaceIndentTokens(level.NumberPrefix);
        }
        string[] parts = new string[5]
        {
            prefix,
            Separator,
            BookmarkStart.b("", 4),
            level.LevelNumber.ToString(),
            level.NumberSufix
        };
        return string.Concat(parts);
    }

    /// <summary>
    /// Each listed pattern type, and any unlisted value through the default branch, returns a
    /// Separator-fragment-Separator-fragment string. An unknown type yields text rather than an
    /// exception.
    /// </summary>
    private string FormatPatternType(ListPatternType patternType)
    {
        switch (patternType)
        {
        case ListPatternType.Arabic:
            return Separator + BookmarkStart.b("", 4) + Separator + BookmarkStart.b("", 4);
        case ListPatternType.UpRoman:
            return Separator + BookmarkStart.b("", 4) + Separator + BookmarkStart.b("", 4);
        case ListPatternType.LowRoman:
            return Separator + BookmarkStart.b("", 4) + Separator + BookmarkStart.b("", 4);
        case ListPatternType.UpLetter:
            return Separator + BookmarkStart.b("", 4) + Separator + BookmarkStart.b("", 4);
        case ListPatternType.LowLetter:
            return Separator + BookmarkStart.b("", 4) + Separator + BookmarkStart.b("", 4);
        case ListPatternType.Ordinal:
            return Separator + BookmarkStart.b("", 4) + Separator + BookmarkStart.b("", 4);
        case ListPatternType.OrdinalText:
            return Separator + BookmarkStart.b("", 4) + Separator + BookmarkStart.b("", 4);
        case ListPatternType.LeadingZero:
            return Separator + BookmarkStart.b("", 4) + Separator + BookmarkStart.b("", 4);
        case ListPatternType.Bullet:
            return Separator + BookmarkStart.b("", 4) + Separator + BookmarkStart.b("", 4);
        default:
            return Separator + BookmarkStart.b("", 4) + Separator + BookmarkStart.b("", 4);
        }
    }

    /// <summary>
    /// After a header, one group is written for each key of ImageIds(). A group holds a zero-based
    /// index, then either the override's level count and each level's formatted text, or an empty
    /// marker when no override name is stored. The group ends with the one-based key and a closing
    /// fragment.
    /// </summary>
    private void WriteLevelOverrides()
    {
        TextBuilder builder = WatermarkBuilder();
        string[] header = new string[5]
        {
            BookmarkStart.b("", 0),
            Separator,
            BookmarkStart.b("", 0),
            Separator,
            BookmarkStart.b("", 0)
        };
        builder.Append(string.Concat(header));
        foreach (int listId in ImageIds().Keys)
        {
            WatermarkBuilder().Append(Environment.NewLine);
            WatermarkBuilder().Append(string.Concat(BookmarkStart.b("", 0), Separator, BookmarkStart.b("", 0)));
            // Key 3 is written here as 2 and written again as 3 at the end of its group.
            WatermarkBuilder().Append(string.Concat(Separator, BookmarkStart.b("", 0), (listId - 1).ToString()));
            string overrideName = ImageIds()[listId];
            if (!string.IsNullOrEmpty(overrideName))
            {
                // overrideName must name an existing override, because the result is used without
                // a null check.
                ListOverride listOverride = document.ListOverrides.FindByName(overrideName);
                // The level count is written before the levels, so a reader knows how many level
                // groups follow.
                WatermarkBuilder().Append(string.Concat(Separator, BookmarkStart.b("", 0), listOverride.GetOverrideLevels().Count));
                foreach (OverrideLevelFormat levelFormat in listOverride.GetOverrideLevels())
                {
                    TextBuilder levelBuilder = WatermarkBuilder();
                    string[] levelHeader = new string[5]
                    {
                        BookmarkStart.b("", 0),
                        Separator,
                        BookmarkStart.b("", 0),
                        Separator,
                        BookmarkStart.b("", 0)
                    };
                    levelBuilder.Append(string.Concat(levelHeader));
                    WatermarkBuilder().Append(Environment.NewLine);
                    WatermarkBuilder().Append(FormatListLevel(levelFormat.OverrideListLevel));
                    WatermarkBuilder().Append(BookmarkStart.b("", 0));
                }
            }
            else
            {
                WatermarkBuilder().Append(string.Concat(Separator, BookmarkStart.b("", 0)));
            }
            WatermarkBuilder().Append(string.Concat(Separator, BookmarkStart.b("", 0), listId.ToString()));
            WatermarkBuilder().Append(BookmarkStart.b("", 0));
        }
        WatermarkBuilder().Append(BookmarkStart.b("", 0));
        WatermarkBuilder().Append(Environment.NewLine);
    }

    /// <summary>
    /// The level starts as the list's current level. It is replaced by the override's level at
    /// ListLevelNumber only when LFOStyleName names an override that exists. An unknown name keeps
    /// the current level, and NoList yields an empty string.
    /// </summary>
    private string BuildListFormatText(ListFormat listFormat)
    {
        if (listFormat.ListType == ListType.NoList)
        {
            return string.Empty;
        }
        ListLevel level = listFormat.CurrentListLevel;
        if (!string.IsNullOrEmpty(listFormat.LFOStyleName))
        {
            ListOverride listOverride = document.ListOverrides.FindByName(listFormat.LFOStyleName);
            if (listOverride != null)
            {
                // The override must hold a level for ListLevelNumber, since GetLevel's result is
                // dereferenced directly.
                level = listOverride.GetOverrideLevels().GetLevel(listFormat.ListLevelNumber).OverrideListLevel;
            }
        }
        TextBuilder builder = new TextBuilder();
        builder.Append(string.Concat(BookmarkStart.b("", 5), Separator, BookmarkStart.b("", 5)));
        builder.Append(BuildParagraphStyle(level.ParagraphFormat, null));
        builder.Append(BuildCharacterStyle(level.CharacterFormat));
        builder.Append(BuildLevelPrefix(level, listFormat));
        builder.Append(string.Concat(Separator, BookmarkStart.b("", 5)));
        builder.Append(Environment.NewLine);
        return builder.ToString();
    }

    /// <summary>
    /// A bullet level gives its character code and a letter level gives a letter sequence. An
    /// Arabic level gives prefix, next number and suffix only when its prefix is present and has no
    /// placeholder. Every other case returns an empty string.
    /// </summary>
    private string BuildLevelPrefix(ListLevel level, ListFormat listFormat)
    {
        if (level == null && listFormat == null)
        {
            return string.Empty;
        }
        if (level.PatternType == ListPatternType.Bullet)
        {
            // BulletCharacter must have at least one character. The cast keeps only the low 8 bits
            // in an unchecked context, so U+2022 (0x2022) becomes 0x22, that is 34.
            byte bulletCode = (byte)level.BulletCharacter[0];
            return Separator + BookmarkStart.b("", 18) + bulletCode.ToString(BookmarkStart.b("", 18));
        }
        if (level.PatternType == ListPatternType.LowLetter || level.PatternType == ListPatternType.UpLetter)
        {
            return BuildLetterSequence(listFormat);
        }
        // Roman, ordinal and the other patterns end here. So does an Arabic level with an empty
        // prefix, because HasNumberPlaceholder treats empty as true.
        if (level.PatternType != ListPatternType.Arabic || HasNumberPlaceholder(level.NumberPrefix))
        {
            return string.Empty;
        }
        return string.Concat(level.NumberPrefix, NextListNumber(listFormat), level.NumberSufix);
    }

    /// <summary>
    /// Counters are keyed first by CustomStyleName and then by level number, and each stored value
    /// is the next number to hand out. With StartAt 1, successive calls return 1, 2, 3. A null
    /// CustomStyleName makes the dictionary lookup throw, and this method never resets one level's
    /// counter when another level advances.
    /// </summary>
    private int NextListNumber(ListFormat listFormat)
    {
        if (NestedCounts().ContainsKey(listFormat.CustomStyleName))
        {
            Dictionary<int, int> counts = NestedCounts()[listFormat.CustomStyleName];
            if (counts.ContainsKey(listFormat.ListLevelNumber))
            {
                int number = counts[listFormat.ListLevelNumber];
                counts[listFormat.ListLevelNumber] = number + 1;
                return number;
            }
            // The start value comes from CurrentListStyle's level, not from any override level
            // chosen in BuildListFormatText.
            ListLevel nextLevel = listFormat.CurrentListStyle.Levels[listFormat.ListLevelNumber];
            counts.Add(listFormat.ListLevelNumber, nextLevel.StartAt + 1);
            return nextLevel.StartAt;
        }
        Dictionary<int, int> newCounts = new Dictionary<int, int>();
        NestedCounts().Add(listFormat.CustomStyleName, newCounts);
        ListLevel level = listFormat.CurrentListStyle.Levels[listFormat.ListLevelNumber];
        newCounts.Add(listFormat.ListLevelNumber, level.StartAt + 1);
        return level.StartAt;
    }

    /// <summary>
    /// Codes 96 and 64 sit just below 'a' and 'A', so 1 maps to 'a' or 'A'. Above 26 the number
    /// wraps and the letter repeats: 27 gives "aa", 28 "bb" and 53 "aaa". A number of 0 maps to the
    /// character with code 96 or 64 itself.
    /// </summary>
    private string BuildLetterSequence(ListFormat listFormat)
    {
        int baseCode = listFormat.CurrentListLevel.PatternType == ListPatternType.LowLetter ? 96 : 64;
        TextBuilder builder = new TextBuilder();
        // Prefix, suffix and pattern are read from CurrentListLevel here, even when
        // BuildLevelPrefix was handed an override level.
        builder.Append(listFormat.CurrentListLevel.NumberPrefix);
        int number = NextListNumber(listFormat);
        int repeat = 1;
        while (number > 26)
        {
            number -= 26;
            repeat++;
        }
        string letter = ((char)(number + baseCode)).ToString();
        for (int i = 0; i < repeat; i++)
        {
            builder.Append(letter);
        }
        builder.Append(listFormat.CurrentListLevel.NumberSufix);
        return builder.ToString();
    }

    /// <summary>
    /// Every Bullet in text is replaced in place through the ref parameter. The method returns true
    /// only when at least one replacement changed the string, compared by value.
    /// </summary>
    private bool TryReplaceMarker(ref string text)
    {
        string original = text;
        text = text.Replace(Bullet, Separator + BookmarkStart.b("", 6));
        return original != text;
    }

    /// <summary>
    /// A null or empty text counts as having a placeholder, so callers treat a missing prefix the
    /// same as one that contains the fragment.
    /// </summary>
    private bool HasNumberPlaceholder(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return true;
        }
        return text.Contains(BookmarkStart.b("", 19))
            || text.Contains(BookmarkStart.b("", 19))
            || text.Contains(BookmarkStart.b("", 19))
            || text.Contains(BookmarkStart.b("", 19))
            || text.Contains(BookmarkStart.b("", 19))
            || text.Contains(BookmarkStart.b("", 19))
            || text.Contains(BookmarkStart.b("", 19))
            || text.Contains(BookmarkStart.b("", 19))
            || text.Contains(BookmarkStart.b("", 19));
    }

    /// <summary>
    /// The content is built once and then written three times, each copy wrapped in the same
    /// opening and closing fragments and ended by a newline. Any watermark type other than
    /// NoWatermark or TextWatermark is passed through the PictureWatermark cast, and `as` gives
    /// null when the object is not one.
    /// </summary>
    private string BuildWatermarkText()
    {
        WatermarkBase watermark = document.Watermark;
        if (watermark.Type == WatermarkType.NoWatermark)
        {
            return string.Empty;
        }
        TextBuilder builder = new TextBuilder();
        string content;
        if (watermark.Type == WatermarkType.TextWatermark)
        {
            content = WriteWatermark(watermark as TextWatermark);
        }
        else
        {
            content = BuildPictureWatermark(watermark as PictureWatermark);
        }
        builder.Append(BookmarkStart.b("", 6) + Separator + BookmarkStart.b("", 6));
        builder.Append(content);
        builder.Append(BookmarkStart.b("", 6));
        builder.Append(Environment.NewLine);
        builder.Append(BookmarkStart.b("", 6) + Separator + BookmarkStart.b("", 6));
        builder.Append(content);
        builder.Append(BookmarkStart.b("", 6));
        builder.Append(Environment.NewLine);
        builder.Append(BookmarkStart.b("", 6) + Separator + BookmarkStart.b("", 6));
        builder.Append(content);
        builder.Append(BookmarkStart.b("", 6));
        builder.Append(Environment.NewLine);
        return builder.ToString();
    }

    /// <summary>
    /// The header fragments are written first, then the picture's width and height, each multiplied
    /// by 20, then the pair markup, the scale and size markup and the end marker.
    /// </summary>
    private string BuildPictureWatermark(PictureWatermark watermark)
    {
        TextBuilder builder = new TextBuilder();
        builder.Append(BookmarkStart.b("", 9) + Separator + BookmarkStart.b("", 9));
        string[] parts = new string[5]
        {
            BookmarkStart.b("", 9),
            Separator,
            BookmarkStart.b("", 9),
            Separator,
            BookmarkStart.b("", 9)
        };
        builder.Append(string.Concat(parts));
        builder.Append(Separator + BookmarkStart.b("", 9));
        builder.Append(Separator + BookmarkStart.b("", 9));
        builder.Append(Separator + BookmarkStart.b("", 9));
        builder.Append(Separator + BookmarkStart.b("", 9));
        // Width and height are appended as floats after multiplying by 20, so a width of 100 is
        // written as 2000.
        builder.Append(watermark.WordPicture.Width * 20f);
        builder.Append(Separator + BookmarkStart.b("", 9));
        builder.Append(watermark.WordPicture.Height * 20f);
        builder.Append(Environment.NewLine);
        builder.Append(BuildPairMarkup(BookmarkStart.b("", 9), BookmarkStart.b("", 9)));
        builder.Append(BuildPairMarkup(BookmarkStart.b("", 9), BuildScaleAndSizeMarkup(watermark.WordPicture)));
        builder.Append(WriteEndMarker());
        builder.Append(BookmarkStart.b("", 9));
        return builder.ToString();
    }
}
