/// <summary>
/// Adapts an IPageRenderer to ILayerRenderer by storing it and returning it from PageRenderer.
/// </summary>
internal class LayerWrapper : ResourceBase, ILayerRenderer
{
	private readonly IPageRenderer renderer;

	public LayerWrapper(IPageRenderer renderer)
	{
		this.renderer = renderer;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IPageRenderer PageRenderer()
	{
		return renderer;
	}
}
