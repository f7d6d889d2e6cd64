/// <summary>
/// Shifts a stop's lightness by adding the effect's parameter value while keeping its position;
/// Clone returns a new adjuster.
/// </summary>
internal class BrightnessAdjuster : ColorEffect
{
	public override ColorStop Apply(ColorStop stop)
	{
		ColorBuilder builder = new ColorBuilder(stop);
		builder.SetLightness(builder.GetLightness() + this.GetParameter().GetValue());
		return new ColorStop(stop.GetPosition(), builder.ToColor());
	}

	protected override ColorEffect Clone()
	{
		return new BrightnessAdjuster();
	}
}
