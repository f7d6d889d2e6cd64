internal partial class TextWidgetLayouter : GridLayouterBase
{
    public TextWidgetLayouter(LanvoDex.Graphics.PdfTextWidget A_0)
        : base(A_0)
    {
    }

    /// <summary>
    /// Yields null, not an exception, when jfo() returns something other than a PdfTextWidget.
    /// </summary>
    public LanvoDex.Graphics.PdfTextWidget Widget
    {
        get
        {
            return jfo() as LanvoDex.Graphics.PdfTextWidget;
        }
    }

    /// <summary>
    /// Each pass lays the remaining text onto one page and raises the begin and end events around
    /// it. It stops when the pass marks itself finished or a handler cancels, and otherwise moves
    /// to the next page.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams A_0)
    {
        if (A_0 == null)
            throw new System.ArgumentNullException("");

        // A clone is used because ApplyLineIndent rewrites FirstLineIndent, which must not change
        // the widget's own StringFormat.
        this.jke = (Widget.StringFormat != null) ? (LanvoDex.Graphics.PdfStringFormat)Widget.StringFormat.Clone() : null;

        LanvoDex.PdfPageBase page = A_0.Page;
        System.Drawing.RectangleF bounds = A_0.Bounds;
        string str = Widget.Value;
        // Seeded with the first page and the full text, so a cancel before any layout still
        // returns a result naming that page, with all the text as remainder.
        var layoutState = default(TextWidgetLayouter.LayoutState);
        layoutState.jkh = page;
        layoutState.jkk = str;

        while (true)
        {
            bool cancel = OnBeginPageLayout(page, ref bounds);
            LanvoDex.Graphics.EndTextPageLayoutEventArgs endLayoutArgs = null;

            if (!cancel)
            {
                layoutState = LayoutOnPage(str, page, bounds, A_0);
                endLayoutArgs = OnEndPageLayout(layoutState);
                cancel = endLayoutArgs != null && endLayoutArgs.Cancel;
            }

            // After a begin-layout cancel on a later page, layoutState still holds the previous
            // page's pass, and that pass is what gets returned.
            if (layoutState.jkj || cancel)
            {
                break;
            }

            // Later pages take their bounds from jfo(A_0) rather than the original bounds, and
            // only the unplaced remainder carries over.
            bounds = jfo(A_0);
            str = layoutState.jkk;
            // A NextPage supplied by an end-layout handler takes precedence over the page from
            // jfr.
            if (endLayoutArgs != null && endLayoutArgs.NextPage != null)
                page = endLayoutArgs.NextPage;
            else
                page = jfr(page);
        }

        return GetLayoutResult(layoutState);
    }

    private LanvoDex.Graphics.PdfTextLayoutResult GetLayoutResult(TextWidgetLayouter.LayoutState A_0)
    {
        return new LanvoDex.Graphics.PdfTextLayoutResult(A_0.jkh, A_0.jki, A_0.jkk, A_0.jkl);
    }

    private TextWidgetLayouter.LayoutState LayoutOnPage(string A_0, LanvoDex.PdfPageBase A_1, System.Drawing.RectangleF A_2, LanvoDex.Graphics.PdfLayoutParams A_3)
    {
        if (A_0 == null)
            throw new System.ArgumentNullException("");
        if (A_1 == null)
            throw new System.ArgumentNullException("");
        if (A_3 == null)
            throw new System.ArgumentNullException("");

        TextWidgetLayouter.LayoutState result = default(TextWidgetLayouter.LayoutState);
        result.jkk = A_0;
        result.jkh = A_1;
        // A non-positive height becomes the client height left below Y.
        A_2 = CheckCorrectBounds(A_1, A_2);

        // A negative height means Y lies below the client area. For example, a client height of
        // 800 and Y = 850 give -50, so layout moves to a page from jfr with Y reset to its top
        // margin.
        if (A_2.Height < 0f && !A_1.IsConvertFromXps)
        {
            LanvoDex.PdfNewPage newPage = jfr(A_1);
            A_1 = newPage;
            var margins = newPage.Section.PageSettings.Margins;
            result.jkh = A_1;
            A_2 = new System.Drawing.RectangleF(A_2.X, margins.Top, A_2.Width, A_2.Height);
        }

        var stringLayouter = new LanvoDex.Graphics.PdfStringLayouter();
        LanvoDex.Graphics.PdfStringLayoutResult layoutResult = stringLayouter.cbw(A_0, Widget.Font, jke, A_2, A_1.GetClientSize().Height);

        bool finished = layoutResult.Remainder == null || layoutResult.Remainder.Length == 0;
        bool fitElement = A_3.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement;
        // With FitElement, text that does not fit entirely on the starting page is not drawn
        // there. jkk keeps the full text, so the next page retries all of it.
        bool moveToNextPage = fitElement && A_1 == A_3.Page && !finished;

        if (!moveToNextPage && !layoutResult.Empty)
        {
            var descriptor = A_1.Canvas;
            descriptor.btq(layoutResult, Widget.Font, Widget.Pen, Widget.apw(), A_2, jke);
            var lineInfo = layoutResult.Lines[layoutResult.LineCount - 1];
            // jkl comes from the canvas call for the last line's index.
            result.jkl = descriptor.btq(layoutResult.LineCount - 1, layoutResult, Widget.Font, A_2, jke);
            result.jki = GetTextPageBounds(A_1, A_2, layoutResult);
            result.jkk = layoutResult.Remainder;
            // The next page's first-line indent is kept only when bit 1 of the last line's
            // LineType is set; otherwise it becomes zero. Widget.StringFormat is non-null whenever
            // jke is.
            ApplyLineIndent(lineInfo);
        }

        // An empty result ends layout, except on the starting page under FitElement, where the
        // next page still gets a try.
        bool nothingFits = layoutResult.Empty && (!fitElement || A_1 != A_3.Page);
        // OnePage stops after this pass even if a remainder is left.
        result.jkj = finished || nothingFits || A_3.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        return result;
    }

    /// <summary>
    /// For example, a height of 0 with Y = 100 on a client height of 700 becomes a height of 600.
    /// </summary>
    private System.Drawing.RectangleF CheckCorrectBounds(LanvoDex.PdfPageBase A_0, System.Drawing.RectangleF A_1)
    {
        if (A_0 == null)
            throw new System.ArgumentNullException("");

        var clientSize = A_0.Canvas.ClientSize;
        A_1.Height = A_1.Height > 0f ? A_1.Height : clientSize.Height - A_1.Y;
        return A_1;
    }

    /// <summary>
    /// The width and height come from the given bounds and the measured text. A non-positive width
    /// or height takes X or Y from the format-aligned position returned by Canvas.btq, and Y is
    /// then shifted by btv.
    /// </summary>
    private System.Drawing.RectangleF GetTextPageBounds(LanvoDex.PdfPageBase A_0, System.Drawing.RectangleF A_1, LanvoDex.Graphics.PdfStringLayoutResult A_2)
    {
        if (A_0 == null)
            throw new System.ArgumentNullException("");
        if (A_2 == null)
            throw new System.ArgumentNullException("");

        var actualSize = A_2.ActualSize;
        float x = A_1.X;
        float y = A_1.Y;
        float width = A_1.Width > 0f ? A_1.Width : actualSize.Width;
        float height = actualSize.Height;

        var textBounds = A_0.Canvas.btq(actualSize, A_1.X, A_1.Y, jke);
        if (A_1.Width <= 0f)
        {
            x = textBounds.X;
        }
        if (A_1.Height <= 0f)
        {
            y = textBounds.Y;
        }

        float shift = A_0.Canvas.btv(actualSize.Height, A_1.Height, jke);
        y += shift;

        return new System.Drawing.RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Returning null when the event is off makes Layout treat the page as not cancelled and pick
    /// the next page with jfr.
    /// </summary>
    private LanvoDex.Graphics.EndTextPageLayoutEventArgs OnEndPageLayout(TextWidgetLayouter.LayoutState A_0)
    {
        if (Widget.RaiseEndPageLayout)
        {
            var layoutResult = GetLayoutResult(A_0);
            var args = new LanvoDex.Graphics.EndTextPageLayoutEventArgs(layoutResult);
            Widget.bhd((LanvoDex.Graphics.EndPageLayoutEventArgs)args);
            return args;
        }
        return null;
    }

    /// <summary>
    /// Handlers can replace the bounds through the ref parameter. When the event is off, nothing is
    /// cancelled.
    /// </summary>
    private bool OnBeginPageLayout(LanvoDex.PdfPageBase A_0, ref System.Drawing.RectangleF A_1)
    {
        if (Widget.RaiseBeginPageLayout)
        {
            var beginLayoutArgs = new LanvoDex.Graphics.BeginPageLayoutEventArgs(A_1, A_0);
            Widget.bhd(beginLayoutArgs);
            A_1 = beginLayoutArgs.Bounds;
            return beginLayoutArgs.Cancel;
        }
        return false;
    }

    private void ApplyLineIndent(LanvoDex.Graphics.LineInfo A_0)
    {
        if (jke != null)
        {
            bool flag = ((int)A_0.LineType & 1) > 0;
            jke.FirstLineIndent = flag ? Widget.StringFormat.FirstLineIndent : 0f;
        }
    }
}
