/*
 * Decides whether a text run being laid out should be broken so that the next word, or the whole
 * run, moves off the current line, and if so builds the first piece as a positioned LayoutElement.
 * LayoutParagraphPart finds the TextRange behind a TextRange or TextSegment and measures the first
 * word of the next range. It returns null when that word still fits within maxWidth or the cell
 * width, or when any of its guards rejects a split. When it splits, it either divides the current
 * text or walks back over earlier runs, removes their entries from the GetFilter().ctn().cvr()
 * list and places the new piece at the rectangle of the earliest removed entry. The first piece is
 * stored in csy and the second in csw, with csv set to LayoutState.Splitted, while HasBeenSplitted
 * on the range carries state between calls.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class CellFitLayout : TableLayoutBase
{
    /// <summary>
    /// Null means no split was made; size is the measured size of the current piece, area its
    /// rectangle, and maxWidth the budget that the piece plus the next word is compared against.
    /// </summary>
    private LayoutElement LayoutParagraphPart(DocumentElement element, SizeF size, RectangleF area, float maxWidth)
    {
        // TryLayoutTabStops gets the first chance, and when it reports true this method makes no
        // split of its own.
        if (TryLayoutTabStops(size.Width))
        {
            return null;
        }
        bool flag = false;

        // textRange is the element itself, or for a TextSegment the result of sbh() cast to
        // TextRange, which is null if that result is not a TextRange.
        TextRange textRange;
        if (element is TextRange)
        {
            textRange = element as TextRange;
        }
        else if (element is TextSegment)
        {
            textRange = (element as TextSegment).sbh() as TextRange;
        }
        else
        {
            textRange = null;
        }

        // For a TextSegment, text comes from sbf() and can be only part of its range's Text.
        string text;
        if (element is TextRange)
        {
            text = (element as TextRange).Text;
        }
        else if (element is TextSegment)
        {
            text = (element as TextSegment).sbf();
        }
        else
        {
            text = null;
        }

        // The negated comparison also rejects a NaN maxWidth, because NaN > 0 is false.
        if (!(maxWidth > 0f) || textRange == null || textRange.DocumentObjectType != DocumentObjectType.TextRange)
        {
            return null;
        }
        // Null is returned when text is null, or when text is empty and TextToSplit is empty too;
        // empty text with a non-empty TextToSplit goes on.
        if (string.IsNullOrEmpty(text) && (text == null || string.IsNullOrEmpty(textRange.TextToSplit)))
        {
            return null;
        }

        // The decision is about the word after this run, so a run with no following TextRange is
        // never split here.
        TextRange nextRange = FindNextTextRange(textRange);
        if (nextRange == null)
        {
            return null;
        }

        string nextWord = string.Empty;
        bool isInCell = false;
        float cellWidth = 0f;
        // availableWidth starts as maxWidth and becomes the owning section's page client width
        // when a section is found; it caps the backward line walks outside table cells.
        float availableWidth = maxWidth;
        Section section = FindOwnerSection(textRange);
        if (section != null)
        {
            availableWidth = section.PageSetup.ClientWidth;
        }

        // Only the first word of the next range counts: with two or more words from SplitWords the
        // first is taken, otherwise the whole text, and trailing spaces are dropped in both cases.
        string[] words = SplitWords(nextRange.Text);
        if (words != null && words.Length > 1)
        {
            nextWord = words[0].TrimEnd(' ');
        }
        else
        {
            nextWord = nextRange.Text.TrimEnd(' ');
        }
        // nextWordSize.Width is used below as the width the next word needs on this line.
        SizeF nextWordSize = ctm().lhe(nextRange, nextWord);

        // Inside a table cell the line plus the next word is also checked against the cell's inner
        // width, and this block returns null when that width is already exceeded.
        if (textRange.Owner != null && textRange.Owner.Owner != null && textRange.Owner.Owner is TableCell)
        {
            Paragraph paragraph = GetFilter().__n6b86b273ff34fce19d6b804e((DocumentObject)textRange);
            LayoutItem2 paragraphItem = paragraph;
            float paragraphIndent = (float)(paragraphItem.__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb().mvd() + paragraphItem.__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb().mvi());
            // Only a negative first-line indent is applied, and adding it narrows the width: for
            // LayoutWidth 100, padding 10 and FirstLineIndent -5, cellWidth is 85.
            float firstLineIndent = paragraph.Format.FirstLineIndent < 0f ? paragraph.Format.FirstLineIndent : 0f;
            TableCell cell = textRange.Owner.Owner as TableCell;
            // Table paddings replace the cell's own paddings when the cell uses
            // SamePaddingsAsTable.
            float cellPadding = cell.CellFormat.SamePaddingsAsTable
                ? cell.OwnerRow.OwnerTable.TableFormat.Paddings.PaddingWidth
                : cell.CellFormat.Paddings.PaddingWidth;
            cellWidth = cell.LayoutWidth - cellPadding + firstLineIndent;

            int previousIndex = 0;
            TextRange previousRange = FindPreviousTextRange(textRange, ref previousIndex);
            if (previousRange != null && !text.Contains(""))
            {
                // lineWidth starts from the current piece and adds the measured width of each
                // earlier sibling TextRange until the walk reaches a non-TextRange or a range
                // passing the Contains test.
                float lineWidth = size.Width;
                while (previousRange != null
                    && previousRange.DocumentObjectType == DocumentObjectType.TextRange
                    && !previousRange.Text.Contains(""))
                {
                    DocumentElement previousElement = previousRange;
                    lineWidth += previousElement.__nd4735e3a265e16eee03f5971(ctm()).Width;
                    previousRange = previousRange.PreviousSibling as TextRange;
                }
                // From the range where the walk stopped, only the text after its last space is
                // added; LastIndexOf returning -1 makes Substring start at 0, so a range without a
                // space counts in full.
                if (previousRange != null && previousRange.Text.Contains(""))
                {
                    string lastWord = previousRange.Text.Substring(previousRange.Text.LastIndexOf(" ") + 1);
                    lineWidth += ctm().lhn(lastWord, ctm().lhi(previousRange.CharacterFormat), (StringFormat)null).Width;
                }
                // The limit is the cell width less paragraphIndent, which sums mvd() and mvi() of
                // the paragraph item.
                if (lineWidth + nextWordSize.Width > cellWidth - paragraphIndent)
                {
                    return null;
                }
            }
            else if (element is TextRange && previousRange == null && !text.Contains("")
                && size.Width + nextWordSize.Width > cellWidth - paragraphIndent)
            {
                // With no earlier range, the current TextRange alone plus the next word is
                // compared with the same cell limit.
                return null;
            }
            // isInCell switches the later width checks from availableWidth to cellWidth.
            isInCell = true;
        }

        // layoutArea widens the current piece's rectangle by the next word, so the ClipRegionShape
        // from ogs covers the space the two would take together.
        RectangleF layoutArea = new RectangleF(area.Location, new SizeF(size.Width + nextWordSize.Width, size.Height));
        ClipRegionShape clipRegion = ctm().lei().ogs(layoutArea, (LayoutItem2)textRange);
        // The small negative tolerance absorbs rounding: for maxWidth 200, size 150 and a next
        // word of 50.3, remainingWidth rounds to -0.3, above -0.4, so the word counts as fitting
        // unless it ends in punctuation the paragraph does not let overflow. Words no wider than
        // 0.5 get the looser -1.
        float tolerance = nextWordSize.Width > 0.5 ? -0.4f : -1f;
        float remainingWidth = (float)Math.Round((double)(maxWidth - size.Width - nextWordSize.Width), 1);
        bool nextWordEndsWithPunctuation = nextWord.Length > 0 && char.IsPunctuation(nextWord[nextWord.Length - 1]);

        // Code after this block runs only when the next word does not fit, the clip bounds reach
        // into the remaining width, or the word ends in punctuation with OverflowPunc off and fits
        // only through the tolerance.
        if (remainingWidth > tolerance)
        {
            bool overflows = false;
            if (remainingWidth > 0f)
            {
                // With 0.3 left, any non-empty clip bounds at least 0.3 wide count as an overflow.
                RectangleF bounds = clipRegion.Bounds();
                overflows = !bounds.IsEmpty && remainingWidth - bounds.Width <= 0f;
            }
            if (!overflows
                && (!(remainingWidth < 0f) || !nextWordEndsWithPunctuation || nextRange.OwnerParagraph.Format.OverflowPunc))
            {
                return null;
            }
        }

        bool previousMatchesPattern = false;
        LayoutBox[] segments = new LayoutBox[2];
        // emptyLayoutArea is where the first segment is placed; it starts at area shifted by two
        // offsets from ctk(), and it moves only when earlier entries are removed below.
        RectangleF emptyLayoutArea = new RectangleF(new PointF((float)(area.X - ctk().__n4a44dc15364204a80fe80e90().mvd()), (float)(area.Y - ctk().__n4a44dc15364204a80fe80e90().mvg())), new SizeF(0f, 0f));
        int previousTextIndex = 0;
        // previousMatchesPattern, set when the previous sibling's text matches a pattern, forces
        // the boundary case below and blocks the backward walk there.
        TextRange previousTextRange = FindPreviousTextRange(textRange, ref previousTextIndex);
        string previousText = string.Empty;
        if (previousTextRange != null)
        {
            previousText = previousTextRange.Text;
            if (MatchesAnyPattern(previousText))
            {
                previousMatchesPattern = true;
            }
        }

        // A range already flagged as split is not split again here, and resetting the flag lets a
        // later call on it proceed.
        if (text == "" && textRange.HasBeenSplitted)
        {
            textRange.HasBeenSplitted = false;
            return null;
        }

        // When the next word passes these string tests, textRange is split without measuring:
        // segments[0] gets string.Empty and segments[1] a literal, and HasBeenSplitted is set so
        // the test above can end a following call.
        if (nextWord != "" && !nextWord.Contains("") && !nextWord.Contains(""))
        {
            segments[0] = new TextSegment((ITextSource)textRange, string.Empty);
            segments[1] = new TextSegment((ITextSource)textRange, "");
            flag = true;
            textRange.HasBeenSplitted = true;
        }
        else
        {
            // atBoundary is set by any of these: string tests at the join, a non-apostrophe
            // punctuation end of text failing ctm().lhs before a nextWord start passing it, a
            // punctuation start of nextWord passing ctm().lhs, ctm().lhn on either text, or a
            // previous text matching a pattern.
            bool atBoundary = text.EndsWith("") || nextWord.StartsWith("") || text.Length <= 0 || nextWord.Length <= 0;
            if (!atBoundary
                && IsPunctuationNoApostrophe(text[text.Length - 1])
                && !ctm().lhs(text[text.Length - 1])
                && ctm().lhs(nextWord[0]))
            {
                atBoundary = true;
            }
            if (!atBoundary && char.IsPunctuation(nextWord, 0) && ctm().lhs(nextWord[0]))
            {
                atBoundary = true;
            }
            if (!atBoundary && (ctm().lhn(text) || ctm().lhn(nextWord) || previousMatchesPattern))
            {
                atBoundary = true;
            }

            if (atBoundary)
            {
                // When text ends with a character passing ctm().lhs and the previous run passes
                // its string tests, earlier runs of the line are taken back: lineItemCount starts
                // at 1 and lineRangeWidth at the next word's width, and each previous TextRange
                // adds one item and its width.
                if (!text.Contains("")
                    && !MatchesAnyPattern(text)
                    && !text.StartsWith("")
                    && text.Length > 0
                    && ctm().lhs(text[text.Length - 1])
                    && previousTextRange != null
                    && !previousText.EndsWith("")
                    && !previousText.Contains("")
                    && !previousMatchesPattern)
                {
                    int lineItemCount = 1;
                    TextRange lineRange = previousTextRange;
                    float lineRangeWidth = nextWordSize.Width;
                    while (lineRange != null
                        && lineRange.DocumentObjectType == DocumentObjectType.TextRange
                        && !lineRange.Text.Contains(""))
                    {
                        DocumentElement lineElement = lineRange;
                        lineRangeWidth += lineElement.__nd4735e3a265e16eee03f5971(ctm()).Width;
                        lineItemCount++;
                        lineRange = lineRange.PreviousSibling as TextRange;
                    }
                    if (lineRange != null && !lineRange.Text.EndsWith(""))
                    {
                        string lastWord = lineRange.Text.Substring(lineRange.Text.LastIndexOf(" ") + 1);
                        lineRangeWidth += ctm().lhn(lastWord, lineRange.CharacterFormat.Font, (StringFormat)null).Width;
                    }

                    // The rewind needs the collected width to fit the cell or page width, the walk
                    // to stop at a range, and cvr to hold at least lineItemCount entries, so index
                    // Count - lineItemCount cannot go negative.
                    if ((isInCell ? lineRangeWidth <= cellWidth : lineRangeWidth <= availableWidth)
                        && lineRange != null
                        && lineItemCount <= GetFilter().ctn().cvr().Count)
                    {
                        string lineText = lineRange.Text;
                        // When the entry lineItemCount back from the end holds text of a different
                        // length, that laid-out text from cwv() replaces lineRange.Text.
                        LayoutItem2 lineItem = GetFilter().ctn().cvr()[GetFilter().ctn().cvr().Count - lineItemCount].cwv();
                        if (lineItem is TextRange && lineText.Length != (lineItem as TextRange).Text.Length)
                        {
                            lineText = (lineItem as TextRange).Text;
                        }
                        else if (lineItem is TextSegment && lineText.Length != (lineItem as TextSegment).sbf().Length)
                        {
                            lineText = (lineItem as TextSegment).sbf();
                        }

                        // The rewind goes ahead only when the laid-out text equals lineRange.Text;
                        // otherwise flag stays false and null is returned.
                        if (lineText == lineRange.Text)
                        {
                            // hyp gets hyo() less lineItemCount, and emptyLayoutArea takes the
                            // rectangle cwu() of the earliest entry being removed, so the new
                            // first segment sits where that entry was.
                            GetFilter().hyp(GetFilter().hyo() - lineItemCount);
                            emptyLayoutArea = GetFilter().ctn().cvr()[GetFilter().ctn().cvr().Count - lineItemCount].cwu();
                            if (lineRange.Text.Contains(""))
                            {
                                // For "one two", lastSpace is 3, so segments[0] is "one " and
                                // segments[1] is "two"; TrimStart with an empty array removes
                                // leading white space.
                                int lastSpace = lineText.LastIndexOf(' ');
                                segments[0] = new TextSegment((ITextSource)lineRange, lineText.Substring(0, lastSpace + 1));
                                segments[1] = new TextSegment((ITextSource)lineRange, lineText.Substring(lastSpace + 1, lineText.Length - lastSpace - 1).TrimStart(new char[0]));
                            }
                            else
                            {
                                // Otherwise a new TextRange in the same document takes lineRange's
                                // owner through apd, its font and its font size, and carries the
                                // empty first segment; with no document, lineRange itself is used.
                                TextRange emptyRange = lineRange;
                                if (textRange.Document != null)
                                {
                                    emptyRange = new TextRange(textRange.Document);
                                    emptyRange.apd(lineRange.Owner);
                                    emptyRange.CharacterFormat.Font = lineRange.CharacterFormat.Font;
                                    emptyRange.CharacterFormat.FontSize = lineRange.CharacterFormat.FontSize;
                                }
                                segments[0] = new TextSegment((ITextSource)emptyRange, string.Empty);
                                segments[1] = new TextSegment((ITextSource)lineRange, lineText.TrimStart(new char[0]));
                            }
                            flag = true;
                            if (text == "")
                            {
                                textRange.HasBeenSplitted = true;
                            }
                            // The last lineItemCount entries of cvr are removed from the end,
                            // matching the entries the walk counted, and cwy() then runs on ctn().
                            for (int i = 0; i < lineItemCount; i++)
                            {
                                GetFilter().ctn().cvr().RemoveAt(GetFilter().ctn().cvr().Count - 1);
                            }
                            GetFilter().ctn().cwy();
                        }
                    }
                }
                else if (nextRange.Text.Length > 1
                    && !nextRange.Text.Contains("")
                    && !MatchesAnyPattern(nextRange.Text)
                    && !text.Contains("")
                    && !MatchesAnyPattern(text))
                {
                    // The text is scanned from its end for the last punctuation character passing
                    // ctm().lhf. For a match at index 3, splitIndex is 4 before ctm().lhi adds its
                    // adjustment, so segments[0] would get the first four characters.
                    int splitIndex = 0;
                    for (int index = text.Length - 1; index >= 0; index--)
                    {
                        string character = text.Substring(index, 1);
                        if (char.IsPunctuation(character.ToCharArray()[0]) && ctm().lhf(character.ToCharArray()[0]))
                        {
                            splitIndex = index + 1;
                            flag = true;
                            break;
                        }
                    }
                    if (flag)
                    {
                        splitIndex += ctm().lhi(text, splitIndex);
                        // When the split would leave only one leading character that passes
                        // ctm().lhs, the first segment is empty and the whole trimmed text goes to
                        // the second.
                        if (splitIndex == 1 && ctm().lhs(textRange.Text.ToCharArray()[0]))
                        {
                            segments[0] = new TextSegment((ITextSource)textRange, string.Empty);
                            segments[1] = new TextSegment((ITextSource)textRange, text.TrimStart(new char[0]));
                        }
                        else
                        {
                            segments[0] = new TextSegment((ITextSource)textRange, text.Substring(0, splitIndex));
                            segments[1] = new TextSegment((ITextSource)textRange, text.Substring(splitIndex).TrimStart(new char[0]));
                        }
                        if (text == "")
                        {
                            textRange.HasBeenSplitted = true;
                        }
                    }
                }
                else if (!(element is TextSegment) && textRange.TextToSplit == "" && !nextRange.Text.StartsWith(""))
                {
                    // For a whole TextRange whose TextToSplit and next range pass these string
                    // tests, the same empty-plus-literal split as above is made.
                    segments[0] = new TextSegment((ITextSource)textRange, string.Empty);
                    segments[1] = new TextSegment((ITextSource)textRange, "");
                    flag = true;
                    if (text == "")
                    {
                        textRange.HasBeenSplitted = true;
                    }
                }
            }
            else
            {
                // Outside the boundary cases, guards return null when nextWord starts with a
                // character passing ctm().lhf and the paragraph's rest from nextRange.StartPos
                // trims to one character, or when text ends in punctuation and both texts are
                // longer than one character and non-empty.
                Paragraph ownerParagraph = nextRange.OwnerParagraph;
                if (ownerParagraph != null && ctm().lhf(nextWord[0]))
                {
                    string remainingText = ownerParagraph.Text.Substring(nextRange.StartPos);
                    if (remainingText.TrimEnd(new char[0]).Length == 1)
                    {
                        return null;
                    }
                    if (IsPunctuationNoApostrophe(text[text.Length - 1])
                        && text.Length > 1
                        && remainingText.Length > 1
                        && IsNonEmptyText(text)
                        && IsNonEmptyText(remainingText))
                    {
                        return null;
                    }
                }

                // Null is also returned when nextWord starts with punctuation and the previous
                // text ends with it, all three non-empty by IsNonEmptyText.
                if (!text.Contains("")
                    && text.Length > 0
                    && IsNonEmptyText(text)
                    && nextWord.Length > 1
                    && char.IsPunctuation(nextWord[0])
                    && IsNonEmptyText(nextWord)
                    && previousText.Length > 0
                    && char.IsPunctuation(previousText[previousText.Length - 1])
                    && IsNonEmptyText(previousText))
                {
                    return null;
                }

                // Text passing this test is wrapped within itself: fittingText is cut at the last
                // space and shortened space by space while its clip region is non-empty. For "one
                // two three" it is first "one two"; if that clips it becomes "one", the next
                // search finds no space, spaceIndex is -1, and the whole text moves to
                // segments[1].
                if (text.Contains(""))
                {
                    string wrapText = text;
                    int spaceIndex = wrapText.LastIndexOf(' ');
                    string fittingText = wrapText.Substring(0, spaceIndex);
                    SizeF fittingSize = ctm().lhn(fittingText, textRange.CharacterFormat.Font, (StringFormat)null);
                    clipRegion = ctm().lei().ogs(new RectangleF(area.Location, fittingSize), (LayoutItem2)textRange);
                    while (!clipRegion.Bounds().IsEmpty)
                    {
                        spaceIndex = fittingText.LastIndexOf(' ');
                        if (spaceIndex <= 0)
                        {
                            break;
                        }
                        fittingText = fittingText.Substring(0, spaceIndex);
                        fittingSize = ctm().lhn(fittingText, textRange.CharacterFormat.Font, (StringFormat)null);
                        clipRegion = ctm().lei().ogs(new RectangleF(area.Location, fittingSize), (LayoutItem2)textRange);
                    }
                    // With spaceIndex 7 in "one two three", segments[0] is "one two " and
                    // segments[1] is "three".
                    segments[0] = new TextSegment((ITextSource)textRange, wrapText.Substring(0, spaceIndex + 1));
                    segments[1] = new TextSegment((ITextSource)textRange, wrapText.Substring(spaceIndex + 1, wrapText.Length - spaceIndex - 1).TrimStart(new char[0]));
                    flag = true;
                    if (text == "")
                    {
                        textRange.HasBeenSplitted = true;
                    }
                }
                else
                {
                    // This walk starts at textRange itself, so removedCount includes the current
                    // run when it passes the loop tests; the fit checks match the boundary branch
                    // but also require a non-empty cvr.
                    int removedCount = 0;
                    TextRange currentRange = textRange;
                    float accumulatedWidth = nextWordSize.Width;
                    while (currentRange != null
                        && currentRange.DocumentObjectType == DocumentObjectType.TextRange
                        && !currentRange.Text.Contains(""))
                    {
                        DocumentElement currentElement = currentRange;
                        accumulatedWidth += currentElement.__nd4735e3a265e16eee03f5971(ctm()).Width;
                        removedCount++;
                        currentRange = currentRange.PreviousSibling as TextRange;
                    }
                    if (currentRange != null && !currentRange.Text.EndsWith(""))
                    {
                        string lastWord = currentRange.Text.Substring(currentRange.Text.LastIndexOf(" ") + 1);
                        accumulatedWidth += ctm().lhn(lastWord, currentRange.CharacterFormat.Font, (StringFormat)null).Width;
                    }

                    if ((isInCell ? accumulatedWidth <= cellWidth : accumulatedWidth <= availableWidth)
                        && currentRange != null
                        && GetFilter().ctn().cvr().Count > 0
                        && removedCount <= GetFilter().ctn().cvr().Count)
                    {
                        string layoutText = currentRange.Text;
                        LayoutItem2 layoutItem = GetFilter().ctn().cvr()[GetFilter().ctn().cvr().Count - removedCount].cwv();
                        if (layoutItem is TextRange && layoutText.Length != (layoutItem as TextRange).Text.Length)
                        {
                            layoutText = (layoutItem as TextRange).Text;
                        }
                        else if (layoutItem is TextSegment && layoutText.Length != (layoutItem as TextSegment).sbf().Length)
                        {
                            layoutText = (layoutItem as TextSegment).sbf();
                        }

                        // Unlike the boundary branch, this rewind runs without comparing the
                        // laid-out text with currentRange.Text.
                        GetFilter().hyp(GetFilter().hyo() - removedCount);
                        emptyLayoutArea = GetFilter().ctn().cvr()[GetFilter().ctn().cvr().Count - removedCount].cwu();
                        if (layoutText.Contains(""))
                        {
                            int lastSpace = layoutText.LastIndexOf(' ');
                            segments[0] = new TextSegment((ITextSource)currentRange, layoutText.Substring(0, lastSpace + 1));
                            // Only leading spaces are trimmed here, while the other splits trim
                            // all leading white space.
                            segments[1] = new TextSegment((ITextSource)currentRange, layoutText.Substring(lastSpace + 1, layoutText.Length - lastSpace - 1).TrimStart(' '));
                        }
                        else
                        {
                            TextRange emptyRange = currentRange;
                            if (textRange.Document != null)
                            {
                                emptyRange = new TextRange(textRange.Document);
                                emptyRange.apd(currentRange.Owner);
                                emptyRange.CharacterFormat.Font = currentRange.CharacterFormat.Font;
                                emptyRange.CharacterFormat.FontSize = currentRange.CharacterFormat.FontSize;
                            }
                            segments[0] = new TextSegment((ITextSource)emptyRange, string.Empty);
                            segments[1] = new TextSegment((ITextSource)currentRange, layoutText.TrimStart(new char[0]));
                        }
                        flag = true;
                        if (text == "")
                        {
                            textRange.HasBeenSplitted = true;
                        }
                        for (int i = 0; i < removedCount; i++)
                        {
                            GetFilter().ctn().cvr().RemoveAt(GetFilter().ctn().cvr().Count - 1);
                        }
                        GetFilter().ctn().cwy();
                    }
                }
            }
        }

        // Every path that fills segments sets flag, so without it nothing was split.
        if (!flag)
        {
            return null;
        }
        // The first segment becomes csy, measured through ctm() and placed by cwj at
        // emptyLayoutArea's location, which is the removed entry's rectangle after a rewind and
        // the shifted area otherwise.
        csy = new LayoutElement((LayoutItem2)segments[0]);
        SizeF segmentSize = segments[0].__nd4735e3a265e16eee03f5971(ctm());
        csy.cwj(new RectangleF(emptyLayoutArea.Location, segmentSize));
        // The second segment is kept in csw with csv set to Splitted, alongside the returned csy.
        if (segments[1] != null)
        {
            csw = segments[1];
            csv = LayoutState.Splitted;
        }
        return csy;
    }
}
