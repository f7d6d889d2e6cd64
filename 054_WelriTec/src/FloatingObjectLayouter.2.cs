/*
 * Rebalances multi-column sections after a column has been laid out: it works out a new column
 * height or span from the items already cached, then restarts layout from an earlier element. Each
 * case walks the layout cache backwards from its last item. The walk stops at index 2 or at the
 * first item whose GetFirstSection result is another section, and the walked items are removed so
 * they are laid out again. Before restarting, the code rewinds the shared pagination state: the
 * page index through PageIndex2, the layouter's column number and column offset, ResumeElement,
 * StartElement, the position and State. CurrentLayoutContext is then cleared, RestartLayout
 * receives the new bounds, and LayoutInfo flags record the balanced height or the merged columns
 * on the section.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class FloatingObjectLayouter : LayoutBase2
{
    /// <summary>
    /// Runs the base balancing first, then checks three cases in order against the current layout
    /// context. The cases are: a balance requested before a continuous section break, a section
    /// whose column is narrower than a floating item, and the last body element of a section
    /// followed by a continuous break. The first case needs IsBalanceRequested true and the other
    /// two need it false. The second needs no following section or a break other than NoBreak,
    /// while the third needs NoBreak, so on the same context state at most one condition holds.
    /// </summary>
    protected override void BalanceColumns()
    {
        base.BalanceColumns();

        // Case one: the owner must be an ElementWrapper around a Section with more than one
        // column, followed by a Section whose break is NoBreak, with balancing requested on the
        // owner's layout info and not yet applied.
        if (this.CurrentLayoutContext.Children().Count > 0 && this.CurrentLayoutContext.Owner() is ElementWrapper && (this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() is Section && ((this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() as Section).Columns.Count > 1 && ((this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() as Section).NextSibling != null && ((this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() as Section).NextSibling is Section && (((this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() as Section).NextSibling as Section).BreakCode == SectionBreakType.NoBreak && this.CurrentLayoutContext.Owner().LayoutInfo().IsBalanceRequested() && !this.CurrentLayoutContext.Owner().LayoutInfo().IsBalanceApplied())
        {
            // Resolves the section from either a direct Section owner or an ElementWrapper holding
            // one.
            Section section = null;
            if (this.CurrentLayoutContext.Owner() is Section)
            {
                section = this.CurrentLayoutContext.Owner() as Section;
            }
            else if (this.CurrentLayoutContext.Owner() is ElementWrapper && (this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() is Section)
            {
                section = (this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() as Section;
            }
            this.CurrentLayoutContext.Children().ItemAt(this.CurrentLayoutContext.Children().Count - 1).Owner();

            LayoutItem b = null;
            // Looks at the last cached item only when the cache holds more than two items, which
            // matches the backward walks below that never visit indexes 0 and 1.
            if (MeasureService().LayoutCache().Items().Count > 2)
            {
                b = MeasureService().LayoutCache().Items().ItemAt(MeasureService().LayoutCache().Items().Count - 1);
            }
            DocumentElement2 bodyChild = null;
            // GetFirstSection fills bodyChild through ref, and this branch continues only when
            // that last item belongs to the same section.
            if (b != null && section == GetFirstSection(b, ref bodyChild))
            {
                RectangleF rectF46 = CurrentLayoutContext.Box();
                RectangleF rectF2 = b.Box();
                // Coordinates count as equal within 0.005, so the current column and the last
                // cached item must start at the same Y.
                if (FloatComparer.Compare(rectF46.Y, (double)rectF2.Y, 0.005) == 0)
                {
                    RectangleF rectF49 = CurrentLayoutContext.Box();
                    RectangleF rectF4 = b.Box();
                    // Balancing applies only when the current context is taller than that item,
                    // again with the 0.005 tolerance.
                    if (FloatComparer.Compare(rectF49.Height, (double)rectF4.Height, 0.005) > 0)
                    {
                        // Width of the column the layouter is in; ColumnNumber is one-based, so
                        // column 1 reads Columns[0].
                        float precedingColumnsWidth = section.Columns[MeasureService().Pagination().Layouter().ColumnNumber() - 1].Width;
                        float prfBodyLeaderWidth = CurrentLayoutContext.MaxChildWidth();
                        float lineWidth;
                        // The box width is taken only when it equals the column width exactly, so
                        // either branch yields the column's width, for example 200 for a 200-wide
                        // column.
                        if (CurrentLayoutContext.Box().Width >= 1.0f && prfBodyLeaderWidth >= 1.0f && CurrentLayoutContext.Box().Width == precedingColumnsWidth)
                        {
                            lineWidth = CurrentLayoutContext.Box().Width;
                        }
                        else
                        {
                            lineWidth = precedingColumnsWidth;
                        }
                        // Text area of the current column; a box 200 wide and 300 high gives
                        // 60000.
                        float totalArea = lineWidth * CurrentLayoutContext.Box().Height;
                        List<LayoutItem> verticalPosParagraphHeights = new List<LayoutItem>();
                        DocumentElement2 nearestBodyObject = CurrentLayoutContext.Owner();
                        PointF verticalPosBoundsLocation = CurrentLayoutContext.Box().Location;
                        // Walks the cache from the last item down to index 2, so the item checked
                        // above is the first one visited.
                        int index = MeasureService().LayoutCache().Items().Count - 1;
                        while (index > 1)
                        {
                            DocumentElement2 itemBodyChild = null;
                            LayoutItem boundsAnchorInfo = MeasureService().LayoutCache().Items().ItemAt(index);
                            // Stops at the first item from another section, so only the trailing
                            // run of same-section items is gathered.
                            if (section != GetFirstSection(boundsAnchorInfo, ref itemBodyChild))
                            {
                                break;
                            }
                            prfBodyLeaderWidth = boundsAnchorInfo.MaxChildWidth();
                            float itemWidth;
                            if (boundsAnchorInfo.Box().Width >= 1.0f && prfBodyLeaderWidth >= 1.0f && boundsAnchorInfo.Box().Width == precedingColumnsWidth)
                            {
                                itemWidth = boundsAnchorInfo.Box().Width;
                            }
                            else
                            {
                                itemWidth = precedingColumnsWidth;
                            }
                            totalArea = totalArea + itemWidth * boundsAnchorInfo.Box().Height;
                            // After the loop this holds the body element of the earliest gathered
                            // item, which becomes the restart point.
                            nearestBodyObject = itemBodyChild;
                            verticalPosParagraphHeights.Add(boundsAnchorInfo);
                            // The restart bounds start at the smallest X and the smallest Y seen
                            // across the context and the gathered items.
                            verticalPosBoundsLocation.X = Math.Min(verticalPosBoundsLocation.X, boundsAnchorInfo.Box().X);
                            verticalPosBoundsLocation.Y = Math.Min(verticalPosBoundsLocation.Y, boundsAnchorInfo.Box().Y);
                            index--;
                        }

                        float initialVerticalPos = 0f;
                        // With nothing gathered, the fallback height is the context's
                        // MaxChildSpan. Otherwise the floor stays 0 and the gathered items leave
                        // the cache so they are laid out again.
                        if (verticalPosParagraphHeights.Count <= 0)
                        {
                            initialVerticalPos = CurrentLayoutContext.MaxChildSpan();
                        }
                        else
                        {
                            foreach (LayoutItem item in verticalPosParagraphHeights)
                            {
                                MeasureService().LayoutCache().Items().Remove(item);
                            }
                        }

                        // nearestBodyObject starts as the context owner, so with nothing gathered
                        // the restart resumes from the owner itself.
                        if (nearestBodyObject != null)
                        {
                            float verticalPositioningOffset = 0f;
                            // Sums the widths of all columns; dividing the gathered area by this
                            // sum gives the height the content needs when spread over every
                            // column.
                            foreach (Column column in section.Columns)
                            {
                                verticalPositioningOffset += column.Width;
                            }
                            // Example: two 200-wide columns, with an area of 60000 plus one 200 by
                            // 100 item, give 80000. Divided by 400 that is 200, and adding 0.75
                            // gives 200.75.
                            float ojg = Math.Max(totalArea / verticalPositioningOffset, initialVerticalPos) + 0.75f;
                            // The restart box is one column wide and the balanced height tall,
                            // anchored at the minimum location; the section is then flagged
                            // balance-applied, with this height stored as its balanced height.
                            RectangleF outerBounds = new RectangleF(verticalPosBoundsLocation, new SizeF(section.Columns[0].Width, ojg));
                            ((DocumentElement2)section).LayoutInfo().SetBalanceApplied(true);
                            ((DocumentElement2)section).LayoutInfo().SetBalancedHeight(ojg);
                            // Rewinds to the first column: page index 0, column number 1, and an
                            // offset of the first column's width plus its spacing.
                            CurrentPage.Self().PageIndex2(0);
                            MeasureService().Pagination().Layouter().SetColumnNumber(1);
                            MeasureService().Pagination().Layouter().SetColumnOffset(section.Columns[0].Width + section.Columns[0].Space);
                            // Layout resumes from the earliest gathered element, with position and
                            // state reset so it runs again from that element.
                            ResumeElement = nearestBodyObject;
                            StartElement = nearestBodyObject;
                            this.ResetPosition(0);
                            State = LayoutState.None;
                            // Framed paragraphs of the current context are laid out before the
                            // context is cleared, because this call takes the context.
                            this.LayoutFramedParagraphs(CurrentLayoutContext, true);
                            CurrentLayoutContext = null;
                            // Restarts with the computed bounds, so the section's content flows
                            // into columns of the balanced height.
                            this.RestartLayout(outerBounds);
                        }
                    }
                }
            }
        }

        // Case two: a Section owner, direct or wrapped, with several columns, no balance
        // requested, and either no next sibling or a next section whose break is not NoBreak.
        if ((this.CurrentLayoutContext.Children().Count > 0 && this.CurrentLayoutContext.Owner() is Section && (this.CurrentLayoutContext.Owner() as Section).Columns.Count > 1 && !this.CurrentLayoutContext.Owner().LayoutInfo().IsBalanceRequested() && ((this.CurrentLayoutContext.Owner() as Section).NextSibling == null || ((this.CurrentLayoutContext.Owner() as Section).NextSibling is Section && ((this.CurrentLayoutContext.Owner() as Section).NextSibling as Section).BreakCode != SectionBreakType.NoBreak)))
            || (this.CurrentLayoutContext.Children().Count > 0 && this.CurrentLayoutContext.Owner() is ElementWrapper && (this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() is Section && ((this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() as Section).Columns.Count > 1 && !this.CurrentLayoutContext.Owner().LayoutInfo().IsBalanceRequested() && (((this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() as Section).NextSibling == null || (((this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() as Section).NextSibling is Section && (((this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() as Section).NextSibling as Section).BreakCode != SectionBreakType.NoBreak))))
        {
            Section section = null;
            if (this.CurrentLayoutContext.Owner() is Section)
            {
                section = this.CurrentLayoutContext.Owner() as Section;
            }
            else if (this.CurrentLayoutContext.Owner() is ElementWrapper && (this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() is Section)
            {
                section = (this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() as Section;
            }
            this.CurrentLayoutContext.Children().ItemAt(this.CurrentLayoutContext.Children().Count - 1).Owner();
            // Looks up a floating item for the current box within the section; the case applies
            // only when the floating item's bounds are non-empty and wider than the current
            // column.
            FloatingItem floatingItem = MeasureService().LayoutCache().GetFloatingItem(this.CurrentLayoutContext.Box(), section);

            if (!floatingItem.Bounds().IsEmpty && CurrentLayoutContext.Box().Width < floatingItem.Bounds().Width)
            {
                List<LayoutItem> verticalPosParagraphHeights2 = new List<LayoutItem>();
                DocumentElement2 nearestBodyObject2 = null;
                RectangleF newLayoutBounds = new RectangleF();
                // Walks back from the last cached item to index 2 as long as the items stay in
                // this section and each is narrower than its own floating item.
                int noOfAddedParagraphs = MeasureService().LayoutCache().Items().Count - 1;
                while (noOfAddedParagraphs > 1)
                {
                    LayoutItem boundsAnchorInfo = MeasureService().LayoutCache().Items().ItemAt(noOfAddedParagraphs);
                    DocumentElement2 itemBodyObject = null;
                    if (section != GetFirstSection(boundsAnchorInfo, ref itemBodyObject))
                    {
                        break;
                    }
                    floatingItem = MeasureService().LayoutCache().GetFloatingItem(boundsAnchorInfo.Box(), section);
                    // If an earlier item has no wider floating item, the resume point is cleared,
                    // so nothing restarts and the items collected so far stay in the cache.
                    if (floatingItem.Bounds().IsEmpty || !(boundsAnchorInfo.Box().Width < floatingItem.Bounds().Width))
                    {
                        nearestBodyObject2 = null;
                        break;
                    }
                    nearestBodyObject2 = itemBodyObject;
                    verticalPosParagraphHeights2.Add(boundsAnchorInfo);
                    // Keeps the box of the latest gathered item, which ends up as the box of the
                    // earliest one in cache order.
                    newLayoutBounds = boundsAnchorInfo.Box();
                    noOfAddedParagraphs--;
                }

                int noOfVerticalPosParagraphHeights = verticalPosParagraphHeights2.Count;
                // A restart needs a resume element, a non-empty box, and no more gathered items
                // than the section has columns or than the page index. The page-index limit keeps
                // the page index at 0 or above once the count is subtracted.
                bool restart = nearestBodyObject2 != null && !newLayoutBounds.IsEmpty && noOfVerticalPosParagraphHeights <= section.Columns.Count
                    && noOfVerticalPosParagraphHeights <= CurrentPage.Self().PageIndex();
                // A restart implies at least one gathered item, so the removal runs exactly when a
                // restart follows; otherwise the gathered items stay cached.
                if (noOfVerticalPosParagraphHeights > 0 && restart)
                {
                    foreach (LayoutItem item in verticalPosParagraphHeights2)
                    {
                        MeasureService().LayoutCache().Items().Remove(item);
                    }
                }

                // The restart happens only when no more items were walked back than the section
                // has columns or the page index.
                if (restart)
                {
                    ((DocumentElement2)section).LayoutInfo().SetColumnsMerged(true);
                    // After the section is flagged as merged, both counters step back by the
                    // number of gathered items. For example, page index 2 and column number 3 with
                    // two items give page index 0 and column number 1.
                    LayoutPage page = CurrentPage.Self();
                    page.PageIndex2(page.PageIndex() - noOfVerticalPosParagraphHeights);
                    DocumentLayouter layouter = MeasureService().Pagination().Layouter();
                    layouter.SetColumnNumber(layouter.ColumnNumber() - noOfVerticalPosParagraphHeights);
                    // The offset is read from the column at the rewound page index, so the page
                    // index also selects a column here.
                    MeasureService().Pagination().Layouter().SetColumnOffset(section.Columns[CurrentPage.Self().PageIndex()].Width + section.Columns[CurrentPage.Self().PageIndex()].Space);
                    ResumeElement = nearestBodyObject2;
                    StartElement = nearestBodyObject2;
                    this.ResetPosition(0);
                    State = LayoutState.None;
                    // The context is cleared before restarting; unlike the other two cases, this
                    // one lays out no framed paragraphs.
                    this.CurrentLayoutContext = null;

                    // The earliest item's box keeps its position and height, but its width becomes
                    // that of the column at the rewound page index.
                    newLayoutBounds.Width = section.Columns[CurrentPage.Self().PageIndex()].Width;

                    this.RestartLayout(newLayoutBounds);
                }
            }
        }

        // Case three: a multi-column Section owner, direct or wrapped, with no balance requested,
        // columns not yet merged, and a next section whose break is NoBreak.
        if ((this.CurrentLayoutContext.Children().Count > 0 && this.CurrentLayoutContext.Owner() is Section && (this.CurrentLayoutContext.Owner() as Section).Columns.Count > 1 && !this.CurrentLayoutContext.Owner().LayoutInfo().IsBalanceRequested() && !this.CurrentLayoutContext.Owner().LayoutInfo().IsColumnsMerged() && (this.CurrentLayoutContext.Owner() as Section).NextSibling != null && (this.CurrentLayoutContext.Owner() as Section).NextSibling is Section && ((this.CurrentLayoutContext.Owner() as Section).NextSibling as Section).BreakCode == SectionBreakType.NoBreak)
            || (this.CurrentLayoutContext.Children().Count > 0 && this.CurrentLayoutContext.Owner() is ElementWrapper && (this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() is Section && ((this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() as Section).Columns.Count > 1 && !this.CurrentLayoutContext.Owner().LayoutInfo().IsBalanceRequested() && !this.CurrentLayoutContext.Owner().LayoutInfo().IsColumnsMerged() && ((this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() as Section).NextSibling != null && ((this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() as Section).NextSibling is Section && (((this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() as Section).NextSibling as Section).BreakCode == SectionBreakType.NoBreak))
        {
            // merge columns only if it follows the pattern
            Section endOfLayoutSection = null;
            if (this.CurrentLayoutContext.Owner() is Section)
            {
                endOfLayoutSection = this.CurrentLayoutContext.Owner() as Section;
            }
            else if (this.CurrentLayoutContext.Owner() is ElementWrapper && (this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() is Section)
            {
                endOfLayoutSection = (this.CurrentLayoutContext.Owner() as ElementWrapper).WrappedElement() as Section;
            }
            // Owner of the context's last child. Columns are merged only when it is the last child
            // object of the section body and at least two items are cached.
            DocumentObject key = this.CurrentLayoutContext.Children().ItemAt(this.CurrentLayoutContext.Children().Count - 1).Owner() as DocumentObject;
            if (endOfLayoutSection != null && key != null && endOfLayoutSection.Body.ChildObjects.IndexOf(key) == (endOfLayoutSection.Body.ChildObjects.Count - 1) && MeasureService().LayoutCache().Items().Count >= 2)
            {
                // From here the steps follow case one, using the width of the layouter's current
                // column.
                float currentColumnsWidth = endOfLayoutSection.Columns[MeasureService().Pagination().Layouter().ColumnNumber() - 1].Width;
                float prfBodyLeaderWidth2 = CurrentLayoutContext.MaxChildWidth();
                float lineWidth;
                if (CurrentLayoutContext.Box().Width >= 1.0f && prfBodyLeaderWidth2 >= 1.0f && CurrentLayoutContext.Box().Width == currentColumnsWidth)
                {
                    lineWidth = CurrentLayoutContext.Box().Width;
                }
                else
                {
                    lineWidth = currentColumnsWidth;
                }
                float totalArea = lineWidth * CurrentLayoutContext.Box().Height;
                List<LayoutItem> verticalPosParagraphHeights = new List<LayoutItem>();
                DocumentElement2 nearestBodyObject = CurrentLayoutContext.Owner();
                PointF verticalPosBoundsLocation = CurrentLayoutContext.Box().Location;
                // Same backward walk as in case one, gathering the trailing run of items from this
                // section and tracking the minimum location.
                int paragraphs = MeasureService().LayoutCache().Items().Count - 1;
                while (paragraphs > 1)
                {
                    DocumentElement2 bodyChild2 = null;
                    LayoutItem boundsAnchorInfo = MeasureService().LayoutCache().Items().ItemAt(paragraphs);
                    if (endOfLayoutSection != GetFirstSection(boundsAnchorInfo, ref bodyChild2))
                    {
                        break;
                    }
                    prfBodyLeaderWidth2 = boundsAnchorInfo.MaxChildWidth();
                    float itemWidth;
                    if (boundsAnchorInfo.Box().Width >= 1.0f && prfBodyLeaderWidth2 >= 1.0f && boundsAnchorInfo.Box().Width == currentColumnsWidth)
                    {
                        itemWidth = boundsAnchorInfo.Box().Width;
                    }
                    else
                    {
                        itemWidth = currentColumnsWidth;
                    }
                    totalArea = totalArea + itemWidth * boundsAnchorInfo.Box().Height;
                    nearestBodyObject = bodyChild2;
                    verticalPosParagraphHeights.Add(boundsAnchorInfo);
                    verticalPosBoundsLocation.X = Math.Min(verticalPosBoundsLocation.X, boundsAnchorInfo.Box().X);
                    verticalPosBoundsLocation.Y = Math.Min(verticalPosBoundsLocation.Y, boundsAnchorInfo.Box().Y);
                    paragraphs--;
                }

                float initialVerticalPos = 0f;
                if (verticalPosParagraphHeights.Count <= 0)
                {
                    initialVerticalPos = CurrentLayoutContext.MaxChildSpan();
                }
                else
                {
                    foreach (LayoutItem item in verticalPosParagraphHeights)
                    {
                        MeasureService().LayoutCache().Items().Remove(item);
                    }
                }

                if (nearestBodyObject != null)
                {
                    // Unlike case one, a fixed 11 is added to the spread height before the maximum
                    // is taken.
                    float endOfColumnVerticalOffset = 11f;
                    float leftIndent = 0f;
                    foreach (Column column in endOfLayoutSection.Columns)
                    {
                        leftIndent += column.Width;
                    }
                    // Example: an area of 80000 over columns totalling 400 gives 200; adding 11
                    // gives 211, and adding 0.75 gives 211.75. With nothing gathered, MaxChildSpan
                    // is used instead if it is larger.
                    float ojg = Math.Max(totalArea / leftIndent + endOfColumnVerticalOffset, initialVerticalPos) + 0.75f;
                    // One column wide at the minimum location. The section is then flagged as
                    // merged rather than balance-applied, with this height stored as its balanced
                    // height.
                    RectangleF outerBounds = new RectangleF(verticalPosBoundsLocation, new SizeF(endOfLayoutSection.Columns[0].Width, ojg));
                    ((DocumentElement2)endOfLayoutSection).LayoutInfo().SetColumnsMerged(true);
                    ((DocumentElement2)endOfLayoutSection).LayoutInfo().SetBalancedHeight(ojg);
                    CurrentPage.Self().PageIndex2(0);
                    MeasureService().Pagination().Layouter().SetColumnNumber(1);
                    MeasureService().Pagination().Layouter().SetColumnOffset(endOfLayoutSection.Columns[0].Width + endOfLayoutSection.Columns[0].Space);
                    ResumeElement = nearestBodyObject;
                    StartElement = nearestBodyObject;
                    this.ResetPosition(0);
                    State = LayoutState.None;
                    // As in case one, framed paragraphs are laid out while the context still
                    // exists; the context is then cleared and layout restarts with the merged
                    // bounds.
                    this.LayoutFramedParagraphs(CurrentLayoutContext, true);
                    CurrentLayoutContext = null;
                    this.RestartLayout(outerBounds);
                }
            }
        }
    }
}
