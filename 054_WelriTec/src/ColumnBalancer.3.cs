/*
 * Rebalances the tail of a multi-column section after the base column layout has run, by folding
 * trailing layout items back into one rewound placement. LayoutColumns makes three passes over the
 * current GeometryHelper item, in order. The first and third passes add up the area of the
 * trailing items of the same section and rewind to column 1 with a height of that area divided by
 * the total column width. The second pass pulls trailing items back when each is narrower than the
 * FloatingItem returned for it. Each rewind sets ovw, ovv and ovu, calls ApplyFrameOffset(0),
 * clears GeometryHelper and passes the new bounds to ows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

/// <summary>
/// Overrides only LayoutColumns, sharing the layout state (GeometryHelper, currentTableCell, ovw,
/// ovv, ovu) with LayoutBase2.
/// </summary>
internal class ColumnBalancer : LayoutBase2
{
    /// <summary>
    /// Lays out the columns and rebalances the trailing items of multi-column sections.
    /// </summary>
    protected override void LayoutColumns()
    {
        // The base layout runs first, so every pass below works on the items it has already
        // placed.
        base.LayoutColumns();

        // The first pass applies only when GeometryHelper has entries and its itk() owner is a
        // LayoutNode whose cqd() resolves to a Section.
        if (GeometryHelper.itl().Count > 0 && GeometryHelper.itk() is LayoutNode)
        {
            Section nodeSection = (GeometryHelper.itk() as LayoutNode).cqd() as Section;
            // Besides having more than one column, the section must be followed by a Section whose
            // BreakCode is NoBreak, with the first flag set and the second clear.
            if (nodeSection != null
                && nodeSection.Columns.Count > 1
                && nodeSection.NextSibling is Section
                && (nodeSection.NextSibling as Section).BreakCode == SectionBreakType.NoBreak
                && GeometryHelper.itk().__n6b86b273ff34fce19d6b804e().__nb7a56873cd771f2c446d369b()
                && !GeometryHelper.itk().__n6b86b273ff34fce19d6b804e().__n5f9c4ab08cac7457e9111a30())
            {
                // The LayoutNode check above makes the cqd() branch the one that is taken here.
                Section section = GeometryHelper.itk() is Section
                    ? GeometryHelper.itk() as Section
                    : (GeometryHelper.itk() as LayoutNode).cqd() as Section;
                GeometryHelper.itl().iue(GeometryHelper.itl().Count - 1).itk();

                // Needs more than two entries, because the gathering loop below stops before index
                // 1 and never takes the first two.
                LayoutItem lastItem = owl().ehu().lgt().Count > 2
                    ? owl().ehu().lgt().iue(owl().ehu().lgt().Count - 1)
                    : null;
                LayoutItem2 lastOwner = null;

                // The last entry must belong to the same section, give a taldaren result of 0 for
                // Y and a positive one for Height, both with a 0.005 tolerance.
                if (lastItem != null
                    && section == ResolveSection(lastItem, ref lastOwner)
                    && FloatComparer.taldaren(GeometryHelper.itg().Y, lastItem.itg().Y, 0.005) == 0
                    && FloatComparer.taldaren(GeometryHelper.itg().Height, lastItem.itg().Height, 0.005) > 0)
                {
                    // ColumnIndex is 1-based here, so a ColumnIndex of 2 reads Columns[1].
                    float columnWidth = section.Columns[owl().elk().__n5feceb66ffc86f38d952786c().ColumnIndex - 1].Width;
                    float spacing = GeometryHelper.itu();
                    // Every branch of this conditional yields columnWidth, since the else branch
                    // runs only when the width equals columnWidth, so the area is columnWidth ×
                    // height.
                    float contentArea = (GeometryHelper.itg().Width < 1f || spacing < 1f || GeometryHelper.itg().Width != columnWidth
                        ? columnWidth
                        : GeometryHelper.itg().Width) * GeometryHelper.itg().Height;

                    // Collected from the end of the list backwards, so the last item added is the
                    // earliest one of the run.
                    List<LayoutItem> balancedItems = new List<LayoutItem>();
                    LayoutItem2 firstOwner = GeometryHelper.itk();
                    PointF origin = GeometryHelper.itg().Location;

                    // Walks back from the last entry while items resolve to the same section, and
                    // stops at the first item that does not.
                    for (int index = owl().ehu().lgt().Count - 1; index > 1; index--)
                    {
                        LayoutItem2 itemOwner = null;
                        LayoutItem item = owl().ehu().lgt().iue(index);
                        if (section != ResolveSection(item, ref itemOwner))
                        {
                            break;
                        }

                        // Each item adds columnWidth × its height. For example, with a column
                        // width of 200 and heights of 300 (current), 300 and 100, the area is
                        // 140000.
                        spacing = item.itu();
                        contentArea += (item.itg().Width < 1f || spacing < 1f || item.itg().Width != columnWidth
                            ? columnWidth
                            : item.itg().Width) * item.itg().Height;
                        firstOwner = itemOwner;
                        balancedItems.Add(item);
                        // origin becomes the top-left corner of the current item and all the
                        // gathered items together.
                        origin.X = Math.Min(origin.X, item.itg().X);
                        origin.Y = Math.Min(origin.Y, item.itg().Y);
                    }

                    // minHeight stays 0 when items were gathered. Otherwise the height from
                    // GeometryHelper.itt() is the floor.
                    float minHeight = 0f;
                    if (balancedItems.Count > 0)
                    {
                        foreach (LayoutItem item in balancedItems)
                        {
                            owl().ehu().lgt().iud(item);
                        }
                    }
                    else
                    {
                        // With no gathered items, the balanced height can't drop below the current
                        // item's itt() value.
                        minHeight = GeometryHelper.itt();
                    }

                    // firstOwner ends as the owner of the earliest gathered item, or as the
                    // current owner when none was gathered.
                    if (firstOwner != null)
                    {
                        float totalWidth = 0f;
                        foreach (Column column in section.Columns)
                        {
                            totalWidth += column.Width;
                        }

                        // Spreads the area over all columns. For the example, two columns of 200
                        // give 140000 / 400 = 350, plus 0.75, so the height is 350.75.
                        float height = Math.Max(contentArea / totalWidth, minHeight) + 0.75f;
                        RectangleF bounds = new RectangleF(origin, new SizeF(section.Columns[0].Width, height));
                        ((LayoutItem2)section).__n6b86b273ff34fce19d6b804e().__n785f3ec7eb32f30b90cd0fcf(true);
                        ((LayoutItem2)section).__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e(height);
                        // The rewind restarts at the first column: the page item's counter goes to
                        // 0 and ColumnIndex to 1, with LineSpacing set to column 0's width plus
                        // its space.
                        currentTableCell.__nd4735e3a265e16eee03f5971().gmv(0);
                        owl().elk().__n5feceb66ffc86f38d952786c().ColumnIndex = 1;
                        owl().elk().__n5feceb66ffc86f38d952786c().LineSpacing = section.Columns[0].Width + section.Columns[0].Space;
                        // Layout resumes from the earliest gathered owner, so those items are laid
                        // out again inside the new bounds.
                        ovw = firstOwner;
                        ovv = firstOwner;
                        ApplyFrameOffset(0);
                        ovu = LayoutStatus.None;
                        // ProcessFrameParagraphs receives GeometryHelper before it is cleared.
                        // Swapping these two lines would pass it null.
                        ProcessFrameParagraphs(GeometryHelper, true);
                        GeometryHelper = null;
                        this.ows(bounds);
                    }
                }
            }
        }

        // The second pass needs a multi-column section that has the first flag clear and is last,
        // or is followed by a Section whose BreakCode is not NoBreak.
        bool endsWithBreak = false;
        if (GeometryHelper.itl().Count > 0 && GeometryHelper.itk() is Section)
        {
            Section itemSection = GeometryHelper.itk() as Section;
            // A non-null next sibling that is not a Section makes this false.
            endsWithBreak = itemSection.Columns.Count > 1
                && !GeometryHelper.itk().__n6b86b273ff34fce19d6b804e().__nb7a56873cd771f2c446d369b()
                && (itemSection.NextSibling == null
                    || itemSection.NextSibling is Section
                        && (itemSection.NextSibling as Section).BreakCode != SectionBreakType.NoBreak);
        }
        // The same test is run for a LayoutNode owner, whose section comes from cqd().
        if (!endsWithBreak && GeometryHelper.itl().Count > 0 && GeometryHelper.itk() is LayoutNode)
        {
            Section nodeSection = (GeometryHelper.itk() as LayoutNode).cqd() as Section;
            endsWithBreak = nodeSection != null
                && nodeSection.Columns.Count > 1
                && !GeometryHelper.itk().__n6b86b273ff34fce19d6b804e().__nb7a56873cd771f2c446d369b()
                && (nodeSection.NextSibling == null
                    || nodeSection.NextSibling is Section
                        && (nodeSection.NextSibling as Section).BreakCode != SectionBreakType.NoBreak);
        }

        // The section is null only when the owner is neither a Section nor a LayoutNode, and in
        // that case endsWithBreak can't be true.
        if (endsWithBreak)
        {
            Section section = GeometryHelper.itk() is Section
                ? GeometryHelper.itk() as Section
                : (GeometryHelper.itk() is LayoutNode ? (GeometryHelper.itk() as LayoutNode).cqd() as Section : null);
            GeometryHelper.itl().iue(GeometryHelper.itl().Count - 1).itk();

            // The FloatingItem is looked up for the current item's bounds within this section.
            FloatingItem floating = owl().ehu().lgx(GeometryHelper.itg(), (LayoutItem2)section);
            RectangleF wrapBounds = floating.hif();

            // Applies only when hif() is non-empty and wider than the current item.
            if (!wrapBounds.IsEmpty && GeometryHelper.itg().Width < floating.hif().Width)
            {
                List<LayoutItem> movedItems = new List<LayoutItem>();
                LayoutItem2 firstOwner = null;
                RectangleF firstBounds = default(RectangleF);

                // Gathers trailing items of the same section that would also sit beside the
                // floating content. The first item that does not fit clears firstOwner, which
                // cancels the pull-back below, and the items gathered so far stay in place.
                for (int index = owl().ehu().lgt().Count - 1; index > 1; index--)
                {
                    LayoutItem2 itemOwner = null;
                    LayoutItem item = owl().ehu().lgt().iue(index);
                    if (section != ResolveSection(item, ref itemOwner))
                    {
                        break;
                    }

                    floating = owl().ehu().lgx(item.itg(), (LayoutItem2)section);
                    if (floating.hif().IsEmpty || !(item.itg().Width < floating.hif().Width))
                    {
                        firstOwner = null;
                        break;
                    }

                    firstOwner = itemOwner;
                    movedItems.Add(item);
                    firstBounds = item.itg();
                }

                // Capping movedCount below ColumnIndex keeps the new ColumnIndex at 1 or more. For
                // example, ColumnIndex 3 with 2 moved items gives 1.
                int movedCount = movedItems.Count;
                bool pullBack = firstOwner != null && !firstBounds.IsEmpty && movedCount <= section.Columns.Count
                    && movedCount < owl().elk().__n5feceb66ffc86f38d952786c().ColumnIndex;
                if (pullBack)
                {
                    foreach (LayoutItem item in movedItems)
                    {
                        owl().ehu().lgt().iud(item);
                    }
                }

                // Items are pulled back only when there are no more of them than the section has
                // columns and ColumnIndex stays at 1 or more.
                if (pullBack)
                {
                    ((LayoutItem2)section).__n6b86b273ff34fce19d6b804e().__n6f4b6612125fb3a0daecd279(true);
                    PageLayoutItem pageItem = currentTableCell.__nd4735e3a265e16eee03f5971();
                    // The page item's counter moves back by the same count as ColumnIndex, so the
                    // two stay in step.
                    pageItem.gmv(pageItem.__n4e07408562bedb8b60ce05c1() - movedCount);
                    PageLayouter layouter = owl().elk().__n5feceb66ffc86f38d952786c();
                    layouter.ColumnIndex = layouter.ColumnIndex - movedCount;
                    // The page item's counter is used directly as a 0-based index into Columns,
                    // both for LineSpacing and for the width below.
                    owl().elk().__n5feceb66ffc86f38d952786c().LineSpacing =
                        section.Columns[currentTableCell.__nd4735e3a265e16eee03f5971().__n4e07408562bedb8b60ce05c1()].Width
                        + section.Columns[currentTableCell.__nd4735e3a265e16eee03f5971().__n4e07408562bedb8b60ce05c1()].Space;
                    ovw = firstOwner;
                    ovv = firstOwner;
                    ApplyFrameOffset(0);
                    ovu = LayoutStatus.None;
                    GeometryHelper = null;
                    // firstBounds keeps the earliest moved item's position and height, but takes
                    // the width of the column now current.
                    firstBounds.Width = section.Columns[currentTableCell.__nd4735e3a265e16eee03f5971().__n4e07408562bedb8b60ce05c1()].Width;
                    this.ows(firstBounds);
                }
            }
        }

        // The third pass is like the first, but it also needs the third flag clear and does not
        // need the Y and Height match.
        bool endsSection = false;
        if (GeometryHelper.itl().Count > 0 && GeometryHelper.itk() is Section)
        {
            Section itemSection = GeometryHelper.itk() as Section;
            endsSection = itemSection.Columns.Count > 1
                && !GeometryHelper.itk().__n6b86b273ff34fce19d6b804e().__nb7a56873cd771f2c446d369b()
                && !GeometryHelper.itk().__n6b86b273ff34fce19d6b804e().__n670671cd97404156226e5079()
                && itemSection.NextSibling is Section
                && (itemSection.NextSibling as Section).BreakCode == SectionBreakType.NoBreak;
        }
        if (!endsSection && GeometryHelper.itl().Count > 0 && GeometryHelper.itk() is LayoutNode)
        {
            Section nodeSection = (GeometryHelper.itk() as LayoutNode).cqd() as Section;
            endsSection = nodeSection != null
                && nodeSection.Columns.Count > 1
                && !GeometryHelper.itk().__n6b86b273ff34fce19d6b804e().__nb7a56873cd771f2c446d369b()
                && !GeometryHelper.itk().__n6b86b273ff34fce19d6b804e().__n670671cd97404156226e5079()
                && nodeSection.NextSibling is Section
                && (nodeSection.NextSibling as Section).BreakCode == SectionBreakType.NoBreak;
        }

        // The section is null only when the owner is neither a Section nor a LayoutNode, and in
        // that case endsSection is false.
        if (endsSection)
        {
            Section section = GeometryHelper.itk() is Section
                ? GeometryHelper.itk() as Section
                : (GeometryHelper.itk() is LayoutNode ? (GeometryHelper.itk() as LayoutNode).cqd() as Section : null);
            DocumentObject lastObject = GeometryHelper.itl().iue(GeometryHelper.itl().Count - 1).itk() as DocumentObject;

            // Runs only when the last GeometryHelper entry is the final child of the section body
            // and the list has at least two entries.
            if (section != null
                && lastObject != null
                && section.Body.ChildObjects.IndexOf(lastObject) == section.Body.ChildObjects.Count - 1
                && owl().ehu().lgt().Count >= 2)
            {
                float columnWidth = section.Columns[owl().elk().__n5feceb66ffc86f38d952786c().ColumnIndex - 1].Width;
                float spacing = GeometryHelper.itu();
                float contentArea = (GeometryHelper.itg().Width < 1f || spacing < 1f || GeometryHelper.itg().Width != columnWidth
                    ? columnWidth
                    : GeometryHelper.itg().Width) * GeometryHelper.itg().Height;

                List<LayoutItem> balancedItems = new List<LayoutItem>();
                LayoutItem2 firstOwner = GeometryHelper.itk();
                PointF origin = GeometryHelper.itg().Location;

                // With exactly two entries the loop body never runs, so minHeight falls back to
                // itt().
                for (int index = owl().ehu().lgt().Count - 1; index > 1; index--)
                {
                    LayoutItem2 itemOwner = null;
                    LayoutItem item = owl().ehu().lgt().iue(index);
                    if (section != ResolveSection(item, ref itemOwner))
                    {
                        break;
                    }

                    spacing = item.itu();
                    contentArea += (item.itg().Width < 1f || spacing < 1f || item.itg().Width != columnWidth
                        ? columnWidth
                        : item.itg().Width) * item.itg().Height;
                    firstOwner = itemOwner;
                    balancedItems.Add(item);
                    origin.X = Math.Min(origin.X, item.itg().X);
                    origin.Y = Math.Min(origin.Y, item.itg().Y);
                }

                float minHeight = 0f;
                if (balancedItems.Count > 0)
                {
                    foreach (LayoutItem item in balancedItems)
                    {
                        owl().ehu().lgt().iud(item);
                    }
                }
                else
                {
                    minHeight = GeometryHelper.itt();
                }

                if (firstOwner != null)
                {
                    // The height gets a fixed 11 added before the minHeight floor. The same
                    // example gives 350 + 11 = 361, plus 0.75, so the height is 361.75.
                    float extraHeight = 11f;
                    float totalWidth = 0f;
                    foreach (Column column in section.Columns)
                    {
                        totalWidth += column.Width;
                    }

                    float height = Math.Max(contentArea / totalWidth + extraHeight, minHeight) + 0.75f;
                    RectangleF bounds = new RectangleF(origin, new SizeF(section.Columns[0].Width, height));
                    ((LayoutItem2)section).__n6b86b273ff34fce19d6b804e().__n6f4b6612125fb3a0daecd279(true);
                    ((LayoutItem2)section).__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e(height);
                    currentTableCell.__nd4735e3a265e16eee03f5971().gmv(0);
                    owl().elk().__n5feceb66ffc86f38d952786c().ColumnIndex = 1;
                    owl().elk().__n5feceb66ffc86f38d952786c().LineSpacing = section.Columns[0].Width + section.Columns[0].Space;
                    ovw = firstOwner;
                    ovv = firstOwner;
                    ApplyFrameOffset(0);
                    ovu = LayoutStatus.None;
                    // As in the first pass, GeometryHelper is handed on before it is cleared and
                    // ows is given the new bounds.
                    ProcessFrameParagraphs(GeometryHelper, true);
                    GeometryHelper = null;
                    this.ows(bounds);
                }
            }
        }
    }
}
