/*
 * Measures half the combined width of the text runs and the field result found among this item's
 * children from ColumnIndex() onward, after removing punctuation marks where runs meet.
 * MeasureLineSpacing gathers the runs and a FieldResult. ProcessRunList then prepares each run
 * with kb and CollapseMarkRun and joins it to its left neighbour through TrimPhraseBoundary or
 * AdjustPunctuationBetween. An optional extra run is joined the same way. Marks are removed from
 * the ewd() lists reached through each range's hi and from the field's mmp() list, and the widths
 * are summed only after all removals.
 */
using System;
using System.Collections.Generic;
using WelriTec.Fields;

internal partial class LayoutItem : IDisposable
{
    internal float MeasureLineSpacing(TextRange textRange, FontResolver fontResolver)
    {
        // Runs stay in child order, which ProcessRunList relies on to pair each run with the one
        // before it.
        List<TextRange> ranges = new List<TextRange>();
        FieldResult fieldResult = null;
        // A later FieldResult overwrites an earlier one, so the last field found in the scan is
        // the one used.
        for (int index = ColumnIndex(); index < Children().Count; index++)
        {
            var child = Children().ivk(index);
            // A TextFormField owner whose Range has more than two entries is not gathered as a run
            // and falls through to the FieldResult check.
            if (child.Owner() is TextRange
                && !(child.Owner() is TextFormField && ((TextFormField)child.Owner()).Range.Count > 2))
            {
                ranges.Add((TextRange)child.Owner());
                continue;
            }

            if (child.Owner() is FieldResult)
            {
                fieldResult = (FieldResult)child.Owner();
            }
        }

        ProcessRunList(ranges, fieldResult, fontResolver);

        // The extra run is prepared like the gathered runs, then joined to the last gathered run,
        // or to the field when no run was gathered.
        if (textRange != null)
        {
            textRange.kb(fontResolver, true);
            CollapseMarkRun(textRange.CompressedPunctuations, textRange.TextLength);
            if (ranges.Count > 0)
            {
                AdjustPunctuationBetween(ranges[ranges.Count - 1], textRange);
            }
            else if (fieldResult != null)
            {
                TrimPhraseBoundary(fieldResult, textRange);
            }
        }
        else if (ranges.Count > 0 && fieldResult == null)
        {
            TextRange lastRange = ranges[ranges.Count - 1];
            if (((BreakStyleInfo)lastRange.hi).ewd().Count > 0
                && lastRange.TextLength > 0
                && TextPunctuation.IsPunctuation(lastRange.Text[lastRange.TextLength - 1]))
            {
                ((BreakStyleInfo)lastRange.hi).ewd().RemoveAt(((BreakStyleInfo)lastRange.hi).ewd().Count - 1);
            }
        }

        // Example: a field width of 10 and run widths of 4 and 6 give a total of 20 and a result
        // of 10.
        float total = 0;
        if (fieldResult != null)
        {
            float fieldWidth = fieldResult.mmq();
            total += fieldWidth;
        }

        for (int index = 0; index < ranges.Count; index++)
        {
            float rangeWidth = ranges[index].jy();
            total += rangeWidth;
        }

        return total / 2;
    }

    /// <summary>
    /// When the field has mmp() entries, the first run is joined to the field and the loop starts
    /// at 1, so that run is not prepared twice. Otherwise every run, from the first, goes through
    /// kb and CollapseMarkRun and is joined to the run before it.
    /// </summary>
    private void ProcessRunList(List<TextRange> ranges, FieldResult fieldResult, FontResolver fontResolver)
    {
        if (fieldResult != null && fieldResult.mmp().Count > 0)
        {
            CollapseMarkRun(fieldResult.mmp(), fieldResult.mmn().Length);
            if (ranges.Count > 0)
            {
                ranges[0].kb(fontResolver, true);
                CollapseMarkRun(ranges[0].CompressedPunctuations, ranges[0].TextLength);
                TrimPhraseBoundary(fieldResult, ranges[0]);
            }
        }

        int start = (fieldResult != null && fieldResult.mmp().Count > 0) ? 1 : 0;
        for (int index = start; index < ranges.Count; index++)
        {
            ranges[index].kb(fontResolver, true);
            CollapseMarkRun(ranges[index].CompressedPunctuations, ranges[index].TextLength);
            if (index > 0)
            {
                AdjustPunctuationBetween(ranges[index - 1], ranges[index]);
            }
        }
    }

    /// <summary>
    /// Removes at most one mark on each side of the boundary: the field's last mmp() entry when the
    /// field text ends in closing punctuation and the next run does not begin with punctuation, and
    /// the next run's first ewd() entry when the field text ends in a non-opening character and the
    /// next run begins with opening punctuation.
    /// </summary>
    private void TrimPhraseBoundary(FieldResult fieldResult, TextRange nextRange)
    {
        if (fieldResult == null)
        {
            return;
        }

        if (!string.IsNullOrEmpty(fieldResult.mmn())
            && TextPunctuation.IsClosingPunctuation(fieldResult.mmn()[fieldResult.mmn().Length - 1])
            && !(nextRange.Text.Length > 0 && TextPunctuation.IsPunctuation(nextRange.Text[0]))
            && fieldResult.mmp().Count > 0)
        {
            fieldResult.mmp().RemoveAt(fieldResult.mmp().Count - 1);
        }

        if (string.IsNullOrEmpty(fieldResult.mmn()) || TextPunctuation.IsOpeningPunctuation(fieldResult.mmn()[fieldResult.mmn().Length - 1]))
        {
            return;
        }

        if (nextRange.Text.Length <= 0 || !TextPunctuation.IsOpeningPunctuation(nextRange.Text[0]))
        {
            return;
        }

        if (((BreakStyleInfo)nextRange.hi).ewd().Count <= 0)
        {
            return;
        }

        ((BreakStyleInfo)nextRange.hi).ewd().RemoveAt(0);
    }

    /// <summary>
    /// Applies the same two checks between two runs. The previous run loses its last ewd() entry
    /// when it ends in punctuation and the next run either starts with a non-punctuation character
    /// or has no CompressedPunctuations. An empty next text can qualify only through the second
    /// condition.
    /// </summary>
    private void AdjustPunctuationBetween(TextRange previousRange, TextRange nextRange)
    {
        if (previousRange == null)
        {
            return;
        }

        if (((BreakStyleInfo)previousRange.hi).ewd().Count > 0)
        {
            bool previousEndsWithPunctuation = previousRange.TextLength > 0
                && TextPunctuation.IsPunctuation(previousRange.Text[previousRange.TextLength - 1]);
            bool nextStartsWithOther = nextRange.Text.Length > 0
                && !TextPunctuation.IsPunctuation(nextRange.Text[0]);
            if (previousEndsWithPunctuation
                && (nextStartsWithOther || nextRange.CompressedPunctuations.Count == 0))
            {
                ((BreakStyleInfo)previousRange.hi).ewd().RemoveAt(((BreakStyleInfo)previousRange.hi).ewd().Count - 1);
            }
        }

        if (((BreakStyleInfo)nextRange.hi).ewd().Count <= 0)
        {
            return;
        }

        if (previousRange.TextLength <= 0 || TextPunctuation.IsOpeningPunctuation(previousRange.Text[previousRange.TextLength - 1]))
        {
            return;
        }

        if (nextRange.Text.Length <= 0 || !TextPunctuation.IsOpeningPunctuation(nextRange.Text[0]))
        {
            return;
        }

        ((BreakStyleInfo)nextRange.hi).ewd().RemoveAt(0);
    }

    /// <summary>
    /// Marks are compared by ewq() against 0, against textLength - 1 and against their neighbours'
    /// ewq() plus one. A lone mark is passed to DetachMark unless its ewq() equals textLength - 1.
    /// Two or more marks are walked with four removal rules: a leading opening mark away from 0, a
    /// trailing closing mark away from textLength - 1, an opening mark not one past the previous
    /// mark, and a closing mark not one before the next mark.
    /// </summary>
    private void CollapseMarkRun(List<PunctuationMark> marks, int textLength)
    {
        if (marks.Count == 1 && marks[0].ewq() != textLength - 1)
        {
            DetachMark(marks[0]);
            return;
        }

        if (marks.Count <= 1)
        {
            return;
        }

        // Example with textLength 5 and marks at ewq() 1 (opening) and 2 (closing): index 0
        // removes the first mark. The second mark then sits at index 0 as the last mark and is
        // removed because 2 is not 4, which leaves the list empty.
        for (int index = 0; index < marks.Count; index++)
        {
            if (index == 0 && marks[index].ewq() != 0
                && TextPunctuation.IsOpeningPunctuation(marks[index].ews()))
            {
                PunctuationMark detached = marks[index];
                DetachMark(detached);
                marks.Remove(detached);
                // The removal shifts the later marks down, so stepping the index back re-examines the
                // mark that now sits at this position.
                index--;
                continue;
            }

            if (index == marks.Count - 1 && marks[index].ewq() != textLength - 1
                && TextPunctuation.IsClosingPunctuation(marks[index].ews()))
            {
                PunctuationMark detached = marks[index];
                DetachMark(detached);
                marks.Remove(detached);
                index--;
                continue;
            }

            if (index > 0 && TextPunctuation.IsOpeningPunctuation(marks[index].ews())
                && marks[index - 1].ewq() + 1 != marks[index].ewq())
            {
                PunctuationMark detached = marks[index];
                DetachMark(detached);
                marks.Remove(detached);
                index--;
                continue;
            }

            if (index < marks.Count - 1 && TextPunctuation.IsClosingPunctuation(marks[index].ews())
                && marks[index].ewq() + 1 != marks[index + 1].ewq())
            {
                PunctuationMark detached = marks[index];
                DetachMark(detached);
                marks.Remove(detached);
                index--;
            }
        }
    }

    /// <summary>
    /// Removes the mark from the list of the owner returned by ewu(). Nothing changes when that
    /// owner is a TextRange with an empty ewd() list or is of any other type.
    /// </summary>
    private void DetachMark(PunctuationMark mark)
    {
        if (mark.ewu() is TextRange && ((BreakStyleInfo)((TextRange)mark.ewu()).hi).ewd().Count > 0)
        {
            ((BreakStyleInfo)((TextRange)mark.ewu()).hi).ewd().Remove(mark);
            return;
        }

        if (mark.ewu() is FieldResult)
        {
            if (((FieldResult)mark.ewu()).mmp().Count > 0)
            {
                ((FieldResult)mark.ewu()).mmp().Remove(mark);
            }
        }
    }
}
