/// <summary>
/// Scale rebuilds the value with its last constructor argument multiplied by this filter's factor
/// and passed through MathHelper.
/// </summary>
internal class ScalingFormatter : AmountFilter
{
	public ScalingFormatter()
	{
	}

	protected override AmountFilter Clone()
	{
		return new ScalingFormatter();
	}

	public override sprḈ Scale(sprḈ value)
	{
		return new sprḈ(value.ᜁ(), value.ᜃ(), value.ᜆ(), MathHelper.ᜂ(value.ᜄ() * this.ᜂ().ᜀ()));
	}
}
