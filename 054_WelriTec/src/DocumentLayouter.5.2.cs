/*
 * Balances columns and places items for a section-based document layout. At a section break,
 * ArrangeSectionColumns and ProcessBreakItem record one entry per column in three parallel lists:
 * columnHeights holds the block height, columnFlags holds the break flag and columnHeights2 holds
 * the offset. BalanceColumnHeights then reduces those heights to one capped column height. The
 * explicit LayoutBase2 members connect this to layout: one clears table cell state and then
 * appends a block to the vkc() collection, and another validates a ChildWindow and switches
 * currentSection. The remaining helpers collect paragraph and table heights, pick header or footer
 * areas by the size of vkc(), and keep floating pictures within the page height.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;

internal partial class DocumentLayouter : LayoutBase2, System.IDisposable
{
    /// <summary>
    /// The work here is done through side effects. balanceColumns is cleared when this is the last
    /// section, when the next section starts with any break other than NoBreak, or when this
    /// section has fewer than two columns. Otherwise the rectangles and wrapping styles are taken
    /// from ColumnBalancer.
    /// </summary>
    private bool TryAdvanceToNextSection(bool advanced)
    {
        int index = GetSection().Document.Sections.IndexOf(GetSection());
        // With 3 sections, the last one has index 2, and 3 - 1 <= 2 ends the method.
        if (GetSection().Document.Sections.Count - 1 <= index)
        {
            advanced = false;
            balanceColumns = false;
            return advanced;
        }
        WelriTec.Interface.ISection nextSection = GetSection().Document.Sections[index + 1];
        if (nextSection.BreakCode != WelriTec.Documents.SectionBreakType.NoBreak || GetSection().Columns.Count <= 1)
        {
            advanced = false;
            balanceColumns = false;
            return advanced;
        }
        advanced = false;
        if (columnRects == null)
        {
            columnRects = new List<RectangleF>();
        }
        columnRects = ColumnBalancer.huc;
        if (wrappingStyles == null)
        {
            wrappingStyles = new List<WelriTec.Documents.TextWrappingStyle>();
        }
        wrappingStyles = ColumnBalancer.hud;
        // lastIndex makes this reset happen only once per section index, and only while still in
        // the first column.
        if (columnIndex == 0 && lastIndex != index)
        {
            hasPendingColumns = false;
            balanceColumns = false;
            lastIndex = index;
        }
        return advanced;
    }

    /// <summary>
    /// Resets the cells of tables that end a section before the block is appended.
    /// </summary>
    void LayoutBase2.__n5feceb66ffc86f38d952786c(LayoutBlock block)
    {
        ArrangeNestedItems(block);
        GetLayoutContext().vkc().smg(block);
    }

    /// <summary>
    /// Checks children owned by a Section, either directly or through a ChildWindow whose Parent is
    /// a Section. If such a child's last child is a Table that has rows, its last row goes to
    /// ResetTableCells. Null children, other owners and empty blocks are skipped.
    /// </summary>
    private void ArrangeNestedItems(LayoutBlock block)
    {
        for (int i = 0; i < block.Children().Count; i++)
        {
            LayoutBlock child = block.Children()[i];
            if (child == null)
            {
                continue;
            }
            bool inSection = child.Owner() is WelriTec.Section
                || (child.Owner() is ChildWindow && (child.Owner() as ChildWindow).Parent is WelriTec.Section);
            if (!inSection || child.Children().Count <= 0)
            {
                continue;
            }
            LayoutBlock lastChild = child.Children()[child.Children().Count - 1];
            if (!(lastChild.Owner() is WelriTec.Table) || lastChild.Children().Count <= 0)
            {
                continue;
            }
            LayoutBlock lastRow = lastChild.Children()[lastChild.Children().Count - 1];
            ResetTableCells(lastRow);
        }
    }

    /// <summary>
    /// Calls amu(false) on the object obtained from each TableCell-owned cell. Null cells and cells
    /// with other owners are left alone.
    /// </summary>
    private void ResetTableCells(LayoutBlock row)
    {
        for (int i = 0; i < row.Children().Count; i++)
        {
            LayoutBlock cell = row.Children()[i];
            if (cell != null && cell.Owner() is WelriTec.TableCell)
            {
                (cell.Owner().__n6b86b273ff34fce19d6b804e() as WelriTec.TableCell.f).amu(false);
            }
        }
    }

    /// <summary>
    /// Throws ArgumentNullException for a null window and DLSException for an empty one. The
    /// section comes from the first item, or from that item's Parent when the item is a
    /// ChildWindow. It returns false when a break arrives for a known section but no earlier column
    /// was flagged. Otherwise it updates isBreak and returns true.
    /// </summary>
    bool LayoutBase2.__n5feceb66ffc86f38d952786c(ChildWindow window, Spire.Layouting.LayoutState state, LayoutBlock block, ref bool isBreak)
    {
        if (window == null)
        {
            throw new System.ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
        }
        if (window.Count2 < 1)
        {
            throw new WelriTec.Documents.DLSException(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
        }
        LayoutItem item = window[0];
        WelriTec.Interface.ISection section = item as WelriTec.Interface.ISection;
        if (section == null)
        {
            ChildWindow childWindow = item as ChildWindow;
            if (childWindow != null)
            {
                section = childWindow.Parent as WelriTec.Interface.ISection;
            }
        }
        // This must run before ProcessBreakItem, because it sets balanceColumns, which
        // ProcessBreakItem checks.
        bool arranged = ArrangeSectionColumns(section, block, isBreak);
        if (!arranged && section != null && isBreak)
        {
            return false;
        }
        if (section == null)
        {
            ChildWindow childWindow = item as ChildWindow;
            if (childWindow != null)
            {
                section = childWindow.Parent as WelriTec.Interface.ISection;
            }
        }
        isBreak = ProcessBreakItem(block, isBreak, arranged);
        if (section == null)
        {
            throw new WelriTec.Documents.DLSException(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
        }
        // This is a reference comparison, so repeated calls for the same section keep the column
        // state. A new section clears ReLayout and IsColumnsBreak and resets the layout state.
        if (currentSection != section)
        {
            currentSection = section;
            (currentSection as WelriTec.Section).ReLayout = false;
            (currentSection as WelriTec.Section).IsColumnsBreak = false;
            ResetLayoutState();
        }
        return true;
    }

    /// <summary>
    /// Acts only on a break with a known section. The scan keeps the last true flag. For example,
    /// flags [false, true, true] with offsets [0, 40, 80] give columnIndex 3 and columnOffset 80.
    /// When a flag is found, one unflagged entry is appended to each list and the balance is
    /// recomputed.
    /// </summary>
    private bool ArrangeSectionColumns(WelriTec.Interface.ISection section, LayoutBlock block, bool isBreak)
    {
        bool resumed = false;
        if (section == null || !isBreak)
        {
            return resumed;
        }
        balanceColumns = true;
        // The offset is saved before the reset below because it is the value stored for the
        // appended entry.
        float previousOffset = columnOffset;
        columnIndex = 0;
        columnOffset = 0f;
        for (int i = 0; i < columnFlags.Count; i++)
        {
            if (columnFlags[i])
            {
                columnIndex = i + 1;
                columnOffset = columnHeights2[i];
                resumed = true;
            }
        }
        if (resumed)
        {
            columnHeights.Insert(columnHeights.Count, block.Bounds().Height);
            columnFlags.Insert(columnFlags.Count, false);
            columnHeights2.Insert(columnHeights2.Count, previousOffset);
            BalanceColumnHeights();
        }
        return resumed;
    }

    /// <summary>
    /// Applies only when vkc() holds at least two items, a break is signalled and balancing is
    /// inactive. In that case it follows the chain of last children down to the deepest leaf. A
    /// non-Break leaf records an unflagged entry and returns false. Page and column breaks record a
    /// flagged entry and return true. Any other break type changes nothing and returns false.
    /// </summary>
    private bool ProcessBreakItem(LayoutBlock block, bool isBreak, bool arranged)
    {
        if (GetLayoutContext().vkc().Count >= 2 && isBreak && !balanceColumns)
        {
            isBreak = false;
            LayoutBlock last = block;
            while (last.Children().Count != 0)
            {
                last = last.Children()[last.Children().Count - 1];
            }
            if (!(last.Owner() is WelriTec.Break))
            {
                // columnIndex must be at least 1 here, since List.Insert with index -1 throws
                // ArgumentOutOfRangeException.
                columnHeights.Insert(columnIndex - 1, block.Bounds().Height);
                columnFlags.Insert(columnIndex - 1, false);
                columnHeights2.Insert(columnIndex - 1, columnOffset);
                return isBreak;
            }
            WelriTec.Documents.BreakType breakType = (last.Owner() as WelriTec.Break).BreakType;
            if (breakType == WelriTec.Documents.BreakType.PageBreak || breakType == WelriTec.Documents.BreakType.ColumnBreak)
            {
                isBreak = true;
                columnHeights.Insert(columnIndex - 1, block.Bounds().Height);
                columnFlags.Insert(columnIndex - 1, true);
                columnHeights2.Insert(columnIndex - 1, columnOffset);
                // Only a page break sets hasPendingColumns; a column break clears it.
                hasPendingColumns = (last.Owner() as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.PageBreak;
            }
            return isBreak;
        }
        // Outside the break case, isBreak survives only when ArrangeSectionColumns resumed a
        // flagged column.
        if (!arranged)
        {
            isBreak = false;
        }
        return isBreak;
    }

    /// <summary>
    /// Takes the largest recorded height, with each height capped at availableHeight. For example,
    /// with availableHeight 500, heights [120, 300] and accumulatedHeight 200, lastColumnHeight is
    /// 300. Since 200 + 300 + 10 = 510 &gt;= 500, hasPendingColumns is set. The method only sets
    /// the flag and never clears it.
    /// </summary>
    private void BalanceColumnHeights()
    {
        lastColumnHeight = 0f;
        foreach (float height in columnHeights)
        {
            lastColumnHeight = Math.Max(lastColumnHeight, Math.Min(availableHeight, height));
        }
        if (accumulatedHeight + lastColumnHeight + 10f >= availableHeight)
        {
            hasPendingColumns = true;
        }
    }

    /// <summary>
    /// Adds the block's own height to accumulatedHeight2 before scanning each child.
    /// </summary>
    void LayoutBase2.__n6b86b273ff34fce19d6b804e(LayoutBlock block)
    {
        accumulatedHeight2 += block.Bounds().Height;
        for (int i = 0; i < block.Children().Count; i++)
        {
            CollectFloatingHeights(block.Children()[i]);
        }
    }

    /// <summary>
    /// Looks only at Paragraph and Table children. An absolutely positioned table adds its whole
    /// height to floatingHeights, which is created on first use. Other paragraphs and tables add
    /// the height of each of their own children to balancedHeights.
    /// </summary>
    private void CollectFloatingHeights(LayoutBlock block)
    {
        for (int i = 0; i < block.Children().Count; i++)
        {
            LayoutBlock child = block.Children()[i];
            if (!(child.Owner() is WelriTec.Documents.Paragraph) && !(child.Owner() is WelriTec.Table))
            {
                continue;
            }
            if (child.Owner() is WelriTec.Table
                && (child.Owner() as FrameLayoutItem).__n4e07408562bedb8b60ce05c1().UseAbsolutePosition)
            {
                if (floatingHeights == null)
                {
                    floatingHeights = new List<float>();
                }
                floatingHeights.Add(child.Bounds().Height);
                continue;
            }
            for (int j = 0; j < child.Children().Count; j++)
            {
                balancedHeights.Insert(balancedHeights.Count, child.Children()[j].Bounds().Height);
            }
        }
    }

    /// <summary>
    /// Uses a strict comparison, so ties keep the lowest index. Assumes the section has a column at
    /// index 0.
    /// </summary>
    private int GetMinColumnWidthIndex()
    {
        int index = 0;
        float width = GetSection().Columns[0].Width;
        for (int i = 1; i < GetSection().Columns.Count; i++)
        {
            if (GetSection().Columns[i].Width < width)
            {
                index = i;
                width = GetSection().Columns[i].Width;
            }
        }
        return index;
    }

    /// <summary>
    /// Works like the minimum search with the comparison reversed, so ties again keep the lowest
    /// index.
    /// </summary>
    private int GetMaxColumnWidthIndex()
    {
        int index = 0;
        float width = GetSection().Columns[0].Width;
        for (int i = 1; i < GetSection().Columns.Count; i++)
        {
            if (GetSection().Columns[i].Width > width)
            {
                index = i;
                width = GetSection().Columns[i].Width;
            }
        }
        return index;
    }

    /// <summary>
    /// Header rectangles are produced only while vkc() is empty; otherwise both outputs are
    /// RectangleF.Empty. The result is true when the area rectangle differs from RectangleF.Empty.
    /// </summary>
    internal bool TryGetHeaderBounds(out RectangleF headerBounds, out RectangleF areaBounds)
    {
        WelriTec.PageSetup pageSetup = null;
        if (GetSection().HeadersFooters.LinkToPrevious)
        {
            areaBounds = GetLayoutContext().vkc().Count == 0 ? (pageSetup != null ? GetLayoutContext().vkl(pageSetup) : GetLayoutContext().vkw()) : RectangleF.Empty;
        }
        else
        {
            areaBounds = GetLayoutContext().vkc().Count == 0 ? GetLayoutContext().vkw() : RectangleF.Empty;
        }
        headerBounds = GetLayoutContext().vkc().Count == 0 ? GetLayoutContext().vkx() : RectangleF.Empty;
        return !areaBounds.Equals(RectangleF.Empty);
    }

    internal void AppendItem(LayoutBlock block)
    {
        GetLayoutContext().vkc().smg(block);
    }

    /// <summary>
    /// Works like the header lookup, but applies only when vkc() holds exactly one item, and uses
    /// vky() and vkz().
    /// </summary>
    internal bool TryGetFooterBounds(out RectangleF footerBounds, out RectangleF areaBounds)
    {
        WelriTec.PageSetup pageSetup = null;
        if (GetSection().HeadersFooters.LinkToPrevious)
        {
            areaBounds = GetLayoutContext().vkc().Count == 1 ? (pageSetup != null ? GetLayoutContext().vkg(pageSetup) : GetLayoutContext().vky()) : RectangleF.Empty;
        }
        else
        {
            areaBounds = GetLayoutContext().vkc().Count == 1 ? GetLayoutContext().vky() : RectangleF.Empty;
        }
        footerBounds = GetLayoutContext().vkc().Count == 1 ? GetLayoutContext().vkz() : RectangleF.Empty;
        return !areaBounds.Equals(RectangleF.Empty);
    }

    /// <summary>
    /// Clears text wrapping, then shifts the block vertically by minus its own height; for example,
    /// a 40-high block at Y 100 moves to Y 60. It then applies the vko() page, appends the block
    /// and clamps its floating pictures.
    /// </summary>
    internal void InsertFloatingItem(LayoutBlock block)
    {
        ResetTextWrapping(block);
        block.Shift(0d, -block.Bounds().Height, true);
        block.ApplyPage(GetLayoutContext().vko());
        GetLayoutContext().vkc().smg(block);
        PositionFloatingPictures(block);
    }

    /// <summary>
    /// Recurses into children that are not pictures or that are Inline, Behind or InFrontOfText.
    /// Only pictures with any other wrapping style are clamped, and the clamp changes only Y.
    /// </summary>
    private void PositionFloatingPictures(LayoutBlock block)
    {
        for (int i = 0; i < block.Children().Count; i++)
        {
            LayoutBlock child = block.Children()[i];
            WelriTec.Fields.DocPicture picture = child.Owner() as WelriTec.Fields.DocPicture;
            if (picture == null
                || picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline
                || picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind
                || picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText)
            {
                PositionFloatingPictures(child);
                continue;
            }
            // HeightScale is a percentage, so Height 200 at scale 50 gives 100.
            float pictureHeight = picture.Height * picture.HeightScale / 100f;
            RectangleF bounds = child.Bounds();
            // With page height 800, a 100-high picture at Y 750 ends at 850, so it is moved to Y
            // 700. A negative Y, or a picture taller than the page, goes to the else branch and
            // moves to Y 0.
            if (bounds.Y + pictureHeight > GetLayoutContext().vko().PageSize.Height)
            {
                child.Bounds(new RectangleF(child.Bounds().X, GetLayoutContext().vko().PageSize.Height - pictureHeight, child.Bounds().Width, child.Bounds().Height));
            }
            else if (child.Bounds().Y < 0f || pictureHeight > GetLayoutContext().vko().PageSize.Height)
            {
                child.Bounds(new RectangleF(child.Bounds().X, 0f, child.Bounds().Width, child.Bounds().Height));
            }
        }
    }
}
