/// <summary>
/// Multiplies the incoming value by the parameter's Factor, normalizes the product, and wraps it
/// together with the original value.
/// </summary>
internal class ScaleOperator : ValueOperator
{
	public override OperatorValue Apply(OperatorValue value)
	{
		return new OperatorValue(NumberUtils.Normalize(value.Value * this.Parameter.Factor), value);
	}

	protected override ValueOperator CreateInstance()
	{
		return new ScaleOperator();
	}
}
