/*
 * Computes the vertical extent of header, footer and frame layout nodes from their children's
 * bounds and writes it back into the node's own bounds field. Each calculation scans the children,
 * skips invisible or floating ones, takes the smallest top and largest bottom, then adjusts Y
 * and/or Height. Footer bottoms are capped at the page height minus the footer distance, and
 * header bottoms are raised to at least the header distance. IsTextWrapped separately reports
 * whether a node's picture or text-box table lets text wrap.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using System.Drawing;
using WelriTec.Fields;

internal partial class LayoutNode : IDisposable
{
    /// <summary>
    /// To calculate the position of footer.
    /// </summary>
    public void CalculateFooterBounds(PageSetup pageSetup)
    {
        // Seeding with the current bounds means children can only widen the extent; only the later
        // page clamp can pull the bottom back up.
        float y = bounds.Y;
        float bottom = bounds.Bottom;
        ElementCollection group = new ElementCollection();
        for (int i = 0; i < GetChildren().Count; i++)
        {
            LayoutNode child = GetChildren().GetItem(i);
            if (!child.GetSource().GetLayoutInfo().IsVisible() || child.GetSource().GetLayoutInfo().IsFloating())
            {
                continue;
            }
            RectangleF childBounds = child.GetBounds();
            y = Math.Min(childBounds.Y, y);
            RectangleF confinementRectangle = child.GetBounds();
            bottom = Math.Max(confinementRectangle.Bottom, bottom);
            group.Add(child);
        }
        // Example: page height 792 and footer distance 36 cap the bottom at 756, even if a child
        // reaches lower.
        if (bottom > pageSetup.PageSize.Height - pageSetup.FooterDistance)
        {
            bottom = pageSetup.PageSize.Height - pageSetup.FooterDistance;
        }
        // RectangleF keeps Height when Y is set, so this moves Bottom too; the comparison below
        // uses that shifted Bottom.
        bounds.Y = y;
        if (bounds.Bottom != bottom)
        {
            bounds.Height = bottom - y;
        }
    }

    /// <summary>
    /// To calculate the position of frames.
    /// </summary>
    public void CalculateFrameBounds()
    {
        float y = bounds.Y;
        // Bottom starts at zero rather than the current bottom, so the frame's height comes only
        // from the counted children.
        float bottom = 0f;
        bool measured = false;
        for (int i = 0; i < GetChildren().Count; i++)
        {
            LayoutNode child = GetChildren().GetItem(i);
            Paragraph paragraph;
            if (child.GetSource() is Paragraph)
            {
                paragraph = child.GetSource() as Paragraph;
            }
            else if (child.GetSource() is ElementWrapper && (child.GetSource() as ElementWrapper).GetElement() is Paragraph)
            {
                paragraph = (child.GetSource() as ElementWrapper).GetElement() as Paragraph;
            }
            else
            {
                paragraph = null;
            }
            // Invisible children are always skipped; a floating child is still counted only when
            // it is a framed paragraph whose FrameVerticalPos is 2.
            if (!child.GetSource().GetLayoutInfo().IsVisible() || child.GetSource().GetLayoutInfo().IsFloating())
            {
                if (!child.GetSource().GetLayoutInfo().IsFloating())
                {
                    continue;
                }
                if (paragraph == null)
                {
                    continue;
                }
                if (!paragraph.Format.IsFrame)
                {
                    continue;
                }
                if (paragraph.Format.FrameVerticalPos != 2)
                {
                    continue;
                }
            }
            RectangleF childBounds = child.GetBounds();
            // Only children starting at or below the frame's top can take part in the top, so the
            // height is measured from the node's own top.
            if (childBounds.Y >= bounds.Y)
            {
                RectangleF topBounds = child.GetBounds();
                y = Math.Min(topBounds.Y, y);
            }
            RectangleF confinementRectangle = child.GetBounds();
            bottom = Math.Max(confinementRectangle.Bottom, bottom);
            measured = true;
        }
        // Without any counted child, bottom would stay 0 and give a negative height, so bounds are
        // left unchanged. Example: Y 100 with child bottoms 130 and 160 gives height 60.
        if (measured && bounds.Bottom != bottom)
        {
            bounds.Height = bottom - y;
        }
    }

    /// <summary>
    /// To calculate the position of header.
    /// </summary>
    public void CalculateHeaderBounds(PageSetup pageSetup)
    {
        float y = bounds.Y;
        float bottom = bounds.Bottom;
        ElementCollection group = new ElementCollection();
        for (int i = 0; i < GetChildren().Count; i++)
        {
            LayoutNode child = GetChildren().GetItem(i);
            if (child.GetSource().GetLayoutInfo().IsVisible() && !child.GetSource().GetLayoutInfo().IsFloating())
            {
                RectangleF childBounds = child.GetBounds();
                y = Math.Min(childBounds.Y, y);
                RectangleF confinementRectangle = child.GetBounds();
                bottom = Math.Max(confinementRectangle.Bottom, bottom);
            }
            else if (child.GetSource().GetLayoutInfo().IsFloating())
            {
                group.Add(child);
            }
        }
        // Example: a header distance of 36 lifts a bottom of 20 up to 36.
        if (bottom <= pageSetup.HeaderDistance)
        {
            bottom = pageSetup.HeaderDistance;
        }
        bounds.Y = y;
        if (bounds.Bottom != bottom)
        {
            // Keeps the height from going negative when the top lies below the clamped bottom,
            // such as Y 50 with bottom 36.
            if (bottom - y > 0f)
            {
                bounds.Height = bottom - y;
            }
            else
            {
                bounds.Height = 0f;
            }
        }
    }

    /// <summary>
    /// Returns false only for a picture, or a text-box table, whose wrapping style is InFrontOfText
    /// or Behind; every other node counts as wrapped.
    /// </summary>
    private bool IsTextWrapped(LayoutNode node)
    {
        if (node.GetSource() is DocPicture)
        {
            DocPicture picture = node.GetSource() as DocPicture;
            if (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText ||
                picture.TextWrappingStyle == TextWrappingStyle.Behind)
            {
                return false;
            }
        }
        if (node.GetSource() is Table && (node.GetSource() as Table).IsTextBox)
        {
            Table table = node.GetSource() as Table;
            if (table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText ||
                table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind)
            {
                return false;
            }
        }
        return true;
    }
}
