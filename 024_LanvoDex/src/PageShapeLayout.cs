/*
 * Lays out a shape widget on one or more PDF pages, drawing the slice of the shape that fits each
 * page and carrying the rest to the next page. Both entry points loop over pages: they raise the
 * begin-page handler, call LayoutOnPage to resolve bounds, clip and draw, raise the end-page
 * handler, then move the shape's bounds past the drawn height. LayoutHtml also walks a list of
 * vertical offsets, keeping its position and leftover height in the instance fields ajfa, ajfb and
 * ajfc between passes and between calls.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class PageShapeLayout : ElementLayouter
{
    public PageShapeLayout(PdfShapeWidget widget)
        : base(widget)
    {
    }

    /// <summary>
    /// Returns the result of jcr() as a PdfShapeWidget, or null when that result is of another
    /// type.
    /// </summary>
    public PdfShapeWidget ShapeWidget()
    {
        return jcr() as PdfShapeWidget;
    }

    /// <summary>
    /// Repeats page by page until LayoutOnPage sets ajfh or a handler cancels, then reports the
    /// last page and laid-out bounds.
    /// </summary>
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF shapeBounds = ShapeWidget().GetBounds();
        PdfTemplate template = ShapeWidget() as PdfTemplate;
        // For a template turned 90 or 270 degrees, the width and height of bjv are swapped to form
        // the shape size, but only when bjv.Width is positive.
        if (template != null
            && (template.Rotation == PdfPageRotateAngle.RotateAngle270 || template.Rotation == PdfPageRotateAngle.RotateAngle90)
            && template.bjv.Width > 0f)
        {
            shapeBounds = new RectangleF(shapeBounds.X, shapeBounds.Y, template.bjv.Height, template.bjv.Width);
        }

        // The shape is measured from its own origin, so its Y later counts how much of it has
        // already been drawn.
        shapeBounds.Location = PointF.Empty;
        LayoutState state = default(LayoutState);
        // Seeding the page means that a cancel before the first layout still reports the starting
        // page, with empty bounds.
        state.ajff = page;
        while (true)
        {
            bool cancel = OnBeginPageLayout(page, ref bounds);
            EndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(page, bounds, shapeBounds, param);
                endArgs = OnEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }

            // If the begin handler cancels, this stops with the previous state and no layout on
            // the current page.
            if (state.ajfh || cancel)
            {
                break;
            }

            bounds = jcr(param);
            shapeBounds = GetRemainingBounds(shapeBounds, state);
            // A NextPage from the end handler takes priority, otherwise jcu supplies the next
            // page.
            page = (endArgs != null && endArgs.NextPage != null) ? endArgs.NextPage : jcu(page);
        }

        return GetLayoutResult(state);
    }

    protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }

        PdfLayoutParams layoutParams = new PdfLayoutParams
        {
            Bounds = param.Bounds,
            Format = param.Format,
            Page = param.Page
        };
        // With a single offset there is nothing to split, so layout goes to jcu with the plain
        // parameters.
        if (param.VerticalOffsets.Length == 1)
        {
            return jcu(layoutParams);
        }

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF shapeBounds = ShapeWidget().GetBounds();
        shapeBounds.Location = PointF.Empty;
        PdfLayoutResult result = null;
        LayoutState state = default(LayoutState);
        state.ajff = page;
        // When the section has exactly one page, the offset index, carried height and end flag are
        // reset. Otherwise they keep their values from the previous call.
        if (param.Page.Section.Count == 1)
        {
            ajfc = false;
            ajfa = 0;
            ajfb = 0f;
        }

        int pass = 0;
        float overflow = 0f;
        float startHeight = 0f;
        float fittedHeight = 0f;
        int offsetCount = param.VerticalOffsets.Length;
        float[] verticalOffsets = param.VerticalOffsets;
        for (int index = 0; index < verticalOffsets.Length; index++)
        {
            float offset = verticalOffsets[index];
            // Equal consecutive offsets are consumed here, since ajfa advances past each of them.
            // For [100, 100, 300], offset 100 runs two passes, and the second 100 in the outer
            // loop finds 300 and runs none.
            while (param.VerticalOffsets[ajfa] == offset)
            {
                // The first pass spans from the original top to the offset, and its height is
                // subtracted from the carry. Later passes start at 0. After the last offset, empty
                // bounds let ResolveBounds use the whole client area.
                if (pass == 0)
                {
                    bounds = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
                    ajfb -= offset - param.Bounds.Y;
                }
                else if (!ajfc)
                {
                    bounds = new RectangleF(0f, 0f, 0f, offset);
                }
                else
                {
                    bounds = RectangleF.Empty;
                }

                if (ajfb > 0f)
                {
                    bounds.Height += ajfb;
                }

                // Height beyond one page is held back as overflow. For a height of 900 on a client
                // height of 700, overflow is 200 and the height becomes 700.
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
                if (offset < page.GetClientSize().Height && startHeight + overflow > page.GetClientSize().Height)
                {
                    fittedHeight = GetHeight(bounds, shapeBounds, page);
                    bounds.Height -= bounds.Height - fittedHeight;
                }

                if (!cancel)
                {
                    state = LayoutOnPage(page, bounds, shapeBounds, layoutParams);
                    endArgs = OnEndPageLayout(state);
                    cancel = endArgs != null && endArgs.Cancel;
                }

                // The unconsumed height plus any overflow becomes the carry for the next pass.
                ajfb = bounds.Height - state.ajfg.Height;
                ajfb += overflow;
                if (state.ajfh || cancel)
                {
                    result = GetLayoutResult(state);
                    break;
                }

                bounds = jcr(layoutParams);
                shapeBounds = GetRemainingBounds(shapeBounds, state);
                page = (endArgs != null && endArgs.NextPage != null) ? endArgs.NextPage : jcu(page);
                // If the carry still exceeds a page, the remainder is drawn on the following pages
                // in chunks no taller than the client height, advancing the shape each time. The
                // carry is then cleared.
                if (offset < page.GetClientSize().Height && startHeight + ajfb > page.GetClientSize().Height)
                {
                    ajfb += startHeight - fittedHeight;
                    while (ajfb > 0f)
                    {
                        if (ajfb > page.GetClientSize().Height)
                        {
                            bounds = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
                        }
                        else
                        {
                            bounds = new RectangleF(0f, 0f, 0f, ajfb);
                        }

                        state = LayoutOnPage(page, bounds, shapeBounds, layoutParams);
                        shapeBounds.Y += state.ajfg.Height;
                        shapeBounds.Height -= state.ajfg.Height;
                        ajfb -= state.ajfg.Height;
                        // Rounding keeps a tiny floating-point remainder from adding one more
                        // near-empty page.
                        ajfb = (float)Math.Round(ajfb);
                        page = (endArgs != null && endArgs.NextPage != null) ? endArgs.NextPage : jcu(page);
                    }

                    ajfb = 0f;
                    overflow = 0f;
                }

                ajfa++;
                pass++;
                // At the end of the list, the index is held on the last offset and ajfc is set, so
                // that later passes use full-page bounds with no carry.
                if (ajfa == offsetCount)
                {
                    ajfa--;
                    ajfc = true;
                    ajfb = 0f;
                }
            }

            if (state.ajfh)
            {
                return result;
            }
        }

        return result;
    }

    /// <summary>
    /// Fills in a missing size from the canvas client area. Bounds of (10, 20, 0, 0) on a 500×700
    /// client area give a width of 490 and a height of 680.
    /// </summary>
    protected virtual RectangleF ResolveBounds(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }

        SizeF clientSize = page.Canvas.ClientSize;
        bounds.Width = ((bounds.Width > 0f) ? bounds.Width : (clientSize.Width - bounds.X));
        bounds.Height = ((bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y));
        return bounds;
    }

    private PdfLayoutResult GetLayoutResult(LayoutState state)
    {
        return new PdfLayoutResult(state.ajff, state.ajfg);
    }

    private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }

        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }

        LayoutState result = default(LayoutState);
        bounds = ResolveBounds(page, bounds, shapeBounds, param);
        float scaleX = 1f;
        float scaleY = 1f;
        bool fits = FitsInBounds(bounds, shapeBounds);
        // In one-page mode with margins and a non-empty shape, the shape is forced to fit. It is
        // scaled on each axis to the page less its margins: 540×720 against a 1080×720 shape gives
        // scales of 0.5 and 1.
        if (param.Format.Layout == PdfLayoutType.OnePage
            && page.Section != null
            && page.Section.PageSettings != null
            && page.Section.PageSettings.Margins != null
            && shapeBounds.Width > 0f
            && shapeBounds.Height > 0f)
        {
            fits = true;
            PdfMargins margins = page.Section.PageSettings.Margins;
            float width = page.ActualSize.Width - margins.Left - margins.Right;
            float height = page.ActualSize.Height - margins.Top - margins.Bottom;
            scaleX = width / shapeBounds.Width;
            scaleY = height / shapeBounds.Height;
        }

        // With FitElement, a shape that does not fit is skipped on the first page but drawn on any
        // later page.
        bool draw = param.Format.Break != PdfLayoutBreakType.FitElement || fits || page != param.Page;
        bool finished = false;
        if (draw)
        {
            RectangleF drawBounds = OffsetBounds(bounds, shapeBounds);
            DrawShape(page.Canvas, bounds, drawBounds, scaleX, scaleY);
            result.ajfg = ClipHeight(bounds, shapeBounds);
            // The 0.01 tolerance absorbs rounding. One-page mode is always treated as finished.
            finished = bounds.Height + 0.01f >= shapeBounds.Height;
        }

        result.ajfh = finished || param.Format.Layout == PdfLayoutType.OnePage;
        result.ajff = page;
        return result;
    }

    /// <summary>
    /// Advances the shape past the drawn height. A shape of height 1000 with 700 drawn becomes Y
    /// 700, height 300.
    /// </summary>
    private RectangleF GetRemainingBounds(RectangleF bounds, LayoutState state)
    {
        RectangleF laidOut = state.ajfg;
        bounds.Y += laidOut.Height;
        bounds.Height -= laidOut.Height;
        return bounds;
    }

    private bool FitsInBounds(RectangleF bounds, RectangleF shapeBounds)
    {
        return shapeBounds.Height <= bounds.Height + 0.01f;
    }

    /// <summary>
    /// Moves the drawing origin up by the part already drawn. For Y 0, height 700 and a shape Y of
    /// 300, the result is Y -300 and height 1000, so the clip shows the shape from 300 onward.
    /// </summary>
    private RectangleF OffsetBounds(RectangleF bounds, RectangleF shapeBounds)
    {
        bounds.Y -= shapeBounds.Y;
        bounds.Height += shapeBounds.Y;
        return bounds;
    }

    /// <summary>
    /// Caps the reported height at what remains of the shape, so the last page reports only the
    /// rows it used.
    /// </summary>
    private RectangleF ClipHeight(RectangleF bounds, RectangleF shapeBounds)
    {
        if (bounds.Height > shapeBounds.Height)
        {
            bounds.Height = shapeBounds.Height;
        }

        return bounds;
    }

    /// <summary>
    /// Saving and restoring the graphics state in finally keeps the clip and scale from affecting
    /// later drawing on the canvas, even if Draw throws.
    /// </summary>
    private void DrawShape(PdfCanvas canvas, RectangleF clipBounds, RectangleF bounds, float scaleX, float scaleY)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }

        PdfGraphicsState state = canvas.Save();
        try
        {
            canvas.SetClip(clipBounds);
            if (scaleX != 1f || scaleY != 1f)
            {
                canvas.ScaleTransform(scaleX, scaleY);
            }

            ShapeWidget().Draw(canvas, bounds.Location);
        }
        finally
        {
            canvas.Restore(state);
        }
    }

    /// <summary>
    /// Returns null when the widget does not raise the event. Callers treat null as no cancel and
    /// no replacement page.
    /// </summary>
    private EndPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        EndPageLayoutEventArgs endPageLayoutEventArgs = null;
        if (ShapeWidget().RaiseEndPageLayout)
        {
            PdfLayoutResult pdfLayoutResult = GetLayoutResult(state);
            endPageLayoutEventArgs = new EndPageLayoutEventArgs(pdfLayoutResult);
            ShapeWidget().bhi(endPageLayoutEventArgs);
        }

        return endPageLayoutEventArgs;
    }

    /// <summary>
    /// The handler may both cancel the page and replace the bounds, and the caller sees the new
    /// bounds through ref.
    /// </summary>
    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool result = false;
        if (ShapeWidget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
            ShapeWidget().bhi(beginPageLayoutEventArgs);
            result = beginPageLayoutEventArgs.Cancel;
            bounds = beginPageLayoutEventArgs.Bounds;
        }

        return result;
    }

    /// <summary>
    /// By default returns the height unchanged, so the trim in LayoutHtml removes nothing unless a
    /// subclass overrides this.
    /// </summary>
    protected virtual float GetHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
    {
        return bounds.Height;
    }
}
