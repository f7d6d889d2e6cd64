/// <summary>
/// Keeps a stop's position, midpoint and tint, and passes the parameter times 255, rounded, as the
/// second value; 1.0 gives 255.
/// </summary>
internal class OpacityScaler : ColorEffect
{
	public override ColorStop Apply(ColorStop stop)
	{
		return new ColorStop(stop.GetPosition(), MathHelper.Round(255.0 * this.GetParameter().GetValue()), stop.GetMidpoint(), stop.GetTint());
	}

	protected override ColorEffect Clone()
	{
		return new OpacityScaler();
	}
}
