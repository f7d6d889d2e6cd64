/// <summary>
/// Wraps the input in an Accumulator, passes it ᜃ() times ᜂ().ᜀ(), then builds a new sprḑ from the
/// input's and accumulator's ᜁ() values.
/// </summary>
internal class ScalingFilter : sprḋ
{
	public override sprḑ Apply(sprḑ A_0)
	{
		Accumulator accumulator = new Accumulator(A_0);
		accumulator.ᜀ(accumulator.ᜃ() * ᜂ().ᜀ());
		return new sprḑ(A_0.ᜁ(), accumulator.ᜁ());
	}

	protected override sprḋ CreateCopy()
	{
		return new ScalingFilter();
	}
}
