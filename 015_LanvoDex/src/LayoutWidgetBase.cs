/// <summary>
/// Wraps a layout widget and gives it null-checked entry points that pass the call on to
/// overridable layout routines, plus helpers for choosing the next page and the layout rectangle.
/// Layout and LayoutHtml check their parameters, then hand off to LayoutCore and LayoutHtmlCore,
/// which derived classes supply.
/// </summary>
internal abstract class LayoutWidgetBase
{
    public LayoutWidgetBase(LanvoDex.Graphics.PdfLayoutWidget widget) {
        if (widget == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        this.widget = widget;
    }
    public LanvoDex.Graphics.PdfLayoutWidget LayoutWidget {
        get {
            return widget;
        }
    }
    public LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param) {
        if (param == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        return LayoutCore(param);
    }
    public LanvoDex.Graphics.PdfLayoutResult LayoutHtml(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams param) {
        if (param == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        return LayoutHtmlCore(param);
    }
    public LanvoDex.PdfNewPage GetNewPage(LanvoDex.PdfPageBase page)
    {
        if (page == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        LanvoDex.PdfSection section = page.Section;
        LanvoDex.PdfNewPage newPage = null;
        // The result of ahti is used as the page's position in its section. If that is the last
        // position, such as index 2 of 3 pages, a page is appended; otherwise the following page
        // is reused, so index 0 yields section[1].
        int index = section.ahti(page);
        if (index == section.Count - 1) {
            newPage = section.Add();
        } else {
            newPage = section[index + 1];
        }
        return newPage;
    }
    protected abstract LanvoDex.Graphics.PdfLayoutResult LayoutCore(LanvoDex.Graphics.PdfLayoutParams param);
    protected virtual LanvoDex.Graphics.PdfLayoutResult LayoutHtmlCore(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams param)
    {
        // Unless a derived class overrides this, LayoutHtml returns null.
        return null;
    }
    protected System.Drawing.RectangleF GetLayoutBounds(LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (param == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        // Paginate bounds are used whenever the format flags them; otherwise only Y is reset to
        // zero, so Bounds (10, 50, 200, 300) becomes (10, 0, 200, 300).
        if (param.Format.UsePaginateBounds) {
            return param.Format.PaginateBounds;
        }
        System.Drawing.RectangleF bounds = param.Bounds;
        return new System.Drawing.RectangleF(bounds.X, 0f, param.Bounds.Width, param.Bounds.Height);
    }
    private LanvoDex.Graphics.PdfLayoutWidget widget;
}
