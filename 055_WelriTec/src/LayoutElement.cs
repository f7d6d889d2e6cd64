/*
 * Measures half the combined compressed width of a line's text ranges and field box, after
 * dropping punctuation marks that have no matching neighbour. MeasureAverageWidth gathers the
 * children from Level onward. ProcessTextBlockRanges computes each range's compressed punctuation
 * and prunes marks without a neighbour through RemoveSequentialPunctuation. The boundary helpers
 * then drop marks where two neighbouring pieces meet. Marks are removed from the lists held by a
 * range's layout container or by the field box, and widths are summed only after all this pruning.
 */
using System;
using System.Collections.Generic;

internal partial class LayoutElement : System.IDisposable
{
    internal float MeasureAverageWidth(WelriTec.Fields.TextRange nextRange, DrawingContext2 context)
    {
        List<WelriTec.Fields.TextRange> ranges = new List<WelriTec.Fields.TextRange>();
        FieldBox fieldBox = null;

        // Only children from index Level onward count. Text ranges keep their order, but each
        // FieldBox replaces the one found before it, so only the last field box is used.
        for (int i = Level; i < Children.Count; i++)
        {
            LayoutElement child = Children[i];
            if (child.Element is WelriTec.Fields.TextRange)
            {
                ranges.Add(child.Element as WelriTec.Fields.TextRange);
            }
            else if (child.Element is FieldBox)
            {
                fieldBox = child.Element as FieldBox;
            }
        }

        ProcessTextBlockRanges(ranges, fieldBox, context);

        // The following range's marks are computed and pruned so the seam between this line's last
        // piece and it can be judged. Its own width is not added below.
        if (nextRange != null)
        {
            nextRange.CalculateCompressedPunctuations(context, true);
            RemoveSequentialPunctuation(nextRange.CompressedPunctuations, nextRange.TextLength);

            if (ranges.Count > 0)
            {
                MergeBoundaryPunctuation(ranges[ranges.Count - 1], nextRange);
            }
            else if (fieldBox != null)
            {
                // With no ranges, the field box is the last piece and meets nextRange directly.
                TrimBlockBoundaryPunctuation(fieldBox, nextRange);
            }
        }
        else if (ranges.Count > 0 && fieldBox == null)
        {
            // With no following range and no field box, the last range drops its last mark when
            // its text ends in punctuation.
            WelriTec.Fields.TextRange lastRange = ranges[ranges.Count - 1];

            if (((ChildContainer)((WelriTec.DocumentBase)lastRange).LayoutContainer).GetPunctuationMarks().Count > 0
                && lastRange.TextLength > 0
                && CharacterClassifier.IsPunctuation(lastRange.Text[lastRange.TextLength - 1]))
            {
                ((ChildContainer)((WelriTec.DocumentBase)lastRange).LayoutContainer).GetPunctuationMarks().RemoveAt(((ChildContainer)((WelriTec.DocumentBase)lastRange).LayoutContainer).GetPunctuationMarks().Count - 1);
            }
        }

        float width = 0f;
        if (fieldBox != null)
        {
            width += fieldBox.GetCompressedWidth();
        }

        for (int i = 0; i < ranges.Count; i++)
        {
            width += ranges[i].GetCompressedWidth();
        }

        // The sum is halved. For example, a field box of 10 plus ranges of 6 and 4 gives 20,
        // returned as 10.
        return width / 2f;
    }

    private void ProcessTextBlockRanges(System.Collections.Generic.List<WelriTec.Fields.TextRange> ranges, FieldBox fieldBox, DrawingContext2 context)
    {
        // This is read before pruning, so start below reflects the marks the field box had on
        // entry, even if pruning empties them.
        bool fieldBoxHadMarks = fieldBox != null && fieldBox.GetPunctuationMarks().Count > 0;
        if (fieldBoxHadMarks)
        {
            RemoveSequentialPunctuation(fieldBox.GetPunctuationMarks(), fieldBox.GetText().Length);

            if (ranges.Count > 0)
            {
                ranges[0].CalculateCompressedPunctuations(context, true);
                RemoveSequentialPunctuation(ranges[0].CompressedPunctuations, ranges[0].TextLength);
                TrimBlockBoundaryPunctuation(fieldBox, ranges[0]);
            }
        }

        // When the first range was already computed and trimmed against the field box, the loop
        // starts at 1 so it is not computed again, and index 1 still merges with index 0. If the
        // field box had no marks, the seam between it and the first range is never trimmed.
        int start = fieldBoxHadMarks ? 1 : 0;

        for (int i = start; i < ranges.Count; i++)
        {
            ranges[i].CalculateCompressedPunctuations(context, true);
            RemoveSequentialPunctuation(ranges[i].CompressedPunctuations, ranges[i].TextLength);

            if (i > 0)
            {
                MergeBoundaryPunctuation(ranges[i - 1], ranges[i]);
            }
        }
    }

    /// <summary>
    /// At the seam between the field box and the range, a field box ending in an opening mark
    /// before a range starting with a non-punctuation character loses its last mark, as with "("
    /// then "abc". A range starting with a closing mark after a field box that doesn't end in one
    /// loses its first mark.
    /// </summary>
    private void TrimBlockBoundaryPunctuation(FieldBox fieldBox, WelriTec.Fields.TextRange range)
    {
        if (fieldBox == null) return;

        if (!string.IsNullOrEmpty(fieldBox.GetText())
            && CharacterClassifier.IsOpeningPunctuation(fieldBox.GetText()[fieldBox.GetText().Length - 1])
            && range.Text.Length > 0
            && !CharacterClassifier.IsPunctuation(range.Text[0])
            && fieldBox.GetPunctuationMarks().Count > 0)
        {
            fieldBox.GetPunctuationMarks().RemoveAt(fieldBox.GetPunctuationMarks().Count - 1);
        }

        if (!string.IsNullOrEmpty(fieldBox.GetText())
            && !CharacterClassifier.IsClosingPunctuation(fieldBox.GetText()[fieldBox.GetText().Length - 1])
            && range.Text.Length > 0
            && CharacterClassifier.IsClosingPunctuation(range.Text[0])
            && ((ChildContainer)((WelriTec.DocumentBase)range).LayoutContainer).GetPunctuationMarks().Count > 0)
        {
            ((ChildContainer)((WelriTec.DocumentBase)range).LayoutContainer).GetPunctuationMarks().RemoveAt(0);
        }
    }

    /// <summary>
    /// previous loses its last mark when it ends in punctuation and next either starts with a
    /// non-punctuation character or has no compressed punctuations. next loses its first mark when
    /// it starts with a closing mark and previous does not end with one.
    /// </summary>
    private void MergeBoundaryPunctuation(WelriTec.Fields.TextRange previous, WelriTec.Fields.TextRange next)
    {
        if (previous == null) return;

        if (((ChildContainer)((WelriTec.DocumentBase)previous).LayoutContainer).GetPunctuationMarks().Count > 0)
        {
            if (next.Text.Length > 0
                && previous.TextLength > 0
                && CharacterClassifier.IsPunctuation(previous.Text[previous.TextLength - 1])
                && !CharacterClassifier.IsPunctuation(next.Text[0]))
            {
                ((ChildContainer)((WelriTec.DocumentBase)previous).LayoutContainer).GetPunctuationMarks().RemoveAt(((ChildContainer)((WelriTec.DocumentBase)previous).LayoutContainer).GetPunctuationMarks().Count - 1);
            }
            else if (CharacterClassifier.IsPunctuation(previous.Text[previous.TextLength - 1])
                && next.CompressedPunctuations.Count == 0)
            {
                ((ChildContainer)((WelriTec.DocumentBase)previous).LayoutContainer).GetPunctuationMarks().RemoveAt(((ChildContainer)((WelriTec.DocumentBase)previous).LayoutContainer).GetPunctuationMarks().Count - 1);
            }
        }

        if (((ChildContainer)((WelriTec.DocumentBase)next).LayoutContainer).GetPunctuationMarks().Count > 0
            && previous.TextLength > 0
            && !CharacterClassifier.IsClosingPunctuation(previous.Text[previous.TextLength - 1])
            && CharacterClassifier.IsClosingPunctuation(next.Text[0]))
        {
            ((ChildContainer)((WelriTec.DocumentBase)next).LayoutContainer).GetPunctuationMarks().RemoveAt(0);
        }
    }

    private void RemoveSequentialPunctuation(System.Collections.Generic.List<PunctuationMark> marks, int textLength)
    {
        // A lone mark is kept only when it sits on the last character. Otherwise it is detached
        // from its owner and the method returns.
        if (marks.Count == 1 && marks[0].GetPosition() != textLength - 1)
        {
            DetachPunctuationMark(marks[0]);
            return;
        }

        if (marks.Count <= 1) return;

        for (int i = 0; i < marks.Count; i++)
        {
            PunctuationMark mark = marks[i];
            char character = mark.GetCharacter();
            int position = mark.GetPosition();

            // A mark has no match if it is a first closing mark not at position 0, a last opening
            // mark not at the end, a closing mark whose previous mark is not one character before,
            // or an opening mark whose next mark is not one character after. For example, with
            // length 5 and a first closing mark at 2, since 2 is not 0 it is dropped.
            bool unpaired =
                (i == 0 && position != 0 && CharacterClassifier.IsClosingPunctuation(character))
                || (i == marks.Count - 1 && position != textLength - 1 && CharacterClassifier.IsOpeningPunctuation(character))
                || (i > 0 && CharacterClassifier.IsClosingPunctuation(character) && marks[i - 1].GetPosition() + 1 != position)
                || (i < marks.Count - 1 && CharacterClassifier.IsOpeningPunctuation(character) && position + 1 != marks[i + 1].GetPosition());

            if (unpaired)
            {
                DetachPunctuationMark(marks[i]);
                marks.Remove(mark);
                // Stepping back re-examines the mark now shifted into index i, whose neighbours
                // have changed after the removal.
                i--;
            }
        }
    }

    /// <summary>
    /// Removes mark from its owner's list, which is a text range's layout container or a field box.
    /// Owners of any other type are left untouched.
    /// </summary>
    private void DetachPunctuationMark(PunctuationMark mark)
    {
        if (mark.GetOwner() is WelriTec.Fields.TextRange range)
        {
            if (((ChildContainer)((WelriTec.DocumentBase)range).LayoutContainer).GetPunctuationMarks().Count > 0)
            {
                ((ChildContainer)((WelriTec.DocumentBase)range).LayoutContainer).GetPunctuationMarks().Remove(mark);
            }
            return;
        }

        if (mark.GetOwner() is FieldBox fieldBox)
        {
            if (fieldBox.GetPunctuationMarks().Count > 0)
            {
                fieldBox.GetPunctuationMarks().Remove(mark);
            }
        }
    }
}
