internal partial class ShapeWidgetLayout : ElementLayouter
{
    public ShapeWidgetLayout(LanvoDex.Graphics.PdfShapeWidget element) : base(element)
    {
    }

    /// <summary>
    /// Uses an as-cast, so Widget is null when the element given to the base is not a
    /// PdfShapeWidget.
    /// </summary>
    public LanvoDex.Graphics.PdfShapeWidget Widget
    {
        get { return jiu() as LanvoDex.Graphics.PdfShapeWidget; }
    }

    /// <summary>
    /// Lays the widget out page by page. Each pass raises the begin event, which may resize the
    /// bounds or cancel, then draws the part that fits through LayoutOnPage and raises the end
    /// event. It then moves the shape window down by the height just placed and repeats on the next
    /// page until the state's akho flag is set or a handler cancels.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (param == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));

        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF currentBounds = param.Bounds;
        System.Drawing.RectangleF shapeBounds = Widget.GetBounds();

        // For a template turned 90 or 270 degrees with a positive blf width, blf's width and
        // height are swapped into the shape size: blf 200 wide and 50 high gives a shape 50 wide
        // and 200 high.
        LanvoDex.Graphics.PdfTemplate template = Widget as LanvoDex.Graphics.PdfTemplate;
        if (template != null
            && (template.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle270 || template.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle90)
            && template.blf.Width > 0f)
        {
            shapeBounds = new System.Drawing.RectangleF(shapeBounds.X, shapeBounds.Y, template.blf.Height, template.blf.Width);
        }

        // The shape window starts at the origin, so its Y records how much of the shape has been
        // placed so far; AdvanceBounds adds each page's placed height to it.
        shapeBounds.Location = System.Drawing.PointF.Empty;
        // Seeding akhm with the first page means a cancel before any drawing still yields a result
        // that names that page.
        PageLayoutState state = default(PageLayoutState);
        state.akhm = page;

        while (true)
        {
            // A begin handler may replace currentBounds through the ref; if it cancels, nothing is
            // drawn and the loop ends with the previous state.
            bool cancel = RaiseBeginPageLayout(page, ref currentBounds);
            LanvoDex.Graphics.EndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(page, currentBounds, shapeBounds, param);
                endArgs = RaiseEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }

            if (state.akho || cancel)
                break;

            // Pages after the first take their bounds from jiu(param) instead of param.Bounds.
            currentBounds = jiu(param);
            shapeBounds = AdvanceBounds(shapeBounds, state);
            // A NextPage supplied by an end handler takes precedence over the page from jix.
            page = endArgs != null && endArgs.NextPage != null ? endArgs.NextPage : jix(page);
        }

        return GetLayoutResult(state);
    }

    /// <summary>
    /// HTML variant where VerticalOffsets gives the y positions of page breaks; a single offset
    /// falls back to jix. The fields akhh (index into the offsets), akhi (height carried between
    /// slices) and akhj (set once the offsets run out) are kept on the layouter across calls.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutHtml(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams param)
    {
        if (param == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));

        LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = param.Bounds;
        layoutParams.Format = param.Format;
        layoutParams.Page = param.Page;

        if (param.VerticalOffsets.Length == 1)
            return jix(layoutParams);

        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF currentBounds = param.Bounds;
        System.Drawing.RectangleF shapeBounds = Widget.GetBounds();
        shapeBounds.Location = System.Drawing.PointF.Empty;
        LanvoDex.Graphics.PdfLayoutResult result = null;
        PageLayoutState state = default(PageLayoutState);
        state.akhm = page;

        // The carried fields are reset only when the section holds exactly one page, so later
        // calls continue from where the previous call stopped.
        if (param.Page.Section.Count == 1)
        {
            akhj = false;
            akhh = 0;
            akhi = 0f;
        }

        int pageCount = 0;
        float overflow = 0f;
        float previousHeight = 0f;
        float elementHeight = 0f;
        int offsetCount = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;

        for (int index = 0; index < offsets.Length; index++)
        {
            float offset = offsets[index];
            // Because akhh is held at the last index once the offsets are used up, the last offset
            // keeps matching and its slice repeats until the widget finishes or is cancelled.
            while (param.VerticalOffsets[akhh] == offset)
            {
                if (pageCount != 0)
                {
                    // Once the offsets are exhausted, an empty rectangle is used, which
                    // GetPageBounds widens to the whole client area; otherwise the slice starts at
                    // the page top with the offset as its height.
                    if (akhj)
                        currentBounds = System.Drawing.RectangleF.Empty;
                    else
                        currentBounds = new System.Drawing.RectangleF(0f, 0f, 0f, offset);
                }
                else
                {
                    // The first slice runs from param.Bounds.Y down to the offset: Bounds.Y 100
                    // and offset 700 give a height of 600, and akhi drops by 600.
                    currentBounds = new System.Drawing.RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
                    akhi -= offset - param.Bounds.Y;
                }

                // A positive carry, meaning height left over from the previous slice, is added to
                // this slice.
                if (akhi > 0f)
                    currentBounds.Height += akhi;

                // Height past the client area is moved into overflow: with a client height of 800,
                // a height of 950 becomes 800 with an overflow of 150.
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
                bool cancel = RaiseBeginPageLayout(page, ref currentBounds);
                LanvoDex.Graphics.EndPageLayoutEventArgs endArgs = null;

                // When a slice was clipped and the offset lies inside the page, its height is set
                // to GetElementHeight. The base version returns the same height, so nothing
                // changes unless a subclass overrides it.
                if (offset < page.GetClientSize().Height && previousHeight + overflow > page.GetClientSize().Height)
                {
                    elementHeight = GetElementHeight(currentBounds, shapeBounds, page);
                    currentBounds.Height -= currentBounds.Height - elementHeight;
                }

                if (!cancel)
                {
                    state = LayoutOnPage(page, currentBounds, shapeBounds, layoutParams);
                    endArgs = RaiseEndPageLayout(state);
                    cancel = endArgs != null && endArgs.Cancel;
                }

                // The new carry is the part of the slice height the drawn piece did not use, plus
                // the clipped overflow.
                akhi = currentBounds.Height - state.akhn.Height;
                akhi += overflow;

                if (state.akho || cancel)
                {
                    result = GetLayoutResult(state);
                    break;
                }

                currentBounds = jiu(layoutParams);
                shapeBounds = AdvanceBounds(shapeBounds, state);
                page = endArgs != null && endArgs.NextPage != null ? endArgs.NextPage : jix(page);

                // If the carry still exceeds a page, the remainder is drawn on following pages in
                // pieces of at most one client height. Each piece moves shapeBounds down, and no
                // events are raised for these pieces.
                if (offset < page.GetClientSize().Height && previousHeight + akhi > page.GetClientSize().Height)
                {
                    akhi += previousHeight - elementHeight;
                    while (akhi > 0f)
                    {
                        if (akhi > page.GetClientSize().Height)
                            currentBounds = new System.Drawing.RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
                        else
                            currentBounds = new System.Drawing.RectangleF(0f, 0f, 0f, akhi);

                        state = LayoutOnPage(page, currentBounds, shapeBounds, layoutParams);
                        shapeBounds.Y += state.akhn.Height;
                        shapeBounds.Height -= state.akhn.Height;
                        akhi -= state.akhn.Height;
                        // Rounding lets a small float remainder end the loop: 0.4 rounds to 0.
                        akhi = (float)System.Math.Round(akhi);
                        page = endArgs != null && endArgs.NextPage != null ? endArgs.NextPage : jix(page);
                    }

                    akhi = 0f;
                    overflow = 0f;
                }

                // Once every offset is used, akhh stays on the last index and akhj switches later
                // slices to full-page bounds.
                akhh++;
                pageCount++;
                if (akhh == offsetCount)
                {
                    akhh--;
                    akhj = true;
                    akhi = 0f;
                }
            }

            // result stays null if no pass ever reached the akho flag or a cancel. A cancel breaks
            // only the inner loop, and the for loop then goes on to the remaining offsets.
            if (state.akho)
                return result;
        }

        return result;
    }

    /// <summary>
    /// A width or height of zero or less means the rest of the canvas: with a client size of
    /// 600x800, bounds (50,100,0,0) become 550 wide and 700 high.
    /// </summary>
    protected virtual System.Drawing.RectangleF GetPageBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (page == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));

        System.Drawing.SizeF clientSize = page.Canvas.ClientSize;
        currentBounds.Width = currentBounds.Width > 0f ? currentBounds.Width : clientSize.Width - currentBounds.X;
        currentBounds.Height = currentBounds.Height > 0f ? currentBounds.Height : clientSize.Height - currentBounds.Y;
        return currentBounds;
    }

    private LanvoDex.Graphics.PdfLayoutResult GetLayoutResult(PageLayoutState state)
    {
        return new LanvoDex.Graphics.PdfLayoutResult(state.akhm, state.akhn);
    }

    /// <summary>
    /// Draws the part of the shape that falls inside currentBounds on one page and returns the
    /// page, the placed bounds in akhn and the akho flag.
    /// </summary>
    private PageLayoutState LayoutOnPage(LanvoDex.PdfPageBase page, System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (page == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        if (param == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));

        PageLayoutState state = default(PageLayoutState);
        currentBounds = GetPageBounds(page, currentBounds, shapeBounds, param);
        float scaleX = 1f;
        float scaleY = 1f;
        bool fits = FitsHeight(currentBounds, shapeBounds);

        // For OnePage layout with margins available, the shape is scaled to the page minus its
        // margins: a 612-wide page with 56 on each side leaves 500, so a 250-wide shape gets
        // scaleX 2.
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

        // Under FitElement, nothing is drawn on the starting page unless the shape fits, which
        // pushes it whole to a later page. Pages other than param.Page are drawn regardless, so an
        // oversize shape still splits.
        bool canDraw = param.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement || fits || page != param.Page;
        bool finished = false;
        if (canDraw)
        {
            System.Drawing.RectangleF drawBounds = OffsetBounds(currentBounds, shapeBounds);
            Draw(page.Canvas, currentBounds, drawBounds, scaleX, scaleY);
            state.akhn = ClipBounds(currentBounds, shapeBounds);
            // The 0.01 tolerance is the same one FitsHeight uses, so a float-rounding sliver does
            // not count as unfinished.
            finished = currentBounds.Height + 0.01f >= shapeBounds.Height;
        }

        // OnePage layout always ends the callers' loops after one page; when nothing was drawn,
        // akhn keeps its default empty rectangle.
        state.akho = finished || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        state.akhm = page;
        return state;
    }

    /// <summary>
    /// A shape window at Y 0 and height 1000 with 700 placed becomes Y 700 and height 300.
    /// </summary>
    private System.Drawing.RectangleF AdvanceBounds(System.Drawing.RectangleF bounds, PageLayoutState state)
    {
        System.Drawing.RectangleF laidOut = state.akhn;
        bounds.Y += laidOut.Height;
        bounds.Height -= laidOut.Height;
        return bounds;
    }

    private bool FitsHeight(System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds)
    {
        return shapeBounds.Height <= currentBounds.Height + 0.01f;
    }

    /// <summary>
    /// Moving the origin up by the part already placed, while clipping to currentBounds, shows only
    /// the next segment of the shape. The height grows by the same amount, which keeps the bottom
    /// edge in place.
    /// </summary>
    private System.Drawing.RectangleF OffsetBounds(System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds)
    {
        System.Drawing.RectangleF result = currentBounds;
        result.Y -= shapeBounds.Y;
        result.Height += shapeBounds.Y;
        return result;
    }

    /// <summary>
    /// The placed height is the smaller of the available height and the shape's remaining height.
    /// </summary>
    private System.Drawing.RectangleF ClipBounds(System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds)
    {
        System.Drawing.RectangleF result = currentBounds;
        result.Height = System.Math.Min(result.Height, shapeBounds.Height);
        return result;
    }

    /// <summary>
    /// The canvas state is saved before clipping and scaling and restored in finally, so later
    /// drawing is neither clipped nor scaled, even if the widget's Draw throws.
    /// </summary>
    private void Draw(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF clipBounds, System.Drawing.RectangleF drawBounds, float scaleX, float scaleY)
    {
        if (canvas == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));

        LanvoDex.Graphics.PdfGraphicsState graphicsState = canvas.Save();
        try
        {
            canvas.SetClip(clipBounds);
            if (scaleX != 1f || scaleY != 1f)
                canvas.ScaleTransform(scaleX, scaleY);
            Widget.Draw(canvas, drawBounds.Location);
        }
        finally
        {
            canvas.Restore(graphicsState);
        }
    }

    /// <summary>
    /// Args are built only when the widget's RaiseEndPageLayout flag is set; a null return is
    /// treated by callers as no cancel and no NextPage.
    /// </summary>
    private LanvoDex.Graphics.EndPageLayoutEventArgs RaiseEndPageLayout(PageLayoutState state)
    {
        LanvoDex.Graphics.EndPageLayoutEventArgs args = null;
        if (Widget.RaiseEndPageLayout)
        {
            LanvoDex.Graphics.PdfLayoutResult result = GetLayoutResult(state);
            args = new LanvoDex.Graphics.EndPageLayoutEventArgs(result);
            Widget.bih(args);
        }
        return args;
    }

    /// <summary>
    /// With the flag off, the bounds pass through unchanged and no cancel is reported.
    /// </summary>
    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds)
    {
        bool cancel = false;
        if (Widget.RaiseBeginPageLayout)
        {
            LanvoDex.Graphics.BeginPageLayoutEventArgs args = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
            Widget.bih(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
        }
        return cancel;
    }

    /// <summary>
    /// Hook LayoutHtml uses to trim a clipped slice; this version keeps the slice height as it is.
    /// </summary>
    protected virtual float GetElementHeight(System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds, LanvoDex.PdfPageBase page)
    {
        return currentBounds.Height;
    }
}
