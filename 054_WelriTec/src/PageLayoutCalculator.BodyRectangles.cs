/*
 * Computes page-space rectangles for a section's body, header and footer, and the horizontal start
 * of a column, from a PageSetup (passed in or the pageSetup field) plus the calculator's
 * SectionIndex and section. A margin equal to -0.05 is read as zero. Widths and heights are the
 * page size minus the summed side margins or the summed top and bottom margins. When the section
 * properties lack key 2320 or 2330, the header or footer distance falls back to 36, and the method
 * also writes 36 back into the PageSetup, so later readers see the changed value.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class PageLayoutCalculator : IDisposable
{
    /// <summary>
    /// X is the resolved left edge and Y is the header distance. For a 612 by 792 page with
    /// 72-point margins all round, the result has width 612 - 144 = 468 and height 792 - 144 = 648.
    /// </summary>
    protected internal RectangleF GetBodyRectangleFromTop(PageSetup setup)
    {
        MarginsF margins = setup.Margins;
        float left;
        // On odd pages (SectionIndex % 2 == 1) with the document setting MirrorMargins on, left and right margins
        // trade places, so the body's left edge comes from the right margin.
        if (SectionIndex % 2 == 1 && section.Document.Settings.MirrorMargins)
            left = margins.Right == -0.05f ? 0 : margins.Right;
        else
            left = margins.Left == -0.05f ? 0 : margins.Left;
        left = left == -0.05f ? 0 : left;

        // The right margin resolves with the same mirror rule as the left, so the two always swap
        // together.
        float right;
        if (SectionIndex % 2 == 1 && section.Document.Settings.MirrorMargins)
            right = margins.Left == -0.05f ? 0 : margins.Left;
        else
            right = margins.Right == -0.05f ? 0 : margins.Right;
        right = right == -0.05f ? 0 : right;

        var top = setup.Margins.Top == -0.05f ? 0 : setup.Margins.Top;
        var bottom = setup.Margins.Bottom == -0.05f ? 0 : setup.Margins.Bottom;
        var headerDistance = !setup.OwnerSection.SectPr.HasKey(2320) ? 36 : setup.HeaderDistance;
        var width = setup.PageSize.Width;
        var height = setup.PageSize.Height;
        // The fallback is stored back into the setup, so calling this method mutates the PageSetup
        // passed in.
        if (!setup.OwnerSection.SectPr.HasKey(2320))
            setup.HeaderDistance = 36;
        return new RectangleF(left, headerDistance, width - (left + right), height - (top + bottom));
    }

    /// <summary>
    /// The header band starts at x 0 and spans the full page width. Y is the header distance and
    /// the height is the full page height.
    /// </summary>
    protected internal RectangleF GetHeaderRectangle()
    {
        float headerDistance = pageSetup.OwnerSection.SectPr.HasKey(2320) ? pageSetup.HeaderDistance : 36;
        var width = pageSetup.PageSize.Width;
        var height = pageSetup.PageSize.Height;
        // Same write-back of 36 as in the body methods, here on the pageSetup field.
        if (!pageSetup.OwnerSection.SectPr.HasKey(2320))
            pageSetup.HeaderDistance = 36;
        return new RectangleF(0, headerDistance, width, height);
    }

    /// <summary>
    /// Resolves margins the same way as the other body methods, then widens the chosen margin by
    /// the gutter. Y sits at the page height minus the footer distance.
    /// </summary>
    protected internal RectangleF GetBodyRectangleWithGutter()
    {
        MarginsF margins = pageSetup.Margins;
        float left;
        if (SectionIndex % 2 == 1 && section.Document.Settings.MirrorMargins)
            left = margins.Right == -0.05f ? 0 : margins.Right;
        else
            left = margins.Left == -0.05f ? 0 : margins.Left;
        left = left == -0.05f ? 0 : left;

        float right;
        if (SectionIndex % 2 == 1 && section.Document.Settings.MirrorMargins)
            right = margins.Left == -0.05f ? 0 : margins.Left;
        else
            right = margins.Right == -0.05f ? 0 : margins.Right;
        right = right == -0.05f ? 0 : right;

        var top = pageSetup.Margins.Top == -0.05f ? 0 : pageSetup.Margins.Top;
        var bottom = pageSetup.Margins.Bottom == -0.05f ? 0 : pageSetup.Margins.Bottom;
        var footerDistance = pageSetup.OwnerSection.SectPr.HasKey(2330) ? pageSetup.FooterDistance : 36;
        var width = pageSetup.PageSize.Width;
        var height = pageSetup.PageSize.Height;
        var gutter = pageSetup.Margins.Gutter;
        if (!pageSetup.OwnerSection.SectPr.HasKey(2330))
            pageSetup.FooterDistance = 36;

        // The gutter goes to exactly one edge: the top when GutterAtTop is set, otherwise the
        // left, except that with different odd and even headers it goes on the right when SectionIndex is
        // odd.
        if (gutter > 0)
        {
            // Example: a gutter of 18, not at the top, with no odd and even headers. The left edge
            // of 72 becomes 90, so the width is 612 - (90 + 72) = 450.
            if (pageSetup.GutterAtTop)
                top += gutter;
            else if (!pageSetup.DifferentOddAndEvenPagesHeaderFooter)
                left += gutter;
            else if ((SectionIndex + 1) % 2 != 1)
                right += gutter;
            else
                left += gutter;
        }

        // With GutterAtTop, a gutter of 18 shrinks the height from 648 to 630, while Y stays at
        // the footer line.
        return new RectangleF(left, height - footerDistance, width - (left + right), height - (top + bottom));
    }

    protected internal RectangleF GetBodyRectangleFromBottom(PageSetup setup)
    {
        MarginsF margins = setup.Margins;
        float left;
        if (SectionIndex % 2 == 1 && section.Document.Settings.MirrorMargins)
            left = margins.Right == -0.05f ? 0 : margins.Right;
        else
            left = margins.Left == -0.05f ? 0 : margins.Left;
        left = left == -0.05f ? 0 : left;

        float right;
        if (SectionIndex % 2 == 1 && section.Document.Settings.MirrorMargins)
            right = margins.Left == -0.05f ? 0 : margins.Left;
        else
            right = margins.Right == -0.05f ? 0 : margins.Right;
        right = right == -0.05f ? 0 : right;

        var top = setup.Margins.Top == -0.05f ? 0 : setup.Margins.Top;
        var bottom = setup.Margins.Bottom == -0.05f ? 0 : setup.Margins.Bottom;
        // Key 2330 governs the footer distance in the same way that 2320 governs the header
        // distance.
        var footerDistance = setup.OwnerSection.SectPr.HasKey(2330) ? setup.FooterDistance : 36;
        var width = setup.PageSize.Width;
        var height = setup.PageSize.Height;
        if (!setup.OwnerSection.SectPr.HasKey(2330))
            setup.FooterDistance = 36;
        // With the default footer distance of 36 on a 792-high page, Y is 756.
        return new RectangleF(left, height - footerDistance, width - (left + right), height - (top + bottom));
    }

    protected internal RectangleF GetFooterRectangle()
    {
        float footerDistance = pageSetup.OwnerSection.SectPr.HasKey(2330) ? pageSetup.FooterDistance : 36;
        var width = pageSetup.PageSize.Width;
        var height = pageSetup.PageSize.Height;
        if (!pageSetup.OwnerSection.SectPr.HasKey(2330))
            pageSetup.FooterDistance = 36;
        // The footer band starts at x 0 and spans the full width. Y is the page height minus the
        // footer distance.
        return new RectangleF(0, height - footerDistance, width, height);
    }

    /// <summary>
    /// Returns the x position where a column starts. It begins at the mirror-aware left margin and
    /// adds the width and spacing of each earlier column.
    /// </summary>
    internal float GetColumnOffset(int columnIndex)
    {
        var margins = pageSetup.Margins;
        float offset;
        if (SectionIndex % 2 == 1 && section.Document.Settings.MirrorMargins)
            offset = margins.Right == -0.05f ? 0 : margins.Right;
        else
            offset = margins.Left == -0.05f ? 0 : margins.Left;

        // With zero or one column, the left margin is returned whatever columnIndex is.
        if (section.Columns.Count <= 1)
            return offset;

        // Example: with a 72 margin and columns 200 wide spaced 36 apart, index 2 gives 72 + 236 +
        // 236 = 544.
        for (int index = 0; index < columnIndex; index++)
        {
            // Indexes at or beyond Columns.Count add nothing, so a large columnIndex stops growing
            // once the columns run out.
            Column column = section.Columns.Count > index ? section.Columns[index] : null;
            if (column != null)
                offset += column.Width + column.Space;
        }
        return offset;
    }
}
