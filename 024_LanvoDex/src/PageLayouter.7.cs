/*
 * Lays out a shape widget across one or more PDF pages: each page shows the slice that fits its
 * available area, and the rest carries on to the following pages. LayoutPage does ordinary layout,
 * while LayoutHtml splits the shape at a list of vertical offsets and carries leftover height in
 * fields that persist between calls. For each page both loops raise the begin event (which may
 * change the bounds or cancel), draw through LayoutOnPage, and raise the end event (which may
 * cancel or supply the next page). They then shrink the shape's remaining bounds by the height
 * just used.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class PageLayouter : LayoutElementBase
{
    public PageLayouter(LanvoDex.Graphics.PdfShapeWidget widget) : base(widget) { }

    /// <summary>
    /// Returns null rather than throwing when the base element is not a PdfShapeWidget.
    /// </summary>
    public LanvoDex.Graphics.PdfShapeWidget CurrentWidget()
    {
        return base.GetElement() as LanvoDex.Graphics.PdfShapeWidget;
    }

    protected override LanvoDex.Graphics.PdfLayoutResult LayoutPage(LanvoDex.Graphics.PdfLayoutParams layoutParams)
    {
        LanvoDex.PdfPageBase page;

        System.Drawing.RectangleF bounds, shapeBounds;

        LanvoDex.Graphics.PdfTemplate template;

        LayoutState state;

        bool cancel;

        LanvoDex.Graphics.EndPageLayoutEventArgs endArgs;

        LanvoDex.Graphics.PdfLayoutResult result;

        if (layoutParams == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("(QUeTB\t\b\u213b", 19));
        }

        page = layoutParams.Page;
        bounds = layoutParams.Bounds;
        shapeBounds = CurrentWidget().GetBounds();
        // Only a template gets the rotation handling below; for any other widget this cast yields
        // null.
        template = (object)CurrentWidget() as LanvoDex.Graphics.PdfTemplate;
        if (template != null)
        {
            // A template rotated a quarter turn occupies its size turned sideways, so its height
            // and width swap. A 200x500 template at 90 degrees lays out as 500 wide and 200 tall.
            if (template.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle90 || template.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle270)
            {
                if (template.TemplateSize.Width > 0)
                {
                    shapeBounds = new RectangleF(shapeBounds.X, shapeBounds.Y, template.TemplateSize.Height, template.TemplateSize.Width);
                }
            }
        }
        // From here on shapeBounds describes the part of the shape not yet drawn, measured from
        // the shape's own origin. Y is how far down the shape has been drawn, and Height is what
        // remains.
        shapeBounds.Location = System.Drawing.PointF.Empty;
        result = null;
        state = new LayoutState();
        state.Page = page;
        while (true)
        {
            // If the begin handler cancels, no drawing happens and state keeps its previous value,
            // so the result reports the last page actually laid out.
            cancel = OnBeginPageLayout(page, ref bounds);
            endArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(page, bounds, shapeBounds, layoutParams);
                endArgs = OnEndPageLayout(state);
                cancel = endArgs != null ? endArgs.Cancel : false;
            }

            // Ends when the whole shape has been drawn, or when either event handler cancelled.
            if (state.Finished || cancel)
            {
                break;
            }

            // Later pages use the pagination bounds instead of the caller's first-page bounds.
            bounds = GetPaginateBounds(layoutParams);
            shapeBounds = GetRemainingBounds(shapeBounds, state);
            // A NextPage set by the end handler overrides the default page progression.
            if (endArgs != null && endArgs.NextPage != null)
            {
                page = endArgs.NextPage;
            }
            else
            {
                page = GetNextPage(page);
            }
        }
        result = GetLayoutResult(state);
        return result;
    }

    protected override LanvoDex.Graphics.PdfLayoutResult LayoutHtml(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams htmlParams)
    {
        LanvoDex.Graphics.PdfLayoutParams layoutParams;

        LanvoDex.PdfPageBase page;

        System.Drawing.RectangleF bounds, shapeBounds;

        LanvoDex.Graphics.PdfLayoutResult result;

        LayoutState state;

        int pageCount, offsetCount;

        float overflow, startHeight, usedHeight;

        float offset;

        bool cancel;

        LanvoDex.Graphics.EndPageLayoutEventArgs endArgs;

        float[] offsets;

        int position;
        if (htmlParams == null)
        {
            throw new System.ArgumentNullException("elementLayoutParams");
        }

        layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = htmlParams.Bounds;
        layoutParams.Format = htmlParams.Format;
        layoutParams.Page = htmlParams.Page;
        // A single offset means there is nothing to split on, so the ordinary single-flow layout
        // is used.
        if (htmlParams.VerticalOffsets.Length == 1)
        {
            return Layout(layoutParams);
        }

        page = htmlParams.Page;
        bounds = htmlParams.Bounds;
        shapeBounds = CurrentWidget().GetBounds();
        shapeBounds.Location = System.Drawing.PointF.Empty;
        result = null;
        state = new LayoutState();
        state.Page = page;
        // The offset index, exhausted flag and leftover height persist across calls and are reset
        // only when the page is its section's only page.
        if (htmlParams.Page.Section.Count == 1)
        {
            offsetsExhausted = false;
            offsetIndex = 0;
            remainingHeight = 0;
        }

        pageCount = 0;
        overflow = 0;
        startHeight = 0;
        usedHeight = 0;
        offsetCount = htmlParams.VerticalOffsets.Length;
        offsets = htmlParams.VerticalOffsets;
        position = 0;
        while (position < offsets.Length)
        {
            offset = offsets[position];
            // offsets and VerticalOffsets are the same array, so this inner loop repeats while the
            // entry at offsetIndex equals the current offset. Once offsetIndex is pinned to the
            // last entry, it keeps taking pages until the layout finishes.
            while (htmlParams.VerticalOffsets[offsetIndex] == offset)
            {
                if (pageCount == 0)
                {
                    // The first slice runs from the caller's top down to the first offset. With
                    // Bounds.Y 20 and offset 100 it is 80 tall. Zero width makes ComputeBounds
                    // fill the page's client width.
                    bounds = new RectangleF(0, htmlParams.Bounds.Y, 0, offset - htmlParams.Bounds.Y);
                    remainingHeight -= offset - htmlParams.Bounds.Y;
                }
                else if (!offsetsExhausted)
                {
                    bounds = new RectangleF(0, 0, 0, offset);
                }
                else
                {
                    // After the offsets run out, an empty rectangle is passed. ComputeBounds turns
                    // it into the whole client area, so each further pass takes a full page.
                    bounds = RectangleF.Empty;
                }

                // Height left unused by the previous slice is added to this one; a negative
                // leftover, as after the first slice, is ignored.
                if (remainingHeight > 0)
                {
                    bounds.Height += remainingHeight;
                }

                // A slice taller than the page is cut to the client height, and the excess is kept
                // in overflow. Example: slice 900, client 700 gives height 700 and overflow 200.
                if (bounds.Height > page.GetClientSize().Height)
                {
                    overflow = bounds.Height - page.GetClientSize().Height;
                    bounds.Height = page.GetClientSize().Height;
                }
                else
                {
                    overflow = 0;
                }

                startHeight = bounds.Height;
                cancel = OnBeginPageLayout(page, ref bounds);
                endArgs = null;
                // This applies when the offset lies within one page but the slice plus its
                // overflow does not fit. GetHeight may shorten the slice, and the statement below
                // sets the height to usedHeight. The default GetHeight returns the height
                // unchanged.
                if (offset < page.GetClientSize().Height && startHeight + overflow > page.GetClientSize().Height)
                {
                    usedHeight = GetHeight(bounds, shapeBounds, page);
                    bounds.Height -= bounds.Height - usedHeight;
                }

                if (!cancel)
                {
                    state = LayoutOnPage(page, bounds, shapeBounds, layoutParams);
                    endArgs = OnEndPageLayout(state);
                    cancel = endArgs != null ? endArgs.Cancel : false;
                }

                // The leftover for the next slice is what this page did not consume, plus any
                // overflow cut off above.
                remainingHeight = bounds.Height - state.Bounds.Height;
                remainingHeight += overflow;
                if (state.Finished || cancel)
                {
                    result = GetLayoutResult(state);
                    break;
                }

                bounds = GetPaginateBounds(layoutParams);
                shapeBounds = GetRemainingBounds(shapeBounds, state);
                if (endArgs != null && endArgs.NextPage != null)
                {
                    page = endArgs.NextPage;
                }
                else
                {
                    page = GetNextPage(page);
                }

                // Here an oversized slice spills across pages. The leftover is fed page by page,
                // each page taking at most its client height, until none remains.
                if (offset < page.GetClientSize().Height && startHeight + remainingHeight > page.GetClientSize().Height)
                {
                    remainingHeight += startHeight - usedHeight;
                    while (remainingHeight > 0)
                    {
                        if (remainingHeight > page.GetClientSize().Height)
                        {
                            bounds = new RectangleF(0, 0, 0, page.GetClientSize().Height);
                        }
                        else
                        {
                            bounds = new RectangleF(0, 0, 0, remainingHeight);
                        }

                        state = LayoutOnPage(page, bounds, shapeBounds, layoutParams);
                        shapeBounds.Y += state.Bounds.Height;
                        shapeBounds.Height -= state.Bounds.Height;
                        remainingHeight -= state.Bounds.Height;
                        // Rounding to whole points lets the loop end instead of chasing a tiny
                        // fractional remainder.
                        remainingHeight = (float)Math.Round(remainingHeight);
                        if (endArgs != null && endArgs.NextPage != null)
                        {
                            page = endArgs.NextPage;
                        }
                        else
                        {
                            page = GetNextPage(page);
                        }
                    }
                    remainingHeight = 0;
                    overflow = 0;
                }

                offsetIndex++;
                pageCount++;
                // When the index passes the end, it is pinned to the last entry and the exhausted
                // flag set, so later passes use full-page bounds.
                if (offsetIndex == offsetCount)
                {
                    offsetIndex--;
                    offsetsExhausted = true;
                    remainingHeight = 0;
                }
            }

            // Stops as soon as any pass finished the shape; otherwise moves on to the next offset
            // value.
            if (state.Finished)
            {
                return result;
            }
            position++;
        }

        return result;
    }

    /// <summary>
    /// A zero or negative width or height means "to the edge of the client area" from X or Y. On a
    /// 500x700 client, (0, 0, 0, 300) becomes (0, 0, 500, 300).
    /// </summary>
    protected virtual RectangleF ComputeBounds(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams layoutParams)
    {
        if (page == null) throw new ArgumentNullException("page");

        SizeF size = page.Canvas.ClientSize;
        bounds.Width = bounds.Width > 0 ? bounds.Width : size.Width - bounds.X;
        bounds.Height = bounds.Height > 0 ? bounds.Height : size.Height - bounds.Y;

        return bounds;
    }

    private LanvoDex.Graphics.PdfLayoutResult GetLayoutResult(LayoutState state)
    {
        LanvoDex.Graphics.PdfLayoutResult result = new LanvoDex.Graphics.PdfLayoutResult(state.Page, state.Bounds);
        return result;
    }

    private LayoutState LayoutOnPage(LanvoDex.PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams layoutParams)
    {
        if (page == null) throw new ArgumentNullException("page");
        if (layoutParams == null) throw new ArgumentNullException("layoutParams");

        LayoutState result = new LayoutState();
        bounds = ComputeBounds(page, bounds, shapeBounds, layoutParams);
        float scaleX = 1;
        float scaleY = 1;
        bool fits = FitsInBounds(bounds, shapeBounds);

        // For one-page layout inside page margins, the shape is scaled to the area inside the
        // margins and treated as fitting. A 600-wide page with 50-point side margins gives 500, so
        // a 1000-wide shape gets scaleX 0.5.
        if (layoutParams.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage)
        {
            if (page.Section != null && page.Section.PageSettings != null)
            {
                if (page.Section.PageSettings.Margins != null)
                {
                    if (shapeBounds.Width > 0 && shapeBounds.Height > 0)
                    {
                        fits = true;
                        float width = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
                        float height = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
                        scaleX = width / shapeBounds.Width;
                        scaleY = height / shapeBounds.Height;
                    }
                }
            }
        }
        // With the FitElement break, a shape that does not fit is not drawn on the first page, so
        // it moves whole to the next page. Later pages always draw.
        bool draw = (layoutParams.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement) || fits || (page != layoutParams.Page);
        bool finished = false;
        if (draw)
        {
            RectangleF drawBounds = GetDrawBounds(bounds, shapeBounds);
            DrawWidget(page.Canvas, bounds, drawBounds, scaleX, scaleY);
            result.Bounds = GetUsedBounds(bounds, shapeBounds);
            // The 0.01 tolerance absorbs float rounding when the remaining shape height equals the
            // available height. When nothing was drawn, finished stays false and result.Bounds
            // keeps its initial value.
            finished = bounds.Height + 0.01f >= shapeBounds.Height;
        }

        // One-page layout always finishes after one page, whatever was cut off.
        result.Finished = finished || layoutParams.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        result.Page = page;
        return result;
    }

    /// <summary>
    /// Moves the shape's remaining part down by the height just consumed. A 1000-tall remainder
    /// with 700 used becomes Y 700, height 300.
    /// </summary>
    private RectangleF GetRemainingBounds(RectangleF shapeBounds, LayoutState state)
    {
        RectangleF blockBounds = state.Bounds;
        shapeBounds.Y += blockBounds.Height;
        shapeBounds.Height -= blockBounds.Height;
        return shapeBounds;
    }

    private bool FitsInBounds(RectangleF bounds, RectangleF shapeBounds)
    {
        bool result = shapeBounds.Height <= bounds.Height + 0.01f;
        return result;
    }

    /// <summary>
    /// Shifts the drawing origin up by the part already drawn, so that part falls above the clip.
    /// With shapeBounds.Y 700, the shape is drawn 700 points higher and its row 700 lands at the
    /// top of the area.
    /// </summary>
    private RectangleF GetDrawBounds(RectangleF bounds, RectangleF shapeBounds)
    {
        RectangleF result = bounds;
        result.Y -= shapeBounds.Y;
        result.Height += shapeBounds.Y;
        return result;
    }

    /// <summary>
    /// The reported height is the smaller of the space available and the shape left to draw, so a
    /// short final slice does not claim the whole page.
    /// </summary>
    private RectangleF GetUsedBounds(RectangleF bounds, RectangleF shapeBounds)
    {
        RectangleF result = bounds;
        result.Height = Math.Min(result.Height, shapeBounds.Height);
        return result;
    }

    private void DrawWidget(LanvoDex.Graphics.PdfCanvas canvas, RectangleF clipBounds, RectangleF drawBounds, float scaleX, float scaleY)
    {
        LanvoDex.Graphics.PdfGraphicsState state = null;
        if (canvas == null) throw new ArgumentNullException("canvas");
        // The saved state is restored in finally, so the clip and scale never leak into later
        // drawing on the canvas, even if Draw throws. The clip is set before scaling, so it is in
        // unscaled page units.
        state = canvas.Save();
        try
        {
            canvas.SetClip(clipBounds);
            if (scaleX != 1f || scaleY != 1f)
                canvas.ScaleTransform(scaleX, scaleY);
            CurrentWidget().Draw(canvas, drawBounds.Location);
        }
        finally
        {
            canvas.Restore(state);
        }
    }

    /// <summary>
    /// Returns null when the end event is disabled. Callers treat null as no cancel and no
    /// replacement page.
    /// </summary>
    private LanvoDex.Graphics.EndPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        LanvoDex.Graphics.EndPageLayoutEventArgs args = null;
        if (CurrentWidget().RaiseEndPageLayout)
        {
            LanvoDex.Graphics.PdfLayoutResult result = GetLayoutResult(state);
            args = new LanvoDex.Graphics.EndPageLayoutEventArgs(result);
            CurrentWidget().RaisePageLayout(args);
        }

        return args;
    }

    /// <summary>
    /// The handler may replace the bounds through the ref parameter and may cancel. With the event
    /// disabled, the bounds are untouched and false is returned.
    /// </summary>
    private bool OnBeginPageLayout(LanvoDex.PdfPageBase page, ref RectangleF bounds)
    {
        if (CurrentWidget().RaiseBeginPageLayout)
        {
            LanvoDex.Graphics.BeginPageLayoutEventArgs args = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
            CurrentWidget().RaisePageLayout(args);
            bool cancel = args.Cancel;
            bounds = args.Bounds;

            return cancel;
        }

        return false;
    }

    /// <summary>
    /// Overridable hook for how much of an oversized HTML slice to use on the current page. The
    /// default keeps the full height.
    /// </summary>
    protected virtual float GetHeight(RectangleF bounds, RectangleF shapeBounds, LanvoDex.PdfPageBase page)
    {
        return bounds.Height;
    }

    static PageLayouter() { }
}
