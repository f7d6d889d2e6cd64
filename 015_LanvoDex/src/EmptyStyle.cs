/// <summary>
/// Effect that does nothing on Apply, clones to a fresh instance and always yields ArgbZero.
/// </summary>
internal class EmptyStyle : EffectBase, IStyleable
{
	public override void Apply(IColorScheme scheme)
	{
	}

	public override EffectBase Clone()
	{
		return new EmptyStyle();
	}

	public override ArgbColor CreateFor(ChartElementLayout layout)
	{
		return ArgbColor.ArgbZero;
	}
}
