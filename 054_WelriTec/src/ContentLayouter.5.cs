/*
 * Recomputes this layouter's own vertical bounds from the bounds of its children. LayoutHeader and
 * LayoutFooter widen the current span to cover every visible, non-positioned child, then clamp the
 * bottom against the page setup's header or footer distance. MeasureFrames rebuilds the bottom
 * from scratch and also counts some positioned frame paragraphs. ShouldSkip classifies a child by
 * its text wrapping style. Each layout method reads children through GetChildren and writes to
 * pageBounds.
 */
using WelriTec;
using WelriTec.Fields;
using System;
using WelriTec.Documents;
using System.Drawing;

internal partial class ContentLayouter : IDisposable
{
    public void LayoutFooter(PageSetup A_0)
    {
        // Starting from the current top and bottom means the children can only extend the span;
        // only the footer clamp below can pull the bottom back up.
        float num = this.pageBounds.Y;
        float num2 = this.pageBounds.Bottom;
        PageList gS = new PageList();
        int i = 0;
        int count = this.GetChildren().Count;
        while (i < count)
        {
            ContentLayouter childObject = this.GetChildren().GetAt(i);
            if (childObject.GetEntity().GetLayoutInfo().IsVisible() && !childObject.GetEntity().GetLayoutInfo().IsPositioned())
            {
                float y = childObject.GetBounds().Y;
                num = Math.Min(y, num);
                float bottom = childObject.GetBounds().Bottom;
                num2 = Math.Max(bottom, num2);
                gS.Add(childObject);
            }
            i++;
        }
        // Caps the bottom at the footer line, e.g. page height 792 with FooterDistance 36 gives a
        // bottom of at most 756.
        if (num2 > A_0.PageSize.Height - A_0.FooterDistance)
        {
            num2 = A_0.PageSize.Height - A_0.FooterDistance;
        }
        this.pageBounds.Y = num;
        // Y was already replaced, so Bottom here is the new Y plus the old Height. For example, Y
        // 700 moving to 690 with Height 50 gives Bottom 740, and a target of 760 sets Height to
        // 70.
        if (this.pageBounds.Bottom != num2)
        {
            this.pageBounds.Height = (num2 - num);
        }
    }
    public void MeasureFrames()
    {
        float num = this.pageBounds.Y;
        // The bottom starts at zero rather than the current bottom, so it can shrink to the lowest
        // qualifying child.
        float num2 = 0f;
        bool measured = false;
        int i = 0;
        int count = this.GetChildren().Count;
        Paragraph paragraph = null;
        while (i < count)
        {
            ContentLayouter childObject = this.GetChildren().GetAt(i);
            // The paragraph comes either from the child itself or from the owner of a
            // LayoutWrapper. Otherwise it is null, which excludes positioned children.
            if (childObject.GetEntity() is Paragraph)
            {
                paragraph = (childObject.GetEntity() as Paragraph);
            }
            else if (childObject.GetEntity() is LayoutWrapper && ((object)(childObject.GetEntity() as LayoutWrapper).GetOwner() is Paragraph))
            {
                paragraph = ((object)(childObject.GetEntity() as LayoutWrapper).GetOwner() as Paragraph);
            }
            else
            {
                paragraph = null;
            }
            bool include;
            if (childObject.GetEntity().GetLayoutInfo().IsVisible() && !childObject.GetEntity().GetLayoutInfo().IsPositioned())
            {
                include = true;
            }
            else if (childObject.GetEntity().GetLayoutInfo().IsPositioned())
            {
                // A positioned child counts only when its paragraph is a frame whose
                // FrameVerticalPos equals 2.
                include = paragraph != null && paragraph.Format.IsFrame && paragraph.Format.FrameVerticalPos == 2;
            }
            else
            {
                include = false;
            }
            if (include)
            {
                RectangleF rectangleF = childObject.GetBounds();
                // Children that start above the current top never move the top.
                if (rectangleF.Y >= this.pageBounds.Y)
                {
                    num = Math.Min(childObject.GetBounds().Y, num);
                }
                num2 = Math.Max(childObject.GetBounds().Bottom, num2);
                measured = true;
            }
            i++;
        }
        // Without a qualifying child, num2 would still be zero, so the height is left alone.
        if (measured && this.pageBounds.Bottom != num2)
        {
            this.pageBounds.Height = (num2 - num);
        }
    }
    public void LayoutHeader(PageSetup A_0)
    {
        float num = this.pageBounds.Y;
        float num2 = this.pageBounds.Bottom;
        PageList gS = new PageList();
        int i = 0;
        int count = this.GetChildren().Count;
        while (i < count)
        {
            ContentLayouter childObject = this.GetChildren().GetAt(i);
            if (childObject.GetEntity().GetLayoutInfo().IsVisible() && !childObject.GetEntity().GetLayoutInfo().IsPositioned())
            {
                float y = childObject.GetBounds().Y;
                num = Math.Min(y, num);
                float bottom = childObject.GetBounds().Bottom;
                num2 = Math.Max(bottom, num2);
            }
            else if (childObject.GetEntity().GetLayoutInfo().IsPositioned())
            {
                gS.Add(childObject);
            }
            i++;
        }
        // The header bottom is raised to at least HeaderDistance, e.g. children ending at 30 with
        // a distance of 36 give 36.
        if (num2 <= A_0.HeaderDistance)
        {
            num2 = A_0.HeaderDistance;
        }
        this.pageBounds.Y = num;
        if (this.pageBounds.Bottom != num2)
        {
            float height;
            // Floors the height at zero when the clamped bottom lies above the new top.
            if (num2 - num > 0f)
            {
                height = num2 - num;
            }
            else
            {
                height = 0f;
            }
            this.pageBounds.Height = height;
        }
    }
    /// <summary>
    /// Returns false for a picture, or a text-box table, wrapped InFrontOfText or Behind. Every
    /// other child, including non-text-box tables and other wrap styles, yields true.
    /// </summary>
    private bool ShouldSkip(ContentLayouter A_0)
    {
        bool result;
        if (A_0.GetEntity() is DocPicture)
        {
            if ((A_0.GetEntity() as DocPicture).TextWrappingStyle == TextWrappingStyle.InFrontOfText)
            {
                result = false;
                return result;
            }
            if ((A_0.GetEntity() as DocPicture).TextWrappingStyle == TextWrappingStyle.Behind)
            {
                result = false;
                return result;
            }
        }
        // A table's wrapping is read from TextBoxFormat only when IsTextBox is set.
        if (A_0.GetEntity() is WelriTec.Table && (A_0.GetEntity() as WelriTec.Table).IsTextBox)
        {
            if ((A_0.GetEntity() as WelriTec.Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
            {
                result = false;
                return result;
            }
            if ((A_0.GetEntity() as WelriTec.Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind)
            {
                result = false;
                return result;
            }
        }
        result = true;
        return result;
    }
}
