/*
 * Shifts text that follows right and centred tab stops so it lands where those stops place it,
 * then passes the line on to tab-stop positioning and paragraph alignment. AdjustTabPositions
 * makes two passes over a block's children. Each pass finds a run of aligned text that follows a
 * tab child and derives an offset from the tab stop position and the run's width. It then resizes
 * the preceding tab child to that offset and moves the run by it. AlignParagraph then moves the
 * whole block for centre or right paragraph alignment.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    /// <summary>
    /// Climbs the Owner chain and returns the first Section or TableCell met, which is the argument
    /// itself if it already is one, or null if the chain ends first.
    /// </summary>
    private DocumentObject FindSectionOrCell(DocumentObject dobj)
    {
        while (dobj != null)
        {
            if (dobj is Section || dobj is TableCell)
            {
                break;
            }
            dobj = dobj.Owner;
        }
        return dobj;
    }

    /// <summary>
    /// Checks the children of the block's first child in order. Returns true only if a break other
    /// than a line break, in a paragraph outside a table cell, comes before any non-break child
    /// with visible width. Returns false for a null block or empty children.
    /// </summary>
    internal bool HasVisibleCellBreak(LayoutBlock block)
    {
        if (block == null || block.Children().Count <= 0 || block.Children().GetItem(0).Children().Count <= 0)
        {
            return false;
        }

        for (int i = 0; i < block.Children().GetItem(0).Children().Count; i++)
        {
            LayoutBlock child = block.Children().GetItem(0).Children().GetItem(i);
            Break lineBreak = child.Owner() as Break;
            if (lineBreak != null
                && lineBreak.BreakType != BreakType.LineBreak
                && !lineBreak.GetOwnerParagraph().IsInCell)
            {
                return true;
            }

            RectangleF bounds = child.Bounds();
            // Rounding to two decimals stops near-zero widths from ending the scan, so a width of
            // 0.004 rounds to 0 and the scan goes on.
            if (Math.Round((double)bounds.Width, 2) > 0d && child.Owner() != null && !(child.Owner() is Break))
            {
                return false;
            }
        }
        return false;
    }

    internal void AdjustTabPositions(LayoutBlock block)
    {
        if (block == null)
        {
            return;
        }

        // These three values carry over between iterations: start is the index where the current
        // right-aligned run began, pending is true while no run is open, and offset is the shift
        // applied when the run closes.
        float offset = 0f;
        int start = 0;
        bool pending = true;

        for (int i = 0; i < block.Children().Count; i++)
        {
            LayoutBlock current = block.Children().GetItem(i);
            TabLayoutInfo tabs = current.Owner().GetLayoutInfo() as TabLayoutInfo;
            // A child counts as right-aligned text only if it follows a right tab and is not
            // itself a tab, since tab children carry a TabLayoutInfo.
            bool isRightText = current.TabAlignment == WelriTec.Documents.TabJustification.Right && tabs == null;
            bool isLast = i == block.Children().Count - 1;

            if (isRightText)
            {
                // A run opens only at index 1 or later because it needs a preceding child. A
                // right-aligned child at index 0 keeps the current offset, which is 0 at first.
                if (pending && i >= 1)
                {
                    start = i;
                    pending = false;
                    TabLayoutInfo previousTabs = block.Children().GetItem(i - 1).Owner().GetLayoutInfo() as TabLayoutInfo;
                    if (previousTabs == null)
                    {
                        offset = 0f;
                    }
                    else
                    {
                        // The returned index is used as the run's last child, so the content width
                        // runs from the left edge of the run's first child to the right edge of
                        // that child.
                        int lastIndex = FindParagraphIndex(block, start);
                        float contentWidth = block.Children().GetItem(lastIndex).Bounds().Right - block.Children().GetItem(start).Bounds().X;
                        Section section = CurrentParagraph.GetOwnerSection();
                        int compatibilityMode = section.Document.Settings.GetCompatibilityMode();
                        float rightBound = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;

                        // In compatibility mode 15 or higher, a tab stop beyond the right bound
                        // (client width plus left margin) is clamped by setting the spacing so the
                        // run ends at that bound.
                        if (compatibilityMode >= 15 && previousTabs.currentTab.GetPosition() > rightBound)
                        {
                            previousTabs.SetSpacing(rightBound - block.Children().GetItem(start).Bounds().X);
                        }

                        // A non-zero spacing takes priority; otherwise the room is the distance
                        // from the run's left edge to the tab stop.
                        float available = previousTabs.GetSpacing() != 0f
                            ? previousTabs.GetSpacing()
                            : previousTabs.currentTab.GetPosition() - block.Children().GetItem(start).Bounds().X;

                        LayoutBlock previous = block.Children().GetItem(start - 1);
                        // Content wider than the room that still ends left of the rounded right
                        // bound is shifted by the whole room when the room is positive, and the
                        // tab child takes that width. Otherwise the offset is 0.
                        if (Math.Round((double)contentWidth, 2) > Math.Round((double)available, 2)
                            && !(Math.Round((double)rightBound) <= Math.Round((double)block.Children().GetItem(lastIndex).Bounds().Right)))
                        {
                            if (available > 0f)
                            {
                                offset = available;
                                RectangleF previousBounds = previous.Bounds();
                                previous.Bounds(new RectangleF(previousBounds.X, previousBounds.Y, offset, previousBounds.Height));
                            }
                            else
                            {
                                offset = 0f;
                            }
                        }
                        else
                        {
                            // Example: with a tab stop at 300, a run starting at X 200 and 60
                            // wide, and no spacing, the room is 100 and the offset is 40. The tab
                            // child becomes 40 wide and the run moves to end at 300. A negative
                            // difference is clamped to 0.
                            offset = available - contentWidth >= 0f ? available - contentWidth : 0f;
                            RectangleF previousBounds = previous.Bounds();
                            previous.Bounds(new RectangleF(previousBounds.X, previousBounds.Y, offset, previousBounds.Height));
                        }
                    }
                }
            }

            // A run closes at the first child that is not right-aligned text, or at the last
            // child. Every right-aligned non-tab child from start through i moves by offset, start
            // passes i, and pending reopens.
            if (!isRightText || isLast)
            {
                while (start <= i)
                {
                    LayoutBlock item = block.Children().GetItem(start);
                    if (item.TabAlignment == WelriTec.Documents.TabJustification.Right
                        && !(item.Owner().GetLayoutInfo() is TabLayoutInfo))
                    {
                        // Pictures placed in front of or behind text are not shifted.
                        DocPicture picture = item.Owner() as DocPicture;
                        if (picture == null
                            || (picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                                && picture.TextWrappingStyle != TextWrappingStyle.Behind))
                        {
                            RectangleF itemBounds = item.Bounds();
                            item.Bounds(new RectangleF(itemBounds.X + offset, itemBounds.Y, itemBounds.Width, itemBounds.Height));
                        }
                    }
                    pending = true;
                    start++;
                }
            }

            // A right tab as the last child gets a width that makes it end at its own tab stop
            // position.
            if (isLast && tabs != null && tabs.currentTab.GetJustification() == WelriTec.Documents.TabJustification.Right)
            {
                RectangleF currentBounds = current.Bounds();
                current.Bounds(new RectangleF(currentBounds.X, currentBounds.Y, tabs.currentTab.GetPosition() - currentBounds.X, currentBounds.Height));
            }
        }

        // Each centred run starts with no offset; it is only set afresh when a centred run finds
        // room.
        bool pendingCenter = true;
        int centerStart = 0;

        for (int i = 0; i < block.Children().Count; i++)
        {
            LayoutBlock current = block.Children().GetItem(i);
            TabLayoutInfo tabs = current.Owner().GetLayoutInfo() as TabLayoutInfo;
            bool isCenteredText = current.TabAlignment == WelriTec.Documents.TabJustification.Centered && tabs == null;
            bool isLast = i == block.Children().Count - 1;

            // A centred run opens at its first centred non-tab child. It gets a non-zero offset
            // only when the child before it is a tab.
            if (isCenteredText && pendingCenter)
            {
                centerStart = i;
                pendingCenter = false;
                offset = 0f;
                if (i > 0 && block.Children().GetItem(i - 1).Owner().GetLayoutInfo() is TabLayoutInfo)
                {
                    TabLayoutInfo previousTabs = block.Children().GetItem(i - 1).Owner().GetLayoutInfo() as TabLayoutInfo;
                    int lastIndex = FindParagraphIndex(block, centerStart);
                    // Example: with a tab stop at 300, a run starting at X 200 and 80 wide, half
                    // is 40 and the room is 100, giving an offset of 60. The run then spans 260 to
                    // 340, centred on 300.
                    float halfWidth = (block.Children().GetItem(lastIndex).Bounds().Right - block.Children().GetItem(centerStart).Bounds().X) / 2f;
                    // The child before the run is a tab here; its stop position defines
                    // the room.
                    float available = previousTabs.currentTab.GetPosition() - block.Children().GetItem(centerStart).Bounds().X;

                    if (halfWidth < available)
                    {
                        offset = available - halfWidth;
                        Section section = CurrentParagraph.GetOwnerSection();
                        float rightBound = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
                        // The paragraph's right indent narrows the bound only when the tab stop
                        // itself lies inside the bound.
                        if (previousTabs.currentTab.GetPosition() < rightBound)
                        {
                            rightBound -= (float)block.Owner().GetLayoutInfo().GetParagraphFormat().GetRightIndent();
                        }

                        float contentRight = block.Children().GetItem(lastIndex).Bounds().Right + offset;
                        // If the shifted run passes the bound, the overflow is taken off the
                        // offset, with a floor of 0. For example, a bound of 320 turns the offset
                        // of 60 above into 40.
                        if (contentRight > rightBound)
                        {
                            offset -= contentRight - rightBound;
                            if (offset < 0f)
                            {
                                offset = 0f;
                            }
                        }

                        LayoutBlock previous = block.Children().GetItem(centerStart - 1);
                        RectangleF previousBounds = previous.Bounds();
                        previous.Bounds(new RectangleF(previousBounds.X, previousBounds.Y, offset, previousBounds.Height));
                    }
                }
            }

            // Closing works as in the right-aligned pass, but only centred non-tab children are
            // moved.
            if (!isCenteredText || isLast)
            {
                while (centerStart <= i)
                {
                    LayoutBlock item = block.Children().GetItem(centerStart);
                    if (item.TabAlignment == WelriTec.Documents.TabJustification.Centered
                        && !(item.Owner().GetLayoutInfo() is TabLayoutInfo))
                    {
                        RectangleF itemBounds = item.Bounds();
                        item.Bounds(new RectangleF(itemBounds.X + offset, itemBounds.Y, itemBounds.Width, itemBounds.Height));
                    }
                    centerStart++;
                }
                pendingCenter = true;
            }

            // A centred tab as the last child is stretched or shrunk to end at its tab stop.
            if (isLast && tabs != null && tabs.currentTab.GetJustification() == WelriTec.Documents.TabJustification.Centered)
            {
                RectangleF currentBounds = current.Bounds();
                current.Bounds(new RectangleF(currentBounds.X, currentBounds.Y, tabs.currentTab.GetPosition() - currentBounds.X, currentBounds.Height));
            }
        }

        // These calls run after both passes so they work on the shifted bounds.
        PositionTabStops(block);
        ArrangeParagraphTabs(block);
        AlignParagraph(block);
    }

    /// <summary>
    /// Uses the block's paragraph, or the root of its layout fragment. It does nothing if neither
    /// is a paragraph or the paragraph cannot be aligned.
    /// </summary>
    private void AlignParagraph(LayoutBlock block)
    {
        Paragraph paragraph = block.Owner() as Paragraph;
        if (paragraph == null)
        {
            LayoutFragment fragment = block.Owner() as LayoutFragment;
            if (fragment != null)
            {
                paragraph = fragment.Root() as Paragraph;
            }
        }

        if (paragraph == null || !paragraph.CanAlign())
        {
            return;
        }

        // Centre alignment moves the block by half the measured offset, and right alignment
        // applies the full offset through ApplyOffset. Any other alignment leaves the block
        // unchanged here.
        double num = MeasureLineOffset(block);
        switch (paragraph.Format.HorizontalAlignment)
        {
            case HorizontalAlignment.Center:
                num /= 2d;
                block.Move(num, 0d, true);
                break;
            case HorizontalAlignment.Right:
                block.ApplyOffset(this, num);
                break;
        }
    }
}
