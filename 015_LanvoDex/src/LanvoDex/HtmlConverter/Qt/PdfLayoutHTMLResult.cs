/*
 * Layout outcome holding the placed bounds, the page index, and the bounds of the HTML view.
 */
namespace LanvoDex.HtmlConverter.Qt
{
	internal struct PdfLayoutHTMLResult
	{
        public FRect Bounds;
        public int Page;

        public FRect HTMLViewBounds;
	}
}
