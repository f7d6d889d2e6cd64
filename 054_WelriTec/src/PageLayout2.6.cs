/*
 * Derives page-region rectangles and a column's starting X offset from a section's page setup.
 * Each margin-based method picks its side margins the same way: when SectionIndex() is odd and the
 * document's MirrorMargins setting is on, left and right swap, and any margin equal to -0.05
 * counts as 0. Header and footer distances fall back to 36 when SectPr lacks key 2320 or 2330.
 * Each method that applies that fallback also writes 36 back into the PageSetup, so it changes the
 * setup it reads.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class PageLayout2 : IDisposable
{
    protected internal RectangleF GetBodyBounds(PageSetup setup)
    {
        MarginsF margins = setup.Margins;
        float left;
        // Example: with MirrorMargins on, SectionIndex() 1, Left 72 and Right 54, left becomes 54;
        // with index 0 or 2 it stays 72.
        if (SectionIndex() % 2 == 1 && section.Document.Settings.MirrorMargins)
            left = margins.Right == -0.05f ? 0 : margins.Right;
        else
            left = margins.Left == -0.05f ? 0 : margins.Left;
        float right;
        if (SectionIndex() % 2 == 1 && section.Document.Settings.MirrorMargins)
            right = margins.Left == -0.05f ? 0 : margins.Left;
        else
            right = margins.Right == -0.05f ? 0 : margins.Right;
        float top = setup.Margins.Top == -0.05f ? 0 : setup.Margins.Top,
            bottom = setup.Margins.Bottom == -0.05f ? 0 : setup.Margins.Bottom;
        // The returned Y is this distance, not the top margin; top and bottom only reduce the
        // height.
        float headerDistance =
            setup.OwnerSection.SectPr.HasKey(2320)
                ? setup.HeaderDistance
                : 36;
        SizeF pageSize = setup.PageSize;
        // After this write, HeaderDistance reads 36 even though key 2320 is still absent.
        if (!setup.OwnerSection.SectPr.HasKey(2320))
            setup.HeaderDistance = 36;
        return new RectangleF(left, headerDistance, pageSize.Width - (left + right), pageSize.Height - (top + bottom));
    }

    protected internal RectangleF GetHeaderRectangle()
    {
        // Reads the layout's own pageSetup field, and the rectangle spans the full page width with
        // no margins applied.
        float headerDistance = pageSetup.OwnerSection.SectPr.HasKey(2320) ? pageSetup.HeaderDistance : 36;
        SizeF pageSize = pageSetup.PageSize;
        if (!pageSetup.OwnerSection.SectPr.HasKey(2320))
            pageSetup.HeaderDistance = 36;
        return new RectangleF(0, headerDistance, pageSize.Width, pageSize.Height);
    }

    protected internal RectangleF GetContentRectangle()
    {
        MarginsF margins = pageSetup.Margins;
        float left;
        if (SectionIndex() % 2 == 1 && section.Document.Settings.MirrorMargins)
            left = margins.Right == -0.05f ? 0 : margins.Right;
        else
            left = margins.Left == -0.05f ? 0 : margins.Left;
        float right;
        if (SectionIndex() % 2 == 1 && section.Document.Settings.MirrorMargins)
            right = margins.Left == -0.05f ? 0 : margins.Left;
        else
            right = margins.Right == -0.05f ? 0 : margins.Right;

        float top = margins.Top == -0.05f ? 0 : margins.Top,
            bottom = margins.Bottom == -0.05f ? 0 : margins.Bottom;
        float footerDistance = pageSetup.OwnerSection.SectPr.HasKey(2330) ? pageSetup.FooterDistance : 36;
        SizeF pageSize = pageSetup.PageSize;
        float gutter = pageSetup.Margins.Gutter;
        if (!pageSetup.OwnerSection.SectPr.HasKey(2330))
            pageSetup.FooterDistance = 36;

        // A positive gutter goes to top when GutterAtTop is set. Otherwise it goes to left, unless
        // odd and even headers differ; then an even SectionIndex() adds it to left and an odd one
        // to right. Example: gutter 18 at index 1 adds 18 to right, narrowing the width by 18.
        if (gutter > 0)
        {
            if (pageSetup.GutterAtTop)
            {
                top += gutter;
            }
            else if (!pageSetup.DifferentOddAndEvenPagesHeaderFooter)
            {
                left += gutter;
            }
            else if ((SectionIndex() + 1) % 2 == 1)
            {
                left += gutter;
            }
            else
            {
                right += gutter;
            }
        }

        // Y sits footerDistance above the page bottom: page height 792 and distance 36 give 756.
        // The height comes from top, bottom and any gutter.
        return new RectangleF(left, pageSize.Height - footerDistance, pageSize.Width - (left + right),
            pageSize.Height - (top + bottom));
    }

    protected internal RectangleF GetFooterBounds(PageSetup setup)
    {
        var margins = setup.Margins;
        float left;
        if (SectionIndex() % 2 == 1 && section.Document.Settings.MirrorMargins)
            left = margins.Right == -0.05f ? 0 : margins.Right;
        else
            left = margins.Left == -0.05f ? 0 : margins.Left;
        float right;
        if (SectionIndex() % 2 == 1 && section.Document.Settings.MirrorMargins)
            right = margins.Left == -0.05f ? 0 : margins.Left;
        else
            right = margins.Right == -0.05f ? 0 : margins.Right;
        float top = setup.Margins.Top == -0.05f ? 0 : setup.Margins.Top,
        bottom = setup.Margins.Bottom == -0.05f ? 0 : setup.Margins.Bottom;
        // Starts at the 36 default and uses FooterDistance only when key 2330 is present.
        var footerDistance = 36f;
        if (setup.OwnerSection.SectPr.HasKey(2330))
            footerDistance = setup.FooterDistance;
        var pageSize = setup.PageSize;
        if (!setup.OwnerSection.SectPr.HasKey(2330))
            setup.FooterDistance = 36;
        return new RectangleF(left, pageSize.Height - footerDistance, pageSize.Width - (left + right),
            pageSize.Height - (top + bottom));
    }

    protected internal RectangleF GetFooterRectangle()
    {
        float footerDistance = pageSetup.OwnerSection.SectPr.HasKey(2330) ? pageSetup.FooterDistance : 36;
        SizeF pageSize = pageSetup.PageSize;
        if (!pageSetup.OwnerSection.SectPr.HasKey(2330))
            pageSetup.FooterDistance = 36;
        return new RectangleF(0, pageSize.Height - footerDistance, pageSize.Width, pageSize.Height);
    }

    /// <summary>
    /// Starts from the possibly mirrored left margin and adds the Width and Space of every column
    /// before columnIndex.
    /// </summary>
    internal float MeasureColumnsWidth(int columnIndex)
    {
        var margins = pageSetup.Margins;
        float offset;
        if (SectionIndex() % 2 == 1 && section.Document.Settings.MirrorMargins)
            offset = margins.Right == -0.05f ? 0 : margins.Right;
        else
            offset = margins.Left == -0.05f ? 0 : margins.Left;
        // With one column or none, the result is just the margin, whatever columnIndex is.
        if (section.Columns.Count > 1)
        {
            for (int i = 0; i < columnIndex; i++)
            {
                // Indexes past Columns.Count are skipped. Example: margin 72 and two columns of
                // width 200 and space 36, index 2 gives 72+236+236=544, and so does any larger
                // index.
                Column column = section.Columns.Count > i ? section.Columns[i] : null;
                if (column == null)
                {
                    continue;
                }
                offset += column.Width + column.Space;
            }
        }
        return offset;
    }
};
