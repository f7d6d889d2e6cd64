/// <summary>
/// Adds round(255 × ᜂ().ᜀ()) to color.ᜁ(); 0.2 adds 51; Clone copies no state.
/// </summary>
class OpacityFilter : TransformBase
{
	public override Color2 Apply(Color2 color)
	{
		return new Color2(color.ᜁ() + MathHelper.RoundToInt(255.0 * ᜂ().ᜀ()), color);
	}

	protected override TransformBase Clone()
	{
		return new OpacityFilter();
	}
}
