/*
 * Justifies the text children of a layout box. LayoutContent trims the edge spaces of the first
 * and last text children and adds the width this frees to the width left over on the line. It then
 * counts the spaces in each child and spreads that width across them. DistributeExtraWidth turns a
 * space count and a width into a per-space factor and writes it to the children, and LayoutContent
 * widens each child by its share while shifting later children by the running total. The ref
 * lastLeafId marks the first child that takes part, TrimLineEndSpaces strips trailing spaces
 * walking backwards, and GetAlignmentOffset derives a vertical offset from the paragraph's text
 * alignment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;

/// <summary>
/// Responsible for texts justification.
/// </summary>
internal partial class LayoutBox3 : IDisposable
{
    #region Methods
    public void LayoutContent(TextMeasurer2 measurer, double renderWidth, ref int lastLeafId)
    {
        // Inside a Paragraph cell, the leading whitespace of TextPiece children is kept and only
        // trailing whitespace is trimmed.
        bool isParagraph = this.Cell is Paragraph;
        List<LayoutBox3> childrenList = new List<LayoutBox3>(this.Children());

        int[] childrenSpaceCount = new int[childrenList.Count];
        int spaceSum = 0;
        int deletedSpaces = 0;
        string[] childrenText = new string[childrenList.Count];
        int startIndent = 0;
        int endIndent = 0;
        // With no children both edge indices stay 0 and the loop below does not run.
        if (childrenList.Count > 0)
        {
            startIndent = measurer.GetEdgeIndex(childrenList[0], true);
            endIndent = measurer.GetEdgeIndex(childrenList[childrenList.Count - 1], false);
        }

        for (int i = 0; i < childrenSpaceCount.Length; i++)
        {
            LayoutBox3 child = childrenList[i];
            ITextShape textShape = child.Container() as ITextShape;
            string strLine = null;

            if (textShape != null)
            {
                strLine = textShape.Text;
                TextRange textRange = child.Container() as TextRange;
                if (textRange != null)
                {
                    // A child that is both the start and the end edge is trimmed on both sides.
                    // Children up to startIndent lose leading spaces, children from endIndent on
                    // lose trailing ones, and children in between keep their text.
                    if (i == startIndent && i == endIndent)
                        strLine = textRange.Text.Trim(' ');
                    else if (i <= startIndent)
                        strLine = textRange.Text.TrimStart(' ');
                    else if (i >= endIndent)
                        strLine = textRange.Text.TrimEnd(' ');

                    // The box itself changes only when trimming altered the text and the parent
                    // lacks KeepTogether or KeepWithNext; otherwise the trimmed strLine is used
                    // just for counting spaces.
                    if (strLine != textRange.Text && (!child.ParentBox().KeepTogether() || !child.ParentBox().KeepWithNext()))
                    {
                        if (i == endIndent)
                        {
                            RectangleF parentBounds = child.ParentBox().Bounds();
                            // The end child is shrunk only if its right edge does not pass its
                            // parent's right edge, within a 0.0001 tolerance.
                            if (FloatComparer.Compare(parentBounds.Right, child.Bounds().Right, 0.0001f) >= 0)
                            {
                                child.Label(textRange.Text.TrimEnd(' '));
                                SizeF extentTextSizef = measurer.Measure(textRange, child.Label());
                                float childWidth = child.Bounds().Width - extentTextSizef.Width;
                                // Example: a child 50 wide that measures 42 after trimming frees
                                // 8, so renderWidth 10 becomes 18, or just 8 when the element is
                                // bidi.
                                renderWidth = child.Container().GetElement().IsBidi() ? childWidth : childWidth + renderWidth;
                                // The new size is the measured size, height included.
                                child.Bounds(new RectangleF(child.Bounds().Location, extentTextSizef));
                                child.IsSplit(true);
                            }
                        }
                        else if (i <= startIndent)
                        {
                            // A leading child whose text was trimmed moves the start of
                            // justification to itself.
                            lastLeafId = i;
                        }
                        else if (i > endIndent && !string.IsNullOrEmpty(child.Label()))
                        {
                            child.Label(child.Label().TrimEnd(' '));
                        }
                    }
                }
            }
            else
            {
                TextPiece textPiece = child.Container() as TextPiece;
                if (textPiece == null || textPiece.GetText() == null)
                {
                    // Children without text contribute no spaces.
                    childrenSpaceCount[i] = 0;
                }
                else
                {
                    if (i == startIndent && i == endIndent)
                    {
                        // Taking the length before trimming lets the number of removed whitespace
                        // characters be counted.
                        int length = textPiece.GetText().Length;
                        if (!isParagraph)
                            textPiece.SetText(textPiece.GetText().TrimStart());
                        textPiece.SetText(textPiece.GetText().TrimEnd());
                        deletedSpaces += length - textPiece.GetText().Length;
                        // deletedSpaces accumulates across children, so once an earlier edge child
                        // lost characters, this child is remeasured too.
                        if (deletedSpaces > 0)
                        {
                            SizeF textSize = textPiece.Measure(measurer);
                            // The width the child gives up is added to renderWidth.
                            renderWidth = renderWidth + (child.Bounds().Width - textSize.Width);
                            child.Bounds(new RectangleF(child.Bounds().X, child.Bounds().Y, textSize.Width, child.Bounds().Height));
                        }
                    }
                    else if (i <= startIndent)
                    {
                        if (!isParagraph)
                            textPiece.SetText(textPiece.GetText().TrimStart());
                    }
                    else if (i == endIndent)
                    {
                        int length = textPiece.GetText().Length;
                        textPiece.SetText(textPiece.GetText().TrimEnd());
                        deletedSpaces += length - textPiece.GetText().Length;
                        if (deletedSpaces > 0)
                        {
                            SizeF textSize = textPiece.Measure(measurer);
                            renderWidth = renderWidth + (child.Bounds().Width - textSize.Width);
                            child.Bounds(new RectangleF(child.Bounds().X, child.Bounds().Y, textSize.Width, child.Bounds().Height));
                        }
                    }
                    else if (i > endIndent)
                    {
                        // Children past the end edge lose trailing spaces and take their measured
                        // width, but renderWidth is not increased.
                        textPiece.SetText(textPiece.GetText().TrimEnd(' '));
                        child.Bounds(new RectangleF(child.Bounds().Location, new SizeF(textPiece.Measure(measurer).Width, child.Bounds().Height)));
                    }
                    // Spaces are counted in the visible text, not the stored text.
                    strLine = textPiece.GetVisibleText();
                }
            }

            //Get CountSpace array: the number of whitespace between words.
            if (strLine != null)
            {
                // Splitting on single spaces counts every space character, runs included: "a b  c"
                // splits into four parts, giving 3.
                string[] words = strLine.Split(' ');
                int spaceCount = words.Length - 1;
                childrenSpaceCount[i] = spaceCount;
                // ColumnIndex keeps the child's own space count, which TrimLineEndSpaces later
                // lowers.
                childrenList[i].ColumnIndex(spaceCount);
                spaceSum += spaceCount;
                childrenText[i] = strLine;
            }

            //Ignore the whitespace and tab before the TabChar.
            if (textShape != null && textShape.Text == "\t")
            {
                // A tab child resets the space total and makes justification start at it, so
                // spaces before the last tab get no extra width.
                spaceSum = 0;
                lastLeafId = i;
            }
        }

        // The box widens by renderWidth but is clipped so that its right edge does not pass
        // Ascent().
        this.bounds.Width += (float)renderWidth;
        if (this.bounds.Right > this.Ascent())
            this.bounds.Width -= this.bounds.Right - this.Ascent();

        // Example: renderWidth 12 over spaceSum 4 gives a factor of 3, so a child with 2 spaces
        // grows by 6 and every later child moves right by 6 more.
        float justificationFactor = this.DistributeExtraWidth(spaceSum, renderWidth, childrenSpaceCount, lastLeafId);
        double offset = 0d;
        int remainingSpaces = spaceSum;
        for (int j = lastLeafId; j < childrenSpaceCount.Length; j++)
        {
            LayoutBox3 line = childrenList[j];
            ITextShape textShape = line.Container() as ITextShape;
            TextPiece textPiece = null;
            // Each child is first moved by the extra width already given to the children before
            // it.
            line.OffsetBy(offset, 0d, true);
            if (textShape == null)
                textPiece = line.Container() as TextPiece;
            if (textShape != null || textPiece != null)
            {
                RectangleF lineBounds = line.Bounds();
                double extraWidth = justificationFactor * childrenSpaceCount[j];
                //A break after this child starts a new justified run.
                if (j != childrenSpaceCount.Length - 1 && this.Children()[j + 1].Container() != null && this.Children()[j + 1].Container().GetElement() is LayoutBreak)
                {
                    // The child before the break gets nothing extra. The factor for later children
                    // is recomputed from remainingSpaces and the width not yet used by offset, and
                    // DistributeExtraWidth rewrites their indents from j + 1.
                    extraWidth = 0d;
                    remainingSpaces -= childrenSpaceCount[j];
                    justificationFactor = this.DistributeExtraWidth(remainingSpaces, renderWidth - offset, childrenSpaceCount, j + 1);
                }
                lineBounds.Width += (float)extraWidth;
                line.Bounds(lineBounds);
                offset += extraWidth;
            }
        }
    }

    /// <summary>
    /// Walks back from index count - 1, skips children with no text and stops at the first text
    /// that does not end in a space. Children made only of spaces collapse to zero width and the
    /// walk goes on, while the first child with text before its trailing spaces is trimmed,
    /// remeasured, marked split, and ends the walk. Example: texts "ab", "c  " and "   " with count
    /// 3 zero the third child, then cut "c  " to "c".
    /// </summary>
    private void TrimLineEndSpaces(int count, string[] childrenText, ref int[] childrenSpaceCount, ref int spaceSum, ref double renderWidth, List<LayoutBox3> childrenList, TextMeasurer2 measurer)
    {
        for (int i = count - 1; i >= 0; i--)
        {
            if (childrenText[i] == null)
                continue;
            if (!childrenText[i].EndsWith(" "))
                return;

            int deletedSpaces = childrenText[i].Length - childrenText[i].TrimEnd(' ').Length;
            // The space count, the total and ColumnIndex drop by the removed trailing spaces,
            // which the split-based count had included.
            childrenSpaceCount[i] -= deletedSpaces;
            spaceSum = spaceSum - deletedSpaces;
            LayoutBox3 child = childrenList[i];
            child.ColumnIndex(child.ColumnIndex() - deletedSpaces);

            if (deletedSpaces == childrenText[i].Length)
            {
                // A blank child's width goes back to renderWidth only when Ascent() is positive
                // and the child lies within it.
                if (this.Ascent() > 0f && child.Bounds().Right <= this.Ascent())
                    renderWidth = renderWidth + child.Bounds().Width;
                child.Bounds(new RectangleF(child.Bounds().Location, new SizeF(0f, child.Bounds().Height)));
                continue;
            }
            if (deletedSpaces <= 0)
                continue;

            if (child.Container() is ITextShape)
            {
                TextRange textRange = child.Container() as TextRange;
                child.Label(childrenText[i].TrimEnd(' '));
                SizeF textSize = measurer.Measure(textRange, textRange.Text.TrimEnd(' '));
                float childWidth = child.Bounds().Width - textSize.Width;
                // As in LayoutContent, bidi text replaces renderWidth with the freed width instead
                // of adding to it.
                renderWidth = child.Container().GetElement().IsBidi() ? childWidth : childWidth + renderWidth;
                child.Bounds(new RectangleF(child.Bounds().Location, new SizeF(textSize.Width, child.Bounds().Height)));
            }
            else if (child.Container() is TextPiece)
            {
                TextPiece textPiece = child.Container() as TextPiece;
                textPiece.SetText(childrenText[i].TrimEnd(' '));
                SizeF textSize = textPiece.Measure(measurer);
                float childWidth = child.Bounds().Width - textSize.Width;
                renderWidth = child.Container().GetElement().IsBidi() ? childWidth : childWidth + renderWidth;
                child.Bounds(new RectangleF(child.Bounds().Location, new SizeF(textSize.Width, child.Bounds().Height)));
            }
            child.IsSplit(true);
            return;
        }
    }

    /// <summary>
    /// Computes a vertical offset for box on a line spaced by lineSpacing. The result is 0 whenever
    /// the line's total margin does not exceed the box height.
    /// </summary>
    private double GetAlignmentOffset(Paragraph paragraph, Spacing lineSpacing, TextMeasurer2 measurer, LayoutBox3 box)
    {
        double num = 0.0;
        RectangleF boxBounds = box.Bounds();
        double num2 = boxBounds.Height;
        TextRange textRange = null;
        Spacing spacing = default(Spacing);

        // Text takes its spacing from the run's TextRange, reached through the owner for a
        // TextPiece. A Symbol's measurement becomes the start margin, and other boxes keep a
        // default Spacing.
        if (box.Container() is TextRange || box.Container() is TextPiece)
        {
            if (box.Container() is TextRange)
                textRange = box.Container() as TextRange;
            else
                textRange = (box.Container() as TextPiece).GetOwner() as TextRange;
            spacing = measurer.GetSpacing(textRange);
        }
        else if (box.Container() is Symbol)
        {
            spacing.SetStartMargin(measurer.Measure(box.Container() as Symbol));
        }

        switch (paragraph.Format.TextAlignment)
        {
            case TextAlignment.Center:
                // Center halves the gap: a total margin of 20 and a height of 14 with a positive
                // start margin give (20 - 14) / 2 = 3, while a zero start margin gives 0.
                num = (lineSpacing.GetTotalMargin() > num2) ? (lineSpacing.GetTotalMargin() - (spacing.GetStartMargin() > 0.0 ? num2 : lineSpacing.GetTotalMargin())) / 2.0 : 0.0;
                break;
            case TextAlignment.Baseline:
            case TextAlignment.Auto:
                // Baseline and Auto take the line's start margin minus the box's start margin, or
                // minus the height when the box has none.
                num = (lineSpacing.GetTotalMargin() > num2) ? lineSpacing.GetStartMargin() - (spacing.GetStartMargin() == 0.0 ? num2 : spacing.GetStartMargin()) : 0.0;
                break;
            case TextAlignment.Bottom:
                // Bottom uses the full gap, 20 - 14 = 6 in the same example, or 0 without a start
                // margin.
                num = (lineSpacing.GetTotalMargin() > num2) ? lineSpacing.GetTotalMargin() - (spacing.GetStartMargin() > 0.0 ? num2 : lineSpacing.GetTotalMargin()) : 0.0;
                break;
        }
        // Alignments not listed keep 0.
        return num;
    }

    private float DistributeExtraWidth(int count, double renderWidth, int[] childrenCountArray, int startIndex)
    {
        float justificationFactor = 0.0f;
        // A count of 0 yields a factor of 0 instead of dividing by zero.
        if (count == 0)
            justificationFactor = 0;
        else
            justificationFactor = Convert.ToSingle(renderWidth) / count;
        // The box's own LeftIndent receives the whole width being spread.
        this.LeftIndent(Convert.ToSingle(renderWidth));
        for (int i = startIndex; i < this.Children().Count; i++)
        {
            // Factors below 1 are stored in IndentWidth negated, but the returned factor keeps its
            // sign.
            if (justificationFactor < 1)
            {
                this.Children()[i].IndentWidth(Convert.ToSingle(justificationFactor) * -1f);
            }
            else
            {
                this.Children()[i].IndentWidth(Convert.ToSingle(justificationFactor));
            }
            // Example: renderWidth 10 over count 4 gives 2.5, so a child with 2 spaces gets a
            // LeftIndent of 5.
            this.Children()[i].LeftIndent(childrenCountArray[i] * justificationFactor);
        }
        return justificationFactor;
    }
    #endregion
}
