/*
 * Adjusts paragraph vertical offsets around breaks, lays out wrapped tables, strips floating
 * items, footnotes and frame paragraphs from a page, and computes the vertical space taken by
 * header and footer. The removal helpers take a flag choosing the target: true means the current
 * page, false means the second-to-last entry in the page list. They walk the layout tree
 * recursively and stop descending at each node they remove. The offset changes all move a
 * paragraph's Y onto the top of the current page geometry bounds.
 */
using System;
using System.Drawing;

internal partial class BodyLayoutPass : LayoutBase2
{
    /// <summary>
    /// Resets vertical offsets so that content following a break starts at the top of the available
    /// bounds.
    /// </summary>
    private void AdjustBreakSpacing(IHasIdentity A_0)
    {
        if (A_0 is WelriTec.Documents.Paragraph)
        {
            (A_0.Identity() as ParagraphLayoutInfo).SetBreakAdjusted(true);
            // A plain cell paragraph takes its Y from its own bounds measured within the page
            // bounds. Any other paragraph is pinned to the page top.
            if (IsPlainCellParagraph(A_0 as WelriTec.Documents.Paragraph))
            {
                RectangleF bounds = this.GetObjectBounds((WelriTec.DocumentObject)(A_0 as WelriTec.Documents.Paragraph), PageGeometry.GetBounds());
                (A_0.Identity() as ParagraphLayoutInfo).SetOffsetY(bounds.Y);
            }
            else
            {
                ParagraphLayoutInfo info = A_0.Identity() as ParagraphLayoutInfo;
                RectangleF pageBounds = PageGeometry.GetBounds();
                info.SetOffsetY(pageBounds.Y);
            }
        }

        // Only holders whose content is a paragraph go on to the break and region checks below.
        if (!(A_0 is ParagraphHolder))
        {
            return;
        }

        ParagraphHolder holder = A_0 as ParagraphHolder;
        if (!(holder.GetContent() is WelriTec.Documents.Paragraph))
        {
            return;
        }

        WelriTec.Documents.Paragraph c = holder.GetContent() as WelriTec.Documents.Paragraph;
        int d = c.ChildObjects.Count;
        // The index points at the last child before the trailing offset. With 5 children and an
        // offset of 1 it is index 3. The count check keeps that index from going negative.
        if (d > holder.GetTrailingOffset()
            && c.ChildObjects[d - 1 - holder.GetTrailingOffset()].DocumentObjectType == WelriTec.Documents.DocumentObjectType.Break)
        {
            WelriTec.DocumentObject e = c.ChildObjects[d - 1 - holder.GetTrailingOffset()];
            WelriTec.Break a = e as WelriTec.Break;
            if (a.BreakType == WelriTec.Documents.BreakType.PageBreak || a.BreakType == WelriTec.Documents.BreakType.ColumnBreak)
            {
                ParagraphLayoutInfo breakInfo = c.LayoutData as ParagraphLayoutInfo;
                RectangleF breakBounds = PageGeometry.GetBounds();
                breakInfo.SetOffsetY(breakBounds.Y);
            }

            // Any break at that position ends the method; only page and column breaks move the
            // offset.
            return;
        }

        // The clamp below applies only when the current page has exactly two regions.
        if (MeasureService().GetCurrentPage().GetRegions().Count != 2)
        {
            return;
        }

        float top = (c.LayoutData as ParagraphLayoutInfo).GetOffsetY();
        RectangleF currentBounds = PageGeometry.GetBounds();
        if (top > currentBounds.Y)
        {
            ParagraphLayoutInfo paragraphInfo = c.LayoutData as ParagraphLayoutInfo;
            RectangleF limitBounds = PageGeometry.GetBounds();
            paragraphInfo.SetOffsetY(limitBounds.Y);
        }
    }

    /// <summary>
    /// Tries a direct table layout first and falls back to the remaining cases when it fails.
    /// </summary>
    protected virtual void ProcessWrappedTable(LayoutBase2 A_0)
    {
        // The owner is set before any attempt so that every later branch sees it.
        this.layoutOwner = A_0.GetLayoutOwner();
        if (TryLayoutTable(A_0))
        {
            return;
        }

        if (LayoutContext.GetElement() is WelriTec.TableCell)
        {
            WelriTec.Table a = (LayoutContext.GetElement() as WelriTec.TableCell).OwnerRow.OwnerTable;

            // A wrapped table that must not break has all its children laid out here, and the
            // state is left unchanged.
            if (a.DontBreakWrappedTables && a.TableFormat.WrapTextAround)
            {
                LayoutChildren(A_0);
                return;
            }
        }

        // With nothing after this content, layout is finished.
        if (!hasFollowingContent)
        {
            state = LayoutState.Complete;
            return;
        }

        // Recurses on the range returned by FindFieldRange, then flags the current paragraph info
        // and marks the layout as partial so it continues later.
        ProcessWrappedTable(this.FindFieldRange());
        ParagraphLayoutInfo b = GetCurrentLayoutInfo() as ParagraphLayoutInfo;
        if (b != null)
        {
            SetLayoutFlags(A_0, b);
        }

        state = LayoutState.Partial;
    }

    /// <summary>
    /// True only for a break whose owning paragraph exists and lies inside a table cell.
    /// </summary>
    private bool IsBreakInCell(IHasIdentity A_0)
    {
        if (A_0 is WelriTec.Break)
        {
            WelriTec.Break breakObj = A_0 as WelriTec.Break;
            WelriTec.Interface.IParagraph paragraph;

            if (breakObj.OwnerParagraph != null)
            {
                paragraph = breakObj.OwnerParagraph;
                if (paragraph.IsInCell)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private void ReleaseFloatingRegions(LayoutNode A_0, bool A_1)
    {
        foreach (LayoutNode item in A_0.GetChildren())
        {
            // Floating means a text-box table placed behind or in front of text, or a picture that
            // is not inline.
            bool floatingTable = (item.GetElement() is WelriTec.Table)
                && (item.GetElement() as WelriTec.Table).IsTextBox
                && ((item.GetElement() as WelriTec.Table).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind
                    || (item.GetElement() as WelriTec.Table).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText);
            bool floatingPicture = (item.GetElement() is WelriTec.Fields.DocPicture)
                && (item.GetElement() as WelriTec.Fields.DocPicture).TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline;

            // Only non-floating nodes are searched further, so the children of a removed node are
            // left as they are.
            if (!floatingTable && !floatingPicture)
            {
                ReleaseFloatingRegions(item, A_1);
                continue;
            }

            // The node leaves both the placed-region and pending-region lists of the chosen page.
            if (A_1)
            {
                MeasureService().GetCurrentPage().RemoveRegion(item);
                MeasureService().GetCurrentPage().RemovePendingRegion(item);
            }
            else
            {
                MeasureService().GetPages()[MeasureService().GetPages().Count - 2].RemoveRegion(item);
                MeasureService().GetPages()[MeasureService().GetPages().Count - 2].RemovePendingRegion(item);
            }
        }
    }

    private void DetachFootnotes(LayoutNode A_0, bool A_1)
    {
        foreach (LayoutNode item in A_0.GetChildren())
        {
            if (!(item.GetElement() is WelriTec.Fields.Footnote))
            {
                DetachFootnotes(item, A_1);
            }
            else
            {
                // Removing a footnote from the earlier page also lowers the current page's
                // footnote count by one. Removing it from the current page leaves the count
                // unchanged.
                if (!A_1)
                {
                    MeasureService().GetPages()[MeasureService().GetPages().Count - 2].RemoveFootnoteLayout(item);
                    PageLayoutCalculator page = MeasureService().GetCurrentPage();
                    page.SetFootnoteCount(page.GetFootnoteCount() - 1);
                    continue;
                }

                MeasureService().GetCurrentPage().RemoveFootnoteLayout(item);
            }
        }
    }

    private void DetachFrameParagraphs(LayoutNode A_0, bool A_1)
    {
        foreach (LayoutNode item in A_0.GetChildren())
        {
            // Frame paragraphs are unregistered from the chosen page without searching their
            // children.
            if ((item.GetElement() is WelriTec.Documents.Paragraph) && (item.GetElement() as WelriTec.Documents.Paragraph).Format.IsFrame)
            {
                if (A_1)
                {
                    MeasureService().GetCurrentPage().UnregisterItem(item);
                }
                else
                {
                    MeasureService().GetPages()[MeasureService().GetPages().Count - 2].UnregisterItem(item);
                }
            }
            else
            {
                // Any child that is not a frame paragraph has its floating regions released from
                // the same page as chosen by A_1.
                ReleaseFloatingRegions(item, A_1);
            }
        }
    }

    /// <summary>
    /// Returns the header-side top plus the footer-side bottom, or 0 when the current page has
    /// fewer than two regions.
    /// </summary>
    private float ComputeContentOffset()
    {
        float a = 0f, d;
        if (MeasureService().GetCurrentPage().GetRegions().Count < 2)
        {
            return a;
        }

        PageLayoutCalculator g = MeasureService().GetCurrentPage();
        // With more than two regions, the top comes from the current layout area rather than from
        // the header.
        if (g.GetRegions().Count > 2)
        {
            RectangleF c = LayoutContext.GetArea();
            a = c.Top;
        }
        else
        {
            // Uses the larger of header bottom and top margin. A header bottom of 90 against a 72
            // margin gives 90.
            float b = g.GetHeaderBottom();
            if (b > g.GetPageSetup().Margins.Top)
            {
                a = b;
            }
            else
            {
                a = g.GetPageSetup().Margins.Top;
            }
        }

        // Adds the larger of footer offset and bottom margin. Continuing the example, a footer
        // offset of 50 against a 72 margin adds 72, for a result of 162.
        d = g.GetFooterOffset();
        if (d > g.GetPageSetup().Margins.Bottom)
        {
            a += d;
            return a;
        }

        a += g.GetPageSetup().Margins.Bottom;
        return a;
    }
}
