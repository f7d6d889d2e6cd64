/*
 * Lays out a text widget's string over one or more PDF pages. Layout clones the widget's format
 * into jpv, then loops: begin event, LayoutOnPage on the current page, end event, then another
 * page with the leftover text. The loop stops when text is finished, nothing fits, one-page mode
 * applies, or a handler cancels. LayoutOnPage measures, draws and records bounds and remainder in
 * a LayoutContext.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class TextWidgetLayouter : LayoutBase
{
    public TextWidgetLayouter(PdfTextWidget widget)
        : base(widget)
    {
    }

    public PdfTextWidget Widget()
    {
        return jlf() as PdfTextWidget;
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }

        // Cloned because UpdateFirstLineIndent edits jpv between pages; edits go to the copy
        // rather than the widget's StringFormat.
        PdfStringFormat format = null;
        if (Widget().StringFormat != null)
        {
            format = (PdfStringFormat)Widget().StringFormat.Clone();
        }
        jpv = format;

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        string text = Widget().Value;
        // Seeded with the original page and text, so a cancel on the first begin event still
        // yields a result.
        LayoutContext context = default(LayoutContext);
        context.jpy = page;
        context.jqb = text;

        while (true)
        {
            // A begin handler may replace bounds through ref; its cancel skips this page and ends
            // the loop.
            bool cancel = RaiseBeginPageLayout(page, ref bounds);
            EndTextPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                context = LayoutOnPage(text, page, bounds, param);
                endArgs = RaiseEndPageLayout(context);
                cancel = endArgs != null && endArgs.Cancel;
            }

            if (context.jqa || cancel)
            {
                break;
            }

            // Later pages take bounds from jlf(param) and continue with the remainder; an end
            // handler's NextPage overrides jli(page).
            bounds = jlf(param);
            text = context.jqb;
            if (endArgs == null || endArgs.NextPage == null)
            {
                page = jli(page);
            }
            else
            {
                page = endArgs.NextPage;
            }
        }

        return GetLayoutResult(context);
    }

    private PdfTextLayoutResult GetLayoutResult(LayoutContext context)
    {
        PdfTextLayoutResult result = new PdfTextLayoutResult(context.jpy, context.jpz, context.jqb, context.jqc);
        return result;
    }

    private LayoutContext LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }

        LayoutContext context = default(LayoutContext);
        context.jqb = text;
        context.jpy = page;
        bounds = CheckBounds(page, bounds);

        // A Y below the client area makes the height negative, so layout moves to jli(page) at its
        // top margin; XPS-converted pages skip this.
        if (bounds.Height < 0f && !page.IsConvertFromXps)
        {
            page = jli(page);
            PdfMargins margins = page.Section.PageSettings.Margins;
            context.jpy = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult layoutResult = layouter.cbn(text, Widget().Font, jpv, bounds, page.GetClientSize().Height);

        bool finished = layoutResult.Remainder == null || layoutResult.Remainder.Length == 0;
        bool fitElement = param.Format.Break == PdfLayoutBreakType.FitElement;
        // With FitElement, text that can't all fit on the first page is not drawn there, so the
        // context keeps the full text as remainder.
        bool skipDrawing = fitElement && page == param.Page && !finished;

        if (!skipDrawing && !layoutResult.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.buu(layoutResult, Widget().Font, Widget().Pen, Widget().aqt(), bounds, jpv);
            // The last line sets the next page's indent, and its index goes to canvas.buu to
            // compute jqc.
            LineInfo lastLine = layoutResult.Lines[layoutResult.LineCount - 1];
            context.jqc = canvas.buu(layoutResult.LineCount - 1, layoutResult, Widget().Font, bounds, jpv);
            context.jpz = GetTextBounds(page, bounds, layoutResult);
            context.jqb = layoutResult.Remainder;
            UpdateFirstLineIndent(lastLine);
        }

        // An empty result ends layout, except with FitElement on the first page, which allows one
        // retry on the next page.
        bool nothingFits;
        if (!layoutResult.Empty)
        {
            nothingFits = false;
        }
        else if (!fitElement)
        {
            nothingFits = true;
        }
        else
        {
            nothingFits = page != param.Page;
        }

        // OnePage stops after one page even with remainder left.
        context.jqa = finished || nothingFits || param.Format.Layout == PdfLayoutType.OnePage;
        return context;
    }

    private RectangleF CheckBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        SizeF clientSize = page.Canvas.ClientSize;
        // A non-positive height becomes the space below Y, e.g. client height 800 and Y 100 gives
        // 700.
        bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    private RectangleF GetTextBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult layoutResult)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        if (layoutResult == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }

        SizeF actualSize = layoutResult.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // Width falls back to the measured width; height is always the measured height.
        float width = bounds.Width > 0f ? bounds.Width : actualSize.Width;
        float height = actualSize.Height;
        RectangleF alignedBounds = page.Canvas.buu(actualSize, bounds.X, bounds.Y, jpv);

        // Without a fixed width or height, that axis takes its position from canvas.buu.
        if (bounds.Width <= 0f)
        {
            x = alignedBounds.X;
        }
        if (bounds.Height <= 0f)
        {
            y = alignedBounds.Y;
        }

        float shift = page.Canvas.buz(actualSize.Height, bounds.Height, jpv);
        y += shift;
        return new RectangleF(x, y, width, height);
    }

    private EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutContext context)
    {
        EndTextPageLayoutEventArgs args = null;
        // Returns null when events are off; Layout then treats the page as not cancelled, with no
        // NextPage.
        if (Widget().RaiseEndPageLayout)
        {
            PdfTextLayoutResult result = GetLayoutResult(context);
            args = new EndTextPageLayoutEventArgs(result);
            Widget().biu((EndPageLayoutEventArgs)args);
        }
        return args;
    }

    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (Widget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
            Widget().biu(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
        }
        return cancel;
    }

    private void UpdateFirstLineIndent(LineInfo line)
    {
        if (jpv == null)
        {
            return;
        }
        // A line ending in a new-line break keeps the widget's indent for the next page; a
        // mid-paragraph cut gives 0.
        jpv.FirstLineIndent = (line.LineType & LineType.NewLineBreak) > 0 ? Widget().StringFormat.FirstLineIndent : 0f;
    }
}
