/*
 * Finds every regular-expression match of a search string in a page's text and turns each match
 * into a positioned PdfTextFind. The single method first walks the page's per-fragment lists in
 * step: fragment text, font state, height, font, left x, baseline, angle, spacing and flag. It
 * decodes each fragment into a row string with per-glyph widths and joins the rows into one
 * searchable string. Each match index is then mapped back to a starting row and offset, and the
 * match's left edge and width are built from measured widths plus the gaps between rows. Every one
 * of those per-fragment lists is indexed by the same fragment index, so each must hold at least as
 * many entries as fragmentTexts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using LanvoDex.General.Find;


namespace LanvoDex
{
    /// <summary>
    /// Pdf page base class.
    /// </summary>
    public abstract partial class PdfPageBase : IProvider2
    {
        #region Query the text


        /// <summary>
        /// Adds one PdfTextFind to collection for each match of text, and adds nothing when the
        /// whitespace-stripped text is empty or does not match. Rows are counted both 1-based
        /// (startRow, endRow) and 0-based (row). The 0-based row holding the match start is
        /// startRow - 1, except when the match begins exactly at a row boundary, where it is
        /// startRow.
        /// </summary>
        private void SearchAndMeasureText(LanvoDex.General.Find.PdfTextFindCollection collection, String text)
        {
            // Concatenation of every decoded row; the indices of regex matches refer to positions
            // in this string.
            String strRowText = String.Empty;
            // lineCollection keeps each row's ParseText output, while txtCollection keeps each
            // decoded row, whose lengths are used to map match offsets back to rows.
            List<String> lineCollection = new List<string>();
            String strText = String.Empty;
            List<String> txtCollection = new List<string>();
            // All four dictionaries are keyed by fragment index. charsDics and charSizeDics hold
            // the glyph strings and glyph widths from ParseTextDetailed, rowCharsDics holds each
            // glyph decoded on its own, and rowCharSizeDics holds widths measured from the decoded
            // row.
            Dictionary<int, List<string>> charsDics = new Dictionary<int, List<string>>();
            Dictionary<int, List<string>> rowCharsDics = new Dictionary<int, List<string>>();
            Dictionary<int, List<float>> charSizeDics = new Dictionary<int, List<float>>();
            Dictionary<int, List<float>> rowCharSizeDics = new Dictionary<int, List<float>>();

            for (int i = 0; i < this.fragmentTexts.Count; i++)
            {
                string fragment = this.fragmentTexts[i];
                FontLoader2 state = this.stateHistory[i];
                float fontHeight = this.heights[i];
                List<string> charsSingleChars = new List<string>();
                List<string> rowsSingleChars = new List<string>();
                List<float> charSizesSingleChars = new List<float>();
                float fontSize = 0f;
                float readPostY;

                // The out parameters replace the lists created just above, so each row gets the
                // glyph lists produced by this parse.
                string strs = state.ParseTextDetailed("", fragment, out fontSize, out charsSingleChars, out charSizesSingleChars);
                charsDics.Add(i, charsSingleChars);
                charSizeDics.Add(i, charSizesSingleChars);
                foreach (string chr in charsSingleChars)
                {
                    // Each glyph is decoded separately so that later glyph-boundary counting uses
                    // decoded lengths, the same units as the row text in txtCollection.
                    rowsSingleChars.Add(state.DecodeName(chr, string.Empty, false));
                }
                rowCharsDics.Add(i, rowsSingleChars);

                strs = state.NormalizeDelimiters(strs);
                string strRows = state.DecodeName(strs, string.Empty, false);
                // strText is overwritten on every pass, so after the loop it holds only the last
                // row's text; multi-row finds use that value as LineText.
                strText = state.ParseText("", fragment, out fontSize, out readPostY);
                lineCollection.Add(strText);
                txtCollection.Add(strRows);
                strRowText += strRows;
                // horizontalScale is divided by 100 before measuring, so a value of 80 becomes a
                // factor of 0.8.
                List<float> charSizelist = state.MeasureGlyphWidths(strs, strRows, fontHeight, this.horizontalScale / 100f);
                rowCharSizeDics.Add(i, charSizelist);
            }

            // The conversion changes only the joined search string. txtCollection, which is used
            // to map match positions back to rows, keeps the unconverted text.
            if (PathHelper.MatchesPattern(strRowText))
            {
                strRowText = PathHelper.ConvertHebrew(strRowText);
            }

            // Code points 65292 and 12290 are mapped to ',' and '.' before matching. The replaced
            // text is also what gets stored as SearchText.
            text = text.Replace((char) 65292, (char) 44).Replace((char) 12290, (char) 46);
            StringBuilder pattern = new StringBuilder();
            for (int index = 0; index < text.Length; ++index)
            {
                // Whitespace is dropped by appending an empty string, so "a b" becomes the pattern
                // "ab". The remaining characters are not escaped and keep their regular-expression
                // meaning.
                if (!char.IsWhiteSpace(text[index]))
                    pattern.Append(text[index]);
                else
                    pattern.Append("");
            }

            String strRowPat = pattern.ToString();
            Regex re = new Regex(strRowPat, RegexOptions.None);
            // An empty pattern, such as one left from whitespace-only text, matches everywhere and
            // passes this test. The check below therefore returns before any finds are produced.
            if (!re.IsMatch(strRowText))
                return;
            if (string.IsNullOrEmpty(strRowPat))
                return;

            MatchCollection matchCol = re.Matches(strRowText);
            for (int index = 0; index < matchCol.Count; ++index)
            {
                Match match = matchCol[index];
                int startIndex = match.Index;
                int matchLength = match.Value.Length;
                // This starting value is always replaced in both branches below.
                float left = this.anchorPoint.X;
                float offset = 0f;
                int startRow = 0;
                int startOffset = 0;
                int charCount = 0;
                bool atRowEnd = false;

                // Running row lengths locate the match start. For rows "ab","cd", index 1 gives
                // startRow 1 and startOffset 1. Index 2 equals the running total after row 0, so
                // it gives startRow 1, startOffset 2 and atRowEnd, meaning the match begins at the
                // first character of 0-based row 1.
                for (int j = 0; j < txtCollection.Count; j++)
                {
                    int rowLength = txtCollection[j].Length;
                    charCount += rowLength;
                    if (charCount == startIndex)
                    {
                        startRow = j + 1;
                        startOffset = rowLength;
                        atRowEnd = true;
                        break;
                    }
                    if (charCount > startIndex)
                    {
                        startRow = j + 1;
                        startOffset = rowLength - (charCount - startIndex);
                        break;
                    }
                }

                // The left edge starts at the row's dashPattern value. When that value equals the
                // previous row's, the previous row's topPositions entry is used instead.
                if (!atRowEnd)
                {
                    int row = startRow - 1;
                    left = this.dashPattern[row];
                    if (row > 0 && this.dashPattern[row] == this.dashPattern[row - 1])
                    {
                        left = this.topPositions[row - 1];
                    }

                    List<float> sizes = rowCharSizeDics[row];
                    Font font = this.fonts[row];
                    string prefix = txtCollection[row].Substring(0, startOffset);
                    // Without a font, the prefix width is the sum of the first startOffset
                    // measured character widths. With a font, the prefix string is measured
                    // directly.
                    if (font == null)
                    {
                        for (int k = 0; k < startOffset; k++)
                            offset += sizes[k];
                    }
                    else
                    {
                        offset += this.MeasureTextWidth(font, prefix);
                    }

                    float rowHeight = this.heights[row];
                    float baseline = this.baselines[row];
                    bool flag = this.flags2[row];
                    List<float> widths = charSizeDics[row];
                    // Glyph widths from the detailed parse are scaled by row height, and only
                    // glyphs lying wholly before startOffset count. For glyphs "a","bc","d",
                    // startOffset 3 counts 2 glyphs and startOffset 2 counts 1. An offset past all
                    // glyphs counts none.
                    if (widths.Count > 0)
                    {
                        List<string> chars = rowCharsDics[row];
                        int usedChars = 0;
                        int total = 0;
                        for (int k = 0; k < chars.Count; k++)
                        {
                            total += chars[k].Length;
                            if (total == startOffset)
                            {
                                usedChars = k + 1;
                                break;
                            }
                            if (total > startOffset)
                            {
                                usedChars = k;
                                break;
                            }
                        }
                        for (int k = 0; k < usedChars; k++)
                            offset += widths[k] * rowHeight;
                    }

                    float angle = this.angles[row];
                    float lineSpacing = this.lineSpacings[row];
                    // The spacing overload adds width for the prefix. A non-empty prefix also adds
                    // angle times baseline, or angle times row height when flag is set.
                    float leadingWidth = this.MeasureTextWidth(prefix, angle, lineSpacing, rowHeight, baseline, flag);
                    if (prefix.Length != 0)
                    {
                        if (!flag)
                            leadingWidth += angle * baseline;
                        else
                            leadingWidth += angle * rowHeight;
                    }
                    offset += leadingWidth;
                    left += offset;
                }
                else
                {
                    // At a row boundary the match starts at the first character of 0-based row
                    // startRow, so its left edge needs no offset within the row.
                    left = this.dashPattern[startRow];
                    if (startRow > 0 && this.dashPattern[startRow] == this.dashPattern[startRow - 1])
                    {
                        left = this.topPositions[startRow - 1];
                    }
                }

                float width = 0f;
                int length = 0;
                int endRow = 0;
                int endOffset = 0;
                bool findEnd = true;
                // The match stays on one row when that row's remainder covers it. For rows
                // "ab","cd","ef", "bcde" starting at offset 1 leaves 1 character, so the scan
                // continues and ends with endRow 3 and endOffset 1.
                if (!atRowEnd)
                {
                    length += txtCollection[startRow - 1].Length - startOffset;
                    if (length >= matchLength)
                    {
                        endRow = startRow;
                        findEnd = false;
                    }
                }
                // When atRowEnd is set, length starts at 0 and the scan begins at the row holding
                // the match. endRow is then at least startRow + 1, so the multi-row branch is
                // always taken.
                if (findEnd)
                {
                    for (int k = startRow; k < txtCollection.Count; k++)
                    {
                        int rowLength = txtCollection[k].Length;
                        length += rowLength;
                        if (length == matchLength)
                        {
                            endRow = k + 1;
                            endOffset = rowLength;
                            break;
                        }
                        if (length > matchLength)
                        {
                            endRow = k + 1;
                            endOffset = rowLength - (length - matchLength);
                            break;
                        }
                    }
                }

                // Single-row match: the width is built from the matched substring of the 0-based
                // row startRow - 1.
                if (endRow == startRow)
                {
                    int row = startRow - 1;
                    Font font = this.fonts[row];
                    List<string> chars = rowCharsDics[row];
                    string matchText = txtCollection[row].Substring(startOffset, matchLength);
                    int firstChar = 0;
                    int lastChar = 0;
                    int partial = 0;
                    int count = 0;

                    if (font == null)
                    {
                        List<float> sizes = rowCharSizeDics[row];
                        // This sum stops at sizes.Count even if the match runs past the measured
                        // widths.
                        for (int k = startOffset; k < startOffset + matchLength && k < sizes.Count; k++)
                            width += sizes[k];
                    }
                    else
                    {
                        width += this.MeasureTextWidth(font, matchText);
                    }

                    float rowHeight = this.heights[row];
                    float baseline = this.baselines[row];
                    float angle = this.angles[row];
                    float lineSpacing = this.lineSpacings[row];
                    bool flag = this.flags2[row];
                    width += this.MeasureTextWidth(match.Value, angle, lineSpacing, rowHeight, baseline, flag);

                    // firstChar is the glyph containing startOffset, and partial is how many of
                    // its characters fall before startOffset. For glyphs "a","bc","d","e" and
                    // startOffset 1, firstChar is 1 and partial is 0.
                    for (int k = 0; k < chars.Count; k++)
                    {
                        count += chars[k].Length;
                        if (count == startOffset)
                        {
                            firstChar = k + 1;
                            partial = 0;
                            break;
                        }
                        if (count > startOffset)
                        {
                            firstChar = k;
                            partial = chars[k].Length - (count - startOffset);
                            break;
                        }
                    }

                    // lastChar is the glyph where the matched character count reaches matchLength.
                    // In the example above with matchLength 3, lastChar is 2, so only widths[1] is
                    // added; lastChar itself is excluded.
                    count = 0;
                    for (int k = firstChar; k < chars.Count; k++)
                    {
                        if (k == firstChar)
                            count += chars[k].Length - partial;
                        else
                            count += chars[k].Length;
                        if (count >= matchLength)
                        {
                            lastChar = k;
                            break;
                        }
                    }

                    List<float> widths = charSizeDics[row];
                    if (widths.Count > 0 && lastChar > firstChar)
                    {
                        for (int k = firstChar; k < lastChar; k++)
                            width += widths[k] * rowHeight;
                    }
                }
                else
                {
                    // sizeRow is the start row for a boundary start, otherwise the row before it.
                    int sizeRow = atRowEnd ? startRow : startRow - 1;
                    List<float> rowSizes = rowCharSizeDics[sizeRow];
                    // A start inside a row always leaves startOffset below the row length, while a
                    // boundary start sets it equal. This block therefore runs only when atRowEnd
                    // is false, and in that case sizeRow equals row.
                    if (startOffset < txtCollection[startRow - 1].Length)
                    {
                        int row = startRow - 1;
                        Font font = this.fonts[row];
                        float rowHeight = this.heights[row];
                        float baseline = this.baselines[row];
                        string rowText = txtCollection[row];
                        List<string> chars = rowCharsDics[row];
                        List<float> widths = charSizeDics[row];
                        string tail = rowText.Substring(startOffset);
                        int firstChar = 0;
                        int count = 0;
                        // rowWidth starts at the row's left x, so after the full row width is
                        // added it is the row's right end.
                        float rowWidth = this.dashPattern[row];

                        if (font == null)
                        {
                            for (int k = startOffset; k < rowText.Length; k++)
                                width += rowSizes[k];
                            for (int k = 0; k < rowSizes.Count; k++)
                                rowWidth += rowSizes[k];
                        }
                        else
                        {
                            width += this.MeasureTextWidth(font, tail);
                            rowWidth += this.MeasureTextWidth(font, rowText);
                        }

                        float angle = this.angles[row];
                        float lineSpacing = this.lineSpacings[row];
                        bool flag = this.flags2[row];
                        width += this.MeasureTextWidth(tail, angle, lineSpacing, rowHeight, baseline, flag);
                        rowWidth += this.MeasureTextWidth(rowText, angle, lineSpacing, rowHeight, baseline, flag);

                        for (int k = 0; k < chars.Count; k++)
                        {
                            count += chars[k].Length;
                            if (count == startOffset)
                            {
                                firstChar = k + 1;
                                break;
                            }
                            if (count > startOffset)
                            {
                                firstChar = k;
                                break;
                            }
                        }

                        // Every glyph width is added to rowWidth. Glyph widths are added to width
                        // only from firstChar onward, and only when firstChar is below
                        // widths.Count - 1.
                        if (widths.Count > 0)
                        {
                            for (int k = 0; k < widths.Count; k++)
                                rowWidth += widths[k] * rowHeight;
                            if (firstChar < widths.Count - 1)
                            {
                                for (int k = firstChar; k < widths.Count; k++)
                                    width += widths[k] * rowHeight;
                            }
                        }

                        // The difference between the row's end and the next row's start is added
                        // to width, and it is negative when they overlap. A row ending at 120 with
                        // the next starting at 130 adds 10.
                        float nextLeft = this.dashPattern[startRow];
                        if (rowWidth != nextLeft)
                            width += nextLeft - rowWidth;
                    }

                    // Remaining rows of the match: each row before endRow - 1 adds its full width
                    // plus its gap, and the row endRow - 1 adds only its first endOffset
                    // characters.
                    for (int row = startRow; row < endRow; row++)
                    {
                        List<float> sizes = rowCharSizeDics[row];
                        float rowWidth = 0f;
                        Font font = this.fonts[row];
                        float rowHeight = this.heights[row];
                        float baseline = this.baselines[row];
                        float angle = this.angles[row];
                        float lineSpacing = this.lineSpacings[row];
                        bool flag = this.flags2[row];
                        List<float> widths = charSizeDics[row];

                        if (row >= endRow - 1)
                        {
                            string head = txtCollection[row].Substring(0, endOffset);
                            if (font == null)
                            {
                                for (int k = 0; k < endOffset; k++)
                                    width += sizes[k];
                            }
                            else
                            {
                                width += this.MeasureTextWidth(font, head);
                            }

                            width += this.MeasureTextWidth(head, angle, lineSpacing, rowHeight, baseline, flag);

                            if (widths.Count > 0)
                            {
                                List<string> chars = rowCharsDics[row];
                                int lastChar = 0;
                                int count = 0;
                                // Because this loop has no break, lastChar ends as the last glyph
                                // index whenever the running total reaches endOffset. Glyph widths
                                // are added only for indices below lastChar - 1.
                                for (int k = 0; k < chars.Count; k++)
                                {
                                    count += chars[k].Length;
                                    if (count >= endOffset)
                                        lastChar = k;
                                }
                                for (int k = 0; k < lastChar - 1; k++)
                                    width += widths[k] * rowHeight;
                            }
                        }
                        else
                        {
                            // A middle row contributes its whole text width, measured the same
                            // three ways as the start row.
                            if (font == null)
                            {
                                foreach (float size in sizes)
                                    rowWidth += size;
                            }
                            else
                            {
                                rowWidth += this.MeasureTextWidth(font, txtCollection[row]);
                            }

                            rowWidth += this.MeasureTextWidth(txtCollection[row], angle, lineSpacing, rowHeight, baseline, flag);

                            if (widths.Count > 0)
                            {
                                foreach (float charWidth in widths)
                                    rowWidth += charWidth * rowHeight;
                            }

                            width += rowWidth;
                            // The gap from this row's right end to the next row's left x is added
                            // to width, the same way as for the start row.
                            float rowEnd = this.dashPattern[row] + rowWidth;
                            float nextLeft = this.dashPattern[row + 1];
                            if (rowEnd != nextLeft)
                                width += nextLeft - rowEnd;
                        }
                    }
                }

                PdfTextFind textFind = new PdfTextFind();
                textFind.SearchPage = this;
                textFind.SearchText = text;
                textFind.MatchText = match.Value;

                int lineIndex;
                // lineIndex is the 0-based row where the match begins. For a boundary start it is
                // clamped to the last index of heights.
                if (atRowEnd)
                    lineIndex = startRow > this.heights.Count - 1 ? this.heights.Count - 1 : startRow;
                else
                    lineIndex = startRow - 1;

                FontLoader2 lineState = this.stateHistory[lineIndex];
                float lineHeight = this.heights[lineIndex];
                WpfFont lineFont = lineState.GetCachedFont(lineHeight);
                // Font is left unset when currentState is null.
                if (this.currentState != null)
                {
                    textFind.Font = this.currentState.ToDrawingFont(lineFont);
                }

                // The top is placed 0.8 line heights above anchorPoint.Y, so a Y of 100 with
                // height 10 gives 92. Every find uses the same anchorPoint.Y whatever its row.
                float top = this.anchorPoint.Y - lineHeight * 0.8f;
                textFind.Position = new PointF(left, top);
                textFind.Size = new SizeF(width, lineHeight);
                textFind.Bounds = new RectangleF(textFind.Position, textFind.Size);

                // For a multi-row match, LineText is strText, which holds the last row's parsed
                // text, and OuterText joins the decoded rows from lineIndex through endRow - 1.
                if (endRow != startRow)
                {
                    textFind.LineText = strText;
                    for (int row = lineIndex; row < endRow; row++)
                        textFind.OuterText += txtCollection[row];
                }
                else
                {
                    textFind.OuterText = txtCollection[lineIndex];
                    textFind.LineText = lineCollection[lineIndex];
                }

                collection.Add(textFind);
            }
        }

        #endregion
    }
}
