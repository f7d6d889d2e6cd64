/// <summary>
/// Effect node that only stores a ScaledValue, starting at zero, read and replaced through the two
/// Value overloads.
/// </summary>
internal class DoubleValueNode : EffectRenderer
{
	private ScaledValue value = new ScaledValue(0.0);

	public ScaledValue Value()
	{
		return value;
	}

	public void Value(ScaledValue A_0)
	{
		value = A_0;
	}

	public DoubleValueNode(IThemeResolver A_0)
		: base(A_0)
	{
	}
}
