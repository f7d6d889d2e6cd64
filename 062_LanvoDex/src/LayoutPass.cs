/*
 * Renders by creating a fresh playback session over the reader's source and loading it at the
 * requested size.
 */
using System.Drawing;

internal class LayoutPass : MetafileRendererBase {
	public LayoutPass(MetafileReader reader, RenderOptions options) : base(reader, options) { }

	protected override DocumentNode Render(SizeF size, RenderContext context) {
		// Each call builds a new session, so no playback state carries between renders.
		DrawingSessionBase session = new EmfCommentPlayer(Source(), options);
		return session.TryLoad(size, context.IsVectorWithFallback());
	}
}
