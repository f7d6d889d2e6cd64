/// <summary>
/// Exposes a colour scheme, built from the player and a text body, as the style host.
/// </summary>
internal class TextBodyAdapter : sprᫌ
{
	private readonly ColorSchemeResolver colorScheme;

	IStyleHost sprḪ.GetItems
	{
		get
		{
			return this.colorScheme;
		}
	}

	public TextBodyAdapter(NullMetafilePlayer player, sprᾳ text)
	{
		this.colorScheme = new ColorSchemeResolver(player.ᜅ(), text);
	}
}
