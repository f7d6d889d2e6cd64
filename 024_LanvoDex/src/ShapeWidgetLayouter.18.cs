/*
 * Lays out a shape widget on PDF pages, splitting it across pages when it is taller than the space
 * available. LayoutPage loops over pages: it raises the begin event, draws one slice with
 * LayoutOnPage, raises the end event, and then moves a shape-local window forward by the height
 * just drawn. LayoutHtml follows an array of vertical offsets instead. It keeps a carried-over
 * height and an offset cursor in the ajdy, ajdx and ajdz fields, which persist between calls.
 * LayoutOnPage resolves the region, decides whether the shape fits, scales it for one-page
 * layouts, and draws it clipped to the region.
 */
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

internal partial class ShapeWidgetLayouter : ElementLayouter
{
    public ShapeWidgetLayouter(PdfShapeWidget widget) : base(widget)
    {
    }

    [SpecialName]
    public PdfShapeWidget ShapeWidget()
    {
        // The `as` cast yields null when base.jai() returns something that is not a
        // PdfShapeWidget.
        return base.jai() as PdfShapeWidget;
    }

    /// <summary>
    /// Each loop pass lays out one page; the result comes from the state of the last pass, which is
    /// either complete or cancelled.
    /// </summary>
    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("Key");
        }
        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF shapeBounds = this.ShapeWidget().GetBounds();
        // For a template rotated 90 or 270 degrees with a positive biz width, the width and height
        // are swapped. For example, a biz of 200x100 gives a shape of width 100 and height 200.
        if (this.ShapeWidget() is PdfTemplate)
        {
            PdfTemplate template = this.ShapeWidget() as PdfTemplate;
            if (template != null
                && (template.Rotation == PdfPageRotateAngle.RotateAngle270 || template.Rotation == PdfPageRotateAngle.RotateAngle90)
                && template.biz.Width > 0f)
            {
                shapeBounds = new RectangleF(shapeBounds.X, shapeBounds.Y, template.biz.Height, template.biz.Width);
            }
        }
        // Zeroing the location makes shapeBounds.Y measure how much of the shape has already been
        // drawn, and GetRemainingBounds advances it.
        shapeBounds.Location = PointF.Empty;
        LayoutState state = new LayoutState();
        state.Page2 = page;
        while (true)
        {
            // The begin handler may replace the bounds or cancel. A cancelled pass skips drawing,
            // and the loop then exits with the previous state.
            bool cancel = this.OnBeginPageLayout(page, ref bounds);
            EndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = this.LayoutOnPage(page, bounds, shapeBounds, param);
                endArgs = this.OnEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            if (state.IsComplete || cancel)
            {
                break;
            }
            // Later pages use the bounds from jai(param), and the shape window shrinks by the
            // height drawn so far.
            bounds = this.jai(param);
            shapeBounds = this.GetRemainingBounds(shapeBounds, state);
            // A NextPage supplied by the end-event handler takes precedence over jal(page).
            page = (endArgs != null && endArgs.NextPage != null) ? endArgs.NextPage : this.jal(page);
        }
        return this.GetLayoutResult(state);
    }

    protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("Key");
        }
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = param.Bounds;
        layoutParams.Format = param.Format;
        layoutParams.Page = param.Page;
        // With a single offset, layout is handed to jal(layoutParams) and none of the offset state
        // is touched.
        if (param.VerticalOffsets.Length == 1)
        {
            return this.jal(layoutParams);
        }
        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF shapeBounds = this.ShapeWidget().GetBounds();
        shapeBounds.Location = PointF.Empty;
        PdfLayoutResult result = null;
        LayoutState state = new LayoutState();
        state.Page2 = page;
        // When param.Page.Section.Count is 1, the cursor, the carry and the exhausted flag are
        // reset before use.
        if (param.Page.Section.Count == 1)
        {
            this.ajdz = false;
            this.ajdx = 0;
            this.ajdy = 0f;
        }
        int passCount = 0;
        float overflow = 0f;
        float requestedHeight = 0f;
        float requiredHeight = 0f;
        int offsetCount = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;
        for (int index = 0; index < offsets.Length; index++)
        {
            float offset = offsets[index];
            // This inner loop runs passes while the cursor's entry equals the current offset. The
            // cursor moves forward one step per pass.
            while (param.VerticalOffsets[this.ajdx] == offset)
            {
                // The first pass covers the band from Bounds.Y down to the offset; for example, Y
                // 50 and offset 300 give height 250, and the carry drops by 250. Later passes
                // start at the top of the page, and once the offsets are exhausted the bounds are
                // empty.
                if (passCount == 0)
                {
                    bounds = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
                    this.ajdy = this.ajdy - (offset - param.Bounds.Y);
                }
                else if (!this.ajdz)
                {
                    bounds = new RectangleF(0f, 0f, 0f, offset);
                }
                else
                {
                    bounds = RectangleF.Empty;
                }
                // Only a positive carry is added to the band height.
                if (this.ajdy > 0f)
                {
                    bounds.Height += this.ajdy;
                }
                // Clamps the band to the client height and keeps the excess as overflow. For
                // example, 900 against 800 gives height 800 and overflow 100.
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
                bool cancel = this.OnBeginPageLayout(page, ref bounds);
                EndPageLayoutEventArgs endArgs = null;
                // When the offset lies on the page but the requested height plus overflow runs
                // past it, the height becomes GetRequiredHeight's value. The base version returns
                // the height unchanged.
                if (offset < page.GetClientSize().Height && requestedHeight + overflow > page.GetClientSize().Height)
                {
                    requiredHeight = this.GetRequiredHeight(bounds, shapeBounds, page);
                    bounds.Height -= bounds.Height - requiredHeight;
                }
                if (!cancel)
                {
                    state = this.LayoutOnPage(page, bounds, shapeBounds, layoutParams);
                    endArgs = this.OnEndPageLayout(state);
                    cancel = endArgs != null && endArgs.Cancel;
                }
                // The new carry is the part of the band left unfilled by the drawing, plus the
                // overflow.
                this.ajdy = bounds.Height - state.Bounds2.Height;
                this.ajdy += overflow;
                if (state.IsComplete || cancel)
                {
                    result = this.GetLayoutResult(state);
                    break;
                }
                bounds = this.jai(layoutParams);
                shapeBounds = this.GetRemainingBounds(shapeBounds, state);
                page = (endArgs != null && endArgs.NextPage != null) ? endArgs.NextPage : this.jal(page);
                // A carry too large for the new page is drawn in chunks of at most the client
                // height, each on the following page. For example, a carry of 1000 on 800-high
                // pages draws 800 and then 200, if each chunk is fully drawn.
                if (offset < page.GetClientSize().Height && requestedHeight + this.ajdy > page.GetClientSize().Height)
                {
                    this.ajdy += requestedHeight - requiredHeight;
                    while (this.ajdy > 0f)
                    {
                        if (this.ajdy > page.GetClientSize().Height)
                        {
                            bounds = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
                        }
                        else
                        {
                            bounds = new RectangleF(0f, 0f, 0f, this.ajdy);
                        }
                        state = this.LayoutOnPage(page, bounds, shapeBounds, layoutParams);
                        shapeBounds.Y += state.Bounds2.Height;
                        shapeBounds.Height -= state.Bounds2.Height;
                        this.ajdy -= state.Bounds2.Height;
                        // Rounding to whole units lets small leftovers reach zero so the chunk
                        // loop can end.
                        this.ajdy = (float)Math.Round((double)this.ajdy);
                        page = (endArgs != null && endArgs.NextPage != null) ? endArgs.NextPage : this.jal(page);
                    }
                    this.ajdy = 0f;
                    overflow = 0f;
                }
                this.ajdx++;
                passCount++;
                // Past the last offset, the cursor is pinned to the final entry and ajdz is set,
                // so later passes use empty bounds.
                if (this.ajdx == offsetCount)
                {
                    this.ajdx--;
                    this.ajdz = true;
                    this.ajdy = 0f;
                }
            }
            if (state.IsComplete)
            {
                return result;
            }
        }
        return result;
    }

    /// <summary>
    /// A zero or negative width or height is replaced by the client area left after X or Y. For
    /// example, X 20 on a 500-wide client gives width 480.
    /// </summary>
    protected virtual RectangleF ResolveRegion(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException("Key");
        }
        SizeF clientSize = page.Canvas.ClientSize;
        bounds.Width = (bounds.Width > 0f ? bounds.Width : clientSize.Width - bounds.X);
        bounds.Height = (bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y);
        return bounds;
    }

    private PdfLayoutResult GetLayoutResult(LayoutState state)
    {
        return new PdfLayoutResult(state.Page2, state.Bounds2);
    }

    private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException("Key");
        }
        if (param == null)
        {
            throw new ArgumentNullException("Key");
        }
        LayoutState state = new LayoutState();
        bounds = this.ResolveRegion(page, bounds, shapeBounds, param);
        float scaleX = 1f;
        float scaleY = 1f;
        bool fits = this.FitsInRegion(bounds, shapeBounds);
        // A one-page layout forces fitting and scales the shape to the page size minus the
        // margins. For example, a width of 612 minus two 36 margins gives 540, so a 1080-wide
        // shape gets scaleX 0.5.
        if (param.Format.Layout == PdfLayoutType.OnePage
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
        // Under FitElement, drawing is skipped only on the starting page when the shape does not
        // fit, which leaves the state incomplete and sends the loop to the next page.
        bool draw = param.Format.Break != PdfLayoutBreakType.FitElement || fits || page != param.Page;
        bool finished = false;
        if (draw)
        {
            RectangleF drawBounds = this.GetDrawBounds(bounds, shapeBounds);
            this.DrawShape(page.Canvas, bounds, drawBounds, scaleX, scaleY);
            state.Bounds2 = this.GetDrawnBounds(bounds, shapeBounds);
            // The 0.01 tolerance lets float error still count as a complete fit.
            finished = (bounds.Height + 0.01f >= shapeBounds.Height);
        }
        state.IsComplete = finished || param.Format.Layout == PdfLayoutType.OnePage;
        state.Page2 = page;
        return state;
    }

    private RectangleF GetRemainingBounds(RectangleF shapeBounds, LayoutState state)
    {
        RectangleF drawn = state.Bounds2;
        shapeBounds.Y += drawn.Height;
        shapeBounds.Height -= drawn.Height;
        return shapeBounds;
    }

    private bool FitsInRegion(RectangleF bounds, RectangleF shapeBounds)
    {
        return shapeBounds.Height <= bounds.Height + 0.01f;
    }

    /// <summary>
    /// Shifts the drawing origin up by the part already drawn so that the clip shows the next
    /// slice. For example, region Y 0 with shape Y 300 draws at -300 with 300 added to the height.
    /// </summary>
    private RectangleF GetDrawBounds(RectangleF bounds, RectangleF shapeBounds)
    {
        RectangleF rectangle = bounds;
        rectangle.Y = rectangle.Y - shapeBounds.Y;
        rectangle.Height = rectangle.Height + shapeBounds.Y;
        return rectangle;
    }

    /// <summary>
    /// The reported height is the smaller of the region and the remaining shape, so the last slice
    /// does not report the region's full height.
    /// </summary>
    private RectangleF GetDrawnBounds(RectangleF bounds, RectangleF shapeBounds)
    {
        RectangleF rectangle = bounds;
        rectangle.Height = Math.Min(rectangle.Height, shapeBounds.Height);
        return rectangle;
    }

    private void DrawShape(PdfCanvas canvas, RectangleF clip, RectangleF drawBounds, float scaleX, float scaleY)
    {
        PdfGraphicsState graphicsState;
        if (canvas == null)
        {
            throw new ArgumentNullException("Key");
        }
        // Restoring in finally keeps the clip and the scale from leaking into later drawing on the
        // canvas, even if Draw throws.
        graphicsState = canvas.Save();
        try
        {
            canvas.SetClip(clip);
            if (scaleX != 1f || scaleY != 1f)
            {
                canvas.ScaleTransform(scaleX, scaleY);
            }
            this.ShapeWidget().Draw(canvas, drawBounds.Location);
        }
        finally
        {
            canvas.Restore(graphicsState);
        }
    }

    /// <summary>
    /// Returns null when end events are not raised, so callers check for null before reading Cancel
    /// or NextPage.
    /// </summary>
    private EndPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        EndPageLayoutEventArgs endPageLayoutEventArg = null;
        if (this.ShapeWidget().RaiseEndPageLayout)
        {
            endPageLayoutEventArg = new EndPageLayoutEventArgs(this.GetLayoutResult(state));
            this.ShapeWidget().bgj(endPageLayoutEventArg);
        }
        return endPageLayoutEventArg;
    }

    /// <summary>
    /// The handler's bounds are copied back through ref, so a handler can resize the region for
    /// this page.
    /// </summary>
    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (this.ShapeWidget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs beginPageLayoutEventArg = new BeginPageLayoutEventArgs(bounds, page);
            this.ShapeWidget().bgj(beginPageLayoutEventArg);
            cancel = beginPageLayoutEventArg.Cancel;
            bounds = beginPageLayoutEventArg.Bounds;
        }
        return cancel;
    }

    /// <summary>
    /// The HTML path uses this height when a band crosses the page end; overrides can return less
    /// to shorten the slice.
    /// </summary>
    protected virtual float GetRequiredHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
    {
        return bounds.Height;
    }
}
