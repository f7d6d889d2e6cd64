/*
 * Decides how a text item that cannot share its line with the first word of the following run is
 * broken into two segments, taking punctuation, table cells and surrounding geometry into account.
 * FitFragment returns null whenever no split applies. Otherwise it builds two TextSegments: the
 * first is wrapped in a new LayoutElement stored in eie and positioned, and the second is kept in
 * eic with eib set to Splitted. When a word spans several runs, it walks back over preceding runs
 * and removes their already laid-out entries from the list returned by GetTarget().eir().slk(), so
 * the whole word moves together.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class DocumentLayoutHelper : LayoutBase
{
    /// <summary>
    /// Null means the caller keeps its normal handling. size is the measured size of item, area is
    /// where it would be placed, and lineWidth is the width the line offers. A non-null result
    /// carries the first segment and leaves the second in eic for the caller to lay out next.
    /// </summary>
    private LayoutElement FitFragment(LayoutItem item, SizeF size, RectangleF area, float lineWidth)
    {
        // An item whose width already passes the last tab is never split here.
        if (ExceedsLastTab(size.Width))
        {
            return null;
        }

        // Every later test for a word boundary compares against this separator string, so it must
        // stay the same value throughout the method.
        string separator = Spire.CompoundFile.Doc.ClipboardData.b("", 19);
        bool split = false;

        // A TextSegment is traced back to its source run, so both kinds of item are checked
        // against the same TextRange and its siblings.
        TextRange range;
        if (item is TextRange)
            range = item as TextRange;
        else if (item is TextSegment)
            range = (item as TextSegment).Source() as TextRange;
        else
            range = null;

        string text;
        if (item is TextRange)
            text = (item as TextRange).Text;
        else if (item is TextSegment)
            text = (item as TextSegment).Text();
        else
            text = null;

        // The negated comparison also rejects NaN widths, not just zero or negative ones. Only
        // plain TextRange objects are handled.
        if (!(lineWidth > 0f) || range == null || range.DocumentObjectType != DocumentObjectType.TextRange)
        {
            return null;
        }
        // A null text always stops here. An empty text continues only when the run still has
        // TextToSplit content.
        if (string.IsNullOrEmpty(text) && (text == null || string.IsNullOrEmpty(range.TextToSplit)))
        {
            return null;
        }

        // The next sibling must also be a plain TextRange; its first word is what decides whether
        // the current text must break.
        TextRange next = null;
        if (range.NextSibling is TextRange && (range.NextSibling as TextRange).DocumentObjectType == DocumentObjectType.TextRange)
        {
            next = range.NextSibling as TextRange;
        }
        if (next == null)
        {
            return null;
        }

        bool inCell = false;
        float cellWidth = 0f;
        // Outside a table cell, the walk-back fit checks use the section's client width rather
        // than lineWidth, so a word is judged against the full page text width.
        float availableWidth = lineWidth;
        Section section = FindOwnerSection(range);
        if (section != null)
        {
            availableWidth = section.PageSetup.ClientWidth;
        }

        string nextWord;
        // When udi returns more than one part, only the first part, with trailing spaces trimmed,
        // is measured as the next word. Otherwise the whole next text is used.
        string[] parts = udi(next.Text);
        if (parts != null && parts.Length > 1)
            nextWord = parts[0].TrimEnd(' ');
        else
            nextWord = next.Text.TrimEnd(' ');
        SizeF nextSize = eiq().MeasureText(next, nextWord);

        if (range.Owner != null && range.Owner.Owner != null && range.Owner.Owner is TableCell)
        {
            Paragraph paragraph = GetTarget().htx((DocumentObject)range);
            IIndexable indexable = (IIndexable)paragraph;
            // The sum of two values from the paragraph's layout info is subtracted from the cell
            // width below.
            float indent = (float)(indexable.GetLayoutInfo().__n4fc82b26aecb47d2868c4efb().ucp() + indexable.GetLayoutInfo().__n4fc82b26aecb47d2868c4efb().ucq());
            // Only a negative (hanging) first-line indent is applied; a positive one counts as
            // zero. For example, LayoutWidth 120, padding 10 and FirstLineIndent -6 give a
            // cellWidth of 104.
            float firstLineIndent = paragraph.Format.FirstLineIndent < 0f ? paragraph.Format.FirstLineIndent : 0f;
            TableCell cell = range.Owner.Owner as TableCell;
            float padding = cell.CellFormat.SamePaddingsAsTable
                ? (cell.Owner.Owner as Table).TableFormat.Paddings.PaddingWidth
                : cell.CellFormat.Paddings.PaddingWidth;
            cellWidth = cell.LayoutWidth - padding + firstLineIndent;

            TextRange previous = range.PreviousSibling as TextRange;
            // When the current text has no separator, the word may begin in earlier runs, so their
            // widths are added until a run containing the separator is reached.
            if (previous != null && !text.Contains(separator))
            {
                float precedingWidth = size.Width;
                while (previous != null && previous.DocumentObjectType == DocumentObjectType.TextRange && !previous.Text.Contains(separator))
                {
                    LayoutItem previousItem = previous;
                    precedingWidth += previousItem.Measure(eiq()).Width;
                    previous = previous.PreviousSibling as TextRange;
                }
                if (previous != null && previous.Text.Contains(separator))
                {
                    // Only the part after the last separator in that run belongs to the word. If a
                    // word plus the next word is wider than the usable cell width, splitting
                    // cannot help and null is returned.
                    string tail = previous.Text.Substring(previous.Text.LastIndexOf(separator) + 1);
                    precedingWidth += eiq().MeasureText(tail, eiq().GetFont(previous.CharacterFormat), (StringFormat)null).Width;
                }
                if (precedingWidth + nextSize.Width > cellWidth - indent)
                {
                    return null;
                }
            }
            else if (item is TextRange && previous == null && !text.Contains(separator) && size.Width + nextSize.Width > cellWidth - indent)
            {
                return null;
            }
            inCell = true;
        }

        RectangleF fragmentArea = new RectangleF(area.Location, new SizeF(size.Width + nextSize.Width, size.Height));
        Spire.CompoundFile.Doc.ShapeRegion geometry = eiq().GetActiveItem().vjr(fragmentArea, (IIndexable)range);
        // Small overflows are tolerated: -0.4 when the next word is wider than 0.5, else -1. For
        // example, lineWidth 100, size 60 and next 40.2 give a spare width of -0.2, which is above
        // -0.4, so null is returned and the pair stays together. Next 41 gives -1.0, so the code
        // goes on to split.
        float tolerance = nextSize.Width > 0.5 ? -0.4f : -1f;
        float spareWidth = (float)Math.Round((double)(lineWidth - size.Width - nextSize.Width), 1);
        if (spareWidth > tolerance)
        {
            // With positive spare width, splitting proceeds only when the geometry from vjr is
            // non-empty and at least as wide as the spare width.
            if (!(spareWidth > 0f))
            {
                return null;
            }
            RectangleF geometryBounds = geometry.GetBounds();
            if (geometryBounds.IsEmpty)
            {
                return null;
            }
            geometryBounds = geometry.GetBounds();
            if (!(spareWidth - geometryBounds.Width <= 0f))
            {
                return null;
            }
        }

        bool previousBreaks = false;
        BlockLayout[] segments = new BlockLayout[2];
        // Default position of the first segment: the area origin shifted back by two offsets read
        // from eio(). The walk-back branches replace it with the position of a laid-out entry.
        RectangleF location = new RectangleF(
            new PointF((float)(area.X - eio().__n4a44dc15364204a80fe80e90().ucp()), (float)(area.Y - eio().__n4a44dc15364204a80fe80e90().ucr())),
            new SizeF(0f, 0f));
        TextRange previousRange = range.PreviousSibling as TextRange;
        string previousText = string.Empty;
        if (previousRange != null)
        {
            previousText = previousRange.Text;
            // previousBreaks later forces breakBefore in the fallback test and blocks the first
            // walk-back branch.
            if (udh(previousText))
            {
                previousBreaks = true;
            }
        }

        // A separator-only run that was split on an earlier pass is let through once and its flag
        // cleared, so it is not split again forever.
        if (range != null && text == separator && range.HasBeenSplitted)
        {
            range.HasBeenSplitted = false;
            return null;
        }

        // A lone separator before a real word becomes an empty first segment followed by the
        // separator.
        if (text == separator && nextWord != separator)
        {
            segments[0] = new TextSegment((ITextWidget)range, string.Empty);
            segments[1] = new TextSegment((ITextWidget)range, separator);
            split = true;
            range.HasBeenSplitted = true;
        }
        else
        {
            bool breakBefore;
            // Break before the next word when there is a separator at the boundary, when either
            // side is empty, when an opening punctuation mark follows, or when rqs or
            // previousBreaks say so.
            if (text.EndsWith(separator) || nextWord.StartsWith(separator) || text.Length <= 0 || nextWord.Length <= 0)
                breakBefore = true;
            else if (udh(text[text.Length - 1]) && !PunctuationRules.IsOpeningPunctuation(text[text.Length - 1]) && PunctuationRules.IsOpeningPunctuation(nextWord[0]))
                breakBefore = true;
            else if (char.IsPunctuation(nextWord, 0) && PunctuationRules.IsOpeningPunctuation(nextWord[0]))
                breakBefore = true;
            else
                breakBefore = eiq().rqs(text) || eiq().rqs(nextWord) || previousBreaks;

            if (breakBefore)
            {
                // Text ending in opening punctuation is glued to the word in earlier runs. The
                // walk starts at the previous run with runCount 1, counting the current run, and
                // sums widths back to a run containing the separator.
                if (!text.Contains(separator) && !udh(text) && !text.StartsWith(separator) && text.Length > 0
                    && PunctuationRules.IsOpeningPunctuation(text[text.Length - 1]) && previousRange != null
                    && !previousText.EndsWith(separator) && !previousText.Contains(separator) && !previousBreaks)
                {
                    int runCount = 1;
                    TextRange run = previousRange;
                    float runsWidth = nextSize.Width;
                    while (run != null && run.DocumentObjectType == DocumentObjectType.TextRange && !run.Text.Contains(separator))
                    {
                        LayoutItem runItem = run;
                        runsWidth += runItem.Measure(eiq()).Width;
                        runCount++;
                        run = run.PreviousSibling as TextRange;
                    }
                    if (run != null && !run.Text.EndsWith(separator))
                    {
                        // If the separator is absent, LastIndexOf gives -1, so the whole run text
                        // is measured.
                        string tail = run.Text.Substring(run.Text.LastIndexOf(separator) + 1);
                        runsWidth += eiq().MeasureText(tail, run.CharacterFormat.Font, (StringFormat)null).Width;
                    }
                    // The word must fit the width, and there must be at least runCount laid-out
                    // entries to take back.
                    if ((inCell ? runsWidth <= cellWidth : runsWidth <= availableWidth) && run != null
                        && runCount <= GetTarget().eir().slk().Count)
                    {
                        string runText = run.Text;
                        IIndexable laidOut = GetTarget().eir().slk()[GetTarget().eir().slk().Count - runCount].skh();
                        // The laid-out entry for the first run of the word may hold a shorter
                        // piece of it. The later equality check proceeds only when that entry
                        // still holds the whole run text.
                        if (laidOut is TextRange && runText.Length != (laidOut as TextRange).Text.Length)
                            runText = (laidOut as TextRange).Text;
                        else if (laidOut is TextSegment && runText.Length != (laidOut as TextSegment).Text.Length)
                            runText = (laidOut as TextSegment).Text;

                        if (runText == run.Text)
                        {
                            // The counter read by htu() is moved back by runCount, and the first
                            // segment takes the position of the entry being undone.
                            GetTarget().htv(GetTarget().htu() - runCount);
                            location = GetTarget().eir().slk()[GetTarget().eir().slk().Count - runCount].sli();
                            if (run.Text.Contains(separator))
                            {
                                // The run is cut after its last space, so the part after the
                                // space, the start of the word, moves to the next line.
                                int spaceIndex = runText.LastIndexOf(' ');
                                segments[0] = new TextSegment((ITextWidget)run, runText.Substring(0, spaceIndex + 1));
                                segments[1] = new TextSegment((ITextWidget)run, runText.Substring(spaceIndex + 1, runText.Length - spaceIndex - 1).TrimStart());
                                split = true;
                            }
                            else
                            {
                                // With no separator, a blank run with the same owner, font and
                                // size is the empty first segment, and the whole run moves. When
                                // range.Document is null, run itself is used.
                                TextRange emptyRun = run;
                                if (range.Document != null)
                                {
                                    emptyRun = new TextRange(range.Document);
                                    emptyRun.adq(run.Owner);
                                    emptyRun.CharacterFormat.Font = run.CharacterFormat.Font;
                                    emptyRun.CharacterFormat.FontSize = run.CharacterFormat.FontSize;
                                }
                                segments[0] = new TextSegment((ITextWidget)emptyRun, string.Empty);
                                segments[1] = new TextSegment((ITextWidget)run, runText.TrimStart());
                                split = true;
                            }
                            if (text == separator)
                            {
                                range.HasBeenSplitted = true;
                            }
                            // The last runCount entries are removed so that the runs forming the
                            // word are laid out again after the break.
                            for (int removed = 0; removed < runCount; removed++)
                            {
                                GetTarget().eir().slk().RemoveAt(GetTarget().eir().slk().Count - 1);
                            }
                            GetTarget().eir().skv();
                        }
                    }
                }
                else if (!(next.Text.Length <= 1 || next.Text.Contains(separator) || udh(next.Text) || text.Contains(separator) || udh(text)))
                {
                    int splitIndex = 0;
                    for (int index = text.Length - 1; index >= 0; index--)
                    {
                        string character = text.Substring(index, 1);
                        if (char.IsPunctuation(character.ToCharArray()[0]) && PunctuationRules.IsPunctuation(character.ToCharArray()[0]))
                        {
                            // The search runs from the end and stops at the first match. For
                            // example, "abc,de" matches the comma at index 3, giving splitIndex 4,
                            // before FindLineBreakIndex adjusts it.
                            splitIndex = index + 1;
                            split = true;
                            break;
                        }
                    }
                    if (split)
                    {
                        splitIndex += PunctuationRules.FindLineBreakIndex(text, splitIndex);
                        // If the only cut falls just after a leading opening punctuation mark, the
                        // whole text moves instead of leaving that mark alone.
                        if (splitIndex == 1 && PunctuationRules.IsOpeningPunctuation(range.Text.ToCharArray()[0]))
                        {
                            segments[0] = new TextSegment((ITextWidget)range, string.Empty);
                            segments[1] = new TextSegment((ITextWidget)range, text.TrimStart());
                        }
                        else
                        {
                            segments[0] = new TextSegment((ITextWidget)range, text.Substring(0, splitIndex));
                            segments[1] = new TextSegment((ITextWidget)range, text.Substring(splitIndex).TrimStart());
                        }
                        if (text == separator)
                        {
                            range.HasBeenSplitted = true;
                        }
                    }
                }
                else if (!(item is TextSegment) && range.TextToSplit == separator && !next.Text.StartsWith(separator))
                {
                    segments[0] = new TextSegment((ITextWidget)range, string.Empty);
                    segments[1] = new TextSegment((ITextWidget)range, separator);
                    split = true;
                    if (text == separator)
                    {
                        range.HasBeenSplitted = true;
                    }
                }
            }
            else
            {
                Paragraph nextParagraph = next.OwnerParagraph;
                if (nextParagraph != null && PunctuationRules.IsPunctuation(nextWord[0]))
                {
                    // following is the paragraph text from the next run's start. A single trailing
                    // punctuation character is never pushed alone to a new line.
                    string following = nextParagraph.Text.Substring(next.StartPos);
                    if (following.TrimEnd().Length == 1)
                    {
                        return null;
                    }
                    if (udh(text[text.Length - 1]) && text.Length > 1 && following.Length > 1
                        && IsAllPunctuation(text) && IsAllPunctuation(following))
                    {
                        return null;
                    }
                }

                // A run of punctuation with punctuation on both sides is left unsplit.
                if (!text.Contains(separator) && text.Length > 0 && IsAllPunctuation(text)
                    && nextWord.Length > 1 && char.IsPunctuation(nextWord[0]) && IsAllPunctuation(nextWord)
                    && previousText.Length > 0 && char.IsPunctuation(previousText[previousText.Length - 1]) && IsAllPunctuation(previousText))
                {
                    return null;
                }

                if (text.Contains(separator))
                {
                    string source = text;
                    // The head before the last space is shortened word by word while its area
                    // still yields non-empty geometry from vjr. For example, with "aa bb cc" the
                    // head goes from "aa bb" to "aa". If "aa" still yields geometry, spaceIndex
                    // becomes -1, the first segment is empty and the whole text moves.
                    int spaceIndex = source.LastIndexOf(' ');
                    string head = source.Substring(0, spaceIndex);
                    SizeF headSize = eiq().MeasureText(head, range.CharacterFormat.Font, (StringFormat)null);
                    RectangleF headArea = new RectangleF(area.Location, headSize);
                    geometry = eiq().GetActiveItem().vjr(headArea, (IIndexable)range);
                    while (!geometry.GetBounds().IsEmpty)
                    {
                        spaceIndex = head.LastIndexOf(' ');
                        if (spaceIndex <= 0)
                        {
                            break;
                        }
                        head = head.Substring(0, spaceIndex);
                        headSize = eiq().MeasureText(head, range.CharacterFormat.Font, (StringFormat)null);
                        headArea = new RectangleF(area.Location, headSize);
                        geometry = eiq().GetActiveItem().vjr(headArea, (IIndexable)range);
                    }
                    segments[0] = new TextSegment((ITextWidget)range, source.Substring(0, spaceIndex + 1));
                    segments[1] = new TextSegment((ITextWidget)range, source.Substring(spaceIndex + 1, source.Length - spaceIndex - 1).TrimStart());
                    split = true;
                    if (text == separator)
                    {
                        range.HasBeenSplitted = true;
                    }
                }
                else
                {
                    // Unlike the earlier walk-back, this one starts at the current run with
                    // runCount 0, so the current run is counted by the loop itself.
                    int runCount = 0;
                    TextRange run = range;
                    float runsWidth = nextSize.Width;
                    while (run != null && run.DocumentObjectType == DocumentObjectType.TextRange && !run.Text.Contains(separator))
                    {
                        LayoutItem runItem = run;
                        runsWidth += runItem.Measure(eiq()).Width;
                        runCount++;
                        run = run.PreviousSibling as TextRange;
                    }
                    if (run != null && !run.Text.EndsWith(separator))
                    {
                        string tail = run.Text.Substring(run.Text.LastIndexOf(separator) + 1);
                        runsWidth += eiq().MeasureText(tail, run.CharacterFormat.Font, (StringFormat)null).Width;
                    }
                    // The list must also be non-empty. Here the code goes ahead even when the
                    // laid-out text differs from run.Text, using the laid-out text for the cut.
                    if ((inCell ? runsWidth <= cellWidth : runsWidth <= availableWidth) && run != null
                        && GetTarget().eir().slk().Count > 0 && runCount <= GetTarget().eir().slk().Count)
                    {
                        string runText = run.Text;
                        IIndexable laidOut = GetTarget().eir().slk()[GetTarget().eir().slk().Count - runCount].skh();
                        if (laidOut is TextRange && runText.Length != (laidOut as TextRange).Text.Length)
                            runText = (laidOut as TextRange).Text;
                        else if (laidOut is TextSegment && runText.Length != (laidOut as TextSegment).Text.Length)
                            runText = (laidOut as TextSegment).Text;

                        GetTarget().htv(GetTarget().htu() - runCount);
                        location = GetTarget().eir().slk()[GetTarget().eir().slk().Count - runCount].sli();
                        if (runText.Contains(separator))
                        {
                            int spaceIndex = runText.LastIndexOf(' ');
                            segments[0] = new TextSegment((ITextWidget)run, runText.Substring(0, spaceIndex + 1));
                            segments[1] = new TextSegment((ITextWidget)run, runText.Substring(spaceIndex + 1, runText.Length - spaceIndex - 1).TrimStart(' '));
                            split = true;
                        }
                        else
                        {
                            TextRange emptyRun = run;
                            if (range.Document != null)
                            {
                                emptyRun = new TextRange(range.Document);
                                emptyRun.adq(run.Owner);
                                emptyRun.CharacterFormat.Font = run.CharacterFormat.Font;
                                emptyRun.CharacterFormat.FontSize = run.CharacterFormat.FontSize;
                            }
                            segments[0] = new TextSegment((ITextWidget)emptyRun, string.Empty);
                            segments[1] = new TextSegment((ITextWidget)run, runText.TrimStart());
                            split = true;
                        }
                        if (text == separator)
                        {
                            range.HasBeenSplitted = true;
                        }
                        // As above, the last runCount entries are removed and skv() is called, so
                        // the word's runs are laid out again after the break.
                        for (int removed = 0; removed < runCount; removed++)
                        {
                            GetTarget().eir().slk().RemoveAt(GetTarget().eir().slk().Count - 1);
                        }
                        GetTarget().eir().skv();
                    }
                }
            }
        }

        // split stays false whenever no branch produced segments, and then the caller keeps the
        // item whole.
        if (!split)
        {
            return null;
        }

        // The first segment is measured and placed at the chosen location. The second segment is
        // handed on through eic with eib set to Splitted.
        eie = new LayoutElement((IIndexable)segments[0]);
        SizeF firstSize = segments[0].Measure(eiq());
        eie.skf(new RectangleF(location.Location, firstSize));
        if (segments[1] != null)
        {
            eic = segments[1];
            eib = LayoutState.Splitted;
        }
        return eie;
    }
}
