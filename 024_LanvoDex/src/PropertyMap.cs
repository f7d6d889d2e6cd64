/// <summary>
/// Fills itself at construction by calling ᜀ with each source item's ᜅ() and ᜄ(). ApplyValues
/// writes its own differing ᜄ() values back onto the source items that match.
/// </summary>
internal sealed class PropertyMap : sprᰂ
{
	private readonly sprᰂ source;

	public PropertyMap(sprᰂ source)
	{
		this.source = source;
		foreach (aox item in source)
		{
			ᜀ(item.ᜅ(), item.ᜄ());
		}
	}

	public void ApplyValues()
	{
		foreach (aox shadow in this)
		{
			if (!source.ᜀ(shadow.ᜅ()))
			{
				continue;
			}
			aox shadow2 = source.ᜂ(shadow.ᜅ());
			if (shadow2.ᜄ() != shadow.ᜄ())
			{
				shadow2.ᜀ(shadow.ᜄ());
			}
		}
	}
}
