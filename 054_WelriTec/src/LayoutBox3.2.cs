/*
 * Measures a width for this box's children after pruning punctuation-mark entries, walking
 * children from ZOrder() onward to collect TextRange containers and one TextPiece. The marks live
 * in shared lists: the layout children of each range and the punctuation-mark list of the piece.
 * CollapseSequentialMarks thins the marks inside one text, and TrimEdgePunctuation and
 * MergePunctuation then drop marks at the joints between neighbours. A range must be measured
 * before its CompressedPunctuations are read, so every path calls Measure first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelriTec.Fields;

internal partial class LayoutBox3 : IDisposable
{
    /// <summary>
    /// Returns half the summed widths of the piece and the collected ranges. For example, a piece
    /// of 10 and ranges of 6 and 4 give (10 + 6 + 4) / 2 = 10. tRange is only joined to its left
    /// neighbour and never counted.
    /// </summary>
    internal float MeasureCompressedWidth(TextRange tRange, TextMeasurer2 aHandler)
    {
        List<TextRange> tRanges = new List<TextRange>();
        TextPiece tPiece = null;

        for (int i = ZOrder(); i < Children().Count; i++)
        {
            LayoutBox3 child = Children()[i];

            if (child.Container() is TextRange)
            {
                tRanges.Add(child.Container() as TextRange);
            }
            else if (child.Container() is TextPiece)
            {
                // When several children hold a TextPiece, a later one overwrites an earlier one,
                // so only the last is kept.
                tPiece = child.Container() as TextPiece;
            }
        }

        // The collected items are compressed before tRange, so the joint with tRange sees lists
        // that are already collapsed.
        CompressPunctuation(tRanges, tPiece, aHandler);

        if (tRange != null)
        {
            tRange.Measure(aHandler, true);
            CollapseSequentialMarks(tRange.CompressedPunctuations, tRange.TextLength);

            if (tRanges.Count > 0)
            {
                // The last collected range is the left neighbour. The piece is used only when
                // there are no ranges.
                MergePunctuation(tRanges[tRanges.Count - 1], tRange);
            }
            else if (tPiece != null)
            {
                TrimEdgePunctuation(tPiece, tRange);
            }
        }
        else if (tRanges.Count > 0 && tPiece == null)
        {
            // drop the trailing punctuation of the last range
            TextRange last = tRanges[tRanges.Count - 1];

            // This runs only when there is neither a piece nor a tRange. Removal needs at least
            // one layout child and non-empty text.
            if ((last.LayoutInfo as LayoutContainer2).Children.Count > 0 &&
                last.TextLength > 0 &&
                PunctuationRules.IsPunctuation(last.Text[last.TextLength - 1]))
            {
                (last.LayoutInfo as LayoutContainer2).Children.RemoveAt((last.LayoutInfo as LayoutContainer2).Children.Count - 1);
            }
        }

        float width = 0.0f;
        width = width + (tPiece != null ? tPiece.GetWidth() : 0.0f);

        for (int s = 0; s < tRanges.Count; s++)
        {
            width = width + tRanges[s].GetWidth();
        }

        return width / 2.0f;
    }

    private void CompressPunctuation(List<TextRange> Items, TextPiece Piece, TextMeasurer2 aHandler)
    {
        // A piece with no marks is not handled here, so its first range falls through to the loop
        // and the piece gets no edge trim.
        bool pieceHandled = Piece != null && Piece.GetPunctuationMarks().Count > 0;

        if (pieceHandled)
        {
            CollapseSequentialMarks(Piece.GetPunctuationMarks(), Piece.GetText().Length);

            if (Items.Count > 0)
            {
                Items[0].Measure(aHandler, true);
                CollapseSequentialMarks(Items[0].CompressedPunctuations, Items[0].TextLength);
                TrimEdgePunctuation(Piece, Items[0]);
            }
        }

        // the first range is already handled together with the piece
        int start = pieceHandled ? 1 : 0;

        for (int s = start; s < Items.Count; s++)
        {
            Items[s].Measure(aHandler, true);
            CollapseSequentialMarks(Items[s].CompressedPunctuations, Items[s].TextLength);

            // When the piece was handled, s starts at 1 and range 1 still merges with range 0.
            // Otherwise range 0 has no left neighbour.
            if (s > 0)
            {
                MergePunctuation(Items[s - 1], Items[s]);
            }
        }
    }

    /// <summary>
    /// Handles the joint between a piece and the range that follows it. An empty range text changes
    /// no marks.
    /// </summary>
    private void TrimEdgePunctuation(TextPiece Piece, TextRange Range)
    {
        if (Piece == null)
        {
            return;
        }

        // The piece loses its last mark when its text ends in a closing mark and the range starts
        // with a non-punctuation character.
        if (!string.IsNullOrEmpty(Piece.GetText()) &&
            PunctuationRules.IsClosingPunctuation(Piece.GetText()[Piece.GetText().Length - 1]) &&
            Range.Text.Length > 0 &&
            !PunctuationRules.IsPunctuation(Range.Text[0]) &&
            Piece.GetPunctuationMarks().Count > 0)
        {
            Piece.GetPunctuationMarks().RemoveAt(Piece.GetPunctuationMarks().Count - 1);
        }

        // An empty piece, or one ending in an opening mark, keeps the range's leading mark.
        if (string.IsNullOrEmpty(Piece.GetText()) ||
            PunctuationRules.IsOpeningPunctuation(Piece.GetText()[Piece.GetText().Length - 1]))
        {
            return;
        }

        if (Range.Text.Length > 0 &&
            PunctuationRules.IsOpeningPunctuation(Range.Text[0]) &&
            (Range.LayoutInfo as LayoutContainer2).Children.Count > 0)
        {
            (Range.LayoutInfo as LayoutContainer2).Children.RemoveAt(0);
        }
    }

    private void MergePunctuation(TextRange U, TextRange V)
    {
        if (U == null)
        {
            return;
        }

        // U loses its last layout child if it ends in punctuation and either V starts with a
        // non-punctuation character or V has no compressed marks.
        if ((U.LayoutInfo as LayoutContainer2).Children.Count > 0)
        {
            if (V.Text.Length > 0 && U.TextLength > 0 &&
                PunctuationRules.IsPunctuation(U.Text[U.TextLength - 1]) &&
                !PunctuationRules.IsPunctuation(V.Text[0]))
            {
                (U.LayoutInfo as LayoutContainer2).Children.RemoveAt((U.LayoutInfo as LayoutContainer2).Children.Count - 1);
            }
            else if (PunctuationRules.IsPunctuation(U.Text[U.TextLength - 1]) &&
                     V.CompressedPunctuations.Count == 0)
            {
                (U.LayoutInfo as LayoutContainer2).Children.RemoveAt((U.LayoutInfo as LayoutContainer2).Children.Count - 1);
            }
        }

        // V loses its first layout child when it starts with an opening mark and U does not end
        // with one.
        if ((V.LayoutInfo as LayoutContainer2).Children.Count > 0 &&
            U.TextLength > 0 &&
            !PunctuationRules.IsOpeningPunctuation(U.Text[U.TextLength - 1]) &&
            PunctuationRules.IsOpeningPunctuation(V.Text[0]))
        {
            (V.LayoutInfo as LayoutContainer2).Children.RemoveAt(0);
        }
    }

    private void CollapseSequentialMarks(List<LayoutItem2> List, int TextLength)
    {
        // A lone mark survives only when it is the last character of the text. This entry is
        // removed from its owner and from the list.
        if (List.Count == 1 && List[0].GetIndex() != TextLength - 1)
        {
            LayoutItem2 lone = List[0];
            RemovePunctuationEntry(lone);
            List.Remove(lone);
            return;
        }

        // An empty list, or a single mark at the last character, is left unchanged.
        if (List.Count <= 1)
        {
            return;
        }

        // Each removal steps u back, so the mark shifted into slot u is tested again and can now
        // count as first or last. With text length 4 and closing marks at 2 and 3, both stay: 2 +
        // 1 equals 3, and 3 is the last index. The loop does not reapply the lone-mark rule if the
        // list shrinks to one.
        for (int u = 0; u < List.Count; u++)
        {
            // opening mark not at the start of the text
            if (u == 0 && List[u].GetIndex() != 0 &&
                PunctuationRules.IsOpeningPunctuation(List[u].GetChar()))
            {
                LayoutItem2 mark = List[u];
                List.RemoveAt(u);
                RemovePunctuationEntry(mark);
                u--;
                continue;
            }

            // closing mark not at the end of the text
            if (u == List.Count - 1 && List[u].GetIndex() != TextLength - 1 &&
                PunctuationRules.IsClosingPunctuation(List[u].GetChar()))
            {
                LayoutItem2 mark = List[u];
                List.RemoveAt(u);
                RemovePunctuationEntry(mark);
                u--;
                continue;
            }

            // An opening mark must sit directly after the previous mark's index.
            if (u > 0 && PunctuationRules.IsOpeningPunctuation(List[u].GetChar()) &&
                List[u - 1].GetIndex() + 1 != List[u].GetIndex())
            {
                LayoutItem2 mark = List[u];
                List.RemoveAt(u);
                RemovePunctuationEntry(mark);
                u--;
                continue;
            }

            // A closing mark must sit directly before the next mark's index.
            if (u < List.Count - 1 && PunctuationRules.IsClosingPunctuation(List[u].GetChar()) &&
                List[u].GetIndex() + 1 != List[u + 1].GetIndex())
            {
                LayoutItem2 mark = List[u];
                List.RemoveAt(u);
                RemovePunctuationEntry(mark);
                u--;
            }
        }
    }

    private void RemovePunctuationEntry(LayoutItem2 Item)
    {
        // A TextRange owner with layout children returns after its removal and never reaches the
        // piece branch. Other owner types are left untouched.
        if (Item.GetOwner() is TextRange &&
            ((Item.GetOwner() as TextRange).LayoutInfo as LayoutContainer2).Children.Count > 0)
        {
            ((Item.GetOwner() as TextRange).LayoutInfo as LayoutContainer2).Children.Remove(Item);
            return;
        }

        if (Item.GetOwner() is TextPiece &&
            (Item.GetOwner() as TextPiece).GetPunctuationMarks().Count > 0)
        {
            (Item.GetOwner() as TextPiece).GetPunctuationMarks().Remove(Item);
        }
    }
}
