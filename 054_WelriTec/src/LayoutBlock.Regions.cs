using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec;
using System.Drawing;
using System;

internal partial class LayoutBlock : IDisposable
{
    /// <summary>
    /// Calculates the boundary of a footer.
    /// </summary>
    /// <param name="secSetting">The section settings</param>
    public void ComputeFooterRegion(PageSetup secSetting)
    {
        float num = bounds.Y;
        float num2 = bounds.Bottom;
        ChildItemList childList = new ChildItemList();
        int i = 0;
        int num3 = Children().Count;
        for (; i < num3; i++)
        {
            LayoutBlock block = Children().ItemAt(i);
            // Children whose container is not yet laid out, or that are left out of the flow (the
            // layout data's IsSkipped), do not widen the footer bounds.
            if (!(block.Owner().GetLayoutInfo() as LayoutInfo).IsLaidOut())
            {
                continue;
            }

            if ((block.Owner().GetLayoutInfo() as LayoutInfo).IsSkipped())
            {
                continue;
            }

            RectangleF rectangle = block.Bounds();
            num = Math.Min(rectangle.Y, num);
            RectangleF rectangle2 = block.Bounds();
            num2 = Math.Max(rectangle2.Bottom, num2);
            childList.Add(block);
        }

        float num4;
        // The footer bottom is capped at page height minus footer distance, e.g. 792 - 36 = 756,
        // so content reaching 770 is cut back to 756.
        if (num2 <= secSetting.PageSize.Height - secSetting.FooterDistance)
        {
            num4 = num2;
        }
        else
        {
            num4 = secSetting.PageSize.Height - secSetting.FooterDistance;
        }

        num2 = num4;
        bounds.Y = num;
        // Height is only rewritten when the bottom changed, but the top has already been moved, so
        // the bottom shifts too.
        if (bounds.Bottom != num2)
        {
            bounds.Height = num2 - num;
        }
    }

#if WELRITEC_LAYOUTBLOCK5_REGIONS_UNUSED // ComputeFrameRegion and ComputeHeaderRegion are called by nothing built, nor are their twins in any rendering (LayoutElement.5 MeasureParagraphs/MeasureHeader, 055 LayoutLine ComputeHeight/ApplyHeaderArea); the paginator (DocumentPaginator.ColumnFit LayoutHeader) calls ComputeFooterRegion only
    /// <summary>
    /// Calculates the boundary of framed content.
    /// </summary>
    public void ComputeFrameRegion()
    {
        float num = bounds.Y;
        // The bottom starts at zero, not the current bottom, so the frame region can shrink to its
        // children; with no counted children the height becomes the negative of the top.
        float num2 = 0f;
        int i = 0;
        for (int count = Children().Count; i < count; i++)
        {
            LayoutBlock block = Children().ItemAt(i);
            Paragraph paragraph;
            if (block.Owner() is Paragraph)
            {
                paragraph = block.Owner() as Paragraph;
            }
            else if (block.Owner() is LayoutSpan && (block.Owner() as LayoutSpan).Root() is Paragraph)
            {
                paragraph = (block.Owner() as LayoutSpan).Root() as Paragraph;
            }
            else
            {
                paragraph = null;
            }

            bool include = block.Owner().Container().IsLaidOut() && !block.Owner().Container().IsHeaderFooter();
            if (!include)
            {
                if (!block.Owner().Container().IsHeaderFooter())
                {
                    continue;
                }

                // A header/footer child still counts when its paragraph is a frame with vertical
                // position 2; any other header/footer child is skipped.
                if (paragraph == null || !paragraph.Format.IsFrame || paragraph.Format.FrameVerticalPos != 2)
                {
                    continue;
                }
            }

            RectangleF rectangle = block.Bounds();
            // Only children starting at or below the current top can move it, so the top never
            // moves upward here.
            if (rectangle.Y >= bounds.Y)
            {
                RectangleF rectangle2 = block.Bounds();
                num = Math.Min(rectangle2.Y, num);
            }

            RectangleF rectangle3 = block.Bounds();
            num2 = Math.Max(rectangle3.Bottom, num2);
        }

        if (bounds.Bottom != num2)
        {
            bounds.Height = num2 - num;
        }
    }

    /// <summary>
    /// Calculates the boundary of a header.
    /// </summary>
    /// <param name="secSetting">The section settings</param>
    public void ComputeHeaderRegion(PageSetup secSetting)
    {
        float num = bounds.Y;
        float num2 = bounds.Bottom;
        ChildItemList childList = new ChildItemList();
        int i = 0;
        int num3 = Children().Count;
        float num4;
        for (; i < num3; i++)
        {
            LayoutBlock block = Children().ItemAt(i);
            if (block.Owner().Container().IsLaidOut() && !block.Owner().Container().IsHeaderFooter())
            {
                RectangleF rectangle = block.Bounds();
                num = Math.Min(rectangle.Y, num);
                RectangleF rectangle2 = block.Bounds();
                num2 = Math.Max(rectangle2.Bottom, num2);
                continue;
            }

            // Header/footer children are only gathered in a list that is not read afterwards; they
            // never affect the bounds.
            if (block.Owner().Container().IsHeaderFooter())
            {
                childList.Add(block);
            }
        }

        // The header always extends at least to the header distance; a bottom above it, e.g. 20
        // against a distance of 36, becomes 36.
        if (num2 <= secSetting.HeaderDistance)
        {
            num4 = secSetting.HeaderDistance;
        }
        else
        {
            num4 = num2;
        }

        num2 = num4;
        bounds.Y = num;
        if (bounds.Bottom != num2)
        {
            // Height is clamped at zero, so a top edge below the adjusted bottom yields an empty
            // header rather than a negative height.
            bounds.Height = ((!(num2 - num > 0f)) ? 0f : (num2 - num));
        }
    }
#endif

    /// <summary>
    /// Returns whether the region's object makes surrounding text wrap.
    /// </summary>
    /// <param name="region">The region to check</param>
    /// <returns></returns>
    private bool IsTextWrapObject(LayoutBlock region)
    {
        // Pictures and text boxes in front of or behind text do not wrap it; every other owner,
        // including other wrapping styles, counts as wrapping.
        if (region.Owner() is DocPicture)
        {
            DocPicture picture = region.Owner() as DocPicture;
            if (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText || picture.TextWrappingStyle == TextWrappingStyle.Behind)
            {
                return false;
            }
        }

        if (region.Owner() is Table && (region.Owner() as Table).IsTextBox)
        {
            Table table = region.Owner() as Table;
            if (table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText || table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind)
            {
                return false;
            }
        }

        return true;
    }
}
