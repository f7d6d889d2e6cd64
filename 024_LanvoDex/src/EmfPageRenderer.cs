/*
 * Renders an EMF page with EmfPagePlayer when the layout allows playing, and otherwise with
 * FallbackRenderer.
 */
using System.Drawing;

internal class EmfPageRenderer : MetafileRendererBase
{
	public EmfPageRenderer(Bounds3 canvas, PageTextState imageStates)
		: base(canvas, imageStates)
	{
	}

	protected override ShapeGroup2 Render(SizeF renderingSize, LayoutArgs isPartialDraw)
	{
		if (isPartialDraw.CanPlay())
		{
			MetafilePlayer player = new EmfPagePlayer(GetBounds(), pageState);
			bool renderOnlyPartialBitmap = isPartialDraw.IsPartialDraw() || isPartialDraw.RenderOnlyPartialBitmap();
			ShapeGroup2 result = player.Render(renderingSize, renderOnlyPartialBitmap);
			// A partial draw that left the page transparent is discarded and redone by the
			// fallback, with the transparency flag cleared first.
			if (!pageState.IsTransparent || !isPartialDraw.IsPartialDraw())
			{
				return result;
			}
			OnFallback();
		}
		pageState.IsTransparent = false;
		return new FallbackRenderer(GetBounds(), pageState).Render(renderingSize, isPartialDraw.RenderOnlyPartialBitmap());
	}

	private void OnFallback()
	{
	}
}
