/// <summary>
/// Holds no style of its own: GetDefault and CreateFor ask the layout's Settings to convert the
/// layout into another effect and forward to it, while Apply ignores the scheme.
/// </summary>
internal class FillStyle2 : EffectBase, IStyleable
{
	public override PsBrush GetDefault(ChartElementLayout layout)
	{
		EffectBase effect = layout.Settings.Convert(layout);
		return effect.GetDefault(layout);
	}

	public override void Apply(IColorScheme scheme)
	{
	}

	public override EffectBase Clone()
	{
		return new FillStyle2();
	}

	public override ArgbColor CreateFor(ChartElementLayout layout)
	{
		EffectBase effect = layout.Settings.Convert(layout);
		return effect.CreateFor(layout);
	}
}
