/*
 * Lays out a shape widget over one or more PDF pages. Each pass lets the begin-page event cancel
 * or change the bounds, then draws the part of the shape that fits and raises the end-page event.
 * It then moves the shape's vertical window down and goes on to a new page or one the event
 * supplies, until the shape is placed or layout is cancelled. The HTML-to-PDF entry point also
 * cuts each page at given vertical offsets, carrying unused height between passes and calls in the
 * offsetIndex, offsetsCompleted and pendingHeight fields.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class PageLayouter : ElementLayouter
{
    public PageLayouter(PdfShapeWidget widget)
        : base(widget)
    {
    }

    public PdfShapeWidget GetWidget()
    {
        return Widget as PdfShapeWidget;
    }

    protected override PdfLayoutResult LayoutInternal(PdfLayoutParams param)
    {
        if (param == null) throw new ArgumentNullException("parameters");
        PdfPageBase page = param.Page;
        RectangleF currentBounds = param.Bounds;
        RectangleF shapeBounds = GetWidget().GetBounds();
        // The location is zeroed so that Y counts how far down the shape has been drawn, starting
        // at 0.
        shapeBounds.Location = PointF.Empty;
        PdfLayoutResult result = null;
        PageLayoutState state = default(PageLayoutState);
        state.Page = page;
        while (true)
        {
            // A cancel here skips drawing, so the result is built from the previous state; on the
            // first pass that state holds only the page, with empty bounds.
            bool cancel = BeginPageLayout(page, ref currentBounds);
            EndPageLayoutEventArgs endPageLayoutEventArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(page, currentBounds, shapeBounds, param);
                endPageLayoutEventArgs = EndPageLayout(state);
                cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
            }

            if (state.End || cancel)
            {
                result = GetLayoutResult(state);
                break;
            }

            // After the first page, the bounds come from the pagination settings instead of the
            // caller's bounds.
            currentBounds = GetPaginateBounds(param);
            // For example, a shape 1000 high with 700 drawn moves on with Y=700 and height 300.
            shapeBounds = GetNextShapeBounds(shapeBounds, state);
            if (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null)
            {
                page = NewPage(page);
            }
            else
            {
                page = endPageLayoutEventArgs.NextPage;
            }
        }

        return result;
    }

    protected override PdfLayoutResult LayoutInternal(HtmlToPdfLayoutParams param)
    {
        if (param == null) throw new ArgumentNullException("parameters");
        PdfLayoutParams parameters = new PdfLayoutParams();
        parameters.Bounds = param.Bounds;
        parameters.Format = param.Format;
        parameters.Page = param.Page;
        // With a single offset there is nothing to split, so the copied parameters go through the
        // ordinary Layout path.
        if (param.VerticalOffsets.Length == 1)
        {
            return Layout(parameters);
        }

        PdfPageBase page = param.Page;
        RectangleF currentBounds = param.Bounds;
        RectangleF shapeBounds = GetWidget().GetBounds();
        shapeBounds.Location = PointF.Empty;
        PdfLayoutResult result = null;
        PageLayoutState state = default(PageLayoutState);
        state.Page = page;
        // The carried state is reset only when the section has one page, so calls for later pages
        // resume from the saved index and pending height.
        if (param.Page.Section.Count == 1)
        {
            offsetsCompleted = false;
            offsetIndex = 0;
            pendingHeight = 0f;
        }

        int count = 0;
        float overflow = 0f;
        float height = 0f;
        float available = 0f;
        int offsetCount = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;
        for (int index = 0; index < offsets.Length; index++)
        {
            float offset = offsets[index];
            // Passes repeat while the offset at the saved offsetIndex equals this iteration's
            // offset, and offsetIndex advances on each pass.
            while (param.VerticalOffsets[offsetIndex] == offset)
            {
                if (count != 0)
                {
                    // An empty rectangle has zero height, so GetPaintBounds later fills it to the
                    // rest of the page.
                    currentBounds = offsetsCompleted ? RectangleF.Empty : new RectangleF(0f, 0f, 0f, offset);
                }
                else
                {
                    // The first band runs from the caller's top to the offset. For example, Y=50
                    // and offset=400 give height 350, which is taken off pendingHeight.
                    currentBounds = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
                    pendingHeight -= offset - param.Bounds.Y;
                }

                if (pendingHeight > 0f)
                {
                    currentBounds.Height += pendingHeight;
                }

                // The band is clamped to the page's client height and the excess is kept as
                // overflow. For example, 950 on an 800-high page leaves 150.
                if (currentBounds.Height > page.GetClientSize().Height)
                {
                    overflow = currentBounds.Height - page.GetClientSize().Height;
                    currentBounds.Height = page.GetClientSize().Height;
                }
                else
                {
                    overflow = 0f;
                }

                height = currentBounds.Height;
                bool cancel = BeginPageLayout(page, ref currentBounds);
                EndPageLayoutEventArgs endPageLayoutEventArgs = null;
                // The band is trimmed only when the offset lies on this page but the band plus
                // overflow would run past it. The default GetAvailableHeight returns the full
                // height, so nothing is trimmed by default.
                if (offset < page.GetClientSize().Height && height + overflow > page.GetClientSize().Height)
                {
                    available = GetAvailableHeight(currentBounds, shapeBounds, page);
                    currentBounds.Height -= currentBounds.Height - available;
                }

                if (!cancel)
                {
                    state = LayoutOnPage(page, currentBounds, shapeBounds, parameters);
                    endPageLayoutEventArgs = EndPageLayout(state);
                    cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
                }

                // Height the shape did not fill, plus any overflow, carries to the next pass.
                pendingHeight = currentBounds.Height - state.Bounds.Height;
                pendingHeight += overflow;
                if (state.End || cancel)
                {
                    result = GetLayoutResult(state);
                    break;
                }

                currentBounds = GetPaginateBounds(parameters);
                shapeBounds = GetNextShapeBounds(shapeBounds, state);
                if (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null)
                {
                    page = NewPage(page);
                }
                else
                {
                    page = endPageLayoutEventArgs.NextPage;
                }

                // The remaining height is drawn over further pages in chunks of at most one client
                // height.
                if (offset < page.GetClientSize().Height && height + pendingHeight > page.GetClientSize().Height)
                {
                    pendingHeight += height - available;
                    while (pendingHeight > 0f)
                    {
                        if (pendingHeight > page.GetClientSize().Height)
                        {
                            currentBounds = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
                        }
                        else
                        {
                            currentBounds = new RectangleF(0f, 0f, 0f, pendingHeight);
                        }

                        state = LayoutOnPage(page, currentBounds, shapeBounds, parameters);
                        // This advances the shape window the same way GetNextShapeBounds does.
                        shapeBounds.Y += state.Bounds.Height;
                        shapeBounds.Height -= state.Bounds.Height;
                        pendingHeight -= state.Bounds.Height;
                        // Rounding stops float residue from keeping the loop alive.
                        pendingHeight = (float)Math.Round(pendingHeight);
                        // The end-page event args from the main pass decide the page for every
                        // extra chunk.
                        if (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null)
                        {
                            page = NewPage(page);
                        }
                        else
                        {
                            page = endPageLayoutEventArgs.NextPage;
                        }
                    }

                    pendingHeight = 0f;
                    overflow = 0f;
                }

                offsetIndex++;
                count++;
                // After the last offset, the index stays on the final entry and further bands
                // become empty.
                if (offsetIndex == offsetCount)
                {
                    offsetIndex--;
                    offsetsCompleted = true;
                    pendingHeight = 0f;
                }
            }

            if (state.End)
            {
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// A zero or negative width or height is filled to the rest of the canvas client area. For
    /// example, with a client width of 595 and X=40, a width of 0 becomes 555.
    /// </summary>
    protected virtual RectangleF GetPaintBounds(PdfPageBase page, RectangleF currentBounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        if (page == null) throw new ArgumentNullException("page");
        SizeF size = page.Canvas.ClientSize;
        currentBounds.Width = currentBounds.Width > 0f ? currentBounds.Width : size.Width - currentBounds.X;
        currentBounds.Height = currentBounds.Height > 0f ? currentBounds.Height : size.Height - currentBounds.Y;
        return currentBounds;
    }

    private PdfLayoutResult GetLayoutResult(PageLayoutState state)
    {
        return new PdfLayoutResult(state.Page, state.Bounds);
    }

    private PageLayoutState LayoutOnPage(PdfPageBase page, RectangleF currentBounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        if (page == null) throw new ArgumentNullException("page");
        if (param == null) throw new ArgumentNullException("parameters");
        PageLayoutState state = default(PageLayoutState);
        currentBounds = GetPaintBounds(page, currentBounds, shapeBounds, param);
        float scaleX = 1f;
        float scaleY = 1f;
        bool fits = FitsHeight(currentBounds, shapeBounds);
        // In one-page layout the shape is scaled to the page area inside the margins. For example,
        // a 600-wide page with 50 margins on each side gives 500, and a 1000-wide shape gets
        // scaleX 0.5. The fit is then forced to true.
        if (param.Format.Layout == PdfLayoutType.OnePage
            && page.Section != null
            && page.Section.PageSettings != null
            && page.Section.PageSettings.Margins != null
            && shapeBounds.Width > 0f
            && shapeBounds.Height > 0f)
        {
            fits = true;
            SizeF size = page.ActualSize;
            float width = size.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
            size = page.ActualSize;
            float height = size.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
            scaleX = width / shapeBounds.Width;
            scaleY = height / shapeBounds.Height;
        }

        // With FitElement, a shape that does not fit the starting page is not drawn there. Bounds
        // stay empty and End stays false, so the caller moves on to the next page, unless the
        // layout is one-page.
        bool draw = param.Format.Break != PdfLayoutBreakType.FitElement || fits || !ReferenceEquals(page, param.Page);
        bool end = false;
        if (draw)
        {
            RectangleF clipBounds = GetClipBounds(currentBounds, shapeBounds);
            DrawShape(page.Canvas, currentBounds, clipBounds, scaleX, scaleY);
            state.Bounds = LimitHeight(currentBounds, shapeBounds);
            // Layout ends once the bounds are tall enough for the rest of the shape.
            end = currentBounds.Height >= shapeBounds.Height;
        }

        // One-page layout always ends after a single pass.
        state.End = end || param.Format.Layout == PdfLayoutType.OnePage;
        state.Page = page;
        return state;
    }

    private RectangleF GetNextShapeBounds(RectangleF shapeBounds, PageLayoutState state)
    {
        RectangleF area = state.Bounds;
        shapeBounds.Y += area.Height;
        shapeBounds.Height -= area.Height;
        return shapeBounds;
    }

    private bool FitsHeight(RectangleF currentBounds, RectangleF shapeBounds)
    {
        return shapeBounds.Height <= currentBounds.Height;
    }

    private RectangleF GetClipBounds(RectangleF currentBounds, RectangleF shapeBounds)
    {
        // The widget is drawn at this shifted location, so the part already placed sits above the
        // clip. For example, bounds Y=0, H=800 with shape Y=700 give Y=-700, H=1500.
        currentBounds.Y -= shapeBounds.Y;
        currentBounds.Height += shapeBounds.Y;
        return currentBounds;
    }

    private RectangleF LimitHeight(RectangleF currentBounds, RectangleF shapeBounds)
    {
        // The reported bounds shrink to the remaining shape height, so the last page reports only
        // the space it used.
        currentBounds.Height = Math.Min(currentBounds.Height, shapeBounds.Height);
        return currentBounds;
    }

    private void DrawShape(PdfCanvas canvas, RectangleF currentBounds, RectangleF shapeBounds, float scaleX, float scaleY)
    {
        if (canvas == null) throw new ArgumentNullException("canvas");
        // The graphics state is restored in finally, so the clip and scale do not reach later
        // drawing even if Draw throws.
        PdfGraphicsState state = canvas.Save();
        try
        {
            // The canvas is clipped to the page bounds, while the widget is drawn at the shifted
            // location passed in shapeBounds.
            canvas.SetClip(currentBounds);
            if (scaleX != 1f || scaleY != 1f)
            {
                canvas.ScaleTransform(scaleX, scaleY);
            }

            GetWidget().Draw(canvas, shapeBounds.Location);
        }
        finally
        {
            canvas.Restore(state);
        }
    }

    private EndPageLayoutEventArgs EndPageLayout(PageLayoutState state)
    {
        EndPageLayoutEventArgs endPageLayoutEventArgs = null;
        // Event args are created only when the widget asks for the event. Otherwise null is
        // returned, which callers treat as no cancel and as a request for a new page.
        if (GetWidget().RaiseEndPageLayout)
        {
            PdfLayoutResult result = GetLayoutResult(state);
            endPageLayoutEventArgs = new EndPageLayoutEventArgs(result);
            GetWidget().OnEndPageLayout(endPageLayoutEventArgs);
        }

        return endPageLayoutEventArgs;
    }

    private bool BeginPageLayout(PdfPageBase page, ref RectangleF currentBounds)
    {
        bool result = false;
        if (GetWidget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(currentBounds, page);
            GetWidget().OnBeginPageLayout(beginPageLayoutEventArgs);
            result = beginPageLayoutEventArgs.Cancel;
            // A handler may change the bounds, and the change is passed back to the caller through
            // ref.
            currentBounds = beginPageLayoutEventArgs.Bounds;
        }

        return result;
    }

    /// <summary>
    /// This is an overridable hook for trimming an offset band; by default the band keeps its whole
    /// height.
    /// </summary>
    protected virtual float GetAvailableHeight(RectangleF currentBounds, RectangleF shapeBounds, PdfPageBase page)
    {
        return currentBounds.Height;
    }
}
