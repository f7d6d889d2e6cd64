/*
 * Builds a layout's figure by passing the requested size and state to a freshly created metafile
 * renderer.
 */
using sλi;
using System.Drawing;

internal class sprᴨ : LayoutBase {
	public sprᴨ(GifInfoReader reader, sprᬃ settings) : base(reader, settings) {
	}

	protected override FigureData BuildLayout(SizeF size, sprẈ state) {
		MetafileRendererBase renderer = new sprớ(ᜁ(), hlj);
		return renderer.ᜀ(size, state.ᜅ());
	}
}
