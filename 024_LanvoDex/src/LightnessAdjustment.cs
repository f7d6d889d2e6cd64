/// <summary>
/// Wraps the color in a helper, adds the effect's value to one of its values, and builds a new
/// Color from that.
/// </summary>
internal class LightnessAdjustment : EffectBase
{
	public override Color Apply(Color color)
	{
		spr៓ hsl = new spr៓(color);
		hsl.ᜁ(hsl.ᜀ() + this.ᜂ().ᜀ());
		return new Color(color.ᜁ(), hsl.ᜁ());
	}

	protected override EffectBase CreateCopy()
	{
		return new LightnessAdjustment();
	}
}
