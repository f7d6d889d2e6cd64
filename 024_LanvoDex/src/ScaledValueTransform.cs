/// <summary>
/// Multiplies a measured value's amount by Factor's amount and builds a new MeasuredValue from the
/// product and the original value.
/// </summary>
class ScaledValueTransform : ValueTransform
{
	public override MeasuredValue Transform(MeasuredValue value)
	{
		return new MeasuredValue(Dimension.FromValue(value.Amount * Factor.Amount), value);
	}

	protected override ValueTransform CreateInstance()
	{
		return new ScaledValueTransform();
	}

	public ScaledValueTransform()
	{ }
}
