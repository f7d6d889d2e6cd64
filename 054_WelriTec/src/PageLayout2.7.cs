/*
 * Computes the rectangles that page content is laid out in for a section, from its margins,
 * mirrored margins, header and footer frames, columns and gutter. ComputeColumnArea calls
 * ComputeHeaderArea for one column and then advances a running horizontal offset, so calling it
 * with indexes 0, 1, 2 in order places the columns side by side. ComputeFooterArea builds a
 * similar rectangle from the margins alone. The three Find methods walk down the last child at
 * each level, starting from the last frame, to find a paragraph or section element near the end of
 * the laid-out content.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class PageLayout2
{
    protected internal RectangleF ComputeHeaderArea(Column column, float offset)
    {
        MarginsF margins = pageSetup.Margins;
        float pageWidth = pageSetup.PageSize.Width;
        float pageHeight = pageSetup.PageSize.Height;
        // A margin of exactly -0.05 counts as zero, and Math.Abs turns a negative top margin into
        // a positive distance.
        float top = Math.Abs(margins.Top != -0.05f ? margins.Top : 0f);
        // On odd section indexes with mirrored margins turned on, the left and right margins swap,
        // as the next two choices show.
        bool mirrored = SectionIndex() % 2 == 1 && section.Document.Settings.MirrorMargins;

        float left;
        if (mirrored)
            left = margins.Right != -0.05f ? margins.Right : 0f;
        else
            left = margins.Left != -0.05f ? margins.Left : 0f;

        float right;
        if (mirrored)
            right = margins.Left != -0.05f ? margins.Left : 0f;
        else
            right = margins.Right != -0.05f ? margins.Right : 0f;

        float bottom = Math.Abs(margins.Bottom != -0.05f ? margins.Bottom : 0f);
        float gutter = margins.Gutter;

        float headerHeight;
        // Header height is zero when the section has no headers of its own or linked ones and the
        // header distance lies inside the top margin. Otherwise it is the distance plus the height
        // of frame 0. It is zero for an empty frame 0 with no height, and just the distance when
        // key 2320 is set.
        if (headersFooters.IsEmpty && !headersFooters.LinkToPrevious && pageSetup.HeaderDistance < top)
        {
            headerHeight = 0f;
        }
        else if (Frames().Count > 0 && Frames().GetItem(0).Bounds().Height > 0f)
        {
            headerHeight = pageSetup.HeaderDistance + Frames().GetItem(0).Bounds().Height;
        }
        else if (Frames().Count > 0 && Frames().GetItem(0).Bounds().Height <= 0f
            && Frames().GetItem(0).Children().Count == 0)
        {
            headerHeight = 0f;
        }
        else if (pageSetup.OwnerSection.SectPr.HasKey(2320))
        {
            headerHeight = pageSetup.HeaderDistance;
        }
        else
        {
            headerHeight = 0f;
        }

        float footerHeight;
        // Footer height follows the same rules, using frame 1, the footer distance and key 2330.
        if (headersFooters.IsEmpty && !headersFooters.LinkToPrevious && pageSetup.FooterDistance < bottom)
        {
            footerHeight = 0f;
        }
        else if (Frames().Count > 1 && Frames().GetItem(1).Bounds().Height > 0f)
        {
            footerHeight = pageSetup.FooterDistance + Frames().GetItem(1).Bounds().Height;
        }
        else if (Frames().Count > 1 && Frames().GetItem(1).Bounds().Height <= 0f
            && Frames().GetItem(1).Children().Count == 0)
        {
            footerHeight = 0f;
        }
        else if (pageSetup.OwnerSection.SectPr.HasKey(2330))
        {
            footerHeight = pageSetup.FooterDistance;
        }
        else
        {
            footerHeight = 0f;
        }

        float width;
        // With one column the client width is used. With several, a null column gets the whole
        // width between the margins and any other column gets its own width.
        if (section.Columns.Count <= 1)
            width = section.PageSetup.ClientWidth;
        else if (column == null)
            width = pageWidth - (left + right);
        else
            width = column.Width;

        RectangleF area;
        // A negative top margin fixes the content top at its absolute value, whatever the header
        // height. Otherwise the larger of margin and header wins: top 72 with a header distance of
        // 36 and a frame height of 50 gives a top of 86. With a bottom of 72 on a 792 page, the
        // height is 792 - (86 + 72) = 634.
        if (margins.Top < 0f)
        {
            area = new RectangleF(left + offset, Math.Abs(margins.Top), width,
                pageHeight - (Math.Abs(margins.Top) + Math.Max(bottom, footerHeight)));
        }
        else
        {
            area = new RectangleF(left + offset, Math.Max(top, headerHeight), width,
                pageHeight - (Math.Max(top, headerHeight) + Math.Max(bottom, footerHeight)));
        }

        if (gutter > 0f)
        {
            // A gutter at the top moves the top edge down and shortens the height by the gutter.
            if (pageSetup.GutterAtTop)
            {
                area = new RectangleF(area.Left, area.Top + gutter, area.Width, area.Height - gutter);
            }
            else
            {
                // Only a single-column area loses width to a side gutter; multi-column areas are
                // only shifted. With different odd and even headers, the shift applies only when
                // SectionIndex() is even.
                float areaWidth = section.Columns.Count <= 1 ? area.Width - gutter : area.Width;
                float areaLeft;
                if (!pageSetup.DifferentOddAndEvenPagesHeaderFooter)
                    areaLeft = area.Left + gutter;
                else if ((SectionIndex() + 1) % 2 == 1)
                    areaLeft = area.Left + gutter;
                else
                    areaLeft = area.Left;
                area = new RectangleF(areaLeft, area.Top, areaWidth, area.Height);
            }
        }
        return area;
    }

    internal Paragraph FindLastParagraph()
    {
        Paragraph paragraph = null;
        // Needs more than two frames. It descends from the last frame through each last child and
        // returns the first owner that is a Paragraph, or null if it reaches an element without
        // children first.
        if (Frames().Count > 2)
        {
            LayoutElement element = Frames().GetItem(Frames().Count - 1);
            while (element != null && element.Children().Count > 0)
            {
                if (element.Owner() is Paragraph)
                {
                    paragraph = element.Owner() as Paragraph;
                    break;
                }
                element = element.Children().GetItem(element.Children().Count - 1);
            }
        }
        return paragraph;
    }

    /// <summary>
    /// Same walk as FindLastParagraph, but it returns the layout element itself rather than the
    /// paragraph that owns it.
    /// </summary>
    internal LayoutElement FindLastBodyNode()
    {
        LayoutElement result = null;
        if (Frames().Count > 2)
        {
            LayoutElement element = Frames().GetItem(Frames().Count - 1);
            while (element != null && element.Children().Count > 0)
            {
                if (element.Owner() is Paragraph)
                {
                    result = element;
                    break;
                }
                element = element.Children().GetItem(element.Children().Count - 1);
            }
        }
        return result;
    }

    internal LayoutElement FindLastSection()
    {
        LayoutElement result = null;
        if (Frames().Count > 2)
        {
            LayoutElement element = Frames().GetItem(Frames().Count - 1);
            while (element != null && element.Children().Count > 0)
            {
                // The walk stops at an element owned by a Section, or by a LayoutGroup whose
                // parent is a Section.
                if (element.Owner() is Section)
                {
                    result = element;
                    break;
                }
                LayoutGroup group = element.Owner() as LayoutGroup;
                if (group != null && group.Parent() is Section)
                {
                    result = element;
                    break;
                }
                element = element.Children().GetItem(element.Children().Count - 1);
            }
        }
        return result;
    }

    protected internal RectangleF ComputeColumnArea(int columnIndex, ref float offset)
    {
        // An index past the last column gives a null column, which ComputeHeaderArea treats as the
        // full width between margins and which leaves offset unchanged. For example, widths of 200
        // with spacing of 20 give offsets 0 and then 220 for the first two calls.
        Column column = section.Columns.Count > columnIndex ? section.Columns[columnIndex] : null;
        RectangleF area = ComputeHeaderArea(column, offset);
        if (column != null)
        {
            offset = offset + (column.Width + column.Space);
        }
        return area;
    }

    protected internal RectangleF ComputeFooterArea(Column column, float offset)
    {
        MarginsF margins = section.PageSetup.Margins;
        float pageWidth = section.PageSetup.PageSize.Width;
        float pageHeight = section.PageSetup.PageSize.Height;
        bool mirrored = SectionIndex() % 2 == 1 && section.Document.Settings.MirrorMargins;

        float left;
        if (mirrored)
            left = margins.Right != -0.05f ? margins.Right : 0f;
        else
            left = margins.Left != -0.05f ? margins.Left : 0f;

        float right;
        if (mirrored)
            right = margins.Left != -0.05f ? margins.Left : 0f;
        else
            right = margins.Right != -0.05f ? margins.Right : 0f;

        float top = Math.Abs(margins.Top != -0.05f ? margins.Top : 0f);
        float bottom = Math.Abs(margins.Bottom != -0.05f ? margins.Bottom : 0f);
        float gutter = margins.Gutter;

        float width;
        if (section.Columns.Count <= 1)
            width = section.PageSetup.ClientWidth;
        else if (column == null)
            width = pageWidth - (left + right);
        else
            width = column.Width;

        // Unlike ComputeHeaderArea, this ignores header and footer heights: the area spans only
        // from the top margin to the bottom margin.
        RectangleF area = new RectangleF(left + offset, top, width, pageHeight - (top + bottom));
        if (gutter > 0f)
        {
            if (pageSetup.GutterAtTop)
            {
                area = new RectangleF(area.Left, area.Top + gutter, area.Width, area.Height - gutter);
            }
            else if (offset == 0f)
            {
                area = new RectangleF(area.Left + gutter, area.Top, area.Width - gutter, area.Height);
            }
        }
        return area;
    }
}
