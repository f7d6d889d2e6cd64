/// <summary>
/// Exposes a colour scheme, built from the player and a text body, as the style host.
/// </summary>
internal class TextBodyAdapter : LineBreakToken
{
	private readonly ColorSchemeResolver colorScheme;

	IPageResources IDataSource.Data()
	{
		return this.colorScheme;
	}

	public TextBodyAdapter(NullMetafilePlayer player, ShapeContext text)
	{
		this.colorScheme = new ColorSchemeResolver(player.Store(), text);
	}
}
