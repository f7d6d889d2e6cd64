/*
 * Lays out a PdfShapeWidget across one or more PDF pages by painting it through a clip window and
 * carrying the unpainted rest of its frame onto following pages. Both PerformLayout overloads
 * repeat one cycle: raise the begin event, which may cancel or replace the clip, call
 * PaintOnCanvas to draw the visible part, and raise the end event, which may cancel or choose the
 * next page. The frame is then shifted down by the painted height. The HTML overload also cuts the
 * frame at the given vertical offsets and keeps its slice position and carried height in fields,
 * so that state survives from one call to the next within a section.
 */
using System;
using System.Linq;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;
using System.Drawing;

internal class PdfShapeWidgetLayouter : GridLayouterBase
{
    #region Fields

    /// <summary>
    /// Index into the HTML VerticalOffsets of the slice being laid out; it persists between calls
    /// and is reset only when the section has one page.
    /// </summary>
    private int sliceIndex;
    /// <summary>
    /// Height still owed to the current slice from the previous one: leftover clip space plus any
    /// overflow clipped off by the page height. It is added to the next clip only when positive.
    /// </summary>
    private float remainingHeight;
    /// <summary>
    /// Set once sliceIndex has passed the last offset; later slices then start from an empty clip,
    /// which OnPerBounds widens to the rest of the page.
    /// </summary>
    private bool isLastSlice;

    #endregion

    #region Constructor

    public PdfShapeWidgetLayouter(PdfShapeWidget element)
        : base(element)
    { }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the shape widget.
    /// </summary>
    /// <value>The shape widget.</value>
    public PdfShapeWidget ShapeWidget
    {
        // The as-cast yields null if Element is not a PdfShapeWidget.
        get { return Element as PdfShapeWidget; }
    }

    #endregion

    #region Overrides
    /// <summary>
    /// Paints page by page until PaintOnCanvas reports Finish or an event cancels. The result
    /// describes the last page and its painted bounds. If the first begin event cancels, the result
    /// carries the start page with empty bounds.
    /// </summary>
    protected override PdfLayoutResult PerformLayout(PdfLayoutParams param)
    {
        PdfPageBase page;
        RectangleF clipBounds;
        RectangleF bounds;
        LayoutState state;
        bool canceled;
        EndPageLayoutEventArgs e;

        PdfLayoutResult result = null;
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }
        page = param.Page;
        clipBounds = param.Bounds;
        bounds = ShapeWidget.GetBounds();
        // The frame is kept in widget-local coordinates, so Y tracks how much of the shape has
        // already been painted.
        bounds.Location = PointF.Empty;
        state = default(LayoutState);
        state.Page = page;
        while (true)
        {
            canceled = BeginPageLayout(page, ref clipBounds);
            e = null;
            if (!canceled)
            {
                state = PaintOnCanvas(page, clipBounds, bounds, param);
                e = OnEndPageLayout(state);
                canceled = e != null ? e.Cancel : false;
            }
            if (state.Finish || canceled)
            {
                break;
            }
            // From the second page on, the clip comes from the base class's padding-reduced bounds
            // instead of param.Bounds.
            clipBounds = GetBoundsReduceByPadding(param);
            // Moves the frame past what was just drawn. For example, with a 400-high frame and 250
            // painted, the next page sees Y 250 and height 150.
            bounds = GetTextFrameBounds(bounds, state);
            if (e != null && e.NextPage != null)
            {
                page = e.NextPage;
            }
            else
            {
                // With no NextPage from the end event, the following page is taken from
                // FormerPage.
                page = FormerPage(page);
            }
        }
        result = GetLayoutResult(state);
        return result;
    }

    /// <summary>
    /// For HTML output, each entry of VerticalOffsets is treated as a page cut. A single offset
    /// falls back to the plain base Layout; otherwise the frame is painted slice by slice.
    /// </summary>
    protected override PdfLayoutResult PerformLayout(HtmlToPdfLayoutParams param)
    {
        PdfLayoutParams p;
        PdfPageBase current;
        RectangleF clipBounds;
        RectangleF bounds;
        PdfLayoutResult result;
        LayoutState state;
        EndPageLayoutEventArgs e;
        bool canceled;
        int slice, n;
        float overflow;
        float height;
        float localestHeigh;
        float offset;
        float[] offsets;
        int pos;

        if (param == null)
        {
            throw new ArgumentNullException("param");
        }
        p = new PdfLayoutParams();
        p.Bounds = param.Bounds;
        p.Format = param.Format;
        p.Page = param.Page;

        #region Simple layout
        // One offset means there is nothing to slice.
        if (param.VerticalOffsets.Length == 1)
        {
            return Layout(p);
        }
        #endregion

        #region Slice layout
        current = param.Page;
        clipBounds = param.Bounds;
        bounds = ShapeWidget.GetBounds();
        bounds.Location = PointF.Empty;
        result = null;
        state = default(LayoutState);
        state.Page = current;
        // A section holding one page marks the start of a new document flow, so the carried slice
        // state is cleared.
        if (param.Page.Section.Count == 1)
        {
            isLastSlice = false;
            sliceIndex = 0;
            remainingHeight = 0f;
        }

        slice = 0;
        overflow = 0f;
        height = 0f;
        localestHeigh = 0f;
        n = param.VerticalOffsets.Length;
        offsets = param.VerticalOffsets;
        e = null;
        for (pos = 0; pos < offsets.Length; pos++)
        {
            offset = offsets[pos];
            // Consecutive equal offsets are handled in the same pass, because sliceIndex advances
            // inside this loop while pos does not.
            while (param.VerticalOffsets[sliceIndex] == offset)
            {
                // After the first slice the clip runs from the page top to the offset.
                if (slice != 0)
                {
                    if (isLastSlice)
                    {
                        clipBounds = RectangleF.Empty;
                    }
                    else
                    {
                        clipBounds = new RectangleF(0, 0, 0, offset);
                    }
                }
                else
                {
                    // The first slice runs from the start of the layout bounds down to the offset.
                    // For example, Bounds.Y 50 and offset 300 give a clip 250 high, and
                    // remainingHeight drops by 250.
                    clipBounds = new RectangleF(0, param.Bounds.Y, 0, offset - param.Bounds.Y);
                    remainingHeight -= offset - param.Bounds.Y;
                }
                if (remainingHeight > 0)
                {
                    clipBounds.Height += remainingHeight;
                }
                // Clamp to the page client height, keeping the excess in overflow so it is carried
                // into remainingHeight after painting.
                if (clipBounds.Height > current.GetClientSize().Height)
                {
                    overflow = clipBounds.Height - current.GetClientSize().Height;
                    clipBounds.Height = current.GetClientSize().Height;
                }
                else
                {
                    overflow = 0f;
                }

                height = clipBounds.Height;
                canceled = BeginPageLayout(current, ref clipBounds);
                e = null;
                // When the slice would spill past the page, the virtual GetLocalestHeigh may
                // shrink the clip. This statement sets the height to that value, which the default
                // leaves unchanged.
                if (offset < current.GetClientSize().Height && height + overflow > current.GetClientSize().Height)
                {
                    localestHeigh = GetLocalestHeigh(clipBounds, bounds, current);
                    clipBounds.Height -= clipBounds.Height - localestHeigh;
                }
                if (!canceled)
                {
                    state = PaintOnCanvas(current, clipBounds, bounds, p);
                    e = OnEndPageLayout(state);
                    canceled = e != null ? e.Cancel : false;
                }

                // Carries unused clip height plus the clipped overflow into the next slice. A clip
                // of 250 fully painted with no overflow carries 0.
                remainingHeight = clipBounds.Height - state.Bounds.Height;
                remainingHeight += overflow;
                if (state.Finish || canceled)
                {
                    result = GetLayoutResult(state);
                    break;
                }

                clipBounds = GetBoundsReduceByPadding(p);
                bounds = GetTextFrameBounds(bounds, state);
                if (e != null && e.NextPage != null)
                {
                    current = e.NextPage;
                }
                else
                {
                    current = FormerPage(current);
                }

                // If the slice still does not fit, the leftover is drawn at once on successive
                // pages, one client-height chunk at a time.
                if (offset < current.GetClientSize().Height && height + remainingHeight > current.GetClientSize().Height)
                {
                    remainingHeight += height - localestHeigh;
                    // render the rest of the frame on the following pages
                    while (remainingHeight > 0)
                    {
                        if (remainingHeight > current.GetClientSize().Height)
                        {
                            clipBounds = new RectangleF(0, 0, 0, current.GetClientSize().Height);
                        }
                        else
                        {
                            clipBounds = new RectangleF(0, 0, 0, remainingHeight);
                        }
                        state = PaintOnCanvas(current, clipBounds, bounds, p);
                        bounds.Y += state.Bounds.Height;
                        bounds.Height -= state.Bounds.Height;
                        remainingHeight -= state.Bounds.Height;
                        // Rounding keeps float residue from holding the loop open on a fraction of
                        // a point.
                        remainingHeight = (float)Math.Round(remainingHeight);
                        if (e != null && e.NextPage != null)
                        {
                            current = e.NextPage;
                        }
                        else
                        {
                            current = FormerPage(current);
                        }
                    }
                    // The spill has been fully painted, so nothing is carried into the next slice.
                    remainingHeight = 0f;
                    overflow = 0f;
                }

                sliceIndex++;
                slice++;
                // Past the final offset, sliceIndex is held at the last entry and later slices use
                // the whole page.
                if (sliceIndex == n)
                {
                    sliceIndex--;
                    isLastSlice = true;
                    remainingHeight = 0f;
                }
            }
            if (state.Finish)
            {
                return result;
            }
        }
        #endregion

        return result;
    }
    #endregion

    #region Privates
    /// <summary>
    /// Fills a zero or negative width or height with the rest of the canvas client area from the
    /// bounds' X or Y. For example, a 0-wide clip at X 0 becomes the full client width.
    /// </summary>
    protected virtual RectangleF OnPerBounds(PdfPageBase page, RectangleF bounds, RectangleF clipBounds, PdfLayoutParams param)
    {
        if(page == null)
        {
            throw new ArgumentNullException("page");
        }
        SizeF clientSize = page.Canvas.ClientSize;
        bounds.Width = bounds.Width > 0 ? bounds.Width : clientSize.Width - bounds.X;
        bounds.Height = bounds.Height > 0 ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    private PdfLayoutResult GetLayoutResult(LayoutState state)
    {
        PdfLayoutResult result = new PdfLayoutResult(state.Page, state.Bounds);
        return result;
    }

    /// <summary>
    /// Draws the part of the remaining frame that fits the clip and reports the painted bounds.
    /// Finish is set when the clip covered the whole remaining frame or the layout type is OnePage.
    /// </summary>
    private LayoutState PaintOnCanvas(PdfPageBase page, RectangleF clipBounds, RectangleF textFrameBounds, PdfLayoutParams param)
    {
        LayoutState state;
        bool isRowFullyRendered, canDraw, isFinished;

        if (page == null)
        {
            throw new ArgumentNullException("page");
        }
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }

        state = default(LayoutState);
        clipBounds = OnPerBounds(page, clipBounds, textFrameBounds, param);
        isRowFullyRendered = CanFitBounds(clipBounds, textFrameBounds);
        // With FitElement breaking, a frame that does not fit is skipped on the starting page, so
        // it moves whole to the next page and draws there.
        if (param.Format.Break != PdfLayoutBreakType.FitElement || isRowFullyRendered)
        {
            canDraw = true;
        }
        else
        {
            canDraw = page != param.Page;
        }

        isFinished = false;
        if (canDraw)
        {
            OnDraw(page.Canvas, clipBounds, GetReducedBounds(clipBounds, textFrameBounds));
            // The painted height is the smaller of the clip and the remaining frame.
            state.Bounds = OnPerBounds(clipBounds, textFrameBounds);
            isFinished = clipBounds.Height >= textFrameBounds.Height;
        }

        state.Finish = isFinished || param.Format.Layout == PdfLayoutType.OnePage;
        state.Page = page;
        return state;
    }

    private RectangleF GetTextFrameBounds(RectangleF bounds, LayoutState state)
    {
        bounds.Y += state.Bounds.Height;
        bounds.Height -= state.Bounds.Height;
        return bounds;
    }

    private bool CanFitBounds(RectangleF resultBounds, RectangleF boundsOfAllPage)
    {
        bool isRowFullyRendered = boundsOfAllPage.Height <= resultBounds.Height;
        return isRowFullyRendered;
    }

    /// <summary>
    /// Offsets the drawing origin by the frame's Y, so the part of the shape at that Y lands at the
    /// clip top. For example, clip Y 0 and frame Y 250 give origin Y -250.
    /// </summary>
    private RectangleF GetReducedBounds(RectangleF it, RectangleF that)
    {
        var bounds = it;
        bounds.Y -= that.Y;
        bounds.Height += that.Y;
        return bounds;
    }

    private RectangleF OnPerBounds(RectangleF it, RectangleF that)
    {
        var newBounds = it;
        newBounds.Height = Math.Min(newBounds.Height, that.Height);
        return newBounds;
    }

    /// <summary>
    /// The clip is set inside a saved graphics state and restored in finally, so it does not leak
    /// to later drawing even if Draw throws.
    /// </summary>
    private void OnDraw(PdfCanvas canvas, RectangleF paintBounds, RectangleF translate)
    {
        PdfGraphicsState state;
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        state = canvas.Save();
        try
        {
            canvas.SetClip(paintBounds);
            this.ShapeWidget.Draw(canvas, translate.Location);
        }
        finally
        {
            canvas.Restore(state);
        }
    }

    /// <summary>
    /// Returns null when the widget raises no end event; callers read null as not canceled and no
    /// NextPage.
    /// </summary>
    private EndPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        EndPageLayoutEventArgs e = null;
        if (ShapeWidget.RaiseEndPageLayout)
        {
            PdfLayoutResult result = GetLayoutResult(state);
            e = new EndPageLayoutEventArgs(result);
            ShapeWidget.OnEndPageLayout(e);
        }
        return e;
    }

    /// <summary>
    /// A begin handler may cancel the page or replace the clip bounds, which are written back
    /// through the ref parameter.
    /// </summary>
    private bool BeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool canceled = false;
        if (this.ShapeWidget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs e = new BeginPageLayoutEventArgs(bounds, page);
            this.ShapeWidget.OnBeginPageLayout(e);
            canceled = e.Cancel;
            bounds = e.Bounds;
        }
        return canceled;
    }

    /// <summary>
    /// Hook for the height to keep on a page the slice overflows; the default keeps the clamped
    /// clip height.
    /// </summary>
    protected virtual float GetLocalestHeigh(RectangleF clipBounds, RectangleF bounds, PdfPageBase page)
    {
        return clipBounds.Height;
    }
    #endregion

    #region Nested types
    /// <summary>
    /// Outcome of painting one page: the page used, the painted bounds, and whether layout is done.
    /// </summary>
    internal struct LayoutState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool Finish;
    }
    #endregion
}
