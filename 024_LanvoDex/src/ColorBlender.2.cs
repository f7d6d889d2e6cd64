/// <summary>
/// Converts the color to spr᫃, adds the effect amount to its ᜃ component, then rebuilds it.
/// </summary>
internal class ColorBlender : ColorEffect
{
	public override spr᷌ Apply(spr᷌ A_0)
	{
		spr᫃ converted = new spr᫃(A_0);
		converted.ᜀ(converted.ᜃ() + base.ᜂ().ᜀ());
		return new spr᷌(A_0.ᜁ(), converted.ᜁ());
	}

	protected override ColorEffect CreateNew()
	{
		return new ColorBlender();
	}
}
