/*
 * Decides whether a text run has to be broken early so that the first word of the following
 * sibling run does not start a line it cannot fit on, checking table cell widths and any floating
 * items that overlap the line. When a break is needed, it either splits the current text at a
 * space or a closing mark, or pulls trailing runs back off the current line by removing them from
 * `Target`'s current line and stepping `Target`'s item index back so they are laid out again. A
 * successful split stores the first part in `LayoutResult`, the rest in `RemainderItem`, and sets
 * `ResultState` to `Splitted`. Every other outcome returns null and leaves those fields untouched.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FloatingLayoutChecker : LayoutBase
{
    /// <summary>
    /// Returns null whenever no early break applies. `usedSize` is the width and height already
    /// taken on the line, and `bounds` is where the run would be placed.
    /// </summary>
    private LayoutNode LayoutTextRun(IMeasurable element, SizeF usedSize, RectangleF bounds, float availableWidth)
    {
        if (IsLineFull(usedSize.Width))
        {
            return null;
        }

        bool isSplit = false;

        // The source `TextRange` and the visible text are taken separately because a
        // `ContainerItem` carries a piece of its source range's text, which can be shorter than
        // the range's own `Text`.
        TextRange textRange;
        if (element is TextRange)
            textRange = element as TextRange;
        else if (element is ContainerItem)
            textRange = (element as ContainerItem).GetSourceItem() as TextRange;
        else
            textRange = null;

        string text;
        if (element is TextRange)
            text = (element as TextRange).Text;
        else if (element is ContainerItem)
            text = (element as ContainerItem).GetText();
        else
            text = null;

        if (!(availableWidth > 0f))
            return null;
        if (textRange == null)
            return null;
        if (textRange.DocumentObjectType != DocumentObjectType.TextRange)
            return null;
        // An empty but non-null text still goes on when the range has a non-empty `TextToSplit`.
        // The later checks treat a zero-length `text` as "keep with previous".
        if (string.IsNullOrEmpty(text) && (text == null || string.IsNullOrEmpty(textRange.TextToSplit)))
            return null;

        // Only a directly following sibling of the plain `TextRange` type can cause an early
        // break, because its first word is what must fit after this run.
        TextRange nextRange = null;
        if (textRange.NextSibling is TextRange
            && (textRange.NextSibling as TextRange).DocumentObjectType == DocumentObjectType.TextRange)
        {
            nextRange = textRange.NextSibling as TextRange;
        }
        if (nextRange == null)
            return null;

        // `marker` is the separator that the backward width scans below stop at.
        string marker = BookmarkStart.DecodeString("", 4);
        var context = GetRenderContext();

        bool inCell = false;
        float cellWidth = 0f;
        float clientWidth = availableWidth;
        Section section = GetParentSection(textRange);
        if (section != null)
            clientWidth = section.PageSetup.ClientWidth;

        string nextWord;
        // The next range is measured by its first word only, with trailing spaces trimmed, or by
        // its whole trimmed text when it holds a single word.
        string[] words = WrapWords(nextRange.Text);
        if (words != null && words.Length > 1)
            nextWord = words[0].TrimEnd(' ');
        else
            nextWord = nextRange.Text.TrimEnd(' ');
        SizeF nextWordSize = context.MeasureText(nextRange, nextWord);

        float indent = 0f;
        // Inside a table cell, the limit is the cell's layout width minus its padding (the table's
        // padding when the cell shares it), less the paragraph's left plus right indent.
        if (textRange.Owner != null && textRange.Owner.Owner is TableCell)
        {
            Paragraph paragraph = Target.GetParagraph(textRange);
            indent = paragraph.Format.LeftIndent + paragraph.Format.RightIndent;
            TableCell cell = textRange.Owner.Owner as TableCell;
            float padding;
            if (cell.CellFormat.SamePaddingsAsTable)
                padding = (cell.Owner.Owner as Table).TableFormat.Paddings.PaddingWidth;
            else
                padding = cell.CellFormat.Paddings.PaddingWidth;
            cellWidth = cell.LayoutWidth - padding;

            TextRange previousRange = textRange.PreviousSibling as TextRange;
            // Width of the line so far is rebuilt from `usedSize` plus every preceding sibling run
            // back to one containing `marker`, plus the text of that run after its last `marker`.
            // If the next word would then overflow the cell, no early break is made here.
            if (previousRange != null && !text.Contains(marker))
            {
                float lineWidth = usedSize.Width;
                while (previousRange != null
                    && previousRange.DocumentObjectType == DocumentObjectType.TextRange
                    && !previousRange.Text.Contains(marker))
                {
                    IMeasurable measured = previousRange;
                    lineWidth += measured.Measure(context).Width;
                    previousRange = previousRange.PreviousSibling as TextRange;
                }
                if (previousRange != null && previousRange.Text.Contains(marker))
                {
                    string tail = previousRange.Text.Substring(previousRange.Text.LastIndexOf(marker) + 1);
                    lineWidth += context.MeasureString(tail, context.GetFont(previousRange.CharacterFormat), (StringFormat)null).Width;
                }
                if (lineWidth + nextWordSize.Width > cellWidth - indent)
                    return null;
            }
            else if (element is TextRange
                && previousRange == null
                && !text.Contains(marker)
                && usedSize.Width + nextWordSize.Width > cellWidth - indent)
            {
                return null;
            }
            inCell = true;
        }

        RectangleF area = new RectangleF(bounds.Location, new SizeF(usedSize.Width + nextWordSize.Width, usedSize.Height));
        FloatingItemInfo floatingItem = context.GetFloatingItems().FindOverlap(area, (DocumentItem)textRange);
        // Example: available 100, used 80 and next word 20.3 give remaining -0.3. That is above
        // the -0.4 tolerance but not positive, so the method returns null and an overflow of up to
        // 0.4 (or 1 for a tiny word) is accepted.
        float tolerance = nextWordSize.Width > 0.5 ? -0.4f : -1f;
        float remainingWidth = (float)Math.Round(availableWidth - usedSize.Width - nextWordSize.Width, 1);
        // Processing goes on only when the next word clearly overflows, or when the positive
        // remaining width is fully covered by an overlapping floating item. Example: remaining 5
        // with a floating item 10 wide gives 5 - 10 <= 0, so processing goes on.
        if (!(remainingWidth <= tolerance))
        {
            if (!(remainingWidth > 0f))
                return null;
            RectangleF floatingBounds = floatingItem.GetBounds();
            if (floatingBounds.IsEmpty)
                return null;
            floatingBounds = floatingItem.GetBounds();
            if (!(remainingWidth - floatingBounds.Width <= 0f))
                return null;
        }

        bool previousMatches = false;
        // `parts[0]` is laid out now and `parts[1]` becomes the remainder. `partBounds` starts at
        // `bounds` moved back by the area's left and top margins, and is replaced when runs are
        // pulled off the line.
        ElementLayoutItem[] parts = new ElementLayoutItem[2];
        RectangleF partBounds = new RectangleF(
            new PointF(
                (float)(bounds.X - ((BoxSpacing)GetArea()).GetMargins().GetLeft()),
                (float)(bounds.Y - ((BoxSpacing)GetArea()).GetMargins().GetTop())),
            new SizeF(0f, 0f));
        TextRange precedingRange = textRange.PreviousSibling as TextRange;
        string precedingText = string.Empty;
        if (precedingRange != null)
        {
            precedingText = precedingRange.Text;
            if (MatchesLayoutPattern(precedingText))
                previousMatches = true;
        }

        bool keepWithPrevious;
        // The current run and the next word must stay together when either side touches `marker`,
        // when either is empty, when non-breaking or punctuation rules bind them, or when the
        // preceding text matches the layout pattern.
        if (text.EndsWith(marker) || nextWord.StartsWith(marker) || text.Length <= 0 || nextWord.Length <= 0)
        {
            keepWithPrevious = true;
        }
        else
        {
            char lastChar = text[text.Length - 1];
            keepWithPrevious =
                (IsWordBreakPunctuation(lastChar) && !context.IsNonBreakingChar(lastChar) && context.IsNonBreakingChar(nextWord[0]))
                || (char.IsPunctuation(nextWord, 0) && context.IsNonBreakingChar(nextWord[0]))
                || context.IsNonBreakingText(text)
                || context.IsNonBreakingText(nextWord)
                || previousMatches;
        }

        if (keepWithPrevious)
        {
            // When none of these conditions holds, the whole group of preceding runs is moved to
            // the next line. Otherwise the run itself is split at a closing mark, or through the
            // `TextToSplit` case.
            bool splitAtPunctuation = text.Contains(marker)
                || MatchesLayoutPattern(text)
                || text.StartsWith(marker)
                || text.Length <= 0
                || !context.IsNonBreakingChar(text[text.Length - 1])
                || precedingRange == null
                || precedingText.EndsWith(marker)
                || precedingText.Contains(marker)
                || previousMatches;

            if (!splitAtPunctuation)
            {
                // `wordCount` counts the runs to pull back, starting at 1, and `wordWidth` adds
                // each preceding run's width to the next word until a non-`TextRange` or a run
                // containing `marker` is reached.
                int wordCount = 1;
                TextRange wordRange = precedingRange;
                float wordWidth = nextWordSize.Width;
                while (wordRange != null
                    && wordRange.DocumentObjectType == DocumentObjectType.TextRange
                    && !wordRange.Text.Contains(marker))
                {
                    IMeasurable measured = wordRange;
                    wordWidth += measured.Measure(context).Width;
                    wordCount++;
                    wordRange = wordRange.PreviousSibling as TextRange;
                }
                if (wordRange != null && !wordRange.Text.EndsWith(marker))
                {
                    string tail = wordRange.Text.Substring(wordRange.Text.LastIndexOf(marker) + 1);
                    wordWidth += context.MeasureString(tail, wordRange.CharacterFormat.Font, (StringFormat)null).Width;
                }

                bool fits = inCell ? wordWidth <= cellWidth : wordWidth <= clientWidth;
                // The group is moved only if it fits a fresh line (cell width or section client
                // width) and the current line holds at least `wordCount` items.
                if (fits && wordRange != null && wordCount <= Target.GetCurrentLine().GetItems().Count)
                {
                    string wordText = wordRange.Text;
                    // Example: with 5 items on the line and `wordCount` 2, the item at index 3 is
                    // compared. If its text length differs from the run, it is an already split
                    // piece, and its text is used instead.
                    DocumentItem wordItem = Target.GetCurrentLine().GetItems()[Target.GetCurrentLine().GetItems().Count - wordCount].GetItem();
                    if (wordItem is TextRange && wordText.Length != (wordItem as TextRange).Text.Length)
                        wordText = (wordItem as TextRange).Text;
                    else if (wordItem is ContainerItem && wordText.Length != (wordItem as ContainerItem).GetText().Length)
                        wordText = (wordItem as ContainerItem).GetText();

                    // When the line item holds a different piece of text, nothing is pulled back,
                    // `isSplit` stays false, and null is returned.
                    if (wordText == wordRange.Text)
                    {
                        // The item index is moved back by `wordCount` so that layout restarts at
                        // the first pulled run, and the new part takes that item's bounds.
                        Target.SetItemIndex(Target.GetItemIndex() - wordCount);
                        partBounds = Target.GetCurrentLine().GetItems()[Target.GetCurrentLine().GetItems().Count - wordCount].GetBounds();
                        if (wordRange.Text.Contains(marker))
                        {
                            // A run containing `marker` keeps its text up to and including the
                            // last space on this line, and the trimmed tail moves on.
                            int lastSpace = wordText.LastIndexOf(' ');
                            parts[0] = new ContainerItem((LayoutOwner)wordRange, wordText.Substring(0, lastSpace + 1));
                            parts[1] = new ContainerItem((LayoutOwner)wordRange, wordText.Substring(lastSpace + 1, wordText.Length - lastSpace - 1).TrimStart());
                            isSplit = true;
                        }
                        else
                        {
                            // Otherwise an empty first part is created, using a fresh range with
                            // the same owner, font and size when a document exists, so that the
                            // whole run goes to the next line.
                            TextRange wordOwner = wordRange;
                            if (textRange.Document != null)
                            {
                                wordOwner = new TextRange(textRange.Document);
                                wordOwner.SetOwner(wordRange.Owner);
                                wordOwner.CharacterFormat.Font = wordRange.CharacterFormat.Font;
                                wordOwner.CharacterFormat.FontSize = wordRange.CharacterFormat.FontSize;
                            }
                            parts[0] = new ContainerItem((LayoutOwner)wordOwner, string.Empty);
                            parts[1] = new ContainerItem((LayoutOwner)wordRange, wordText.TrimStart());
                            isSplit = true;
                        }

                        // The last `wordCount` items are removed so that the line no longer holds
                        // the runs that will be laid out again, and then `UpdateItems` refreshes
                        // the line.
                        for (int removed = 0; removed < wordCount; removed++)
                        {
                            Target.GetCurrentLine().GetItems().RemoveAt(Target.GetCurrentLine().GetItems().Count - 1);
                        }
                        Target.GetCurrentLine().UpdateItems();
                    }
                }
            }
            else if (nextRange.Text.Length > 1
                && !nextRange.Text.Contains(marker)
                && !MatchesLayoutPattern(nextRange.Text)
                && !text.Contains(marker)
                && !MatchesLayoutPattern(text))
            {
                int breakIndex = 0;
                // The text is scanned from the end for a closing punctuation mark, and the break
                // falls just after it. Example: "ab)cd" breaks at 3 into "ab)" and "cd", before
                // `GetBreakOffset` adjusts the index.
                for (int charIndex = text.Length - 1; charIndex >= 0; charIndex--)
                {
                    char current = text[charIndex];
                    if (char.IsPunctuation(current) && context.IsClosingMark(current))
                    {
                        breakIndex = charIndex + 1;
                        isSplit = true;
                        break;
                    }
                }

                if (isSplit)
                {
                    breakIndex += context.GetBreakOffset(text, breakIndex);
                    // A break right after a leading non-breaking character moves the whole text on
                    // and leaves an empty first part.
                    if (breakIndex == 1 && context.IsNonBreakingChar(textRange.Text[0]))
                    {
                        parts[0] = new ContainerItem((LayoutOwner)textRange, string.Empty);
                        parts[1] = new ContainerItem((LayoutOwner)textRange, text.TrimStart());
                    }
                    else
                    {
                        parts[0] = new ContainerItem((LayoutOwner)textRange, text.Substring(0, breakIndex));
                        parts[1] = new ContainerItem((LayoutOwner)textRange, text.Substring(breakIndex).TrimStart());
                    }
                }
            }
            else if (!(element is ContainerItem)
                && textRange.TextToSplit == marker
                && !nextRange.Text.StartsWith(marker))
            {
                parts[0] = new ContainerItem((LayoutOwner)textRange, string.Empty);
                parts[1] = new ContainerItem((LayoutOwner)textRange, marker);
                isSplit = true;
            }
        }
        else
        {
            Paragraph paragraph = nextRange.OwnerParagraph;
            // When the next word opens with a closing mark, the paragraph text from the next
            // range's start is examined. A single non-space character, or two all-punctuation
            // sequences meeting, gives no break.
            if (paragraph != null && context.IsClosingMark(nextWord[0]))
            {
                string paragraphTail = paragraph.Text.Substring(nextRange.StartPos);
                if (paragraphTail.TrimEnd().Length == 1)
                    return null;
                if (IsWordBreakPunctuation(text[text.Length - 1])
                    && text.Length > 1
                    && paragraphTail.Length > 1
                    && IsPunctuationOnly(text)
                    && IsPunctuationOnly(paragraphTail))
                {
                    return null;
                }
            }

            // A run of punctuation-only text spanning the preceding, current and next text is
            // never broken here.
            if (!text.Contains(marker)
                && text.Length > 0
                && IsPunctuationOnly(text)
                && nextWord.Length > 1
                && char.IsPunctuation(nextWord[0])
                && IsPunctuationOnly(nextWord)
                && precedingText.Length > 0
                && char.IsPunctuation(precedingText[precedingText.Length - 1])
                && IsPunctuationOnly(precedingText))
            {
                return null;
            }

            if (text.Contains(marker))
            {
                // The head is cut at the last space and then shortened one word at a time while it
                // still overlaps a floating item. Example: with "one two three", the head becomes
                // "one two", then "one". The loop stops when no floating item overlaps or when no
                // earlier space is left.
                string fullText = text;
                int spaceIndex = fullText.LastIndexOf(' ');
                string headText = fullText.Substring(0, spaceIndex);
                SizeF headSize = context.MeasureString(headText, textRange.CharacterFormat.Font, (StringFormat)null);
                floatingItem = context.GetFloatingItems().FindOverlap(new RectangleF(bounds.Location, headSize), (DocumentItem)textRange);
                while (!floatingItem.GetBounds().IsEmpty)
                {
                    spaceIndex = headText.LastIndexOf(' ');
                    if (spaceIndex <= 0)
                        break;
                    headText = headText.Substring(0, spaceIndex);
                    headSize = context.MeasureString(headText, textRange.CharacterFormat.Font, (StringFormat)null);
                    floatingItem = context.GetFloatingItems().FindOverlap(new RectangleF(bounds.Location, headSize), (DocumentItem)textRange);
                }
                parts[0] = new ContainerItem((LayoutOwner)textRange, fullText.Substring(0, spaceIndex + 1));
                parts[1] = new ContainerItem((LayoutOwner)textRange, fullText.Substring(spaceIndex + 1, fullText.Length - spaceIndex - 1).TrimStart());
                isSplit = true;
            }
            else
            {
                // Unlike the branch above, the backward walk starts at this run itself, so
                // `runCount` includes it and the width sums it with the next word.
                int runCount = 0;
                TextRange run = textRange;
                float runWidth = nextWordSize.Width;
                while (run != null
                    && run.DocumentObjectType == DocumentObjectType.TextRange
                    && !run.Text.Contains(marker))
                {
                    IMeasurable measured = run;
                    runWidth += measured.Measure(context).Width;
                    runCount++;
                    run = run.PreviousSibling as TextRange;
                }
                if (run != null && !run.Text.EndsWith(marker))
                {
                    string tail = run.Text.Substring(run.Text.LastIndexOf(marker) + 1);
                    runWidth += context.MeasureString(tail, run.CharacterFormat.Font, (StringFormat)null).Width;
                }

                bool fits = inCell ? runWidth <= cellWidth : runWidth <= clientWidth;
                // This branch also requires a non-empty current line, because the count of line
                // items indexes back from its end.
                if (fits
                    && run != null
                    && Target.GetCurrentLine().GetItems().Count > 0
                    && runCount <= Target.GetCurrentLine().GetItems().Count)
                {
                    string runText = run.Text;
                    DocumentItem lineItem = Target.GetCurrentLine().GetItems()[Target.GetCurrentLine().GetItems().Count - runCount].GetItem();
                    if (lineItem is TextRange && runText.Length != (lineItem as TextRange).Text.Length)
                        runText = (lineItem as TextRange).Text;
                    else if (lineItem is ContainerItem && runText.Length != (lineItem as ContainerItem).GetText().Length)
                        runText = (lineItem as ContainerItem).GetText();

                    // Unlike the branch above, items are removed even when the line item's text
                    // differs from the run, and `runText` then holds the line item's text.
                    Target.SetItemIndex(Target.GetItemIndex() - runCount);
                    partBounds = Target.GetCurrentLine().GetItems()[Target.GetCurrentLine().GetItems().Count - runCount].GetBounds();
                    if (runText.Contains(marker))
                    {
                        int lastSpace = runText.LastIndexOf(' ');
                        parts[0] = new ContainerItem((LayoutOwner)run, runText.Substring(0, lastSpace + 1));
                        parts[1] = new ContainerItem((LayoutOwner)run, runText.Substring(lastSpace + 1, runText.Length - lastSpace - 1).TrimStart(' '));
                        isSplit = true;
                    }
                    else
                    {
                        TextRange emptyOwner = run;
                        if (textRange.Document != null)
                        {
                            emptyOwner = new TextRange(textRange.Document);
                            emptyOwner.SetOwner(run.Owner);
                            emptyOwner.CharacterFormat.Font = run.CharacterFormat.Font;
                            emptyOwner.CharacterFormat.FontSize = run.CharacterFormat.FontSize;
                        }
                        parts[0] = new ContainerItem((LayoutOwner)emptyOwner, string.Empty);
                        parts[1] = new ContainerItem((LayoutOwner)run, runText.TrimStart());
                        isSplit = true;
                    }

                    for (int removed = 0; removed < runCount; removed++)
                    {
                        Target.GetCurrentLine().GetItems().RemoveAt(Target.GetCurrentLine().GetItems().Count - 1);
                    }
                    Target.GetCurrentLine().UpdateItems();
                }
            }
        }

        // No split was produced, so the caller lays the run out unchanged.
        if (!isSplit)
            return null;

        LayoutResult = new LayoutNode((DocumentItem)parts[0]);
        // The first part is measured and placed at `partBounds`, which is the margin-adjusted
        // origin or the bounds of the first item pulled back.
        SizeF partSize = parts[0].Measure(context);
        LayoutResult.SetBounds(new RectangleF(partBounds.Location, partSize));
        // A second part marks the result as split, so that the caller continues layout with
        // `RemainderItem`.
        if (parts[1] != null)
        {
            RemainderItem = parts[1];
            ResultState = global::LayoutState.Splitted;
        }
        return LayoutResult;
    }
}
