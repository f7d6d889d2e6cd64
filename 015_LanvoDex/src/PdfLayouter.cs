/*
 * Base for laying out a widget onto PDF pages. Layout and LayoutHtml reject a null argument and
 * pass it to the overridable core methods, where LayoutHtmlCore returns null unless a subclass
 * replaces it. GetNewPage and GetLayoutBounds are helpers for subclasses that move on to the next
 * page and find the area to fill.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal abstract class PdfLayouter
{
    private PdfLayoutWidget widget;
    protected abstract PdfLayoutResult LayoutCore(PdfLayoutParams param);

    public PdfLayouter(PdfLayoutWidget widget)
    {
        if (widget == null)
            throw new ArgumentNullException("widget");
        this.widget = widget;
    }

    public PdfLayoutWidget Widget()
    {
        return widget;
    }

    public PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("param");
        return LayoutCore(param);
    }

    public PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("param");
        return LayoutHtmlCore(param);
    }

    /// <summary>
    /// Returns the page after the given one in its section, appending a new page when the given
    /// page is the last. For example, the page at index 2 of a 3-page section causes Add.
    /// </summary>
    public PdfNewPage GetNewPage(PdfPageBase page)
    {
        PdfNewPage nextPage;
        if (page == null)
            throw new ArgumentNullException("page");
        PdfSection section = page.Section;
        nextPage = null;
        int index = section.IndexOf(page);
        if (index != section.Count - 1)
            nextPage = section[index + 1];
        else
            nextPage = section.Add();
        return nextPage;
    }

    protected virtual PdfLayoutResult LayoutHtmlCore(HtmlToPdfLayoutParams param)
    {
        return null;
    }

    /// <summary>
    /// Paginate bounds are used when the format asks for them. Otherwise the given bounds are
    /// returned with Y set to 0, keeping X, width and height.
    /// </summary>
    protected RectangleF GetLayoutBounds(PdfLayoutParams param)
    {
        RectangleF bounds;
        if (param == null)
            throw new ArgumentNullException("param");
        if (param.Format.UsePaginateBounds)
            return param.Format.PaginateBounds;
        bounds = param.Bounds;
        return new RectangleF(
            bounds.X,
            0f,
            param.Bounds.Width,
            param.Bounds.Height);
    }
}
