/*
 * Moves the child blocks of one laid-out line so that runs after right and centered tab stops line
 * up with their stops. It then passes the line on to decimal-tab alignment, tab-stop processing,
 * paragraph alignment and line spacing. ArrangeTabRuns makes two passes over the children. The
 * first resizes the tab block before each right-aligned run and shifts the run by the same amount;
 * the second does the same for centered runs. Both passes share one offset variable and
 * forward-only start indices. AdjustAlignmentIndent then shifts the whole line for centered or
 * right-aligned paragraphs.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;

internal partial class DocumentPainter : DocumentLayouter, IDisposable
{
    /// <summary>
    /// A null block returns unchanged. A run is the contiguous children after a tab block, ending
    /// at the first child that is not a right-aligned, non-tab block.
    /// </summary>
    internal void ArrangeTabRuns(LayoutBlock A_0)
    {
        if (A_0 == null)
        {
            return;
        }
        // This shift is applied to every block of the current run. It is set once when a run
        // starts and read when the run is flushed.
        float offset = 0f;
        // Index of the first child not yet flushed. It only moves forward, so each child is
        // shifted at most once per pass.
        int rightStart = 0;
        // Cleared while a right run is open, so later members of the same run do not restart it.
        bool canStartRight = true;
        for (int index = 0; index < A_0.Children.Count; index++)
        {
            TabStopLayout tabLayout = A_0.Children[index].Owner.GetLayoutInfo() as TabStopLayout;
            if (A_0.Children[index].TabAlignment == WelriTec.Documents.TabJustification.Right && tabLayout == null)
            {
                // A right-aligned child at index 0 cannot open a run, because there is no tab
                // block before it to resize.
                if (canStartRight && index >= 1)
                {
                    rightStart = index;
                    canStartRight = false;
                    TabStopLayout previousTab = A_0.Children[index - 1].Owner.GetLayoutInfo() as TabStopLayout;
                    if (previousTab == null)
                    {
                        offset = 0f;
                    }
                    else
                    {
                        // Example: the run starts at X 100, the child at ownerIndex ends at 180,
                        // and ekk() returns 300 with no base spacing. Then runWidth is 80 and
                        // tabWidth is 200, so offset is 120. The tab block becomes 120 wide and
                        // the run moves to end at 300.
                        int ownerIndex = FindTabOwnerIndex(A_0, rightStart);
                        float runWidth = A_0.Children[ownerIndex].Bounds.Right - A_0.Children[rightStart].Bounds.X;
                        Section section = CurrentParagraph.cbc();
                        float tabWidth;
                        // A nonzero base spacing takes precedence over the distance to the stop
                        // position.
                        if (previousTab.GetBaseSpacing() != 0f)
                        {
                            tabWidth = previousTab.GetBaseSpacing();
                        }
                        else
                        {
                            tabWidth = previousTab.currentStop.ekk() - A_0.Children[rightStart].Bounds.X;
                        }
                        // Rounding both widths to two decimals keeps tiny float differences from
                        // failing the fit test. The run is also treated as fitting when its end
                        // already reaches the page's client width plus its left margin.
                        if (Math.Round((double)runWidth, 2) <= Math.Round((double)tabWidth, 2)
                            || section.PageSetup.ClientWidth + section.PageSetup.Margins.Left <= A_0.Children[ownerIndex].Bounds.Right)
                        {
                            offset = tabWidth - runWidth;
                            LayoutBlock tabBlock = A_0.Children[rightStart - 1];
                            tabBlock.Bounds = new System.Drawing.RectangleF(tabBlock.Bounds.X, tabBlock.Bounds.Y, offset, tabBlock.Bounds.Height);
                        }
                        else if (tabWidth > 0f)
                        {
                            offset = tabWidth;
                            LayoutBlock tabBlock = A_0.Children[rightStart - 1];
                            tabBlock.Bounds = new System.Drawing.RectangleF(tabBlock.Bounds.X, tabBlock.Bounds.Y, offset, tabBlock.Bounds.Height);
                        }
                        else
                        {
                            // With no usable tab width, the run stays where it is.
                            offset = 0f;
                        }
                    }
                }
            }
            else
            {
                // Any child that is not part of a right run closes the open run. Every child from
                // rightStart up to and including this one is visited, but only right-aligned
                // non-tab blocks move.
                while (rightStart <= index)
                {
                    LayoutBlock block = A_0.Children[rightStart];
                    if (block.TabAlignment == WelriTec.Documents.TabJustification.Right && !(block.Owner.GetLayoutInfo() is TabStopLayout))
                    {
                        DocPicture picture = block.Owner as DocPicture;
                        // Pictures wrapped in front of or behind text keep their position; every
                        // other block in the run moves by offset.
                        if (picture == null
                            || (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                                && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind))
                        {
                            block.Bounds = new System.Drawing.RectangleF(block.Bounds.X + offset, block.Bounds.Y, block.Bounds.Width, block.Bounds.Height);
                        }
                    }
                    canStartRight = true;
                    rightStart++;
                }
            }
            // The last child closes any run still open, so a line that ends inside a right run is
            // still shifted.
            if (index == A_0.Children.Count - 1)
            {
                while (rightStart <= index)
                {
                    LayoutBlock block = A_0.Children[rightStart];
                    if (block.TabAlignment == WelriTec.Documents.TabJustification.Right && !(block.Owner.GetLayoutInfo() is TabStopLayout))
                    {
                        DocPicture picture = block.Owner as DocPicture;
                        if (picture == null
                            || (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                                && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind))
                        {
                            block.Bounds = new System.Drawing.RectangleF(block.Bounds.X + offset, block.Bounds.Y, block.Bounds.Width, block.Bounds.Height);
                        }
                    }
                    canStartRight = true;
                    rightStart++;
                }
                // A trailing right tab stop is stretched to reach its stop position: its width
                // becomes ekk() minus its own X.
                if (A_0.Children[index].Owner.GetLayoutInfo() is TabStopLayout
                    && (A_0.Children[index].Owner.GetLayoutInfo() as TabStopLayout).currentStop.ekj() == WelriTec.Documents.TabJustification.Right)
                {
                    LayoutBlock lastBlock = A_0.Children[index];
                    float stopPosition = (lastBlock.Owner.GetLayoutInfo() as TabStopLayout).currentStop.ekk();
                    lastBlock.Bounds = new System.Drawing.RectangleF(lastBlock.Bounds.X, lastBlock.Bounds.Y, stopPosition - lastBlock.Bounds.X, lastBlock.Bounds.Height);
                }
            }
        }

        // The centered pass restarts its own cursor at 0 but reuses offset from the right pass.
        // Offset is reassigned whenever a centered run starts, before any centered block is
        // shifted.
        bool canStartCenter = true;
        int centerStart = 0;
        // Becomes false once any child of an exactly spaced line carries sub- or superscript text.
        // The value is passed to ApplyLineSpacing after both passes.
        bool allowLineSpacing = true;
        for (int index = 0; index < A_0.Children.Count; index++)
        {
            TabStopLayout tabLayout = A_0.Children[index].Owner.GetLayoutInfo() as TabStopLayout;
            if (A_0.Children[index].TabAlignment == WelriTec.Documents.TabJustification.Centered && tabLayout == null)
            {
                if (canStartCenter)
                {
                    centerStart = index;
                    canStartCenter = false;
                    // At index 0 there is no previous tab, so a centered run there gets offset 0
                    // and centerStart - 1 is never read.
                    TabStopLayout previousTab = index >= 1 ? A_0.Children[index - 1].Owner.GetLayoutInfo() as TabStopLayout : null;
                    int ownerIndex = FindTabOwnerIndex(A_0, centerStart);
                    // Example: a run from X 100 to 180 gives halfWidth 40. With ekk() at 300,
                    // tabWidth is 200 and offset is 160, so the run spans 260 to 340, centered on
                    // 300.
                    float halfWidth = (A_0.Children[ownerIndex].Bounds.Right - A_0.Children[centerStart].Bounds.X) / 2f;
                    float tabWidth = previousTab == null ? 0f : previousTab.currentStop.ekk() - A_0.Children[centerStart].Bounds.X;
                    // When half the run is not narrower than the tab distance, the run is left
                    // unshifted and the tab block keeps its width.
                    if (previousTab != null && halfWidth < tabWidth)
                    {
                        offset = tabWidth - halfWidth;
                        LayoutBlock tabBlock = A_0.Children[centerStart - 1];
                        tabBlock.Bounds = new System.Drawing.RectangleF(tabBlock.Bounds.X, tabBlock.Bounds.Y, offset, tabBlock.Bounds.Height);
                    }
                    else
                    {
                        offset = 0f;
                    }
                }
            }
            else
            {
                while (centerStart <= index)
                {
                    LayoutBlock block = A_0.Children[centerStart];
                    if (block.TabAlignment == WelriTec.Documents.TabJustification.Centered && !(block.Owner.GetLayoutInfo() is TabStopLayout))
                    {
                        block.Bounds = new System.Drawing.RectangleF(block.Bounds.X + offset, block.Bounds.Y, block.Bounds.Width, block.Bounds.Height);
                    }
                    centerStart++;
                }
                // Unlike the right pass, this flag is reset once after the flush loop rather than
                // on every flushed child.
                canStartCenter = true;
            }
            if (index == A_0.Children.Count - 1)
            {
                while (centerStart <= index)
                {
                    LayoutBlock block = A_0.Children[centerStart];
                    if (block.TabAlignment == WelriTec.Documents.TabJustification.Centered && !(block.Owner.GetLayoutInfo() is TabStopLayout))
                    {
                        block.Bounds = new System.Drawing.RectangleF(block.Bounds.X + offset, block.Bounds.Y, block.Bounds.Width, block.Bounds.Height);
                    }
                    centerStart++;
                }
                canStartCenter = true;
                // The same stretch as in the right pass, applied to a trailing centered tab stop.
                if (A_0.Children[index].Owner.GetLayoutInfo() is TabStopLayout
                    && (A_0.Children[index].Owner.GetLayoutInfo() as TabStopLayout).currentStop.ekj() == WelriTec.Documents.TabJustification.Centered)
                {
                    LayoutBlock lastBlock = A_0.Children[index];
                    float stopPosition = (lastBlock.Owner.GetLayoutInfo() as TabStopLayout).currentStop.ekk();
                    lastBlock.Bounds = new System.Drawing.RectangleF(lastBlock.Bounds.X, lastBlock.Bounds.Y, stopPosition - lastBlock.Bounds.X, lastBlock.Bounds.Height);
                }
            }
            // Exact spacing comes from the line's paragraph, or from the parent paragraph of a
            // ChildWindow owner. It is re-evaluated for every child.
            bool exactSpacing = false;
            if (A_0.Owner is Paragraph && (A_0.Owner as Paragraph).Format.LineSpacingRule == LineSpacingRule.Exactly)
            {
                exactSpacing = true;
            }
            else if (A_0.Owner is ChildWindow
                && (A_0.Owner as ChildWindow).Parent is Paragraph
                && ((A_0.Owner as ChildWindow).Parent as Paragraph).Format.LineSpacingRule == LineSpacingRule.Exactly)
            {
                exactSpacing = true;
            }
            if (exactSpacing)
            {
                if (A_0.Children[index].Owner is WelriTec.Fields.TextRange
                    && (A_0.Children[index].Owner as WelriTec.Fields.TextRange).CharacterFormat.SubSuperScript != WelriTec.Documents.SubSuperScript.None)
                {
                    allowLineSpacing = false;
                }
                else if (A_0.Children[index].Owner is TextSegment
                    && ((A_0.Children[index].Owner as TextSegment).hrx() as WelriTec.Fields.TextRange).CharacterFormat.SubSuperScript != WelriTec.Documents.SubSuperScript.None)
                {
                    allowLineSpacing = false;
                }
            }
        }
        // These run after both passes, so they see the shifted positions. The paragraph-level
        // shift comes after all tab adjustments.
        AlignDecimalTabStops(A_0);
        ProcessTabStops(A_0);
        AdjustAlignmentIndent(A_0);
        ApplyLineSpacing(A_0, allowLineSpacing);
    }

    /// <summary>
    /// Lines owned by neither a Paragraph nor a ChildWindow inside one are left alone. So are
    /// paragraphs for which cbb() is false.
    /// </summary>
    private void AdjustAlignmentIndent(LayoutBlock A_0)
    {
        double remainingWidth = 0.0d;
        Paragraph paragraph = default(Paragraph);
        // The owner is either the paragraph itself or a ChildWindow whose parent is a paragraph;
        // any other owner yields null.
        paragraph = ((A_0.Owner as Paragraph) != null ? (A_0.Owner as Paragraph) : (((A_0.Owner as ChildWindow) != null && ((A_0.Owner as ChildWindow).Parent as Paragraph) != null) ? ((A_0.Owner as ChildWindow).Parent as Paragraph) : null));
        if (paragraph == null)
        {
            return;
        }
        if (!paragraph.cbb())
        {
            return;
        }
        // Example: with 60 units left over, a centered line moves by 30, while a right-aligned one
        // hands all 60 to AdjustTrailing. Other alignments leave the line unchanged.
        remainingWidth = CalculateRemainingWidth(A_0);
        if (paragraph.Format.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Center)
        {
            remainingWidth = remainingWidth / 2;
            A_0.Shift(remainingWidth, 0.0d, true);
        }
        else
        {
            if (paragraph.Format.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Right)
            {
                A_0.AdjustTrailing(this, remainingWidth);
            }
        }
    }
}
