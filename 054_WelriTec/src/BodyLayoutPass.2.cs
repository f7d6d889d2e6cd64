/*
 * Lays out a run of body content: it first decides whether a paragraph's spacing is kept when
 * layout starts at the top of a column, then builds flow items one by one and lays each out as a
 * child. Inline items are first moved around floating obstacles on the current page. Each
 * placement narrows both the layout area (through UpdateBounds) and the local currentBounds, so
 * later items start from the adjusted region. The loop ends when no item is left or a child leaves
 * the Continue state, and then the section columns are laid out. TryAdjustLineBreak lets text that
 * follows a clearing line break skip below an obstacle.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class BodyLayoutPass : LayoutBase2
{
    public override LayoutNode LayoutPageBreak(RectangleF currentBounds)
    {
        // Starts true and can only be cleared inside the multi-column branch below, so
        // single-column pages always keep spacing.
        bool keepSpacing = true;
        if (this.GetOwner().GetCurrentPage() != null && this.GetOwner().GetCurrentPage().GetColumns().Count >= 2)
        {
            RectangleF firstColumn = this.GetOwner().GetCurrentPage().GetColumns().GetItem(0).GetBounds();
            // The page counts as at column top when the bounds begin exactly where the first
            // column ends or exactly at the top margin.
            if (firstColumn.Bottom == currentBounds.Top || this.GetOwner().GetCurrentPage().GetPageSetup().Margins.Top == currentBounds.Top)
            {
                this.GetOwner().GetCurrentPage().SetAtColumnTop(true);
            }

            // Content in a table cell, reached directly or through a ParagraphHolder, skips the
            // spacing adjustment entirely.
            TableCell ownerCell = null;
            if (this.CurrentObject is TableCell)
            {
                ownerCell = this.CurrentObject as TableCell;
            }
            else if (this.CurrentObject is ParagraphHolder && (this.CurrentObject as ParagraphHolder).GetContent() is TableCell)
            {
                ownerCell = (this.CurrentObject as ParagraphHolder).GetContent() as TableCell;
            }

            if (ownerCell == null)
            {
                bool atColumnTop = false;
                // This test uses more than two columns, unlike the two-or-more test above, so one
                // page with exactly two columns falls through to the single-page branch.
                if (this.GetOwner().GetPages().Count > 1 || this.GetOwner().GetCurrentPage().GetColumns().Count > 2)
                {
                    RectangleF columnBounds = this.GetOwner().GetCurrentPage().GetColumns().GetItem(0).GetBounds();
                    // Example: margin top 72, current top 72, first column bottom 50 gives true.
                    // Math.Abs makes a margin of -72 match a top of 72 as well.
                    atColumnTop = columnBounds.Bottom == currentBounds.Top
                        || (Math.Abs(this.GetOwner().GetCurrentPage().GetPageSetup().Margins.Top) == currentBounds.Top
                            && Math.Abs(this.GetOwner().GetCurrentPage().GetPageSetup().Margins.Top) > columnBounds.Bottom);
                }

                if (atColumnTop)
                {
                    // At a column top spacing is dropped, unless the paragraph starts a section
                    // with a pending break (not through a holder), lies in a cell, or has a page
                    // or column break before it.
                    keepSpacing = false;
                    Paragraph paragraph = null;
                    if (this.CurrentObject is Paragraph)
                    {
                        paragraph = this.CurrentObject as Paragraph;
                    }
                    else if (this.CurrentObject is ParagraphHolder && (this.CurrentObject as ParagraphHolder).GetContent() is Paragraph)
                    {
                        paragraph = (this.CurrentObject as ParagraphHolder).GetContent() as Paragraph;
                    }

                    if (this.CurrentObject != null && paragraph != null)
                    {
                        bool startsSection = paragraph.IsStartOfSection
                            && (this.CurrentObject.GetSettings() as ParagraphFormat2).IsSectionBreakPending()
                            && !(this.CurrentObject is ParagraphHolder);
                        if (startsSection || paragraph.IsInCell || paragraph.Format.PageBreakBefore
                            || (paragraph.FormatData as ParagraphFormat2).HasColumnBreakBefore())
                        {
                            keepSpacing = true;
                        }
                    }
                }
                else if (this.GetOwner().GetPages().Count == 1)
                {
                    // Only a direct Paragraph is checked here. A section start with automatic
                    // spacing before drops its spacing.
                    Paragraph paragraph = this.CurrentObject as Paragraph;
                    if (paragraph != null && paragraph.IsStartOfSection && paragraph.Format.BeforeAutoSpacing)
                    {
                        keepSpacing = false;
                    }
                }
            }
        }

        // Both Prepare overloads get the same flag: one takes the full bounds, the other only
        // their location.
        this.Prepare(currentBounds, keepSpacing);
        this.Prepare(currentBounds.Location, keepSpacing);
        while (true)
        {
            // A null item means the flow has nothing left to place.
            LayoutBase2 item = this.BuildFlowItem();
            if (item == null)
            {
                // Outside a section end the state is left as it was. Inside, a page break on the
                // previous paragraph (when the result belongs to a Section) or on a
                // last-in-section current paragraph asks for a new page.
                if (this.IsSectionEnd)
                {
                    bool breakAfterPrevious = this.ResultNode.GetOwnerObject() is Section
                        && this.PreviousObject != null
                        && this.PreviousObject is Paragraph
                        && this.PreviousObject.GetSettings() is ParagraphFormat2
                        && (this.PreviousObject.GetSettings() as ParagraphFormat2).HasPageBreak();
                    bool breakAfterCurrent = this.ResultNode.GetOwnerObject() is Paragraph
                        && this.ResultNode.GetOwnerObject().GetSettings() is ParagraphFormat2
                        && (this.ResultNode.GetOwnerObject().GetSettings() as ParagraphFormat2).HasPageBreak()
                        && (this.ResultNode.GetOwnerObject().GetSettings() as ParagraphFormat2).IsLastInSection();
                    if (breakAfterPrevious || breakAfterCurrent)
                    {
                        this.State = LayoutState.NewPage;
                    }
                    else
                    {
                        this.State = LayoutState.Done;
                    }
                }

                break;
            }

            item.Prepare(this.GetContext());
            // Only these inline kinds go through obstacle placement. Floating pictures and shapes
            // go straight to LayoutChild.
            bool inlineItem = item.GetEntity() is TextRange
                || item.GetEntity() is FieldWrapper
                || item.GetEntity() is BookmarkStart
                || item.GetEntity() is BookmarkEnd
                || item.GetEntity() is Break
                || (item.GetEntity() is DocPicture && (item.GetEntity() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
                || (item.GetEntity() is ShapeObject && (item.GetEntity() as ShapeObject).TextWrappingStyle == TextWrappingStyle.Inline);
            if (inlineItem)
            {
                SizeF itemSize = this.MeasureItemSize(item);
                bool isShape = item.GetEntity() is DocPicture || item.GetEntity() is ShapeObject;
                // A picture or shape probes with its own width, other items with the full area
                // width. Example: area 400 wide and picture 120x80 gives a 120x80 probe at the
                // area's location.
                float lineWidth = isShape ? itemSize.Width : this.GetArea().GetBounds().Width;
                Paragraph ownerParagraph = item.GetEntity() is ParagraphBase ? (item.GetEntity() as ParagraphBase).OwnerParagraph : null;
                RectangleF lineBounds = new RectangleF(this.GetArea().GetBounds().Location, new SizeF(lineWidth, itemSize.Height));
                CellLayout obstacle = this.GetOwner().GetCurrentPage().FindObstacle(lineBounds, item.GetEntity());
                float lineTop = this.GetArea().GetBounds().Location.Y;
                // Wrap flags are reset first so values from an earlier pass don't carry over when
                // no obstacle is hit.
                item.GetEntity().GetSettings().SetWrapped(false);
                item.GetEntity().GetSettings().SetWrapBottom(float.MinValue);
                // Each time the area is moved below an obstacle, the line is rebuilt at the new
                // area location and searched again.
                while (this.TryAdjustLineBreak(item, currentBounds, ref obstacle))
                {
                    lineBounds = new RectangleF(this.GetArea().GetBounds().Location, lineBounds.Size);
                    obstacle = this.GetOwner().GetCurrentPage().FindObstacle(lineBounds, item.GetEntity());
                }

                ////Move the line around the floating obstacles until it fits.
                while (!obstacle.Bounds().IsEmpty)
                {
                    // When no wrap region is found, the obstacle is replaced with a new CellLayout
                    // and the loop condition is tested again.
                    RectangleF wrapBounds = this.ComputeWrapRegion(obstacle, this.GetArea().GetBounds(), currentBounds, ownerParagraph, isShape, lineBounds.Height, lineTop);
                    if (wrapBounds.IsEmpty)
                    {
                        obstacle = new CellLayout();
                        continue;
                    }

                    // The wrapped flag and the obstacle's bottom are recorded on the item's
                    // settings. The area and currentBounds are narrowed so that later regions and
                    // the child layout use them.
                    item.GetEntity().GetSettings().SetWrapped(true);
                    ISettings settings = item.GetEntity().GetSettings();
                    settings.SetWrapBottom(obstacle.Bounds().Bottom);
                    this.UpdateBounds(wrapBounds);
                    currentBounds = wrapBounds;
                    // A region that does not start left of the obstacle keeps the line size.
                    // Otherwise a shape keeps its width, unless the obstacle wraps Left and the
                    // area is at least 18 wide (tolerance 0.005), where it takes the area width.
                    // Text takes the region's width.
                    if (!(wrapBounds.Left < obstacle.Bounds().Left))
                    {
                        lineBounds = new RectangleF(wrapBounds.Location, lineBounds.Size);
                    }
                    else if (isShape)
                    {
                        if (obstacle.Style().GetWrapType() == TextWrappingType.Left
                            && FloatComparer.Compare(this.GetArea().GetBounds().Width, 18f, 0.005f) >= 0)
                        {
                            lineWidth = this.GetArea().GetBounds().Width;
                        }

                        lineBounds = new RectangleF(wrapBounds.Location, new SizeF(lineWidth, lineBounds.Height));
                    }
                    else
                    {
                        lineBounds = new RectangleF(wrapBounds.Location, new SizeF(wrapBounds.Width, lineBounds.Height));
                    }

                    // The next region is computed from the obstacle's bottom as the new line top.
                    lineTop = obstacle.Bounds().Bottom;
                    obstacle = this.GetOwner().GetCurrentPage().FindObstacle(lineBounds, item.GetEntity());
                }
            }

            // The child shares this pass's line index and area, so its layout continues from the
            // adjusted bounds.
            item.GetCursor().SetLineIndex(this.GetCursor().GetLineIndex());
            item.GetOwner().SetArea(this.GetArea());
            this.LayoutChild(item);
            this.FinishChild(item);
            // Any state other than Continue, as set while laying out the child, stops the flow.
            if (this.GetState() != LayoutState.Continue)
            {
                break;
            }
        }

        // Runs however the loop ended, before the result node is returned.
        this.LayoutSectionColumns();
        return this.ResultNode;
    }

    /// <summary>
    /// Returns true only for a TextRange that meets an obstacle and follows a LineBreak whose
    /// ClearType is All. The break is looked up as the previous sibling, then as the owner
    /// paragraph's last item, then as the owner empty paragraph's last item.
    /// </summary>
    private bool TryAdjustLineBreak(LayoutBase2 item, RectangleF currentBounds, ref CellLayout obstacle)
    {
        if (obstacle.Bounds().IsEmpty || !(item.GetEntity() is TextRange))
        {
            return false;
        }

        TextRange range = item.GetEntity() as TextRange;
        if (!(range.PreviousSibling is Break) && !range.IsAddForBreak)
        {
            return false;
        }

        Break lineBreak = range.PreviousSibling as Break;
        if (lineBreak == null && range.OwnerParagraph != null)
        {
            lineBreak = range.OwnerParagraph.LastItem as Break;
        }

        if (lineBreak == null && range.OwnerEmptyParagraph != null)
        {
            lineBreak = range.OwnerEmptyParagraph.LastItem as Break;
        }

        if (lineBreak == null || lineBreak.BreakType != BreakType.LineBreak || lineBreak.ClearType != ScanState.All)
        {
            return false;
        }

        ////The break clears the obstacle, so the remaining area starts below it.
        RectangleF remaining = new RectangleF(
            currentBounds.X,
            obstacle.Bounds().Bottom,
            currentBounds.Width,
            currentBounds.Height - (obstacle.Bounds().Bottom - currentBounds.Top));
        // Example: current top 100, height 500, obstacle bottom 250 gives a remaining area from
        // 250 with height 350, at the same X and width.
        this.UpdateBounds(remaining);
        obstacle = new CellLayout();
        return true;
    }
}
