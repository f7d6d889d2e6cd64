/// <summary>
/// A render factory whose every CreateRenderer call returns a new WmfFontRenderState.
/// </summary>
internal class RendererFactory : IRenderFactory
{
	public RenderState CreateRenderer()
	{
		return new WmfFontRenderState();
	}
}
