internal partial class ImageRenderer : CanvasTarget
{
    /// <summary>
    /// Splits each child run of the range into runs whose font can draw their characters,
    /// collecting the new runs and then replacing the range's children with them.
    /// </summary>
    private void SplitIntoSegments(CellRange4 spanStart)
    {
        var spans = new System.Collections.ArrayList();
        foreach (Segment2 output in spanStart.Children())
        {
            // The range's tag gathers the text of every child run, in order, even for runs that
            // are later split.
            spanStart.tag += output.Text;
            if (output.Token == null)
            {
                // A run with no font gets a fresh FontInfo2, so the font calls below always have
                // an object to read.
                output.Token = new FontInfo2(Workbook.Sheets(), null);
            }
            bool hasWideChars = false;
            if (string.IsNullOrEmpty(output.Text))
            {
                // An empty run ends the whole method at this point, before the children are
                // replaced.
                return;
            }
            // Scans for the first character above 0x7F; plain ASCII runs are never split.
            int position = 0;
            while (position < output.Text.Length)
            {
                if (output.Text[position] > '\u007f')
                {
                    hasWideChars = true;
                    break;
                }
                position++;
            }
            bool fits = true;
            System.Drawing.FontStyle style = output.Token.ToFontStyle();
            // Only runs with non-ASCII text that the run's own font does not match are reworked:
            // the page layout font is tried first, then the renderer's default font.
            if (hasWideChars && !XlsWorkbookLoader.IsMatchingFont(output.Token.FontName(), style, output.Text))
            {
                FontInfo2 font = Workbook.PageLayout.amjl();
                FontInfo2 item = new FontInfo2(Workbook.Sheets(), null);
                // The font is copied so the run's existing FontInfo2 is never changed in place.
                item.CopyFrom(output.Token);
                if (XlsWorkbookLoader.IsMatchingFont(font.FontName(), style, output.Text))
                {
                    item.SetFontName(font.FontName());
                }
                else if (XlsWorkbookLoader.IsMatchingFont(this.DefaultFont.FontName(), style, output.Text))
                {
                    item.SetFontName(this.DefaultFont.FontName());
                }
                else
                {
                    fits = false;
                }
                if (fits)
                {
                    output.Token = item;
                }
            }
            // A run whose text one font matches is kept whole, either with its original font or
            // with the substitute.
            if (fits)
            {
                spans.Add(output);
                continue;
            }

            // Fallback fonts are kept only when the loaded measurer's family equals the resolved
            // name, so a font the loader silently replaced is not used.
            var fonts = new System.Collections.ArrayList();
            string[] candidates = new string[]
            {
                output.Token.FontName(),
                Workbook.PageLayout.amjl().FontName(),
                this.DefaultFont.FontName(),
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4),
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)
            };
            foreach (string candidateName in candidates)
            {
                TextMeasurer measurer = XlsWorkbookLoader.LoadSheetByName(candidateName, style, false);
                if (measurer.FamilyName == XlsWorkbookLoader.ResolveFontName(candidateName))
                {
                    fonts.Add(measurer);
                }
            }

            char[] chars = output.Text.ToCharArray();
            int startIndex = 0;
            int currentFont = -1;
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] == '\n' || chars[i] == '\r')
                {
                    continue;
                }
                uint key = 0u;
                // A surrogate pair is read as one code point, and the index skips its second half.
                int charCount = XlsWorkbookLoader.DecodeSurrogate(chars, i, out key);
                if (charCount == 2)
                {
                    i++;
                }
                int foundFont = 0;
                // Picks the first fallback font whose glyph map holds the code point; at the last
                // font with no match, a font is loaded for the character itself and appended, and
                // if none loads, the current font is kept.
                for (int k = 0; k < fonts.Count; k++)
                {
                    TextMeasurer candidate = fonts[k] as TextMeasurer;
                    if (candidate.GlyphMap.ContainsKey((int)key))
                    {
                        foundFont = k;
                        break;
                    }
                    if (k == fonts.Count - 1)
                    {
                        TextMeasurer extra = XlsWorkbookLoader.LoadWorksheetFromChars(chars, i, output.Token.ToFontStyle(), false);
                        if (extra == null)
                        {
                            foundFont = currentFont;
                        }
                        else
                        {
                            fonts.Add(extra);
                            foundFont = fonts.Count - 1;
                            break;
                        }
                    }
                }
                // When the chosen font changes, the text so far is emitted with the previous
                // font's family. With fonts 0, 0, 1 at indexes 0, 1, 2, the change at 2 emits from
                // 0 to 2, and the next segment starts at 2.
                if (foundFont != currentFont && currentFont >= 0)
                {
                    TextMeasurer previous = fonts[currentFont] as TextMeasurer;
                    FontInfo2 segmentFont = new FontInfo2(Workbook.Sheets(), null);
                    segmentFont.CopyFrom(output.Token);
                    segmentFont.SetFontName(previous.FamilyName);
                    int endIndex = charCount == 2 ? i - 1 : i;
                    Segment2.AddSegment(spans, output.Text, startIndex, endIndex, segmentFont, Workbook);
                    startIndex = endIndex;
                }
                currentFont = foundFont;
                // A first character with no font gets font 0.
                if (currentFont == -1)
                {
                    currentFont = 0;
                }
                // The last character closes the final segment, which reaches the end of the text.
                if (i == chars.Length - 1)
                {
                    TextMeasurer last = fonts[currentFont] as TextMeasurer;
                    FontInfo2 contiguousFont = new FontInfo2(Workbook.Sheets(), null);
                    contiguousFont.CopyFrom(output.Token);
                    contiguousFont.SetFontName(last.FamilyName);
                    Segment2.AddSegment(spans, output.Text, startIndex, i + 1, contiguousFont, Workbook);
                }
            }
        }
        // The collected runs replace the range's children.
        spanStart.Children(spans);
    }
}
