/*
 * Lays the widget's text out across one or more pages. LayoutElement runs one pass per page: a
 * begin-page event may change the bounds or cancel, LayoutText draws what fits and returns a state
 * with the page, the drawn bounds, the remaining text, a value for the last line and a finished
 * flag, and an end-page event may cancel or supply the next page. The string format cloned into
 * glk is shared across pages so the first-line indent can carry over from one page to the next.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

internal partial class PdfTextLayouter : BaseLayouter
{
    public PdfTextLayouter(PdfTextWidget widget) : base(widget)
    {
    }

    public PdfTextWidget TextWidget()
    {
        return ggu() as PdfTextWidget;
    }

    protected override PdfLayoutResult LayoutElement(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("layouter");
        }

        PdfStringFormat stringFormat = null;
        if (TextWidget().StringFormat != null)
        {
            // Cloning keeps the FirstLineIndent changes made between pages off the widget's own
            // format.
            stringFormat = (PdfStringFormat)TextWidget().StringFormat.Clone();
        }
        glk = stringFormat;

        PdfPageBase page = param.Page;
        RectangleF clientBounds = param.Bounds;
        string text = TextWidget().Value;
        // Seeded with the start page and full text so the result still makes sense if the first
        // begin event cancels before any layout.
        PdfTextLayouter.LayoutState layoutState = default(PdfTextLayouter.LayoutState);
        layoutState.gln = page;
        layoutState.glq = text;

        while (true)
        {
            bool cancel = OnBeginPageLayout(page, ref clientBounds);
            EndTextPageLayoutEventArgs eventArgs = null;
            if (!cancel)
            {
                layoutState = LayoutText(text, page, clientBounds, param);
                eventArgs = OnEndPageLayout(layoutState);
                cancel = eventArgs != null && eventArgs.Cancel;
            }

            // Ends when all text is placed, the layout type stops it, or an event cancels;
            // otherwise the remainder goes to another page.
            if (layoutState.glp || cancel)
            {
                break;
            }

            // Later pages take their bounds from ggu(param), not from the bounds passed in.
            clientBounds = ggu(param);
            text = layoutState.glq;

            PdfNewPage nextPage;
            // A NextPage supplied by the end-page handler overrides the page from ggx.
            if (eventArgs != null && eventArgs.NextPage != null)
            {
                nextPage = eventArgs.NextPage;
            }
            else
            {
                nextPage = ggx(page);
            }
            page = nextPage;
        }

        return CreateLayoutResult(layoutState);
    }

    private PdfTextLayoutResult CreateLayoutResult(PdfTextLayouter.LayoutState layoutState)
    {
        return new PdfTextLayoutResult(layoutState.gln, layoutState.glo, layoutState.glq, layoutState.glr);
    }

    private PdfTextLayouter.LayoutState LayoutText(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null)
        {
            throw new ArgumentNullException("text");
        }
        if (page == null)
        {
            throw new ArgumentNullException("page");
        }
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }

        PdfTextLayouter.LayoutState layoutState = default(PdfTextLayouter.LayoutState);
        layoutState.glq = text;
        layoutState.gln = page;
        // A non-positive height is replaced by the space left below Y on the page.
        bounds = GetPaginateBounds(page, bounds);

        // A negative height here means Y lies below the client area, so layout restarts on the
        // next page at its top margin.
        if (bounds.Height < 0f && !page.IsConvertFromXps)
        {
            page = ggx(page);
            PdfMargins margins = page.Section.PageSettings.Margins;
            layoutState.gln = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        SizeF clientSize = page.GetClientSize();
        PdfStringLayoutResult result = layouter.amsn(text, TextWidget().Font, glk, bounds, clientSize.Height);

        bool isEnd = string.IsNullOrEmpty(result.Remainder);
        // With FitElement on the starting page, text that does not fit completely is not drawn
        // there, so the whole element moves to the next page.
        bool fitElementOnSamePage = param.Format.Break == PdfLayoutBreakType.FitElement && page == param.Page;
        bool skipDraw = fitElementOnSamePage && !isEnd;

        if (!skipDraw && !result.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.amkh(result, TextWidget().Font, TextWidget().Pen, TextWidget().bmi(), bounds, glk);
            // Safe to index because a non-empty result has at least one line.
            LineInfo lastLine = result.Lines[result.LineCount - 1];
            layoutState.glr = canvas.amkh(result.LineCount - 1, result, TextWidget().Font, bounds, glk);
            layoutState.glo = CalculateActualBounds(page, bounds, result);
            layoutState.glq = result.Remainder;
            UpdateFirstLineIndent(lastLine);
        }

        // When nothing fit, layout stops, except with FitElement on the starting page, where the
        // empty pass lets the element retry on the next page.
        bool stopOnEmpty;
        if (!result.Empty)
        {
            stopOnEmpty = false;
        }
        else if (param.Format.Break != PdfLayoutBreakType.FitElement)
        {
            stopOnEmpty = true;
        }
        else
        {
            stopOnEmpty = page != param.Page;
        }

        if (isEnd || stopOnEmpty)
        {
            layoutState.glp = true;
        }
        else
        {
            // OnePage layout finishes after the first page even with text left over.
            layoutState.glp = param.Format.Layout == PdfLayoutType.OnePage;
        }
        return layoutState;
    }

    private RectangleF GetPaginateBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
        {
            throw new ArgumentNullException("page");
        }
        SizeF size = page.Canvas.ClientSize;
        // For example, a client height of 800, Y of 100 and height 0 give a height of 700.
        bounds.Height = bounds.Height > 0f ? bounds.Height : size.Height - bounds.Y;
        return bounds;
    }

    private RectangleF CalculateActualBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
    {
        if (page == null)
        {
            throw new ArgumentNullException("page");
        }
        if (result == null)
        {
            throw new ArgumentNullException("result");
        }

        SizeF resultSize = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // A dimension is replaced by measured or canvas-derived values only when the caller gave
        // it no positive size.
        float width = bounds.Width > 0f ? bounds.Width : resultSize.Width;
        float height = resultSize.Height;
        RectangleF lineBounds = page.Canvas.amkh(resultSize, bounds.X, bounds.Y, glk);

        if (bounds.Width <= 0f)
        {
            x = lineBounds.X;
        }
        if (bounds.Height <= 0f)
        {
            y = lineBounds.Y;
        }

        // The vertical offset from amkm depends on the measured height, the bounds height and the
        // format.
        float deltaHeight = page.Canvas.amkm(resultSize.Height, bounds.Height, glk);
        y += deltaHeight;
        return new RectangleF(x, y, width, height);
    }

    private EndTextPageLayoutEventArgs OnEndPageLayout(PdfTextLayouter.LayoutState layoutState)
    {
        EndTextPageLayoutEventArgs eventArgs = null;
        // Events are built only when the widget enables them; a null return means no cancel and no
        // replacement page.
        if (TextWidget().RaiseEndPageLayout)
        {
            PdfTextLayoutResult result = CreateLayoutResult(layoutState);
            eventArgs = new EndTextPageLayoutEventArgs(result);
            TextWidget().buu(eventArgs);
        }
        return eventArgs;
    }

    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (TextWidget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs beginLayoutArgs = new BeginPageLayoutEventArgs(bounds, page);
            TextWidget().buu(beginLayoutArgs);
            cancel = beginLayoutArgs.Cancel;
            // The handler may replace the bounds, which flow back to the caller through ref.
            bounds = beginLayoutArgs.Bounds;
        }
        return cancel;
    }

    private void UpdateFirstLineIndent(LineInfo lastLine)
    {
        if (glk == null)
        {
            return;
        }
        // If the last drawn line ended in a new-line break, the next page starts with the widget's
        // indent; otherwise it starts with an indent of 0.
        glk.FirstLineIndent = (lastLine.LineType & LineType.NewLineBreak) != 0 ? TextWidget().StringFormat.FirstLineIndent : 0f;
    }
}
