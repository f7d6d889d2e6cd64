/*
 * Lays out a shape widget onto one or more PDF pages, cutting its height into vertical slices that
 * each fit the space left on a page. Both Layout overloads work page by page. They raise the
 * begin-page event, which may change the bounds or cancel, then call LayoutOnPage, then raise the
 * end-page event, which may cancel or supply the next page. After that they move the bounds and
 * the shape slice on to the next page. LayoutOnPage fills in empty bounds from the page, decides
 * whether to draw, draws the current slice clipped to its area, and reports the height used and
 * whether the shape is finished. The HTML-to-PDF overload follows a list of vertical offsets and
 * keeps continuedOnNextPage, offsetIndex and remainingHeight in instance fields, so their values
 * carry from one call to the next.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;
internal partial class PdfShapeWidgetLayouter : ListLayouterBase
{
    public PdfShapeWidgetLayouter(LanvoDex.Graphics.PdfShapeWidget widget) :
        base(widget)
    {
    }
    public LanvoDex.Graphics.PdfShapeWidget GetWidget()
    {
        // The `as` cast gives null when the element is not a PdfShapeWidget.
        return base.GetElement() as LanvoDex.Graphics.PdfShapeWidget;
    }
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        PdfPageBase page = null;
        RectangleF bounds = RectangleF.Empty;
        RectangleF shapeBounds = RectangleF.Empty;
        LanvoDex.Graphics.PdfTemplate template = null;
        LayoutPlacement placement;
        bool cancel = false;
        EndPageLayoutEventArgs endArgs = null;

        if (param == null) throw new System.ArgumentNullException("argsParam");

        page = param.Page;
        bounds = param.Bounds;
        shapeBounds = this.GetWidget().GetBounds();
        // A PdfTemplate rotated by 90 or 270 degrees takes up its original size with width and
        // height swapped. For example, an original size of 200x100 gives a shape width of 100 and
        // a height of 200.
        template = this.GetWidget() as LanvoDex.Graphics.PdfTemplate;
        if (template != null)
        {
            if (template.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle90 || template.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle270)
            {
                if (template.OriginalSize.Width > 0)
                {
                    shapeBounds = new RectangleF(shapeBounds.X, shapeBounds.Y,
                       template.OriginalSize.Height, template.OriginalSize.Width);
                }
            }
        }

        // The location is cleared so that shapeBounds.Y counts how far into the shape layout has
        // reached. It starts at 0, and GetNextShapeBounds advances it.
        shapeBounds.Location = PointF.Empty;

        placement = new LayoutPlacement();
        // The page is set beforehand so that a cancel on the first begin event still gives a
        // result on the starting page.
        placement.Page = page;
        while (true)
        {
            cancel = RaiseBeginPageLayout(page, ref bounds);
            endArgs = null;
            if (!cancel)
            {
                placement = this.LayoutOnPage(page, bounds, shapeBounds, param);
                endArgs = RaiseEndPageLayout(placement);
                cancel = endArgs != null && endArgs.Cancel;
            }

            // On cancel, the placement from the last completed page, or the initial one, becomes
            // the result.
            if (placement.Finish || cancel)
            {
                break;
            }

            bounds = GetPaginateBounds(param);
            // The next slice starts below the height that was just placed on this page.
            shapeBounds = GetNextShapeBounds(shapeBounds, placement);
            // A page supplied by the end-page handler takes precedence over GetNextPage.
            if (endArgs != null && endArgs.NextPage != null)
            {
                page = endArgs.NextPage;
            }
            else
            {
                page = GetNextPage(page);
            }
        }
        return this.GetLayoutResult(placement);
    }

    protected override PdfLayoutResult Layout(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams param)
    {
        PdfLayoutParams layoutParams = null;
        PdfPageBase page = null;
        RectangleF bounds = RectangleF.Empty;
        RectangleF shapeBounds = RectangleF.Empty;
        PdfLayoutResult result = null;
        LayoutPlacement placement = new LayoutPlacement();
        int pageCount = 0;
        float overflow = 0;
        float pageHeight = 0;
        float measuredHeight = 0;
        int offsetCount = 0;
        float offset = 0;
        bool cancel = false;
        EndPageLayoutEventArgs endArgs = null;

        if (param == null) throw new System.ArgumentNullException("argsParam");

        // A plain PdfLayoutParams copy is built because LayoutOnPage and GetPaginateBounds take
        // this type.
        layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = param.Bounds;
        layoutParams.Format = param.Format;
        layoutParams.Page = param.Page;

        // With a single offset, the offset walk below is skipped and the work goes to
        // LayoutInternal.
        if (param.VerticalOffsets.Length == 1)
        {
            return LayoutInternal(layoutParams);
        }

        page = param.Page;
        bounds = param.Bounds;
        shapeBounds = this.GetWidget().GetBounds();
        shapeBounds.Location = PointF.Empty;
        result = null;
        placement = new LayoutPlacement();
        placement.Page = page;

        // The carried-over fields are reset only when the section holds a single page. Otherwise
        // they continue from the previous call.
        if (param.Page.Section.Count == 1)
        {
            continuedOnNextPage = false;
            offsetIndex = 0;
            remainingHeight = 0f;
        }

        pageCount = 0;
        overflow = 0;
        pageHeight = 0;
        measuredHeight = 0;
        offsetCount = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;

        for (int index = 0; index < offsets.Length; index++)
        {
            offset = offsets[index];
            // offsetIndex is an instance field and can differ from index. The inner loop runs
            // while the offset at offsetIndex equals the current offset.
            while (param.VerticalOffsets[offsetIndex] == offset)
            {
                if (pageCount == 0)
                {
                    // On the first page, the slice runs from the top of the bounds down to the
                    // offset. With Bounds.Y=50 and offset=700, the height is 650, and
                    // remainingHeight goes from 0 to -650.
                    bounds = new RectangleF(0, param.Bounds.Y, 0, offset - param.Bounds.Y);
                    remainingHeight -= offset - param.Bounds.Y;
                }
                else if (continuedOnNextPage)
                {
                    bounds = RectangleF.Empty;
                }
                else
                {
                    bounds = new RectangleF(0, 0, 0, offset);
                }

                if (remainingHeight > 0)
                {
                    // Height left over from the previous page extends this slice.
                    bounds.Height += remainingHeight;
                }

                // The slice is clamped to the client height and the excess is kept as overflow.
                // For example, a height of 900 on a client height of 780 gives a height of 780 and
                // an overflow of 120.
                if (bounds.Height > page.GetClientSize().Height)
                {
                    overflow = bounds.Height - page.GetClientSize().Height;
                    bounds.Height = page.GetClientSize().Height;
                }
                else
                {
                    overflow = 0;
                }

                // Records the clamped height before a begin-page handler can change the bounds.
                pageHeight = bounds.Height;
                cancel = RaiseBeginPageLayout(page, ref bounds);
                endArgs = null;

                if (offset < page.GetClientSize().Height && pageHeight + overflow > page.GetClientSize().Height)
                {
                    measuredHeight = MeasureHeight(bounds, shapeBounds, page);
                    bounds.Height -= bounds.Height - measuredHeight;
                }

                if (!cancel)
                {
                    placement = LayoutOnPage(page, bounds, shapeBounds, layoutParams);
                    endArgs = RaiseEndPageLayout(placement);
                    cancel = endArgs != null && endArgs.Cancel;
                }

                // The leftover is the unused part of the slice plus the overflow. For example, 780
                // available with 500 placed and an overflow of 120 gives a leftover of 400.
                remainingHeight = bounds.Height - placement.Bounds.Height;
                remainingHeight += overflow;

                if (placement.Finish || cancel)
                {
                    // result is set only here. If the offsets run out first, null is returned.
                    result = this.GetLayoutResult(placement);
                    break;
                }

                bounds = GetPaginateBounds(layoutParams);
                shapeBounds = GetNextShapeBounds(shapeBounds, placement);
                if (endArgs != null && endArgs.NextPage != null)
                {
                    page = endArgs.NextPage;
                }
                else
                {
                    page = GetNextPage(page);
                }

                // If the leftover plus the last page height exceeds the new page, the leftover is
                // placed across the following pages without using the offsets.
                if (offset < page.GetClientSize().Height && pageHeight + remainingHeight > page.GetClientSize().Height)
                {
                    // Adds back whatever height MeasureHeight trimmed from the last slice.
                    remainingHeight += pageHeight - measuredHeight;

                    // Lay out the part that is left over on the following pages.
                    while (remainingHeight > 0)
                    {
                        // Each pass takes one full client height, or whatever remains if that is
                        // less.
                        if (remainingHeight > page.GetClientSize().Height)
                        {
                            bounds = new RectangleF(0, 0, 0, page.GetClientSize().Height);
                        }
                        else
                        {
                            bounds = new RectangleF(0, 0, 0, remainingHeight);
                        }

                        // No begin or end events are raised for these overflow pages.
                        placement = LayoutOnPage(page, bounds, shapeBounds, layoutParams);
                        shapeBounds.Y += placement.Bounds.Height;
                        shapeBounds.Height -= placement.Bounds.Height;
                        remainingHeight -= placement.Bounds.Height;
                        // Rounding turns a residue below 0.5 into 0, so a fractional leftover does
                        // not cause another pass.
                        remainingHeight = (float)Math.Round(remainingHeight);

                        // endArgs still holds the last main-loop event. If it named a NextPage,
                        // each pass uses that page.
                        if (endArgs != null && endArgs.NextPage != null)
                        {
                            page = endArgs.NextPage;
                        }
                        else
                        {
                            page = GetNextPage(page);
                        }
                    }

                    remainingHeight = 0;
                    overflow = 0;
                }

                offsetIndex++;
                pageCount++;
                // Once every offset is used, the index stays on the last one. continuedOnNextPage
                // makes later slices start from empty bounds.
                if (offsetIndex == offsetCount)
                {
                    offsetIndex--;
                    continuedOnNextPage = true;
                    remainingHeight = 0;
                }
            }

            // A finished placement ends the walk right away.
            if (placement.Finish)
            {
                return result;
            }
        }
        return result;
    }
    /// <summary>
    /// A width or height of zero or less means the rest of the page from the origin. For example,
    /// bounds (20,30,0,0) on a 500x700 client area become 480x670.
    /// </summary>
    protected virtual RectangleF ResolveBounds(PdfPageBase nextPage, System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (nextPage == null)
        {
            throw new System.ArgumentNullException("nextPage");
        }

        SizeF clientSize = nextPage.Canvas.ClientSize;

        bounds.Width = bounds.Width > 0 ? bounds.Width : clientSize.Width - bounds.X;
        bounds.Height = bounds.Height > 0 ? bounds.Height : clientSize.Height - bounds.Y;

        return bounds;

    }

    private PdfLayoutResult GetLayoutResult(LayoutPlacement placement)
    {
        return new PdfLayoutResult(placement.Page, placement.Bounds);
    }
    /// <summary>
    /// Draws one slice of the shape on one page and reports the height used, the page, and whether
    /// the layout is complete.
    /// </summary>
    private LayoutPlacement LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new System.ArgumentNullException("page");
        }

        if (param == null)
        {
            throw new System.ArgumentNullException("param");
        }

        LayoutPlacement placement = new LayoutPlacement();
        bounds = this.ResolveBounds(page, bounds, shapeBounds, param);

        float scaleX = 1f;
        float scaleY = 1f;
        // Fits when the remaining shape height is no more than the available height plus 0.01.
        bool fits = this.FitsInBounds(bounds, shapeBounds);
        bool shouldDraw = false;
        bool finished = false;

        // For one-page layout with margins and a non-empty shape, the shape is forced to fit and
        // scaled to the page area inside the margins. The X and Y scales are computed separately.
        // For example, a 612x792 page with 36 on each margin gives 540x720, and a 1080x360 shape
        // then gets scaleX 0.5 and scaleY 2.
        if (param.Format.Layout == PdfLayoutType.OnePage
            && page.Section != null
            && page.Section.PageSettings != null
            && page.Section.PageSettings.Margins != null
            && shapeBounds.Width > 0
            && shapeBounds.Height > 0)
        {
            // Scale the shape to fit the page.
            fits = true;
            float pageWidth = page.ActualSize.Width - page.Section.PageSettings.Margins.Left
               - page.Section.PageSettings.Margins.Right;

            float pageHeight = page.ActualSize.Height - page.Section.PageSettings.Margins.Top
               - page.Section.PageSettings.Margins.Bottom;
            scaleX = pageWidth / shapeBounds.Width;
            scaleY = pageHeight / shapeBounds.Height;
        }

        if (param.Format.Break != PdfLayoutBreakType.FitElement || fits)
        {
            shouldDraw = true;
        }
        else
        {
            // In FitElement mode, a shape that does not fit is skipped on the starting page but
            // drawn on any later page.
            shouldDraw = page != param.Page;
        }

        if (shouldDraw)
        {
            // The drawing origin is shifted up by the part already placed, and the clip shows only
            // this slice.
            DrawShape(page.Canvas, bounds, GetDrawBounds(bounds, shapeBounds), scaleX, scaleY);

            placement.Bounds = this.GetUsedBounds(bounds, shapeBounds);
            // Finished once the remaining shape height is within 0.01 of the available height.
            finished = bounds.Height + 0.01f >= shapeBounds.Height;
        }

        // Without drawing, Bounds keeps its default value and Finish is false unless the layout is
        // one-page, which always ends after one page.
        placement.Finish = finished || param.Format.Layout == PdfLayoutType.OnePage;
        placement.Page = page;

        return placement;
    }

    /// <summary>
    /// Consumes the placed height: Y moves down and the remaining height shrinks by the same
    /// amount.
    /// </summary>
    private RectangleF GetNextShapeBounds(System.Drawing.RectangleF shapeBounds, LayoutPlacement placement)
    {
        RectangleF rect = placement.Bounds;
        shapeBounds.Y += rect.Height;
        shapeBounds.Height -= rect.Height;
        return shapeBounds;
    }
    private bool FitsInBounds(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds)
    {
        bool result = shapeBounds.Height <= bounds.Height + 0.01f;
        return result;
    }
    /// <summary>
    /// With bounds Y=0 and shapeBounds.Y=300, drawBounds.Y becomes -300 and its height grows by
    /// 300. Drawing at -300 under the clip therefore shows shape rows from 300 onward.
    /// </summary>
    private RectangleF GetDrawBounds(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds)
    {
        System.Drawing.RectangleF drawBounds = bounds;
        drawBounds.Y = drawBounds.Y - shapeBounds.Y;
        drawBounds.Height = drawBounds.Height + shapeBounds.Y;

        return drawBounds;
    }
    /// <summary>
    /// The used height is the smaller of the space available and the shape height still left.
    /// </summary>
    private RectangleF GetUsedBounds(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds)
    {
        System.Drawing.RectangleF usedBounds = bounds;
        usedBounds.Height = Math.Min(usedBounds.Height, shapeBounds.Height);
        return usedBounds;
    }
    private void DrawShape(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.RectangleF clipBounds, System.Drawing.RectangleF drawBounds, float scaleX, float scaleY)
    {
        if (graphics == null)
            throw new System.ArgumentNullException("grs");

        // The saved state is restored in finally, so the clip and scale do not carry over to later
        // drawing, even if Draw throws.
        LanvoDex.Graphics.PdfGraphicsState state = graphics.Save();
        try
        {
            graphics.SetClip(clipBounds);
            if (scaleX != 1 || scaleY != 1)
            {
                // The scale is applied after the clip, so the clip stays in page units while the
                // drawing location is scaled.
                graphics.ScaleTransform(scaleX, scaleY);
            }
            this.GetWidget().Draw(graphics, drawBounds.Location);
        }
        finally
        {
            graphics.Restore(state);
        }
    }

    private EndPageLayoutEventArgs RaiseEndPageLayout(LayoutPlacement placement)
    {
        // Returns null when the widget does not raise the event, and callers check for that.
        EndPageLayoutEventArgs args = null;
        if (this.GetWidget().RaiseEndPageLayout)
        {
            PdfLayoutResult result = this.GetLayoutResult(placement);
            args = new EndPageLayoutEventArgs(result);
            this.GetWidget().OnEndPageLayout(args);
        }
        return args;
    }

    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        if (this.GetWidget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
            this.GetWidget().OnBeginPageLayout(args);
            // The handler may replace the bounds, and the caller sees the change through ref. The
            // method returns false when the event is not raised.
            bounds = args.Bounds;
            return args.Cancel;
        }
        return false;
    }

    protected virtual float MeasureHeight(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, PdfPageBase page)
    {
        // Returns the bounds height unchanged by default. Overrides can return a smaller height,
        // which the HTML layout then uses for the slice.
        float result = bounds.Height;
        return result;
    }
}
