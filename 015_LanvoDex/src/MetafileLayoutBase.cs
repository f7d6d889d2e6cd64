/*
 * Lays out a shape widget onto one or more PDF pages, drawing the part that fits on each page
 * through a clip rectangle and moving on to a new page until the widget is fully placed, a handler
 * cancels, or one-page layout is requested. Each page pass runs the same sequence: the begin-page
 * event, LayoutOnPage (bounds adjustment, fit check, clipped draw), the end-page event, then the
 * remaining area is advanced and the next page is chosen. LayoutHtml2 repeats this per vertical
 * offset and carries leftover height between passes in the fields isContinued, offsetIndex and
 * remainingHeight, which persist across calls.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class MetafileLayoutBase : LayoutWidgetBase
{
    public MetafileLayoutBase(PdfShapeWidget widget) : base(widget)
    {
    }

    /// <summary>
    /// Uses an "as" cast, so this yields null when the layout widget is not a PdfShapeWidget.
    /// </summary>
    public PdfShapeWidget Widget()
    {
        return LayoutWidget() as PdfShapeWidget;
    }

    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 11));
        }
        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF area = Widget().GetBounds();
        // The area is measured in the widget's own coordinates, so it starts at the origin; its Y
        // later tracks how much of the widget has already been drawn.
        area.Location = PointF.Empty;
        LayoutPassState state = default(LayoutPassState);
        // Seeding the page means a result still names the starting page if the first begin event
        // cancels before anything is laid out.
        state.Page2 = page;
        while (true)
        {
            bool cancel = OnBeginPageLayout(page, ref bounds);
            EndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(page, bounds, area, param);
                endArgs = OnEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            if (state.IsSinglePage || cancel)
            {
                break;
            }
            // After the first page, bounds come from GetLayoutBounds instead of the caller's
            // rectangle.
            bounds = GetLayoutBounds(param);
            area = GetRemainingBounds(area, state);
            // An end-page handler may supply the next page; otherwise a new one is created.
            if (endArgs == null || endArgs.NextPage == null)
            {
                page = GetNewPage(page);
            }
            else
            {
                page = endArgs.NextPage;
            }
        }
        return GetLayoutResult(state);
    }

    protected override PdfLayoutResult LayoutHtml2(HtmlToPdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 9));
        }
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = param.Bounds;
        layoutParams.Format = param.Format;
        layoutParams.Page = param.Page;
        // A single offset needs no splitting, so the copied parameters go straight to LayoutCore.
        if (param.VerticalOffsets.Length == 1)
        {
            return LayoutCore(layoutParams);
        }
        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF area = Widget().GetBounds();
        area.Location = PointF.Empty;
        PdfLayoutResult result = null;
        LayoutPassState state = default(LayoutPassState);
        state.Page2 = page;
        // The carried-over fields are reset only when the section holds exactly one page;
        // otherwise they continue from the previous call.
        if (param.Page.Section.Count == 1)
        {
            isContinued = false;
            offsetIndex = 0;
            remainingHeight = 0f;
        }
        int passCount = 0;
        float overflow = 0f;
        float startHeight = 0f;
        float availableHeight = 0f;
        int offsetCount = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;
        for (int index = 0; index < offsets.Length; index++)
        {
            float offset = offsets[index];
            // Runs while the offset at the shared offsetIndex matches the current one, so the
            // carried index decides how many passes this offset gets.
            while (param.VerticalOffsets[offsetIndex] == offset)
            {
                if (passCount == 0)
                {
                    // The first pass spans from the caller's top to the offset, e.g. Y 100 and
                    // offset 700 give height 600, and that 600 is taken off the carried remaining
                    // height.
                    bounds = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
                    remainingHeight -= offset - param.Bounds.Y;
                }
                else if (isContinued)
                {
                    // Once every offset is used, empty bounds let AdjustBounds widen them to the
                    // whole client area.
                    bounds = RectangleF.Empty;
                }
                else
                {
                    bounds = new RectangleF(0f, 0f, 0f, offset);
                }
                if (remainingHeight > 0f)
                {
                    bounds.Height += remainingHeight;
                }
                // Height beyond the page is clamped and kept as overflow, e.g. 900 on an 800-high
                // page gives height 800 and overflow 100.
                if (bounds.Height > page.GetClientSize().Height)
                {
                    overflow = bounds.Height - page.GetClientSize().Height;
                    bounds.Height = page.GetClientSize().Height;
                }
                else
                {
                    overflow = 0f;
                }
                startHeight = bounds.Height;
                bool cancel = OnBeginPageLayout(page, ref bounds);
                EndPageLayoutEventArgs endArgs = null;
                // When the offset lies on the page but the requested height plus overflow exceed
                // it, the height is set to GetAvailableHeight's value (the subtraction reduces to
                // that).
                if (offset < page.GetClientSize().Height && startHeight + overflow > page.GetClientSize().Height)
                {
                    availableHeight = GetAvailableHeight(bounds, area, page);
                    bounds.Height -= bounds.Height - availableHeight;
                }
                if (!cancel)
                {
                    state = LayoutOnPage(page, bounds, area, layoutParams);
                    endArgs = OnEndPageLayout(state);
                    cancel = endArgs != null && endArgs.Cancel;
                }
                // Carries forward the part of the bounds the widget did not use, plus any clamped
                // overflow, into the next pass.
                remainingHeight = bounds.Height - state.Area.Height;
                remainingHeight += overflow;
                if (state.IsSinglePage || cancel)
                {
                    result = GetLayoutResult(state);
                    break;
                }
                bounds = GetLayoutBounds(layoutParams);
                area = GetRemainingBounds(area, state);
                if (endArgs == null || endArgs.NextPage == null)
                {
                    page = GetNewPage(page);
                }
                else
                {
                    page = endArgs.NextPage;
                }
                // Leftover height that still exceeds the page is laid out here in page-sized
                // chunks without raising begin or end events, reusing the last end event's
                // next-page choice.
                if (offset < page.GetClientSize().Height && startHeight + remainingHeight > page.GetClientSize().Height)
                {
                    remainingHeight += startHeight - availableHeight;
                    while (remainingHeight > 0f)
                    {
                        if (remainingHeight > page.GetClientSize().Height)
                        {
                            bounds = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
                        }
                        else
                        {
                            bounds = new RectangleF(0f, 0f, 0f, remainingHeight);
                        }
                        state = LayoutOnPage(page, bounds, area, layoutParams);
                        area.Y += state.Area.Height;
                        area.Height -= state.Area.Height;
                        remainingHeight -= state.Area.Height;
                        // Rounding to whole units after each chunk stops tiny fractional
                        // remainders from keeping this loop running.
                        remainingHeight = (float)Math.Round((double)remainingHeight);
                        if (endArgs == null || endArgs.NextPage == null)
                        {
                            page = GetNewPage(page);
                        }
                        else
                        {
                            page = endArgs.NextPage;
                        }
                    }
                    remainingHeight = 0f;
                    overflow = 0f;
                }
                offsetIndex++;
                passCount++;
                // Pins the index to the last offset so later lookups stay in range, and marks the
                // layout as continued.
                if (offsetIndex == offsetCount)
                {
                    offsetIndex--;
                    isContinued = true;
                    remainingHeight = 0f;
                }
            }
            if (state.IsSinglePage)
            {
                return result;
            }
        }
        return result;
    }

    /// <summary>
    /// A zero or negative width or height means "to the edge of the page", e.g. width 0 at X 50 on
    /// a 500-wide page becomes 450.
    /// </summary>
    protected virtual RectangleF AdjustBounds(PdfPageBase page, RectangleF bounds, RectangleF area, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 19));
        }
        SizeF clientSize = page.Canvas.ClientSize;
        bounds.Width = ((bounds.Width > 0f) ? bounds.Width : (clientSize.Width - bounds.X));
        bounds.Height = ((bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y));
        return bounds;
    }

    private PdfLayoutResult GetLayoutResult(LayoutPassState state)
    {
        PdfLayoutResult result = new PdfLayoutResult(state.Page2, state.Area);
        return result;
    }

    private LayoutPassState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF area, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 13));
        }
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 13));
        }
        LayoutPassState state = default(LayoutPassState);
        bounds = AdjustBounds(page, bounds, area, param);
        bool fits = FitsOnPage(bounds, area);
        bool canDraw;
        // Unless the break mode is FitElement, the widget is always drawn; with FitElement, a
        // widget that does not fit is drawn only on a page other than the starting one, so the
        // first page is skipped.
        if (param.Format.Break != PdfLayoutBreakType.FitElement || fits)
        {
            canDraw = true;
        }
        else
        {
            canDraw = !ReferenceEquals(page, param.Page);
        }
        bool finished = false;
        if (canDraw)
        {
            RectangleF drawBounds = GetDrawBounds(bounds, area);
            DrawWidget(page.Canvas, bounds, drawBounds);
            // When nothing is drawn the used area stays empty, so the caller advances to a new
            // page without consuming any widget height.
            state.Area = GetUsedArea(bounds, area);
            // The widget is finished once the page bounds are at least as tall as the part still
            // left to draw.
            finished = bounds.Height >= area.Height;
        }
        state.IsSinglePage = finished || param.Format.Layout == PdfLayoutType.OnePage;
        state.Page2 = page;
        return state;
    }

    private RectangleF GetRemainingBounds(RectangleF area, LayoutPassState state)
    {
        RectangleF used = state.Area;
        // Shifts the remaining area past the height just drawn, e.g. Y 0 and height 1000 with 700
        // used give Y 700 and height 300.
        area.Y += used.Height;
        area.Height -= used.Height;
        return area;
    }

    /// <summary>
    /// True when the rest of the widget's height fits within the page bounds, e.g. 300 remaining
    /// within 400.
    /// </summary>
    private bool FitsOnPage(RectangleF bounds, RectangleF area)
    {
        return area.Height <= bounds.Height;
    }

    /// <summary>
    /// Shifts the drawing origin up by the height already drawn, so with bounds Y 40 and area Y 300
    /// the widget is drawn at Y -260 and only its next slice shows inside the clip.
    /// </summary>
    private RectangleF GetDrawBounds(RectangleF bounds, RectangleF area)
    {
        RectangleF result = bounds;
        result.Y -= area.Y;
        result.Height += area.Y;
        return result;
    }

    private RectangleF GetUsedArea(RectangleF bounds, RectangleF area)
    {
        RectangleF result = bounds;
        // Reports no more height than the widget still has left, so a short final slice does not
        // claim the whole page.
        result.Height = Math.Min(result.Height, area.Height);
        return result;
    }

    private void DrawWidget(PdfCanvas canvas, RectangleF clip, RectangleF drawBounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 4));
        }
        // The save and restore in finally keep the clip from affecting later drawing on the
        // canvas, even if Draw throws.
        PdfGraphicsState graphicsState = canvas.Save();
        try
        {
            canvas.SetClip(clip);
            Widget().Draw(canvas, drawBounds.Location);
        }
        finally
        {
            canvas.Restore(graphicsState);
        }
    }

    private EndPageLayoutEventArgs OnEndPageLayout(LayoutPassState state)
    {
        EndPageLayoutEventArgs args = null;
        // The event arguments are built only when the widget asks for this event; otherwise null
        // means no cancel and no next page.
        if (Widget().RaiseEndPageLayout)
        {
            PdfLayoutResult result = GetLayoutResult(state);
            args = new EndPageLayoutEventArgs(result);
            Widget().OnLayoutEvent(args);
        }
        return args;
    }

    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (Widget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
            Widget().OnLayoutEvent(args);
            cancel = args.Cancel;
            // Handlers may replace the bounds as well as cancel, and the caller continues with
            // whatever they set.
            bounds = args.Bounds;
        }
        return cancel;
    }

    /// <summary>
    /// By default this returns the bounds height unchanged, so LayoutHtml2's adjustment has no
    /// effect unless a subclass overrides it.
    /// </summary>
    protected virtual float GetAvailableHeight(RectangleF bounds, RectangleF area, PdfPageBase page)
    {
        return bounds.Height;
    }
}
