/*
 * Lays a text widget's value out across one or more PDF pages, drawing what fits on each page and
 * carrying the unplaced remainder forward. LayoutPage runs a loop per page: it raises the
 * begin-page event, which may move the bounds or cancel, then calls LayoutText to measure and
 * draw, then raises the end-page event, which may cancel or supply the next page. A LayoutState
 * holds the current page, drawn bounds, remainder text and a done flag; it drives the loop and
 * becomes the final PdfTextLayoutResult. A cloned string format in jxu is used for every page and
 * has its first-line indent adjusted between pages.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

internal partial class TextWidgetLayouter : ElementLayouter
{
    public TextWidgetLayouter(PdfTextWidget widget) : base(widget)
    {
    }

    public PdfTextWidget Widget
    {
        get { return jte() as PdfTextWidget; }
    }

    #region Overrides

    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("param");

        jxu = Widget.StringFormat != null ? (PdfStringFormat)Widget.StringFormat.Clone() : null;

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        string remainder = Widget.Value;

        // Seeded with the start page and the whole text, so cancelling at the first begin-page
        // event returns a result whose remainder is the full value.
        LayoutState context = default(LayoutState);
        context.jxx = page;
        context.jya = remainder;

        while (true)
        {
            //BeginPageLayout event
            bool cancel = RaiseBeginPageLayout(page, ref bounds);
            EndTextPageLayoutEventArgs endPageArgs = null;

            if (!cancel)
            {
                context = LayoutText(remainder, page, bounds, param);

                //EndPageLayout event
                endPageArgs = RaiseEndPageLayout(context);
                cancel = endPageArgs != null && endPageArgs.Cancel;
            }

            // The loop ends when LayoutText reports done or when either event cancels; otherwise
            // it continues with the remainder.
            if (context.jxz || cancel)
                break;

            // Pages after the first take their bounds from jte(param) instead of the caller's
            // original bounds.
            bounds = jte(param);
            remainder = context.jya;
            // A NextPage given by the end-page handler takes precedence over the page that jth
            // would supply.
            page = (endPageArgs != null && endPageArgs.NextPage != null) ? endPageArgs.NextPage : jth(page);
        }

        return GetLayoutResult(context);
    }

    private PdfTextLayoutResult GetLayoutResult(LayoutState initData)
    {
        PdfTextLayoutResult layoutResult = new PdfTextLayoutResult(initData.jxx, initData.jxy,
            initData.jya, initData.jyb);

        return layoutResult;
    }

    #endregion Overrides

    #region Methods

    private LayoutState LayoutText(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null)
            throw new ArgumentNullException("text");

        if (page == null)
            throw new ArgumentNullException("page");

        if (param == null)
            throw new ArgumentNullException("param");

        LayoutState context = default(LayoutState);
        context.jya = text;
        context.jxx = page;
        bounds = CorrectBounds(page, bounds);

        // A negative height here means the start Y lies past the client height, so layout moves to
        // the next page at its top margin, except on pages converted from XPS.
        if (bounds.Height < 0 && !page.IsConvertFromXps)
        {
            page = jth(page);
            PdfMargins margin = page.Section.PageSettings.Margins;
            context.jxx = page;
            bounds = new RectangleF(bounds.X, margin.Top, bounds.Width, bounds.Height);
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult layout = layouter.clh(text, Widget.Font, jxu, bounds, page.GetClientSize().Height);

        bool finished = layout.Remainder == null || layout.Remainder.Length == 0;
        bool isFitElement = param.Format.Break == PdfLayoutBreakType.FitElement;
        // Under FitElement, text that cannot all fit on the starting page is not drawn there,
        // leaving the loop to retry on the following page.
        bool moveToNextPage = isFitElement && page == param.Page && !finished;

        if (!moveToNextPage && !layout.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.cfe(layout, Widget.Font, Widget.Pen, Widget.asf(), bounds, jxu);
            LineInfo lastLine = layout.Lines[layout.LineCount - 1];
            context.jyb = canvas.cfe(layout.LineCount - 1, layout, Widget.Font, bounds, jxu);
            context.jxy = GetBounds(page, bounds, layout);
            context.jya = layout.Remainder;
            // Done after drawing, so the adjusted indent takes effect on the next page: the
            // format's indent is kept only when bit 1 of the last line's type is set, else zero.
            CorrectFirstLineIndent(lastLine);
        }

        // An empty layout ends the loop unless it is the FitElement retry case on the starting
        // page.
        bool nothingLaidOut = layout.Empty && (!isFitElement || page != param.Page);
        // OnePage layout always stops after a single page, whatever text remains.
        context.jxz = finished || nothingLaidOut || param.Format.Layout == PdfLayoutType.OnePage;

        return context;
    }

    #region RaiseBeginPageLayout

    private RectangleF CorrectBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
            throw new ArgumentNullException("page");


        SizeF clientSize = page.Canvas.ClientSize;
        // A non-positive height extends the box to the bottom of the client area: client height
        // 800 with Y 50 gives height 750.
        bounds.Height = bounds.Height > 0 ? bounds.Height : clientSize.Height - bounds.Y;

        return bounds;
    }

    private RectangleF GetBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult layout)
    {
        if (page == null)
            throw new ArgumentNullException("page");

        if (layout == null)
            throw new ArgumentNullException("layout");

        SizeF actualSize = layout.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // Without a positive width the text's measured width is used; the height is always the
        // measured text height.
        float width = bounds.Width > 0 ? bounds.Width : actualSize.Width;
        float height = actualSize.Height;

        RectangleF correctedBounds = page.Canvas.cfe(actualSize, bounds.X, bounds.Y, jxu);

        // When width or height is not positive, the position comes from the canvas's cfe placement
        // of the measured size instead of the given X or Y.
        if (bounds.Width <= 0)
        {
            x = correctedBounds.X;
        }

        if (bounds.Height <= 0)
        {
            y = correctedBounds.Y;
        }

        // cfj computes a vertical offset from the text height, the box height and the format.
        float offset = page.Canvas.cfj(actualSize.Height, bounds.Height, jxu);
        y += offset;
        RectangleF result = new RectangleF(x, y, width, height);

        return result;
    }

    #endregion RaiseBeginPageLayout

    #region RaiseEndPageLayout

    private EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState initData)
    {
        // Stays null when the widget does not raise the event, which LayoutPage reads as no cancel
        // and no replacement page.
        EndTextPageLayoutEventArgs endPageArgs = null;
        if (Widget.RaiseEndPageLayout)
        {
            PdfTextLayoutResult layoutResult = GetLayoutResult(initData);
            endPageArgs = new EndTextPageLayoutEventArgs(layoutResult);
            Widget.btc(endPageArgs);
        }
        return endPageArgs;
    }

    #endregion RaiseEndPageLayout

    bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        if (Widget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
            Widget.btc(args);

            bool result = args.Cancel;
            // The handler may replace the bounds, and the new value is passed back to LayoutPage
            // through the ref parameter.
            bounds = args.Bounds;
            return result;
        }
        return false;
    }

    private void CorrectFirstLineIndent(LineInfo info)
    {
        if (jxu != null)
        {
            jxu.FirstLineIndent =
                (((int)info.LineType & 1) > 0) ? Widget.StringFormat.FirstLineIndent : 0;
        }
    }

    #endregion Methods
}
