/// <summary>
/// Replaces a color's third channel with 255 times the filter amount, clamped, ignoring its
/// previous value; other channels pass through unchanged.
/// </summary>
internal class ThirdChannelSetter : ColorFilter
{
	public override Color Apply(Color color)
	{
		return new Color(color.GetFirst(), color.GetSecond(), ColorMath.Clamp(255.0 * GetAmount().GetValue()), color.GetFourth());
	}

	protected override ColorFilter Clone()
	{
		return new ThirdChannelSetter();
	}
}
