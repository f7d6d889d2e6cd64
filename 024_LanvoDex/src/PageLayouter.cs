/*
 * Lays a shape widget out across one or more PDF pages by drawing a clipped slice of it on each
 * page until its whole height is placed. Layout2 runs a loop for each page: it raises the
 * begin-page event, calls LayoutOnPage to draw the slice that fits the current bounds, and raises
 * the end-page event. It then shifts the widget bounds down by the drawn height through
 * AdjustBounds and moves to the next page. LayoutHtml2 runs the same cycle, but it takes each
 * slice height from a list of vertical offsets. Between pages it carries the leftover height in
 * anve and the offset position in anvd.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

#pragma warning disable 1591

internal partial class PageLayouter : LayoutProcessor
{
    /// <summary>
    /// Hands the widget to the base processor, and Widget() later reads it back from there.
    /// </summary>
    public PageLayouter(PdfShapeWidget widget) : base(widget)
    {
    }

    public PdfShapeWidget Widget()
    {
        // The `as` cast yields null for any widget that is not a PdfShapeWidget.
        return (this.GetLayoutWidget() as PdfShapeWidget);
    }

    protected override PdfLayoutResult Layout2(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("");
        }
        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        // widgetBounds describes the part of the widget still to be placed, in the widget's own
        // coordinates.
        RectangleF widgetBounds = this.Widget().GetBounds();
        PdfTemplate template = this.Widget() as PdfTemplate;
        if (template != null)
        {
            if ((template.Rotation == PdfPageRotateAngle.RotateAngle90) || (template.Rotation == PdfPageRotateAngle.RotateAngle270))
            {
                // For a template turned 90 or 270 degrees, the width and height of awom are
                // swapped into the bounds, so that pagination runs over the rotated height. A
                // non-positive awom width leaves the bounds unchanged.
                if (template.awom.Width > 0f)
                {
                    widgetBounds = new RectangleF(widgetBounds.X, widgetBounds.Y, template.awom.Height, template.awom.Width);
                }
            }
        }
        // Zeroing the location makes widgetBounds.Y the offset of the next slice inside the
        // widget, starting at its top.
        widgetBounds.Location = PointF.Empty;
        // If the first begin-page event cancels, this default state (Page set, empty bounds, not
        // finished) becomes the result.
        LayoutState state = default(LayoutState);
        state.Page = page;
        while (true)
        {
            // A handler may replace this page's bounds or cancel. When it cancels, nothing is
            // drawn and the loop ends.
            bool cancel = this.RaiseBeforePageLayout(page, ref bounds);
            EndPageLayoutEventArgs args = null;
            if (!cancel)
            {
                state = this.LayoutOnPage(page, bounds, widgetBounds, param);
                args = this.RaiseAfterPageLayout(state);
                cancel = (args != null) && args.Cancel;
            }
            if (state.Finished || cancel)
            {
                break;
            }
            // Pages after the first use the paginated bounds rather than the caller's initial
            // bounds.
            bounds = this.GetPaginatedBounds(param);
            // Example: a widget 1000 high drawn into a slice 700 high reports 700 drawn, so
            // widgetBounds becomes Y 700 and height 300 for the next page.
            widgetBounds = this.AdjustBounds(widgetBounds, state);
            // A NextPage supplied by the end-page handler takes precedence over the page that
            // LayoutPages supplies.
            if ((args == null) || (args.NextPage == null))
            {
                page = this.LayoutPages(page);
            }
            else
            {
                page = args.NextPage;
            }
        }
        return this.GetLayoutResult(state);
    }

    protected override PdfLayoutResult LayoutHtml2(HtmlToPdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("");
        }
        // Only the bounds, format and page are copied. LayoutOnPage and GetPaginatedBounds see
        // this object, not the HTML parameters.
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = param.Bounds;
        layoutParams.Format = param.Format;
        layoutParams.Page = param.Page;
        if (param.VerticalOffsets.Length == 1)
        {
            // A single offset means no slicing by offsets, so the ordinary DoLayout path is used.
            return this.DoLayout(layoutParams);
        }
        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF widgetBounds = this.Widget().GetBounds();
        widgetBounds.Location = PointF.Empty;
        PdfLayoutResult result = null;
        LayoutState state = default(LayoutState);
        state.Page = page;
        if (param.Page.Section.Count == 1)
        {
            // When the section holds just one page, the carried fields are reset: offset index
            // zero, no leftover height, and anvf cleared.
            anvf = false;
            anvd = 0;
            anve = 0f;
        }
        int pageIndex = 0;
        float overflow = 0f;
        float previousHeight = 0f;
        float measuredHeight = 0f;
        int count = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;
        for (int index = 0; index < offsets.Length; index++)
        {
            float offset = (float)offsets[index];
            // Each pass increments anvd, which moves this comparison on to the next offset. A pass
            // that does not finish therefore normally advances to the next stored offset.
            while (param.VerticalOffsets[anvd] == offset)
            {
                if (pageIndex == 0)
                {
                    // The first slice runs from the top of the caller's bounds down to the offset.
                    // With Bounds.Y 50 and an offset of 800, the height is 750, and anve drops by
                    // that same 750.
                    bounds = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
                    anve = anve - (offset - param.Bounds.Y);
                }
                else if (!anvf)
                {
                    // Later slices run from the page top down to the offset.
                    bounds = new RectangleF(0f, 0f, 0f, offset);
                }
                else
                {
                    // Once anvf is set, the bounds are empty, and NormalizeBounds expands them to
                    // the full client area of the page.
                    bounds = RectangleF.Empty;
                }
                if (anve > 0f)
                {
                    // Positive leftover height from the previous page extends this slice.
                    bounds.Height += anve;
                }
                // The slice is capped at the client height and the excess is kept in overflow. A
                // slice of 1200 on a page 1000 high gives a height of 1000 and an overflow of 200.
                if (bounds.Height > page.GetClientSize().Height)
                {
                    overflow = bounds.Height - page.GetClientSize().Height;
                    bounds.Height = page.GetClientSize().Height;
                }
                else
                {
                    overflow = 0f;
                }
                previousHeight = bounds.Height;
                bool cancel = this.RaiseBeforePageLayout(page, ref bounds);
                EndPageLayoutEventArgs args = null;
                // When the offset lies on this page but the slice plus its overflow exceeds the
                // page, the height is set to MeasureHeight's value. The subtraction amounts to
                // assigning measuredHeight.
                if ((offset < page.GetClientSize().Height) && ((previousHeight + overflow) > page.GetClientSize().Height))
                {
                    measuredHeight = this.MeasureHeight(bounds, widgetBounds, page);
                    bounds.Height -= bounds.Height - measuredHeight;
                }
                if (!cancel)
                {
                    state = this.LayoutOnPage(page, bounds, widgetBounds, layoutParams);
                    args = this.RaiseAfterPageLayout(state);
                    cancel = (args != null) && args.Cancel;
                }
                // The height left undrawn plus any capped overflow carries to the next page. A
                // slice of 1000 with 900 drawn and an overflow of 200 gives anve 300.
                anve = bounds.Height - state.Bounds.Height;
                anve += overflow;
                // result is assigned only here, on a finished or cancelled page. A cancel breaks
                // only the inner loop.
                if (state.Finished || cancel)
                {
                    result = this.GetLayoutResult(state);
                    break;
                }
                bounds = this.GetPaginatedBounds(layoutParams);
                widgetBounds = this.AdjustBounds(widgetBounds, state);
                if ((args == null) || (args.NextPage == null))
                {
                    page = this.LayoutPages(page);
                }
                else
                {
                    page = args.NextPage;
                }
                // If the slice plus its carry exceeds the new page, the carry (plus any height
                // trimmed by MeasureHeight) is drawn over as many pages as it needs before the
                // next offset is used. A carry of 2500 on pages 1000 high gives slices of 1000,
                // 1000 and 500 while the widget has that much left.
                if ((offset < page.GetClientSize().Height) && ((previousHeight + anve) > page.GetClientSize().Height))
                {
                    anve += previousHeight - measuredHeight;
                    while (anve > 0f)
                    {
                        if (anve > page.GetClientSize().Height)
                        {
                            bounds = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
                        }
                        else
                        {
                            bounds = new RectangleF(0f, 0f, 0f, anve);
                        }
                        state = this.LayoutOnPage(page, bounds, widgetBounds, layoutParams);
                        // This advances the widget bounds by hand in the same way AdjustBounds
                        // does.
                        widgetBounds.Y += state.Bounds.Height;
                        widgetBounds.Height -= state.Bounds.Height;
                        anve -= state.Bounds.Height;
                        // The remaining carry is rounded to whole units after each page.
                        anve = (float)System.Math.Round((double)anve);
                        // This reuses the event arguments from the last regular page, because this
                        // inner loop raises no events.
                        if ((args == null) || (args.NextPage == null))
                        {
                            page = this.LayoutPages(page);
                        }
                        else
                        {
                            page = args.NextPage;
                        }
                    }
                    anve = 0f;
                    overflow = 0f;
                }
                anvd++;
                pageIndex++;
                // After the last offset, anvd is held at the final index and anvf is set. Further
                // passes then lay out full pages with no carry.
                if (anvd == count)
                {
                    anvd--;
                    anvf = true;
                    anve = 0f;
                }
            }
            // Outer iterations continue with the next offset unless the current state is finished.
            if (state.Finished)
            {
                return result;
            }
        }
        // This is the outcome of the last finished or cancelled page, or null if no page was
        // either.
        return result;
    }

    /// <summary>
    /// Gets the bounds.
    /// </summary>
    /// <param name="page">Page.</param>
    /// <param name="bounds">Bounds.</param>
    /// <param name="widgetBounds">Bounds of the widget.</param>
    /// <param name="param">Layout parameters.</param>
    protected virtual RectangleF NormalizeBounds(PdfPageBase page, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException("");
        }
        // A non-positive width or height becomes the space from the origin to the client edge. X
        // 40 on a client 600 wide gives a width of 560.
        SizeF clientSize = page.Canvas.ClientSize;
        bounds.Width = (bounds.Width > 0f) ? bounds.Width : (clientSize.Width - bounds.X);
        bounds.Height = (bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y);
        return bounds;
    }

    /// <summary>
    /// Creates the layout result from the state.
    /// </summary>
    /// <param name="state">The state.</param>
    /// <returns></returns>
    private PdfLayoutResult GetLayoutResult(LayoutState state)
    {
        return new PdfLayoutResult(state.Page, state.Bounds);
    }

    /// <summary>
    /// Lays the widget out on the specified page.
    /// </summary>
    /// <param name="page">The page.</param>
    /// <param name="bounds">The bounds.</param>
    /// <param name="widgetBounds">The bounds of the widget.</param>
    /// <param name="param">The layout parameters.</param>
    private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException("");
        }
        if (param == null)
        {
            throw new ArgumentNullException("");
        }
        LayoutState state = default(LayoutState);
        // Normalizing first ensures the fit test and the drawing both use concrete, positive
        // bounds.
        bounds = this.NormalizeBounds(page, bounds, widgetBounds, param);
        float scaleX = 1f;
        float scaleY = 1f;
        bool fits = this.FitsInBounds(bounds, widgetBounds);
        // In one-page layout with margins available, the widget is scaled on each axis to the area
        // inside the margins and counts as fitting. An area 500 wide and a widget 1000 wide give
        // scaleX 0.5. The positive-size check avoids dividing by zero.
        if ((param.Format.Layout == PdfLayoutType.OnePage) && (page.Section != null) && (page.Section.PageSettings != null) && (page.Section.PageSettings.Margins != null))
        {
            if ((widgetBounds.Width > 0f) && (widgetBounds.Height > 0f))
            {
                fits = true;
                SizeF actualSize = page.ActualSize;
                float width = (actualSize.Width - page.Section.PageSettings.Margins.Left) - page.Section.PageSettings.Margins.Right;
                float height = (actualSize.Height - page.Section.PageSettings.Margins.Top) - page.Section.PageSettings.Margins.Bottom;
                scaleX = width / widgetBounds.Width;
                scaleY = height / widgetBounds.Height;
            }
        }
        // Under the FitElement break, a widget that does not fit is not drawn on the caller's
        // starting page. It is drawn only once layout has moved to another page.
        bool draw = (param.Format.Break != PdfLayoutBreakType.FitElement) || fits || (page != param.Page);
        bool finished = false;
        if (draw)
        {
            RectangleF drawBounds = this.GetDrawBounds(bounds, widgetBounds);
            this.DrawWidget(page.Canvas, bounds, drawBounds, scaleX, scaleY);
            state.Bounds = this.ClampHeight(bounds, widgetBounds);
            // The 0.01 tolerance absorbs float rounding, so a slice within 0.01 of the remaining
            // widget height finishes the layout.
            finished = (bounds.Height + 0.01f) >= widgetBounds.Height;
        }
        // One-page layout always reports finished after a single call, whether or not anything was
        // drawn.
        state.Finished = finished || (param.Format.Layout == PdfLayoutType.OnePage);
        state.Page = page;
        return state;
    }

    /// <summary>
    /// Moves the bounds below the part already laid out.
    /// </summary>
    /// <param name="bounds">The bounds.</param>
    /// <param name="state">The state.</param>
    private RectangleF AdjustBounds(RectangleF bounds, LayoutState state)
    {
        RectangleF laidOut = state.Bounds;
        // Both fields shift by the same amount, so the bottom edge of the widget stays fixed while
        // its top moves past the drawn part.
        bounds.Y += laidOut.Height;
        bounds.Height -= laidOut.Height;
        return bounds;
    }

    private bool FitsInBounds(RectangleF bounds, RectangleF widgetBounds)
    {
        // This uses the same 0.01 tolerance as the finished test in LayoutOnPage, so the two
        // checks agree.
        return (widgetBounds.Height <= (bounds.Height + 0.01f));
    }

    private RectangleF GetDrawBounds(RectangleF bounds, RectangleF widgetBounds)
    {
        // Moving the drawing origin up by widgetBounds.Y places the already drawn part above the
        // clip, so only the next slice shows. With bounds at Y 0 and widget Y 700, the widget is
        // drawn from Y -700.
        RectangleF result = bounds;
        result.Y -= widgetBounds.Y;
        result.Height += widgetBounds.Y;
        return result;
    }

    /// <summary>
    /// Limits the height of the bounds to the widget's height.
    /// </summary>
    /// <param name="bounds">The bounds.</param>
    /// <param name="widgetBounds">The bounds of the widget.</param>
    private RectangleF ClampHeight(RectangleF bounds, RectangleF widgetBounds)
    {
        RectangleF result = bounds;
        // On the final slice the remaining widget is shorter than the bounds, so the reported
        // height is only what was actually drawn.
        result.Height = System.Math.Min(result.Height, widgetBounds.Height);
        return result;
    }

    /// <summary>
    /// Draws the widget on the canvas.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="clipBounds">The clip bounds.</param>
    /// <param name="drawBounds">The drawing bounds.</param>
    /// <param name="scaleX">The horizontal scale.</param>
    /// <param name="scaleY">The vertical scale.</param>
    private void DrawWidget(PdfCanvas canvas, RectangleF clipBounds, RectangleF drawBounds, float scaleX, float scaleY)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("");
        }
        // The save, together with the restore in finally, keeps the clip and scale from carrying
        // into later drawing on this canvas, even when Draw throws.
        PdfGraphicsState graphicsState = canvas.Save();
        try
        {
            canvas.SetClip(clipBounds);
            // The transform is skipped at 1 and 1, so paginated layout draws unscaled.
            if ((scaleX != 1f) || (scaleY != 1f))
            {
                canvas.ScaleTransform(scaleX, scaleY);
            }
            this.Widget().Draw(canvas, drawBounds.Location);
        }
        finally
        {
            canvas.Restore(graphicsState);
        }
    }

    /// <summary>
    /// Raises the end page layout event.
    /// </summary>
    /// <param name="state">The state.</param>
    /// <returns></returns>
    private EndPageLayoutEventArgs RaiseAfterPageLayout(LayoutState state)
    {
        EndPageLayoutEventArgs result = null;
        // Arguments are built only when the widget requests the event. Otherwise null is returned,
        // and callers treat that as not cancelled and with no next page.
        if (this.Widget().RaiseEndPageLayout)
        {
            PdfLayoutResult layoutResult = this.GetLayoutResult(state);
            result = new EndPageLayoutEventArgs(layoutResult);
            this.Widget().atd(result);
        }
        return result;
    }

    /// <summary>
    /// Raises the begin page layout event.
    /// </summary>
    /// <param name="page">The page.</param>
    /// <param name="bounds">The bounds.</param>
    private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool result = false;
        if (this.Widget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
            this.Widget().atd(args);
            result = args.Cancel;
            // The handler's bounds are copied back through ref, so a handler can move or resize
            // this page's slice.
            bounds = args.Bounds;
        }
        return result;
    }

    /// <summary>
    /// Carries the page, the drawn bounds and the finished flag from each page step into the next
    /// step and into the final result.
    /// </summary>
    struct LayoutState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool Finished;
    }

    /// <summary>
    /// Gets the height to lay out.
    /// </summary>
    /// <param name="bounds">The bounds.</param>
    /// <param name="widgetBounds">The bounds of the widget.</param>
    /// <param name="page">The page.</param>
    protected virtual float MeasureHeight(RectangleF bounds, RectangleF widgetBounds, PdfPageBase page)
    {
        // This returns the bounds height unchanged, so the trimming in LayoutHtml2 keeps the full
        // slice unless an override returns less.
        float result = bounds.Height;
        return result;
    }
}
