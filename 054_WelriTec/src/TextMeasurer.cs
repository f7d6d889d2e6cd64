/*
 * Lays out a string as wrapped lines for a given Graphics, font and layout rectangle, and measures
 * text for that layout. BuildLayout stores its inputs in fields through Init, runs LayoutLines and
 * then Clear, so every measuring helper reads that shared state and is only meaningful between
 * Init and Clear. LayoutLines takes source lines from a TextScanner and hands each to LayoutLine,
 * which splits it into fragments by width, punctuation rules and the wrap shapes reported by
 * LayoutEngine. AppendLine then adds the fragments while the height allows, and CompleteLayout
 * gathers them and the unplaced text into the result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Text;
using System.Text.RegularExpressions;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

using System.Drawing.Drawing2D;

internal partial class TextMeasurer
{
    /// <summary>
    /// Marker strings in the text being laid out: LayoutLine rewrites SearchText to ReplaceText,
    /// treats a leading LeadText word and a PrefixText token specially, appends BreakMarker when a
    /// line must stop before a wrap shape, and measures GapText as the punctuation tolerance.
    /// </summary>
    private const string SearchText = "{search}";
    private const string ReplaceText = "{replace}";
    private const string BreakMarker = "{break}";
    private const string GapText = "{gap}";
    private const string LeadText = "{lead}";
    private const string PrefixText = "{prefix}";

    /// <summary>
    /// Per-call layout state set by Init; Clear resets formatText, textFont, format and tokenizer
    /// afterwards.
    /// </summary>
    private String formatText;
    private Font textFont;
    private ResolvedFont resolvedFont;

    private StringFormat format;
    private SizeF layoutArea;
    private TextScanner tokenizer;
    private Graphics graphics;
    private FontResolver layoutEngine;
    /// <summary>
    /// When false, LayoutLine may end a line with BreakMarker before an in-flow wrap shape, and
    /// MeasureWidth retries a zero width with a full measurement.
    /// </summary>
    private bool wrapText;
    /// <summary>
    /// When this is a TextRange, widths are adjusted for its caps, scaling, character spacing and
    /// first-line indent; it is also passed to the wrap-shape lookup as a LayoutElement2.
    /// </summary>
    private IHasIdentity currentElement;
    private Regex chineseRegex;
    private Regex graphicRegex;
    private Regex greekRegex;

    internal FontResolver LayoutEngine
    {
        get { return layoutEngine; }
        set { layoutEngine = value; }
    }

    internal bool WrapText
    {
        set { wrapText = value; }
    }

    internal IHasIdentity CurrentElement
    {
        set { currentElement = value; }
    }

    public TextMeasurer()
    {
        // The three patterns are compiled once here; NeedsWordBreak reports a token as breakable
        // when any of them matches.
        chineseRegex = new Regex(TextReIni.CalCharWidth);
        graphicRegex = new Regex(TextReIni.imageString);
        greekRegex = new Regex(TextReIni.greekString);

    }

    /// <summary>
    /// Clear disposes the StringFormat passed in, so the caller must not use that object after this
    /// call.
    /// </summary>
    public LineLayout BuildLayout(String text, Graphics graphics, Font textFont, StringFormat format, SizeF layoutArea)
    {
        Init(text, graphics, textFont, format, layoutArea);
        LineLayout layout = LayoutLines();
        Clear();

        return layout;
    }

    /// <summary>
    /// Same as the other overload, but a ResolvedFont, when given, takes precedence over textFont
    /// for every measurement and for the line height.
    /// </summary>
    public LineLayout BuildLayout(String text, Graphics graphics, Font textFont, ResolvedFont resolvedFont, StringFormat format, SizeF layoutArea)
    {
        Init(text, graphics, textFont, resolvedFont, format, layoutArea);
        LineLayout layout = LayoutLines();

        Clear();

        return layout;
    }

    /// <summary>
    /// Measures the full ink bounds of the text on one line with the unbounded rectangle, using the
    /// graphics and format from Init. The range is set on the shared format object itself, not on a
    /// copy.
    /// </summary>
    public Size MeasureTextSize(String text, Font textFont)
    {
        RectangleF textRect = new RectangleF();
        StringFormat tempFormat;
        int maxLength;
        Region[] region;
        String textString;
        int lens, pos;
        RectangleF bounds;
        float boundsWidth;
        float boundsHeight;

        if (string.IsNullOrEmpty(text))
        {
            return Size.Empty;
        }

        textRect = new RectangleF();
        tempFormat = format;
        // Longer text is measured in slices of at most this many characters; slice widths are
        // summed and the tallest slice height is kept.
        maxLength = 20000;
        region = null;

        if (text.Length <= maxLength)
        {
            tempFormat.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, text.Length) });
            region = graphics.MeasureCharacterRanges(text, textFont, new Rectangle(0, 0, int.MaxValue, int.MaxValue), tempFormat);
            textRect = region[0].GetBounds(graphics);
            // The left and top offsets of the bounds are added once more as padding on the far
            // side, e.g. X = 2 and Width = 50 give 54.
            textRect.Width += 2f * textRect.X;
            textRect.Height += 2f * textRect.Y;
        }
        else
        {
            textString = String.Empty;
            lens = text.Length;
            pos = 0;
            bounds = new RectangleF();

            while (true)
            {
                // The final slice is whatever remains; e.g. 45000 characters give slices of 20000,
                // 20000 and 5000.
                bool lastPart = lens <= maxLength;
                textString = text.Substring(pos, lastPart ? lens : maxLength);
                tempFormat.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, textString.Length) });
                region = graphics.MeasureCharacterRanges(textString, textFont, new Rectangle(0, 0, int.MaxValue, int.MaxValue), tempFormat);
                bounds = region[0].GetBounds(graphics);
                boundsWidth = textRect.Width + bounds.Width;
                boundsHeight = bounds.Height > textRect.Height ? bounds.Height : textRect.Height;
                textRect = new RectangleF(textRect.Location, new SizeF(
                    boundsWidth, boundsHeight));
                // Each slice adds its own left offset twice, so every slice boundary carries the
                // same padding as a single measurement.
                textRect.Width += 2f * bounds.X;
                if (lastPart)
                    break;
                // The region of the last slice is not disposed here but by the shared disposal
                // after the loop.
                region[0].Dispose();
                pos += textString.Length;
                lens -= textString.Length;
            }
        }

        if (region != null)
        {
            region[0].Dispose();
            region = null;
        }

        // For a text range, horizontal scaling multiplies the width (e.g. 0.5 halves 80 to 40) and
        // non-zero character spacing is applied through LayoutEngine, both after measuring.
        if (currentElement is TextRange)
        {
            TextRange range = currentElement as TextRange;
            CharacterFormatAdapter adapter = ((IContentProvider)range.CharacterFormat).Format as CharacterFormatAdapter;
            if (adapter.GetTextScale() != 1f && adapter.GetTextScale() > 0f)
            {
                textRect.Width = textRect.Width * adapter.GetTextScale();
            }
            if (adapter.GetCharacterSpacing() != 0f)
            {
                SizeF spacedSize = LayoutEngine.OffsetWidth(textRect.Size, text.Length, adapter.GetCharacterSpacing());
                textRect.Width = spacedSize.Width;
            }
        }

        // Rounds up both dimensions so callers compare against whole-pixel sizes.
        return Size.Ceiling(textRect.Size);
    }

    /// <summary>
    /// Measures with the given layout area and format so line wrapping inside MeasureString is
    /// honoured; text beyond 20000 characters is sliced as in MeasureTextSize.
    /// </summary>
    internal SizeF MeasureWrappedSize(string text, Font textFont, SizeF layoutArea, StringFormat format)
    {
        int maxLength;
        RectangleF textRect;
        SizeF size;
        String textString;
        RectangleF bounds;
        float width;
        float height;

        if (string.IsNullOrEmpty(text))
        {
            return SizeF.Empty;
        }

        maxLength = 20000;
        if (text.Length <= maxLength)
        {
            return graphics.MeasureString(text, textFont, layoutArea, format);
        }

        int lens = text.Length;
        int pos = 0;
        textString = String.Empty;
        textRect = new RectangleF();
        bounds = new RectangleF();
        width = 0.0f;
        height = 0.0f;
        size = new SizeF();

        while (true)
        {
            bool lastPart = lens <= maxLength;
            textString = text.Substring(pos, lastPart ? lens : maxLength);
            size = graphics.MeasureString(textString, textFont, layoutArea, format);
            // The slice rectangle always starts at the accumulated rectangle's location, which
            // stays at the origin.
            bounds = new RectangleF(textRect.Location, size);
            width = textRect.Width + bounds.Width;
            height = bounds.Height > textRect.Height ? bounds.Height : textRect.Height;

            textRect = new RectangleF(textRect.Location, new SizeF(
                width, height));
            textRect.Width += 2f * bounds.X;
            if (lastPart)
                return textRect.Size;
            pos += textString.Length;
            lens -= textString.Length;
        }
    }

    /// <summary>
    /// Uses the resolved font's own metrics instead of GDI+; empty text or a missing font yields a
    /// zero size.
    /// </summary>
    public Size MeasureWithMetrics(String text, ResolvedFont resolvedFont)
    {
        if (String.IsNullOrEmpty(text) || resolvedFont == null)
            return new Size();

        return Size.Ceiling(resolvedFont.MeasureString(text));
    }

    /// <summary>
    /// Stores the inputs for the layout helpers and starts a fresh scanner over the text; text and
    /// font are required.
    /// </summary>
    private void Init(String text, Graphics graphics, Font textFont, StringFormat format, SizeF layoutArea)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (textFont == null)
            throw new ArgumentNullException("textFont");

        this.formatText = text;
        this.graphics = graphics;
        this.textFont = textFont;
        this.format = format;
        this.layoutArea = layoutArea;

        tokenizer = new TextScanner(text);
    }

    private void Init(String text, Graphics graphics, Font textFont, ResolvedFont resolvedFont, StringFormat format, SizeF layoutArea)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        // Either font suffices here because every measurement prefers resolvedFont and falls back
        // to textFont.
        if (textFont == null && resolvedFont == null)
            throw new ArgumentNullException("textFont");

        this.formatText = text;
        this.graphics = graphics;
        this.textFont = textFont;
        this.resolvedFont = resolvedFont;
        this.format = format;
        this.layoutArea = layoutArea;
        this.tokenizer = new TextScanner(text);
    }

    /// <summary>
    /// Walks source lines from the tokenizer, laying out each and appending it to the result until
    /// the height runs out or a line leaves text behind.
    /// </summary>
    private LineLayout LayoutLines()
    {
        LineLayout result = new LineLayout();
        List<TextFragment> fragments = new List<TextFragment>();
        String lineText = tokenizer.PeekLine();
        float indent = GetLineIndent(true);

        while (lineText != null)
        {
            LineLayout line = LayoutLine(lineText, indent);
            // When the first line spans the whole text, that line's own layout is returned as is,
            // skipping AppendLine and CompleteLayout.
            if (tokenizer.Length == lineText.Length)
                return line;

            if (!line.IsEmpty())
            {
                int consumed = 0;
                bool fits = AppendLine(result, line, fragments, out consumed);
                if (!fits)
                {
                    // On overflow the scanner advances past the characters of the fragments that
                    // were placed, so AtEnd in CompleteLayout reflects what is left.
                    tokenizer.ReadChars(consumed);
                    break;
                }
                if (tokenizer.Length == tokenizer.Position)
                    break;
            }

            // A line with leftover text ends the layout; the leftover is not fed back as the next
            // line.
            if (line.RemainingText != null && line.RemainingText.Length > 0)
                break;

            tokenizer.ReadLine();
            lineText = tokenizer.PeekLine();
            indent = GetLineIndent(false);
        }

        CompleteLayout(result, fragments);
        return result;
    }

    /// <summary>
    /// Adds the line's fragments to the shared list one by one, growing the result width to the
    /// widest fragment and the height by LineHeight per fragment. Returns false when the area
    /// height is reached; consumed counts the characters of the fragments that were added.
    /// </summary>
    private bool AppendLine(LineLayout result, LineLayout line, List<TextFragment> fragments, out int consumed)
    {
        if (result == null)
            throw new ArgumentNullException("result");
        if (line == null)
            throw new ArgumentNullException("line");
        if (fragments == null)
            throw new ArgumentNullException("fragments");

        bool fits = true;
        // Partial lines are allowed unless the format flags are exactly LineLimit; a null format
        // never allows them.
        bool allowPartial = format == null ? false : format.FormatFlags != StringFormatFlags.LineLimit;
        float height = result.Size.Height;
        float maxHeight = layoutArea.Height;
        consumed = 0;

        if (line.Fragments != null)
        {
            for (int i = 0; i < line.Fragments.Length; i++)
            {
                float newHeight = height + line.LineHeight;
                // Without partial lines a fragment that would cross the bottom is dropped, e.g.
                // height 24, line height 12 and area height 30 give 36 > 30 and stop before
                // adding.
                if (maxHeight > 0f && newHeight > maxHeight && !allowPartial)
                {
                    fits = false;
                    break;
                }

                TextFragment fragment = line.Fragments[i];
                consumed += fragment.Text.Length;
                // Only the first fragment in the whole list gets the first-line indent when its
                // width is recomputed.
                fragment = TrimFragment(fragment, fragments.Count == 0);
                fragments.Add(fragment);
                SizeF size = result.Size;
                size.Width = Math.Max(size.Width, fragment.Width);
                result.Size = size;

                // With partial lines the crossing fragment is still added; with clipping, the same
                // numbers give overflow 6 and height 24 + 12 - 6 = 30, so the height stops at the
                // area bottom.
                if (newHeight >= maxHeight && maxHeight > 0f && allowPartial)
                {
                    // Clipping applies unless the flags are exactly NoClip; a null format clips.
                    bool clip = format == null ? true : format.FormatFlags != StringFormatFlags.NoClip;
                    if (clip)
                    {
                        float overflow = newHeight - maxHeight;
                        height += line.LineHeight - overflow;
                    }
                    else
                    {
                        height = newHeight;
                    }
                    fits = false;
                    break;
                }

                height = newHeight;
            }
        }

        // The accumulated height is written back only when it changed.
        if (height != result.Size.Height)
        {
            SizeF size = result.Size;
            size.Height = height;
            result.Size = size;
        }

        return fits;
    }

    /// <summary>
    /// Moves the gathered fragments into the layout, sets the line height and, when the scanner has
    /// not reached the end, stores the text after the first fragment's length with leading
    /// whitespace trimmed as remaining text.
    /// </summary>
    private void CompleteLayout(LineLayout layout, List<TextFragment> fragments)
    {
        if (layout == null)
            throw new ArgumentNullException("layout");
        if (fragments == null)
            throw new ArgumentNullException("fragments");

        layout.Fragments = fragments.ToArray();
        layout.LineHeight = GetLineHeight();
        if (!tokenizer.AtEnd)
        {
            int start = fragments[0].Text.Length;
            layout.RemainingText = formatText.Substring(start, formatText.Length - start).TrimStart(TextScanner.WhitespaceChars);
        }
        // The list is emptied so no fragment stays referenced after the layout is built.
        fragments.Clear();
    }

    /// <summary>
    /// Ends a BuildLayout call; the format is disposed here, which is why it is owned by this class
    /// once passed in.
    /// </summary>
    private void Clear()
    {
        textFont = null;

        if (format != null)
        {
            format.Dispose();
            format = null;
        }

        if (tokenizer != null)
        {
            tokenizer.Close();
            tokenizer = null;
        }

        formatText = null;
    }

    /// <summary>
    /// Prefers the resolved font's height, then the GDI+ font height, and gives 0 when neither is
    /// set.
    /// </summary>
    private float GetLineHeight()
    {
        if (resolvedFont != null)
            return resolvedFont.GetHeight();
        if (textFont != null)
            return textFont.Height;
        return 0f;
    }

    /// <summary>
    /// True as soon as one character lies above U+00FF, outside the Latin-1 range.
    /// </summary>
    internal bool ContainsWideChar(string str)
    {
        int size = str.Length;
        bool b = false;
        for (int index = 0; index < size; index++)
        {
            if (str[index] > '\xff')
            {
                b = true;
                break;
            }
        }

        return b;
    }

    internal bool NeedsWordBreak(String text)
    {
        return chineseRegex.IsMatch(text) || graphicRegex.IsMatch(text) || greekRegex.IsMatch(text);
    }

    /// <summary>
    /// Lays out one source line. If the whole line plus indent fits and no wrap shape overlaps the
    /// text's rectangle at the layout-area origin, it becomes one fragment flagged NewLine and
    /// LastLine. Otherwise tokens are gathered into a candidate string and accepted while they fit,
    /// and the rest is left as RemainingText.
    /// </summary>
    private LineLayout LayoutLine(string text, float indent)
    {
        if (text == null)
            throw new ArgumentNullException("text");

        text = text.Replace(SearchText, ReplaceText);
        LineLayout result = new LineLayout();
        result.LineHeight = GetLineHeight();
        List<TextFragment> fragments = new List<TextFragment>();
        float maxWidth = layoutArea.Width;
        float width = MeasureWidth(text) + indent;
        Measure2 style = Measure2.LastLine;
        bool firstToken = true;
        bool readAll = false;
        PointF origin = LayoutEngine.GetLayoutArea().GetBounds().Location;

        Size textSize = resolvedFont != null ? MeasureWithMetrics(text, resolvedFont) : MeasureTextSize(text, textFont);
        WrapShape cell = LayoutEngine.GetActiveItem().FindTopLayoutItem(new RectangleF(origin, textSize), currentElement as LayoutElement2);

        if (maxWidth > 0f && width <= maxWidth && cell.Bounds.IsEmpty)
        {
            AddFragment(result, fragments, text, width, Measure2.NewLine | style);
        }
        else
        {
            StringBuilder line = new StringBuilder();
            StringBuilder candidate = new StringBuilder();
            width = indent;
            TextScanner reader = new TextScanner(text);
            string token = reader.PeekWord();

            // A leading LeadText word that is not the whole line is skipped by one character and
            // joined to the next word, so the two are measured as one token.
            if (token.Length != reader.Length && token == LeadText)
            {
                reader.Position = reader.Position + 1;
                token = LeadText + reader.PeekWord();
            }

            while (token != null)
            {
                bool breakable = NeedsWordBreak(token);
                int splitIndex = 0;

                // Breakable tokens are added one character at a time; splitIndex records the first
                // character that pushes the candidate past maxWidth and stays 0 if none does or
                // the very first does.
                if (breakable)
                {
                    for (int i = 0; i < token.Length; i++)
                    {
                        candidate.Append(token.Substring(i, 1));
                        if (MeasureWidth(candidate.ToString()) > maxWidth)
                        {
                            splitIndex = i;
                            break;
                        }
                    }
                }
                else
                {
                    candidate.Append(token);
                }

                // The candidate is measured at the layout-area origin and tested against the
                // topmost wrap shape there; right is the candidate's right edge extended by the
                // shape's width.
                PointF location = LayoutEngine.GetLayoutArea().GetBounds().Location;
                Size candidateSize = resolvedFont != null
                    ? MeasureWithMetrics(candidate.ToString(), resolvedFont)
                    : MeasureTextSize(candidate.ToString(), textFont);
                RectangleF candidateRect = new RectangleF(location, new SizeF(candidateSize.Width, candidateSize.Height));
                WrapShape candidateCell = LayoutEngine.GetActiveItem().FindTopLayoutItem(candidateRect, currentElement as LayoutElement2);
                float right = candidateRect.Right + candidateCell.Bounds.Width;
                float candidateWidth = MeasureWidth(candidate.ToString());
                char lastChar = candidate[candidate.Length - 1];
                LineBreaksPunctuation charType = PunctuationRules.GetLineBreakPunctuation(lastChar);
                bool isPunctuation = char.IsPunctuation(lastChar);
                // Punctuation may overhang by up to half the width of GapText when the character
                // is classed LineBreaksBefore.
                float tolerance = 0f;
                if (isPunctuation)
                {
                    tolerance = resolvedFont != null
                        ? MeasureWithMetrics(GapText, resolvedFont).Width
                        : MeasureTextSize(GapText, textFont).Width;
                }

                // A candidate fits when it exceeds maxWidth by at most 0.005, e.g. 100.004 against
                // 100, or by at most half the tolerance for LineBreaksBefore punctuation, e.g. 103
                // against 100 with a tolerance of 8.
                bool withinWidth = !(candidateWidth - maxWidth > 0.005)
                    || (charType == LineBreaksPunctuation.LineBreaksBefore && candidateWidth - maxWidth <= tolerance / 2f);

                // A fitting candidate is accepted only if no wrap shape lies there or the shape is
                // one text does not flow around.
                if (withinWidth && (candidateCell.Bounds.IsEmpty || IsOutOfFlow(candidateCell)))
                {
                    // A split breakable token whose last character is overhanging punctuation
                    // replaces the whole line with the candidate and switches to
                    // character-by-character reading.
                    if (breakable && (splitIndex > 0 || candidate.Length == 1)
                        && charType == LineBreaksPunctuation.LineBreaksBefore && candidateWidth - maxWidth <= tolerance / 2f)
                    {
                        line.Length = 0;
                        line.Append(candidate.ToString());
                        width = candidateWidth;
                        firstToken = false;
                        reader.Position = candidate.Length - 1;
                    }
                    else
                    {
                        line.Append(token);
                        width = candidateWidth;
                    }

                    // After a switch to character mode the reader advances one character at a
                    // time; otherwise it advances by whole words.
                    if (!firstToken)
                    {
                        reader.ReadChar();
                        token = reader.PeekChar().ToString();
                    }
                    else
                    {
                        reader.ReadWord();
                        token = reader.PeekWord();
                    }
                    continue;
                }

                // An in-flow wrap shape blocks the candidate: if the extended right edge is still
                // inside the area, the active item is marked linked and its Spacing is set to the
                // shape's right edge.
                if (!IsOutOfFlow(candidateCell))
                {
                    if (right < LayoutEngine.GetLayoutArea().GetBounds().Right)
                    {
                        LayoutEngine.GetActiveItem().IsLinked = true;
                        float wrapRight = (float)(candidateCell.Bounds.Left + Math.Round((double)candidateCell.Bounds.Width, 6));
                        PageLayoutCalculator calculator = LayoutEngine.GetActiveItem();
                        calculator.Spacing = Math.Max(candidateCell.Bounds.Right, wrapRight);
                    }
                    else if (right > LayoutEngine.GetLayoutArea().GetBounds().Right && !wrapText
                        && (candidateRect.Left < candidateCell.Bounds.Left
                            || LayoutEngine.GetLayoutArea().GetBounds().Left > candidateCell.Bounds.Left))
                    {
                        // Past the area's right edge, with wrapping off and the candidate or area
                        // starting left of the shape, the line ends with BreakMarker.
                        line.Append(BreakMarker);
                        break;
                    }
                }

                // From here on the candidate did not fit; with no trimming the line ends with what
                // was accepted.
                if (GetTrimming() == StringTrimming.None)
                    break;

                // The first word alone does not fit. With word trimming or a single-word line, the
                // rest of the text from the reader position becomes RemainingText; otherwise
                // layout continues one character at a time.
                if (candidate.Length == token.Length && !breakable)
                {
                    // Split with a null separator splits on whitespace, so this counts the words
                    // of the line.
                    int wordCount = text.Split(null).Length;
                    if (GetTrimming() == StringTrimming.Word || wordCount == 1)
                    {
                        result.RemainingText = text.Substring(reader.Position);
                        if (token.StartsWith(PrefixText))
                        {
                            line.Append(text.Substring(0, reader.Position));
                        }
                        break;
                    }

                    firstToken = false;
                    candidate.Length = 0;
                    token = reader.PeekChar().ToString();
                    continue;
                }

                // Character trimming on the first overflow restarts the candidate from the
                // accepted line and continues character by character.
                if (GetTrimming() == StringTrimming.Character && firstToken)
                {
                    firstToken = false;
                    candidate.Length = 0;
                    candidate.Append(line.ToString());
                    token = reader.PeekChar().ToString();
                    continue;
                }

                string lineText = line.ToString();
                // For a split breakable token the overflowing character is dropped and the line
                // becomes the candidate; the reader is set to the candidate's length, which counts
                // from the start of the line.
                if (breakable && splitIndex > 0)
                {
                    candidate.Remove(candidate.Length - 1, 1);
                    lineText = candidate.ToString();
                    line = candidate;
                    reader.Position = candidate.Length;
                    break;
                }

                // Nothing fits and no split point was found, so the whole line becomes remaining
                // text and readAll keeps that value from being overwritten.
                if (breakable && lineText.Length == 0 && splitIndex == 0)
                {
                    reader.Position = 0;
                    result.RemainingText = reader.ReadToEnd();
                    readAll = true;
                }
                break;
            }

            // A fragment is emitted when text was accepted, or when a wrap shape linked the active
            // item even with an empty line.
            if (line.Length > 0 || LayoutEngine.GetActiveItem().IsLinked)
            {
                string fragmentText = line.ToString();
                int fragmentLength = fragmentText.Length;
                // Extends the fragment by the characters punctuation rules keep on this line, and
                // keeps the extension only if the longer text still fits maxWidth.
                int extraLength = PunctuationRules.FindLineBreakIndex(text, fragmentLength);
                if (extraLength != 0)
                {
                    string extendedText = text.Substring(0, fragmentLength + extraLength);
                    float extendedWidth = LayoutEngine.GetUsePsConversion()
                        ? LayoutEngine.MeasureText(extendedText, resolvedFont, null).Width
                        : LayoutEngine.MeasureFormattedText(extendedText, textFont, null).Width;
                    if (extendedWidth <= maxWidth)
                    {
                        fragmentText = extendedText;
                        reader.Position = reader.Position + extraLength;
                    }
                }

                // Spaces at the break are consumed so the remaining text does not start with them.
                while (reader.PeekChar() == ' ')
                {
                    reader.Position = reader.Position + 1;
                }

                AddFragment(result, fragments, fragmentText, width, Measure2.NewLine | Measure2.Wrapped);
                if (!readAll)
                {
                    result.RemainingText = reader.ReadToEnd();
                }
            }

            reader.Close();
        }

        result.Fragments = fragments.ToArray();
        fragments.Clear();
        return result;
    }

    /// <summary>
    /// True for the four wrap styles around which text is not wrapped, so LayoutLine ignores such
    /// shapes when a candidate fits.
    /// </summary>
    private static bool IsOutOfFlow(WrapShape cell)
    {
        TextWrappingStyle wrappingStyle = cell.Format.WrapStyle;
        return wrappingStyle == TextWrappingStyle.Inline
            || wrappingStyle == TextWrappingStyle.InFrontOfText
            || wrappingStyle == TextWrappingStyle.Behind
            || wrappingStyle == TextWrappingStyle.TopAndBottom;
    }

    /// <summary>
    /// Each fragment adds one line height to the layout and widens it to the widest fragment.
    /// </summary>
    private void AddFragment(LineLayout layout, List<TextFragment> fragments, string text, float width, Measure2 style)
    {
        if (layout == null)
            throw new ArgumentNullException("layout");
        if (fragments == null)
            throw new ArgumentNullException("fragments");
        if (text == null)
            throw new ArgumentNullException("text");

        TextFragment fragment = new TextFragment();
        fragment.Text = text;
        fragment.Width = width;
        fragment.Style = style;
        fragments.Add(fragment);

        SizeF size = layout.Size;
        size.Height += GetLineHeight();
        size.Width = Math.Max(size.Width, width);
        layout.Size = size;
    }

    /// <summary>
    /// Strips whitespace from a fragment according to the format flags and re-measures it when its
    /// length changed.
    /// </summary>
    private TextFragment TrimFragment(TextFragment fragment, bool isFirst)
    {
        string text = fragment.Text;
        float width = fragment.Width;
        // Fragments not flagged LastLine lose leading whitespace in left-to-right text and
        // trailing whitespace in right-to-left text.
        bool notLastLine = (fragment.Style & Measure2.LastLine) == 0;
        bool leftToRight = format == null ? true : format.FormatFlags != StringFormatFlags.DirectionRightToLeft;
        char[] whitespace = TextScanner.WhitespaceChars;

        if (notLastLine)
        {
            text = leftToRight ? text.TrimStart(whitespace) : text.TrimEnd(whitespace);
        }

        // Trailing space trimming applies unless the flags are exactly MeasureTrailingSpaces; a
        // blank last line keeps one space so it still has a width.
        bool trimSpaces = format == null ? true : format.FormatFlags != StringFormatFlags.MeasureTrailingSpaces;
        if (trimSpaces)
        {
            if ((fragment.Style & Measure2.LastLine) != 0 && TextScanner.IsBlank(text))
            {
                text = new string(' ', 1);
            }
            else
            {
                text = leftToRight ? text.TrimEnd(whitespace) : text.TrimStart(whitespace);
            }
        }

        if (text.Length != fragment.Text.Length)
        {
            width = MeasureWidth(text);
            // Only LastLine fragments get the line indent back after re-measuring, because only
            // their width included it.
            if ((fragment.Style & Measure2.LastLine) != 0)
            {
                width += GetLineIndent(isFirst);
            }
        }

        fragment.Text = text;
        fragment.Width = width;
        return fragment;
    }

    /// <summary>
    /// Measures one-line width with the resolved font, or with MeasureWrappedSize over an unbounded
    /// area, then applies the current text range's formatting.
    /// </summary>
    private float MeasureWidth(string text)
    {
        SizeF size = resolvedFont != null
            ? resolvedFont.MeasureString(text)
            : MeasureWrappedSize(text, textFont, new SizeF(float.MaxValue, float.MaxValue), format);
        float width = size.Width;

        TextRange range = currentElement as TextRange;
        if (range != null)
        {
            // Ranges that balance single- and double-byte widths, and small-caps ranges, are
            // measured by LayoutEngine; all-caps text is measured upper-cased.
            if (range.IsBalanceWidthCharOfSingleByteAndDoubleByte)
            {
                width = LayoutEngine.MeasureText(range, text).Width;
            }
            else
            {
                CharacterFormatAdapter adapter = ((IContentProvider)range.CharacterFormat).Format as CharacterFormatAdapter;
                if (adapter.IsSmallCaps())
                {
                    width = LayoutEngine.MeasureText(range, text).Width;
                }
                else if (adapter.IsAllCaps())
                {
                    width = LayoutEngine.MeasureText(range, text.ToUpper()).Width;
                }

                // Scaling and spacing are applied to the measured width here, not inside the caps
                // measurements above.
                if (adapter.GetTextScale() != 1f && adapter.GetTextScale() > 0f)
                {
                    width *= adapter.GetTextScale();
                }

                if (adapter.GetCharacterSpacing() != 0f)
                {
                    width = LayoutEngine.OffsetValue(width, text.Length, adapter.GetCharacterSpacing());
                }
            }

            // When the text is the whole range starting at position 0 in a paragraph, the
            // paragraph's first-line indent is added.
            if (range.StartPos == 0 && text == range.Text && range.OwnerParagraph != null)
            {
                ParagraphLayoutInfo paragraphFormat = ((IHasIdentity)range.OwnerParagraph).Identity() as ParagraphLayoutInfo;
                width += paragraphFormat.GetFirstLineIndent();
            }
        }

        // A zero width for text longer than one character, with wrapping off, is measured again
        // with the ink-bounds measurement.
        if (width == 0f && !wrapText && text.Length > 1)
        {
            width = resolvedFont != null
                ? MeasureWithMetrics(text, resolvedFont).Width
                : MeasureTextSize(text, textFont).Width;
        }

        return width;
    }

    private float GetLineIndent(bool firstLine)
    {
        float indent = 0f;
        if (format == null)
            return indent;

        // A positive layout width caps the indent at that width.
        indent = layoutArea.Width > 0f ? Math.Min(layoutArea.Width, indent) : indent;
        return indent;
    }

    /// <summary>
    /// A null format behaves as word trimming.
    /// </summary>
    private StringTrimming GetTrimming()
    {
        if (format == null)
            return StringTrimming.Word;
        return format.Trimming;
    }
}
