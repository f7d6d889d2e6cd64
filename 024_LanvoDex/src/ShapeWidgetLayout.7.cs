/*
 * Lays out a PdfShapeWidget across one or more PDF pages, drawing a clipped slice of it on each
 * page until its whole height has been placed. Both layout entry points loop over pages. Each pass
 * raises begin and end page events around LayoutOnPage, shifts the widget's remaining bounds down
 * by the height consumed, and moves to the handler's NextPage or else the page from jdj.
 * LayoutOnPage fits the bounds, decides whether to draw, and calls DrawWidget, which clips and
 * offsets the canvas so only the unconsumed part shows. The HTML-to-PDF variant also splits the
 * height at given vertical offsets and keeps its progress in the ajes, ajet and ajeu fields across
 * calls.
 */
using System;
using System.Drawing;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class ShapeWidgetLayout : LayoutElementBase
{
    public ShapeWidgetLayout(PdfShapeWidget element) : base(element) { }

    /// <summary>
    /// Casts the element from jdg() with as, so it yields null when that element is not a
    /// PdfShapeWidget.
    /// </summary>
    public PdfShapeWidget Widget()
    {
        return jdg() as PdfShapeWidget;
    }

    /// <summary>
    /// Repeats layout page by page until LayoutOnPage reports the rest of the widget fit, or a
    /// handler cancels; the result then holds the last page and its consumed bounds.
    /// </summary>
    protected override PdfLayoutResult __n5feceb66ffc86f38d952786c(PdfLayoutParams param)
    {
        PdfPageBase page;
        RectangleF bounds, layoutBounds;
        PdfTemplate tmp;
        LayoutContext context;
        bool cancel;
        EndPageLayoutEventArgs args;

        if (null == param)
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        page = param.Page;
        bounds = param.Bounds;
        layoutBounds = Widget().GetBounds();

        if (null != (tmp = Widget() as PdfTemplate))
        {
            // For a template turned 90 or 270 degrees, width and height are swapped from tmp.bkd,
            // so a 200x500 template is laid out as 500 wide by 200 tall; this only applies when
            // tmp.bkd has a positive width.
            if ((PdfPageRotateAngle.RotateAngle270 == tmp.Rotation || PdfPageRotateAngle.RotateAngle90 == tmp.Rotation) && tmp.bkd.Width > 0)
                layoutBounds = new RectangleF(layoutBounds.X, layoutBounds.Y, tmp.bkd.Height, tmp.bkd.Width);
        }

        // Zeroing the location makes layoutBounds.Y count how far down the widget has already been
        // drawn, starting at 0.
        layoutBounds.Location = PointF.Empty;
        PdfLayoutResult result = null;
        context = new LayoutContext();
        context.Page2 = page;

        while (true)
        {
            cancel = RaiseBeginPageLayout(page, ref bounds);
            args = null;
            if (!cancel)
            {
                context = LayoutOnPage(page, bounds, layoutBounds, param);
                args = RaiseEndPageLayout(context);
                cancel = (null != args) ? args.Cancel : false;
            }

            // A cancel stops the loop at once and reports whatever this page consumed.
            if (context.IsSinglePage || cancel)
            {
                result = GetLayoutResult(context);
                return result;
            }

            // Layout has not been successfully performed - move element on the next page
            bounds = jdg(param);
            // For example, remaining bounds of Y 0 and height 1000 with 700 consumed become Y 700
            // and height 300.
            layoutBounds = GetRemainingBounds(layoutBounds, context);

            if (null != args && null != args.NextPage)
                page = args.NextPage;
            else
                page = jdj(page);
        }
    }

    /// <summary>
    /// Places the widget in bands that end at the VerticalOffsets positions. Height left unfilled
    /// on one page is carried to the next through ajet, and ajes tracks the current offset across
    /// calls.
    /// </summary>
    protected override PdfLayoutResult __n5feceb66ffc86f38d952786c(HtmlToPdfLayoutParams param)
    {
        PdfLayoutParams layoutParam;
        PdfPageBase page;
        RectangleF bounds, layoutBounds;
        PdfLayoutResult result;
        LayoutContext layoutResult;
        int pageIndex;
        float overflowHeight, requestedHeight, shapeHeight;
        int rectsCount;       // quantity of specified rectangles
        float[] verticalOffsets;
        int offsetIndex;
        float verticalOffset;
        bool cancel;
        EndPageLayoutEventArgs args = null;

        if (null == param)
            throw new ArgumentNullException(PdfNamedAction.b("", 2));

        layoutParam = new PdfLayoutParams();
        layoutParam.Bounds = param.Bounds;
        layoutParam.Format = param.Format;
        layoutParam.Page = param.Page;

        // With one offset there is nothing to split, so the plain PdfLayoutParams are handed to
        // jdj and the offset loop is skipped.
        if (1 == param.VerticalOffsets.Length)
            return jdj(layoutParam);

        page = param.Page;
        bounds = param.Bounds;
        layoutBounds = Widget().GetBounds();
        layoutBounds.Location = PointF.Empty;
        result = null;
        layoutResult = new LayoutContext();
        layoutResult.Page2 = page;

        // The carried fields are reset only when the section holds a single page, so later pages
        // continue from the state left by earlier calls.
        if (1 == param.Page.Section.Count)
        {
            ajeu = false;
            ajes = 0;
            ajet = 0;
        }

        pageIndex = 0;
        overflowHeight = 0;
        requestedHeight = 0;
        shapeHeight = 0;
        rectsCount = param.VerticalOffsets.Length;
        verticalOffsets = param.VerticalOffsets;

        for (offsetIndex = 0; offsetIndex < verticalOffsets.Length; offsetIndex++)
        {
            verticalOffset = (float)verticalOffsets[offsetIndex];

            while (param.VerticalOffsets[ajes] == verticalOffset)
            {
                if (0 == pageIndex)
                {
                    // On the first pass the band runs from the layout top to the offset, e.g. Y
                    // 100 and offset 400 give height 300, and ajet is lowered by that same 300.
                    bounds = new RectangleF(0, param.Bounds.Y, 0, verticalOffset - param.Bounds.Y);
                    ajet -= verticalOffset - param.Bounds.Y;
                }
                else if (ajeu)
                    bounds = RectangleF.Empty;
                else
                    bounds = new RectangleF(0, 0, 0, verticalOffset);

                if (ajet > 0)
                    bounds.Height += ajet;

                // A band taller than the page is cut to the client height, and the excess is kept
                // in overflowHeight to be carried forward.
                if (bounds.Height > page.GetClientSize().Height)
                {
                    overflowHeight = bounds.Height - page.GetClientSize().Height;
                    bounds.Height = page.GetClientSize().Height;
                }
                else
                    overflowHeight = 0;

                requestedHeight = bounds.Height;
                cancel = RaiseBeginPageLayout(page, ref bounds);
                args = null;

                // When the offset lies on this page but the band plus overflow would exceed it,
                // the height is set to CalculateShapeHeight, which by default returns the height
                // unchanged.
                if (verticalOffset < page.GetClientSize().Height && requestedHeight + overflowHeight > page.GetClientSize().Height)
                {
                    shapeHeight = CalculateShapeHeight(bounds, layoutBounds, page);
                    bounds.Height -= bounds.Height - shapeHeight;
                }

                if (!cancel)
                {
                    layoutResult = LayoutOnPage(page, bounds, layoutBounds, layoutParam);
                    args = RaiseEndPageLayout(layoutResult);
                    cancel = (null != args) ? args.Cancel : false;
                }

                ajet = bounds.Height - layoutResult.ConsumedBounds.Height;
                ajet += overflowHeight;

                if (layoutResult.IsSinglePage || cancel)
                {
                    result = GetLayoutResult(layoutResult);
                    break;
                }

                bounds = jdg(layoutParam);
                layoutBounds = GetRemainingBounds(layoutBounds, layoutResult);

                if (null != args && null != args.NextPage)
                    page = args.NextPage;
                else
                    page = jdj(page);

                // If the carried height will not fit on the new page, the inner loop lays out the
                // remainder in chunks no taller than one page, advancing layoutBounds by each
                // consumed height.
                if (verticalOffset < page.GetClientSize().Height && requestedHeight + ajet > page.GetClientSize().Height)
                {
                    ajet += requestedHeight - shapeHeight;

                    while (ajet > 0)
                    {
                        if (ajet > page.GetClientSize().Height)
                            bounds = new RectangleF(0, 0, 0, page.GetClientSize().Height);
                        else
                            bounds = new RectangleF(0, 0, 0, ajet);

                        layoutResult = LayoutOnPage(page, bounds, layoutBounds, layoutParam);
                        layoutBounds.Y += layoutResult.ConsumedBounds.Height;
                        layoutBounds.Height -= layoutResult.ConsumedBounds.Height;
                        ajet -= layoutResult.ConsumedBounds.Height;
                        // Rounding to whole units ends the loop on small float residues, e.g. a
                        // leftover of 0.4 rounds to 0.
                        ajet = (float)Math.Round((double)ajet);

                        if (null != args && null != args.NextPage)
                            page = args.NextPage;
                        else
                            page = jdj(page);
                    }

                    ajet = 0;
                    overflowHeight = 0;
                }

                // After the last offset, ajes is held at the final index and ajeu is set, so any
                // further pages use the empty-bounds case.
                ajes++;
                pageIndex++;
                if (ajes == rectsCount)
                {
                    ajes--;
                    ajeu = true;
                    ajet = 0;
                }
            }

            if (layoutResult.IsSinglePage)
                return result;
        }

        return result;
    }

    /// <summary>
    /// Fills in a zero or negative size from the canvas client area minus the position; e.g. width
    /// 0, client width 500 and X 20 give width 480. clientBounds and param are not read.
    /// </summary>
    protected virtual RectangleF FitBounds(PdfPageBase page, RectangleF layoutBounds, RectangleF clientBounds, PdfLayoutParams param)
    {
        SizeF size;
        if (null == page)
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        size = page.Canvas.ClientSize;

        layoutBounds.Width = (layoutBounds.Width > 0) ?
            layoutBounds.Width : size.Width - layoutBounds.X;
        layoutBounds.Height = (layoutBounds.Height > 0) ?
            layoutBounds.Height : size.Height - layoutBounds.Y;

        return layoutBounds;
    }

    private PdfLayoutResult GetLayoutResult(LayoutContext data)
    {
        PdfLayoutResult r = new PdfLayoutResult(data.Page2, data.ConsumedBounds);
        return r;
    }

    private LayoutContext LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF layoutBounds, PdfLayoutParams param)
    {
        LayoutContext result;
        float scaleX, scaleY;
        bool isFitted;
        bool canDraw;
        bool isSinglePage;

        if (null == page)
            throw new ArgumentNullException(PdfNamedAction.b("", 18));

        if (null == param)
            throw new ArgumentNullException(PdfNamedAction.b("", 18));

        result = new LayoutContext();
        // Note that the fitted page bounds replace bounds here, while layoutBounds stays as the
        // widget's remaining part.
        bounds = FitBounds(page, bounds, layoutBounds, param);

        scaleX = scaleY = 1;
        isFitted = FitsHeight(bounds, layoutBounds);

        // In one-page layout the widget is scaled to the page area inside the margins; e.g. a
        // 612-wide page with 40 margins each side and a 266-wide widget give scaleX 2.
        if (param.Format.Layout == PdfLayoutType.OnePage
            && null != page.Section
            && null != page.Section.PageSettings
            && null != page.Section.PageSettings.Margins
            && (0 < layoutBounds.Width && 0 < layoutBounds.Height))
        {
            isFitted = true;
            float w = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
            float h = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;

            scaleX = w / layoutBounds.Width;
            scaleY = h / layoutBounds.Height;
        }

        // FitElement breaking skips drawing on the first page when the rest does not fit.
        // ConsumedBounds then stays empty and the caller moves on to the next page, where drawing
        // always happens.
        canDraw = param.Format.Break != PdfLayoutBreakType.FitElement || isFitted || page != param.Page;
        isSinglePage = false;

        if (canDraw)
        {
            RectangleF drawBounds = OffsetBounds(bounds, layoutBounds);
            DrawWidget(page.Canvas, bounds, drawBounds, scaleX, scaleY);

            result.ConsumedBounds = ClipBounds(bounds, layoutBounds);
            // The 0.01 tolerance absorbs float rounding; e.g. page bounds 700 tall against 200
            // remaining means the widget ends here.
            isSinglePage = bounds.Height + 0.01f >= layoutBounds.Height;
        }

        result.IsSinglePage = isSinglePage || param.Format.Layout == PdfLayoutType.OnePage;
        result.Page2 = page;

        return result;
    }

    private RectangleF GetRemainingBounds(RectangleF bounds, LayoutContext context)
    {
        RectangleF layoutResult = context.ConsumedBounds;
        bounds.Y += layoutResult.Height;
        bounds.Height -= layoutResult.Height;
        return bounds;
    }

    /// <summary>
    /// True when b2's height fits within b1's, allowing 0.01 of float error.
    /// </summary>
    private bool FitsHeight(RectangleF b1, RectangleF b2)
    {
        return (b2.Height <= b1.Height + 0.01f);
    }

    /// <summary>
    /// Shifts the draw origin up by the part already drawn, and grows the height by the same
    /// amount. With Y 0, height 700 and 300 consumed this gives Y -300 and height 1000, so the clip
    /// shows the next slice.
    /// </summary>
    private RectangleF OffsetBounds(RectangleF b1, RectangleF b2)
    {
        RectangleF result = b1;
        result.Y -= b2.Y;
        result.Height += b2.Y;
        return result;
    }

    /// <summary>
    /// Consumed height is the smaller of the page band and what remains, e.g. min(700, 200) = 200.
    /// </summary>
    private RectangleF ClipBounds(RectangleF b1, RectangleF b2)
    {
        RectangleF result = b1;
        result.Height = Math.Min(result.Height, b2.Height);
        return result;
    }

    private void DrawWidget(PdfCanvas canvas, RectangleF clipBounds, RectangleF drawBounds, float scaleX, float scaleY)
    {
        PdfGraphicsState state;

        if (null == canvas)
            throw new ArgumentNullException(PdfNamedAction.b("", 8));

        // Saving and restoring in finally keeps the clip and scale from leaking into later drawing
        // on the same canvas, even if Draw throws.
        state = canvas.Save();
        try
        {
            canvas.SetClip(clipBounds);
            if (1 != scaleX || 1 != scaleY)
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

    /// <summary>
    /// Returns null when the widget does not raise this event; callers treat null as not canceled
    /// and with no NextPage.
    /// </summary>
    private EndPageLayoutEventArgs RaiseEndPageLayout(LayoutContext context)
    {
        EndPageLayoutEventArgs args = null;
        if (Widget().RaiseEndPageLayout)
        {
            PdfLayoutResult result;
            result = GetLayoutResult(context);
            args = new EndPageLayoutEventArgs(result);
            Widget().bhk(args);
        }
        return args;
    }

    /// <summary>
    /// A handler may replace the bounds through the ref argument and may cancel the page's layout.
    /// </summary>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (Widget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args;
            args = new BeginPageLayoutEventArgs(bounds, page);
            Widget().bhk(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
        }
        return cancel;
    }

    /// <summary>
    /// Calculates shape height on the page.
    /// </summary>
    protected virtual float CalculateShapeHeight(RectangleF bounds, RectangleF layoutBounds, PdfPageBase p)
    {
        float result = bounds.Height;
        return result;
    }
}
