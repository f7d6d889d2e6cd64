/*
 * Lays out a shape widget onto PDF pages by drawing it into a clipped region on each page and
 * carrying the undrawn remainder onward. Both Layout overloads repeat the same cycle: raise the
 * begin-page event, draw through LayoutOnPage, and raise the end-page event. They then either
 * stop, when the shape is finished or a handler cancels, or shift the shape's remaining bounds
 * down by the drawn height and continue on the next page. The HTML overload instead cuts pages
 * into slices at a list of vertical offsets, and keeps state across passes in the fields abxd (an
 * index into the offsets), abxe (a carried height) and abxf (a flag). LayoutOnPage is the one
 * place that decides whether to draw, applies one-page scaling and reports completion.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class ShapeWidgetLayouter : LayoutBase
{
    public ShapeWidgetLayouter(PdfShapeWidget widget)
        : base(widget)
    {
    }

    public PdfShapeWidget Widget()
    {
        // The as cast yields null when gfn() returns something that is not a PdfShapeWidget.
        return gfn() as PdfShapeWidget;
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("43D2E6D0-32E9-40EC-AF57-E0FE2E198913", 3));
        }

        PdfPageBase pdfPageBase = param.Page;
        RectangleF client = param.Bounds;
        RectangleF shapeBounds = Widget().GetBounds();
        // Zeroing the location puts shapeBounds in the shape's own coordinates, so its Y can
        // record how much of the shape has already been drawn.
        shapeBounds.Location = PointF.Empty;
        PdfLayoutResult result = null;
        LayoutState state = default(LayoutState);
        state.Page2 = pdfPageBase;

        while (true)
        {
            // A begin handler may replace client or cancel. On a cancel nothing is drawn, and the
            // result reuses the previous state, or on the first page a default state holding only
            // Page2.
            bool cancel = BeginLayoutPage(pdfPageBase, ref client);
            EndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(pdfPageBase, client, shapeBounds, param);
                endArgs = EndLayoutPage(state);
                cancel = endArgs != null && endArgs.Cancel;
            }

            // LayoutOnPage sets Overflow when the rest of the shape fitted or the layout is
            // one-page, so here it acts as the stop signal.
            if (state.Overflow || cancel)
            {
                break;
            }

            client = gfn(param);
            // For example, a 500-high shape that drew 300 on this page continues with Y 300 and
            // Height 200.
            shapeBounds = GetRemainingBounds(shapeBounds, state);
            // A NextPage supplied by the end-page handler takes precedence over gfq.
            if (endArgs != null && endArgs.NextPage != null)
            {
                pdfPageBase = endArgs.NextPage;
            }
            else
            {
                pdfPageBase = gfq(pdfPageBase);
            }
        }

        result = GetLayoutResult(state);
        return result;
    }

    protected override PdfLayoutResult Layout(HtmlToPdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("43D2E6D0-32E9-40EC-AF57-E0FE2E198913", 13));
        }

        PdfLayoutParams parms = new PdfLayoutParams();
        parms.Bounds = param.Bounds;
        parms.Format = param.Format;
        parms.Page = param.Page;
        // With a single offset there is nothing to slice, so the copied parameters go straight to
        // gfq.
        if (param.VerticalOffsets.Length == 1)
        {
            return gfq(parms);
        }

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF client = Widget().GetBounds();
        client.Location = PointF.Empty;
        PdfLayoutResult result = null;
        LayoutState state = default(LayoutState);
        state.Page2 = page;

        // When the section's Count is 1, the fields carried between calls are reset before slicing
        // begins.
        if (param.Page.Section.Count == 1)
        {
            abxf = false;
            abxd = 0;
            abxe = 0f;
        }

        int pass = 0;
        float overflow = 0f;
        float startHeight = 0f;
        float layoutHeight = 0f;
        int offsetCount = param.VerticalOffsets.Length;
        float[] verticalOffsets = param.VerticalOffsets;

        for (int index = 0; index < verticalOffsets.Length; index++)
        {
            float offset = verticalOffsets[index];
            // The loop runs while the offset at index abxd equals the current offset. abxd
            // advances on each pass, so this consumes a run of equal offsets.
            while (param.VerticalOffsets[abxd] == offset)
            {
                if (pass == 0)
                {
                    // The first slice runs from Bounds.Y down to the offset. With Y 100 and offset
                    // 700 it is 600 high, and abxe drops by 600.
                    bounds = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
                    abxe = abxe - (offset - param.Bounds.Y);
                }
                else if (abxf)
                {
                    bounds = RectangleF.Empty;
                }
                else
                {
                    bounds = new RectangleF(0f, 0f, 0f, offset);
                }

                // Any positive height carried over from the previous pass is added to this slice.
                if (abxe > 0f)
                {
                    bounds.Height += abxe;
                }

                // The slice is clipped to the page's client height, and the excess is kept. A
                // 900-high slice on an 800-high client area gives an overflow of 100.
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
                bool cancel = BeginLayoutPage(page, ref bounds);
                EndPageLayoutEventArgs endArgs = null;

                // This applies only when the offset lies on this page but the unclipped slice ran
                // past it. By default GetLayoutHeight returns bounds.Height, so the next line
                // subtracts zero.
                if (offset < page.GetClientSize().Height && startHeight + overflow > page.GetClientSize().Height)
                {
                    layoutHeight = GetLayoutHeight(bounds, client, page);
                    bounds.Height -= bounds.Height - layoutHeight;
                }

                if (!cancel)
                {
                    state = LayoutOnPage(page, bounds, client, parms);
                    endArgs = EndLayoutPage(state);
                    cancel = endArgs != null && endArgs.Cancel;
                }

                // The part of the slice the shape did not use, plus the clipped excess, carries
                // into the next pass.
                abxe = bounds.Height - state.Bounds2.Height;
                abxe += overflow;

                if (state.Overflow || cancel)
                {
                    result = GetLayoutResult(state);
                    break;
                }

                bounds = gfn(parms);
                client = GetRemainingBounds(client, state);
                if (endArgs != null && endArgs.NextPage != null)
                {
                    page = endArgs.NextPage;
                }
                else
                {
                    page = gfq(page);
                }

                // A slice that spilled past the page is finished on the following pages, each
                // taking at most one client height. Rounding turns a leftover below 0.5 into 0, so
                // the loop can end.
                if (offset < page.GetClientSize().Height && startHeight + abxe > page.GetClientSize().Height)
                {
                    abxe += startHeight - layoutHeight;
                    while (abxe > 0f)
                    {
                        if (abxe > page.GetClientSize().Height)
                        {
                            bounds = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
                        }
                        else
                        {
                            bounds = new RectangleF(0f, 0f, 0f, abxe);
                        }

                        state = LayoutOnPage(page, bounds, client, parms);
                        client.Y += state.Bounds2.Height;
                        client.Height -= state.Bounds2.Height;
                        abxe -= state.Bounds2.Height;
                        abxe = (float)Math.Round(abxe);

                        // The endArgs from before this loop is reused for every page it advances
                        // through.
                        if (endArgs != null && endArgs.NextPage != null)
                        {
                            page = endArgs.NextPage;
                        }
                        else
                        {
                            page = gfq(page);
                        }
                    }

                    abxe = 0f;
                    overflow = 0f;
                }

                // When abxd reaches the count it is held at the last index, and abxf makes later
                // passes use empty bounds.
                abxd++;
                pass++;
                if (abxd == offsetCount)
                {
                    abxd--;
                    abxf = true;
                    abxe = 0f;
                }
            }

            // The layout returns as soon as the shape has finished.
            if (state.Overflow)
            {
                return result;
            }
        }

        return result;
    }

    protected virtual RectangleF PrepareBounds(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("43D2E6D0-32E9-40EC-AF57-E0FE2E198913", 1));
        }

        SizeF clientSize = page.Canvas.ClientSize;
        // A width or height that is not positive means "to the client edge". With X 50 and a
        // client width of 500, the width becomes 450.
        bounds.Width = ((bounds.Width > 0f) ? bounds.Width : (clientSize.Width - bounds.X));
        bounds.Height = ((bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y));
        return bounds;
    }

    private PdfLayoutResult GetLayoutResult(LayoutState state)
    {
        PdfLayoutResult result = new PdfLayoutResult(state.Page2, state.Bounds2);
        return result;
    }

    private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("43D2E6D0-32E9-40EC-AF57-E0FE2E198913", 12));
        }
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("43D2E6D0-32E9-40EC-AF57-E0FE2E198913", 12));
        }

        LayoutState result = default(LayoutState);
        bounds = PrepareBounds(page, bounds, shapeBounds, param);
        float scaleX = 1f;
        float scaleY = 1f;
        // This is measured against the prepared bounds, which already have their defaults filled
        // in.
        bool fits = FitsInBounds(bounds, shapeBounds);

        // One-page layout with margins and a positive shape size forces the shape to fit and
        // scales it to the page less its margins. A 600-wide page with 50 margins on each side
        // gives 500, so a 250-wide shape gets scaleX 2. The positive-size checks keep the
        // divisions safe from zero.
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

        bool draw;
        // Under FitElement, a shape that does not fit is skipped on the starting page and drawn
        // only on a later page.
        if (param.Format.Break != PdfLayoutBreakType.FitElement || fits)
        {
            draw = true;
        }
        else
        {
            draw = page != param.Page;
        }

        bool finished = false;
        if (draw)
        {
            RectangleF drawBounds = GetDrawBounds(bounds, shapeBounds);
            DrawShape(page.Canvas, bounds, drawBounds, scaleX, scaleY);
            result.Bounds2 = ClipHeight(bounds, shapeBounds);
            // The shape is finished when the bounds are at least as tall as what remains of it.
            finished = (bounds.Height >= shapeBounds.Height);
        }

        // A one-page layout always ends after its first page, whether or not the shape finished.
        result.Overflow = finished || param.Format.Layout == PdfLayoutType.OnePage;
        result.Page2 = page;
        return result;
    }

    /// <summary>
    /// Used between pages to drop the part just drawn, as traced in Layout.
    /// </summary>
    private RectangleF GetRemainingBounds(RectangleF shapeBounds, LayoutState state)
    {
        RectangleF rectangleF = state.Bounds2;
        shapeBounds.Y += rectangleF.Height;
        shapeBounds.Height -= rectangleF.Height;
        return shapeBounds;
    }

    private bool FitsInBounds(RectangleF bounds, RectangleF shapeBounds)
    {
        bool result = shapeBounds.Height <= bounds.Height;
        return result;
    }

    /// <summary>
    /// Shifting up by the drawn amount puts the next unseen part at the top of the clip. With
    /// shapeBounds.Y at 300 and bounds.Y at 0, the shape is drawn at -300, so its first 300 units
    /// fall above the clip.
    /// </summary>
    private RectangleF GetDrawBounds(RectangleF bounds, RectangleF shapeBounds)
    {
        RectangleF result = bounds;
        result.Y -= shapeBounds.Y;
        result.Height += shapeBounds.Y;
        return result;
    }

    private RectangleF ClipHeight(RectangleF bounds, RectangleF shapeBounds)
    {
        RectangleF result = bounds;
        // The reported height is capped at what remains of the shape, so a short remainder on a
        // tall page does not count as using the whole page.
        result.Height = Math.Min(result.Height, shapeBounds.Height);
        return result;
    }

    private void DrawShape(PdfCanvas canvas, RectangleF clip, RectangleF drawBounds, float scaleX, float scaleY)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("43D2E6D0-32E9-40EC-AF57-E0FE2E198913", 14));
        }

        // Save and Restore in the finally block keep the clip and scale from reaching later
        // drawing, even when Draw throws.
        PdfGraphicsState state = canvas.Save();
        try
        {
            canvas.SetClip(clip);
            // The transform is applied only when a factor differs from 1, which only the one-page
            // branch sets.
            if (scaleX != 1f || scaleY != 1f)
            {
                canvas.ScaleTransform(scaleX, scaleY);
            }
            Widget().Draw(canvas, drawBounds.Location);
        }
        finally
        {
            canvas.Restore(state);
        }
    }

    private EndPageLayoutEventArgs EndLayoutPage(LayoutState state)
    {
        EndPageLayoutEventArgs endPageLayoutEventArgs = null;
        // With the event disabled this returns null, which callers treat as no cancel and no
        // chosen next page.
        if (Widget().RaiseEndPageLayout)
        {
            PdfLayoutResult result = GetLayoutResult(state);
            endPageLayoutEventArgs = new EndPageLayoutEventArgs(result);
            Widget().btw(endPageLayoutEventArgs);
        }
        return endPageLayoutEventArgs;
    }

    private bool BeginLayoutPage(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (Widget().RaiseBeginPageLayout)
        {
            // The handler sees the current bounds and may change them; the change reaches the
            // caller through ref.
            BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
            Widget().btw(beginPageLayoutEventArgs);
            cancel = beginPageLayoutEventArgs.Cancel;
            bounds = beginPageLayoutEventArgs.Bounds;
        }
        return cancel;
    }

    /// <summary>
    /// By default this returns the slice height unchanged. Overriding it lets a subclass shorten a
    /// spilled slice in the HTML layout.
    /// </summary>
    protected virtual float GetLayoutHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
    {
        float height = bounds.Height;
        return height;
    }
}
