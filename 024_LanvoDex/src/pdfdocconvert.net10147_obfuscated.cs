/// <summary>
/// Builds a new value whose third component is multiplied by the factor and passed through
/// ValueHelper.Normalize, keeping the other three unchanged.
/// </summary>
internal class ScaleThirdComponentTransform : ComponentTransform
{
	public override ComponentValue Transform(ComponentValue value)
	{
		return new ComponentValue(value.GetFirst(), value.GetSecond(), ValueHelper.Normalize(value.GetThird() * GetFactor().GetValue()), value.GetFourth());
	}

	protected override ComponentTransform CreateInstance()
	{
		return new ScaleThirdComponentTransform();
	}
}
