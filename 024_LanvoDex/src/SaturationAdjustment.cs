/// <summary>
/// Wraps the color in a helper, sets one of its values to the effect's value rather than adding to
/// it, and builds a new Color.
/// </summary>
internal class SaturationAdjustment : EffectBase
{
	public override Color Apply(Color color)
	{
		spr៓ hsl = new spr៓(color);
		hsl.ᜁ(this.ᜂ().ᜀ());
		return new Color(color.ᜁ(), hsl.ᜁ());
	}

	protected override EffectBase CreateCopy()
	{
		return new SaturationAdjustment();
	}
}
