/// <summary>
/// Holds a primary and a secondary object that both start from shared static defaults; each getter,
/// and the explicit interface method that forwards to it, puts the default back when the field has
/// been set to null.
/// </summary>
internal class ResourceHolder : sprḟ, IPrimaryProvider
{
	private spr᷃ primary = sprḞ.lhp;
	private sprᤡ secondary = SecondaryDefaults.iog;

	public spr᷃ GetPrimary()
	{
		if (this.primary == null)
		{
			this.primary = sprḞ.lhp;
		}
		return this.primary;
	}

	spr᷃ IPrimaryProvider.ᜀ()
	{
		return this.GetPrimary();
	}

	public sprᤡ GetSecondary()
	{
		if (this.secondary == null)
		{
			this.secondary = SecondaryDefaults.iog;
		}
		return this.secondary;
	}

	sprᤡ sprḟ.ᜀ()
	{
		return this.GetSecondary();
	}

	public void SetSecondary(sprᤡ value)
	{
		this.secondary = value;
	}

	public void SetPrimary(spr᷃ value)
	{
		this.primary = value;
	}
}
