/*
 * Computes the rectangles used to place body text, headers and footers on a page from the
 * section's page setup. Every method resolves unset margins to zero and falls back to a distance
 * of 36 when the header or footer distance key is absent from the section properties. On that
 * fallback, each method writes 36 back into the page setup it read, so later reads see a stored
 * value. The "For" variants read a caller-supplied PageSetup but still take mirroring from this
 * engine's own section.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class LayoutEngine : IDisposable
{
    /// <summary>
    /// A margin exactly equal to this sentinel is treated as 0 in all calculations; the check uses
    /// exact float equality.
    /// </summary>
    private const float UnsetMargin = -0.05f;

    /// <summary>
    /// Looked up with SectPr.HasKey to tell whether the section explicitly carries a header
    /// distance.
    /// </summary>
    private const int HeaderDistanceKey = 2320;

    private const int FooterDistanceKey = 2330;

    /// <summary>
    /// Calculates the text area of the page, starting at the header distance.
    /// </summary>
    /// <returns>Text area bounds.</returns>
    protected internal RectangleF GetTextAreaWithHeader()
    {
        MarginsF margins = pageSetup.Margins;
        // With MirrorMargins on and an odd SectionIndex(), left and right swap; e.g. Left=72,
        // Right=36 at index 1 gives left=36, right=72.
        bool mirrored = SectionIndex() % 2 == 1 && section.Document.Settings.MirrorMargins;

        float left = mirrored
            ? (margins.Right != UnsetMargin ? margins.Right : 0f)
            : (margins.Left != UnsetMargin ? margins.Left : 0f);
        float right = mirrored
            ? (margins.Left != UnsetMargin ? margins.Left : 0f)
            : (margins.Right != UnsetMargin ? margins.Right : 0f);

        // Top and bottom are never swapped; they only reduce the rectangle's height.
        float top = pageSetup.Margins.Top != UnsetMargin ? pageSetup.Margins.Top : 0f;
        float bottom = pageSetup.Margins.Bottom != UnsetMargin ? pageSetup.Margins.Bottom : 0f;

        bool hasHeaderDistance = pageSetup.OwnerSection.SectPr.HasKey(HeaderDistanceKey);
        float headerDistance = hasHeaderDistance ? pageSetup.HeaderDistance : 36f;
        SizeF pageSize = pageSetup.PageSize;
        float gutter = margins.Gutter;

        // Reading bounds mutates the page setup here, so calling this before anything reads
        // HeaderDistance fixes its value at 36.
        if (!hasHeaderDistance)
        {
            pageSetup.HeaderDistance = 36f;
        }

        // A gutter at top adds to the top margin. Otherwise it adds to the left margin unless
        // odd/even headers differ. In that case an even SectionIndex() adds to the left and an odd
        // one adds to the right; e.g. index 2 gives (2+1)%2==1, so left.
        if (gutter > 0f)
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

        // X is the left margin and Y is the header distance. For example, width 612 with left and
        // right both 72 gives 468. Height removes the top and bottom margins, including any top
        // gutter.
        return new RectangleF(left, headerDistance, pageSize.Width - (left + right), pageSize.Height - (top + bottom));
    }

    /// <summary>
    /// Calculates the text area of the page for the given page setup, starting at its header distance.
    /// </summary>
    /// <returns>Text area bounds.</returns>
    protected internal RectangleF GetTextAreaWithHeaderFor(PageSetup setup)
    {
        // The mirroring comes from this instance's section, while the margins, top, bottom,
        // header distance and page size come from the argument.
        MarginsF margins = setup.Margins;
        // Mirroring depends on this engine's SectionIndex() and document settings, not on the
        // argument's section.
        bool mirrored = SectionIndex() % 2 == 1 && section.Document.Settings.MirrorMargins;

        float left = mirrored
            ? (margins.Right != UnsetMargin ? margins.Right : 0f)
            : (margins.Left != UnsetMargin ? margins.Left : 0f);
        float right = mirrored
            ? (margins.Left != UnsetMargin ? margins.Left : 0f)
            : (margins.Right != UnsetMargin ? margins.Right : 0f);

        float top = setup.Margins.Top != UnsetMargin ? setup.Margins.Top : 0f;
        float bottom = setup.Margins.Bottom != UnsetMargin ? setup.Margins.Bottom : 0f;

        bool hasHeaderDistance = setup.OwnerSection.SectPr.HasKey(HeaderDistanceKey);
        float headerDistance = hasHeaderDistance ? setup.HeaderDistance : 36f;
        SizeF pageSize = setup.PageSize;

        // The default is stored into the caller's setup object, not into this engine's pageSetup.
        if (!hasHeaderDistance)
        {
            setup.HeaderDistance = 36f;
        }

        // Unlike GetTextAreaWithHeader, no gutter is added here, so left, right and top are the
        // plain margins.
        return new RectangleF(left, headerDistance, pageSize.Width - (left + right), pageSize.Height - (top + bottom));
    }

    /// <summary>
    /// Calculates the header bounds.
    /// </summary>
    /// <returns>Header bounds.</returns>
    protected internal RectangleF GetHeaderBounds()
    {
        bool hasHeaderDistance = pageSetup.OwnerSection.SectPr.HasKey(HeaderDistanceKey);
        // The same fallback rule as the text-area methods, but margins are ignored entirely.
        float num = hasHeaderDistance ? pageSetup.HeaderDistance : 36f;
        SizeF pageSize = pageSetup.PageSize;
        float width = pageSize.Width;
        SizeF pageSize2 = pageSetup.PageSize;
        float height = pageSize2.Height;

        if (!hasHeaderDistance)
        {
            pageSetup.HeaderDistance = 36f;
        }

        // The rectangle spans the full page width from x 0; its height is the full page height
        // regardless of the header distance.
        return new RectangleF(0, num, width, height);
    }

    /// <summary>
    /// Calculates the text area of the page, starting at the footer distance.
    /// </summary>
    /// <returns>Text area bounds.</returns>
    protected internal RectangleF GetTextAreaWithFooter()
    {
        MarginsF margins = pageSetup.Margins;
        bool mirrored = SectionIndex() % 2 == 1 && section.Document.Settings.MirrorMargins;

        float left = mirrored
            ? (margins.Right != UnsetMargin ? margins.Right : 0f)
            : (margins.Left != UnsetMargin ? margins.Left : 0f);
        float right = mirrored
            ? (margins.Left != UnsetMargin ? margins.Left : 0f)
            : (margins.Right != UnsetMargin ? margins.Right : 0f);

        float top = pageSetup.Margins.Top != UnsetMargin ? pageSetup.Margins.Top : 0f;
        float bottom = pageSetup.Margins.Bottom != UnsetMargin ? pageSetup.Margins.Bottom : 0f;

        // Uses the footer distance key instead of the header distance key; otherwise the margin
        // resolution matches GetTextAreaWithHeader without gutter handling.
        bool hasFooterDistance = pageSetup.OwnerSection.SectPr.HasKey(FooterDistanceKey);
        float footerDistance = hasFooterDistance ? pageSetup.FooterDistance : 36f;
        SizeF pageSize = pageSetup.PageSize;

        if (!hasFooterDistance)
        {
            pageSetup.FooterDistance = 36f;
        }

        // Y is measured up from the page bottom; e.g. page height 792 with footer distance 36
        // gives Y=756.
        return new RectangleF(left, pageSize.Height - footerDistance, pageSize.Width - (left + right), pageSize.Height - (top + bottom));
    }

    /// <summary>
    /// Calculates the text area of the page for the given page setup, starting at its footer distance.
    /// </summary>
    /// <returns>Text area bounds.</returns>
    protected internal RectangleF GetTextAreaWithFooterFor(PageSetup setup)
    {
        MarginsF margins = setup.Margins;
        bool mirrored = SectionIndex() % 2 == 1 && section.Document.Settings.MirrorMargins;

        float left = mirrored
            ? (margins.Right != UnsetMargin ? margins.Right : 0f)
            : (margins.Left != UnsetMargin ? margins.Left : 0f);
        float right = mirrored
            ? (margins.Left != UnsetMargin ? margins.Left : 0f)
            : (margins.Right != UnsetMargin ? margins.Right : 0f);

        float top = setup.Margins.Top != UnsetMargin ? setup.Margins.Top : 0f;
        float bottom = setup.Margins.Bottom != UnsetMargin ? setup.Margins.Bottom : 0f;

        // Presence of the key is checked on the argument's own section, so two setups can resolve
        // differently.
        bool hasFooterDistance = setup.OwnerSection.SectPr.HasKey(FooterDistanceKey);
        float footerDistance = hasFooterDistance ? setup.FooterDistance : 36f;
        SizeF pageSize = setup.PageSize;

        if (!hasFooterDistance)
        {
            // As with headers, the default is written into the supplied setup.
            setup.FooterDistance = 36f;
        }

        return new RectangleF(left, pageSize.Height - footerDistance, pageSize.Width - (left + right), pageSize.Height - (top + bottom));
    }

    /// <summary>
    /// Calculates the footer bounds.
    /// </summary>
    /// <returns>Footer bounds.</returns>
    protected internal RectangleF GetFooterBounds()
    {
        bool hasFooterDistance = pageSetup.OwnerSection.SectPr.HasKey(FooterDistanceKey);
        // Only the footer distance and page size are used here; margins and mirroring play no
        // part.
        float num = hasFooterDistance ? pageSetup.FooterDistance : 36f;
        SizeF pageSize = pageSetup.PageSize;
        float width = pageSize.Width;
        SizeF pageSize2 = pageSetup.PageSize;
        float height = pageSize2.Height;

        if (!hasFooterDistance)
        {
            pageSetup.FooterDistance = 36f;
        }

        // The same bottom-up Y as the footer text areas, with X at 0 and full page width and
        // height.
        return new RectangleF(0, height - num, width, height);
    }
}
