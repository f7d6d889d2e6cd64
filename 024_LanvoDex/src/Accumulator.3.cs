/// <summary>
/// Adds the step's value to the color's counter value and rebuilds the color with its original
/// alpha; Create returns a new Accumulator.
/// </summary>
internal class Accumulator : ColorEffect
{
	public override ArgbColor Accumulate(ArgbColor A_0)
	{
		Counter counter = new Counter(A_0);
		counter.SetValue(counter.GetValue() + this.GetStep().GetValue());
		return new ArgbColor(A_0.GetAlpha(), counter.ToColorValue());
	}

	protected override ColorEffect Create()
	{
		return new Accumulator();
	}
}
