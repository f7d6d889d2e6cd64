/*
 * Lays out a text widget's string over as many pages as it needs. Layout2 runs one pass per page.
 * Each pass raises the begin-page event, which may change the bounds or cancel. LayoutAreaValidate
 * then measures and draws the text on that page. Last, the end-page event may cancel or choose the
 * next page. The text not placed on one page is carried to the next pass. The cloned stringFormat
 * is shared across passes, and its first-line indent is adjusted after each page.
 */
using LanvoDex;
using LanvoDex.Graphics;
using System;
using System.Drawing;

internal partial class TextWidgetLayout : LayoutWidgetBase
{
    public TextWidgetLayout(PdfTextWidget widget) : base(widget)
    {
    }

    protected override PdfLayoutResult Layout2(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException();
        }
        // Cloning lets DestroyLineIndentStringFormat change FirstLineIndent without touching the
        // widget's own format.
        this.stringFormat = (TextWidget.StringFormat == null) ? null : ((PdfStringFormat) TextWidget.StringFormat.Clone());
        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        string value = TextWidget.Value;
        PdfTextLayoutResult result = null;
        LayoutState info = new LayoutState();
        info.Page2 = page;
        info.Text2 = value;
        // The loop stops once the text is fully placed, a OnePage layout has drawn one page, or an
        // event handler cancels.
        while (true)
        {
            bool flag = this.RaiseBeginPageLayoutEvent(page, ref bounds);
            EndTextPageLayoutEventArgs e = null;
            if (!flag)
            {
                info = this.LayoutAreaValidate(value, page, bounds, param);
                e = this.RaiseEndPageLayoutEvent(info);
                // A null args object counts as not cancelled, which is the case when end-page
                // events are switched off.
                flag = (e != null) && e.Cancel;
            }
            if (info.Completed || flag)
            {
                break;
            }
            // Later pages take their bounds from param again, so bounds changed by a begin-page
            // handler apply only to that one page.
            bounds = this.GetLayoutBounds(param);
            value = info.Text2;
            // A NextPage set by an end-page handler takes precedence over creating a new page.
            PdfPageBase nextPage = ((e == null) || (e.NextPage == null)) ? this.GetNewPage(page) : e.NextPage;
            page = nextPage;
        }
        result = this.FormatResult(info);
        return result;
    }

    private PdfTextLayoutResult FormatResult(LayoutState info)
    {
        return new PdfTextLayoutResult(info.Page2, info.ContentBounds, info.Text2, info.LineBounds);
    }

    private LayoutState LayoutAreaValidate(string value, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        if (value == null)
        {
            throw new ArgumentNullException();
        }
        if (page == null)
        {
            throw new ArgumentNullException();
        }
        if (param == null)
        {
            throw new ArgumentNullException();
        }
        LayoutState info = new LayoutState();
        info.Text2 = value;
        info.Page2 = page;
        bounds = this.GetActualBounds(page, bounds);
        // A negative height means the start Y lies below the client area, so layout restarts at
        // the top margin of a new page. XPS-converted pages are excluded from this.
        if ((bounds.Height < 0f) && !page.IsConvertFromXps)
        {
            page = this.GetNewPage(page);
            PdfMargins margins = page.Section.PageSettings.Margins;
            info.Page2 = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }
        PdfStringLayoutResult result = new PdfStringLayouter().Layout(value, TextWidget.Font, this.stringFormat, bounds, page.GetClientSize().Height);
        // True when every character fitted on this page.
        bool flag = (result.Remainder == null) || (result.Remainder.Length == 0);
        // With FitElement on the starting page, text that does not all fit is not drawn here, so
        // the whole element can move on to a later page.
        bool flag2 = (param.Format.Break == PdfLayoutBreakType.FitElement) && (page == param.Page) && !flag;
        if (!flag2 && !result.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.DrawStringLayoutResult(result, TextWidget.Font, TextWidget.Pen, TextWidget.Brush, bounds, this.stringFormat);
            LineInfo lastLine = result.Lines[result.LineCount - 1];
            info.LineBounds = canvas.GetLineBounds(result.LineCount - 1, result, TextWidget.Font, bounds, this.stringFormat);
            info.ContentBounds = this.GetAlignedBounds(page, bounds, result);
            // The leftover text becomes the input for the next page.
            info.Text2 = result.Remainder;
            this.DestroyLineIndentStringFormat(lastLine);
        }
        // An empty result ends layout, except in the FitElement first-page case, which must still
        // try a new page.
        bool flag3 = result.Empty && ((param.Format.Break != PdfLayoutBreakType.FitElement) || (page != param.Page));
        info.Completed = flag || flag3 || (param.Format.Layout == PdfLayoutType.OnePage);
        return info;
    }

    private RectangleF GetActualBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
        {
            throw new ArgumentNullException();
        }
        SizeF size = page.Canvas.ClientSize;
        // A non-positive height extends the bounds to the page bottom, e.g. Y 100 on a client
        // height of 800 gives a height of 700.
        bounds.Height = (bounds.Height > 0f) ? bounds.Height : (size.Height - bounds.Y);
        return bounds;
    }

    private RectangleF GetAlignedBounds(PdfPageBase page, RectangleF layoutBounds, PdfStringLayoutResult result)
    {
        if (page == null)
        {
            throw new ArgumentNullException();
        }
        if (result == null)
        {
            throw new ArgumentNullException();
        }
        SizeF actualSize = result.ActualSize;
        float x = layoutBounds.X;
        float y = layoutBounds.Y;
        // Zero or negative width means the width is taken from the measured text.
        float width = (layoutBounds.Width > 0f) ? layoutBounds.Width : actualSize.Width;
        float height = actualSize.Height;
        RectangleF bounds = page.Canvas.GetBounds(actualSize, layoutBounds.X, layoutBounds.Y, this.stringFormat);
        if (layoutBounds.Width <= 0f)
        {
            x = bounds.X;
        }
        if (layoutBounds.Height <= 0f)
        {
            y = bounds.Y;
        }
        // Shifts Y according to the format's vertical alignment within the layout height.
        float dy = page.Canvas.GetNormalizedYAlignment(actualSize.Height, layoutBounds.Height, this.stringFormat);
        y += dy;
        return new RectangleF(x, y, width, height);
    }

    private EndTextPageLayoutEventArgs RaiseEndPageLayoutEvent(LayoutState info)
    {
        EndTextPageLayoutEventArgs e = null;
        if (TextWidget.RaiseEndPageLayout)
        {
            PdfTextLayoutResult result = this.FormatResult(info);
            e = new EndTextPageLayoutEventArgs(result);
            TextWidget.OnEndPageLayout(e);
        }
        return e;
    }

    private bool RaiseBeginPageLayoutEvent(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (TextWidget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs e = new BeginPageLayoutEventArgs(bounds, page);
            TextWidget.OnBeginPageLayout(e);
            cancel = e.Cancel;
            // The handler may replace the bounds, and they reach Layout2 through the ref
            // parameter.
            bounds = e.Bounds;
        }
        return cancel;
    }

    private void DestroyLineIndentStringFormat(LineInfo line)
    {
        if (this.stringFormat == null)
        {
            return;
        }
        // If the last drawn line is flagged as a first line, the widget's original indent is
        // restored for later pages. Otherwise the indent is cleared to zero.
        if ((line.LineType & PdfStringLayouter.PdfLineType.FirstLine) > PdfStringLayouter.PdfLineType.None)
        {
            this.stringFormat.FirstLineIndent = TextWidget.StringFormat.FirstLineIndent;
        }
        else
        {
            this.stringFormat.FirstLineIndent = 0f;
        }
    }

    public PdfTextWidget TextWidget
    {
        get
        {
            // Null when LayoutWidget is not a PdfTextWidget.
            return this.LayoutWidget as PdfTextWidget;
        }
    }
}
