/// <summary>
/// A renderer whose GetLabel always returns an empty string.
/// </summary>
internal class LabelRenderer : Renderer2
{
	public string GetLabel(ContainerBase container)
	{
		return string.Empty;
	}

	public LabelRenderer()
	{
	}
}
