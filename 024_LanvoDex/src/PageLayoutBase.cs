using System;
using System.Drawing;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

/// <summary>
/// An abstract base class from which all layouters may derive.
/// </summary>
internal abstract class PageLayoutBase
{
    PdfLayoutWidget widget;

    /// <summary>
    /// Layouts a <see cref="T:LanvoDex.Graphics.PdfPageLayoutWidget">page widget</see>.
    /// </summary>
    /// <param name="layoutParams">Layout parameters as <see cref="T:LanvoDex.Graphics.PdfLayoutParams">PdfLayoutParams</see> class instance.</param>
    /// <returns>Result of the layout process as <see cref="T:LanvoDex.Graphics.PdfLayoutResult">PdfLayoutResult</see> class instance.</returns>
    protected abstract PdfLayoutResult LayoutCore(PdfLayoutParams layoutParams);

    /// <summary>
    /// Initializes a new instance of the <see cref="PageLayoutBase"/> class.
    /// </summary>
    /// <param name="widgetToLayout">The widget to layout.</param>
    public PageLayoutBase(PdfLayoutWidget widgetToLayout)
    {
        if (widgetToLayout == null)
            throw new ArgumentNullException("widgetToLayout");

        this.widget = widgetToLayout;
    }

    /// <summary>
    /// Gets the widget that should be layouted.
    /// </summary>
    public PdfLayoutWidget GetWidget()
    {
        return this.widget;
    }

    /// <summary>
    /// Layouts the specified widget.
    /// </summary>
    /// <param name="layoutParams">Layout parameters.</param>
    public PdfLayoutResult Layout(PdfLayoutParams layoutParams)
    {
        if (layoutParams == null)
            throw new ArgumentNullException("layoutParams");

        return this.LayoutCore(layoutParams);
    }

    /// <summary>
    /// Layouts the specified widget.
    /// </summary>
    /// <param name="htmlLayoutParams">Layout parameters.</param>
    public PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams htmlLayoutParams)
    {
        if (htmlLayoutParams == null)
            throw new ArgumentNullException("htmlLayoutParams");

        return this.LayoutHtmlCore(htmlLayoutParams);
    }

    /// <summary>
    /// Gets the page that follows the given page, adding a new one when the given page is the last of its section.
    /// </summary>
    /// <param name="startPage">The page to start from.</param>
    /// <returns>PdfNewPage instance.</returns>
    public PdfNewPage FindNewPage(PdfPageBase startPage)
    {
        if (startPage == null)
            throw new ArgumentNullException("startPage");
        PdfSection section = startPage.Section;
        PdfNewPage result = null;
        int pageIndex = section.GetPageIndex(startPage);
        if (pageIndex == (section.Count - 1))
            result = section.Add();
        else
            result = section[pageIndex + 1];
        return result;
    }

    /// <summary>
    /// Performs the layout of the <see cref="HtmlToPdfLayoutParams" />.
    /// </summary>
    /// <param name="htmlLayoutParams">Layout params.</param>
    /// <returns>Result of the layout process.</returns>
    /// <remarks>By default, if the inherited class does not override this method, null is returned.</remarks>
    protected virtual PdfLayoutResult LayoutHtmlCore(HtmlToPdfLayoutParams htmlLayoutParams)
    {
        return null;
    }

    /// <summary>
    /// Returns layout rectangle.
    /// </summary>
    /// <param name="layoutParams">Layout parameters.</param>
    protected RectangleF GetPaginateBounds(PdfLayoutParams layoutParams)
    {
        if (layoutParams == null)
            throw new ArgumentNullException("layoutParams");

        RectangleF bounds = layoutParams.Bounds;
        return layoutParams.Format.UsePaginateBounds == true ? layoutParams.Format.PaginateBounds
            : new RectangleF(bounds.X, 0, bounds.Width, bounds.Height);
    }
}
