/// <summary>
/// Adds the amount fraction times 255 to a color's green channel (0.2 adds 51), keeping alpha, red
/// and blue.
/// </summary>
internal class GreenOffsetModifier : BoundsAdjuster
{
	public GreenOffsetModifier()
	{
	}

	public override ActionValue Apply(ActionValue color)
	{
		return new ActionValue(color.Alpha, color.Red, color.Green + AngleMath.RoundToInt(255d * this.Amount.Fraction), color.Blue);
	}

	protected override BoundsAdjuster CreateInstance()
	{
		return new GreenOffsetModifier();
	}
}
