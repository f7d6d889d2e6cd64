/*
 * Keeps the page's header and footer drawing-object lists and its floating wrap shapes, and
 * answers layout questions about them. The add and remove helpers keep each drawing object in a
 * list at most once, and they drop the first entry tied to a given layout box. The measurement
 * methods read the first and second boxes in bordersStore to find the body bottom, the lowest
 * non-wrapping table and the remaining page height. The hit tests sort FloatingObjects() in place,
 * then intersect each shape's clip region with a rectangle, so the first match in sorted order
 * wins.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutEngine : IDisposable
{
    /// <summary>
    /// Removes only the first footer object whose entry Equals box; returning right after RemoveAt
    /// keeps the cached count and index from going stale.
    /// </summary>
    internal void RemoveMatchingEntry(LayoutBox box)
    {
        int count = FooterObjects().Count;
        for (int i = 0; i < count; i++)
        {
            DrawingObject item = FooterObjects()[i];
            if (item.GetEntry().Equals(box))
            {
                FooterObjects().RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Finds the first floating shape whose Parent is the very object that is box's element, and
    /// drops it from both FloatingObjects() and ActiveFloats(); the immediate return makes removing
    /// inside the for loop harmless.
    /// </summary>
    internal void UnlinkFromOwner(LayoutBox box)
    {
        for (int i = 0; i < FloatingObjects().Count; i++)
        {
            if (ReferenceEquals(FloatingObjects()[i].Parent, box.GetElement()))
            {
                WrapShape item = FloatingObjects()[i];
                FloatingObjects().Remove(item);
                if (ActiveFloats().Contains(item))
                {
                    ActiveFloats().Remove(item);
                }
                return;
            }
        }
    }

    /// <summary>
    /// The Contains check keeps each item in HeaderObjects() at most once.
    /// </summary>
    internal void AddIfAbsent(DrawingObject item)
    {
        if (!HeaderObjects().Contains(item))
        {
            HeaderObjects().Add(item);
        }
    }

    /// <summary>
    /// Like RemoveMatchingEntry but on HeaderObjects(), and matching by reference identity rather
    /// than Equals.
    /// </summary>
    internal void RemoveFromAlternate(LayoutBox box)
    {
        int count = HeaderObjects().Count;
        for (int i = 0; i < count; i++)
        {
            DrawingObject item = HeaderObjects()[i];
            if (ReferenceEquals(item.GetEntry(), box))
            {
                HeaderObjects().RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// The Contains check keeps each item in FooterObjects() at most once.
    /// </summary>
    internal void AddIfAbsentPrimary(DrawingObject item)
    {
        if (!FooterObjects().Contains(item))
        {
            FooterObjects().Add(item);
        }
    }

    /// <summary>
    /// Returns 0 when there is no border box or the first one has zero height; otherwise returns
    /// its bottom edge, e.g. Y 700 with height 50 gives 750.
    /// </summary>
    internal float GetFirstBodyBottom()
    {
        if (bordersStore.Count == 0)
        {
            return 0f;
        }
        RectangleF bounds = bordersStore.GetItem(0).GetBounds();
        if (bounds.Height == 0f)
        {
            return 0f;
        }
        return bordersStore.GetItem(0).GetBounds().Bottom;
    }

    /// <summary>
    /// Expects bordersStore to hold at least one box whose element is a HeaderFooter; compatibility
    /// mode 15 defers to GetFirstBodyBottom.
    /// </summary>
    internal float GetLowestTableBottom()
    {
        HeaderFooter headerFooter = bordersStore.GetItem(0).GetElement() as HeaderFooter;
        if (headerFooter.Document.Settings.GetCompatibilityMode() == 15)
        {
            return GetFirstBodyBottom();
        }
        // Starting at 0 makes a box with no children yield 0; child bottoms 120, 300 and a
        // text-wrapped table at 500 give 300, because wrapped tables are skipped.
        float bottom = 0f;
        foreach (LayoutBox child in bordersStore.GetItem(0).GetChildren())
        {
            if (child.GetElement() is Table && (child.GetElement() as Table).TableFormat.WrapTextAround)
            {
                continue;
            }
            bottom = Math.Max(bottom, child.GetBounds().Bottom);
        }
        return bottom;
    }

    /// <summary>
    /// Uses the second border box and returns 0 when it is missing or empty (non-positive height
    /// and no children). Otherwise it returns the page height minus its top, e.g. 792 − 720 = 72.
    /// </summary>
    internal float GetRemainingPageHeight()
    {
        if (bordersStore.Count <= 1)
        {
            return 0f;
        }
        RectangleF bounds = bordersStore.GetItem(1).GetBounds();
        if (bounds.Height <= 0f && bordersStore.GetItem(1).GetChildren().Count <= 0)
        {
            return 0f;
        }
        return pageSetup.PageSize.Height - bounds.Top;
    }

    /// <summary>
    /// Returns the greatest bottom among floating shapes, leaving out shapes whose Parent is widget
    /// itself; with no shapes the result is 0.
    /// </summary>
    internal float GetMaxItemBottom(ILayoutWidget widget)
    {
        float bottom = 0f;
        if (FloatingObjects().Count > 0)
        {
            FloatingObjects().Sort();
            foreach (WrapShape item in FloatingObjects())
            {
                if (widget != null && item.Parent != null && ReferenceEquals(widget, item.Parent))
                {
                    continue;
                }
                bottom = Math.Max(bottom, item.Bounds.Bottom);
            }
        }
        return bottom;
    }

    /// <summary>
    /// Returns an empty WrapShape rather than null, so callers always get an object. With one or
    /// no border box the search is skipped, except in compatibility mode 15.
    /// </summary>
    internal WrapShape FindContainingItem(RectangleF rect, ILayoutWidget widget)
    {
        if (Borders().Count <= 1 && SectionPageSetup().Document.Settings.GetCompatibilityMode() != 15)
        {
            return new WrapShape();
        }

        WrapShape result = new WrapShape();
        if (FloatingObjects().Count <= 0)
        {
            return result;
        }

        FloatingObjects().Sort();
        // The widget type sets the flags: inTable for a text run inside a table cell, inFrame for
        // content inside a frame; the resolvers fill table and cell through ref.
        bool inTable = false;
        bool inFrame = false;
        Table table = null;
        TableCell cell = null;

        if (widget is TextRange)
        {
            inTable = TryGetTableCell(widget as TextRange, ref table, ref cell);
            inFrame = IsTextRangeInFrame(widget as TextRange);
        }
        else if (widget is RunWrapper)
        {
            inTable = TryGetTableCell((widget as RunWrapper).GetRun() as TextRange, ref table, ref cell);
            inFrame = IsTextRangeInFrame((widget as RunWrapper).GetRun() as TextRange);
        }
        else if (widget is Paragraph)
        {
            inFrame = IsParagraphInFrame(widget as Paragraph);
        }
        else if (widget is Table)
        {
            inFrame = IsFrameTable(widget as Table);
        }
        else if (widget is ParagraphBase)
        {
            inTable = ResolveTableCell(widget as ParagraphBase, ref table, ref cell);
            inFrame = IsInTableFrame(widget as ParagraphBase);
        }

        // For a paragraph in a cell, the table three owners up serves only the text-box check
        // below; inTable stays false for a Paragraph.
        if (widget is Paragraph && (widget as Paragraph).IsInCell)
        {
            table = (widget as Paragraph).Owner.Owner.Owner as Table;
        }

        // A text-box table set behind or in front of text causes no wrapping, so the empty shape
        // is returned.
        if (table != null && table.IsTextBox)
        {
            TextWrappingStyle wrapping = table.TextBoxFormat.TextWrappingStyle;
            if (wrapping == TextWrappingStyle.Behind || wrapping == TextWrappingStyle.InFrontOfText)
            {
                return result;
            }
        }

        foreach (WrapShape item in FloatingObjects())
        {
            // Cloning keeps Intersect from changing the shape's own clip region, and using
            // disposes the clone.
            using (Region region = item.ClipRegion.Clone())
            {
                region.Intersect(rect);
                if (!region.IsVisible(rect))
                {
                    continue;
                }
                if (inFrame && item.IsAnchored)
                {
                    continue;
                }
                if (item.Parent != null && widget != null && ReferenceEquals(item.Parent, widget))
                {
                    continue;
                }

                // Matches when an in-table, non-frame widget meets an enabled, unanchored shape in
                // the same cell; when plain text meets any shape with two or more borders, or only
                // unanchored shapes with fewer; or when widget content is both in a table and a
                // frame and meets an enabled anchored shape.
                bool matches;
                if (inTable && !inFrame && item.IsEnabled == inTable && !item.IsAnchored && item.Cell == cell)
                {
                    matches = true;
                }
                else if (Borders().Count >= 2 && !inTable && !inFrame)
                {
                    matches = true;
                }
                else if (Borders().Count < 2 && !item.IsAnchored && !inTable && !inFrame)
                {
                    matches = true;
                }
                else
                {
                    matches = inTable && inFrame && item.IsEnabled && item.IsAnchored;
                }

                if (matches)
                {
                    result = item;
                    // Rectangles receives the scans of the intersected region under an identity
                    // matrix, which are the parts of rect that the shape covers.
                    result.Rectangles = region.GetRegionScans(new Matrix());
                    return result;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// True on the first shape whose clip region is visible in rect, whose IsEnabled equals inTable
    /// and whose parent chain has widget as an owner.
    /// </summary>
    internal bool IntersectsVisibleItem(RectangleF rect, ILayoutWidget widget, bool inTable)
    {
        bool found = false;
        rect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        if (FloatingObjects().Count > 0)
        {
            FloatingObjects().Sort();
            foreach (WrapShape item in FloatingObjects())
            {
                using (Region region = item.ClipRegion.Clone())
                {
                    region.Intersect(rect);
                    if (item.ClipRegion.IsVisible(rect)
                        && item.IsEnabled == inTable
                        && IsDescendantOf(widget, item.Parent as DocumentObject))
                    {
                        found = true;
                        break;
                    }
                }
            }
        }
        return found;
    }

    /// <summary>
    /// Tests current.Owner rather than current, so widget must be a strict ancestor of obj; a null
    /// obj gives false.
    /// </summary>
    private bool IsDescendantOf(ILayoutWidget widget, DocumentObject obj)
    {
        for (DocumentObject current = obj; current != null; current = current.Owner)
        {
            if (ReferenceEquals(current.Owner, widget))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True as soon as any floating shape's clip region is visible within rect.
    /// </summary>
    internal bool IntersectsAnyVisible(RectangleF rect)
    {
        bool found = false;
        rect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        if (FloatingObjects().Count > 0)
        {
            FloatingObjects().Sort();
            foreach (WrapShape item in FloatingObjects())
            {
                using (Region region = item.ClipRegion.Clone())
                {
                    region.Intersect(rect);
                    if (item.ClipRegion.IsVisible(rect))
                    {
                        found = true;
                        break;
                    }
                }
            }
        }
        return found;
    }

    /// <summary>
    /// Returns the shape with the greatest bottom, and the earlier one on ties, e.g. bottoms 100,
    /// 250, 250 pick the second; items must not be empty.
    /// </summary>
    private WrapShape ClearObjects(List<WrapShape> items)
    {
        WrapShape lowest = items[0];
        for (int i = 1; i < items.Count; i++)
        {
            if (lowest.Bounds.Bottom < items[i].Bounds.Bottom)
            {
                lowest = items[i];
            }
        }
        return lowest;
    }

    /// <summary>
    /// Delegates to ResolveTableCell, which fills table and cell.
    /// </summary>
    private bool TryGetTableCell(TextRange range, ref Table table, ref TableCell cell)
    {
        return ResolveTableCell(range, ref table, ref cell);
    }
}
