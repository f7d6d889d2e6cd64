/// <summary>
/// Returns the color with Green replaced by 255 times the effect amount, rounded, keeping the other
/// channels.
/// </summary>
internal class AlphaTransform2 : Operator
{
	public override Bounds Apply(Bounds color)
	{
		return new Bounds(color.Alpha, color.Red, MathUtil.Round(255.0 * base.Effect.Amount), color.Blue);
	}

	protected override Operator Clone()
	{
		return new AlphaTransform2();
	}
}
