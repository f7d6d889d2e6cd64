/*
 * Breaks a string into laid-out lines that fit a width and height, for text drawn with GDI+
 * `Graphics`, `Font` and `StringFormat`. `Layout` stores its inputs in fields, walks the text line
 * by line through a `TextCursor`, and frees the format and cursor at the end, so calls on one
 * instance must not overlap. `HandleTextUnit` passes each source line to `LayoutLine`, which
 * splits it at word or character boundaries and moves around floating page items.
 * `AppendTextLineResult` then trims the resulting segments and adds them until the height limit is
 * reached. Widths come from `MeasureWidth`, which applies the text range's scaling, spacing and
 * first-line offset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

/// <summary>
/// Holds per-call layout state in fields, so `MeasureText` and `MeasureWidth` depend on `graph`,
/// `stringFormat` and `font` having been set by `Initialize`.
/// </summary>
internal class TextMeasurer
{
    #region 组件

    private String text;
    private Font font;
    private StringFormat stringFormat;
    private SizeF layoutArea;
    /// <summary>
    /// Cursor over the whole input text that `HandleTextUnit` advances one source line at a time;
    /// it is created in `Initialize` and closed in `Release`.
    /// </summary>
    private TextCursor words;
    private Graphics graph;
    private LayoutContext context;
    /// <summary>
    /// Set from outside; while true it turns off the `MeasureText` fallback for zero widths and the
    /// early line end beside a floating item.
    /// </summary>
    private bool isDirty;
    /// <summary>
    /// The drawable being laid out; only when it is a `TextRange` do its character format and owner
    /// paragraph affect measured widths.
    /// </summary>
    private IDrawable paragraph;
    private Regex ideographRegex;
    private Regex fullWidthRegex;
    private Regex punctuationRegex;

    #endregion

    internal LayoutContext Context { get => context; set => context = value; }
    internal bool IsDirty { set => isDirty = value; }

    internal IDrawable Paragraph { set => paragraph = value; }

    /// <summary>
    /// The three regexes are built once per instance and reused by `IsLineBreakable` for every word
    /// tested.
    /// </summary>
    public TextMeasurer()
    {
        ideographRegex = new Regex(@"\p{IsCJKUnifiedIdeographs}");
        fullWidthRegex = new Regex(@"\p{IsHalfwidthandFullwidthForms}");
        punctuationRegex = new Regex(@"\p{InGeneralPunctuation}");
    }

    /// <summary>
    /// Takes ownership of `stringFormat`: `Release` disposes it once layout finishes, so the caller
    /// must not use that `StringFormat` again.
    /// </summary>
    public TextLayoutResult Layout(string text, Graphics graph, Font font, StringFormat stringFormat, SizeF layoutArea)
    {
        Initialize(text, graph, font, stringFormat, layoutArea);
        TextLayoutResult result = HandleTextUnit();
        Release();
        return result;
    }

    /// <summary>
    /// Measures with `MeasureCharacterRanges` in an unbounded rectangle, using the `graph` and
    /// `stringFormat` fields, so it needs `Initialize` to have run. Null or empty text gives
    /// `Size.Empty`.
    /// </summary>
    public Size MeasureText(String text, Font font)
    {
        if (string.IsNullOrEmpty(text))
            return Size.Empty;

        CharacterRange[] characterRanges = new CharacterRange[] { new CharacterRange(0, text.Length) };

        Region[] stringRegions = null;
        StringFormat stringFormat = this.stringFormat;
        // Setting the measurable range on the shared `stringFormat` field changes that object for
        // later measurements in the same layout.
        stringFormat.SetMeasurableCharacterRanges(characterRanges);
        stringRegions = graph.MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), stringFormat);

        RectangleF bounds = stringRegions[0].GetBounds(graph);
        // Adds the leading offset again on the far side so that padding is symmetric. For example,
        // X = 2 and Width = 40 give a width of 44.
        bounds.Width += 2 * bounds.X;
        bounds.Height += 2 * bounds.Y;

        if (stringRegions != null)
        {
            stringRegions[0].Dispose();
            stringRegions = null;
        }

        if (paragraph != null && paragraph is TextRange)
        {
            TextRange textRange = paragraph as TextRange;
            CharacterFormatImpl characterFormat = ((IFormatHolder)textRange.CharacterFormat).GetImpl() as CharacterFormatImpl;
            // Scaling only applies to positive values other than 1. A scale of 0.5 turns a width
            // of 60 into 30, while 0 or a negative scale leaves the width unchanged.
            if (characterFormat.GetTextScale() != 1f && characterFormat.GetTextScale() > 0f)
            {
                bounds.Width = bounds.Width * characterFormat.GetTextScale();
            }

            if (characterFormat.GetCharacterSpacing() != 0f)
            {
                SizeF sf = Context.ApplyCharacterSpacing(bounds.Size, text.Length, characterFormat.GetCharacterSpacing());
                bounds.Width = sf.Width;
            }
        }

        // Rounds each dimension up to the next whole pixel, so a width of 44.2 becomes 45.
        return Size.Ceiling(bounds.Size);
    }

    /// <summary>
    /// Rejects null text or font before anything is stored; `graph` and `stringFormat` are not
    /// checked here. A new cursor is made over the text on every call.
    /// </summary>
    private void Initialize(string text, Graphics graph, Font font, StringFormat stringFormat, SizeF layoutArea)
    {
        if (text == null)
            throw new ArgumentNullException("text");

        if (font == null)
            throw new ArgumentNullException("font");

        this.text = text;
        this.graph = graph;
        this.font = font;
        this.stringFormat = stringFormat;
        this.layoutArea = layoutArea;
        this.words = new TextCursor(text);
    }

    /// <summary>
    /// Lays out each source line of `words` in turn. `LayoutLine` starts each line at the width
    /// that `PredictTextWidth` returns.
    /// </summary>
    private TextLayoutResult HandleTextUnit()
    {
        TextLayoutResult result = new TextLayoutResult();
        TextLayoutResult line = new TextLayoutResult();

        List<TextSegment> list = new List<TextSegment>();
        string textUnit = words.ReadLine();
        float layoutWidth = PredictTextWidth(true);

        while (textUnit != null)
        {
            line = LayoutLine(textUnit, layoutWidth);

            // When the first source line covers the whole text, its `LayoutLine` result is
            // returned directly, skipping the height check, trimming and `Append`.
            if (words.GetLength() == textUnit.Length)
                return line;

            if (!line.IsEmpty())
            {
                int unitLength = 0;
                // A false result means the height limit rejected a segment; the cursor is then
                // positioned using the character count of the segments already taken from this
                // line.
                if (!AppendTextLineResult(result, line, list, out unitLength))
                {
                    words.Seek(unitLength);
                    break;
                }

                if (words.GetLength() == words.GetPosition())
                    break;
            }

            // A remainder means `LayoutLine` could not fit the whole source line, so later lines
            // are not laid out and `Append` computes the overall remainder.
            if (line.Remainder != null && line.Remainder.Length > 0)
                break;

            // The line break must be consumed before the next `ReadLine`; otherwise the next read
            // would start at the break.
            words.SkipLineBreak();
            textUnit = words.ReadLine();
            layoutWidth = PredictTextWidth(false);
        }

        Append(result, list);
        return result;
    }

    /// <summary>
    /// Moves `line`'s segments into `list` while the running height allows, and widens `result` to
    /// the widest trimmed segment. `charLength` counts the untrimmed characters of segments that
    /// were taken. Returns false when the height limit stops the search.
    /// </summary>
    private bool AppendTextLineResult(TextLayoutResult result, TextLayoutResult line, List<TextSegment> list, out int charLength)
    {
        if (result == null)
            throw new ArgumentNullException(nameof(result));

        if (line == null)
            throw new ArgumentNullException(nameof(line));

        if (list == null)
            throw new ArgumentNullException(nameof(list));

        bool isContinueSearch = true;
        // Partial lines are allowed only when a format exists and its flags are anything other
        // than exactly `LineLimit`. A null format therefore counts as `LineLimit`.
        bool allowPartialLine = stringFormat != null && stringFormat.FormatFlags != StringFormatFlags.LineLimit;
        float totalHeight = result.Size.Height;
        float maxHeight = layoutArea.Height;
        charLength = 0;

        if (line.Segments != null)
        {
            int count = line.Segments.Length;
            for (int i = 0; i < count; i++)
            {
                float newHeight = totalHeight + line.LineHeight;

                // A `maxHeight` of 0 or less means no height limit. For example, with a height of
                // 90, a line height of 15 and a limit of 100, the new height is 105; under
                // `LineLimit`, the segment is rejected before it is added.
                if (newHeight > maxHeight && maxHeight > 0f && !allowPartialLine)
                {
                    isContinueSearch = false;
                    break;
                }

                TextSegment item = line.Segments[i];
                charLength += item.Text.Length;
                item = TrimTextUnit(item, list.Count == 0);
                list.Add(item);

                SizeF areaSize = result.Size;
                areaSize.Width = Math.Max(areaSize.Width, item.Width);
                result.Size = areaSize;

                // When partial lines are allowed, the overflowing segment is still added and the
                // search ends. Clipping adds only the visible part: from the example's total of
                // 90, an overflow of 5 leaves 10 visible, so the total becomes 100. With `NoClip`,
                // the total becomes the full 105.
                if (newHeight >= maxHeight && maxHeight > 0f && allowPartialLine)
                {
                    bool clip = stringFormat == null || stringFormat.FormatFlags != StringFormatFlags.NoClip;
                    if (clip)
                    {
                        float overflow = newHeight - maxHeight;
                        float visibleHeight = line.LineHeight - overflow;
                        totalHeight += visibleHeight;
                    }
                    else
                    {
                        totalHeight = newHeight;
                    }

                    isContinueSearch = false;
                    break;
                }

                totalHeight = newHeight;
            }
        }

        // The size is written back only when the height changed, because `Size` is a struct that
        // must be copied, changed and reassigned.
        if (totalHeight != result.Size.Height)
        {
            SizeF size = result.Size;
            size.Height = totalHeight;
            result.Size = size;
        }

        return isContinueSearch;
    }

    /// <summary>
    /// Stores the collected segments and line height in `result` and clears `list` afterwards. If
    /// the cursor has not reached the end, the remainder is the text after the first segment's
    /// length, with leading trim characters removed.
    /// </summary>
    private void Append(TextLayoutResult result, List<TextSegment> list)
    {
        if (result == null)
            throw new ArgumentNullException(nameof(result));

        if (list == null)
            throw new ArgumentNullException(nameof(list));

        result.Segments = list.ToArray();
        result.LineHeight = GetLineHeight();

        if (!words.IsEnd())
        {
            int length = list[0].Text.Length;
            result.Remainder = text.Substring(length, text.Length - length).TrimStart(TextCursor.TrimChars);
        }

        list.Clear();
    }

    /// <summary>
    /// Returns a copy of the segment with its trimmed text and width.
    /// </summary>
    private TextSegment TrimTextUnit(TextSegment textUnit, bool isFirstUnit)
    {
        string trimmed = textUnit.Text;
        float textWidth = textUnit.Width;
        bool isNotFirstParagraphLine = (textUnit.LineType & TextLineType.FirstParagraphLine) == 0;

        bool leftToRight = stringFormat == null || stringFormat.FormatFlags != StringFormatFlags.DirectionRightToLeft;
        char[] charsToTrim = TextCursor.TrimChars;

        // In left-to-right text, continuation lines lose their leading trim characters; in
        // right-to-left text they lose their trailing ones.
        if (isNotFirstParagraphLine)
        {
            if (leftToRight)
                trimmed = trimmed.TrimStart(charsToTrim);
            else
                trimmed = trimmed.TrimEnd(charsToTrim);
        }

        // Unless the flags are exactly `MeasureTrailingSpaces`, the trailing edge is trimmed. A
        // whitespace-only first paragraph line is reduced to one space, so the line keeps some
        // width.
        bool trimTrailing = stringFormat == null || stringFormat.FormatFlags != StringFormatFlags.MeasureTrailingSpaces;

        if (trimTrailing)
        {
            if ((textUnit.LineType & TextLineType.FirstParagraphLine) != 0 && TextCursor.IsWhitespace(trimmed))
            {
                trimmed = new string(' ', 1);
            }
            else if (leftToRight)
            {
                trimmed = trimmed.TrimEnd(charsToTrim);
            }
            else
            {
                trimmed = trimmed.TrimStart(charsToTrim);
            }
        }

        // The segment is measured again only when trimming changed its text, so untouched segments
        // keep the width `LayoutLine` gave them.
        if (trimmed.Length != textUnit.Text.Length)
        {
            textWidth = MeasureWidth(trimmed);

            if ((textUnit.LineType & TextLineType.FirstParagraphLine) != 0)
            {
                textWidth += PredictTextWidth(isFirstUnit);
            }
        }

        textUnit.Text = trimmed;
        textUnit.Width = textWidth;
        return textUnit;
    }

    /// <summary>
    /// Measures in an unbounded area and then adjusts the width for `TextRange` formatting.
    /// Balanced single-byte/double-byte width uses the context's own measurement, which replaces
    /// the scale and spacing steps.
    /// </summary>
    private float MeasureWidth(string text)
    {
        SizeF textSize = graph.MeasureString(text, font, new SizeF(float.MaxValue, float.MaxValue), stringFormat);
        float totalWidth = textSize.Width;

        if (paragraph != null && paragraph is TextRange)
        {
            TextRange range = paragraph as TextRange;

            if (range.IsBalanceWidthCharOfSingleByteAndDoubleByte)
            {
                textSize = Context.MeasureBalancedText(range, text);
                totalWidth = textSize.Width;
            }
            else
            {
                CharacterFormatImpl characterFormat = ((IFormatHolder)range.CharacterFormat).GetImpl() as CharacterFormatImpl;

                if (characterFormat.GetTextScale() != 1f && characterFormat.GetTextScale() > 0f)
                {
                    totalWidth *= characterFormat.GetTextScale();
                }

                if (characterFormat.GetCharacterSpacing() != 0f)
                {
                    // Spacing is applied after scaling, so a scaled width then has the spacing for
                    // `text.Length` characters added to it.
                    totalWidth = Context.ApplyCharacterSpacing(totalWidth, text.Length, characterFormat.GetCharacterSpacing());
                }
            }

            // The first-line offset of the owning paragraph is added only when the measured text
            // is the range's whole text and the range starts at position 0.
            if (range.StartPos == 0 && text == range.Text && range.OwnerParagraph != null)
            {
                ParagraphLayout parentParagraph = ((IDrawable)range.OwnerParagraph).GetLayout() as ParagraphLayout;
                totalWidth += parentParagraph.GetFirstLineOffset();
            }
        }

        // A zero width for text of two or more characters falls back to `MeasureText`'s
        // character-range measurement, unless `isDirty` is set.
        if (totalWidth == 0 && !isDirty && text.Length > 1)
        {
            Size size = MeasureText(text, font);
            totalWidth = size.Width;
        }

        return totalWidth;
    }

    /// <summary>
    /// Fits one source line into `layoutArea.Width`, starting at width `indent`. The result holds
    /// at most one segment, and any text left over goes into `Remainder`. The first try keeps the
    /// whole line; otherwise words are added one at a time, and floating page items and the
    /// format's trimming mode decide where the line stops.
    /// </summary>
    private TextLayoutResult LayoutLine(string text, float indent)
    {
        if (text == null)
            throw new ArgumentNullException(nameof(text));

        text = text.Replace("", "");
        TextLayoutResult result = new TextLayoutResult();
        result.LineHeight = GetLineHeight();
        List<TextSegment> segments = new List<TextSegment>();
        float maxWidth = layoutArea.Width;
        float width = MeasureWidth(text) + indent;
        TextLineType lineType = TextLineType.FirstParagraphLine;
        bool isFirstWord = true;

        // The box used to look for floating items is the full text size placed at the current
        // area's top-left corner.
        RectangleF areaBounds = Context.GetCurrentArea().GetBounds();
        SizeF textSize = MeasureText(text, font);
        RectangleF textBounds = new RectangleF(areaBounds.Location, textSize);
        FloatingItem lineFloatingItem = Context.GetPage().FindFloatingItem(textBounds, paragraph);

        // Fast path: if the area has a positive width, the whole line fits, and no floating item
        // overlaps, the line becomes a single segment marked as both a new line break and a first
        // paragraph line.
        if (maxWidth > 0f && width <= maxWidth && lineFloatingItem.GetBounds().IsEmpty)
        {
            AddTextUnit(result, segments, text, width, TextLineType.NewLineBreak | lineType);
            result.Segments = segments.ToArray();
            segments.Clear();
            return result;
        }

        StringBuilder lineBuilder = new StringBuilder();
        StringBuilder wordBuilder = new StringBuilder();
        width = indent;
        TextCursor cursor = new TextCursor(text);
        string word = cursor.ReadWord();

        if (word.Length != cursor.GetLength() && word == "")
        {
            cursor.SetPosition(cursor.GetPosition() + 1);
            word = "" + cursor.ReadWord();
        }

        while (word != null)
        {
            // Breakable words contain CJK ideographs, full-width forms or general punctuation.
            // They are built up one character at a time, and `breakIndex` records the first
            // character at which the accumulated text becomes wider than `maxWidth`.
            bool breakable = IsLineBreakable(word);
            int breakIndex = 0;

            if (breakable)
            {
                for (int i = 0; i < word.Length; i++)
                {
                    wordBuilder.Append(word.Substring(i, 1));
                    float partWidth = MeasureWidth(wordBuilder.ToString());
                    if (partWidth > maxWidth)
                    {
                        breakIndex = i;
                        break;
                    }
                }
            }
            else
            {
                wordBuilder.Append(word);
            }

            RectangleF currentBounds = Context.GetCurrentArea().GetBounds();
            SizeF wordSize = MeasureText(wordBuilder.ToString(), font);
            RectangleF wordBounds = new RectangleF(currentBounds.Location, new SizeF(wordSize.Width, wordSize.Height));
            FloatingItem floatingItem = Context.GetPage().FindFloatingItem(wordBounds, paragraph);
            // The word's right edge is extended by the width of any floating item it overlaps.
            // This value decides below whether the line wraps around the item.
            float wordRight = wordBounds.Right + floatingItem.GetBounds().Width;
            float wordWidth = MeasureWidth(wordBuilder.ToString());
            LineBreaksPunctuation breakRule = Context.GetLineBreaksPunctuation(wordBuilder[wordBuilder.Length - 1]);
            bool isPunctuation = char.IsPunctuation(wordBuilder[wordBuilder.Length - 1]);
            float spaceWidth = 0f;

            if (isPunctuation)
            {
                Size spaceSize = MeasureText("", font);
                spaceWidth = spaceSize.Width;
            }

            // Allows 0.005 of rounding slack: a word width of 200.004 fits a `maxWidth` of 200. A
            // last character whose rule is `LineBreaksBefore` may also overflow by up to half the
            // measured space width.
            bool fits = !(wordWidth - maxWidth > 0.005)
                || (breakRule == LineBreaksPunctuation.LineBreaksBefore && wordWidth - maxWidth <= spaceWidth / 2f);

            bool appendWord = false;
            if (fits)
            {
                if (floatingItem.GetBounds().IsEmpty)
                {
                    appendWord = true;
                }
                else
                {
                    TextWrappingStyle style = floatingItem.GetShapeFormat().GetWrappingStyle();
                    // These four wrapping styles do not push text aside, so a fitting word is kept
                    // even when it overlaps such an item.
                    appendWord = style == TextWrappingStyle.Inline
                        || style == TextWrappingStyle.InFrontOfText
                        || style == TextWrappingStyle.Behind
                        || style == TextWrappingStyle.TopAndBottom;
                }
            }

            if (appendWord)
            {
                if (breakable && breakIndex > 0
                    && breakRule == LineBreaksPunctuation.LineBreaksBefore
                    && wordWidth - maxWidth <= spaceWidth / 2f)
                {
                    lineBuilder.Append(wordBuilder);
                    width = wordWidth;
                    isFirstWord = false;
                    cursor.SetPosition(wordBuilder.Length - 1);
                }
                else
                {
                    lineBuilder.Append(word);
                    width = wordWidth;
                }

                // Once `isFirstWord` is false, the loop works one character at a time; before
                // that, it skips whitespace and reads the next whole word.
                if (!isFirstWord)
                {
                    cursor.MoveNext();
                    word = cursor.CurrentChar().ToString();
                }
                else
                {
                    cursor.SkipWhitespace();
                    word = cursor.ReadWord();
                }
                continue;
            }

            TextWrappingStyle wrappingStyle = floatingItem.GetShapeFormat().GetWrappingStyle();
            // Any other wrapping style makes text flow around the item. If the widened word still
            // ends before the area's right edge, the page is marked wrapped and the wrap offset is
            // set to the item's right edge, using the larger of `Right` and left plus the width
            // rounded to six places.
            if (wrappingStyle != TextWrappingStyle.Inline
                && wrappingStyle != TextWrappingStyle.InFrontOfText
                && wrappingStyle != TextWrappingStyle.Behind
                && wrappingStyle != TextWrappingStyle.TopAndBottom)
            {
                if (wordRight < Context.GetCurrentArea().GetBounds().Right)
                {
                    Context.GetPage().SetWrapped(true);
                    double floatingLeft = floatingItem.GetBounds().Left;
                    float floatingRight = (float)(floatingLeft + Math.Round((double)floatingItem.GetBounds().Width, 6));
                    ExportPage page = Context.GetPage();
                    page.SetWrapOffset(Math.Max(floatingItem.GetBounds().Right, floatingRight));
                }
                else if (wordRight > Context.GetCurrentArea().GetBounds().Right && !isDirty
                    && (wordBounds.Left < floatingItem.GetBounds().Left
                        || Context.GetCurrentArea().GetBounds().Left > floatingItem.GetBounds().Left))
                {
                    lineBuilder.Append("");
                    break;
                }
            }

            // With `StringTrimming.None`, the line ends at the first word that does not fit.
            if (GetTrimming() == StringTrimming.None)
                break;

            // A whole non-breakable word overflowed. Word trimming, or text with only one word,
            // sends the rest of the text to the remainder. Otherwise the loop switches to filling
            // the line one character at a time.
            if (wordBuilder.Length == word.Length && !breakable)
            {
                int wordCount = text.Split((char[])null).Length;

                if (GetTrimming() == StringTrimming.Word || wordCount == 1)
                {
                    result.Remainder = text.Substring(cursor.GetPosition());
                    if (word.StartsWith(""))
                    {
                        lineBuilder.Append(text.Substring(0, cursor.GetPosition()));
                    }
                    break;
                }

                isFirstWord = false;
                wordBuilder.Length = 0;
                word = cursor.CurrentChar().ToString();
                continue;
            }

            // For character trimming on the first word, the builder is reloaded with the text
            // placed so far and the loop continues one character at a time.
            if (GetTrimming() == StringTrimming.Character && isFirstWord)
            {
                isFirstWord = false;
                wordBuilder.Length = 0;
                wordBuilder.Append(lineBuilder.ToString());
                word = cursor.CurrentChar().ToString();
                continue;
            }

            string lineString = lineBuilder.ToString();

            // For a breakable word that overflowed partway through, the last character (the one
            // that made it too wide) is dropped, and the line becomes what remains.
            if (breakable && breakIndex > 0)
            {
                wordBuilder.Remove(wordBuilder.Length - 1, 1);
                lineBuilder = wordBuilder;
                cursor.SetPosition(wordBuilder.Length);
                break;
            }

            if (breakable && lineString.Length == 0 && breakIndex == 0)
            {
                cursor.SetPosition(0);
                result.Remainder = cursor.ReadToEnd();
            }
            break;
        }

        if (lineBuilder.Length > 0 || Context.GetPage().IsWrapped())
        {
            string finalText = lineBuilder.ToString();
            int length = finalText.Length;
            // Hanging characters after the cut are pulled onto this line only if the extended text
            // still measures within `maxWidth`; the cursor then advances past them.
            int hangingCount = Context.GetHangingCharCount(text, length);

            if (hangingCount != 0)
            {
                string extendedText = text.Substring(0, length + hangingCount);
                SizeF extendedSize = Context.MeasureString(extendedText, font, null);
                if (extendedSize.Width <= maxWidth)
                {
                    finalText = extendedText;
                    cursor.SetPosition(cursor.GetPosition() + hangingCount);
                }
            }

            // Spaces after the cut are skipped, so the remainder does not start with a space.
            while (cursor.CurrentChar() == ' ')
            {
                cursor.SetPosition(cursor.GetPosition() + 1);
            }

            AddTextUnit(result, segments, finalText, width, TextLineType.NewLineBreak | TextLineType.LastParagraphLine);
            result.Remainder = cursor.ReadToEnd();
        }

        cursor.Close();
        result.Segments = segments.ToArray();
        segments.Clear();
        return result;
    }

    /// <summary>
    /// Adds one segment and grows `result` by one font line height. The width becomes the larger of
    /// the current width and `totalWidth`.
    /// </summary>
    private void AddTextUnit(TextLayoutResult result, List<TextSegment> list, String text, float totalWidth, TextLineType lineType)
    {
        if (result == null)
            throw new ArgumentNullException(nameof(result));

        if (list == null)
            throw new ArgumentNullException(nameof(list));

        if (text == null)
            throw new ArgumentNullException(nameof(text));

        TextSegment info = new TextSegment();
        info.Text = text;
        info.Width = totalWidth;
        info.LineType = lineType;
        list.Add(info);

        SizeF size = result.Size;
        size.Height += GetLineHeight();
        size.Width = Math.Max(size.Width, totalWidth);

        result.Size = size;
    }

    /// <summary>
    /// Drops the references to the text and font, and disposes the `StringFormat` and cursor.
    /// Measuring methods that read these fields cannot be used on this instance afterwards until
    /// `Layout` runs again.
    /// </summary>
    private void Release()
    {
        if (font != null)
        {
            font = null;
        }

        if (stringFormat != null)
        {
            stringFormat.Dispose();
            stringFormat = null;
        }

        if (words != null)
        {
            words.Close();
            words = null;
        }

        text = null;
    }

    /// <summary>
    /// `Font.Height` is the font's line spacing in pixels, and every line gets this same height.
    /// </summary>
    private float GetLineHeight()
    {
        return font.Height;
    }

    private float PredictTextWidth(bool isFirstLine)
    {
        float width = 0f;

        if (stringFormat != null)
        {
            if (layoutArea.Width > 0f)
                width = Math.Min(layoutArea.Width, width);
        }

        return width;
    }

    /// <summary>
    /// With no format, trimming defaults to `Word`, so an overflowing single word goes to the
    /// remainder instead of being split by character.
    /// </summary>
    private StringTrimming GetTrimming()
    {
        if (stringFormat == null)
            return StringTrimming.Word;

        return stringFormat.Trimming;
    }

    /// <summary>
    /// Returns true as soon as any character has a code above 255, and false for empty text or text
    /// made only of characters 0–255.
    /// </summary>
    internal bool IsAsciiText(string text)
    {
        char[] stringChars = text.ToCharArray();
        bool hasFarwidthChars = false;

        for (int i = 0; i < stringChars.Length; i++)
        {
            if (stringChars[i] > 255)
            {
                hasFarwidthChars = true;
                break;
            }
        }

        return hasFarwidthChars;
    }

    /// <summary>
    /// Are contains chinese char.
    /// </summary>
    /// <param name="value">the text needed to check</param>
    /// <returns>true or false</returns>
    internal bool IsLineBreakable(string value)
    {
        // The checks run in order and stop at the first match; one matching character anywhere in
        // the string is enough, so an empty string returns false.
        if (ideographRegex.IsMatch(value))
            return true;

        if (fullWidthRegex.IsMatch(value))
            return true;

        if (punctuationRegex.IsMatch(value))
            return true;

        return false;
    }
}
