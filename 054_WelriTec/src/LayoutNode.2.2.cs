/*
 * Prunes segment lists so that text pieces placed next to each other do not both keep a segment
 * where they meet, then returns a width figure. MeasureAverageWidth reads this node's children
 * from the index given by ᜄ(), collecting TextRange contents in order and the last TextRun
 * content. LayoutRuns then processes that sequence, and the trailing range A_0 is processed after
 * it. TrimBoundary and MergeBoundary drop a segment at a join based on CharRules tests of the
 * characters on either side, CollapseRuns removes segments within one list, and RemoveSegment
 * detaches a segment from its owner.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;

internal partial class LayoutNode : IDisposable
{
    // Methods
    internal float MeasureAverageWidth(TextRange A_0, sprᪿ A_1)
    {
        float num = 0f;
        List<TextRange> list = new List<TextRange>();
        // Only the last TextRun found is kept, because each later one overwrites paragraph.
        TextRun paragraph = null;
        int setCount = this.ᜄ();

        // Collect text ranges
        for (int i = setCount; i < this.ᜈ().Count; i++)
        {
            LayoutNode child = this.ᜈ().ᜀ(i);
            if (child.dpo() is TextRange)
            {
                TextRange textRange = child.dpo() as TextRange;
                list.Add(textRange);
            }
            else if (child.dpo() is TextRun)
            {
                paragraph = child.dpo() as TextRun;
            }
        }

        // The collected ranges must be pruned first, because A_0 is then joined against the last
        // of them.
        this.LayoutRuns(list, paragraph, A_1);

        if (A_0 != null)
        {
            A_0.ᜀ(A_1, true);
            this.CollapseRuns(A_0.CompressedPunctuations, A_0.TextLength);

            if (list.Count > 0)
            {
                // A_0 is joined to the last collected range. The run is used as its left neighbour
                // only when no ranges were collected.
                this.MergeBoundary(list[list.Count - 1], A_0);
            }
            else if (paragraph != null)
            {
                this.TrimBoundary(paragraph, A_0);
            }
        }
        else if (list.Count > 0 && paragraph == null)
        {
            TextRange last = list[list.Count - 1];
            // With no A_0 and no run, the last range loses its final segment when its last
            // character passes CharRules.ᜂ.
            if ((((DocumentBase)last).ᜀ as DocumentContainer).cfe().Count > 0
                && last.TextLength > 0
                && CharRules.ᜂ(last.Text[last.TextLength - 1]))
            {
                (((DocumentBase)last).ᜀ as DocumentContainer).cfe().RemoveAt((((DocumentBase)last).ᜀ as DocumentContainer).cfe().Count - 1);
            }
        }

        num = (paragraph != null) ? paragraph.ᜀ() : 0f;
        for (int j = 0; j < list.Count; j++)
        {
            num += list[j].ᝅ();
        }

        // Example: a run value of 10 plus range values 4 and 6 sums to 20, so 10 is returned.
        return num / 2f;
    }

    private void LayoutRuns(List<TextRange> A_0, TextRun A_1, sprᪿ A_2)
    {
        // When the run has segments, the first range is processed here and joined to the run, so
        // the loop below starts at 1 to avoid processing it twice.
        if (A_1 != null && A_1.ᜃ().Count > 0)
        {
            this.CollapseRuns(A_1.ᜃ(), A_1.ᜅ().Length);
            if (A_0.Count > 0)
            {
                A_0[0].ᜀ(A_2, true);
                this.CollapseRuns(A_0[0].CompressedPunctuations, A_0[0].TextLength);
                this.TrimBoundary(A_1, A_0[0]);
            }
        }

        int num = (A_1 != null && A_1.ᜃ().Count > 0) ? 1 : 0;

        // Each range collapses its own segments before it is joined to the range before it.
        for (int i = num; i < A_0.Count; i++)
        {
            A_0[i].ᜀ(A_2, true);
            this.CollapseRuns(A_0[i].CompressedPunctuations, A_0[i].TextLength);
            if (i > 0)
            {
                this.MergeBoundary(A_0[i - 1], A_0[i]);
            }
        }
    }

    private void TrimBoundary(TextRun A_0, TextRange A_1)
    {
        if (A_0 == null)
        {
            return;
        }

        // The run loses its last segment when its last character passes ᜀ and the range's first
        // character fails ᜂ.
        if (!string.IsNullOrEmpty(A_0.ᜅ())
            && CharRules.ᜀ(A_0.ᜅ()[A_0.ᜅ().Length - 1])
            && !CharRules.ᜂ(A_1.Text[0])
            && A_0.ᜃ().Count > 0)
        {
            A_0.ᜃ().RemoveAt(A_0.ᜃ().Count - 1);
        }

        if (string.IsNullOrEmpty(A_0.ᜅ()))
        {
            return;
        }

        // A run ending in a character that passes ᜁ keeps the range's leading segment. Otherwise
        // that segment is dropped when the range starts with such a character.
        if (CharRules.ᜁ(A_0.ᜅ()[A_0.ᜅ().Length - 1]))
        {
            return;
        }

        if (CharRules.ᜁ(A_1.Text[0]) && (((DocumentBase)A_1).ᜀ as DocumentContainer).cfe().Count > 0)
        {
            (((DocumentBase)A_1).ᜀ as DocumentContainer).cfe().RemoveAt(0);
        }
    }

    private void MergeBoundary(TextRange A_0, TextRange A_1)
    {
        if (A_0 == null)
        {
            return;
        }

        if ((((DocumentBase)A_0).ᜀ as DocumentContainer).cfe().Count > 0)
        {
            // A_0's last segment is dropped when its last character passes ᜂ and either the next
            // text starts with a character that fails ᜂ or the next range has no
            // CompressedPunctuations.
            if (A_1.Text.Length > 0
                && A_0.TextLength > 0
                && CharRules.ᜂ(A_0.Text[A_0.TextLength - 1])
                && !CharRules.ᜂ(A_1.Text[0]))
            {
                (((DocumentBase)A_0).ᜀ as DocumentContainer).cfe().RemoveAt((((DocumentBase)A_0).ᜀ as DocumentContainer).cfe().Count - 1);
            }
            else if (A_0.TextLength > 0 && CharRules.ᜂ(A_0.Text[A_0.TextLength - 1]) && A_1.CompressedPunctuations.Count == 0)
            {
                (((DocumentBase)A_0).ᜀ as DocumentContainer).cfe().RemoveAt((((DocumentBase)A_0).ᜀ as DocumentContainer).cfe().Count - 1);
            }
        }

        if ((((DocumentBase)A_1).ᜀ as DocumentContainer).cfe().Count <= 0)
        {
            return;
        }

        if (A_0.TextLength <= 0)
        {
            return;
        }

        // This is the same right-side rule as in TrimBoundary, applied between two ranges.
        if (CharRules.ᜁ(A_0.Text[A_0.TextLength - 1]))
        {
            return;
        }

        if (CharRules.ᜁ(A_1.Text[0]))
        {
            (((DocumentBase)A_1).ᜀ as DocumentContainer).cfe().RemoveAt(0);
        }
    }

    private void CollapseRuns(List<Segment> A_0, int A_1)
    {
        // A lone segment survives only when its ᜂ() equals A_1 - 1. Example: with A_1 = 5, it is
        // kept only at 4.
        if (A_0.Count == 1)
        {
            if (A_0[0].ᜂ() != A_1 - 1)
            {
                Segment segment = A_0[0];
                this.RemoveSegment(segment);
                A_0.Remove(segment);
                return;
            }
        }

        if (A_0.Count <= 1)
        {
            return;
        }

        // With two or more segments, an edge segment is dropped by the ᜁ/ᜀ tests unless it sits at
        // position 0 or A_1 - 1. An inner segment is dropped when it is not adjacent to its
        // neighbour. Example: ᜂ() values 3 and 7 with the second passing ᜁ give 3 + 1 ≠ 7, so the
        // second is removed.
        for (int i = 0; i < A_0.Count; i++)
        {
            if (i == 0 && A_0[i].ᜂ() != 0 && CharRules.ᜁ(A_0[i].ᜁ()))
            {
                Segment segment = A_0[i];
                this.RemoveSegment(segment);
                A_0.Remove(segment);
                // Stepping back after the removal keeps the index on the element that slid into this
                // slot, so none is skipped.
                i--;
                continue;
            }

            if (i == A_0.Count - 1 && A_0[i].ᜂ() != A_1 - 1 && CharRules.ᜀ(A_0[i].ᜁ()))
            {
                Segment segment = A_0[i];
                this.RemoveSegment(segment);
                A_0.Remove(segment);
                i--;
                continue;
            }

            if (i > 0 && CharRules.ᜁ(A_0[i].ᜁ()) && A_0[i - 1].ᜂ() + 1 != A_0[i].ᜂ())
            {
                Segment segment = A_0[i];
                this.RemoveSegment(segment);
                A_0.Remove(segment);
                i--;
                continue;
            }

            if (i < A_0.Count - 1 && CharRules.ᜀ(A_0[i].ᜁ()) && A_0[i].ᜂ() + 1 != A_0[i + 1].ᜂ())
            {
                Segment segment = A_0[i];
                this.RemoveSegment(segment);
                A_0.Remove(segment);
                i--;
            }
        }
    }

    private void RemoveSegment(Segment A_0)
    {
        // The segment is removed from whichever owner ᜄ() returns, but only if that owner's list
        // is non-empty.
        if (A_0.ᜄ() is TextRange && (((DocumentBase)(A_0.ᜄ() as TextRange)).ᜀ as DocumentContainer).cfe().Count > 0)
        {
            (((DocumentBase)(A_0.ᜄ() as TextRange)).ᜀ as DocumentContainer).cfe().Remove(A_0);
            return;
        }

        if (A_0.ᜄ() is TextRun && (A_0.ᜄ() as TextRun).ᜃ().Count > 0)
        {
            (A_0.ᜄ() as TextRun).ᜃ().Remove(A_0);
        }
    }
}
