/*
 * Positions a picture watermark on a page by computing the top-left corner of its box and
 * returning the rectangle it was given with X and Y replaced. An inline picture is centred in the
 * incoming rectangle. Any other wrapping style is placed by two independent passes: a horizontal
 * pass that chooses X from the picture's horizontal origin and alignment, then a vertical pass
 * that chooses Y from its vertical origin and alignment. Both passes size the picture as its width
 * or height times its percentage scale, read page size and margins from the page setup, and pick
 * the side for the inside and outside choices from whether GetDepth() is odd or even.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
    /// <summary>
    /// RectangleF is a struct, so positionRectangle is a local copy that the method edits and
    /// returns; the caller's value stays unchanged. Only X and Y are ever written, so the result
    /// keeps the incoming Width and Height. A combination of origin and alignment that has no case
    /// below leaves that coordinate as it came in.
    /// </summary>
    private RectangleF ComputeWatermarkBounds(PictureWatermark watermark, RectangleF positionRectangle, PageLayoutCalculator page)
    {
        // Inline pictures skip the page setup, margins and GetDepth() calls entirely and are
        // placed only relative to the incoming rectangle.
        switch (watermark.WordPicture.TextWrappingStyle)
        {
            case TextWrappingStyle.Inline:
                // Centres the scaled picture in the incoming rectangle. Example: X 100, Width 400,
                // picture width 200 at scale 50 gives a scaled width of 100, so X becomes 100 +
                // 200 - 50 = 250.
                positionRectangle.X += positionRectangle.Width / 2 - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f / 2;
                positionRectangle.Y += positionRectangle.Height / 2 - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f / 2;
                break;
            default:
                {
                    // The page setup is fetched once and shared by both passes below; every
                    // page-based coordinate here is measured from the page's top-left corner at 0.
                    var pageSetup = page.GetPageSetup();

                    // Horizontal pass: only X is set here, and positionRectangle.Right still
                    // reflects the incoming X, because each case assigns X once, in the same
                    // statement that reads Right.
                    switch (watermark.WordPicture.HorizontalOrigin)
                    {
                        // Page origin measures from the full page width and ignores the margins.
                        case HorizontalOrigin.Page:
                            {
                                switch (watermark.WordPicture.HorizontalAlignment)
                                {
                                    case ShapeHorizontalAlignment.None:
                                        // With no alignment, HorizontalPosition is used as an
                                        // absolute offset from the page's left edge.
                                        positionRectangle.X = watermark.WordPicture.HorizontalPosition;
                                        break;
                                    case ShapeHorizontalAlignment.Left:
                                        positionRectangle.X = 0;
                                        break;
                                    case ShapeHorizontalAlignment.Right:
                                        // Right-aligns the picture against the page edge. Example:
                                        // page width 612 and scaled width 100 give X = 512.
                                        positionRectangle.X = pageSetup.PageSize.Width - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f;
                                        break;
                                    case ShapeHorizontalAlignment.Center:
                                        // Example: page width 612 and scaled width 100 give X =
                                        // 306 - 50 = 256.
                                        positionRectangle.X = pageSetup.PageSize.Width / 2 - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f / 2;
                                        break;
                                    case ShapeHorizontalAlignment.Outside:
                                        // Outside uses the right page edge when GetDepth() is odd
                                        // and the left edge (0) when it is even; Inside below uses
                                        // the mirror choice. A negative odd depth gives -1 under
                                        // C#'s %, so it takes the even branch.
                                        if (GetDepth() % 2 == 1)
                                        {
                                            positionRectangle.X = pageSetup.PageSize.Width - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f;
                                        }
                                        else
                                        {
                                            positionRectangle.X = 0;
                                        }
                                        break;
                                    case ShapeHorizontalAlignment.Inside:
                                        if (GetDepth() % 2 == 1)
                                        {
                                            positionRectangle.X = 0;
                                        }
                                        else
                                        {
                                            positionRectangle.X = pageSetup.PageSize.Width - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f;
                                        }
                                        break;
                                }
                            } break;
                        // Margin and Column share this logic. Left-based cases start at the page's
                        // left margin, while right-based and centred cases use the incoming
                        // rectangle's edges instead of page width minus right margin.
                        case HorizontalOrigin.Margin:
                        case HorizontalOrigin.Column:
                            {
                                switch (watermark.WordPicture.HorizontalAlignment)
                                {
                                    case ShapeHorizontalAlignment.None:
                                        // HorizontalPosition is an offset from the left margin
                                        // rather than from the page edge.
                                        positionRectangle.X = pageSetup.Margins.Left + watermark.WordPicture.HorizontalPosition;
                                        break;
                                    case ShapeHorizontalAlignment.Left:
                                        positionRectangle.X = pageSetup.Margins.Left;
                                        break;
                                    case ShapeHorizontalAlignment.Right:
                                        // Right-aligns the picture inside the incoming rectangle:
                                        // X = Right - scaled width. Example: Right 540 and scaled
                                        // width 100 give X = 440.
                                        positionRectangle.X = positionRectangle.Right - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f;
                                        break;
                                    case ShapeHorizontalAlignment.Center:
                                        // Centres within the incoming rectangle, not between the
                                        // page margins, so the result depends on the rectangle the
                                        // caller passed in.
                                        positionRectangle.X += positionRectangle.Width / 2 - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f / 2;
                                        break;
                                    case ShapeHorizontalAlignment.Outside:
                                        // Outside and Inside mirror each other: Outside uses the
                                        // rectangle's right edge on odd depth and the left margin
                                        // on even depth, while Inside does the reverse.
                                        if (GetDepth() % 2 == 1)
                                        {
                                            positionRectangle.X = positionRectangle.Right - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f;
                                        }
                                        else
                                        {
                                            positionRectangle.X = pageSetup.Margins.Left;
                                        }
                                        break;
                                    case ShapeHorizontalAlignment.Inside:
                                        if (GetDepth() % 2 == 1)
                                        {
                                            positionRectangle.X = pageSetup.Margins.Left;
                                        }
                                        else
                                        {
                                            positionRectangle.X = positionRectangle.Right - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f;
                                        }
                                        break;
                                }
                            }
                            break;
                        // A character origin centres the picture horizontally in the incoming
                        // rectangle and ignores alignment, the same as the inline case.
                        case HorizontalOrigin.Character:
                            {
                                positionRectangle.X += positionRectangle.Width / 2 - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f / 2;
                                break;
                            }
                        // Inner margin area: odd GetDepth() uses the left-margin area formulas,
                        // the same as LeftMarginArea, and even depth uses the right-margin area
                        // formulas, the same as RightMarginArea. OuterMarginArea below swaps the
                        // two.
                        case HorizontalOrigin.InnerMarginArea:
                            if (GetDepth() % 2 == 1)
                            {
                                switch (watermark.WordPicture.HorizontalAlignment)
                                {
                                    case ShapeHorizontalAlignment.None:
                                        positionRectangle.X = watermark.WordPicture.HorizontalPosition;
                                        break;
                                    case ShapeHorizontalAlignment.Left:
                                        positionRectangle.X = 0;
                                        break;
                                    case ShapeHorizontalAlignment.Center:
                                        // Centres the picture in the left margin strip. Example:
                                        // left margin 72 and scaled width 40 give X = 36 - 20 =
                                        // 16.
                                        positionRectangle.X = pageSetup.Margins.Left / 2 - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f / 2;
                                        break;
                                    case ShapeHorizontalAlignment.Right:
                                        // Places the picture's right edge on the left margin line;
                                        // a picture wider than the margin gets a negative X.
                                        positionRectangle.X = pageSetup.Margins.Left - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f;
                                        break;
                                }
                            }
                            else
                            {
                                // Even depth: the right margin area is taken to start at the
                                // incoming rectangle's right edge, so that edge is the reference
                                // for None, Left and Center.
                                switch (watermark.WordPicture.HorizontalAlignment)
                                {
                                    case ShapeHorizontalAlignment.None:
                                        // HorizontalPosition is an offset from the incoming
                                        // rectangle's right edge, not from the page edge.
                                        positionRectangle.X = positionRectangle.Right + watermark.WordPicture.HorizontalPosition;
                                        break;
                                    case ShapeHorizontalAlignment.Left:
                                        positionRectangle.X = positionRectangle.Right;
                                        break;
                                    case ShapeHorizontalAlignment.Center:
                                        // Example: Right 540, right margin 72 and scaled width 40
                                        // give X = 540 + (36 - 20) = 556.
                                        positionRectangle.X = positionRectangle.Right + (pageSetup.Margins.Right / 2 - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f / 2);
                                        break;
                                    case ShapeHorizontalAlignment.Right:
                                        // Right alignment uses the page width rather than the
                                        // rectangle, so the picture touches the right page edge.
                                        positionRectangle.X = pageSetup.PageSize.Width - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f;
                                        break;
                                }
                            }
                            break;
                        // Left margin area: positions run from page edge 0 to the left margin
                        // width. Only None, Left, Center and Right have cases, so any other
                        // alignment keeps the incoming X.
                        case HorizontalOrigin.LeftMarginArea:
                            switch (watermark.WordPicture.HorizontalAlignment)
                            {
                                case ShapeHorizontalAlignment.None:
                                    positionRectangle.X = watermark.WordPicture.HorizontalPosition;
                                    break;
                                case ShapeHorizontalAlignment.Left:
                                    positionRectangle.X = 0;
                                    break;
                                case ShapeHorizontalAlignment.Center:
                                    // The same centring as the odd inner-margin case: the midpoint
                                    // of the left margin minus half the scaled width.
                                    positionRectangle.X = pageSetup.Margins.Left / 2 - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f / 2;
                                    break;
                                case ShapeHorizontalAlignment.Right:
                                    positionRectangle.X = pageSetup.Margins.Left - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f;
                                    break;
                            }
                            break;
                        // Right margin area: the strip is taken to run from the incoming
                        // rectangle's right edge to the page width. Only Left, Center, Right and
                        // None have cases.
                        case HorizontalOrigin.RightMarginArea:
                            switch (watermark.WordPicture.HorizontalAlignment)
                            {
                                case ShapeHorizontalAlignment.Left:
                                    positionRectangle.X = positionRectangle.Right;
                                    break;
                                case ShapeHorizontalAlignment.Center:
                                    // Centres in a strip as wide as the right margin, starting at
                                    // the rectangle's right edge; this equals the page's right
                                    // edge region only when the rectangle ends at the right margin
                                    // line.
                                    positionRectangle.X = positionRectangle.Right + (pageSetup.Margins.Right / 2 - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f / 2);
                                    break;
                                case ShapeHorizontalAlignment.Right:
                                    positionRectangle.X = pageSetup.PageSize.Width - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f;
                                    break;
                                case ShapeHorizontalAlignment.None:
                                    // HorizontalPosition counts from the rectangle's right edge,
                                    // so a value of 0 gives the same X as Left.
                                    positionRectangle.X = positionRectangle.Right + watermark.WordPicture.HorizontalPosition;
                                    break;
                            }
                            break;
                        // Outer margin area is the mirror of the inner one: odd depth uses the
                        // right-margin area formulas and even depth uses the left-margin ones.
                        case HorizontalOrigin.OuterMarginArea:
                            if (GetDepth() % 2 == 1)
                            {
                                switch (watermark.WordPicture.HorizontalAlignment)
                                {
                                    case ShapeHorizontalAlignment.None:
                                        positionRectangle.X = positionRectangle.Right + watermark.WordPicture.HorizontalPosition;
                                        break;
                                    case ShapeHorizontalAlignment.Left:
                                        positionRectangle.X = positionRectangle.Right;
                                        break;
                                    case ShapeHorizontalAlignment.Center:
                                        positionRectangle.X = positionRectangle.Right + (pageSetup.Margins.Right / 2 - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f / 2);
                                        break;
                                    case ShapeHorizontalAlignment.Right:
                                        positionRectangle.X = pageSetup.PageSize.Width - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f;
                                        break;
                                }
                            }
                            else
                            {
                                // Even depth: the same formulas as LeftMarginArea, measured from
                                // page edge 0.
                                switch (watermark.WordPicture.HorizontalAlignment)
                                {
                                    case ShapeHorizontalAlignment.None:
                                        positionRectangle.X = watermark.WordPicture.HorizontalPosition;
                                        break;
                                    case ShapeHorizontalAlignment.Left:
                                        positionRectangle.X = 0;
                                        break;
                                    case ShapeHorizontalAlignment.Center:
                                        positionRectangle.X = pageSetup.Margins.Left / 2 - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f / 2;
                                        break;
                                    case ShapeHorizontalAlignment.Right:
                                        positionRectangle.X = pageSetup.Margins.Left - watermark.WordPicture.Width * watermark.WordPicture.WidthScale / 100f;
                                        break;
                                }
                            }
                            break;
                    }

                    // The top reference is whichever is lower on the page: the header content
                    // bottom or the top margin. Example: a header ending at 90 with a top margin
                    // of 72 gives marginTop = 90. Both this value and marginBottom are computed
                    // even for origins that do not use them.
                    var marginTop = Math.Max(page.GetHeaderContentBottom(), pageSetup.Margins.Top);
                    // The larger of the footer offset and the bottom margin is used as the bottom
                    // band height; the band's top edge is page height minus this value.
                    var marginBottom = Math.Max(page.GetFooterOffset(), pageSetup.Margins.Bottom);

                    // Vertical pass: only Y is set, and it does not read the X chosen above, so
                    // the two passes do not interact.
                    switch (watermark.WordPicture.VerticalOrigin)
                    {
                        // Page origin measures from the full page height and ignores the header,
                        // footer and margins.
                        case VerticalOrigin.Page:
                            {
                                switch (watermark.WordPicture.VerticalAlignment)
                                {
                                    case ShapeVerticalAlignment.None:
                                        // With no alignment, VerticalPosition is an absolute
                                        // offset from the page's top edge.
                                        positionRectangle.Y = watermark.WordPicture.VerticalPosition;
                                        break;
                                    case ShapeVerticalAlignment.Top:
                                        positionRectangle.Y = 0;
                                        break;
                                    case ShapeVerticalAlignment.Bottom:
                                        // Example: page height 792 and scaled height 100 give Y =
                                        // 692.
                                        positionRectangle.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f;
                                        break;
                                    case ShapeVerticalAlignment.Center:
                                        // Example: page height 792 and scaled height 100 give Y =
                                        // 396 - 50 = 346.
                                        positionRectangle.Y = pageSetup.PageSize.Height / 2 - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f / 2;
                                        break;
                                    case ShapeVerticalAlignment.Outside:
                                        if (GetDepth() % 2 == 1)
                                        {
                                            positionRectangle.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f;
                                        }
                                        else
                                        {
                                            // On the Page origin, Outside with even depth uses
                                            // the page edge at 0, like Inside with odd depth and
                                            // the horizontal Outside.
                                            positionRectangle.Y = 0;
                                        }
                                        break;
                                    // Inside is the mirror of Outside: top edge (0) on odd depth
                                    // and bottom edge on even depth.
                                    case ShapeVerticalAlignment.Inside:
                                        if (GetDepth() % 2 == 1)
                                        {
                                            positionRectangle.Y = 0;
                                        }
                                        else
                                        {
                                            positionRectangle.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f;
                                        }
                                        break;
                                }
                            } break;
                        // Margin origin uses the header-adjusted marginTop and the footer-adjusted
                        // marginBottom computed above, rather than the raw page margins.
                        case VerticalOrigin.Margin:
                            {
                                switch (watermark.WordPicture.VerticalAlignment)
                                {
                                    case ShapeVerticalAlignment.None:
                                        // VerticalPosition counts down from marginTop, so a taller
                                        // header moves the picture down with it.
                                        positionRectangle.Y = marginTop + watermark.WordPicture.VerticalPosition;
                                        break;
                                    case ShapeVerticalAlignment.Top:
                                        positionRectangle.Y = marginTop;
                                        break;
                                    case ShapeVerticalAlignment.Bottom:
                                        // Puts the picture's bottom edge on the bottom band line.
                                        // Example: page height 792, marginBottom 72 and scaled
                                        // height 100 give Y = 620.
                                        positionRectangle.Y = pageSetup.PageSize.Height - marginBottom - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f;
                                        break;
                                    case ShapeVerticalAlignment.Center:
                                        // Centres between marginTop and the bottom band, because
                                        // marginTop/2 + (H - marginBottom)/2 equals the midpoint
                                        // of that area. Example: H 792, marginTop 72, marginBottom
                                        // 72 and scaled height 100 give 36 + (360 - 50) = 346.
                                        positionRectangle.Y = marginTop / 2 + ((pageSetup.PageSize.Height - marginBottom) / 2 - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f / 2);
                                        break;
                                    case ShapeVerticalAlignment.Outside:
                                        // Outside puts the picture at the bottom on odd depth and
                                        // at the top on even depth; Inside tests for even first
                                        // but gives the mirror result, bottom on even and top on
                                        // odd.
                                        if (GetDepth() % 2 == 1)
                                        {
                                            positionRectangle.Y = pageSetup.PageSize.Height - marginBottom - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f;
                                        }
                                        else
                                        {
                                            positionRectangle.Y = marginTop;
                                        }
                                        break;
                                    case ShapeVerticalAlignment.Inside:
                                        if (GetDepth() % 2 == 0)
                                        {
                                            positionRectangle.Y = pageSetup.PageSize.Height - marginBottom - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f;
                                        }
                                        else
                                        {
                                            positionRectangle.Y = marginTop;
                                        }
                                        break;
                                }
                            }
                            break;
                        // Paragraph and Line origins centre the picture vertically in the incoming
                        // rectangle and ignore alignment.
                        case VerticalOrigin.Paragraph:
                        case VerticalOrigin.Line:
                            positionRectangle.Y += positionRectangle.Height / 2 - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100 / 2;
                            break;
                        // Top margin area: the band runs from page top 0 down to marginTop, so its
                        // height includes any header taller than the top margin.
                        case VerticalOrigin.TopMarginArea:
                            switch (watermark.WordPicture.VerticalAlignment)
                            {
                                case ShapeVerticalAlignment.None:
                                    positionRectangle.Y = watermark.WordPicture.VerticalPosition;
                                    break;
                                case ShapeVerticalAlignment.Top:
                                    positionRectangle.Y = 0;
                                    break;
                                case ShapeVerticalAlignment.Center:
                                    // Example: marginTop 90 and scaled height 40 give Y = 45 - 20
                                    // = 25.
                                    positionRectangle.Y = marginTop / 2 - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f / 2;
                                    break;
                                case ShapeVerticalAlignment.Bottom:
                                    // Puts the picture's bottom edge on marginTop; a picture
                                    // taller than the band gets a negative Y.
                                    positionRectangle.Y = marginTop - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f;
                                    break;
                                // Inside uses the page top on odd depth and the band's lower edge
                                // on even depth; Outside below tests for even depth but picks the
                                // page top there, so the two are mirror images.
                                case ShapeVerticalAlignment.Inside:
                                    if (GetDepth() % 2 == 1)
                                    {
                                        positionRectangle.Y = 0;
                                    }
                                    else
                                    {
                                        positionRectangle.Y = marginTop - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f;
                                    }
                                    break;
                                case ShapeVerticalAlignment.Outside:
                                    if (GetDepth() % 2 == 0)
                                    {
                                        positionRectangle.Y = 0;
                                    }
                                    else
                                    {
                                        positionRectangle.Y = marginTop - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f;
                                    }
                                    break;
                            }
                            break;
                        // Bottom margin area: the band runs from page height minus marginBottom
                        // down to the page height.
                        case VerticalOrigin.BottomMarginArea:
                            switch (watermark.WordPicture.VerticalAlignment)
                            {
                                case ShapeVerticalAlignment.Top:
                                    // Top alignment puts the picture's top edge on the band's
                                    // upper line. Example: H 792 and marginBottom 72 give Y = 720.
                                    positionRectangle.Y = pageSetup.PageSize.Height - marginBottom;
                                    break;
                                case ShapeVerticalAlignment.Center:
                                    // Centres in the bottom band. Example: H 792, marginBottom 72
                                    // and scaled height 40 give Y = 792 - 36 - 20 = 736.
                                    positionRectangle.Y = pageSetup.PageSize.Height - marginBottom / 2 - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f / 2;
                                    break;
                                case ShapeVerticalAlignment.Bottom:
                                    positionRectangle.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f;
                                    break;
                                // Inside uses the band's top line on odd depth and puts the
                                // picture flush with the page bottom on even depth; Outside below
                                // does the reverse.
                                case ShapeVerticalAlignment.Inside:
                                    if (GetDepth() % 2 == 1)
                                    {
                                        positionRectangle.Y = pageSetup.PageSize.Height - marginBottom;
                                    }
                                    else
                                    {
                                        positionRectangle.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f;
                                    }
                                    break;
                                case ShapeVerticalAlignment.Outside:
                                    if (GetDepth() % 2 == 0)
                                    {
                                        positionRectangle.Y = pageSetup.PageSize.Height - marginBottom;
                                    }
                                    else
                                    {
                                        positionRectangle.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f;
                                    }
                                    break;
                                // VerticalPosition counts down from the band's upper line, so a
                                // value of 0 gives the same Y as Top.
                                case ShapeVerticalAlignment.None:
                                    positionRectangle.Y = pageSetup.PageSize.Height - marginBottom + watermark.WordPicture.VerticalPosition;
                                    break;
                            }
                            break;
                        // Inner and Outer share one set of cases. Each alignment uses the top
                        // margin band on one depth parity and the bottom band on the other, but
                        // the parity that selects each band differs from case to case.
                        case VerticalOrigin.InnerMarginArea:
                        case VerticalOrigin.OuterMarginArea:
                            {
                                switch (watermark.WordPicture.VerticalAlignment)
                                {
                                    // None and Top use the top band on odd depth and the bottom
                                    // band on even depth.
                                    case ShapeVerticalAlignment.None:
                                        if (GetDepth() % 2 == 1)
                                        {
                                            positionRectangle.Y = watermark.WordPicture.VerticalPosition;
                                        }
                                        else
                                        {
                                            positionRectangle.Y = pageSetup.PageSize.Height - marginBottom + watermark.WordPicture.VerticalPosition;
                                        }
                                        break;
                                    case ShapeVerticalAlignment.Top:
                                        if (GetDepth() % 2 == 1)
                                        {
                                            positionRectangle.Y = 0;
                                        }
                                        else
                                        {
                                            positionRectangle.Y = pageSetup.PageSize.Height - marginBottom;
                                        }
                                        break;
                                    // Centre of the top band on odd depth and of the bottom band
                                    // on even depth, using the same formulas as the top and bottom
                                    // margin area cases.
                                    case ShapeVerticalAlignment.Center:
                                        if (GetDepth() % 2 == 1)
                                        {
                                            positionRectangle.Y = marginTop / 2 - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f / 2;
                                        }
                                        else
                                        {
                                            positionRectangle.Y = pageSetup.PageSize.Height - marginBottom / 2 - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f / 2;
                                        }
                                        break;
                                    // The test here is for even depth: the bottom of the page on
                                    // even depth, and the picture's bottom edge on marginTop on
                                    // odd depth.
                                    case ShapeVerticalAlignment.Bottom:
                                        if (GetDepth() % 2 == 0)
                                        {
                                            positionRectangle.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f;
                                        }
                                        else
                                        {
                                            positionRectangle.Y = marginTop - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f;
                                        }
                                        break;
                                    // Inside aligns to the page top on odd depth and flush with
                                    // the page bottom on even depth.
                                    case ShapeVerticalAlignment.Inside:
                                        if (GetDepth() % 2 == 1)
                                        {
                                            positionRectangle.Y = 0;
                                        }
                                        else
                                        {
                                            positionRectangle.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f;
                                        }
                                        break;
                                    // Outside uses the inner edges of the bands instead: the
                                    // picture sits just above marginTop on odd depth and starts at
                                    // the bottom band line on even depth.
                                    case ShapeVerticalAlignment.Outside:
                                        if (GetDepth() % 2 == 1)
                                        {
                                            positionRectangle.Y = marginTop - watermark.WordPicture.Height * watermark.WordPicture.HeightScale / 100f;
                                        }
                                        else
                                        {
                                            positionRectangle.Y = pageSetup.PageSize.Height - marginBottom;
                                        }
                                        break;
                                }
                            }
                            break;
                    }
                }
                break;
        }
        // Returns the edited copy, whose Width and Height are still the incoming rectangle's and
        // not the scaled picture size.
        return positionRectangle;
    }
}
