/*
 * Writes the list override table and the list-number and watermark parts of the exported text,
 * joining controlPrefix with strings from WelriTec.BookmarkStart.b. List paragraphs go through
 * BuildListPrefix or BuildListLevelOutput, which choose between the current list level and an
 * overriding one. They then reach FormatListNumber, which picks bullet, lettered or Arabic text.
 * Lettered and Arabic numbers come from NextListNumber, whose counters live in the map from
 * GetTableIndexMap and advance on every call. WriteListOverrides appends to the buffer from
 * GetBookmarkBuffer, driven by the keys of GetListNames and the document's ListOverrides, and
 * BuildWatermark dispatches on the document watermark type to the text or picture builder, both
 * closing with BuildShapeFooter.
 */
using System;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfExporter : LayoutConstants, IDisposable
{
    #region Methods

    /// <summary>
    /// Writes the list override table.
    /// </summary>
    private void WriteListOverrides()
    {
        int id = 1;

        RtfBuffer buffer = this.GetBookmarkBuffer();
        // Opening text of the whole table, written once before any entry; the matching closing
        // text is appended after the loop.
        buffer.AppendText(string.Concat(WelriTec.BookmarkStart.b("", id), this.controlPrefix, WelriTec.BookmarkStart.b("", id), this.controlPrefix, WelriTec.BookmarkStart.b("", id)));

        // One entry per key of GetListNames, in the dictionary's enumeration order; with no keys,
        // only the opening and closing text are written.
        foreach (int index in this.GetListNames().Keys)
        {
            this.GetBookmarkBuffer().AppendText(Environment.NewLine);
            this.GetBookmarkBuffer().AppendText(string.Concat(WelriTec.BookmarkStart.b("", id), this.controlPrefix, WelriTec.BookmarkStart.b("", id)));
            // The key is written less one here and unchanged when the entry closes, e.g. key 3
            // writes 2 here and 3 at the end of the entry.
            this.GetBookmarkBuffer().AppendText(string.Concat(this.controlPrefix, WelriTec.BookmarkStart.b("", id), (index - 1).ToString()));

            string listName = this.GetListNames()[index];

            // A null or empty name gets a fixed marker in place of level data, and no override is
            // looked up.
            if (string.IsNullOrEmpty(listName))
            {
                this.GetBookmarkBuffer().AppendText(string.Concat(this.controlPrefix, WelriTec.BookmarkStart.b("", id)));
            }
            else
            {
                // Precondition: every non-empty name from GetListNames names an override in
                // document.ListOverrides, since the result is dereferenced directly.
                ListOverride listOverride = this.document.ListOverrides.FindByName(listName);
                // The level count is written before the levels, so it matches the number of
                // iterations of the loop that follows.
                this.GetBookmarkBuffer().AppendText(string.Concat(this.controlPrefix, WelriTec.BookmarkStart.b("", id), listOverride.GetOverrideLevels().Count));

                foreach (OverrideLevelFormat levelFormat in listOverride.GetOverrideLevels())
                {
                    this.GetBookmarkBuffer().AppendText(string.Concat(WelriTec.BookmarkStart.b("", id), this.controlPrefix, WelriTec.BookmarkStart.b("", id)));

                    // A level writes its full definition only when it overrides formatting and its
                    // start value only when it overrides the start; a level with neither writes
                    // just its opening and closing text.
                    if (levelFormat.OverrideFormatting)
                    {
                        this.GetBookmarkBuffer().AppendText(string.Concat(this.controlPrefix, WelriTec.BookmarkStart.b("", id)));
                        this.GetBookmarkBuffer().AppendAll(this.ExportLevelDefinition(levelFormat.OverrideListLevel));
                    }

                    if (levelFormat.OverrideStartAtValue)
                    {
                        this.GetBookmarkBuffer().AppendText(string.Concat(this.controlPrefix, WelriTec.BookmarkStart.b("", id)));
                        this.GetBookmarkBuffer().AppendText(levelFormat.StartAt.ToString());
                    }

                    this.GetBookmarkBuffer().AppendText(WelriTec.BookmarkStart.b("", id));
                }
            }

            // Closes the entry with the unadjusted key.
            this.GetBookmarkBuffer().AppendText(string.Concat(this.controlPrefix, WelriTec.BookmarkStart.b("", id), index.ToString()));
            this.GetBookmarkBuffer().AppendText(WelriTec.BookmarkStart.b("", id));
        }

        // Closing text for the whole table plus a line break, written even when there are no
        // entries.
        this.GetBookmarkBuffer().AppendText(WelriTec.BookmarkStart.b("", id));
        this.GetBookmarkBuffer().AppendText(Environment.NewLine);
    }

    /// <summary>
    /// Builds the list level output for the given text, using the overridden level when one applies.
    /// </summary>
    private RtfBuffer BuildListPrefix(ListFormat format, string text)
    {
        // No list, or null or empty text, yields an empty buffer rather than null, so the result
        // can always be appended.
        if (format.ListType == ListType.NoList || string.IsNullOrEmpty(text))
        {
            RtfBuffer empty = new RtfBuffer();
            empty.AppendText(string.Empty);
            return empty;
        }

        ListLevel level = format.CurrentListLevel;

        // An override level is used only when LFOStyleName is set, the override exists, it defines
        // ListLevelNumber and that level has OverrideFormatting; otherwise CurrentListLevel is
        // kept.
        if (!string.IsNullOrEmpty(format.LFOStyleName))
        {
            int levelNumber = format.ListLevelNumber;
            ListOverride listOverride = this.document.ListOverrides.FindByName(format.LFOStyleName);

            if (listOverride != null
                && listOverride.GetOverrideLevels().ContainsLevel(levelNumber)
                && listOverride.GetOverrideLevels().GetLevel(levelNumber).OverrideFormatting)
            {
                level = listOverride.GetOverrideLevels().GetLevel(levelNumber).OverrideListLevel;
            }
        }

        return this.ExportLevelWithText(level, text);
    }

    /// <summary>
    /// Builds the output of the current list level: paragraph and character formatting followed by the number text.
    /// </summary>
    private RtfBuffer BuildListLevelOutput(ListFormat format)
    {
        int id = 12;
        RtfBuffer content = new RtfBuffer();

        // NoList returns an empty buffer before any level is read.
        if (format.ListType == ListType.NoList)
        {
            content.AppendText(string.Empty);
            return content;
        }

        ListLevel level = format.CurrentListLevel;

        // Unlike BuildListPrefix, only the override's existence is tested before its level for
        // ListLevelNumber replaces CurrentListLevel.
        if (!string.IsNullOrEmpty(format.LFOStyleName))
        {
            ListOverride listOverride = this.document.ListOverrides.FindByName(format.LFOStyleName);
            if (listOverride != null)
            {
                level = listOverride.GetOverrideLevels().GetLevel(format.ListLevelNumber).OverrideListLevel;
            }
        }

        // Output order: opening text, paragraph formatting from BuildParagraphCss, character
        // formatting, a separator, the number text, closing text and a line break.
        content.AppendText(string.Concat(WelriTec.BookmarkStart.b("", id), this.controlPrefix, WelriTec.BookmarkStart.b("", id)));
        content.Append(this.BuildParagraphCss(level.ParagraphFormat, null));
        content.Append(this.CharacterFormatToRtf(level.CharacterFormat));
        content.AppendText(WelriTec.BookmarkStart.b("", id));
        // FormatListNumber can advance the shared counter through NextListNumber, so each call to
        // this method for a numbered list consumes a number.
        content.AppendText(this.FormatListNumber(level, format));
        content.AppendText(string.Concat(this.controlPrefix, WelriTec.BookmarkStart.b("", id)));
        content.AppendText(Environment.NewLine);

        return content;
    }

    /// <summary>
    /// Gets the number text of a list level depending on its pattern.
    /// </summary>
    private string FormatListNumber(ListLevel level, ListFormat format)
    {
        int id = 16;

        // Empty text is returned here only when both arguments are null.
        if (level == null && format == null)
        {
            return string.Empty;
        }

        // Bullets take precedence: the first character of BulletCharacter is cast to a byte and
        // formatted with a format string from b, after controlPrefix and another b string.
        if (level.PatternType == ListPatternType.Bullet && !string.IsNullOrEmpty(level.BulletCharacter))
        {
            byte bullet = (byte)level.BulletCharacter[0];
            return this.controlPrefix + WelriTec.BookmarkStart.b("", id) + bullet.ToString(WelriTec.BookmarkStart.b("", id));
        }

        // Both letter patterns go to BuildLetteredNumber, which also advances the counter.
        if (level.PatternType == ListPatternType.LowLetter || level.PatternType == ListPatternType.UpLetter)
        {
            return this.BuildLetteredNumber(format).ToString();
        }

        // Patterns other than bullet, letters and Arabic yield empty text, as does an Arabic level
        // whose NumberPrefix makes HasNumberText true, which includes a null or empty prefix.
        if (level.PatternType != ListPatternType.Arabic || this.HasNumberText(level.NumberPrefix))
        {
            return string.Empty;
        }

        // Only here is an Arabic number produced, as prefix, next counter value and suffix, e.g.
        // prefix "(", value 4 and suffix ")" give "(4)".
        return string.Concat(level.NumberPrefix, this.NextListNumber(format), level.NumberSufix);
    }

    /// <summary>
    /// Returns the next number of the list level and advances its counter.
    /// </summary>
    private int NextListNumber(ListFormat format)
    {
        // Counters are kept per CustomStyleName and then per ListLevelNumber, each holding the
        // next number to hand out.
        if (this.GetTableIndexMap().ContainsKey(format.CustomStyleName))
        {
            Dictionary<int, int> counters = this.GetTableIndexMap()[format.CustomStyleName];

            if (counters.ContainsKey(format.ListLevelNumber))
            {
                // The stored value is returned and the following one saved, e.g. 5 is returned and
                // 6 left for the next call.
                int number = counters[format.ListLevelNumber];
                counters[format.ListLevelNumber] = number + 1;
                return number;
            }

            // First use of this level under a known style: StartAt from CurrentListStyle.Levels is
            // returned and StartAt + 1 stored, e.g. StartAt 1 returns 1 and stores 2.
            ListLevel level = format.CurrentListStyle.Levels[format.ListLevelNumber];
            counters.Add(format.ListLevelNumber, level.StartAt + 1);
            return level.StartAt;
        }

        // First use of this style: a new counter map is registered and the level seeded the same
        // way, so later calls take the branches above.
        Dictionary<int, int> newCounters = new Dictionary<int, int>();
        this.GetTableIndexMap().Add(format.CustomStyleName, newCounters);

        ListLevel firstLevel = format.CurrentListStyle.Levels[format.ListLevelNumber];
        newCounters.Add(format.ListLevelNumber, firstLevel.StartAt + 1);
        return firstLevel.StartAt;
    }

    /// <summary>
    /// Gets the lettered number text of the list level, repeating the letter for numbers above 26.
    /// </summary>
    private BufferedTextWriter BuildLetteredNumber(ListFormat format)
    {
        // 96 and 64 sit one below 'a' and 'A' in ASCII, so 1 maps to 'a' or 'A' and 26 to 'z' or
        // 'Z'. Case, prefix and suffix come from format.CurrentListLevel, not from a level the
        // caller picked.
        int asciiOffset = format.CurrentListLevel.PatternType == ListPatternType.LowLetter ? 96 : 64;

        BufferedTextWriter strBuilder = new BufferedTextWriter();
        strBuilder.Append(format.CurrentListLevel.NumberPrefix);

        int number = this.NextListNumber(format);
        int repeatTimes = 1;

        // Each further 26 adds one repetition of the letter: 28 becomes 2 with repeatTimes 2,
        // giving "bb" on a lower-letter level, and 53 becomes 1 with repeatTimes 3, giving "aaa".
        while (number > 26)
        {
            number -= 26;
            repeatTimes++;
        }

        char letter = (char)(number + asciiOffset);
        string strContent = letter.ToString();

        for (int i = 0; i < repeatTimes; i++)
        {
            strBuilder.Append(strContent);
        }

        strBuilder.Append(format.CurrentListLevel.NumberSufix);
        return strBuilder;
    }

    /// <summary>
    /// Replaces the bullet placeholder in the text; returns true if the text changed.
    /// </summary>
    private bool ReplacePlaceholder(ref string text)
    {
        int id = 14;
        string original = text;

        // Every occurrence of Bullet is replaced; comparing with the saved original by value makes
        // true mean that the text changed.
        text = text.Replace(this.Bullet, this.controlPrefix + WelriTec.BookmarkStart.b("", id));

        if (original == text)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns true if the text is empty or contains a level number text.
    /// </summary>
    private bool HasNumberText(string text)
    {
        int id = 6;

        // Null or empty text counts as containing number text, so FormatListNumber returns empty
        // text for such a prefix.
        if (string.IsNullOrEmpty(text))
        {
            return true;
        }

        // True as soon as any of the nine strings from b occurs in the text.
        return text.Contains(WelriTec.BookmarkStart.b("", id)) || text.Contains(WelriTec.BookmarkStart.b("", id))
            || text.Contains(WelriTec.BookmarkStart.b("", id)) || text.Contains(WelriTec.BookmarkStart.b("", id))
            || text.Contains(WelriTec.BookmarkStart.b("", id)) || text.Contains(WelriTec.BookmarkStart.b("", id))
            || text.Contains(WelriTec.BookmarkStart.b("", id)) || text.Contains(WelriTec.BookmarkStart.b("", id))
            || text.Contains(WelriTec.BookmarkStart.b("", id));
    }

    #region Generates Watermark code

    /// <summary>
    /// Gets watermark rtf code
    /// </summary>
    private BufferedTextWriter BuildWatermark()
    {
        int id = 7;

        BufferedTextWriter result = new BufferedTextWriter();
        WatermarkBase watermark = this.document.Watermark;

        // NoWatermark yields an empty writer, so nothing is added to the output.
        if (watermark.Type == WatermarkType.NoWatermark)
        {
            return result.Append(string.Empty);
        }

        string waterMarkCode;
        // Any type other than TextWatermark takes the picture path, which expects the object to be
        // a PictureWatermark.
        if (watermark.Type == WatermarkType.TextWatermark)
        {
            waterMarkCode = this.BuildTextWatermark(watermark as TextWatermark);
        }
        else
        {
            waterMarkCode = this.BuildPictureWatermark(watermark as PictureWatermark);
        }

        // The same watermark code, built once above, is written three times, each between the same
        // opening and closing text and followed by a line break.
        result.Append(WelriTec.BookmarkStart.b("", id) + this.controlPrefix + WelriTec.BookmarkStart.b("", id));
        result.Append(waterMarkCode);
        result.Append(WelriTec.BookmarkStart.b("", id));
        result.Append(Environment.NewLine);

        result.Append(WelriTec.BookmarkStart.b("", id) + this.controlPrefix + WelriTec.BookmarkStart.b("", id));
        result.Append(waterMarkCode);
        result.Append(WelriTec.BookmarkStart.b("", id));
        result.Append(Environment.NewLine);

        result.Append(WelriTec.BookmarkStart.b("", id) + this.controlPrefix + WelriTec.BookmarkStart.b("", id));
        result.Append(waterMarkCode);
        result.Append(WelriTec.BookmarkStart.b("", id));
        result.Append(Environment.NewLine);

        return result;
    }

    /// <summary>
    /// Writes picture watermark code 
    /// </summary>
    private string BuildPictureWatermark(PictureWatermark waterMark)
    {
        int id = 7;
        BufferedTextWriter content = new BufferedTextWriter();

        content.Append(WelriTec.BookmarkStart.b("", id) + this.controlPrefix + WelriTec.BookmarkStart.b("", id));
        content.Append(string.Concat(WelriTec.BookmarkStart.b("", id), this.controlPrefix, WelriTec.BookmarkStart.b("", id), this.controlPrefix, WelriTec.BookmarkStart.b("", id)));
        content.Append(this.controlPrefix + WelriTec.BookmarkStart.b("", id));
        content.Append(this.controlPrefix + WelriTec.BookmarkStart.b("", id));
        content.Append(this.controlPrefix + WelriTec.BookmarkStart.b("", id));
        content.Append(this.controlPrefix + WelriTec.BookmarkStart.b("", id));
        // Picture width and height are written scaled by 20, e.g. a width of 100 writes 2000.
        content.Append(waterMark.WordPicture.Width * 20f);
        content.Append(this.controlPrefix + WelriTec.BookmarkStart.b("", id));
        content.Append(waterMark.WordPicture.Height * 20f);
        content.Append(Environment.NewLine);

        // After the header line come a fixed element pair, the picture content from
        // BuildPictureContent inside WriteElement, the shared footer and a closing string.
        content.Append(this.WrapElement(WelriTec.BookmarkStart.b("", id), WelriTec.BookmarkStart.b("", id)));
        content.Append(this.WriteElement(WelriTec.BookmarkStart.b("", id), this.BuildPictureContent(waterMark.WordPicture)));
        content.Append(this.BuildShapeFooter());
        content.Append(WelriTec.BookmarkStart.b("", id));

        return content.ToString();
    }

    /// <summary>
    /// Writes text watermark code
    /// </summary>
    private string BuildTextWatermark(TextWatermark waterMark)
    {
        int id = 13;
        BufferedTextWriter content = new BufferedTextWriter();

        content.Append(WelriTec.BookmarkStart.b("", id) + this.controlPrefix + WelriTec.BookmarkStart.b("", id));
        content.Append(string.Concat(WelriTec.BookmarkStart.b("", id), this.controlPrefix, WelriTec.BookmarkStart.b("", id), this.controlPrefix, WelriTec.BookmarkStart.b("", id)));
        content.Append(this.controlPrefix + WelriTec.BookmarkStart.b("", id));
        content.Append(this.controlPrefix + WelriTec.BookmarkStart.b("", id));
        content.Append(this.controlPrefix + WelriTec.BookmarkStart.b("", id));
        // Width and height are appended as given, without the scaling by 20 used for picture
        // watermarks.
        content.Append(waterMark.ShapeWidthInPixels);
        content.Append(this.controlPrefix + WelriTec.BookmarkStart.b("", id));
        content.Append(waterMark.ShapeHeightInPixels);
        content.Append(this.controlPrefix + WelriTec.BookmarkStart.b("", id));
        content.Append(Environment.NewLine);

        content.Append(this.WrapElement(WelriTec.BookmarkStart.b("", id), WelriTec.BookmarkStart.b("", id)));

        // The diagonal layout adds one extra fixed element; other layouts omit it.
        if (waterMark.Layout == WatermarkLayout.Diagonal)
        {
            content.Append(this.WrapElement(WelriTec.BookmarkStart.b("", id), WelriTec.BookmarkStart.b("", id)));
        }

        content.Append(this.WrapElement(WelriTec.BookmarkStart.b("", id), waterMark.Text));
        // Font size is scaled by 65536 and rounded to an integer, e.g. 36 gives 2359296 and 0.5
        // gives 32768.
        int fontSize = (int)Math.Round((double)(waterMark.FontSize * 65536f));
        content.Append(this.WrapElement(WelriTec.BookmarkStart.b("", id), fontSize.ToString()));
        content.Append(this.WrapElement(WelriTec.BookmarkStart.b("", id), waterMark.FontName));
        content.Append(this.WrapElement(WelriTec.BookmarkStart.b("", id), this.ColorToString(waterMark.Color)));

        // The semitransparent element is written only when Semitransparent is set.
        if (waterMark.Semitransparent)
        {
            content.Append(this.WrapElement(WelriTec.BookmarkStart.b("", id), WelriTec.BookmarkStart.b("", id)));
        }

        // Both watermark builders end with this same footer followed by a closing string.
        content.Append(this.BuildShapeFooter());
        content.Append(WelriTec.BookmarkStart.b("", id));

        return content.ToString();
    }

    /// <summary>
    /// Gets the closing properties of a watermark shape
    /// </summary>
    private BufferedTextWriter BuildShapeFooter()
    {
        int id = 2;
        BufferedTextWriter content = new BufferedTextWriter();

        // Five fixed WrapElement pairs in a set order; nothing from the watermark changes them.
        content.Append(this.WrapElement(WelriTec.BookmarkStart.b("", id), WelriTec.BookmarkStart.b("", id)));
        content.Append(this.WrapElement(WelriTec.BookmarkStart.b("", id), WelriTec.BookmarkStart.b("", id)));
        content.Append(this.WrapElement(WelriTec.BookmarkStart.b("", id), WelriTec.BookmarkStart.b("", id)));
        content.Append(this.WrapElement(WelriTec.BookmarkStart.b("", id), WelriTec.BookmarkStart.b("", id)));
        content.Append(this.WrapElement(WelriTec.BookmarkStart.b("", id), WelriTec.BookmarkStart.b("", id)));

        return content;
    }

    #endregion
    #endregion
}
