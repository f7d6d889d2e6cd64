/*
 * Decides how a text run near the end of a line is broken when the next word would overrun the
 * line. The decision uses the run's neighbouring text ranges, the current line from GetHandler(),
 * and floating items from the drawing context. Returning null leaves the layout as it is.
 * Otherwise the method returns a LayoutItem for the first piece, stores the second piece in
 * RemainderItem and sets State to Splitted. Along the way it can push a Symbol to the next line
 * (State NotFitted), remove trailing items from the current line and lower the handler's item
 * count, and toggle a range's HasBeenSplitted flag.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class BookmarkLayoutChecker : LayoutBase2
{
    /// <summary>
    /// size is the measured size of element and bounds is where it starts on the line.
    /// availableWidth is the width left on the line. A null result means no split was made, though
    /// State, the current line or HasBeenSplitted may still have changed.
    /// </summary>
    private LayoutItem SplitTextToFit(LayoutElement element, SizeF size, RectangleF bounds, float availableWidth)
    {
        // When NeedsTabWrap accepts the element width, no splitting is attempted at all.
        if (NeedsTabWrap(size.Width)) {
            return null;
        }

        // A Symbol not yet pushed is handled here on its own and this branch always returns null.
        // Its only effect is to mark the symbol as pushed and report NotFitted when the following
        // word cannot share the line with it.
        if (element is Symbol && !((DocumentElement2)element).GetLayoutInfo().IsPushedToNextLine()) {
            Symbol symbol = element as Symbol;
            TextRange symbolNext = GetNextTextRange(symbol);
            if (symbolNext == null) {
                return null;
            }

            string symbolText = symbolNext.Text;
            // Following text that starts with the BookmarkStart.b("", 11) string, or that is empty
            // or starts with punctuation, never pushes the symbol.
            if (symbolText.StartsWith(WelriTec.BookmarkStart.b("", 11))) {
                return null;
            }

            if (symbolText.Length <= 0 || TextPunctuation.IsPunctuation(symbolText[0])) {
                return null;
            }

            // Only the first token of the following range counts as the word that must stay with
            // the symbol. A single token is used whole, with trailing spaces trimmed.
            string[] tokens = TokenizeText(symbolNext.Text);
            if (tokens != null && tokens.Length > 1) {
                symbolText = tokens[0].TrimEnd(new char[] { ' ' });
            }
            else {
                symbolText = symbolNext.Text.TrimEnd(new char[] { ' ' });
            }

            SizeF symbolTextSize = GetDrawingContext().MeasureString(symbolNext, symbolText);
            float symbolLimit;
            // Narrow words (0.5 or less) get a looser overrun allowance of -1.0 than wider ones
            // (-0.4), so tiny overruns from rounding do not push the symbol.
            if (symbolTextSize.Width <= 0.5) {
                symbolLimit = -1.0f;
            }
            else {
                symbolLimit = -0.4f;
            }

            // Rounded to one decimal before comparing. For example, 100 - 60 - 40.06 = -0.06
            // rounds to -0.1, which is above -0.4, so nothing is pushed. A word 41 wide gives -1.0
            // and pushes the symbol.
            float symbolRemaining = (float)Math.Round(availableWidth - size.Width - symbolTextSize.Width, 1);
            if (symbolRemaining <= symbolLimit) {
                ((DocumentElement2)element).GetLayoutInfo().SetPushedToNextLine(true);
                State = LayoutState.NotFitted;
            }

            return null;
        }

        bool split = false;
        // A FieldResult is resolved to its source TextRange, while its own text (GetText) is what
        // gets split. For a plain TextRange both come from the range itself.
        TextRange textRange = (element is TextRange) ? (element as TextRange) : ((element is FieldResult) ? (element as FieldResult).GetSourceRange() as TextRange : null);
        string text = (element is TextRange) ? (element as TextRange).Text : ((element is FieldResult) ? (element as FieldResult).GetText() : null);
        // The paragraph's layout box, when present, later limits how far the head of a split may
        // reach to the right.
        BoxMetrics paragraphMetrics = (textRange != null && textRange.Owner is Paragraph) ? (textRange.Owner as DocumentElement2).GetLayoutInfo() as BoxMetrics : null;

        if (!(availableWidth > 0f) || textRange == null || textRange.DocumentObjectType != DocumentObjectType.TextRange) {
            return null;
        }

        // Null text always stops here. Empty text continues only when the range still has a
        // non-empty TextToSplit.
        if (string.IsNullOrEmpty(text) && (text == null || string.IsNullOrEmpty(textRange.TextToSplit))) {
            return null;
        }

        // The next text range supplies the word whose width decides whether a split is needed.
        // Without one there is nothing to test.
        TextRange nextRange = GetNextTextRange(textRange);
        if (nextRange == null) {
            return null;
        }

        string nextWord = string.Empty;
        bool inCell = false;
        // lineWidth falls back to availableWidth and is replaced by the page client width when the
        // range belongs to a section. It bounds how much text may be pulled down to the next line.
        float cellWidth = 0, lineWidth = availableWidth;
        Section section = textRange.GetOwnerSection();
        if (section != null) {
            lineWidth = section.PageSetup.ClientWidth;
        }

        // As for symbols, only the first space-separated word of the next range is measured.
        string[] words = SplitKeepingSpaces(nextRange.Text);
        if (words != null && words.Length > 1) {
            nextWord = words[0].TrimEnd(new char[] { ' ' });
        }
        else {
            nextWord = nextRange.Text.TrimEnd(new char[] { ' ' });
        }

        SizeF nextWordSize = GetDrawingContext().MeasureString(nextRange, nextWord);
        // Inside a table cell the fit is checked against the cell's own width instead of the page
        // line.
        if (textRange.Owner != null && textRange.Owner.Owner != null && textRange.Owner.Owner is TableCell) {
            Paragraph paragraph = GetHandler().FindParagraph(textRange);
            DocumentElement2 paragraphElement = paragraph;
            float paragraphMargins = (float)(paragraphElement.GetLayoutInfo().GetMargins().GetLeft() + paragraphElement.GetLayoutInfo().GetMargins().GetRight());
            // Only a negative (hanging) first-line indent changes the width. For example,
            // LayoutWidth 200, padding 10 and indent -18 give 172. A positive indent contributes
            // 0.
            float firstLineIndent = paragraph.Format.FirstLineIndent >= 0 ? 0 : paragraph.Format.FirstLineIndent;
            TableCell cell = textRange.Owner.Owner as TableCell;
            float padding = cell.CellFormat.SamePaddingsAsTable ? cell.OwnerRow.OwnerTable.TableFormat.Paddings.PaddingWidth : cell.CellFormat.Paddings.PaddingWidth;
            cellWidth = cell.LayoutWidth - padding + firstLineIndent;
            int precedingCount = 0;
            TextRange previous = GetPreviousTextRange(textRange, ref precedingCount);
            // Sums the widths of this run and the preceding text ranges back to the first one
            // containing the BookmarkStart.b string, stopping early once the sum passes cellWidth.
            if (previous != null && !text.Contains(WelriTec.BookmarkStart.b("", 11))) {
                float usedWidth = size.Width;
                while (previous != null && previous.DocumentObjectType == DocumentObjectType.TextRange) {
                    if (previous.Text.Contains(WelriTec.BookmarkStart.b("", 11))) {
                        break;
                    }

                    LayoutElement previousElement = previous;
                    usedWidth += previousElement.Measure(GetDrawingContext()).Width;
                    if (FloatComparer.Compare(usedWidth, cellWidth, 0.005) > 0) {
                        break;
                    }

                    previous = previous.PreviousSibling as TextRange;
                }

                // When the walk stopped on a range containing that string, only the text after its
                // last occurrence is added, since that part shares the line.
                if (previous != null && previous.Text.Contains(WelriTec.BookmarkStart.b("", 11))) {
                    string tail = previous.Text.Substring(previous.Text.LastIndexOf(WelriTec.BookmarkStart.b("", 11)) + 1);
                    SizeF tailSize;
                    if (!GetDrawingContext().UseAlternateMeasuring()) {
                        tailSize = GetDrawingContext().MeasureStringGdi(tail, GetDrawingContext().GetFont(previous.CharacterFormat));
                    }
                    else {
                        tailSize = GetDrawingContext().MeasureString(tail, GetDrawingContext().GetFontInfo(previous.CharacterFormat));
                    }

                    usedWidth += tailSize.Width;
                }

                // If the collected text plus the next word already exceeds the cell's usable width
                // (cell width minus paragraph margins), splitting would not help, so the text is
                // left unsplit.
                if (usedWidth + nextWordSize.Width > cellWidth - paragraphMargins) {
                    return null;
                }
            }
            else if (element is TextRange && previous == null && !text.Contains(WelriTec.BookmarkStart.b("", 11)) && size.Width + nextWordSize.Width > cellWidth - paragraphMargins) {
                return null;
            }

            // From here on the pull-back checks compare against cellWidth instead of lineWidth.
            inCell = true;
        }

        // Tests whether this run extended by the next word would overlap a floating item. The
        // floating item found is used both in the fit test and in the repeat-split check further
        // down.
        RectangleF testBounds = new RectangleF(bounds.Location, new SizeF(size.Width + nextWordSize.Width, size.Height));
        FloatingItem floating = GetDrawingContext().GetFloatingItems().FindIntersecting(testBounds, textRange);
        // When the section allows character-spacing compression, the measured line spacing plus
        // half of the next range's compressed width is given back as extra room. For example, 1.5
        // + 3/2 = 3 shifts bounds.X left by 3 and widens bounds and availableWidth by 3.
        if (section != null && section.PageSetup.CharacterSpacingControl != CharacterSpacing.doNotCompress) {
            float compression = GetHandler().GetCurrentLine().MeasureLineSpacing(textRange, GetDrawingContext());
            GetHandler().GetCurrentLine().SequenceIndex(GetHandler().GetCurrentLine().Children().Count);
            nextRange.CompressPunctuation(GetDrawingContext(), false);
            compression += nextRange.GetCompressedWidth(false) / 2f;
            bounds.X -= compression;
            bounds.Width += compression;
            availableWidth += compression;
            // After this trial measurement, the next range's break-style entries or compressed
            // punctuations are emptied, so no compression data from this check stays on it.
            if (nextRange.BreakStyle != null) {
                (nextRange.BreakStyle as BreakStyleInfo).GetEntries().RemoveRange(0, (nextRange.BreakStyle as BreakStyleInfo).GetEntries().Count);
            }
            else {
                nextRange.CompressedPunctuations.RemoveRange(0, nextRange.CompressedPunctuations.Count);
            }
        }

        // Same allowances as for symbols: -0.4 for words wider than 0.5, otherwise -1.
        float tolerance = nextWordSize.Width > 0.5 ? -0.4f : -1f;
        float remaining = (float)Math.Round(availableWidth - size.Width - nextWordSize.Width, 1);
        bool endsWithPunctuation = nextWord.Length > 0 ? char.IsPunctuation(nextWord[nextWord.Length - 1]) : false;
        // Despite its name, fits is true when the next word would overrun the line by more than
        // the tolerance, meaning a split is needed.
        bool fits = remaining <= tolerance;
        if (!fits && remaining > 0f) {
            RectangleF floatingBounds = floating.GetBounds();
            // With room left, a floating item wider than that room also forces a split. For
            // example, remaining 12 and a floating width of 30 give -18.
            if (!floatingBounds.IsEmpty && remaining - floatingBounds.Width <= 0f) {
                fits = true;
            }
        }

        // Without a forced split, the method continues only when the overrun lies strictly between
        // the tolerance and 0, the next word ends with punctuation, and the paragraph does not
        // allow punctuation to overflow. For example, tolerance -0.4, remaining -0.2 and next word
        // "end." continue.
        if (!fits && (remaining >= 0f || remaining <= tolerance || !endsWithPunctuation || nextRange.OwnerParagraph.Format.OverflowPunc)) {
            return null;
        }

        bool matchesPattern = false;
        // parts[0] is laid out now and parts[1] becomes the remainder.
        ColumnLayoutInfo[] parts = new ColumnLayoutInfo[2];
        // location defaults to the run's start relative to the container padding. It is moved to
        // an earlier line item's box when items are pulled back from the line.
        RectangleF location = new RectangleF(new PointF((float)(bounds.X - GetContainer().GetPaddings().GetLeft()), (float)(bounds.Y - GetContainer().GetPaddings().GetTop())), new SizeF(0, 0));
        int previousIndex = 0;
        TextRange previousRange = GetPreviousTextRange(textRange, ref previousIndex);
        string previousText = string.Empty;
        if (previousRange != null) {
            previousText = previousRange.Text;
            // Preceding text that matches one of the known patterns blocks the pull-back and
            // bracket branches below.
            if (MatchesAnyPattern(previousText)) {
                matchesPattern = true;
            }
        }

        // Together with the next block, HasBeenSplitted acts as a toggle for a run that equals the
        // BookmarkStart.b string. One pass splits it and sets the flag; the following pass clears
        // the flag and declines. A non-empty floating overlap also declines.
        if (textRange != null && text == WelriTec.BookmarkStart.b("", 11)) {
            if (textRange.HasBeenSplitted || !floating.GetBounds().IsEmpty) {
                textRange.HasBeenSplitted = false;
                return null;
            }
        }

        // Splits such a run into an empty first piece and a remainder holding the whole string,
        // moving it to the next line.
        if (text == WelriTec.BookmarkStart.b("", 11) && nextWord != WelriTec.BookmarkStart.b("", 11) && !nextWord.Contains(WelriTec.BookmarkStart.b("", 11)) && !nextWord.Contains(WelriTec.BookmarkStart.b("", 11))) {
            parts[0] = new FieldResult(textRange, string.Empty);
            parts[1] = new FieldResult(textRange, WelriTec.BookmarkStart.b("", 11));
            split = true;
            textRange.HasBeenSplitted = true;
        }
        else {
            // When none of these conditions hold, preceding items are pulled down or the run is
            // cut at a space. They include: the run ending with the BookmarkStart.b string, the
            // next word starting with it, either side being empty, a punctuation pair (effectively
            // non-opening word punctuation followed by a word starting with opening punctuation),
            // a next word starting with opening punctuation, complex script on either side, or a
            // matching previous pattern.
            bool keepTogether = text.EndsWith(WelriTec.BookmarkStart.b("", 11))
                || nextWord.StartsWith(WelriTec.BookmarkStart.b("", 11))
                || text.Length <= 0
                || nextWord.Length <= 0
                || (IsWordPunctuation(text[text.Length - 1]) && !TextPunctuation.IsOpeningPunctuation(text[text.Length - 1])
                    && (TextPunctuation.IsOpeningPunctuation(text[text.Length - 1]) || TextPunctuation.IsOpeningPunctuation(nextWord[0])))
                || (char.IsPunctuation(nextWord, 0) && TextPunctuation.IsOpeningPunctuation(nextWord[0]))
                || GetDrawingContext().IsComplexScript(text)
                || GetDrawingContext().IsComplexScript(nextWord)
                || matchesPattern;

            if (!keepTogether) {
                Paragraph ownerParagraph = nextRange.OwnerParagraph;
                // A next word that starts with punctuation and is the last visible character of
                // the paragraph is not separated from this run.
                if (ownerParagraph != null && TextPunctuation.IsPunctuation(nextWord[0])) {
                    string rest = ownerParagraph.Text.Substring(nextRange.StartPos);
                    if (rest.TrimEnd(new char[] { }).Length == 1) {
                        return null;
                    }

                    // Punctuation on both sides of the break also leaves the text unsplit.
                    if (IsWordPunctuation(text[text.Length - 1]) && text.Length > 1 && rest.Length > 1
                        && ContainsPunctuation(text) && ContainsPunctuation(rest)) {
                        return null;
                    }
                }

                // Text that has punctuation, between a previous range ending in punctuation and a
                // next word starting with punctuation, is left unsplit as well.
                if (!text.Contains(WelriTec.BookmarkStart.b("", 11)) && text.Length > 0 && ContainsPunctuation(text)
                    && nextWord.Length > 1 && char.IsPunctuation(nextWord[0]) && ContainsPunctuation(nextWord)
                    && previousText.Length > 0 && char.IsPunctuation(previousText[previousText.Length - 1]) && ContainsPunctuation(previousText)) {
                    return null;
                }

                // A run containing the BookmarkStart.b string is cut at a space, starting from its
                // last space. The cut moves to earlier spaces while the head still hits a floating
                // item, then while it passes the paragraph's right edge.
                if (text.Contains(WelriTec.BookmarkStart.b("", 11))) {
                    string fullText = text;
                    int breakIndex = fullText.LastIndexOf(' ');
                    string head = fullText.Substring(0, breakIndex);
                    SizeF headSize;
                    if (GetDrawingContext().UseAlternateMeasuring()) {
                        headSize = GetDrawingContext().MeasureString(head, GetDrawingContext().GetFontInfo(textRange.CharacterFormat));
                    }
                    else {
                        headSize = GetDrawingContext().MeasureStringGdi(head, textRange.CharacterFormat.Font);
                    }

                    testBounds = new RectangleF(bounds.Location, headSize);
                    floating = GetDrawingContext().GetFloatingItems().FindIntersecting(testBounds, textRange);
                    while (!floating.GetBounds().IsEmpty) {
                        breakIndex = head.LastIndexOf(' ');
                        // If no earlier space is left, breakIndex keeps that 0 or -1, so the head
                        // below becomes the first character or nothing.
                        if (breakIndex <= 0) {
                            break;
                        }

                        head = head.Substring(0, breakIndex);
                        if (GetDrawingContext().UseAlternateMeasuring()) {
                            headSize = GetDrawingContext().MeasureString(head, GetDrawingContext().GetFontInfo(textRange.CharacterFormat));
                        }
                        else {
                            headSize = GetDrawingContext().MeasureStringGdi(head, textRange.CharacterFormat.Font);
                        }

                        testBounds = new RectangleF(bounds.Location, headSize);
                        floating = GetDrawingContext().GetFloatingItems().FindIntersecting(testBounds, textRange);
                    }

                    if (paragraphMetrics != null) {
                        while (FloatComparer.Compare(testBounds.Right, paragraphMetrics.GetBounds().Right, 0.005) > 0) {
                            breakIndex = head.LastIndexOf(' ');
                            if (breakIndex <= 0) {
                                break;
                            }

                            head = head.Substring(0, breakIndex);
                            if (GetDrawingContext().UseAlternateMeasuring()) {
                                headSize = GetDrawingContext().MeasureString(head, GetDrawingContext().GetFontInfo(textRange.CharacterFormat));
                            }
                            else {
                                headSize = GetDrawingContext().MeasureStringGdi(head, textRange.CharacterFormat.Font);
                            }

                            testBounds = new RectangleF(bounds.Location, headSize);
                        }
                    }

                    // The cut keeps the space in the head. For example, with spaces at 5 and 10 in
                    // a 16-character run whose first 10 characters overlap a floating item,
                    // parts[0] is characters 0-5 and parts[1] is characters 6-15 with leading
                    // whitespace trimmed.
                    parts[0] = new FieldResult(textRange, fullText.Substring(0, breakIndex + 1));
                    parts[1] = new FieldResult(textRange, fullText.Substring(breakIndex + 1, fullText.Length - breakIndex - 1).TrimStart(new char[] { }));
                    split = true;
                    if (text == WelriTec.BookmarkStart.b("", 11)) {
                        textRange.HasBeenSplitted = true;
                    }
                }
                else {
                    // Otherwise, counts how many ranges ending at this run can move to the next
                    // line together with the next word. It stops at a range containing the
                    // BookmarkStart.b string or once the width passes lineWidth.
                    int movedCount = 0;
                    TextRange candidate = textRange;
                    float movedWidth = nextWordSize.Width;
                    while (candidate != null && candidate.DocumentObjectType == DocumentObjectType.TextRange) {
                        if (candidate.Text.Contains(WelriTec.BookmarkStart.b("", 11))) {
                            break;
                        }

                        LayoutElement candidateElement = candidate;
                        movedWidth += candidateElement.Measure(GetDrawingContext()).Width;
                        if (FloatComparer.Compare(movedWidth, lineWidth, 0.005) > 0) {
                            break;
                        }

                        movedCount++;
                        candidate = candidate.PreviousSibling as TextRange;
                    }

                    // For a stopping range without that string, LastIndexOf gives -1, so its whole
                    // text is added to the moved width.
                    if (candidate != null && !candidate.Text.EndsWith(WelriTec.BookmarkStart.b("", 11))) {
                        string candidateTail = candidate.Text.Substring(candidate.Text.LastIndexOf(WelriTec.BookmarkStart.b("", 11)) + 1);
                        float tailWidth;
                        if (!GetDrawingContext().UseAlternateMeasuring()) {
                            tailWidth = GetDrawingContext().MeasureStringGdi(candidateTail, candidate.CharacterFormat.Font).Width;
                        }
                        else {
                            tailWidth = GetDrawingContext().MeasureString(candidateTail, GetDrawingContext().GetFontInfo(candidate.CharacterFormat)).Width;
                        }

                        movedWidth += tailWidth;
                    }

                    bool movedFits = inCell ? movedWidth <= cellWidth : movedWidth <= lineWidth;
                    // The pull-back needs a non-empty current line with at least movedCount items.
                    // The item movedCount places from the end is the first one that would move.
                    if (movedFits && candidate != null && GetHandler().GetCurrentLine().Children().Count > 0 && movedCount <= GetHandler().GetCurrentLine().Children().Count) {
                        string candidateText = candidate.Text;
                        DocumentElement2 lineOwner = GetHandler().GetCurrentLine().Children().GetItem(GetHandler().GetCurrentLine().Children().Count - movedCount).Owner();
                        // The line item may hold only part of a range after an earlier split, so
                        // its own text replaces the range text when the lengths differ.
                        if (lineOwner is TextRange && candidateText.Length != (lineOwner as TextRange).Text.Length) {
                            candidateText = (lineOwner as TextRange).Text;
                        }
                        else if (lineOwner is FieldResult && candidateText.Length != (lineOwner as FieldResult).GetText().Length) {
                            candidateText = (lineOwner as FieldResult).GetText();
                        }

                        // Skipped when the items to move are every item the handler has counted
                        // and the text has no BookmarkStart.b string. In that case moving them all
                        // would leave the line empty.
                        if (GetHandler().GetItemCount() != movedCount || candidateText.Contains(WelriTec.BookmarkStart.b("", 11))) {
                            GetHandler().SetItemCount(GetHandler().GetItemCount() - movedCount);
                            // The split piece is placed where the first moved item started. For
                            // example, with 5 line items and movedCount 2, that is item 3's box.
                            location = GetHandler().GetCurrentLine().Children().GetItem(GetHandler().GetCurrentLine().Children().Count - movedCount).Box();
                            if (candidateText.Contains(WelriTec.BookmarkStart.b("", 11))) {
                                // A missing space gives index -1, which makes the first piece
                                // empty and moves the whole text.
                                int spaceIndex = candidateText.LastIndexOf(' ');
                                parts[0] = new FieldResult(candidate, candidateText.Substring(0, spaceIndex + 1));
                                parts[1] = new FieldResult(candidate, candidateText.Substring(spaceIndex + 1, candidateText.Length - spaceIndex - 1).TrimStart(new char[] { ' ' }));
                                split = true;
                                if (text == WelriTec.BookmarkStart.b("", 11)) {
                                    textRange.HasBeenSplitted = true;
                                }
                            }
                            else {
                                // The empty first piece gets a new range carrying the candidate's
                                // owner, font and size so it measures with that font. Without a
                                // document, the candidate itself is used.
                                TextRange placeholder = candidate;
                                if (textRange.Document != null) {
                                    placeholder = new TextRange(textRange.Document);
                                    placeholder.SetOwner(candidate.Owner);
                                    placeholder.CharacterFormat.Font = candidate.CharacterFormat.Font;
                                    placeholder.CharacterFormat.FontSize = candidate.CharacterFormat.FontSize;
                                }

                                parts[0] = new FieldResult(placeholder, string.Empty);
                                parts[1] = new FieldResult(candidate, candidateText.TrimStart(new char[] { }));
                                split = true;
                                if (text == WelriTec.BookmarkStart.b("", 11)) {
                                    textRange.HasBeenSplitted = true;
                                }
                            }

                            // Removes the moved items from the end of the line, then recomputes
                            // the line width from what remains.
                            int removed = 0;
                            while (removed < movedCount) {
                                GetHandler().GetCurrentLine().Children().RemoveItemAt(GetHandler().GetCurrentLine().Children().Count - 1);
                                removed++;
                            }

                            GetHandler().GetCurrentLine().ComputeTotalWidth();
                        }
                    }
                }
            }
            else if (!text.Contains(WelriTec.BookmarkStart.b("", 11)) && !MatchesAnyPattern(text) && !text.StartsWith(WelriTec.BookmarkStart.b("", 11))
                && text.Length > 0 && TextPunctuation.IsOpeningPunctuation(text[text.Length - 1])
                && previousRange != null && !previousText.EndsWith(WelriTec.BookmarkStart.b("", 11)) && !previousText.Contains(WelriTec.BookmarkStart.b("", 11)) && !matchesPattern) {
                // wordCount starts at 1 for this run itself, and the walk begins at the previous
                // range.
                int wordCount = 1;
                TextRange start = previousRange;
                float wordsWidth = nextWordSize.Width;
                while (start != null && start.DocumentObjectType == DocumentObjectType.TextRange) {
                    if (start.Text.Contains(WelriTec.BookmarkStart.b("", 11))) {
                        break;
                    }

                    LayoutElement startElement = start;
                    wordsWidth += startElement.Measure(GetDrawingContext()).Width;
                    if (FloatComparer.Compare(wordsWidth, lineWidth, 0.005) > 0) {
                        break;
                    }

                    wordCount++;
                    start = start.PreviousSibling as TextRange;
                }

                if (start != null && !start.Text.EndsWith(WelriTec.BookmarkStart.b("", 11))) {
                    string startTail = start.Text.Substring(start.Text.LastIndexOf(WelriTec.BookmarkStart.b("", 11)) + 1);
                    SizeF startTailSize;
                    if (!GetDrawingContext().UseAlternateMeasuring()) {
                        startTailSize = GetDrawingContext().MeasureStringGdi(startTail, start.CharacterFormat.Font);
                    }
                    else {
                        startTailSize = GetDrawingContext().MeasureString(startTail, GetDrawingContext().GetFontInfo(start.CharacterFormat));
                    }

                    wordsWidth += startTailSize.Width;
                }

                bool wordsFit = inCell ? wordsWidth <= cellWidth : wordsWidth <= lineWidth;
                if (wordsFit && start != null && wordCount <= GetHandler().GetCurrentLine().Children().Count) {
                    string startText = start.Text;
                    DocumentElement2 startOwner = GetHandler().GetCurrentLine().Children().GetItem(GetHandler().GetCurrentLine().Children().Count - wordCount).Owner();
                    if (startOwner is TextRange && startText.Length != (startOwner as TextRange).Text.Length) {
                        startText = (startOwner as TextRange).Text;
                    }
                    else if (startOwner is FieldResult && startText.Length != (startOwner as FieldResult).GetText().Length) {
                        startText = (startOwner as FieldResult).GetText();
                    }

                    // Proceeds only when the line item's text agrees with the range, that is, when
                    // the range has not already been partly laid out.
                    if (startText == start.Text) {
                        GetHandler().SetItemCount(GetHandler().GetItemCount() - wordCount);
                        location = GetHandler().GetCurrentLine().Children().GetItem(GetHandler().GetCurrentLine().Children().Count - wordCount).Box();
                        if (start.Text.Contains(WelriTec.BookmarkStart.b("", 11))) {
                            int spaceIndex = startText.LastIndexOf(' ');
                            parts[0] = new FieldResult(start, startText.Substring(0, spaceIndex + 1));
                            parts[1] = new FieldResult(start, startText.Substring(spaceIndex + 1, startText.Length - spaceIndex - 1).TrimStart(new char[] { }));
                            split = true;
                            if (text == WelriTec.BookmarkStart.b("", 11)) {
                                textRange.HasBeenSplitted = true;
                            }
                        }
                        else {
                            TextRange placeholder = start;
                            if (textRange.Document != null) {
                                placeholder = new TextRange(textRange.Document);
                                placeholder.SetOwner(start.Owner);
                                placeholder.CharacterFormat.Font = start.CharacterFormat.Font;
                                placeholder.CharacterFormat.FontSize = start.CharacterFormat.FontSize;
                            }

                            parts[0] = new FieldResult(placeholder, string.Empty);
                            parts[1] = new FieldResult(start, startText.TrimStart(new char[] { }));
                            split = true;
                            if (text == WelriTec.BookmarkStart.b("", 11)) {
                                textRange.HasBeenSplitted = true;
                            }
                        }

                        int removed = 0;
                        while (removed < wordCount) {
                            GetHandler().GetCurrentLine().Children().RemoveItemAt(GetHandler().GetCurrentLine().Children().Count - 1);
                            removed++;
                        }

                        GetHandler().GetCurrentLine().ComputeTotalWidth();
                    }
                }
            }
            else if (nextRange.Text.Length > 1 && !nextRange.Text.Contains(WelriTec.BookmarkStart.b("", 11)) && !MatchesAnyPattern(nextRange.Text)
                && !text.Contains(WelriTec.BookmarkStart.b("", 11)) && !MatchesAnyPattern(text)) {
                // For other runs, breaks after the last character that both char.IsPunctuation and
                // TextPunctuation.IsPunctuation accept. If none is found, split stays false and
                // nothing is split. For example, "ab,cd" breaks at index 3 into "ab," and "cd"
                // when no punctuation run follows.
                int splitIndex = 0, index = text.Length - 1;
                while (index >= 0) {
                    string character = text.Substring(index, 1);
                    if (char.IsPunctuation(character.ToCharArray()[0]) && TextPunctuation.IsPunctuation(character.ToCharArray()[0])) {
                        splitIndex = index + 1;
                        split = true;
                        break;
                    }

                    index--;
                }

                if (split) {
                    // Extends the break over any punctuation run that starts there.
                    splitIndex += TextPunctuation.ScanPunctuationRun(text, splitIndex);
                    // A break right after a leading opening-punctuation character would strand it
                    // alone, so the whole run moves instead.
                    if (splitIndex == 1 && TextPunctuation.IsOpeningPunctuation(textRange.Text.ToCharArray()[0])) {
                        parts[0] = new FieldResult(textRange, string.Empty);
                        parts[1] = new FieldResult(textRange, text.TrimStart(new char[] { }));
                        if (text == WelriTec.BookmarkStart.b("", 11)) {
                            textRange.HasBeenSplitted = true;
                        }
                    }
                    else {
                        parts[0] = new FieldResult(textRange, text.Substring(0, splitIndex));
                        parts[1] = new FieldResult(textRange, text.Substring(splitIndex).TrimStart(new char[] { }));
                        if (text == WelriTec.BookmarkStart.b("", 11)) {
                            textRange.HasBeenSplitted = true;
                        }
                    }
                }
            }
            else if (!(element is FieldResult) && textRange.TextToSplit == WelriTec.BookmarkStart.b("", 11) && !nextRange.Text.StartsWith(WelriTec.BookmarkStart.b("", 11))) {
                parts[0] = new FieldResult(textRange, string.Empty);
                parts[1] = new FieldResult(textRange, WelriTec.BookmarkStart.b("", 11));
                split = true;
                if (text == WelriTec.BookmarkStart.b("", 11)) {
                    textRange.HasBeenSplitted = true;
                }
            }
        }

        if (!split) {
            return null;
        }

        // The first piece becomes the current layout item, sized by its own measurement at
        // location.
        CurrentLayoutContext = new LayoutItem((DocumentElement2)parts[0]);
        SizeF firstSize = parts[0].Measure(GetDrawingContext());
        CurrentLayoutContext.Box(new RectangleF(location.Location, firstSize));
        // The second piece is kept as RemainderItem, and State tells the caller to lay it out
        // next.
        if (parts[1] != null) {
            RemainderItem = parts[1];
            State = LayoutState.Splitted;
        }

        return CurrentLayoutContext;
    }
}
