/*
 * Works out how much horizontal space a line can save by compressing punctuation in its text
 * ranges and field run. MeasureRange gathers the line's children and has AdjustRanges compress
 * each piece. It then trims the marks that cannot be squeezed at the boundaries between
 * neighbours, using MovePunctuation for a field and a range and ReconcileBoundary for two ranges.
 * RemoveAdjacentMarks drops marks that are not part of a run at the text's start or end, or that
 * are isolated from their neighbour. Marks are removed through DetachMark from the list held by
 * their owning TextRange or FieldRun, so these calls change shared layout state.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Fields;

internal partial class ContentLayouter : IDisposable
{
    /// <summary>
    /// When range is null, the last range on the line gives up a trailing punctuation mark.
    /// Otherwise range is compressed and reconciled with the line's last piece. Either way the
    /// result is half the summed compression width of the line's own pieces; range's own width is
    /// not added.
    /// </summary>
    internal float MeasureRange(TextRange range, LayoutRenderer renderer)
    {
        List<TextRange> ranges = new List<TextRange>();
        // Only one field is kept; if the line holds several, the last one found wins.
        FieldRun field = null;

        //collect the text ranges and the field run of the line
        for (int index = GetFirstChildIndex(); index < GetChildren().Count; index++)
        {
            ContentLayouter child = GetChildren().GetLayouter(index);
            object element = child.GetDocumentObject();
            if (element is TextRange)
            {
                ranges.Add(element as TextRange);
            }
            else if (element is FieldRun)
            {
                field = element as FieldRun;
            }
        }

        // Ranges must be compressed and trimmed here before the widths are summed below, since the
        // sum reads the trimmed marks.
        AdjustRanges(ranges, field, renderer);

        if (range == null)
        {
            if (ranges.Count > 0 && field == null)
            {
                TextRange last = ranges[ranges.Count - 1];
                // With no following range, a closing mark at the very end of the line is not
                // compressed.
                List<PunctuationMark> marks = GetMarks(last);
                if (marks.Count > 0 && last.TextLength > 0
                    && PunctuationRules.IsPunctuation(last.Text[last.TextLength - 1]))
                {
                    marks.RemoveAt(marks.Count - 1);
                }
            }
        }
        else
        {
            range.CompressPunctuation(renderer, true);
            RemoveAdjacentMarks(range.CompressedPunctuations, range.TextLength);
            if (ranges.Count > 0)
            {
                ReconcileBoundary(ranges[ranges.Count - 1], range);
            }
            else if (field != null)
            {
                MovePunctuation(field, range);
            }
        }

        float width = field != null ? field.GetCompressionWidth() : 0f;
        for (int i = 0; i < ranges.Count; i++)
        {
            width += ranges[i].GetCompressionWidth();
        }
        return width / 2f;
    }

    /// <summary>
    /// When the field has marks, the field is treated as the first piece and ranges[0] is handled
    /// against it, so the loop starts at 1 to avoid compressing ranges[0] twice. For i = 1 the loop
    /// still reconciles ranges[0] with ranges[1].
    /// </summary>
    private void AdjustRanges(List<TextRange> ranges, FieldRun field, LayoutRenderer renderer)
    {
        bool fieldFirst = field != null && field.GetCompressedPunctuations().Count > 0;
        if (fieldFirst)
        {
            RemoveAdjacentMarks(field.GetCompressedPunctuations(), field.GetText().Length);
            if (ranges.Count > 0)
            {
                ranges[0].CompressPunctuation(renderer, true);
                RemoveAdjacentMarks(ranges[0].CompressedPunctuations, ranges[0].TextLength);
                MovePunctuation(field, ranges[0]);
            }
        }

        int start = fieldFirst ? 1 : 0;
        for (int i = start; i < ranges.Count; i++)
        {
            ranges[i].CompressPunctuation(renderer, true);
            RemoveAdjacentMarks(ranges[i].CompressedPunctuations, ranges[i].TextLength);
            if (i > 0)
            {
                ReconcileBoundary(ranges[i - 1], ranges[i]);
            }
        }
    }

    /// <summary>
    /// The field's last mark is dropped when its text ends with a closing mark and the range starts
    /// with a non-punctuation character. The range's first mark is dropped when it starts with an
    /// opening mark that the field's text does not end with.
    /// </summary>
    private void MovePunctuation(FieldRun field, TextRange range)
    {
        if (field == null)
        {
            return;
        }

        if (!string.IsNullOrEmpty(field.GetText())
            && PunctuationRules.IsClosing(field.GetText()[field.GetText().Length - 1])
            && !PunctuationRules.IsPunctuation(range.Text[0])
            && field.GetCompressedPunctuations().Count > 0)
        {
            field.GetCompressedPunctuations().RemoveAt(field.GetCompressedPunctuations().Count - 1);
        }

        if (string.IsNullOrEmpty(field.GetText()))
        {
            return;
        }
        if (!PunctuationRules.IsOpening(field.GetText()[field.GetText().Length - 1])
            && PunctuationRules.IsOpening(range.Text[0])
            && GetMarks(range).Count > 0)
        {
            GetMarks(range).RemoveAt(0);
        }
    }

    /// <summary>
    /// A trailing punctuation mark on previous is kept only when next also starts with punctuation
    /// and has compressed marks of its own. An opening mark at the start of next is kept only if
    /// previous also ends with an opening mark.
    /// </summary>
    private void ReconcileBoundary(TextRange previous, TextRange next)
    {
        if (previous == null)
        {
            return;
        }

        List<PunctuationMark> previousMarks = GetMarks(previous);
        if (previousMarks.Count > 0)
        {
            if (next.Text.Length > 0 && previous.TextLength > 0
                && PunctuationRules.IsPunctuation(previous.Text[previous.TextLength - 1])
                && !PunctuationRules.IsPunctuation(next.Text[0]))
            {
                previousMarks.RemoveAt(previousMarks.Count - 1);
            }
            else if (PunctuationRules.IsPunctuation(previous.Text[previous.TextLength - 1])
                && next.CompressedPunctuations.Count == 0)
            {
                previousMarks.RemoveAt(previousMarks.Count - 1);
            }
        }

        List<PunctuationMark> nextMarks = GetMarks(next);
        if (nextMarks.Count > 0 && previous.TextLength > 0
            && !PunctuationRules.IsOpening(previous.Text[previous.TextLength - 1])
            && PunctuationRules.IsOpening(next.Text[0]))
        {
            nextMarks.RemoveAt(0);
        }
    }

    /// <summary>
    /// A single mark survives only at the text's final index; for example, with textLength 5, a
    /// mark at 4 stays and one at 2 is detached.
    /// </summary>
    private void RemoveAdjacentMarks(List<PunctuationMark> marks, int textLength)
    {
        if (marks.Count == 1 && marks[0].GetIndex() != textLength - 1)
        {
            DetachMark(marks[0]);
            return;
        }
        if (marks.Count <= 1)
        {
            return;
        }

        // After a removal, i-- re-examines the element that moved into slot i, and the first and
        // last checks then apply to the new ends.
        for (int i = 0; i < marks.Count; i++)
        {
            //an opening mark that does not start the text
            if (i == 0 && marks[i].GetIndex() != 0
                && PunctuationRules.IsOpening(marks[i].GetCharacter()))
            {
                PunctuationMark detached = marks[i];
                DetachMark(detached);
                marks.Remove(detached);
                i--;
                continue;
            }

            //a closing mark that does not end the text
            if (i == marks.Count - 1 && marks[i].GetIndex() != textLength - 1
                && PunctuationRules.IsClosing(marks[i].GetCharacter()))
            {
                PunctuationMark detached = marks[i];
                DetachMark(detached);
                marks.Remove(detached);
                i--;
                continue;
            }

            //an opening mark not directly after the previous mark
            if (i > 0 && PunctuationRules.IsOpening(marks[i].GetCharacter())
                && marks[i - 1].GetIndex() + 1 != marks[i].GetIndex())
            {
                PunctuationMark detached = marks[i];
                DetachMark(detached);
                marks.Remove(detached);
                i--;
                continue;
            }

            //a closing mark not directly before the next mark
            if (i < marks.Count - 1 && PunctuationRules.IsClosing(marks[i].GetCharacter())
                && marks[i].GetIndex() + 1 != marks[i + 1].GetIndex())
            {
                PunctuationMark detached = marks[i];
                DetachMark(detached);
                marks.Remove(detached);
                i--;
            }
        }
    }

    /// <summary>
    /// A TextRange owner is checked first; a FieldRun owner is used only when the owner is not a
    /// TextRange with marks.
    /// </summary>
    private void DetachMark(PunctuationMark mark)
    {
        object owner = mark.GetOwner();

        TextRange range = owner as TextRange;
        if (range != null && GetMarks(range).Count > 0)
        {
            GetMarks(range).Remove(mark);
            return;
        }

        FieldRun field = owner as FieldRun;
        if (field != null && field.GetCompressedPunctuations().Count > 0)
        {
            field.GetCompressedPunctuations().Remove(mark);
        }
    }

    /// <summary>
    /// Marks of a text range live on its layout node, so this list is the same one the other
    /// methods edit.
    /// </summary>
    private static List<PunctuationMark> GetMarks(TextRange range)
    {
        return (((DocumentBase)range).LayoutInfo as ContainerNode).GetPunctuationMarks();
    }
}
