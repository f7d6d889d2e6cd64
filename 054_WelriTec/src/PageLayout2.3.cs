/*
 * Finds which floating shape region on the page a laid-out element overlaps, and works out the
 * vertical position of text boxes. FindLayoutEntry, IsRegionVisible and IntersectsVisibleRegion
 * all drop shapes that are not visible from the shared Shapes() collection before scanning it, so
 * calling them changes that collection. FindLayoutEntry classifies the element with the private
 * helpers, which walk up its owners to find an enclosing table cell, table or frame.
 * ComputeTextBoxTop picks the point to use and passes it down through ComputeTextBoxPosition and
 * ComputeTextBoxPositionWithFlag to LayoutParagraph.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Fields;
using System.Drawing.Drawing2D;
using WelriTec.Formatting;

internal partial class PageLayout2 : IDisposable
    {
    internal ShapeRegion FindLayoutEntry(RectangleF floatBody, IRenderSurface item)
    {
        // With one frame or none and a compatibility mode other than Word2013, no shape search is
        // done and an empty region is returned.
        if (this.Frames().Count <= 1 && this.PageSetup().Document.Settings.CompatibilityMode != CompatibilityMode.Word2013)
            return new ShapeRegion();

        ShapeRegion rectangleExisted = new ShapeRegion();
        if (this.Shapes().Count <= 0)
            return rectangleExisted;

        // Shapes that are not visible are taken out of the shared collection here, before the
        // loop, so they can never be matched.
        this.Shapes().RemoveNotVisible();
        bool itemIsTextBoxInTable = false;
        bool itemIsTextBox = false;
        Table existTextBoxInTable = null;
        TableCell existTextBoxCellInTable = null;
        // Two flags describe the item: itemIsTextBoxInTable is set when its owning paragraph sits
        // in a table cell, which also fills in the cell and table; itemIsTextBox is set when
        // IsInFrame, IsParagraphFramed or IsTableFramed reports a frame.
        if (item is TextRange)
        {
            itemIsTextBoxInTable = this.ResolveTableCellFromRange(item as TextRange, ref existTextBoxInTable, ref existTextBoxCellInTable);
            itemIsTextBox = this.IsRangeInTableCell(item as TextRange);
        }
        else if (item is FieldLayout)
        {
            itemIsTextBoxInTable = this.ResolveTableCellFromRange((item as FieldLayout).FieldRange() as TextRange, ref existTextBoxInTable, ref existTextBoxCellInTable);
            itemIsTextBox = this.IsRangeInTableCell((item as FieldLayout).FieldRange() as TextRange);
        }
        else if (item is Paragraph)
        {
            itemIsTextBox = this.IsParagraphFramed(item as Paragraph);
        }
        else if (item is Table)
        {
            itemIsTextBox = this.IsTableFramed(item as Table);
        }
        else if (item is ParagraphBase)
        {
            itemIsTextBoxInTable = this.ResolveTableCellFromBase(item as ParagraphBase, ref existTextBoxInTable, ref existTextBoxCellInTable);
            itemIsTextBox = this.IsInFrame(item as ParagraphBase);
        }

        // For a paragraph in a cell, Owner.Owner.Owner goes from cell to row to table.
        if (item is Paragraph && (item as Paragraph).IsInCell)
            existTextBoxInTable = (item as Paragraph).Owner.Owner.Owner as Table;

        // Elements inside a text-box table that sits behind or in front of text do not wrap around
        // shapes, so no region is returned for them.
        if (existTextBoxInTable != null && existTextBoxInTable.IsTextBox)
        {
            if (existTextBoxInTable.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind)
                return rectangleExisted;
            if (existTextBoxInTable.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
                return rectangleExisted;
        }

        foreach (ShapeRegion itemInfo in this.Shapes())
        {
            // Each region is a clone so that intersecting it leaves the shape's own ClipRegion
            // unchanged; the clone is disposed in the finally block even when the loop continues
            // or breaks.
            Region region = itemInfo.ClipRegion.Clone();
            try
            {
                region.Intersect(floatBody);
                // After the intersection, IsVisible is true only if some part of floatBody
                // overlaps the shape, so shapes that do not overlap are skipped.
                if (!region.IsVisible(floatBody))
                    continue;
                if (itemIsTextBox && itemInfo.IsMerged)
                    continue;
                // A shape whose Row() is the very item being placed is skipped so the item is not
                // matched against its own region.
                if (itemInfo.Row() != null && item != null && object.ReferenceEquals(itemInfo.Row(), item))
                    continue;

                bool matched;
                // Three cases decide a match: an item in a cell but not framed matches a locked,
                // unmerged shape in that same cell; an item neither in a cell nor framed matches
                // any shape when there are two or more frames, else only unmerged ones; otherwise
                // both flags must be set and the shape must be locked and merged.
                if (itemIsTextBoxInTable && !itemIsTextBox && itemInfo.IsLocked && !itemInfo.IsMerged
                    && object.ReferenceEquals(itemInfo.Cell, existTextBoxCellInTable))
                    matched = true;
                else if (!itemIsTextBoxInTable && !itemIsTextBox)
                    matched = this.Frames().Count >= 2 || !itemInfo.IsMerged;
                else
                    matched = itemIsTextBoxInTable && itemIsTextBox && itemInfo.IsLocked && itemInfo.IsMerged;

                if (matched)
                {
                    rectangleExisted = itemInfo;
                    // The overlap's scan rectangles, taken with an identity Matrix, are stored on
                    // the matched entry and the first match wins.
                    rectangleExisted.SetRegionScans(region.GetRegionScans(new Matrix()));
                    break;
                }
            }
            finally
            {
                if (region != null) ((IDisposable)region).Dispose();
            }
        }
        return rectangleExisted;
    }
    /// <summary>
    /// Returns true when a shape's clip region overlaps floatBody, its IsLocked equals isTextBox,
    /// and item is an owner somewhere above the shape's Row().
    /// </summary>
    internal bool IsRegionVisible(RectangleF floatBody, IRenderSurface item, bool isTextBox)
    {
        bool isRepeat = false;
        floatBody = new RectangleF(floatBody.X, floatBody.Y, floatBody.Width, floatBody.Height);
        if (this.Shapes().Count > 0)
        {
            this.Shapes().RemoveNotVisible();
            foreach (ShapeRegion temp in this.Shapes())
            {
                Region region = temp.ClipRegion.Clone();
                try
                {
                    region.Intersect(floatBody);
                    if (temp.ClipRegion.IsVisible(floatBody))
                    {
                        // If Row() is not a DocumentObject, IsOwnedBy receives null and this test
                        // fails.
                        if (temp.IsLocked == isTextBox && IsOwnedBy(item, temp.Row() as DocumentObject))
                        {
                            isRepeat = true;
                            break;
                        }
                    }
                }
                finally
                {
                    if (region != null) ((IDisposable)region).Dispose();
                }
            }
        }
        return isRepeat;
    }
    /// <summary>
    /// Walks up the Owner chain starting from itembase's own owner, so itembase itself is never
    /// compared; reaching a null owner gives false.
    /// </summary>
    private bool IsOwnedBy(IRenderSurface existmatch, DocumentObject itembase)
    {
        DocumentObject item = itembase;
        while (item != null)
        {
            if (!object.ReferenceEquals(item.Owner, existmatch))
            {
                item = item.Owner;
                continue;
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns true as soon as any remaining visible shape's clip region overlaps Rect, with no
    /// filter on the kind of element.
    /// </summary>
    internal bool IntersectsVisibleRegion(RectangleF Rect)
    {
        Rect = new RectangleF(Rect.X, Rect.Y, Rect.Width, Rect.Height);
        bool isMatch = false;
        if (this.Shapes().Count > 0)
        {
            this.Shapes().RemoveNotVisible();
            foreach (ShapeRegion temp in this.Shapes())
            {
                Region region = temp.ClipRegion.Clone();
                try
                {
                    region.Intersect(Rect);
                    if (temp.ClipRegion.IsVisible(Rect))
                    {
                        isMatch = true;
                        break;
                    }
                }
                finally
                {
                    if (region != null) ((IDisposable)region).Dispose();
                }
            }
        }
        return isMatch;
    }
    /// <summary>
    /// Returns the entry with the greatest Bounds.Bottom; with bottoms 10, 30, 30 the first 30 is
    /// kept because the comparison is strict. An empty list makes lis[0] throw.
    /// </summary>
    private ShapeRegion DisposeItems(List<ShapeRegion> lis)
    {
        ShapeRegion rectItem = lis[0];
        for (int i = 1; i < lis.Count; i++)
        {
            if (rectItem.Bounds.Bottom < lis[i].Bounds.Bottom)
            {
                rectItem = lis[i];
            }
        }
        return rectItem;
    }
    private bool ResolveTableCellFromRange(WelriTec.Fields.TextRange item, ref Table existTextBoxInTable, ref TableCell existTextBoxCellInTable)
    {
        return this.ResolveTableCellFromBase(item, ref existTextBoxInTable, ref existTextBoxCellInTable);
    }
    /// <summary>
    /// Finds the owning paragraph through Owner, OwnerParagraph or, for a text range,
    /// OwnerEmptyParagraph, in that order of preference. The ref arguments are changed only when
    /// that paragraph is in a cell; otherwise they keep their values.
    /// </summary>
    private bool ResolveTableCellFromBase(WelriTec.Fields.ParagraphBase item, ref WelriTec.Table existTextBoxInTable, ref WelriTec.TableCell existTextBoxCellInTable)
    {
        bool isInCell = false;
        if (item.Owner is Paragraph)
        {
            isInCell = (item.Owner as Paragraph).IsInCell;
            if (isInCell)
            {
                existTextBoxCellInTable = (item.Owner as Paragraph).Owner as TableCell;
                existTextBoxInTable = (item.Owner as Paragraph).Owner.Owner.Owner as Table;
            }
        }
        else if (item.OwnerParagraph != null)
        {
            isInCell = item.OwnerParagraph.IsInCell;
            if (isInCell)
            {
                existTextBoxCellInTable = item.OwnerParagraph.Owner as TableCell;
                existTextBoxInTable = item.OwnerParagraph.Owner.Owner.Owner as Table;
            }
        }
        else if (item is TextRange && (item as TextRange).OwnerEmptyParagraph != null)
        {
            isInCell = (item as TextRange).OwnerEmptyParagraph.IsInCell;
            if (isInCell)
            {
                existTextBoxCellInTable = (item as TextRange).OwnerEmptyParagraph.Owner as TableCell;
                existTextBoxInTable = (item as TextRange).OwnerEmptyParagraph.Owner.Owner.Owner as Table;
            }
        }
        return isInCell;
    }
    private bool IsRangeInTableCell(WelriTec.Fields.TextRange item)
    {
        return this.IsInFrame(item);
    }
    /// <summary>
    /// A paragraph outside a table is framed when its layout parent reports IsFrame; inside a cell,
    /// the enclosing table's FrameFormat decides. With no owning paragraph the result is false.
    /// </summary>
    private bool IsInFrame(WelriTec.Fields.ParagraphBase item)
    {
        Paragraph itemParagraph = item.OwnerParagraph;
        if (itemParagraph == null && item is TextRange)
            itemParagraph = (item as TextRange).OwnerEmptyParagraph;
        if (itemParagraph == null)
            return false;
        if (!itemParagraph.IsInCell)
            return ((itemParagraph as IRenderSurface).Parent() as ParagraphLayout).IsFrame();
        if (itemParagraph.Owner.Owner.Owner is Table)
            return (itemParagraph.Owner.Owner.Owner as IFloatingObject).FrameFormat().IsFrame;
        return false;
    }
    /// <summary>
    /// Checks the paragraph's own layout first, so a framed paragraph counts as framed even inside
    /// a cell; only when that fails and the paragraph is in a cell does the table's IsFrame decide.
    /// </summary>
    private bool IsParagraphFramed(Paragraph item)
    {
        if (item == null)
        {
            return false;
        }
        else
        {
            if (((item as IRenderSurface).Parent() as ParagraphLayout).IsFrame())
                return true;
            else if (!item.IsInCell)
                return false;
            else if ((item.Owner.Owner.Owner as Table).IsFrame)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Only OwnerParagraph is consulted here, so a text range known only by OwnerEmptyParagraph
    /// gives false.
    /// </summary>
    private bool IsBaseFramed(WelriTec.Fields.ParagraphBase item)
    {
        if (item.OwnerParagraph != null)
        {
            Paragraph itemParagraph = item.OwnerParagraph;
            return IsParagraphFramed(itemParagraph);
        }
        return false;
    }
    private bool IsTableFramed(Table item)
    {
        if (item == null)
        {
            return false;
        }
        else
        {
            if (item.IsFrame)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// ptinner keeps the caller's point while pt.Y is replaced by the body region's top when a
    /// region is given.
    /// </summary>
    internal float ComputeTextBoxTop(WelriTec.Documents.Paragraph item, LayoutContainer bodyRegion, PointF pt, RenderContext reader, WelriTec.Formatting.TextBoxFormat TextBoxFormat)
    {
        PointF ptinner = pt;
        if (bodyRegion != null)
        {
            pt.Y = bodyRegion.GetTop();
        }

        // Behind and InFrontOfText boxes pass the adjusted pt as both points; every other wrapping
        // style passes the original point as the inner one.
        if (TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind)
        {
            return ComputeTextBoxPosition(item, pt, reader, pt);
        }
        else if (TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText)
        {
            return ComputeTextBoxPosition(item, pt, reader, pt);
        }
        else
        {
            return ComputeTextBoxPosition(item, pt, reader, ptinner);
        }
    }
    /// <summary>
    /// The lowerY value that the layout reports is discarded; callers that need it use
    /// ComputeTextBoxPositionWithFlag.
    /// </summary>
    internal float ComputeTextBoxPosition(Paragraph item, PointF pt, RenderContext reader, PointF ptinner)
    {
        bool lowerY = false;
        return ComputeTextBoxPositionWithFlag(item, pt, reader, ptinner, ref lowerY);
    }
    /// <summary>
    /// Passes lowerY by reference so LayoutParagraph can set it, and passes null as its last
    /// argument.
    /// </summary>
    internal float ComputeTextBoxPositionWithFlag(Paragraph item, PointF pt, RenderContext reader, PointF ptinner, ref bool lowerY)
    {
        return LayoutParagraph(item, pt, reader, ptinner, ref lowerY, null);
    }
    }
