/// <summary>
/// Effect with a radius that defaults to zero. It otherwise keeps the base effect's behaviour and
/// hands the theme resolver to its base.
/// </summary>
internal class SoftEdgeEffect : EffectBase
{
	private FixedDecimal radius = new FixedDecimal(0.0);

	public SoftEdgeEffect(IThemeResolver resolver)
		: base(resolver)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public FixedDecimal Radius()
	{
		return radius;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Radius(FixedDecimal value)
	{
		radius = value;
	}
}
