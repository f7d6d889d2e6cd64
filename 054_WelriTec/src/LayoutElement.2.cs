/*
 * Estimates a width for a run of child elements by compressing the spacing of punctuation marks in
 * text ranges and a field layout, then halving the total of their compressed widths. MeasureWidth
 * gathers the ranges and a field layout from child Index onward, and AdjustRunSpacing compresses
 * each one in order. CompressBoundary and TrimLineEdges drop marks at the seams between
 * neighbours, and MergeConsecutiveRuns drops marks that are isolated from the text edges or from
 * adjacent marks. The mark lists are changed in place, so the widths summed at the end depend on
 * this order of calls.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Fields;

internal partial class LayoutElement : IDisposable
{
    /// <summary>
    /// Returns half the summed compressed widths of the collected ranges and field layout; for
    /// example, widths 10 and 6 give 16 / 2 = 8. The optional text is compressed against the last
    /// collected element but is not added to the sum.
    /// </summary>
    internal float MeasureWidth(TextRange text, LayoutContext formatRange)
    {
        List<TextRange> list = new List<TextRange>();
        FieldLayout fieldLayout = null;
        for (int i = Index; i < Children().Count; i++)
        {
            LayoutElement child = Children().GetItem(i);
            object owner = child.Owner();
            TextRange textRange = owner as TextRange;
            TextFormField textFormField = owner as TextFormField;
            // Text form fields whose Range has more than two entries are left out of the width.
            if (textRange != null && (textFormField == null || textFormField.Range.Count <= 2))
            {
                list.Add(textRange);
            }
            else if (owner is FieldLayout)
            {
                // If several children are field layouts, the last one seen is used.
                fieldLayout = owner as FieldLayout;
            }
        }
        AdjustRunSpacing(list, fieldLayout, formatRange);
        if (text != null)
        {
            text.CompressPunctuation(formatRange, useMarker: true);
            MergeConsecutiveRuns(text.CompressedPunctuations, text.TextLength);
            if (list.Count > 0)
            {
                // The trailing range and the extra text are treated as neighbours, so marks at
                // their seam can be dropped.
                CompressBoundary(list[list.Count - 1], text);
            }
            else if (fieldLayout != null)
            {
                TrimLineEdges(fieldLayout, text);
            }
        }
        else if (list.Count > 0 && fieldLayout == null)
        {
            TextRange textRange2 = list[list.Count - 1];
            List<PunctuationMark> marks = (textRange2.LayoutConfig as ChildrenLayoutConfig).PunctuationMarks();
            if (marks.Count > 0 && textRange2.TextLength > 0 && LineBreakRules.IsPunctuation(textRange2.Text[textRange2.TextLength - 1]))
            {
                marks.RemoveAt(marks.Count - 1);
            }
        }
        float num = (fieldLayout != null) ? fieldLayout.CompressedWidth() : 0f;
        for (int j = 0; j < list.Count; j++)
        {
            num += list[j].CompressedWidth();
        }
        return num / 2f;
    }

    /// <summary>
    /// Compresses the field layout first, then each range, dropping seam marks between each pair of
    /// neighbours; the field-layout step runs only when it holds marks.
    /// </summary>
    private void AdjustRunSpacing(List<TextRange> list, FieldLayout fieldLayout, LayoutContext formatRange)
    {
        bool hasFieldMarks = fieldLayout != null && fieldLayout.PunctuationMarks().Count > 0;
        if (hasFieldMarks)
        {
            MergeConsecutiveRuns(fieldLayout.PunctuationMarks(), fieldLayout.Text().Length);
            if (list.Count > 0)
            {
                list[0].CompressPunctuation(formatRange, useMarker: true);
                MergeConsecutiveRuns(list[0].CompressedPunctuations, list[0].TextLength);
                TrimLineEdges(fieldLayout, list[0]);
            }
        }
        // When the field layout already handled the first range, the loop starts at index 1 so
        // that range is not compressed twice; CompressBoundary still pairs it with index 1.
        int num = hasFieldMarks ? 1 : 0;
        for (int i = num; i < list.Count; i++)
        {
            list[i].CompressPunctuation(formatRange, useMarker: true);
            MergeConsecutiveRuns(list[i].CompressedPunctuations, list[i].TextLength);
            if (i > 0)
            {
                CompressBoundary(list[i - 1], list[i]);
            }
        }
    }

    /// <summary>
    /// Drops marks at the seam where a field layout's text is followed by a range's text.
    /// </summary>
    private void TrimLineEdges(FieldLayout ln, TextRange tr)
    {
        if (ln == null)
        {
            return;
        }
        // A closing mark ending the field text keeps its last mark only when the range starts with
        // punctuation.
        if (!string.IsNullOrEmpty(ln.Text()) && LineBreakRules.IsClosingMark(ln.Text()[ln.Text().Length - 1]) && tr.Text.Length > 0 && !LineBreakRules.IsPunctuation(tr.Text[0]) && ln.PunctuationMarks().Count > 0)
        {
            ln.PunctuationMarks().RemoveAt(ln.PunctuationMarks().Count - 1);
        }
        if (string.IsNullOrEmpty(ln.Text()))
        {
            return;
        }
        // An opening mark starting the range keeps its first mark only when the field text ends
        // with an opening mark.
        if (tr.Text.Length == 0 || LineBreakRules.IsOpeningMark(ln.Text()[ln.Text().Length - 1]) || !LineBreakRules.IsOpeningMark(tr.Text[0]))
        {
            return;
        }
        List<PunctuationMark> marks = (tr.LayoutConfig as ChildrenLayoutConfig).PunctuationMarks();
        if (marks.Count > 0)
        {
            marks.RemoveAt(0);
        }
    }

    /// <summary>
    /// Applies seam rules between two adjacent ranges, first to the end of tr1, then to the start
    /// of tr2.
    /// </summary>
    private void CompressBoundary(TextRange tr1, TextRange tr2)
    {
        if (tr1 == null)
        {
            return;
        }
        List<PunctuationMark> marks1 = (tr1.LayoutConfig as ChildrenLayoutConfig).PunctuationMarks();
        if (marks1.Count > 0)
        {
            // The last mark of tr1 is dropped when tr1 ends in punctuation and tr2 starts with a
            // non-punctuation character or has no compressed punctuations.
            if (tr2.Text.Length > 0 && tr1.TextLength > 0 && LineBreakRules.IsPunctuation(tr1.Text[tr1.TextLength - 1]) && !LineBreakRules.IsPunctuation(tr2.Text[0]))
            {
                marks1.RemoveAt(marks1.Count - 1);
            }
            else if (LineBreakRules.IsPunctuation(tr1.Text[tr1.TextLength - 1]) && tr2.CompressedPunctuations.Count == 0)
            {
                marks1.RemoveAt(marks1.Count - 1);
            }
        }
        List<PunctuationMark> marks2 = (tr2.LayoutConfig as ChildrenLayoutConfig).PunctuationMarks();
        if (marks2.Count <= 0 || tr1.TextLength <= 0)
        {
            return;
        }
        // An opening mark starting tr2 loses its first mark unless tr1 also ends with an opening
        // mark.
        if (!LineBreakRules.IsOpeningMark(tr1.Text[tr1.TextLength - 1]) && LineBreakRules.IsOpeningMark(tr2.Text[0]))
        {
            marks2.RemoveAt(0);
        }
    }

    /// <summary>
    /// Drops marks that are not part of a run touching a text edge or an adjacent mark. For
    /// example, with a text length of 5, a lone mark at position 4 is kept, but a lone mark at
    /// position 2 is removed.
    /// </summary>
    private void MergeConsecutiveRuns(List<PunctuationMark> list, int length)
    {
        if (list.Count == 1 && list[0].Position() != length - 1)
        {
            PunctuationMark mark = list[0];
            list.RemoveAt(0);
            RemoveRunEntry(mark);
            return;
        }
        if (list.Count <= 1)
        {
            return;
        }
        for (int i = 0; i < list.Count; i++)
        {
            // A leading opening mark is kept only at position 0.
            if (i == 0 && list[i].Position() != 0 && LineBreakRules.IsOpeningMark(list[i].Character()))
            {
                PunctuationMark mark = list[i];
                list.RemoveAt(i);
                RemoveRunEntry(mark);
                // After a removal the next mark shifts into slot i, so the index is stepped back
                // to examine it.
                i--;
                continue;
            }
            // A trailing closing mark is kept only at the last text position.
            if (i == list.Count - 1 && list[i].Position() != length - 1 && LineBreakRules.IsClosingMark(list[i].Character()))
            {
                PunctuationMark mark = list[i];
                list.RemoveAt(i);
                RemoveRunEntry(mark);
                i--;
                continue;
            }
            // An opening mark must sit directly after the previous mark, and a closing mark
            // directly before the next.
            if (i > 0 && LineBreakRules.IsOpeningMark(list[i].Character()) && list[i - 1].Position() + 1 != list[i].Position())
            {
                PunctuationMark mark = list[i];
                list.RemoveAt(i);
                RemoveRunEntry(mark);
                i--;
                continue;
            }
            if (i < list.Count - 1 && LineBreakRules.IsClosingMark(list[i].Character()) && list[i].Position() + 1 != list[i + 1].Position())
            {
                PunctuationMark mark = list[i];
                list.RemoveAt(i);
                RemoveRunEntry(mark);
                i--;
            }
        }
    }

    /// <summary>
    /// Removes the mark from its owner's list, either the range's layout config or the field
    /// layout, and only when that list is non-empty.
    /// </summary>
    private void RemoveRunEntry(PunctuationMark pun)
    {
        object owner = pun.Owner();
        if (owner is TextRange && ((owner as TextRange).LayoutConfig as ChildrenLayoutConfig).PunctuationMarks().Count > 0)
        {
            ((owner as TextRange).LayoutConfig as ChildrenLayoutConfig).PunctuationMarks().Remove(pun);
        }
        else if (owner is FieldLayout && (owner as FieldLayout).PunctuationMarks().Count > 0)
        {
            (owner as FieldLayout).PunctuationMarks().Remove(pun);
        }
    }
}
