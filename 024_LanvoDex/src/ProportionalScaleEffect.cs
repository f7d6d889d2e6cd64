/// <summary>
/// Scales each of the three channels on its own: the channel goes through MathUtil.rbs, is
/// multiplied by iax().afcn(), is passed to AngleUtil.afuw with bounds 0.0 and 1.0, and goes back
/// through rbs. The ydc component is carried over unchanged, and the clone override returns a new
/// instance built without settings.
/// </summary>
internal class ProportionalScaleEffect : ShapeEffectBase
{
	public ProportionalScaleEffect()
	{
	}
	
	public ProportionalScaleEffect(EffectSettings settings)
	{
		iay(settings);
	}
	
	public override BoundColor __n4e07408562bedb8b60ce05c1(BoundColor color)
	{
		int r = ScaleChannel(color.ydd());
		int g = ScaleChannel(color.yde());
		int b = ScaleChannel(color.ydf());
		return new BoundColor(color.ydc(), r, g, b);
	}
	
	private int ScaleChannel(int value)
	{
		double d = MathUtil.rbs(value);
		d *= iax().afcn();
		return MathUtil.rbs(AngleUtil.afuw(d, 0.0, 1.0));
	}
	
	protected override ShapeEffectBase __n4e07408562bedb8b60ce05c1()
	{
		return new ProportionalScaleEffect();
	}
}
