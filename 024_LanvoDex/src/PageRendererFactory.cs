/*
 * Produces a rendered page by building a RenderingEngine from inherited factory state and passing
 * it the page size and geometry data.
 */
using System.Drawing;

internal class PageRendererFactory : RendererFactoryBase
{
	public PageRendererFactory(RenderContext context, RenderOptions options) : base(context, options)
	{
	}

	protected override RenderedPage CreateRenderer(SizeF pageSize, PageGeometry geometry)
	{
		Renderer renderer = new RenderingEngine(this.hfs(), base.hfq);
		return renderer.hdy(pageSize, geometry.aapn());
	}
}
