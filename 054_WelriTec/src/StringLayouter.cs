/*
 * Breaks a string into measured lines that fit a layout area, in the manner of GDI+ DrawString but
 * with its own width and wrapping rules. Layout stores its inputs in fields, and GetStringSize
 * then calls LayoutLine on each piece taken from a TextCursor. AppendLines keeps those lines while
 * the block height still fits, and FinishLines packs them into the returned LineBlock.
 * FreeMemoryOfGraphicsStringValues then clears the per-call fields and disposes the StringFormat.
 * Widths go through MeasureWidth, which uses either the character class object or the Font with
 * Graphics, and then applies the paragraph's character-format scaling. SetLayout must be called
 * before Layout, because LayoutLine and MeasureWidth dereference the ParagraphLayouter without a
 * check.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using Spire.Layouting;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;

/// <summary>
/// based on DrawString method of Graphics class.
/// change the logic of calculating RectangleF
/// </summary>
internal class StringLayouter
{
    #region Fields

    /// <summary>
    /// Full text of the current Layout call; FinishLines cuts the leftover text from it after the
    /// first line's length.
    /// </summary>
    string _text;
    Font _font;
    /// <summary>
    /// Optional measurer; when it is non-null it replaces the Font both for widths and for line
    /// height.
    /// </summary>
    __ndf9c5f253ebabc29df565b46 _characterClass;
    /// <summary>
    /// StringFormat handed to Layout; this class disposes it at the end of the call, so the caller
    /// must not reuse it afterwards.
    /// </summary>
    StringFormat _format;
    SizeF _layoutArea;

    /// <summary>
    /// Cursor over _text, created fresh for each Layout call and released in
    /// FreeMemoryOfGraphicsStringValues.
    /// </summary>
    TextCursor _stringPortion;
    Graphics _g;
    ParagraphLayouter _helper;

    /// <summary>
    /// When set, LayoutLine does not end a line in front of a shape that reaches past the client
    /// right edge, and MeasureWidth skips its zero-width fallback.
    /// </summary>
    bool _wrapNone;
    /// <summary>
    /// Element being laid out; only when it is a TextRange do its character format and owner
    /// paragraph change the measured widths.
    /// </summary>
    LayoutElement2 _paragraph;


    /// <summary>
    /// Patterns tested by NeedsNoBreak; words that match them are measured one character at a time
    /// in LayoutLine.
    /// </summary>
    Regex _dialupNumberRegex;
    Regex _emailRegex;

    Regex _webSiteNameRegex;

    #endregion
    #region Properties
    /// <summary>
    /// Returns the ParagraphLayouter stored by SetLayout; LayoutLine and MeasureWidth call through
    /// it for page geometry and wrap shapes.
    /// </summary>
    internal ParagraphLayouter Layout()
    {
        return _helper;
    }

    internal void SetLayout(ParagraphLayouter value)
    {
        _helper = value;
    }

    internal bool WrapNone
    {
        set { _wrapNone = value; }
    }

    internal LayoutElement2 Paragraph
    {
        set { _paragraph = value; }
    }

    #endregion
    /// <summary>
    /// Builds the three regexes once per instance, so NeedsNoBreak does not recompile them for
    /// every word.
    /// </summary>
    public StringLayouter()
    {
        int index28 = 7;
        _dialupNumberRegex = new Regex(BookmarkStart.b("驇\ue029\udc1dՖ􏤚\uec67􊟄להꛆ阱Ẏ횣⛸遘稛뽟彡", index28));
        _emailRegex = new Regex(BookmarkStart.b("驇\ue029\udc1dՖ􏤚\uec67􊟄להꛆ阱Ẏ횣⛸遘稛뽟ⅉ瀰聳依眶Ӌ\udb10㩨㞢流\uf463\ua4d9冭㧯", index28));
        _webSiteNameRegex = new Regex(BookmarkStart.b("驇\ue029\udc1dՖ􏤚\uec67􊟄להꛆ阱Ẏ횣⛸遘稛뽟彡", index28));
    }

    /// <summary>
    /// Runs the whole pipeline: store the inputs, lay out the lines, then clear the fields and
    /// dispose stringFormat. Text and font must be non-null.
    /// </summary>
    public LineBlock Layout(string text, Graphics graphics, Font font, StringFormat stringFormat, SizeF layoutArea)
    {
        InitalizeGetStringSizeReplacementValues(text, graphics, font, stringFormat, layoutArea);
        LineBlock stringSize = GetStringSize();
        FreeMemoryOfGraphicsStringValues();
        return stringSize;
    }

    /// <summary>
    /// Same pipeline with a character class measurer; font may be null here as long as
    /// characterClass is not.
    /// </summary>
    public LineBlock Layout(string text, Graphics graphics, Font font, __ndf9c5f253ebabc29df565b46 characterClass, StringFormat stringFormat, SizeF layoutArea)
    {
        InitalizeGetStringSizeReplacementValues(text, graphics, font, characterClass, stringFormat, layoutArea);
        LineBlock stringSize = GetStringSize();
        FreeMemoryOfGraphicsStringValues();
        return stringSize;
    }

    /// <summary>
    /// Measurement with the given text using the text font.
    /// </summary>
    public Size MeasureText(string text, Font font)
    {
        // Uses MeasureCharacterRanges on an unbounded rectangle. Text of up to 20000 characters is
        // measured in one call. Longer text is measured in 20000-character chunks whose widths add
        // up and whose height is the tallest chunk. An empty or null text gives Size.Empty.
        if (string.IsNullOrEmpty(text))
            return Size.Empty;

        RectangleF stringBounds = default(RectangleF);
        StringFormat stringFormat = _format;
        int length = 20000;
        Region[] characterRangeRegions = null;

        if (text.Length <= length)
        {
            CharacterRange[] characterRanges = { new CharacterRange(0, text.Length) };
            stringFormat.SetMeasurableCharacterRanges(characterRanges);
            characterRangeRegions = _g.MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), stringFormat);
            stringBounds = characterRangeRegions[0].GetBounds(_g);
            // Adds the leading offset again as trailing margin; for example X 1.5 and Width 40
            // give a width of 43.
            stringBounds.Width += 2 * stringBounds.X;
            stringBounds.Height += 2 * stringBounds.Y;
        }
        else
        {
            string tmpText = String.Empty;
            int charsLeft = text.Length;
            int i = 0;
            RectangleF rangStringBounds = default(RectangleF);
            float width = 0.0f;
            float height;

            // For example, 45000 characters run this loop twice on 20000-character chunks and
            // leave 5000 for the final measurement below.
            while (charsLeft > length)
            {
                tmpText = text.Substring(i, length);
                CharacterRange[] chunkRanges = { new CharacterRange(0, tmpText.Length) };
                stringFormat.SetMeasurableCharacterRanges(chunkRanges);
                characterRangeRegions = _g.MeasureCharacterRanges(tmpText, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), stringFormat);
                rangStringBounds = characterRangeRegions[0].GetBounds(_g);
                width = stringBounds.Width + rangStringBounds.Width;
                height = rangStringBounds.Height > stringBounds.Height ? rangStringBounds.Height : stringBounds.Height;
                stringBounds = new RectangleF(stringBounds.Location, new SizeF(width, height));
                // Each chunk adds its own left offset twice to the running width, as the
                // single-call branch does.
                stringBounds.Width += 2 * rangStringBounds.X;
                i += tmpText.Length;
                charsLeft -= tmpText.Length;
            }

            tmpText = text.Substring(i, charsLeft);
            CharacterRange[] lastRanges = { new CharacterRange(0, tmpText.Length) };
            stringFormat.SetMeasurableCharacterRanges(lastRanges);
            characterRangeRegions = _g.MeasureCharacterRanges(tmpText, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), stringFormat);
            rangStringBounds = characterRangeRegions[0].GetBounds(_g);
            width = stringBounds.Width + rangStringBounds.Width;
            height = rangStringBounds.Height > stringBounds.Height ? rangStringBounds.Height : stringBounds.Height;
            stringBounds = new RectangleF(stringBounds.Location, new SizeF(width, height));
            stringBounds.Width += 2 * rangStringBounds.X;
        }

        // Only one character range is set, so the region array holds a single region to dispose.
        if (characterRangeRegions != null)
        {
            characterRangeRegions[0].Dispose();
            characterRangeRegions = null;
        }

        // For a TextRange, the width is multiplied by ᜂ() when that value is positive and not 1,
        // and is then passed through AdjustSizeWidth when ᜉ() is non-zero. For example, width 100
        // with factor 0.8 becomes 80.
        TextRange range = (object)_paragraph as TextRange;
        if (range != null)
        {
            CharacterFormatInfo formatInfo = (object)((FormatHolder)range.CharacterFormat).ᜀ() as CharacterFormatInfo;
            if (formatInfo.ᜂ() != 1f && formatInfo.ᜂ() > 0f)
            {
                stringBounds.Width = stringBounds.Width * formatInfo.ᜂ();
            }
            if (formatInfo.ᜉ() != 0f)
            {
                SizeF adjustedSize = Layout().AdjustSizeWidth(stringBounds.Size, text.Length, formatInfo.ᜉ());
                stringBounds.Width = adjustedSize.Width;
            }
        }
        // Size.Ceiling rounds each dimension up, so 80.2 x 13.1 becomes 81 x 14.
        return Size.Ceiling(stringBounds.Size);
    }

    /// <summary>
    /// Same chunking as MeasureText, but it uses MeasureString constrained to layoutArea; chunk
    /// widths are summed and the tallest chunk height is kept.
    /// </summary>
    internal SizeF MeasureTextBounds(string text, Font font, SizeF layoutArea, StringFormat stringFormat)
    {
        if (string.IsNullOrEmpty(text))
            return SizeF.Empty;

        int length = 20000;
        if (text.Length <= length)
            return _g.MeasureString(text, font, layoutArea, stringFormat);

        int charsLeft = text.Length;
        int startIndex = 0;
        string tmpText = string.Empty;
        RectangleF stringBounds = new RectangleF();
        RectangleF rangStringBounds = new RectangleF();
        float width = 0.0f;
        float height = 0f;
        SizeF size = SizeF.Empty;

        while (charsLeft > length)
        {
            tmpText = text.Substring(startIndex, length);
            size = _g.MeasureString(tmpText, font, layoutArea, stringFormat);
            rangStringBounds = new RectangleF(stringBounds.Location, size);
            width = stringBounds.Width + rangStringBounds.Width;
            height = rangStringBounds.Height > stringBounds.Height ? rangStringBounds.Height : stringBounds.Height;
            stringBounds = new RectangleF(stringBounds.Location, new SizeF(width, height));
            stringBounds.Width += 2 * rangStringBounds.X;
            startIndex += tmpText.Length;
            charsLeft -= tmpText.Length;
        }

        tmpText = text.Substring(startIndex, charsLeft);
        size = _g.MeasureString(tmpText, font, layoutArea, stringFormat);
        rangStringBounds = new RectangleF(stringBounds.Location, size);
        width = stringBounds.Width + rangStringBounds.Width;
        height = rangStringBounds.Height > stringBounds.Height ? rangStringBounds.Height : stringBounds.Height;
        stringBounds = new RectangleF(stringBounds.Location, new SizeF(width, height));
        stringBounds.Width += 2 * rangStringBounds.X;
        return stringBounds.Size;
    }

    /// <summary>
    /// Returns an empty size for empty text or a null characterClass; otherwise it rounds the
    /// result of ᜃ(text) up to whole units.
    /// </summary>
    public Size MeasureTextSize(string text, __ndf9c5f253ebabc29df565b46 characterClass)
    {
        if (string.IsNullOrEmpty(text))
            return default(Size);
        if (characterClass == null)
            return default(Size);
        return Size.Ceiling(characterClass.ᜃ(text));
    }

    /// <summary>
    /// Stores the inputs for one Layout call and creates a new TextCursor over the text. A null
    /// text or font throws ArgumentNullException.
    /// </summary>
    private void InitalizeGetStringSizeReplacementValues(string text, Graphics graphics, Font font, StringFormat stringFormat, SizeF layoutArea)
    {
        int index3 = 3;
        if (text == null)
            throw new ArgumentNullException(BookmarkStart.b("", index3));
        if (font == null)
            throw new ArgumentNullException(BookmarkStart.b("", index3));
        _text = text;
        _g = graphics;
        _font = font;
        _format = stringFormat;
        _layoutArea = layoutArea;
        _stringPortion = new TextCursor(text);
    }

    /// <summary>
    /// Unlike the Font-only overload, this one accepts a null font when a characterClass is given,
    /// and it also records that measurer.
    /// </summary>
    private void InitalizeGetStringSizeReplacementValues(string text, Graphics graphics, Font font, __ndf9c5f253ebabc29df565b46 characterClass, StringFormat stringFormat, SizeF layoutArea)
    {
        int index10 = 10;
        if (text == null)
            throw new ArgumentNullException(BookmarkStart.b("", index10));
        if (font == null && characterClass == null)
            throw new ArgumentNullException(BookmarkStart.b("", index10));
        _text = text;
        _g = graphics;
        _font = font;
        _characterClass = characterClass;
        _format = stringFormat;
        _layoutArea = layoutArea;
        _stringPortion = new TextCursor(text);
    }

    /// <summary>
    /// Takes pieces from _stringPortion via ᜁ() and lays each out with LayoutLine; the first piece
    /// gets the first-line indent. When ᜆ() equals the piece length, that piece's LineBlock is
    /// returned directly, which skips AppendLines and FinishLines. Otherwise, when line.ᜁ() is
    /// false, its lines are appended. The loop stops when the height runs out, when ᜆ() equals ᜅ(),
    /// or when the line left text in faj. It then calls ᜇ(), fetches the next piece and continues.
    /// </summary>
    private LineBlock GetStringSize()
    {
        LineBlock result = new LineBlock();
        List<LineInfo> lines = new List<LineInfo>();
        string text = _stringPortion.ᜁ();
        float indent = GetLineIndent(true);
        while (text != null)
        {
            LineBlock line = LayoutLine(text, indent);
            if (_stringPortion.ᜆ() == text.Length)
                return line;
            if (!line.ᜁ())
            {
                int consumedLength = 0;
                bool fits = AppendLines(result, line, lines, out consumedLength);
                if (!fits)
                {
                    // Hands the character count actually kept to the cursor before leaving the
                    // loop.
                    _stringPortion.ᜀ(consumedLength);
                    break;
                }
                if (_stringPortion.ᜆ() == _stringPortion.ᜅ())
                    break;
            }
            if (line.faj != null && line.faj.Length > 0)
                break;
            _stringPortion.ᜇ();
            text = _stringPortion.ᜁ();
            indent = GetLineIndent(false);
        }
        FinishLines(result, lines);
        return result;
    }

    /// <summary>
    /// Copies lines from line.fai into lines while the running height stays within
    /// _layoutArea.Height; a height of zero or less means no limit. It returns false once the
    /// height is used up. consumedLength is the sum of untrimmed line lengths for every line kept.
    /// Null arguments throw.
    /// </summary>
    private bool AppendLines(LineBlock block, LineBlock line, List<LineInfo> lines, out int consumedLength)
    {
        int index18 = 18;
        if (block == null)
            throw new ArgumentNullException(BookmarkStart.b("", index18));
        if (line == null)
            throw new ArgumentNullException(BookmarkStart.b("", index18));
        if (lines == null)
            throw new ArgumentNullException(BookmarkStart.b("", index18));

        bool result = true;
        // Partial lines are allowed only when a format exists and its FormatFlags is not exactly
        // LineLimit.
        bool allowPartialLine = _format != null ? _format.FormatFlags != StringFormatFlags.LineLimit : false;
        float height = block.ᜂ.Height;
        float maxHeight = _layoutArea.Height;
        consumedLength = 0;

        if (line.fai != null)
        {
            for (int i = 0, count = line.fai.Length; i < count; i++)
            {
                float newHeight = height + line.ᜃ;
                // Without partial lines, a line whose bottom would pass the limit is dropped. For
                // example, with height 30, line height 12 and max 40, newHeight is 42, so the
                // block stays at 30.
                if (newHeight > maxHeight && maxHeight > 0f && !allowPartialLine)
                {
                    result = false;
                    break;
                }
                LineInfo info = line.fai[i];
                consumedLength += info.ᜀ.Length;
                info = TrimLine(info, lines.Count == 0);
                lines.Add(info);
                SizeF blockSize = block.ᜂ;
                blockSize.Width = Math.Max(blockSize.Width, info.ᜁ);
                block.ᜂ = blockSize;
                // With partial lines the line is kept. In the 30, 12, 40 example, clipping adds 12
                // - 2 = 10 and the height ends at 40, while NoClip lets it reach 42.
                if (newHeight >= maxHeight && maxHeight > 0f && allowPartialLine)
                {
                    bool clip = _format == null || _format.FormatFlags != StringFormatFlags.NoClip;
                    if (clip)
                    {
                        float overflow = newHeight - maxHeight;
                        height += line.ᜃ - overflow;
                    }
                    else
                    {
                        height = newHeight;
                    }
                    result = false;
                    break;
                }
                height = newHeight;
            }
        }

        // The block size is written back only when the height changed.
        if (height != block.ᜂ.Height)
        {
            SizeF blockSize = block.ᜂ;
            blockSize.Height = height;
            block.ᜂ = blockSize;
        }
        return result;
    }

    /// <summary>
    /// Moves the collected lines into block.fai and sets block.ᜃ to the line height. When
    /// _stringPortion.ᜃ() is false, it stores in faj the part of _text after the first line's
    /// length, with leading TextCursor.ezz characters removed. The shared list is cleared for the
    /// next use.
    /// </summary>
    private void FinishLines(LineBlock block, List<LineInfo> lines)
    {
        int index4 = 4;
        if (block == null)
            throw new ArgumentNullException(BookmarkStart.b("", index4));
        if (lines == null)
            throw new ArgumentNullException(BookmarkStart.b("", index4));
        block.fai = lines.ToArray();
        block.ᜃ = GetLineHeight();
        if (!_stringPortion.ᜃ())
        {
            int firstLength = lines[0].ᜀ.Length;
            block.faj = _text.Substring(firstLength, _text.Length - firstLength).TrimStart(TextCursor.ezz);
        }
        lines.Clear();
    }

    /// <summary>
    /// Ends a Layout call by dropping the font and text, disposing the StringFormat and releasing
    /// the cursor; _g, _characterClass and _layoutArea keep their values.
    /// </summary>
    private void FreeMemoryOfGraphicsStringValues()
    {
        _font = null;
        if (_format != null)
        {
            _format.Dispose();
            _format = null;
        }
        if (_stringPortion != null)
        {
            _stringPortion.ᜀ();
            _stringPortion = null;
        }
        _text = null;
    }

    /// <summary>
    /// Gets the line height from the character class's ᜇ() when one is set, otherwise from
    /// Font.Height, and uses 0 when neither exists.
    /// </summary>
    private float GetLineHeight()
    {
        if (_characterClass != null)
            return _characterClass.ᜇ();
        return _font != null ? _font.Height : 0f;
    }

    /// <summary>
    /// Returns true as soon as a character above U+00FF is found. For example, "abc" gives false
    /// and "a中" gives true. A null content throws on ToCharArray.
    /// </summary>
    internal bool IsLatin1(string content)
    {
        char[] characters = content.ToCharArray();
        bool hasOtherSign = false;
        for (int i = 0; i < characters.Length; i++)
        {
            if (characters[i] > 255)
            {
                hasOtherSign = true;
                break;
            }
        }
        return hasOtherSign;
    }

    /// <summary>
    /// True when any of the three patterns matches the word; LayoutLine then finds the word's break
    /// point character by character instead of treating it as a whole.
    /// </summary>
    internal bool NeedsNoBreak(string content)
    {
        if (_dialupNumberRegex.IsMatch(content))
            return true;
        if (_emailRegex.IsMatch(content))
            return true;
        return _webSiteNameRegex.IsMatch(content);
    }

    /// <summary>
    /// Lays out one piece of text as at most one line in fai, with any unplaced text in faj. If the
    /// whole piece fits and no wrap shape lies at the start location, it is returned at once.
    /// Otherwise words from a TextCursor are added to testText and committed to lineText while they
    /// fit and shapes allow. The loop stops at the first overflow, blocking shape or trimming rule.
    /// </summary>
    private LineBlock LayoutLine(string text, float indent)
    {
        int index19 = 19;
        if (text == null)
            throw new ArgumentNullException(BookmarkStart.b("", index19));

        text = text.Replace(BookmarkStart.b("", index19), BookmarkStart.b("", index19));
        LineBlock result = new LineBlock();
        result.ᜃ = GetLineHeight();
        List<LineInfo> lines = new List<LineInfo>();
        float maxWidth = _layoutArea.Width;
        float lineWidth = MeasureWidth(text) + indent;
        bool firstWord = true;
        bool remainderSet = false;
        PointF startLocation = Layout().ᜑ().ᜆ().Location;

        Size textSize = _characterClass != null ? MeasureTextSize(text, _characterClass) : MeasureText(text, _font);
        RectangleF textBounds = new RectangleF(startLocation, textSize);
        WrapShape topShape = Layout().ᜫ().FindTopLayoutItem(textBounds, _paragraph);
        // The fast path needs a positive maxWidth. For example, maxWidth 200 with a measured width
        // of 150 and no shape gives a single line typed NewLineBreak|FirstParagraphLine, with faj
        // left unset.
        if (maxWidth > 0f && lineWidth <= maxWidth && topShape.Bounds.IsEmpty)
        {
            AddLine(result, lines, text, lineWidth, TextLineType.NewLineBreak | TextLineType.FirstParagraphLine);
            result.fai = lines.ToArray();
            lines.Clear();
            return result;
        }

        StringBuilder lineText = new StringBuilder();
        StringBuilder testText = new StringBuilder();
        lineWidth = indent;
        TextCursor cursor = new TextCursor(text);
        string word = cursor.ᜄ();
        if (word.Length != cursor.ᜆ() && word == BookmarkStart.b("", index19))
        {
            cursor.ᜁ(cursor.ᜅ() + 1);
            word = string.Concat(BookmarkStart.b("", index19), cursor.ᜄ());
        }

        while (word != null)
        {
            bool noBreak = NeedsNoBreak(word);
            int breakIndex = 0;
            // For a no-break word, characters go into testText one at a time until the width
            // passes maxWidth. breakIndex holds the first overflowing index, and it stays 0 when
            // the whole word fits or the very first character overflows. The overflowing character
            // stays in testText for now.
            if (noBreak)
            {
                for (int i = 0; i < word.Length; i++)
                {
                    testText.Append(word.Substring(i, 1));
                    float partWidth = MeasureWidth(testText.ToString());
                    if (partWidth > maxWidth)
                    {
                        breakIndex = i;
                        break;
                    }
                }
            }
            else
            {
                testText.Append(word);
            }

            PointF location = Layout().ᜑ().ᜆ().Location;
            Size testSize = _characterClass != null ? MeasureTextSize(testText.ToString(), _characterClass) : MeasureText(testText.ToString(), _font);
            SizeF testSizeF = testSize;
            RectangleF testBounds = new RectangleF(location, new SizeF(testSizeF.Width, testSizeF.Height));
            WrapShape shape = Layout().ᜫ().FindTopLayoutItem(testBounds, _paragraph);
            // The shape's width is added to the test bounds' right edge; further down this value
            // is compared with the client area's right edge.
            float shapeRight = testBounds.Right + shape.Bounds.Width;
            float testWidth = MeasureWidth(testText.ToString());
            LineBreaksPunctuation punctuation = ct.ᜃ(testText[testText.Length - 1]);
            bool isPunctuation = char.IsPunctuation(testText[testText.Length - 1]);
            float punctuationWidth = 0f;
            if (isPunctuation)
            {
                punctuationWidth = _characterClass != null
                    ? MeasureTextSize(BookmarkStart.b("", index19), _characterClass).Width
                    : MeasureText(BookmarkStart.b("", index19), _font).Width;
            }

            // An overhang up to 0.005 is treated as rounding noise. A trailing character classed
            // LineBreaksBefore may overhang by up to half of punctuationWidth. For example, with
            // maxWidth 100, testWidth 103 and punctuationWidth 8, the overhang 3 is at most 4, so
            // there is no overflow.
            bool overflow = testWidth - maxWidth > 0.005
                && !(punctuation == LineBreaksPunctuation.LineBreaksBefore && testWidth - maxWidth <= punctuationWidth / 2f);
            if (!overflow)
            {
                // The word is placed when no shape was found or the shape's wrapping style is
                // Inline, InFrontOfText, Behind or TopAndBottom.
                bool placeWord = shape.Bounds.IsEmpty;
                if (!placeWord)
                {
                    TextWrappingStyle style = shape.Format.ᜁ();
                    placeWord = style == TextWrappingStyle.Inline
                        || style == TextWrappingStyle.InFrontOfText
                        || style == TextWrappingStyle.Behind
                        || style == TextWrappingStyle.TopAndBottom;
                }
                if (placeWord)
                {
                    // In this case lineText is replaced by all of testText instead of having the
                    // word appended, and firstWord is cleared.
                    if (noBreak && (breakIndex > 0 || testText.Length == 1)
                        && punctuation == LineBreaksPunctuation.LineBreaksBefore
                        && testWidth - maxWidth <= punctuationWidth / 2f)
                    {
                        lineText.Length = 0;
                        lineText.Append(testText.ToString());
                        lineWidth = testWidth;
                        firstWord = false;
                        cursor.ᜁ(testText.Length - 1);
                    }
                    else
                    {
                        lineText.Append(word);
                        lineWidth = testWidth;
                    }

                    // The cursor calls that fetch the next word differ between the first word and
                    // later words.
                    if (firstWord)
                    {
                        cursor.ᜊ();
                        word = cursor.ᜄ();
                    }
                    else
                    {
                        cursor.ᜂ();
                        word = cursor.ᜉ().ToString();
                    }
                    continue;
                }
            }

            TextWrappingStyle wrapStyle = shape.Format.ᜁ();
            // A shape with any other wrapping style affects the line. If it ends inside the client
            // right edge, the page calculator is marked linked and its Spacing is set to the
            // shape's right edge. If it reaches past that edge and wrapping is allowed, the line
            // ends.
            if (wrapStyle != TextWrappingStyle.Inline
                && wrapStyle != TextWrappingStyle.InFrontOfText
                && wrapStyle != TextWrappingStyle.Behind
                && wrapStyle != TextWrappingStyle.TopAndBottom)
            {
                RectangleF clientBounds = Layout().ᜑ().ᜆ();
                if (shapeRight < clientBounds.Right)
                {
                    Layout().ᜫ().IsLinked = true;
                    double shapeLeft = shape.Bounds.Left;
                    // Rounding the shape width to six decimals keeps float noise out of the
                    // Spacing value, and the larger of the two right edges is used.
                    float shapeEnd = (float)(shapeLeft + Math.Round((double)shape.Bounds.Width, 6));
                    PageLayoutCalculator calculator = Layout().ᜫ();
                    calculator.Spacing = Math.Max(shape.Bounds.Right, shapeEnd);
                }
                else if (shapeRight > clientBounds.Right && !_wrapNone
                    && (testBounds.Left < shape.Bounds.Left || clientBounds.Left > shape.Bounds.Left))
                {
                    lineText.Append(BookmarkStart.b("", index19));
                    break;
                }
            }

            // StringTrimming.None ends the line at the first word that does not fit, and that word
            // is not added.
            if (GetTrimming() == StringTrimming.None)
                break;

            // This branch runs when testText holds more than the current word, or when the word is
            // a no-break word.
            if (testText.Length != word.Length || noBreak)
            {
                // With Character trimming on the first word, the loop retries once with testText
                // reset to lineText and the next character as the word.
                if (GetTrimming() == StringTrimming.Character && firstWord)
                {
                    firstWord = false;
                    testText.Length = 0;
                    testText.Append(lineText.ToString());
                    word = cursor.ᜉ().ToString();
                    continue;
                }

                string fittedText = lineText.ToString();
                // A no-break word that partly fits keeps the characters before the overflowing one
                // as the line.
                if (noBreak && breakIndex > 0)
                {
                    testText.Remove(testText.Length - 1, 1);
                    lineText = testText;
                    cursor.ᜁ(testText.Length);
                }
                else if (noBreak && fittedText.Length == 0 && breakIndex == 0)
                {
                    cursor.ᜁ(0);
                    result.faj = cursor.ᜈ();
                    remainderSet = true;
                }
                break;
            }

            // Split with a null separator splits on white space. Under Word trimming, or when the
            // text is a single word, the text from ᜅ() onward becomes faj.
            int wordCount = text.Split((char[])null).Length;
            if (GetTrimming() == StringTrimming.Word || wordCount == 1)
            {
                result.faj = text.Substring(cursor.ᜅ());
                if (word.StartsWith(BookmarkStart.b("", index19)))
                    lineText.Append(text.Substring(0, cursor.ᜅ()));
                break;
            }

            // Under the other trimming modes with several words, testText restarts from the next
            // character.
            firstWord = false;
            testText.Length = 0;
            word = cursor.ᜉ().ToString();
        }

        // The line is committed when it has text or when the page calculator was marked linked.
        // When ct.ᜀ(text, lineLength) is non-zero, the line grows by that many characters, but
        // only if the longer text still fits maxWidth. The measurer chosen depends on
        // Layout().byx().
        if (lineText.Length > 0 || Layout().ᜫ().IsLinked)
        {
            string lineString = lineText.ToString();
            int lineLength = lineString.Length;
            int extraLength = ct.ᜀ(text, lineLength);
            if (extraLength != 0)
            {
                string extendedText = text.Substring(0, lineLength + extraLength);
                float extendedWidth = Layout().byx()
                    ? Layout().MeasureString7(extendedText, _characterClass, null).Width
                    : Layout().MeasureStringWithFont(extendedText, _font, null).Width;
                if (extendedWidth <= maxWidth)
                {
                    lineString = extendedText;
                    cursor.ᜁ(cursor.ᜅ() + extraLength);
                }
            }
            while (cursor.ᜉ() == ' ')
            {
                cursor.ᜁ(cursor.ᜅ() + 1);
            }
            // The committed line is typed LastParagraphLine, and faj takes cursor.ᜈ() unless the
            // no-break case already set it.
            AddLine(result, lines, lineString, lineWidth, TextLineType.NewLineBreak | TextLineType.LastParagraphLine);
            if (!remainderSet)
                result.faj = cursor.ᜈ();
        }

        cursor.ᜀ();
        result.fai = lines.ToArray();
        lines.Clear();
        return result;
    }

    /// <summary>
    /// Appends a LineInfo and grows the block by one line height, widening it to the widest line.
    /// For example, a 120 x 24 block with line height 12 and a new 150-wide line becomes 150 x 36.
    /// Null arguments throw.
    /// </summary>
    private void AddLine(LineBlock block, List<LineInfo> lines, string text, float width, TextLineType lineType)
    {
        int index11 = 11;
        if (block == null)
            throw new ArgumentNullException(BookmarkStart.b("", index11));
        if (lines == null)
            throw new ArgumentNullException(BookmarkStart.b("", index11));
        if (text == null)
            throw new ArgumentNullException(BookmarkStart.b("", index11));

        LineInfo info = default(LineInfo);
        info.ᜀ = text;
        info.ᜁ = width;
        info.ᜂ = lineType;
        lines.Add(info);
        SizeF blockSize = block.ᜂ;
        blockSize.Height += GetLineHeight();
        blockSize.Width = Math.Max(blockSize.Width, width);
        block.ᜂ = blockSize;
    }

    /// <summary>
    /// Lines not flagged FirstParagraphLine lose their leading TextCursor.ezz characters, or
    /// trailing ones for right-to-left. Unless FormatFlags is exactly MeasureTrailingSpaces, the
    /// other end is trimmed too. A first-paragraph line for which TextCursor.ᜀ(text) is true
    /// becomes a single space instead. The width is measured again only if the length changed, and
    /// first-paragraph lines then get the indent added back.
    /// </summary>
    private LineInfo TrimLine(LineInfo line, bool isFirstLine)
    {
        string text = line.ᜀ;
        float width = line.ᜁ;
        bool notFirstParagraphLine = (line.ᜂ & TextLineType.FirstParagraphLine) == 0;
        bool leftToRight = _format == null || _format.FormatFlags != StringFormatFlags.DirectionRightToLeft;
        char[] spaces = TextCursor.ezz;

        if (notFirstParagraphLine)
        {
            text = leftToRight ? text.TrimStart(spaces) : text.TrimEnd(spaces);
        }

        bool trimTrailing = _format == null || _format.FormatFlags != StringFormatFlags.MeasureTrailingSpaces;
        if (trimTrailing)
        {
            if (!notFirstParagraphLine && TextCursor.ᜀ(text))
                text = new string(' ', 1);
            else
                text = leftToRight ? text.TrimEnd(spaces) : text.TrimStart(spaces);
        }

        if (text.Length != line.ᜀ.Length)
        {
            width = MeasureWidth(text);
            if (!notFirstParagraphLine)
                width += GetLineIndent(isFirstLine);
        }

        line.ᜀ = text;
        line.ᜁ = width;
        return line;
    }

    /// <summary>
    /// Gets the base width from the character class, or from MeasureTextBounds over an unbounded
    /// area. For a TextRange, the balance flag, ᜊ() or ᜆ() switch to MeasureRunSize, with ᜆ()
    /// measuring the upper-cased text. Outside the balance case, scaling and OffsetLength follow as
    /// in MeasureText. A run that covers its whole range from position 0 also gets the owner
    /// paragraph's ᜰ() added.
    /// </summary>
    private float MeasureWidth(string text)
    {
        SizeF textSize = _characterClass != null
            ? _characterClass.ᜃ(text)
            : MeasureTextBounds(text, _font, new SizeF(float.MaxValue, float.MaxValue), _format);
        float width = textSize.Width;

        TextRange range = (object)_paragraph as TextRange;
        if (range != null)
        {
            if (range.IsBalanceWidthCharOfSingleByteAndDoubleByte)
            {
                width = Layout().MeasureRunSize(range, text).Width;
            }
            else
            {
                CharacterFormatInfo formatInfo = (object)((FormatHolder)range.CharacterFormat).ᜀ() as CharacterFormatInfo;
                if (formatInfo.ᜊ())
                    width = Layout().MeasureRunSize(range, text).Width;
                else if (formatInfo.ᜆ())
                    width = Layout().MeasureRunSize(range, text.ToUpper()).Width;

                if (formatInfo.ᜂ() != 1f && formatInfo.ᜂ() > 0f)
                    width *= formatInfo.ᜂ();
                if (formatInfo.ᜉ() != 0f)
                    width = Layout().OffsetLength(width, text.Length, formatInfo.ᜉ());
            }

            if (range.StartPos == 0 && text == range.Text && range.OwnerParagraph != null)
            {
                sprἺ paragraphLayout = (object)((LayoutElement2)range.OwnerParagraph).ᜁ() as sprἺ;
                width += paragraphLayout.ᜰ();
            }
        }

        // A zero width for text longer than one character falls back to MeasureTextSize or
        // MeasureText, unless _wrapNone is set.
        if (width == 0 && !_wrapNone && text.Length > 1)
        {
            width = _characterClass != null
                ? MeasureTextSize(text, _characterClass).Width
                : MeasureText(text, _font).Width;
        }
        return width;
    }

    private float GetLineIndent(bool isFirstLine)
    {
        float indent = 0.0f;
        if (_format != null)
        {
            indent = _layoutArea.Width > 0f ? Math.Min(_layoutArea.Width, indent) : indent;
        }
        return indent;
    }

    /// <summary>
    /// Defaults to Word trimming when no format was given; LayoutLine uses this value to decide how
    /// an overflowing line ends.
    /// </summary>
    private StringTrimming GetTrimming()
    {
        return _format != null ? _format.Trimming : StringTrimming.Word;
    }
}
