/*
 * Callback contract for painting a page's canvas and a zoom-dependent mask.
 */
using LanvoDex;

internal interface IPageLayoutListener
{
    void OnPaintCanvas(PdfPageBase page);
    void OnPaintMask(float zoom);
}
