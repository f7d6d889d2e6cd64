/*
 * Renders an image, preferring bytes from a PatternSource when resolver.aosr() is true. It falls
 * back to the base renderer when that check fails or the source yields no bytes.
 */
using System.Drawing;

internal class FallbackRenderer : ImageDecoder2
{
	public FallbackRenderer(PageContext3 context, RenderOptions4 options) : base(context, options)
	{
	}

	public override LayoutNode Render(SizeF sizeF, ImageResolver resolver)
	{
		if (!resolver.aosr())
			return base.Render(sizeF, resolver);

		PatternSource source = new PatternSource(lwu());
		byte[] data = source.lwp();
		if (data == null)
			return base.Render(sizeF, resolver);

		// lwv picks a decoder for those bytes, which then renders at the same size with the same
		// resolver.
		ImageDecoder2 decoder = ImageDecoder2.lwv(data, lws);
		return decoder.Render(sizeF, resolver);
	}

	protected override LayoutNode RenderWithPattern(SizeF sizeF, ImageResolver resolver)
	{
		// Replays lwu() through a MetafilePlayerBase instead of the base pattern rendering.
		MetafilePlayerBase player = new MetafilePlayerBase(lwu(), lws);
		return player.lva(sizeF, resolver.aosp());
	}
}
