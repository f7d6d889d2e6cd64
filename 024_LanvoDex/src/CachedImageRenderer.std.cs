/*
 * Renders an image into a ShapeGroup, using a renderer built from ImageDataProvider bytes when
 * format.aohi() allows it and the base rendering otherwise; RenderDirect hands off to a
 * DirectRenderer.
 */
using System.Drawing;

internal class CachedImageRenderer : BitmapRendererBase
{
	public CachedImageRenderer(LayoutContext context, LayoutSettings settings) : base(context, settings)
	{
	}

	public override ShapeGroup RenderImage(SizeF size, LayoutFormat format)
	{
		if (!format.aohi())
		{
			return base.lkh(size, format);
		}
		ImageDataProvider provider = new ImageDataProvider(this.lkh());
		byte[] data = provider.lkc();
		// Null bytes mean no data is available, so the base rendering is used instead.
		if (data == null)
		{
			return base.lkh(size, format);
		}
		BitmapRendererBase renderer = BitmapRendererBase.lki(data, base.lkf);
		return renderer.lkh(size, format);
	}

	protected override ShapeGroup RenderDirect(SizeF size, LayoutFormat format)
	{
		DirectRenderer renderer = new DirectRenderer(this.lkh(), base.lkf);
		return renderer.lin(size, format.aohj());
	}
}
