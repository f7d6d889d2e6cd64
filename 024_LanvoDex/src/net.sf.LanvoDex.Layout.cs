internal partial class TextWidgetLayout : GridLayouterBase {
    public TextWidgetLayout(LanvoDex.Graphics.PdfTextWidget textWidget) : base(textWidget) {
    }

    /// <summary>
    /// Uses an "as" cast, so this yields null when the element is not a PdfTextWidget.
    /// </summary>
    public LanvoDex.Graphics.PdfTextWidget TextWidget {
        get {
            return GetElement() as LanvoDex.Graphics.PdfTextWidget;
        }
    }

    /// <summary>
    /// Lays the text out one page at a time. Each page raises the begin event, which may cancel or
    /// move the bounds, then calls LayoutLines and raises the end event, which may cancel or name
    /// the next page. The remaining text carries on to a new page until the text is done or layout
    /// is cancelled. A null param throws.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param) {
        LanvoDex.PdfPageBase currentPage = null;
        System.Drawing.RectangleF bounds;
        string remainder;
        LayoutState layoutInfo = default(LayoutState);
        bool end;
        LanvoDex.Graphics.EndTextPageLayoutEventArgs args;

        if (param != null) {
            if (TextWidget.StringFormat != null) {
                // The format is cloned because StringIndent changes FirstLineIndent between pages,
                // and the widget's own format must stay as it is.
                this.stringFormat = (LanvoDex.Graphics.PdfStringFormat) TextWidget.StringFormat.Clone();
            } else {
                stringFormat = null;
            }

            currentPage = param.Page;
            bounds = param.Bounds;
            remainder = TextWidget.Value;
            LanvoDex.Graphics.PdfTextLayoutResult result = null;

            layoutInfo.Page = currentPage;
            layoutInfo.Text = remainder;

            while (true) {
                // If the begin handler cancels, LayoutLines is skipped and the result comes from
                // the state already held. On the first page that state is the page and the full
                // text, with default bounds.
                end = RaiseBeginPageLayout(currentPage, ref bounds);
                args = null;

                if (!end) {
                    layoutInfo = LayoutLines(remainder, currentPage, bounds, param);
                    args = RaiseEndPageLayout(layoutInfo);
                    end = (args != null) && args.Cancel;
                }

                if (layoutInfo.End || end) {
                    break;
                }

                // Only the first page uses param.Bounds. Later pages take the paginate bounds.
                bounds = GetPaginateBounds(param);
                remainder = layoutInfo.Text;

                LanvoDex.PdfNewPage newPage;
                // A page named by the end-event handler is used before a fresh one from
                // InitNextPage.
                newPage = (args != null && args.NextPage != null) ? args.NextPage : InitNextPage(currentPage);
                currentPage = newPage;
            }

            result = GetLayoutResult(layoutInfo);
            return result;
        } else {
            throw new System.ArgumentNullException("param");
        }
    }

    LanvoDex.Graphics.PdfTextLayoutResult GetLayoutResult(LayoutState layoutInfo) {
        LanvoDex.Graphics.PdfTextLayoutResult pdfTextLayoutResult
            = new LanvoDex.Graphics.PdfTextLayoutResult(layoutInfo.Page,
                layoutInfo.Bounds, layoutInfo.Text, layoutInfo.LastLineBounds);
        return pdfTextLayoutResult;
    }

    /// <summary>
    /// Draws as much of the text as fits on one page. It returns the page used, the bounds drawn,
    /// the text left over and an End flag that tells the caller whether to stop.
    /// </summary>
    LayoutState LayoutLines(string text, LanvoDex.PdfPageBase currentPage,
        System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfLayoutParams param) {
        if (text == null) {
            throw new System.ArgumentNullException("text");
        }
        if (currentPage == null) {
            throw new System.ArgumentNullException("currentPage");
        }
        if (param == null) {
            throw new System.ArgumentNullException("param");
        }

        LayoutState layoutInfo = default(LayoutState);
        layoutInfo.Text = text;
        layoutInfo.Page = currentPage;
        bounds = InitLayoutBounds(currentPage, bounds);

        // A negative height here means Y lies past the client area. Layout then moves to a next
        // page at its top margin and keeps X, width and height.
        if (bounds.Height < 0 && !currentPage.IsConvertFromXps) {
            currentPage = InitNextPage(currentPage);
            LanvoDex.Graphics.PdfMargins margins = currentPage.Section.PageSettings.Margins;
            layoutInfo.Page = currentPage;
            bounds = new System.Drawing.RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        LanvoDex.Graphics.PdfStringLayoutResult result = layouter.LayoutString(text, TextWidget.Font, stringFormat,
            bounds, currentPage.GetClientSize().Height);

        bool finished = (result.Remainder == null) || (result.Remainder.Length == 0);
        // With the FitElement break, text that does not fully fit on the starting page is not
        // drawn there at all. For example, on the first page with a remainder left over, nothing
        // is drawn, Text stays the whole input and End stays false, so the full text is retried on
        // the next page, where this test no longer holds.
        bool doesNotFit = (param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement)
            && (currentPage == param.Page) && !finished;

        if (!doesNotFit && !result.Empty) {
            var canvas = currentPage.Canvas;
            canvas.DrawString(result, TextWidget.Font, TextWidget.Pen, TextWidget.Brush,
                bounds, stringFormat);
            LanvoDex.Graphics.LineInfo lineInfo = result.Lines[result.LineCount - 1];
            layoutInfo.LastLineBounds = canvas.DrawString(result.LineCount - 1, result, TextWidget.Font,
                bounds, stringFormat);
            // Text is set to the remainder only when something was drawn, so an undrawn page
            // leaves the full input for the next page.
            layoutInfo.Bounds = GetStringBounds(currentPage, bounds, result);
            layoutInfo.Text = result.Remainder;
            StringIndent(lineInfo);
        }

        bool blank;
        // An empty result ends layout, except under FitElement on the starting page, where one
        // more page is tried. OnePage layout always ends after the first page.
        if (!result.Empty) {
            blank = false;
        } else if (param.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement) {
            blank = true;
        } else {
            blank = currentPage != param.Page;
        }

        layoutInfo.End = finished || blank
            || (param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage);
        return layoutInfo;
    }

    /// <summary>
    /// The next page's first line takes the widget's own indent only if the last drawn line ended
    /// with a new-line break. Otherwise it continues a paragraph and gets no indent.
    /// </summary>
    void StringIndent(LanvoDex.Graphics.LineInfo lineInfo) {
        if (stringFormat != null) {
            this.stringFormat.FirstLineIndent = ((lineInfo.LineType & LanvoDex.Graphics.LineType.NewLineBreak)
                > 0) ? TextWidget.StringFormat.FirstLineIndent : 0.0F;
        }
    }

    System.Drawing.RectangleF InitLayoutBounds(LanvoDex.PdfPageBase currentPage, System.Drawing.RectangleF bounds) {
        if (currentPage != null) {
            System.Drawing.SizeF maximalBounds = currentPage.Canvas.ClientSize;
            // A height of zero or less becomes the room from Y to the bottom of the canvas client
            // area.
            bounds.Height = (bounds.Height > 0) ? bounds.Height : (maximalBounds.Height - bounds.Y);
            return bounds;
        } else {
            throw new System.ArgumentNullException("currentPage");
        }
    }

    /// <summary>
    /// Width comes from the bounds if positive, otherwise from the measured size, and height is
    /// always measured. X and Y are taken from the canvas's internal bounds only when the given
    /// width or height is not positive, and Y is then shifted by ConvertUnits applied to the
    /// measured and available heights.
    /// </summary>
    System.Drawing.RectangleF GetStringBounds(LanvoDex.PdfPageBase currentPage, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfStringLayoutResult layoutResult) {
        System.Drawing.SizeF actualSize;
        float x;
        float y;
        float w;
        float h;
        if (currentPage == null) {
            throw new System.ArgumentNullException("currentPage");
        }
        if (null == layoutResult) {
            throw new System.ArgumentNullException("layoutResult");
        }
        actualSize = layoutResult.ActualSize;
        x = bounds.X;
        y = bounds.Y;
        w = (bounds.Width > 0) ? bounds.Width : actualSize.Width;
        h = actualSize.Height;
        System.Drawing.RectangleF newBounds = currentPage.Canvas.GetInternalBounds(actualSize, bounds.X, bounds.Y,
            stringFormat);
        if (bounds.Width <= 0)
            x = newBounds.X;
        if (bounds.Height <= 0)
            y = newBounds.Y;
        float diff = currentPage.Canvas.ConvertUnits(actualSize.Height, bounds.Height, stringFormat);
        y += diff;
        System.Drawing.RectangleF ret = new System.Drawing.RectangleF(x, y, w, h);
        return ret;
    }

    /// <summary>
    /// Returns null when the widget does not raise this event, which the caller treats as not
    /// cancelled and no next page.
    /// </summary>
    LanvoDex.Graphics.EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState layoutInfo) {
        if (TextWidget.RaiseEndPageLayout) {
            var layoutResult = GetLayoutResult(layoutInfo);
            LanvoDex.Graphics.EndTextPageLayoutEventArgs args
                = new LanvoDex.Graphics.EndTextPageLayoutEventArgs(layoutResult);
            TextWidget.OnEndPageLayout(args);
            return args;
        }
        return null;
    }

    /// <summary>
    /// The handler can replace the bounds through the ref parameter, and its Cancel flag is
    /// returned.
    /// </summary>
    bool RaiseBeginPageLayout(LanvoDex.PdfPageBase currentPage, ref System.Drawing.RectangleF bounds) {

        if (TextWidget.RaiseBeginPageLayout) {
            LanvoDex.Graphics.BeginPageLayoutEventArgs e = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, currentPage);
            TextWidget.OnBeginPageLayout(e);
            bool result = e.Cancel;
            bounds = e.Bounds;
            return result;
        } else {
            return false;
        }
    }
}
