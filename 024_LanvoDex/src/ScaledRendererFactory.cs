/*
 * Renders the image from the base provider at the requested size by drawing a ScaledRenderer onto
 * the layout context's canvas.
 */
using System.Drawing;

internal class ScaledRendererFactory : ImageProviderBase
{
	public ScaledRendererFactory(ImageSettings settings, RenderOptions options)
		: base(settings, options)
	{
	}

	protected override ShapeGroup CreateRenderer(SizeF size, LayoutContext context)
	{
		ImageRendererBase renderer = new ScaledRenderer(GetImage(), options);
		return renderer.Render(size, context.GetCanvas());
	}
}
