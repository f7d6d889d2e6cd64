/*
 * Positions a line's items that follow right and centre tab stops, then applies the paragraph's
 * centre or right alignment. ArrangeFloatingObjects makes two passes over a line's children: the
 * first groups runs of right-kind items, the second runs of centre-kind items. Each run is
 * measured against the tab stop of the item just before it. That tab item is widened by an offset
 * and the run's items are moved right by the same amount, through ResizeItem and MoveItem.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
    /// <summary>
    /// Returns the object itself when it is a Section. Otherwise it climbs the Owner chain and
    /// returns the first Section or TableCell it meets, or null if the chain ends first, so a cell
    /// stops the climb before its section.
    /// </summary>
    private DocumentObject FindEnclosingSection(DocumentObject A_0)
    {
        if (A_0 is Section)
        {
            return A_0;
        }
        while (A_0 != null && !(A_0 is Section) && !(A_0 is TableCell))
        {
            A_0 = A_0.Owner;
        }
        return A_0;
    }

    /// <summary>
    /// Looks only at the first child line of A_0 and scans its items in order. It returns true when
    /// a non-line Break, in a paragraph outside a table cell, comes before any visible item. An
    /// item wider than zero after rounding to two decimals, with a non-Break owner, ends the scan
    /// with false. Null, empty or line-less input also gives false.
    /// </summary>
    internal bool HasRenderableBreak(LayoutItem A_0)
    {
        if (A_0 == null || A_0.Children().Count <= 0)
        {
            return false;
        }
        LayoutItem line = A_0.Children().ItemAt(0);
        if (line.Children().Count <= 0)
        {
            return false;
        }
        for (int i = 0; i < line.Children().Count; i++)
        {
            LayoutItem item = line.Children().ItemAt(i);
            Break lineBreak = item.Owner() as Break;
            if (lineBreak != null && lineBreak.BreakType != BreakType.LineBreak && !lineBreak.GetOwnerParagraph().IsInCell)
            {
                return true;
            }
            RectangleF box = item.Box();
            if (Math.Round(box.Width, 2) > 0d && item.Owner() != null && !(item.Owner() is Break))
            {
                return false;
            }
        }
        return false;
    }

    internal void ArrangeFloatingObjects(LayoutItem A_0)
    {
        if (A_0 == null)
        {
            return;
        }
        // offset is the shift for the open right run. next is the first item not yet flushed.
        // shifted is true while no run is open, so a new run starts only after the previous one
        // has been flushed.
        float offset = 0f;
        int next = 0;
        bool shifted = true;
        for (int index = 0; index < A_0.Children().Count; index++)
        {
            LayoutItem current = A_0.Children().ItemAt(index);
            TabLayout currentTab = current.Owner().LayoutInfo() as TabLayout;
            if (current.Margin() != ItemKind.Right || currentTab != null)
            {
                // Flushes every pending item up to this one; ShiftRightAlignedItem skips items
                // that are not right-kind.
                for (; next <= index; next++)
                {
                    ShiftRightAlignedItem(A_0.Children().ItemAt(next), offset);
                    shifted = true;
                }
            }
            else if (shifted && index >= 1)
            {
                // An item at index 0 cannot start a run, because there is no tab item before it to
                // widen.
                next = index;
                shifted = false;
                TabLayout previousTab = A_0.Children().ItemAt(index - 1).Owner().LayoutInfo() as TabLayout;
                if (previousTab == null)
                {
                    offset = 0f;
                }
                else
                {
                    int lastIndex = GetLastItemIndex(A_0, next);
                    float contentWidth = A_0.Children().ItemAt(lastIndex).Box().Right - A_0.Children().ItemAt(next).Box().X;
                    Section section = CurrentParagraph.GetOwnerSection();
                    int compatibility = section.Document.Settings.CompatibilityMode();
                    float rightLimit = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
                    // When CompatibilityMode() is 15 or more, a stop beyond the right limit is
                    // capped: the room up to that limit is stored as the tab's margin, which
                    // tabWidth then prefers.
                    if (compatibility >= 15 && previousTab.ActiveStop.Position() > rightLimit)
                    {
                        previousTab.Margin(rightLimit - A_0.Children().ItemAt(next).Box().X);
                    }
                    float tabWidth = previousTab.Margin() != 0f
                        ? previousTab.Margin()
                        : previousTab.ActiveStop.Position() - A_0.Children().ItemAt(next).Box().X;
                    // Example: a run at X 200, a stop at 300 and a content width of 60 give
                    // tabWidth 100 and offset 40, so the tab item becomes 40 wide and the run ends
                    // at 300. A run too wide for its tab is shifted by the whole tabWidth instead.
                    if (Math.Round(contentWidth, 2) <= Math.Round(tabWidth, 2)
                        || Math.Round(rightLimit) <= Math.Round(A_0.Children().ItemAt(lastIndex).Box().Right))
                    {
                        offset = tabWidth - contentWidth >= 0f ? tabWidth - contentWidth : 0f;
                        ResizeItem(A_0.Children().ItemAt(next - 1), offset);
                    }
                    else if (tabWidth > 0f)
                    {
                        offset = tabWidth;
                        ResizeItem(A_0.Children().ItemAt(next - 1), offset);
                    }
                    else
                    {
                        offset = 0f;
                    }
                }
            }
            // On the last child any open run is flushed, and a last item that is itself a right
            // tab is stretched to its stop position.
            if (index == A_0.Children().Count - 1)
            {
                for (; next <= index; next++)
                {
                    ShiftRightAlignedItem(A_0.Children().ItemAt(next), offset);
                    shifted = true;
                }
                TabLayout lastTab = current.Owner().LayoutInfo() as TabLayout;
                if (lastTab != null && lastTab.ActiveStop.Kind() == ItemKind.Right)
                {
                    ResizeItem(current, lastTab.ActiveStop.Position() - current.Box().X);
                }
            }
        }

        // The second pass mirrors the first for centre-kind runs; ready means no run is open, and
        // start is the first unflushed item.
        bool ready = true;
        int start = 0;
        for (int index = 0; index < A_0.Children().Count; index++)
        {
            LayoutItem current = A_0.Children().ItemAt(index);
            TabLayout currentTab = current.Owner().LayoutInfo() as TabLayout;
            if (current.Margin() == ItemKind.Center && currentTab == null)
            {
                if (ready)
                {
                    start = index;
                    ready = false;
                    offset = 0f;
                    if (index > 0)
                    {
                        // The item before a centred run normally has a TabLayout; without one the
                        // run is left where it is.
                        TabLayout previousTab = A_0.Children().ItemAt(index - 1).Owner().LayoutInfo() as TabLayout;
                        int lastIndex = GetLastItemIndex(A_0, start);
                        // Example: a run at X 100, a stop at 200 and a width of 80 give halfWidth
                        // 40, tabWidth 100 and offset 60, so the run spans 160 to 240 centred on
                        // the stop.
                        float halfWidth = (A_0.Children().ItemAt(lastIndex).Box().Right - A_0.Children().ItemAt(start).Box().X) / 2f;
                        float tabWidth = previousTab != null ? previousTab.ActiveStop.Position() - A_0.Children().ItemAt(start).Box().X : 0f;
                        if (previousTab != null && halfWidth < tabWidth)
                        {
                            offset = tabWidth - halfWidth;
                            Section section = CurrentParagraph.GetOwnerSection();
                            float rightLimit = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
                            // For a stop inside the limit, the owner's left indent is taken off
                            // the limit. The offset is then cut so the run's right edge stays
                            // within it, but never below zero.
                            if (previousTab.ActiveStop.Position() < rightLimit)
                            {
                                rightLimit -= (float)A_0.Owner().LayoutInfo().FormatInfo().LeftIndent();
                            }
                            float contentRight = A_0.Children().ItemAt(lastIndex).Box().Right + offset;
                            if (contentRight > rightLimit)
                            {
                                offset -= contentRight - rightLimit;
                                if (offset < 0f)
                                {
                                    offset = 0f;
                                }
                            }
                            ResizeItem(A_0.Children().ItemAt(start - 1), offset);
                        }
                    }
                }
            }
            else
            {
                // A non-centre item closes the run, and everything from start up to here is moved
                // by offset.
                for (; start <= index; start++)
                {
                    ShiftCenteredItem(A_0.Children().ItemAt(start), offset);
                }
                ready = true;
            }
            if (index == A_0.Children().Count - 1)
            {
                for (; start <= index; start++)
                {
                    ShiftCenteredItem(A_0.Children().ItemAt(start), offset);
                }
                if (currentTab != null && currentTab.ActiveStop.Kind() == ItemKind.Center)
                {
                    ResizeItem(current, currentTab.ActiveStop.Position() - current.Box().X);
                }
            }
        }

        // These steps run after both tab passes, with paragraph alignment last.
        PrepareLineItems(A_0);
        AdjustLineItems(A_0);
        ApplyParagraphAlignment(A_0);
    }

    private static void ShiftRightAlignedItem(LayoutItem item, float offset)
    {
        if (item.Margin() != ItemKind.Right || item.Owner().LayoutInfo() is TabLayout)
        {
            return;
        }
        // Pictures placed in front of or behind the text keep their position.
        DocPicture picture = item.Owner() as DocPicture;
        if (picture != null
            && (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText || picture.TextWrappingStyle == TextWrappingStyle.Behind))
        {
            return;
        }
        MoveItem(item, offset);
    }

    private static void ShiftCenteredItem(LayoutItem item, float offset)
    {
        if (item.Margin() != ItemKind.Center || item.Owner().LayoutInfo() is TabLayout)
        {
            return;
        }
        MoveItem(item, offset);
    }

    /// <summary>
    /// MoveItem changes only X and ResizeItem changes only width, so the tab item absorbs exactly
    /// the gap its run moved across.
    /// </summary>
    private static void MoveItem(LayoutItem item, float offset)
    {
        RectangleF box = item.Box();
        item.Box(new RectangleF(box.X + offset, box.Y, box.Width, box.Height));
    }

    private static void ResizeItem(LayoutItem item, float width)
    {
        RectangleF box = item.Box();
        item.Box(new RectangleF(box.X, box.Y, width, box.Height));
    }

    private void ApplyParagraphAlignment(LayoutItem A_0)
    {
        Paragraph paragraph;
        // The paragraph is taken from the owner directly or from inside an ElementWrapper.
        // Anything else, or a paragraph that cannot align, leaves the line unchanged.
        if (A_0.Owner() is Paragraph)
        {
            paragraph = A_0.Owner() as Paragraph;
        }
        else if (A_0.Owner() is ElementWrapper && (A_0.Owner() as ElementWrapper).GetElement() is Paragraph)
        {
            paragraph = (A_0.Owner() as ElementWrapper).GetElement() as Paragraph;
        }
        else
        {
            paragraph = null;
        }
        if (paragraph == null || !paragraph.CanAlign())
        {
            return;
        }
        double space = ComputeTrailingSpace(A_0);
        // Only centre and right alignment act here. Centre shifts by half the trailing space, so
        // 50 gives 25, while right passes the full space to AlignRight.
        switch (paragraph.Format.HorizontalAlignment)
        {
            case HorizontalAlignment.Center:
                space /= 2d;
                A_0.Shift(space, 0d, true);
                break;
            case HorizontalAlignment.Right:
                A_0.AlignRight(this, space);
                break;
        }
    }
}
