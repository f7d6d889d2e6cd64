/*
 * Lays out a shape widget across one or more PDF pages, drawing a clipped slice of it on each page
 * until all of it is drawn or a handler cancels. LayoutPage and LayoutHtml both loop over pages.
 * Each pass raises the begin event, draws through DrawOnPage, raises the end event, moves
 * widgetBounds past the drawn height and picks the next page. LayoutHtml also splits the widget at
 * the HTML vertical offsets and keeps its progress in the fields ajqf, ajqg and ajqh across calls.
 * Those fields are reset only when the section holds one page.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class PageLayouter : LayoutBase
{
    public PageLayouter(PdfShapeWidget widget) : base(widget)
    {
    }

    public PdfShapeWidget Widget
    {
        get
        {
            // The "as" cast yields null when jhq() returns anything other than a PdfShapeWidget.
            return jhq() as PdfShapeWidget;
        }
    }

    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF widgetBounds = Widget.GetBounds();
        PdfTemplate template = Widget as PdfTemplate;
        if (template != null)
        {
            // For a template turned 90 or 270 degrees, the height and width of bkh are swapped
            // into widgetBounds, but only when bkh has a positive width.
            if (template.Rotation == PdfPageRotateAngle.RotateAngle270 || template.Rotation == PdfPageRotateAngle.RotateAngle90)
            {
                if (template.bkh.Width > 0)
                {
                    widgetBounds = new RectangleF(widgetBounds.X, widgetBounds.Y, template.bkh.Height, template.bkh.Width);
                }
            }
        }

        // From here on, widgetBounds tracks the part of the widget still to draw, in the widget's
        // own coordinates.
        widgetBounds.Location = PointF.Empty;
        LayoutState state = new LayoutState();
        state.ajqk = page;
        while (true)
        {
            bool cancel = OnBeginPageLayout(page, ref bounds);
            EndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = DrawOnPage(page, bounds, widgetBounds, param);
                endArgs = OnEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }

            // The loop ends only when DrawOnPage reports the widget finished or a handler cancels.
            if (state.ajqm || cancel)
            {
                break;
            }

            bounds = jhq(param);
            widgetBounds = ShiftBounds(widgetBounds, state);
            // A NextPage set by an end-event handler takes priority over the page returned by jht.
            if (endArgs != null && endArgs.NextPage != null)
            {
                page = endArgs.NextPage;
            }
            else
            {
                page = jht(page);
            }
        }

        return CreateResult(state);
    }

    protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = param.Bounds;
        layoutParams.Format = param.Format;
        layoutParams.Page = param.Page;
        // With a single vertical offset there is nothing to split, so the plain parameters are
        // passed straight to jht.
        if (param.VerticalOffsets.Length == 1)
        {
            return jht(layoutParams);
        }

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF widgetBounds = Widget.GetBounds();
        widgetBounds.Location = PointF.Empty;
        PdfLayoutResult result = null;
        LayoutState state = new LayoutState();
        state.ajqk = page;
        if (param.Page.Section.Count == 1)
        {
            ajqh = false;
            ajqf = 0;
            ajqg = 0;
        }

        int processed = 0;
        float overflow = 0;
        float requestedHeight = 0;
        float measuredHeight = 0;
        int count = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;
        for (int index = 0; index < offsets.Length; index++)
        {
            float offset = offsets[index];
            // Each pass handles one segment that ends at this offset. ajqf stays clamped at the
            // last index once the offsets run out, so that pass repeats until the widget is
            // finished.
            while (param.VerticalOffsets[ajqf] == offset)
            {
                if (processed != 0)
                {
                    if (ajqh)
                    {
                        // Once ajqh is set, an empty rectangle makes ResolveBounds fill the whole
                        // client area.
                        bounds = RectangleF.Empty;
                    }
                    else
                    {
                        bounds = new RectangleF(0, 0, 0, offset);
                    }
                }
                else
                {
                    // The first segment runs from param.Bounds.Y down to the offset. For example,
                    // Y 40 and offset 300 give a height of 260, which is then taken from the
                    // carried ajqg.
                    bounds = new RectangleF(0, param.Bounds.Y, 0, offset - param.Bounds.Y);
                    ajqg = ajqg - (offset - param.Bounds.Y);
                }

                // Any positive height left over from the previous segment (ajqg) is added to this
                // one.
                if (ajqg > 0)
                {
                    bounds.Height += ajqg;
                }

                // The segment is capped to the page's client height and the excess is kept as
                // overflow. For example, 900 on a 700-high page gives 700 with 200 of overflow.
                if (bounds.Height > page.GetClientSize().Height)
                {
                    overflow = bounds.Height - page.GetClientSize().Height;
                    bounds.Height = page.GetClientSize().Height;
                }
                else
                {
                    overflow = 0;
                }

                requestedHeight = bounds.Height;
                bool cancel = OnBeginPageLayout(page, ref bounds);
                EndPageLayoutEventArgs endArgs = null;
                // When the segment starts on the page but would run past it, its height becomes
                // the MeasureHeight result. The statement below reduces to bounds.Height =
                // measuredHeight.
                if (offset < page.GetClientSize().Height && requestedHeight + overflow > page.GetClientSize().Height)
                {
                    measuredHeight = MeasureHeight(bounds, widgetBounds, page);
                    bounds.Height -= bounds.Height - measuredHeight;
                }

                if (!cancel)
                {
                    state = DrawOnPage(page, bounds, widgetBounds, layoutParams);
                    endArgs = OnEndPageLayout(state);
                    cancel = endArgs != null && endArgs.Cancel;
                }

                // The height not consumed by the drawing, plus any overflow, is carried forward in
                // ajqg.
                ajqg = bounds.Height - state.ajql.Height;
                ajqg += overflow;
                if (state.ajqm || cancel)
                {
                    // result stays null unless this break is reached.
                    result = CreateResult(state);
                    break;
                }

                bounds = jhq(layoutParams);
                widgetBounds = ShiftBounds(widgetBounds, state);
                if (endArgs != null && endArgs.NextPage != null)
                {
                    page = endArgs.NextPage;
                }
                else
                {
                    page = jht(page);
                }

                // If the carried height still exceeds the new page, the remainder is drawn in
                // chunks no taller than the client height, advancing the widget and the page each
                // time. ajqg is rounded on each pass, and the carry is cleared afterwards.
                if (offset < page.GetClientSize().Height && requestedHeight + ajqg > page.GetClientSize().Height)
                {
                    ajqg += requestedHeight - measuredHeight;
                    while (ajqg > 0)
                    {
                        if (ajqg > page.GetClientSize().Height)
                        {
                            bounds = new RectangleF(0, 0, 0, page.GetClientSize().Height);
                        }
                        else
                        {
                            bounds = new RectangleF(0, 0, 0, ajqg);
                        }

                        state = DrawOnPage(page, bounds, widgetBounds, layoutParams);
                        widgetBounds.Y += state.ajql.Height;
                        widgetBounds.Height -= state.ajql.Height;
                        ajqg -= state.ajql.Height;
                        ajqg = (float)Math.Round(ajqg);
                        if (endArgs != null && endArgs.NextPage != null)
                        {
                            page = endArgs.NextPage;
                        }
                        else
                        {
                            page = jht(page);
                        }
                    }

                    ajqg = 0;
                    overflow = 0;
                }

                ajqf++;
                processed++;
                // Past the last offset, the index is clamped and ajqh is set, so later passes use
                // full pages.
                if (ajqf == count)
                {
                    ajqf--;
                    ajqh = true;
                    ajqg = 0;
                }
            }

            // A cancel alone only leaves the inner loop, while a finished state also ends the
            // outer loop.
            if (state.ajqm)
            {
                break;
            }
        }

        return result;
    }

    protected virtual RectangleF ResolveBounds(PdfPageBase page, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams param)
    {
        if (page == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        SizeF clientSize = page.Canvas.ClientSize;
        // A width or height of zero or less is replaced by the room left on the canvas. For
        // example, X 20 on a 500-wide client area gives a width of 480.
        bounds.Width = bounds.Width > 0 ? bounds.Width : clientSize.Width - bounds.X;
        bounds.Height = bounds.Height > 0 ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    private PdfLayoutResult CreateResult(LayoutState state)
    {
        PdfLayoutResult result = new PdfLayoutResult(state.ajqk, state.ajql);
        return result;
    }

    private LayoutState DrawOnPage(PdfPageBase page, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams param)
    {
        if (page == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        if (param == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        LayoutState state = new LayoutState();
        bounds = ResolveBounds(page, bounds, widgetBounds, param);
        float scaleX = 1;
        float scaleY = 1;
        bool fits = FitsHeight(bounds, widgetBounds);
        // With the OnePage layout, the widget is scaled to fit inside the page margins. For
        // example, a 600 wide page with 50 margins on each side and a 1000 wide widget gives
        // scaleX 0.5. fits is forced true here.
        if (param.Format.Layout == PdfLayoutType.OnePage && page.Section != null && page.Section.PageSettings != null && page.Section.PageSettings.Margins != null && widgetBounds.Width > 0 && widgetBounds.Height > 0)
        {
            fits = true;
            float width = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
            float height = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
            scaleX = width / widgetBounds.Width;
            scaleY = height / widgetBounds.Height;
        }

        // With the FitElement break, drawing is skipped only on the starting page when the rest of
        // the widget does not fit.
        bool canDraw = param.Format.Break != PdfLayoutBreakType.FitElement || fits || page != param.Page;
        bool finished = false;
        if (canDraw)
        {
            RectangleF drawBounds = GetDrawBounds(bounds, widgetBounds);
            DrawWidget(page.Canvas, bounds, drawBounds, scaleX, scaleY);
            state.ajql = ClipHeight(bounds, widgetBounds);
            // The 0.01 tolerance absorbs float rounding. The widget counts as finished once the
            // slot is at least as tall as what remains.
            finished = bounds.Height + 0.01f >= widgetBounds.Height;
        }

        // OnePage always ends layout after one page. ajqk records the page used.
        state.ajqm = finished || param.Format.Layout == PdfLayoutType.OnePage;
        state.ajqk = page;
        return state;
    }

    private RectangleF ShiftBounds(RectangleF bounds, LayoutState state)
    {
        RectangleF drawn = state.ajql;
        // For example, a widget at Y 0 and height 300 with 100 drawn becomes Y 100 and height 200.
        bounds.Y += drawn.Height;
        bounds.Height -= drawn.Height;
        return bounds;
    }

    private bool FitsHeight(RectangleF bounds, RectangleF widgetBounds)
    {
        bool fits = widgetBounds.Height <= bounds.Height + 0.01f;
        return fits;
    }

    private RectangleF GetDrawBounds(RectangleF bounds, RectangleF widgetBounds)
    {
        RectangleF result = bounds;
        // The draw origin is moved up by the height already drawn, so earlier content falls above
        // the clip. For example, bounds at Y 50 with widgetBounds.Y 30 gives Y 20 and height 130.
        result.Y -= widgetBounds.Y;
        result.Height += widgetBounds.Y;
        return result;
    }

    private RectangleF ClipHeight(RectangleF bounds, RectangleF widgetBounds)
    {
        RectangleF result = bounds;
        // The reported drawn height never exceeds what was left of the widget.
        result.Height = Math.Min(result.Height, widgetBounds.Height);
        return result;
    }

    private void DrawWidget(PdfCanvas canvas, RectangleF clip, RectangleF drawBounds, float scaleX, float scaleY)
    {
        if (canvas == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        // Save and Restore in finally keep the clip and scale from leaking into later drawing,
        // even if Draw throws.
        PdfGraphicsState graphicsState = canvas.Save();
        try
        {
            canvas.SetClip(clip);
            // A scale transform is applied only when the scale is not 1 on both axes.
            if (!(scaleX == 1f && scaleY == 1f))
            {
                canvas.ScaleTransform(scaleX, scaleY);
            }

            Widget.Draw(canvas, drawBounds.Location);
        }
        finally
        {
            canvas.Restore(graphicsState);
        }
    }

    private EndPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        // Null is returned when the end event is not raised, and callers check for that before
        // reading Cancel or NextPage.
        EndPageLayoutEventArgs args = null;
        if (Widget.RaiseEndPageLayout)
        {
            PdfLayoutResult result = CreateResult(state);
            args = new EndPageLayoutEventArgs(result);
            Widget.bhn(args);
        }

        return args;
    }

    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (Widget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
            Widget.bhn(args);
            cancel = args.Cancel;
            // A handler may replace the bounds, and the change reaches the caller through ref.
            bounds = args.Bounds;
        }

        return cancel;
    }

    protected virtual float MeasureHeight(RectangleF bounds, RectangleF widgetBounds, PdfPageBase page)
    {
        // The base version keeps the height unchanged. Overrides can return a measured height that
        // LayoutHtml uses to shorten a segment.
        return bounds.Height;
    }
}
