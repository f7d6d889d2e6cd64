using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Drawing;
using System;

internal partial class FrameLayout : System.IDisposable
{
    /// <summary>
    /// Extends the footer area to cover every child whose owner is in a header or footer and is not
    /// positioned, then keeps the bottom above the footer distance from the page edge.
    /// </summary>
    public void LayoutFooter(PageSetup pageSetup)
    {
        // Both limits start from the current bounds and only widen through Math.Min and Math.Max,
        // so before the cap the area never shrinks.
        float top = bounds.Y;
        float bottom = bounds.Bottom;
        LayoutBoxList footerItems = new LayoutBoxList();
        int count = Children().Count;
        for (int i = 0; i < count; i++)
        {
            FrameLayout child = Children().GetItem(i);
            if (!child.Parent().Owner().IsInHeaderFooter())
            {
                continue;
            }
            if (child.Parent().Owner().IsPositioned())
            {
                continue;
            }
            RectangleF frame = child.Frame();
            top = Math.Min(frame.Y, top);
            RectangleF childFrame = child.Frame();
            bottom = Math.Max(childFrame.Bottom, bottom);
            footerItems.Add(child);
        }

        // The bottom is capped at page height minus FooterDistance; with a height of 842 and a
        // distance of 36, a child ending at 820 leaves the bottom at 806.
        if (bottom > pageSetup.PageSize.Height - pageSetup.FooterDistance)
        {
            bottom = pageSetup.PageSize.Height - pageSetup.FooterDistance;
        }
        // Moving Y keeps the old height, so the bottom shifts with it, and the comparison below
        // uses that shifted bottom.
        bounds.Y = top;
        if (bounds.Bottom != bottom)
        {
            bounds.Height = bottom - top;
        }
    }

    /// <summary>
    /// Measures the area from two kinds of children: non-positioned header or footer content, and
    /// positioned children whose paragraph is a frame with FrameVerticalPos equal to 2.
    /// </summary>
    public void LayoutFrames()
    {
        float top = bounds.Y;
        // Bottom starts at zero rather than the current bottom, so the area shrinks to the lowest
        // included frame; with no frames the height is kept.
        float bottom = 0f;
        bool measured = false;
        int count = Children().Count;
        for (int i = 0; i < count; i++)
        {
            FrameLayout child = Children().GetItem(i);
            Paragraph paragraph;
            // The paragraph is taken from the parent itself or, for a ChildElement, from its
            // owner; any other parent leaves it null, which excludes positioned children.
            if (child.Parent() is Paragraph)
            {
                paragraph = child.Parent() as Paragraph;
            }
            else if (child.Parent() is ChildElement && (child.Parent() as ChildElement).Owner() is Paragraph)
            {
                paragraph = (child.Parent() as ChildElement).Owner() as Paragraph;
            }
            else
            {
                paragraph = null;
            }

            bool include;
            if (child.Parent().Owner().IsInHeaderFooter() && !child.Parent().Owner().IsPositioned())
            {
                include = true;
            }
            else
            {
                include = child.Parent().Owner().IsPositioned()
                    && paragraph != null
                    && paragraph.Format.IsFrame
                    && paragraph.Format.FrameVerticalPos == 2;
            }
            if (!include)
            {
                continue;
            }

            RectangleF frame = child.Frame();
            // Only frames starting at or below bounds.Y take part in the Min, and top begins at
            // bounds.Y, so top stays at bounds.Y and the height is measured from the current top.
            if (frame.Y >= bounds.Y)
            {
                RectangleF childFrame = child.Frame();
                top = Math.Min(childFrame.Y, top);
            }
            RectangleF bottomFrame = child.Frame();
            bottom = Math.Max(bottomFrame.Bottom, bottom);
            measured = true;
        }

        // Only Height changes here; Y is never moved by this method.
        if (measured && bounds.Bottom != bottom)
        {
            bounds.Height = bottom - top;
        }
    }

    /// <summary>
    /// Widens the header area around non-positioned header or footer children and gathers
    /// positioned children into a separate list.
    /// </summary>
    public void LayoutHeader(PageSetup pageSetup)
    {
        float top = bounds.Y;
        float bottom = bounds.Bottom;
        LayoutBoxList positionedItems = new LayoutBoxList();
        int count = Children().Count;
        for (int i = 0; i < count; i++)
        {
            FrameLayout child = Children().GetItem(i);
            if (child.Parent().Owner().IsInHeaderFooter() && !child.Parent().Owner().IsPositioned())
            {
                RectangleF frame = child.Frame();
                top = Math.Min(frame.Y, top);
                RectangleF childFrame = child.Frame();
                bottom = Math.Max(childFrame.Bottom, bottom);
            }
            else if (child.Parent().Owner().IsPositioned())
            {
                positionedItems.Add(child);
            }
        }

        // The bottom is raised to at least HeaderDistance; with a distance of 36 and content
        // ending at 20, the bottom becomes 36.
        if (bottom <= pageSetup.HeaderDistance)
        {
            bottom = pageSetup.HeaderDistance;
        }
        bounds.Y = top;
        if (bounds.Bottom != bottom)
        {
            // A top below the bottom yields zero instead of a negative height; for example, a top
            // of 50 with a bottom of 36 gives 0.
            bounds.Height = (bottom - top > 0f) ? (bottom - top) : 0f;
        }
    }

    /// <summary>
    /// Treats pictures and text-box tables wrapped in front of or behind text as not inline; every
    /// other layout counts as inline.
    /// </summary>
    private bool IsInline(FrameLayout layout)
    {
        if (layout.Parent() is DocPicture)
        {
            DocPicture picture = layout.Parent() as DocPicture;
            if (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
            {
                return false;
            }
            if ((layout.Parent() as DocPicture).TextWrappingStyle == TextWrappingStyle.Behind)
            {
                return false;
            }
        }

        // A picture with any other wrapping style falls through to these table checks.
        if (!(layout.Parent() is Table))
        {
            return true;
        }
        if (!(layout.Parent() as Table).IsTextBox)
        {
            return true;
        }
        if ((layout.Parent() as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
        {
            return false;
        }
        // Only a text box whose wrapping is Behind reaches the final false.
        if ((layout.Parent() as Table).TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind)
        {
            return true;
        }
        return false;
    }
}
