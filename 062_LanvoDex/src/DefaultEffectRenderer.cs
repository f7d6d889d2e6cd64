/// <summary>
/// An effect renderer that adds nothing to EffectRendererBase beyond passing the theme to it.
/// </summary>
internal class DefaultEffectRenderer : EffectRendererBase
{
	public DefaultEffectRenderer(DocumentTheme theme) : base(theme)
	{
	}
}
