/*
 * Decides after the base balancing pass whether a multi-column section must be laid out again, and
 * restarts layout when it must. A first pass pulls trailing blocks of the section back off the
 * active item's vkc() list. It does this when the section is the last sibling or is followed by a
 * section with a break, and when those blocks are narrower than the region they sit in. A second
 * pass handles a section followed by a NoBreak section. It sums the area of the current block and
 * the trailing blocks of that section, then derives an even column height from that area. Both
 * passes mark the section ReLayout, rewind the column counters, reset eir, eic, eip and the
 * current index, and call Relayout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class ColumnBalancer : LayoutBase
{
    protected override void BalanceColumns()
    {
        base.BalanceColumns();

        // pullBack is set only when the section that owns PageBounds has more than one column, is
        // not already relaying out, and either has no next sibling or is followed by a section
        // whose BreakCode is not NoBreak.
        bool pullBack = false;
        if (PageBounds.Children().Count > 0)
        {
            WelriTec.Section ownSection = PageBounds.Owner() as WelriTec.Section;
            if (ownSection != null && ownSection.Columns.Count > 1 && !ownSection.ReLayout)
            {
                WelriTec.Section nextSection = ownSection.NextSibling as WelriTec.Section;
                pullBack = ownSection.NextSibling == null
                    || (nextSection != null && nextSection.BreakCode != WelriTec.Documents.SectionBreakType.NoBreak);
            }
            // The owner can also be a ChildWindow, in which case its Parent section is tested the
            // same way.
            if (!pullBack)
            {
                ChildWindow window = PageBounds.Owner() as ChildWindow;
                WelriTec.Section rootSection = window != null ? window.Parent as WelriTec.Section : null;
                if (rootSection != null && rootSection.Columns.Count > 1 && !rootSection.ReLayout)
                {
                    WelriTec.Section nextSection = rootSection.NextSibling as WelriTec.Section;
                    pullBack = rootSection.NextSibling == null
                        || (nextSection != null && nextSection.BreakCode != WelriTec.Documents.SectionBreakType.NoBreak);
                }
            }
        }

        if (pullBack)
        {
            WelriTec.Section section;
            if (PageBounds.Owner() is WelriTec.Section)
            {
                section = PageBounds.Owner() as WelriTec.Section;
            }
            else if (PageBounds.Owner() is ChildWindow)
            {
                section = (PageBounds.Owner() as ChildWindow).Parent as WelriTec.Section;
            }
            else
            {
                section = null;
            }

            // The top layout region of the section around the current block is the width it is
            // compared against; a block narrower than that region is what triggers the pull-back.
            WrapShape region = eje().GetActiveItem().FindTopLayoutItem(PageBounds.Bounds(), section);
            RectangleF regionBounds = region.GetBounds();
            if (!regionBounds.IsEmpty && PageBounds.Bounds().Width < regionBounds.Width)
            {
                List<LayoutBlock> pushedBlocks = new List<LayoutBlock>();
                LayoutElement2 resumeItem = null;
                RectangleF resumeBounds = default(RectangleF);
                // Blocks are walked from the end of vkc() backwards, and indexes 0 and 1 are never
                // examined; the walk stops at the first block whose owning section differs.
                for (int index = eje().GetActiveItem().vkc().Count - 1; index > 1; index--)
                {
                    LayoutBlock floatingBlock = eje().GetActiveItem().vkc()[index];
                    LayoutElement2 blockItem = null;
                    if (section != FindOwningSection(floatingBlock, ref blockItem))
                    {
                        break;
                    }
                    region = eje().GetActiveItem().FindTopLayoutItem(floatingBlock.Bounds(), section);
                    RectangleF blockRegionBounds = region.GetBounds();
                    // A block that does not fit narrower than its region clears resumeItem, which
                    // cancels the relayout below, and the blocks collected so far stay in place.
                    if (blockRegionBounds.IsEmpty || !(floatingBlock.Bounds().Width < region.GetBounds().Width))
                    {
                        resumeItem = null;
                        break;
                    }
                    // resumeItem ends as the item of the earliest block collected, and
                    // resumeBounds as that block's bounds, so layout resumes from there.
                    resumeItem = blockItem;
                    pushedBlocks.Add(floatingBlock);
                    resumeBounds = floatingBlock.Bounds();
                }

                int pushedCount = pushedBlocks.Count;
                // The relayout is refused when more blocks were collected than the section has
                // columns or than the current ItemIndex, so that the index subtraction below
                // cannot go negative. For example, 3 blocks against an ItemIndex of 2 is refused.
                bool relayout = resumeItem != null && !resumeBounds.IsEmpty && pushedCount <= section.Columns.Count
                    && pushedCount <= (eix as SectionLayouter).Self.ItemIndex;
                if (pushedCount > 0 && relayout)
                {
                    foreach (LayoutBlock pushedBlock in pushedBlocks)
                    {
                        eje().GetActiveItem().vkc().Remove(pushedBlock);
                    }
                }

                if (relayout)
                {
                    section.ReLayout = true;
                    SectionLayouter sectionLayouter = (eix as SectionLayouter).Self;
                    // ItemIndex and the paginator's column index are both rewound by the number of
                    // removed blocks, so each removed block gives back one column.
                    sectionLayouter.ItemIndex = sectionLayouter.ItemIndex - pushedCount;
                    DocumentPaginator documentLayouter = eje().rra().GetInstance();
                    documentLayouter.SetColumnIndex(documentLayouter.GetColumnIndex() - pushedCount);
                    int columnIndex = (eix as SectionLayouter).Self.ItemIndex;
                    // The rewound ItemIndex is used directly to pick the column whose width plus
                    // spacing becomes the current Y.
                    eje().rra().GetInstance().SetCurrentY(section.Columns[columnIndex].Width + section.Columns[columnIndex].Space);
                    eir = resumeItem;
                    eic = resumeItem;
                    SetCurrentIndex(0);
                    eip = global::LayoutState.Unknown;
                    // PageBounds is cleared before Relayout, so every use of PageBounds further down must stay before
                    // a relayout that reaches here.
                    PageBounds = null;
                    this.Relayout(resumeBounds);
                }
            }
        }

        // balance is set only when a multi-column section is not relaying out, has no column
        // break, and is followed by a section whose BreakCode is NoBreak, that is, a continuous
        // break.
        bool balance = false;
        if (PageBounds.Children().Count > 0)
        {
            WelriTec.Section ownSection = PageBounds.Owner() as WelriTec.Section;
            if (ownSection != null && ownSection.Columns.Count > 1 && !ownSection.ReLayout && !ownSection.IsColumnsBreak)
            {
                WelriTec.Section nextSection = ownSection.NextSibling as WelriTec.Section;
                balance = nextSection != null && nextSection.BreakCode == WelriTec.Documents.SectionBreakType.NoBreak;
            }
        }
        if (!balance && PageBounds.Children().Count > 0)
        {
            ChildWindow window = PageBounds.Owner() as ChildWindow;
            WelriTec.Section rootSection = window != null ? window.Parent as WelriTec.Section : null;
            if (rootSection != null && rootSection.Columns.Count > 1 && !rootSection.ReLayout && !rootSection.IsColumnsBreak)
            {
                WelriTec.Section nextSection = rootSection.NextSibling as WelriTec.Section;
                balance = nextSection != null && nextSection.BreakCode == WelriTec.Documents.SectionBreakType.NoBreak;
            }
        }
        if (!balance)
        {
            return;
        }

        WelriTec.Section targetSection;
        if (PageBounds.Owner() is WelriTec.Section)
        {
            targetSection = PageBounds.Owner() as WelriTec.Section;
        }
        else if (PageBounds.Owner() is ChildWindow && (PageBounds.Owner() as ChildWindow).Parent is WelriTec.Section)
        {
            targetSection = (PageBounds.Owner() as ChildWindow).Parent as WelriTec.Section;
        }
        else
        {
            targetSection = null;
        }

        // Balancing only happens once the last child of the current block belongs to the last
        // object in the section body; otherwise the section continues on later blocks.
        WelriTec.DocumentObject lastObject = PageBounds.Children()[PageBounds.Children().Count - 1].Owner() as WelriTec.DocumentObject;
        if (targetSection == null || lastObject == null)
        {
            return;
        }
        if (targetSection.Body.ChildObjects.IndexOf(lastObject) != targetSection.Body.ChildObjects.Count - 1)
        {
            return;
        }
        // Fewer than two entries in vkc() leaves nothing for the backward walk to reach, so
        // nothing is balanced.
        if (eje().GetActiveItem().vkc().Count < 2)
        {
            return;
        }

        float columnWidth = eje().rra().GetInstance().GetColumnWidth();
        RectangleF pageBounds = PageBounds.Bounds();
        // A width under one unit counts as the full column width, so empty or collapsed blocks
        // still add area.
        float areaWidth = pageBounds.Width < 1f ? columnWidth : PageBounds.Bounds().Width;
        float contentArea = areaWidth * PageBounds.Bounds().Height;
        List<LayoutBlock> floatingBlocks = new List<LayoutBlock>();
        LayoutElement2 lastItem = PageBounds.Owner();
        PointF origin = PageBounds.Bounds().Location;
        // Each trailing block of the same section adds width times height to contentArea. Its item
        // replaces lastItem, and its top-left corner pulls the origin up and left.
        for (int index = eje().GetActiveItem().vkc().Count - 1; index > 1; index--)
        {
            LayoutElement2 blockItem = null;
            LayoutBlock floatingBlock = eje().GetActiveItem().vkc()[index];
            if (targetSection != FindOwningSection(floatingBlock, ref blockItem))
            {
                break;
            }
            float blockWidth = floatingBlock.Bounds().Width < 1f ? columnWidth : floatingBlock.Bounds().Width;
            contentArea = contentArea + blockWidth * floatingBlock.Bounds().Height;
            lastItem = blockItem;
            floatingBlocks.Add(floatingBlock);
            origin.X = Math.Min(origin.X, floatingBlock.Bounds().X);
            origin.Y = Math.Min(origin.Y, floatingBlock.Bounds().Y);
        }

        float minimumHeight = 0f;
        if (floatingBlocks.Count > 0)
        {
            foreach (LayoutBlock floatingBlock in floatingBlocks)
            {
                // Collected blocks are removed so that their content is laid out again inside the
                // balanced height.
                eje().GetActiveItem().vkc().Remove(floatingBlock);
            }
        }
        else
        {
            // With no trailing blocks the height of the current block's tallest child becomes the
            // lower bound on the balanced height.
            minimumHeight = PageBounds.GetMaxChildMetric();
        }

        // lastItem starts as the owner of the current block and is replaced by each collected
        // block's item; layout restarts from it.
        if (lastItem == null)
        {
            return;
        }

        float extraHeight = 11f;
        float totalColumnWidth = 0f;
        foreach (WelriTec.Column column in targetSection.Columns)
        {
            totalColumnWidth += column.Width;
        }

        // The combined area is spread over the summed column widths, padded by 11 and clamped to
        // at least minimumHeight, then 0.75 is added. For example, two 200-wide columns holding
        // 200x300 and 200x100 give 80000 / 400 = 200, then 211, then 211.75.
        float balancedHeight = Math.Max(contentArea / totalColumnWidth + extraHeight, minimumHeight) + 0.75f;
        // The restart rectangle starts at the smallest origin found and is as wide as the first
        // column.
        RectangleF balancedBounds = new RectangleF(origin, new SizeF(targetSection.Columns[0].Width, balancedHeight));
        targetSection.ReLayout = true;
        targetSection.Height = balancedHeight;
        (eix as SectionLayouter).Self.ItemIndex = 0;
        // Balancing always restarts from the first column: ItemIndex goes to 0 and the column
        // index goes to 1.
        eje().rra().GetInstance().SetColumnIndex(1);
        eje().rra().GetInstance().SetCurrentY(targetSection.Columns[0].Width + targetSection.Columns[0].Space);
        eir = lastItem;
        eic = lastItem;
        SetCurrentIndex(0);
        eip = global::LayoutState.Unknown;
        PageBounds = null;
        this.Relayout(balancedBounds);
    }

    /// <summary>
    /// Returns the section behind a block's first child and sets item to that child's owner. It
    /// returns null, leaving item unchanged, when the block has no children or is not owned by the
    /// Document or by a ChildWindow under it.
    /// </summary>
    private WelriTec.Section FindOwningSection(LayoutBlock block, ref LayoutElement2 item)
    {
        // The first case is a block owned directly by the Document whose first child is owned by a
        // Section.
        if (block.Owner() is WelriTec.Document && block.Children().Count > 0 && block.Children()[0].Owner() is WelriTec.Section)
        {
            item = block.Children()[0].Owner();
            return block.Children()[0].Owner() as WelriTec.Section;
        }

        // The second case is a block owned by a ChildWindow under the Document. Its first child
        // may sit in a ChildWindow whose Parent is a Section, and then that Section is returned
        // while item holds the ChildWindow. It may also sit directly in a Section.
        ChildWindow window = block.Owner() as ChildWindow;
        if (window != null && window.Parent is WelriTec.Document && block.Children().Count > 0)
        {
            ChildWindow firstWindow = block.Children()[0].Owner() as ChildWindow;
            if (firstWindow != null && firstWindow.Parent is WelriTec.Section)
            {
                item = block.Children()[0].Owner();
                return (block.Children()[0].Owner() as ChildWindow).Parent as WelriTec.Section;
            }
            if (block.Children()[0].Owner() is WelriTec.Section)
            {
                item = block.Children()[0].Owner();
                return block.Children()[0].Owner() as WelriTec.Section;
            }
        }

        return null;
    }
}
