/*
 * After the base pass lays out sections, this code looks at the last multi-column section laid
 * out. When that section's final pieces leave column space unused, it takes those pieces back off
 * the page list and restarts layout from an earlier item so the columns are rebuilt. A section
 * that ends the column run spreads its trailing pieces over the columns again. A section followed
 * by a continuous one is laid out again as a single block of balanced height. Both paths walk the
 * page element list backwards and use ResolveSection to stop at the first element from another
 * section. They then set ReLayout on the section, rewind the column counters, clear csy and hand
 * the starting bounds to ctt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class FrameLayoutEngine : TableLayoutBase
{
    /// <summary>
    /// Runs the base section layout first, so csy holds the section just finished. The two
    /// balancing paths need opposite conditions on the following section, so at most one applies to
    /// a given section.
    /// </summary>
    protected override void LayoutSections()
    {
        base.LayoutSections();

        // A columned section that ends the column run: shrink the trailing layout to fit.
        bool balanceLastColumns = false;
        // The section may be csy's own item or the item inside a CellWrapper; the second check
        // below applies the same conditions to the wrapped form.
        if (csy.cvr().Count > 0)
        {
            WelriTec.Section ownSection = csy.cwv() as WelriTec.Section;
            if (ownSection != null && ownSection.Columns.Count > 1 && !ownSection.ReLayout
                && (ownSection.NextSibling == null
                    || (ownSection.NextSibling is WelriTec.Section followingSection
                        && followingSection.BreakCode != WelriTec.Documents.SectionBreakType.NoBreak)))
            {
                balanceLastColumns = true;
            }
        }
        if (!balanceLastColumns && csy.cvr().Count > 0)
        {
            WelriTec.Section wrappedSection = (csy.cwv() as CellWrapper)?.lzc() as WelriTec.Section;
            if (wrappedSection != null && wrappedSection.Columns.Count > 1 && !wrappedSection.ReLayout
                && (wrappedSection.NextSibling == null
                    || (wrappedSection.NextSibling is WelriTec.Section followingSection
                        && followingSection.BreakCode != WelriTec.Documents.SectionBreakType.NoBreak)))
            {
                balanceLastColumns = true;
            }
        }

        if (balanceLastColumns)
        {
            WelriTec.Section section = csy.cwv() as WelriTec.Section ?? (csy.cwv() as CellWrapper)?.lzc() as WelriTec.Section;
            csy.cvr()[csy.cvr().Count - 1].cwv();
            ClipRegionShape region = ctm().lei().ogs(csy.cwu(), (LayoutItem2)section);
            RectangleF regionBounds = region.Bounds();
            // Balancing applies only when the last piece is narrower than its clip region, so it
            // did not already fill the width available to the section.
            if (!regionBounds.IsEmpty && csy.cwu().Width < region.Bounds().Width)
            {
                List<LayoutElement> collected = new List<LayoutElement>();
                LayoutItem2 owner = null;
                RectangleF lastBounds = default(RectangleF);
                // Walks from the newest element backwards; indices 0 and 1 are never taken back,
                // so at least two elements stay on the list.
                int index = ctm().lei().ogt().Count - 1;
                while (index > 1)
                {
                    LayoutElement element = ctm().lei().ogt()[index];
                    LayoutItem2 elementOwner = null;
                    // Stops at the first element that belongs to a different section. The owner of
                    // the last element taken back becomes the item layout restarts from.
                    if (section != ResolveSection(element, ref elementOwner))
                    {
                        break;
                    }
                    region = ctm().lei().ogs(element.cwu(), (LayoutItem2)section);
                    RectangleF elementBounds = region.Bounds();
                    // A piece that already spans its region's full width ends the walk. Clearing
                    // the owner then cancels the relayout, and the pieces collected so far stay in
                    // place.
                    if (elementBounds.IsEmpty || !(element.cwu().Width < region.Bounds().Width))
                    {
                        owner = null;
                        break;
                    }
                    owner = elementOwner;
                    collected.Add(element);
                    lastBounds = element.cwu();
                    index--;
                }

                int count = collected.Count;
                // Example: a three-column section whose walk took back two narrow pieces, with
                // current column index 2, passes both limits (2 <= 3, 2 <= 2). A walk that found
                // no matching element or hit a full-width piece has a null owner and leaves the
                // list unchanged.
                bool relayout = owner != null && !lastBounds.IsEmpty && count <= section.Columns.Count
                    && count <= ctd.__nd4735e3a265e16eee03f5971().hbo();
                if (count > 0 && relayout)
                {
                    foreach (LayoutElement element in collected)
                    {
                        ctm().lei().ogt().Remove(element);
                    }
                }

                // Relayout happens only when the walk kept an owner. It also requires no more pieces
                // to be taken back than the section has columns or the current column index.
                if (relayout)
                {
                    // Setting ReLayout first keeps this section from being balanced again on the
                    // restarted pass. The column index and the metrics counter both step back by
                    // the number of pieces removed, and the column advance is set to the chosen
                    // column's width plus its gap.
                    section.ReLayout = true;
                    LayoutContext context = ctd.__nd4735e3a265e16eee03f5971();
                    context.hbe(context.hbo() - count);
                    ColumnMetrics metrics = ctm().lhg().__n5feceb66ffc86f38d952786c();
                    metrics.ldx(metrics.lee() - count);
                    ctm().lhg().__n5feceb66ffc86f38d952786c()
                        .ldz(section.Columns[ctd.__nd4735e3a265e16eee03f5971().hbo()].Width +
                            section.Columns[ctd.__nd4735e3a265e16eee03f5971().hbo()].Space);
                    // Restarts from the owner found by the walk with position zero, unknown state
                    // and no current layout, passing the bounds of the last piece taken back to
                    // ctt as the starting area.
                    csx = owner;
                    csw = owner;
                    SetPosition(0);
                    csv = global::LayoutState.Unknown;
                    csy = null;
                    ctt(lastBounds);
                    return;
                }
            }
        }

        // A columned section followed by a continuous one: lay out its content in a single balanced block.
        bool balanceIntoNext = false;
        if (csy.cvr().Count > 0)
        {
            WelriTec.Section ownSection = csy.cwv() as WelriTec.Section;
            if (ownSection != null && ownSection.Columns.Count > 1 && !ownSection.ReLayout && !ownSection.IsColumnsBreak
                && ownSection.NextSibling is WelriTec.Section followingSection
                && followingSection.BreakCode == WelriTec.Documents.SectionBreakType.NoBreak)
            {
                balanceIntoNext = true;
            }
        }
        if (!balanceIntoNext)
        {
            if (csy.cvr().Count <= 0)
            {
                return;
            }
            WelriTec.Section wrappedSection = (csy.cwv() as CellWrapper)?.lzc() as WelriTec.Section;
            if (wrappedSection == null || wrappedSection.Columns.Count <= 1 || wrappedSection.ReLayout || wrappedSection.IsColumnsBreak)
            {
                return;
            }
            if (!(wrappedSection.NextSibling is WelriTec.Section followingSection)
                || followingSection.BreakCode != WelriTec.Documents.SectionBreakType.NoBreak)
            {
                return;
            }
        }

        // Balancing continues only when the final laid-out child is the section body's last child
        // object, meaning the whole section has been placed; fewer than two elements on the list
        // leaves nothing to balance.
        WelriTec.Section columnSection = csy.cwv() as WelriTec.Section ?? (csy.cwv() as CellWrapper)?.lzc() as WelriTec.Section;
        WelriTec.DocumentObject lastObject = csy.cvr()[csy.cvr().Count - 1].cwv() as WelriTec.DocumentObject;
        if (columnSection == null || lastObject == null)
        {
            return;
        }
        if (columnSection.Body.ChildObjects.IndexOf(lastObject) != columnSection.Body.ChildObjects.Count - 1)
        {
            return;
        }
        if (ctm().lei().ogt().Count < 2)
        {
            return;
        }

        // Sums width times height over csy and every earlier piece of the same section; a width
        // below 1 counts as the full column width from leh(), so zero-width pieces still add area.
        float columnWidth = ctm().lhg().__n5feceb66ffc86f38d952786c().leh();
        float widthFactor = csy.cwu().Width < 1f ? columnWidth : csy.cwu().Width;
        float area = widthFactor * csy.cwu().Height;
        List<LayoutElement> moved = new List<LayoutElement>();
        LayoutItem2 target = csy.cwv();
        PointF origin = csy.cwu().Location;
        int position = ctm().lei().ogt().Count - 1;
        // Collects pieces back to the first one from another section. Target becomes the owner of
        // the earliest piece taken, and origin becomes the top-left corner covering all of them.
        while (position > 1)
        {
            LayoutItem2 elementOwner = null;
            LayoutElement element = ctm().lei().ogt()[position];
            if (columnSection != ResolveSection(element, ref elementOwner))
            {
                break;
            }
            float elementWidth = element.cwu().Width < 1f ? columnWidth : element.cwu().Width;
            area = area + elementWidth * element.cwu().Height;
            target = elementOwner;
            moved.Add(element);
            origin.X = Math.Min(origin.X, element.cwu().X);
            origin.Y = Math.Min(origin.Y, element.cwu().Y);
            position--;
        }

        // If nothing was taken back, csy's own cxa() value sets a floor on the balanced height.
        float minHeight = 0f;
        if (moved.Count > 0)
        {
            foreach (LayoutElement element in moved)
            {
                ctm().lei().ogt().Remove(element);
            }
        }
        else
        {
            minHeight = csy.cxa();
        }

        if (target == null)
        {
            return;
        }

        float extraHeight = 11f;
        float totalWidth = 0f;
        foreach (WelriTec.Column column in columnSection.Columns)
        {
            totalWidth += column.Width;
        }

        // Height is the summed area spread over the total column width, plus padding of 11 and
        // 0.75. Example: two 200-wide columns and pieces of 200x300 and 200x500 give 160000 / 400
        // = 400, so max(411, 0) + 0.75 = 411.75.
        float height = Math.Max(area / totalWidth + extraHeight, minHeight) + 0.75f;
        // The block is one column wide. The section's Height is stored, and the column index and
        // metrics counter are reset to the first column before layout restarts from target.
        RectangleF bounds = new RectangleF(origin, new SizeF(columnSection.Columns[0].Width, height));
        columnSection.ReLayout = true;
        columnSection.Height = height;
        ctd.__nd4735e3a265e16eee03f5971().hbe(0);
        ctm().lhg().__n5feceb66ffc86f38d952786c()
            .ldx(1);
        ctm().lhg().__n5feceb66ffc86f38d952786c()
            .ldz(columnSection.Columns[0].Width + columnSection.Columns[0].Space);
        csx = target;
        csw = target;
        SetPosition(0);
        csv = global::LayoutState.Unknown;
        csy = null;
        ctt(bounds);
    }

    /// <summary>
    /// Maps a page element to the section it shows by checking the item of its first child. The
    /// element may be a Document whose first child is a Section, or a CellWrapper around a Document
    /// whose first child is a Section or a CellWrapper around one. Owner receives that child's item
    /// and is left unchanged when null is returned.
    /// </summary>
    private WelriTec.Section ResolveSection(LayoutElement element, ref LayoutItem2 owner)
    {
        if (element.cwv() is WelriTec.Document && element.cvr().Count > 0 && element.cvr()[0].cwv() is WelriTec.Section)
        {
            owner = element.cvr()[0].cwv();
            return element.cvr()[0].cwv() as WelriTec.Section;
        }
        if (element.cwv() is CellWrapper && (element.cwv() as CellWrapper).lzc() is WelriTec.Document && element.cvr().Count > 0)
        {
            if (element.cvr()[0].cwv() is CellWrapper && (element.cvr()[0].cwv() as CellWrapper).lzc() is WelriTec.Section)
            {
                owner = element.cvr()[0].cwv();
                return (element.cvr()[0].cwv() as CellWrapper).lzc() as WelriTec.Section;
            }
            if (element.cvr()[0].cwv() is WelriTec.Section)
            {
                owner = element.cvr()[0].cwv();
                return element.cvr()[0].cwv() as WelriTec.Section;
            }
        }
        return null;
    }
}
