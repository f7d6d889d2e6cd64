/// <summary>
/// Holds a scaled value, 1.0 by default, and wraps its numeric value in a LengthDescriptor.
/// </summary>
internal class DimensionHolder : PropertyValueBase
{
	private ScaledValue value = ScaledValue.FromValue(1.0);

	public ScaledValue get_Value()
	{
		return value;
	}

	public void set_Value(ScaledValue newValue)
	{
		value = newValue;
	}

	public override IMeasureSource CreateValue()
	{
		return new LengthDescriptor(value.Value());
	}
}
