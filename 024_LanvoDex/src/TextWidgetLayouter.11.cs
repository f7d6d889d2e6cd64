/*
 * Lays out a text widget's string over as many pages as it needs. LayoutPage runs a loop in which
 * an optional begin event may cancel the page or change its bounds, and LayoutOnPage measures the
 * text with PdfStringLayouter, draws what fits and keeps the remainder. An optional end event may
 * cancel or supply the next page, and the loop goes on with the remainder until the state's ackg
 * flag is set. The ackb format is assigned once per call and then read and adjusted on every page.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

#pragma warning disable 1591

internal partial class TextWidgetLayouter : ElementLayouterBase
{
    public TextWidgetLayouter(PdfTextWidget widget) : base(widget)
    {
    }

    public PdfTextWidget Widget
    {
        get
        {
            return dwx() as PdfTextWidget;
        }
    }

    /// <summary>
    /// The loop ends on a cancel from either event or when LayoutOnPage sets ackg; otherwise it
    /// moves to the next page with new bounds and the leftover text.
    /// </summary>
    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("param");

        // ackb is reset on each call, so a first-line indent left from a previous run does not
        // carry over.
        if (Widget.StringFormat != null)
            this.ackb = (PdfStringFormat)Widget.StringFormat.Clone();
        else
            this.ackb = null;

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        string text = Widget.Value;
        // Seeding the state with the start page and full text means a begin-event cancel on the
        // first pass still returns them.
        LayoutState result = default(LayoutState);
        result.acke = page;
        result.ackh = text;

        while (true)
        {
            bool flag = RaiseBeginPageLayout(page, ref bounds);
            EndTextPageLayoutEventArgs endLayout = null;
            if (!flag)
            {
                result = LayoutOnPage(text, page, bounds, param);
                endLayout = RaiseEndPageLayout(result);
                flag = endLayout != null && endLayout.Cancel;
            }
            if (flag || result.ackg) return GetLayoutResult(result);

            // Later pages take their bounds from dwx(param), not from the first page's bounds.
            bounds = dwx(param);
            text = result.ackh;
            // A NextPage given by the end handler takes precedence over the page from dxa.
            if (endLayout == null || endLayout.NextPage == null)
                page = dxa(page);
            else
                page = endLayout.NextPage;
        }
    }

    private PdfTextLayoutResult GetLayoutResult(LayoutState state)
    {
        PdfTextLayoutResult layoutResult = new PdfTextLayoutResult(state.acke, state.ackf, state.ackh,
            state.acki);
        return layoutResult;
    }

    private LayoutState LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null)
            throw new ArgumentNullException("sourceText");
        if (page == null)
            throw new ArgumentNullException("page");
        if (param == null)
            throw new ArgumentNullException("param");

        LayoutState state = default(LayoutState);
        state.ackh = text;
        state.acke = page;
        bounds = GetPaintBounds(page, bounds);

        // A negative height means bounds.Y lay below the client area; for example, Y 900 on an
        // 800-high client gives -100, so layout moves to the next page at its top margin.
        if (bounds.Height < 0 && !page.IsConvertFromXps)
        {
            page = dxa(page);
            PdfMargins margins = page.Section.PageSettings.Margins;
            state.acke = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult layoutResult = layouter.akaa(text,
            Widget.Font, ackb, bounds,
            page.GetClientSize().Height);

        bool fitsAll = layoutResult.Remainder == null || layoutResult.Remainder.Length == 0;
        // With FitElement, text that does not all fit on the starting page is not drawn there;
        // state.ackh keeps the full text, so the whole block moves to the next page.
        bool skipDraw = param.Format.Break == PdfLayoutBreakType.FitElement && page == param.Page && !fitsAll;
        bool draw = !skipDraw && !layoutResult.Empty;

        if (draw)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.ajyc(layoutResult, Widget.Font,
                Widget.Pen, Widget.bak(), bounds,
                ackb);
            // The last line is read here because SetFirstLineIndent needs its line type after
            // drawing.
            LineInfo lastLineInfo = layoutResult.Lines[layoutResult.LineCount - 1];
            state.acki = canvas.ajyc(layoutResult.LineCount - 1, layoutResult,
                Widget.Font, bounds, ackb);
            state.ackf = CalculateTextBounds(page, bounds, layoutResult);
            state.ackh = layoutResult.Remainder;
            SetFirstLineIndent(lastLineInfo);
        }

        bool stop;
        // An empty layout ends the run, except under FitElement on the starting page, where one
        // more page is tried.
        if (!layoutResult.Empty)
            stop = false;
        else if (param.Format.Break != PdfLayoutBreakType.FitElement)
            stop = true;
        else
            stop = page != param.Page;

        // ackg ends the loop when all text fit, layout must stop, or only one page is allowed.
        state.ackg = fitsAll || stop || param.Format.Layout == PdfLayoutType.OnePage;
        return state;
    }

    private RectangleF GetPaintBounds(PdfPageBase page,
        RectangleF bounds)
    {
        if (page == null)
            throw new ArgumentNullException("page");
        SizeF clientSize = page.Canvas.ClientSize;
        // A zero or negative height is replaced by the space left below Y; for example, Y 100 on
        // an 800-high client gives 700.
        bounds.Height = (bounds.Height > 0) ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    private RectangleF CalculateTextBounds(PdfPageBase page, RectangleF bounds,
                                                        PdfStringLayoutResult layoutResult)
    {
        if (page == null)
            throw new ArgumentNullException("page");
        if (layoutResult == null)
            throw new ArgumentNullException("result");

        SizeF size = layoutResult.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // Only a non-positive width or height lets the aligned rectangle from ajyc supply X or Y;
        // ajyh then shifts Y in every case.
        float width = (bounds.Width > 0) ? bounds.Width : size.Width;
        float height = size.Height;

        RectangleF aligned = page.Canvas.ajyc(size, bounds.X, bounds.Y, ackb);
        if (bounds.Width <= 0)
            x = aligned.X;
        if (bounds.Height <= 0)
            y = aligned.Y;
        y += page.Canvas.ajyh(size.Height, bounds.Height, ackb);
        RectangleF textBounds = new RectangleF(x, y, width, height);
        return textBounds;
    }

    private EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        // Without the widget's flag no args are built, and LayoutPage treats the null as no cancel
        // and no NextPage.
        if (Widget.RaiseEndPageLayout)
        {
            PdfTextLayoutResult result = GetLayoutResult(state);
            EndTextPageLayoutEventArgs args = new EndTextPageLayoutEventArgs(result);
            Widget.bmd(args);
            return args;
        }
        return null;
    }

    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        if (Widget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
            Widget.bmd(args);
            // The handler's bounds are copied back through the ref parameter for this page's
            // layout.
            bounds = args.Bounds;
            return args.Cancel;
        }
        return false;
    }

    private void SetFirstLineIndent(LineInfo line)
    {
        if (ackb != null)
        {
            // When the last drawn line ended at a new-line break, the next page starts a paragraph
            // with the widget's indent; otherwise it continues a wrapped line with indent 0.
            ackb.FirstLineIndent = ((line.LineType & LineType.NewLineBreak) > 0) ?
                Widget.StringFormat.FirstLineIndent : 0;
        }
    }
}
