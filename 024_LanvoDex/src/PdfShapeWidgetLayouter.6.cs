/*
 * Lays out a shape widget across one or more PDF pages, drawing whatever part of it fits each page
 * and carrying the rest over to the next. LayoutPage and LayoutHtml both call LayoutOnPage once
 * per page. Each call clips the canvas, shifts the drawing up by the height already drawn, and
 * reports how much height it used. GetRemainingBounds then moves the widget rectangle down by that
 * height, so every page starts where the last one stopped. Begin and end page events are raised
 * around each page; handlers can cancel, change the bounds or name the next page.
 */
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class PdfShapeWidgetLayouter : GridLayouterBase
{
    public PdfShapeWidget Widget
    {
        // Returns null when the element is not a PdfShapeWidget, and the methods below then fail
        // on first use.
        get { return Element as PdfShapeWidget; }
    }

    public PdfShapeWidgetLayouter(PdfShapeWidget element) : base(element)
    {

    }

    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        PdfPageBase page;
        RectangleF bounds;
        RectangleF pageBounds;
        PdfTemplate template;
        EndPageLayoutEventArgs args;
        bool terminate;
        LayoutState widgetState;
        if (param == null) throw new System.ArgumentNullException("param");
        page = param.Page;
        bounds = param.Bounds;
        // pageBounds is the part of the widget still to be drawn, in the widget's own coordinates;
        // it shrinks from the top as pages are filled.
        pageBounds = Widget.GetBounds();

        if (Widget is PdfTemplate)
        {
            template = Widget as PdfTemplate;
            // A template turned 90 or 270 degrees takes its width and height from MaximumSize
            // swapped, but only when a maximum width is set.
            if (template != null && (template.Rotation == PdfPageRotateAngle.RotateAngle270 || template.Rotation == PdfPageRotateAngle.RotateAngle90))
            {
                if (template.MaximumSize.Width > 0)
                    pageBounds = new RectangleF(pageBounds.X, pageBounds.Y, template.MaximumSize.Height, template.MaximumSize.Width);
            }
        }

        // The location is cleared so that pageBounds.Y counts only how far into the widget drawing
        // has reached.
        pageBounds.Location = PointF.Empty;
        widgetState = new LayoutState();
        widgetState.Page = page;

        while (true)
        {
            // If a begin handler cancels, LayoutOnPage is skipped and widgetState keeps its
            // previous value, which becomes the returned result.
            terminate = OnBeginPageLayout(page, ref bounds);
            args = null;
            if (!terminate)
            {
                widgetState = LayoutOnPage(page, bounds, pageBounds, param);
                args = OnEndPageLayout(widgetState);
                terminate = args != null && args.Cancel;
            }

            if (widgetState.Finished || terminate)
                break;

            // Pages after the first use the paginate bounds instead of the bounds the caller gave.
            bounds = GetPaginateBounds(param);
            pageBounds = GetRemainingBounds(pageBounds, widgetState);
            if (args != null && args.NextPage != null)
                page = args.NextPage;
            else
                page = GetNextPage(page);
        }

        return CreateResult(widgetState);
    }

    protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
    {
        PdfLayoutParams adaptParams;
        PdfPageBase page;
        RectangleF bounds;
        RectangleF pageBounds;
        PdfLayoutResult result;
        LayoutState state;
        int page_index;
        float extraHeight;
        float height;
        float layoutHeight;
        float y;
        int offsetCount;
        float[] offsets;
        int offsetIndex;
        bool terminate;
        EndPageLayoutEventArgs args;
        if (param == null) throw new System.ArgumentNullException("param");
        adaptParams = new PdfLayoutParams();
        adaptParams.Bounds = param.Bounds;
        adaptParams.Format = param.Format;
        adaptParams.Page = param.Page;
        // With a single vertical offset there is nothing to split by offset, so the ordinary
        // Layout path is used.
        if (param.VerticalOffsets.Length == 1)
        {
            // If only first page will be layouted, use this method to adapt the layout process.
            return Layout(adaptParams);
        }

        page = param.Page;
        bounds = param.Bounds;
        pageBounds = Widget.GetBounds();
        pageBounds.Location = PointF.Empty;
        result = null;
        state = new LayoutState();
        state.Page = page;
        // isLastOffset, verticalOffsetIndex and splitHeight keep their values between calls and
        // are reset only when the section holds exactly one page.
        if (param.Page.Section.Count == 1)
        {
            isLastOffset = false;
            verticalOffsetIndex = 0;
            splitHeight = 0;
        }
        page_index = 0;
        extraHeight = 0;
        height = 0;
        layoutHeight = 0;
        offsetCount = param.VerticalOffsets.Length;
        offsets = param.VerticalOffsets;
        offsetIndex = 0;
        while (offsetIndex < offsets.Length)
        {
            y = (float)offsets[offsetIndex];
            // Each pass of this loop lays out one page for the current offset y, which marks where
            // that page's HTML content is cut.
            while (param.VerticalOffsets[verticalOffsetIndex] == y)
            {
                if (page_index == 0)
                {
                    // On the first page the band runs from the caller's top to the offset, e.g. Y
                    // 100 and offset 500 give height 400.
                    bounds = new RectangleF(0, param.Bounds.Y, 0, y - param.Bounds.Y);
                    splitHeight = splitHeight - (y - param.Bounds.Y);
                }
                else if (!isLastOffset)
                {
                    bounds = new RectangleF(0, 0, 0, y);
                }
                else
                {
                    bounds = RectangleF.Empty;
                }

                // A positive splitHeight is height that did not fit on the previous page, so it is
                // added to this page's band.
                if (splitHeight > 0)
                    bounds.Height += splitHeight;

                // The band is capped at the page client height and the overflow goes to
                // extraHeight, e.g. 900 on a 700-high page gives 700 with 200 extra.
                if (bounds.Height > page.GetClientSize().Height)
                {
                    extraHeight = bounds.Height - page.GetClientSize().Height;
                    bounds.Height = page.GetClientSize().Height;
                }
                else
                {
                    extraHeight = 0;
                }

                height = bounds.Height;
                terminate = OnBeginPageLayout(page, ref bounds);
                args = null;
                // When the content has overflowed the page, the band is set to GetLayoutHeight,
                // which by default is the same height and so leaves the band unchanged.
                if (y < page.GetClientSize().Height && height + extraHeight > page.GetClientSize().Height)
                {
                    layoutHeight = GetLayoutHeight(bounds, pageBounds, page);
                    bounds.Height -= bounds.Height - layoutHeight;
                }

                if (!terminate)
                {
                    state = LayoutOnPage(page, bounds, pageBounds, adaptParams);
                    args = OnEndPageLayout(state);
                    terminate = args != null && args.Cancel;
                }

                // The height left unused on this page plus the earlier overflow becomes the carry
                // for the next page.
                splitHeight = bounds.Height - state.Bounds.Height;
                splitHeight += extraHeight;
                if (state.Finished || terminate)
                {
                    result = CreateResult(state);
                    break;
                }

                bounds = GetPaginateBounds(adaptParams);
                pageBounds = GetRemainingBounds(pageBounds, state);
                if (args != null && args.NextPage != null)
                    page = args.NextPage;
                else
                    page = GetNextPage(page);

                // When the overflow is larger than a page, the leftover is drawn here in slices no
                // taller than the client height, one per page. Rounding stops small float
                // remainders from keeping the loop going. The carry is then cleared.
                if (y < page.GetClientSize().Height && height + splitHeight > page.GetClientSize().Height)
                {
                    splitHeight += height - layoutHeight;
                    while (splitHeight > 0)
                    {
                        if (splitHeight > page.GetClientSize().Height)
                            bounds = new RectangleF(0, 0, 0, page.GetClientSize().Height);
                        else
                            bounds = new RectangleF(0, 0, 0, splitHeight);

                        state = LayoutOnPage(page, bounds, pageBounds, adaptParams);
                        pageBounds.Y += state.Bounds.Height;
                        pageBounds.Height -= state.Bounds.Height;
                        splitHeight -= state.Bounds.Height;
                        splitHeight = (float)System.Math.Round(splitHeight);
                        // args still holds the end page result of the page laid out above, so a
                        // NextPage it named is used again for each slice.
                        if (args != null && args.NextPage != null)
                            page = args.NextPage;
                        else
                            page = GetNextPage(page);
                    }

                    splitHeight = 0;
                    extraHeight = 0;
                }

                ++verticalOffsetIndex;
                ++page_index;
                // Past the last offset the index is stepped back and isLastOffset is set, so later
                // passes get empty bounds that FillEmptyBounds expands to the full page.
                if (verticalOffsetIndex == offsetCount)
                {
                    --verticalOffsetIndex;
                    isLastOffset = true;
                    splitHeight = 0;
                }
            }

            if (state.Finished)
                return result;

            ++offsetIndex;
        }

        // Stays null when no page reports the widget as finished.
        return result;
    }

    /// <summary>
    /// A zero width or height means the rest of the canvas from the given corner. For example, X 50
    /// on a 595-wide client area gives width 545.
    /// </summary>
    protected virtual RectangleF FillEmptyBounds(PdfPageBase callerPage, RectangleF layoutBounds, RectangleF pageBounds, PdfLayoutParams param)
    {
        if (callerPage == null) throw new System.ArgumentNullException("callerPage");
        SizeF clientSize = callerPage.Canvas.ClientSize;
        layoutBounds.Width = layoutBounds.Width > 0 ? layoutBounds.Width : clientSize.Width - layoutBounds.X;
        layoutBounds.Height = layoutBounds.Height > 0 ? layoutBounds.Height : clientSize.Height - layoutBounds.Y;

        return layoutBounds;
    }

    private PdfLayoutResult CreateResult(LayoutState state)
    {
        // The result carries the last page drawn on and the area used there.
        PdfLayoutResult result = new PdfLayoutResult(state.Page, state.Bounds);

        return result;
    }

    private LayoutState LayoutOnPage(PdfPageBase callerPage, RectangleF layoutBounds, RectangleF pageBounds, PdfLayoutParams param)
    {
        LayoutState state;
        float scaleXRatio;
        float scaleYRatio;
        RectangleF clipArea;
        bool fitsPage;
        bool doLayout;
        bool isComplete;

        if (callerPage == null) throw new System.ArgumentNullException("callerPage");
        if (param == null) throw new System.ArgumentNullException("param");

        state = new LayoutState();
        layoutBounds = FillEmptyBounds(callerPage, layoutBounds, pageBounds, param);
        scaleXRatio = 1;
        scaleYRatio = 1;
        // The rest of the widget fits when its height is at most the layout height, allowing 0.01
        // for float error.
        fitsPage = CheckCanScale(layoutBounds, pageBounds);

        // For one page layout the whole remaining widget is scaled to the page size minus its
        // margins. For example, a 600-wide page with 50 margins each side and a 1000-wide widget
        // gives an x ratio of 0.5.
        if (param.Format.Layout == PdfLayoutType.OnePage &&
            callerPage.Section != null &&
            callerPage.Section.PageSettings != null &&
            callerPage.Section.PageSettings.Margins != null &&
            pageBounds.Width > 0 && pageBounds.Height > 0)
        {
            fitsPage = true;
            // Get page content size.
            float pageWidth = callerPage.ActualSize.Width - callerPage.Section.PageSettings.Margins.Left - callerPage.Section.PageSettings.Margins.Right;
            float pageHeight = callerPage.ActualSize.Height - callerPage.Section.PageSettings.Margins.Top - callerPage.Section.PageSettings.Margins.Bottom;

            scaleXRatio = pageWidth / pageBounds.Width;
            scaleYRatio = pageHeight / pageBounds.Height;
        }

        // The FitElement break draws nothing on the starting page unless the rest fits. On any
        // other page it always draws.
        doLayout = param.Format.Break != PdfLayoutBreakType.FitElement || fitsPage || callerPage != param.Page;
        isComplete = false;

        if (doLayout)
        {
            clipArea = GetCropArea(layoutBounds, pageBounds);
            RenderWidget(callerPage.Canvas, layoutBounds, clipArea, scaleXRatio, scaleYRatio);
            // When nothing is drawn, state.Bounds stays empty, so the caller moves on without
            // advancing through the widget.
            state.Bounds = GetLayoutArea(layoutBounds, pageBounds);
            // The page finishes the widget once the layout height covers all remaining height.
            isComplete = layoutBounds.Height + 0.01f >= pageBounds.Height;
        }

        state.Finished = isComplete || param.Format.Layout == PdfLayoutType.OnePage;
        state.Page = callerPage;
        return state;
    }

    /// <summary>
    /// Moves the top of the remaining area down by the height just drawn and shrinks it by the same
    /// amount.
    /// </summary>
    private RectangleF GetRemainingBounds(RectangleF bounds, LayoutState state)
    {
        RectangleF layoutBounds = state.Bounds;
        bounds.Y += layoutBounds.Height;
        bounds.Height -= layoutBounds.Height;

        return bounds;
    }

    private bool CheckCanScale(RectangleF layoutBounds, RectangleF pageBounds)
    {
        bool fit = (pageBounds.Height <= layoutBounds.Height + 0.01f);

        return fit;
    }

    private RectangleF GetCropArea(RectangleF layoutBounds, RectangleF pageBounds)
    {
        // Shifting Y up by the height already drawn makes the undrawn part start at the layout
        // top. For example, layout Y 0 after 300 drawn puts the widget at -300. Only the location
        // is used when drawing.
        RectangleF clip = layoutBounds;
        clip.Y -= pageBounds.Y;
        clip.Height += pageBounds.Y;

        return clip;
    }

    private RectangleF GetLayoutArea(RectangleF layoutBounds, RectangleF pageBounds)
    {
        RectangleF result = layoutBounds;
        // The used area is never taller than what remains of the widget.
        result.Height = System.Math.Min(result.Height, pageBounds.Height);
        return result;
    }

    private void RenderWidget(PdfCanvas canvas, RectangleF layoutBounds, RectangleF clip, float xScale, float yScale)
    {
        PdfGraphicsState graphicsState;
        if (canvas == null) throw new System.ArgumentNullException("canvas");
        // Saving and restoring in finally stops the clip and scale from carrying over into later
        // drawing on the same canvas, even if Draw throws.
        graphicsState = canvas.Save();
        try
        {
            // The clip keeps the parts of the widget above and below this page's band from
            // showing.
            canvas.SetClip(layoutBounds);
            if (xScale != 1f || yScale != 1f)
            {
                canvas.ScaleTransform(xScale, yScale);
            }
            Widget.Draw(canvas, clip.Location);
        }
        finally
        {
            canvas.Restore(graphicsState);
        }
    }

    private EndPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        EndPageLayoutEventArgs args = null;
        // Returns null when end events are turned off, which callers treat as no cancel and no
        // chosen next page.
        if (Widget.RaiseEndPageLayout)
        {
            PdfLayoutResult result = CreateResult(state);
            args = new EndPageLayoutEventArgs(result);
            Widget.OnEndPageLayout(args);
        }

        return args;
    }

    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool terminate = false;
        if (Widget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args;
            args = new BeginPageLayoutEventArgs(bounds, page);
            Widget.OnBeginPageLayout(args);
            terminate = args.Cancel;
            // A handler may replace the bounds, and the changed value is passed back through the
            // ref parameter.
            bounds = args.Bounds;
        }

        return terminate;
    }

    /// <summary>
    /// A virtual hook for the page-overflow case in LayoutHtml. The base version keeps the clip
    /// height unchanged.
    /// </summary>
    protected virtual float GetLayoutHeight(RectangleF clip, RectangleF layoutBounds, PdfPageBase page)
    {
        float result = clip.Height;
        return result;
    }
}
