/// <summary>
/// Multiplies the incoming amount by the parameter's factor and returns a new value under the
/// original key.
/// </summary>
internal class ScaleTransform : ValueTransform
{
	public override TransformValue Apply(TransformValue value)
	{
		ScaledValue scaled = new ScaledValue(value);
		// For example, amount 4 with factor 2.5 becomes 10.
		scaled.SetAmount(scaled.GetAmount() * GetParameter().GetFactor());
		return new TransformValue(value.GetKey(), scaled.GetResult());
	}

	protected override ValueTransform CreateInstance()
	{
		return new ScaleTransform();
	}
}
