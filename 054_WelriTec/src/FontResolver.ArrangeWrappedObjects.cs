using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Drawing;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
    /// <summary>
    /// Climbs the Owner chain to the nearest Section or TableCell, and returns null if neither is
    /// found.
    /// </summary>
    private WelriTec.DocumentObject FindAncestorBlock(WelriTec.DocumentObject obj)
    {
        while ((obj != null) && !(obj is WelriTec.Section) && !(obj is WelriTec.TableCell))
        {
            obj = obj.Owner;
        }
        return obj;
    }

    internal bool IsLeadingLineBreak(LayoutBlock node)
    {
        if (node == null)
        {
            return false;
        }
        // Only the first child's items are examined; a node without children cannot start with a
        // break.
        if (node.Children().Count <= 0)
        {
            return false;
        }
        for (int i = 0; i < node.Children().ItemAt(0).Children().Count; i++)
        {
            LayoutBlock item = node.Children().ItemAt(0).Children().ItemAt(i);
            WelriTec.Break lineBreak = item.Owner() as WelriTec.Break;
            // A non-line break (page or column) outside a table cell that comes before any visible
            // content marks the line as starting with a break.
            if ((lineBreak != null) && (lineBreak.BreakType != WelriTec.Documents.BreakType.LineBreak) && !lineBreak.OwnerParagraph.IsInCell)
            {
                return true;
            }
            System.Drawing.RectangleF f = item.Bounds();
            // Widths are rounded to two decimals, so near-zero items and other breaks do not end
            // the search.
            if ((Math.Round((double) f.Width, 2) > 0.0) && (item.Owner() != null) && !(item.Owner() is WelriTec.Break))
            {
                return false;
            }
        }
        return false;
    }

    internal void ArrangeWrappedObjects(LayoutBlock node)
    {
        if (node == null)
        {
            return;
        }
        System.Drawing.RectangleF bounds;
        WelriTec.Section section;
        float shift = 0f;
        int groupStart = 0;
        bool groupClosed = true;
        for (int index = 0; index < node.Children().Count; index++)
        {
            TabStopLayout tab = node.Children().ItemAt(index).Owner().GetLayoutInfo() as TabStopLayout;
            bool inGroup = (node.Children().ItemAt(index).TabAlignment == WelriTec.Documents.TabJustification.Right) && (tab == null);
            // The first pass handles items whose itn() is const_2. A group needs a preceding item
            // (index >= 1) because the width of the item at groupStart - 1 is rewritten.
            if (inGroup && groupClosed && (index >= 1))
            {
                groupStart = index;
                groupClosed = false;
                TabStopLayout previousTab = node.Children().ItemAt(index - 1).Owner().GetLayoutInfo() as TabStopLayout;
                if (previousTab == null)
                {
                    shift = 0f;
                }
                else
                {
                    int lastIndex = this.FindLastItemIndex(node, groupStart);
                    float groupWidth = node.Children().ItemAt(lastIndex).Bounds().Right - node.Children().ItemAt(groupStart).Bounds().X;
                    section = this.CurrentParagraph.GetOwnerSection();
                    int compatibility = section.Document.Settings.zje();
                    float rightEdge = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
                    // From compatibility level 15 on, a tab stop past the right edge of the text
                    // area is clamped so the gap it reserves ends at that edge.
                    if ((compatibility >= 15) && (previousTab.currentStop.Position > rightEdge))
                    {
                        previousTab.Margin = rightEdge - node.Children().ItemAt(groupStart).Bounds().X;
                    }
                    // A non-zero Margin on the tab overrides the distance from the group start to
                    // the tab stop position.
                    float space = (previousTab.Margin != 0f) ? previousTab.Margin : (previousTab.currentStop.Position - node.Children().ItemAt(groupStart).Bounds().X);
                    // The tab item is widened to fill the gap when the group fits inside the
                    // space, or when the group already reaches the right edge. For example, space
                    // 40 and group width 25 give a tab width of 15 and a shift of 15.
                    if ((Math.Round((double) groupWidth, 2) <= Math.Round((double) space, 2)) || (Math.Round((double) rightEdge) <= Math.Round((double) node.Children().ItemAt(lastIndex).Bounds().Right)))
                    {
                        shift = ((space - groupWidth) >= 0f) ? (space - groupWidth) : 0f;
                        bounds = node.Children().ItemAt(groupStart - 1).Bounds();
                        node.Children().ItemAt(groupStart - 1).Bounds(new System.Drawing.RectangleF(bounds.X, bounds.Y, shift, bounds.Height));
                    }
                    else if (space > 0f)
                    {
                        shift = space;
                        bounds = node.Children().ItemAt(groupStart - 1).Bounds();
                        node.Children().ItemAt(groupStart - 1).Bounds(new System.Drawing.RectangleF(bounds.X, bounds.Y, shift, bounds.Height));
                    }
                    else
                    {
                        shift = 0f;
                    }
                }
            }
            bool isLast = index == (node.Children().Count - 1);
            if (!inGroup || isLast)
            {
                // Every item from groupStart through index is moved by the current shift, so the
                // order matters: shift must be final before the group closes.
                while (groupStart <= index)
                {
                    LayoutBlock item = node.Children().ItemAt(groupStart);
                    if ((item.TabAlignment == WelriTec.Documents.TabJustification.Right) && !(item.Owner().GetLayoutInfo() is TabStopLayout))
                    {
                        WelriTec.Fields.DocPicture picture = item.Owner() as WelriTec.Fields.DocPicture;
                        // Pictures placed in front of or behind text keep their position and are
                        // not moved with the group.
                        if ((picture == null) || ((picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText) && (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)))
                        {
                            bounds = item.Bounds();
                            item.Bounds(new System.Drawing.RectangleF(bounds.X + shift, bounds.Y, bounds.Width, bounds.Height));
                        }
                    }
                    groupClosed = true;
                    groupStart++;
                }
            }
            // A tab that ends the line and has no content after it is stretched to reach its own
            // stop position.
            if (isLast && (tab != null) && (tab.currentStop.Justification == WelriTec.Documents.TabJustification.Right))
            {
                bounds = node.Children().ItemAt(index).Bounds();
                node.Children().ItemAt(index).Bounds(new System.Drawing.RectangleF(bounds.X, bounds.Y, tab.currentStop.Position - bounds.X, bounds.Height));
            }
        }
        groupClosed = true;
        groupStart = 0;
        // The second pass repeats this for const_1 items, centring the group on the tab stop: it
        // shifts by the space minus half the group width.
        for (int index = 0; index < node.Children().Count; index++)
        {
            TabStopLayout tab = node.Children().ItemAt(index).Owner().GetLayoutInfo() as TabStopLayout;
            bool inGroup = (node.Children().ItemAt(index).TabAlignment == WelriTec.Documents.TabJustification.Centered) && (tab == null);
            if (inGroup && groupClosed)
            {
                groupStart = index;
                groupClosed = false;
                shift = 0f;
                // As in the first pass, a group is shifted only when the item before it carries a
                // TabStopLayout.
                if ((index > 0) && (node.Children().ItemAt(index - 1).Owner().GetLayoutInfo() is TabStopLayout))
                {
                    TabStopLayout previousTab = node.Children().ItemAt(index - 1).Owner().GetLayoutInfo() as TabStopLayout;
                    int lastIndex = this.FindLastItemIndex(node, groupStart);
                    float halfWidth = (node.Children().ItemAt(lastIndex).Bounds().Right - node.Children().ItemAt(groupStart).Bounds().X) / 2f;
                    float space = previousTab.currentStop.Position - node.Children().ItemAt(groupStart).Bounds().X;
                    if (halfWidth < space)
                    {
                        shift = space - halfWidth;
                        section = this.CurrentParagraph.GetOwnerSection();
                        float rightEdge = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
                        // For a stop left of the right edge, the limit is reduced by the value
                        // read from ipv().
                        if (previousTab.currentStop.Position < rightEdge)
                        {
                            rightEdge -= (float) (node.Owner().GetLayoutInfo() as LayoutInfo).__nc6f3ac57944a531490cd3990().ipv();
                        }
                        float groupRight = node.Children().ItemAt(lastIndex).Bounds().Right + shift;
                        // If the shifted group would pass the limit, the shift is cut back, never
                        // below zero. For example, shift 30 with an overflow of 50 becomes 0.
                        if (groupRight > rightEdge)
                        {
                            shift -= groupRight - rightEdge;
                            if (shift < 0f)
                            {
                                shift = 0f;
                            }
                        }
                        bounds = node.Children().ItemAt(groupStart - 1).Bounds();
                        node.Children().ItemAt(groupStart - 1).Bounds(new System.Drawing.RectangleF(bounds.X, bounds.Y, shift, bounds.Height));
                    }
                }
            }
            bool isLast = index == (node.Children().Count - 1);
            if (!inGroup || isLast)
            {
                while (groupStart <= index)
                {
                    LayoutBlock item = node.Children().ItemAt(groupStart);
                    if ((item.TabAlignment == WelriTec.Documents.TabJustification.Centered) && !(item.Owner().GetLayoutInfo() is TabStopLayout))
                    {
                        bounds = item.Bounds();
                        item.Bounds(new System.Drawing.RectangleF(bounds.X + shift, bounds.Y, bounds.Width, bounds.Height));
                    }
                    groupStart++;
                }
                groupClosed = true;
            }
            if (isLast && (tab != null) && (tab.currentStop.Justification == WelriTec.Documents.TabJustification.Centered))
            {
                bounds = node.Children().ItemAt(index).Bounds();
                node.Children().ItemAt(index).Bounds(new System.Drawing.RectangleF(bounds.X, bounds.Y, tab.currentStop.Position - bounds.X, bounds.Height));
            }
        }
        // Line tabs, paragraph tabs and centring run only after both group passes have placed the
        // items.
        this.LayoutLineTabs(node);
        this.LayoutParagraphTabs(node);
        this.AdjustCenteredParagraph(node);
    }

    private void AdjustCenteredParagraph(LayoutBlock node)
    {
        WelriTec.Documents.Paragraph paragraph = null;
        if (node.Owner() is WelriTec.Documents.Paragraph)
        {
            WelriTec.Documents.Paragraph p = node.Owner() as WelriTec.Documents.Paragraph;
            paragraph = p;
        }
        else if (node.Owner() is ParagraphHolder)
        {
            WelriTec.Documents.Paragraph paragraph2 = (node.Owner() as ParagraphHolder).cqq() as WelriTec.Documents.Paragraph;
            if (paragraph2 != null)
            {
                paragraph = paragraph2;
            }
        }
#if WELRITEC_UNSETTLED_PARAGRAPH_ADOC // Paragraph.adoc() is held nowhere and no rendering of this method names it; without it no line is shifted here
        if (paragraph != null)
        {
            // Only paragraphs whose adoc() returns true are shifted.
            if (!paragraph.adoc())
            {
                return;
            }
            double num = this.MeasureRemainingSpace(node);
            switch (paragraph.Format.HorizontalAlignment)
            {
                case WelriTec.Documents.HorizontalAlignment.Center:
                    // Centring moves the line by half the remaining space, while right alignment
                    // passes the whole space to ApplyOffset.
                    num /= 2.0;
                    node.Move(num, 0.0, true);
                    break;

                case WelriTec.Documents.HorizontalAlignment.Right:
                    node.ApplyOffset(this, num);
                    break;

                default:
                    break;
            }
        }
#endif
    }
}
