internal partial class ShapeWidgetLayouter : GridLayouterBase {
    public ShapeWidgetLayouter(LanvoDex.Graphics.PdfShapeWidget widget) : base(widget) { }

    /// <summary>
    /// Uses `as`, so this returns null when the result of base.jou() is not a PdfShapeWidget.
    /// </summary>
    public LanvoDex.Graphics.PdfShapeWidget GetShapeWidget() { return base.jou() as LanvoDex.Graphics.PdfShapeWidget; }

    /// <summary>
    /// Lays the widget out page by page. Each pass raises the begin event and draws the part that
    /// fits in Bounds via LayoutOnPage. It then raises the end event, moves OriginalBounds down by
    /// the height drawn and switches page, until context.ance is set or a handler cancels.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutPage(LanvoDex.Graphics.PdfLayoutParams layoutParams)
    {
        LanvoDex.PdfPageBase page = default(LanvoDex.PdfPageBase);
        System.Drawing.RectangleF Bounds = default(System.Drawing.RectangleF);
        System.Drawing.RectangleF OriginalBounds = default(System.Drawing.RectangleF);
        LanvoDex.Graphics.PdfTemplate template = default(LanvoDex.Graphics.PdfTemplate);
        LayoutContext context = default(LayoutContext);
        bool flag1 = default(bool);
        LanvoDex.Graphics.EndPageLayoutEventArgs args = default(LanvoDex.Graphics.EndPageLayoutEventArgs);

        if (layoutParams == null)
            throw new System.ArgumentNullException("page");

        page = layoutParams.Page;
        Bounds = layoutParams.Bounds;
        OriginalBounds = GetShapeWidget().GetBounds();
        template = GetShapeWidget() as LanvoDex.Graphics.PdfTemplate;

        // For a template rotated 90 or 270 degrees, bvn's sides are swapped into OriginalBounds. A
        // bvn 100 wide and 300 high gives a shape area 300 wide and 100 high. This happens only
        // when bvn.Width is positive.
        if (template != null && (template.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle90 ||
            template.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle270))
        {
            if (template.bvn.Width > 0)
                OriginalBounds = new System.Drawing.RectangleF(
                    OriginalBounds.X, OriginalBounds.Y,
                    template.bvn.Height, template.bvn.Width);
        }

        // Starting at the origin lets Y count how far into the shape drawing has got;
        // GetNextBounds advances it after each page.
        OriginalBounds.Location = System.Drawing.PointF.Empty;
        // If the first begin event cancels, this page and an empty ancd are what GetLayoutResult
        // reports.
        context.ancc = page;

        while (true)
        {
            // The begin handler may replace Bounds and cancel; a cancel skips drawing and ends the
            // loop.
            flag1 = RaiseBeginPageLayout(page, ref Bounds);
            args = null;

            if (!flag1)
            {
                context = LayoutOnPage(page, Bounds, OriginalBounds, layoutParams);
                args = RaiseEndPageLayout(context);
                flag1 = args != null && args.Cancel;
            }

            if (context.ance || flag1)
                break;

            // Pages after the first use the bounds from jou(layoutParams), not the caller's
            // original bounds.
            Bounds = jou(layoutParams);
            // For a shape 500 high with 300 drawn, the remaining area becomes Y 300 and height
            // 200.
            OriginalBounds = GetNextBounds(OriginalBounds, context);

            // A NextPage set by the end handler takes precedence over jox(page).
            if (args != null && args.NextPage != null)
                page = args.NextPage;
            else
                page = jox(page);
        }

        return GetLayoutResult(context);
    }

    /// <summary>
    /// Splits the shape at the break points in VerticalOffsets, drawing one slice per pass and
    /// carrying unused height forward. The fields anbx (offset index), anby (carried height) and
    /// anbz persist on the instance and are reset only when the starting page's section holds one
    /// page. A single offset falls back to jox(pageParams).
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutHtml(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams layoutParams)
    {
        LanvoDex.Graphics.PdfLayoutParams pageParams = default(LanvoDex.Graphics.PdfLayoutParams);
        LanvoDex.PdfPageBase page = default(LanvoDex.PdfPageBase);
        System.Drawing.RectangleF bounds = default(System.Drawing.RectangleF);
        System.Drawing.RectangleF rectangleF = default(System.Drawing.RectangleF);
        LanvoDex.Graphics.PdfLayoutResult result = default(LanvoDex.Graphics.PdfLayoutResult);
        LayoutContext context = default(LayoutContext);
        int layoutCount = default(int);
        float overflowHeight = default(float), requestedHeight = default(float), layoutHeight = default(float);
        int arrayLength = default(int);
        float breakPoint = default(float);
        bool flag1 = default(bool);
        LanvoDex.Graphics.EndPageLayoutEventArgs args = default(LanvoDex.Graphics.EndPageLayoutEventArgs);
        float[] array = default(float[]);
        int j = default(int);

        if (layoutParams == null)
            throw new System.ArgumentNullException("page");

        // The HTML parameters are copied into plain layout parameters so LayoutOnPage and jou can
        // take them.
        pageParams = new LanvoDex.Graphics.PdfLayoutParams();
        pageParams.Bounds = layoutParams.Bounds;
        pageParams.Format = layoutParams.Format;
        pageParams.Page = layoutParams.Page;

        if (layoutParams.VerticalOffsets.Length == 1)
            return jox(pageParams);

        page = layoutParams.Page;
        bounds = layoutParams.Bounds;
        rectangleF = GetShapeWidget().GetBounds();
        rectangleF.Location = System.Drawing.PointF.Empty;
        result = null;
        context.ancc = page;

        if (layoutParams.Page.Section.Count == 1)
        {
            this.anbz = false;
            this.anbx = 0;
            this.anby = 0;
        }

        layoutCount = 0;
        overflowHeight = 0;
        requestedHeight = 0;
        layoutHeight = 0;
        arrayLength = layoutParams.VerticalOffsets.Length;
        array = layoutParams.VerticalOffsets;

        // The inner loop repeats while the offset at anbx equals the current break point, so equal
        // consecutive offsets are handled within one outer step.
        for (j = 0; j < array.Length; j++)
        {
            breakPoint = array[j];

            while (layoutParams.VerticalOffsets[this.anbx] == breakPoint)
            {
                if (layoutCount == 0)
                {
                    // The first slice runs from Bounds.Y to the break point. With Y 50 and a break
                    // at 700 it is 650 high, and anby drops by 650.
                    bounds = new System.Drawing.RectangleF(0, layoutParams.Bounds.Y, 0, breakPoint - layoutParams.Bounds.Y);
                    this.anby -= breakPoint - layoutParams.Bounds.Y;
                }
                else if (this.anbz)
                {
                    // After the offsets run out the slice is empty, and ComputeArea widens it to
                    // the client area unless a positive anby gives it a height.
                    bounds = System.Drawing.RectangleF.Empty;
                }
                else
                {
                    bounds = new System.Drawing.RectangleF(0, 0, 0, breakPoint);
                }

                if (this.anby > 0)
                    bounds.Height += this.anby;

                // Height beyond the client area is kept in overflowHeight. A 900-high slice on an
                // 800-high page becomes 800, with 100 overflow.
                if (bounds.Height > page.GetClientSize().Height)
                {
                    overflowHeight = bounds.Height - page.GetClientSize().Height;
                    bounds.Height = page.GetClientSize().Height;
                }
                else
                {
                    overflowHeight = 0;
                }

                // Records the clamped height before the begin handler can change bounds.
                requestedHeight = bounds.Height;
                flag1 = RaiseBeginPageLayout(page, ref bounds);
                args = null;

                // This applies when the break point is inside one page but the slice plus overflow
                // exceeds it. The next line sets the height to exactly layoutHeight, which equals
                // the current height unless GetLayoutHeight is overridden.
                if (breakPoint < page.GetClientSize().Height &&
                    requestedHeight + overflowHeight > page.GetClientSize().Height)
                {
                    layoutHeight = GetLayoutHeight(bounds, rectangleF, page);
                    bounds.Height -= bounds.Height - layoutHeight;
                }

                if (!flag1)
                {
                    context = LayoutOnPage(page, bounds, rectangleF, pageParams);
                    args = RaiseEndPageLayout(context);
                    flag1 = args != null && args.Cancel;
                }

                // The carry is the unused part of the slice plus overflow. An 800 slice with 750
                // drawn and 100 overflow carries 150.
                this.anby = bounds.Height - context.ancd.Height;
                this.anby += overflowHeight;

                // result is set only here; if the loops end any other way the method returns null.
                if (context.ance || flag1)
                {
                    result = GetLayoutResult(context);
                    break;
                }

                bounds = jou(pageParams);
                rectangleF = GetNextBounds(rectangleF, context);

                if (args != null && args.NextPage != null)
                    page = args.NextPage;
                else
                    page = jox(page);

                // The carry is checked against the page just switched to; if it still exceeds that
                // page, it is drained page by page.
                if (breakPoint < page.GetClientSize().Height &&
                    requestedHeight + this.anby > page.GetClientSize().Height)
                {
                    // Adds back any height that GetLayoutHeight trimmed from the slice.
                    this.anby += requestedHeight - layoutHeight;

                    while (this.anby > 0)
                    {
                        // Each pass draws at most one client height of the remaining shape and
                        // advances rectangleF by what was drawn.
                        if (this.anby > page.GetClientSize().Height)
                            bounds = new System.Drawing.RectangleF(0, 0, 0, page.GetClientSize().Height);
                        else
                            bounds = new System.Drawing.RectangleF(0, 0, 0, this.anby);

                        context = LayoutOnPage(page, bounds, rectangleF, pageParams);
                        rectangleF.Y += context.ancd.Height;
                        rectangleF.Height -= context.ancd.Height;
                        this.anby -= context.ancd.Height;
                        // Rounding to a whole number lets a leftover such as 0.3 become 0 and end
                        // the loop.
                        this.anby = (float)(System.Math.Round((double)this.anby));

                        // The args from the last end event are reused for every page in this loop.
                        if (args != null && args.NextPage != null)
                            page = args.NextPage;
                        else
                            page = jox(page);
                    }

                    // The carry is cleared and the inner loop left without advancing anbx.
                    this.anby = 0;
                    overflowHeight = 0;
                    break;
                }

                this.anbx++;
                layoutCount++;

                // At the end of the array the index is held on the last offset, and anbz makes
                // later slices empty.
                if (this.anbx == arrayLength)
                {
                    this.anbx--;
                    this.anbz = true;
                    this.anby = 0;
                }
            }

            // A finished context stops the outer loop as well.
            if (context.ance)
                break;
        }

        return result;
    }

    /// <summary>
    /// Zero or negative sides are filled with the canvas client area left after X or Y. With a
    /// 595x842 client area, (10, 20, 0, 0) becomes (10, 20, 585, 822).
    /// </summary>
    protected virtual System.Drawing.RectangleF ComputeArea(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams layoutParams)
    {
        System.Drawing.SizeF ClientSize = default(System.Drawing.SizeF);

        if (page == null)
            throw new System.ArgumentNullException("page");

        ClientSize = page.Canvas.ClientSize;

        bounds.Width = bounds.Width > 0 ? bounds.Width : ClientSize.Width - bounds.X;
        bounds.Height = bounds.Height > 0 ? bounds.Height : ClientSize.Height - bounds.Y;

        return bounds;
    }

    private LanvoDex.Graphics.PdfLayoutResult GetLayoutResult(LayoutContext context)
    {
        // Pairs the page in ancc with the drawn bounds in ancd.
        LanvoDex.Graphics.PdfLayoutResult result = new LanvoDex.Graphics.PdfLayoutResult(context.ancc, context.ancd);
        return result;
    }

    /// <summary>
    /// Draws one slice of the shape on page. The returned context holds the page, the bounds drawn
    /// (ancd) and whether layout is done (ance).
    /// </summary>
    private LayoutContext LayoutOnPage(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams layoutParams)
    {
        if (page == null)
            throw new System.ArgumentNullException("page");

        if (layoutParams == null)
            throw new System.ArgumentNullException("params_");

        LayoutContext context = default(LayoutContext);

        bounds = ComputeArea(page, bounds, shapeBounds, layoutParams);

        float scaleX = 1.0F;
        float scaleY = 1.0F;
        // The fit check compares heights only, allowing 0.01 of tolerance.
        bool fits = FitsInBounds(bounds, shapeBounds);

        // For OnePage layouts with margins and a positive shape size, the shape is scaled to the
        // page minus margins. A 595-wide page with 50 margins each side gives 495, so a 990-wide
        // shape gets scaleX 0.5. The two axes are scaled independently.
        if (layoutParams.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage &&
            page.Section != null && page.Section.PageSettings != null &&
            page.Section.PageSettings.Margins != null &&
            shapeBounds.Width > 0 && shapeBounds.Height > 0)
        {
            fits = true;
            float clientWidth = page.ActualSize.Width - page.Section.PageSettings.Margins.Left -
                page.Section.PageSettings.Margins.Right;
            float clientHeight = page.ActualSize.Height - page.Section.PageSettings.Margins.Top -
                page.Section.PageSettings.Margins.Bottom;

            scaleX = clientWidth / shapeBounds.Width;
            scaleY = clientHeight / shapeBounds.Height;
        }

        bool draw = true;
        // Under FitElement, a shape that does not fit is not drawn on the starting page, pushing
        // it to the next; on any later page it is drawn anyway.
        if (layoutParams.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement && !fits)
            draw = page != layoutParams.Page;

        bool finished = false;
        if (draw)
        {
            System.Drawing.RectangleF drawBounds = GetDrawBounds(bounds, shapeBounds);
            DrawShape(page.Canvas, bounds, drawBounds, scaleX, scaleY);
            // The reported height never exceeds the remaining shape height.
            context.ancd = GetFinalBounds(bounds, shapeBounds);
            finished = (bounds.Height + 0.01f) >= shapeBounds.Height;
        }

        // When nothing is drawn ancd stays empty, so GetNextBounds then advances by zero; OnePage
        // layouts end after one page regardless.
        context.ance = finished || layoutParams.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        context.ancc = page;
        return context;
    }

    /// <summary>
    /// Returns null when the widget's RaiseEndPageLayout flag is off; callers treat that as no
    /// cancel and no NextPage.
    /// </summary>
    private LanvoDex.Graphics.EndPageLayoutEventArgs RaiseEndPageLayout(LayoutContext context)
    {
        LanvoDex.Graphics.EndPageLayoutEventArgs endArgs = null;
        if (this.GetShapeWidget().RaiseEndPageLayout)
        {
            LanvoDex.Graphics.PdfLayoutResult result = this.GetLayoutResult(context);
            endArgs = new LanvoDex.Graphics.EndPageLayoutEventArgs(result);
            this.GetShapeWidget().btg(endArgs);
        }
        return endArgs;
    }

    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds)
    {
        bool cancel = false;
        // Through the ref parameter, the handler's Bounds replaces the caller's bounds.
        if (this.GetShapeWidget().RaiseBeginPageLayout)
        {
            LanvoDex.Graphics.BeginPageLayoutEventArgs beginArgs = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
            this.GetShapeWidget().btg(beginArgs);
            cancel = beginArgs.Cancel;
            bounds = beginArgs.Bounds;
        }
        return cancel;
    }

    /// <summary>
    /// Returns the slice height unchanged; LayoutHtml uses it to trim slices that overrun a page.
    /// </summary>
    protected virtual float GetLayoutHeight(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.PdfPageBase page)
    {
        float height = bounds.Height;
        return height;
    }

    private System.Drawing.RectangleF GetNextBounds(System.Drawing.RectangleF bounds, LayoutContext context)
    {
        System.Drawing.RectangleF resultBounds = context.ancd;
        bounds.Y += resultBounds.Height;
        bounds.Height -= resultBounds.Height;

        return bounds;
    }

    private bool FitsInBounds(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds)
    {
        bool fits = shapeBounds.Height <= (bounds.Height + 0.01F);
        return fits;
    }

    /// <summary>
    /// The drawing origin is moved up by the part already drawn. With shapeBounds.Y at 300 the
    /// shape is drawn from -300, so the clip shows its rows from 300 on.
    /// </summary>
    private System.Drawing.RectangleF GetDrawBounds(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds)
    {
        System.Drawing.RectangleF drawBounds = bounds;
        drawBounds.Y -= shapeBounds.Y;
        drawBounds.Height += shapeBounds.Y;
        return drawBounds;
    }

    private System.Drawing.RectangleF GetFinalBounds(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds)
    {
        System.Drawing.RectangleF finalBounds = bounds;
        finalBounds.Height = System.Math.Min(finalBounds.Height, shapeBounds.Height);
        return finalBounds;
    }

    /// <summary>
    /// The canvas state is saved first and restored in finally, so the clip and scale end with the
    /// call, even if Draw throws.
    /// </summary>
    private void DrawShape(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF clipBounds, System.Drawing.RectangleF drawBounds, float scaleX, float scaleY)
    {
        if (canvas == null)
            throw new System.ArgumentNullException("canvas");

        LanvoDex.Graphics.PdfGraphicsState state = canvas.Save();
        try
        {
            canvas.SetClip(clipBounds);
            if ((scaleX != 1) || (scaleY != 1))
                canvas.ScaleTransform(scaleX, scaleY);
            this.GetShapeWidget().Draw(canvas, drawBounds.Location);
        }
        finally
        {
            canvas.Restore(state);
        }
    }
}
