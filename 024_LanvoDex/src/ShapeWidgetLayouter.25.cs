internal partial class ShapeWidgetLayouter : GridLayoutBase
{
    public ShapeWidgetLayouter(LanvoDex.Graphics.PdfShapeWidget shape) : base(shape)
    {
    }

    /// <summary>
    /// Shape returns fuq() cast to PdfShapeWidget, or null when that cast fails.
    /// </summary>
    public LanvoDex.Graphics.PdfShapeWidget Shape => fuq() as LanvoDex.Graphics.PdfShapeWidget;

    /// <summary>
    /// Lays the shape out page by page. Each pass raises the begin event, which may move the bounds
    /// or cancel, then draws the part that fits and raises the end event. It stops when the shape
    /// is finished, the layout is one-page, or a handler cancels; otherwise the next page comes
    /// from the end event's NextPage or from fut(page).
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult __n5feceb66ffc86f38d952786c(LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (param == null) throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("DgsdRw4PHkYWDBk=", 18));
        LanvoDex.PdfPageBase page = param.Page;
        var bounds = param.Bounds;
        var size = Shape.GetBounds();
        // The location is reset so that size.Y counts how much of the shape has already been
        // placed: 0 at first, then growing by each page's placed height.
        size.Location = System.Drawing.PointF.Empty;
        // Seeded with the start page so that a cancel before any layout still yields a result
        // naming that page.
        var nextLayout = new LayoutState
        {
            zwu = page
        };
        while (true)
        {
            var cancel = RaiseBeginPageLayout(page, ref bounds);
            LanvoDex.Graphics.EndPageLayoutEventArgs args = null;
            if (!cancel)
            {
                nextLayout = LayoutOnPage(page, bounds, size, param);
                args = RaiseEndPageLayout(nextLayout);
                cancel = args != null && args.Cancel;
            }
            if (nextLayout.zww || cancel) return GetLayoutResult(nextLayout);
            // Bounds for the following pages come from fuq(param) rather than from param.Bounds.
            bounds = fuq(param);
            // Example: an 800-high shape with 300 placed leaves Y 300 and Height 500.
            size = GetRemainingBounds(size, nextLayout);
            if (args != null && args.NextPage != null) page = args.NextPage;
            else page = fut(page);
        }
    }

    /// <summary>
    /// HTML-to-PDF variant that cuts the shape at the given vertical offsets; with a single offset
    /// it returns fut(pdfLayoutParams) directly. The fields zwp (offset index), zwq (height carried
    /// between slices) and zwr (offsets used up) keep their values across calls.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult __n5feceb66ffc86f38d952786c(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams param)
    {
        if (param == null) throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("DgsdRw4PHkYWDBk=", 19));
        var pdfLayoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        pdfLayoutParams.Bounds = param.Bounds;
        pdfLayoutParams.Format = param.Format;
        pdfLayoutParams.Page = param.Page;
        if (param.VerticalOffsets.Length == 1) return fut(pdfLayoutParams);
        LanvoDex.PdfPageBase page = param.Page;
        var bounds = param.Bounds;
        var remaining = Shape.GetBounds();
        remaining.Location = System.Drawing.PointF.Empty;
        LanvoDex.Graphics.PdfLayoutResult result = null;
        var nextLayout = new LayoutState
        {
            zwu = page
        };
        // Carried state is reset only when the section holds a single page; otherwise values from
        // an earlier call are kept.
        if (param.Page.Section.Count == 1)
        {
            zwr = false;
            zwp = 0;
            zwq = 0f;
        }
        var count = 0;
        var overflow = 0f;
        var height = 0f;
        var fitHeight = 0f;
        var length = param.VerticalOffsets.Length;
        var verticalOffsets = param.VerticalOffsets;
        for (var index = 0; index < verticalOffsets.Length; index++)
        {
            var offset = (float)verticalOffsets[index];
            // Handles every consecutive entry at zwp equal to this offset in turn; zwp is held at
            // the last index below so this read stays in range.
            while (param.VerticalOffsets[zwp] == offset)
            {
                if (count == 0)
                {
                    // The first slice runs from the starting Y down to the first offset. Example:
                    // Bounds.Y 50 and offset 700 give height 650, and zwq drops by the same 650.
                    bounds = new System.Drawing.RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
                    zwq -= offset - param.Bounds.Y;
                }
                else if (!zwr)
                {
                    // Later slices start at the page top and take the offset as their height. Once
                    // zwr is set the bounds are empty, and GetPaginateBounds fills them to the
                    // page.
                    bounds = new System.Drawing.RectangleF(0f, 0f, 0f, offset);
                }
                else
                {
                    bounds = System.Drawing.RectangleF.Empty;
                }
                if (zwq > 0f) bounds.Height += zwq;
                // Heights beyond the page are cut to it and the excess is kept in overflow.
                // Example: client height 600 and a 700 slice give 600, with overflow 100.
                if (bounds.Height > page.GetClientSize().Height)
                {
                    overflow = bounds.Height - page.GetClientSize().Height;
                    bounds.Height = page.GetClientSize().Height;
                }
                else
                {
                    overflow = 0f;
                }
                height = bounds.Height;
                var cancel = RaiseBeginPageLayout(page, ref bounds);
                LanvoDex.Graphics.EndPageLayoutEventArgs args = null;
                // When the slice plus overflow exceeds the page but the offset lies on it, the
                // height becomes GetFitHeight's value, which by default is unchanged.
                if (offset < page.GetClientSize().Height && height + overflow > page.GetClientSize().Height)
                {
                    fitHeight = GetFitHeight(bounds, remaining, page);
                    bounds.Height -= bounds.Height - fitHeight;
                }
                if (!cancel)
                {
                    nextLayout = LayoutOnPage(page, bounds, remaining, pdfLayoutParams);
                    args = RaiseEndPageLayout(nextLayout);
                    cancel = args != null && args.Cancel;
                }
                // Carries into the next slice whatever part of these bounds the shape did not
                // fill, plus the cut-off overflow.
                zwq = bounds.Height - nextLayout.zwv.Height;
                zwq += overflow;
                if (nextLayout.zww || cancel)
                {
                    result = GetLayoutResult(nextLayout);
                    break;
                }
                bounds = fuq(pdfLayoutParams);
                remaining = GetRemainingBounds(remaining, nextLayout);
                if (args != null && args.NextPage != null) page = args.NextPage;
                else page = fut(page);
                // If the carry still spills past the new page, it is drawn out in chunks no taller
                // than a page, without page events. Each chunk advances the shape offset, and the
                // carry is cleared afterwards.
                if (offset < page.GetClientSize().Height && height + zwq > page.GetClientSize().Height)
                {
                    zwq += height - fitHeight;
                    while (zwq > 0f)
                    {
                        if (zwq > page.GetClientSize().Height) bounds = new System.Drawing.RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
                        else bounds = new System.Drawing.RectangleF(0f, 0f, 0f, zwq);
                        nextLayout = LayoutOnPage(page, bounds, remaining, pdfLayoutParams);
                        remaining.Y += nextLayout.zwv.Height;
                        remaining.Height -= nextLayout.zwv.Height;
                        zwq -= nextLayout.zwv.Height;
                        // Rounding brings small fractional leftovers to zero so the loop ends.
                        zwq = (float)System.Math.Round((double)zwq);
                        if (args != null && args.NextPage != null) page = args.NextPage;
                        else page = fut(page);
                    }
                    zwq = 0f;
                    overflow = 0f;
                }
                zwp++;
                count++;
                // Past the last offset, zwp stays at the last index, zwr marks the offsets as used
                // up, and the carry is dropped.
                if (zwp == length)
                {
                    zwp--;
                    zwr = true;
                    zwq = 0f;
                }
            }
            if (nextLayout.zww) return result;
        }
        return result;
    }

    /// <summary>
    /// A zero or negative width or height means fill the rest of the client area. Example: X 10 and
    /// width 0 on a 500-wide client give width 490.
    /// </summary>
    protected virtual System.Drawing.RectangleF GetPaginateBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, System.Drawing.RectangleF size, LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (page == null) throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("DgsdRw4PHkYWDBk=", 12));
        var clientSize = page.Canvas.ClientSize;
        bounds.Width = bounds.Width > 0f ? bounds.Width : clientSize.Width - bounds.X;
        bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    private LanvoDex.Graphics.PdfLayoutResult GetLayoutResult(LayoutState state) => new LanvoDex.Graphics.PdfLayoutResult(state.zwu, state.zwv);

    /// <summary>
    /// Draws the visible part of the shape on one page and reports the placed rectangle (zwv), the
    /// page (zwu) and whether layout is finished (zww).
    /// </summary>
    private LayoutState LayoutOnPage(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, System.Drawing.RectangleF size, LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (page == null) throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("DgsdRw4PHkYWDBk=", 4));
        if (param == null) throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("DgsdRw4PHkYWDBk=", 4));
        var result = default(LayoutState);
        bounds = GetPaginateBounds(page, bounds, size, param);
        var fits = FitsHeight(bounds, size);
        bool canDraw;
        // With a FitElement break, a shape that does not fit is skipped on the starting page, but
        // is drawn on any later page whether it fits or not.
        if (param.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement) canDraw = true;
        else if (fits) canDraw = true;
        else canDraw = page != param.Page;
        var finished = false;
        if (canDraw)
        {
            var drawBounds = GetDrawBounds(bounds, size);
            DrawShape(page.Canvas, bounds, drawBounds);
            // zwv stays empty when nothing was drawn, so the next page receives the whole
            // remaining shape.
            result.zwv = ClampHeight(bounds, size);
            // Finished once the bounds are at least as tall as the remaining shape; OnePage layout
            // also ends after this page even if the shape is cut.
            finished = bounds.Height >= size.Height;
        }
        bool isLayoutZoomin;
        if (finished) isLayoutZoomin = true;
        else isLayoutZoomin = param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        result.zww = isLayoutZoomin;
        result.zwu = page;
        return result;
    }

    private System.Drawing.RectangleF GetRemainingBounds(System.Drawing.RectangleF bounds, LayoutState state) => new System.Drawing.RectangleF
    {
        X = bounds.X,
        Y = bounds.Y + state.zwv.Height,
        Width = bounds.Width,
        Height = bounds.Height - state.zwv.Height
    };

    private bool FitsHeight(System.Drawing.RectangleF bounds, System.Drawing.RectangleF size) => size.Height <= bounds.Height;

    /// <summary>
    /// Shifts the drawing up by the height already placed. With size.Y 300 the shape is drawn 300
    /// above the bounds, so only its unplaced part falls inside the clip.
    /// </summary>
    private System.Drawing.RectangleF GetDrawBounds(System.Drawing.RectangleF bounds, System.Drawing.RectangleF size) => new System.Drawing.RectangleF
    {
        X = bounds.X,
        Y = bounds.Y - size.Y,
        Width = bounds.Width,
        Height = bounds.Height + size.Y
    };

    private System.Drawing.RectangleF ClampHeight(System.Drawing.RectangleF bounds, System.Drawing.RectangleF size)
    {
        // Example: bounds 600 high with 250 of the shape remaining give a placed height of 250.
        bounds.Height = System.Math.Min(bounds.Height, size.Height);
        return bounds;
    }

    private void DrawShape(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF clip, System.Drawing.RectangleF drawBounds)
    {
        if (canvas == null) throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("DgsdRw4PHkYWDBk=", 9));
        // The state is saved before clipping and restored in finally, so the clip never reaches
        // later drawing, even when Draw throws.
        var state = canvas.Save();
        try
        {
            canvas.SetClip(clip);
            Shape.Draw(canvas, drawBounds.Location);
        }
        finally
        {
            canvas.Restore(state);
        }
    }

    private LanvoDex.Graphics.EndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        LanvoDex.Graphics.EndPageLayoutEventArgs endPageLayoutEventArgs = null;
        // Returns null when the shape does not raise end events; callers then treat the page as
        // not cancelled and with no chosen next page.
        if (!Shape.RaiseEndPageLayout) return endPageLayoutEventArgs;
        var result = GetLayoutResult(state);
        endPageLayoutEventArgs = new LanvoDex.Graphics.EndPageLayoutEventArgs(result);
        Shape.bqm(endPageLayoutEventArgs);
        return endPageLayoutEventArgs;
    }

    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds)
    {
        var flag = false;
        if (!Shape.RaiseBeginPageLayout) return flag;
        // Handlers may replace the bounds, which are written back through ref. They may also set
        // Cancel, which makes callers skip this page's drawing and end the layout.
        var beginPageLayoutEventArgs = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
        Shape.bqm(beginPageLayoutEventArgs);
        flag = beginPageLayoutEventArgs.Cancel;
        bounds = beginPageLayoutEventArgs.Bounds;
        return flag;
    }

    /// <summary>
    /// Overridable height for a slice that would run off the page; the default keeps the given
    /// height.
    /// </summary>
    protected virtual float GetFitHeight(System.Drawing.RectangleF bounds, System.Drawing.RectangleF remaining, LanvoDex.PdfPageBase page) => bounds.Height;
}
