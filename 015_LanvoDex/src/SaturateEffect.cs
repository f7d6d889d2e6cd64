internal class SaturateEffect : ColorEffect
{
	public override ArgbColor Apply(ArgbColor color)
	{
		BoxAdjuster adjuster = new BoxAdjuster(color);
		adjuster.Saturation = adjuster.Saturation * Amount.Value;
		return new ArgbColor(color.Alpha, adjuster.ToRgb());
	}

	protected override ColorEffect CreateInstance()
	{
		return new SaturateEffect();
	}
}
