/*
 * Lays out a shape widget over one or more PDF pages, drawing on each page the slice of the widget
 * that fits the page's bounds and carrying the rest to the next page. LayoutPage and LayoutHtml
 * both loop page by page: they raise the begin event, let LayoutOnPage clip, optionally scale and
 * draw the slice, raise the end event, and then shrink the widget rectangle by the height just
 * used. LayoutHtml also splits the widget at caller-given vertical offsets. Its fields ajhc, ajhd
 * and ajhe keep their values between calls and are reset only when the section holds one page.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class WidgetPageLayout : LayoutBase2
{
    public WidgetPageLayout(PdfShapeWidget widget) : base(widget) { }
    /// <summary>
    /// The as cast yields null when jew() does not return a PdfShapeWidget.
    /// </summary>
    public PdfShapeWidget Widget() { return jew() as PdfShapeWidget; }

    /// <summary>
    /// Loops until LayoutOnPage sets ajhj or an event handler cancels, then builds the result from
    /// the last state.
    /// </summary>
    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(nameof(param));
        }
        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF widgetBounds = Widget().GetBounds();
        // Casting through object lets the as conversion to PdfTemplate compile whatever the static
        // type; template is null for other widgets.
        PdfTemplate template = (object)Widget() as PdfTemplate;
        // For 90 or 270 degree rotation the bkv size is swapped: a 200 wide, 100 tall bkv gives
        // widget bounds 100 wide and 200 tall.
        if (template != null
            && (template.Rotation == PdfPageRotateAngle.RotateAngle90 || template.Rotation == PdfPageRotateAngle.RotateAngle270)
            && template.bkv.Width > 0)
        {
            widgetBounds = new RectangleF(widgetBounds.X, widgetBounds.Y, template.bkv.Height, template.bkv.Width);
        }
        // With the origin at zero, Y tracks how much of the widget is already drawn: a 500 tall
        // widget with 300 used on page one becomes Y 300, Height 200.
        widgetBounds.Location = PointF.Empty;
        // If the first begin event cancels, the result still reports the starting page with an
        // empty used rectangle.
        LayoutState state = default(LayoutState);
        state.ajhh = page;
        while (true)
        {
            bool cancel = OnBeginPageLayout(page, ref bounds);
            EndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(page, bounds, widgetBounds, param);
                endArgs = OnEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            if (state.ajhj || cancel)
            {
                break;
            }
            bounds = jew(param);
            widgetBounds = GetRemainingBounds(widgetBounds, state);
            // A NextPage supplied by an end-event handler takes precedence over jez(page).
            if (endArgs != null && endArgs.NextPage != null)
                page = endArgs.NextPage;
            else
                page = jez(page);
        }
        return GetLayoutResult(state);
    }

    /// <summary>
    /// Each entry in VerticalOffsets ends one page's slice, so the widget is cut at those heights
    /// rather than at page bottoms.
    /// </summary>
    protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("e1");
        }
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = param.Bounds;
        layoutParams.Format = param.Format;
        layoutParams.Page = param.Page;
        // With a single offset the call goes to jez with the converted parameters instead of the
        // offset loop.
        if (param.VerticalOffsets.Length == 1)
        {
            return jez(layoutParams);
        }
        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF widgetBounds = Widget().GetBounds();
        widgetBounds.Location = PointF.Empty;
        PdfLayoutResult result = null;
        LayoutState state = default(LayoutState);
        state.ajhh = page;
        if (param.Page.Section.Count == 1)
        {
            ajhe = false;
            ajhc = 0;
            ajhd = 0;
        }
        int numberOfPagesLayouted = 0;
        float overflow = 0;
        float boundsHeight = 0;
        float measuredHeight = 0;
        int offsetCount = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;
        for (int index = 0; index < offsets.Length; index++)
        {
            float offsetY = offsets[index];
            // ajhc advances once per pass, so each offset normally gets one pass. Once ajhc is
            // pinned at the last index, this condition stays true and the last offset repeats
            // until layout finishes or is cancelled.
            while (param.VerticalOffsets[ajhc] == offsetY)
            {
                if (numberOfPagesLayouted == 0)
                {
                    // On the first page the slice runs from Bounds.Y down to the offset: Bounds.Y
                    // 50 and offset 400 give height 350, and ajhd drops by 350.
                    bounds = new RectangleF(0, param.Bounds.Y, 0, offsetY - param.Bounds.Y);
                    ajhd = ajhd - (offsetY - param.Bounds.Y);
                }
                else if (ajhe)
                {
                    // When the offsets are used up, empty bounds are passed, and ClampBounds
                    // widens them to the rest of the page.
                    bounds = RectangleF.Empty;
                }
                else
                {
                    bounds = new RectangleF(0, 0, 0, offsetY);
                }
                // A positive carry from the previous page lengthens this slice.
                if (ajhd > 0)
                {
                    bounds.Height += ajhd;
                }
                // The excess over the client height is kept in overflow: client height 800 and a
                // requested 950 give overflow 150 and height 800.
                if (bounds.Height > page.GetClientSize().Height)
                {
                    overflow = bounds.Height - page.GetClientSize().Height;
                    bounds.Height = page.GetClientSize().Height;
                }
                else
                {
                    overflow = 0;
                }
                boundsHeight = bounds.Height;
                bool cancel = OnBeginPageLayout(page, ref bounds);
                EndPageLayoutEventArgs endArgs = null;
                // Only when the offset lies on the page but the slice plus overflow does not fit
                // is the height re-measured. The next line's net effect sets the height to
                // measuredHeight.
                if (offsetY < page.GetClientSize().Height && boundsHeight + overflow > page.GetClientSize().Height)
                {
                    measuredHeight = MeasureHeight(bounds, widgetBounds, page);
                    bounds.Height -= bounds.Height - measuredHeight;
                }
                if (!cancel)
                {
                    state = LayoutOnPage(page, bounds, widgetBounds, layoutParams);
                    endArgs = OnEndPageLayout(state);
                    cancel = endArgs != null && endArgs.Cancel;
                }
                // The height not consumed on this page, plus any overflow, is carried as ajhd into
                // the next slice.
                ajhd = bounds.Height - state.ajhi.Height;
                ajhd += overflow;
                if (state.ajhj || cancel)
                {
                    result = GetLayoutResult(state);
                    break;
                }
                bounds = jew(layoutParams);
                widgetBounds = GetRemainingBounds(widgetBounds, state);
                if (endArgs != null && endArgs.NextPage != null)
                    page = endArgs.NextPage;
                else
                    page = jez(page);
                // If the carried height still does not fit, it is drawn in page-sized chunks with
                // no events raised. Each chunk advances widgetBounds by the height it used.
                if (offsetY < page.GetClientSize().Height && boundsHeight + ajhd > page.GetClientSize().Height)
                {
                    ajhd += boundsHeight - measuredHeight;
                    while (ajhd > 0)
                    {
                        if (ajhd > page.GetClientSize().Height)
                        {
                            bounds = new RectangleF(0, 0, 0, page.GetClientSize().Height);
                        }
                        else
                        {
                            bounds = new RectangleF(0, 0, 0, ajhd);
                        }
                        state = LayoutOnPage(page, bounds, widgetBounds, layoutParams);
                        widgetBounds.Y += state.ajhi.Height;
                        widgetBounds.Height -= state.ajhi.Height;
                        ajhd -= state.ajhi.Height;
                        // Rounding to whole units makes a leftover below 0.5 become zero, which
                        // ends the chunk loop.
                        ajhd = (float)Math.Round(ajhd);
                        // The chunk loop reuses endArgs from the last event, so an earlier
                        // NextPage choice applies again here.
                        if (endArgs != null && endArgs.NextPage != null)
                            page = endArgs.NextPage;
                        else
                            page = jez(page);
                    }
                    ajhd = 0;
                    overflow = 0;
                }
                ajhc++;
                numberOfPagesLayouted++;
                // After the last offset, ajhc stays on the last index and ajhe switches later
                // passes to empty bounds.
                if (ajhc == offsetCount)
                {
                    ajhc--;
                    ajhe = true;
                    ajhd = 0;
                }
            }
            if (state.ajhj)
            {
                return result;
            }
        }
        return result;
    }

    /// <summary>
    /// A width or height of zero or less is replaced by the client size minus the origin: client
    /// width 595 and X 20 give width 575.
    /// </summary>
    protected virtual RectangleF ClampBounds(PdfPageBase page, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException("e4");
        }
        SizeF clientSize = page.Canvas.ClientSize;
        if (bounds.Width > 0)
        {
            bounds.Width = bounds.Width;
        }
        else
        {
            bounds.Width = clientSize.Width - bounds.X;
        }
        if (bounds.Height > 0)
        {
            bounds.Height = bounds.Height;
        }
        else
        {
            bounds.Height = clientSize.Height - bounds.Y;
        }
        return bounds;
    }

    private PdfLayoutResult GetLayoutResult(LayoutState state)
    {
        PdfLayoutResult retValue = new PdfLayoutResult(state.ajhh, state.ajhi);
        return retValue;
    }

    /// <summary>
    /// Returns the page drawn on, the used rectangle in ajhi and the finished flag ajhj. ajhi stays
    /// empty when nothing is drawn.
    /// </summary>
    private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException("e4");
        }
        if (param == null)
        {
            throw new ArgumentNullException("e4");
        }
        LayoutState ret = default(LayoutState);
        bounds = ClampBounds(page, bounds, widgetBounds, param);
        float scaleX = 1;
        float scaleY = 1;
        bool fits = FitsHeight(bounds, widgetBounds);
        // OnePage maps the widget onto the page area inside the margins: a 600 wide page with 50
        // and 50 margins and a 250 wide widget gives scaleX 2.4. It also forces fits and ends
        // layout after this page.
        if (param.Format.Layout == PdfLayoutType.OnePage)
        {
            if (page.Section != null && page.Section.PageSettings != null && page.Section.PageSettings.Margins != null)
            {
                if (widgetBounds.Width > 0 && widgetBounds.Height > 0)
                {
                    fits = true;
                    float pageWidth = page.ActualSize.Width -
                                page.Section.PageSettings.Margins.Left -
                                page.Section.PageSettings.Margins.Right;
                    float pageHeight = page.ActualSize.Height -
                                page.Section.PageSettings.Margins.Top -
                                page.Section.PageSettings.Margins.Bottom;
                    scaleX = pageWidth / widgetBounds.Width;
                    scaleY = pageHeight / widgetBounds.Height;
                }
            }
        }
        bool draw;
        // With FitElement, a widget that does not fit is not drawn on the starting page. The page
        // advances with the widget rectangle unchanged, and the widget is drawn on a later page.
        if (param.Format.Break != PdfLayoutBreakType.FitElement)
        {
            draw = true;
        }
        else if (fits)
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
            // Shifting the origin up by the drawn height puts already-drawn parts above the clip.
            RectangleF part = OffsetBounds(bounds, widgetBounds);
            DrawWidget(page.Canvas, bounds, part, scaleX, scaleY);
            ret.ajhi = ClipHeight(bounds, widgetBounds);
            // The same 0.01 tolerance as FitsHeight keeps rounding from forcing an extra page.
            finished = bounds.Height + 0.01f >= widgetBounds.Height;
        }
        ret.ajhj = finished || param.Format.Layout == PdfLayoutType.OnePage;
        ret.ajhh = page;
        return ret;
    }

    private RectangleF GetRemainingBounds(RectangleF bounds, LayoutState state)
    {
        RectangleF usedBounds = state.ajhi;
        RectangleF ret = bounds;
        ret.Y += usedBounds.Height;
        ret.Height -= usedBounds.Height;
        return ret;
    }

    /// <summary>
    /// With 100 available, a 100.005 tall widget still fits.
    /// </summary>
    private bool FitsHeight(RectangleF bounds, RectangleF widgetBounds)
    {
        float available = bounds.Height + 0.01f;
        float required = widgetBounds.Height;
        bool ret = required <= available;
        return ret;
    }

    /// <summary>
    /// Bounds at Y 0 with height 800 and widget Y 300 give Y -300 and height 1100.
    /// </summary>
    private RectangleF OffsetBounds(RectangleF bounds, RectangleF widgetBounds)
    {
        RectangleF ret = bounds;
        ret.Y = ret.Y - widgetBounds.Y;
        ret.Height = ret.Height + widgetBounds.Y;
        return ret;
    }

    private RectangleF ClipHeight(RectangleF bounds, RectangleF widgetBounds)
    {
        RectangleF ret = bounds;
        ret.Height = Math.Min(ret.Height, widgetBounds.Height);
        return ret;
    }

    /// <summary>
    /// The clip is set before scaling, so it is in unscaled page coordinates. Restoring in finally
    /// keeps the clip and scale from leaking into later drawing even if Draw throws.
    /// </summary>
    private void DrawWidget(PdfCanvas canvas, RectangleF clip, RectangleF part, float scaleX, float scaleY)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(nameof(canvas));
        }
        PdfGraphicsState graphicsState = canvas.Save();
        try
        {
            canvas.SetClip(clip);
            if (scaleX != 1 ||
                scaleY != 1)
            {
                canvas.ScaleTransform(scaleX, scaleY);
            }
            Widget().Draw(canvas, part.Location);
        }
        finally
        {
            canvas.Restore(graphicsState);
        }
    }

    /// <summary>
    /// Returns null when the event is disabled; callers then treat the page as neither cancelled
    /// nor redirected.
    /// </summary>
    private EndPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        EndPageLayoutEventArgs retValue = null;
        if (Widget().RaiseEndPageLayout)
        {
            PdfLayoutResult result = GetLayoutResult(state);
            retValue = new EndPageLayoutEventArgs(result);
            Widget().bie(retValue);
        }
        return retValue;
    }

    /// <summary>
    /// A handler may replace the bounds, and the change reaches the caller through the ref
    /// parameter.
    /// </summary>
    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool ret = false;
        if (Widget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
            Widget().bie(args);
            ret = args.Cancel;
            bounds = args.Bounds;
        }
        return ret;
    }

    /// <summary>
    /// By default this returns the bounds height unchanged, so the re-measure in LayoutHtml changes
    /// nothing unless this method is overridden.
    /// </summary>
    protected virtual float MeasureHeight(RectangleF bounds, RectangleF widgetBounds, PdfPageBase page)
    {
        float ret = bounds.Height;
        return ret;
    }
}
