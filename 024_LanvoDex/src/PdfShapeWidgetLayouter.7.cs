internal partial class PdfShapeWidgetLayouter : ElementLayouter
{
    /// <summary>
    /// The widget is handed to the base layouter, and Widget() reads it back through Element() with
    /// an as-cast, so Widget() gives null if the stored element is not a PdfShapeWidget.
    /// </summary>
    public PdfShapeWidgetLayouter(LanvoDex.Graphics.PdfShapeWidget widget)
        : base(widget)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.Graphics.PdfShapeWidget Widget()
    {
        return (Element() as LanvoDex.Graphics.PdfShapeWidget);
    }
    /// <summary>
    /// Lays the widget out one page at a time. Before each page the begin event may change the
    /// bounds or cancel. LayoutOnPage then draws the next vertical slice, and the end event may
    /// cancel or choose the next page. The loop ends when the widget is finished or cancelled;
    /// otherwise it moves on to the paginate bounds of the following page.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("38CD82AC-4C67-48BE-A200-E6E09EDF79C8", 10));
        }
        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF bounds = param.Bounds;
        System.Drawing.RectangleF widgetBounds = Widget().GetBounds();
        // With the location set to zero, Y is the height of the widget already drawn and Height is
        // what is left. For a 500-high widget with 300 drawn on the first page, ShiftBounds later
        // yields Y=300, Height=200.
        widgetBounds.Location = System.Drawing.PointF.Empty;
        PdfShapeWidgetLayouter.PageLayoutState state = default(PdfShapeWidgetLayouter.PageLayoutState);
        state.Page = page;
        while (true)
        {
            // If the begin event cancels, state keeps its previous value; on the first page that
            // is only the start page with empty bounds and Finished false, which becomes the
            // result.
            bool cancel = RaiseBeginPageLayout(page, ref bounds);
            LanvoDex.Graphics.EndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(page, bounds, widgetBounds, param);
                endArgs = RaiseEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            if (state.Finished || cancel)
            {
                return GetLayoutResult(state);
            }
            // Only the first page uses the caller's bounds; later pages use GetPaginateBounds.
            bounds = GetPaginateBounds(param);
            widgetBounds = ShiftBounds(widgetBounds, state);
            if (endArgs != null && endArgs.NextPage != null)
            {
                page = endArgs.NextPage;
            }
            else
            {
                page = GetNextPage(page);
            }
        }
    }
    /// <summary>
    /// Handles HTML layout that is split at vertical offsets. A single offset goes straight to
    /// DoLayout. Otherwise each matching offset gives one slice height. m_offsetIndex,
    /// m_remainingHeight and m_isLastOffset are fields, so they carry progress between calls, and
    /// they are reset only when the section has exactly one page.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams param)
    {
        if (param == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("38CD82AC-4C67-48BE-A200-E6E09EDF79C8", 12));
        }
        LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = param.Bounds;
        layoutParams.Format = param.Format;
        layoutParams.Page = param.Page;
        if (param.VerticalOffsets.Length == 1)
        {
            return DoLayout(layoutParams);
        }
        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF bounds = param.Bounds;
        System.Drawing.RectangleF widgetBounds = Widget().GetBounds();
        widgetBounds.Location = System.Drawing.PointF.Empty;
        LanvoDex.Graphics.PdfLayoutResult result = null;
        PdfShapeWidgetLayouter.PageLayoutState state = default(PdfShapeWidgetLayouter.PageLayoutState);
        state.Page = page;
        if (param.Page.Section.Count == 1)
        {
            m_isLastOffset = false;
            m_offsetIndex = 0;
            m_remainingHeight = 0f;
        }
        int processedCount = 0;
        float overflow = 0f;
        float requestedHeight = 0f;
        float layoutHeight = 0f;
        int offsetCount = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;
        for (int index = 0; index < offsets.Length; index++)
        {
            float offset = offsets[index];
            // Runs while the offset at the stored index equals the current value. After the last
            // offset the index stays pinned, so this loop keeps laying out page after page until
            // the widget finishes or is cancelled.
            while (param.VerticalOffsets[m_offsetIndex] == offset)
            {
                if (processedCount == 0)
                {
                    // The first slice runs from the caller's top to the offset. With Bounds.Y=100
                    // and offset 700, the slice is 600 high and 600 is subtracted from the carried
                    // height.
                    bounds = new System.Drawing.RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
                    m_remainingHeight = m_remainingHeight - (offset - param.Bounds.Y);
                }
                else if (!m_isLastOffset)
                {
                    bounds = new System.Drawing.RectangleF(0f, 0f, 0f, offset);
                }
                else
                {
                    // An empty rectangle has zero width and height, which ComputeBounds widens to
                    // the whole client area of the page.
                    bounds = System.Drawing.RectangleF.Empty;
                }
                if (m_remainingHeight > 0f)
                {
                    bounds.Height += m_remainingHeight;
                }
                // Clamps the slice to the page and keeps the excess. With a client height of 800
                // and a slice of 950, overflow is 150 and the slice becomes 800.
                if (bounds.Height > page.GetClientSize().Height)
                {
                    overflow = bounds.Height - page.GetClientSize().Height;
                    bounds.Height = page.GetClientSize().Height;
                }
                else
                {
                    overflow = 0f;
                }
                requestedHeight = bounds.Height;
                bool cancel = RaiseBeginPageLayout(page, ref bounds);
                LanvoDex.Graphics.EndPageLayoutEventArgs endArgs = null;
                // This runs after the begin event, so it sees bounds the handler may have changed.
                // It applies when the offset lies inside the page but the full request does not
                // fit. The subtraction sets Height to GetLayoutHeight's value. layoutHeight keeps
                // its old value when this branch is skipped.
                if (offset < page.GetClientSize().Height && requestedHeight + overflow > page.GetClientSize().Height)
                {
                    layoutHeight = GetLayoutHeight(bounds, widgetBounds, page);
                    bounds.Height -= bounds.Height - layoutHeight;
                }
                if (!cancel)
                {
                    state = LayoutOnPage(page, bounds, widgetBounds, layoutParams);
                    endArgs = RaiseEndPageLayout(state);
                    cancel = endArgs != null && endArgs.Cancel;
                }
                // Height not used by the drawn slice, plus the clamped overflow, carries into the
                // next slice. A slice of 800 with 500 drawn and an overflow of 150 leaves 450.
                m_remainingHeight = bounds.Height - state.Bounds.Height;
                m_remainingHeight += overflow;
                // break leaves only the inner loop. The outer loop returns only when the widget is
                // finished, so after a cancel it goes on to the next offset with this result kept.
                if (state.Finished || cancel)
                {
                    result = GetLayoutResult(state);
                    break;
                }
                bounds = GetPaginateBounds(layoutParams);
                widgetBounds = ShiftBounds(widgetBounds, state);
                if (endArgs != null && endArgs.NextPage != null)
                {
                    page = endArgs.NextPage;
                }
                else
                {
                    page = GetNextPage(page);
                }
                // When the carried height still exceeds a page, the leftover is drawn here as
                // full-page slices plus a final partial one. These slices raise no begin or end
                // events.
                if (offset < page.GetClientSize().Height && requestedHeight + m_remainingHeight > page.GetClientSize().Height)
                {
                    // Adds back the height that GetLayoutHeight cut off. This is zero when the
                    // base GetLayoutHeight was used in that branch.
                    m_remainingHeight += requestedHeight - layoutHeight;
                    while (m_remainingHeight > 0f)
                    {
                        if (m_remainingHeight > page.GetClientSize().Height)
                        {
                            bounds = new System.Drawing.RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
                        }
                        else
                        {
                            bounds = new System.Drawing.RectangleF(0f, 0f, 0f, m_remainingHeight);
                        }
                        state = LayoutOnPage(page, bounds, widgetBounds, layoutParams);
                        widgetBounds.Y += state.Bounds.Height;
                        widgetBounds.Height -= state.Bounds.Height;
                        m_remainingHeight -= state.Bounds.Height;
                        // Rounding removes tiny float leftovers that would otherwise ask for one
                        // more page.
                        m_remainingHeight = (float)System.Math.Round((double)m_remainingHeight);
                        if (endArgs != null && endArgs.NextPage != null)
                        {
                            page = endArgs.NextPage;
                        }
                        else
                        {
                            page = GetNextPage(page);
                        }
                    }
                    m_remainingHeight = 0f;
                    overflow = 0f;
                }
                m_offsetIndex++;
                processedCount++;
                // Once every offset is used, the index is pinned to the last entry and later
                // slices use empty bounds, meaning a whole page.
                if (m_offsetIndex == offsetCount)
                {
                    m_offsetIndex--;
                    m_isLastOffset = true;
                    m_remainingHeight = 0f;
                }
            }
            if (state.Finished)
            {
                return result;
            }
        }
        return result;
    }
    /// <summary>
    /// A width or height of zero or less is replaced by what remains of the page's client area. A
    /// 595x842 client with bounds (20,50,0,0) gives a width of 575 and a height of 792.
    /// </summary>
    protected virtual System.Drawing.RectangleF ComputeBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, System.Drawing.RectangleF widgetBounds, LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("38CD82AC-4C67-48BE-A200-E6E09EDF79C8", 13));
        }
        System.Drawing.SizeF clientSize = page.Canvas.ClientSize;
        bounds.Width = bounds.Width > 0f ? bounds.Width : clientSize.Width - bounds.X;
        bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }
    /// <summary>
    /// Reports the page last used and the bounds the widget took on it.
    /// </summary>
    private LanvoDex.Graphics.PdfLayoutResult GetLayoutResult(PdfShapeWidgetLayouter.PageLayoutState state)
    {
        return new LanvoDex.Graphics.PdfLayoutResult(state.Page, state.Bounds);
    }
    private PdfShapeWidgetLayouter.PageLayoutState LayoutOnPage(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, System.Drawing.RectangleF widgetBounds, LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("38CD82AC-4C67-48BE-A200-E6E09EDF79C8", 5));
        }
        if (param == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("38CD82AC-4C67-48BE-A200-E6E09EDF79C8", 5));
        }
        PdfShapeWidgetLayouter.PageLayoutState state = default(PdfShapeWidgetLayouter.PageLayoutState);
        bounds = ComputeBounds(page, bounds, widgetBounds, param);
        bool fits = FitsIn(bounds, widgetBounds);
        // Drawing is skipped only when the break type is FitElement, the rest of the widget does
        // not fit, and this is the start page. In that case nothing is drawn there and layout
        // moves to the next page.
        bool draw = param.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement || fits || !object.ReferenceEquals(page, param.Page);
        bool finished = false;
        if (draw)
        {
            System.Drawing.RectangleF drawBounds = GetDrawBounds(bounds, widgetBounds);
            DrawWidget(page.Canvas, bounds, drawBounds);
            // Cropping to the remaining widget height makes a short final slice report only the
            // space it used. For example, an 800-high slice with 200 left reports 200.
            state.Bounds = CropBounds(bounds, widgetBounds);
            finished = bounds.Height >= widgetBounds.Height;
        }
        // OnePage layout stops after a single page even if part of the widget is left undrawn.
        state.Finished = finished || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        state.Page = page;
        return state;
    }
    /// <summary>
    /// Advances the widget window past the part just drawn, shrinking the remaining height by the
    /// same amount.
    /// </summary>
    private System.Drawing.RectangleF ShiftBounds(System.Drawing.RectangleF bounds, PdfShapeWidgetLayouter.PageLayoutState state)
    {
        System.Drawing.RectangleF laidOut = state.Bounds;
        bounds.Y += laidOut.Height;
        bounds.Height -= laidOut.Height;
        return bounds;
    }
    private bool FitsIn(System.Drawing.RectangleF bounds, System.Drawing.RectangleF widgetBounds)
    {
        return widgetBounds.Height <= bounds.Height;
    }
    /// <summary>
    /// Moves the draw origin up by the height already drawn, so the clip shows the next part of the
    /// widget. With bounds Y=0 and widget Y=300, the widget is drawn at -300, so its 300–1100 band
    /// falls inside the 0–800 clip.
    /// </summary>
    private System.Drawing.RectangleF GetDrawBounds(System.Drawing.RectangleF bounds, System.Drawing.RectangleF widgetBounds)
    {
        System.Drawing.RectangleF result = bounds;
        result.Y -= widgetBounds.Y;
        result.Height += widgetBounds.Y;
        return result;
    }
    private System.Drawing.RectangleF CropBounds(System.Drawing.RectangleF bounds, System.Drawing.RectangleF widgetBounds)
    {
        System.Drawing.RectangleF result = bounds;
        result.Height = System.Math.Min(result.Height, widgetBounds.Height);
        return result;
    }
    private void DrawWidget(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF clip, System.Drawing.RectangleF drawBounds)
    {
        if (canvas == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("38CD82AC-4C67-48BE-A200-E6E09EDF79C8", 10));
        }
        // The graphics state is restored in finally, so the clip does not reach later drawing on
        // the canvas even if Draw throws.
        LanvoDex.Graphics.PdfGraphicsState graphicsState = canvas.Save();
        try
        {
            canvas.SetClip(clip);
            Widget().Draw(canvas, drawBounds.Location);
        }
        finally
        {
            canvas.Restore(graphicsState);
        }
    }
    /// <summary>
    /// Returns null when the widget does not ask for the event. Callers then treat the page as not
    /// cancelled and use GetNextPage.
    /// </summary>
    private LanvoDex.Graphics.EndPageLayoutEventArgs RaiseEndPageLayout(PdfShapeWidgetLayouter.PageLayoutState state)
    {
        LanvoDex.Graphics.EndPageLayoutEventArgs args = null;
        if (Widget().RaiseEndPageLayout)
        {
            LanvoDex.Graphics.PdfLayoutResult result = GetLayoutResult(state);
            args = new LanvoDex.Graphics.EndPageLayoutEventArgs(result);
            Widget().OnEndPageLayout(args);
        }
        return args;
    }
    /// <summary>
    /// The handler may replace the bounds; they are written back through ref for the rest of this
    /// page's layout.
    /// </summary>
    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds)
    {
        bool cancel = false;
        if (Widget().RaiseBeginPageLayout)
        {
            LanvoDex.Graphics.BeginPageLayoutEventArgs args = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
            Widget().OnBeginPageLayout(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
        }
        return cancel;
    }
    /// <summary>
    /// The base version keeps the slice height unchanged. An override can shorten the slice in the
    /// HTML path, and the cut height is then carried to the following pages.
    /// </summary>
    protected virtual float GetLayoutHeight(System.Drawing.RectangleF bounds, System.Drawing.RectangleF widgetBounds, LanvoDex.PdfPageBase page)
    {
        return bounds.Height;
    }
}
