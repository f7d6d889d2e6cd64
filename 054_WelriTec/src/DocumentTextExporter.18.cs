/*
 * Builds the text output for list formatting: bullet and number patterns, level styles, numbering
 * positions and list override tables. Each piece is made from BookmarkStart.b strings and the
 * separator member and appended to a TextBuffer or OutputBuffer. FormatNumberPattern supplies the
 * pattern that WriteBulletFormat and BuildListNumbering measure with GetVisibleTextLength.
 * WriteListStyle and WriteListLevelFormat pick the effective ListLevel, preferring an override
 * level from document.ListOverrides when LFOStyleName names one, before writing that level's
 * paragraph and character formatting. WriteOverrides walks NameById() and writes one entry per id,
 * holding that override's level formats.
 */
using System;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentTextExporter
{
    /// <summary>
    /// Writes the bullet or number pattern for one level. For a bullet with a character, a
    /// placeholder changed by ReplacePlaceholder is written as it is. Otherwise the first character
    /// is written literally only when it is an ASCII letter and the font name fails both tests; in
    /// all other cases a numeric code is written. Non-bullet levels get the visible length of the
    /// numbering pattern followed by the pattern itself.
    /// </summary>
    private TextBuffer WriteBulletFormat(ListLevel level)
    {
        int key = 7;
        TextBuffer buffer = new TextBuffer();
        buffer.aesl(BookmarkStart.b("aIqo8N7sP", key) + separator + BookmarkStart.b("aIqo8N7sP", key));
        if (level.PatternType == ListPatternType.Bullet && !string.IsNullOrEmpty(level.BulletCharacter))
        {
            buffer.aesl(separator + BookmarkStart.b("aIqo8N7sP", key));
            string bullet = level.BulletCharacter;
            if (ReplacePlaceholder(ref bullet))
            {
                buffer.aesl(bullet);
            }
            else
            {
                // Casting a char to byte keeps only its low 8 bits, so U+F0B7 gives 0xB7 = 183,
                // and the letter test below runs on that truncated value.
                byte code = (byte)level.BulletCharacter[0];
                // Lowercased with the invariant culture so the comparisons below give the same
                // result whatever the current culture is.
                string fontName = level.CharacterFormat.FontName.ToLower(CultureInfo.InvariantCulture);
                // True for ASCII A–Z (65–90) and a–z (97–122) only.
                bool isLetter = (code > 64 && code < 91) || (code > 96 && code < 123);
                if (!fontName.Equals(BookmarkStart.b("aIqo8N7sP", key))
                    && !fontName.StartsWith(BookmarkStart.b("aIqo8N7sP", key))
                    && isLetter)
                {
                    buffer.aesl(level.BulletCharacter[0].ToString());
                }
                else
                {
                    // For code 183 this gives 4096 - 183 = 3913; because code is at most 255, the
                    // value always lies between 3841 and 4096.
                    int symbolCode = 4096 - code;
                    buffer.aesl(separator + BookmarkStart.b("aIqo8N7sP", key) + symbolCode.ToString() + BookmarkStart.b("aIqo8N7sP", key));
                }
            }
        }
        else
        {
            string pattern = FormatNumberPattern(level);
            // The length is taken after GetVisibleTextLength strips the separator-prefixed token,
            // so only the remaining characters are counted.
            int length = GetVisibleTextLength(pattern);
            buffer.aesl(separator + BookmarkStart.b("aIqo8N7sP", key) + length.ToString(BookmarkStart.b("aIqo8N7sP", key)) + pattern);
        }
        // Appended on every path, after whichever branch ran.
        buffer.aesl(BookmarkStart.b("aIqo8N7sP", key));
        return buffer;
    }

    /// <summary>
    /// Makes the same three-way bullet choice as WriteBulletFormat, but on the given text rather
    /// than level.BulletCharacter, and writes the level's paragraph and character formatting first.
    /// For non-bullet levels, or when text is empty, the text is appended unchanged.
    /// </summary>
    private TextBuffer WriteLevelStyle(ListLevel level, string text)
    {
        int key = 0;
        TextBuffer buffer = new TextBuffer();
        buffer.aesl(BookmarkStart.b("lQ7InZP37MqQb9E", key) + separator + BookmarkStart.b("lQ7InZP37MqQb9E", key));
        buffer.aesl(BuildParagraphCss(level.ParagraphFormat, null));
        buffer.aesl(WriteCharacterFormat(level.CharacterFormat));
        buffer.aesl(BookmarkStart.b("lQ7InZP37MqQb9E", key));
        // Empty or null text goes to the else branch, so text[0] below is read only when text has
        // at least one character.
        if (level.PatternType == ListPatternType.Bullet && !string.IsNullOrEmpty(text))
        {
            string bullet = text;
            if (ReplacePlaceholder(ref bullet))
            {
                buffer.aesl(bullet);
            }
            else
            {
                byte code = (byte)text[0];
                string fontName = level.CharacterFormat.FontName.ToLower(CultureInfo.InvariantCulture);
                bool isLetter = (code > 64 && code < 91) || (code > 96 && code < 123);
                if (!fontName.Equals(BookmarkStart.b("lQ7InZP37MqQb9E", key))
                    && !fontName.StartsWith(BookmarkStart.b("lQ7InZP37MqQb9E", key))
                    && isLetter)
                {
                    buffer.aesl(text);
                }
                else
                {
                    // Same derivation as in WriteBulletFormat: code 183 gives 3913.
                    int symbolCode = 4096 - code;
                    string[] parts = new string[7]
                    {
                        BookmarkStart.b("lQ7InZP37MqQb9E", key),
                        separator,
                        BookmarkStart.b("lQ7InZP37MqQb9E", key),
                        separator,
                        BookmarkStart.b("lQ7InZP37MqQb9E", key),
                        symbolCode.ToString(),
                        BookmarkStart.b("lQ7InZP37MqQb9E", key)
                    };
                    buffer.aesl(string.Concat(parts));
                }
            }
        }
        else
        {
            buffer.aesl(text);
        }
        buffer.aesl(separator + BookmarkStart.b("lQ7InZP37MqQb9E", key));
        return buffer;
    }

    /// <summary>
    /// Writes character positions for a numbered level. Bullets or an empty pattern produce only
    /// the opening and closing pieces. Without a prefix, positions run 1, 3, 5… up to the visible
    /// length, so length 6 gives 1, 3, 5. With a prefix, the trimmed pattern is split on a
    /// delimiter, and each position is 1 plus the summed lengths of the parts before that
    /// delimiter, so parts of length 2, 3 and 1 give 3 and 6.
    /// </summary>
    private OutputBuffer BuildListNumbering(ListLevel level)
    {
        int key = 1;
        OutputBuffer buffer = new OutputBuffer();
        string pattern = FormatNumberPattern(level);
        buffer.aesp(BookmarkStart.b("QlujK9QU7mN40h", key) + separator + BookmarkStart.b("QlujK9QU7mN40h", key));
        if (level.PatternType != ListPatternType.Bullet && pattern != string.Empty)
        {
            // Trimmed before measuring and splitting, so leading or trailing whitespace from the
            // prefix or suffix is not counted.
            pattern = pattern.Trim();
            int length = GetVisibleTextLength(pattern);
            if (string.IsNullOrEmpty(level.NumberPrefix))
            {
                for (int position = 1; position <= length; position += 2)
                {
                    buffer.aesp(separator + BookmarkStart.b("QlujK9QU7mN40h", key) + position.ToString(BookmarkStart.b("QlujK9QU7mN40h", key)));
                }
            }
            else
            {
                string[] parts = pattern.Split(new string[1]
                {
                    BookmarkStart.b("QlujK9QU7mN40h", key)
                }, StringSplitOptions.None);
                int position = 1;
                // Stops before the last part, so a pattern with n delimiters yields n positions
                // and a pattern without the delimiter yields none.
                for (int i = 0; i < parts.Length - 1; i++)
                {
                    position += parts[i].Length;
                    buffer.aesp(separator + BookmarkStart.b("QlujK9QU7mN40h", key) + position.ToString(BookmarkStart.b("QlujK9QU7mN40h", key)));
                }
            }
        }
        buffer.aesp(BookmarkStart.b("QlujK9QU7mN40h", key));
        return buffer;
    }

    /// <summary>
    /// Returns the length after removing every occurrence of separator followed by the fixed token.
    /// For example, a 12-character text with one 3-character occurrence gives 9.
    /// </summary>
    private int GetVisibleTextLength(string text)
    {
        int key = 8;
        text = text.Replace(separator + BookmarkStart.b("to2c636FVa", key), string.Empty);
        return text.Length;
    }

    /// <summary>
    /// Concatenates the escaped prefix, separator, a fixed token, the level number and the suffix.
    /// A null or empty prefix or suffix adds nothing, because string.Concat treats null as empty,
    /// and EscapeText is called only on a non-empty prefix.
    /// </summary>
    private string FormatNumberPattern(ListLevel level)
    {
        int key = 16;
        string prefix = level.NumberPrefix;
        if (!string.IsNullOrEmpty(prefix))
        {
            prefix = EscapeText(level.NumberPrefix);
        }
        string[] parts = new string[5]
        {
            prefix,
            separator,
            BookmarkStart.b("bZYEP3LBa0", key),
            level.LevelNumber.ToString(),
            level.NumberSufix
        };
        return string.Concat(parts);
    }

    /// <summary>
    /// Maps each ListPatternType to a token built from separator and BookmarkStart.b results; any
    /// value not listed falls to the default case.
    /// </summary>
    private string PatternTypeToken(ListPatternType patternType)
    {
        int key = 11;
        switch (patternType)
        {
            case ListPatternType.Arabic:
                return separator + BookmarkStart.b("0HZXFyvdcM", key) + separator + BookmarkStart.b("0HZXFyvdcM", key);
            case ListPatternType.UpRoman:
                return separator + BookmarkStart.b("0HZXFyvdcM", key) + separator + BookmarkStart.b("0HZXFyvdcM", key);
            case ListPatternType.LowRoman:
                return separator + BookmarkStart.b("0HZXFyvdcM", key) + separator + BookmarkStart.b("0HZXFyvdcM", key);
            case ListPatternType.UpLetter:
                return separator + BookmarkStart.b("0HZXFyvdcM", key) + separator + BookmarkStart.b("0HZXFyvdcM", key);
            case ListPatternType.LowLetter:
                return separator + BookmarkStart.b("0HZXFyvdcM", key) + separator + BookmarkStart.b("0HZXFyvdcM", key);
            case ListPatternType.Ordinal:
                return separator + BookmarkStart.b("0HZXFyvdcM", key) + separator + BookmarkStart.b("0HZXFyvdcM", key);
            case ListPatternType.CardinalText:
                return separator + BookmarkStart.b("0HZXFyvdcM", key) + separator + BookmarkStart.b("0HZXFyvdcM", key);
            case ListPatternType.OrdinalText:
                return separator + BookmarkStart.b("0HZXFyvdcM", key) + separator + BookmarkStart.b("0HZXFyvdcM", key);
            case ListPatternType.LeadingZero:
                return separator + BookmarkStart.b("0HZXFyvdcM", key) + separator + BookmarkStart.b("0HZXFyvdcM", key);
            case ListPatternType.Bullet:
                return separator + BookmarkStart.b("0HZXFyvdcM", key) + separator + BookmarkStart.b("0HZXFyvdcM", key);
            default:
                return separator + BookmarkStart.b("0HZXFyvdcM", key) + separator + BookmarkStart.b("0HZXFyvdcM", key);
        }
    }

    /// <summary>
    /// Writes the override table: a header, then one block for each id in NameById(). Each block
    /// holds id - 1, then either an empty marker or the named override's level count and levels,
    /// then id itself and a closing piece. A final closing piece and a newline follow. For example,
    /// id 3 writes 2 near the start of its block and 3 at the end.
    /// </summary>
    private void WriteOverrides()
    {
        int key = 7;
        TextBuffer header = ImageBuffer();
        string[] parts = new string[5]
        {
            BookmarkStart.b("QWORNx6EZGD", key),
            separator,
            BookmarkStart.b("QWORNx6EZGD", key),
            separator,
            BookmarkStart.b("QWORNx6EZGD", key)
        };
        header.aesl(string.Concat(parts));
        foreach (int id in NameById().Keys)
        {
            ImageBuffer().aesl(Environment.NewLine);
            ImageBuffer().aesl(string.Concat(BookmarkStart.b("QWORNx6EZGD", key), separator, BookmarkStart.b("QWORNx6EZGD", key)));
            ImageBuffer().aesl(string.Concat(separator, BookmarkStart.b("QWORNx6EZGD", key), (id - 1).ToString()));
            string name = NameById()[id];
            // An empty name writes a single marker instead of looking up an override, so affh is
            // never called with an empty name.
            if (string.IsNullOrEmpty(name))
            {
                ImageBuffer().aesl(string.Concat(separator, BookmarkStart.b("QWORNx6EZGD", key)));
            }
            else
            {
                ListOverride listOverride = document.ListOverrides.affh(name);
                // The count is written before the per-level groups that follow it, one group for
                // each entry returned by naj().
                ImageBuffer().aesl(string.Concat(separator, BookmarkStart.b("QWORNx6EZGD", key), listOverride.naj().Count));
                foreach (OverrideLevelFormat levelFormat in listOverride.naj())
                {
                    ImageBuffer().aesl(string.Concat(BookmarkStart.b("QWORNx6EZGD", key), separator, BookmarkStart.b("QWORNx6EZGD", key)));
                    // A level can write a formatting group, a start value, both or neither; only
                    // these two flags decide.
                    if (levelFormat.OverrideFormatting)
                    {
                        ImageBuffer().aesl(string.Concat(separator, BookmarkStart.b("QWORNx6EZGD", key)));
                        ImageBuffer().aesl(BuildListLevel(levelFormat.OverrideListLevel));
                    }
                    if (levelFormat.OverrideStartAtValue)
                    {
                        ImageBuffer().aesl(string.Concat(separator, BookmarkStart.b("QWORNx6EZGD", key)));
                        ImageBuffer().aesl(levelFormat.StartAt.ToString());
                    }
                    ImageBuffer().aesl(BookmarkStart.b("QWORNx6EZGD", key));
                }
            }
            ImageBuffer().aesl(string.Concat(separator, BookmarkStart.b("QWORNx6EZGD", key), id.ToString()));
            ImageBuffer().aesl(BookmarkStart.b("QWORNx6EZGD", key));
        }
        ImageBuffer().aesl(BookmarkStart.b("QWORNx6EZGD", key));
        ImageBuffer().aesl(Environment.NewLine);
    }

    /// <summary>
    /// Returns a buffer holding only the empty string when there is no list or no text. The level
    /// is replaced by the override's level only when the override exists, has an entry for
    /// ListLevelNumber and that entry overrides formatting; otherwise CurrentListLevel is used.
    /// </summary>
    private TextBuffer WriteListStyle(ListFormat format, string text)
    {
        if (format.ListType == ListType.NoList || string.IsNullOrEmpty(text))
        {
            TextBuffer empty = new TextBuffer();
            empty.aesl(string.Empty);
            return empty;
        }
        ListLevel level = format.CurrentListLevel;
        if (!string.IsNullOrEmpty(format.LFOStyleName))
        {
            int levelNumber = format.ListLevelNumber;
            ListOverride listOverride = document.ListOverrides.affh(format.LFOStyleName);
            if (listOverride != null
                && listOverride.naj().aagg(levelNumber)
                && listOverride.naj().aage(levelNumber).OverrideFormatting)
            {
                level = listOverride.naj().aage(levelNumber).OverrideListLevel;
            }
        }
        return WriteLevelStyle(level, text);
    }

    /// <summary>
    /// Writes the level's paragraph and character formatting, then the number text from
    /// FormatLevelNumber, then a newline; NoList yields a buffer holding only the empty string.
    /// Whenever the named override is found, its OverrideListLevel at ListLevelNumber replaces
    /// CurrentListLevel.
    /// </summary>
    private TextBuffer WriteListLevelFormat(ListFormat format)
    {
        int key = 14;
        TextBuffer buffer = new TextBuffer();
        if (format.ListType == ListType.NoList)
        {
            buffer.aesl(string.Empty);
            return buffer;
        }
        ListLevel level = format.CurrentListLevel;
        if (!string.IsNullOrEmpty(format.LFOStyleName))
        {
            ListOverride listOverride = document.ListOverrides.affh(format.LFOStyleName);
            if (listOverride != null)
            {
                level = listOverride.naj().aage(format.ListLevelNumber).OverrideListLevel;
            }
        }
        buffer.aesl(string.Concat(BookmarkStart.b("7V0QKywAIMJD", key), separator, BookmarkStart.b("7V0QKywAIMJD", key)));
        buffer.aesl(BuildParagraphCss(level.ParagraphFormat, null));
        buffer.aesl(WriteCharacterFormat(level.CharacterFormat));
        buffer.aesl(BookmarkStart.b("7V0QKywAIMJD", key));
        buffer.aesl(FormatLevelNumber(level, format));
        buffer.aesl(string.Concat(separator, BookmarkStart.b("7V0QKywAIMJD", key)));
        buffer.aesl(Environment.NewLine);
        return buffer;
    }

    /// <summary>
    /// Chooses the number text by pattern type. A bullet with a character gives separator, a token
    /// and the first character's truncated byte in a token-given format. Lettered patterns defer to
    /// BuildListLabel. Arabic with no markers in the prefix gives prefix, NextListNumber and
    /// suffix. Every other case gives an empty string.
    /// </summary>
    private string FormatLevelNumber(ListLevel level, ListFormat format)
    {
        int key = 9;
        if (level == null && format == null)
        {
            return string.Empty;
        }
        if (level.PatternType == ListPatternType.Bullet && !string.IsNullOrEmpty(level.BulletCharacter))
        {
            byte code = (byte)level.BulletCharacter[0];
            return separator + BookmarkStart.b("Pc3Rxm9tsm", key) + code.ToString(BookmarkStart.b("Pc3Rxm9tsm", key));
        }
        if (level.PatternType == ListPatternType.LowLetter || level.PatternType == ListPatternType.UpLetter)
        {
            return BuildListLabel(format).ToString();
        }
        // Any pattern that is neither Arabic nor lettered, or an Arabic pattern whose prefix
        // HasMarkers reports true, yields empty text.
        if (level.PatternType != ListPatternType.Arabic || HasMarkers(level.NumberPrefix))
        {
            return string.Empty;
        }
        // NextListNumber is reached only here, after every other case has already returned.
        return string.Concat(level.NumberPrefix, NextListNumber(format), level.NumberSufix);
    }
}
