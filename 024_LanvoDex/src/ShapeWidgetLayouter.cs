internal partial class ShapeWidgetLayouter : GridLayoutBase
{
    /// <summary>
    /// The widget is passed to the base constructor. ShapeWidget() below casts the result of jqc()
    /// back to PdfShapeWidget.
    /// </summary>
    public ShapeWidgetLayouter(LanvoDex.Graphics.PdfShapeWidget A_0) : base(A_0)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.Graphics.PdfShapeWidget ShapeWidget()
    {
        // The "as" cast returns null instead of throwing when jqc() returns an object of another
        // type.
        return jqc() as LanvoDex.Graphics.PdfShapeWidget;
    }
    #region layout

    /// <summary>
    /// Lays the shape out page by page. Each pass draws the part that fits on the current page. If
    /// the shape is not finished, the remaining part moves to the next page. This repeats until the
    /// shape completes or an event handler cancels.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams A_0)
    {
        if (A_0 == null)
            throw new System.ArgumentNullException();
        LanvoDex.PdfPageBase pageBase = A_0.Page;
        System.Drawing.RectangleF rectangleF1 = A_0.Bounds;
        System.Drawing.RectangleF rectangleF2 = this.ShapeWidget().GetBounds();
        if (this.ShapeWidget() is LanvoDex.Graphics.PdfTemplate)
        {
            LanvoDex.Graphics.PdfTemplate pdfTemplate = this.ShapeWidget() as LanvoDex.Graphics.PdfTemplate;
            // For a template rotated 90 or 270 degrees, bvs width and height are swapped so the
            // layout box matches the rotated footprint. For example, bvs 100x300 gives a box 300
            // wide and 100 high. This happens only when bvs.Width is positive.
            if (pdfTemplate != null && (pdfTemplate.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle90 || pdfTemplate.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle270))
            {
                if (pdfTemplate.bvs.Width > 0f)
                    rectangleF2 = new System.Drawing.RectangleF(rectangleF2.X, rectangleF2.Y, pdfTemplate.bvs.Height, pdfTemplate.bvs.Width);
            }
        }
        // Shape bounds start at the origin. From here on, Y counts how much of the shape has
        // already been placed, and ShiftBounds advances it after each page.
        rectangleF2.Location = System.Drawing.PointF.Empty;
        PageLayoutState state = default(PageLayoutState);
        // The state carries the page from the start. GetLayoutResult therefore has a page even if
        // the first begin handler cancels before LayoutOnPage runs.
        state.andm = pageBase;
        while (true)
        {
            // The begin handler may replace the bounds through the ref argument. A cancel skips
            // drawing on this page and ends layout at the check below.
            bool cancel = this.RaiseBeginPageLayout(pageBase, ref rectangleF1);
            LanvoDex.Graphics.EndPageLayoutEventArgs layoutEventArgs = null;
            if (!cancel)
            {
                state = this.LayoutOnPage(pageBase, rectangleF1, rectangleF2, A_0);
                layoutEventArgs = this.RaiseEndPageLayout(state);
                cancel = layoutEventArgs != null && layoutEventArgs.Cancel;
            }
            if (state.ando || cancel)
                return this.GetLayoutResult(state);
            // Every page after the first takes its bounds from jqc(A_0), not from the caller's
            // Bounds.
            rectangleF1 = this.jqc(A_0);
            // Example: a 500-high shape with 200 placed on this page continues with Y 200 and
            // Height 300.
            rectangleF2 = this.ShiftBounds(rectangleF2, state);
            // A NextPage supplied by the end handler takes precedence over the page from
            // jqf(pageBase).
            LanvoDex.PdfNewPage nextPage = layoutEventArgs != null ? layoutEventArgs.NextPage : null;
            if (nextPage == null)
                nextPage = this.jqf(pageBase);
            pageBase = nextPage;
        }
    }

    /// <summary>
    /// HTML-to-PDF variant. With a single vertical offset, it copies bounds, format and page into a
    /// PdfLayoutParams and hands it to jqf. Otherwise each offset gets its own slice of page
    /// height. Progress is kept across calls in instance fields: andh indexes the offsets, andi
    /// carries leftover height, and andj marks that all offsets are used.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams A_0)
    {
        if (A_0 == null)
            throw new System.ArgumentNullException();
        LanvoDex.Graphics.PdfLayoutParams pdfLayoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        pdfLayoutParams.Bounds = A_0.Bounds;
        pdfLayoutParams.Format = A_0.Format;
        pdfLayoutParams.Page = A_0.Page;
        if (A_0.VerticalOffsets.Length == 1)
            return this.jqf(pdfLayoutParams);
        LanvoDex.PdfPageBase pageBase = A_0.Page;
        System.Drawing.RectangleF bounds = A_0.Bounds;
        System.Drawing.RectangleF shapeBounds = this.ShapeWidget().GetBounds();
        shapeBounds.Location = System.Drawing.PointF.Empty;
        LanvoDex.Graphics.PdfLayoutResult pdfLayoutResult = null;
        PageLayoutState state = default(PageLayoutState);
        state.andm = pageBase;
        // The fields are reset only while the section has exactly one page. On later pages, values
        // left by earlier calls carry over.
        if (A_0.Page.Section.Count == 1)
        {
            this.andj = false;
            this.andh = 0;
            this.andi = 0f;
        }
        int processed = 0;
        float overflow = 0f;
        float requestedHeight = 0f;
        float measuredHeight = 0f;
        int offsetCount = A_0.VerticalOffsets.Length;
        float[] offsets = A_0.VerticalOffsets;
        for (int index = 0; index < offsets.Length; index++)
        {
            float offset = offsets[index];
            // The inner loop handles the entry at andh only while it equals the current offset. An
            // offset that does not match the entry at andh gets no slice in this pass.
            while (A_0.VerticalOffsets[this.andh] == offset)
            {
                if (processed != 0)
                {
                    if (this.andj)
                        bounds = System.Drawing.RectangleF.Empty;
                    else
                        bounds = new System.Drawing.RectangleF(0f, 0f, 0f, offset);
                }
                else
                {
                    // The first slice runs from Bounds.Y down to the offset, and its height is
                    // taken off the carry. Example: Bounds.Y 50 and offset 400 give a slice at Y
                    // 50 that is 350 high, and andi drops by 350.
                    bounds = new System.Drawing.RectangleF(0f, A_0.Bounds.Y, 0f, offset - A_0.Bounds.Y);
                    this.andi = this.andi - (offset - A_0.Bounds.Y);
                }
                // Only a positive carry enlarges the slice. A negative carry is left for later
                // subtraction.
                if (this.andi > 0f)
                    bounds.Height += this.andi;
                // Height beyond the page client area moves into overflow. Example: a 900 request
                // on an 800-high page gives height 800 and overflow 100.
                if (bounds.Height > pageBase.GetClientSize().Height)
                {
                    overflow = bounds.Height - pageBase.GetClientSize().Height;
                    bounds.Height = pageBase.GetClientSize().Height;
                }
                else
                    overflow = 0f;
                requestedHeight = bounds.Height;
                bool cancel = this.RaiseBeginPageLayout(pageBase, ref bounds);
                LanvoDex.Graphics.EndPageLayoutEventArgs layoutEventArgs = null;
                // The slice is trimmed to MeasureHeight only when the offset lies on the page but
                // the request plus overflow exceeds it. The base MeasureHeight returns the height
                // unchanged.
                if (offset < pageBase.GetClientSize().Height && requestedHeight + overflow > pageBase.GetClientSize().Height)
                {
                    measuredHeight = this.MeasureHeight(bounds, shapeBounds, pageBase);
                    bounds.Height -= bounds.Height - measuredHeight;
                }
                if (!cancel)
                {
                    state = this.LayoutOnPage(pageBase, bounds, shapeBounds, pdfLayoutParams);
                    layoutEventArgs = this.RaiseEndPageLayout(state);
                    cancel = layoutEventArgs != null && layoutEventArgs.Cancel;
                }
                // The carry is the unused part of the slice plus the overflow. Example: an 800
                // slice with 600 laid out and overflow 100 gives andi 300.
                this.andi = bounds.Height - state.andn.Height;
                this.andi += overflow;
                // Break leaves only the inner loop. The check after the inner loop returns the
                // result when the shape finished.
                if (state.ando || cancel)
                {
                    pdfLayoutResult = this.GetLayoutResult(state);
                    break;
                }
                bounds = this.jqc(pdfLayoutParams);
                shapeBounds = this.ShiftBounds(shapeBounds, state);
                LanvoDex.PdfNewPage nextPage = layoutEventArgs != null ? layoutEventArgs.NextPage : null;
                if (nextPage == null)
                    nextPage = this.jqf(pageBase);
                pageBase = nextPage;
                // Leftover height that does not fit is laid out across as many pages as needed,
                // each up to one full client height. These pages raise no begin or end events, and
                // the NextPage from the last end event is reused.
                if (offset < pageBase.GetClientSize().Height && requestedHeight + this.andi > pageBase.GetClientSize().Height)
                {
                    this.andi += requestedHeight - measuredHeight;
                    while (this.andi > 0f)
                    {
                        if (this.andi > pageBase.GetClientSize().Height)
                            bounds = new System.Drawing.RectangleF(0f, 0f, 0f, pageBase.GetClientSize().Height);
                        else
                            bounds = new System.Drawing.RectangleF(0f, 0f, 0f, this.andi);
                        state = this.LayoutOnPage(pageBase, bounds, shapeBounds, pdfLayoutParams);
                        shapeBounds.Y += state.andn.Height;
                        shapeBounds.Height -= state.andn.Height;
                        this.andi -= state.andn.Height;
                        // Rounding lets a tiny float residue such as 0.4 reach 0 and end the loop.
                        this.andi = (float)System.Math.Round(this.andi);
                        nextPage = layoutEventArgs != null ? layoutEventArgs.NextPage : null;
                        if (nextPage == null)
                            nextPage = this.jqf(pageBase);
                        pageBase = nextPage;
                    }
                    this.andi = 0f;
                    overflow = 0f;
                }
                // Once andh passes the last offset, it is pinned to the last index. andj is set,
                // so later slices are empty, and the carry is cleared.
                this.andh++;
                processed++;
                if (this.andh == offsetCount)
                {
                    this.andh--;
                    this.andj = true;
                    this.andi = 0f;
                }
            }
            if (state.ando)
                return pdfLayoutResult;
        }
        // Returns null when no slice finished or cancelled the layout.
        return pdfLayoutResult;
    }

    /// <summary>
    /// A zero or negative width or height is filled from the canvas client size, less the bounds
    /// offset. Example: client width 500 and X 20 with width 0 give width 480.
    /// </summary>
    protected virtual System.Drawing.RectangleF ComputeBounds(LanvoDex.PdfPageBase A_0, System.Drawing.RectangleF A_1, System.Drawing.RectangleF A_2, LanvoDex.Graphics.PdfLayoutParams A_3)
    {
        if (A_0 == null)
            throw new System.ArgumentNullException();
        System.Drawing.SizeF clientSize = A_0.Canvas.ClientSize;
        A_1.Width = A_1.Width > 0f ? A_1.Width : clientSize.Width - A_1.X;
        A_1.Height = A_1.Height > 0f ? A_1.Height : clientSize.Height - A_1.Y;
        return A_1;
    }

    /// <summary>
    /// The result pairs the page with the bounds held in the state's andn.
    /// </summary>
    private LanvoDex.Graphics.PdfLayoutResult GetLayoutResult(PageLayoutState A_0)
    {
        return new LanvoDex.Graphics.PdfLayoutResult(A_0.andm, A_0.andn);
    }

    /// <summary>
    /// Places one page's part of the shape. OnePage layout scales the shape to fill the page area
    /// inside the margins and always reports completion. FitElement break leaves the shape undrawn
    /// on the first page (A_3.Page) when it does not fit. The caller then moves on with an empty
    /// andn, so ShiftBounds shifts by zero.
    /// </summary>
    private PageLayoutState LayoutOnPage(LanvoDex.PdfPageBase A_0, System.Drawing.RectangleF A_1, System.Drawing.RectangleF A_2, LanvoDex.Graphics.PdfLayoutParams A_3)
    {
        if (A_0 == null)
            throw new System.ArgumentNullException();
        if (A_3 == null)
            throw new System.ArgumentNullException();
        PageLayoutState keepPosition = default(PageLayoutState);
        A_1 = this.ComputeBounds(A_0, A_1, A_2, A_3);
        float num1 = 1f;
        float num2 = 1f;
        bool fits = this.FitsInBounds(A_1, A_2);
        if (A_3.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage && A_0.Section != null && A_0.Section.PageSettings != null && A_0.Section.PageSettings.Margins != null)
        {
            if (A_2.Width > 0f && A_2.Height > 0f)
            {
                fits = true;
                float width = A_0.ActualSize.Width - A_0.Section.PageSettings.Margins.Left - A_0.Section.PageSettings.Margins.Right;
                float height = A_0.ActualSize.Height - A_0.Section.PageSettings.Margins.Top - A_0.Section.PageSettings.Margins.Bottom;
                // Example: a 600x800 page with 50 margins has a 500x700 area. A 250x1400 shape
                // then gets scales 2 and 0.5.
                num1 = width / A_2.Width;
                num2 = height / A_2.Height;
            }
        }
        bool draw = A_3.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement || fits || !object.ReferenceEquals(A_0, A_3.Page);
        bool completed = false;
        if (draw)
        {
            System.Drawing.RectangleF drawBounds = this.GetDrawBounds(A_1, A_2);
            this.DrawShape(A_0.Canvas, A_1, drawBounds, num1, num2);
            // andn records how much shape height was consumed on this page: the page height or the
            // remaining shape height, whichever is smaller.
            keepPosition.andn = this.LimitHeight(A_1, A_2);
            // The 0.01 tolerance marks the shape complete despite float rounding in the remaining
            // height.
            completed = A_1.Height + 0.01f >= A_2.Height;
        }
        keepPosition.ando = completed || A_3.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        keepPosition.andm = A_0;
        return keepPosition;
    }

    private System.Drawing.RectangleF ShiftBounds(
      System.Drawing.RectangleF A_0,
      PageLayoutState A_1)
    {
        A_0.Y += A_1.andn.Height;
        A_0.Height -= A_1.andn.Height;
        return A_0;
    }

    private bool FitsInBounds(
      System.Drawing.RectangleF A_0,
      System.Drawing.RectangleF A_1)
    {
        // Example: a 300.005-high shape still fits a 300-high box because of the 0.01 tolerance.
        return A_1.Height <= A_0.Height + 0.01f;
    }

    private System.Drawing.RectangleF GetDrawBounds(
      System.Drawing.RectangleF A_0,
      System.Drawing.RectangleF A_1)
    {
        // The drawing origin moves up by the height already placed, so earlier parts fall above
        // the clip. Example: bounds Y 40 with shape Y 200 draws from Y -160.
        return new System.Drawing.RectangleF(A_0.X, A_0.Y - A_1.Y, A_0.Width, A_0.Height + A_1.Y);
    }

    private System.Drawing.RectangleF LimitHeight(
      System.Drawing.RectangleF A_0,
      System.Drawing.RectangleF A_1)
    {
        return new System.Drawing.RectangleF(A_0.X, A_0.Y, A_0.Width, System.Math.Min(A_0.Height, A_1.Height));
    }

    private void DrawShape(
      LanvoDex.Graphics.PdfCanvas A_0,
      System.Drawing.RectangleF A_1,
      System.Drawing.RectangleF A_2,
      float A_3,
      float A_4)
    {
        if (A_0 == null)
            throw new System.ArgumentNullException();
        // Clip and scale are undone in the finally block, so they do not affect later drawing even
        // if Draw throws.
        LanvoDex.Graphics.PdfGraphicsState graphicsState = A_0.Save();
        try
        {
            A_0.SetClip(A_1);
            // The transform is applied only when either scale differs from 1.
            if (A_3 != 1f || A_4 != 1f)
                A_0.ScaleTransform(A_3, A_4);
            this.ShapeWidget().Draw(A_0, A_2.Location);
        }
        finally
        {
            A_0.Restore(graphicsState);
        }
    }

    private LanvoDex.Graphics.EndPageLayoutEventArgs RaiseEndPageLayout(
      PageLayoutState A_0)
    {
        LanvoDex.Graphics.EndPageLayoutEventArgs args = null;
        // Event args are built only when the widget's flag is set. Otherwise null is returned,
        // which callers treat as no cancel and no NextPage.
        if (this.ShapeWidget().RaiseEndPageLayout)
        {
            LanvoDex.Graphics.PdfLayoutResult layoutResult = this.GetLayoutResult(A_0);
            args = new LanvoDex.Graphics.EndPageLayoutEventArgs(layoutResult);
            this.ShapeWidget().btd(args);
        }
        return args;
    }

    private bool RaiseBeginPageLayout(
      LanvoDex.PdfPageBase A_0,
      ref System.Drawing.RectangleF A_1)
    {
        bool cancel = false;
        if (this.ShapeWidget().RaiseBeginPageLayout)
        {
            LanvoDex.Graphics.BeginPageLayoutEventArgs layoutEventArgs = new LanvoDex.Graphics.BeginPageLayoutEventArgs(A_1, A_0);
            this.ShapeWidget().btd(layoutEventArgs);
            cancel = layoutEventArgs.Cancel;
            // The handler's Bounds are copied back into the caller's rectangle through the ref
            // parameter.
            A_1 = layoutEventArgs.Bounds;
        }
        return cancel;
    }

    /// <summary>
    /// The base version returns the available height. Overrides control how the HTML layout trims
    /// an oversized slice.
    /// </summary>
    protected virtual float MeasureHeight(
      System.Drawing.RectangleF A_0,
      System.Drawing.RectangleF A_1,
      LanvoDex.PdfPageBase A_2)
    {
        return A_0.Height;
    }

    #endregion
}
