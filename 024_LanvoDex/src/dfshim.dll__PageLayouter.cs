/*
 * Lays a shape widget out across PDF pages: each pass clips the widget to the page's layout area,
 * records how much height was consumed, and continues with the rest on the next page. LayoutPage
 * and LayoutHtml both drive a loop that raises the begin event, draws through LayoutOnPage, raises
 * the end event and moves on with GetNextBounds. LayoutHtml also breaks pages at given vertical
 * offsets and tracks its place in ancp, ancq and ancr, fields that persist between calls and are
 * reset only when the section holds one page. Event handlers can change the bounds, cancel, or
 * supply the next page.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class PageLayouter : PdfLayouter {

    public PageLayouter(LanvoDex.Graphics.PdfShapeWidget widget)
        : base(widget) {
    }

    /// <summary>
    /// The `as` cast yields null when jpb() returns something that is not a PdfShapeWidget.
    /// </summary>
    public LanvoDex.Graphics.PdfShapeWidget Widget() {
        return jpb() as LanvoDex.Graphics.PdfShapeWidget;
    }

    protected override PdfLayoutResult LayoutPage(LanvoDex.Graphics.PdfLayoutParams param) {
        if (param == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        LanvoDex.PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        // elementBounds tracks the part of the widget still to be laid out, in the widget's own
        // coordinates.
        RectangleF elementBounds = Widget().GetBounds();
        PdfTemplate template = (object)Widget() as PdfTemplate;
        if (template != null) {
            // For a template rotated by 90 or 270 degrees, the bwn size is used with width and
            // height swapped, so that paging follows the rotated height.
            if (template.Rotation == PdfPageRotateAngle.RotateAngle270 || template.Rotation == PdfPageRotateAngle.RotateAngle90) {
                if (template.bwn.Width > 0) {
                    elementBounds =
                        new RectangleF(elementBounds.X, elementBounds.Y, template.bwn.Height, template.bwn.Width);
                }
            }
        }
        // Zeroing the location makes Y the offset already consumed; GetNextBounds then advances it
        // page by page.
        elementBounds.Location = PointF.Empty;
        LanvoDex.Graphics.PdfLayoutResult result = null;
        LayoutState state = default(LayoutState);
        state.ancu = page;
        while (true) {
            // A handler may shrink or move the bounds, or cancel; a cancelled pass skips drawing,
            // so state keeps its last value.
            bool cancel = OnBeginPageLayout(page, ref bounds);
            LanvoDex.Graphics.EndPageLayoutEventArgs args = null;
            if (!cancel) {
                state = LayoutOnPage(page, bounds, elementBounds, param);
                args = OnEndPageLayout(state);
                cancel = args != null && args.Cancel;
            }
            // The loop stops once LayoutOnPage reports ancw (everything drawn, or one-page mode)
            // or a handler cancels.
            if (state.ancw || cancel) {
                break;
            }
            bounds = jpb(param);
            elementBounds = GetNextBounds(elementBounds, state);
            // A NextPage supplied by an end-event handler takes precedence over the page from jpe.
            page = args != null && args.NextPage != null ? args.NextPage : jpe(page);
        }
        result = GetLayoutResult(state);
        return result;
    }

    protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param) {
        if (param == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = param.Bounds;
        layoutParams.Format = param.Format;
        layoutParams.Page = param.Page;
        // With a single offset there is nothing to split, so the plain PdfLayoutParams path
        // through jpe is used.
        if (param.VerticalOffsets.Length == 1) {
            return jpe(layoutParams);
        }
        LanvoDex.PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF elementBounds = Widget().GetBounds();
        elementBounds.Location = PointF.Empty;
        PdfLayoutResult result = null;
        LayoutState state = default(LayoutState);
        state.ancu = page;
        // The state fields carry over between calls; a one-page section starts them fresh.
        if (param.Page.Section.Count == 1) {
            ancr = false;
            ancp = 0;
            ancq = 0;
        }
        int pageIndex = 0;
        float overflow = 0;
        float previousHeight = 0;
        float measuredHeight = 0;
        int count = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;
        for (int index = 0; index < offsets.Length; index++) {
            float offset = offsets[index];
            // Keeps laying out pages while the offset at index ancp matches this one. Once ancp is
            // clamped to the last index, the last offset keeps matching, so the remaining content
            // flows onto full pages until ancw or a cancel ends the loop.
            while (param.VerticalOffsets[ancp] == offset) {
                // On the first page the area runs from Bounds.Y down to the offset. For example,
                // Y=100 and offset 700 give a height of 600, which is also taken out of the carry
                // in ancq.
                if (pageIndex == 0) {
                    bounds = new RectangleF(0, param.Bounds.Y, 0, offset - param.Bounds.Y);
                    ancq = ancq - (offset - param.Bounds.Y);
                }
                else if (!ancr) {
                    bounds = new RectangleF(0, 0, 0, offset);
                }
                else {
                    // An empty rectangle makes FillBounds use the whole client area.
                    bounds = RectangleF.Empty;
                }
                // A positive carry (height left over from the previous page) is added to this
                // page's slice.
                if (ancq > 0) {
                    bounds.Height += ancq;
                }
                // Clamped to the page height; the excess goes into overflow. With a client height
                // of 800 and a slice of 950, overflow is 150 and the height becomes 800.
                if (bounds.Height > page.GetClientSize().Height) {
                    overflow = bounds.Height - page.GetClientSize().Height;
                    bounds.Height = page.GetClientSize().Height;
                }
                else {
                    overflow = 0;
                }
                previousHeight = bounds.Height;
                bool cancel = OnBeginPageLayout(page, ref bounds);
                LanvoDex.Graphics.EndPageLayoutEventArgs args = null;
                // The base MeasureHeight returns bounds.Height, so this trim changes nothing
                // unless an override measures a smaller height.
                if (offset < page.GetClientSize().Height && previousHeight + overflow > page.GetClientSize().Height) {
                    measuredHeight = MeasureHeight(bounds, elementBounds, page);
                    bounds.Height -= bounds.Height - measuredHeight;
                }
                if (!cancel) {
                    state = LayoutOnPage(page, bounds, elementBounds, layoutParams);
                    args = OnEndPageLayout(state);
                    cancel = args != null && args.Cancel;
                }
                // The unused part of the slice plus the clamped overflow is carried to the next
                // page.
                ancq = bounds.Height - state.ancv.Height;
                ancq += overflow;
                if (state.ancw || cancel) {
                    result = GetLayoutResult(state);
                    break;
                }
                bounds = jpb(layoutParams);
                elementBounds = GetNextBounds(elementBounds, state);
                page = args != null && args.NextPage != null ? args.NextPage : jpe(page);
                // When the carry no longer fits below the previous slice, it is drawn out in
                // page-sized chunks first. A carry of 1200 on 800-high pages draws 800, then 400.
                if (offset < page.GetClientSize().Height && previousHeight + ancq > page.GetClientSize().Height) {
                    ancq += previousHeight - measuredHeight;
                    while (ancq > 0) {
                        if (ancq > page.GetClientSize().Height) {
                            bounds = new RectangleF(0, 0, 0, page.GetClientSize().Height);
                        }
                        else {
                            bounds = new RectangleF(0, 0, 0, ancq);
                        }
                        state = LayoutOnPage(page, bounds, elementBounds, layoutParams);
                        elementBounds.Y += state.ancv.Height;
                        elementBounds.Height -= state.ancv.Height;
                        ancq -= state.ancv.Height;
                        // Rounding drops fractional remainders, so a residue below 0.5 ends the
                        // chunk loop.
                        ancq = (float)Math.Round(ancq);
                        page = args != null && args.NextPage != null ? args.NextPage : jpe(page);
                    }
                    ancq = 0;
                    overflow = 0;
                }
                ancp++;
                pageIndex++;
                // After the last offset, ancp stays on the last index and ancr switches later
                // pages to full-page bounds.
                if (ancp == count) {
                    ancp--;
                    ancr = true;
                    ancq = 0;
                }
            }
            // A finished state ends the whole layout and returns the result taken when the inner
            // loop broke.
            if (state.ancw) {
                return result;
            }
        }
        return result;
    }

    /// <summary>
    /// Zero or negative sizes are replaced by the rest of the client area. On a 595x842 client with
    /// X=36, Y=50 and no size, the result is 559x792.
    /// </summary>
    protected virtual RectangleF FillBounds(PdfPageBase page, RectangleF bounds, RectangleF elementBounds, LanvoDex.Graphics.PdfLayoutParams param) {
        if (page == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        SizeF clientSize = page.Canvas.ClientSize;
        bounds.Width = bounds.Width > 0 ? bounds.Width : clientSize.Width - bounds.X;
        bounds.Height = bounds.Height > 0 ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    private LanvoDex.Graphics.PdfLayoutResult GetLayoutResult(LayoutState state) {
        return new LanvoDex.Graphics.PdfLayoutResult(state.ancu, state.ancv);
    }

    private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF elementBounds, LanvoDex.Graphics.PdfLayoutParams param) {
        if (page == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
        if (param == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
        LayoutState state = default(LayoutState);
        bounds = FillBounds(page, bounds, elementBounds, param);
        float scaleX = 1;
        float scaleY = 1;
        // The element fits when its remaining height is within 0.01 of the available height.
        bool fits = FitsInBounds(bounds, elementBounds);
        // In one-page mode, the widget is scaled to the page size less its margins. A 540-wide
        // margin box and a 1080-wide element give scaleX 0.5; the axes are scaled independently.
        if (param.Format.Layout == PdfLayoutType.OnePage
            && page.Section != null
            && page.Section.PageSettings != null
            && page.Section.PageSettings.Margins != null
            && elementBounds.Width > 0
            && elementBounds.Height > 0) {
            fits = true;
            float width = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
            float height = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
            scaleX = width / elementBounds.Width;
            scaleY = height / elementBounds.Height;
        }
        // With FitElement, an element that does not fit is not drawn on the starting page, so it
        // begins on a later page.
        bool draw = param.Format.Break != PdfLayoutBreakType.FitElement
            || fits
            || !ReferenceEquals(page, param.Page);
        bool finished = false;
        if (draw) {
            RectangleF drawBounds = GetDrawBounds(bounds, elementBounds);
            DrawWidget(page.Canvas, bounds, drawBounds, scaleX, scaleY);
            state.ancv = ClipHeight(bounds, elementBounds);
            // The 0.01 tolerance absorbs rounding so that a nearly complete remainder does not
            // spill onto an empty extra page.
            finished = bounds.Height + 0.01f >= elementBounds.Height;
        }
        // One-page mode always finishes after a single pass.
        state.ancw = finished || param.Format.Layout == PdfLayoutType.OnePage;
        state.ancu = page;
        return state;
    }

    private RectangleF GetNextBounds(RectangleF elementBounds, LayoutState state) {
        RectangleF laidOut = state.ancv;
        elementBounds.Y += laidOut.Height;
        elementBounds.Height -= laidOut.Height;
        return elementBounds;
    }

    /// <summary>
    /// Uses the same 0.01 tolerance as the finished test in LayoutOnPage.
    /// </summary>
    private bool FitsInBounds(RectangleF bounds, RectangleF elementBounds) {
        return elementBounds.Height <= bounds.Height + 0.01f;
    }

    /// <summary>
    /// Shifts the drawing up by the height already consumed, so the clip shows only the next slice.
    /// With bounds Y=0, H=800 and element Y=700, the widget is drawn at Y=-700 with H=1500, and
    /// rows 700 to 1500 appear.
    /// </summary>
    private RectangleF GetDrawBounds(RectangleF bounds, RectangleF elementBounds) {
        RectangleF result = bounds;
        result.Y -= elementBounds.Y;
        result.Height += elementBounds.Y;
        return result;
    }

    /// <summary>
    /// The height consumed is the smaller of the available height and the remaining element height.
    /// </summary>
    private RectangleF ClipHeight(RectangleF bounds, RectangleF elementBounds) {
        RectangleF result = bounds;
        result.Height = Math.Min(result.Height, elementBounds.Height);
        return result;
    }

    /// <summary>
    /// The clip is applied before the scale, so it stays in unscaled page units.
    /// </summary>
    private void DrawWidget(LanvoDex.Graphics.PdfCanvas canvas, RectangleF clip, RectangleF bounds, float scaleX, float scaleY) {
        if (canvas == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        // Restoring in the finally block keeps the clip and scale from leaking into later drawing
        // on the canvas, even if Draw throws.
        LanvoDex.Graphics.PdfGraphicsState graphicsState = canvas.Save();

        try {
            canvas.SetClip(clip);
            if (scaleX != 1 || scaleY != 1) {
                canvas.ScaleTransform(scaleX, scaleY);
            }

            Widget().Draw(canvas, bounds.Location);
        }
        finally {
            canvas.Restore(graphicsState);
        }
    }

    /// <summary>
    /// Returns null when the event is not raised; callers then treat the pass as not cancelled and
    /// without a NextPage.
    /// </summary>
    private LanvoDex.Graphics.EndPageLayoutEventArgs OnEndPageLayout(LayoutState state) {
        if (!this.Widget().RaiseEndPageLayout) {
            return null;
        }
        LanvoDex.Graphics.PdfLayoutResult layoutResult =
            GetLayoutResult(state);
        LanvoDex.Graphics.EndPageLayoutEventArgs args = new LanvoDex.Graphics.EndPageLayoutEventArgs(layoutResult);
        this.Widget().btz(args);
        return args;
    }

    private bool OnBeginPageLayout(LanvoDex.PdfPageBase page, ref RectangleF bounds) {
        bool cancel = false;
        if (this.Widget().RaiseBeginPageLayout) {
            LanvoDex.Graphics.BeginPageLayoutEventArgs args =
                new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
            this.Widget().btz(args);
            cancel = args.Cancel;
            // The handler's bounds replace the caller's through the ref parameter, even when
            // Cancel is set.
            bounds = args.Bounds;
        }
        return cancel;
    }

    /// <summary>
    /// Hook for subclasses; the base version leaves the height unchanged.
    /// </summary>
    protected virtual float MeasureHeight(RectangleF bounds, RectangleF elementBounds, LanvoDex.PdfPageBase page) {
        return bounds.Height;
    }
}
