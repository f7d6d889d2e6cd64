/*
 * Works out where a picture watermark is drawn on a laid-out page by moving a rectangle to a
 * computed X and Y. The picture's size is first scaled by its percentage factors. Inline pictures
 * are centred in the incoming bounds. Any other picture gets X from its horizontal origin and
 * alignment, then Y from its vertical origin and alignment. These use the page setup from the
 * layout page (margins and page size), the incoming bounds, and, for inside, outside, inner and
 * outer placement, whether ᜭ() is even or odd.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Drawing;

internal partial class spr᪺ : RendererBase, IDisposable
{
    /// <summary>
    /// Only X and Y of the returned rectangle are ever assigned, so Width and Height come back
    /// exactly as passed in. RectangleF is a struct passed by value, so the caller's own rectangle
    /// is unchanged unless it stores the result.
    /// </summary>
    private RectangleF GetPictureWatermarkBounds(PictureWatermark watermark, RectangleF bounds, sprⅸ layoutPage)
    {
        DocPicture picture = watermark.WordPicture;
        // WidthScale and HeightScale are percentages, so for example a Width of 200 with a
        // WidthScale of 50 gives a drawn width of 200 * 0.5 = 100.
        float pictureWidth = picture.Width * (picture.WidthScale / 100f);
        float pictureHeight = picture.Height * (picture.HeightScale / 100f);

        // Inline pictures are centred inside the incoming bounds and return before the page setup
        // is read. For example, X 0 and Width 600 with a picture width of 100 gives X = 0 + 300 -
        // 50 = 250.
        if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            bounds.X += bounds.Width / 2f - pictureWidth / 2f;
            bounds.Y += bounds.Height / 2f - pictureHeight / 2f;
            return bounds;
        }

        // pageSize is only read in the cases that need it, and each such case assigns it right
        // before use, which keeps the local definitely assigned for the compiler.
        PageSetup pageSetup = layoutPage.ᜢ();
        SizeF pageSize;

        // A horizontal origin or alignment with no matching case leaves X at its incoming value.
        switch (picture.HorizontalOrigin)
        {
            // For Margin and Column, None and Left measure from the left margin. Center and Right
            // work inside the incoming bounds instead, so they rely on the caller passing the
            // margin or column box.
            case HorizontalOrigin.Margin:
            case HorizontalOrigin.Column:
                switch (picture.HorizontalAlignment)
                {
                    case ShapeHorizontalAlignment.None:
                        bounds.X = pageSetup.Margins.Left + picture.HorizontalPosition;
                        break;
                    case ShapeHorizontalAlignment.Left:
                        bounds.X = pageSetup.Margins.Left;
                        break;
                    case ShapeHorizontalAlignment.Center:
                        bounds.X += bounds.Width / 2f - pictureWidth / 2f;
                        break;
                    case ShapeHorizontalAlignment.Right:
                        bounds.X = bounds.Right - pictureWidth;
                        break;
                    case ShapeHorizontalAlignment.Inside:
                        // A remainder other than 1 takes the first branch, which covers even
                        // values and also negative odd values, because C# gives -1 for those.
                        // Outside below uses the same test with the two edges swapped.
                        if (ᜭ() % 2 != 1)
                        {
                            bounds.X = bounds.Right - pictureWidth;
                        }
                        else
                        {
                            bounds.X = pageSetup.Margins.Left;
                        }
                        break;
                    case ShapeHorizontalAlignment.Outside:
                        if (ᜭ() % 2 != 1)
                        {
                            bounds.X = pageSetup.Margins.Left;
                        }
                        else
                        {
                            bounds.X = bounds.Right - pictureWidth;
                        }
                        break;
                }
                break;
            // Page origin ignores margins. For example, Center with a page width of 612 and a
            // picture width of 100 gives X = 306 - 50 = 256.
            case HorizontalOrigin.Page:
                switch (picture.HorizontalAlignment)
                {
                    case ShapeHorizontalAlignment.None:
                        bounds.X = picture.HorizontalPosition;
                        break;
                    case ShapeHorizontalAlignment.Left:
                        bounds.X = 0f;
                        break;
                    case ShapeHorizontalAlignment.Center:
                        pageSize = pageSetup.PageSize;
                        bounds.X = pageSize.Width / 2f - pictureWidth / 2f;
                        break;
                    case ShapeHorizontalAlignment.Right:
                        pageSize = pageSetup.PageSize;
                        bounds.X = pageSize.Width - pictureWidth;
                        break;
                    case ShapeHorizontalAlignment.Inside:
                        if (ᜭ() % 2 != 1)
                        {
                            pageSize = pageSetup.PageSize;
                            bounds.X = pageSize.Width - pictureWidth;
                        }
                        else
                        {
                            bounds.X = 0f;
                        }
                        break;
                    case ShapeHorizontalAlignment.Outside:
                        if (ᜭ() % 2 != 1)
                        {
                            bounds.X = 0f;
                        }
                        else
                        {
                            pageSize = pageSetup.PageSize;
                            bounds.X = pageSize.Width - pictureWidth;
                        }
                        break;
                }
                break;
            // Character origin centres horizontally in the incoming bounds, the same way as the
            // inline case.
            case HorizontalOrigin.Character:
                bounds.X += bounds.Width / 2f - pictureWidth / 2f;
                break;
            // The left margin area spans from 0 to Margins.Left. For example, Center with a
            // 72-point margin and a 40-point picture gives X = 36 - 20 = 16. Inside and Outside
            // have no case here, so they keep the incoming X.
            case HorizontalOrigin.LeftMarginArea:
                switch (picture.HorizontalAlignment)
                {
                    case ShapeHorizontalAlignment.None:
                        bounds.X = picture.HorizontalPosition;
                        break;
                    case ShapeHorizontalAlignment.Left:
                        bounds.X = 0f;
                        break;
                    case ShapeHorizontalAlignment.Center:
                        bounds.X = pageSetup.Margins.Left / 2f - pictureWidth / 2f;
                        break;
                    case ShapeHorizontalAlignment.Right:
                        bounds.X = pageSetup.Margins.Left - pictureWidth;
                        break;
                }
                break;
            // The right margin area is taken to begin at the incoming bounds' right edge. For
            // example, Right = 540, Margins.Right = 72 and a 40-point picture give a Center X of
            // 540 + 36 - 20 = 556. Right alignment uses the page width instead of the margin.
            case HorizontalOrigin.RightMarginArea:
                switch (picture.HorizontalAlignment)
                {
                    case ShapeHorizontalAlignment.None:
                        bounds.X = bounds.Right + picture.HorizontalPosition;
                        break;
                    case ShapeHorizontalAlignment.Left:
                        bounds.X = bounds.Right;
                        break;
                    case ShapeHorizontalAlignment.Center:
                        bounds.X = bounds.Right + (pageSetup.Margins.Right / 2f - pictureWidth / 2f);
                        break;
                    case ShapeHorizontalAlignment.Right:
                        pageSize = pageSetup.PageSize;
                        bounds.X = pageSize.Width - pictureWidth;
                        break;
                }
                break;
            // A remainder other than 1 uses the same formulas as the right margin area; an odd
            // value of 1 uses the left margin area formulas.
            case HorizontalOrigin.InnerMarginArea:
                if (ᜭ() % 2 != 1)
                {
                    switch (picture.HorizontalAlignment)
                    {
                        case ShapeHorizontalAlignment.None:
                            bounds.X = bounds.Right + picture.HorizontalPosition;
                            break;
                        case ShapeHorizontalAlignment.Left:
                            bounds.X = bounds.Right;
                            break;
                        case ShapeHorizontalAlignment.Center:
                            bounds.X = bounds.Right + (pageSetup.Margins.Right / 2f - pictureWidth / 2f);
                            break;
                        case ShapeHorizontalAlignment.Right:
                            pageSize = pageSetup.PageSize;
                            bounds.X = pageSize.Width - pictureWidth;
                            break;
                    }
                }
                else
                {
                    switch (picture.HorizontalAlignment)
                    {
                        case ShapeHorizontalAlignment.None:
                            bounds.X = picture.HorizontalPosition;
                            break;
                        case ShapeHorizontalAlignment.Left:
                            bounds.X = 0f;
                            break;
                        case ShapeHorizontalAlignment.Center:
                            bounds.X = pageSetup.Margins.Left / 2f - pictureWidth / 2f;
                            break;
                        case ShapeHorizontalAlignment.Right:
                            bounds.X = pageSetup.Margins.Left - pictureWidth;
                            break;
                    }
                }
                break;
            // The outer margin area mirrors the inner one: a remainder other than 1 uses the left
            // margin area formulas and a remainder of 1 uses the right margin area formulas.
            case HorizontalOrigin.OuterMarginArea:
                if (ᜭ() % 2 != 1)
                {
                    switch (picture.HorizontalAlignment)
                    {
                        case ShapeHorizontalAlignment.None:
                            bounds.X = picture.HorizontalPosition;
                            break;
                        case ShapeHorizontalAlignment.Left:
                            bounds.X = 0f;
                            break;
                        case ShapeHorizontalAlignment.Center:
                            bounds.X = pageSetup.Margins.Left / 2f - pictureWidth / 2f;
                            break;
                        case ShapeHorizontalAlignment.Right:
                            bounds.X = pageSetup.Margins.Left - pictureWidth;
                            break;
                    }
                }
                else
                {
                    switch (picture.HorizontalAlignment)
                    {
                        case ShapeHorizontalAlignment.None:
                            bounds.X = bounds.Right + picture.HorizontalPosition;
                            break;
                        case ShapeHorizontalAlignment.Left:
                            bounds.X = bounds.Right;
                            break;
                        case ShapeHorizontalAlignment.Center:
                            bounds.X = bounds.Right + (pageSetup.Margins.Right / 2f - pictureWidth / 2f);
                            break;
                        case ShapeHorizontalAlignment.Right:
                            pageSize = pageSetup.PageSize;
                            bounds.X = pageSize.Width - pictureWidth;
                            break;
                    }
                }
                break;
        }

        // The top and bottom bands are each the larger of the layout page value and the page setup
        // margin. A layout value bigger than the margin therefore pushes margin-relative and
        // margin-area placements further in.
        float top = Math.Max(layoutPage.ᜑ(), pageSetup.Margins.Top);
        float bottom = Math.Max(layoutPage.ᜩ(), pageSetup.Margins.Bottom);

        // Y is chosen independently of X. A vertical origin or alignment with no matching case
        // keeps the incoming Y.
        switch (picture.VerticalOrigin)
        {
            // Margin origin measures from the top band, and Bottom places the picture's lower edge
            // at pageHeight - bottom.
            case VerticalOrigin.Margin:
                switch (picture.VerticalAlignment)
                {
                    case ShapeVerticalAlignment.None:
                        bounds.Y = top + picture.VerticalPosition;
                        break;
                    case ShapeVerticalAlignment.Top:
                        bounds.Y = top;
                        break;
                    // The result is half the top band plus the centre of the span above the bottom
                    // band. For example, top 72, bottom 72, page height 792 and picture height 100
                    // give 36 + (720 / 2 - 50) = 346.
                    case ShapeVerticalAlignment.Center:
                        float halfTop = top / 2f;
                        pageSize = pageSetup.PageSize;
                        bounds.Y = halfTop + ((pageSize.Height - bottom) / 2f - pictureHeight / 2f);
                        break;
                    case ShapeVerticalAlignment.Bottom:
                        pageSize = pageSetup.PageSize;
                        bounds.Y = pageSize.Height - bottom - pictureHeight;
                        break;
                    // Inside tests for a nonzero remainder, so odd values, including negative
                    // ones, go to the top and even values go to the bottom. Outside below tests
                    // for a remainder other than 1, so even values go to the top there.
                    case ShapeVerticalAlignment.Inside:
                        if (ᜭ() % 2 != 0)
                        {
                            bounds.Y = top;
                        }
                        else
                        {
                            pageSize = pageSetup.PageSize;
                            bounds.Y = pageSize.Height - bottom - pictureHeight;
                        }
                        break;
                    case ShapeVerticalAlignment.Outside:
                        if (ᜭ() % 2 != 1)
                        {
                            bounds.Y = top;
                        }
                        else
                        {
                            pageSize = pageSetup.PageSize;
                            bounds.Y = pageSize.Height - bottom - pictureHeight;
                        }
                        break;
                }
                break;
            // Page origin measures from the top of the page at 0 and ignores margins.
            case VerticalOrigin.Page:
                switch (picture.VerticalAlignment)
                {
                    case ShapeVerticalAlignment.None:
                        bounds.Y = picture.VerticalPosition;
                        break;
                    case ShapeVerticalAlignment.Top:
                        bounds.Y = 0f;
                        break;
                    case ShapeVerticalAlignment.Center:
                        pageSize = pageSetup.PageSize;
                        bounds.Y = pageSize.Height / 2f - pictureHeight / 2f;
                        break;
                    case ShapeVerticalAlignment.Bottom:
                        pageSize = pageSetup.PageSize;
                        bounds.Y = pageSize.Height - pictureHeight;
                        break;
                    // Inside puts the picture at the page bottom when the remainder is not 1 and
                    // at the page top when it is 1. Outside swaps the two.
                    case ShapeVerticalAlignment.Inside:
                        if (ᜭ() % 2 != 1)
                        {
                            pageSize = pageSetup.PageSize;
                            bounds.Y = pageSize.Height - pictureHeight;
                        }
                        else
                        {
                            bounds.Y = 0f;
                        }
                        break;
                    case ShapeVerticalAlignment.Outside:
                        if (ᜭ() % 2 != 1)
                        {
                            bounds.Y = 0f;
                        }
                        else
                        {
                            pageSize = pageSetup.PageSize;
                            bounds.Y = pageSize.Height - pictureHeight;
                        }
                        break;
                }
                break;
            // Paragraph and Line origins centre vertically within the incoming bounds, so the
            // caller's rectangle decides the anchor.
            case VerticalOrigin.Paragraph:
            case VerticalOrigin.Line:
                bounds.Y += bounds.Height / 2f - pictureHeight / 2f;
                break;
            // The top margin area spans from 0 to top. For example, top 72 with a 40-point picture
            // gives 16 for Center and 32 for Bottom.
            case VerticalOrigin.TopMarginArea:
                switch (picture.VerticalAlignment)
                {
                    case ShapeVerticalAlignment.None:
                        bounds.Y = picture.VerticalPosition;
                        break;
                    case ShapeVerticalAlignment.Top:
                        bounds.Y = 0f;
                        break;
                    case ShapeVerticalAlignment.Center:
                        bounds.Y = top / 2f - pictureHeight / 2f;
                        break;
                    case ShapeVerticalAlignment.Bottom:
                        bounds.Y = top - pictureHeight;
                        break;
                    // Inside puts the picture flush with the bottom of the band when the remainder
                    // is not 1. Outside tests for a nonzero remainder, so odd values go to the
                    // bottom of the band and even values go to the top.
                    case ShapeVerticalAlignment.Inside:
                        if (ᜭ() % 2 != 1)
                        {
                            bounds.Y = top - pictureHeight;
                        }
                        else
                        {
                            bounds.Y = 0f;
                        }
                        break;
                    case ShapeVerticalAlignment.Outside:
                        if (ᜭ() % 2 != 0)
                        {
                            bounds.Y = top - pictureHeight;
                        }
                        else
                        {
                            bounds.Y = 0f;
                        }
                        break;
                }
                break;
            // The bottom margin area spans from pageHeight - bottom to pageHeight, and None
            // offsets from its top edge. For example, page height 792, bottom 72 and picture
            // height 40 give a Center Y of 792 - 36 - 20 = 736.
            case VerticalOrigin.BottomMarginArea:
                switch (picture.VerticalAlignment)
                {
                    case ShapeVerticalAlignment.None:
                        pageSize = pageSetup.PageSize;
                        bounds.Y = pageSize.Height - bottom + picture.VerticalPosition;
                        break;
                    case ShapeVerticalAlignment.Top:
                        pageSize = pageSetup.PageSize;
                        bounds.Y = pageSize.Height - bottom;
                        break;
                    case ShapeVerticalAlignment.Center:
                        pageSize = pageSetup.PageSize;
                        bounds.Y = pageSize.Height - bottom / 2f - pictureHeight / 2f;
                        break;
                    case ShapeVerticalAlignment.Bottom:
                        pageSize = pageSetup.PageSize;
                        bounds.Y = pageSize.Height - pictureHeight;
                        break;
                    // Inside uses the page bottom when the remainder is not 1 and the top of the
                    // band otherwise. Outside uses the page bottom for a nonzero remainder and the
                    // top of the band for even values.
                    case ShapeVerticalAlignment.Inside:
                        if (ᜭ() % 2 != 1)
                        {
                            pageSize = pageSetup.PageSize;
                            bounds.Y = pageSize.Height - pictureHeight;
                        }
                        else
                        {
                            pageSize = pageSetup.PageSize;
                            bounds.Y = pageSize.Height - bottom;
                        }
                        break;
                    case ShapeVerticalAlignment.Outside:
                        if (ᜭ() % 2 != 0)
                        {
                            pageSize = pageSetup.PageSize;
                            bounds.Y = pageSize.Height - pictureHeight;
                        }
                        else
                        {
                            pageSize = pageSetup.PageSize;
                            bounds.Y = pageSize.Height - bottom;
                        }
                        break;
                }
                break;
            // Inner and Outer share one body, so for the same parity they always choose the same
            // placement. In most alignments a remainder other than 1 selects the bottom margin
            // band and a remainder of 1 selects the top band.
            case VerticalOrigin.InnerMarginArea:
            case VerticalOrigin.OuterMarginArea:
                switch (picture.VerticalAlignment)
                {
                    case ShapeVerticalAlignment.None:
                        if (ᜭ() % 2 != 1)
                        {
                            pageSize = pageSetup.PageSize;
                            bounds.Y = pageSize.Height - bottom + picture.VerticalPosition;
                        }
                        else
                        {
                            bounds.Y = picture.VerticalPosition;
                        }
                        break;
                    case ShapeVerticalAlignment.Top:
                        if (ᜭ() % 2 != 1)
                        {
                            pageSize = pageSetup.PageSize;
                            bounds.Y = pageSize.Height - bottom;
                        }
                        else
                        {
                            bounds.Y = 0f;
                        }
                        break;
                    case ShapeVerticalAlignment.Center:
                        if (ᜭ() % 2 != 1)
                        {
                            pageSize = pageSetup.PageSize;
                            bounds.Y = pageSize.Height - bottom / 2f - pictureHeight / 2f;
                        }
                        else
                        {
                            bounds.Y = top / 2f - pictureHeight / 2f;
                        }
                        break;
                    // Bottom tests for a nonzero remainder instead: odd values end the picture at
                    // the top band's lower edge and even values end it at the page bottom.
                    case ShapeVerticalAlignment.Bottom:
                        if (ᜭ() % 2 != 0)
                        {
                            bounds.Y = top - pictureHeight;
                        }
                        else
                        {
                            pageSize = pageSetup.PageSize;
                            bounds.Y = pageSize.Height - pictureHeight;
                        }
                        break;
                    case ShapeVerticalAlignment.Inside:
                        if (ᜭ() % 2 != 1)
                        {
                            pageSize = pageSetup.PageSize;
                            bounds.Y = pageSize.Height - pictureHeight;
                        }
                        else
                        {
                            bounds.Y = 0f;
                        }
                        break;
                    // Outside puts the picture at the top of the bottom band when the remainder is
                    // not 1. Otherwise its lower edge sits on the top band's boundary.
                    case ShapeVerticalAlignment.Outside:
                        if (ᜭ() % 2 != 1)
                        {
                            pageSize = pageSetup.PageSize;
                            bounds.Y = pageSize.Height - bottom;
                        }
                        else
                        {
                            bounds.Y = top - pictureHeight;
                        }
                        break;
                }
                break;
        }

        // Because each axis is handled separately, a picture can be placed relative to the page
        // horizontally and relative to a paragraph vertically in the same call.
        return bounds;
    }
}
