/*
 * Lays text out into lines that fit a width and height and returns them as a
 * PdfStringLayoutResult. Layout and LayoutWithBounds each store their arguments in fields through
 * InitParams, run DoLayout and then call ReleaseResources, so an instance holds state for one call
 * at a time and calls must not overlap. DoLayout takes the text one source line at a time from a
 * TextScanner. FetchLexeme wraps each line by width according to the format's word wrap mode, and
 * HandleLayoutArea keeps the wrapped lines that fit the available height, trimming each one
 * through PretreatmentLine. UpdateStorage then copies the kept lines into the result and puts any
 * unread text into its remainder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Spire.License;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Provides methods for measuring and calculating particular lines and areas 
    /// to accommodate one of the larger blocks of text within a specified area.
    /// </summary>
    public class PdfStringLayouter
    {
        #region Fields

        /// <summary>
        /// These fields hold state for a single layout call; InitParams sets them, and
        /// ReleaseResources clears the font, format, scanner and source text afterwards.
        /// </summary>
        private string source;
        private string[] content;
        private PdfFontBase font;
        private int[] lineCororespond;
        private PdfStringFormat format;
        private byte options;
        private SizeF pageSize;
        private RectangleF layoutRectangle;
        private float pageBottom;
        private TextScanner paragraph;

        #endregion

        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfStringLayouter"/> class.
        /// </summary>
        public PdfStringLayouter()
        {
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// A positive pageBottom turns on the page-bottom check in HandleLayoutArea; with zero,
        /// only the rectangle height limits the lines.
        /// </summary>
        internal PdfStringLayoutResult LayoutWithBounds(string text, PdfFontBase font,
            PdfStringFormat format, RectangleF layoutRectangle, float pageBottom)
        {
            InitParams(text, font, format, layoutRectangle, pageBottom);

            PdfStringLayoutResult result = DoLayout();

            ReleaseResources();

            return result;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The area starts at the origin with no page bottom; a zero width turns off wrapping in
        /// FetchLexeme, and a zero height turns off the height limit in HandleLayoutArea.
        /// </summary>
        public PdfStringLayoutResult Layout(string text, PdfFontBase font,
            PdfStringFormat format, SizeF size)
        {
            InitParams(text, font, format, size);

            PdfStringLayoutResult result = DoLayout();

            ReleaseResources();

            return result;
        }

        #endregion

        #region Private methods

        private void InitParams(string text, PdfFontBase font, PdfStringFormat format,
                                RectangleF layoutRectangle, float pageBottom)
        {
            // Only text and font are required; format may be null, and each helper then uses its
            // own default (Word wrap, clipping, left to right, trimming trailing spaces).
            if (text == null)
                throw new ArgumentNullException("text");
            if (font == null)
                throw new ArgumentNullException("font");

            source = text;
            this.font = font;
            this.format = format;
            pageSize = layoutRectangle.Size;
            this.layoutRectangle = layoutRectangle;
            this.pageBottom = pageBottom;
            // A fresh scanner over the whole text; DoLayout consumes it line by line and
            // UpdateStorage reads what is left.
            paragraph = new TextScanner(text);
        }

        private void InitParams(string text, PdfFontBase font, PdfStringFormat format, SizeF size)
        {
            InitParams(text, font, format, new RectangleF(System.Drawing.PointF.Empty, size), 0);
        }

        private PdfStringLayoutResult DoLayout()
        {
            PdfStringLayoutResult invisibleResult = new PdfStringLayoutResult();
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            List<LineInfo> lines = new List<LineInfo>();
            string lexeme = paragraph.PeekLine();

            // The first source line is indented by FirstLineIndent and every later one by
            // ParagraphIndent; FetchLexeme adds this width to the measured width of the line.
            float lineWidthLimit = IndentWidth(true);

            while (lexeme != null)
            {
                invisibleResult = FetchLexeme(lexeme, lineWidthLimit);

                if (!invisibleResult.Empty)
                {
                    int i = 0;
                    // When not every wrapped line fits, i holds the character count of the
                    // accepted lines, so ReadChars moves the scanner past them and the rest
                    // becomes the result's remainder.
                    if (!HandleLayoutArea(result, invisibleResult, lines, out i))
                    {
                        paragraph.ReadChars(i);
                        break;
                    }
                }

                // FetchLexeme sets a remainder only when a word could not be broken; layout stops
                // here before ReadLine, leaving the scanner on the current source line.
                if (invisibleResult.Remainder != null && invisibleResult.Remainder.Length > 0)
                    break;

                paragraph.ReadLine();
                lexeme = paragraph.PeekLine();

                lineWidthLimit = IndentWidth(false);
            }

            UpdateStorage(result, lines);

            return result;
        }

        private bool HandleLayoutArea(PdfStringLayoutResult result,
            PdfStringLayoutResult invisibleResult, List<LineInfo> lines, out int renderedLineLength)
        {
            if (result == null)
                throw new ArgumentNullException("result");
            if (invisibleResult == null)
                throw new ArgumentNullException("invisibleResult");
            if (lines == null)
                throw new ArgumentNullException("lines");

            bool fitted = true;
            // Lines are unlimited only when a format exists and its LineLimit is false; a null
            // format keeps the height limit.
            bool unlimitedLines = format == null ? false : !format.LineLimit;

            float height = result.ActualSize.Height;
            float maximalHeight = pageSize.Height;
            // With a positive pageBottom, the limit becomes the absolute difference between the
            // rectangle's Y and its height if the rectangle would pass pageBottom, and pageBottom
            // itself otherwise.
            if (pageBottom > 0)
            {
                if (maximalHeight + layoutRectangle.Y > pageBottom)
                {
                    maximalHeight = layoutRectangle.Y - pageSize.Height;
                    maximalHeight = Math.Max(maximalHeight, -maximalHeight);
                }
                else
                {
                    maximalHeight = pageBottom;
                }
            }

            renderedLineLength = 0;

            if (invisibleResult.Lines != null)
            {
                for (int lineNumber = 0, lineCount = invisibleResult.Lines.Length; lineNumber < lineCount; lineNumber++)
                {
                    // Each line adds one LineHeight; for example, with a limit of 30 and a
                    // LineHeight of 12, lines reaching heights 12 and 24 are kept, and the third,
                    // at 36, ends the loop with fitted false.
                    float expectedHeight = height + invisibleResult.LineHeight;

                    // A line is kept when it stays within the limit, when there is no limit
                    // (maximalHeight zero or less), or when lines are unlimited.
                    if (expectedHeight <= maximalHeight || maximalHeight <= 0 || unlimitedLines)
                    {
                        LineInfo line = invisibleResult.Lines[lineNumber];
                        // The untrimmed length is counted so that the total matches the characters
                        // the scanner must skip in DoLayout.
                        renderedLineLength += line.Text.Length;

                        // An empty list means this is the first line of the whole layout, which
                        // makes PretreatmentLine use the first-line indent when it re-measures.
                        line = PretreatmentLine(line, lines.Count == 0);

                        lines.Add(line);

                        SizeF size = result.ActualSize;
                        size.Width = Math.Max(size.Width, line.Width);
                        result.measuredSize = size;

                        // With unlimited lines, a line that reaches or crosses the limit is kept
                        // but ends the loop; with clipping, only its visible part counts, e.g.
                        // height 24, LineHeight 12, limit 30: remained 6, remainedSpace 6, height
                        // 30.
                        if (expectedHeight >= maximalHeight && maximalHeight > 0 && unlimitedLines)
                        {
                            bool clip = format == null ? true : !format.NoClip;

                            if (clip)
                            {
                                float remained = expectedHeight - maximalHeight;
                                float remainedSpace = invisibleResult.LineHeight - remained;
                                height = height + remainedSpace;
                            }
                            else
                            {
                                height = expectedHeight;
                            }

                            fitted = false;

                            break;
                        }

                        height = expectedHeight;
                    }
                    else
                    {
                        fitted = false;

                        break;
                    }
                }
            }

            // Height is written back only when a line changed it, leaving the width update above
            // intact.
            if (height != result.ActualSize.Height)
            {
                SizeF size = result.ActualSize;
                size.Height = height;
                result.measuredSize = size;
            }

            return fitted;
        }

        private void UpdateStorage(PdfStringLayoutResult result, List<LineInfo> lines)
        {
            if (result == null)
                throw new ArgumentNullException("result");
            if (lines == null)
                throw new ArgumentNullException("lines");

            result.lines = lines.ToArray();
            // The final LineHeight is the format's LineSpacing when it is nonzero and the font
            // height otherwise.
            result.measuredLineHeight = ApplyFormatSettings();

            // Any text the scanner has not read, from a stopped or unfitted line onwards, becomes
            // the remainder.
            if (!paragraph.IsEnd)
                result.remainder = paragraph.ReadToEnd();

            lines.Clear();
        }

        /// <summary>
        /// Page size, layout rectangle and page bottom are not reset here; the next InitParams
        /// overwrites them.
        /// </summary>
        private void ReleaseResources()
        {
            font = null;
            format = null;

            paragraph.Close();
            paragraph = null;
            source = null;
        }

        private float ApplyFormatSettings()
        {
            float result;
            if (format != null && format.LineSpacing != 0)
                result = format.LineSpacing;
            else
                result = font.Height;
            return result;
        }

        /// <summary>
        /// Wraps one source line into LineInfo entries; each entry adds one line height to
        /// ActualSize through FillupLineInfo, and a word that cannot be split is left in the
        /// remainder.
        /// </summary>
        private PdfStringLayoutResult FetchLexeme(string lexeme, float lineWidthLimit)
        {
            if (lexeme == null)
                throw new ArgumentNullException("lexeme");

            lexeme = lexeme.Replace(Environment.NewLine, Environment.NewLine);

            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.measuredLineHeight = ApplyFormatSettings();
            List<LineInfo> lines = new List<LineInfo>();

            float pageWidth = pageSize.Width;
            // lineWidthLimit carries the indent, so the width of the whole line includes it.
            float lineWidth = MeasureTokenWidth(lexeme) + lineWidthLimit;
            LineType overlappedLineFlag = LineType.FirstParagraphLine;

            bool readWord = true;

            // Widths are compared after rounding to two decimals, so tiny float differences do not
            // force a wrap; a width of zero or less means no wrapping.
            if (pageWidth <= 0 || Math.Round(lineWidth, 2) <= Math.Round(pageWidth, 2))
            {
                FillupLineInfo(result, lines, lexeme, lineWidth, LineType.NewLineBreak | overlappedLineFlag);
            }
            else
            {
                StringBuilder line = new StringBuilder();
                StringBuilder stash = new StringBuilder();
                lineWidth = lineWidthLimit;
                // accreteWidth is the indent offset of the current line: the indent on the first
                // wrapped line and zero after the first break.
                float accreteWidth = lineWidthLimit;

                TextScanner reader = new TextScanner(lexeme);
                string word = reader.PeekWord();

                // A single leading space is skipped unless it is the whole line.
                if (word.Length != reader.Length && word == " ")
                {
                    reader.Position = reader.Position + 1;
                    word = reader.PeekWord();
                }

                while (word != null)
                {
                    // stash holds the current line plus the candidate token, and it is measured as
                    // a whole to decide whether the token still fits.
                    stash.Append(word);
                    float breakWidth = MeasureTokenWidth(stash.ToString()) + accreteWidth;

                    if (breakWidth > pageWidth)
                    {
                        // With wrapping set to None, the text gathered so far becomes the last
                        // line and no remainder is set.
                        if (NextWordBreakType() == PdfWordWrapType.None)
                            break;

                        // The stash equals the word only when the line is empty, meaning the word
                        // alone is wider than the page.
                        if (stash.Length == word.Length)
                        {
                            // A word that may not be split, or a single character that still
                            // overflows, stops wrapping; everything from the reader's position
                            // goes to the remainder.
                            if (NextWordBreakType() == PdfWordWrapType.WordOnly || stash.Length == 1)
                            {
                                //WordOnly
                                result.remainder = lexeme.Substring(reader.Position);

                                break;
                            }

                            // Otherwise the long word is rebuilt one character at a time on the
                            // empty line.
                            readWord = false;
                            stash.Length = 0;
                            word = reader.PeekChar().ToString();
                            continue;
                        }

                        // In Character mode, an overflowing word on a started line is fed in
                        // character by character after the current line, so the line fills as far
                        // as the page width.
                        if (NextWordBreakType() == PdfWordWrapType.Character && readWord)
                        {
                            readWord = false;
                            stash.Length = 0;
                            stash.Append(line.ToString());
                            word = reader.PeekChar().ToString();
                            continue;
                        }

                        // The filled line ends with a LayoutBreak; only the first line emitted
                        // from this lexeme carries FirstParagraphLine.
                        FillupLineInfo(result, lines, line.ToString(), lineWidth, LineType.LayoutBreak | overlappedLineFlag);

                        stash.Length = 0;
                        line.Length = 0;
                        lineWidth = 0;
                        accreteWidth = 0;
                        overlappedLineFlag = LineType.None;

                        // In word mode, the word that overflowed is tried again on the new line;
                        // after character mode, a new word is peeked at the current position and
                        // word mode resumes.
                        word = readWord ? word : reader.PeekWord();
                        readWord = true;
                    }
                    else
                    {
                        line.Append(word);
                        lineWidth = breakWidth;

                        if (readWord)
                        {
                            reader.ReadWord();
                            word = reader.PeekWord();
                        }
                        else
                        {
                            reader.ReadChar();
                            word = reader.PeekChar().ToString();
                        }
                    }
                }

                // The text that is left becomes the paragraph's last line and ends with a
                // NewLineBreak.
                if (line.Length > 0)
                {
                    string itoa = line.ToString();
                    FillupLineInfo(result, lines, itoa, lineWidth, LineType.NewLineBreak | LineType.LastParagraphLine);
                }

                reader.Close();
            }

            result.lines = lines.ToArray();
            lines.Clear();
            return result;
        }

        /// <summary>
        /// Each call adds one line height, so after n calls ActualSize.Height is n times the height
        /// from ApplyFormatSettings.
        /// </summary>
        private void FillupLineInfo(PdfStringLayoutResult result, List<LineInfo> lines,
            string text, float width, LineType lineType)
        {
            if (result == null)
                throw new ArgumentNullException("result");
            if (lines == null)
                throw new ArgumentNullException("lines");
            if (text == null)
                throw new ArgumentNullException("text");

            LineInfo line;
            line = new LineInfo();
            line.Text = text;
            line.Width = width;
            line.LineType = lineType;

            lines.Add(line);

            SizeF size = result.ActualSize;
            size.Height += ApplyFormatSettings();

            size.Width = Math.Max(size.Width, width);
            result.measuredSize = size;
        }

        private PdfWordWrapType NextWordBreakType()
        {
            PdfWordWrapType result = (format == null)
                ? PdfWordWrapType.Word : format.WordWrap;
            return result;
        }

        /// <summary>
        /// Trims leading whitespace from lines that do not start a paragraph, and trailing
        /// whitespace unless MeasureTrailingSpaces is set; the trimmed sides are swapped for
        /// right-to-left text.
        /// </summary>
        private LineInfo PretreatmentLine(LineInfo line, bool startOfParagraph)
        {
            string text = line.Text;
            float lineWidth = line.Width;

            bool notFirstLine = (line.LineType & LineType.FirstParagraphLine) == 0;
            bool leftToRight = (format == null) ? true : !format.RightToLeft;
            char[] trim = TextScanner.WhitespaceChars;

            if (notFirstLine)
            {
                text = leftToRight ? text.TrimStart(trim) : text.TrimEnd(trim);
            }

            bool trimTrailingSpaces = (format == null) ? true : !format.MeasureTrailingSpaces;
            if (trimTrailingSpaces)
            {
                // A blank first line is kept as one space rather than emptied.
                if (((line.LineType & LineType.FirstParagraphLine) > 0) && TextScanner.IsBlank(text))
                {
                    text = new string(' ', 1);
                }
                else
                {
                    text = leftToRight ? text.TrimEnd(trim) : text.TrimStart(trim);
                }
            }

            // The width is measured again only when trimming changed the text; a first line gets
            // its indent back, since the width from FetchLexeme included it.
            if (text.Length != line.Text.Length)
            {
                lineWidth = MeasureTokenWidth(text);

                if ((line.LineType & LineType.FirstParagraphLine) > 0)
                {
                    lineWidth += IndentWidth(startOfParagraph);
                }
            }

            LineInfo result;
            // The same LineInfo instance is changed and returned, so the entry in the wrapped
            // result reflects the trimming too.
            result = line;
            result.Text = text;
            result.Width = lineWidth;
            return result;
        }

        private float MeasureTokenWidth(string text)
        {
            float result = font.GetLineWidth(text, format);
            return result;
        }

        /// <summary>
        /// The indent is capped at the page width when a width is set; for example, width 100 with
        /// FirstLineIndent 150 gives 100.
        /// </summary>
        private float IndentWidth(bool firstLine)
        {
            float result = 0;

            if (format != null)
            {
                result = firstLine ? format.FirstLineIndent : format.ParagraphIndent;

                if (pageSize.Width > 0)
                {
                    float worldPageWidth = pageSize.Width;
                    result = Math.Min(worldPageWidth, result);
                }
            }

            return result;
        }

        #endregion
    }
}
