/*
 * Builds a layout node by passing the size and the request's ajvw value to a new PageLayoutEngine
 * made from kpo() and kpm.
 */
using System.Drawing;
#pragma warning disable 1591

internal class ImageLayoutFactory : LayoutBase2
{
	public ImageLayoutFactory(LayoutContext page, LayoutOptions reader)
		: base(page, reader)
	{
	}

	protected override LayoutNode CreateLayout(SizeF size, LayoutRequest spaceBorders)
	{
		LayoutEngineBase layoutEngine = new PageLayoutEngine(kpo(), kpm);
		return layoutEngine.knu(size, spaceBorders.ajvw());
	}
}
