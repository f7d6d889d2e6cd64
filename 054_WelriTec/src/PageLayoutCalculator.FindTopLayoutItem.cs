/*
 * Decides which floating wrap shapes lie over a given rectangle and, for text boxes, where their
 * vertical position is computed. FindTopLayoutItem, HasVisibleItemAt and HasVisibleItems each sort
 * FloatingShapes, then clip a copy of each shape's region to the rectangle and test it.
 * FindTopLayoutItem first classifies the owner element: whether it sits in a table cell and
 * whether it belongs to a frame. It then returns the first shape that matches those facts,
 * together with the scan rectangles of the overlap. The text box position methods all pass through
 * to LayoutParagraph.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using System.Drawing.Drawing2D;
using WelriTec.Formatting;

internal partial class PageLayoutCalculator : IDisposable
{
    /// <summary>
    /// Returns an empty WrapShape when nothing applies. Otherwise it returns the first sorted
    /// floating shape whose clip region overlaps bounds and whose anchoring and cell fit the owner,
    /// with Rectangles set to the overlap.
    /// </summary>
    internal WrapShape FindTopLayoutItem(RectangleF bounds, LayoutElement2 owner)
    {
        WrapShape result;

        // With at most one header/footer entry, the search runs only when the compatibility mode
        // equals 15.
        if (this.HeaderFooters.Count <= 1 && this.Layout.Document.Settings.GetCompatibilityMode() != 15)
        {
            return new WrapShape();
        }

        result = new WrapShape();
        if (this.FloatingShapes.Count <= 0)
            return result;

        // The collection is sorted before enumerating, so the sort order decides which overlap
        // is found first.
        this.FloatingShapes.SortShapes();
        bool blnOwnFlg = false;
        bool rightocaccess = false;
        Table table = null;
        TableCell cell = null;

        // Only the first branch whose type test passes runs. blnOwnFlg is true when the owner's
        // paragraph is in a table cell, which also fills table and cell. rightocaccess is true
        // when the owner belongs to a frame.
        if (owner is TextRange)
        {
            blnOwnFlg = this.ResolveTextRangeCell(owner as TextRange, ref table, ref cell);
            rightocaccess = this.IsTextRangeInFrame(owner as TextRange);
        }
        else if (owner is TextSegment)
        {
            blnOwnFlg = this.ResolveTextRangeCell((owner as TextSegment).GetSourceItem() as TextRange, ref table, ref cell);
            rightocaccess = this.IsTextRangeInFrame((owner as TextSegment).GetSourceItem() as TextRange);
        }
        else if (owner is Paragraph)
        {
            rightocaccess = this.IsParagraphInFrameTable(owner as Paragraph);
        }
        else if (owner is Table)
        {
            rightocaccess = this.IsFrameTable(owner as Table);
        }
        else if (owner is ParagraphBase)
        {
            blnOwnFlg = this.ResolveParagraphCell(owner as ParagraphBase, ref table, ref cell);
            rightocaccess = this.IsInFrame(owner as ParagraphBase);
        }

        // For a paragraph in a cell, the table is found three Owner levels up. A Paragraph owner
        // fills no cell, so cell stays null.
        if (owner is Paragraph && (owner as Paragraph).IsInCell)
        {
            table = (owner as Paragraph).Owner.Owner.Owner as Table;
        }

        // Text boxes wrapped behind or in front of text take part in no wrapping, so no shape is
        // reported.
        if (table != null && table.IsTextBox)
        {
            TextWrappingStyle style = table.TextBoxFormat.TextWrappingStyle;
            if (style == TextWrappingStyle.Behind || style == TextWrappingStyle.InFrontOfText)
                return result;
        }

        foreach (WrapShape r in this.FloatingShapes)
        {
            // The clip region is cloned so that Intersect does not change the shape's own region.
            // The clone is disposed after each pass.
            using (Region region = r.ClipRegion.Clone())
            {
                region.Intersect(bounds);
                // IsVisible is true when any part of bounds lies inside the clipped region.
                if (!region.IsVisible(bounds))
                    continue;
                if (rightocaccess && r.IsAnchored)
                    continue;
                if (r.Parent != null && owner != null && r.Parent == owner)
                    continue;

                bool match;
                // The first rule that holds decides the match. Example: with two header/footers
                // and an owner that is neither in a cell nor in a frame, the second rule matches
                // any overlapping shape. With one header/footer, that shape also has to be
                // unanchored. A shape in a cell matches only if it is enabled, unanchored and in
                // the same cell.
                if (blnOwnFlg && !rightocaccess && r.IsEnabled == blnOwnFlg && !r.IsAnchored && r.Cell == cell)
                    match = true;
                else if (this.HeaderFooters.Count >= 2 && !blnOwnFlg && !rightocaccess)
                    match = true;
                else if (this.HeaderFooters.Count < 2 && !r.IsAnchored && !blnOwnFlg && !rightocaccess)
                    match = true;
                else
                    match = blnOwnFlg && rightocaccess && r.IsEnabled && r.IsAnchored;

                if (match)
                {
                    result = r;
                    using (Matrix identity = new Matrix())
                        result.Rectangles = region.GetRegionScans(identity);
                    return result;
                }
            }
        }

        return result;
    }
    /// <summary>
    /// True when a sorted floating shape overlaps bounds, has IsEnabled equal to enabled and has a
    /// Parent that IsOwnedBy ties to owner. It stops at the first hit.
    /// </summary>
    internal bool HasVisibleItemAt(RectangleF bounds, LayoutElement2 owner, bool enabled)
    {
        bool flag = false;
        bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        if (this.FloatingShapes.Count > 0)
        {
            this.FloatingShapes.SortShapes();
            foreach (WrapShape r in this.FloatingShapes)
            {
                using (Region region = r.ClipRegion.Clone())
                {
                    region.Intersect(bounds);
                    if (region.IsVisible(bounds) && r.IsEnabled == enabled && this.IsOwnedBy(owner, r.Parent as DocumentObject))
                    {
                        flag = true;
                        break;
                    }
                }
            }
        }
        return flag;
    }
    /// <summary>
    /// Walks from item up the Owner chain and returns true when owner is the Owner of item or of
    /// any of its ancestors. A null item gives false.
    /// </summary>
    private bool IsOwnedBy(LayoutElement2 owner, DocumentObject item)
    {
        for (DocumentObject o = item; o != null; o = o.Owner)
        {
            if (o.Owner == owner)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Same overlap test as HasVisibleItemAt, but with no check of the enabled state or the owner.
    /// </summary>
    internal bool HasVisibleItems(RectangleF bounds)
    {
        bool flag = false;
        bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        if (this.FloatingShapes.Count > 0)
        {
            this.FloatingShapes.SortShapes();
            foreach (WrapShape r in this.FloatingShapes)
            {
                using (Region region = r.ClipRegion.Clone())
                {
                    region.Intersect(bounds);
                    if (region.IsVisible(bounds))
                    {
                        flag = true;
                        break;
                    }
                }
            }
        }
        return flag;
    }

    /// <summary>
    /// Returns the item whose Bounds.Bottom is greatest, keeping the earlier item on ties. For
    /// bottoms 10, 30, 30 it returns the second item. An empty list throws, because items[0] is
    /// read first.
    /// </summary>
    private WrapShape DisposeItems(List<WrapShape> items)
    {
        WrapShape r = items[0];
        int i = 1;
        while (i < items.Count)
        {
            if (r.Bounds.Bottom < items[i].Bounds.Bottom) r = items[i]; i++;
        }
        return r;
    }

    private bool ResolveTextRangeCell(TextRange range, ref Table table, ref TableCell cell)
    {
        return this.ResolveParagraphCell(range, ref table, ref cell);
    }
    /// <summary>
    /// Tries three sources for the paragraph in turn: the item's Owner when that is a Paragraph,
    /// then OwnerParagraph, then a TextRange's OwnerEmptyParagraph. It sets cell and table only
    /// when that paragraph is in a cell; otherwise they keep their earlier values.
    /// </summary>
    private bool ResolveParagraphCell(ParagraphBase item, ref Table table, ref TableCell cell)
    {
        bool flag = false;
        if ((item.Owner as Paragraph) != null)
        {
            flag = (item.Owner as Paragraph).IsInCell;
            if (flag)
            {
                cell = (item.Owner as Paragraph).Owner as TableCell;
                table = (item.Owner as Paragraph).Owner.Owner.Owner as Table;
            }
        }
        else if (item.OwnerParagraph != null)
        {
            flag = item.OwnerParagraph.IsInCell;
            if (flag)
            {
                cell = item.OwnerParagraph.Owner as TableCell;
                table = item.OwnerParagraph.Owner.Owner.Owner as Table;
            }
        }
        else if (item is TextRange)
        {
            if (((TextRange)item).OwnerEmptyParagraph != null)
            {
                flag = ((TextRange)item).OwnerEmptyParagraph.IsInCell;
                if (flag)
                {
                    cell = ((TextRange)item).OwnerEmptyParagraph.Owner as TableCell;
                    table = ((TextRange)item).OwnerEmptyParagraph.Owner.Owner.Owner as Table;
                }
            }
        }
        return flag;
    }
    private bool IsTextRangeInFrame(TextRange range)
    {
        return this.IsInFrame(range);
    }
    /// <summary>
    /// For a paragraph in a cell, the frame flag comes from the enclosing table's layout. Outside a
    /// cell it comes from the paragraph's own layout info. With no paragraph found, the answer is
    /// false.
    /// </summary>
    private bool IsInFrame(ParagraphBase item)
    {
        Paragraph ownerPara = item.OwnerParagraph;
        if (ownerPara == null && item is TextRange)
            ownerPara = ((TextRange)item).OwnerEmptyParagraph;

        if (ownerPara != null)
        {
            if (ownerPara.IsInCell)
            {
                // The cast to Table is checked before host is used, so host is only read when the
                // owner is a Table.
                ITableModel host = ownerPara.Owner.Owner.Owner as ITableModel;
                if (!(ownerPara.Owner.Owner.Owner is Table))
                    return false;
                return host.Layout().IsFrame;
            }
            else
            {
                return (((LayoutElement2)ownerPara).GetLayoutInfo() as ParagraphLayoutInfo).IsFrame;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// A paragraph counts when its own layout marks it as a frame, or when its enclosing table is a
    /// frame.
    /// </summary>
    private bool IsParagraphInFrameTable(WelriTec.Documents.Paragraph paragraph)
    {
        if (paragraph == null)
            return false;
        if ((((LayoutElement2)paragraph).GetLayoutInfo() as ParagraphLayoutInfo).IsFrame)
            return true;
        if (paragraph.IsInCell)
            return (paragraph.Owner.Owner.Owner as Table).IsFrame;
        return false;
    }

    private bool IsOwnerParagraphInFrame(ParagraphBase item)
    {
        if (item.OwnerParagraph != null)
        {
            Paragraph wordPara = item.OwnerParagraph;
            return this.IsParagraphInFrameTable(wordPara);
        }
        return false;
    }
    private bool IsFrameTable(Table table)  // 判断table是否是frame。
    {
        if (table == null)
            return false;
        return table.IsFrame;
    }

    /// <summary>
    /// p keeps the caller's position before Y is replaced by the layout top. PointF is a struct, so
    /// that change is not seen by the caller. Behind and in-front text boxes take the adjusted
    /// point as origin; other wrapping styles keep the original point.
    /// </summary>
    internal float ComputeTextBoxY(WelriTec.Documents.Paragraph paragraph, ParagraphLayoutInfo layout, PointF position, FontResolver layouter, TextBoxFormat format)
    {
        PointF p = position;
        if (layout != null)
            position.Y = layout.GetTop();
        if (format.TextWrappingStyle == TextWrappingStyle.Behind || format.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
        {
            return this.ComputeTextBoxPosition(paragraph, position, layouter, position);
        }
        else
        {
            return this.ComputeTextBoxPosition(paragraph, position, layouter, p);
        }
    }

    /// <summary>
    /// Runs the flagged version and discards the flag it returns.
    /// </summary>
    internal float ComputeTextBoxPosition(WelriTec.Documents.Paragraph paragraph, PointF position, FontResolver layouter, PointF origin)
    {
        bool a = false; 
        return this.ComputeTextBoxPositionWithFlag(paragraph, position, layouter, origin, ref a);
    }
    
    /// <summary>
    /// Calls LayoutParagraph with a null last argument.
    /// </summary>
    internal float ComputeTextBoxPositionWithFlag(WelriTec.Documents.Paragraph paragraph, PointF position, FontResolver layouter, PointF origin, ref bool flag)
    {
        return this.LayoutParagraph(paragraph, position, layouter, origin, ref flag, null);
    }
}
