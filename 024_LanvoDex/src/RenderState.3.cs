/*
 * Keeps page, visibility and surface settings, with the page and surface created lazily on first
 * read. Render builds a LayoutContext from the document and options, gives the surface and bounds
 * to a Renderer through ablo, and returns ablp's result.
 */
using System.Drawing;

class RenderState
{
	private CollectionSettings surface;
	private Page2 page;
	private bool isVisible;

	public Page2 Page
	{
		get { return page ?? (page = new Page2()); }
		set { page = value; }
	}

	public bool IsVisible
	{
		get { return isVisible; }
		set { isVisible = value; }
	}

	public CollectionSettings Surface
	{
		get { return surface ?? (surface = new CollectionSettings()); }
		set { surface = value; }
	}

	public CanvasElement Render(Document3 document, RectangleF bounds, RenderOptions2 options)
	{
		var layoutContext = new LayoutContext(document.yxi(), options);
		var blockFormattingContext = new Renderer(layoutContext);
		blockFormattingContext.ablo(Surface, bounds);
		return blockFormattingContext.ablp();
	}
}
