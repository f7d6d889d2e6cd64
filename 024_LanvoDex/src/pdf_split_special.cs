/*
 * Lays out a text widget's string across one or more PDF pages, then defines small stack
 * operations and a repeating block invoker. Layout runs a loop in which each pass may raise a
 * begin event that can cancel or move the bounds, fits and draws as much text as possible on one
 * page through LayoutOnPage, and may raise an end event that can cancel or choose the next page.
 * Whatever text is left over is carried into the next pass. The state from the last pass becomes
 * the returned PdfTextLayoutResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

internal partial class TextWidgetLayouter : GridLayouterBase
{
    public TextWidgetLayouter(PdfTextWidget widget)
        : base(widget)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PdfTextWidget Widget()
    {
        return this.jtu() as PdfTextWidget;
    }

    /// <summary>
    /// The layouter works on a clone of the widget's string format, so changing the first-line
    /// indent between pages leaves the widget's own format unchanged.
    /// </summary>
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }
        if (Widget().StringFormat != null)
        {
            this.stringFormat = (PdfStringFormat)Widget().StringFormat.Clone();
        }
        else
        {
            this.stringFormat = null;
        }

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        string text = Widget().Value;
        PageLayoutState state = new PageLayoutState();
        state.Page = page;
        state.Remainder = text;

        while (true)
        {
            // A begin-event handler may replace the bounds through the ref parameter before layout
            // uses them. If it cancels, the loop ends with the state from the previous pass, or
            // with the initial state holding all the text if this is the first pass.
            bool cancel = RaiseBeginPageLayout(page, ref bounds);
            EndTextPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(text, page, bounds, param);
                endArgs = RaiseEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }

            // Stops when LayoutOnPage marks the text finished or either event cancels. Otherwise
            // the next pass uses the remainder and new bounds from jtu(param).
            if (state.Finished || cancel)
            {
                break;
            }

            bounds = jtu(param);
            text = state.Remainder;
            // A page supplied by the end-event handler takes priority over the page returned by
            // jtx.
            if (endArgs != null && endArgs.NextPage != null)
            {
                page = endArgs.NextPage;
            }
            else
            {
                page = jtx(page);
            }
        }

        return GetLayoutResult(state);
    }

    private PdfTextLayoutResult GetLayoutResult(PageLayoutState state)
    {
        PdfTextLayoutResult result = new PdfTextLayoutResult(state.Page, state.Bounds, state.Remainder, state.LastLineBounds);
        return result;
    }

    private PageLayoutState LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null)
        {
            throw new ArgumentNullException("Text");
        }
        if (page == null)
        {
            throw new ArgumentNullException("page");
        }
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }

        PageLayoutState state = new PageLayoutState();
        state.Remainder = text;
        state.Page = page;
        bounds = this.GetPaginateBounds(page, bounds);

        // A negative height after pagination means there is no room left. The layout then moves to
        // the page returned by jtx and restarts at that section's top margin.
        if (bounds.Height < 0f && !page.IsConvertFromXps)
        {
            page = jtx(page);
            PdfMargins margins = page.Section.PageSettings.Margins;
            state.Page = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        PdfStringLayoutResult pdfStringLayoutResult = new PdfStringLayouter().cks(text, this.Widget().Font, this.stringFormat, bounds, page.GetClientSize().Height);

        bool complete = pdfStringLayoutResult.Remainder == null || pdfStringLayoutResult.Remainder.Length == 0;
        // Under FitElement, text that does not fit completely on the starting page is not drawn
        // there at all. For example, if 10 lines are needed and only 6 fit, nothing is drawn and
        // the state keeps the full text as the remainder.
        bool keepWholeElement = param.Format.Break == PdfLayoutBreakType.FitElement && page == param.Page && !complete;

        if (!keepWholeElement && !pdfStringLayoutResult.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.cef(pdfStringLayoutResult, this.Widget().Font, this.Widget().Pen, this.Widget().ase(), bounds, this.stringFormat);
            // The last line is taken before the indent is adjusted, so the next page knows whether
            // it continues a paragraph.
            LineInfo lastLine = pdfStringLayoutResult.Lines[pdfStringLayoutResult.LineCount - 1];
            state.LastLineBounds = canvas.cef(pdfStringLayoutResult.LineCount - 1, pdfStringLayoutResult, this.Widget().Font, bounds, this.stringFormat);
            state.Bounds = this.GetTextBounds(page, bounds, pdfStringLayoutResult);
            state.Remainder = pdfStringLayoutResult.Remainder;
            this.ApplyLineIndent(lastLine);
        }

        bool nothingFits;
        if (!pdfStringLayoutResult.Empty)
        {
            nothingFits = false;
        }
        else if (param.Format.Break != PdfLayoutBreakType.FitElement)
        {
            nothingFits = true;
        }
        else
        {
            // Under FitElement, an empty result counts as a failure only once layout has left the
            // starting page. On the starting page it allows one more try on the next page.
            nothingFits = page != param.Page;
        }

        // A OnePage layout always finishes after a single pass, even if some text remains.
        state.Finished = complete || nothingFits || param.Format.Layout == PdfLayoutType.OnePage;
        return state;
    }

    private RectangleF GetPaginateBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
        {
            throw new ArgumentNullException("page");
        }
        SizeF clientSize = page.Canvas.ClientSize;
        // A height of zero or less means the bounds extend to the bottom of the client area. For
        // example, with a client height of 800 and Y = 100, the height becomes 700.
        bounds.Height = ((bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y));
        return bounds;
    }

    private RectangleF GetTextBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult layoutResult)
    {
        if (page == null)
        {
            throw new ArgumentNullException("page");
        }
        if (layoutResult == null)
        {
            throw new ArgumentNullException("layoutResult");
        }

        SizeF sizeF = layoutResult.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // A width of zero or less falls back to the measured text width, and the X position comes
        // from the canvas result.
        float width = ((bounds.Width > 0f) ? bounds.Width : sizeF.Width);
        float height = sizeF.Height;

        RectangleF rectangleF = page.Canvas.cef(sizeF, bounds.X, bounds.Y, this.stringFormat);
        if (bounds.Width <= 0f)
        {
            x = rectangleF.X;
        }
        if (bounds.Height <= 0f)
        {
            y = rectangleF.Y;
        }

        // The offset returned by cek is added to Y. It depends on the measured height, the bounds
        // height and the string format.
        float offset = page.Canvas.cek(sizeF.Height, bounds.Height, this.stringFormat);
        y += offset;

        RectangleF result = new RectangleF(x, y, width, height);
        return result;
    }

    private EndTextPageLayoutEventArgs RaiseEndPageLayout(PageLayoutState state)
    {
        EndTextPageLayoutEventArgs result = null;
        // The end event is built only when the widget requests it. Otherwise the result is null
        // and cancellation is never signalled from here.
        bool raiseEndPageLayout = this.Widget().RaiseEndPageLayout;
        if (raiseEndPageLayout)
        {
            PdfTextLayoutResult e = this.GetLayoutResult(state);
            result = new EndTextPageLayoutEventArgs(e);
            this.Widget().bsu((EndPageLayoutEventArgs)result);
        }
        return result;
    }

    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool result = false;
        bool raiseBeginPageLayout = this.Widget().RaiseBeginPageLayout;
        if (raiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
            this.Widget().bsu(beginPageLayoutEventArgs);
            result = beginPageLayoutEventArgs.Cancel;
            bounds = beginPageLayoutEventArgs.Bounds;
        }
        return result;
    }

    private void ApplyLineIndent(LineInfo line)
    {
        bool flag = this.stringFormat != null;
        if (flag)
        {
            // If bit 1 of the line type is set, the next page gets the widget's original
            // first-line indent. Otherwise the indent is set to 0 so the continued paragraph is
            // not indented.
            bool firstLine = ((int)line.LineType & 1) > 0;
            this.stringFormat.FirstLineIndent = (firstLine ? this.Widget().StringFormat.FirstLineIndent : 0f);
        }
    }

    /// <summary>
    /// Being a struct, each copy is independent, so Layout keeps only the state returned by the
    /// latest LayoutOnPage call.
    /// </summary>
    private struct PageLayoutState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool Finished;
        public string Remainder;
        public RectangleF LastLineBounds;
    }
}

internal class ToNumberOperation : OperationBase, IOperation
{
    /// <summary>
    /// Replaces the top stack value with the result of hhj applied to it.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(Stack<Object> stack)
    {
        stack.Push(this.hhj(stack.Pop()));
    }
}

internal class NotEqualsOperation : OperationBase, IOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<Object> stack)
    {
        // Pops two values and pushes true when they differ according to Equals on the first value
        // popped.
        stack.Push(!stack.Pop().Equals(stack.Pop()));
    }
}

internal class LessOrEqualOperation : OperationBase, IOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<Object> stack)
    {
        // The first value popped is the right operand. For example, pushing 3 then 5 gives num = 5
        // and num2 = 3, so the operation pushes true because 3 <= 5.
        double num = this.hhj(stack.Pop());
        double num2 = this.hhj(stack.Pop());
        stack.Push(num2 <= num);
    }
}

internal class ApihInvoker : BlockDecoderBase
{
    public ApihInvoker(BuildContext context)
        : base(context)
    {
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        // The loop condition calls nhs() again on every iteration, so apih runs until the count is
        // no longer greater than i. A count of zero or less means apih is never called.
        for (int i = 0; i < this.ElementCounter.nhs(); i++)
        {
            this.Handler.apih();
        }
    }
}
