/// <summary>
/// Returns the color with 255 times the effect amount, rounded, added to Blue; for example, amount
/// 0.2 adds 51.
/// </summary>
internal class AlphaOffsetTransform : Operator
{
	public override Bounds Apply(Bounds color)
	{
		return new Bounds(color.Alpha, color.Red, color.Green, color.Blue + MathUtil.Round(255.0 * base.Effect.Amount));
	}

	protected override Operator Clone()
	{
		return new AlphaOffsetTransform();
	}
}
