/*
 * Builds the list-related text of the export: level text and number positions for list levels, the
 * list override table, and the marker text of each list paragraph. FormatLevelText produces the
 * level text that RenderBulletLevel and RenderNumberedLevel measure through StripMarkerLength.
 * WriteOverrideLevels appends straight to the body buffer instead of returning a string. Paragraph
 * numbers come from FormatLevelNumber, which takes consecutive values from NextListNumber.
 * NextListNumber keeps a counter per custom style and level in NestedCounts(), so every call
 * advances it and paragraphs must be rendered in document order for the numbers to come out in
 * sequence.
 */
using System;
using System.Collections.Generic;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Fields;
using System.IO.Compression;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal partial class DocumentTextExporter2 : ExporterBase, IDisposable
{
    #region Private Method
    /// <summary>
    /// writes the level text of a bullet level, or of a numbered level when no bullet is set
    /// </summary>
    /// <param name="listLevel">list level</param>
    /// <returns>level text</returns>
    private string RenderBulletLevel(ListLevel listLevel)
    {
        using (TextBuffer sb = new TextBuffer())
        {
            sb.Append("" + newLine + "");
            // Only a bullet level with a non-empty bullet character takes this branch; every other
            // level, including a bullet level without a character, is written from its formatted
            // level text.
            if (listLevel.PatternType == ListPatternType.Bullet && !string.IsNullOrEmpty(listLevel.BulletCharacter))
            {
                sb.Append(newLine + "");
                string bulCharacter = listLevel.BulletCharacter;
                // When the bullet text contains the Bullet marker, the rewritten text is written
                // and the character-code path below is skipped.
                if (TryReplaceRawNewline(ref bulCharacter))
                {
                    sb.Append(bulCharacter);
                }
                else
                {
                    // The cast keeps only the low 8 bits of the first character, so a character
                    // above 255 is reduced modulo 256.
                    byte bullet = (byte)listLevel.BulletCharacter[0];
                    // Accepts ASCII A to Z (65 to 90) and a to z (97 to 122) only.
                    bool isLetter = (bullet > 64 && bullet < 91) || (bullet > 96 && bullet < 123);
                    // A letter is written literally only when the level's character format names a
                    // font; a letter without a font, or any non-letter, is written as a derived
                    // code.
                    if (listLevel.CharacterFormat.FontName != "" && isLetter)
                    {
                        sb.Append(listLevel.BulletCharacter[0].ToString());
                    }
                    else
                    {
                        // The code counts down from 4096 by the byte value, e.g. a byte of 183
                        // gives 3913.
                        int code = 4096 - bullet;
                        sb.Append(newLine + "" + code.ToString() + "");
                    }
                }
            }
            else
            {
                // The written length is taken from the level text with its markers removed, so the
                // markers themselves do not count.
                string numStyle = FormatLevelText(listLevel);
                int i = StripMarkerLength(numStyle);
                sb.Append(newLine + "" + i.ToString("") + numStyle);
            }

            sb.Append("");
            return sb.ToString();
        }
    }

    /// <summary>
    /// writes the positions of the level number placeholders
    /// </summary>
    /// <param name="listLevel">list level</param>
    /// <returns>level numbers</returns>
    private string RenderNumberedLevel(ListLevel listLevel)
    {
        using (TextBuffer sb = new TextBuffer())
        {
            // The level text is computed for every level, but it is only used for a non-bullet
            // level whose text is non-empty.
            string levelText = FormatLevelText(listLevel);
            sb.Append("" + newLine + "");
            if (listLevel.PatternType != ListPatternType.Bullet && levelText != string.Empty)
            {
                // Trimming first keeps surrounding whitespace out of the length and the positions
                // derived from it.
                levelText = levelText.Trim();
                int length = StripMarkerLength(levelText);
                if (string.IsNullOrEmpty(listLevel.NumberPrefix))
                {
                    // Without a prefix, odd positions up to the length are written, e.g. a length
                    // of 5 gives 1, 3 and 5.
                    for (int position = 1; position <= length; position += 2)
                    {
                        sb.Append(newLine + "" + position.ToString(""));
                    }
                }
                else
                {
                    // With a prefix, each written position is 1 plus the total length of all parts
                    // before that split point, e.g. parts of lengths 2, 3 and 4 give 3 and 6; the
                    // last part produces no position.
                    string[] parts = levelText.Split(new string[] { "" }, StringSplitOptions.None);
                    int position = 1;
                    for (int counter = 0; counter < parts.Length - 1; counter++)
                    {
                        position += parts[counter].Length;
                        sb.Append(newLine + "" + position.ToString(""));
                    }
                }
            }

            sb.Append("");
            return sb.ToString();
        }
    }

    /// <summary>
    /// gets the length of a level text without its markers
    /// </summary>
    /// <param name="str">string value</param>
    /// <returns>length</returns>
    private int StripMarkerLength(string str)
    {
        // Every occurrence of the newLine-prefixed marker is removed before counting; the caller's
        // string is unchanged because the result is a new string.
        str = str.Replace(newLine + "", string.Empty);
        return str.Length;
    }

    /// <summary>
    /// get level text
    /// </summary>
    /// <param name="lsLevel">ls level</param>
    /// <returns>level text</returns>
    private string FormatLevelText(ListLevel lsLevel)
    {
        string prefix = lsLevel.NumberPrefix;

        // Only a non-empty prefix goes through ConvertLineBreaks; a null prefix concatenates as
        // nothing below.
        if (!string.IsNullOrEmpty(prefix))
        {
            prefix = ConvertLineBreaks(lsLevel.NumberPrefix);
        }

        // The result is prefix, marker, level number and suffix in that order, e.g. prefix "(",
        // level 2 and suffix ")" give "(", the marker, then "2)".
        return prefix + newLine + "" + lsLevel.LevelNumber.ToString() + lsLevel.NumberSufix;
    }

    /// <summary>
    /// parse number format
    /// </summary>
    /// <param name="listPatternType">list pattern type</param>
    /// <returns>number format</returns>
    private string FormatPatternToken(ListPatternType listPatternType)
    {
        ListPatternType type = listPatternType;
        // Each listed pattern type returns its own token; CardinalText and any unlisted value
        // share the default token.
        switch (type)
        {
            case ListPatternType.Arabic:
                return newLine + "" + newLine + "";
            case ListPatternType.UpRoman:
                return newLine + "" + newLine + "";
            case ListPatternType.LowRoman:
                return newLine + "" + newLine + "";
            case ListPatternType.UpLetter:
                return newLine + "" + newLine + "";
            case ListPatternType.LowLetter:
                return newLine + "" + newLine + "";
            case ListPatternType.Ordinal:
                return newLine + "" + newLine + "";
            case ListPatternType.OrdinalText:
                return newLine + "" + newLine + "";
            case ListPatternType.LeadingZero:
                return newLine + "" + newLine + "";
            case ListPatternType.Bullet:
                return newLine + "" + newLine + "";
            case ListPatternType.CardinalText:
            default:
                return newLine + "" + newLine + "";
        }
    }

    /// <summary>
    /// writes the list override table
    /// </summary>
    private void WriteOverrideLevels()
    {
        // The table header goes to the buffer fetched here; every entry below is appended through
        // further BodyBuffer() calls.
        TextBuffer cssBuilder = BodyBuffer();
        cssBuilder.Append("" + newLine + "" + newLine + "");

        // One entry is written per key of CharacterMap(); the key minus one is written first and
        // the key itself last, e.g. key 3 writes 2 and then 3.
        foreach (int styleKey in CharacterMap().Keys)
        {
            BodyBuffer().Append(Environment.NewLine);
            BodyBuffer().Append("" + newLine + "");
            BodyBuffer().Append(newLine + "" + (styleKey - 1).ToString());
            string styleName = CharacterMap()[styleKey];
            // A key mapped to a null or empty name gets the short form with no override levels.
            if (!string.IsNullOrEmpty(styleName))
            {
                OverrideEntry lfo = document.ListOverrides.FindByName(styleName);
                // The level count written here matches the number of level blocks the loop below
                // appends.
                BodyBuffer().Append(newLine + "" + lfo.GetOverrideLevels().Count);
                foreach (OverrideLevelFormat overrideLevelFormat in lfo.GetOverrideLevels())
                {
                    BodyBuffer().Append("" + newLine + "" + newLine + "");
                    BodyBuffer().Append(Environment.NewLine);
                    BodyBuffer().Append(FormatListLevel(overrideLevelFormat.OverrideListLevel));
                    BodyBuffer().Append("");
                }
            }
            else
            {
                BodyBuffer().Append(newLine + "");
            }

            BodyBuffer().Append(newLine + "" + styleKey.ToString());
            BodyBuffer().Append("");
        }

        BodyBuffer().Append("");
        BodyBuffer().Append(Environment.NewLine);
    }

    /// <summary>
    /// parse list format
    /// </summary>
    /// <param name="listFormat">list format </param>
    /// <returns>list format text</returns>
    private string RenderListFormat(ListFormat listFormat)
    {
        // A paragraph that is not in a list contributes no text.
        if (listFormat.ListType == WelriTec.Documents.ListType.NoList)
        {
            return string.Empty;
        }
        ListLevel listLevel = listFormat.CurrentListLevel;
        // An override style that is found replaces the current level with its level at
        // ListLevelNumber; an unknown name keeps CurrentListLevel.
        if (!string.IsNullOrEmpty(listFormat.LFOStyleName))
        {
            OverrideEntry lfo = document.ListOverrides.FindByName(listFormat.LFOStyleName);
            if (lfo != null)
            {
                listLevel = lfo.GetOverrideLevels().GetItem(listFormat.ListLevelNumber).OverrideListLevel;
            }
        }
        using (TextBuffer sb = new TextBuffer())
        {
            sb.Append("" + newLine + "");
            // Paragraph formatting, character formatting and then the number text are written in
            // this order.
            sb.Append(ExportParagraph(listLevel.ParagraphFormat, null));
            sb.Append(CharacterFormatToRtf(listLevel.CharacterFormat));
            sb.Append(FormatLevelNumber(listLevel, listFormat));
            sb.Append(newLine + "");
            sb.Append(Environment.NewLine);

            return sb.ToString();
        }
    }

    /// <summary>
    /// write number format
    /// </summary>
    /// <param name="listLevel">list level</param>
    /// <param name="listFormat">list format</param>
    /// <returns>number format</returns>
    private string FormatLevelNumber(ListLevel listLevel, ListFormat listFormat)
    {
        // Empty output is returned only when both arguments are null.
        if (listLevel == null && listFormat == null)
        {
            return string.Empty;
        }

        // A bullet level writes the byte value of its first bullet character and never touches the
        // list counters.
        if (listLevel.PatternType == ListPatternType.Bullet && !string.IsNullOrEmpty(listLevel.BulletCharacter))
        {
            byte bullet = (byte)listLevel.BulletCharacter[0];
            return newLine + "" + bullet.ToString("");
        }

        // Only letter and Arabic patterns produce number text, so only those advance the counters
        // in NestedCounts().
        switch (listLevel.PatternType)
        {
            case ListPatternType.LowLetter:
            case ListPatternType.UpLetter:
                return FormatLetterNumber(listFormat);
            case ListPatternType.Arabic:
                // When the prefix is skipped, nothing is written and the Arabic counter is not
                // advanced.
                if (ShouldSkipText(listLevel.NumberPrefix))
                {
                    return string.Empty;
                }
                return listLevel.NumberPrefix + NextListNumber(listFormat) + listLevel.NumberSufix;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// gets custome style count for numberd list
    /// </summary>
    /// <param name="listFormat">liste format</param>
    /// <returns>current number</returns>
    private int NextListNumber(ListFormat listFormat)
    {
        Dictionary<int, int> listsOrder = null;

        // NestedCounts() maps a custom style name to a map from level number to the next number to
        // hand out.
        if (NestedCounts().ContainsKey(listFormat.CustomStyleName))
        {
            listsOrder = NestedCounts()[listFormat.CustomStyleName];

            if (listsOrder.ContainsKey(listFormat.ListLevelNumber))
            {
                int currentOrder = listsOrder[listFormat.ListLevelNumber];

                // The stored value is returned and the next value is stored, so successive calls
                // give 5, 6, 7 and so on.
                listsOrder[listFormat.ListLevelNumber] = currentOrder + 1;

                return currentOrder;
            }

            // The first use of a level in a known style returns StartAt and stores StartAt + 1,
            // e.g. StartAt 1 gives 1 now and 2 on the next call.
            ListLevel currentLevel = listFormat.CurrentListStyle.Levels[listFormat.ListLevelNumber];

            listsOrder.Add(listFormat.ListLevelNumber, currentLevel.StartAt + 1);

            return currentLevel.StartAt;
        }

        // The first use of a style creates its level map and seeds the current level in the same
        // way.
        listsOrder = new Dictionary<int, int>();

        NestedCounts().Add(listFormat.CustomStyleName, listsOrder);

        ListLevel listLevel = listFormat.CurrentListStyle.Levels[listFormat.ListLevelNumber];

        listsOrder.Add(listFormat.ListLevelNumber, listLevel.StartAt + 1);

        return listLevel.StartAt;
    }

    /// <summary>
    /// gets the letter number of a list item
    /// </summary>
    /// <param name="listFormat">list format</param>
    /// <returns>letter number</returns>
    private string FormatLetterNumber(ListFormat listFormat)
    {
        // 96 and 64 sit one below 'a' and 'A', so adding a number from 1 to 26 gives the matching
        // letter.
        int number = listFormat.CurrentListLevel.PatternType == ListPatternType.LowLetter ? 96 : 64;

        using (TextBuffer sb = new TextBuffer())
        {
            sb.Append(listFormat.CurrentListLevel.NumberPrefix);

            int i = NextListNumber(listFormat);
            int j = 1;

            // Each full pass of 26 adds one more copy of the letter, e.g. 28 becomes 2 with two
            // copies, giving "bb", while 26 stays a single "z".
            while (i > 26)
            {
                i -= 26;
                j++;
            }

            char letter = (char)(i + number);
            string letterToAppend = letter.ToString();

            for (int counter = 0; counter < j; counter++)
            {
                sb.Append(letterToAppend);
            }

            sb.Append(listFormat.CurrentListLevel.NumberSufix);

            return sb.ToString();
        }
    }

    /// <summary>
    /// replaces bullet markers in a text
    /// </summary>
    /// <param name="listStyle">list style</param>
    /// <returns>true or false</returns>
    private bool TryReplaceRawNewline(ref string listStyle)
    {
        // Comparing the text before and after the replacement shows whether any Bullet marker was
        // present; the ref argument receives the replaced text in both cases.
        string actualList = listStyle;
        listStyle = listStyle.Replace(Bullet, newLine + "");
        if (actualList == listStyle)
        {
            return false;
        }
        return true;
    }
    #endregion
}
