internal partial class ShapeWidgetLayout : GridLayoutBase {
    public ShapeWidgetLayout(LanvoDex.Graphics.PdfShapeWidget widget) : base(widget) {
    }
    /// <summary>
    /// Widget reads the object back through jiw() and casts it with as, so if that object is not a
    /// PdfShapeWidget the property yields null and the member calls made on it below throw.
    /// </summary>
    public LanvoDex.Graphics.PdfShapeWidget Widget {
        get {
            return this.jiw() as LanvoDex.Graphics.PdfShapeWidget;
        }
    }
    /// <summary>
    /// Lays out one page at a time until LayoutOnPage reports the shape finished or a page event
    /// cancels. Each pass moves shapeBounds down by the height just drawn, so the next page shows
    /// the next slice. For example, a 1000-high shape in a 700-high area draws 700 first.
    /// ShiftBounds then leaves Y=700 and Height=300, and the second pass finishes.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param) {
        if (param == null) {
            throw new System.ArgumentNullException("");
        }
        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF currentBounds = param.Bounds;
        System.Drawing.RectangleF shapeBounds = this.Widget.GetBounds();
        LanvoDex.Graphics.PdfTemplate template = this.Widget as LanvoDex.Graphics.PdfTemplate;
        // For a template rotated by 90 or 270 degrees, the width and height of blf are swapped so
        // the space reserved matches the rotated footprint. The swap is skipped when blf.Width is
        // zero.
        if (template != null
            && (template.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle270 || template.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle90)
            && template.blf.Width > 0f) {
            shapeBounds = new System.Drawing.RectangleF(shapeBounds.X, shapeBounds.Y, template.blf.Height, template.blf.Width);
        }
        // With the origin at zero, shapeBounds.Y counts how far into the shape drawing has got,
        // starting from its top edge.
        shapeBounds.Location = System.Drawing.PointF.Empty;
        ShapeWidgetLayout.LayoutState state = default(ShapeWidgetLayout.LayoutState);
        // Seeding the page means that if the first BeginPageLayout cancels, the result still names
        // the starting page, with empty drawn bounds.
        state.ajrh = page;
        while (true) {
            bool cancel = this.RaiseBeginPageLayout(page, ref currentBounds);
            LanvoDex.Graphics.EndPageLayoutEventArgs endArgs = null;
            if (!cancel) {
                state = this.LayoutOnPage(page, currentBounds, shapeBounds, param);
                endArgs = this.RaiseEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            if (state.ajrj || cancel) {
                return this.GetLayoutResult(state);
            }
            // The next page's bounds come from jiw(param), and a NextPage set by an end-page
            // handler takes precedence over jiz.
            currentBounds = this.jiw(param);
            shapeBounds = this.ShiftBounds(shapeBounds, state);
            if (endArgs != null && endArgs.NextPage != null) {
                page = endArgs.NextPage;
            } else {
                page = this.jiz(page);
            }
        }
    }
    /// <summary>
    /// Splits the shape at the positions in VerticalOffsets, or delegates to jiz when there is only
    /// one offset. The fields ajrc (offset index), ajrd (height carried between slices) and ajre
    /// (offsets exhausted) live across calls. They are reset only when the section holds a single
    /// page.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutHtml(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams param) {
        if (param == null) {
            throw new System.ArgumentNullException("");
        }
        LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = param.Bounds;
        layoutParams.Format = param.Format;
        layoutParams.Page = param.Page;
        if (param.VerticalOffsets.Length == 1) {
            return this.jiz(layoutParams);
        }
        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF currentBounds = param.Bounds;
        System.Drawing.RectangleF shapeBounds = this.Widget.GetBounds();
        shapeBounds.Location = System.Drawing.PointF.Empty;
        LanvoDex.Graphics.PdfLayoutResult result = null;
        ShapeWidgetLayout.LayoutState state = default(ShapeWidgetLayout.LayoutState);
        state.ajrh = page;
        if (param.Page.Section.Count == 1) {
            ajre = false;
            ajrc = 0;
            ajrd = 0f;
        }
        int laidOut = 0;
        float overflow = 0f;
        float requestedHeight = 0f;
        float measuredHeight = 0f;
        int offsetCount = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;
        for (int index = 0; index < offsets.Length; index++) {
            float offset = offsets[index];
            // Keeps working on this offset while the entry at ajrc still equals it; ajrc advances
            // at the end of each slice.
            while (param.VerticalOffsets[ajrc] == offset) {
                // Later slices run from the page top down to the offset. Once ajre is set they are
                // Empty, so ResolveBounds widens them to the whole client area.
                if (laidOut != 0) {
                    if (ajre) {
                        currentBounds = System.Drawing.RectangleF.Empty;
                    } else {
                        currentBounds = new System.Drawing.RectangleF(0f, 0f, 0f, offset);
                    }
                } else {
                    // The first slice starts at param.Bounds.Y. With Bounds.Y 50 and offset 700 it
                    // is 650 high, and ajrd drops by 650.
                    currentBounds = new System.Drawing.RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
                    ajrd = ajrd - (offset - param.Bounds.Y);
                }
                // Leftover height carried from the previous slice is added on top.
                if (ajrd > 0f) {
                    currentBounds.Height += ajrd;
                }
                // Clamps the slice to the client height and keeps the excess. For example, 900
                // against a client height of 800 gives an overflow of 100 and a slice height of
                // 800.
                if (currentBounds.Height > page.GetClientSize().Height) {
                    overflow = currentBounds.Height - page.GetClientSize().Height;
                    currentBounds.Height = page.GetClientSize().Height;
                } else {
                    overflow = 0f;
                }
                requestedHeight = currentBounds.Height;
                bool cancel = this.RaiseBeginPageLayout(page, ref currentBounds);
                LanvoDex.Graphics.EndPageLayoutEventArgs endArgs = null;
                // When the offset lies inside the page but the request spilled past it,
                // MeasureHeight may shorten the slice. The next line sets the height to exactly
                // measuredHeight.
                if (offset < page.GetClientSize().Height && requestedHeight + overflow > page.GetClientSize().Height) {
                    measuredHeight = this.MeasureHeight(currentBounds, shapeBounds, page);
                    currentBounds.Height -= currentBounds.Height - measuredHeight;
                }
                if (!cancel) {
                    state = this.LayoutOnPage(page, currentBounds, shapeBounds, layoutParams);
                    endArgs = this.RaiseEndPageLayout(state);
                    cancel = endArgs != null && endArgs.Cancel;
                }
                // The carry becomes the unused part of the slice plus any clamped overflow, and it
                // feeds the next slice's height.
                ajrd = currentBounds.Height - state.ajri.Height;
                ajrd += overflow;
                if (state.ajrj || cancel) {
                    result = this.GetLayoutResult(state);
                    break;
                }
                currentBounds = this.jiw(layoutParams);
                shapeBounds = this.ShiftBounds(shapeBounds, state);
                if (endArgs != null && endArgs.NextPage != null) {
                    page = endArgs.NextPage;
                } else {
                    page = this.jiz(page);
                }
                // If the carry still exceeds a page, it is drained across pages without raising
                // begin or end events. Each pass takes at most one client height. For example, a
                // carry of 1900 with client height 800 lays out 800, 800 and then 300.
                if (offset < page.GetClientSize().Height && requestedHeight + ajrd > page.GetClientSize().Height) {
                    ajrd += requestedHeight - measuredHeight;
                    while (ajrd > 0f) {
                        float clientHeight = page.GetClientSize().Height;
                        if (ajrd > clientHeight) {
                            currentBounds = new System.Drawing.RectangleF(0f, 0f, 0f, clientHeight);
                        } else {
                            currentBounds = new System.Drawing.RectangleF(0f, 0f, 0f, ajrd);
                        }
                        state = this.LayoutOnPage(page, currentBounds, shapeBounds, layoutParams);
                        shapeBounds.Y += state.ajri.Height;
                        shapeBounds.Height -= state.ajri.Height;
                        ajrd -= state.ajri.Height;
                        // Rounding to whole units keeps a tiny floating-point remainder from
                        // keeping the drain loop running.
                        ajrd = (float) System.Math.Round((double) ajrd);
                        if (endArgs != null && endArgs.NextPage != null) {
                            page = endArgs.NextPage;
                        } else {
                            page = this.jiz(page);
                        }
                    }
                    ajrd = 0f;
                    overflow = 0f;
                }
                ajrc++;
                laidOut++;
                // After the last offset, ajrc stays pinned to the final index. ajre makes later
                // slices fill whole pages, and the carry is dropped.
                if (ajrc == offsetCount) {
                    ajrc--;
                    ajre = true;
                    ajrd = 0f;
                }
            }
            // Stops at the first offset whose layout reported the shape finished.
            if (state.ajrj) {
                return result;
            }
        }
        return result;
    }
    /// <summary>
    /// A zero or negative width or height is widened to the client area left after X or Y. For
    /// example, X 40 in a 500-wide client gives a width of 460.
    /// </summary>
    protected virtual System.Drawing.RectangleF ResolveBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams param) {
        if (page == null) {
            throw new System.ArgumentNullException("");
        }
        System.Drawing.SizeF clientSize = page.Canvas.ClientSize;
        currentBounds.Width = currentBounds.Width > 0f ? currentBounds.Width : clientSize.Width - currentBounds.X;
        currentBounds.Height = currentBounds.Height > 0f ? currentBounds.Height : clientSize.Height - currentBounds.Y;
        return currentBounds;
    }
    /// <summary>
    /// Pairs the page last laid out with the bounds drawn there.
    /// </summary>
    private LanvoDex.Graphics.PdfLayoutResult GetLayoutResult(ShapeWidgetLayout.LayoutState state) {
        LanvoDex.Graphics.PdfLayoutResult result = new LanvoDex.Graphics.PdfLayoutResult(state.ajrh, state.ajri);
        return result;
    }
    /// <summary>
    /// Resolves the bounds, decides whether this page may draw, draws one clipped slice, and
    /// reports the drawn area and whether the shape is complete. Under OnePage the shape is scaled
    /// to the page minus its margins. For example, a 612-wide page with 36 on each side leaves 540,
    /// so a 1080-wide shape gets scaleX 0.5.
    /// </summary>
    private ShapeWidgetLayout.LayoutState LayoutOnPage(LanvoDex.PdfPageBase page, System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams param) {
        if (page == null) {
            throw new System.ArgumentNullException("");
        }
        if (param == null) {
            throw new System.ArgumentNullException("");
        }
        ShapeWidgetLayout.LayoutState state = default(ShapeWidgetLayout.LayoutState);
        currentBounds = this.ResolveBounds(page, currentBounds, shapeBounds, param);
        float scaleX = 1f;
        float scaleY = 1f;
        bool fits = this.FitsHeight(currentBounds, shapeBounds);
        if (param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage
            && page.Section != null
            && page.Section.PageSettings != null
            && page.Section.PageSettings.Margins != null
            && shapeBounds.Width > 0f
            && shapeBounds.Height > 0f) {
            fits = true;
            float availableWidth = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
            float availableHeight = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
            scaleX = availableWidth / shapeBounds.Width;
            scaleY = availableHeight / shapeBounds.Height;
        }
        // With FitElement, a shape that does not fit draws nothing on the starting page. Its
        // bounds are then left unshifted, so the whole shape begins on the next page, where it is
        // drawn regardless.
        bool draw = param.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement
            || fits
            || !object.ReferenceEquals(page, param.Page);
        bool finished = false;
        if (draw) {
            System.Drawing.RectangleF drawBounds = this.AdjustBounds(currentBounds, shapeBounds);
            this.DrawShape(page.Canvas, currentBounds, drawBounds, scaleX, scaleY);
            state.ajri = this.ClipBounds(currentBounds, shapeBounds);
            // The 0.01 tolerance matches FitsHeight and absorbs floating-point rounding at the
            // boundary.
            finished = currentBounds.Height + 0.01f >= shapeBounds.Height;
        }
        // OnePage always ends after a single pass, whether or not the shape fits.
        state.ajrj = finished || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        state.ajrh = page;
        return state;
    }
    private System.Drawing.RectangleF ShiftBounds(System.Drawing.RectangleF bounds, ShapeWidgetLayout.LayoutState state) {
        System.Drawing.RectangleF drawn = state.ajri;
        bounds.Y += drawn.Height;
        bounds.Height -= drawn.Height;
        return bounds;
    }
    private bool FitsHeight(System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds) {
        bool fits = shapeBounds.Height <= currentBounds.Height + 0.01f;
        return fits;
    }
    /// <summary>
    /// Moves the draw origin up by the part already drawn, so only the remaining rows fall inside
    /// the clip. With currentBounds.Y 0 and shapeBounds.Y 700, the shape is drawn at -700.
    /// </summary>
    private System.Drawing.RectangleF AdjustBounds(System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds) {
        System.Drawing.RectangleF result = currentBounds;
        result.Y -= shapeBounds.Y;
        result.Height += shapeBounds.Y;
        return result;
    }
    /// <summary>
    /// The drawn height is the smaller of the space available and the height of shape still
    /// remaining.
    /// </summary>
    private System.Drawing.RectangleF ClipBounds(System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds) {
        System.Drawing.RectangleF result = currentBounds;
        result.Height = System.Math.Min(result.Height, shapeBounds.Height);
        return result;
    }
    private void DrawShape(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF clipBounds, System.Drawing.RectangleF drawBounds, float scaleX, float scaleY) {
        if (canvas == null) {
            throw new System.ArgumentNullException("");
        }
        // Save and Restore in finally keep the clip and scale from affecting later drawing on this
        // canvas, even if Draw throws.
        LanvoDex.Graphics.PdfGraphicsState graphicsState = canvas.Save();
        try {
            canvas.SetClip(clipBounds);
            if (scaleX != 1f || scaleY != 1f) {
                canvas.ScaleTransform(scaleX, scaleY);
            }
            this.Widget.Draw(canvas, drawBounds.Location);
        } finally {
            canvas.Restore(graphicsState);
        }
    }
    /// <summary>
    /// Returns null when the widget does not raise this event. Callers treat null as not cancelled
    /// with no NextPage.
    /// </summary>
    private LanvoDex.Graphics.EndPageLayoutEventArgs RaiseEndPageLayout(ShapeWidgetLayout.LayoutState state) {
        LanvoDex.Graphics.EndPageLayoutEventArgs args = null;
        bool raise = this.Widget.RaiseEndPageLayout;
        if (!raise) {
            return args;
        }
        LanvoDex.Graphics.PdfLayoutResult result = this.GetLayoutResult(state);
        args = new LanvoDex.Graphics.EndPageLayoutEventArgs(result);
        this.Widget.bis(args);
        return args;
    }
    /// <summary>
    /// A handler can cancel or replace the bounds, and the replacement is written back to the
    /// caller through the ref parameter.
    /// </summary>
    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds) {
        bool cancel = false;
        bool raise = this.Widget.RaiseBeginPageLayout;
        if (!raise) {
            return cancel;
        }
        LanvoDex.Graphics.BeginPageLayoutEventArgs args = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
        this.Widget.bis(args);
        cancel = args.Cancel;
        bounds = args.Bounds;
        return cancel;
    }
    /// <summary>
    /// Overridable hook. This version returns the height unchanged, so the shortening in LayoutHtml
    /// changes nothing unless a subclass overrides it.
    /// </summary>
    protected virtual float MeasureHeight(System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds, LanvoDex.PdfPageBase page) {
        float height = currentBounds.Height;
        return height;
    }
}
