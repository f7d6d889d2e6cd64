/*
 * Breaks a string into lines that fit a width and height using GDI+ measurement, adjusting widths
 * for a hosting text range's scale and spacing and steering around shapes reported by the layout
 * context. Measure stores the inputs, runs LayoutLines and then releases them. LayoutLines pulls
 * the text paragraph by paragraph from a TextScanner, breaks each paragraph with LayoutParagraph,
 * and gathers the lines with AppendLines until the height runs out or text is left over.
 * MeasureWidth and MeasureSize do all the measuring, and both read the shared _graphics, _font,
 * _format, _host and _compact state. The layout context must be attached first, because paragraph
 * layout queries it for every token.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;

internal class TextMeasurer
{
    /// <summary>
    /// Full text of the current Measure call; Release sets it back to null.
    /// </summary>
    private string _text;
    private Font _font;
    private StringFormat _format;
    private SizeF _layoutSize;
    /// <summary>
    /// Scanner over the whole text. LayoutLines advances it as paragraphs are consumed, and
    /// FinishLines checks it to decide whether any text remains.
    /// </summary>
    private TextScanner _reader;
    private Graphics _graphics;
    private LayoutContext2 _layout;
    /// <summary>
    /// When set, MeasureWidth does not fall back to MeasureSize for zero widths, and the
    /// shape-overflow break in LayoutParagraph is skipped.
    /// </summary>
    private bool _compact;
    /// <summary>
    /// When the host is a WelriTec.Fields.TextRange, its character format changes every measured
    /// width.
    /// </summary>
    private IIndexable _host;

    /// <summary>
    /// The three patterns are built once per instance and used only by IsSpecialText.
    /// </summary>
    private Regex _specialPattern1 = new Regex(Spire.CompoundFile.Doc.ClipboardData.b("അ󠋘󠒃󠔲󠃙󠕂󠕴󠎦󠖄󠕆󠎘󠒆󠈎󠉢󠛍󠍮󠘆󠋌󠉈󠌊󠍀󠍎󠕌󠓚󠕨󠕆󠃌󠗌󠛤󠏪󠂑󠍼󠔋󠄟󠈒󠎎󠍷󠁳󠋚󠔪󠓠󠒗󠄃󠈗󠄶󠇞󠘑󠈬󠉇󠑅󠉒󠛲󠓠󠐚󠕨󠛨󠔡󠏅󠔯󠎖󠈬󠀃󠑤󠏑󠍑󠅪󠊓󠓪󠂑󠛸󠈷󠒦", 5));
    private Regex _specialPattern2 = new Regex(Spire.CompoundFile.Doc.ClipboardData.b("అ󠁬󠕐󠄴󠈥󠄏󠂱󠚛󠈽󠇱󠄷󠇷󠍪󠂵󠙀󠘶󠚖󠊲󠘟󠊹󠂯󠒪󠗤󠚥󠛰󠘍󠗟󠘧󠈑󠇰󠓪󠐢󠕳󠕹󠖌󠃀󠑂󠙆󠌪󠔛󠉝󠙤󠄪󠙠󠓴󠑓󠑗󠗲󠊜󠗘󠋚󠃴󠒂󠉶󠌹󠓴󠍩󠎚󠛻󠊵󠓲󠚤󠗎󠀍󠑨󠀏󠑭󠄓󠘊󠚚󠍨󠋕󠎨󠝎", 5));
    private Regex _specialPattern3 = new Regex(Spire.CompoundFile.Doc.ClipboardData.b("അ󠗨󠔜󠚘󠋦󠁡󠄕󠒬󠒓󠏳󠇥󠕪󠁛󠐱󠐶󠌜󠄭󠏁󠛑󠍦󠍒󠋇󠛀󠄸󠊗󠌯󠀇󠛇󠏭󠐧󠕰󠄞󠂲󠜭󠈃󠎷󠍴󠝠󠎯󠘹󠒟󠏸󠙋󠌚󠍥󠙯󠎳󠕱󠜻󠜭󠐈󠐛󠈖󠒍󠎚󠈍󠓆󠙀󠄸󠇂󠕟󠔔󠏜󠂭󠍗󠗭󠊠󠓋󠈂󠚘󠓇󠟐󠉀󠉁󠍪󠄆󠏦󠉝󠈘󠛫󠅎󠁵󠍻", 5));

    /// <summary>
    /// LayoutSize and LayoutParagraph call this on every measurement, so a context must be set
    /// before Measure runs.
    /// </summary>
    internal LayoutContext2 Layout()
    {
        return _layout;
    }

    internal void Layout(LayoutContext2 layout)
    {
        _layout = layout;
    }

    internal void IsCompact(bool compact)
    {
        _compact = compact;
    }

    internal void AttachHost(IIndexable host)
    {
        _host = host;
    }

    /// <summary>
    /// Measure takes ownership of the font and format: Release disposes both before the result is
    /// returned, so callers must not reuse them.
    /// </summary>
    public LineInfo Measure(string text, Graphics graphics, Font font, StringFormat format, SizeF layoutSize)
    {
        Initialize(text, graphics, font, format, layoutSize);
        LineInfo result = LayoutLines();
        Release();
        return result;
    }

    /// <summary>
    /// Relies on _graphics and _format from Initialize. The whole string is measured as one
    /// character range inside an unbounded rectangle.
    /// </summary>
    public Size MeasureSize(string text, Font font)
    {
        Region[] regions = null;
        RectangleF bounds = default(RectangleF);

        if (string.IsNullOrEmpty(text))
        {
            return Size.Empty;
        }

        CharacterRange[] ranges = new CharacterRange[1];
        ranges[0] = new CharacterRange(0, text.Length);
        StringFormat format = _format;
        format.SetMeasurableCharacterRanges(ranges);
        regions = _graphics.MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
        bounds = regions[0].GetBounds(_graphics);
        // Adds the left and top offsets a second time so the margin is counted on both sides. For
        // example, X = 2 and Width = 50 give a width of 54.
        bounds.Width += 2f * bounds.X;
        bounds.Height += 2f * bounds.Y;

        if (regions != null)
        {
            regions[0].Dispose();
            regions = null;
        }

        if (_host != null && _host is WelriTec.Fields.TextRange)
        {
            WelriTec.Fields.TextRange textRange = _host as WelriTec.Fields.TextRange;
            // Scaling applies only to positive factors other than 1. For example, a width of 54
            // with a factor of 1.5 becomes 81 before Size.Ceiling rounds the result up.
            if (textRange.CharacterFormat.TextScaleEx != 1f && textRange.CharacterFormat.TextScaleEx > 0f)
            {
                bounds.Width = bounds.Width * textRange.CharacterFormat.TextScaleEx;
            }

            if (textRange.CharacterFormat.CharacterSpacing != 0f)
            {
                SizeF spacedSize = Layout().rqj(bounds.Size, text.Length, textRange.CharacterFormat.CharacterSpacing);
                bounds.Width = spacedSize.Width;
            }
        }

        return Size.Ceiling(bounds.Size);
    }

    /// <summary>
    /// The null checks run before any state is stored, so a rejected call leaves the previous
    /// fields as they were.
    /// </summary>
    private void Initialize(string text, Graphics graphics, Font font, StringFormat format, SizeF layoutSize)
    {
        if (text == null)
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("䴷", 1));
        if (font == null)
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("яѮѫ", 1));
        _text = text;
        _graphics = graphics;
        _font = font;
        _format = format;
        _layoutSize = layoutSize;
        _reader = new TextScanner(text);
    }

    /// <summary>
    /// Lays out one scanner line at a time. When the text is a single line, the paragraph result is
    /// returned as it stands, without FinishLines. Otherwise lines pile up in the lines list until
    /// the height limit is reached, the text ends, or a paragraph leaves a remainder in hsx.
    /// </summary>
    private LineInfo LayoutLines()
    {
        LineInfo result = new LineInfo();
        LineInfo paragraphLines = new LineInfo();
        List<LineMetrics> lines = new List<LineMetrics>();
        string paragraph = _reader.PeekLine();
        float indent = GetLineIndent(true);
        while (paragraph != null)
        {
            paragraphLines = LayoutParagraph(paragraph, indent);
            if (_reader.Length == paragraph.Length)
            {
                return paragraphLines;
            }

            if (!paragraphLines.hta())
            {
                int consumed = 0;
                bool fits = AppendLines(result, paragraphLines, lines, out consumed);
                if (!fits)
                {
                    // The reader moves forward only by the characters of the lines that were
                    // accepted, so the text that did not fit stays unread for FinishLines to
                    // report.
                    _reader.ReadChars(consumed);
                    break;
                }

                if (_reader.Length == _reader.Position)
                {
                    break;
                }
            }

            // A remainder means the paragraph did not fit in the width, so no later paragraph is
            // laid out.
            if (paragraphLines.hsx != null && paragraphLines.hsx.Length > 0)
            {
                break;
            }

            _reader.ReadLine();
            paragraph = _reader.PeekLine();
            indent = GetLineIndent(false);
        }

        FinishLines(result, lines);
        return result;
    }

    /// <summary>
    /// Copies source lines into target until the height limit is hit, and returns false when it
    /// stops early. consumed counts the untrimmed characters of each accepted line, which keeps it
    /// in step with the reader.
    /// </summary>
    private bool AppendLines(LineInfo target, LineInfo source, List<LineMetrics> lines, out int consumed)
    {
        if (target == null)
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("懩憠懹懸懮", 2));
        if (source == null)
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("憃憔憌憑憄", 2));
        if (lines == null)
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 2));

        bool result = true;
        // Only a format whose flags equal LineLimit exactly, or a null format, forbids partly
        // visible lines.
        bool allowPartialLines = _format != null && _format.FormatFlags != StringFormatFlags.LineLimit;
        float height = target.hsy.Height;
        // A maximum height of zero or less means no limit; both stopping tests require maxHeight >
        // 0.
        float maxHeight = _layoutSize.Height;
        consumed = 0;
        if (source.hsw != null)
        {
            int count = source.hsw.Length;
            for (int i = 0; i < count; i++)
            {
                float nextHeight = height + source.hsz;
                if (nextHeight > maxHeight && maxHeight > 0f && !allowPartialLines)
                {
                    result = false;
                    break;
                }

                LineMetrics line = source.hsw[i];
                // Counted before TrimLine, so trimmed whitespace is still consumed from the
                // reader.
                consumed += line.htc.Length;
                line = TrimLine(line, lines.Count == 0);
                lines.Add(line);
                SizeF size = target.hsy;
                size.Width = Math.Max(size.Width, line.htd);
                target.hsy = size;

                // With partial lines allowed, the line that reaches the limit is kept. If clipping
                // applies, the height is cut to the limit: height 30, line height 15 and limit 40
                // give next 45, overflow 5, and a height of 30 + 10 = 40. With NoClip the height
                // would be 45.
                if (nextHeight >= maxHeight && maxHeight > 0f && allowPartialLines)
                {
                    bool clip = _format == null || _format.FormatFlags != StringFormatFlags.NoClip;
                    if (clip)
                    {
                        float overflow = nextHeight - maxHeight;
                        height += source.hsz - overflow;
                    }
                    else
                    {
                        height = nextHeight;
                    }

                    result = false;
                    break;
                }

                height = nextHeight;
            }
        }

        if (height != target.hsy.Height)
        {
            SizeF size = target.hsy;
            size.Height = height;
            target.hsy = size;
        }

        return result;
    }

    /// <summary>
    /// Stores the collected lines and the font line height. If the reader has not reached the end,
    /// everything after the first line's length becomes the remainder, with leading whitespace
    /// removed.
    /// </summary>
    private void FinishLines(LineInfo info, List<LineMetrics> lines)
    {
        if (info == null)
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("๭๮๳๴๙", 17));
        if (lines == null)
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("๑๚๿๴๲", 17));
        info.hsw = lines.ToArray();
        info.hsz = GetLineHeight();
        if (!_reader.IsAtEnd)
        {
            int length = lines[0].htc.Length;
            info.hsx = _text.Substring(length, _text.Length - length).TrimStart(TextScanner.WhitespaceChars);
        }

        // Clearing is safe because ToArray above has already copied the entries.
        lines.Clear();
    }

    /// <summary>
    /// Disposes the font and format handed to Measure and closes the scanner. _graphics and the
    /// layout context stay untouched.
    /// </summary>
    private void Release()
    {
        if (_font != null)
        {
            _font.Dispose();
            _font = null;
        }

        if (_format != null)
        {
            _format.Dispose();
            _format = null;
        }

        if (_reader != null)
        {
            _reader.Close();
            _reader = null;
        }

        _text = null;
    }

    private float GetLineHeight()
    {
        float height = _font.Height;
        return height;
    }

    /// <summary>
    /// Returns true at the first character above 255, that is, outside the Latin-1 range. "abc"
    /// gives false; any CJK character gives true.
    /// </summary>
    internal bool HasDoubleByteChars(string text)
    {
        char[] chars = text.ToCharArray();
        bool result = false;
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i] > 255)
            {
                result = true;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// True if any one of the three patterns matches somewhere in the text. Special tokens are
    /// split character by character in LayoutParagraph instead of being placed whole.
    /// </summary>
    internal bool IsSpecialText(string text)
    {
        if (_specialPattern1.IsMatch(text))
        {
            return true;
        }

        if (_specialPattern2.IsMatch(text))
        {
            return true;
        }

        if (_specialPattern3.IsMatch(text))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Fits as much of one paragraph as possible into a single line. Whatever does not fit goes
    /// into hsx so the caller can stop.
    /// </summary>
    private LineInfo LayoutParagraph(string text, float indent)
    {
        if (text == null)
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 13));
        text = text.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 13), Spire.CompoundFile.Doc.ClipboardData.b("", 13));
        LineInfo result = new LineInfo();
        result.hsz = GetLineHeight();
        List<LineMetrics> lines = new List<LineMetrics>();
        float maxWidth = _layoutSize.Width;
        float lineWidth = MeasureWidth(text) + indent;
        Spire.Layouting.TextLineType lineType = Spire.Layouting.TextLineType.FirstParagraphLine;
        bool wholeTokens = true;
        RectangleF area = Layout().rqi().hvb();
        SizeF textSize = MeasureSize(text, _font);
        RectangleF textBounds = new RectangleF(area.Location, textSize);
        ShapeGeometry textShape = Layout().hyv().vjr(textBounds, _host);
        // Fast path: if the whole paragraph plus indent fits the width and no shape overlaps its
        // bounds at the area origin, it becomes one line flagged as both first line and line
        // break.
        if (maxWidth > 0f && lineWidth <= maxWidth && textShape.Bounds().IsEmpty)
        {
            AddLine(result, lines, text, lineWidth, Spire.Layouting.TextLineType.NewLineBreak | lineType);
            result.hsw = lines.ToArray();
            lines.Clear();
            return result;
        }

        StringBuilder fitted = new StringBuilder();
        StringBuilder current = new StringBuilder();
        lineWidth = indent;
        TextScanner scanner = new TextScanner(text);
        string token = scanner.PeekToken();
        if (token.Length != scanner.Length && token == Spire.CompoundFile.Doc.ClipboardData.b("", 13))
        {
            scanner.Position = scanner.Position + 1;
            token = Spire.CompoundFile.Doc.ClipboardData.b("፰", 13) + scanner.PeekToken();
        }

        // Each pass adds the next token, or the next character once wholeTokens is false, to
        // current and tests whether the text fits, continuing while it does.
        while (token != null)
        {
            bool special = IsSpecialText(token);
            int breakIndex = 0;
            if (special)
            {
                // Adds characters one at a time. breakIndex records the first character that makes
                // the text wider than maxWidth and stays 0 if none does.
                for (int i = 0; i < token.Length; i++)
                {
                    current.Append(token.Substring(i, 1));
                    float partWidth = MeasureWidth(current.ToString());
                    if (partWidth > maxWidth)
                    {
                        breakIndex = i;
                        break;
                    }
                }
            }
            else
            {
                current.Append(token);
            }

            RectangleF currentArea = Layout().rqi().hvb();
            SizeF currentSize = MeasureSize(current.ToString(), _font);
            RectangleF currentBounds = new RectangleF(currentArea.Location, currentSize);
            ShapeGeometry shape = Layout().hyv().vjr(currentBounds, _host);
            // Right edge of the candidate text plus the width of any shape it overlaps, compared
            // below with the right edge of the layout area.
            float currentRight = currentBounds.Right + shape.Bounds().Width;
            float currentWidth = MeasureWidth(current.ToString());

            bool fits = false;
            // Allows 0.005 for rounding. Text overlapping a shape still fits when that shape's
            // wrapping does not push text aside (Inline, InFrontOfText, Behind, TopAndBottom).
            if (currentWidth - maxWidth <= 0.005)
            {
                if (shape.Bounds().IsEmpty)
                {
                    fits = true;
                }
                else
                {
                    WelriTec.Documents.TextWrappingStyle wrapping = shape.Style().ibz();
                    fits = wrapping == WelriTec.Documents.TextWrappingStyle.Inline
                        || wrapping == WelriTec.Documents.TextWrappingStyle.InFrontOfText
                        || wrapping == WelriTec.Documents.TextWrappingStyle.Behind
                        || wrapping == WelriTec.Documents.TextWrappingStyle.TopAndBottom;
                }
            }

            if (fits)
            {
                fitted.Append(token);
                lineWidth = currentWidth;
                if (wholeTokens)
                {
                    scanner.ReadToken();
                    token = scanner.PeekToken();
                }
                else
                {
                    scanner.ReadChar();
                    token = scanner.PeekChar().ToString();
                }

                continue;
            }

            WelriTec.Documents.TextWrappingStyle style = shape.Style().ibz();
            // Only shapes that text flows around affect the break. Text still left of the area's
            // right edge updates the context with the shape's right edge; text past the area's
            // edge ends the line here.
            if (style != WelriTec.Documents.TextWrappingStyle.Inline
                && style != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                && style != WelriTec.Documents.TextWrappingStyle.Behind
                && style != WelriTec.Documents.TextWrappingStyle.TopAndBottom)
            {
                if (currentRight < Layout().rqi().hvb().Right)
                {
                    Layout().hyv().vjr(true);
                    double shapeLeft = shape.Bounds().Left;
                    float shapeRight = (float)(shapeLeft + Math.Round(shape.Bounds().Width, 6));
                    LayoutContext3 context = Layout().hyv();
                    context.vjr(Math.Max(shape.Bounds().Right, shapeRight));
                }
                else if (currentRight > Layout().rqi().hvb().Right && !_compact
                    && (currentBounds.Left < shape.Bounds().Left || Layout().rqi().hvb().Left > shape.Bounds().Left))
                {
                    fitted.Append(Spire.CompoundFile.Doc.ClipboardData.b("✏", 13));
                    break;
                }
            }

            // With StringTrimming.None, the line ends at the last whole token that fit.
            if (GetTrimming() == StringTrimming.None)
            {
                break;
            }

            // The first token alone is too wide. With word trimming, or if the paragraph has only
            // one word (Split with null splits on whitespace), the rest becomes the remainder.
            // Otherwise layout switches to character mode.
            if (current.Length == token.Length && !special)
            {
                int wordCount = text.Split((char[])null).Length;
                if (GetTrimming() == StringTrimming.Word || wordCount == 1)
                {
                    result.hsx = text.Substring(scanner.Position);
                    // A token that begins with an ideographic space keeps the text scanned so far
                    // on this line.
                    if (token.StartsWith("　"))
                    {
                        fitted.Append(text.Substring(0, scanner.Position));
                    }

                    break;
                }

                wholeTokens = false;
                current.Length = 0;
                token = scanner.PeekChar().ToString();
                continue;
            }

            // Character trimming retries the token that failed one character at a time, starting
            // again from the text already fitted.
            if (GetTrimming() == StringTrimming.Character && wholeTokens)
            {
                wholeTokens = false;
                current.Length = 0;
                current.Append(fitted.ToString());
                token = scanner.PeekChar().ToString();
                continue;
            }

            // Drops the character that overflowed and makes the rest of current the line. The
            // scanner is moved to that length, which counts from the start of the paragraph.
            if (special && breakIndex > 0)
            {
                current.Remove(current.Length - 1, 1);
                fitted = current;
                scanner.Position = current.Length;
            }
            else if (special && fitted.Length == 0 && breakIndex == 0)
            {
                scanner.Position = 0;
                result.hsx = scanner.ReadToEnd();
            }

            break;
        }

        // The layout context may ask for more characters to be kept on the line. They are added
        // only if the extended text still fits maxWidth, and lineWidth keeps the width measured
        // before the extension.
        if (fitted.Length > 0 || Layout().hyv().vjq())
        {
            string lineText = fitted.ToString();
            int length = lineText.Length;
            int extra = Layout().rqr(text, length);
            if (extra != 0)
            {
                string extended = text.Substring(0, length + extra);
                float extendedWidth = Layout().rqj(extended, _font, (StringFormat)null).Width;
                if (extendedWidth <= maxWidth)
                {
                    lineText = extended;
                    scanner.Position = scanner.Position + extra;
                }
            }

            // Leading spaces of the remainder are skipped so the next line does not begin with
            // them.
            while (scanner.PeekChar() == ' ')
            {
                scanner.Position = scanner.Position + 1;
            }

            AddLine(result, lines, lineText, lineWidth, Spire.Layouting.TextLineType.NewLineBreak | Spire.Layouting.TextLineType.LastParagraphLine);
            // Overwrites any remainder set inside the loop with the scanner's actual unread text.
            result.hsx = scanner.ReadToEnd();
        }

        scanner.Close();
        result.hsw = lines.ToArray();
        lines.Clear();
        return result;
    }

    /// <summary>
    /// LineMetrics is a value type here, since its fields are set on a default instance. Each line
    /// adds one font line height to info's height and may widen it.
    /// </summary>
    private void AddLine(LineInfo info, List<LineMetrics> lines, string text, float width, Spire.Layouting.TextLineType lineType)
    {
        if (info == null)
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("⬜", 7));
        if (lines == null)
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("●", 7));
        if (text == null)
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("✸", 7));
        LineMetrics item = default(LineMetrics);
        item.htc = text;
        item.htd = width;
        item.hte = lineType;
        lines.Add(item);
        SizeF sizeF = info.hsy;
        sizeF.Height += GetLineHeight();
        sizeF.Width = Math.Max(sizeF.Width, width);
        info.hsy = sizeF;
    }

    /// <summary>
    /// Returns a trimmed copy, which the caller must store. Direction decides the side: leading
    /// whitespace is removed from every line but the first (trailing in right-to-left), and
    /// trailing whitespace is removed unless the flags are exactly MeasureTrailingSpaces.
    /// </summary>
    private LineMetrics TrimLine(LineMetrics line, bool firstLine)
    {
        string text = line.htc;
        float width = line.htd;
        bool isFirstLine = (line.hte & Spire.Layouting.TextLineType.FirstParagraphLine) != 0;
        bool leftToRight = _format == null || _format.FormatFlags != StringFormatFlags.DirectionRightToLeft;
        char[] whitespace = TextScanner.WhitespaceChars;

        if (!isFirstLine)
        {
            text = leftToRight ? text.TrimStart(whitespace) : text.TrimEnd(whitespace);
        }

        bool trimTrailing = _format == null || _format.FormatFlags != StringFormatFlags.MeasureTrailingSpaces;
        if (trimTrailing)
        {
            // A first line that is only whitespace becomes one space, so the line is not lost.
            if (isFirstLine && TextScanner.IsWhitespace(text))
            {
                text = new string(' ', 1);
            }
            else
            {
                text = leftToRight ? text.TrimEnd(whitespace) : text.TrimStart(whitespace);
            }
        }

        // The width is measured again only when trimming removed characters, and the indent is
        // added back for first lines.
        if (text.Length != line.htc.Length)
        {
            width = MeasureWidth(text);
            if (isFirstLine)
            {
                width += GetLineIndent(firstLine);
            }
        }

        line.htc = text;
        line.htd = width;
        return line;
    }

    /// <summary>
    /// Starts from GDI+ MeasureString with unbounded space. A TextRange host then either uses its
    /// balanced single-byte/double-byte width or applies its scale and character spacing.
    /// </summary>
    private float MeasureWidth(string text)
    {
        SizeF size = _graphics.MeasureString(text, _font, new SizeF(float.MaxValue, float.MaxValue), _format);
        float width = size.Width;

        if (_host != null && _host is WelriTec.Fields.TextRange)
        {
            WelriTec.Fields.TextRange textRange = _host as WelriTec.Fields.TextRange;
            if (textRange.IsBalanceWidthCharOfSingleByteAndDoubleByte)
            {
                size = Layout().rqj(textRange, text);
                width = size.Width;
            }
            else
            {
                if (textRange.CharacterFormat.TextScaleEx != 1f && textRange.CharacterFormat.TextScaleEx > 0f)
                {
                    width *= textRange.CharacterFormat.TextScaleEx;
                }

                if (textRange.CharacterFormat.CharacterSpacing != 0f)
                {
                    width = Layout().rqj(width, text.Length, textRange.CharacterFormat.CharacterSpacing);
                }
            }

            // Adds a paragraph-level amount only when this text is the host range's entire text
            // starting at position 0.
            if (textRange.StartPos == 0 && text == textRange.Text && textRange.OwnerParagraph != null)
            {
                WelriTec.Documents.Paragraph.k paragraphFormat = ((IIndexable)textRange.OwnerParagraph).Indexer() as WelriTec.Documents.Paragraph.k;
                width += paragraphFormat.cdr();
            }
        }

        // Zero-width results for multi-character text fall back to the bounding size from
        // MeasureSize, unless compact mode is on.
        if (width == 0f && !_compact && text.Length > 1)
        {
            Size measured = MeasureSize(text, _font);
            width = measured.Width;
        }

        return width;
    }

    /// <summary>
    /// Starts at zero and is clamped to the layout width when that width is positive, so it never
    /// exceeds the width. With a width of 200, Math.Min(200, 0) gives 0.
    /// </summary>
    private float GetLineIndent(bool firstLine)
    {
        float indent = 0f;
        if (_format != null)
        {
            if (_layoutSize.Width > 0f)
            {
                indent = Math.Min(_layoutSize.Width, indent);
            }
        }

        return indent;
    }

    /// <summary>
    /// A missing format means word trimming, which drives how LayoutParagraph breaks tokens that do
    /// not fit.
    /// </summary>
    private StringTrimming GetTrimming()
    {
        if (_format == null)
        {
            return StringTrimming.Word;
        }

        return _format.Trimming;
    }
}
