/*
 * Lays a shape widget out over one or more PDF pages, drawing it clipped to each page's area and
 * carrying the undrawn remainder to later pages. LayoutPage handles ordinary layout. LayoutHtml
 * walks the vertical offsets of HTML-to-PDF layout and keeps its position in the fields ajco, ajcp
 * and ajcq between calls. Each pass on a page runs RaiseBeginPageLayout, then LayoutOnPage, then
 * RaiseEndPageLayout. ShiftBounds then moves the widget's source rectangle down by the height just
 * drawn. LayoutOnPage fills default sizes through ComputeBounds, decides whether drawing is
 * allowed and draws through DrawWidget inside a saved canvas state.
 */
using System;
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.HtmlToPdf;
using LanvoDex;

internal partial class ShapeWidgetLayout : GridLayoutBase
{
    public ShapeWidgetLayout(PdfShapeWidget widget) : base(widget)
    {
    }

    /// <summary>
    /// Casts the element returned by jba() to the shape widget; the `as` cast yields null if it is
    /// another type.
    /// </summary>
    public PdfShapeWidget GetWidget()
    {
        return jba() as PdfShapeWidget;
    }

    /// <summary>
    /// Loops page by page until LayoutOnPage reports the widget finished or an event handler
    /// cancels, then returns the page and bounds of the last frame.
    /// </summary>
    protected override PdfLayoutResult LayoutPage(LanvoDex.Graphics.PdfLayoutParams layoutParams)
    {
        if (layoutParams == null)
            throw new ArgumentNullException();
        PdfPageBase page = layoutParams.Page;
        RectangleF bounds = layoutParams.Bounds;
        RectangleF widgetBounds = GetWidget().GetBounds();

        object widget = GetWidget();
        if (widget is PdfTemplate)
        {
            PdfTemplate template = widget as PdfTemplate;
            // For a template rotated 90 or 270 degrees with a positive bkg width, width and height
            // are swapped; a bkg of 200 by 100 gives widget bounds 100 wide and 200 tall.
            if (template != null
                && (template.Rotation == PdfPageRotateAngle.RotateAngle270 || template.Rotation == PdfPageRotateAngle.RotateAngle90)
                && template.bkg.Width > 0f)
            {
                widgetBounds = new RectangleF(widgetBounds.X, widgetBounds.Y, template.bkg.Height, template.bkg.Width);
            }
        }

        // The location is zeroed so that Y counts how much of the widget has already been drawn,
        // which ShiftBounds advances.
        widgetBounds.Location = PointF.Empty;
        // If the begin handler cancels on the first pass, this frame is returned as is: the
        // starting page with empty bounds.
        LayoutFrame frame = new LayoutFrame
        {
            Page2 = page
        };
        while (true)
        {
            bool cancel = RaiseBeginPageLayout(page, ref bounds);
            EndPageLayoutEventArgs endPageLayoutEventArgs = null;
            if (!cancel)
            {
                frame = this.LayoutOnPage(page, bounds, widgetBounds, layoutParams);
                endPageLayoutEventArgs = this.RaiseEndPageLayout(frame);
                cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
            }
            if (frame.IsFinished || cancel)
            {
                return this.GetLayoutResult(frame);
            }
            // After the first page, the caller's bounds are replaced by those returned from
            // jba(layoutParams).
            bounds = jba(layoutParams);
            // A widget 500 tall with 300 drawn becomes Y 300 and height 200 for the next page.
            widgetBounds = this.ShiftBounds(widgetBounds, frame);
            // A NextPage set by the end handler takes precedence over the page returned by jbd.
            if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
            {
                page = endPageLayoutEventArgs.NextPage;
            }
            else
            {
                page = jbd(page);
            }
        }
    }

    protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams htmlParams)
    {
        if (htmlParams == null) {
            throw new ArgumentNullException();
        }
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = htmlParams.Bounds;
        layoutParams.Format = htmlParams.Format;
        layoutParams.Page = htmlParams.Page;
        // With a single offset, a plain layout is done through jbd on the copied bounds, format
        // and page.
        if (htmlParams.VerticalOffsets.Length == 1) {
            return jbd(layoutParams);
        }
        PdfPageBase page = htmlParams.Page;
        RectangleF bounds = htmlParams.Bounds;
        RectangleF widgetBounds = GetWidget().GetBounds();
        widgetBounds.Location = System.Drawing.PointF.Empty;
        PdfLayoutResult result = null;
        LayoutFrame frame = new LayoutFrame
        {
            Page2 = page
        };
        // The offset index, carry height and end flag are reset only when the section holds
        // exactly one page; otherwise they continue from the previous call.
        if (htmlParams.Page.Section.Count == 1) {
            this.ajcq = false;
            this.ajco = 0;
            this.ajcp = 0f;
        }
        int processed = 0;
        float overflow = 0f;
        float startHeight = 0f;
        float offsetHeight = 0f;
        int offsetCount = htmlParams.VerticalOffsets.Length;
        float[] verticalOffsets = htmlParams.VerticalOffsets;
        for (int index = 0; index < verticalOffsets.Length; index++) {
            float offset = verticalOffsets[index];
            // The inner loop runs while the offset at the stored index ajco equals the current
            // offset, and advances ajco on each pass.
            while (htmlParams.VerticalOffsets[this.ajco] == offset) {
                if (processed != 0) {
                    // Once ajcq is set, empty bounds make ComputeBounds use the whole client area.
                    if (this.ajcq) {
                        bounds = RectangleF.Empty;
                    }
                    else {
                        bounds = new RectangleF(0f, 0f, 0f, offset);
                    }
                }
                else {
                    // The first pass starts at the caller's Y and spans to the offset: Y 50 and
                    // offset 700 give height 650, which is also subtracted from the carry.
                    bounds = new RectangleF(0f, htmlParams.Bounds.Y, 0f, offset - htmlParams.Bounds.Y);
                    this.ajcp -= offset - htmlParams.Bounds.Y;
                }
                // A positive carry from the previous pass extends this pass's height.
                if (this.ajcp > 0f) {
                    bounds.Height += this.ajcp;
                }
                // The height is clamped to the client height and the excess is kept: 900 against a
                // client height of 800 gives height 800 and overflow 100.
                if (bounds.Height > page.GetClientSize().Height) {
                    overflow = bounds.Height - page.GetClientSize().Height;
                    bounds.Height = page.GetClientSize().Height;
                }
                else {
                    overflow = 0f;
                }
                startHeight = bounds.Height;
                bool cancel = this.RaiseBeginPageLayout(page, ref bounds);
                EndPageLayoutEventArgs endPageLayoutEventArgs = null;
                // GetHeightOffset supplies the new height here; the default returns bounds.Height,
                // so nothing changes unless it is overridden.
                if (offset < page.GetClientSize().Height && startHeight + overflow > page.GetClientSize().Height) {
                    offsetHeight = this.GetHeightOffset(bounds, widgetBounds, page);
                    bounds.Height -= bounds.Height - offsetHeight;
                }
                if (!cancel) {
                    frame = this.LayoutOnPage(page, bounds, widgetBounds, layoutParams);
                    endPageLayoutEventArgs = this.RaiseEndPageLayout(frame);
                    cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
                }
                // The carry becomes the unused space plus overflow: bounds 800 with 600 drawn and
                // overflow 100 gives 300.
                this.ajcp = bounds.Height - frame.Bounds2.Height;
                this.ajcp += overflow;
                if (frame.IsFinished || cancel) {
                    result = this.GetLayoutResult(frame);
                    break;
                }
                bounds = jba(layoutParams);
                widgetBounds = this.ShiftBounds(widgetBounds, frame);
                if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null) {
                    page = endPageLayoutEventArgs.NextPage;
                }
                else {
                    page = jbd(page);
                }
                // If the carry still does not fit on the new page, extra pages are drawn here,
                // each taking at most one client height.
                if (offset < page.GetClientSize().Height && startHeight + this.ajcp > page.GetClientSize().Height) {
                    this.ajcp += startHeight - offsetHeight;
                    while (this.ajcp > 0f) {
                        if (this.ajcp > page.GetClientSize().Height) {
                            bounds = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
                        }
                        else {
                            bounds = new RectangleF(0f, 0f, 0f, this.ajcp);
                        }
                        frame = this.LayoutOnPage(page, bounds, widgetBounds, layoutParams);
                        widgetBounds.Y += frame.Bounds2.Height;
                        widgetBounds.Height -= frame.Bounds2.Height;
                        this.ajcp -= frame.Bounds2.Height;
                        // Rounding drops remainders below 0.5 to zero, which ends the loop.
                        this.ajcp = (float)Math.Round((double)this.ajcp);
                        if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null) {
                            page = endPageLayoutEventArgs.NextPage;
                        }
                        else {
                            page = jbd(page);
                        }
                    }
                    // The carry and overflow are cleared once the extra pages have been drawn.
                    this.ajcp = 0f;
                    overflow = 0f;
                }
                this.ajco++;
                processed++;
                // At the end of the offsets the index is pinned to the last entry and ajcq is set,
                // so later passes use full-page bounds.
                if (this.ajco == offsetCount) {
                    this.ajco--;
                    this.ajcq = true;
                    this.ajcp = 0f;
                }
            }
            // A finished frame ends the walk; result was set at the break above.
            if (frame.IsFinished) {
                return result;
            }
        }
        return result;
    }

    static ShapeWidgetLayout()
    {
    }

    /// <summary>
    /// Non-positive sizes are filled from the client area: a client width of 595, X 40 and width 0
    /// give width 555.
    /// </summary>
    protected virtual RectangleF ComputeBounds(PdfPageBase page, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams layoutParams)
    {
        if (page == null)
        {
            throw new ArgumentNullException();
        }
        SizeF clientSize = page.Canvas.ClientSize;
        bounds.Width = ((bounds.Width > 0f) ? bounds.Width : (clientSize.Width - bounds.X));
        bounds.Height = ((bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y));
        return bounds;
    }

    private PdfLayoutResult GetLayoutResult(LayoutFrame frame)
    {
        return new PdfLayoutResult(frame.Page2, frame.Bounds2);
    }

    /// <summary>
    /// Draws one slice of the widget on the page and reports the bounds used and whether the widget
    /// is complete.
    /// </summary>
    private LayoutFrame LayoutOnPage(PdfPageBase page, RectangleF bounds, System.Drawing.RectangleF widgetBounds, PdfLayoutParams layoutParams)
    {
        if (page == null)
            throw new ArgumentNullException();
        if (layoutParams == null)
            throw new ArgumentNullException();

        LayoutFrame frame = default(LayoutFrame);
        bounds = this.ComputeBounds(page, bounds, widgetBounds, layoutParams);
        float scaleX = 1f;
        float scaleY = 1f;
        bool fits = this.FitsHeight(bounds, widgetBounds);
        // OnePage layout with margins and a positive widget size scales each axis to fill the page
        // inside the margins. A 600-wide page with 50 margins and a 250-wide widget gives scaleX
        // 2. The widget then counts as fitting.
        if (layoutParams.Format.Layout == PdfLayoutType.OnePage
            && page.Section != null
            && page.Section.PageSettings != null
            && page.Section.PageSettings.Margins != null
            && widgetBounds.Width > 0f
            && widgetBounds.Height > 0f)
        {
            fits = true;
            SizeF actualSize = page.ActualSize;
            float width = actualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
            SizeF actualSize2 = page.ActualSize;
            float height = actualSize2.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
            scaleX = width / widgetBounds.Width;
            scaleY = height / widgetBounds.Height;
        }

        bool canDraw;
        // FitElement with a widget that does not fit skips drawing on the starting page, so the
        // widget begins on a later page.
        if (layoutParams.Format.Break == PdfLayoutBreakType.FitElement && !fits)
        {
            canDraw = page != layoutParams.Page;
        }
        else
        {
            canDraw = true;
        }

        bool finished = false;
        if (canDraw)
        {
            // The drawing origin moves up by the part already drawn, so the clip shows the next
            // slice: widget Y 300 draws at bounds Y minus 300.
            RectangleF rectangleF = this.OffsetBounds(bounds, widgetBounds);
            DrawWidget(page.Canvas, bounds, rectangleF, scaleX, scaleY);
            frame.Bounds2 = this.ClampHeight(bounds, widgetBounds);
            // The 0.01 tolerance keeps float error from forcing an extra page.
            finished = bounds.Height + 0.01f >= widgetBounds.Height;
        }

        // OnePage layout always finishes after one pass.
        frame.IsFinished = finished || layoutParams.Format.Layout == PdfLayoutType.OnePage;
        frame.Page2 = page;
        return frame;
    }

    /// <summary>
    /// If nothing was drawn, Bounds2 is empty and the widget bounds do not move.
    /// </summary>
    private RectangleF ShiftBounds(RectangleF bounds, LayoutFrame frame)
    {
        RectangleF frameBounds = frame.Bounds2;
        bounds.Y += frameBounds.Height;
        bounds.Height -= frameBounds.Height;
        return bounds;
    }

    private bool FitsHeight(RectangleF bounds, RectangleF widgetBounds)
    {
        return widgetBounds.Height <= bounds.Height + 0.01f;
    }

    /// <summary>
    /// The height grows by the same amount, so the bottom edge stays where it was.
    /// </summary>
    private RectangleF OffsetBounds(RectangleF bounds, RectangleF widgetBounds)
    {
        RectangleF result = bounds;
        result.Y -= widgetBounds.Y;
        result.Height += widgetBounds.Y;
        return result;
    }

    /// <summary>
    /// When the page area is taller than what remains of the widget, only the widget's remaining
    /// height is reported.
    /// </summary>
    private RectangleF ClampHeight(RectangleF bounds, RectangleF widgetBounds)
    {
        bounds.Height = Math.Min(bounds.Height, widgetBounds.Height);
        return bounds;
    }

    private void DrawWidget(PdfCanvas canvas, RectangleF clipBounds, RectangleF drawBounds, float scaleX, float scaleY)
    {
        if (canvas == null)
            throw new ArgumentNullException();
        // Restoring in finally keeps the clip and scale from affecting later drawing, even if Draw
        // throws.
        PdfGraphicsState state = canvas.Save();
        try
        {
            canvas.SetClip(clipBounds);
            // The scale is applied after the clip, so the clip stays in unscaled page coordinates.
            if (scaleX != 1f || scaleY != 1f)
            {
                canvas.ScaleTransform(scaleX, scaleY);
            }
            this.GetWidget().Draw(canvas, drawBounds.Location);
        }
        finally
        {
            canvas.Restore(state);
        }
    }

    /// <summary>
    /// Returns null when the widget does not raise end events; callers read null as no cancel and
    /// no next page.
    /// </summary>
    private EndPageLayoutEventArgs RaiseEndPageLayout(LayoutFrame frame)
    {
        if (GetWidget().RaiseEndPageLayout)
        {
            PdfLayoutResult result = this.GetLayoutResult(frame);
            EndPageLayoutEventArgs endPageLayoutEventArgs = new EndPageLayoutEventArgs(result);
            this.GetWidget().bhq(endPageLayoutEventArgs);
            return endPageLayoutEventArgs;
        }
        return null;
    }

    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        if (this.GetWidget().RaiseBeginPageLayout)
        {
            // Handlers may replace the bounds; they are copied back through the ref parameter.
            BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
            this.GetWidget().bhq(beginPageLayoutEventArgs);
            bool cancel = beginPageLayoutEventArgs.Cancel;
            bounds = beginPageLayoutEventArgs.Bounds;
            return cancel;
        }
        return false;
    }

    /// <summary>
    /// The default returns the current height, which LayoutHtml then assigns back to bounds.
    /// </summary>
    protected virtual float GetHeightOffset(RectangleF bounds, RectangleF widgetBounds, PdfPageBase page)
    {
        float height = bounds.Height;
        return height;
    }
}
