/*
 * Justifies one laid-out line by handing its spare width to the spaces inside its child blocks.
 * JustifyParagraph first walks every child, trims spaces at the line's start and end, narrows
 * re-measured runs and adds the width this frees to extraWidth. It records each child's space
 * count both in an array and in that child's NestingLevel. It then widens the line, clamps it to
 * Descent, gets a per-space growth from ScaleSegments, and shifts and widens the children from
 * breakIndex onward. JustifyRuns walks runs backward to remove trailing spaces in the same way,
 * updating the caller's counts and extraWidth through ref parameters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;

partial class LayoutBlock : IDisposable
{
    public void JustifyParagraph(FontResolver layouter, double extraWidth, ref int breakIndex)
    {
        // For paragraphs, a TextSegment keeps its leading spaces in its own text and only the
        // counted copy is trimmed; other containers trim the segment itself.
        bool isParagraph = this.container is Paragraph;
        List<LayoutBlock> list = new List<LayoutBlock>(this.Children());
        // Entry i holds the space count of child i, so it stays index-aligned with list.
        int[] spaceCounts = new int[list.Count];
        int totalSpaces = 0;
        int trimmedTotal = 0;
        int firstIndex = 0;
        int lastIndex = 0;
        if (list.Count > 0)
        {
            // With no children both indexes stay 0 and the loop below does not run.
            firstIndex = layouter.FindNodeIndex(this.Children(), list[0], true);
            lastIndex = layouter.FindNodeIndex(this.Children(), list[list.Count - 1], false);
        }
        for (int i = 0; i < spaceCounts.Length; i++)
        {
            LayoutBlock block = list[i];
            ITextWidget textElement = block.Owner() as ITextWidget;
            string text = null;
            if (textElement != null)
            {
                text = textElement.Text;
                TextRange range = block.Owner() as TextRange;
                if (range != null)
                {
                    // A lone run is trimmed on both sides, runs up to firstIndex at the start, and
                    // runs from lastIndex on at the end. Only the local copy changes here;
                    // range.Text is left as is.
                    if (i == firstIndex && i == lastIndex)
                    {
                        text = range.Text.Trim(new char[] { ' ' });
                    }
                    else if (i <= firstIndex)
                    {
                        text = range.Text.TrimStart(new char[] { ' ' });
                    }
                    else if (i >= lastIndex)
                    {
                        text = range.Text.TrimEnd(new char[] { ' ' });
                    }
                    // Acts only when trimming removed something and the parent is not both visible
                    // and a page break.
                    if (text != range.Text && (!block.Parent().IsVisible || !block.Parent().IsPageBreak))
                    {
                        if (i == lastIndex)
                        {
                            // Only when the block does not reach past the parent's right edge
                            // (0.0001 tolerance). Example: width 50, trimmed label measures 42,
                            // remainder 8. If IsSkipped, extraWidth becomes 8 and the earlier
                            // value is dropped; otherwise 8 is added.
                            if (FloatComparer.Compare(block.Parent().Bounds().Right, block.Bounds().Right, 0.0001f) >= 0)
                            {
                                block.Label = range.Text.TrimEnd(new char[] { ' ' });
                                SizeF size = layouter.MeasureText(range, block.Label);
                                float remainder = block.Bounds().Width - size.Width;
                                extraWidth = (block.Owner().GetLayoutInfo() as LayoutInfo).IsSkipped() ? remainder : remainder + extraWidth;
                                block.Bounds(new RectangleF(block.Bounds().Location, size));
                                block.IsSplit = true;
                            }
                        }
                        else if (i <= firstIndex)
                        {
                            // A leading run that lost spaces moves breakIndex here, so the growth
                            // pass starts at this run.
                            breakIndex = i;
                        }
                        else if (i > lastIndex && !string.IsNullOrEmpty(block.Label))
                        {
                            block.Label = block.Label.TrimEnd(new char[] { ' ' });
                        }
                    }
                }
            }
            else
            {
                TextSegment shape = block.Owner() as TextSegment;
                if (shape == null || shape.GetText() == null)
                {
                    spaceCounts[i] = 0;
                }
                else
                {
                    // The return value is not used.
                    shape.GetSourceItem();
                    if (i <= firstIndex && !(i == firstIndex && i == lastIndex))
                    {
                        if (!isParagraph)
                        {
                            shape.Text = shape.GetText().TrimStart();
                        }
                    }
                    else if (i > firstIndex && i > lastIndex)
                    {
                        shape.Text = shape.GetText().TrimEnd(new char[] { ' ' });
                        block.Bounds(new RectangleF(block.Bounds().Location, new SizeF(shape.Measure(layouter).Width, block.Bounds().Height)));
                    }
                    else if (i == lastIndex)
                    {
                        // The length is taken before trimming, so trimmedTotal counts the
                        // characters removed. Bounds are narrowed, and the freed width added, only
                        // when something was removed.
                        int length = shape.GetText().Length;
                        if (i == firstIndex && !isParagraph)
                        {
                            shape.Text = shape.GetText().TrimStart();
                        }
                        shape.Text = shape.GetText().TrimEnd();
                        trimmedTotal += length - shape.GetText().Length;
                        if (trimmedTotal > 0)
                        {
                            SizeF size = shape.Measure(layouter);
                            extraWidth += (double)(block.Bounds().Width - size.Width);
                            block.Bounds(new RectangleF(block.Bounds().X, block.Bounds().Y, size.Width, block.Bounds().Height));
                        }
                    }
                    text = shape.GetText();
                    // Leading spaces of a paragraph's first segments are excluded from the count
                    // even though the segment text keeps them.
                    if (isParagraph && firstIndex >= i)
                    {
                        text = text.TrimStart(new char[] { ' ' });
                    }
                }
            }
            if (text != null)
            {
                // Splitting on a single space gives one more piece than there are spaces. Example:
                // "a b  c" gives four pieces ("a", "b", "", "c"), so count is 3.
                string[] words = text.Split(new char[] { ' ' });
                int count = words.Length - 1;
                spaceCounts[i] = count;
                list[i].NestingLevel = count;
                totalSpaces += count;
            }
            // This child's spaces were already added, so the reset leaves totalSpaces counting
            // only later children, and growth starts from this index.
            if (textElement != null && textElement.Text == WelriTec.BookmarkStart.b("", 0))
            {
                totalSpaces = 0;
                breakIndex = i;
            }
        }
        // If the widened line would end past Descent, its width is cut so that Right equals
        // Descent.
        this.bounds.Width += (float)extraWidth;
        if (this.bounds.Right > this.Descent)
        {
            this.bounds.Width -= this.bounds.Right - this.Descent;
        }
        // spacing is the growth given to each counted space.
        float spacing = this.ScaleSegments(totalSpaces, extraWidth, spaceCounts, breakIndex);
        double offset = 0.0;
        int remainingSpaces = totalSpaces;
        for (int j = breakIndex; j < spaceCounts.Length; j++)
        {
            LayoutBlock block = list[j];
            ITextWidget textElement = block.Owner() as ITextWidget;
            TextSegment shape = null;
            // Each block is first shifted by the growth of the blocks before it, then widened by
            // its own growth.
            block.Move(offset, 0.0, true);
            if (textElement == null)
            {
                shape = block.Owner() as TextSegment;
            }
            if (textElement == null && shape == null)
            {
                continue;
            }
            RectangleF rectangle = block.Bounds();
            double growth = spacing * spaceCounts[j];
            // When the next child is laid out as a tab stop, this block gets no growth. Its spaces
            // leave the pool, and spacing is recomputed for the children after j from the width
            // not yet used (extraWidth - offset).
            if (j != spaceCounts.Length - 1 && this.Children().ItemAt(j + 1).Owner() != null && this.Children().ItemAt(j + 1).Owner().GetLayoutInfo() is TabStopLayout)
            {
                growth = 0.0;
                remainingSpaces -= spaceCounts[j];
                spacing = this.ScaleSegments(remainingSpaces, extraWidth - offset, spaceCounts, j + 1);
            }
            rectangle.Width += (float)growth;
            block.Bounds(rectangle);
            offset += growth;
        }
    }

    /// <summary>
    /// Walks runs from count-1 down to 0, skipping null texts. It returns at the first text that
    /// does not end with the string BookmarkStart.b gives for key 6, or right after trimming a run
    /// that still has other characters.
    /// </summary>
    private void JustifyRuns(int count, string[] texts, ref int[] spaceCounts, ref int totalSpaces, ref double extraWidth, List<LayoutBlock> runs, FontResolver layouter)
    {
        int stringKey = 6;
        for (int i = count - 1; i >= 0; i--)
        {
            if (texts[i] == null)
            {
                continue;
            }
            if (!texts[i].EndsWith(WelriTec.BookmarkStart.b("", stringKey)))
            {
                return;
            }
            // trailing is the run's count of trailing spaces. It is taken off the run's count, the
            // total and NestingLevel so that no growth goes to them.
            int trailing = texts[i].Length - texts[i].TrimEnd(new char[] { ' ' }).Length;
            spaceCounts[i] -= trailing;
            totalSpaces -= trailing;
            runs[i].NestingLevel -= trailing;
            if (trailing == texts[i].Length)
            {
                // A run of only spaces is collapsed to zero width. Its old width joins extraWidth
                // only when Descent is positive and the run ends within it.
                if (this.Descent > 0f && runs[i].Bounds().Right <= this.Descent)
                {
                    extraWidth += (double)runs[i].Bounds().Width;
                }
                runs[i].Bounds(new RectangleF(runs[i].Bounds().Location, new SizeF(0f, runs[i].Bounds().Height)));
            }
            else if (trailing > 0)
            {
                // A partly blank run loses its trailing spaces and is re-measured. The freed width
                // is folded into extraWidth the same way JustifyParagraph does it, and the loop
                // stops because earlier runs are no longer at the line's end.
                if (runs[i].Owner() is ITextWidget)
                {
                    TextRange range = runs[i].Owner() as TextRange;
                    runs[i].Label = texts[i].TrimEnd(new char[] { ' ' });
                    // The measurement uses range.Text trimmed, not texts[i].
                    SizeF size = layouter.MeasureText(range, range.Text.TrimEnd(new char[] { ' ' }));
                    float remainder = runs[i].Bounds().Width - size.Width;
                    extraWidth = (runs[i].Owner().GetLayoutInfo() as LayoutInfo).IsSkipped() ? remainder : remainder + extraWidth;
                    runs[i].Bounds(new RectangleF(runs[i].Bounds().Location, new SizeF(size.Width, runs[i].Bounds().Height)));
                }
                else if (runs[i].Owner() is TextSegment)
                {
                    TextSegment shape = runs[i].Owner() as TextSegment;
                    shape.Text = texts[i].TrimEnd(new char[] { ' ' });
                    SizeF size = shape.Measure(layouter);
                    float remainder = runs[i].Bounds().Width - size.Width;
                    extraWidth = (runs[i].Owner().GetLayoutInfo() as LayoutInfo).IsSkipped() ? remainder : remainder + extraWidth;
                    runs[i].Bounds(new RectangleF(runs[i].Bounds().Location, new SizeF(size.Width, runs[i].Bounds().Height)));
                }
                runs[i].IsSplit = true;
                return;
            }
        }
    }
}
