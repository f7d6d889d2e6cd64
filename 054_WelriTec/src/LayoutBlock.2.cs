/*
 * Measures a layout block's children as a width after adjusting the punctuation marks recorded on
 * them, and returns half the summed widths. MeasureWidth gathers the text ranges and the last
 * segment among the children, then CompressRuns prepares each run and prunes its mark list. The
 * trim helpers then drop marks at the joins between neighbouring runs, and an optional following
 * range is handled the same way. Marks are removed from the lists owned by the runs themselves, so
 * the later width calls see the pruned state.
 */
using WelriTec;
using WelriTec.Fields;
using System;
using System.Collections.Generic;

internal partial class LayoutBlock : IDisposable
{
    internal float MeasureWidth(TextRange textRange, FontResolver paragraphLayouter)
    {
        List<TextRange> list = new List<TextRange>();
        TextSegment shape = null;
        float num;
        float num4;

        // Scanning starts at Depth(), not at zero, so children before that index are never
        // measured.
        int currentPosition = Depth();
        // Text form fields whose Range holds more than two items are skipped; only the last
        // TextSegment seen is kept.
        while (currentPosition < Children().Count)
        {
            LayoutBlock fieldIterator = Children().ᜀ(currentPosition);
            if (fieldIterator.Owner() is TextRange
                && !(fieldIterator.Owner() is TextFormField && (fieldIterator.Owner() as TextFormField).Range.Count > 2))
            {
                TextRange nextRange = fieldIterator.Owner() as TextRange;
                list.Add(nextRange);
            }
            else if (fieldIterator.Owner() is TextSegment)
            {
                shape = fieldIterator.Owner() as TextSegment;
            }
            currentPosition++;
        }

        CompressRuns(list, shape, paragraphLayouter);
        // A supplied range is treated as the run that follows this block, so the last collected
        // range, or else the segment, is trimmed against it.
        if (textRange != null)
        {
            textRange.ᜀ(paragraphLayouter, true);
            MergeSequentialMarks(textRange.CompressedPunctuations, textRange.TextLength);
            if (list.Count > 0)
            {
                TrimBoundaryPunctuation(list[list.Count - 1], textRange);
            }
            else if (shape != null)
            {
                TrimLeadingPunctuation(shape, textRange);
            }
        }
        else if (list.Count > 0 && shape == null)
        {
            TextRange obj = list[list.Count - 1];
            if (obj.CompressedPunctuations.Count > 0
                && obj.TextLength > 0
                && PunctuationRules.IsPunctuation(obj.Text[obj.TextLength - 1]))
            {
                obj.CompressedPunctuations.RemoveAt(obj.CompressedPunctuations.Count - 1);
            }
        }

        if (shape != null)
        {
            num4 = shape.ᜀ();
        }
        else
        {
            num4 = 0f;
        }
        num = num4;
        for (int i = 0; i < list.Count; i++)
        {
            num += list[i].ᝅ();
        }
        // The total is halved: a segment of 3 with ranges of 2 and 5 sums to 10 and returns 5.
        return num / 2f;
    }

    /// <summary>
    /// Prepares and prunes each run in order, then trims each pair of neighbours; the segment, if
    /// it has marks, comes first in the chain.
    /// </summary>
    private void CompressRuns(List<TextRange> list, TextSegment fieldResult, FontResolver paragraphLayouter)
    {
        if (fieldResult != null && fieldResult.GetPunctuationMarks().Count > 0)
        {
            MergeSequentialMarks(fieldResult.GetPunctuationMarks(), fieldResult.GetText().Length);
            if (list.Count > 0)
            {
                list[0].ᜀ(paragraphLayouter, true);
                MergeSequentialMarks(list[0].CompressedPunctuations, list[0].TextLength);
                TrimLeadingPunctuation(fieldResult, list[0]);
            }
        }

        // When the segment path already prepared list[0], the loop starts at 1; at j = 1 it still
        // trims list[0] against list[1].
        int start = (fieldResult != null && fieldResult.GetPunctuationMarks().Count > 0) ? 1 : 0;
        for (int j = start; j < list.Count; j++)
        {
            list[j].ᜀ(paragraphLayouter, true);
            MergeSequentialMarks(list[j].CompressedPunctuations, list[j].TextLength);
            if (j > 0)
            {
                TrimBoundaryPunctuation(list[j - 1], list[j]);
            }
        }
    }

    /// <summary>
    /// Trims the join between a segment and the range after it, reading the segment's last
    /// character and the range's first.
    /// </summary>
    private void TrimLeadingPunctuation(TextSegment fieldResult, TextRange firstTextRange)
    {
        if (fieldResult == null)
        {
            return;
        }
        // A segment ending in closing punctuation, followed by a range that does not start with
        // punctuation, loses its last mark.
        if (!string.IsNullOrEmpty(fieldResult.GetText())
            && PunctuationRules.IsClosingPunctuation(fieldResult.GetText()[fieldResult.GetText().Length - 1])
            && !PunctuationRules.IsPunctuation(firstTextRange.Text[0])
            && fieldResult.GetPunctuationMarks().Count > 0)
        {
            fieldResult.GetPunctuationMarks().RemoveAt(fieldResult.GetPunctuationMarks().Count - 1);
        }
        // A range that opens with opening punctuation loses its first mark unless the segment
        // before it also ends in opening punctuation.
        if (!string.IsNullOrEmpty(fieldResult.GetText())
            && !PunctuationRules.IsOpeningPunctuation(fieldResult.GetText()[fieldResult.GetText().Length - 1])
            && PunctuationRules.IsOpeningPunctuation(firstTextRange.Text[0])
            && firstTextRange.CompressedPunctuations.Count > 0)
        {
            firstTextRange.CompressedPunctuations.RemoveAt(0);
        }
    }

    /// <summary>
    /// Applies the same join rules between two ranges; the earlier range loses its last mark and
    /// the later one its first.
    /// </summary>
    private void TrimBoundaryPunctuation(TextRange firstRange, TextRange nextRange)
    {
        if (firstRange == null)
        {
            return;
        }
        if (firstRange.CompressedPunctuations.Count > 0)
        {
            if (nextRange.Text.Length > 0
                && firstRange.TextLength > 0
                && PunctuationRules.IsPunctuation(firstRange.Text[firstRange.TextLength - 1])
                && !PunctuationRules.IsPunctuation(nextRange.Text[0]))
            {
                firstRange.CompressedPunctuations.RemoveAt(firstRange.CompressedPunctuations.Count - 1);
            }
            else if (PunctuationRules.IsPunctuation(firstRange.Text[firstRange.TextLength - 1])
                && nextRange.CompressedPunctuations.Count == 0)
            {
                firstRange.CompressedPunctuations.RemoveAt(firstRange.CompressedPunctuations.Count - 1);
            }
        }
        if (nextRange.CompressedPunctuations.Count > 0
            && firstRange.TextLength > 0
            && !PunctuationRules.IsOpeningPunctuation(firstRange.Text[firstRange.TextLength - 1])
            && PunctuationRules.IsOpeningPunctuation(nextRange.Text[0]))
        {
            nextRange.CompressedPunctuations.RemoveAt(0);
        }
    }

    /// <summary>
    /// Keeps only marks that sit at the text edges or touch a neighbouring mark, with Width()
    /// compared as a character index.
    /// </summary>
    private void MergeSequentialMarks(List<MarkerState> lists, int textCount)
    {
        // A lone mark survives only at the last index: with 5 characters, only Width() 4 keeps it.
        if (lists.Count == 1 && lists[0].Width() != textCount - 1)
        {
            RemoveMark(lists[0]);
            return;
        }
        if (lists.Count <= 1)
        {
            return;
        }
        // After any removal num is decremented, so the mark shifted into that slot is checked
        // again. With 5 characters and marks at 2 (opening) and 4 (closing), the first is dropped
        // as an opening mark not at 0, and the mark at 4 is rechecked and kept.
        for (int num = 0; num < lists.Count; num++)
        {
            if (num == 0 && lists[num].Width() != 0 && PunctuationRules.IsOpeningPunctuation(lists[num].Marker()))
            {
                RemoveMark(lists[num]);
                lists.RemoveAt(num);
                num--;
            }
            else if (num == lists.Count - 1 && lists[num].Width() != textCount - 1 && PunctuationRules.IsClosingPunctuation(lists[num].Marker()))
            {
                RemoveMark(lists[num]);
                lists.RemoveAt(num);
                num--;
            }
            else if (num > 0 && PunctuationRules.IsOpeningPunctuation(lists[num].Marker()) && lists[num - 1].Width() + 1 != lists[num].Width())
            {
                RemoveMark(lists[num]);
                lists.RemoveAt(num);
                num--;
            }
            else if (num < lists.Count - 1 && PunctuationRules.IsClosingPunctuation(lists[num].Marker()) && lists[num].Width() + 1 != lists[num + 1].Width())
            {
                RemoveMark(lists[num]);
                lists.RemoveAt(num);
                num--;
            }
        }
    }

    /// <summary>
    /// Removes the mark from the list of the run returned by Style(); nothing changes if that run
    /// is neither kind or its list is empty.
    /// </summary>
    private void RemoveMark(MarkerState firstList)
    {
        if (firstList.Style() is TextRange
            && (firstList.Style() as TextRange).CompressedPunctuations.Count > 0)
        {
            (firstList.Style() as TextRange).CompressedPunctuations.Remove(firstList);
            return;
        }
        if (firstList.Style() is TextSegment && (firstList.Style() as TextSegment).GetPunctuationMarks().Count > 0)
        {
            (firstList.Style() as TextSegment).GetPunctuationMarks().Remove(firstList);
        }
    }
}
