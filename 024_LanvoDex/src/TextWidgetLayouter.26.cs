/*
 * Lays a text widget's string out across one or more PDF pages. LayoutText loops: it raises an
 * optional begin-page event, lets LayoutOnPage fit and draw what it can, raises an optional
 * end-page event, then either returns a result or carries the leftover text to the next page.
 * LayoutOnPage clips the bounds, measures with PdfStringLayouter, draws unless the FitElement rule
 * defers the whole text, and records page, bounds, remainder and a done flag in a bu value. The
 * cloned format in jir is set once per LayoutText call and reused for every page, with its
 * first-line indent updated after each page is drawn.
 */
using LanvoDex.Graphics;
using System;
using System.Drawing;
using System.Security.Cryptography;
internal partial class TextWidgetLayouter:GridLayouterBase
{
    public TextWidgetLayouter(PdfTextWidget A_0):base(A_0){}
    [System.Runtime.CompilerServices.SpecialName]
    public PdfTextWidget GetWidget() {
        // The as cast yields null when the stored element is not a PdfTextWidget.
        return jec() as PdfTextWidget;
    }
    protected override PdfLayoutResult LayoutText(LanvoDex.Graphics.PdfLayoutParams A_0)
    {
         LanvoDex.PdfPageBase page = null;
        //arg check
        if (A_0 == null)
        {
            throw new ArgumentNullException("params");
        }

        //init
        jir = GetWidget().StringFormat != null ? GetWidget().StringFormat.Clone() as PdfStringFormat : null;
        page = A_0.Page;
        RectangleF bounds = A_0.Bounds;
        String text = GetWidget().Value;
        PdfTextLayoutResult result = null;
        // Pre-filling r means a cancel from the first begin event returns the page with the whole
        // text as remainder; on later pages such a cancel returns the previous page's result.
        TextWidgetLayouter.bu r = default(TextWidgetLayouter.bu);
        r.jiu = page;
        r.jix = text;

        //layout
        while (true)
        {
            // A handler may replace the bounds through the ref parameter before this page is laid
            // out.
            bool cancel = RaiseBeginPageLayout(page, ref bounds);
            EndTextPageLayoutEventArgs args = null;

            if (!cancel)
            {
                r = LayoutOnPage(text, page, bounds, A_0);
                args = RaiseEndPageLayout(r);
                // An end-event cancel still keeps what was already drawn on this page.
                cancel = args != null && args.Cancel;
            }

            // jiw is the done flag set by LayoutOnPage.
            if (r.jiw || cancel)
            {
                result = GetLayoutResult(r);
                return result;
            }

            //continue with the remainder on the next page
            bounds = jec(A_0);
            text = r.jix;
            // A page supplied by the end-event handler takes precedence over the one jef produces.
            page = args != null && args.NextPage != null ? args.NextPage : jef(page);
        }
    }

    private PdfTextLayoutResult GetLayoutResult(TextWidgetLayouter.bu A_0)
    {
        return new PdfTextLayoutResult(A_0.jiu, A_0.jiv, A_0.jix, A_0.jiy);
    }

    private TextWidgetLayouter.bu LayoutOnPage(string A_0, LanvoDex.PdfPageBase A_1, System.Drawing.RectangleF A_2, LanvoDex.Graphics.PdfLayoutParams A_3)
    {
        TextWidgetLayouter.bu xi = default(TextWidgetLayouter.bu);
        LanvoDex.Graphics.PdfStringLayoutResult bx = default(LanvoDex.Graphics.PdfStringLayoutResult);
        //arg check
        if (A_0 == null)
        {
            throw new ArgumentNullException("text");
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException("page");
        }
        if (A_3 == null)
        {
            throw new ArgumentNullException("params");
        }

        // These defaults remain when nothing is drawn, so a deferred text carries over whole.
        xi.jix = A_0;
        xi.jiu = A_1;

        //format clip
        A_2 = ClipBounds(A_1, A_2);
        // A negative height means the bounds start below the client area; pages converted from XPS
        // skip the move.
        if (A_2.Height < 0f && !A_1.IsConvertFromXps)
        {
            //no room left: start on the next page
            A_1 = jef(A_1);

            PdfMargins margins = A_1.Section.PageSettings.Margins;
            xi.jiu = A_1;

            // Only Y changes, moved to the new page's top margin.
            A_2 = new RectangleF(A_2.X, margins.Top, A_2.Width, A_2.Height);
        }

        //layout text
        PdfStringLayouter prv = new PdfStringLayouter();
        bx = prv.cdi(A_0, GetWidget().Font, jir, A_2, A_1.GetClientSize().Height);
        // Finished when nothing is left over, whether the remainder is null or empty.
        bool finished = bx.Remainder == null || bx.Remainder.Length == 0;

        //the whole text is moved to the next page when it doesn't fit
        bool moveWhole = A_3.Format.Break == PdfLayoutBreakType.FitElement && A_1 == A_3.Page && !finished;

        //draw
        if (!moveWhole && !bx.Empty)
        {
            // Drawing happens only when something fits and FitElement is not deferring the text
            // from the starting page.
            PdfCanvas canvas = A_1.Canvas;
            canvas.buq(bx, GetWidget().Font, GetWidget().Pen, GetWidget().aqo(), A_2, jir);

            //save result
            LanvoDex.Graphics.LineInfo vg = bx.Lines[bx.LineCount - 1];
            xi.jiy = canvas.buq(bx.LineCount - 1, bx, GetWidget().Font, A_2, jir);
            xi.jiv = GetTextBounds(A_1, A_2, bx);
            xi.jix = bx.Remainder;
            // The last line decides the indent for the text that continues on the next page.
            SetFirstLineIndent(vg);
        }

        //layout event args
        bool om = finished ||
            (bx.Empty && (A_3.Format.Break != PdfLayoutBreakType.FitElement || A_1 != A_3.Page)) ||
            A_3.Format.Layout == PdfLayoutType.OnePage;

        // Done when all text fits, in OnePage mode even with a remainder, or when nothing fits
        // unless FitElement on the starting page can still defer to a new page.
        xi.jiw = om;
        return xi;
    }

    private System.Drawing.RectangleF ClipBounds(LanvoDex.PdfPageBase A_0, System.Drawing.RectangleF A_1)
    {
        //arg check
        if (A_0 == null)
        {
            throw new ArgumentNullException("page");
        }

        //clip
        SizeF clientSize = A_0.Canvas.ClientSize;
        // A non-positive height means down to the client bottom: client height 800 and Y 100 give
        // 700, while Y 900 gives -100, which triggers the next-page move.
        A_1.Height = A_1.Height > 0 ? A_1.Height : clientSize.Height - A_1.Y;

        return A_1;
    }

    private System.Drawing.RectangleF GetTextBounds(LanvoDex.PdfPageBase A_0, System.Drawing.RectangleF A_1, LanvoDex.Graphics.PdfStringLayoutResult A_2)
    {
        //arg check
        if (A_0 == null)
        {
            throw new ArgumentNullException("page");
        }
        if (A_2 == null)
        {
            throw new ArgumentNullException("result");
        }

        //calculate rectangle
        SizeF size = A_2.ActualSize;
        float x = A_1.X;
        float y = A_1.Y;
        // A non-positive width falls back to the measured width.
        float width = A_1.Width > 0 ? A_1.Width : size.Width;
        float height = size.Height;

        RectangleF rectangle = A_0.Canvas.buq(size, A_1.X, A_1.Y, jir);
        // X and Y come from the canvas calculation only when the corresponding bounds size is
        // non-positive.
        if (A_1.Width <= 0)
        {
            x = rectangle.X;
        }
        if (A_1.Height <= 0)
        {
            y = rectangle.Y;
        }

        //vertical align
        float num = A_0.Canvas.buv(size.Height, A_1.Height, jir);
        // The canvas computes a vertical alignment offset from the measured and available heights.
        y += num;

        return new RectangleF(x, y, width, height);
    }
    private LanvoDex.Graphics.EndTextPageLayoutEventArgs RaiseEndPageLayout(TextWidgetLayouter.bu A_0)
    {
        EndTextPageLayoutEventArgs args = null;

        // With the flag off, null is returned, which LayoutText treats as no cancel and no
        // replacement page.
        if (GetWidget().RaiseEndPageLayout)
        {
            PdfTextLayoutResult result = GetLayoutResult(A_0);
            args = new EndTextPageLayoutEventArgs(result) as EndTextPageLayoutEventArgs;
            GetWidget().bjg(args);
        }

        return args;
    }

    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase A_0, ref System.Drawing.RectangleF A_1)
    {
        bool cancel = false;

        // With the flag off, the layout is never cancelled and the bounds stay unchanged.
        if (GetWidget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(A_1, A_0);
            GetWidget().bjg(args);

            cancel = args.Cancel;
            A_1 = args.Bounds;
        }

        return cancel;
    }

    private void SetFirstLineIndent(LanvoDex.Graphics.LineInfo A_0)
    {
        if (jir != null)
        {
            // The next page's first line gets the widget's indent only when the last drawn line
            // ended with a hard line break; otherwise it continues with no indent. The widget's
            // format is non-null here because jir is cloned from it.
            jir.FirstLineIndent = (A_0.LineType & LineType.NewLineBreak) > 0 ? GetWidget().StringFormat.FirstLineIndent : 0;
        }
    }
}
