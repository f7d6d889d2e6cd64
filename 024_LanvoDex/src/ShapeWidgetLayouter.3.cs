/*
 * Lays out a PdfShapeWidget across one or more PDF pages by drawing it in slices, each clipped to
 * a page's bounds, until its full height is placed. Layout and LayoutHtml both run a per-page
 * loop. OnBeginPageLayout may change or cancel the bounds, LayoutOnPage draws one slice and
 * records the page and used area in a LayoutState, and OnEndPageLayout may cancel or supply the
 * next page. Between pages, ShiftBounds moves the widget's local Y past the height already drawn,
 * so GetDrawBounds can shift the drawing upward to expose the unprinted part. LayoutHtml also
 * splits the widget at HTML vertical offsets, keeping its position and leftover height in the
 * fields anwh, anwi and anwj across calls.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class ShapeWidgetLayouter : GridLayouterBase
{
    public ShapeWidgetLayouter(PdfShapeWidget widget) : base(widget)
    {
    }

    public PdfShapeWidget GetWidget()
    {
        return kjf() as PdfShapeWidget;
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams layoutParams)
    {
        PdfPageBase page = default(PdfPageBase);
        RectangleF bounds = default(RectangleF); RectangleF widgetBounds = default(RectangleF);
        PdfTemplate template = default(PdfTemplate);
        LayoutState state = default(LayoutState);
        bool cancel = default(bool);
        EndPageLayoutEventArgs endArgs = default(EndPageLayoutEventArgs);
        PdfLayoutResult result;
        if (layoutParams == null)
        {
            throw new ArgumentNullException("params");
        }
        page = layoutParams.Page; bounds = layoutParams.Bounds; widgetBounds = GetWidget().GetBounds();
        if (GetWidget() is PdfTemplate)
        {
            template = GetWidget() as PdfTemplate;
            // For a template rotated by 90 or 270 degrees, the width and height of awqg are
            // swapped into the widget bounds, so page-breaking measures the rotated height. This
            // only happens when awqg has a positive width.
            if (template != null && (template.Rotation == PdfPageRotateAngle.RotateAngle90 || template.Rotation == PdfPageRotateAngle.RotateAngle270))
            {
                if (template.awqg.Width > 0.0f)
                {
                    widgetBounds = new RectangleF(widgetBounds.X, widgetBounds.Y, template.awqg.Height, template.awqg.Width);
                }
            }
        }
        // Zeroing the location makes widgetBounds.Y count how much of the widget has already been
        // drawn, starting from 0.
        widgetBounds.Location = PointF.Empty;
        // The page is preset in the state so the result still names a page if the very first page
        // is cancelled before LayoutOnPage runs.
        result = null; state = default(LayoutState); state.anwm = page;
        while (true)
        {
            cancel = OnBeginPageLayout(page, ref bounds);
            endArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(page, bounds, widgetBounds, layoutParams);
                endArgs = OnEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            // The loop ends when LayoutOnPage reports the widget finished (or OnePage layout), or
            // when either event handler cancels.
            if (state.anwo || cancel)
            {
                break;
            }
            bounds = kji(layoutParams);
            widgetBounds = ShiftBounds(widgetBounds, state);
            PdfNewPage nextPage;
            // A NextPage supplied by an end-page handler takes precedence over the page produced
            // by kjh.
            if (endArgs != null && endArgs.NextPage != null)
            {
                nextPage = endArgs.NextPage;
            }
            else
            {
                nextPage = kjh(page);
            }
            page = nextPage;
        }
        result = GetLayoutResult(state);
        return result;
    }

    protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams htmlParams)
    {
        PdfLayoutParams layoutParams = default(PdfLayoutParams);
        PdfPageBase page = default(PdfPageBase);
        RectangleF bounds = default(RectangleF); RectangleF widgetBounds = default(RectangleF);
        PdfLayoutResult result = default(PdfLayoutResult);
        LayoutState state = default(LayoutState);
        int segmentCount;
        float overflow;
        float availableHeight;
        float itemHeight;
        int offsetCount;
        float offset;
        bool cancel;
        EndPageLayoutEventArgs endArgs = default(EndPageLayoutEventArgs);
        float[] offsets;
        int index;
        if (htmlParams == null)
        {
            throw new ArgumentNullException("params");
        }
        layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = htmlParams.Bounds;
        layoutParams.Format = htmlParams.Format;
        layoutParams.Page = htmlParams.Page;
        // With a single vertical offset there is nothing to split, so the plain layout path
        // through kjh is used instead.
        if (htmlParams.VerticalOffsets.Length == 1)
        {
            return kjh(layoutParams);
        }
        page = htmlParams.Page; bounds = htmlParams.Bounds; widgetBounds = GetWidget().GetBounds();
        widgetBounds.Location = PointF.Empty;
        result = null; state = default(LayoutState); state.anwm = page;
        // The fields carrying offset index, leftover height and the past-last-offset flag are
        // reset only when the section Count is 1; otherwise values from an earlier call carry
        // over.
        if (htmlParams.Page.Section.Count == 1)
        {
            anwj = false;
            anwh = 0;
            anwi = 0.0f;
        }
        segmentCount = 0;
        overflow = 0.0f;
        availableHeight = 0.0f;
        itemHeight = 0.0f;
        offsetCount = htmlParams.VerticalOffsets.Length;
        offsets = htmlParams.VerticalOffsets;
        for (index = 0; index < offsets.Length; index++)
        {
            offset = offsets[index];
            // Segments are processed while the offset at the field index anwh equals the current
            // loop offset.
            while (htmlParams.VerticalOffsets[anwh] == offset)
            {
                // The first segment starts at the HTML bounds' Y and spans down to the offset.
                // Later segments start at the top with the offset as height, or are empty once the
                // last offset has been passed; empty bounds are widened to the client size by
                // ResolveBounds.
                if (segmentCount != 0)
                {
                    if (anwj)
                    {
                        bounds = RectangleF.Empty;
                    }
                    else
                    {
                        bounds = new RectangleF(0.0f, 0.0f, 0.0f, offset);
                    }
                }
                else
                {
                    bounds = new RectangleF(0.0f, htmlParams.Bounds.Y, 0.0f, offset - htmlParams.Bounds.Y);
                    // The first segment's height is subtracted from the carried leftover, so only
                    // height beyond this segment stays positive and is added below.
                    anwi = anwi - (offset - htmlParams.Bounds.Y);
                }
                if (anwi > 0.0f)
                {
                    bounds.Height += anwi;
                }
                // Height beyond one page is moved into overflow. Example: client height 800,
                // offset 900 and bounds Y 50 give a height of 850, so overflow is 50 and the
                // height is clamped to 800.
                if (bounds.Height > page.GetClientSize().Height)
                {
                    overflow = bounds.Height - page.GetClientSize().Height;
                    bounds.Height = page.GetClientSize().Height;
                }
                else
                {
                    overflow = 0.0f;
                }
                availableHeight = bounds.Height;
                cancel = OnBeginPageLayout(page, ref bounds);
                endArgs = null;
                // When the offset lies on this page but the segment plus overflow exceeds a page,
                // the height is cut to GetItemHeight; the subtraction leaves exactly itemHeight.
                if (offset < page.GetClientSize().Height && availableHeight + overflow > page.GetClientSize().Height)
                {
                    itemHeight = GetItemHeight(bounds, widgetBounds, page);
                    bounds.Height -= bounds.Height - itemHeight;
                }
                if (!cancel)
                {
                    state = LayoutOnPage(page, bounds, widgetBounds, layoutParams);
                    endArgs = OnEndPageLayout(state);
                    cancel = endArgs != null && endArgs.Cancel;
                }
                // The part of the bounds the widget did not fill, plus any clamped overflow, is
                // carried into anwi for the next segment.
                anwi = bounds.Height - state.anwn.Height;
                anwi += overflow;
                if (state.anwo || cancel)
                {
                    result = GetLayoutResult(state);
                    break;
                }
                bounds = kji(layoutParams);
                widgetBounds = ShiftBounds(widgetBounds, state);
                if (endArgs != null && endArgs.NextPage != null)
                {
                    page = endArgs.NextPage;
                }
                else
                {
                    page = kjh(page);
                }
                // If the carried height still exceeds a page, the remainder is drawn in page-sized
                // chunks on following pages until anwi reaches zero. After each chunk the widget
                // bounds are shifted and anwi is rounded, so tiny float residues cannot keep the
                // loop going.
                if (offset < page.GetClientSize().Height && availableHeight + anwi > page.GetClientSize().Height)
                {
                    anwi += availableHeight - itemHeight;
                    while (anwi > 0.0f)
                    {
                        if (anwi > page.GetClientSize().Height)
                        {
                            bounds = new RectangleF(0.0f, 0.0f, 0.0f, page.GetClientSize().Height);
                        }
                        else
                        {
                            bounds = new RectangleF(0.0f, 0.0f, 0.0f, anwi);
                        }
                        state = LayoutOnPage(page, bounds, widgetBounds, layoutParams);
                        widgetBounds.Y += state.anwn.Height;
                        widgetBounds.Height -= state.anwn.Height;
                        anwi -= state.anwn.Height; anwi = (float)Math.Round(anwi);
                        if (endArgs != null && endArgs.NextPage != null)
                        {
                            page = endArgs.NextPage;
                        }
                        else
                        {
                            page = kjh(page);
                        }
                    }
                    anwi = 0.0f;
                    overflow = 0.0f;
                }
                anwh++;
                segmentCount++;
                // After the last offset the index is pulled back to the final entry and anwj is
                // set, so remaining segments get empty bounds that ResolveBounds expands to the
                // full client area.
                if (anwh == offsetCount)
                {
                    anwh--;
                    anwj = true;
                    anwi = 0.0f;
                }
            }
            if (state.anwo)
            {
                return result;
            }
        }
        return result;
    }

    protected virtual RectangleF ResolveBounds(PdfPageBase page, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams layoutParams)
    {
        SizeF clientSize = default(SizeF);
        if (page == null)
        {
            throw new ArgumentNullException("page");
        }
        // A zero or negative width or height means the size is unset, and it is filled from the
        // client size minus the origin. Example: client width 500 and X 40 give a width of 460.
        clientSize = page.Canvas.ClientSize; bounds.Width = bounds.Width > 0.0f ? bounds.Width : clientSize.Width - bounds.X;
        bounds.Height = bounds.Height > 0.0f ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    private PdfLayoutResult GetLayoutResult(LayoutState state)
    {
        PdfLayoutResult result = new PdfLayoutResult(state.anwm, state.anwn);
        return result;
    }

    private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams layoutParams)
    {
        LayoutState state = default(LayoutState);
        float scaleX = default(float); float scaleY = default(float);
        bool fits = default(bool); bool draw = default(bool); bool finished = default(bool);
        float pageWidth;
        float pageHeight;
        RectangleF drawBounds;
        if (page == null)
        {
            throw new ArgumentNullException("page");
        }
        if (layoutParams == null)
        {
            throw new ArgumentNullException("params");
        }
        state = default(LayoutState);
        bounds = ResolveBounds(page, bounds, widgetBounds, layoutParams);
        scaleX = 1.0f;
        scaleY = 1.0f;
        fits = FitsBounds(bounds, widgetBounds);
        // OnePage layout forces a fit and scales the widget to the page area inside the margins.
        // Example: actual width 600 with margins of 50 each gives 500, and a widget width of 1000
        // gives scaleX 0.5.
        if (layoutParams.Format.Layout == PdfLayoutType.OnePage && page.Section != null && page.Section.PageSettings != null && page.Section.PageSettings.Margins != null && widgetBounds.Width > 0.0f && widgetBounds.Height > 0.0f)
        {
            fits = true;
            pageWidth = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
            pageHeight = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
            scaleX = pageWidth / widgetBounds.Width;
            scaleY = pageHeight / widgetBounds.Height;
        }
        // With FitElement breaking, a widget that does not fit is not drawn on the starting page,
        // so the caller's loop moves it to the next page; it is drawn on any later page
        // regardless.
        if (layoutParams.Format.Break != PdfLayoutBreakType.FitElement || fits)
        {
            draw = true;
        }
        else
        {
            draw = page != layoutParams.Page;
        }
        finished = false;
        if (draw)
        {
            drawBounds = GetDrawBounds(bounds, widgetBounds); DrawWidget(page.Canvas, bounds, drawBounds, scaleX, scaleY);
            state.anwn = GetUsedBounds(bounds, widgetBounds);
            // The widget counts as finished once the bounds cover its remaining height, within a
            // 0.010 tolerance for float error.
            finished = bounds.Height + 0.010f >= widgetBounds.Height;
        }
        if (finished)
        {
            state.anwo = true;
        }
        else
        {
            // OnePage layout stops after one page even when the widget is not fully drawn.
            state.anwo = layoutParams.Format.Layout == PdfLayoutType.OnePage;
        }
        state.anwm = page;
        return state;
    }

    private RectangleF ShiftBounds(RectangleF bounds, LayoutState state)
    {
        // Example: a remaining height of 1000 with 700 used gives Y 700 and Height 300, so the
        // next page starts where this one stopped.
        RectangleF used = state.anwn;
        bounds.Y += used.Height;
        bounds.Height -= used.Height;
        return bounds;
    }

    private bool FitsBounds(RectangleF bounds, RectangleF widgetBounds)
    {
        // Example: a widget height of 100.005 against bounds of 100 still fits because of the
        // 0.010 tolerance.
        if (widgetBounds.Height > bounds.Height + 0.010f)
        {
            return false;
        }
        return true;
    }

    private RectangleF GetDrawBounds(RectangleF bounds, RectangleF widgetBounds)
    {
        RectangleF result = bounds;
        // Example: bounds Y 50 and height 200 with widget Y 300 give a draw Y of -250 and height
        // 500, so the part after the first 300 units lands at the top of the clip.
        result.Y -= widgetBounds.Y;
        result.Height += widgetBounds.Y;
        return result;
    }

    private RectangleF GetUsedBounds(RectangleF bounds, RectangleF widgetBounds)
    {
        RectangleF result = bounds;
        // The used height is the smaller of the page slice and the remaining widget height.
        // Example: bounds 800 and remaining 300 give 300.
        result.Height = Math.Min(result.Height, widgetBounds.Height);
        return result;
    }

    private void DrawWidget(PdfCanvas canvas, RectangleF clipBounds, RectangleF drawBounds, float scaleX, float scaleY)
    {
        PdfGraphicsState graphicsState = default(PdfGraphicsState);
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        // Clip and scale are applied inside a saved graphics state, and the finally block restores
        // it so they do not affect later drawing on the canvas, even if Draw throws.
        graphicsState = canvas.Save();
        try
        {
            canvas.SetClip(clipBounds);
            if (scaleX != 1.0f || scaleY != 1.0f)
            {
                canvas.ScaleTransform(scaleX, scaleY);
            }
            GetWidget().Draw(canvas, drawBounds.Location);
        }
        finally
        {
            canvas.Restore(graphicsState);
        }
    }

    private EndPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        // This returns null when the widget does not raise end-page events, which is why callers
        // null-check before reading Cancel or NextPage.
        EndPageLayoutEventArgs args = null;
        if (GetWidget().RaiseEndPageLayout)
        {
            PdfLayoutResult result = default(PdfLayoutResult);
            result = GetLayoutResult(state);
            args = new EndPageLayoutEventArgs(result);
            GetWidget().atq(args);
        }
        return args;
    }

    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (GetWidget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = default(BeginPageLayoutEventArgs);
            args = new BeginPageLayoutEventArgs(bounds, page);
            GetWidget().atq(args);
            cancel = args.Cancel;
            // The bounds are passed by reference so a handler's changed bounds flow back to the
            // caller's layout.
            bounds = args.Bounds;
        }
        return cancel;
    }

    protected virtual float GetItemHeight(RectangleF bounds, RectangleF widgetBounds, PdfPageBase page)
    {
        // The base implementation leaves the height unchanged; overrides may return a smaller
        // height to cut the slice drawn in LayoutHtml.
        float height = bounds.Height;
        return height;
    }
}
