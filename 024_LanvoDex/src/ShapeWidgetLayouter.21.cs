/*
 * Lays out a shape widget over one or more PDF pages by drawing a clipped slice of it per page
 * until its full height has been placed. LayoutPage loops over pages: it raises the begin event,
 * calls LayoutOnPage to draw the slice that fits the current bounds, raises the end event, then
 * shifts widgetBounds down by the height just drawn and moves to the next page. LayoutHtml slices
 * the widget at each entry of VerticalOffsets instead, carrying the offset index, leftover height
 * and an end-of-offsets flag in the fields acfk, acfl and acfm between passes and calls.
 * LayoutState passes the page (acfp), laid-out rectangle (acfq) and finished flag (acfr) from
 * LayoutOnPage back to the loops.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class ShapeWidgetLayouter : BaseLayouter
{
    public ShapeWidgetLayouter(LanvoDex.Graphics.PdfShapeWidget widget) : base(widget){}

    /// <summary>
    /// Yields null if the stored element is not a PdfShapeWidget; members below dereference it
    /// without a check.
    /// </summary>
    public PdfShapeWidget Widget
    {
        get
        {
            return base.ggu() as LanvoDex.Graphics.PdfShapeWidget;
        }
    }

    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF widgetBounds = Widget.GetBounds();

        PdfTemplate template = Widget as LanvoDex.Graphics.PdfTemplate;
        // For a template rotated 90 or 270 degrees, amcf's width and height are swapped, so a
        // 200x100 amcf pages as 100 wide and 200 tall.
        if (template != null
            && (template.Rotation == PdfPageRotateAngle.RotateAngle270 || template.Rotation == PdfPageRotateAngle.RotateAngle90)
            && template.amcf.Width > 0f)
        {
            widgetBounds = new RectangleF(widgetBounds.X, widgetBounds.Y, template.amcf.Height, template.amcf.Width);
        }

        // With the location at zero, widgetBounds.Y is the part of the widget already placed,
        // starting from 0.
        widgetBounds.Location = PointF.Empty;
        LayoutState state = default(LayoutState);
        state.acfp = page;

        // Exits only when a slice reports finished (always true for OnePage layout) or an event
        // handler cancels; a cancel before any layout returns the default state holding just the
        // page.
        while (true)
        {
            bool cancel = OnBeginPageLayout(page, ref bounds);
            EndPageLayoutEventArgs endPageLayoutEventArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(page, bounds, widgetBounds, param);
                endPageLayoutEventArgs = OnEndPageLayout(state);
                cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
            }

            if (state.acfr || cancel)
            {
                return GetLayoutResult(state);
            }

            // Example: a 1000-high widget with 700 placed continues with Y 700 and Height 300 on
            // the next page.
            bounds = this.ggu(param);
            widgetBounds = ShiftBounds(widgetBounds, state);

            PdfNewPage pdfNewPage;
            // A NextPage supplied by the end-event handler takes precedence over ggx.
            if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
            {
                pdfNewPage = endPageLayoutEventArgs.NextPage;
            }
            else
            {
                pdfNewPage = this.ggx(page);
            }
            page = pdfNewPage;
        }
    }

    protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }

        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = param.Bounds;
        layoutParams.Format = param.Format;
        layoutParams.Page = param.Page;

        // With a single offset there is nothing to slice, so the converted params go to ggx.
        if (param.VerticalOffsets.Length == 1)
        {
            return ggx(layoutParams);
        }

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF widgetBounds = Widget.GetBounds();
        widgetBounds.Location = PointF.Empty;
        PdfLayoutResult result = null;
        LayoutState state = default(LayoutState);
        state.acfp = page;

        // A one-page section restarts the offset index, leftover height and end flag kept in the
        // fields.
        if (param.Page.Section.Count == 1)
        {
            acfm = false;
            acfk = 0;
            acfl = 0f;
        }

        int pass = 0;
        float overflow = 0f;
        float requestedHeight = 0f;
        float measuredHeight = 0f;
        int count = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;

        for (int index = 0; index < offsets.Length; index++)
        {
            float offset = offsets[index];

            // Runs while the offset at acfk matches this offset; once acfk is clamped on the last
            // entry, the loop repeats on it until a slice finishes or is cancelled.
            while (param.VerticalOffsets[acfk] == offset)
            {
                if (pass != 0)
                {
                    // After the last offset, an empty rectangle lets ResolveBounds expand to the
                    // full client area.
                    if (acfm)
                    {
                        bounds = RectangleF.Empty;
                    }
                    else
                    {
                        bounds = new RectangleF(0f, 0f, 0f, offset);
                    }
                }
                else
                {
                    // The first pass spans from the requested top down to the offset, and that
                    // span is taken off the carried leftover.
                    bounds = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
                    acfl = acfl - (offset - param.Bounds.Y);
                }

                if (acfl > 0f)
                {
                    bounds.Height += acfl;
                }

                // Example: a 900-high slice on an 800-high client area is cut to 800 with 100 kept
                // as overflow.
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
                bool cancel = OnBeginPageLayout(page, ref bounds);
                EndPageLayoutEventArgs endPageLayoutEventArgs = null;

                // MeasureHeight may shorten the slice when the offset lies on the page but the
                // requested height plus overflow runs past it; the default keeps it unchanged.
                if (offset < page.GetClientSize().Height && requestedHeight + overflow > page.GetClientSize().Height)
                {
                    measuredHeight = MeasureHeight(bounds, widgetBounds, page);
                    bounds.Height -= bounds.Height - measuredHeight;
                }

                if (!cancel)
                {
                    state = LayoutOnPage(page, bounds, widgetBounds, layoutParams);
                    endPageLayoutEventArgs = OnEndPageLayout(state);
                    cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
                }

                // Leftover is the unused part of the slice plus the clamped overflow, e.g. 800
                // requested, 600 placed, 100 overflow gives 300.
                acfl = bounds.Height - state.acfq.Height;
                acfl += overflow;

                // result stays null when no pass finishes or cancels, and that null is what the
                // method returns.
                if (state.acfr || cancel)
                {
                    result = GetLayoutResult(state);
                    break;
                }

                bounds = ggu(layoutParams);
                widgetBounds = ShiftBounds(widgetBounds, state);

                if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
                {
                    page = endPageLayoutEventArgs.NextPage;
                }
                else
                {
                    page = ggx(page);
                }

                // Spills the leftover over following pages, at most one client height each,
                // without raising begin events.
                if (offset < page.GetClientSize().Height && requestedHeight + acfl > page.GetClientSize().Height)
                {
                    acfl += requestedHeight - measuredHeight;

                    while (acfl > 0f)
                    {
                        if (acfl > page.GetClientSize().Height)
                        {
                            bounds = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
                        }
                        else
                        {
                            bounds = new RectangleF(0f, 0f, 0f, acfl);
                        }

                        state = LayoutOnPage(page, bounds, widgetBounds, layoutParams);
                        widgetBounds.Y += state.acfq.Height;
                        widgetBounds.Height -= state.acfq.Height;
                        acfl -= state.acfq.Height;
                        // Rounding drops fractional remainders below 0.5 to zero so they do not
                        // force another page.
                        acfl = (float)Math.Round(acfl);

                        if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
                        {
                            page = endPageLayoutEventArgs.NextPage;
                        }
                        else
                        {
                            page = ggx(page);
                        }
                    }

                    acfl = 0f;
                    overflow = 0f;
                }

                acfk++;
                pass++;

                // Past the last offset the index is clamped back and acfm set, switching later
                // passes to full-page slices.
                if (acfk == count)
                {
                    acfk--;
                    acfm = true;
                    acfl = 0f;
                }
            }

            if (state.acfr)
            {
                return result;
            }
        }

        return result;
    }

    /// <summary>
    /// A zero or negative width or height extends to the client edge: a 600-wide client with X 50
    /// and width 0 gives width 550.
    /// </summary>
    protected virtual RectangleF ResolveBounds(PdfPageBase page, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }

        SizeF clientSize = page.Canvas.ClientSize;
        bounds.Width = ((bounds.Width > 0f) ? bounds.Width : (clientSize.Width - bounds.X));
        bounds.Height = ((bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y));
        return bounds;
    }

    private PdfLayoutResult GetLayoutResult(LayoutState state)
    {
        return new PdfLayoutResult(state.acfp, state.acfq);
    }

    /// <summary>
    /// Draws one slice and reports the page, the height consumed and whether the widget is
    /// complete.
    /// </summary>
    private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException("page");
        }

        if (param == null)
        {
            throw new ArgumentNullException("page");
        }

        LayoutState result = default(LayoutState);
        bounds = this.ResolveBounds(page, bounds, widgetBounds, param);
        float scaleX = 1f;
        float scaleY = 1f;
        bool fits = this.FitsHeight(bounds, widgetBounds);

        // OnePage layout forces a fit and scales the widget to the page minus margins: 612 wide
        // with 36 margins is 540, so a 1080-wide widget gets scaleX 0.5.
        if (param.Format.Layout == PdfLayoutType.OnePage
            && page.Section != null
            && page.Section.PageSettings != null
            && page.Section.PageSettings.Margins != null
            && widgetBounds.Width > 0f
            && widgetBounds.Height > 0f)
        {
            fits = true;
            SizeF actualSize = page.ActualSize;
            float availableWidth = actualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
            SizeF actualSize2 = page.ActualSize;
            float availableHeight = actualSize2.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
            scaleX = availableWidth / widgetBounds.Width;
            scaleY = availableHeight / widgetBounds.Height;
        }

        // Under FitElement, a slice that does not fit on the starting page draws nothing, leaving
        // acfq empty and finished false so the loop tries the next page unchanged.
        bool draw = param.Format.Break != PdfLayoutBreakType.FitElement || fits || page != param.Page;
        bool finished = false;

        if (draw)
        {
            RectangleF drawBounds = this.GetDrawBounds(bounds, widgetBounds);
            this.DrawWidget(page.Canvas, bounds, drawBounds, scaleX, scaleY);
            result.acfq = this.ClipHeight(bounds, widgetBounds);
            // The 0.01 tolerance keeps float rounding from demanding an extra page for a
            // near-exact fit.
            finished = (bounds.Height + 0.01f >= widgetBounds.Height);
        }

        result.acfr = finished || param.Format.Layout == PdfLayoutType.OnePage;
        result.acfp = page;
        return result;
    }

    private RectangleF ShiftBounds(RectangleF bounds, LayoutState state)
    {
        RectangleF laidOut = state.acfq;
        bounds.Y += laidOut.Height;
        bounds.Height -= laidOut.Height;
        return bounds;
    }

    private bool FitsHeight(RectangleF bounds, RectangleF widgetBounds)
    {
        return widgetBounds.Height <= bounds.Height + 0.01f;
    }

    /// <summary>
    /// Moves the draw origin up by the part already placed so only the next part falls inside the
    /// clip: offset 700 with bounds Y 50 draws at -650.
    /// </summary>
    private RectangleF GetDrawBounds(RectangleF bounds, RectangleF widgetBounds)
    {
        RectangleF result = bounds;
        result.Y -= widgetBounds.Y;
        result.Height += widgetBounds.Y;
        return result;
    }

    /// <summary>
    /// The consumed height is the smaller of the available space and the widget height still
    /// remaining.
    /// </summary>
    private RectangleF ClipHeight(RectangleF bounds, RectangleF widgetBounds)
    {
        RectangleF result = bounds;
        result.Height = Math.Min(result.Height, widgetBounds.Height);
        return result;
    }

    /// <summary>
    /// Save and Restore in finally keep the clip and scale from leaking to later drawing even if
    /// Draw throws; the clip is set before scaling, so it is in unscaled units.
    /// </summary>
    private void DrawWidget(PdfCanvas canvas, RectangleF clip, RectangleF bounds, float scaleX, float scaleY)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }

        PdfGraphicsState state = canvas.Save();
        try
        {
            canvas.SetClip(clip);
            if (scaleX != 1f || scaleY != 1f)
            {
                canvas.ScaleTransform(scaleX, scaleY);
            }
            this.Widget.Draw(canvas, bounds.Location);
        }
        finally
        {
            canvas.Restore(state);
        }
    }

    /// <summary>
    /// Returns null when end events are off, which callers read as neither cancelled nor
    /// redirected.
    /// </summary>
    private EndPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        EndPageLayoutEventArgs endPageLayoutEventArgs = null;
        if (Widget.RaiseEndPageLayout)
        {
            PdfLayoutResult layoutResult = this.GetLayoutResult(state);
            endPageLayoutEventArgs = new EndPageLayoutEventArgs(layoutResult);
            Widget.buu(endPageLayoutEventArgs);
        }

        return endPageLayoutEventArgs;
    }

    /// <summary>
    /// A begin handler can both cancel and replace the bounds passed by reference.
    /// </summary>
    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (Widget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs ev = new BeginPageLayoutEventArgs(bounds, page);
            Widget.buu(ev);
            cancel = ev.Cancel;
            bounds = ev.Bounds;
        }

        return cancel;
    }
    
    /// <summary>
    /// Default keeps the slice height, making the later adjustment in LayoutHtml a no-op; overrides
    /// may return a shorter height.
    /// </summary>
    protected virtual float MeasureHeight(RectangleF bounds, RectangleF widgetBounds, PdfPageBase page)
    {
        return bounds.Height;
    }
}
