/*
 * Declares a contract for rendering a single PDF page and for rendering at a chosen scale.
 */
using LanvoDex;

internal interface IPageRenderer
{
    void RenderPage(PdfPageBase page);
    void RenderAtScale(float scale);
}
