/*
 * Builds the list-related text of the export: bullet and number-label markup for a ListLevel, the
 * list override table, and the label text placed before each list paragraph. Labels from
 * BuildNumberLabel embed a controlPrefix plus "42" marker before the level number, and
 * MeasureTextLength strips that marker before counting. Running numbers for Arabic and letter
 * lists come from NextLevelNumber. It keeps counters per custom style name and level in
 * GetNestedCounts across calls, so the numbers depend on the order in which paragraphs are
 * formatted. Override levels are looked up by name through document.ListOverrides, both when
 * writing the table and when formatting a paragraph.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentDescriber : ExporterBase, IDisposable
{
    #region ListTable space

    private string FormatBulletCharacter(ListLevel A_0)
    {
        using (TextBuffer buffer = new TextBuffer())
        {
            buffer.AppendText(string.Concat("", controlPrefix, ""));
            if (A_0.PatternType == ListPatternType.Bullet && !string.IsNullOrEmpty(A_0.BulletCharacter))
            {
                buffer.AppendText(string.Concat(controlPrefix, ""));
                string bullet = A_0.BulletCharacter;
                // ReplacePlaceholder may rewrite the bullet through the ref argument; when it
                // returns true, that rewritten text is emitted instead of the raw character.
                if (ReplacePlaceholder(ref bullet))
                {
                    buffer.AppendText(bullet);
                }
                else
                {
                    // Only the first character is used, and the cast to byte keeps just its low
                    // eight bits.
                    byte code = (byte)A_0.BulletCharacter[0];
                    // Codes 65–90 and 97–122 are the ASCII letters A–Z and a–z.
                    bool isLetter = (code > 64 && code < 91) || (code > 96 && code < 123);
                    if (A_0.CharacterFormat.FontName != "" && isLetter)
                    {
                        buffer.AppendText(A_0.BulletCharacter[0].ToString());
                    }
                    else
                    {
                        // A non-letter bullet, or one with no font name, is written as a number
                        // instead: a code of 100 gives 4096 − 100 = 3996.
                        int value = 4096 - code;
                        buffer.AppendText(string.Concat(controlPrefix, "", value.ToString(), ""));
                    }
                }
            }
            else
            {
                // Non-bullet levels, and bullets with no character, are written as the full number
                // label preceded by its measured length, which leaves out the level marker.
                string label = BuildNumberLabel(A_0);
                int length = MeasureTextLength(label);
                buffer.AppendText(string.Concat(controlPrefix, "", length.ToString(""), label));
            }
            buffer.AppendText("");
            return buffer.ToString();
        }
    }

    private string FormatNumberedLevel(ListLevel A_0)
    {
        using (TextBuffer buffer = new TextBuffer())
        {
            string numberText = BuildNumberLabel(A_0);
            buffer.AppendText(string.Concat("", controlPrefix, ""));
            if (A_0.PatternType != ListPatternType.Bullet && numberText != string.Empty)
            {
                // The label is trimmed before measuring, so surrounding spaces do not add
                // positions.
                numberText = numberText.Trim();
                int textLength = MeasureTextLength(numberText);
                if (!string.IsNullOrEmpty(A_0.NumberPrefix))
                {
                    // With a prefix, the label is split into segments, and one position is emitted
                    // at each boundary between segments.
                    string[] numberPattern = numberText.Split(new string[] { "" }, StringSplitOptions.None);
                    // Positions are cumulative from 1: segments of lengths 2, 3 and 1 emit 3 and
                    // 6, and the last segment emits nothing.
                    int length = 1;
                    for (int i = 0; i < numberPattern.Length - 1; i++)
                    {
                        length += numberPattern[i].Length;
                        buffer.AppendText(string.Concat(controlPrefix, "", length.ToString("")));
                    }
                }
                else
                {
                    // Without a prefix, every second position is emitted from 1: a measured length
                    // of 5 emits 1, 3 and 5.
                    for (int position = 1; position <= textLength; position += 2)
                    {
                        buffer.AppendText(string.Concat(controlPrefix, "", position.ToString("")));
                    }
                }
            }
            buffer.AppendText("");
            return buffer.ToString();
        }
    }

    int MeasureTextLength(string A_0)
    {
        // Every controlPrefix plus "42" marker is removed before counting, so a label built as "("
        // + marker + "1" + ")" measures 3.
        A_0 = A_0.Replace(controlPrefix + "42", string.Empty);
        return A_0.Length;
    }

    string BuildNumberLabel(ListLevel A_0)
    {
        string bodyString = A_0.NumberPrefix;
        if (!string.IsNullOrEmpty(bodyString))
        {
            // The prefix is escaped only when present; a null or empty prefix is concatenated as
            // is.
            bodyString = EscapeSpecialChars(A_0.NumberPrefix);
        }

        // The result is prefix, then marker, then level number, then suffix. The marker is what
        // MeasureTextLength later removes.
        string listBody = bodyString + controlPrefix + "42" + A_0.LevelNumber.ToString() + A_0.NumberSufix;
        return listBody;
    }

    string GetPatternCode(ListPatternType A_0)
    {
        ListPatternType val = A_0; 
        switch (val)
        {
            case ListPatternType.Arabic:
                return controlPrefix + "42" + controlPrefix + "42";
            case ListPatternType.Bullet:
                {
                    return controlPrefix + "42" + controlPrefix + "42";
                }
            case ListPatternType.LeadingZero:
                return controlPrefix + "42" + controlPrefix + "42";
            case ListPatternType.CardinalText:
                return controlPrefix + "42" + controlPrefix + "42";
            case ListPatternType.Ordinal:
                return controlPrefix + "42" + controlPrefix + "42";
            case ListPatternType.OrdinalText:
                return controlPrefix + "42" + controlPrefix + "42";
            case ListPatternType.UpRoman:
                return controlPrefix + "42" + controlPrefix + "42";
            case ListPatternType.LowLetter:
                return controlPrefix + "42" + controlPrefix + "42";
            case ListPatternType.LowRoman:
                return controlPrefix + "42" + controlPrefix + "42";
            case ListPatternType.UpLetter:
                return controlPrefix + "42" + controlPrefix + "42";
            default:
                return controlPrefix + "42" + controlPrefix + "42";
        }
    }

    /// <summary>保存列表
    /// </summary>
    void WriteListOverrides()
    {
        // The table opens with a header, then gets one entry per id from GetNamesById, each on its
        // own line.
        TextBuffer buffer = GetParagraphBuffer();
        buffer.AppendText(string.Concat("", controlPrefix, "", controlPrefix, ""));

        foreach (int id in GetNamesById().Keys)
        {
            GetParagraphBuffer().AppendText(Environment.NewLine);
            GetParagraphBuffer().AppendText(string.Concat("", controlPrefix, ""));
            // The entry writes id − 1 here and the unchanged id at its end, so id 3 writes 2 first
            // and 3 last.
            int index = id - 1;
            GetParagraphBuffer().AppendText(string.Concat(controlPrefix, "", index.ToString()));
            string styleName = GetNamesById()[id];
            if (!string.IsNullOrEmpty(styleName))
            {
                DocumentStyle style = document.ListOverrides.jpm(styleName);
                // For a named override, the count of its override levels comes first, then each
                // level is exported in full through ExportListLevel.
                GetParagraphBuffer().AppendText(string.Concat(controlPrefix, "", style.ika().Count.ToString()));
                foreach (OverrideLevelFormat levelFormat in style.ika())
                {
                    GetParagraphBuffer().AppendText(string.Concat("", controlPrefix, "", controlPrefix, ""));
                    GetParagraphBuffer().AppendText(Environment.NewLine);
                    GetParagraphBuffer().AppendText(ExportListLevel(levelFormat.OverrideListLevel));
                    GetParagraphBuffer().AppendText("");
                }
            }
            else
            {
                GetParagraphBuffer().AppendText(string.Concat(controlPrefix, ""));
            }
            GetParagraphBuffer().AppendText(string.Concat(controlPrefix, "", id.ToString()));
            GetParagraphBuffer().AppendText("");
        }
        GetParagraphBuffer().AppendText("");
        GetParagraphBuffer().AppendText(Environment.NewLine);
    }

    string FormatListStyle(ListFormat A_0)
    {
        // Paragraphs outside a list produce no prefix text at all.
        if (A_0.ListType == ListType.NoList)
        {
            return string.Empty;
        }

        ListLevel level = A_0.CurrentListLevel;
        // When an override style name is set and found, the level at ListLevelNumber within that
        // override replaces the list's current level. Formatting and label then follow the
        // override.
        if (!string.IsNullOrEmpty(A_0.LFOStyleName))
        {
            DocumentStyle style = document.ListOverrides.jpm(A_0.LFOStyleName);
            if (style != null)
            {
                level = style.ika().gca(A_0.ListLevelNumber).OverrideListLevel;
            }
        }

        using (TextBuffer builder = new TextBuffer())
        {
            builder.AppendText(string.Concat("", controlPrefix, ""));
            // The level's paragraph format and character format are written before the label text.
            builder.AppendText(WriteParagraph(level.ParagraphFormat, null));
            builder.AppendText(BuildCharacterStyle(level.CharacterFormat));
            builder.AppendText(BuildListLabel(level, A_0));
            builder.AppendText(string.Concat(controlPrefix, ""));
            builder.AppendText(Environment.NewLine);
            return builder.ToString();
        }
    }

    string BuildListLabel(ListLevel A_0, ListFormat A_1)
    {
        if (A_0 == null && A_1 == null)
        {
            return string.Empty;
        }

        // Bullets render as controlPrefix followed by the byte code of their first character.
        if (A_0.PatternType == ListPatternType.Bullet && !string.IsNullOrEmpty(A_0.BulletCharacter))
        {
            byte bulletCode = (byte)A_0.BulletCharacter[0];
            return controlPrefix + "" + bulletCode.ToString("");
        }
        else if (A_0.PatternType == ListPatternType.LowLetter)
        {
            // Lower-case and upper-case letter patterns both go through BuildLetterSequence, which
            // picks its base from A_1's current level rather than from A_0.
            return BuildLetterSequence(A_1);
        }
        else if (A_0.PatternType == ListPatternType.UpLetter)
        {
            return BuildLetterSequence(A_1);
        }
        else if (A_0.PatternType == ListPatternType.Arabic && !ContainsWatermarkTag(A_0.NumberPrefix))
        {
            // The Arabic number consumes one step of the running counter, so each call advances
            // the numbering.
            return A_0.NumberPrefix + NextLevelNumber(A_1) + A_0.NumberSufix;
        }
        else
        {
            return string.Empty;
        }
    }

    int NextLevelNumber(ListFormat A_0)
    {
        // The first call for a custom style name creates its per-level counter map. It returns
        // StartAt and stores StartAt + 1, so with StartAt 1 successive calls yield 1, 2, 3.
        if (!GetNestedCounts().ContainsKey(A_0.CustomStyleName))
        {
            Dictionary<int, int> keyValuePair = new Dictionary<int, int>();
            GetNestedCounts().Add(A_0.CustomStyleName, keyValuePair);

            var a = A_0.CurrentListStyle.Levels[A_0.ListLevelNumber];
            keyValuePair.Add(A_0.ListLevelNumber, a.StartAt + 1);
            return a.StartAt;
        }
        else
        {
            var tempPair = GetNestedCounts()[A_0.CustomStyleName];

            if (tempPair.ContainsKey(A_0.ListLevelNumber))
            {
                // An existing counter is returned and then incremented, so the stored value is
                // always the next number to hand out.
                var curStart = tempPair[A_0.ListLevelNumber];
                tempPair[A_0.ListLevelNumber] = curStart + 1;
                return curStart;
            }
            else
            {
                var a = A_0.CurrentListStyle.Levels[A_0.ListLevelNumber];
                tempPair.Add(A_0.ListLevelNumber, a.StartAt + 1);
                return a.StartAt + 1;
            }
        }
    }

    string BuildLetterSequence(ListFormat A_0)
    {
        // Base 64 is the code just before 'A', and 96 the code just before 'a', so adding a count
        // from 1 to 26 gives the letter.
        int int_2 = 64;
        if (A_0.CurrentListLevel.PatternType == ListPatternType.LowLetter)
        {
            int_2 = 96;
        }
        using (TextBuffer
        builder = new TextBuffer())
        {
            builder.AppendText(A_0.CurrentListLevel.NumberPrefix);

            int letter = NextLevelNumber(A_0);
            char char_0;
            int fullLetter = 1;
            // Counts past 26 wrap, and each full wrap adds one more repeat of the letter: 28
            // becomes letter 2 repeated twice, "BB" or "bb".
            while (letter > 26)
            {
                letter -= 26;
                fullLetter++;
            }

            int num3 = letter + int_2;
            char_0 = (char)num3;
            string newChar = char_0.ToString();
            // The same character is appended fullLetter times, so 26 gives a single "Z" and 27
            // gives "AA".
            for (int i = 0; i < fullLetter; i++)
                builder.AppendText(newChar);

            builder.AppendText(A_0.CurrentListLevel.NumberSufix);

            return builder.ToString();
        }
    }

    #endregion
}
