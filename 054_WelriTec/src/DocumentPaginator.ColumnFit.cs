/*
 * Helpers for a paginator that track column-fit records, collect block heights, place header and
 * footer blocks and pull floating pictures and frames into range. Column records live in three
 * lists, FloatPositions (heights), FloatFlags (break markers) and FloatSpacings (offsets), which
 * are always inserted at the same index so they stay aligned. AddColumnRecord and
 * HandleBreakElement add records, and ComputeColumnFit reduces them to PendingSpacing and
 * ContinuesFromPrevious. LayoutHeader runs PositionFloatingObjects before ApplyFloatingBounds,
 * because the second one reads the dictionary the first one fills.
 */
using System;

internal partial class DocumentPaginator : System.IDisposable {

    /// <summary>
    /// Refreshes the page fields of every page from startIndex to the end, using the current
    /// section's index. A startIndex at or past Pages.Count does nothing.
    /// </summary>
    private void ApplyItems(int startIndex)
    {
        for (int i = startIndex; i < Pages.Count; i++) {
            PageLayoutCalculator page = Pages[i];
            page.UpdatePageFields((currentSection as IHasIdentity).Identity().GetIndex(), true);
        }
    }

    /// <summary>
    /// For footnotes, RestartSection sets the number to 0, RestartPage leaves it as it is, and any
    /// other rule sets it to startNumber. For endnotes, only RestartSection resets the number to 0,
    /// and startNumber is ignored.
    /// </summary>
    private void ApplyNoteOptions(bool isFootnote, int startNumber)
    {
        WelriTec.FootEndnoteOptions options;
        if (isFootnote) {
            options = (GetSection() as WelriTec.Section).FootnoteOptions;
            options.ApplyBase((document as WelriTec.Document).FootnoteOptions);
            if (options.RestartRule == WelriTec.FootnoteRestartRule.RestartSection) {
                CurrentPage.SetFootnoteNumber(0);
                return;
            }
            if (options.RestartRule != WelriTec.FootnoteRestartRule.RestartPage) {
                CurrentPage.SetFootnoteNumber(startNumber);
            }
            return;
        }
        options = (GetSection() as WelriTec.Section).EndnoteOptions;
        options.ApplyBase((document as WelriTec.Document).EndnoteOptions);
        if (options.RestartRule == WelriTec.FootnoteRestartRule.RestartSection) {
            CurrentPage.SetEndnoteNumber(0);
        }
    }

    /// <summary>
    /// Returns false unless a section is given and it is new. Sets isCompleted either way, which
    /// later sends HandleBreakElement down its short path.
    /// </summary>
    private bool AddColumnRecord(WelriTec.Interface.ISection section, LayoutBlock node, bool isNewSection)
    {
        if (section == null || !isNewSection) {
            return false;
        }
        bool found = false;
        isCompleted = true;
        float savedOffset = ColumnOffset;
        columnIndex = 0;
        ColumnOffset = 0f;
        // The last set flag wins, and columnIndex is one-based. For flags [false, true, true],
        // columnIndex becomes 3 and ColumnOffset becomes FloatSpacings[2]. With no flag set, both
        // stay 0 and the earlier offset is dropped.
        for (int i = 0; i < FloatFlags.Count; i++) {
            if (FloatFlags[i]) {
                columnIndex = i + 1;
                ColumnOffset = FloatSpacings[i];
                found = true;
            }
        }
        // Appends an unflagged record holding the node height and the offset from before the scan,
        // then recomputes the fit.
        if (found) {
            System.Drawing.RectangleF bounds = node.GetBounds();
            FloatPositions.Insert(FloatPositions.Count, bounds.Height);
            FloatFlags.Insert(FloatFlags.Count, false);
            FloatSpacings.Insert(FloatSpacings.Count, savedOffset);
            ComputeColumnFit();
        }
        return found;
    }

    /// <summary>
    /// Takes the short path when there are fewer than two header/footer nodes, no break, or the
    /// column work is already completed. In that case it returns hasBreak only when keepResult is
    /// set.
    /// </summary>
    private bool HandleBreakElement(LayoutBlock node, bool hasBreak, bool keepResult)
    {
        if (GetActiveItem().HeaderFooterNodes().Count < 2 || !hasBreak || isCompleted) {
            if (!keepResult) {
                return false;
            }
            return hasBreak;
        }
        // Walks down to the deepest last descendant, so that only the final element of the block
        // decides whether it ends in a break.
        LayoutBlock last = node;
        while (last.Children().Count != 0) {
            last = last.Children().GetAt(last.Children().Count - 1);
        }
        if (!(last.Owner() is WelriTec.Break)) {
            // columnIndex is one-based, so columnIndex - 1 is that record's slot. Inserting there
            // shifts the existing entries right in all three lists.
            FloatPositions.Insert(columnIndex - 1, node.GetBounds().Height);
            FloatFlags.Insert(columnIndex - 1, false);
            FloatSpacings.Insert(columnIndex - 1, ColumnOffset);
            return false;
        }
        WelriTec.Break breakElement = last.Owner() as WelriTec.Break;
        // Breaks other than page or column breaks return false and add no record.
        if (breakElement.BreakType != WelriTec.Documents.BreakType.PageBreak
            && breakElement.BreakType != WelriTec.Documents.BreakType.ColumnBreak) {
            return false;
        }
        FloatPositions.Insert(columnIndex - 1, node.GetBounds().Height);
        FloatFlags.Insert(columnIndex - 1, true);
        FloatSpacings.Insert(columnIndex - 1, ColumnOffset);
        // A page break sets the flag true, and a column break sets it false.
        ContinuesFromPrevious = breakElement.BreakType == WelriTec.Documents.BreakType.PageBreak;
        return true;
    }

    /// <summary>
    /// PendingSpacing is the largest recorded height, capped at columnWidth, and it is 0 when there
    /// are no records. For columnWidth 200 and positions [50, 300, 120], the capped values are 50,
    /// 200 and 120, so the result is 200.
    /// </summary>
    private void ComputeColumnFit()
    {
        PendingSpacing = 0f;
        foreach (float position in FloatPositions) {
            PendingSpacing = System.Math.Max(PendingSpacing, System.Math.Min(columnWidth, position));
        }
        // With contentWidth 40, PendingSpacing 150 and columnWidth 200, the sum is 40 + 150 + 10 =
        // 200, which meets the width. This method only ever sets the flag to true.
        if (contentWidth + PendingSpacing + 10f >= columnWidth) {
            ContinuesFromPrevious = true;
        }
    }

    void IPageLayoutVisitor.Visit(LayoutBlock node)
    {
        // The visited node's own height goes into accumulatedHeight. Its children are not
        // type-checked here, because CollectHeights inspects their children.
        accumulatedHeight += node.GetBounds().Height;
        for (int i = 0; i < node.Children().Count; i++) {
            CollectHeights(node.Children().GetAt(i));
        }
    }

    private void CollectHeights(LayoutBlock node)
    {
        for (int i = 0; i < node.Children().Count; i++) {
            LayoutBlock child = node.Children().GetAt(i);
            object element = child.Owner();
            // Only paragraphs and tables count. Other element types are skipped without being
            // recursed into.
            if (!(element is WelriTec.Documents.Paragraph) && !(element is WelriTec.Table)) {
                continue;
            }
            // An absolutely positioned table adds its whole height to floatOffsets, which is
            // created on first use, instead of adding the heights of its parts.
            if (element is WelriTec.Table && (element as ITableModel).Layout().UseAbsolutePosition) {
                if (floatOffsets == null) {
                    floatOffsets = new System.Collections.Generic.List<float>();
                }
                floatOffsets.Add(child.GetBounds().Height);
                continue;
            }
            for (int j = 0; j < child.Children().Count; j++) {
                elementHeights.Insert(elementHeights.Count, child.Children().GetAt(j).GetBounds().Height);
            }
        }
    }

    /// <summary>
    /// Returns the index of the narrowest column, and the strict comparison keeps the first one on
    /// a tie. Widths [200, 150, 150] give 1. At least one column must exist.
    /// </summary>
    private int FindNarrowColumn()
    {
        int index = 0;
        float width = GetSection().Columns[0].Width;
        for (int i = 1; i < GetSection().Columns.Count; i++) {
            if (GetSection().Columns[i].Width < width) {
                index = i;
                width = GetSection().Columns[i].Width;
            }
        }
        return index;
    }

    private int FindWidestColumn()
    {
        int index = 0;
        float width = GetSection().Columns[0].Width;
        for (int i = 1; i < GetSection().Columns.Count; i++) {
            if (GetSection().Columns[i].Width > width) {
                index = i;
                width = GetSection().Columns[i].Width;
            }
        }
        return index;
    }

    /// <summary>
    /// Both rectangles are fetched only while no header/footer node is registered. Otherwise both
    /// are Empty and the method returns false.
    /// </summary>
    internal bool GetHeaderFooterRects(out System.Drawing.RectangleF headerRect, out System.Drawing.RectangleF bodyRect)
    {
        bodyRect = GetActiveItem().HeaderFooterNodes().Count != 0 ? System.Drawing.RectangleF.Empty : GetActiveItem().GetBodyBounds();
        headerRect = GetActiveItem().HeaderFooterNodes().Count != 0 ? System.Drawing.RectangleF.Empty : GetActiveItem().GetHeaderRectangle();
        return !bodyRect.Equals(System.Drawing.RectangleF.Empty);
    }

    /// <summary>
    /// The node is registered first. If its bottom passes the page bottom (page height minus bottom
    /// margin, for example 792 - 72 = 720), its height is cut down to the children that fit.
    /// </summary>
    internal void LayoutFooter(LayoutBlock node)
    {
        GetActiveItem().HeaderFooterNodes().AddNode(node);
        System.Drawing.RectangleF bounds = node.GetBounds();
        float pageBottom = GetActiveItem().GetPageSetup().PageSize.Height - GetActiveItem().GetPageSetup().Margins.Bottom;
        if (FloatComparer.Compare(bounds.Bottom, pageBottom, 0.005f) > 0) {
            node.Bounds(new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(bounds.Width, SumBlockHeights(node))));
        }
    }

    /// <summary>
    /// Returns 0 for a null node or for one that does not pass the page bottom. Otherwise it sums
    /// child heights in order and stops at the first child whose bottom reaches the page bottom.
    /// For children with bottoms 650 and 750 and a limit of 720, only the first child's height
    /// counts.
    /// </summary>
    private float SumBlockHeights(LayoutBlock node)
    {
        float total = 0f;
        if (node == null) {
            return total;
        }
        System.Drawing.RectangleF bounds = node.GetBounds();
        float pageBottom = GetActiveItem().GetPageSetup().PageSize.Height - GetActiveItem().GetPageSetup().Margins.Bottom;
        if (FloatComparer.Compare(bounds.Bottom, pageBottom, 0.005f) <= 0) {
            return total;
        }
        foreach (LayoutBlock child in node.Children()) {
            bounds = child.GetBounds();
            pageBottom = GetActiveItem().GetPageSetup().PageSize.Height - GetActiveItem().GetPageSetup().Margins.Bottom;
            if (FloatComparer.Compare(bounds.Bottom, pageBottom, 0.005f) >= 0) {
                break;
            }
            total += bounds.Height;
        }
        return total;
    }

    /// <summary>
    /// Rectangles are produced only when exactly one header/footer node is registered.
    /// </summary>
    internal bool GetFooterRects(out System.Drawing.RectangleF footerRect, out System.Drawing.RectangleF bodyRect)
    {
        bodyRect = GetActiveItem().HeaderFooterNodes().Count != 1 ? System.Drawing.RectangleF.Empty : GetActiveItem().GetBodyRectangleWithGutter();
        footerRect = GetActiveItem().HeaderFooterNodes().Count != 1 ? System.Drawing.RectangleF.Empty : GetActiveItem().GetFooterRectangle();
        return !bodyRect.Equals(System.Drawing.RectangleF.Empty);
    }

    internal void LayoutHeader(LayoutBlock node)
    {
        ApplyWrappingRules(node);
        // The node is moved up by its own height, and the same shift is then applied to the
        // floating objects so they stay in line with it.
        float shift = -node.GetBounds().Height;
        node.Move(0d, shift, true);
        node.ComputeFooterRegion(GetActiveItem().GetPageSetup());
        GetActiveItem().HeaderFooterNodes().AddNode(node);
        KeepObjectOnPage(node);
        OffsetFloatingObjects(shift);
        // At version 12 and above, floating objects are not clamped.
        if (GetActiveItem().GetVersion() >= 12) {
            return;
        }
        // The top is read after the move and KeepObjectOnPage, so clamping uses the final
        // position.
        float top = node.GetBounds().Top;
        float footerDistance = GetActiveItem().GetPageSetup().FooterDistance;
        System.Collections.Generic.Dictionary<WelriTec.Fields.DocPicture, System.Drawing.RectangleF> pictureBounds =
            new System.Collections.Generic.Dictionary<WelriTec.Fields.DocPicture, System.Drawing.RectangleF>();
        PositionFloatingObjects(node, top, footerDistance, pictureBounds);
        ApplyFloatingBounds(pictureBounds);
    }

    /// <summary>
    /// Walks all descendants depth-first, filling one shared dictionary. A null dictionary is
    /// replaced only for this call and its recursion.
    /// </summary>
    private void PositionFloatingObjects(LayoutBlock node, float top, float footerDistance, System.Collections.Generic.Dictionary<WelriTec.Fields.DocPicture, System.Drawing.RectangleF> pictureBounds)
    {
        if (node == null) {
            return;
        }
        if (pictureBounds == null) {
            pictureBounds = new System.Collections.Generic.Dictionary<WelriTec.Fields.DocPicture, System.Drawing.RectangleF>();
        }
        for (int i = 0; i < node.Children().Count; i++) {
            LayoutBlock child = node.Children().GetAt(i);
            if (child == null) {
                continue;
            }
            object element = child.Owner();
            if (element is WelriTec.Fields.DocPicture) {
                WelriTec.Fields.DocPicture picture = element as WelriTec.Fields.DocPicture;
                // Only pictures that wrap text and are anchored vertically to a line or paragraph
                // are clamped.
                if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
                    && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                    && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline
                    && (picture.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Line
                        || picture.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Paragraph)) {
                    System.Drawing.RectangleF rect = child.GetBounds();
                    // Objects only move up, so that their bottom does not pass top +
                    // footerDistance. With top 700, footerDistance 36 and height 50, the limit is
                    // 686: a picture at Y 690 moves to 686, and one at Y 600 stays.
                    float y = System.Math.Min(rect.Y, top + footerDistance - rect.Height);
                    child.Bounds(new System.Drawing.RectangleF(new System.Drawing.PointF(rect.X, y), rect.Size));
                    rect = child.GetBounds();
                    if (!pictureBounds.ContainsKey(picture)) {
                        // Stores the clamped bounds grown by the picture's wrap distances on each
                        // side. Only the first entry per picture is kept.
                        pictureBounds.Add(picture, new System.Drawing.RectangleF(rect.X - picture.WrapDistanceLeft, rect.Y - picture.WrapDistanceTop, rect.Width + picture.WrapDistanceLeft + picture.WrapDistanceRight, rect.Height + picture.WrapDistanceBottom + picture.WrapDistanceTop));
                    }
                }
            } else if (element is WelriTec.Documents.Paragraph && (element as WelriTec.Documents.Paragraph).Format.IsFrame) {
                WelriTec.Documents.Paragraph paragraph = element as WelriTec.Documents.Paragraph;
                // Frames anchored to text are clamped in the same way but moved with Move, which
                // also carries their content.
                if (paragraph.Format.FrameVerticalAnchor == WelriTec.Documents.FrameVertAnchor.Text) {
                    System.Drawing.RectangleF rect = child.GetBounds();
                    float y = System.Math.Min(rect.Y, top + footerDistance - rect.Height);
                    float offset = y - child.GetBounds().Y;
                    if (offset != 0f) {
                        child.Move(0d, offset, false);
                    }
                }
            }
            // Recursion continues even after an object is clamped, so nested pictures and frames
            // are handled as well.
            PositionFloatingObjects(child, top, footerDistance, pictureBounds);
        }
    }

    /// <summary>
    /// Copies each recorded padded rectangle onto the wrapped floating shape whose parent is that
    /// picture. Shapes without a recorded picture keep their bounds.
    /// </summary>
    private void ApplyFloatingBounds(System.Collections.Generic.Dictionary<WelriTec.Fields.DocPicture, System.Drawing.RectangleF> pictureBounds)
    {
        if (GetActiveItem().FloatingShapes.Count <= 0) {
            return;
        }
        if (pictureBounds == null || pictureBounds.Count <= 0) {
            return;
        }
        foreach (WrapShape cell in GetActiveItem().FloatingShapes) {
            if (!cell.IsWrapped) {
                continue;
            }
            IHasIdentity owner = cell.Parent as IHasIdentity;
            if (!(owner is WelriTec.Fields.DocPicture)) {
                continue;
            }
            WelriTec.Fields.DocPicture picture = owner as WelriTec.Fields.DocPicture;
            if (!pictureBounds.ContainsKey(picture)) {
                continue;
            }
            System.Drawing.RectangleF rect = pictureBounds[picture];
            // The clip region is cleared so that the shape is not clipped to its old area.
            cell.Bounds = new System.Drawing.RectangleF(rect.Location, rect.Size);
            cell.ClipRegion = null;
        }
    }
}
