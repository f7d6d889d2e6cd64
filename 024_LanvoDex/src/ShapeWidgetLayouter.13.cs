internal partial class ShapeWidgetLayouter : GridLayouterBase
{
    public ShapeWidgetLayouter(LanvoDex.Graphics.PdfShapeWidget widget) : base(widget) { }

    public LanvoDex.Graphics.PdfShapeWidget ShapeWidget
    {
        // The `as` cast yields null when `jfo()` returns something other than a `PdfShapeWidget`.
        get { return jfo() as LanvoDex.Graphics.PdfShapeWidget; }
    }

    /// <summary>
    /// Lays the shape out page by page. Each pass raises the begin event, draws one slice, then
    /// raises the end event. Unless the slice finished the shape or a handler cancelled, the shape
    /// bounds shrink by the height used and layout moves to the next page. Example: a 1000-high
    /// shape on pages with 700 of client height uses 700 on page one and the remaining 300 on page
    /// two.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (param == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));

        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF currentBounds = param.Bounds;
        System.Drawing.RectangleF shapeBounds = ShapeWidget.GetBounds();

        // For templates rotated by 90 or 270 degrees, the width and height of `bjv` are swapped
        // into the bounds, so the layout measures the rotated extent. This happens only when
        // `bjv.Width` is positive.
        if (ShapeWidget is LanvoDex.Graphics.PdfTemplate)
        {
            LanvoDex.Graphics.PdfTemplate template = ShapeWidget as LanvoDex.Graphics.PdfTemplate;
            if (template != null
                && (template.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle270
                    || template.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle90)
                && template.bjv.Width > 0f)
            {
                shapeBounds = new System.Drawing.RectangleF(shapeBounds.X, shapeBounds.Y, template.bjv.Height, template.bjv.Width);
            }
        }

        // With the origin at zero, `shapeBounds.Y` counts how far into the shape layout has
        // progressed. `GetRemainingBounds` advances it and `GetDrawBounds` shifts the drawing up
        // by it.
        shapeBounds.Location = System.Drawing.PointF.Empty;
        // The state starts with the first page, so a cancel from the very first begin event still
        // yields a result for that page with empty bounds.
        LayoutState state = default(LayoutState);
        state.ajnv = page;

        while (true)
        {
            // A begin handler may replace `currentBounds` through the ref. A cancel skips layout
            // on this page and ends the loop with the previous state.
            bool cancel = OnBeginPageLayout(page, ref currentBounds);
            LanvoDex.Graphics.EndPageLayoutEventArgs endArgs = null;

            if (!cancel)
            {
                state = LayoutOnPage(page, currentBounds, shapeBounds, param);
                endArgs = OnEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }

            if (state.ajnx || cancel)
                break;

            // Every page after the first takes its bounds from `jfo(param)` rather than
            // `param.Bounds`.
            currentBounds = jfo(param);
            shapeBounds = GetRemainingBounds(shapeBounds, state);

            LanvoDex.PdfNewPage nextPage;
            // A `NextPage` supplied by an end handler overrides the page that `jfr` would produce.
            if (endArgs != null && endArgs.NextPage != null)
                nextPage = endArgs.NextPage;
            else
                nextPage = jfr(page);
            page = nextPage;
        }

        return GetLayoutResult(state);
    }

    /// <summary>
    /// Splits the shape across the vertical offsets of an HTML conversion, giving each offset a
    /// page slice. With a single offset it hands off to `jfr`. The fields `ajnq` (offset index),
    /// `ajnr` (height carried between pages) and `ajns` (set once past the last offset) persist
    /// between calls.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutHtml(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams param)
    {
        if (param == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));

        LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = param.Bounds;
        layoutParams.Format = param.Format;
        layoutParams.Page = param.Page;

        if (param.VerticalOffsets.Length == 1)
            return jfr(layoutParams);

        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF currentBounds = param.Bounds;
        System.Drawing.RectangleF shapeBounds = ShapeWidget.GetBounds();
        shapeBounds.Location = System.Drawing.PointF.Empty;
        LanvoDex.Graphics.PdfLayoutResult result = null;
        LayoutState state = default(LayoutState);
        state.ajnv = page;

        // The carried fields are reset only when the section holds exactly one page; otherwise
        // they keep their values from the previous call.
        if (param.Page.Section.Count == 1)
        {
            ajns = false;
            ajnq = 0;
            ajnr = 0f;
        }

        int pageCounter = 0;
        float overflow = 0f;
        float previousHeight = 0f;
        float availableHeight = 0f;
        int offsetCount = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;

        for (int index = 0; index < offsets.Length; index++)
        {
            float offset = offsets[index];

            // `ajnq` advances once per page, so repeated equal offsets each get their own page.
            // The inner loop exits when the offset at `ajnq` differs from the current one, or when
            // layout finishes or is cancelled.
            while (param.VerticalOffsets[ajnq] == offset)
            {
                // The first slice runs from the top of the bounds down to the first offset. Later
                // slices run from the page top to the offset. Once `ajns` is set, empty bounds let
                // `ResolveBounds` fill the whole client area. Width is always 0 here, so
                // `ResolveBounds` widens it to the client width.
                if (pageCounter == 0)
                {
                    currentBounds = new System.Drawing.RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
                    ajnr = ajnr - (offset - param.Bounds.Y);
                }
                else if (!ajns)
                {
                    currentBounds = new System.Drawing.RectangleF(0f, 0f, 0f, offset);
                }
                else
                {
                    currentBounds = System.Drawing.RectangleF.Empty;
                }

                // Height left over from the previous page is added to this page's slice.
                if (ajnr > 0f)
                    currentBounds.Height += ajnr;

                // The slice is capped at the client height and the excess is kept in `overflow`.
                // Example: 900 against a client height of 800 gives height 800 and overflow 100.
                if (currentBounds.Height > page.GetClientSize().Height)
                {
                    overflow = currentBounds.Height - page.GetClientSize().Height;
                    currentBounds.Height = page.GetClientSize().Height;
                }
                else
                {
                    overflow = 0f;
                }

                previousHeight = currentBounds.Height;
                bool cancel = OnBeginPageLayout(page, ref currentBounds);
                LanvoDex.Graphics.EndPageLayoutEventArgs endArgs = null;

                // When the offset lies on the page but the uncapped slice would not fit, the
                // height becomes `GetAvailableHeight`. With the default override that leaves the
                // height unchanged.
                if (offset < page.GetClientSize().Height && previousHeight + overflow > page.GetClientSize().Height)
                {
                    availableHeight = GetAvailableHeight(currentBounds, shapeBounds, page);
                    currentBounds.Height -= currentBounds.Height - availableHeight;
                }

                if (!cancel)
                {
                    state = LayoutOnPage(page, currentBounds, shapeBounds, layoutParams);
                    endArgs = OnEndPageLayout(state);
                    cancel = endArgs != null && endArgs.Cancel;
                }

                // The carry is the slice height minus the height actually used, plus the overflow.
                // Example: a slice of 800 fully used with overflow 100 carries 100.
                ajnr = currentBounds.Height - state.ajnw.Height;
                ajnr += overflow;

                if (state.ajnx || cancel)
                {
                    result = GetLayoutResult(state);
                    break;
                }

                currentBounds = jfo(layoutParams);
                shapeBounds = GetRemainingBounds(shapeBounds, state);

                LanvoDex.PdfNewPage nextPage;
                if (endArgs != null && endArgs.NextPage != null)
                    nextPage = endArgs.NextPage;
                else
                    nextPage = jfr(page);
                page = nextPage;

                // If the next page still cannot hold the previous slice plus the carry, the carry
                // is drained over extra pages of at most client height each. These pages raise no
                // begin or end events, and they reuse the end arguments of the outer page for
                // `NextPage`.
                if (offset < page.GetClientSize().Height && previousHeight + ajnr > page.GetClientSize().Height)
                {
                    ajnr += previousHeight - availableHeight;

                    while (ajnr > 0f)
                    {
                        if (ajnr > page.GetClientSize().Height)
                            currentBounds = new System.Drawing.RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
                        else
                            currentBounds = new System.Drawing.RectangleF(0f, 0f, 0f, ajnr);

                        state = LayoutOnPage(page, currentBounds, shapeBounds, layoutParams);
                        shapeBounds.Y += state.ajnw.Height;
                        shapeBounds.Height -= state.ajnw.Height;
                        ajnr -= state.ajnw.Height;
                        // Rounding to whole units stops tiny fractional remainders from keeping
                        // the drain loop going.
                        ajnr = (float)System.Math.Round((double)ajnr);

                        LanvoDex.PdfNewPage followingPage;
                        if (endArgs != null && endArgs.NextPage != null)
                            followingPage = endArgs.NextPage;
                        else
                            followingPage = jfr(page);
                        page = followingPage;
                    }

                    ajnr = 0f;
                    overflow = 0f;
                }

                // After the last offset, `ajnq` is held on the final index and `ajns` switches
                // later pages to full-page bounds.
                ajnq++;
                pageCounter++;
                if (ajnq == offsetCount)
                {
                    ajnq--;
                    ajns = true;
                    ajnr = 0f;
                }
            }

            if (state.ajnx)
                return result;
        }

        // `result` stays null unless some page finished or was cancelled, for example when there
        // are no offsets at all.
        return result;
    }

    /// <summary>
    /// A zero or negative width or height is replaced by the client size minus the origin. Example:
    /// client 595×842 with bounds (10, 20, 0, 0) gives (10, 20, 585, 822).
    /// </summary>
    protected virtual System.Drawing.RectangleF ResolveBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (page == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));

        System.Drawing.SizeF clientSize = page.Canvas.ClientSize;
        currentBounds.Width = currentBounds.Width > 0f ? currentBounds.Width : clientSize.Width - currentBounds.X;
        currentBounds.Height = currentBounds.Height > 0f ? currentBounds.Height : clientSize.Height - currentBounds.Y;
        return currentBounds;
    }

    private LanvoDex.Graphics.PdfLayoutResult GetLayoutResult(LayoutState state)
    {
        return new LanvoDex.Graphics.PdfLayoutResult(state.ajnv, state.ajnw);
    }

    /// <summary>
    /// Draws one slice and reports the page, the height used and whether the shape is done. In
    /// OnePage mode the shape is scaled to the page area inside the margins and counted as fitting.
    /// Example: a 500×700 area and a 1000×700 shape give `scaleX` 0.5 and `scaleY` 1.
    /// </summary>
    private LayoutState LayoutOnPage(LanvoDex.PdfPageBase page, System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (page == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        if (param == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));

        LayoutState state = default(LayoutState);
        currentBounds = ResolveBounds(page, currentBounds, shapeBounds, param);
        float scaleX = 1f;
        float scaleY = 1f;
        bool fits = FitsInBounds(currentBounds, shapeBounds);

        if (param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage
            && page.Section != null
            && page.Section.PageSettings != null
            && page.Section.PageSettings.Margins != null
            && shapeBounds.Width > 0f
            && shapeBounds.Height > 0f)
        {
            fits = true;
            float width = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
            float height = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
            scaleX = width / shapeBounds.Width;
            scaleY = height / shapeBounds.Height;
        }

        bool canDraw;
        // Under FitElement, a slice that does not fit is skipped on the starting page so the shape
        // moves to a later page. On any later page it is drawn regardless.
        if (param.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement || fits)
            canDraw = true;
        else
            canDraw = !object.ReferenceEquals(page, param.Page);

        bool finished = false;
        if (canDraw)
        {
            System.Drawing.RectangleF drawBounds = GetDrawBounds(currentBounds, shapeBounds);
            DrawShape(page.Canvas, currentBounds, drawBounds, scaleX, scaleY);
            // When nothing is drawn, `ajnw` stays empty, so the next page gets the same remaining
            // shape.
            state.ajnw = GetUsedBounds(currentBounds, shapeBounds);
            finished = currentBounds.Height + 0.01f >= shapeBounds.Height;
        }

        // OnePage layout always ends after one page, drawn or not.
        state.ajnx = finished || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        state.ajnv = page;
        return state;
    }

    /// <summary>
    /// Example: Y 0 and height 1000 with 700 used gives Y 700 and height 300.
    /// </summary>
    private System.Drawing.RectangleF GetRemainingBounds(System.Drawing.RectangleF shapeBounds, LayoutState state)
    {
        System.Drawing.RectangleF usedBounds = state.ajnw;
        shapeBounds.Y += usedBounds.Height;
        shapeBounds.Height -= usedBounds.Height;
        return shapeBounds;
    }

    /// <summary>
    /// The 0.01 tolerance absorbs float rounding so an exact fit is not pushed to another page.
    /// </summary>
    private bool FitsInBounds(System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds)
    {
        return shapeBounds.Height <= currentBounds.Height + 0.01f;
    }

    /// <summary>
    /// Moving the draw origin up by the progress places the already drawn part above the clip;
    /// height grows by the same amount, so the bottom edge stays fixed. Example: bounds at Y 50
    /// with progress 700 draw from Y -650.
    /// </summary>
    private System.Drawing.RectangleF GetDrawBounds(System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds)
    {
        System.Drawing.RectangleF result = currentBounds;
        result.Y -= shapeBounds.Y;
        result.Height += shapeBounds.Y;
        return result;
    }

    /// <summary>
    /// On the final page only the remaining shape height counts as used.
    /// </summary>
    private System.Drawing.RectangleF GetUsedBounds(System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds)
    {
        System.Drawing.RectangleF result = currentBounds;
        result.Height = System.Math.Min(result.Height, shapeBounds.Height);
        return result;
    }

    /// <summary>
    /// `Save` and `Restore` in `finally` keep the clip and scale from reaching later drawing on the
    /// canvas, even if `Draw` throws. The clip is set before the scale.
    /// </summary>
    private void DrawShape(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF clipBounds, System.Drawing.RectangleF drawBounds, float scaleX, float scaleY)
    {
        if (canvas == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));

        LanvoDex.Graphics.PdfGraphicsState graphicsState = canvas.Save();
        try
        {
            canvas.SetClip(clipBounds);
            if (scaleX != 1f || scaleY != 1f)
                canvas.ScaleTransform(scaleX, scaleY);
            ShapeWidget.Draw(canvas, drawBounds.Location);
        }
        finally
        {
            canvas.Restore(graphicsState);
        }
    }

    /// <summary>
    /// Returns null when end events are off; callers read null as not cancelled and no `NextPage`.
    /// </summary>
    private LanvoDex.Graphics.EndPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        LanvoDex.Graphics.EndPageLayoutEventArgs args = null;
        if (ShapeWidget.RaiseEndPageLayout)
        {
            LanvoDex.Graphics.PdfLayoutResult result = GetLayoutResult(state);
            args = new LanvoDex.Graphics.EndPageLayoutEventArgs(result);
            ShapeWidget.bhd(args);
        }
        return args;
    }

    /// <summary>
    /// A begin handler can replace the bounds and cancel the page.
    /// </summary>
    private bool OnBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds)
    {
        bool cancel = false;
        if (ShapeWidget.RaiseBeginPageLayout)
        {
            LanvoDex.Graphics.BeginPageLayoutEventArgs args = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
            ShapeWidget.bhd(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
        }
        return cancel;
    }

    /// <summary>
    /// Overriding this changes where an HTML slice is cut when the offset falls on the page but the
    /// slice overflows it.
    /// </summary>
    protected virtual float GetAvailableHeight(System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds, LanvoDex.PdfPageBase page)
    {
        return currentBounds.Height;
    }
}
