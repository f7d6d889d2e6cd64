/*
 * Computes where a picture watermark is drawn on a page by moving the X and Y of a rectangle it is
 * given, leaving Width and Height as they came in. Inline pictures are centred inside that
 * rectangle. Every other wrapping style is placed in two passes. The first pass sets X from the
 * picture's horizontal origin and alignment, and the second sets Y from its vertical origin and
 * alignment. Both passes read the page setup's margins and page size, the page item's top and
 * bottom extents, and the parity of CurrentLevel(), which picks the mirrored side for inside and
 * outside placements.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;

internal partial class FontResolver : PageLayouter, IDisposable
{
    /// <summary>
    /// Returns the adjusted rectangle. RectangleF is a struct passed by value, so assignments to
    /// bounds change only this local copy, and the caller sees the result only through the return
    /// value. The picture's drawn size is its Width or Height times WidthScale or HeightScale read
    /// as a percentage; for example, Width 200 at WidthScale 50 gives 100. Any origin and alignment
    /// pair that has no case below leaves that coordinate at its incoming value.
    /// </summary>
    private RectangleF CalculateWatermarkBounds(PictureWatermark watermark, RectangleF bounds, PageItem pageItem)
    {
        // Stays null on the inline path. The non-inline path dereferences it with no null check,
        // so GetPageSetup must return a page setup there.
        PageSetup pageSetup = null;
        float topMargin = 0f;
        float bottomMargin = 0f;
        HorizontalOrigin horizontalOrigin = HorizontalOrigin.Margin;
        ShapeHorizontalAlignment horizontalAlignment = ShapeHorizontalAlignment.None;
        VerticalOrigin verticalOrigin = VerticalOrigin.Margin;
        ShapeVerticalAlignment verticalAlignment = ShapeVerticalAlignment.None;
        // Inline pictures ignore every origin, alignment and position setting and go straight to
        // the centring in the else branch. All other wrapping styles run the horizontal switch
        // first and the vertical switch second.
        if (watermark.WordPicture.TextWrappingStyle != TextWrappingStyle.Inline)
        {
            // Fetched once and used by both switches and by the effective top and bottom margins
            // computed after the horizontal switch.
            pageSetup = pageItem.GetPageSetup();
            horizontalOrigin = watermark.WordPicture.HorizontalOrigin;
            // Sets only X. Each case assigns X at most once, so a bounds.Right read inside a case
            // still equals the incoming X plus Width.
            switch (horizontalOrigin)
            {
                case HorizontalOrigin.Margin:
                case HorizontalOrigin.Column:
                    {
                        // Under Margin and Column, None and Left measure from
                        // pageSetup.Margins.Left, while Center, Right and one side of Inside and
                        // Outside measure from the incoming bounds. The two kinds agree only when
                        // bounds.X equals the left margin.
                        horizontalAlignment = watermark.WordPicture.HorizontalAlignment;
                        switch (horizontalAlignment)
                        {
                            case ShapeHorizontalAlignment.None:
                                {
                                    // HorizontalPosition is an offset from the left margin. For
                                    // example, a margin of 72 and a position of 30 give an X of
                                    // 102.
                                    bounds.X = pageSetup.Margins.Left + watermark.WordPicture.HorizontalPosition;
                                    break;
                                }
                            case ShapeHorizontalAlignment.Left:
                                {
                                    bounds.X = pageSetup.Margins.Left;
                                    break;
                                }
                            case ShapeHorizontalAlignment.Center:
                                {
                                    // Centres the scaled width inside bounds. For example, bounds
                                    // X 72 and Width 468 with a scaled width of 100 give 72 + 234
                                    // - 50 = 256.
                                    bounds.X += bounds.Width / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f;
                                    break;
                                }
                            case ShapeHorizontalAlignment.Right:
                                {
                                    // Puts the picture's right edge on bounds.Right. For example,
                                    // bounds X 72 and Width 468 give a Right of 540, and a scaled
                                    // width of 100 gives an X of 440.
                                    bounds.X = bounds.Right - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
                                    break;
                                }
                            case ShapeHorizontalAlignment.Inside:
                                {
                                    // The parity of CurrentLevel() picks the side: an odd level
                                    // takes the left margin and an even level takes the right
                                    // edge, so level 3 goes left and level 4 goes right. In C#, -3
                                    // % 2 is -1, so a negative odd level fails this test and takes
                                    // the even branch.
                                    if (CurrentLevel() % 2 == 1)
                                    {
                                        bounds.X = pageSetup.Margins.Left;
                                    }
                                    else
                                    {
                                        bounds.X = bounds.Right - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
                                    }
                                    break;
                                }
                            case ShapeHorizontalAlignment.Outside:
                                {
                                    // Outside swaps the sides that Inside uses for the same
                                    // parity, so an odd level goes to the right edge.
                                    if (CurrentLevel() % 2 == 1)
                                    {
                                        bounds.X = bounds.Right - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
                                    }
                                    else
                                    {
                                        bounds.X = pageSetup.Margins.Left;
                                    }
                                    break;
                                }
                        }
                        break;
                    }
                // Page origin ignores bounds and measures from the page's left edge at 0 and from
                // PageSize.Width.
                case HorizontalOrigin.Page:
                    {
                        horizontalAlignment = watermark.WordPicture.HorizontalAlignment;
                        switch (horizontalAlignment)
                        {
                            case ShapeHorizontalAlignment.None:
                                {
                                    // The position here is absolute from the page's left edge,
                                    // with no margin added, unlike the Margin origin.
                                    bounds.X = watermark.WordPicture.HorizontalPosition;
                                    break;
                                }
                            case ShapeHorizontalAlignment.Left:
                                {
                                    bounds.X = 0f;
                                    break;
                                }
                            case ShapeHorizontalAlignment.Center:
                                {
                                    // For example, a page width of 612 and a scaled width of 100
                                    // give 306 - 50 = 256.
                                    bounds.X = pageSetup.PageSize.Width / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f;
                                    break;
                                }
                            case ShapeHorizontalAlignment.Right:
                                {
                                    // For example, 612 - 100 gives 512, so the picture's right
                                    // edge sits on the page edge.
                                    bounds.X = pageSetup.PageSize.Width - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
                                    break;
                                }
                            case ShapeHorizontalAlignment.Inside:
                                {
                                    // Uses the same parity rule as the margin Inside case, but at
                                    // the page edges rather than at the margin and bounds.
                                    if (CurrentLevel() % 2 == 1)
                                    {
                                        bounds.X = 0f;
                                    }
                                    else
                                    {
                                        bounds.X = pageSetup.PageSize.Width - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
                                    }
                                    break;
                                }
                            case ShapeHorizontalAlignment.Outside:
                                {
                                    if (CurrentLevel() % 2 == 1)
                                    {
                                        bounds.X = pageSetup.PageSize.Width - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
                                    }
                                    else
                                    {
                                        bounds.X = 0f;
                                    }
                                    break;
                                }
                        }
                        break;
                    }
                // Character origin ignores both alignment and position, and centres horizontally
                // within bounds exactly as the inline path does.
                case HorizontalOrigin.Character:
                    {
                        bounds.X += bounds.Width / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f;
                        break;
                    }
                // The left margin area runs from 0 to Margins.Left. Inside and Outside have no
                // case here, so X keeps its incoming value for them.
                case HorizontalOrigin.LeftMarginArea:
                    {
                        horizontalAlignment = watermark.WordPicture.HorizontalAlignment;
                        switch (horizontalAlignment)
                        {
                            case ShapeHorizontalAlignment.None:
                                {
                                    // Same absolute offset from 0 as the Page origin, because this
                                    // area starts at the page edge.
                                    bounds.X = watermark.WordPicture.HorizontalPosition;
                                    break;
                                }
                            case ShapeHorizontalAlignment.Left:
                                {
                                    bounds.X = 0f;
                                    break;
                                }
                            case ShapeHorizontalAlignment.Center:
                                {
                                    // Centres within the left margin. For example, a margin of 72
                                    // and a scaled width of 40 give 36 - 20 = 16.
                                    bounds.X = pageSetup.Margins.Left / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f;
                                    break;
                                }
                            case ShapeHorizontalAlignment.Right:
                                {
                                    // Puts the right edge on the left margin line. For example, 72
                                    // - 40 gives 32.
                                    bounds.X = pageSetup.Margins.Left - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
                                    break;
                                }
                        }
                        break;
                    }
                // This area starts at bounds.Right, not at PageSize.Width minus Margins.Right, so
                // its placement depends on the incoming rectangle. Inside and Outside have no case
                // here either.
                case HorizontalOrigin.RightMarginArea:
                    {
                        horizontalAlignment = watermark.WordPicture.HorizontalAlignment;
                        switch (horizontalAlignment)
                        {
                            case ShapeHorizontalAlignment.None:
                                {
                                    // The offset is counted from bounds.Right.
                                    bounds.X = bounds.Right + watermark.WordPicture.HorizontalPosition;
                                    break;
                                }
                            case ShapeHorizontalAlignment.Left:
                                {
                                    bounds.X = bounds.Right;
                                    break;
                                }
                            case ShapeHorizontalAlignment.Center:
                                {
                                    // For example, bounds.Right 540, Margins.Right 72 and a scaled
                                    // width of 40 give 540 + 36 - 20 = 556.
                                    bounds.X = bounds.Right + (pageSetup.Margins.Right / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f);
                                    break;
                                }
                            case ShapeHorizontalAlignment.Right:
                                {
                                    // Right uses the page width rather than bounds. For example,
                                    // 612 - 40 gives 572.
                                    bounds.X = pageSetup.PageSize.Width - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
                                    break;
                                }
                        }
                        break;
                    }
                // An odd level uses the left margin area formulas, and an even level uses the
                // right margin area formulas. Inside and Outside alignments have no case on either
                // side.
                case HorizontalOrigin.InnerMarginArea:
                    {
                        horizontalAlignment = watermark.WordPicture.HorizontalAlignment;
                        if (CurrentLevel() % 2 == 1)
                        {
                            switch (horizontalAlignment)
                            {
                                case ShapeHorizontalAlignment.None:
                                    {
                                        bounds.X = watermark.WordPicture.HorizontalPosition;
                                        break;
                                    }
                                case ShapeHorizontalAlignment.Left:
                                    {
                                        bounds.X = 0f;
                                        break;
                                    }
                                case ShapeHorizontalAlignment.Center:
                                    {
                                        bounds.X = pageSetup.Margins.Left / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f;
                                        break;
                                    }
                                case ShapeHorizontalAlignment.Right:
                                    {
                                        bounds.X = pageSetup.Margins.Left - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            switch (horizontalAlignment)
                            {
                                case ShapeHorizontalAlignment.None:
                                    {
                                        bounds.X = bounds.Right + watermark.WordPicture.HorizontalPosition;
                                        break;
                                    }
                                case ShapeHorizontalAlignment.Left:
                                    {
                                        bounds.X = bounds.Right;
                                        break;
                                    }
                                case ShapeHorizontalAlignment.Center:
                                    {
                                        bounds.X = bounds.Right + (pageSetup.Margins.Right / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f);
                                        break;
                                    }
                                case ShapeHorizontalAlignment.Right:
                                    {
                                        bounds.X = pageSetup.PageSize.Width - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
                                        break;
                                    }
                            }
                        }
                        break;
                    }
                // The mirror of the inner area: an odd level uses the right margin area formulas,
                // and an even level uses the left ones.
                case HorizontalOrigin.OuterMarginArea:
                    {
                        horizontalAlignment = watermark.WordPicture.HorizontalAlignment;
                        if (CurrentLevel() % 2 == 1)
                        {
                            switch (horizontalAlignment)
                            {
                                case ShapeHorizontalAlignment.None:
                                    {
                                        bounds.X = bounds.Right + watermark.WordPicture.HorizontalPosition;
                                        break;
                                    }
                                case ShapeHorizontalAlignment.Left:
                                    {
                                        bounds.X = bounds.Right;
                                        break;
                                    }
                                case ShapeHorizontalAlignment.Center:
                                    {
                                        bounds.X = bounds.Right + (pageSetup.Margins.Right / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f);
                                        break;
                                    }
                                case ShapeHorizontalAlignment.Right:
                                    {
                                        bounds.X = pageSetup.PageSize.Width - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            switch (horizontalAlignment)
                            {
                                case ShapeHorizontalAlignment.None:
                                    {
                                        bounds.X = watermark.WordPicture.HorizontalPosition;
                                        break;
                                    }
                                case ShapeHorizontalAlignment.Left:
                                    {
                                        bounds.X = 0f;
                                        break;
                                    }
                                case ShapeHorizontalAlignment.Center:
                                    {
                                        bounds.X = pageSetup.Margins.Left / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f;
                                        break;
                                    }
                                case ShapeHorizontalAlignment.Right:
                                    {
                                        bounds.X = pageSetup.Margins.Left - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
                                        break;
                                    }
                            }
                        }
                        break;
                    }
            }
            // The effective top and bottom margins are the larger of the page item's extent and
            // the page setup margin. For example, a top extent of 90 and a top margin of 72 give
            // 90. Every vertical case that mentions a margin uses these values, not
            // pageSetup.Margins directly.
            topMargin = Math.Max(pageItem.GetTopExtent(), pageSetup.Margins.Top);
            bottomMargin = Math.Max(pageItem.GetBottomExtent(), pageSetup.Margins.Bottom);
            verticalOrigin = watermark.WordPicture.VerticalOrigin;
            // Sets only Y. Origin and alignment pairs with no case keep the incoming bounds.Y.
            switch (verticalOrigin)
            {
                case VerticalOrigin.Margin:
                    {
                        verticalAlignment = watermark.WordPicture.VerticalAlignment;
                        switch (verticalAlignment)
                        {
                            case ShapeVerticalAlignment.None:
                                {
                                    // VerticalPosition is an offset from the effective top margin.
                                    // For example, 90 + 20 gives 110.
                                    bounds.Y = topMargin + watermark.WordPicture.VerticalPosition;
                                    break;
                                }
                            case ShapeVerticalAlignment.Top:
                                {
                                    bounds.Y = topMargin;
                                    break;
                                }
                            case ShapeVerticalAlignment.Center:
                                {
                                    float halfTop = topMargin / 2f;
                                    // Adds half of topMargin to half of (PageHeight -
                                    // bottomMargin), which equals the midpoint between the two
                                    // effective margins, then subtracts half the scaled height.
                                    // For example, 72, 792, 72 and a height of 100 give 36 + (360
                                    // - 50) = 346.
                                    bounds.Y = halfTop + ((pageSetup.PageSize.Height - bottomMargin) / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f);
                                    break;
                                }
                            case ShapeVerticalAlignment.Bottom:
                                {
                                    // Puts the bottom edge on the effective bottom margin line.
                                    // For example, 792 - 72 - 100 gives 620.
                                    bounds.Y = pageSetup.PageSize.Height - bottomMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
                                    break;
                                }
                            case ShapeVerticalAlignment.Inside:
                                {
                                    // This test is != 0 where most neighbouring tests are == 1.
                                    // The two differ only for a negative odd level, which passes
                                    // != 0 but fails == 1.
                                    if (CurrentLevel() % 2 != 0)
                                    {
                                        bounds.Y = topMargin;
                                    }
                                    else
                                    {
                                        bounds.Y = pageSetup.PageSize.Height - bottomMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
                                    }
                                    break;
                                }
                            // An odd level goes to the bottom and an even level to the top, which
                            // is the reverse of Inside.
                            case ShapeVerticalAlignment.Outside:
                                {
                                    if (CurrentLevel() % 2 == 1)
                                    {
                                        bounds.Y = pageSetup.PageSize.Height - bottomMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
                                    }
                                    else
                                    {
                                        bounds.Y = topMargin;
                                    }
                                    break;
                                }
                        }
                        break;
                    }
                // Page origin measures from the page top at 0 and from PageSize.Height. The
                // effective margins are not used here.
                case VerticalOrigin.Page:
                    {
                        verticalAlignment = watermark.WordPicture.VerticalAlignment;
                        switch (verticalAlignment)
                        {
                            case ShapeVerticalAlignment.None:
                                {
                                    bounds.Y = watermark.WordPicture.VerticalPosition;
                                    break;
                                }
                            case ShapeVerticalAlignment.Top:
                                {
                                    bounds.Y = 0f;
                                    break;
                                }
                            case ShapeVerticalAlignment.Center:
                                {
                                    // For example, a page height of 792 and a scaled height of 100
                                    // give 396 - 50 = 346.
                                    bounds.Y = pageSetup.PageSize.Height / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
                                    break;
                                }
                            case ShapeVerticalAlignment.Bottom:
                                {
                                    // For example, 792 - 100 gives 692, so the bottom edge sits on
                                    // the page edge.
                                    bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
                                    break;
                                }
                            case ShapeVerticalAlignment.Inside:
                                {
                                    // An odd level goes to the page top and an even level to the
                                    // page bottom.
                                    if (CurrentLevel() % 2 == 1)
                                    {
                                        bounds.Y = 0f;
                                    }
                                    else
                                    {
                                        bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
                                    }
                                    break;
                                }
                            case ShapeVerticalAlignment.Outside:
                                {
                                    if (CurrentLevel() % 2 == 1)
                                    {
                                        bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
                                    }
                                    else
                                    {
                                        // This even branch uses the page top, the mirror of the
                                        // Inside case above.
                                        bounds.Y = 0f;
                                    }
                                    break;
                                }
                        }
                        break;
                    }
                // Paragraph and Line ignore alignment and position, and centre vertically within
                // bounds in the same way as the inline path.
                case VerticalOrigin.Paragraph:
                case VerticalOrigin.Line:
                    {
                        // For example, bounds Y 100 and Height 200 with a scaled height of 100
                        // give 100 + 100 - 50 = 150.
                        bounds.Y += bounds.Height / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
                        break;
                    }
                // The top margin area runs from 0 to the effective topMargin, which may be larger
                // than the page setup's top margin.
                case VerticalOrigin.TopMarginArea:
                    {
                        verticalAlignment = watermark.WordPicture.VerticalAlignment;
                        switch (verticalAlignment)
                        {
                            case ShapeVerticalAlignment.None:
                                {
                                    bounds.Y = watermark.WordPicture.VerticalPosition;
                                    break;
                                }
                            case ShapeVerticalAlignment.Top:
                                {
                                    bounds.Y = 0f;
                                    break;
                                }
                            case ShapeVerticalAlignment.Center:
                                {
                                    // For example, a topMargin of 90 and a scaled height of 40
                                    // give 45 - 20 = 25.
                                    bounds.Y = topMargin / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
                                    break;
                                }
                            case ShapeVerticalAlignment.Bottom:
                                {
                                    // Puts the bottom edge on the effective top margin line. For
                                    // example, 90 - 40 gives 50.
                                    bounds.Y = topMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
                                    break;
                                }
                            case ShapeVerticalAlignment.Inside:
                                {
                                    // An odd level goes to the page top and an even level to the
                                    // bottom of the top margin area.
                                    if (CurrentLevel() % 2 == 1)
                                    {
                                        bounds.Y = 0f;
                                    }
                                    else
                                    {
                                        bounds.Y = topMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
                                    }
                                    break;
                                }
                            case ShapeVerticalAlignment.Outside:
                                {
                                    // An odd level goes to the bottom of the area and an even
                                    // level to its top, which is the reverse of Inside.
                                    if (CurrentLevel() % 2 != 0)
                                    {
                                        bounds.Y = topMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
                                    }
                                    else
                                    {
                                        bounds.Y = 0f;
                                    }
                                    break;
                                }
                        }
                        break;
                    }
                // The bottom margin area runs from PageHeight - bottomMargin down to PageHeight.
                case VerticalOrigin.BottomMarginArea:
                    {
                        verticalAlignment = watermark.WordPicture.VerticalAlignment;
                        switch (verticalAlignment)
                        {
                            case ShapeVerticalAlignment.None:
                                {
                                    // The offset is counted from the top of the bottom margin
                                    // area. For example, 792 - 72 + 10 gives 730.
                                    bounds.Y = pageSetup.PageSize.Height - bottomMargin + watermark.WordPicture.VerticalPosition;
                                    break;
                                }
                            case ShapeVerticalAlignment.Top:
                                {
                                    bounds.Y = pageSetup.PageSize.Height - bottomMargin;
                                    break;
                                }
                            case ShapeVerticalAlignment.Center:
                                {
                                    // For example, 792 - 36 - 20 gives 736 for a scaled height of
                                    // 40 and a bottomMargin of 72.
                                    bounds.Y = pageSetup.PageSize.Height - bottomMargin / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
                                    break;
                                }
                            case ShapeVerticalAlignment.Bottom:
                                {
                                    // For example, 792 - 40 gives 752, so the bottom edge sits on
                                    // the page edge.
                                    bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
                                    break;
                                }
                            case ShapeVerticalAlignment.Inside:
                                {
                                    // An odd level goes to the top edge of the bottom margin area,
                                    // and an even level puts the picture's bottom on the page
                                    // bottom.
                                    if (CurrentLevel() % 2 == 1)
                                    {
                                        bounds.Y = pageSetup.PageSize.Height - bottomMargin;
                                    }
                                    else
                                    {
                                        bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
                                    }
                                    break;
                                }
                            case ShapeVerticalAlignment.Outside:
                                {
                                    // An odd level takes the page bottom and an even level takes
                                    // the top of the area, the reverse of Inside.
                                    if (CurrentLevel() % 2 != 0)
                                    {
                                        bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
                                    }
                                    else
                                    {
                                        bounds.Y = pageSetup.PageSize.Height - bottomMargin;
                                    }
                                    break;
                                }
                        }
                        break;
                    }
                // Inner and Outer share this code, so the vertical mapping is the same for both.
                // An odd level mostly uses top margin area positions, and an even level uses
                // bottom margin area positions.
                case VerticalOrigin.InnerMarginArea:
                case VerticalOrigin.OuterMarginArea:
                    {
                        verticalAlignment = watermark.WordPicture.VerticalAlignment;
                        switch (verticalAlignment)
                        {
                            case ShapeVerticalAlignment.None:
                                {
                                    // An odd level uses the position as an absolute offset from
                                    // the page top, as in the TopMarginArea case.
                                    if (CurrentLevel() % 2 == 1)
                                    {
                                        bounds.Y = watermark.WordPicture.VerticalPosition;
                                    }
                                    else
                                    {
                                        // An even level counts the offset from the top of the
                                        // bottom margin area, as in BottomMarginArea.
                                        bounds.Y = pageSetup.PageSize.Height - bottomMargin + watermark.WordPicture.VerticalPosition;
                                    }
                                    break;
                                }
                            case ShapeVerticalAlignment.Top:
                                {
                                    if (CurrentLevel() % 2 == 1)
                                    {
                                        bounds.Y = 0f;
                                    }
                                    else
                                    {
                                        bounds.Y = pageSetup.PageSize.Height - bottomMargin;
                                    }
                                    break;
                                }
                            case ShapeVerticalAlignment.Center:
                                {
                                    if (CurrentLevel() % 2 == 1)
                                    {
                                        // An odd level centres in the top margin area. For
                                        // example, 45 - 20 gives 25 for a topMargin of 90 and a
                                        // height of 40.
                                        bounds.Y = topMargin / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
                                    }
                                    else
                                    {
                                        // An even level centres in the bottom margin area, giving
                                        // the same value as the BottomMarginArea Center case.
                                        bounds.Y = pageSetup.PageSize.Height - bottomMargin / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
                                    }
                                    break;
                                }
                            case ShapeVerticalAlignment.Bottom:
                                {
                                    if (CurrentLevel() % 2 != 0)
                                    {
                                        // An odd level puts the bottom edge on the effective top
                                        // margin line.
                                        bounds.Y = topMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
                                    }
                                    else
                                    {
                                        // An even level puts the bottom edge on the page bottom,
                                        // matching BottomMarginArea Bottom.
                                        bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
                                    }
                                    break;
                                }
                            case ShapeVerticalAlignment.Inside:
                                {
                                    if (CurrentLevel() % 2 == 1)
                                    {
                                        // An odd level goes to the page top and an even level to
                                        // the page bottom.
                                        bounds.Y = 0f;
                                    }
                                    else
                                    {
                                        bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
                                    }
                                    break;
                                }
                            case ShapeVerticalAlignment.Outside:
                                {
                                    if (CurrentLevel() % 2 == 1)
                                    {
                                        // An odd level puts the bottom edge on the effective top
                                        // margin line.
                                        bounds.Y = topMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
                                    }
                                    else
                                    {
                                        // An even level puts the top edge at the start of the
                                        // bottom margin area.
                                        bounds.Y = pageSetup.PageSize.Height - bottomMargin;
                                    }
                                    break;
                                }
                        }
                        break;
                    }
            }
        }
        else
        {
            // The inline path centres the scaled picture in bounds on both axes. For example,
            // bounds (72, 100, 468, 300) with a 100 by 50 picture give X 72 + 234 - 50 = 256.
            bounds.X += bounds.Width / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f;
            // Continuing that example, Y is 100 + 150 - 25 = 225.
            bounds.Y += bounds.Height / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
        }
        // Width and Height are never assigned, so only the picture's top-left corner differs from
        // the input rectangle.
        return bounds;
    }
}
