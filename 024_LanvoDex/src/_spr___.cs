/// <summary>
/// Multiplies the input's converted value by a factor from the base class and returns a new result
/// that pairs it with the input's own part.
/// </summary>
internal class sprᩩ : spr⃛
{
    public override ue ᜀ(ue A_0)
	{
		sprើ converted = new sprើ(A_0);
		converted.ᜂ(converted.ᜂ() * base.ᜂ().ᜀ());
		return new ue(A_0.ᜁ(), converted.ᜁ());
	}

	protected override spr⃛ ᜀ()
	{
		return new sprᩩ();
	}

	public sprᩩ()
	{
	}
}
